/*
 * Checks IKCore and MotionEditorCore against the test Character. IKCore.Init must build one
 * AvatarIK whose references point at the biped head, spine and eye bones. The look-at, ground and
 * grab agents are then built on those references, and each getter returns null when Init failed.
 * MotionEditorCore is driven as a session opened by StartEditor and closed by EndEditor, with
 * PauseEditor and ResumeEditor inside it. Bone reads and writes by BoneType are checked both
 * inside and outside a session.
 */
using System.Linq;
using DrateRio.FinalIK;
using UnityEngine;
using Xunit;

namespace DrateRio.Tests
{
    /// <summary>
    /// IK agents through IKCore and bone editing through MotionEditorCore.
    /// </summary>
    public class IKTests
    {
        [Fact]
        public void IKCoreInit_FillsTheAvatarIKReferencesFromTheBipedBones()
        {
            using var character = new Character();

            Assert.True(IKCore.Init(character.Datas));

            // Assert.Single over GetComponentsInChildren means exactly one AvatarIK anywhere under
            // the datas' object.
            AvatarIK ik = Assert.Single(character.Datas.GetComponentsInChildren<AvatarIK>());
            Assert.Same(character.Find("Bip001 Head"), ik.references.head);
            // Spine lists Bip001 Spine, then Spine1, and the eyes come L, then R.
            Assert.Equal(new[] { character.Find("Bip001 Spine"), character.Find("Bip001 Spine1") }, ik.references.spine);
            Assert.Equal(new[] { character.Find("Eye_L"), character.Find("Eye_R") }, ik.references.eyes);
        }

        [Fact]
        public void IKCoreInit_WithoutAHead_FailsAndLeavesNoAvatarIKForTheAgents()
        {
            using var character = new Character(withHead: false);

            // The head bone is required: without it Init fails, no AvatarIK is left on the datas,
            // and every agent getter returns null.
            Assert.False(IKCore.Init(character.Datas));
            Assert.Null(character.Datas.GetComponent<AvatarIK>());
            Assert.Null(IKCore.GetLookAtIKAgent(character.Datas));
            Assert.Null(IKCore.GetGrabIKAgent(character.Datas, GrabIK.Type.Left));
        }

        [Fact]
        public void GetLookAtIKAgent_StandsOnTheAvatarBonesAndIsAddedOnce()
        {
            using var character = new Character();
            IKCore.Init(character.Datas);
            AvatarIK.References bones = character.Datas.GetComponent<AvatarIK>().references;

            // The getter returns a general agent type; the test expects it to hold a LookAtIK.
            var look = (LookAtIK)IKCore.GetLookAtIKAgent(character.Datas);

            // The solver bones wrap the same transforms as the AvatarIK references, compared by
            // identity.
            Assert.Same(bones.head, look.solver.head.transform);
            Assert.Equal(bones.spine, look.solver.spine.Select(bone => bone.transform));
            Assert.Equal(bones.eyes, look.solver.eyes.Select(bone => bone.transform));
            // A second call returns the existing agent instead of adding another.
            Assert.Same(look, IKCore.GetLookAtIKAgent(character.Datas));
        }

        [Fact]
        public void GetGroundIKAgent_HitsEveryLayerWithFiveSpineEffectorsInOrder()
        {
            using var character = new Character();
            IKCore.Init(character.Datas);

            var ground = (GroundIK)IKCore.GetGroundIKAgent(character.Datas);

            Assert.Same(character.Datas.GetComponent<AvatarIK>(), ground.AvatarIK);
            // ~0 has every bit set, so the ground solver hits all layers.
            Assert.Equal(~0, ground.solver.Layers);
            // Order matters here: shoulders, then body, then hands. Index 2 is Body, whose
            // horizontal weight is -0.3.
            Assert.Equal(
                new[] { FullBodyBipedEffector.LeftShoulder, FullBodyBipedEffector.RightShoulder, FullBodyBipedEffector.Body, FullBodyBipedEffector.LeftHand, FullBodyBipedEffector.RightHand },
                ground.spine.Select(effector => effector.effectorType));
            Assert.Equal(-0.3f, ground.spine[2].horizontalWeight);
        }

        [Fact]
        public void GetGrabIKAgent_LeftGivesTheLeftHandAndAnyOtherTypeTheRight()
        {
            using var character = new Character();
            IKCore.Init(character.Datas);

            // Left picks Bip001 L Hand; Right picks the R Hand and records Right as its side.
            var left = (GrabIK)IKCore.GetGrabIKAgent(character.Datas, GrabIK.Type.Left);
            var right = (GrabIK)IKCore.GetGrabIKAgent(character.Datas, GrabIK.Type.Right);

            Assert.Same(character.Find("Bip001 L Hand"), left.Hand);
            Assert.Equal(GrabIK.Type.Right, right.Side);
            Assert.Same(character.Find("Bip001 R Hand"), right.Hand);
        }

        [Fact]
        public void Editor_SessionTurnsTheAnimatorOffAndPausesAndResumesInside()
        {
            using var character = new Character();
            MotionDatas datas = character.Datas;
            // The Animator sits on the Model child, not on the datas' own object.
            Animator animator = character.Find("Model").GetComponent<Animator>();
            // With no session open, end, pause and resume all refuse.
            Assert.False(MotionEditorCore.EndEditor(datas));
            Assert.False(MotionEditorCore.PauseEditor(datas));
            Assert.False(MotionEditorCore.ResumeEditor(datas));

            Assert.True(MotionEditorCore.StartEditor(datas));
            Assert.False(animator.enabled);
            // Resume needs a prior pause, so it fails right after StartEditor.
            Assert.False(MotionEditorCore.ResumeEditor(datas));
            Assert.True(MotionEditorCore.PauseEditor(datas));
            Assert.True(MotionEditorCore.ResumeEditor(datas));
            // EndEditor turns the animator back on.
            Assert.True(MotionEditorCore.EndEditor(datas));
            Assert.True(animator.enabled);

            // Once the animator is gone, both Init and StartEditor fail.
            Object.Destroy(animator);
            Assert.False(MotionEditorCore.Init(datas));
            Assert.False(MotionEditorCore.StartEditor(datas));
        }

        [Fact]
        public void Editor_BonesAreWrittenOnlyInAnOpenUnpausedSession()
        {
            using var character = new Character();
            MotionDatas datas = character.Datas;
            var position = new Vector3(1f, 2f, 3f);
            // This is a unit rotation: 0.6² + 0.8² = 1.
            var rotation = new Quaternion(0f, 0.6f, 0f, 0.8f);
            var scale = new Vector3(2f, 2f, 2f);

            // Writes outside a session return false.
            Assert.False(MotionEditorCore.SetBonePosition(datas, BoneType.LeftHand, position));
            MotionEditorCore.StartEditor(datas);
            Assert.True(MotionEditorCore.SetBonePosition(datas, BoneType.LeftHand, position));
            Assert.True(MotionEditorCore.SetBoneRotation(datas, BoneType.Spine1, rotation));
            Assert.True(MotionEditorCore.SetBoneScale(datas, BoneType.Head, scale));
            MotionEditorCore.PauseEditor(datas);
            // While paused the write is refused, so the head keeps scale 2, as the read below
            // confirms.
            Assert.False(MotionEditorCore.SetBoneScale(datas, BoneType.Head, Vector3.zero));

            Assert.Equal(position, MotionEditorCore.GetBonePosition(datas, BoneType.LeftHand));
            // The position reaches the bone's real transform, not only what the editor reports.
            Assert.Equal(position, character.Find("Bip001 L Hand").position);
            Assert.Equal(rotation, MotionEditorCore.GetBoneRotation(datas, BoneType.Spine1));
            Assert.Equal(scale, MotionEditorCore.GetBoneScale(datas, BoneType.Head));
            // With null datas, a set gives false and a rotation reads as identity.
            Assert.False(MotionEditorCore.SetBonePosition(null, BoneType.Head, position));
            Assert.Equal(Quaternion.identity, MotionEditorCore.GetBoneRotation(null, BoneType.Head));
        }

        [Fact]
        public void Editor_AMissingBoneReadsNeutralAndCannotBeSet()
        {
            using var character = new Character(withHead: false);
            MotionEditorCore.StartEditor(character.Datas);

            // A missing bone reads as zero position and identity rotation, and setting it fails
            // even in an open session.
            Assert.Equal(Vector3.zero, MotionEditorCore.GetBonePosition(character.Datas, BoneType.Head));
            Assert.Equal(Quaternion.identity, MotionEditorCore.GetBoneRotation(character.Datas, BoneType.Head));
            Assert.False(MotionEditorCore.SetBonePosition(character.Datas, BoneType.Head, Vector3.zero));
        }
    }
}
