/*
 * These types are two-way diff results that group runs of entries. CompactDiffItem carries lists
 * of left and right entries under one DiffState. CompactDiffSkippedItem stands for a positive
 * count of skipped positions and reports Skip. Both hand out the shared zero-length EMPTY array
 * instead of a null list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ProjectCompare
{
	[TypeGuid("{e9af8581-3da3-49a8-a760-85704c07877f}")]
	internal class CompactDiffItem : ICompactDiffItem
	{
		
		public CompactDiffItem()
		{
		}
		
		/// <summary>
		/// Skip is refused here, and at least one side must be given. The null check runs before
		/// conversion, so two empty collections pass and both sides then read as EMPTY.
		/// </summary>
		internal CompactDiffItem(IEnumerable<object> leftItems, IEnumerable<object> rightItems, DiffState diffState)
		{
			if (diffState == DiffState.Skip)
			{
				throw new ArgumentException("Invalid diffstate " + diffState, "diffState");
			}
			if (leftItems == null && rightItems == null)
			{
				throw new ArgumentNullException("leftItem");
			}
			this._leftItems = CreateListOrNull(leftItems);
			this._rightItems = CreateListOrNull(rightItems);
			this._diffState = diffState;
		}
		
		/// <summary>
		/// Null and empty ICollections give null, and an existing LList is returned as is, not
		/// copied. Any other enumerable is copied and stays an empty list if it yields nothing.
		/// </summary>
		internal static LList<object> CreateListOrNull(IEnumerable<object> items)
		{
			if (items == null)
				return null;

            if (items is LList<object> l)
				return l;

            if (!(items is ICollection c))
				return new LList<object>(items);

			if (c.Count == 0)
				return null;
				
			l = new LList<object>(c.Count);
			l.AddRange(items);
			
			return l;

		}
		
		public DiffState DiffState => this._diffState;

	    public int SkipCount => 0;

	    public IList<object> LeftItems => this._leftItems ?? EMPTY;

	    public IList<object> RightItems => this._rightItems ?? EMPTY;

	    private readonly LList<object> _leftItems;
		
		private readonly LList<object> _rightItems;
		
		private readonly DiffState _diffState;
		
		internal static readonly IList<object> EMPTY = new object[0];
	}
	
	internal class CompactDiffSkippedItem : ICompactDiffItem
	{
		
		internal CompactDiffSkippedItem(int skipCount)
		{
			if (skipCount <= 0)
			{
				throw new ArgumentOutOfRangeException("skipCount");
			}
			this._skipCount = skipCount;
		}
		
		public DiffState DiffState => DiffState.Skip;

	    public int SkipCount => this._skipCount;

	    public IList<object> LeftItems => CompactDiffItem.EMPTY;

	    public IList<object> RightItems => CompactDiffItem.EMPTY;

	    private readonly int _skipCount;
	}
}
