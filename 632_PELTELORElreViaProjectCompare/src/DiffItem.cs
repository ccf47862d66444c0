/*
 * One aligned pair from a two-way comparison: the left and right entries and their DiffState.
 * Either entry may be null but not both, Skip is refused, and SkipCount is always 0.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ProjectCompare
{
	[TypeGuid("{665fc051-baae-4b0b-9a8c-9f247638218e}")]
	internal class DiffItem : IDiffItem2, IDiffItem
	{
		
		public DiffItem()
		{
		}
		
		internal DiffItem(object leftItem, object rightItem, DiffState diffState)
		{
			if (diffState == DiffState.Skip)
			{
				throw new ArgumentException("Invalid diffstate " + diffState, "diffState");
			}
			if (leftItem == null && rightItem == null)
			{
				throw new ArgumentNullException("leftItem");
			}
			this._leftItem = leftItem;
			this._rightItem = rightItem;
			this._diffState = diffState;
		}
		
		public object LeftItem => this._leftItem;

	    public object RightItem => this._rightItem;

	    public DiffState DiffState => this._diffState;

	    public int SkipCount => 0;

	    private readonly object _leftItem;
		
		private readonly object _rightItem;
		
		private readonly DiffState _diffState;
	}
}
