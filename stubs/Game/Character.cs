// Stand-in for the game's characters: only what the plug-in's patches reach, with a plain frame
// (the motion, then the physics step) so that the patches can be seen working outside the game.
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

public class Character : MonoBehaviour
{
    public float m_swimDepth = 2f;
    public float m_swimSpeed = 2f;
    public float m_swimTurnSpeed = 100f;
    public float m_swimAcceleration = 0.05f;
    public float m_maxAirAltitude;
    public float m_currentTurnVel;
    public float m_currentTurnVelChange;
    public Vector3 m_moveDir;
    public Vector3 m_currentVel;
    public Vector3 m_lookDir = Vector3.forward;
    /// <summary>
    /// Seconds since the feet last touched ground, and since the character was last in water.
    /// </summary>
    public float m_lastGroundTouch;
    public float m_swimTimer;
    /// <summary>
    /// Level of the water the character is in, set by the host.
    /// </summary>
    public float m_liquidLevel = -10000f;
    public Action<Vector3> m_onLand;
    public Rigidbody m_body;
    public ZSyncAnimation m_zanim;
    public SEMan m_seman;

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Awake()
    {
        m_body = gameObject.AddComponent<Rigidbody>();
        m_zanim = new ZSyncAnimation();
        m_seman = new SEMan();
    }

    /// <summary>
    /// One fixed step: the motion, then the physics moves the body by its velocity.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CustomFixedUpdate(float dt)
    {
        UpdateMotion(dt);
        transform.position += m_body.linearVelocity * dt;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void UpdateMotion(float dt)
    {
        m_swimTimer = InWater() ? 0f : m_swimTimer + dt;
        m_lastGroundTouch += dt;
        if (IsSwimming()) UpdateSwimming(dt);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void UpdateSwimming(float dt)
    {
        m_currentVel = m_moveDir * m_swimSpeed;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void OnSwimming(Vector3 targetVel, float dt)
    {
    }

    public bool IsPlayer() => this is Player;
    public float GetLiquidLevel() => m_liquidLevel;
    public bool InWater() => transform.position.y < m_liquidLevel;
    public bool IsOnGround() => m_lastGroundTouch < 0.2f;
    public bool IsSwimming() => InWater() && m_swimTimer < 0.5f;
    public void SetMoveDir(Vector3 dir) => m_moveDir = dir;
    public float GetAttackSpeedFactorMovement() => 1f;
    public bool InMinorActionSlowdown() => false;
    public bool AlwaysRotateCamera() => false;
    public bool HaveRider() => false;
    public float UpdateRotation(float turnSpeed, float dt) => 0f;
    public void UpdateEyeRotation() { }
    public void AddNoise(float range) { }
    public void AddPushbackForce(ref Vector3 velocity) { }
}

public class Player : Character
{
    public static Player m_localPlayer;
    public Skills m_skills = new Skills();
    public float m_swimStaminaDrainMinSkill = 5f;
    public float m_swimStaminaDrainMaxSkill = 2f;
    public float m_swimSkillImproveTimer;
    public float m_drownDamageTimer;
    public EffectList m_drownEffects = new EffectList();
    public float m_stamina = 100f;
    public float m_health = 100f;
    public float m_maxHealth = 100f;
    /// <summary>
    /// Set by the host, as the player's load and gear would.
    /// </summary>
    public bool m_encumbered;
    public float m_equipmentSwimStaminaModifier;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnSwimming(Vector3 targetVel, float dt)
    {
    }

    public bool IsEncumbered() => m_encumbered;
    public float GetEquipmentSwimStaminaModifier() => m_equipmentSwimStaminaModifier;
    public void UseStamina(float v) => m_stamina = Mathf.Max(0f, m_stamina - v);
    public bool HaveStamina(float amount) => m_stamina > amount;
    public float GetMaxHealth() => m_maxHealth;
    public void Damage(HitData hit) => m_health -= hit.m_damage.m_damage;
    public Vector3 GetCenterPoint() => transform.position;
    public void RaiseSkill(Skills.SkillType skill, float value) => m_skills.RaiseSkill(skill, value);
}
