// Stand-in for UnityEngine.RuntimeAnimatorController, AnimatorOverrideController and AnimationClip: controllers hold clips, overrides replace clips by name, a clip lasts 1 s.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        internal float clipLength = 1f;

        public float length
        {
            get { return clipLength; }
        }
    }

    public class RuntimeAnimatorController : Object
    {
        internal List<AnimationClip> clips = new List<AnimationClip>();

        internal override Object CloneObject()
        {
            var copy = (RuntimeAnimatorController)base.CloneObject();
            copy.clips = new List<AnimationClip>(clips);
            return copy;
        }

        public virtual AnimationClip[] animationClips
        {
            get { return clips.ToArray(); }
        }
    }

    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        Dictionary<string, AnimationClip> overrides = new Dictionary<string, AnimationClip>();

        internal override Object CloneObject()
        {
            var copy = (AnimatorOverrideController)base.CloneObject();
            copy.overrides = new Dictionary<string, AnimationClip>(overrides);
            return copy;
        }

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public AnimationClip this[string name]
        {
            // This indexer can only be written here, while Unity's can also be read to get the
            // clip set for that name.
            set { overrides[name] = value; }
        }

        IEnumerable<AnimationClip> BaseClips()
        {
            return runtimeAnimatorController != null ? runtimeAnimatorController.animationClips : new AnimationClip[0];
        }

        // The base controller's clips, each replaced by its override when one is set.
        public override AnimationClip[] animationClips
        {
            get
            {
                return BaseClips().Select(c =>
                {
                    AnimationClip o;
                    return c != null && overrides.TryGetValue(c.name, out o) && o != null ? o : c;
                }).ToArray();
            }
        }
    }
}
