/*
 * Adds and hands out inverse-kinematics components on the GameObject that carries a MotionDatas.
 * Init adds an AvatarIK and records whether it set up in datas.IsIKInit. The look-at and ground
 * getters need that AvatarIK already present: on the first request they build their component from
 * its bone references, and on later calls they return the component already there. The grab getter
 * returns one of the two hand components the AvatarIK holds. A null datas or a missing AvatarIK
 * gives false or null.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Animations;

namespace DrateRio
{
    public static class IKCore
    {
        /// <summary>
        /// 初始化IK核心
        /// </summary>
        /// <param name="datas"></param>
        /// <returns></returns>
        public static bool Init(MotionDatas datas)
        {
            if (datas == null) { return false; }

            if (datas.IsIKInit) { return true; }

            // An AvatarIK that is already present counts as success, though its Init is not called
            // here and IsIKInit stays as it was.
            AvatarIK ik = datas.GetComponent<AvatarIK>();
            if (ik != null) { return true; }

            ik = datas.gameObject.AddComponent<AvatarIK>();

            datas.IsIKInit = ik.Init();

            // A failed AvatarIK is removed so that a later call can add a fresh one and try again.
            if (!datas.IsIKInit) { Object.Destroy(ik); }

            return datas.IsIKInit;
        }

        public static LookAtIKAgent GetLookAtIKAgent(MotionDatas datas)
        {
            if (datas == null) { return null; }

            AvatarIK ik = datas.GetComponent<AvatarIK>();
            if (ik == null) { return null; }

            LookAtIK look = datas.GetComponent<LookAtIK>();
            if (look != null) { return look; }

            look = datas.gameObject.AddComponent<LookAtIK>();

            // Head, spine and eye bones are copied from the AvatarIK references, one LookAtBone
            // per reference, so the solver arrays have the same lengths as those reference arrays.
            look.solver.head.transform = ik.references.head;
            look.solver.spine = new FinalIK.IKSolverLookAt.LookAtBone[ik.references.spine.Length];
            for (int i = 0; i < look.solver.spine.Length; i++)
            {
                look.solver.spine[i] = new FinalIK.IKSolverLookAt.LookAtBone(ik.references.spine[i]);
            }

            look.solver.eyes = new FinalIK.IKSolverLookAt.LookAtBone[ik.references.eyes.Length];
            for (int i = 0; i < look.solver.eyes.Length; i++)
            {
                look.solver.eyes[i] = new FinalIK.IKSolverLookAt.LookAtBone(ik.references.eyes[i]);
            }

            return look;
        }

        public static GroundIKAgent GetGroundIKAgent(MotionDatas datas)
        {
            if (datas == null) { return null; }

            AvatarIK ik = datas.GetComponent<AvatarIK>();
            if (ik == null) { return null; }

            GroundIK ground = datas.GetComponent<GroundIK>();
            if (ground != null) { return ground; }

            ground = datas.gameObject.AddComponent<GroundIK>();
            ground.AvatarIK = ik;
            ground.solver.Layers = ~0;//mask：~0表示所有层
            // The array holds exactly the five effectors assigned below: both shoulders, the body
            // and both hands. If its size and the assignments disagree, slots are left null or the
            // code throws.
            ground.spine = new IK.GrounderIK.SpineEffector[5];

            ground.spine[0] = new IK.GrounderIK.SpineEffector(FinalIK.FullBodyBipedEffector.LeftShoulder, 1, 0.3f);
            ground.spine[1] = new IK.GrounderIK.SpineEffector(FinalIK.FullBodyBipedEffector.RightShoulder, 1, 0.3f);

            ground.spine[2] = new IK.GrounderIK.SpineEffector(FinalIK.FullBodyBipedEffector.Body, -0.3f, 0.3f);
            ground.spine[3] = new IK.GrounderIK.SpineEffector(FinalIK.FullBodyBipedEffector.LeftHand, 0.5f, 0);
            ground.spine[4] = new IK.GrounderIK.SpineEffector(FinalIK.FullBodyBipedEffector.RightHand, 0.5f, 0);

            return ground;
        }

        public static GrabIKAgent GetGrabIKAgent(MotionDatas datas,GrabIK.Type type)
        {
            if (datas == null) { return null; }

            AvatarIK ik = datas.GetComponent<AvatarIK>();
            if (ik == null) { return null; }
            // Every value other than Left, not only Right, returns the right-hand component.
            if(type == GrabIK.Type.Left)
            {
                return ik.LeftGrabIK;
            }else
            {
                return ik.RightGrabIK;
            }
        }
    }
}
