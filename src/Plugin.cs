/*
 * A Harmony plugin that replaces player swimming with controllable diving and an underwater view.
 * Awake binds two config multipliers, caches animator parameter hashes and applies every patch
 * below. The CustomFixedUpdate prefix turns LeftControl, Space and look pitch into changes to
 * m_swimDepth. The UpdateMotion prefix derives the shared _isDiving flag from that depth. The
 * UpdateSwimming replacement moves the body toward liquid level minus depth and calls OnSwimming,
 * whose replacement charges stamina and deals drowning damage. The camera and WaterVolume patches
 * exchange camera_positionY and camera_waterSurface through static fields to force a tinted
 * environment and flip the water surface; all this state is static, so it is shared by every
 * character the patches see.
 */
using BepInEx;
using BepInEx.Logging;
using HarmonyLib;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;

namespace SimpleVikingsDoSwim
{
    /// <summary>
    /// The GUID, name and version come from MyPluginInfo.
    /// </summary>
    [BepInPlugin(MyPluginInfo.PLUGIN_GUID, MyPluginInfo.PLUGIN_NAME, MyPluginInfo.PLUGIN_VERSION)]
    public class Plugin : BaseUnityPlugin
    {
        /// <summary>
        /// Set first in Awake; PluginConfig binds its entries through Plugin.Instance.Config, so
        /// configs can only be created after this assignment.
        /// </summary>
        internal static Plugin Instance;
        internal static ManualLogSource Logger;
        /// <summary>
        /// Keyed on the plugin GUID; UnpatchSelf in OnDestroy removes only the patches applied
        /// through this instance.
        /// </summary>
        internal static Harmony Harmony = new Harmony(MyPluginInfo.PLUGIN_GUID);

        /// <summary>
        /// Mirrors the last player m_swimDepth written by the patches.
        /// </summary>
        internal static float _swimDepth = 0f;
        /// <summary>
        /// 1.5 is the surface swimming depth; any depth above 1.6 (min + 0.1) counts as diving in
        /// the motion and swimming patches.
        /// </summary>
        internal static float _minSwimDepth = 1.5f;
        /// <summary>
        /// Upper clamp for depth when steering downward.
        /// </summary>
        internal static float _maxSwimDepth = 30f;

        /// <summary>
        /// Written by the camera prefix and read by the WaterVolume postfix to test whether the
        /// camera is below the surface.
        /// </summary>
        public static float camera_positionY;
        /// <summary>
        /// 0 means the camera's own max zoom distance has not been captured yet; once captured it
        /// is restored when the camera leaves the water.
        /// </summary>
        public static float _maxDistance = 0f;
        /// <summary>
        /// Liquid level remembered while near the surface; during deep dives the swim target is
        /// measured from this frozen value instead of the current level.
        /// </summary>
        public static float _waterSurface = 30f;
        /// <summary>
        /// Water height at the camera position, written by the WaterVolume postfix and read by the
        /// camera prefix.
        /// </summary>
        public static float camera_waterSurface = 30f;
        /// <summary>
        /// Animator parameter hashes filled once in Awake and passed to m_zanim by the
        /// UpdateSwimming replacement.
        /// </summary>
        public static int _forwardSpeed;
        public static int _sidewaySpeed;
        public static int _turnSpeed;
        public static int _inWater;
        public static int _onGround;
        public static int _encumbered;
        public static int _flying;

        /// <summary>
        /// Shared diving state: set by the fixed-update and motion prefixes, read by the swimming,
        /// stamina, camera and water patches.
        /// </summary>
        internal static bool _isDiving = false;

        /// <summary>
        /// Read every swim update through Value, which returns 0 if no value entry was bound.
        /// </summary>
        public static PluginConfig _swimSprintSpeed;
        public static PluginConfig _swimStaminaDrain;

        /// <summary>
        /// Name of the currently forced underwater environment, or empty when none is forced;
        /// _environments lists names already appended so each is created once.
        /// </summary>
        public static string _environment = "";
        public static List<string> _environments = new List<string>();

        private void Awake()
        {
            Instance = this;
            Logger = base.Logger;

            // Each multiplier is bound as a float limited to the range 1 to 3.
            _swimSprintSpeed = new PluginConfig("General", "Sprint Swim Speed Multiplier").AddValue("Set Swim Sprint Speed Multiplier", 1.7f, 1f, 3f);
            _swimStaminaDrain = new PluginConfig("General", "Sprint Swim Stamina Drain Multiplier").AddValue("Set Sprint Swim Stamina Drain Multiplier", 2.5f, 1f, 3f);
            // Hashes are computed once here instead of from the strings on every swim update.
            _forwardSpeed = ZSyncAnimation.GetHash("forward_speed");
            _sidewaySpeed = ZSyncAnimation.GetHash("sideway_speed");
            _turnSpeed = ZSyncAnimation.GetHash("turn_speed");
            _inWater = ZSyncAnimation.GetHash("inWater");
            _onGround = ZSyncAnimation.GetHash("onGround");
            _encumbered = ZSyncAnimation.GetHash("encumbered");
            _flying = ZSyncAnimation.GetHash("flying");

            // Applies every [HarmonyPatch] nested class in this assembly.
            Harmony.PatchAll();
            Logger.LogInfo("Plugin is loaded!");
        }

        private void OnDestroy()
        {
            // Writes the current config values to disk before the patches are removed.
            Config.Save();
            Harmony.UnpatchSelf();
            Logger.LogInfo("Plugin is unloaded!");
        }

        /// <summary>
        /// Builds a tinted copy of an environment, named with an "_Underwater" suffix, and records
        /// the name so the camera prefix appends it to EnvMan only once.
        /// </summary>
        private static EnvSetup CreateUnderwaterEnv(EnvSetup original)
        {
            EnvSetup env = original.Clone();
            env.m_name = original.m_name + "_Underwater";
            _environments.Add(env.m_name);

            env.m_default = false;
            env.m_isWet = true;

            // ambient blue
            env.m_ambColorDay = new Color(0.0f, 0.25f, 0.27f);
            env.m_ambColorNight = new Color(0.0f, 0.12f, 0.14f);

            // fog
            Color water = new Color(0.0f, 0.3188f, 0.3667f, 1.0f);

            env.m_fogColorDay = water;
            // Unity multiplies all four color channels by the float, so morning and evening fog
            // also get alpha 0.6 and night fog alpha 0.4.
            env.m_fogColorMorning = water * 0.6f;
            env.m_fogColorEvening = water * 0.6f;
            env.m_fogColorNight = water * 0.4f;
            // Sun fog colors keep the original hue, scaled to 80%.
            env.m_fogColorSunDay = original.m_fogColorSunDay * 0.8f;
            env.m_fogColorSunMorning = original.m_fogColorSunMorning * 0.8f;
            env.m_fogColorSunEvening = original.m_fogColorSunEvening * 0.8f;

            // fog density
            env.m_fogDensityDay = 0.035f;
            env.m_fogDensityMorning = 0.04f;
            env.m_fogDensityEvening = 0.04f;
            env.m_fogDensityNight = 0.05f;

            // light
            env.m_lightIntensityDay = 0.35f;
            env.m_lightIntensityNight = 0.05f;

            // shading
            env.m_ambientOcclusionColor = new Color(0.0f, 0.08f, 0.1f);
            env.m_aoIntensityDay = 0.8f;
            env.m_aoIntensityMorning = 0.65f;
            env.m_aoIntensityEvening = 0.65f;
            env.m_aoIntensityNight = 0.5f;

            return env;
        }

        #region Patches

        [HarmonyPatch(typeof(Character), "Awake")]
        public class CharacterAwakePatch
        {
            /// <summary>
            /// Runs before the original Awake, so players start with depth 1.5 and the mirror
            /// matches.
            /// </summary>
            public static void Prefix(Character __instance)
            {
                if (!__instance.IsPlayer()) return;

                __instance.m_swimDepth = _minSwimDepth;
                _swimDepth = __instance.m_swimDepth;
            }
        }

        [HarmonyPatch(typeof(Character), "CustomFixedUpdate")]
        public class CharacterFixedUpdatePatch
        {
            public static void Prefix(Character __instance, ref Vector3 ___m_lookDir, float dt)
            {
                if (!__instance.IsPlayer() || __instance == null) return;

                // Leaving the water resets depth, so the next entry starts at the surface.
                if (!__instance.InWater()) { __instance.m_swimDepth = _minSwimDepth; }

                // GetKeyDown fires once per press: the first press while swimming sets depth to
                // 2.5, above the 1.6 threshold, so the motion prefix keeps _isDiving true.
                if (ZInput.GetKeyDown(KeyCode.LeftControl) && __instance.IsSwimming() && !_isDiving)
                {
                    _isDiving = true;
                    __instance.m_swimDepth = _minSwimDepth + 1f;
                }

                // Holding LeftControl while swimming and not grounded steers depth by look pitch.
                if (ZInput.GetKey(KeyCode.LeftControl) && __instance.InWater() && !__instance.IsOnGround() && __instance.IsSwimming())
                {
                    _swimDepth = __instance.m_swimDepth;
                    // Adjustment grows with pitch squared, e.g. look y = -0.5 at dt 0.02 gives
                    // 0.25 * 2 * 0.02 = 0.01 deeper per update; it is capped at 0.5 and zeroed in
                    // the dead zone from -0.25 to 0.15.
                    float dynamicAdjust = ___m_lookDir.y * ___m_lookDir.y * 2f * dt;
                    if (dynamicAdjust > 0.5f) { dynamicAdjust = 0.5f; }

                    if (___m_lookDir.y > -0.25f && ___m_lookDir.y < 0.15f) { dynamicAdjust = 0f; }

                    if (___m_lookDir.y > 0.15)
                    {
                        __instance.m_swimDepth -= dynamicAdjust;
                        // Rising may leave depth between 1.1 and 1.5; only going below 1.1 snaps
                        // it back to 1.5.
                        if (__instance.m_swimDepth < _minSwimDepth - 0.4f) { __instance.m_swimDepth = _minSwimDepth; }
                    }
                    else if (___m_lookDir.y < -0.25)
                    {
                        __instance.m_swimDepth += dynamicAdjust;
                        if (__instance.m_swimDepth > _maxSwimDepth) { __instance.m_swimDepth = _maxSwimDepth; }
                    }

                    // Once below the surface band, the full look direction, including its vertical
                    // part, becomes the move direction.
                    if (__instance.m_swimDepth > _minSwimDepth + 0.1f)
                    {
                        __instance.SetMoveDir(___m_lookDir);
                    }
                }

                // Space while diving pushes upward and raises the target by 2 units per second;
                // from depth 10 it takes about (10 - 1.5) / 2 = 4.25 s to reach the surface depth.
                if (ZInput.GetKey(KeyCode.Space) && _isDiving)
                {
                    Vector3 moveDir = ___m_lookDir;
                    moveDir.y = 1f;
                    __instance.SetMoveDir(moveDir);
                    __instance.m_swimDepth -= 2f * dt;
                    if (__instance.m_swimDepth < _minSwimDepth - 0.4) { __instance.m_swimDepth = _minSwimDepth; }
                }
            }
        }

        [HarmonyPatch(typeof(Character), "UpdateMotion")]
        public class CharacterUpdateMotionPatch
        {
            public static void Prefix(Character __instance, ref float ___m_lastGroundTouch, ref float ___m_swimTimer)
            {
                if (!__instance.IsPlayer()) return;

                // Diving is derived from depth on every motion update; while deeper than 1.6 the
                // private ground-touch and swim timers are overwritten each update.
                if (__instance.m_swimDepth > _minSwimDepth + 0.1f)
                {
                    _isDiving = true;
                    ___m_lastGroundTouch = 0.3f;
                    ___m_swimTimer = 0f;
                }
                else { _isDiving = false; }

                _swimDepth = __instance.m_swimDepth;

                // Ends diving once the body is above the liquid level and LeftControl is released,
                // even if depth is still large.
                if (__instance.transform.position.y > __instance.GetLiquidLevel() && _isDiving && !ZInput.GetKey(KeyCode.LeftControl)) { _isDiving = false; }
            }
        }

        [HarmonyPatch(typeof(Character), "UpdateSwimming")]
        public class CharacterUpdateSwimmingPatch
        {
            /// <summary>
            /// For players this replaces the original UpdateSwimming (returning false skips it);
            /// other characters return true and run the original.
            /// </summary>
            public static bool Prefix(float dt, ref Character __instance)
            {
                if (!__instance.IsPlayer()) return true;

                bool isOnGround = __instance.IsOnGround();

                // Reports a landing at the water surface when the character dropped more than 0.5
                // below its highest recorded altitude.
                if (Mathf.Max(0f, __instance.m_maxAirAltitude - __instance.transform.position.y) > 0.5f && __instance.m_onLand != null)
                {
                    __instance.m_onLand(new Vector3(__instance.transform.position.x, __instance.GetLiquidLevel(), __instance.transform.position.z));
                }

                // Resetting the altitude each update means a landing is reported only once per
                // drop.
                __instance.m_maxAirAltitude = __instance.transform.position.y;

                // Base speed is swim speed scaled by attack slowdown; LeftShift multiplies it by
                // the sprint config (1 to 3).
                float speed = __instance.m_swimSpeed * __instance.GetAttackSpeedFactorMovement();

                if (__instance.IsPlayer() && ZInput.GetKey(KeyCode.LeftShift))
                {
                    speed *= Plugin._swimSprintSpeed.Value;
                }

                if (__instance.InMinorActionSlowdown()) { speed = 0f; }

                // Status effects can modify the speed for the current move direction.
                __instance.m_seman.ApplyStatusEffectSpeedMods(ref speed, __instance.m_moveDir);

                Vector3 targetVel = __instance.m_moveDir * speed;

                // m_swimAcceleration acts as the lerp fraction toward the target velocity on each
                // update.
                if (__instance.IsPlayer()) { __instance.m_currentVel = Vector3.Lerp(__instance.m_currentVel, targetVel, __instance.m_swimAcceleration); }
                else
                {
                    float targetSpeed = targetVel.magnitude;
                    float currentSpeed = __instance.m_currentVel.magnitude;
                    if (targetSpeed > currentSpeed)
                    {
                        targetSpeed = Mathf.MoveTowards(currentSpeed, targetSpeed, __instance.m_swimAcceleration);
                        targetVel = targetVel.normalized * targetSpeed;
                    }
                    __instance.m_currentVel = Vector3.Lerp(__instance.m_currentVel, targetVel, 0.5f);
                }

                if (__instance.m_currentVel.magnitude > 0.1f) { __instance.AddNoise(15f); }

                __instance.AddPushbackForce(ref __instance.m_currentVel);

                // Only the horizontal velocity change is applied here, capped at magnitude 20;
                // height is driven separately below.
                Vector3 velocityChange = __instance.m_currentVel - __instance.m_body.linearVelocity;
                velocityChange.y = 0f;

                if (velocityChange.magnitude > 20f)
                {
                    velocityChange = velocityChange.normalized * 20f;
                }

                __instance.m_body.AddForce(velocityChange, ForceMode.VelocityChange);

                // Target height is liquid level minus depth, e.g. level 30 and depth 1.5 gives
                // 28.5.
                float targetY = __instance.GetLiquidLevel() - __instance.m_swimDepth;

                if (__instance.IsPlayer())
                {
                    // Deeper than 4.0 (min + 2.5) while diving, the target is measured from the
                    // frozen _waterSurface, so it stops following the current liquid level;
                    // otherwise the frozen value keeps tracking it.
                    if (_isDiving && __instance.m_swimDepth > _minSwimDepth + 2.5) targetY = _waterSurface - __instance.m_swimDepth;
                    else _waterSurface = __instance.GetLiquidLevel();
                }

                if (__instance.transform.position.y < targetY)
                {
                    // Below the target, rise speed scales with the gap over 2 units: a gap of 1
                    // gives t 0.5 and a 5 m/s target, approached at 50 * dt per update.
                    float t = Mathf.Clamp01((targetY - __instance.transform.position.y) / 2f);
                    float riseSpeed = Mathf.Lerp(0f, 10f, t);
                    Vector3 linearVelocity = __instance.m_body.linearVelocity;
                    linearVelocity.y = Mathf.MoveTowards(linearVelocity.y, riseSpeed, 50f * dt);
                    __instance.m_body.linearVelocity = linearVelocity;
                }
                else
                {
                    // Above the target, sink speed scales with the gap over 1 unit: a gap of 0.5
                    // gives 5 m/s downward, approached at 30 * dt.
                    float t = Mathf.Clamp01(__instance.transform.position.y - targetY);
                    float sinkSpeed = Mathf.Lerp(0f, 10f, t);
                    Vector3 linearVelocity = __instance.m_body.linearVelocity;
                    linearVelocity.y = Mathf.MoveTowards(linearVelocity.y, -sinkSpeed, 30f * dt);
                    __instance.m_body.linearVelocity = linearVelocity;
                }

                float targetTurnVel = 0f;

                // Turning is computed only while moving or when the character always rotates with
                // the camera; otherwise the target turn velocity stays 0.
                if (__instance.m_moveDir.magnitude > 0.1f || __instance.AlwaysRotateCamera())
                {
                    float turnSpeed = __instance.m_swimTurnSpeed;
                    __instance.m_seman.ApplyStatusEffectSpeedMods(ref turnSpeed, __instance.m_currentVel);
                    targetTurnVel = __instance.UpdateRotation(turnSpeed, dt);
                }

                // Angular velocity is cleared every update, so the rigidbody never spins from
                // collisions.
                __instance.m_body.angularVelocity = Vector3.zero;
                __instance.UpdateEyeRotation();
                __instance.m_body.useGravity = true;

                // The animator gets forward and sideways components of the current velocity;
                // inWater is true unless grounded, and onGround, encumbered and flying are forced
                // false.
                float forwardSpeed = (__instance.IsPlayer() || __instance.HaveRider()) ? Vector3.Dot(__instance.m_currentVel, __instance.transform.forward) : Vector3.Dot(__instance.m_body.linearVelocity, __instance.transform.forward);
                float sidewaySpeed = Vector3.Dot(__instance.m_currentVel, __instance.transform.right);
                __instance.m_currentTurnVel = Mathf.SmoothDamp(__instance.m_currentTurnVel, targetTurnVel, ref __instance.m_currentTurnVelChange, 0.5f, 99f);
                __instance.m_zanim.SetFloat(_forwardSpeed, forwardSpeed);
                __instance.m_zanim.SetFloat(_sidewaySpeed, sidewaySpeed);
                __instance.m_zanim.SetFloat(_turnSpeed, __instance.m_currentTurnVel);
                __instance.m_zanim.SetBool(_inWater, !isOnGround);
                __instance.m_zanim.SetBool(_onGround, false);
                __instance.m_zanim.SetBool(_encumbered, false);
                __instance.m_zanim.SetBool(_flying, false);

                // Stamina and drowning run only while off the ground, using the target velocity
                // computed above.
                if (!isOnGround) { __instance.OnSwimming(targetVel, dt); }

                return false;
            }
        }

        [HarmonyPatch(typeof(Player), "OnSwimming")]
        public class PlayerOnSwimmingPatch
        {
            /// <summary>
            /// Replaces Player.OnSwimming for every Player; only the sprint multiplier is limited
            /// to the local player.
            /// </summary>
            public static bool Prefix(ref Vector3 targetVel, float dt, Player __instance)
            {
                bool isLocalPlayer = __instance == Player.m_localPlayer;
                float skillFactor = __instance.m_skills.GetSkillFactor(Skills.SkillType.Swim);
                // Drain is interpolated between the low-skill and high-skill rates by the swim
                // skill factor.
                float staminaUse = Mathf.Lerp(__instance.m_swimStaminaDrainMinSkill, __instance.m_swimStaminaDrainMaxSkill, skillFactor);

                if (isLocalPlayer && ZInput.GetKey(KeyCode.LeftShift))
                    staminaUse *= Plugin._swimStaminaDrain.Value;

                // The equipment modifier is added as a fraction, e.g. 0.2 scales the drain by 1.2.
                staminaUse += staminaUse * __instance.GetEquipmentSwimStaminaModifier();
                __instance.m_seman.ModifySwimStaminaUsage(staminaUse, ref staminaUse);

                // Hovering while diving drains stamina at 10% of the moving rate unless
                // encumbered, and adds 0.2 swim skill per accumulated second.
                if (targetVel.magnitude <= 0.1f && _isDiving && __instance.m_swimDepth > _minSwimDepth + 0.1f)
                {
                    if (__instance.IsEncumbered()) { __instance.UseStamina(dt * staminaUse * Game.m_moveStaminaRate); }
                    else { __instance.UseStamina(dt * staminaUse * Game.m_moveStaminaRate * 0.1f); }
                    __instance.m_swimSkillImproveTimer += dt;
                    if (__instance.m_swimSkillImproveTimer > 1f)
                    {
                        __instance.m_swimSkillImproveTimer = 0f;
                        __instance.RaiseSkill(Skills.SkillType.Swim, 0.2f);
                    }
                }

                // Moving at more than 0.1 drains the full rate and adds 1 swim skill per
                // accumulated second; this block and the hover block never both run.
                if (targetVel.magnitude > 0.1f)
                {
                    __instance.UseStamina(dt * staminaUse * Game.m_moveStaminaRate);
                    __instance.m_swimSkillImproveTimer += dt;
                    if (__instance.m_swimSkillImproveTimer > 1f)
                    {
                        __instance.m_swimSkillImproveTimer = 0f;
                        __instance.RaiseSkill(Skills.SkillType.Swim, 1f);
                    }
                }

                // With no stamina left, each accumulated second deals ceil(maxHealth / 25)
                // drowning damage, e.g. 110 health gives ceil(4.4) = 5.
                if (!__instance.HaveStamina(0f))
                {
                    __instance.m_drownDamageTimer += dt;
                    if (__instance.m_drownDamageTimer > 1f)
                    {
                        __instance.m_drownDamageTimer = 0f;
                        float damage = Mathf.Ceil(__instance.GetMaxHealth() / 25f);
                        HitData hitData = new HitData();
                        hitData.m_damage.m_damage = damage;
                        hitData.m_point = __instance.GetCenterPoint();
                        hitData.m_dir = Vector3.down;
                        hitData.m_pushForce = 10f;
                        hitData.m_hitType = HitData.HitType.Drowning;
                        __instance.Damage(hitData);
                        Vector3 effectPoint = __instance.transform.position;
                        // The drowning effect is placed at the water surface above the player.
                        effectPoint.y = __instance.GetLiquidLevel();
                        __instance.m_drownEffects.Create(effectPoint, __instance.transform.rotation);
                    }
                }

                // Returning false skips the original OnSwimming.
                return false;
            }
        }

        [HarmonyPatch(typeof(GameCamera), "UpdateCamera")]
        public class GameCameraUpdateCameraPatch
        {
            public static void Prefix(GameCamera __instance)
            {
                // Without a local player the camera is left unchanged.
                if (Player.m_localPlayer == null) return;

                // Minimum water distance is 0.3 normally and -5000 while diving.
                __instance.m_minWaterDistance = !_isDiving ? 0.3f : -5000f;

                // Captures the original max distance once, on the first update where it is not 4,
                // the value this patch writes underwater.
                if (__instance.m_maxDistance != 4f && _maxDistance == 0f) { _maxDistance = __instance.m_maxDistance; }

                camera_positionY = __instance.transform.position.y;

                // Underwater and diving: zoom is capped at 4 and a tinted environment is forced.
                if (__instance.transform.position.y < camera_waterSurface && _isDiving)
                {
                    __instance.m_maxDistance = 4f;

                    EnvSetup env = EnvMan.instance.GetCurrentEnvironment();
                    // The forced name is the current environment name plus "_Underwater"; the
                    // environment is appended only if _environments does not already list that
                    // name.
                    if (_environment != env.m_name)
                    {
                        _environment = env.m_name + "_Underwater";
                        if (!_environments.Contains(_environment)) { EnvMan.instance.AppendEnvironment(CreateUnderwaterEnv(env)); Plugin.Logger.LogInfo("Created Underwater Environment: " + _environment); }
                        EnvMan.instance.SetForceEnvironment(_environment);
                    }
                }
                else
                {
                    // Leaving the water or ending the dive clears the forced environment once and
                    // restores the captured zoom distance.
                    if (__instance.transform.position.y > camera_waterSurface || !_isDiving) { if (_environment != "") { _environment = ""; if (_maxDistance != 0f) { __instance.m_maxDistance = _maxDistance; } EnvMan.instance.SetForceEnvironment(""); } }
                    // Whenever not diving, the captured zoom distance is restored on every update.
                    if (!_isDiving && _maxDistance != 0f) { __instance.m_maxDistance = _maxDistance; }
                }
            }
        }

        [HarmonyPatch(typeof(WaterVolume), "UpdateMaterials")]
        public class WaterVolumeUpdatePatch
        {
            /// <summary>
            /// Holds the surface's original shadow mode; Off is the enum default, so it is read
            /// from the surface until a non-Off mode is captured.
            /// </summary>
            static ShadowCastingMode mode;
            public static void Postfix(WaterVolume __instance)
            {
                if (__instance.m_waterSurface == null) return;

                // Each WaterVolume update overwrites this shared value, so it comes from whichever
                // volume updated last.
                if (GameCamera.instance != null) { camera_waterSurface = __instance.GetWaterSurface(GameCamera.instance.transform.position); }
                if (mode == ShadowCastingMode.Off) mode = __instance.m_waterSurface.shadowCastingMode;

                // With the camera below the surface while diving, the surface is flipped 180
                // degrees around x and casts two-sided shadows; a y Euler angle of 180 is the
                // marker for the flipped state.
                if (camera_positionY < camera_waterSurface && _isDiving)
                {
                    Vector3 rotation = __instance.m_waterSurface.GetComponent<MeshRenderer>().transform.rotation.eulerAngles;
                    if (!rotation.y.Equals(180f))
                    {
                        __instance.m_waterSurface.transform.Rotate(180f, 0f, 0f);
                        __instance.m_waterSurface.shadowCastingMode = ShadowCastingMode.TwoSided;
                    }
                }
                else
                {
                    // Otherwise a flipped surface is turned back and its saved shadow mode
                    // restored.
                    Vector3 rotation = __instance.m_waterSurface.GetComponent<MeshRenderer>().transform.rotation.eulerAngles;
                    if (rotation.y.Equals(180f))
                    {
                        __instance.m_waterSurface.transform.Rotate(-180f, 0f, 0f);
                        __instance.m_waterSurface.shadowCastingMode = mode;
                    }
                }
            }
        }

        #endregion
    }
}
