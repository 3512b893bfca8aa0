using System;
using DrateRio.Helper;
using UnityEngine;
using Xunit;

// The stand-in engine keeps static state, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DrateRio.Tests
{
    /// <summary>
    /// A character as a host builds it: MotionDatas on the root, the Animator on a child, and
    /// biped bones with hair, beard, eyes and breast controllers. Destroyed after each test.
    /// </summary>
    public sealed class Character : IDisposable
    {
        public readonly GameObject Root = new GameObject("Character");
        public readonly MotionDatas Datas;

        public Character(bool withHead = true)
        {
            Bone(Root.transform, "Model").gameObject.AddComponent<Animator>();
            Transform spine1 = Bone(Bone(Bone(Root.transform, "Bip001"), "Bip001 Spine"), "Bip001 Spine1");
            if (withHead)
            {
                Transform head = Bone(spine1, "Bip001 Head");
                Transform hairRoot = Bone(Bone(head, "Hair"), "root");
                Bone(Bone(hairRoot, "Hair_A"), "Hair_A1");
                Bone(hairRoot, "Hair_B");
                Bone(Bone(Bone(head, "beard"), "root"), "Beard_A");
                Bone(head, "Eye_L");
                Bone(head, "Eye_R");
            }
            foreach (string side in new[] { "L", "R" })
            {
                Bone(Bone(Bone(spine1, "Bip001 " + side + " UpperArm"), "Bip001 " + side + " Forearm"), "Bip001 " + side + " Hand");
                Bone(spine1, "BreastController_" + side);
            }
            Datas = Root.AddComponent<MotionDatas>();
        }

        public static Transform Bone(Transform parent, string name)
        {
            Transform bone = new GameObject(name).transform;
            bone.SetParent(parent);
            return bone;
        }

        public Transform Find(string name)
        {
            return Root.transform.FindChildByName(name);
        }

        public void Dispose()
        {
            UnityEngine.Object.Destroy(Root);
        }
    }
}
