namespace DrateRio.DynamicBone
{
	using DrateRio.EInterface;
	using UnityEngine;

	/// <summary>
	/// A spring-bone chain as DynamicBoneCore drives it.
	/// </summary>
	public interface DynamicBoneAgent
	{
		Transform Root { get; set; }
		float Damping { get; set; }
		float Elasticity { get; set; }
		float Stiffness { get; set; }
		float Inert { get; set; }
		float Radius { get; set; }
		Vector3 Gravity { get; set; }
		AnimationCurve StiffnessDistrib { get; set; }
		AnimationCurve InertDistrib { get; set; }

		/// <summary>
		/// Sets the chain up from Root, after the values are set.
		/// </summary>
		void Init();

		void StartDynamicBone();

		void StopDynamicBone();

		void AddDynamicBoneColliderRange(DynamicBoneColliderBaseAgent[] colliders);

		/// <summary>
		/// Copies the settings of a native component.
		/// </summary>
		void DynamicBonePacking(Native.DynamicBone dynamicBone);
	}
}
