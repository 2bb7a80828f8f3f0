// Stand-in for Unity's UnityEngine.Input and KeyCode, written for this project to run the game under .NET.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        N = 110
    }

    /// <summary>
    /// Keys come only from UnityStandIn.Keyboard.Press: a pressed key is down and up during the next
    /// frame only. There is no mouse and no touch.
    /// </summary>
    public static class Input
    {
        static HashSet<KeyCode> pending = new HashSet<KeyCode>();
        static HashSet<KeyCode> current = new HashSet<KeyCode>();

        public static bool multiTouchEnabled { get; set; } = true;

        public static bool GetKeyUp(KeyCode key) { return current.Contains(key); }

        internal static void Press(KeyCode key)
        {
            pending.Add(key);
        }

        internal static void BeginFrame()
        {
            current = pending;
            pending = new HashSet<KeyCode>();
        }

        internal static void EndFrame()
        {
            current = new HashSet<KeyCode>();
        }

        internal static void Reset()
        {
            pending = new HashSet<KeyCode>();
            current = new HashSet<KeyCode>();
        }
    }
}
