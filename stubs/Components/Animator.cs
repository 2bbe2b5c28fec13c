// Stand-in for UnityEngine's Animator family (Animator, controller, clips, state info, StateMachineBehaviour): keeps the parameters and played state; animates nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        [SerializeField] float m_Length;

        public float length => m_Length;
    }

    public class RuntimeAnimatorController : Object
    {
        [SerializeField] AnimationClip[] m_AnimationClips = new AnimationClip[0];

        public AnimationClip[] animationClips => m_AnimationClips;
    }

    public struct AnimatorStateInfo
    {
        internal string m_Name;
        internal float m_Length;
        internal float m_Time;

        /// <summary>
        /// Unity also accepts the layer-qualified name and compares hashes; here only the exact
        /// string matches.
        /// </summary>
        public bool IsName(string name) => m_Name == name;
        public float length => m_Length;
        // Loops count up: 2.5 is halfway through the third pass.
        public float normalizedTime => m_Length > 0f ? m_Time / m_Length : 0f;
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class Animator : Behaviour
    {
        [SerializeField] RuntimeAnimatorController m_Controller;
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        string state;
        float stateTime, stamp, m_Speed = 1f;

        public RuntimeAnimatorController runtimeAnimatorController { get => m_Controller; set => m_Controller = value; }

        public float speed
        {
            get => m_Speed;
            set { Advance(); m_Speed = value; }
        }

        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out var v) ? v : 0f;
        public void SetInteger(string name, int value) => ints[name] = value;
        public int GetInteger(string name) => ints.TryGetValue(name, out var v) ? v : 0;
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out var v) && v;
        // A trigger stays set until a transition (not modelled here) or ResetTrigger consumes it.
        public void SetTrigger(string name) => bools[name] = true;
        public void ResetTrigger(string name) => bools[name] = false;

        /// <summary>
        /// The layer is ignored here and in the other state calls; Unity keeps one state per layer.
        /// </summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            // Unity keeps a state that is already playing unless a start time is given.
            if (stateName == state && float.IsNegativeInfinity(normalizedTime))
                return;
            Enter(stateName, float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime * StateLength(stateName));
        }

        public void PlayInFixedTime(string stateName, int layer = -1, float fixedTime = float.NegativeInfinity)
        {
            Enter(stateName, float.IsNegativeInfinity(fixedTime) ? 0f : fixedTime);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Advance();
            return new AnimatorStateInfo { m_Name = state, m_Length = StateLength(state), m_Time = stateTime };
        }

        void Enter(string stateName, float time)
        {
            state = stateName;
            stateTime = time;
            stamp = Time.time;
        }

        // State time runs with game time and speed while the animator is enabled.
        void Advance()
        {
            if (isActiveAndEnabled)
                stateTime += (Time.time - stamp) * m_Speed;
            stamp = Time.time;
        }

        // The length of the controller's clip named like the state; 1 s when there is none.
        float StateLength(string stateName)
        {
            // Unity takes the length from the motion the state plays; this stub looks for a clip
            // with the state's name.
            if (m_Controller != null && m_Controller.animationClips != null)
                foreach (var clip in m_Controller.animationClips)
                    if (clip != null && clip.name == stateName && clip.length > 0f)
                        return clip.length;
            return 1f;
        }
    }

    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    public class AnimationState
    {
        public string name;
        public float speed = 1f;
        public bool enabled;
    }

    // The legacy Animation component: named states, each with its own speed.
    public class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

        public AnimationState this[string name]
        {
            get
            {
                // Unity gives null for an unknown name; this stub makes a state for it.
                if (!states.TryGetValue(name, out var s))
                    states[name] = s = new AnimationState { name = name };
                return s;
            }
        }

        public bool Play(string animation, PlayMode mode = PlayMode.StopSameLayer)
        {
            // Play returns true even for an unknown name, where Unity returns false.
            foreach (var s in states.Values)
                s.enabled = false;
            this[animation].enabled = true;
            return true;
        }
    }
}
