/*
 * Checks how spring bones are set up on the test Character. MotionCore.Init converts native
 * DynamicBone components and colliders into the project's own agents. DynamicBoneCore then adds
 * agents for hair strands, beard and breast controllers, with fixed values and capsule colliders
 * on the body. Each test builds a fresh Character, runs Init and reads the results back through
 * bones found by name. Start and Stop calls are checked only through the agents' enabled flags,
 * and null datas and a head-less character cover the failure and empty paths.
 */
using System.Linq;
using DrateRio.DynamicBone;
using DrateRio.EInterface;
using UnityEngine;
using Xunit;
using Native = DrateRio.DynamicBone.Native;

namespace DrateRio.Tests
{
    /// <summary>
    /// Spring bones through MotionCore.Init and DynamicBoneCore.
    /// </summary>
    public class DynamicBoneCoreTests
    {
        // A collider kind that the conversion does not know.
        private class OtherCollider : Native.DynamicBoneColliderBase
        {
        }

        /// <summary>
        /// Reads the project agent on a named bone; the result is null when that bone has none,
        /// which the hair test relies on.
        /// </summary>
        private static DynamicBone.DynamicBone Agent(Character character, string bone)
        {
            return character.Find(bone).GetComponent<DynamicBone.DynamicBone>();
        }

        // A native chain on the first hair strand, as an imported model brings it.
        private static Native.DynamicBone AddNativeHair(Character character)
        {
            // The component sits on the Hair object while its root points one level down at
            // Hair_A, so the converted agent is expected on Hair with Root Hair_A.
            var native = character.Find("Hair").gameObject.AddComponent<Native.DynamicBone>();
            native.root = character.Find("Hair_A");
            // Non-default damping and radius let the test tell copied values apart from the ones
            // the hair setup assigns to new strands (0.2 and 0.03).
            native.damping = 0.7f;
            native.radius = 0.05f;
            return native;
        }

        [Fact]
        public void Init_ConvertsNativeBonesAndCapsuleAndPlaneColliders_Once()
        {
            using var character = new Character();
            Native.DynamicBone native = AddNativeHair(character);
            // A capsule collider with radius 0.3 goes on Bip001 and a plane collider on Model;
            // each should become its project counterpart.
            character.Find("Bip001").gameObject.AddComponent<Native.DynamicBoneCollider>().radius = 0.3f;
            character.Find("Model").gameObject.AddComponent<Native.DynamicBonePlaneCollider>().center = new Vector3(0f, 1f, 0f);
            // Conversion does not know OtherCollider, so it must survive; Assert.True on a Unity
            // object holds while the object is not destroyed.
            var other = character.Find("Bip001 L Hand").gameObject.AddComponent<OtherCollider>();

            MotionCore.Init(character.Datas);

            var converted = Assert.IsType<DynamicBone.DynamicBone>(character.Datas.DynamicBones[0]);
            Assert.Same(Agent(character, "Hair"), converted);
            Assert.Same(character.Find("Hair_A"), converted.Root);
            Assert.Equal(0.7f, converted.Damping);
            Assert.Equal(0.05f, converted.Radius);
            // The chain runs from the root down through its one child: Hair_A, then Hair_A1.
            Assert.Equal(new[] { character.Find("Hair_A"), character.Find("Hair_A1") }, converted.chain);
            // False here means the native component was destroyed once it had been converted.
            Assert.False(native);
            Assert.Equal(0.3f, character.Find("Bip001").GetComponent<DynamicBoneColliderAgent>().Radius);
            Assert.Equal(new Vector3(0f, 1f, 0f), character.Find("Model").GetComponent<DynamicBoneColliderPanel>().center);
            Assert.True(other);

            // A second DynamicBoneCore.Init must report success without adding agents, so the
            // count taken here has to match afterwards.
            int count = character.Datas.DynamicBones.Count;
            Assert.True(DynamicBoneCore.Init(character.Datas));
            Assert.Equal(count, character.Datas.DynamicBones.Count);
        }

        [Fact]
        public void Hair_EachChainGetsAnEnabledAgentHoldingTheBodyCapsules_AndStopHairDisablesThem()
        {
            using var character = new Character();
            AddNativeHair(character);

            MotionCore.Init(character.Datas);

            DynamicBone.DynamicBone strand = Agent(character, "Hair_B");
            Assert.Same(character.Find("Hair_B"), strand.Root);
            Assert.Equal(0.2f, strand.Damping);
            Assert.Equal(0.03f, strand.Radius);
            // The stiffness distribution curve starts at 0.7.
            Assert.Equal(0.7f, strand.StiffnessDistrib.keys[0].value);
            Assert.True(strand.enabled);
            // The strand's colliders include the capsule that the setup put on Bip001 Spine.
            Assert.Contains(character.Find("Bip001 Spine").GetComponent<DynamicBone.DynamicBoneCollider>(), strand.colliders);
            // The converted agent already stands on the first strand and keeps its values.
            Assert.Null(Agent(character, "Hair_A"));
            Assert.Equal(0.7f, Agent(character, "Hair").Damping);

            // StopHair disables both the strand built by the setup and the converted agent on
            // Hair.
            Assert.True(DynamicBoneCore.StopHair(character.Datas));
            Assert.False(strand.enabled);
            Assert.False(Agent(character, "Hair").enabled);
        }

        [Fact]
        public void Beard_GetsTheBeardRadiusAndStopsAndStartsAgain()
        {
            using var character = new Character();
            MotionCore.Init(character.Datas);

            // The Character has one beard chain, so exactly one agent is expected, rooted at
            // Beard_A.
            DynamicBoneAgent beard = Assert.Single(DynamicBoneCore.GetBeardDynamicBone(character.Datas));
            Assert.Same(character.Find("Beard_A"), beard.Root);
            Assert.Equal(0.02f, beard.Radius);

            Assert.True(DynamicBoneCore.StopBeard(character.Datas));
            Assert.False(Agent(character, "Beard_A").enabled);
            Assert.True(DynamicBoneCore.StartBeard(character.Datas));
            Assert.True(Agent(character, "Beard_A").enabled);
        }

        [Fact]
        public void GetBreastDynamicBone_GivesOneAgentPerControllerWithTheBreastValues()
        {
            using var character = new Character();
            MotionCore.Init(character.Datas);

            DynamicBoneAgent[] breasts = DynamicBoneCore.GetBreastDynamicBone(character.Datas);

            // Agents come back in controller order, L then R.
            Assert.Equal(new[] { character.Find("BreastController_L"), character.Find("BreastController_R") }, breasts.Select(agent => agent.Root));
            Assert.All(breasts, agent => Assert.Equal(0.1f, agent.Stiffness));
            // A second call hands back the same agent instance instead of creating new ones.
            Assert.Same(breasts[0], DynamicBoneCore.GetBreastDynamicBone(character.Datas)[0]);
        }

        [Theory]
        [InlineData(true, 0.14f)]
        [InlineData(false, 0.16f)]
        public void BodyCapsules_FollowTheBreastAdjustLayoutAndReplaceAPlaneCollider(bool slim, float spineRadius)
        {
            using var character = new Character();
            // BreastAdjust bones under both controllers select the slim layout, which gives a
            // spine capsule radius of 0.14 and a collider on the right forearm; without them the
            // radius is 0.16 and the forearm gets no collider.
            if (slim)
            {
                Character.Bone(character.Find("BreastController_L"), "BreastAdjust_L");
                Character.Bone(character.Find("BreastController_R"), "BreastAdjust_R");
            }
            character.Find("Bip001 Spine1").gameObject.AddComponent<Native.DynamicBonePlaneCollider>();

            MotionCore.Init(character.Datas);

            Assert.Equal(spineRadius, character.Find("Bip001 Spine").GetComponent<DynamicBoneColliderAgent>().Radius);
            Assert.Equal(slim, character.Find("Bip001 R Forearm").GetComponent<DynamicBoneColliderAgent>() != null);
            // The native plane collider on Spine1 is not converted into a panel; a capsule
            // collider stands there instead.
            Assert.Null(character.Find("Bip001 Spine1").GetComponent<DynamicBoneColliderPanel>());
            Assert.NotNull(character.Find("Bip001 Spine1").GetComponent<DynamicBone.DynamicBoneCollider>());
        }

        [Fact]
        public void NullDatasGivesFalse_AndACharacterWithoutAHeadGetsNoHairOrBeard()
        {
            // Every entry point answers false for null datas instead of throwing.
            Assert.False(DynamicBoneCore.Init(null));
            Assert.False(DynamicBoneCore.StartHair(null));
            Assert.False(DynamicBoneCore.StopHair(null));
            Assert.False(DynamicBoneCore.StartBeard(null));
            Assert.False(DynamicBoneCore.StopBeard(null));

            using var character = new Character(withHead: false);
            MotionCore.Init(character.Datas);
            // Without a head there are no hair or beard bones, so DynamicBones stays empty and no
            // beard agent is found.
            Assert.Empty(character.Datas.DynamicBones);
            Assert.Empty(DynamicBoneCore.GetBeardDynamicBone(character.Datas));
        }
    }
}
