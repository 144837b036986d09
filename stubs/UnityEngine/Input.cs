// Stand-in for the Unity engine's keyboard and clock, fed by the host: it presses and releases
// keys, ends each frame, and sets the fixed step.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None,
        Space,
        K,
        LeftShift,
        LeftControl
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);

        public static void Press(KeyCode key)
        {
            if (held.Add(key)) down.Add(key);
        }

        public static void Release(KeyCode key)
        {
            if (held.Remove(key)) up.Add(key);
        }

        /// <summary>
        /// A key's down and up edges last until the frame ends.
        /// </summary>
        public static void EndFrame()
        {
            down.Clear();
            up.Clear();
        }
    }

    public static class Time
    {
        public static float deltaTime { get; set; } = 0.02f;
    }
}
