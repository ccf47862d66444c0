/*
 * Works out how two lists of objects differ and reshapes that result in several forms. Compare
 * turns the hunks from DiffEngineInstance into one DiffItem per aligned position. CompactDiff and
 * ExpandDiff convert between that list and a compact form that groups runs and can replace long
 * unchanged runs by skip counts. Compare3Way runs two such comparisons against a shared base and
 * sorts the result into runs, which Merge then resolves. Apply matches hunks of a two-way diff
 * against another list, and the formatter classes at the end turn conflicts or rejected hunks into
 * output objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>
    /// Compares two lists of objects and returns a collection that represents the results.
    /// </summary>
    /// <remarks>
    /// Note: The algorithms of IDiffEngine, IDiffEngine2 and IDiffEngine3 are meant to be interchangeable from a functional standpoint.
    /// </remarks>
    [TypeGuid("{7C7CB79F-1A93-490b-A445-0323F024BFD1}")]
    public class DiffEngine : IDiffEngine3, IDiffEngine2, IDiffEngine
    {
        /// <summary>
        /// One shared instance, given out by Compare3Way in place of a missing entry once one of
        /// its two diff arrays is exhausted, so the loop can read both sides without a bounds
        /// check.
        /// </summary>
        private static readonly DiffSkippedItem GAP_FILLER = new DiffSkippedItem(1);

        #region IDiffEngine Members

        /// <summary>
        /// Compares two lists of objects and returns a collection that represents the results.
        /// </summary>
        /// <param name="leftList">The first list of objects to compare</param>
        /// <param name="rightList">The second list of objects to compare</param>
        /// <param name="diffComparer">The instance of an IDiffComparer to use for comparison of objects</param>
        /// <param name="bIgnoreWhitespace">Sets whether or not to ignore whitespace changes</param>
        /// <param name="bIgnoreComments">Sets whether or not to ignore comment changes</param>
        /// <param name="bIgnoreProperties">Sets whether or not to ignore changes in Props of RTObjects</param>
        /// <param name="bOpposeChanges">
        /// True to highlight a change in a list item as a delete and an add; false to indicate a change.
        /// </param>
        public IDiffItem[] Compare(IList leftList, IList rightList, IDiffComparer diffComparer, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties, bool bOpposeChanges)
        {
            // The three ignore flags go into an EqualityComparer built from diffComparer, and
            // every comparison in the diff goes through it.
            var comparer = new EqualityComparer(diffComparer, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties);
            return Compare(leftList, rightList, comparer, bOpposeChanges);
        }

        /// <summary>
        /// Wraps each object in a one-element list and returns the first result item. That is
        /// Unchanged when the two match. When they differ and the hunk covers both, bOpposeChanges
        /// true gives one Modified pair, while false gives a Left item followed by a Right item,
        /// and only the Left one is returned.
        /// </summary>
        public IDiffItem CompareObject(object left, object right, IDiffComparer comparer, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties, bool bOpposeChanges)
        {
            var leftList = new object[] { left };
            var rightList = new object[] { right };
            return Compare(leftList, rightList, comparer, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties, bOpposeChanges)[0];
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Compares two lists of objects and returns a collection that represents the results.
        /// Internal implementation that operates on EqualityComparer.
        /// </summary>
        /// <param name="leftList">The first list of objects to compare</param>
        /// <param name="rightList">The second list of objects to compare</param>
        /// <param name="comparer">The instance of an EqualityComparer to use for comparison of objects</param>
        /// <param name="bOpposeChanges">
        /// True to highlight a change in a list item as a delete and an add; false to indicate a change.
        /// </param>
        /// <returns>Array of IDiffItem objects that provide information on the result of the comparison</returns>
        private static IDiffItem[] Compare(IList leftList, IList rightList, EqualityComparer comparer, bool bOpposeChanges)
        {
            // In each hunk from Diff, Line0 and Deleted count positions in rightList, while Line1
            // and Inserted count positions in leftList. This is why iIndex0 indexes rightList and
            // iIndex1 indexes leftList below.
            var diffEngine = new DiffEngineInstance(leftList, rightList, comparer);
            var diffResults = diffEngine.Diff();

            var diffItemList = new LList<IDiffItem>();

            // These are the read positions in rightList (iIndex0) and leftList (iIndex1). Both
            // always advance by the same count across unchanged stretches, so they stay aligned
            // with the next hunk's Line0 and Line1.
            int iIndex0 = 0;
            int iIndex1 = 0;
            while (true)
            {
                // A hunk is handled once the walk reaches its start. This check runs before the
                // end-of-list checks, so a hunk that starts at the end of both lists is still
                // emitted.
                if (diffResults != null && iIndex0 == diffResults.Line0)
                {
                    System.Diagnostics.Debug.Assert(iIndex1 == diffResults.Line1);

                    // first process the deleted list items
                    if (diffResults.Inserted == 0)
                    {
                        // This hunk holds only right-side items, so each one is reported as
                        // DiffState.Right with no left partner.
                        for (int i = 0; i < diffResults.Deleted; i++)
                        {
                            DiffItem item = new DiffItem(null, rightList[iIndex0 + i], DiffState.Right);
                            diffItemList.Add(item);
                        }
                    }
                    // second process the added list items
                    else if (diffResults.Deleted == 0)
                    {
                        // This hunk holds only left-side items, so each one is reported as
                        // DiffState.Left.
                        for (int i = 0; i < diffResults.Inserted; i++)
                        {
                            DiffItem item = new DiffItem(leftList[iIndex1 + i], null, DiffState.Left);
                            diffItemList.Add(item);
                        }
                    }
                    // may consist of changes or of replaced items
                    else
                    {
                        // With bOpposeChanges true, the two sides are paired by position into
                        // Modified items, and the longer side's surplus becomes Modified items
                        // with a null partner. For example, Deleted 3 and Inserted 1 gives one
                        // full pair and then two Modified items with a null left item. With false,
                        // all left items come first as Left, then all right items as Right.
                        if (bOpposeChanges)
                        {
                            for (int i = 0; i < Math.Min(diffResults.Deleted, diffResults.Inserted); i++)
                            {
                                // the first items are modified
                                DiffItem item = new DiffItem(leftList[iIndex1 + i], rightList[iIndex0 + i], DiffState.Modified);
                                diffItemList.Add(item);
                            }

                            // These are the right-side items beyond the paired count. They only
                            // run when Deleted is larger than Inserted.
                            for (int i = Math.Min(diffResults.Deleted, diffResults.Inserted); i < diffResults.Deleted; i++)
                            {
                                // deleted
                                DiffItem item = new DiffItem(null, rightList[iIndex0 + i], DiffState.Modified);
                                diffItemList.Add(item);
                            }

                            // These are the left-side items beyond the paired count. They only run
                            // when Inserted is larger than Deleted.
                            for (int i = Math.Min(diffResults.Deleted, diffResults.Inserted); i < diffResults.Inserted; i++)
                            {
                                // added
                                DiffItem item = new DiffItem(leftList[iIndex1 + i], null, DiffState.Modified);
                                diffItemList.Add(item);
                            }
                        }
                        else
                        {
                            // The added items
                            for (int i = 0; i < diffResults.Inserted; i++)
                            {
                                DiffItem item = new DiffItem(leftList[iIndex1 + i], null, DiffState.Left);
                                diffItemList.Add(item);
                            }

                            // Append the deleted items
                            for (int i = 0; i < diffResults.Deleted; i++)
                            {
                                DiffItem item = new DiffItem(null, rightList[iIndex0 + i], DiffState.Right);
                                diffItemList.Add(item);
                            }
                        }

                    }

                    // The walk moves to just past the hunk on both sides and then follows Link. A
                    // null Link means only unchanged pairs remain.
                    iIndex0 = diffResults.Line0 + diffResults.Deleted;
                    iIndex1 = diffResults.Line1 + diffResults.Inserted;
                    diffResults = diffResults.Link;
                }
                else
                {
                    // never append an unnecessary DiffItem
                    if (iIndex1 >= leftList.Count)
                        break;

                    // The walk stops as soon as either list runs out, so no Unchanged item ever
                    // gets a missing partner.
                    if (iIndex0 >= rightList.Count)
                        break;

                    // append an unchanged diff item
                    DiffItem item = new DiffItem(leftList[iIndex1], rightList[iIndex0], DiffState.Unchanged);
                    // Between hunks the two lists line up one to one. For example, with lists
                    // a,b,c and a,x,c and a single-pair hunk at 1,1, the result is Unchanged(a), a
                    // change for b/x, then Unchanged(c).
                    diffItemList.Add(item);
                    ++iIndex1;
                    ++iIndex0;
                }
            }

            // The result is in list order, and every position on either side appears exactly once.
            return diffItemList.ToArray();
        }

        #endregion

        #region IDiffEngine2 Members

        /// <summary>
        /// Cuts diffList into alternating runs of Unchanged and changed entries and hands each run
        /// to CreateCompactItems. A run counts as the start of the sequence while results is still
        /// empty, and only the final run is marked as the end, which decides where context is
        /// trimmed.
        /// </summary>
        public IList<ICompactDiffItem> CompactDiff(IList<IDiffItem> diffList, int iContextLines, bool bCollapseEmptyPatch)
        {
            var results = new LList<ICompactDiffItem>();
            if (diffList.Count == 0)
                return results;

            // The first run's kind comes from the first entry, so the transition check never
            // flushes an empty run. This matters because CreateCompactItems asserts that each run
            // is non-empty.
            bool bDuringEqual = diffList[0].DiffState == DiffState.Unchanged;
            var leftItems = new LList<object>();
            // During an unchanged run both names point to the same list, because both sides hold
            // equal items. Only left items are collected then, and CreateCompactItems relies on
            // this sharing.
            var rightItems = (bDuringEqual) ? leftItems : new LList<object>();

            foreach (var entry in diffList)
            {
                var bCurrentIsEqual = entry.DiffState == DiffState.Unchanged;

                if (bDuringEqual != bCurrentIsEqual)
                {
                    // A run is flushed when the entry kind switches. It counts as the sequence
                    // start only if nothing has been emitted yet.
                    results.AddRange(CreateCompactItems(leftItems, rightItems, bDuringEqual, results.Count == 0, false, iContextLines));
                    bDuringEqual = bCurrentIsEqual;
                    leftItems = new LList<object>();
                    rightItems = (bDuringEqual) ? leftItems : new LList<object>();
                }

                // A null left item (a right-only change) adds nothing to the left side, so the two
                // lists of a changed run can differ in length.
                if (entry.LeftItem != null)
                {
                    leftItems.Add(entry.LeftItem);
                }
                // In an equal run the right item is not added, since the left item is already in
                // the shared list.
                if (bDuringEqual)
                {
                    System.Diagnostics.Debug.Assert((entry.LeftItem != null) && entry.LeftItem.Equals(entry.RightItem));
                }
                else if (entry.RightItem != null)
                {
                    rightItems.Add(entry.RightItem);
                }
            }

            // If every entry was unchanged and bCollapseEmptyPatch is set, the result is empty
            // instead of one all-unchanged run.
            if (bCollapseEmptyPatch && bDuringEqual && results.Count == 0)
                return results;

            // The last run is flushed with bAtEndOfSequence true, so trailing unchanged items keep
            // only their leading context.
            results.AddRange(CreateCompactItems(leftItems, rightItems, bDuringEqual, results.Count == 0, true, iContextLines));
            return results;
        }

        /// <summary>
        /// Emits the compact items for one run. iContextLines -1 keeps unchanged runs whole.
        /// Otherwise at most iContextLines items are kept next to each neighbouring change, and the
        /// rest becomes a skip count. For changed runs, the state comes from which side is empty.
        /// </summary>
        private IEnumerable<ICompactDiffItem> CreateCompactItems(LList<object> leftList, LList<object> rightList, bool bDuringEqual, bool bAtStartOfSequence, bool bAtEndOfSequence, int iContextLines)
        {
            System.Diagnostics.Debug.Assert(iContextLines >= (-1));
            System.Diagnostics.Debug.Assert(leftList.Count > 0 || rightList.Count > 0);

            if (bDuringEqual)
            {
                System.Diagnostics.Debug.Assert(ReferenceEquals(leftList, rightList));
                // Context is only trimmed for iContextLines 0 or more. At -1 the whole run is
                // kept.
                if (iContextLines >= 0)
                {
                    // A leading run has a change only after it, so only its tail is kept. For
                    // example, with 10 items and context 3, 7 are skipped and the last 3 are kept.
                    // With context 0 the kept item holds empty lists.
                    if (bAtStartOfSequence && !bAtEndOfSequence && (leftList.Count > iContextLines))
                    {
                        yield return new CompactDiffSkippedItem(leftList.Count - iContextLines);

                        var range = leftList.GetRange(leftList.Count - iContextLines, iContextLines);
                        yield return new CompactDiffItem(range, range, DiffState.Unchanged);
                    }
                    else if (!bAtStartOfSequence && bAtEndOfSequence && (leftList.Count > iContextLines))
                    {
                        // A trailing run keeps only its head. For example, 10 items with context 3
                        // give 3 items kept, then 7 skipped.
                        var range = leftList.GetRange(0, iContextLines);
                        yield return new CompactDiffItem(range, range, DiffState.Unchanged);

                        yield return new CompactDiffSkippedItem(leftList.Count - iContextLines);
                    }
                    else if (leftList.Count > (2 * iContextLines))
                    {
                        // A middle run, or a run that both starts and ends the sequence, keeps
                        // context on both ends once it has more than twice the context. For
                        // example, 10 items with context 3 give 3 kept, 4 skipped, 3 kept. Shorter
                        // runs are emitted whole.
                        var range = leftList.GetRange(0, iContextLines);
                        yield return new CompactDiffItem(range, range, DiffState.Unchanged);

                        yield return new CompactDiffSkippedItem(leftList.Count - (2 * iContextLines));

                        range = leftList.GetRange(leftList.Count - iContextLines, iContextLines);
                        yield return new CompactDiffItem(range, range, DiffState.Unchanged);
                    }
                    else
                    {
                        yield return new CompactDiffItem(leftList, rightList, DiffState.Unchanged);
                    }
                }
                else
                {
                    yield return new CompactDiffItem(leftList, rightList, DiffState.Unchanged);
                }
            }
            else if (leftList.Count == 0)
            {
                // An empty left side means the run only has right items, so it is reported as
                // Right. An empty right side gives Left, and two non-empty sides give Modified.
                yield return new CompactDiffItem(leftList, rightList, DiffState.Right);
            }
            else if (rightList.Count == 0)
            {
                yield return new CompactDiffItem(leftList, rightList, DiffState.Left);
            }
            else
            {
                yield return new CompactDiffItem(leftList, rightList, DiffState.Modified);
            }
        }

        /// <summary>
        /// Factory methods for callers that build diff lists themselves; the next one creates skip
        /// entries.
        /// </summary>
        public IDiffItem2 CreateDiffItem(object leftItem, object rightItem, DiffState diffState)
        {
            return new DiffItem(leftItem, rightItem, diffState);
        }

        public IDiffItem2 CreateDiffSkippedItem(int skipCount)
        {
            return new DiffSkippedItem(skipCount);
        }

        /// <summary>
        /// Runs a three-way comparison by diffing left against base and right against base, then
        /// walking both results in step. Items aligned with a base item (Unchanged or Right) move
        /// both walks forward together, since both diffs cover the same base. Additions (Left) move
        /// only their own side. Items in a stretch between two unchanged-on-both-sides items form a
        /// run, and AnalyzeDiff3Run gives the whole run one SequenceState.
        /// </summary>
        public IList<IDiff3Item> Compare3Way(IList leftList, IList baseList, IList rightList, IDiffComparer diffComparer, DiffFlags flags)
        {
            var results = new LList<IDiff3Item>();

            // Three empty lists give an empty result without building a comparer.
            if ((leftList.Count == 0) && (baseList.Count == 0) && (rightList.Count == 0))
                return results;

            var comparer = new EqualityComparer(diffComparer, flags);
            // Both diffs use bOpposeChanges false, so their items are only Unchanged, Left or
            // Right, never Modified. In each diff, LeftItem is the left or right version and
            // RightItem is the base item.
            var leftDiffs = Compare(leftList, baseList, comparer, false);
            var rightDiffs = Compare(rightList, baseList, comparer, false);

            // iStartOfRun is the index in results of the first item that has not yet been given a
            // sequence state.
            int iLeftIndex = 0;
            int iRightIndex = 0;
            int iStartOfRun = 0;
            while ((iLeftIndex < leftDiffs.Length) || (iRightIndex < rightDiffs.Length))
            {
                // If one side is exhausted, GAP_FILLER stands in for it, so only the other side's
                // additions can still match the branches below.
                var leftDiff = (iLeftIndex >= leftDiffs.Length) ? GAP_FILLER : leftDiffs[iLeftIndex];
                var rightDiff = (iRightIndex >= rightDiffs.Length) ? GAP_FILLER : rightDiffs[iRightIndex];

                // leftItem and rightItem come from the two versions, and baseItem comes from the
                // left diff. The assertion checks that both diffs point at the same base item
                // whenever both have one.
                var leftItem = leftDiff.LeftItem;
                var rightItem = rightDiff.LeftItem;
                var baseItem = leftDiff.RightItem;
                System.Diagnostics.Debug.Assert(baseItem == null || rightDiff.RightItem == null || comparer.Equals(baseItem, rightDiff.RightItem));

                var leftBaseState = leftDiff.DiffState;
                var rightBaseState = rightDiff.DiffState;
                // Both sides add an item at the same place. They are paired, and the left-right
                // state records whether the two additions are equal.
                if ((leftBaseState == DiffState.Left) && (rightBaseState == DiffState.Left))
                {
                    var diff3State = comparer.Equals(leftItem, rightItem) ? DiffState.Unchanged : DiffState.Modified;
                    results.Add(new Diff3Item(leftItem, null, rightItem, DiffState.Left, DiffState.Left, diff3State, Diff3ItemState.LeftAndRightMatch, Diff3SequenceState.Undefined));

                    ++iLeftIndex;
                    ++iRightIndex;
                }
                else if (leftBaseState == DiffState.Left)
                {
                    // Only the left side adds here. The right diff is not advanced, so its current
                    // entry is handled on a later pass.
                    results.Add(new Diff3Item(leftItem, null, null, DiffState.Left, DiffState.Unchanged, DiffState.Left, Diff3ItemState.LeftAdded, Diff3SequenceState.Undefined));
                    ++iLeftIndex;
                }
                else if (rightBaseState == DiffState.Left)
                {
                    results.Add(new Diff3Item(null, null, rightItem, DiffState.Unchanged, DiffState.Left, DiffState.Right, Diff3ItemState.RightAdded, Diff3SequenceState.Undefined));
                    ++iRightIndex;
                }
                else if ((leftBaseState == DiffState.Unchanged) && (rightBaseState == DiffState.Unchanged))
                {
                    // An item unchanged on both sides ends the current run. The run is analysed
                    // before this Equal item is appended, so the analysis covers only items after
                    // the previous Equal item.
                    AnalyzeDiff3Run(results, iStartOfRun, comparer);
                    results.Add(new Diff3Item(leftItem, baseItem, rightItem, DiffState.Unchanged, DiffState.Unchanged, DiffState.Unchanged, Diff3ItemState.NoChanges, Diff3SequenceState.Equal));
                    // The next run starts after this Equal item. Two Equal items in a row leave an
                    // empty run, which AnalyzeDiff3Run marks Mergeable without touching anything.
                    iStartOfRun = results.Count;
                    ++iLeftIndex;
                    ++iRightIndex;
                }
                else if ((leftBaseState == DiffState.Right) && (rightBaseState == DiffState.Unchanged))
                {
                    // Left removed this base item and right kept it. The right item is kept for
                    // Merge and the formatters.
                    results.Add(new Diff3Item(null, baseItem, rightItem, DiffState.Right, DiffState.Unchanged, DiffState.Right, Diff3ItemState.LeftDeleted, Diff3SequenceState.Undefined));
                    ++iLeftIndex;
                    ++iRightIndex;
                }
                else if ((leftBaseState == DiffState.Unchanged) && (rightBaseState == DiffState.Right))
                {
                    results.Add(new Diff3Item(leftItem, baseItem, null, DiffState.Unchanged, DiffState.Right, DiffState.Left, Diff3ItemState.RightDeleted, Diff3SequenceState.Undefined));
                    ++iLeftIndex;
                    ++iRightIndex;
                }
                else if ((leftBaseState == DiffState.Right) && (rightBaseState == DiffState.Right))
                {
                    results.Add(new Diff3Item(null, baseItem, null, DiffState.Right, DiffState.Right, DiffState.Unchanged, Diff3ItemState.BothDeleted, Diff3SequenceState.Undefined));
                    ++iLeftIndex;
                    ++iRightIndex;
                }
                else
                {
                    // Any other combination fails the trace and adds nothing. Neither index
                    // advances here.
                    System.Diagnostics.Trace.Fail(string.Format("Invalid diffstate combination: {0} vs {1}", leftBaseState, rightBaseState));
                }
            }

            // The trailing run after the last Equal item is analysed here. After this, the
            // assertion expects no item still Undefined.
            AnalyzeDiff3Run(results, iStartOfRun, comparer);

            System.Diagnostics.Debug.Assert(results.TrueForAll(x => x.SequenceState != Diff3SequenceState.Undefined));
            return results;
        }

        /// <summary>
        /// Sets one SequenceState for every item from iStartOfRun to the end of list. Null gaps are
        /// dropped before comparing, so each side is compared as a plain sequence.
        /// </summary>
        private void AnalyzeDiff3Run(LList<IDiff3Item> list, int iStartOfRun, EqualityComparer comparer)
        {
            var items = Common.Skip(list, iStartOfRun);
            // The three projections stay lazy and are enumerated again by each SequenceEqual call
            // below.
            var leftItems = items.Select(i => i.LeftItem).Where(i => i != null);
            var baseItems = items.Select(i => i.BaseItem).Where(i => i != null);
            var rightItems = items.Select(i => i.RightItem).Where(i => i != null);
            bool bIdenticalSequences = leftItems.SequenceEqual(baseItems, comparer);
            bool bIdenticalToBase = rightItems.SequenceEqual(baseItems, comparer);
            bool bIdenticalToLeft = leftItems.SequenceEqual(rightItems, comparer);
            // The flag named bOnlyWhitespaceDifferences is true when every item in the run is a
            // deletion on one or both sides.
            bool bOnlyWhitespaceDifferences = items.All(i => (i.ItemState == Diff3ItemState.LeftDeleted) || (i.ItemState == Diff3ItemState.RightDeleted) || (i.ItemState == Diff3ItemState.BothDeleted));
            // A run is Mergeable if left matches base, right matches base, left matches right, or
            // the run is only deletions. For example, a single LeftAdded x gives right empty and
            // base empty, which is Mergeable. A run of LeftDeleted b plus RightAdded y gives left
            // empty, base b, right b,y, which matches none of these and becomes a
            // NonMergeableConflict.
            var newState = (bIdenticalSequences || bIdenticalToBase || bIdenticalToLeft || bOnlyWhitespaceDifferences)
              ? Diff3SequenceState.Mergeable : Diff3SequenceState.NonMergeableConflict;
            for (int i = iStartOfRun; i < list.Count; ++i)
            {
                System.Diagnostics.Debug.Assert(list[i].SequenceState == Diff3SequenceState.Undefined);
                // Every item that Compare3Way adds is a Diff3Item, so this cast finds the settable
                // SequenceState.
                var diff3Item = list[i] as Diff3Item;
                diff3Item.SequenceState = newState;
            }
        }

        /// <summary>
        /// Swaps the sides of each item. Left and Right trade states, Modified keeps its state with
        /// its items swapped, and Unchanged and Skip items are reused as they are.
        /// </summary>
        public IList<IDiffItem> ReverseDiff(IList<IDiffItem> diffList)
        {
            var results = new LList<IDiffItem>(diffList.Count);
            for (int i = 0; i < diffList.Count; ++i)
            {
                var diffItem = diffList[i];
                // Any other state throws, so an unknown state can never pass through silently.
                switch (diffItem.DiffState)
                {
                    case DiffState.Unchanged:
                        results[i] = diffItem;
                        break;

                    case DiffState.Left:
                        results[i] = new DiffItem(diffItem.RightItem, diffItem.LeftItem, DiffState.Right);
                        break;

                    case DiffState.Right:
                        results[i] = new DiffItem(diffItem.RightItem, diffItem.LeftItem, DiffState.Left);
                        break;

                    case DiffState.Modified:
                        results[i] = new DiffItem(diffItem.RightItem, diffItem.LeftItem, DiffState.Modified);
                        break;

                    case DiffState.Skip:
                        results[i] = diffItem;
                        break;

                    default:
                        throw new ArgumentException("Invalid DiffState for reversion: " + diffItem.DiffState.ToString(), "diffList");
                }
            }
            return results;
        }

        /// <summary>
        /// This compact version has no Modified case, so a Modified compact item reaches the
        /// default branch and throws.
        /// </summary>
        public IList<ICompactDiffItem> ReverseDiff(IList<ICompactDiffItem> diffList)
        {
            var results = new LList<ICompactDiffItem>(diffList.Count);
            for (int i = 0; i < diffList.Count; ++i)
            {
                var diffItem = diffList[i];
                switch (diffItem.DiffState)
                {
                    case DiffState.Unchanged:
                        results[i] = diffItem;
                        break;

                    case DiffState.Left:
                        results[i] = new CompactDiffItem(diffItem.RightItems, diffItem.LeftItems, DiffState.Right);
                        break;

                    case DiffState.Right:
                        results[i] = new CompactDiffItem(diffItem.RightItems, diffItem.LeftItems, DiffState.Left);
                        break;

                    case DiffState.Skip:
                        results[i] = diffItem;
                        break;

                    default:
                        throw new ArgumentException("Invalid DiffState for reversion: " + diffItem.DiffState.ToString(), "diffList");
                }
            }
            return results;
        }

        /// <summary>
        /// Turns compact items back into one DiffItem per position. iPos tracks the position in the
        /// left side and advances for every item except Right-only runs. When leftList is given,
        /// skipped runs are filled from it at iPos as Unchanged items. Without it, each skipped
        /// position becomes a one-item skip entry.
        /// </summary>
        public IList<IDiffItem> ExpandDiff(IList<ICompactDiffItem> diffList, IList leftList = null, bool bOpposeChanges = true)
        {
            var results = new LList<IDiffItem>();
            // An empty compact list gives null when there is no leftList. Otherwise every left
            // item is returned as Unchanged.
            if (diffList.Count == 0)
            {
                if (leftList == null)
                    return null;

                results.AddRange(leftList.Cast<object>().Select(o => (IDiffItem)new DiffItem(o, o, DiffState.Unchanged)));

                return results;
            }

            // For example, Skip 4, Unchanged c,d,e and Left x over an 8-item leftList take iPos
            // through 4, 7 and 8, and the Skip run copies leftList items 0 to 3.
            int iPos = 0;
            foreach (var entry in diffList)
            {
                switch (entry.DiffState)
                {
                    case DiffState.Unchanged:
                        Debug.Assert((entry.LeftItems.Count == entry.RightItems.Count));
                        foreach (var item in entry.LeftItems)
                        {
                            results.Add(new DiffItem(item, item, DiffState.Unchanged));
                        }
                        iPos += entry.LeftItems.Count;
                        break;

                    case DiffState.Left:
                        Debug.Assert((entry.LeftItems.Count > 0));
                        Debug.Assert((entry.RightItems.Count == 0));
                        foreach (var item in entry.LeftItems)
                        {
                            results.Add(new DiffItem(item, null, DiffState.Left));
                        }
                        iPos += entry.LeftItems.Count;
                        break;

                    case DiffState.Right:
                        Debug.Assert((entry.RightItems.Count > 0));
                        Debug.Assert((entry.LeftItems.Count == 0));
                        foreach (var item in entry.RightItems)
                        {
                            results.Add(new DiffItem(null, item, DiffState.Right));
                        }
                        break;

                    case DiffState.Modified:
                        Debug.Assert((entry.LeftItems.Count > 0) && (entry.RightItems.Count > 0));
                        // Here bOpposeChanges true splits a modified run into all its left items
                        // as Left, then all its right items as Right.
                        if (bOpposeChanges)
                        {
                            foreach (var item in entry.LeftItems)
                            {
                                results.Add(new DiffItem(item, null, DiffState.Left));
                            }
                            foreach (var item in entry.RightItems)
                            {
                                results.Add(new DiffItem(null, item, DiffState.Right));
                            }
                        }
                        else
                        {
                            // Without opposing, the items are paired by index and the shorter side
                            // is padded with null. For example, 2 left and 3 right items give
                            // three Modified items, the last with a null left item.
                            for (int i = 0; i < Math.Max(entry.LeftItems.Count, entry.RightItems.Count); ++i)
                            {
                                var leftItem = (i < entry.LeftItems.Count) ? entry.LeftItems[i] : null;
                                var rightItem = (i < entry.RightItems.Count) ? entry.RightItems[i] : null;
                                results.Add(new DiffItem(leftItem, rightItem, DiffState.Modified));
                            }
                        }
                        iPos += entry.LeftItems.Count;
                        break;

                    case DiffState.Skip:
                        if (leftList == null)
                        {
                            for (int i = 0; i < entry.SkipCount; ++i)
                                results.Add(new DiffSkippedItem(1));
                            iPos += entry.SkipCount;
                        }
                        else
                        {
                            // This reads leftList directly from iPos, so leftList must hold at
                            // least the positions that the compact list accounts for.
                            for (int i = 0; i < entry.SkipCount; ++i)
                            {
                                var item = leftList[iPos];
                                results.Add(new DiffItem(item, item, DiffState.Unchanged));
                                ++iPos;
                            }
                        }
                        break;

                    default:
                        throw new ArgumentException("Invalid DiffState for this operation: " + entry.DiffState.ToString(), "diffList");
                }
            }
            return results;
        }

        public ICompactDiffItem CreateCompactDiffItem(IEnumerable<object> leftItems, IEnumerable<object> rightItems, DiffState diffState)
        {
            return new CompactDiffItem(leftItems, rightItems, diffState);
        }

        public ICompactDiffItem CreateCompactDiffSkippedItem(int skipCount)
        {
            return new CompactDiffSkippedItem(skipCount);
        }

        #endregion

        #region IDiffEngine3 Members

        /// <summary>
        /// The parameter order puts base after right, while the Diff3Item constructor takes base
        /// before right, so the arguments are reordered here.
        /// </summary>
        public IDiff3Item CreateDiff3Item(object leftItem, object rightItem, object baseItem, DiffState leftBaseState, DiffState rightBaseState, DiffState leftRightState, Diff3ItemState diff3ItemState, Diff3SequenceState diff3SequenceState)
        {
            return new Diff3Item(leftItem, baseItem, rightItem, leftBaseState, rightBaseState, leftRightState, diff3ItemState, diff3SequenceState);
        }

        /// <summary>
        /// Builds one merged list from a three-way result. Equal items contribute their base item.
        /// Mergeable items, when bMergeMergeableRanges is set, contribute the side that changed.
        /// Every other run is passed whole to conflictFormatter, and its output is inserted in
        /// place of the run.
        /// </summary>
        public IList Merge(IList<IDiff3Item> diffList, ConflictFormatter conflictFormatter, bool bMergeMergeableRanges = true)
        {
            var results = new LList<object>();
            int iPos = 0;
            while (iPos < diffList.Count)
            {
                var diffItem = diffList[iPos];
                if (diffItem.SequenceState == Diff3SequenceState.Equal)
                {
                    results.Add(diffItem.BaseItem);
                    ++iPos;
                }
                else if ((diffItem.SequenceState == Diff3SequenceState.Mergeable) && bMergeMergeableRanges)
                {
                    // Left additions and paired additions contribute the left item, and right
                    // additions contribute the right item. Deletions contribute nothing, since one
                    // side dropped the base item and the other kept it unchanged.
                    switch (diffItem.ItemState)
                    {
                        case Diff3ItemState.LeftAdded:
                        case Diff3ItemState.LeftAndRightMatch:
                            results.Add(diffItem.LeftItem);
                            ++iPos;
                            break;

                        case Diff3ItemState.RightAdded:
                            results.Add(diffItem.RightItem);
                            ++iPos;
                            break;

                        case Diff3ItemState.LeftDeleted:
                        case Diff3ItemState.RightDeleted:
                        case Diff3ItemState.BothDeleted:
                            ++iPos;
                            break;

                        // Compare3Way never puts a NoChanges item in a Mergeable run, so one here
                        // is rejected.
                        case Diff3ItemState.NoChanges:
                        default:
                            throw new ArgumentException("Invalid diffstate " + diffItem.ItemState, "diffList");
                    }
                }
                else
                {
                    // Each list holds the run's non-null items from that version, taken while
                    // SequenceState stays the same as at iPos.
                    var leftItems = EnumerateConflictRange(diffList, iPos, x => x.LeftItem);
                    var baseItems = EnumerateConflictRange(diffList, iPos, x => x.BaseItem);
                    var rightItems = EnumerateConflictRange(diffList, iPos, x => x.RightItem);
                    results.AddRange(conflictFormatter(leftItems, baseItems, rightItems));

                    // Compare3Way separates runs with Equal items, so the run skipped here is
                    // exactly the one just passed to the formatter.
                    while ((iPos < diffList.Count) && (diffList[iPos].SequenceState == diffItem.SequenceState))
                        ++iPos;
                }
            }

            return results;
        }

        /// <summary>
        /// Applies a difference onto another list, as a patch: the diff turns its right side into its left
        /// side (Right items are deleted, Left items inserted, a Modified item replaces its right item by its
        /// left one). Each hunk, its changes with up to minimumContext unchanged items around them, is looked
        /// for in destinationObject from where the previous hunk ended; where its old items stand, its new
        /// items take their place, the context keeping the destination's items. A hunk found nowhere is
        /// rejected; the rejected hunks and the merged list go to rejectformatter, where one is given.
        /// </summary>
        public IList Apply(IList<IDiffItem> diffList, IList destinationObject, IDiffComparer comparer, DiffFlags diffFlags,
            ConflictFormatter conflictFormatter, RejectedHunkFormatter rejectformatter,
            int minimumContext = 3, bool bMergeMergeableRanges = true)
        {
            // Comparison against destinationObject uses the same whitespace, comment and property
            // rules as a Compare with these flags.
            var equality = new EqualityComparer(comparer, diffFlags);

            // Elementary steps; null stands for a skipped run, which no hunk's context crosses.
            var steps = new LList<IDiffItem>();
            foreach (var item in diffList)
            {
                switch (item.DiffState)
                {
                    case DiffState.Unchanged:
                    case DiffState.Left:
                    case DiffState.Right:
                        steps.Add(item);
                        break;
                    // A Modified item becomes a deletion of its right item followed by an
                    // insertion of its left item. Its missing side adds no step.
                    case DiffState.Modified:
                        if (item.RightItem != null)
                            steps.Add(new DiffItem(null, item.RightItem, DiffState.Right));
                        if (item.LeftItem != null)
                            steps.Add(new DiffItem(item.LeftItem, null, DiffState.Left));
                        break;
                    // The null marker stops both the backward context scan and the forward hunk
                    // scan below.
                    case DiffState.Skip:
                        steps.Add(null);
                        break;
                    default:
                        throw new ArgumentException("Invalid DiffState for this operation: " + item.DiffState.ToString(), "diffList");
                }
            }

            // Each hunk is a range of steps from its first context step up to the end of its
            // trailing context.
            var hunks = new LList<LList<IDiffItem>>();
            int iPos = 0;
            while (iPos < steps.Count)
            {
                // Unchanged steps and skip markers are passed over until a change starts a new
                // hunk.
                if (steps[iPos] == null || steps[iPos].DiffState == DiffState.Unchanged)
                {
                    ++iPos;
                    continue;
                }
                int iStart = iPos;
                // Leading context reaches back over at most minimumContext unchanged steps and
                // stops at a skip marker or at the start.
                while (iStart > 0 && iPos - iStart < minimumContext && steps[iStart - 1] != null && steps[iStart - 1].DiffState == DiffState.Unchanged)
                    --iStart;
                // The hunk takes the changes that follow one another with fewer than twice minimumContext
                // unchanged items between them.
                int iEnd = iPos;
                while (true)
                {
                    // This moves over the current block of changes.
                    while (iEnd < steps.Count && steps[iEnd] != null && steps[iEnd].DiffState != DiffState.Unchanged)
                        ++iEnd;
                    // This looks ahead over up to 2 × minimumContext unchanged steps. If a change
                    // follows, it joins this hunk. For example, with minimumContext 3, a change at
                    // step 6, six unchanged steps 7 to 12 and a change at 13, iNext reaches 13 and
                    // the two changes share one hunk.
                    int iNext = iEnd;
                    while (iNext < steps.Count && steps[iNext] != null && steps[iNext].DiffState == DiffState.Unchanged && iNext - iEnd < 2 * minimumContext)
                        ++iNext;
                    if (iNext < steps.Count && steps[iNext] != null && steps[iNext].DiffState != DiffState.Unchanged)
                        iEnd = iNext;
                    else
                    {
                        // Otherwise trailing context is cut to minimumContext steps. For example,
                        // with minimumContext 3, changes at 5 and 6 and unchanged steps after
                        // them, iEnd becomes 10, so with iStart 2 the hunk holds steps 2 to 9.
                        iEnd = Math.Min(iNext, iEnd + minimumContext);
                        break;
                    }
                }
                // The next search starts after the trailing context. Gaps longer than twice the
                // context do not join hunks, so consecutive hunks never share a step.
                hunks.Add(new LList<IDiffItem>(steps.Skip(iStart).Take(iEnd - iStart)));
                iPos = iEnd;
            }

            var merged = new LList<object>();
            var rejected = new LList<IEnumerable<IDiffItem>>();
            int iDest = 0;
            foreach (var hunk in hunks)
            {
                // The old items are the hunk's context and deleted items, in order. These must
                // appear consecutively in the destination.
                var oldItems = hunk.Where(i => i.DiffState != DiffState.Left).Select(i => i.RightItem).ToList();
                int iFound = -1;
                // The search starts where the previous accepted hunk ended, so hunks are applied
                // in order and never overlap. A hunk with no old items, made only of insertions,
                // matches at once at iDest.
                for (int iCandidate = iDest; iCandidate + oldItems.Count <= destinationObject.Count && iFound < 0; ++iCandidate)
                {
                    int i = 0;
                    while (i < oldItems.Count && equality.Equals(destinationObject[iCandidate + i], oldItems[i]))
                        ++i;
                    if (i == oldItems.Count)
                        iFound = iCandidate;
                }
                // A rejected hunk leaves iDest where it was, so its part of the destination is
                // copied as it stands.
                if (iFound < 0)
                {
                    rejected.Add(hunk);
                    continue;
                }
                // Destination items before the match are copied unchanged.
                for (; iDest < iFound; ++iDest)
                    merged.Add(destinationObject[iDest]);
                // Left steps insert the new item. Unchanged steps keep the destination's own item,
                // which may differ from the diff's only by what the comparer ignores. Right steps
                // drop the destination item. Both of these advance iDest.
                foreach (var step in hunk)
                {
                    if (step.DiffState == DiffState.Left)
                        merged.Add(step.LeftItem);
                    else
                    {
                        if (step.DiffState == DiffState.Unchanged)
                            merged.Add(destinationObject[iDest]);
                        ++iDest;
                    }
                }
            }
            // Whatever follows the last applied hunk is copied as it stands.
            for (; iDest < destinationObject.Count; ++iDest)
                merged.Add(destinationObject[iDest]);

            // With no rejects, or no formatter, the merged list is returned directly and rejected
            // hunks are dropped.
            if (rejected.Count == 0 || rejectformatter == null)
                return merged;
            var result = new LList<object>();
            // The merged items are wrapped as Unchanged DiffItems so the formatter gets them in
            // the same form as hunk steps.
            result.AddRange(rejectformatter(merged.Select(o => (IDiffItem)new DiffItem(o, o, DiffState.Unchanged)), rejected));
            return result;
        }

        private static IEnumerable<object> EnumerateConflictRange(IList<IDiff3Item> list, int offset, Func<IDiff3Item, object> selector)
        {
            // The run ends at the first item whose SequenceState differs from the one at offset.
            // Null entries are dropped.
            return list.Skip(offset).TakeWhile(i => i.SequenceState == list[offset].SequenceState).Select(selector).Where(x => x != null);
        }

        public ConflictFormatter CreateSimpleConflictFormatter(object leftHeader, object baseHeader, object rightHeader, object footer, bool bOmitEmptySections = true)
        {
            // The flag is inverted here, because the formatter takes whether to print empty
            // sections.
            var formatter = new SimpleConflictFormatter(leftHeader, baseHeader, rightHeader, footer, !bOmitEmptySections);
            return new ConflictFormatter(formatter.Format);
        }

        public RejectedHunkFormatter CreateSimpleRejectedHunkFormatter(object rejectionHeader, object equalHeader, object deletionHeader, object insertionHeader, object mergedContentHeader)
        {
            var formatter = new SimpleRejectedHunkFormatter(rejectionHeader, equalHeader, deletionHeader, insertionHeader, mergedContentHeader);
            return new RejectedHunkFormatter(formatter.Format);
        }

        #endregion
    }

    /// <summary>
    /// Holds the objects that SimpleRejectedHunkFormatter.Format puts between the groups of its
    /// output.
    /// </summary>
    class SimpleRejectedHunkFormatter
    {
        private readonly object rejectionHeader;
        private readonly object equalHeader;
        private readonly object deletionHeader;
        private readonly object insertionHeader;
        private readonly object mergedContentHeader;

        public SimpleRejectedHunkFormatter(object rejectionHeader, object equalHeader, object deletionHeader, object insertionHeader, object mergedContentHeader)
        {
            this.rejectionHeader = rejectionHeader;
            this.equalHeader = equalHeader;
            this.deletionHeader = deletionHeader;
            this.insertionHeader = insertionHeader;
            this.mergedContentHeader = mergedContentHeader;
        }

        /// <summary>
        /// For each rejected hunk, this lazily yields rejectionHeader and then the hunk's
        /// DiffItems. Before each block of steps with the same state it yields equalHeader,
        /// insertionHeader or deletionHeader. After all hunks, it yields mergedContentHeader only
        /// if any hunk was rejected, then the merged items.
        /// </summary>
        internal IEnumerable<object> Format(IEnumerable<IDiffItem> mergedSequence, IEnumerable<IEnumerable<IDiffItem>> rejectedHunks)
        {
            bool hadRejects = false;
            foreach (var hunk in rejectedHunks)
            {
                DiffState? oldDiffState = null;
                hadRejects = true;
                yield return rejectionHeader;
                foreach (var item in hunk)
                {
                    // A header is only emitted when the state changes. For example, steps
                    // U,U,R,L,U give equal, U, U, deletion, R, insertion, L, equal, U.
                    if (oldDiffState != item.DiffState)
                    {
                        switch (item.DiffState)
                        {
                            case DiffState.Unchanged:
                                yield return equalHeader;
                                break;
                            case DiffState.Left:
                                yield return insertionHeader;
                                break;
                            case DiffState.Right:
                                yield return deletionHeader;
                                break;
                            default:
                                // Because the method is an iterator, a Modified or Skip step
                                // throws only when enumeration reaches it, after earlier output
                                // has already been yielded.
                                throw new InvalidOperationException ("Invalid DiffState + " + item.DiffState.ToString());
                        }
                        oldDiffState = item.DiffState;
                    }
                    yield return item;
                }
                oldDiffState = null;
            }
            if (hadRejects)
            {
                yield return mergedContentHeader;
            }
            foreach (var item in mergedSequence)
            {
                yield return item;
            }
        }
    }

    /// <summary>
    /// Replaces a conflict with the marker object repeated once per line of the longer side,
    /// ignoring base.
    /// </summary>
    class ConsolidatedConflictFormatter
    {
        private readonly object _conflictMarker;

        public ConsolidatedConflictFormatter(object conflictMarker)
        {
            this._conflictMarker = conflictMarker;
        }

        internal IEnumerable<object> Format(IEnumerable<object> leftObjects, IEnumerable<object> baseObjects, IEnumerable<object> rightObjects)
        {
            // For example, 2 left and 3 right objects give 3 markers. Both sides empty give none.
            int iLen = Math.Max(leftObjects.Count(), rightObjects.Count());
            return Enumerable.Repeat(_conflictMarker, iLen);
        }
    }

    class SimpleConflictFormatter
    {
        private readonly object _leftHeader;
        private readonly object _baseHeader;
        private readonly object _rightHeader;
        private readonly object _footer;
        private readonly bool _bPrintEmptySections;

        public SimpleConflictFormatter(object leftHeader, object baseHeader, object rightHeader, object footer, bool bPrintEmptySections)
        {
            _leftHeader = leftHeader;
            _baseHeader = baseHeader;
            _rightHeader = rightHeader;
            _footer = footer;
            _bPrintEmptySections = bPrintEmptySections;
        }

        /// <summary>
        /// Yields each non-empty section (left, base, right) after its header, and a footer once if
        /// any header was yielded. With _bPrintEmptySections, all three headers appear even for
        /// empty sections. For example, left a, base empty, right b gives leftHeader, a,
        /// rightHeader, b, footer.
        /// </summary>
        internal IEnumerable<object> Format(IEnumerable<object> leftObjects, IEnumerable<object> baseObjects, IEnumerable<object> rightObjects)
        {
            // Each input is enumerated twice, once by Any and once by the loop, so these inputs
            // must support repeated enumeration.
            bool bLeft = _bPrintEmptySections || leftObjects.Any();
            if (bLeft)
                yield return _leftHeader;

            foreach (var item in leftObjects)
                yield return item;

            bool bBase = _bPrintEmptySections || baseObjects.Any();
            if (bBase)
                yield return _baseHeader;

            foreach (var item in baseObjects)
                yield return item;

            bool bRight = _bPrintEmptySections || rightObjects.Any();
            if (bRight)
                yield return _rightHeader;

            foreach (var item in rightObjects)
                yield return item;

            // When all three sections are empty and are omitted, the conflict produces no output
            // at all.
            if (bLeft || bBase || bRight)
                yield return _footer;
        }
    }
}
