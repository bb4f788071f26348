// Stand-in for Unity's Animator and AnimatorStateInfo: records the triggers set, the parameters and
// the states played; the current state's time runs on the simulated clock at the animator's speed.
// There are no clips: a state lasts stateLength seconds. Not Unity's code.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();
        private float _speed = 1f;
        private float _baseNormalizedTime;
        private float _baseTime;

        public readonly List<string> triggers = new List<string>();
        public readonly List<string> statesPlayed = new List<string>();
        public float stateLength = 1f;

        public float speed
        {
            get { return _speed; }
            set { Rebase(); _speed = value; }
        }

        /// <summary>
        /// A trigger is only recorded and never reset, since no transition here consumes it, unlike
        /// Unity, where a transition that fires clears the trigger.
        /// </summary>
        public void SetTrigger(string name) { triggers.Add(name); }
        public void SetBool(string name, bool value) { _bools[name] = value; }
        public bool GetBool(string name) { return _bools.TryGetValue(name, out var v) && v; }

        public void Play(string stateName) { Play(stateName, -1, 0f); }
        public void Play(string stateName, int layer, float normalizedTime)
        {
            statesPlayed.Add(stateName);
            _baseNormalizedTime = normalizedTime;
            _baseTime = Time.time;
        }

        public void Update(float deltaTime) { _baseNormalizedTime += deltaTime * _speed / stateLength; }

        /// <summary>
        /// The layerIndex argument is ignored, so every layer reports the one state last played,
        /// whereas Unity keeps a current state for each layer.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(stateLength, NormalizedTime());
        }

        private float NormalizedTime() { return _baseNormalizedTime + (Time.time - _baseTime) * _speed / stateLength; }

        private void Rebase()
        {
            _baseNormalizedTime = NormalizedTime();
            _baseTime = Time.time;
        }
    }

    public struct AnimatorStateInfo
    {
        internal AnimatorStateInfo(float length, float normalizedTime)
        {
            this.length = length;
            this.normalizedTime = normalizedTime;
        }

        public float length { get; }
        public float normalizedTime { get; }
    }
}
