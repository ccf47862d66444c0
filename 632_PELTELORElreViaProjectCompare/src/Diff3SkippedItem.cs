using System;

namespace PELTELOR.ElreVia.ProjectCompare
{
	
	/// <summary>
	/// Every state reads Skip (the sequence state reads Skipped) and every item is null. Only
	/// SkipCount, which is at least 1, carries data.
	/// </summary>
	internal class Diff3SkippedItem : IDiff3Item
	{
		
		internal Diff3SkippedItem(int skipCount)
		{
			if (skipCount <= 0)
			{
				throw new ArgumentOutOfRangeException("skipCount");
			}
			this._skipCount = skipCount;
		}
		
		public object LeftItem => null;

	    public object RightItem => null;

	    public int SkipCount => this._skipCount;

	    public object BaseItem => null;

	    public DiffState LeftBaseDiffState => DiffState.Skip;

	    public DiffState RightBaseDiffState => DiffState.Skip;

	    public DiffState LeftRightDiffState => DiffState.Skip;

	    public Diff3ItemState ItemState => Diff3ItemState.Skip;

	    public Diff3SequenceState SequenceState => Diff3SequenceState.Skipped;

	    private readonly int _skipCount;
	}
}
