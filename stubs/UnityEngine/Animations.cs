// Stand-in for Unity's animation playables: only the members that the project calls. Not the
// engine: no clip is sampled and no pose reaches the Animator.
using UnityEngine.Playables;

namespace UnityEngine.Animations
{
    public struct AnimationClipPlayable : IPlayable
    {
        private PlayableHandle handle;

        public PlayableHandle GetHandle()
        {
            return handle;
        }

        public static AnimationClipPlayable Create(PlayableGraph graph, AnimationClip clip)
        {
            return new AnimationClipPlayable { handle = graph.CreateNode(0) };
        }

        /// <summary>
        /// No effect here, since no pose is computed.
        /// </summary>
        public void SetApplyFootIK(bool value)
        {
        }
    }

    public struct AnimationMixerPlayable : IPlayable
    {
        private PlayableHandle handle;

        public PlayableHandle GetHandle()
        {
            return handle;
        }

        public static AnimationMixerPlayable Create(PlayableGraph graph, int inputCount, bool normalizeWeights)
        {
            return new AnimationMixerPlayable { handle = graph.CreateNode(inputCount) };
        }
    }

    public struct AnimationLayerMixerPlayable : IPlayable
    {
        private PlayableHandle handle;

        public PlayableHandle GetHandle()
        {
            return handle;
        }

        public static AnimationLayerMixerPlayable Create(PlayableGraph graph, int inputCount)
        {
            return new AnimationLayerMixerPlayable { handle = graph.CreateNode(inputCount) };
        }

        public void SetLayerMaskFromAvatarMask(uint layerIndex, AvatarMask mask)
        {
            handle.node.layerMasks[layerIndex] = mask;
        }
    }

    public struct AnimationPlayableOutput
    {
        public static AnimationPlayableOutput Create(PlayableGraph graph, string name, Animator target)
        {
            return new AnimationPlayableOutput();
        }

        /// <summary>
        /// No effect here, since no pose reaches the Animator.
        /// </summary>
        public void SetSourcePlayable<V>(V playable) where V : struct, IPlayable
        {
        }
    }
}
