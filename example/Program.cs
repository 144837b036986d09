// The start: loads the plug-in as the mod loader does, plays a swim through the game's frames and
// prints what the plug-in changes after each phase, then unloads it.
using SimpleVikingsDoSwim;
using System;
using System.IO;
using UnityEngine;

var world = new World();
var player = world.player;
var hotkey = new PluginConfig("Example", "Hotkey").AddStatus("Toggled by the example's hotkey").AddShortcut(KeyCode.K, new[] { KeyCode.LeftShift });

void Print(string phase) => Console.WriteLine($"{phase,-12} depth {player.m_swimDepth:0.00}  feet {player.transform.position.y:0.00}  speed {world.Speed:0.00}  stamina {player.m_stamina:0.0}  health {player.m_health:0}  swim skill {player.m_skills.GetSkillFactor(Skills.SkillType.Swim) * 100f:0.0}  environment {EnvMan.instance.GetCurrentEnvironment().m_name}  camera distance {world.camera.m_maxDistance:0.#}  surface yaw {world.surface.transform.rotation.eulerAngles.y:0} {world.surface.shadowCastingMode}");

world.moving = true;
world.Run(2f);
Print("swim");
world.Run(2f, KeyCode.LeftShift);
Print("sprint");
world.look = new Vector3(0f, -0.8f, 0.6f);
world.Run(3f, KeyCode.LeftControl);
Print("dive");
world.look = Vector3.forward;
world.moving = false;
world.Run(2f);
Print("tread water");
world.Run(3f, KeyCode.Space);
Print("rise");
world.moving = true;
Input.Press(KeyCode.LeftShift);
for (int i = 0; player.HaveStamina(0f) && i < 3000; i++) world.Frame();
world.Run(3f);
Input.Release(KeyCode.LeftShift);
Print("drown");

// The hotkey entry toggles when K is released with LeftShift held.
Input.Press(KeyCode.LeftShift);
World.Tap(hotkey, KeyCode.K);
Input.Release(KeyCode.LeftShift);

world.Dispose();
Console.WriteLine("Config file: " + Path.GetFullPath(World.ConfigPath));
