/*
 * Exposes the native capsule collider's fields through DynamicBoneColliderAgent. Direction and
 * Bound are reachable only through that interface.
 */
namespace DrateRio.DynamicBone
{
	using DrateRio.EInterface;
	using UnityEngine;

	/// <summary>
	/// The project's capsule collider over the native one.
	/// </summary>
	public class DynamicBoneCollider : Native.DynamicBoneCollider, DynamicBoneColliderAgent
	{
		Direction DynamicBoneColliderAgent.Direction { get { return direction; } set { direction = value; } }
		public Vector3 Center { get { return center; } set { center = value; } }
		Bound DynamicBoneColliderAgent.Bound { get { return bound; } set { bound = value; } }
		public float Radius { get { return radius; } set { radius = value; } }
		public float Height { get { return height; } set { height = value; } }

		public void DynamicBonePacking(Native.DynamicBoneColliderBase dynamicBoneColliderBase)
		{
			direction = dynamicBoneColliderBase.direction;
			center = dynamicBoneColliderBase.center;
			bound = dynamicBoneColliderBase.bound;

			// Radius and height are copied only from a capsule. From a plane collider they keep
			// their current values.
			if(dynamicBoneColliderBase is Native.DynamicBoneCollider capsule)
			{
				radius = capsule.radius;
				height = capsule.height;
			}
		}

		public void Destroy()
		{
			// The call with an argument resolves to the static Object.Destroy, which removes this
			// component from its GameObject.
			Destroy(this);
		}
	}
}
