// Stand-in for UnityEngine.Animations playables (mixer, animator-controller, clip, output, utilities): they keep what they play, their inputs and weights; nothing moves.
using UnityEngine.Playables;

namespace UnityEngine.Animations
{
    public struct AnimationMixerPlayable : IPlayable, INodePlayable
    {
        readonly PlayableNode node;

        internal AnimationMixerPlayable(PlayableNode node)
        {
            this.node = node;
        }

        PlayableNode INodePlayable.Node
        {
            get { return node; }
        }

        public void SetInputWeight(int inputIndex, float weight)
        {
            // A default mixer or a negative index is ignored, and an index past the inputs grows
            // the node, while Unity's mixer keeps the input count it was created with.
            if (node == null || inputIndex < 0) return;
            node.Grow(inputIndex + 1);
            node.weights[inputIndex] = weight;
        }
    }

    public struct AnimatorControllerPlayable : IPlayable, INodePlayable
    {
        readonly PlayableNode node;

        PlayableNode INodePlayable.Node
        {
            get { return node; }
        }

        AnimatorControllerPlayable(PlayableNode node)
        {
            this.node = node;
        }

        /// <summary>
        /// graph is ignored, so the playable joins no graph, whereas Unity's Create adds it to the
        /// given graph.
        /// </summary>
        public static AnimatorControllerPlayable Create(PlayableGraph graph, RuntimeAnimatorController controller)
        {
            return new AnimatorControllerPlayable(new PlayableNode(controller, 0));
        }
    }

    public struct AnimationClipPlayable : IPlayable, INodePlayable
    {
        readonly PlayableNode node;

        PlayableNode INodePlayable.Node
        {
            get { return node; }
        }

        AnimationClipPlayable(PlayableNode node)
        {
            this.node = node;
        }

        /// <summary>
        /// graph is ignored here too, so the clip playable joins no graph.
        /// </summary>
        public static AnimationClipPlayable Create(PlayableGraph graph, AnimationClip clip)
        {
            return new AnimationClipPlayable(new PlayableNode(clip, 0));
        }
    }

    public struct AnimationPlayableOutput
    {
        sealed class Output
        {
            public Animator target;
            public object source;
            public float weight = 1f;
        }

        Output output;

        public static AnimationPlayableOutput Create(PlayableGraph graph, string name, Animator target)
        {
            return new AnimationPlayableOutput { output = new Output { target = target } };
        }

        public void SetSourcePlayable<V>(V value) where V : struct, IPlayable
        {
            if (output != null) output.source = value;
        }

        public void SetWeight(float value)
        {
            if (output != null) output.weight = value;
        }
    }

    public static class AnimationPlayableUtilities
    {
        public static AnimationMixerPlayable PlayMixer(Animator animator, int inputCount, out PlayableGraph graph)
        {
            graph = PlayableGraph.Create();
            var mixer = new AnimationMixerPlayable(new PlayableNode(null, inputCount));
            var output = AnimationPlayableOutput.Create(graph, "Mixer", animator);
            output.SetSourcePlayable(mixer);
            graph.Play();
            return mixer;
        }

        public static AnimatorControllerPlayable PlayAnimatorController(Animator animator, RuntimeAnimatorController controller, out PlayableGraph graph)
        {
            graph = PlayableGraph.Create();
            var playable = AnimatorControllerPlayable.Create(graph, controller);
            var output = AnimationPlayableOutput.Create(graph, "AnimatorControllerPlayable", animator);
            output.SetSourcePlayable(playable);
            graph.Play();
            return playable;
        }
    }
}
