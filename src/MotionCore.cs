/*
 * Drives clip playback for one MotionDatas through a Unity PlayableGraph. Init builds the graph:
 * an output bound to the child Animator, a layer mixer with two inputs, and the first MotionMixer
 * made through AddNewLayer. It then starts the graph and runs the IK and dynamic-bone setup. Each
 * layer number maps to a MotionMixer. Callers stage parameters with InitParam, and Play swaps them
 * in, replaces the clip playable and starts a cross-fade from the previous clip. Pause, Resume and
 * Stop change the mixer's status and speed, and the All variants walk MixerList and stop at the
 * first layer that fails.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Animations;

namespace DrateRio
{
    public static class MotionCore
    {
        /// <summary>
        /// Init动画核心
        /// </summary>
        /// <param name="datas">动画数据</param>
        public static void Init(MotionDatas datas)
        {
            // Repeat calls return at once, so the graph is built once per MotionDatas. IsInit is
            // set only after every step below has run.
            if (datas.IsInit) { return; }

            datas.Graph = PlayableGraph.Create(); //建立PlayableGraph
            // GameTime mode advances the graph with the scaled game clock.
            datas.Graph.SetTimeUpdateMode(DirectorUpdateMode.GameTime);

            Animator animator = datas.GetComponentInChildren<Animator>();
            // With root motion off, clips pose the bones but do not move the object's transform.
            animator.applyRootMotion = false;
            //连接animation和graph
            datas.Output = AnimationPlayableOutput.Create(datas.Graph, "Output", animator);

            //建立0号动画混合器
            datas.LayerMixer = AnimationLayerMixerPlayable.Create(datas.Graph, 2);

            // MixerList must exist before AddNewLayer, which takes the lowest free mixer input.
            // While MorpherLayerIndex is still -1, that input is 0, the base layer.
            datas.MixerList = new Dictionary<int, MotionMixer>();
            datas.AddNewLayer();

            datas.Graph.Play();

            // IKCore.Init's result is not checked, so IsInit still becomes true if IK setup fails.
            IKCore.Init(datas);
            DynamicBoneCore.Init(datas);

            datas.IsInit = true;
        }

        /// <summary>
        /// 重置动画服务参数与立即应用部分参数。
        /// </summary>
        /// <param name="datas">动画数据</param>
        /// <param name="param">新的参数</param>
        /// <returns>成功与否</returns>
        public static bool InitParam(MotionDatas datas, MotionParam param)
        {
            // The parameter is only staged in ParamTemp; the clip, speed and time change when Play
            // moves it into Param. The layer is chosen by param.Layer.
            MotionMixer mixer = datas.GetLayer(param.Layer);
            if (mixer != null)
            {
                mixer.Status = MixerStatus.Playing;
                mixer.ParamTemp = param;

                return true;
            }
            return false;
        }

        /// <summary>
        /// 强制替换各层参数
        /// </summary>
        /// <param name="datas">动画数据</param>
        /// <param name="type">要更改的参数种类</param>
        /// <param name="value">数值</param>
        /// <returns></returns>
        public static bool SetAllParam(MotionDatas datas, ParamType type, object value)
        {
            // Each layer number is read from the mixer's own Param. An early false leaves the
            // layers handled before it already changed.
            foreach (var mixer in datas.MixerList)
            {
                int layer = mixer.Value.Param.Layer;
                if (!SetParam(datas, layer, type, value))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 强制替换参数
        /// </summary>
        /// <param name="datas">动画数据</param>
        /// <param name="layer">目标层号</param>
        /// <param name="type">要更改的参数种类</param>
        /// <param name="value">数值</param>
        /// <returns>成功与否</returns>
        public static bool SetParam(MotionDatas datas, int layer, ParamType type, object value)
        {
            MotionMixer mixer = datas.GetLayer(layer);
            if (mixer != null)
            {
                // While a staged parameter waits, only it is edited and the running clip keeps its
                // values until Play. Otherwise the live Param is edited and ApplyModified pushes
                // the time clamp, speed and mask at once.
                if (mixer.ParamTemp != null)
                {
                    return mixer.ParamTemp.SetParam(type, value);
                }
                else
                {
                    if (mixer.Param.SetParam(type, value))
                    {
                        mixer.ApplyModified();
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// 设置当前动画时间，设置的时间应该在StartTime与EndTime之间。设置后会立即生效。
        /// </summary>
        /// <param name="datas">动画数据</param>
        /// <param name="layer">目标层号</param>
        /// <param name="time">时间</param>
        /// <returns>顺利设置返回True，找不到目标与时间超出界限返回 False </returns>
        public static bool SetCurrentTime(MotionDatas datas, int layer, float time)
        {
            MotionMixer mixer = datas.GetLayer(layer);
            // Stopped layers are refused.
            if (mixer != null && mixer.NowPlayable.IsValid() && mixer.Status != MixerStatus.Stop)
            {
                // Out-of-range times are clamped, not rejected. Example: StartTime 0, EndTime 2
                // and time 5 set 2 and return true.
                time = Mathf.Clamp(time, mixer.Param.StartTime, mixer.Param.EndTime);
                mixer.NowPlayable.SetTime(time);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 获取当前动画时间
        /// </summary>
        /// <param name="datas">动画数据</param>
        /// <param name="layer">目标层号</param>
        public static float GetCurrentTime(MotionDatas datas, int layer)
        {
            MotionMixer mixer = datas.GetLayer(layer);
            if (mixer != null && mixer.NowPlayable.IsValid())
            {
                // The time is reported clamped into StartTime to EndTime. The result is -1 when
                // the layer is missing or no clip has been created yet.
                return Mathf.Clamp((float)mixer.NowPlayable.GetTime(), mixer.Param.StartTime, mixer.Param.EndTime);
            }
            return -1f;
        }

        /// <summary>
        /// 获取动画AnimationClip 引用
        /// </summary>
        /// <param name="datas"></param>
        /// <param name="layer">目标层号</param>
        /// <returns></returns>
        public static AnimationClip GetAnimationClip(MotionDatas datas, int layer)
        {
            MotionMixer mixer = datas.GetLayer(layer);

            if (mixer != null && mixer.NowPlayable.IsValid())
            {
                // This is the clip of the applied Param; a staged ParamTemp is not consulted.
                return mixer.Param.AnimationClip;
            }

            return null;
        }

        /// <summary>
        /// 通知动画开始或替换
        /// </summary>
        /// <param name="datas"></param>
        /// <param name="layer">目标层号</param>
        /// <returns></returns>
        public static bool Play(MotionDatas datas, int layer)
        {
            MotionMixer mixer = datas.GetLayer(layer);
            if (mixer == null) { return false; }

            // A parameter staged by InitParam or SetParam takes effect only here.
            if (mixer.ParamTemp != null)
            {
                mixer.Param = mixer.ParamTemp;
                mixer.ParamTemp = null;
            }

            MotionParam param = mixer.Param;

            PlayableGraph graph = datas.Graph;

            // The layer input and both clip inputs are freed first so that the ConnectInput calls
            // below can take those ports again.
            graph.Disconnect(datas.LayerMixer, layer);
            graph.Disconnect(mixer.MixerPlayable, 0);
            graph.Disconnect(mixer.MixerPlayable, 1);

            // The clip from two plays back is destroyed, and the one now playing becomes the
            // fade-out source on input 1.
            if (mixer.BeforePlayable.IsValid()) { mixer.BeforePlayable.Destroy(); }

            mixer.BeforePlayable = mixer.NowPlayable;
            mixer.NowPlayable = AnimationClipPlayable.Create(graph, param.AnimationClip);
            mixer.NowPlayable.SetApplyFootIK(false);
            // A negative speed starts at EndTime and plays back toward StartTime. Example: Speed
            // -1, StartTime 0 and EndTime 3 start at 3.
            mixer.NowPlayable.SetTime(param.Speed >= 0f ? param.StartTime : param.EndTime);
            mixer.Status = MixerStatus.Playing;
            // Status must be Playing before this call, so that it applies Param.Speed and, on
            // layers other than 0, starts the layer-weight fade-in.
            mixer.SetAnimationSpeed();

            if (param.Skeleton != null) { datas.LayerMixer.SetLayerMaskFromAvatarMask((uint)layer, param.Skeleton.AvatarMask); }


            // Input 0 carries the new clip and input 1 the old one; FadeAnimation shifts weight
            // from 1 to 0.
            mixer.MixerPlayable.ConnectInput(1, mixer.BeforePlayable, 0);
            mixer.MixerPlayable.ConnectInput(0, mixer.NowPlayable, 0);
            datas.LayerMixer.ConnectInput(layer, mixer.MixerPlayable, 0, 1);

            mixer.FadeAnimation();

            // The output is pointed at the layer mixer again after the rewiring.
            datas.Output.SetSourcePlayable(datas.LayerMixer);

            return true;
        }

        /// <summary>
        /// 所有层暂停动画
        /// </summary>
        /// <param name="datas"></param>
        public static bool PauseAll(MotionDatas datas)
        {
            // The first layer whose Pause fails ends the loop with false, leaving the earlier
            // layers paused.
            foreach (var mixer in datas.MixerList)
            {
                int layer = mixer.Value.Param.Layer;
                if (!Pause(datas, layer))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 暂停动画
        /// </summary>
        /// <param name="datas"></param>
        /// <param name="layer">目标层号</param>
        public static bool Pause(MotionDatas datas, int layer)
        {
            MotionMixer mixer = datas.GetLayer(layer);

            if (mixer != null)
            {
                // A stopped layer is left stopped and still counts as success.
                if (mixer.Status == MixerStatus.Stop) { return true; }

                mixer.Status = MixerStatus.Pause;
                mixer.SetAnimationSpeed();

                return true;
            }

            return false;
        }

        /// <summary>
        /// 所有层恢复播放动画
        /// </summary>
        /// <param name="datas"></param>
        public static bool ResumeAll(MotionDatas datas)
        {
            foreach (var mixer in datas.MixerList)
            {
                int layer = mixer.Value.Param.Layer;

                if (!Resume(datas, layer))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 恢复播放动画
        /// </summary>
        /// <param name="datas"></param>
        /// <param name="layer">目标层号</param>
        public static bool Resume(MotionDatas datas, int layer)
        {
            MotionMixer mixer = datas.GetLayer(layer);

            if (mixer != null)
            {
                // Resume does not restart a stopped layer; only Play does.
                if (mixer.Status == MixerStatus.Stop) { return true; }

                mixer.Status = MixerStatus.Playing;
                // ApplyModified re-clamps the time into range and restores Param.Speed.
                mixer.ApplyModified();

                return true;
            }

            return false;
        }

        /// <summary>
        /// 所有层停止播放动画
        /// </summary>
        /// <param name="datas"></param>
        public static bool StopAll(MotionDatas datas)
        {
            foreach (var mixer in datas.MixerList)
            {
                int layer = mixer.Value.Param.Layer;

                if (!Stop(datas, layer))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 停止返回初始姿势
        /// </summary>
        /// <param name="datas"></param>
        /// <param name="layer">目标层号</param>
        public static bool Stop(MotionDatas datas, int layer)
        {
            MotionMixer mixer = datas.GetLayer(layer);

            if (mixer != null)
            {
                mixer.Status = MixerStatus.Stop;
                // The speed goes to 0 and, on layers other than 0, the layer-weight fade-out
                // starts before the layer input is disconnected.
                mixer.SetAnimationSpeed();

                datas.Graph.Disconnect(datas.LayerMixer, mixer.Param.Layer);
                datas.Output.SetSourcePlayable(datas.LayerMixer);

                return true;
            }

            return false;
        }

        /// <summary>
        /// 设置动画状态只是为了IK与实际动画分离做准备
        /// 一般IK会在Update中处理，动画也同样，此时Animator与IK均会操控骨架
        /// 如果你不需要IK或只想要播放动画请关闭状态检测
        /// </summary>
        /// <param name="datas"></param>
        /// <param name="enable"></param>
        /// <returns></returns>
        public static bool SetAnimatorState(MotionDatas datas, bool enable)
        {
            if (datas == null) { return false; }

            // Unlike Init, which searches children, this looks only on the MotionDatas object
            // itself and returns false when no Animator is there.
            Animator animator = datas.GetComponent<Animator>();

            if (animator == null) { return false; }

            animator.enabled = enable;

            return true;
        }
    }

}
