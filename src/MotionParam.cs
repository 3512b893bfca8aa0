/*
 * Holds the settings for playing one animation clip: speed, direction, time window, blend time,
 * looping, body mask and a progress callback. Assigning a clip fills unset start and end times
 * from the clip, puts them in order and clamps them to the clip length. SetParam applies a single
 * value chosen by a ParamType tag, clamping start and end against the current clip, and reports
 * whether the value was taken.
 */
using UnityEngine;

namespace DrateRio
{
    public enum ParamType
    {
        Animation,
        Speed,
        Reverse,
        StartTime,
        EndTime,
        ExcessiveTime,
        Loop,
        Skeleton,
        PlayOnceCallBack,
        /// <summary>
        /// SetParam has no case for Count, so it reaches the default branch and returns false.
        /// </summary>
        Count
    }

    public class MotionParam
    {
        AnimationClip m_AnimationClip = null;

        public int Layer { get; set; }
        public float ExcessiveTime { get; set; }
        public float Speed
        {
            get
            {
                if (Reverse)
                {
                    // Reverse negates the stored speed on read, so a speed of 2 with Reverse set
                    // reads as -2; the setter stores the value unchanged.
                    return -m_Speed;
                }

                return m_Speed;
            }
            set
            {
                m_Speed = value;
            }
        }
        public bool Reverse { get; set; } = false;
        public Skeleton Skeleton { get; set; } = null;
        public AnimationClip AnimationClip
        {
            get
            {
                return m_AnimationClip;
            }
            set
            {
                m_AnimationClip = value;
                InitTime();
            }
        }

        private float m_Speed = 1f;

        /// <summary>
        /// -1 marks a time as unset until InitTime replaces it when a clip is assigned.
        /// </summary>
        public float StartTime { get; set; } = -1;
        public float EndTime { get; set; } = -1;
        public bool Loop { get; set; } = true;
        public bool IsStopWhenFinish = true;
        public ProgressDelegate PlayOnceCallback { get; set; } = null;


        private void InitTime()
        {
            if (StartTime == -1)
            {
                StartTime = 0;
            }
            if (EndTime == -1)
            {
                EndTime = AnimationClip.length;
            }
            // A reversed window is swapped, so start 3 and end 1 become start 1 and end 3.
            if (StartTime > EndTime)
            {
                float tmp = StartTime;
                StartTime = EndTime;
                EndTime = tmp;
            }
            // Both times are then held to [0, clip length]; on a 2 s clip an end of 5 becomes 2.
            StartTime = Mathf.Clamp(StartTime, 0, AnimationClip.length);
            EndTime = Mathf.Clamp(EndTime, 0, AnimationClip.length);
        }

        internal bool SetParam(ParamType type, object value)
        {
            switch (type)
            {
                case ParamType.Animation:
                    // as yields null for a value of any other type.
                    AnimationClip = value as AnimationClip;
                    break;
                case ParamType.Speed:
                    // Value types are unboxed directly, so a boxed value of another type, such as
                    // a double, throws InvalidCastException.
                    Speed = (float)value;
                    break;
                case ParamType.Reverse:
                    Reverse = (bool)value;
                    break;
                case ParamType.StartTime:
                    // Start needs a clip to clamp against; without one nothing changes and the
                    // call returns false.
                    if(AnimationClip != null)
                    {
                        StartTime = Mathf.Clamp((float)value, 0, AnimationClip.length);
                        // End is raised to at least the new start: on a 5 s clip, start 4 with end
                        // 3 gives end 4.
                        EndTime = Mathf.Clamp(EndTime, StartTime, AnimationClip.length);
                        break;
                    }
                    return false;
                case ParamType.EndTime:
                    // Unity's object truth test, which is also false for a destroyed clip.
                    if(AnimationClip)
                    {
                        EndTime = Mathf.Clamp((float)value, 0, AnimationClip.length);
                        // Start is lowered to at most the new end, so start never exceeds end.
                        StartTime = Mathf.Clamp(StartTime, 0, EndTime);
                        break;
                    }
                    return false;
                case ParamType.ExcessiveTime:
                    ExcessiveTime = (float)value;
                    break;
                case ParamType.Loop:
                    Loop = (bool)value;
                    break;
                case ParamType.Skeleton:
                    Skeleton = value as Skeleton;
                    break;
                case ParamType.PlayOnceCallBack:
                    PlayOnceCallback = value as ProgressDelegate;
                    break;
                default:
                    return false;
            }
            return true;
        }


    }
}
