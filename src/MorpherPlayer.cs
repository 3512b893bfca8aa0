using UnityEngine.Playables;

namespace DrateRio
{
    /// <summary>
    /// Drives the morpher layer that MotionDatas sets aside: once MotionCore.Init has run and
    /// MorpherLayerIndex is 0 or more, it creates MorpherMotionMixer on that index and updates it
    /// each frame.
    /// </summary>
    internal class MorpherPlayer
    {
        private MotionDatas Datas;

        public MorpherPlayer(MotionDatas datas)
        {
            Datas = datas;
        }

        internal void Start()
        {
            TryInit();
        }

        internal void Update()
        {
            TryInit();

            if (Datas.IsMorpherInit)
            {
                Datas.MorpherMotionMixer.Update();
            }
        }

        internal void OnDestroy()
        {
            if (Datas.MorpherMotionMixer != null)
            {
                Datas.MorpherMotionMixer.OnDestroy();
                Datas.MorpherMotionMixer = null;
            }

            Datas.IsMorpherInit = false;
        }

        private void TryInit()
        {
            if (Datas.IsMorpherInit || !Datas.IsInit || Datas.MorpherLayerIndex < 0) { return; }

            int index = Datas.MorpherLayerIndex;
            // The layer mixer grows when the morpher index lies past its inputs.
            if (Datas.LayerMixer.GetInputCount() <= index)
            {
                Datas.LayerMixer.SetInputCount(index + 1);
            }

            Datas.MorpherMotionMixer = new MotionMixer(index, Datas);
            Datas.IsMorpherInit = true;
        }
    }
}
