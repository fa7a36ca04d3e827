// Stand-in for Unity's Standard Assets: the cross-platform input manager's virtual buttons, and the Effects namespace some scripts import.
using System.Collections.Generic;
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        static readonly Dictionary<string, int> downFrame = new Dictionary<string, int>();
        public static void SetButtonDown(string name) => downFrame[name] = Time.frameCount;
        public static bool GetButtonDown(string name) => downFrame.TryGetValue(name, out var f) && f == Time.frameCount - 1;
    }
}

namespace UnityStandardAssets.Effects
{
    public static class EffectsNamespace { }
}
