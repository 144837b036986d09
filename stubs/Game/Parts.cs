// Stand-in for the game's smaller classes that the plug-in's patches use: plain state, with no
// status effects, no sound or animation and no weather system behind it.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class Game
{
    public static float m_moveStaminaRate = 1f;
}

public static class ZInput
{
    public static bool GetKey(KeyCode key) => Input.GetKey(key);
    public static bool GetKeyDown(KeyCode key) => Input.GetKeyDown(key);
}

public class ZSyncAnimation
{
    public Dictionary<int, object> m_values = new Dictionary<int, object>();

    public static int GetHash(string name) => name.GetHashCode();
    public void SetFloat(int hash, float value) => m_values[hash] = value;
    public void SetBool(int hash, bool value) => m_values[hash] = value;
}

public class SEMan
{
    public void ApplyStatusEffectSpeedMods(ref float speed, Vector3 dir) { }
    public void ModifySwimStaminaUsage(float baseStaminaUse, ref float staminaUse) { }
}

public class Skills
{
    public enum SkillType
    {
        Swim
    }

    public Dictionary<SkillType, float> m_levels = new Dictionary<SkillType, float>();

    public float GetSkillFactor(SkillType skill) => m_levels.TryGetValue(skill, out float level) ? level / 100f : 0f;
    public void RaiseSkill(SkillType skill, float value) => m_levels[skill] = GetSkillFactor(skill) * 100f + value;
}

public class HitData
{
    public enum HitType
    {
        Drowning
    }

    public struct DamageTypes
    {
        public float m_damage;
    }

    public DamageTypes m_damage;
    public Vector3 m_point;
    public Vector3 m_dir;
    public float m_pushForce;
    public HitType m_hitType;
}

public class EffectList
{
    /// <summary>
    /// Where each effect was made.
    /// </summary>
    public List<Vector3> m_created = new List<Vector3>();

    public void Create(Vector3 basePos, Quaternion baseRot) => m_created.Add(basePos);
}

public class GameCamera : MonoBehaviour
{
    public static GameCamera instance;
    public float m_minWaterDistance = 0.3f;
    public float m_maxDistance = 6f;

    private void Awake() { instance = this; }

    /// <summary>
    /// Does nothing here, where the game's camera places and turns itself each update.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateCamera(float dt)
    {
    }
}

public class WaterVolume : MonoBehaviour
{
    public MeshRenderer m_waterSurface;

    /// <summary>
    /// The point is ignored and the surface is flat at the renderer's height, while the game's
    /// water gives the wave height at that point.
    /// </summary>
    public float GetWaterSurface(Vector3 point) => m_waterSurface.transform.position.y;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateMaterials()
    {
    }
}

public class EnvSetup
{
    public string m_name = "";
    public bool m_default = true;
    public bool m_isWet;
    public Color m_ambColorDay;
    public Color m_ambColorNight;
    public Color m_fogColorDay;
    public Color m_fogColorMorning;
    public Color m_fogColorEvening;
    public Color m_fogColorNight;
    public Color m_fogColorSunDay;
    public Color m_fogColorSunMorning;
    public Color m_fogColorSunEvening;
    public float m_fogDensityDay;
    public float m_fogDensityMorning;
    public float m_fogDensityEvening;
    public float m_fogDensityNight;
    public float m_lightIntensityDay;
    public float m_lightIntensityNight;
    public Color m_ambientOcclusionColor;
    public float m_aoIntensityDay;
    public float m_aoIntensityMorning;
    public float m_aoIntensityEvening;
    public float m_aoIntensityNight;

    public EnvSetup Clone() => (EnvSetup)MemberwiseClone();
}

public class EnvMan : MonoBehaviour
{
    public static EnvMan instance;
    public List<EnvSetup> m_environments = new List<EnvSetup>();
    private string m_forcedEnvironment = "";

    private void Awake() { instance = this; }

    /// <summary>
    /// The forced environment while one is forced, else the first.
    /// </summary>
    public EnvSetup GetCurrentEnvironment() => m_environments.Find(e => e.m_name == m_forcedEnvironment) ?? m_environments[0];
    public void AppendEnvironment(EnvSetup env) => m_environments.Add(env);
    public void SetForceEnvironment(string name) => m_forcedEnvironment = name;
}

public class MessageHud : MonoBehaviour
{
    public enum MessageType
    {
        TopLeft
    }

    public static MessageHud instance;
    public string m_lastMessage;

    private void Awake() { instance = this; }

    /// <summary>
    /// Type, amount, icon and flags are ignored: the text is only kept and printed, not shown on
    /// screen.
    /// </summary>
    public void ShowMessage(MessageType type, string text, int amount, Sprite icon, bool notify, bool show)
    {
        m_lastMessage = text;
        Console.WriteLine(text);
    }
}
