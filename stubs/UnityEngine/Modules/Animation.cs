// Stand-in for UnityEngine.Animator, AnimationClip and ParticleSystem: parameters and play state kept as set; nothing is animated or emitted.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
    }

    // Holds the controller parameters by their hash. A trigger stays set until ResetTrigger
    // (no state machine consumes it headless); GetBool reads it, as Unity lets one do.
    public class Animator : Behaviour
    {
        readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
        readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        readonly Dictionary<int, int> ints = new Dictionary<int, int>();

        [SerializeField] private float speedState = 1f;

        public float speed
        {
            get { return speedState; }
            set { speedState = value; }
        }

        // 32-bit FNV-1a over the UTF-8 bytes of the name: the same name gives the same id in every run.
        public static int StringToHash(string name)
        {
            uint hash = 2166136261;
            foreach (byte b in Encoding.UTF8.GetBytes(name ?? ""))
            {
                hash ^= b;
                hash *= 16777619;
            }
            return unchecked((int)hash);
        }

        public void SetTrigger(int id) { bools[id] = true; }
        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
        public void ResetTrigger(int id) { bools[id] = false; }
        public void ResetTrigger(string name) { ResetTrigger(StringToHash(name)); }

        public void SetBool(int id, bool value) { bools[id] = value; }
        public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
        public bool GetBool(int id) { bool v; return bools.TryGetValue(id, out v) && v; }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }

        public void SetFloat(int id, float value) { floats[id] = value; }
        public void SetFloat(string name, float value) { SetFloat(StringToHash(name), value); }
        public float GetFloat(int id) { float v; return floats.TryGetValue(id, out v) ? v : 0f; }
        public float GetFloat(string name) { return GetFloat(StringToHash(name)); }

        public void SetInteger(int id, int value) { ints[id] = value; }
        public void SetInteger(string name, int value) { SetInteger(StringToHash(name), value); }
        public int GetInteger(int id) { int v; return ints.TryGetValue(id, out v) ? v : 0; }
        public int GetInteger(string name) { return GetInteger(StringToHash(name)); }
    }

    // Play state and emission rate only; no particles are simulated.
    public class ParticleSystem : Component
    {
        public struct MinMaxCurve
        {
            public float constant { get; set; }

            public MinMaxCurve(float constant)
            {
                this.constant = constant;
            }

            public static implicit operator MinMaxCurve(float constant)
            {
                return new MinMaxCurve(constant);
            }
        }

        // A handle on the system's emission settings: setting through a copy changes the system, as in Unity.
        public struct EmissionModule
        {
            readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system)
            {
                this.system = system;
            }

            public MinMaxCurve rateOverTime
            {
                get { return new MinMaxCurve(system.rateOverTimeState); }
                set { system.rateOverTimeState = value.constant; }
            }
        }

        [SerializeField] private float rateOverTimeState = 10f;
        private bool playing;

        public EmissionModule emission
        {
            get { return new EmissionModule(this); }
        }

        public bool isPlaying
        {
            get { return playing; }
        }

        public void Play() { Play(true); }

        public void Play(bool withChildren)
        {
            foreach (ParticleSystem ps in Affected(withChildren))
            {
                ps.playing = true;
            }
        }

        public void Stop() { Stop(true); }

        public void Stop(bool withChildren)
        {
            foreach (ParticleSystem ps in Affected(withChildren))
            {
                ps.playing = false;
            }
        }

        // Removes the live particles; there are none to remove headless, and the play state is kept.
        public void Clear()
        {
        }

        IEnumerable<ParticleSystem> Affected(bool withChildren)
        {
            if (!withChildren)
            {
                return new[] { this };
            }
            var all = new List<ParticleSystem>(GetComponentsInChildren<ParticleSystem>(true));
            if (!all.Contains(this))
            {
                all.Add(this);
            }
            return all;
        }
    }
}
