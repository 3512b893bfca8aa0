namespace DrateRio.EInterface
{
	using DrateRio.DynamicBone.Native;
	using UnityEngine;

	/// <summary>
	/// What every converted spring-bone collider offers.
	/// </summary>
	public interface DynamicBoneColliderBaseAgent
	{
		/// <summary>
		/// Copies the settings of a native collider.
		/// </summary>
		void DynamicBonePacking(DynamicBoneColliderBase dynamicBoneColliderBase);

		/// <summary>
		/// Removes the collider component.
		/// </summary>
		void Destroy();
	}

	/// <summary>
	/// A capsule collider.
	/// </summary>
	public interface DynamicBoneColliderAgent : DynamicBoneColliderBaseAgent
	{
		DynamicBoneColliderBase.Direction Direction { get; set; }
		Vector3 Center { get; set; }
		DynamicBoneColliderBase.Bound Bound { get; set; }
		float Radius { get; set; }
		float Height { get; set; }
	}

	/// <summary>
	/// A plane collider.
	/// </summary>
	public interface DynamicBoneColliderPanelAgent : DynamicBoneColliderBaseAgent
	{
	}
}
