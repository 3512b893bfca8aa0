using UnityEngine;

namespace DrateRio
{
    /// <summary>
    /// Keeps the character on the ground through its spine effectors.
    /// </summary>
    public class GroundIK : MonoBehaviour, GroundIKAgent
    {
        public AvatarIK AvatarIK;

        public IK.GrounderIK.Grounding solver = new IK.GrounderIK.Grounding();

        public IK.GrounderIK.SpineEffector[] spine = new IK.GrounderIK.SpineEffector[0];
    }
}

namespace DrateRio.IK.GrounderIK
{
    public class Grounding
    {
        /// <summary>
        /// The layer mask that ground raycasts hit.
        /// </summary>
        public int Layers;
    }

    /// <summary>
    /// How far one body effector follows the ground, sideways and up.
    /// </summary>
    public class SpineEffector
    {
        public FinalIK.FullBodyBipedEffector effectorType;
        public float horizontalWeight;
        public float verticalWeight;

        public SpineEffector(FinalIK.FullBodyBipedEffector effectorType, float horizontalWeight, float verticalWeight)
        {
            this.effectorType = effectorType;
            this.horizontalWeight = horizontalWeight;
            this.verticalWeight = verticalWeight;
        }
    }
}
