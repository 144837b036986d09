/*
 * Wraps BepInEx config entries for one named setting in a section, binding optional status,
 * trigger, float value and keyboard shortcut entries under names prefixed "Status of", "Trigger
 * of", "Value of" and "Shortcut of". The Add methods return the same object so calls can be
 * chained, and they need Plugin.Instance to be set already. Status and Value fall back to false
 * and 0 when their entry was never bound. Update polls the shortcut, toggles the status and
 * reports each change on the HUD.
 */
using BepInEx.Configuration;
using System;
using UnityEngine;

namespace SimpleVikingsDoSwim
{
    public class PluginConfig
    {
        public string Section { get; private set; }
        public string Name { get; private set; }
        public bool IsTrigger { get; private set; } = false;
        /// <summary>
        /// The setter writes only when the value differs, so the entry's change event is not raised
        /// for equal writes.
        /// </summary>
        public bool Status { get => statusCE != null ? statusCE.Value : false; set { if (statusCE != null && statusCE.Value != value) statusCE.Value = value; } }
        public float Value { get => valueCE != null ? valueCE.Value : 0f; set { if (valueCE != null) valueCE.Value = value; } }
        private ConfigEntry<bool> statusCE = null;
        private ConfigEntry<float> valueCE = null;
        private ConfigEntry<KeyboardShortcut> shortcutCE = null;
        private bool LastStatus = false;
        private Action onAction = null;
        private bool Startup = false;
        private bool OffOrOn = false;

        public PluginConfig(string section, string name) { Section = section; Name = name; }
        public PluginConfig AddStatus(string description, bool defaultValue = false) { statusCE = Plugin.Instance.Config.Bind<bool>(Section, "Status of " + Name, defaultValue, description); return this; }
        public PluginConfig AddTrigger(string description, bool defaultValue = false) { IsTrigger = true; statusCE = Plugin.Instance.Config.Bind<bool>(Section, "Trigger of " + Name, defaultValue, description); return this; }
        /// <summary>
        /// AcceptableValueRange lets BepInEx keep the stored value within minValue to maxValue.
        /// </summary>
        public PluginConfig AddValue(string description, float defaultValue, float minValue, float maxValue) { valueCE = Plugin.Instance.Config.Bind(Section, "Value of " + Name, defaultValue, new ConfigDescription(description, new AcceptableValueRange<float>(minValue, maxValue))); return this; }
        public PluginConfig AddShortcut(KeyCode key = KeyCode.None, KeyCode[] modifiers = null) { shortcutCE = Plugin.Instance.Config.Bind<KeyboardShortcut>(Section, "Shortcut of " + Name, new KeyboardShortcut(key, modifiers ?? Array.Empty<KeyCode>()), "Hotkey for on and off. Examples: Mouse 0, Mouse 1, Q, C, Shift + Q, Shift + C"); return this; }
        /// <summary>
        /// The action is hooked to value changes only if AddValue was called earlier; Update also
        /// invokes it on every status change.
        /// </summary>
        public PluginConfig AddAction(Action action) { onAction = action; if (valueCE != null) valueCE.SettingChanged += (_, _) => action.Invoke(); return this; }
        /// <summary>
        /// Makes the first Update force Status to the given value.
        /// </summary>
        public PluginConfig AddOffOrOn(bool offOrOn = false) { Startup = true; OffOrOn = offOrOn; return this; }

        /// <summary>
        /// Does nothing without a status or trigger entry; meant to be called once per frame.
        /// </summary>
        public virtual void Update()
        {
            if (statusCE != null)
            {
                if (Startup) { Status = OffOrOn; Startup = false; }
                if (shortcutCE != null && IskeyUp()) Status = !Status;
                if (Status != LastStatus)
                {
                    string message = Section + " " + Name + " " + (IsTrigger ? "<color=green>Triggered</color>" : Status ? "<color=green>Enabled</color>" : "<color=red>Disabled</color>");
                    if (MessageHud.instance != null) MessageHud.instance.ShowMessage(MessageHud.MessageType.TopLeft, message, 0, null, false, true);
                    if (onAction != null) onAction.Invoke();
                    // A trigger resets Status to false while LastStatus stays false, so the next
                    // Update sees no change and shows no message.
                    if (IsTrigger) Status = false; else LastStatus = Status;
                }
            }
        }

        private bool IskeyUp()
        {
            // True only when every modifier is held and the main key is released this frame; with
            // no modifiers the main key alone decides.
            foreach (var modifierKey in shortcutCE.Value.Modifiers) { if (!Input.GetKey(modifierKey)) return false; }
            if (Input.GetKeyUp(shortcutCE.Value.MainKey)) return true; else return false;
        }
    }
}
