using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ProjectCompare
{
	
	/// <summary>
	/// Stands for skipCount elements left out of the result and holds no items. skipCount must be
	/// at least 1.
	/// </summary>
	internal class DiffSkippedItem : IDiffItem2, IDiffItem
	{
		
		internal DiffSkippedItem(int skipCount)
		{
			if (skipCount <= 0)
			{
				throw new ArgumentOutOfRangeException("skipCount");
			}
			this._skipCount = skipCount;
		}
		
		public object LeftItem => null;

	    public object RightItem => null;

	    public DiffState DiffState => DiffState.Skip;

	    public int SkipCount => this._skipCount;

	    private readonly int _skipCount;
	}
}
