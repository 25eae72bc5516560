// Stand-in for UnityEngine.Animator and AnimatorStateInfo: parameters and current state are kept; every state exists, lasts 1 s and advances with Time.time x speed (a float "Speed" parameter, as the game's UI controllers use, multiplies it).
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        readonly int nameHash;
        readonly float time;

        internal AnimatorStateInfo(int nameHash, float normalizedTime)
        {
            this.nameHash = nameHash;
            time = normalizedTime;
        }

        public float normalizedTime
        {
            get { return time; }
        }

        public bool IsName(string name)
        {
            return Animator.StringToHash(name) == nameHash;
        }
    }

    public class Animator : Behaviour
    {
        const float StateLength = 1f;
        static readonly int SpeedParameter = StringToHash("Speed");

        Dictionary<int, float> floats = new Dictionary<int, float>();
        Dictionary<int, bool> bools = new Dictionary<int, bool>();
        HashSet<int> triggers = new HashSet<int>();

        float animatorSpeed = 1f;
        int stateHash;
        float baseTime;              // normalized time at the stamp
        float stamp = Time.time;     // Time.time when baseTime was taken

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        // Instantiate gives the copy its own parameters.
        internal override Object CloneObject()
        {
            var copy = (Animator)base.CloneObject();
            copy.floats = new Dictionary<int, float>(floats);
            copy.bools = new Dictionary<int, bool>(bools);
            copy.triggers = new HashSet<int>(triggers);
            return copy;
        }

        public float speed
        {
            get { return animatorSpeed; }
            set
            {
                Rebase();
                animatorSpeed = value;
            }
        }

        float Rate
        {
            get
            {
                float multiplier;
                if (!floats.TryGetValue(SpeedParameter, out multiplier)) multiplier = 1f;
                return animatorSpeed * multiplier / StateLength;
            }
        }

        float CurrentTime
        {
            get { return baseTime + (Time.time - stamp) * Rate; }
        }

        void Rebase()
        {
            baseTime = CurrentTime;
            stamp = Time.time;
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            Play(StringToHash(stateName), layer, normalizedTime);
        }

        /// <summary>
        /// The layer argument is ignored here, while Unity plays the state on the given layer.
        /// </summary>
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            bool sameState = stateNameHash == stateHash;
            stateHash = stateNameHash;
            if (float.IsNegativeInfinity(normalizedTime))
            {
                if (sameState) Rebase();
                else baseTime = 0f;
            }
            else
            {
                baseTime = normalizedTime;
            }
            stamp = Time.time;
        }

        /// <summary>
        /// The layerIndex is ignored here: every layer reports the one state set by Play, unlike
        /// Unity, which keeps a state per layer.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(stateHash, CurrentTime);
        }

        public void SetFloat(string name, float value)
        {
            int id = StringToHash(name);
            if (id == SpeedParameter) Rebase();
            floats[id] = value;
        }

        public void SetBool(string name, bool value)
        {
            bools[StringToHash(name)] = value;
        }

        /// <summary>
        /// A trigger is only recorded and nothing here reads it, so it never starts a transition or
        /// gets consumed as it would in Unity.
        /// </summary>
        public void SetTrigger(string name)
        {
            triggers.Add(StringToHash(name));
        }

        // Unity's name hash: CRC-32 of the UTF-8 name.
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in Encoding.UTF8.GetBytes(name ?? string.Empty))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
            return unchecked((int)~crc);
        }
    }
}
