/*
 * Pairs a side with its hand transform, both fixed at construction. AvatarIK passes a by-name
 * lookup, so Hand may be null.
 */
using UnityEngine;

namespace DrateRio
{
    /// <summary>
    /// The grab agent of one hand.
    /// </summary>
    public class GrabIK : GrabIKAgent
    {
        public enum Type
        {
            Left,
            Right
        }

        public Type Side { get; private set; }

        public Transform Hand { get; private set; }

        public GrabIK(Type side, Transform hand)
        {
            Side = side;
            Hand = hand;
        }
    }
}
