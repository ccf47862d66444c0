/*
 * Wraps one item, null included, in a lazily evaluated sequence with a single element.
 */
using System.Collections.Generic;

namespace LicenseManager
{
	static class IEnumerableExtensions
	{
		public static IEnumerable<T> ToEnumerable<T>(this T item)
		{
			yield return item;
		} 
	}
}
