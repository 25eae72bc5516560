// Stand-in for UnityEngine.Playables.PlayableGraph, IPlayable and DirectorUpdateMode: a graph keeps its play state, clock, update mode and connections; it animates nothing.
using System.Collections.Generic;

namespace UnityEngine.Playables
{
    public enum DirectorUpdateMode
    {
        Manual = 3,
    }

    public interface IPlayable
    {
    }

    // What a playable struct refers to: its asset and its inputs with their weights.
    internal sealed class PlayableNode
    {
        public readonly object asset;
        public readonly List<PlayableNode> inputs = new List<PlayableNode>();
        public readonly List<float> weights = new List<float>();

        public PlayableNode(object asset, int inputCount)
        {
            this.asset = asset;
            for (int i = 0; i < inputCount; i++)
            {
                inputs.Add(null);
                weights.Add(0f);
            }
        }

        public void Grow(int count)
        {
            while (inputs.Count < count)
            {
                inputs.Add(null);
                weights.Add(0f);
            }
        }
    }

    internal interface INodePlayable
    {
        PlayableNode Node { get; }
    }

    public struct PlayableGraph
    {
        sealed class State
        {
            public bool playing;
            public bool destroyed;
            public double time;
            public DirectorUpdateMode mode;
        }

        State state;

        public static PlayableGraph Create()
        {
            return new PlayableGraph { state = new State() };
        }

        public void Play()
        {
            // Calls on a destroyed or default graph are quietly ignored here, while Unity throws
            // for an invalid PlayableGraph.
            if (state != null && !state.destroyed) state.playing = true;
        }

        public void Stop()
        {
            if (state != null) state.playing = false;
        }

        public void Destroy()
        {
            if (state == null) return;
            state.playing = false;
            state.destroyed = true;
        }

        public void Evaluate(float deltaTime = 0f)
        {
            if (state != null && !state.destroyed) state.time += deltaTime;
        }

        public void SetTimeUpdateMode(DirectorUpdateMode value)
        {
            if (state != null) state.mode = value;
        }

        public bool Connect<U, V>(U source, int sourceOutputPort, V destination, int destinationInputPort)
            where U : struct, IPlayable
            where V : struct, IPlayable
        {
            // The sourceOutputPort argument is not used here, while Unity connects from that
            // output port of the source.
            var src = Node(source);
            var dst = Node(destination);
            if (src == null || dst == null || destinationInputPort < 0) return false;
            dst.Grow(destinationInputPort + 1);
            if (dst.inputs[destinationInputPort] != null) return false;
            dst.inputs[destinationInputPort] = src;
            return true;
        }

        public void Disconnect<U>(U input, int inputPort) where U : struct, IPlayable
        {
            var node = Node(input);
            if (node != null && inputPort >= 0 && inputPort < node.inputs.Count) node.inputs[inputPort] = null;
        }

        static PlayableNode Node(object playable)
        {
            var p = playable as INodePlayable;
            return p != null ? p.Node : null;
        }
    }
}
