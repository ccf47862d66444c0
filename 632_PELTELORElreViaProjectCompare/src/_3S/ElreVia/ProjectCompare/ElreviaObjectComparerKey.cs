using System;
using System.Linq;

namespace _3S.ElreVia.ProjectCompare
{
	/// <summary>
	/// The kind of an object as the project compare matches it: its type and the types embedded in it.
	/// Two objects are matched only where these keys are equal; the keys sort by the full type names.
	/// </summary>
	internal sealed class ElreviaObjectComparerKey : IComparable<ElreviaObjectComparerKey>
	{
		private readonly string _stKey;

		public ElreviaObjectComparerKey(Type objectType, Type[] embeddedObjectTypes)
		{
			var embedded = (embeddedObjectTypes ?? new Type[0]).Select(t => t.FullName).OrderBy(n => n, StringComparer.Ordinal);
			_stKey = string.Join("|", new[] { objectType?.FullName ?? string.Empty }.Concat(embedded));
		}

		public int CompareTo(ElreviaObjectComparerKey other)
		{
			return other == null ? 1 : string.CompareOrdinal(_stKey, other._stKey);
		}

		public override bool Equals(object obj)
		{
			return obj is ElreviaObjectComparerKey other && _stKey == other._stKey;
		}

		public override int GetHashCode()
		{
			return _stKey.GetHashCode();
		}
	}
}
