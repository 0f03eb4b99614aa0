// Stand-in for Unity Sample Assets' cross-platform input (UnitySampleAssets.CrossPlatformInput): virtual
// axes and buttons, set by on-screen controls (or the host) and read by the game.
using System.Collections.Generic;

namespace UnitySampleAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<string> buttons = new HashSet<string>();

        public static float GetAxis(string name)
        {
            float v;
            return axes.TryGetValue(name, out v) ? v : 0f;
        }

        public static bool GetButton(string name) { return buttons.Contains(name); }

        public static void SetAxis(string name, float value) { axes[name] = value; }
        public static void SetButtonDown(string name) { buttons.Add(name); }
        public static void SetButtonUp(string name) { buttons.Remove(name); }

        public static void ResetState() { axes.Clear(); buttons.Clear(); }
    }
}
