/*
 * Wraps a Unity AvatarMask: the constructor turns off the listed body parts and the four IK goals,
 * and callers can later toggle or query single parts. SkeletonPart values are cast straight to
 * AvatarMaskBodyPart, so their order must match Unity's enum member for member.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DrateRio
{
    public enum SkeletonPart
    {
        Root,
        Body,
        Head,
        LeftLeg,
        RightLeg,
        LeftArm,
        RightArm,
        LeftFingers,
        RightFingers
    }

    public class Skeleton
    {
        public AvatarMask AvatarMask
        {
            get; private set;
        }

        public Skeleton(List<SkeletonPart> parts)
        {
            AvatarMask = new AvatarMask();
            // A null list is allowed and skips this loop.
            for (int i = 0; parts != null && i < parts.Count; i++)
            {
                SetSkeletonActive(parts[i], false);
            }
            // The IK goals have no SkeletonPart member, so their AvatarMaskBodyPart values are
            // cast in to reach the same setter.
            SetSkeletonActive((SkeletonPart)AvatarMaskBodyPart.LeftFootIK, false);
            SetSkeletonActive((SkeletonPart)AvatarMaskBodyPart.RightFootIK, false);
            SetSkeletonActive((SkeletonPart)AvatarMaskBodyPart.LeftHandIK, false);
            SetSkeletonActive((SkeletonPart)AvatarMaskBodyPart.RightHandIK, false);
        }

        /// <summary>
        /// active defaults to true, so a call with only a part turns it on.
        /// </summary>
        public void SetSkeletonActive(SkeletonPart part, bool active = true)
        {
            AvatarMask.SetHumanoidBodyPartActive((AvatarMaskBodyPart)part, active);
        }

        public bool GetSkeletonActive(SkeletonPart part)
        {
            return AvatarMask.GetHumanoidBodyPartActive((AvatarMaskBodyPart)part);
        }
    }
}
