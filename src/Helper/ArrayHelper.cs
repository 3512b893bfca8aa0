namespace DrateRio.Helper
{
	using System;

	public static class ArrayHelper
	{
		/// <summary>
		/// Calls action on each item in order.
		/// </summary>
		public static void Foreach<T>(this T[] array, Action<T> action)
		{
			foreach(T item in array)
			{
				action(item);
			}
		}
	}
}
