// Stand-in for the outside IK library: only the members that the project calls, and no solving.
using UnityEngine;

namespace DrateRio.FinalIK
{
    /// <summary>
    /// The bones a look-at solver turns: head, spine and eyes.
    /// </summary>
    public class IKSolverLookAt
    {
        public LookAtBone head = new LookAtBone();
        public LookAtBone[] spine = new LookAtBone[0];
        public LookAtBone[] eyes = new LookAtBone[0];

        public class LookAtBone
        {
            public Transform transform;

            public LookAtBone()
            {
            }

            public LookAtBone(Transform transform)
            {
                this.transform = transform;
            }
        }
    }

    public enum FullBodyBipedEffector
    {
        Body,
        LeftShoulder,
        RightShoulder,
        LeftHand,
        RightHand
    }
}
