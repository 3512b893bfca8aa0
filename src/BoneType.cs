namespace DrateRio
{
    /// <summary>
    /// The biped bones that the project looks up by name.
    /// </summary>
    public enum BoneType
    {
        Head,
        Spine,
        Spine1,
        LeftUpperArm,
        RightUpperArm,
        LeftForearm,
        RightForearm,
        LeftHand,
        RightHand
    }
}
