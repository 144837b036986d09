// The host's part, in place of the mod loader and the game: loads the plug-in as the loader does,
// builds a small world in water and runs the game's fixed frames. The start and the tests run the
// plug-in through it.
using SimpleVikingsDoSwim;
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Rendering;

public class World : IDisposable
{
    public const float dt = 0.02f;
    /// <summary>
    /// Where the loader keeps the plug-in's config file, under the working folder.
    /// </summary>
    public static readonly string ConfigPath = Path.Combine("BepInEx", "config", MyPluginInfo.PLUGIN_GUID + ".cfg");
    public readonly Plugin plugin;
    public readonly GameCamera camera;
    public readonly MeshRenderer surface;
    public readonly WaterVolume water;
    public readonly Player player;
    /// <summary>
    /// Where the player looks, and whether the movement keys are held.
    /// </summary>
    public Vector3 look = Vector3.forward;
    public bool moving;

    /// <summary>
    /// Loads the plug-in, then builds the world as the game does, each part through AddComponent:
    /// one environment, the camera, the message hud, water whose surface lies at y = 30, and the
    /// local player swimming in it. Half a second of frames lets the player settle.
    /// </summary>
    public World(string environment = "Clear")
    {
        Time.deltaTime = dt;
        plugin = new GameObject().AddComponent<Plugin>();
        new GameObject().AddComponent<EnvMan>().m_environments.Add(new EnvSetup { m_name = environment });
        new GameObject().AddComponent<MessageHud>();
        camera = new GameObject().AddComponent<GameCamera>();
        surface = new GameObject().AddComponent<MeshRenderer>();
        surface.transform.position = new Vector3(0f, 30f, 0f);
        surface.shadowCastingMode = ShadowCastingMode.On;
        water = new GameObject().AddComponent<WaterVolume>();
        water.m_waterSurface = surface;
        player = new GameObject().AddComponent<Player>();
        Player.m_localPlayer = player;
        player.m_liquidLevel = 30f;
        player.transform.position = new Vector3(0f, 28.5f, 0f);
        Run(0.5f);
    }

    public float Speed => new Vector3(player.m_body.linearVelocity.x, 0f, player.m_body.linearVelocity.z).magnitude;

    /// <summary>
    /// Holds the keys for that long, then releases them.
    /// </summary>
    public void Run(float seconds, params KeyCode[] keys)
    {
        foreach (KeyCode key in keys) Input.Press(key);
        for (int i = 0; i < Math.Round(seconds / dt); i++) Frame();
        foreach (KeyCode key in keys) Input.Release(key);
    }

    /// <summary>
    /// One fixed frame: the controls set the move direction, the player moves, the camera follows
    /// at the head, the water and the camera update, and the input frame ends.
    /// </summary>
    public void Frame()
    {
        player.m_lookDir = look;
        player.SetMoveDir(moving ? new Vector3(look.x, 0f, look.z).normalized : Vector3.zero);
        player.CustomFixedUpdate(dt);
        camera.transform.position = player.transform.position + Vector3.up * 1.6f;
        water.UpdateMaterials();
        camera.UpdateCamera(dt);
        Input.EndFrame();
    }

    /// <summary>
    /// Presses and releases a key over two input frames, updating the config entry in each, as
    /// the game's frames do.
    /// </summary>
    public static void Tap(PluginConfig config, KeyCode key)
    {
        Input.Press(key);
        config.Update();
        Input.EndFrame();
        Input.Release(key);
        config.Update();
        Input.EndFrame();
    }

    /// <summary>
    /// Unloads the plug-in as the loader does.
    /// </summary>
    public void Dispose() => UnityEngine.Object.Destroy(plugin);
}
