using UnityEngine;

namespace DrateRio
{
    /// <summary>
    /// Turns the head, spine and eyes of its solver towards a target.
    /// </summary>
    public class LookAtIK : MonoBehaviour, LookAtIKAgent
    {
        public FinalIK.IKSolverLookAt solver = new FinalIK.IKSolverLookAt();
    }
}
