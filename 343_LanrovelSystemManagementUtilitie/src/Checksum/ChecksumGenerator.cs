using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Lanrovel.SystemManagement.Utilities.Checksum
{
	/// <summary>
	/// The checksum generator.
	/// </summary>
	public static class ChecksumGenerator
	{
		/// <summary>
		/// Shifts are reduced modulo 32 so a property's hash is spread over at most 32 positions of
		/// the long.
		/// </summary>
		private const int MaxBitShift = 32;

		/// <summary>
		/// Builds a checksum (whole content) of all the properties of this class.
		/// NOTE: Runtime instances that lead to infinite recursions will be ignored.
		/// </summary>
		/// <param name="value">The value for which the checksum will be generated.</param>
		/// <returns>
		/// The checksum.
		/// </returns>
		public static long BuildContentChecksum(this object value)
		{
			long checksum = 0;
			CaluculateRecursive(ref checksum, value, new HashSet<Type>());
			return checksum;
		}

		private static long BuildChecksum(PropertyInfo prop, object obj, int bitShift)
		{
			if (obj == null)
			{
				return 0;
			}

			// An int hash is shifted as int, so high bits are lost; string hashes in .NET
			// Framework may differ between process runs, so checksums are not comparable across
			// them.
			return (prop?.GetValue(obj, null)?.GetHashCode() ?? 0) << (bitShift % MaxBitShift);
		}

		private static long BuildChecksumFromList(PropertyInfo prop, IEnumerable values, ref int bitShift)
		{
			if (values == null)
			{
				return 0;
			}

			long checksumCollection = 0;
			foreach (object collectionObject in values)
			{
				// Each element starts a new type path, so elements of the same type are still
				// visited, only the collection's own property type is excluded.
				HashSet<Type> visitedTypes = new HashSet<Type> { prop.PropertyType };
				long tempChecksum = 0;
				CaluculateRecursive(ref tempChecksum, collectionObject, visitedTypes);
				// Elements are shifted by position so reordering a list usually changes the
				// checksum; bitShift is shared with the owning object.
				checksumCollection ^= tempChecksum << (bitShift++ % MaxBitShift);
			}

			return checksumCollection;
		}

		private static void CaluculateRecursive(ref long checksum, object obj, ISet<Type> typePath)
		{
			if (obj == null)
			{
				return;
			}

			Type type = obj.GetType();

			// A type already on the current path is skipped, which stops cycles but also ignores a
			// second, distinct instance of the same type.
			if (!typePath.Add(type))
			{
				return;
			}

			int bitShift = 0;

			foreach (PropertyInfo prop in type.GetProperties().Where(prop => prop.CanRead && prop.GetIndexParameters().Length == 0))
			{
				if (prop.PropertyType == typeof(string))
				{
					// Strings are IEnumerable, so they must be tested before the collection branch
					// to hash as a whole value.
					checksum = checksum ^ BuildChecksum(prop, obj, bitShift++);
				}
				else if (typeof(IEnumerable).IsAssignableFrom(prop.PropertyType))
				{
					IEnumerable collection = prop.GetValue(obj, null) as IEnumerable;
					checksum = checksum ^ BuildChecksumFromList(prop, collection, ref bitShift);
				}
				else if (typeof(ValueType).IsAssignableFrom(prop.PropertyType))
				{
					checksum = checksum ^ BuildChecksum(prop, obj, bitShift++);
				}
				else
				{
					object newObject = prop.GetValue(obj, null);
					// Recursion shares the caller's type set; a type is removed again when its
					// branch is done, so only the current path is tracked.
					CaluculateRecursive(ref checksum, newObject, typePath);
				}
			}

			typePath.Remove(type);
		}
	}
}
