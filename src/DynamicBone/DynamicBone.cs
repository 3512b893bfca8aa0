/*
 * Adapts the native spring-bone component to DynamicBoneAgent. Each property reads or writes the
 * inherited native field of the same name, and starting or stopping only toggles enabled.
 * DynamicBonePacking copies a native component's settings and colliders, then calls Init to
 * rebuild the chain from Root.
 */
namespace DrateRio.DynamicBone
{
	using DrateRio.EInterface;
	using UnityEngine;

	/// <summary>
	/// The project's spring-bone agent; its properties read and write the native settings, so it
	/// is found as a native component too.
	/// </summary>
	public class DynamicBone : Native.DynamicBone, DynamicBoneAgent
	{
		public Transform Root { get { return root; } set { root = value; } }
		public float Damping { get { return damping; } set { damping = value; } }
		public float Elasticity { get { return elasticity; } set { elasticity = value; } }
		public float Stiffness { get { return stiffness; } set { stiffness = value; } }
		public float Inert { get { return inert; } set { inert = value; } }
		public float Radius { get { return radius; } set { radius = value; } }
		public Vector3 Gravity { get { return gravity; } set { gravity = value; } }
		public AnimationCurve StiffnessDistrib { get { return stiffnessDistrib; } set { stiffnessDistrib = value; } }
		public AnimationCurve InertDistrib { get { return inertDistrib; } set { inertDistrib = value; } }

		public void Init()
		{
			SetupChain();
		}

		public void StartDynamicBone()
		{
			enabled = true;
		}

		public void StopDynamicBone()
		{
			enabled = false;
		}

		/// <summary>
		/// A null array throws here, and an empty one adds nothing.
		/// </summary>
		public void AddDynamicBoneColliderRange(DynamicBoneColliderBaseAgent[] colliders)
		{
			for(int index = 0; index < colliders.Length; ++index)
			{
				// Every collider agent is also a native collider.
				this.colliders.Add(colliders[index] as Native.DynamicBoneColliderBase);
			}
		}

		public void DynamicBonePacking(Native.DynamicBone dynamicBone)
		{
			// Root and the two curves are reference assignments, so they stay shared with the
			// source component.
			root = dynamicBone.root;
			damping = dynamicBone.damping;
			elasticity = dynamicBone.elasticity;
			stiffness = dynamicBone.stiffness;
			inert = dynamicBone.inert;
			radius = dynamicBone.radius;
			gravity = dynamicBone.gravity;
			stiffnessDistrib = dynamicBone.stiffnessDistrib;
			inertDistrib = dynamicBone.inertDistrib;
			// AddRange appends, so colliders already on this component are kept, and packing the
			// same source twice lists its colliders twice.
			colliders.AddRange(dynamicBone.colliders);

			// Init runs SetupChain, which clears the chain and gathers root and all its
			// descendants depth first. With a null root the chain stays empty.
			Init();
		}
	}
}
