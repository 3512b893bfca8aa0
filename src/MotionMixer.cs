using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Animations;

namespace DrateRio
{
    /// <summary>
    /// One animation layer: an AnimationMixerPlayable with two inputs, 0 for the current clip and 1
    /// for the previous one, plus the applied Param and a staged ParamTemp. Status decides speed:
    /// Playing applies Param.Speed, and Pause and Stop set 0. On layers other than 0, Playing and
    /// Stop also fade this layer's weight in the shared LayerMixer through a coroutine run on the
    /// MotionDatas. Update is called each frame by MotionDatas: it detects the clip reaching its
    /// end in the playing direction and loops, pauses or stops it. FadeAnimation cross-fades from
    /// the old clip to the new one once Play has rewired the inputs.
    /// </summary>
    internal class MotionMixer
    {
        private MotionDatas Datas;

        internal MixerStatus Status;

        internal AnimationMixerPlayable MixerPlayable;
        internal AnimationClipPlayable BeforePlayable;
        internal AnimationClipPlayable NowPlayable;

        internal MotionParam Param { get; set; }
        internal MotionParam ParamTemp { get; set; }


        internal Coroutine EnableCoroutine;
        internal Coroutine FadeCoroutine;

        internal bool Enable
        {
            get
            {
                // A layer counts as disabled with no clip or at speed 0, so paused and stopped
                // layers are skipped by Update.
                if (!NowPlayable.IsValid() || NowPlayable.GetSpeed() == 0f)
                {
                    return false;
                }
                return true;
            }
        }

        internal bool IsFinishedPlay
        {
            get
            {
                // Example: with Speed 1 and EndTime 2, a time of 2.01 is finished. With Speed -1
                // and StartTime 0, a time of -0.01 is finished.
                if (!Enable) { return true; }

                if (Param.Speed > 0f && NowPlayable.GetTime() < Param.EndTime) { return false; }
                if (Param.Speed < 0f && NowPlayable.GetTime() > Param.StartTime) { return false; }

                return true;

            }
        }

        public string ReadingGUID = "";

        public MotionMixer(int index, MotionDatas datas)
        {
            Datas = datas;

            // The mixer has two unnormalised inputs, and nothing is connected to it until Play.
            MixerPlayable = AnimationMixerPlayable.Create(Datas.Graph, 2, false);


            Param = new MotionParam();
            Param.Layer = index;

            Status = MixerStatus.Stop;

        }

        internal void Update()
        {
            if (!Enable) { return; }
            if (Status == MixerStatus.Stop) { return; }

            if (IsFinishedPlay)
            {
                // The callback gets progress 1 every time the end is reached, on each loop as
                // well.
                Param.PlayOnceCallback?.Invoke(new ProgressData(1,Param.Layer));

                if (Param.Loop)
                {
                    // A loop rewinds to StartTime, or to EndTime when playing backward.
                    SetStartTime();
                }
                else
                {
                    if (Param.IsStopWhenFinish)
                    {
                        Status = MixerStatus.Stop;
                    }
                    else
                    {
                        Status = MixerStatus.Pause;
                    }

                    SetAnimationSpeed();
                }
            }
        }

        internal void SetAnimationSpeed()
        {
            if(!NowPlayable.IsValid()) { return; }

            switch (Status)
            {
                case MixerStatus.Playing:

                    NowPlayable.SetSpeed(Param.Speed);

                    // Layer 0's weight is never faded here; only the other layers fade in and out.
                    if (Param.Layer != 0)
                    {
                        SetLayerEnabled(Param.ExcessiveTime, true);
                    }

                    break;
                case MixerStatus.Pause:

                    NowPlayable.SetSpeed(0f);


                    break;
                case MixerStatus.Stop:

                    NowPlayable.SetSpeed(0f);

                    if (Param.Layer != 0)
                    {
                        SetLayerEnabled(Param.ExcessiveTime, false);
                    }

                    break;
            }
        }

        internal void SetStartTime()
        {
            if (Param.Speed >= 0f)
            {
                NowPlayable.SetTime(Param.StartTime);
            }
            else
            {
                NowPlayable.SetTime(Param.EndTime);
            }
        }

        internal void OnDestroy()
        {
            // The layer-weight fade reads Datas and Param, so it stops before they are dropped; a
            // cross-fade of the clips keeps going until its own time runs out.
            if (EnableCoroutine != null) { Datas.StopCoroutine(EnableCoroutine); }

            Param = null;
            Datas = null;

            EnableCoroutine = null;
            FadeCoroutine = null;
        }

        internal void ApplyModified()
        {
            if (!NowPlayable.IsValid()) { return; }
            if (Status == MixerStatus.Stop) { return; }

            // The time is pulled back when the range has shrunk. Example: a time of 1.5 with
            // EndTime lowered to 1 is set to 1.
            float time = (float)NowPlayable.GetTime();
            float value = Mathf.Clamp(time, Param.StartTime, Param.EndTime);
            if (time != value)
            {
                NowPlayable.SetTime(value);
            }

            SetAnimationSpeed();

            if (Param.Skeleton != null)
            {
                Datas.LayerMixer.SetLayerMaskFromAvatarMask((uint)Param.Layer, Param.Skeleton.AvatarMask);
            }
        }

        /// <summary>
        /// False while a clip cross-fade runs, true once it has finished.
        /// </summary>
        internal bool IsFinishedTrans { get; private set; }

        internal void FadeAnimation()
        {
            if (FadeCoroutine != null)
            {
                Datas.StopCoroutine(FadeCoroutine);
            }

            // The coroutine needs an active object and a previous clip; otherwise the new clip
            // gets full weight at once.
            if (Datas.isActiveAndEnabled && BeforePlayable.IsValid())
            {
                FadeCoroutine = Datas.StartCoroutine(CrossFadeCoroutine(Param.ExcessiveTime));
            }
            else
            {
                MixerPlayable.SetInputWeight(1,0f);
                MixerPlayable.SetInputWeight(0,1f);
            }

        }

        private IEnumerator CrossFadeCoroutine(float duration)
        {
            IsFinishedTrans = false;

            // The old clip's weight falls linearly with the remaining time. Example: duration 0.5
            // with 0.2 left gives the old clip 0.4 and the new clip 0.6. The remaining-time check
            // comes before the division, so a duration of 0 ends with the final weights.
            float waitTime = Time.time + duration;

            yield return new WaitWhile(() =>
            {
                float remainingTime = waitTime - Time.time;
                if (remainingTime <= 0f)
                {
                    MixerPlayable.SetInputWeight(1, 0f);
                    MixerPlayable.SetInputWeight(0, 1f);
                    return false;
                }

                float value = Mathf.Clamp01(remainingTime / duration);
              
                MixerPlayable.SetInputWeight(1, value);
                MixerPlayable.SetInputWeight(0, 1f - value);                

                return true;
            });

            IsFinishedTrans = true;
            FadeCoroutine = null;

        }

        /// <summary>
        /// Starting a new fade cancels any running one, so the latest enable or disable wins.
        /// </summary>
        public void SetLayerEnabled(float duration, bool enable)
        {
            // Update the layer status immediately
            if (EnableCoroutine != null)
            {
                Datas.StopCoroutine(EnableCoroutine);
            }

            EnableCoroutine = Datas.StartCoroutine(CrossFadeLayerWeight(duration, enable));           
        }

        private IEnumerator CrossFadeLayerWeight(float duration, bool enable)
        {
            // The 0.1-second minimum keeps the division below from using zero.
            duration = Mathf.Max(0.1f, duration);

            //获取当前层权重
            float weight = Datas.LayerMixer.GetInputWeight(Param.Layer);
            //当前布尔与预设切换值相同直接跳出
            if (enable ? weight >= 1f : weight <= 0f) { yield break; }

            float waitTime = Time.time + duration;     

            yield return new WaitWhile(() =>
            {
                float remainingTime = waitTime - Time.time;
                float value = Mathf.Clamp01(remainingTime / duration);
                float result = enable ? (1 - value) : value;
                Datas.LayerMixer.SetInputWeight(Param.Layer, result);

                if (remainingTime <= 0f)
                {
                    // The handle is cleared when the fade ends so that OnDestroy and later calls
                    // do not stop a finished coroutine.
                    EnableCoroutine = null;
                    return false;
                }
                return true;
            });
        }
    }
}
