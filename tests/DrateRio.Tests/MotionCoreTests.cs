using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;
using Xunit;

namespace DrateRio.Tests
{
    /// <summary>
    /// Playback, layers and the morpher layer through MotionCore, frames run by FrameDriver.
    /// </summary>
    public class MotionCoreTests
    {
        /// <summary>
        /// Returns the Character undisposed; callers hold it with using so that its root is
        /// destroyed after the test.
        /// </summary>
        private static Character Init()
        {
            var character = new Character();
            MotionCore.Init(character.Datas);
            return character;
        }

        /// <summary>
        /// Only the length is set, and the timing needs nothing more.
        /// </summary>
        private static AnimationClip Clip(float length)
        {
            return new AnimationClip { length = length };
        }

        private static void Play(MotionDatas datas, MotionParam param)
        {
            // InitParam must come before Play on the same layer, and both must return true.
            Assert.True(MotionCore.InitParam(datas, param));
            Assert.True(MotionCore.Play(datas, param.Layer));
        }

        private static void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                // Each frame is a 0.25 s step: a playable at speed 1 moves 0.25, and one at speed
                // 2 moves 0.5.
                FrameDriver.Step(0.25f);
            }
        }

        [Fact]
        public void Init_PlaysTheGraphWithLayerZeroAndSetsUpIKAndSpringBones_Once()
        {
            using var character = new Character();
            MotionDatas datas = character.Datas;

            MotionCore.Init(datas);
            PlayableGraph graph = datas.Graph;
            // A second Init must keep the same graph; comparing the GraphData behind each
            // PlayableGraph copy shows it was not rebuilt.
            MotionCore.Init(datas);

            Assert.Same(graph.data, datas.Graph.data);
            // The graph was started, so FrameDriver holds its data and advances it on each step.
            Assert.Contains(graph.data, FrameDriver.Graphs);
            Assert.NotNull(datas.GetLayer(0));
            Assert.NotNull(datas.GetComponent<AvatarIK>());
            Assert.True(datas.IsDynamicBoneInit);
        }

        [Fact]
        public void Play_StartsAtStartTimeOrAtEndTimeWhenReversedAndMovesBySpeed()
        {
            using Character character = Init();
            MotionDatas datas = character.Datas;

            Play(datas, new MotionParam { AnimationClip = Clip(2f), StartTime = 0.5f, Speed = 2f });
            Assert.Equal(0.5f, MotionCore.GetCurrentTime(datas, 0));
            Frames(1);
            // The 0.5 start plus speed 2 × 0.25 gives 1.
            Assert.Equal(1f, MotionCore.GetCurrentTime(datas, 0));

            // Reverse makes the speed -1 and starts from EndTime: 1.5 − 0.25 = 1.25.
            Play(datas, new MotionParam { AnimationClip = Clip(2f), EndTime = 1.5f, Reverse = true });
            Assert.Equal(1.5f, MotionCore.GetCurrentTime(datas, 0));
            Frames(1);
            Assert.Equal(1.25f, MotionCore.GetCurrentTime(datas, 0));
        }

        [Fact]
        public void Play_Again_CrossFadesFromTheOldClipOverExcessiveTime()
        {
            using Character character = Init();
            MotionDatas datas = character.Datas;
            Play(datas, new MotionParam { AnimationClip = Clip(1f) });
            MotionMixer mixer = datas.GetLayer(0);
            var first = mixer.NowPlayable;

            Play(datas, new MotionParam { AnimationClip = Clip(1f), ExcessiveTime = 0.5f });
            // The clip that was playing becomes BeforePlayable for the fade.
            Assert.Equal(first, mixer.BeforePlayable);
            Frames(1);
            // After 0.25 of the 0.5 s ExcessiveTime, the new clip on input 0 and the old one on
            // input 1 each weigh 0.5, checked to three decimals.
            Assert.Equal(0.5f, mixer.MixerPlayable.GetInputWeight(0), 3);
            Assert.Equal(0.5f, mixer.MixerPlayable.GetInputWeight(1), 3);
            Frames(1);
            // After the full 0.5 s the fade is done, with weight 1 on the new clip and 0 on the
            // old.
            Assert.Equal(1f, mixer.MixerPlayable.GetInputWeight(0));
            Assert.Equal(0f, mixer.MixerPlayable.GetInputWeight(1));
        }

        [Fact]
        public void ClipEnd_LoopingLayerGoesBackToStartTimeAndCallsBackOncePerPass()
        {
            using Character character = Init();
            MotionDatas datas = character.Datas;
            var passes = new List<ProgressData>();

            Play(datas, new MotionParam { AnimationClip = Clip(0.5f), PlayOnceCallback = passes.Add });
            // With Loop unset the layer is expected to loop. Three steps cover 0.75 s of a 0.5 s
            // clip, so one pass ends with progress 1 on layer 0, and 0.75 − 0.5 leaves a time of
            // 0.25.
            Frames(3);

            ProgressData pass = Assert.Single(passes);
            Assert.Equal(1f, pass.Progress);
            Assert.Equal(0, pass.Layer);
            Assert.Equal(0.25f, MotionCore.GetCurrentTime(datas, 0));
            // Two more steps bring the total to 1.25 s, past the second end, which gives a second
            // callback.
            Frames(2);
            Assert.Equal(2, passes.Count);
        }

        [Theory]
        [InlineData(true, MixerStatus.Stop)]
        [InlineData(false, MixerStatus.Pause)]
        public void ClipEnd_NonLoopingLayerStopsOrPauses(bool stopWhenFinish, MixerStatus status)
        {
            using Character character = Init();
            MotionDatas datas = character.Datas;

            Play(datas, new MotionParam { AnimationClip = Clip(0.25f), Loop = false, IsStopWhenFinish = stopWhenFinish });
            // Three steps run past a 0.25 s clip. The time stays on the clip end, and the status
            // is Stop when IsStopWhenFinish is true and Pause when it is false.
            Frames(3);

            Assert.Equal(status, datas.GetLayer(0).Status);
            Assert.Equal(0.25f, MotionCore.GetCurrentTime(datas, 0));
        }

        [Fact]
        public void SetParam_IsStagedWhilePlayIsPendingElseAppliedAtOnce()
        {
            using Character character = Init();
            MotionDatas datas = character.Datas;
            MotionMixer mixer = datas.GetLayer(0);

            MotionCore.InitParam(datas, new MotionParam { AnimationClip = Clip(2f) });
            // While a play is pending the new speed is held back, so Param still shows 1; Play
            // then sets 2 on the playable.
            Assert.True(MotionCore.SetParam(datas, 0, ParamType.Speed, 2f));
            Assert.Equal(1f, mixer.Param.Speed);
            MotionCore.Play(datas, 0);
            Assert.Equal(2d, mixer.NowPlayable.GetSpeed());

            // On a playing layer SetAllParam takes effect at once.
            Assert.True(MotionCore.SetAllParam(datas, ParamType.Speed, 0.5f));
            Assert.Equal(0.5d, mixer.NowPlayable.GetSpeed());
            // ParamType.Count is not a settable parameter and is refused.
            Assert.False(MotionCore.SetParam(datas, 0, ParamType.Count, 1f));
            // A time needs a clip first.
            Assert.False(MotionCore.SetParam(datas, datas.AddNewLayer(), ParamType.StartTime, 1f));
        }

        [Fact]
        public void MotionParam_KeepsItsTimeRangeInsideTheClip()
        {
            // A StartTime set before the clip is clamped once the 2 s clip arrives, and EndTime
            // defaults to the clip length.
            var param = new MotionParam { StartTime = 3f, AnimationClip = Clip(2f) };
            Assert.Equal(2f, param.StartTime);
            Assert.Equal(2f, param.EndTime);

            // Lowering EndTime to 0.5 drags StartTime down with it, so the range stays ordered.
            Assert.True(param.SetParam(ParamType.EndTime, 0.5f));
            Assert.Equal(0.5f, param.StartTime);
            param.Reverse = true;
            // Reverse turns the default speed of 1 into -1.
            Assert.Equal(-1f, param.Speed);
        }

        [Fact]
        public void CurrentTime_IsClampedIntoTheRangeAndRefusedOnAStoppedLayer()
        {
            using Character character = Init();
            MotionDatas datas = character.Datas;
            // Before any play the time reads -1 and the clip reads null.
            Assert.Equal(-1f, MotionCore.GetCurrentTime(datas, 0));
            Assert.Null(MotionCore.GetAnimationClip(datas, 0));

            AnimationClip clip = Clip(2f);
            Play(datas, new MotionParam { AnimationClip = clip, StartTime = 0.5f, EndTime = 1.5f });
            Assert.Same(clip, MotionCore.GetAnimationClip(datas, 0));
            // 1.9 lies past EndTime 1.5, so it is accepted but clamped to 1.5.
            Assert.True(MotionCore.SetCurrentTime(datas, 0, 1.9f));
            Assert.Equal(1.5d, datas.GetLayer(0).NowPlayable.GetTime());

            MotionCore.Stop(datas, 0);
            // A stopped layer refuses a new time.
            Assert.False(MotionCore.SetCurrentTime(datas, 0, 1f));
        }

        [Fact]
        public void PauseResumeStop_HoldAndRestartTimeAndAStoppedLayerStaysStoppedUntilPlay()
        {
            using Character character = Init();
            MotionDatas datas = character.Datas;
            Play(datas, new MotionParam { AnimationClip = Clip(2f) });

            Assert.True(MotionCore.PauseAll(datas));
            Frames(1);
            // While paused the step leaves the time at 0; after resuming, one step gives 0.25.
            Assert.Equal(0f, MotionCore.GetCurrentTime(datas, 0));
            Assert.True(MotionCore.ResumeAll(datas));
            Frames(1);
            Assert.Equal(0.25f, MotionCore.GetCurrentTime(datas, 0));

            Assert.True(MotionCore.StopAll(datas));
            // StopAll takes the layer off the layer mixer, which leaves its input 0 empty.
            Assert.Null(datas.LayerMixer.GetHandle().node.inputs[0]);
            // Resume on a stopped layer answers true but changes nothing: after a step the status
            // is still Stop and the time still 0.25.
            Assert.True(MotionCore.Resume(datas, 0));
            Frames(1);
            Assert.Equal(MixerStatus.Stop, datas.GetLayer(0).Status);
            Assert.Equal(0.25f, MotionCore.GetCurrentTime(datas, 0));

            // Play without new parameters restarts the clip.
            Assert.True(MotionCore.Play(datas, 0));
            Frames(1);
            // Play restarts from 0, so one step lands on 0.25 again, and setting the time works
            // once more.
            Assert.Equal(0.25f, MotionCore.GetCurrentTime(datas, 0));
            Assert.True(MotionCore.SetCurrentTime(datas, 0, 1f));
        }

        [Fact]
        public void Layers_AreAddedAndReusedAndDeletedButNeverLayerZero()
        {
            using Character character = Init();
            MotionDatas datas = character.Datas;

            int first = datas.AddNewLayer();
            // Layer 0 exists from Init, so new layers take 1 and 2 and the layer mixer grows to
            // three inputs.
            Assert.Equal(2, datas.AddNewLayer());
            Assert.Equal(3, datas.LayerMixer.GetInputCount());
            Play(datas, new MotionParam { Layer = first, AnimationClip = Clip(1f) });
            // Deleted while its weight still fades in.
            Assert.True(datas.DelLayer(first));
            Frames(1);
            // The deleted layer cannot be played, and the next AddNewLayer hands out its index
            // again.
            Assert.False(MotionCore.Play(datas, first));
            Assert.Equal(first, datas.AddNewLayer());
            // Layer 0 can never be deleted.
            Assert.False(datas.DelLayer(0));
        }

        [Fact]
        public void UpperLayer_FadesInOnPlayAndOutOnStopEvenMidFadeUnderItsSkeletonMask()
        {
            using Character character = Init();
            MotionDatas datas = character.Datas;
            int layer = datas.AddNewLayer();
            var skeleton = new Skeleton(new List<SkeletonPart> { SkeletonPart.Head });

            Play(datas, new MotionParam { Layer = layer, AnimationClip = Clip(2f), ExcessiveTime = 0.5f, Skeleton = skeleton });
            // The skeleton's AvatarMask is registered on the layer mixer under the layer index.
            Assert.Same(skeleton.AvatarMask, datas.LayerMixer.GetHandle().node.layerMasks[(uint)layer]);
            // The listed Head part reads inactive while the unlisted Body reads active, and the
            // mask has LeftFootIK off.
            Assert.False(skeleton.GetSkeletonActive(SkeletonPart.Head));
            Assert.True(skeleton.GetSkeletonActive(SkeletonPart.Body));
            Assert.False(skeleton.AvatarMask.GetHumanoidBodyPartActive(AvatarMaskBodyPart.LeftFootIK));
            Frames(1);
            // 0.25 s of a 0.5 s fade-in gives weight 0.5, and the next step reaches 1.
            Assert.Equal(0.5f, datas.LayerMixer.GetInputWeight(layer), 3);
            Frames(1);
            Assert.Equal(1f, datas.LayerMixer.GetInputWeight(layer));

            MotionCore.Stop(datas, layer);
            Frames(1);
            // Stop fades out over the same time: 0.5, then 0.
            Assert.Equal(0.5f, datas.LayerMixer.GetInputWeight(layer), 3);
            Frames(1);
            Assert.Equal(0f, datas.LayerMixer.GetInputWeight(layer));
            // Stopped halfway through the fade-in.
            Play(datas, new MotionParam { Layer = layer, AnimationClip = Clip(2f), ExcessiveTime = 0.5f });
            // Stopped at weight 0.5 halfway through the fade-in, the layer is back at weight 0 two
            // steps later.
            Frames(1);
            MotionCore.Stop(datas, layer);
            Frames(2);
            Assert.Equal(0f, datas.LayerMixer.GetInputWeight(layer));
        }

        [Fact]
        public void SetAnimatorState_NeedsAnAnimatorOnTheSameObject()
        {
            using var character = new Character();

            // The Animator on the Model child does not count; only one on the datas' own object
            // does.
            Assert.False(MotionCore.SetAnimatorState(character.Datas, false));
            Animator animator = character.Root.AddComponent<Animator>();
            Assert.True(MotionCore.SetAnimatorState(character.Datas, false));
            Assert.False(animator.enabled);
        }

        [Fact]
        public void MorpherLayer_PlaysThroughMorpherMotionMixerAndLoops()
        {
            using var character = new Character();
            MotionDatas datas = character.Datas;
            // The morpher layer index is set before Init, and one frame runs before IsMorpherInit
            // is checked.
            datas.MorpherLayerIndex = 3;
            MotionCore.Init(datas);
            Frames(1);

            Assert.True(datas.IsMorpherInit);
            Play(datas, new MotionParam { Layer = 3, AnimationClip = Clip(0.5f) });
            // Layer 3 resolves to MorpherMotionMixer, which is kept out of MixerList.
            Assert.Same(datas.MorpherMotionMixer, datas.GetLayer(3));
            Assert.DoesNotContain(3, datas.MixerList.Keys);
            Frames(3);
            // The 0.5 s clip loops like any other layer: 0.75 − 0.5 = 0.25.
            Assert.Equal(0.25f, MotionCore.GetCurrentTime(datas, 3));
        }

        [Fact]
        public void DestroyingTheGameObject_EndsTheMixersAndTheGraph()
        {
            using var character = new Character();
            MotionDatas datas = character.Datas;
            datas.MorpherLayerIndex = 1;
            MotionCore.Init(datas);
            Frames(1);
            Play(datas, new MotionParam { AnimationClip = Clip(1f) });
            MotionMixer mixer = datas.GetLayer(0);

            // One frame runs after the root is destroyed; after it the graph must be invalid and
            // the mixer list, the played mixer's Param and the morpher mixer must all be cleared.
            Object.Destroy(character.Root);
            Frames(1);

            Assert.False(datas.Graph.IsValid());
            Assert.Null(datas.MixerList);
            Assert.Null(mixer.Param);
            Assert.Null(datas.MorpherMotionMixer);
        }
    }
}
