/*
 * Contracts for list diffing: a comparer decides equality and hashing under the whitespace,
 * comment and property switches, and an engine turns two lists into diff items. IDiffEngine2 adds
 * factories for plain, skipped, compact and three-way items, and tools to compact, reverse,
 * expand, merge and apply diffs. IDiffEngine3 compares a single object pair. Compare3Way and Apply
 * take the three switches as DiffFlags bits instead of booleans.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.ProjectCompare
{
	#region DiffComparer

	[ReleasedInterface]
	public interface IDiffComparer
	{
		Boolean Equals(Object leftItem, Object rightItem, Boolean bIgnoreWhitespace, 
			Boolean bIgnoreComments, Boolean bIgnoreProperties);
		/// <summary>
		/// As with any hash contract, items that are equal under a set of switches should hash
		/// alike under the same switches.
		/// </summary>
		int GetHashCode(Object item, Boolean bIgnoreWhitespace, Boolean bIgnoreComments, Boolean bIgnoreProperties);
	}
	 
	#endregion

	[ReleasedInterface]
	public interface IDiffEngine
	{
		IDiffItem[] Compare(IList leftList, IList rightList, IDiffComparer comparer,
			Boolean bIgnoreWhitespace, Boolean bIgnoreComments, Boolean bIgnoreProperties, bool bOpposeChanges);
	}

	[ReleasedInterface]
	public interface IDiffEngine2 : IDiffEngine
	{
		// item factory methods
		IDiffItem2		CreateDiffItem(Object leftItem, Object rightItem, DiffState diffState);
		IDiffItem2		CreateDiffSkippedItem(int skipCount);
		
		ICompactDiffItem	CreateCompactDiffItem(IEnumerable<object> leftItems, IEnumerable<object> rightItems, DiffState diffState);
		ICompactDiffItem	CreateCompactDiffSkippedItem(int skipCount);

		/// <summary>
		/// The arguments come as left, right, then base, whereas Compare3Way takes its lists as
		/// left, base, right.
		/// </summary>
		IDiff3Item	CreateDiff3Item(Object leftItem, Object rightItem, Object baseItem, 
			DiffState leftBaseState, DiffState rightBaseState, DiffState leftRightState, 
			Diff3ItemState diff3ItemState, Diff3SequenceState diff3SequenceState);

		// compare tools
		IList<IDiff3Item>	Compare3Way(IList leftList, IList BaseList, IList rightList, IDiffComparer comparer, DiffFlags flags);
		/// <summary>
		/// iContextLines defaults to -1 and bCollapseEmptyPatch defaults to true.
		/// </summary>
		IList<ICompactDiffItem>	CompactDiff(IList<IDiffItem> diffList, int iContextLines = -1, bool bCollapseEmptyPatch = true);

		IList<IDiffItem>	ReverseDiff(IList<IDiffItem> diffList);
		IList<ICompactDiffItem>	ReverseDiff(IList<ICompactDiffItem> diffList);

		// dual-side-apply diff lists:
		IList<IDiffItem> ExpandDiff(IList<ICompactDiffItem> diffList, IList leftList = null, bool bOpposeChanges = true);

		// merge tools:
		IList Merge(IList<IDiff3Item> diffList, ConflictFormatter conflictFormatter, bool bMergeMergeableRanges = true);
		/// <summary>
		/// The header objects and the footer object go into the conflict lists this formatter
		/// builds; bPrintEmptySections defaults to true.
		/// </summary>
		ConflictFormatter CreateSimpleConflictFormatter(object leftHeader, object baseHeader, object rightHeader, object footer, bool bPrintEmptySections = true);
		
		// patch tools:
		PELTELOR.ElreVia.ProjectCompare.RejectedHunkFormatter CreateSimpleRejectedHunkFormatter(object RejectionHeader, object equalHeader, object deletionHeader, object insertionHeader, object mergedContentHeader);
		/// <summary>
		/// minimumContext defaults to 3; rejectformatter turns a conflicting three-way row into a
		/// list of objects.
		/// </summary>
		IList Apply(IList<IDiffItem> diffList, IList destinationObject, 
			IDiffComparer comparer, DiffFlags diffFlags,
			ConflictFormatter conflictFormatter, 
			PELTELOR.ElreVia.ProjectCompare.RejectedHunkFormatter rejectformatter,
			int minimumContext = 3, bool bMergeMergeableRanges = true);
	}

	[ReleasedInterface]
	public interface IDiffEngine3 : IDiffEngine2, IDiffEngine
	{
		IDiffItem CompareObject(Object left, Object right, IDiffComparer comparer,
			Boolean bIgnoreWhitespace, Boolean bIgnoreComments, Boolean bIgnoreProperties, bool bOpposeChanges);
	}
}
