/*
 * One row of a three-way diff: the left, base and right items, their pairwise two-way states, and
 * row and sequence classifications.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.ProjectCompare
{
	[ReleasedInterface]
	public interface IDiff3Item
	{
		Object LeftItem { get;	}
		Object BaseItem { get;	}
		Object RightItem { get;	}
		int SkipCount { get;	}

		DiffState LeftBaseDiffState { get; }
		DiffState RightBaseDiffState { get; }
		DiffState LeftRightDiffState { get; }
		Diff3ItemState ItemState { get; }
		Diff3SequenceState SequenceState { get; }
	}
}
