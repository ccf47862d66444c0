/*
 * Diff result items: a plain item pairs one left and one right object with a state, IDiffItem2
 * adds a skip count, and a compact item holds a list of items per side.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.ProjectCompare
{
	[ReleasedInterface]
	public interface IDiffItem
	{
		Object LeftItem { get; }
		Object RightItem { get; }
		DiffState DiffState { get; }
	}

	[ReleasedInterface]
	public interface IDiffItem2 : IDiffItem
	{
		int SkipCount { get; }
	}

	[ReleasedInterface]
	public interface ICompactDiffItem
	{
		IList<Object> LeftItems { get; }
		IList<Object> RightItems { get; }
		DiffState DiffState { get; }

		int SkipCount { get; }
	}
}
