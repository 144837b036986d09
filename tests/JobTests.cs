/*
 * Exercises the plug-in end to end through the World harness. Each test loads the plug-in, drives
 * frames with pressed keys and a view direction, and checks what it leaves in the player, camera,
 * environment, water surface or config file. The tests read shared statics such as the Plugin
 * entries, Input, EnvMan.instance and MessageHud.instance. They therefore rely on the constructor
 * deleting the config file and on running one at a time. Disposing the World unloads the plug-in,
 * and the first test relies on that to check saving and unpatching.
 */
using SimpleVikingsDoSwim;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;
using Xunit;

// Harmony's patches are global: the tests load and unload the plug-in one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test a job of the plug-in, each loading it as the loader does (through World) and
/// unloading it at its end, with a config file of its own.
/// </summary>
public class JobTests
{
    /// <summary>
    /// A view pitched down with a vertical part of -0.8; that 0.8 reappears as a factor in the
    /// expected dive depth.
    /// </summary>
    internal static readonly Vector3 LookDown = new Vector3(0f, -0.8f, 0.6f);

    public JobTests()
    {
        // Deleting the config file before each test makes the entries start from their defaults
        // instead of values saved by an earlier test.
        if (File.Exists(World.ConfigPath)) File.Delete(World.ConfigPath);
    }

    [Fact]
    public void LoadingBindsTheEntriesAndPatchesTheGameAndUnloadingSavesAndUnpatches()
    {
        using (var world = new World())
        {
            Assert.Equal(1.7f, Plugin._swimSprintSpeed.Value);
            Assert.Equal(2.5f, Plugin._swimStaminaDrain.Value);
            Assert.Equal(1.5f, world.player.m_swimDepth);
        }
        // The file is read after the using block ends, so it is the one written when the world
        // unloads the plug-in.
        string text = File.ReadAllText(World.ConfigPath);
        Assert.StartsWith("[General]", text);
        Assert.Contains("Value of Sprint Swim Speed Multiplier = 1.7", text);
        Assert.Contains("Value of Sprint Swim Stamina Drain Multiplier = 2.5", text);
        // A player created after unloading keeps a swim depth of 2 instead of the 1.5 seen while
        // loaded, so the game is no longer patched.
        Assert.Equal(2f, new GameObject().AddComponent<Player>().m_swimDepth);
    }

    [Fact]
    public void ControlStartsADiveThatDeepensLookingDownAndFollowsTheView()
    {
        using var world = new World();
        world.look = LookDown;
        Input.Press(KeyCode.LeftControl);
        // One frame with Control held starts the dive at a depth between 2.5 and 2.6.
        world.Frame();
        Assert.InRange(world.player.m_swimDepth, 2.5f, 2.6f);
        world.Run(1f);
        Input.Release(KeyCode.LeftControl);
        // The expectation adds 51 frames of depth gain to the starting 2.5, each frame 0.8 (the
        // downward look) times 0.8 times 2 times World.dt, so the dive rate scales with how far
        // down the view points.
        Assert.Equal(2.5f + 51 * 0.8f * 0.8f * 2f * World.dt, world.player.m_swimDepth, 0.001);
        Assert.Equal(LookDown, world.player.m_moveDir);
    }

    [Fact]
    public void SprintSwimsAtTheMultipliedSpeedDrawnToTheTargetDepth()
    {
        using var world = new World();
        world.player.transform.position = new Vector3(0f, 26f, 0f);
        world.moving = true;
        world.Run(3f, KeyCode.LeftShift);
        // Sprint speed is the base 2 times the 1.7 default multiplier, 3.4.
        Assert.Equal(2f * 1.7f, world.Speed, 0.01);
        // Starting at 26, the player is drawn over three seconds to 28.5, which is 1.5 below the
        // surface at 30.
        Assert.Equal(30f - 1.5f, world.player.transform.position.y, 0.05);
    }

    [Fact]
    public void SwimmingSpendsStaminaBySkillAndSprintRaisesTheSkillAndDrowningHurts()
    {
        using var world = new World();
        Player player = world.player;
        player.m_skills.m_levels[Skills.SkillType.Swim] = 50f;
        world.moving = true;
        world.Run(0.5f);
        // At skill 50 the drain works out to (5 + 2) / 2 = 3.5 per second, so half a second of
        // plain swimming spends 1.75.
        float rate = (5f + 2f) / 2f;
        Assert.Equal(100f - 0.5f * rate, player.m_stamina, 0.01);
        world.Run(0.5f, KeyCode.LeftShift);
        // Sprinting multiplies the drain by 2.5, so both halves together spend 0.5 × 3.5 × (1 +
        // 2.5) = 6.125, leaving 93.875.
        Assert.Equal(100f - 0.5f * rate * (1f + 2.5f), player.m_stamina, 0.01);
        world.Run(0.1f);
        // The sprint raised the Swim skill from 50 to 51 by this check.
        Assert.Equal(51f, player.m_skills.m_levels[Skills.SkillType.Swim]);

        player.m_stamina = 0f;
        player.m_maxHealth = player.m_health = 110f;
        world.Run(1.5f);
        // With no stamina left, 1.5 seconds in the water costs 5 of the 110 health.
        Assert.Equal(105f, player.m_health);
        // Exactly one drown effect is expected, placed at the surface height of 30.
        Assert.Equal(30f, player.m_drownEffects.m_created.Single().y);
    }

    [Fact]
    public void DivingUnderTheSurfaceForcesTheUnderwaterEnvironmentAndACloseCamera()
    {
        using var world = new World("Camera");
        world.look = LookDown;
        world.Run(3f, KeyCode.LeftControl);
        EnvSetup env = EnvMan.instance.GetCurrentEnvironment();
        // Diving switches to a copy of the current environment named with an "_Underwater" suffix
        // and a fog density of 0.035.
        Assert.Equal("Camera_Underwater", env.m_name);
        Assert.Equal(0.035f, env.m_fogDensityDay);
        // Under water the camera distance is held at 4 and the minimum water distance drops to
        // -5000, so the camera can follow below the surface.
        Assert.Equal(4f, world.camera.m_maxDistance);
        Assert.Equal(-5000f, world.camera.m_minWaterDistance);

        world.Run(3f, KeyCode.Space);
        Assert.Equal("Camera", EnvMan.instance.GetCurrentEnvironment().m_name);
        Assert.Equal(6f, world.camera.m_maxDistance);
        Assert.Equal(0.3f, world.camera.m_minWaterDistance);
        // A distance set by hand after surfacing is undone by the next frame, which puts 6 back.
        world.camera.m_maxDistance = 4f;
        world.Frame();
        Assert.Equal(6f, world.camera.m_maxDistance);
    }

    [Fact]
    public void TheSurfaceIsFlippedWhileTheCameraIsUnderIt()
    {
        using var world = new World();
        world.look = LookDown;
        world.Run(3f, KeyCode.LeftControl);
        // While the camera is under it, the surface object is turned 180 degrees and casts shadows
        // from both sides.
        Assert.Equal(180f, world.surface.transform.rotation.eulerAngles.y);
        Assert.Equal(ShadowCastingMode.TwoSided, world.surface.shadowCastingMode);

        // Moving the surface to 20, below the camera, brings back rotation 0 and normal shadows
        // within one frame.
        world.surface.transform.position = new Vector3(0f, 20f, 0f);
        world.Frame();
        Assert.Equal(0f, world.surface.transform.rotation.eulerAngles.y);
        Assert.Equal(ShadowCastingMode.On, world.surface.shadowCastingMode);
    }

    [Fact]
    public void AHotkeyTogglesItsStatusEntryAndShowsIt()
    {
        using var world = new World();
        int actions = 0;
        var config = new PluginConfig("Test", "Hotkey").AddStatus("").AddShortcut(KeyCode.K, new[] { KeyCode.LeftShift }).AddAction(() => actions++);
        Input.Press(KeyCode.LeftShift);
        // Shift is held while K is tapped, so the shortcut's modifier is met; each toggle also
        // runs the added action once.
        World.Tap(config, KeyCode.K);
        Assert.True(config.Status);
        Assert.Equal(1, actions);
        // The message is the two names followed by a coloured Enabled or Disabled.
        Assert.Equal("Test Hotkey <color=green>Enabled</color>", MessageHud.instance.m_lastMessage);

        World.Tap(config, KeyCode.K);
        Input.Release(KeyCode.LeftShift);
        Assert.False(config.Status);
        Assert.Equal(2, actions);
        Assert.Equal("Test Hotkey <color=red>Disabled</color>", MessageHud.instance.m_lastMessage);
    }
}
