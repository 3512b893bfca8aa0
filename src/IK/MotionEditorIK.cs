/*
 * Holds the nine biped bones found by name. They can be read at any time, but written only inside
 * an open, unpaused editing session. Init must run first. StartEditor turns the Animator off and
 * EndEditor turns it back on. The session and Set methods refuse a call by returning false, not by
 * throwing.
 */
using DrateRio.Helper;
using UnityEngine;

namespace DrateRio.IK
{
    /// <summary>
    /// Edits the pose of the biped bones. The Animator is off while an editing session is open, so
    /// that it does not overwrite the edited pose.
    /// </summary>
    public class MotionEditorIK : MonoBehaviour
    {
        // Bone names in BoneType order.
        private static readonly string[] BoneNames =
        {
            "Bip001 Head", "Bip001 Spine", "Bip001 Spine1", "Bip001 L UpperArm", "Bip001 R UpperArm",
            "Bip001 L Forearm", "Bip001 R Forearm", "Bip001 L Hand", "Bip001 R Hand"
        };

        private Animator animator;
        /// <summary>
        /// Indexed by (int)BoneType, so BoneNames must stay in enum order. A bone whose name is not
        /// found stays null.
        /// </summary>
        private readonly Transform[] bones = new Transform[BoneNames.Length];
        private bool isEditing;
        private bool isPaused;

        /// <summary>
        /// Finds the Animator and the bones under this object; false without an Animator.
        /// </summary>
        public bool Init()
        {
            animator = GetComponentInChildren<Animator>();
            for (int i = 0; i < BoneNames.Length; i++)
            {
                bones[i] = transform.FindChildByName(BoneNames[i]);
            }
            return animator != null;
        }

        public bool StartEditor()
        {
            // With a null animator, Init has not found one. A second StartEditor during a session
            // returns false, so sessions do not nest.
            if (animator == null || isEditing) { return false; }

            isEditing = true;
            isPaused = false;
            animator.enabled = false;
            return true;
        }

        public bool EndEditor()
        {
            if (!isEditing) { return false; }

            isEditing = false;
            isPaused = false;
            // The Animator is re-enabled here even if it was off before StartEditor.
            animator.enabled = true;
            return true;
        }

        public bool PauseEditor()
        {
            if (!isEditing || isPaused) { return false; }

            // Pausing keeps the Animator off and only blocks writes.
            isPaused = true;
            return true;
        }

        public bool ResumeEditor()
        {
            if (!isEditing || !isPaused) { return false; }

            isPaused = false;
            return true;
        }

        public Vector3 GetBonePosition(BoneType type)
        {
            Transform bone = bones[(int)type];
            // A missing bone reads as zero position, identity rotation and, from GetBoneScale,
            // zero scale rather than one.
            return bone != null ? bone.position : Vector3.zero;
        }

        public Quaternion GetBoneRotation(BoneType type)
        {
            Transform bone = bones[(int)type];
            return bone != null ? bone.rotation : Quaternion.identity;
        }

        public Vector3 GetBoneScale(BoneType type)
        {
            Transform bone = bones[(int)type];
            return bone != null ? bone.localScale : Vector3.zero;
        }

        public bool SetBonePosition(BoneType type, Vector3 pos)
        {
            Transform bone = GetEditableBone(type);
            if (bone == null) { return false; }

            bone.position = pos;
            return true;
        }

        public bool SetBoneRotation(BoneType type, Quaternion qua)
        {
            Transform bone = GetEditableBone(type);
            if (bone == null) { return false; }

            bone.rotation = qua;
            return true;
        }

        public bool SetBoneScale(BoneType type, Vector3 scale)
        {
            Transform bone = GetEditableBone(type);
            if (bone == null) { return false; }

            bone.localScale = scale;
            return true;
        }

        // A bone may be written only while a session is open and not paused.
        private Transform GetEditableBone(BoneType type)
        {
            // For example, after PauseEditor this returns null, so SetBoneRotation returns false
            // and leaves the bone untouched. An unfound bone also gives null, so a false result
            // does not say which case occurred.
            return isEditing && !isPaused ? bones[(int)type] : null;
        }
    }
}
