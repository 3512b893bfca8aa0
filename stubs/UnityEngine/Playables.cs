// Stand-in for Unity's Playables API: only the members that the project calls. Not the engine:
// playables keep time, speed, connections and weights; nothing is evaluated into a pose.
using System;
using System.Collections.Generic;

namespace UnityEngine.Playables
{
    public enum DirectorUpdateMode
    {
        // Unity's value, so that a graph whose mode was never set does not follow game time.
        GameTime = 1
    }

    /// <summary>
    /// A handle to one graph; the default graph is invalid.
    /// </summary>
    public struct PlayableGraph
    {
        internal GraphData data;

        public static PlayableGraph Create()
        {
            return new PlayableGraph { data = new GraphData() };
        }

        public bool IsValid()
        {
            return data != null && !data.destroyed;
        }

        public void SetTimeUpdateMode(DirectorUpdateMode mode)
        {
            data.mode = mode;
        }

        public void Play()
        {
            if (!FrameDriver.Graphs.Contains(data)) { FrameDriver.Graphs.Add(data); }
        }

        /// <summary>
        /// Destroys the graph and every playable in it.
        /// </summary>
        public void Destroy()
        {
            FrameDriver.Graphs.Remove(data);
            foreach (PlayableNode node in data.nodes.ToArray())
            {
                node.Destroy();
            }
            data.destroyed = true;
        }

        public void Disconnect<U>(U input, int inputPort) where U : struct, IPlayable
        {
            input.GetHandle().node.Disconnect(inputPort);
        }

        internal PlayableHandle CreateNode(int inputCount)
        {
            PlayableNode node = new PlayableNode(data, inputCount);
            data.nodes.Add(node);
            return new PlayableHandle { node = node };
        }
    }

    internal sealed class GraphData
    {
        internal readonly List<PlayableNode> nodes = new List<PlayableNode>();
        internal DirectorUpdateMode mode;
        internal bool destroyed;

        /// <summary>
        /// Each valid playable's time grows by its speed times the delta.
        /// </summary>
        internal void Advance(float deltaTime)
        {
            if (mode != DirectorUpdateMode.GameTime) { return; }
            foreach (PlayableNode node in nodes)
            {
                node.time += node.speed * deltaTime;
            }
        }
    }

    /// <summary>
    /// One playable: its time, speed, inputs with their weights, and the input it feeds.
    /// </summary>
    internal sealed class PlayableNode
    {
        internal readonly GraphData graph;
        internal double time;
        internal double speed = 1d;
        internal PlayableNode[] inputs;
        internal float[] weights;
        internal PlayableNode output;
        internal readonly Dictionary<uint, AvatarMask> layerMasks = new Dictionary<uint, AvatarMask>();
        internal bool destroyed;

        internal PlayableNode(GraphData graph, int inputCount)
        {
            this.graph = graph;
            inputs = new PlayableNode[inputCount];
            weights = new float[inputCount];
        }

        internal void SetInputCount(int count)
        {
            Array.Resize(ref inputs, count);
            Array.Resize(ref weights, count);
        }

        /// <summary>
        /// Connecting onto an input, or from an output, that is still connected fails, as in
        /// Unity; an invalid source leaves the input empty.
        /// </summary>
        internal void Connect(int port, PlayableNode source, float weight)
        {
            if (inputs[port] != null || (source != null && source.output != null))
            {
                throw new InvalidOperationException("Playable port " + port + " is already connected.");
            }
            inputs[port] = source;
            if (source != null) { source.output = this; }
            weights[port] = weight;
        }

        internal void Disconnect(int port)
        {
            if (inputs[port] != null)
            {
                inputs[port].output = null;
                inputs[port] = null;
            }
        }

        internal void Destroy()
        {
            for (int i = 0; i < inputs.Length; i++)
            {
                Disconnect(i);
            }
            if (output != null)
            {
                output.Disconnect(Array.IndexOf(output.inputs, this));
            }
            graph.nodes.Remove(this);
            destroyed = true;
        }
    }

    public struct PlayableHandle
    {
        internal PlayableNode node;

        internal bool IsValid()
        {
            return node != null && !node.destroyed && !node.graph.destroyed;
        }
    }

    public interface IPlayable
    {
        PlayableHandle GetHandle();
    }

    /// <summary>
    /// The calls on any playable; a default playable is invalid.
    /// </summary>
    public static class PlayableExtensions
    {
        public static bool IsValid<U>(this U playable) where U : struct, IPlayable
        {
            return playable.GetHandle().IsValid();
        }

        public static void Destroy<U>(this U playable) where U : struct, IPlayable
        {
            playable.GetHandle().node.Destroy();
        }

        public static double GetTime<U>(this U playable) where U : struct, IPlayable
        {
            return playable.GetHandle().node.time;
        }

        public static void SetTime<U>(this U playable, double value) where U : struct, IPlayable
        {
            playable.GetHandle().node.time = value;
        }

        public static double GetSpeed<U>(this U playable) where U : struct, IPlayable
        {
            return playable.GetHandle().node.speed;
        }

        public static void SetSpeed<U>(this U playable, double value) where U : struct, IPlayable
        {
            playable.GetHandle().node.speed = value;
        }

        public static int GetInputCount<U>(this U playable) where U : struct, IPlayable
        {
            return playable.GetHandle().node.inputs.Length;
        }

        public static void SetInputCount<U>(this U playable, int value) where U : struct, IPlayable
        {
            playable.GetHandle().node.SetInputCount(value);
        }

        public static void ConnectInput<U, V>(this U playable, int inputIndex, V sourcePlayable, int sourceOutputIndex, float weight = 0f)
            where U : struct, IPlayable
            where V : struct, IPlayable
        {
            PlayableHandle source = sourcePlayable.GetHandle();
            playable.GetHandle().node.Connect(inputIndex, source.IsValid() ? source.node : null, weight);
        }

        public static void SetInputWeight<U>(this U playable, int inputIndex, float weight) where U : struct, IPlayable
        {
            playable.GetHandle().node.weights[inputIndex] = weight;
        }

        public static float GetInputWeight<U>(this U playable, int inputIndex) where U : struct, IPlayable
        {
            return playable.GetHandle().node.weights[inputIndex];
        }
    }
}
