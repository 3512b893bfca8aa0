namespace DrateRio.DynamicBone
{
	using DrateRio.EInterface;

	/// <summary>
	/// The project's plane collider over the native one.
	/// </summary>
	public class DynamicBoneColliderPanel : Native.DynamicBonePlaneCollider, DynamicBoneColliderPanelAgent
	{
		public void DynamicBonePacking(Native.DynamicBoneColliderBase dynamicBoneColliderBase)
		{
			direction = dynamicBoneColliderBase.direction;
			center = dynamicBoneColliderBase.center;
			bound = dynamicBoneColliderBase.bound;
		}

		public void Destroy()
		{
			Destroy(this);
		}
	}
}
