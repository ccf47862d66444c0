/*
 * Adapts an IDiffComparer to the generic and non-generic equality comparer interfaces. It passes
 * three ignore flags, fixed at construction, to every Equals and GetHashCode call.
 * DiffEngineInstance uses it as the key comparer of the dictionary that numbers entries, so the
 * IDiffComparer must give equal hashes for entries it calls equal under the same flags.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ProjectCompare
{
	internal class EqualityComparer : IEqualityComparer, IEqualityComparer<object>
	{
		internal EqualityComparer(IDiffComparer comparer, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
		{
			if ( comparer == null )
			{
				throw new ArgumentNullException("comparer");
			}
			_comparer = comparer;
			_bIgnoreWhitespace = bIgnoreWhitespace;
			_bIgnoreComments = bIgnoreComments;
			_bIgnoreProperties = bIgnoreProperties;
		}

		public EqualityComparer(IDiffComparer diffComparer, DiffFlags flags) :
			this(diffComparer, flags.HasFlag(DiffFlags.IgnoreWhitespace), flags.HasFlag(DiffFlags.IgnoreComments), flags.HasFlag(DiffFlags.IgnoreProperties))
		{
		}

		public bool Equals(object x, object y)
		{
			return _comparer.Equals(x, y, _bIgnoreWhitespace, _bIgnoreComments, _bIgnoreProperties);
		}

		public int GetHashCode(object obj)
		{
			return _comparer.GetHashCode(obj, _bIgnoreWhitespace, _bIgnoreComments, _bIgnoreProperties);
		}

		private readonly IDiffComparer _comparer;

		private readonly bool _bIgnoreWhitespace;

		private readonly bool _bIgnoreComments;

		private readonly bool _bIgnoreProperties;
	}
}
