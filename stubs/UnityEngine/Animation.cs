// Stand-in for Unity's animation assets and components: only the members that the project calls.
// Not the engine: nothing is sampled or posed.
namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public bool applyRootMotion { get; set; }
    }

    /// <summary>
    /// Unity's humanoid body parts, in Unity's numbering.
    /// </summary>
    public enum AvatarMaskBodyPart
    {
        Root,
        Body,
        Head,
        LeftLeg,
        RightLeg,
        LeftArm,
        RightArm,
        LeftFingers,
        RightFingers,
        LeftFootIK,
        RightFootIK,
        LeftHandIK,
        RightHandIK
    }

    /// <summary>
    /// A new mask has every body part on.
    /// </summary>
    public class AvatarMask : Object
    {
        private readonly bool[] inactive = new bool[13];

        public void SetHumanoidBodyPartActive(AvatarMaskBodyPart part, bool value)
        {
            inactive[(int)part] = !value;
        }

        public bool GetHumanoidBodyPartActive(AvatarMaskBodyPart part)
        {
            return !inactive[(int)part];
        }
    }

    /// <summary>
    /// A clip without curves; its length is settable here.
    /// </summary>
    public class AnimationClip : Object
    {
        public float length { get; set; }
    }

    public class AnimationCurve
    {
        public Keyframe[] keys { get; }

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }
    }

    public struct Keyframe
    {
        public float time;
        public float value;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }
}
