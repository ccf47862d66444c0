/*
 * Wraps any single value, including null, in a lazily produced one-element sequence for APIs that
 * expect an IEnumerable.
 */
using System.Collections.Generic;

namespace PELTELOR.ElreVia.PackageManagementUI
{
	/// <summary>
	/// Extensions for IEnumerable
	/// </summary>
    internal static class IEnumerableExtensions
    {
        public static IEnumerable<T> ToEnumerable<T>(this T item) 
        {
            yield return item;
        }
    }
}
