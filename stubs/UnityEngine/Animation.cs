// Stand-in for UnityEngine's Animator: keeps the state played and the parameters set; nothing is animated.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        readonly Dictionary<string, float> _floats = new Dictionary<string, float>();

        // Not Unity API: what was asked of the animator, for the host and tests to read.
        public string CurrentState { get; private set; }
        public readonly List<string> Triggers = new List<string>();

        public void Play(string stateName) => CurrentState = stateName;
        public void Play(string stateName, int layer, float normalizedTime) => CurrentState = stateName;

        public void StopPlayback() { }
        public void SetTrigger(string name) => Triggers.Add(name);
        public void SetFloat(string name, float value) => _floats[name] = value;
        public float GetFloat(string name) => _floats.TryGetValue(name, out var v) ? v : 0f;
    }
}
