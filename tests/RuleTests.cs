/*
 * Checks the edge cases the plug-in's jobs rest on: the dead zone and bounds of depth steering,
 * staying afloat at depth, the velocity cap, stamina spent treading water, one-time cloning of the
 * environment, clamped values read from the config file, and how PluginConfig handles modifiers,
 * triggers, startup state and value edits. As in JobTests, every test starts without a saved
 * config file and builds its own World.
 */
using SimpleVikingsDoSwim;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules, branches and error paths that the jobs rest on.
/// </summary>
public class RuleTests
{
    public RuleTests()
    {
        if (File.Exists(World.ConfigPath)) File.Delete(World.ConfigPath);
    }

    [Fact]
    public void DepthSteeringKeepsItsDeadZoneBoundsAndSpaceLift()
    {
        using var world = new World();
        Player player = world.player;
        Input.Press(KeyCode.LeftControl);
        world.Frame();
        world.look = new Vector3(0f, -0.2f, 0.98f);
        // A view with a vertical part of -0.2 falls inside the dead zone, so 0.2 seconds of it
        // leave the depth at 2.5.
        world.Run(0.2f);
        Assert.Equal(2.5f, player.m_swimDepth);

        player.m_swimDepth = 29.99f;
        world.look = Vector3.down;
        // Looking straight down from 29.99 stops at the deepest bound, 30.
        world.Run(0.1f);
        Assert.Equal(30f, player.m_swimDepth);

        player.m_swimDepth = 1.12f;
        world.look = Vector3.up;
        // Looking straight up from 1.12 for one frame lands on the shallowest bound, 1.5, not
        // below it.
        world.Frame();
        Input.Release(KeyCode.LeftControl);
        Assert.Equal(1.5f, player.m_swimDepth);

        player.m_swimDepth = 5f;
        world.Frame();
        // Holding Space for half a second lifts the depth from 5 to 4.
        world.Run(0.5f, KeyCode.Space);
        Assert.Equal(4f, player.m_swimDepth, 0.001);

        // A liquid level of 0 resets the depth to 1.5.
        player.m_liquidLevel = 0f;
        world.Frame();
        Assert.Equal(1.5f, player.m_swimDepth);
    }

    [Fact]
    public void ADeepDiveKeepsSwimmingAndFollowsTheSavedSurface()
    {
        using var world = new World();
        Player player = world.player;
        player.m_swimDepth = 3f;
        player.m_lastGroundTouch = 0f;
        world.Frame();
        // At depth 3 the player does not count as on the ground, even though the last ground touch
        // was at time 0.
        Assert.False(player.IsOnGround());

        player.m_swimDepth = 5f;
        // The liquid level moves to 31, yet the player settles 5 below 30, the surface level saved
        // earlier.
        player.m_liquidLevel = 31f;
        world.Run(3f);
        Assert.Equal(30f - 5f, player.transform.position.y, 0.05);
    }

    [Fact]
    public void TheSwimStepCutsLargeVelocityChangesAndLeavesOtherCharactersToTheGame()
    {
        using var world = new World();
        world.player.m_body.linearVelocity = new Vector3(50f, 0f, 0f);
        world.Frame();
        // A horizontal velocity of 50 is cut to 30 in one step.
        Assert.Equal(30f, world.player.m_body.linearVelocity.x, 0.001);

        // A plain Character keeps the default depth of 2, and its swim step sets its velocity to
        // the move direction times its swim speed.
        var fish = new GameObject().AddComponent<Character>();
        Assert.Equal(2f, fish.m_swimDepth);
        fish.m_liquidLevel = 30f;
        fish.SetMoveDir(Vector3.forward);
        fish.CustomFixedUpdate(World.dt);
        Assert.Equal(Vector3.forward * fish.m_swimSpeed, fish.m_currentVel);
    }

    [Fact]
    public void TreadingWaterAtDepthCostsATenthUnlessEncumberedAndRaisesTheSkill()
    {
        using var world = new World();
        Player player = world.player;
        player.m_swimDepth = 3f;
        world.Run(0.5f);
        // At depth 3 with no movement, half a second costs a tenth of the rate of 5, which is
        // 0.25.
        Assert.Equal(100f - 0.5f * 5f * 0.1f, player.m_stamina, 0.01);

        player.m_encumbered = true;
        world.Run(0.6f);
        // When encumbered, the full rate of 5 applies, adding 3 over 0.6 seconds to the earlier
        // 0.25.
        Assert.Equal(100f - 0.25f - 0.6f * 5f, player.m_stamina, 0.01);
        // Treading water for these 1.1 seconds raises the Swim skill to 0.2.
        Assert.Equal(0.2f, player.m_skills.m_levels[Skills.SkillType.Swim], 0.001);
    }

    [Fact]
    public void TheUnderwaterEnvironmentIsClonedOnce()
    {
        using var world = new World("Twice");
        world.look = JobTests.LookDown;
        world.Run(3f, KeyCode.LeftControl);
        world.Run(3f, KeyCode.Space);
        world.Run(3f, KeyCode.LeftControl);
        // Two dives with a surfacing between them leave two environments: the original and one
        // underwater copy, reused on the second dive.
        Assert.Equal(2, EnvMan.instance.m_environments.Count);
        Assert.Equal("Twice_Underwater", EnvMan.instance.GetCurrentEnvironment().m_name);
    }

    [Fact]
    public void AValueInTheConfigFileIsTakenAtTheNextLoadWithinItsRange()
    {
        Directory.CreateDirectory(Path.GetDirectoryName(World.ConfigPath));
        // The file sets the speed to 2.2, which is inside its range, and the drain to 9, which is
        // above it.
        File.WriteAllText(World.ConfigPath, "[General]\nValue of Sprint Swim Speed Multiplier = 2.2\nValue of Sprint Swim Stamina Drain Multiplier = 9\n");
        using var world = new World();
        Assert.Equal(2.2f, Plugin._swimSprintSpeed.Value);
        // The drain is clamped to its upper bound of 3.
        Assert.Equal(3f, Plugin._swimStaminaDrain.Value);
    }

    [Fact]
    public void PluginConfigNeedsItsModifiersFiresTriggersOnceAndAppliesStartupAndValueEdits()
    {
        using var world = new World();
        int actions = 0;
        var hotkey = new PluginConfig("Test", "Hotkey").AddStatus("").AddShortcut(KeyCode.K, new[] { KeyCode.LeftShift });
        // Without Shift held, tapping K leaves the status off.
        World.Tap(hotkey, KeyCode.K);
        Assert.False(hotkey.Status);

        var trigger = new PluginConfig("Test", "Trigger").AddTrigger("").AddAction(() => actions++);
        trigger.Status = true;
        // The first Update runs the action and clears the status, so the second Update does
        // nothing.
        trigger.Update();
        trigger.Update();
        Assert.Equal(1, actions);
        Assert.False(trigger.Status);

        var startup = new PluginConfig("Test", "Startup").AddStatus("").AddOffOrOn(true);
        // AddOffOrOn(true) turns the status on at the first Update and shows the Enabled message.
        startup.Update();
        Assert.True(startup.Status);
        Assert.Equal("Test Startup <color=green>Enabled</color>", MessageHud.instance.m_lastMessage);

        var value = new PluginConfig("Test", "Value").AddValue("", 1f, 0f, 2f).AddAction(() => actions++);
        // Setting the value runs the action, which raises the count from 1 to 2.
        value.Value = 1.5f;
        Assert.Equal(2, actions);
    }
}
