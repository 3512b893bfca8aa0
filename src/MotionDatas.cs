/*
 * Holds the per-object animation state that the static core classes share: the graph, its output
 * and layer mixer, the map from layer number to MotionMixer, the init flags, and the morpher and
 * IK helpers. Unity's lifecycle drives it: Awake creates the MorpherPlayer, Update advances every
 * layer and then the morpher, and OnDestroy releases the layers before the graph. AddNewLayer and
 * DelLayer maintain the layer map, and GetLayer sends the morpher's index to a separate mixer.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Animations;

namespace DrateRio
{
    public class MotionDatas : MonoBehaviour
    {
        public string ReadingGUID
        {
            get
            {
                return readingGUID;
            }
            set
            {
                readingGUID = value;
            }
        }

        private string readingGUID = "";

        /// <summary>
        /// -1 means no morpher layer. AddNewLayer skips this index and GetLayer redirects it.
        /// </summary>
        private int morpherLayerIndex = -1;

        public int MorpherLayerIndex
        {
            get
            {
                return morpherLayerIndex;
            }
            set
            {
                morpherLayerIndex = value;
            }
        }



        internal PlayableGraph Graph;

        internal AnimationPlayableOutput Output;

        internal AnimationLayerMixerPlayable LayerMixer;

        internal Dictionary<int,MotionMixer> MixerList;

        internal bool IsInit = false;

        internal MorpherPlayer MorpherPlayer;

        internal MotionMixer MorpherMotionMixer;

        internal bool IsMorpherInit = false;

        internal bool IsIKInit = false;

        internal bool IsDynamicBoneInit = false;

        public List<DynamicBone.DynamicBoneAgent> DynamicBones = new List<DynamicBone.DynamicBoneAgent>();

        internal IK.MotionEditorIK motionEditorIK;

        void Awake()
        {
            // Created here, so it exists before Start, Update and OnDestroy use it.
            MorpherPlayer = new MorpherPlayer(this);
        }

        void Start()
        {
            MorpherPlayer.Start();
        }

        void Update()
        {
            // Until MotionCore.Init creates MixerList, Update does nothing, including the
            // MorpherPlayer update.
            if (MixerList == null) { return; }

            foreach (var mixer in MixerList)
            {
                mixer.Value.Update();
            }

            MorpherPlayer.Update();
        }

        void OnDestroy()
        {
            StopAllCoroutines();

            // Mixers release their coroutines and references before the graph, and all of its
            // playables, is destroyed.
            if (MixerList != null)
            {
                foreach (var mixer in MixerList)
                {
                    mixer.Value.OnDestroy();
                }

                MixerList = null;
            }

            if (Graph.IsValid()) { Graph.Destroy(); }

            MorpherPlayer.OnDestroy();
        }

        public int AddNewLayer()
        {
            int index = -1;
            // The lowest free input below the current count is reused first. Example: count 2,
            // keys {0} and no morpher give index 1.
            int count = LayerMixer.GetInputCount();

            // find a new slot in the mixer
            for (int i = 0; i < count; ++i)
            {
                if (!MixerList.ContainsKey(i)&&i!= MorpherLayerIndex)
                {
                    index = i;
                    MotionMixer newmixer = new MotionMixer(i, this);
                    MixerList.Add(i, newmixer);
                    break;
                }
            }


            // With no gap, the mixer grows by one input. Example: count 2 and keys {0,1} give
            // index 2 and an input count of 3.
            if (index == -1)
            {
                index = count;
                LayerMixer.SetInputCount(index + 1);
                MotionMixer newmixer = new MotionMixer(index, this);
                MixerList.Add(index, newmixer);
            }

            return index;
        }

        public bool DelLayer(int layer)
        {
            // Layer 0, the base layer, cannot be deleted. The removed layer's input stays wired in
            // LayerMixer, and its number becomes free for AddNewLayer.
            if (layer == 0) { return false; }

            if (!MixerList.ContainsKey(layer)) { return false; }

            MotionMixer mixer = MixerList[layer];
            MixerList.Remove(layer);
            mixer.OnDestroy();

            return true;
        }

        internal MotionMixer GetLayer(int layer)
        {
            // This check comes before the MixerList null check, so the morpher mixer, possibly
            // null, is returned even before Init. Layer -1 hits it while MorpherLayerIndex is
            // still -1.
            if (layer == MorpherLayerIndex)
            {
                return MorpherMotionMixer;
            }

            if (MixerList == null) { return null; }

            if (MixerList.ContainsKey(layer))
            {
                return MixerList[layer];
            }

            return null;
        }

    }
}
