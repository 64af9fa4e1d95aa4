// Stand-in for Unity's Animator and its assets: it keeps its parameters and the state last played,
// and runs no state machine (animation events are messages that the host or a test sends).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
        private readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        private readonly Dictionary<string, int> m_Ints = new Dictionary<string, int>();
        private readonly HashSet<string> m_Triggers = new HashSet<string>();
        private string m_StateName;
        private int m_StateLayer;
        private float m_StateTime;

        [field: SerializeField] public float speed { get; set; } = 1f;
        [field: SerializeField] public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public bool GetBool(string name) { return m_Bools.TryGetValue(name, out bool value) && value; }
        public void SetBool(string name, bool value) { m_Bools[name] = value; }
        public void SetFloat(string name, float value) { m_Floats[name] = value; }
        public void SetInteger(string name, int value) { m_Ints[name] = value; }
        /// <summary>A trigger stays set until reset: no transition consumes it here.</summary>
        public void SetTrigger(string name) { m_Triggers.Add(name); }
        public void ResetTrigger(string name) { m_Triggers.Remove(name); }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            m_StateName = stateName; m_StateLayer = layer; m_StateTime = normalizedTime;
        }

        /// <summary>Back to the defaults: no parameter set, no state played.</summary>
        public void Rebind()
        {
            m_Bools.Clear(); m_Floats.Clear(); m_Ints.Clear(); m_Triggers.Clear();
            m_StateName = null; m_StateLayer = -1; m_StateTime = float.NegativeInfinity;
        }

        public void StopPlayback() { }
    }

    /// <summary>Its clips are given by whoever builds it (the host, a test or Resources).</summary>
    public class RuntimeAnimatorController : Object
    {
        [field: SerializeField] public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }

    public class AnimationClip : Object
    {
        [field: SerializeField] public float length { get; set; }
    }
}
