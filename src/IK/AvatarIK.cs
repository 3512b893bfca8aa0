using DrateRio.Helper;
using UnityEngine;

namespace DrateRio
{
    /// <summary>
    /// Finds the character's biped bones by name under this object and holds them for the IK
    /// agents.
    /// </summary>
    public class AvatarIK : MonoBehaviour
    {
        public class References
        {
            public Transform head;
            // Root first.
            public Transform[] spine = new Transform[0];
            public Transform[] eyes = new Transform[0];
        }

        public References references = new References();

        public GrabIK LeftGrabIK { get; private set; }
        public GrabIK RightGrabIK { get; private set; }

        /// <summary>
        /// Returns false when the head is missing.
        /// </summary>
        public bool Init()
        {
            references.head = transform.FindChildByName("Bip001 Head");
            if (references.head == null) { return false; }

            references.spine = transform.FindChildListBySubName("Bip001 Spine");
            references.eyes = references.head.FindChildListBySubName("Eye");

            LeftGrabIK = new GrabIK(GrabIK.Type.Left, transform.FindChildByName("Bip001 L Hand"));
            RightGrabIK = new GrabIK(GrabIK.Type.Right, transform.FindChildByName("Bip001 R Hand"));

            return true;
        }
    }
}
