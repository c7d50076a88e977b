// Stand-in for Unity's Animator, its state infos, StateMachineBehaviour and AnimationCurve (engine not
// available here). No clips exist: an Animator keeps its parameters, and the state that Play names is the
// current one on every layer, lasting 1 s, its normalizedTime advancing with game time × speed while the
// Animator is enabled and active; it is never in transition.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        static readonly List<Animator> playing = new List<Animator>();
        static Animator()
        {
            Engine.AfterUpdate += Advance;
            Engine.Resetting += playing.Clear;
        }

        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        string state = "";
        float stateTime;

        public float speed { get; set; } = 1f;

        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out var v) ? v : 0f;
        public void SetInteger(string name, int value) => ints[name] = value;
        public int GetInteger(string name) => ints.TryGetValue(name, out var v) ? v : 0;
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out var v) && v;
        /// <summary>A trigger stays set (no transition consumes it).</summary>
        public void SetTrigger(string name) => bools[name] = true;

        /// <summary>The default normalizedTime keeps the time of a state that is already playing, as Unity does.</summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            if (!float.IsNegativeInfinity(normalizedTime)) stateTime = normalizedTime;
            else if (stateName != state) stateTime = 0f;
            state = stateName;
            if (!playing.Contains(this)) playing.Add(this);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(state, stateTime, 1f);
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) => default;
        public AnimatorTransitionInfo GetAnimatorTransitionInfo(int layerIndex) => default;
        public bool IsInTransition(int layerIndex) => false;

        static void Advance()
        {
            playing.RemoveAll(a => a.destroyed);
            foreach (var a in playing)
                if (!a.gameObject.isAsset && a.isActiveAndEnabled) a.stateTime += Time.deltaTime * a.speed;
        }
    }

    public struct AnimatorStateInfo
    {
        readonly string name;
        public float normalizedTime { get; }
        public float length { get; }
        internal AnimatorStateInfo(string name, float normalizedTime, float length)
        {
            this.name = name;
            this.normalizedTime = normalizedTime;
            this.length = length;
        }
        /// <summary>The state's name, alone or after its layer ("Base Layer.Idle").</summary>
        public bool IsName(string name) => this.name != null && (name == this.name || name.EndsWith("." + this.name));
    }

    public struct AnimatorTransitionInfo
    {
        public float normalizedTime { get; }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;
        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }

    /// <summary>Evaluates linearly between its keys, clamped to the first and last key.</summary>
    [Serializable]
    public class AnimationCurve
    {
        [SerializeField] Keyframe[] m_Curve = new Keyframe[0];

        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public Keyframe[] keys
        {
            get => (Keyframe[])m_Curve.Clone();
            set
            {
                m_Curve = (Keyframe[])(value ?? new Keyframe[0]).Clone();
                Array.Sort(m_Curve, (a, b) => a.time.CompareTo(b.time));
            }
        }

        public float Evaluate(float time)
        {
            Keyframe[] k = m_Curve;
            if (k.Length == 0) return 0f;
            if (time <= k[0].time) return k[0].value;
            for (int i = 1; i < k.Length; i++)
                if (time <= k[i].time)
                    return Mathf.Lerp(k[i - 1].value, k[i].value, (time - k[i - 1].time) / (k[i].time - k[i - 1].time));
            return k[k.Length - 1].value;
        }
    }
}
