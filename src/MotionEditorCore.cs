/*
 * A thin static front for the MotionEditorIK component on a MotionDatas object. Init adds the
 * component if it is missing and returns the result of its Init. StartEditor and the bone get and
 * set methods create it on demand through Init, while EndEditor, ResumeEditor and PauseEditor
 * return false if it was never created. Each call forwards to the component method of the same
 * name. A null datas gives false, or, for the getters, Vector3.zero or Quaternion.identity with a
 * logged error.
 */
using UnityEngine;
using UnityEngine.Playables;

namespace DrateRio
{
    public static class MotionEditorCore
    {
        /// <summary>
        /// 初始化编辑器功能
        /// </summary>
        /// <param name="datas"></param>
        /// <returns></returns>
        public static bool Init(MotionDatas datas)
        {
            if (datas == null) { return false; }
            // Adds the component on the first call; a later call initialises the same one again.
            if (!datas.motionEditorIK) { datas.motionEditorIK = datas.gameObject.AddComponent<IK.MotionEditorIK>(); }
            return datas.motionEditorIK.Init();
        }

        /// <summary>
        /// 开始编辑功能
        /// </summary>
        /// <param name="datas"></param>
        /// <returns></returns>
        public static bool StartEditor(MotionDatas datas)
        {
            // Init's result is ignored, so the editor is started even when that setup reported
            // failure.
            if (!datas.motionEditorIK)
            {
                Init(datas);
            }

            return datas.motionEditorIK.StartEditor();
        }

        /// <summary>
        /// 结束编辑功能
        /// </summary>
        /// <param name="datas"></param>
        /// <returns></returns>
        public static bool EndEditor(MotionDatas datas)
        {
            // Ending an editor that was never created returns false and does not create one.
            if (!datas.motionEditorIK)
            {
                return false;
            }


            return datas.motionEditorIK.EndEditor();
        }


        /// <summary>
        /// 开始编辑
        /// </summary>
        /// <param name="datas"></param>
        /// <returns></returns>
        public static bool ResumeEditor(MotionDatas datas)
        {
            // Resume and pause never create the component, unlike start and the bone accessors.
            if (!datas.motionEditorIK)
            {

                return false;
            }
            return datas.motionEditorIK.ResumeEditor();
        }


        /// <summary>
        /// 暂停编辑
        /// </summary>
        /// <param name="datas"></param>
        /// <returns></returns>
        public static bool PauseEditor(MotionDatas datas)
        {
            if (!datas.motionEditorIK)
            {

                return false;
            }
            return datas.motionEditorIK.PauseEditor();
        }


        /// <summary>
        /// 获取骨骼位置
        /// </summary>
        /// <param name="datas"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static Vector3 GetBonePosition(MotionDatas datas, BoneType type)
        {
            if(datas == null)
            {

                Debug.LogError("动画数据丢失");
                // The zero vector is the failure value; callers cannot tell it apart from a bone
                // that sits at the origin.
                return Vector3.zero;
            }
            if (!datas.motionEditorIK)
            {
                // The first bone read creates and initialises the editor component as a side
                // effect.
                Init(datas);
            }

            return datas.motionEditorIK.GetBonePosition(type);
        }

        /// <summary>
        /// 获取骨骼旋转
        /// </summary>
        /// <param name="datas"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static Quaternion GetBoneRotation(MotionDatas datas, BoneType type)
        {
            if (datas == null)
            {

                Debug.LogError("动画数据丢失");
                return Quaternion.identity;
            }
            if (!datas.motionEditorIK)
            {
                Init(datas);
            }

            return datas.motionEditorIK.GetBoneRotation(type);
        }

        /// <summary>
        /// 获取骨骼尺寸
        /// </summary>
        /// <param name="datas"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static Vector3 GetBoneScale(MotionDatas datas, BoneType type)
        {
            if (datas == null)
            {

                Debug.LogError("动画数据丢失");
                // The scale failure value is zero, not one.
                return Vector3.zero;
            }
            if (!datas.motionEditorIK)
            {
                Init(datas);
            }

            return datas.motionEditorIK.GetBoneScale(type);
        }


        /// <summary>
        /// 设置骨骼位置
        /// </summary>
        /// <param name="datas"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static bool SetBonePosition(MotionDatas datas, BoneType type, Vector3 pos)
        {
            if (datas == null)
            {
                return false;
            }
            // Setters create the editor on demand like the getters, but a null datas gives false
            // with no log.
            if (!datas.motionEditorIK)
            {
                Init(datas);
            }

            return datas.motionEditorIK.SetBonePosition(type, pos);
        }

        /// <summary>
        /// 设置骨骼旋转
        /// </summary>
        /// <param name="datas"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static bool SetBoneRotation(MotionDatas datas, BoneType type, Quaternion qua)
        {
            if (datas == null)
            {
                return false;
            }
            if (!datas.motionEditorIK)
            {
                Init(datas);
            }

            return datas.motionEditorIK.SetBoneRotation(type, qua);
        }

        /// <summary>
        /// 设置骨骼尺寸
        /// </summary>
        /// <param name="datas"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static bool SetBoneScale(MotionDatas datas, BoneType type, Vector3 scale)
        {
            if (datas == null)
            {

                return false;
            }
            if (!datas.motionEditorIK)
            {
                Init(datas);
            }

            return datas.motionEditorIK.SetBoneScale(type, scale);
        }
    }
}
