// Stand-in for the outside spring-bone library: the settings that the project's classes use and
// the chain set-up, with no physics.
using System.Collections.Generic;
using UnityEngine;

namespace DrateRio.DynamicBone.Native
{
	/// <summary>
	/// A spring-bone chain from root down, with its settings and colliders.
	/// </summary>
	public class DynamicBone : MonoBehaviour
	{
		public Transform root;
		public float damping;
		public float elasticity;
		public float stiffness;
		public float inert;
		public float radius;
		public Vector3 gravity;
		public AnimationCurve stiffnessDistrib;
		public AnimationCurve inertDistrib;
		public List<DynamicBoneColliderBase> colliders = new List<DynamicBoneColliderBase>();

		/// <summary>
		/// The transforms of the chain, root first, as SetupChain gathered them.
		/// </summary>
		public List<Transform> chain = new List<Transform>();

		public void SetupChain()
		{
			chain.Clear();
			if(root != null)
			{
				AddToChain(root);
			}
		}

		private void AddToChain(Transform transform)
		{
			chain.Add(transform);
			for(int index = 0; index < transform.childCount; ++index)
			{
				AddToChain(transform.GetChild(index));
			}
		}
	}

	public class DynamicBoneColliderBase : MonoBehaviour
	{
		public enum Direction
		{
			X,
			Y,
			Z
		}

		public enum Bound
		{
			Outside,
			Inside
		}

		public Direction direction;
		public Vector3 center;
		public Bound bound;
	}

	/// <summary>
	/// A capsule collider.
	/// </summary>
	public class DynamicBoneCollider : DynamicBoneColliderBase
	{
		public float radius;
		public float height;
	}

	public class DynamicBonePlaneCollider : DynamicBoneColliderBase
	{
	}
}
