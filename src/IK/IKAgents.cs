namespace DrateRio
{
    /// <summary>
    /// What IKCore.GetLookAtIKAgent hands out.
    /// </summary>
    public interface LookAtIKAgent
    {
    }

    /// <summary>
    /// What IKCore.GetGroundIKAgent hands out.
    /// </summary>
    public interface GroundIKAgent
    {
    }

    /// <summary>
    /// What IKCore.GetGrabIKAgent hands out.
    /// </summary>
    public interface GrabIKAgent
    {
    }
}
