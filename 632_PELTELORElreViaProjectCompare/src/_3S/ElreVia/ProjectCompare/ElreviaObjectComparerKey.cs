using System;
using System.Linq;

namespace _3S.ElreVia.ProjectCompare
{
	/// <summary>
	/// The kind of an object as the project compare matches it: its type and the types embedded in it.
	/// Two objects are matched only where these keys are equal; the keys sort by the full type names.
	/// </summary>
	public sealed class ElreviaObjectComparerKey : IComparable<ElreviaObjectComparerKey>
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

	/// <summary>
	/// The kind of an object together with a further key (the refactoring, 254, keys its external supporters by the
	/// operation type and the object's kind).
	/// </summary>
	public sealed class ElreviaObjectComparerKey<T> : IComparable<ElreviaObjectComparerKey<T>> where T : IComparable<T>
	{
		private readonly T _first;
		private readonly ElreviaObjectComparerKey _objectKey;

		public ElreviaObjectComparerKey(T first, Type objectType, Type[] embeddedObjectTypes)
		{
			_first = first;
			_objectKey = new ElreviaObjectComparerKey(objectType, embeddedObjectTypes);
		}

		public int CompareTo(ElreviaObjectComparerKey<T> other)
		{
			if (other == null)
				return 1;
			int n = _first.CompareTo(other._first);
			return n != 0 ? n : _objectKey.CompareTo(other._objectKey);
		}

		public override bool Equals(object obj)
		{
			return obj is ElreviaObjectComparerKey<T> other && CompareTo(other) == 0;
		}

		public override int GetHashCode()
		{
			return _objectKey.GetHashCode() ^ (_first == null ? 0 : _first.GetHashCode());
		}
	}
}
