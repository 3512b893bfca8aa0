namespace DrateRio.Helper
{
	using UnityEngine;

	using System.Collections.Generic;
	using System.Linq;

	/// <summary>
	/// Name lookups among the descendants of a transform, depth first in hierarchy order.
	/// </summary>
	public static class TransformHelper
	{
		/// <summary>
		/// The first descendant whose name is exactly name, or null.
		/// </summary>
		public static Transform FindChildByName(this Transform transform, string name)
		{
			return Descendants(transform).FirstOrDefault(child => child.name == name);
		}

		/// <summary>
		/// Every descendant whose name contains subName; empty, never null.
		/// </summary>
		public static Transform[] FindChildListBySubName(this Transform transform, string subName)
		{
			return Descendants(transform).Where(child => child.name.Contains(subName)).ToArray();
		}

		private static IEnumerable<Transform> Descendants(Transform transform)
		{
			for(int index = 0; index < transform.childCount; ++index)
			{
				Transform child = transform.GetChild(index);
				yield return child;

				foreach(Transform descendant in Descendants(child))
				{
					yield return descendant;
				}
			}
		}
	}
}
