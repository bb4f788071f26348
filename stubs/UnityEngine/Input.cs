// Stand-in for Unity's Input: the host presses a key, which is down during the frame that comes next.
// Not Unity's code.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { Escape = 27 }

    public static class Input
    {
        private static readonly Dictionary<KeyCode, int> _downFrame = new Dictionary<KeyCode, int>();

        static Input() { Host.resetting += () => _downFrame.Clear(); }

        // Android's back button is Escape.
        public static void PressKey(KeyCode key) { _downFrame[key] = Host.frameCount + 1; }

        public static bool GetKeyDown(KeyCode key)
        {
            int frame;
            return _downFrame.TryGetValue(key, out frame) && frame == Host.frameCount;
        }
    }
}
