/*
 * Moves visual elements into, out of and around group elements, and records where each element sat
 * so callers can later put it back. A location object names a slot either in the top-level element
 * list or, by group Guid and index, inside a group's nested array, and it can remove, insert and
 * re-parent at that slot. Gathering walks the tree in scan order, removal runs in reverse so
 * recorded indices stay valid, and insertion replays stored locations. Members of a group are kept
 * relative to the group's top-left corner: grouping subtracts that corner, and leaving a group
 * adds it back and stretches IVisualElem5 elements. The group, ungroup, add, remove and move
 * operations each show a wait cursor and suppress mouse-driven updates, undoing both in a finally
 * block.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>
    /// Holds no state of its own; all data lives in the element lists and groups passed in, so
    /// every call reads the tree as it is at that moment.
    /// </summary>
    static class GroupingHelper
    {
        /// <summary>
        /// Pairs an element with the slot it was found at, so it can be removed there and later
        /// reinserted there; both parts are asserted non-null and are not changed after
        /// construction.
        /// </summary>
        internal class ElementWithLocation
        {
            private IVisualElem _elem;
            private GroupingHelper.BaseElementLocation _location;

            internal ElementWithLocation(IVisualElem elem, GroupingHelper.BaseElementLocation location)
            {
                Debug.Assert(elem != null, "elem != null");
                Debug.Assert(location != null, "location != null");

                this._elem = elem;
                this._location = location;
            }

            internal IVisualElem Element
            {
                get
                {
                    return this._elem;
                }
            }

            internal GroupingHelper.BaseElementLocation Location
            {
                get
                {
                    return this._location;
                }
            }
        }

        /// <summary>
        /// Base for a slot in the element tree: an index plus, in subclasses, the container it
        /// refers to. The internal Remove, Insert and AssignParent wrap the container-specific
        /// abstract versions with editor bookkeeping. CompareTo orders by index only and expects
        /// both sides to be the same subclass, and for groups the same group, which the SortedList
        /// in AddElementsToGroup relies on.
        /// </summary>
        internal abstract class BaseElementLocation : IComparable<GroupingHelper.BaseElementLocation>
        {
            /// <summary>
            /// Zero-based position within the container; asserted non-negative at construction, but
            /// AdjustIndex can move it afterwards.
            /// </summary>
            protected int _index;

            protected BaseElementLocation(int index)
            {
                Debug.Assert((index >= 0), "index >= 0");
                this._index = index;
            }

            /// <summary>
            /// Removes whatever sits at the stored index rather than searching for elem; elem is
            /// only used to detach it from the editor afterwards. The editor is switched with
            /// SetUseNonCompactElementId before the container changes.
            /// </summary>
            internal void Remove(IVisualElemList modifiableList, VisualEditor editor, IVisualElem elem)
            {
                Debug.Assert(modifiableList != null, "modifiableList != null");
                Debug.Assert(editor != null, "editor != null");
                Debug.Assert(elem != null, "elem != null");

                editor.SetUseNonCompactElementId();
                this.Remove(modifiableList, this._index);
                editor.DetachFromElement(elem);
            }

            /// <summary>
            /// Inserts at the stored index, so an index equal to the container's length appends;
            /// the element is attached to the editor only after it is in place.
            /// </summary>
            internal void Insert(IVisualElemList modifiableList, VisualEditor editor, IVisualElem elem)
            {
                Debug.Assert(modifiableList != null, "modifiableList != null");
                Debug.Assert(editor != null, "editor != null");
                Debug.Assert(elem != null, "elem != null");

                this.Insert(modifiableList, this._index, elem);
                editor.AttachToElement(elem);
            }

            /// <summary>
            /// Only elements implementing IVisualElem13 carry a parent link; any other element is
            /// left unchanged.
            /// </summary>
            internal void AssignParent(IVisualElemList modifiableList, IVisualElem elem)
            {
                Debug.Assert(modifiableList != null, "modifiableList != null");
                Debug.Assert(elem != null, "elem != null");

                IVisualElem13 nestedElemSpec = elem as IVisualElem13;
                if (nestedElemSpec != null)
                {
                    this.AssignParent(modifiableList, nestedElemSpec);
                }
            }

            /// <summary>
            /// Shifts the index by a signed amount; GroupElements calls it on a duplicate so the
            /// recorded old positions keep their values.
            /// </summary>
            internal void AdjustIndex(int offset)
            {
                this._index += offset;
            }

            /// <summary>
            /// Builds a location for the last element currently in the same container, read from
            /// the list at call time.
            /// </summary>
            internal abstract GroupingHelper.BaseElementLocation GetLastLocation(IVisualElemList list);

            /// <summary>
            /// Returns an independent copy, so AdjustIndex on the copy leaves the original
            /// untouched.
            /// </summary>
            internal abstract GroupingHelper.BaseElementLocation Duplicate();

            protected abstract void AssignParent(IVisualElemList modifiableList, IVisualElem13 elem);

            protected abstract void Remove(IVisualElemList list, int index);

            protected abstract void Insert(IVisualElemList list, int index, IVisualElem elem);

            
            /// <summary>
            /// Returns the difference of the two indices: negative, zero or positive as this slot
            /// comes before, equals or follows the other.
            /// </summary>
            public abstract int CompareTo(GroupingHelper.BaseElementLocation other);
        }

        /// <summary>
        /// A slot directly in the top-level element list passed to each call.
        /// </summary>
        internal class ToplevelElementLocation : GroupingHelper.BaseElementLocation
        {
            internal ToplevelElementLocation(int index) : base(index)
            {
            }

            /// <summary>
            /// Fetches the element at the index and removes it from the list by value.
            /// </summary>
            protected override void Remove(IVisualElemList list, int index)
            {
                list.Remove(list[index]);
            }

            protected override void Insert(IVisualElemList list, int index, IVisualElem elem)
            {
                list.Insert(index, elem);
            }

            internal override GroupingHelper.BaseElementLocation Duplicate()
            {
                return new GroupingHelper.ToplevelElementLocation(this._index);
            }

            /// <summary>
            /// Asserts the other location is top-level as well. Example: index 2 against index 5
            /// gives -3, so index 2 sorts first.
            /// </summary>
            public override int CompareTo(GroupingHelper.BaseElementLocation other)
            {
                GroupingHelper.ToplevelElementLocation location = other as GroupingHelper.ToplevelElementLocation;

                Debug.Assert(location != null, "loc != null");

                return (this._index - location._index);
            }

            /// <summary>
            /// Elements at the top level have no parent group, so the link is cleared.
            /// </summary>
            protected override void AssignParent(IVisualElemList modifiableList, IVisualElem13 elem)
            {
                Debug.Assert(elem != null, "elem != null");

                elem.NestedElementParent = null;
            }

            /// <summary>
            /// The index is the list's Count minus one, e.g. 6 for a seven-element list.
            /// </summary>
            internal override GroupingHelper.BaseElementLocation GetLastLocation(IVisualElemList list)
            {
                Debug.Assert(list != null, "list != null");

                return new GroupingHelper.ToplevelElementLocation((list.Count - 1));
            }
        }

        /// <summary>
        /// A slot inside a group's nested array; the group is kept as a Guid and looked up through
        /// FindElementByGuid on every call, so the location refers to whichever group carries that
        /// Guid when it is used.
        /// </summary>
        internal class GroupElementLocation : GroupingHelper.BaseElementLocation
        {
            private Guid _groupIdent;

            internal GroupElementLocation(Guid groupIdent, int index) : base(index)
            {
                this._groupIdent = groupIdent;
            }

            /// <summary>
            /// The nested array is copied into a list, changed, and written back as a new array
            /// through the NestedElements setter; the group must be found and the index in range,
            /// as asserted.
            /// </summary>
            protected override void Remove(IVisualElemList list, int index)
            {
                IVisualElem5 group = (IVisualElem5)GroupingHelper.FindElementByGuid(list, this._groupIdent);

                Debug.Assert(group != null, "group != null");
                Debug.Assert((index <= group.NestedElements.Length), "index <= group.NestedElements.Length");

                List<IVisualElem> nestedElems = new List<IVisualElem>(group.NestedElements);
                nestedElems.RemoveAt(index);
                group.NestedElements = nestedElems.ToArray();
            }

            /// <summary>
            /// Same copy, change and write-back pattern as Remove; an index equal to the array
            /// length appends at the end of the group.
            /// </summary>
            protected override void Insert(IVisualElemList list, int index, IVisualElem elem)
            {
                IVisualElem5 group = (IVisualElem5)GroupingHelper.FindElementByGuid(list, this._groupIdent);

                Debug.Assert(group != null, "group != null");
                Debug.Assert((index <= group.NestedElements.Length), "index <= group.NestedElements.Length");

                List<IVisualElem> nestedElems = new List<IVisualElem>(group.NestedElements);
                nestedElems.Insert(index, elem);
                group.NestedElements = nestedElems.ToArray();
            }

            internal override GroupingHelper.BaseElementLocation Duplicate()
            {
                return new GroupingHelper.GroupElementLocation(this._groupIdent, this._index);
            }

            /// <summary>
            /// Sets the element's parent to the group found by Guid in the list, which must exist.
            /// </summary>
            protected override void AssignParent(IVisualElemList modifiableList, IVisualElem13 elem)
            {
                Debug.Assert(modifiableList != null, "modifiableList != null");
                Debug.Assert(elem != null, "elem != null");

                IVisualElem parent = GroupingHelper.FindElementByGuid(modifiableList, this._groupIdent);

                Debug.Assert(parent != null, "parent != null");

                elem.NestedElementParent = parent;
            }

            /// <summary>
            /// Both locations must name the same group, as asserted, because only indices within
            /// one nested array are ordered against each other.
            /// </summary>
            public override int CompareTo(GroupingHelper.BaseElementLocation other)
            {
                GroupingHelper.GroupElementLocation location = other as GroupingHelper.GroupElementLocation;

                Debug.Assert(location != null, "loc != null");
                Debug.Assert(location._groupIdent == this._groupIdent, "loc._groupIdent == _groupIdent");

                return (this._index - location._index);
            }

            /// <summary>
            /// Returns the slot of the group's current last member, e.g. index 3 for a four-member
            /// group.
            /// </summary>
            internal override GroupingHelper.BaseElementLocation GetLastLocation(IVisualElemList list)
            {
                Debug.Assert(list != null, "list != null");

                IVisualElem5 group = (IVisualElem5)GroupingHelper.FindElementByGuid(list, this._groupIdent);

                Debug.Assert(group != null, "group != null");

                return new GroupingHelper.GroupElementLocation(this._groupIdent, (group.NestedElements.Length - 1));
            }
        }

        #region MoveElementsInGroup

        /// <summary>
        /// Reorders selected members inside one group without taking them out of it. With
        /// optElemPositions null or empty it moves them toward the end of the nested array
        /// (bInFront) or toward the start, by one slot (bByOne) or all the way, and returns their
        /// indices before the move in oldElemPostions. With positions given it moves them to those
        /// indices instead.
        /// </summary>
        public static void MoveElementsInGroup(IVisualElemList velToModify, VisualEditor editor, Guid gdGroup, Guid[] selectedIds,
            bool bInFront, bool bByOne, int[] optElemPositions, out int[] oldElemPostions)
        {
            if (velToModify == null)
            {
                throw new ArgumentNullException("velToModify");
            }

            if (editor == null)
            {
                throw new ArgumentNullException("editor");
            }
            IVisualElem5 groupSpec = null;
            oldElemPostions = null;
            // An unknown Guid or a non-group element leaves everything unchanged, with
            // oldElemPostions null.
            IVisualElem group = GroupingHelper.FindElementByGuid(velToModify, gdGroup);
            if (group == null)
            {
                return;
            }

            IVisualElem[] unused;
            if (!Utilities.IsGroupElement(group, out groupSpec, out unused, false))
            {
                return;
            }

            try
            {
                editor.Cursor = Cursors.WaitCursor;
                editor.PreventUpdateDuringMouseEvents = true;

                List<int> formerPositions = new List<int>();
                List<IVisualElem> elementList = new List<IVisualElem>();
                IVisualElem[] nestedElements = groupSpec.NestedElements;
                elementList.AddRange(nestedElements);

                // counter indexes the working list; counter2 counts how many entries of
                // optElemPositions have been used; reorderMove turns true at the first unselected
                // element met in scan order.
                int counter = 0;
                int counter2 = 0;
                bool reorderMove = false;
                IVisualElem tempElem = null;

                // Positions are taken from the last entry of optElemPositions backwards, one per
                // moved element. Only selected elements met after the first unselected one in scan
                // order are moved, and no more than there are positions. This branch records no
                // former positions, so oldElemPostions comes back as an empty array.
                if (optElemPositions != null && optElemPositions.Length > 0)
                {

                    // Without bInFront the scan runs from the end of the array toward the start.
                    if (!bInFront)
                    {
                        for (counter = elementList.Count - 1; counter >= 0; counter--)
                        {
                            if (IsElementInSelectedList(elementList[counter], selectedIds))
                            {
                                if (reorderMove && counter2 < optElemPositions.Length)
                                {
                                    tempElem = elementList[counter];
                                    elementList.RemoveAt(counter);
                                    elementList.Insert(optElemPositions[optElemPositions.Length - 1 - counter2++], tempElem);
                                }
                                // else do nothing at the bottom
                            }
                            else
                            {
                                reorderMove = true;
                            }
                        }
                    }
                    else
                    {
                        // With bInFront the scan runs from the start; each moved element is
                        // removed and reinserted at its target index before the scan continues at
                        // the next index.
                        for (counter = 0; counter < elementList.Count; counter++)
                        {
                            if (IsElementInSelectedList(elementList[counter], selectedIds))
                            {
                                if (reorderMove && counter2 < optElemPositions.Length)
                                {
                                    tempElem = elementList[counter];
                                    elementList.RemoveAt(counter);
                                    elementList.Insert(optElemPositions[optElemPositions.Length - 1 - counter2++], tempElem);
                                }
                                // else do nothing at the top
                            }
                            else
                            {
                                reorderMove = true;
                            }
                        }
                    }

                }
                else
                {

                    // Move toward the end. Scanning backwards, selected elements already at the
                    // end before any unselected one stay put, and a moved element lands at a
                    // higher index that the scan does not reach again. Example: [A,B,C] with A
                    // selected and bByOne: C and B set reorderMove, A is recorded at 0, removed to
                    // give [B,C] and reinserted at 1, giving [B,A,C]; without bByOne it is
                    // appended, giving [B,C,A].
                    if (bInFront)
                    {
                        for (counter = elementList.Count - 1; counter >= 0; counter--)
                        {
                            if (IsElementInSelectedList(elementList[counter], selectedIds))
                            {
                                if (reorderMove)
                                {
                                    formerPositions.Add(counter);
                                    tempElem = elementList[counter];
                                    elementList.RemoveAt(counter);
                                    if (bByOne)
                                        elementList.Insert(counter + 1, tempElem);// -> Command keys
                                    else
                                        elementList.Add(tempElem);
                                }
                                // else do nothing at the top
                            }
                            else
                            {
                                reorderMove = true;
                            }
                        }
                    }
                    else
                    {
                        // Move toward the start, mirroring the branch above: scanning forward,
                        // selected elements already at the start stay put, and a moved element
                        // lands behind the scan. Example: [A,B,C] with C selected and bByOne: C is
                        // recorded at 2, removed to give [A,B] and reinserted at 1, giving
                        // [A,C,B]; without bByOne it goes to index 0, giving [C,A,B].
                        for (counter = 0; counter < elementList.Count; counter++)
                        {
                            if (IsElementInSelectedList(elementList[counter], selectedIds))
                            {
                                if (reorderMove)
                                {
                                    formerPositions.Add(counter);
                                    tempElem = elementList[counter];
                                    elementList.RemoveAt(counter);
                                    if (bByOne)
                                        elementList.Insert(counter - 1, tempElem);// -> Command keys
                                    else
                                        elementList.Insert(0, tempElem);
                                }
                                // else do nothing at the bottom
                            }
                            else
                            {
                                reorderMove = true;
                            }
                        }
                    }
                }
                // The group's nested array is replaced in one assignment, after every move has
                // been made on the working copy.
                oldElemPostions = formerPositions.ToArray();
                groupSpec.NestedElements = elementList.ToArray();
            }
            finally
            {
                // Restored even when an exception escapes the reordering.
                editor.PreventUpdateDuringMouseEvents = false;
                editor.Cursor = Cursors.Default;
            }
        }

        #endregion

        #region AddElementsToGroup

        /// <summary>
        /// Appends the selected elements, wherever they are in the tree, to one group's nested
        /// array. Each is first removed from its current slot, and those slots are returned in
        /// oldElemPostions in tree scan order. When none of the ids is found and
        /// lstFormerGroupElems holds entries, those elements, kept there by RemoveElementsFromGroup
        /// when it does not move, are used instead, the list is emptied and oldElemPostions stays
        /// null.
        /// </summary>
        public static void AddElementsToGroup(IVisualElemList velToModify, VisualEditor editor, Guid gdGroup,
            Guid[] selectedIds, GroupingHelper.BaseElementLocation[] optElemPositions, bool bMove,
            out GroupingHelper.BaseElementLocation[] oldElemPostions, List<GroupingHelper.ElementWithLocation> lstFormerGroupElems,
            Dictionary<int, ICollection<IHotkeyInput>> elemsHotkeyDict)
        {
            if (velToModify == null)
            {
                throw new ArgumentNullException("velToModify");
            }

            if (editor == null)
            {
                throw new ArgumentNullException("editor");
            }

            List<IVisualElem13> nestedElementsWithSupport = new List<IVisualElem13>();

            IVisualElem5 groupSpec = null;
            oldElemPostions = null;

            IVisualElem group = GroupingHelper.FindElementByGuid(velToModify, gdGroup);

            if (group == null)
            {
                return;
            }

            IVisualElem[] unused;
            if (!Utilities.IsGroupElement(group, out groupSpec, out unused, false))
            {
                return;
            }

            try
            {
                editor.Cursor = Cursors.WaitCursor;
                editor.PreventUpdateDuringMouseEvents = true;
                List<GroupingHelper.ElementWithLocation> elemsToGroup;
                // un-optimized implementation, is not itarating through the list recursive, because we need
                // the sorted order of selectedIds
                GroupingHelper.GetElementsByIdentification(velToModify, selectedIds, out elemsToGroup);

                Debug.Assert(elemsToGroup != null, "elemsToGroup != null");

                List<GroupingHelper.BaseElementLocation> formerlocations = new List<GroupingHelper.BaseElementLocation>(elemsToGroup.Count);

                // Removal runs from the last found element to the first so that removing one does
                // not shift the recorded index of an element still waiting, when both share a
                // container. Example: top-level slots 2 and 5: removing 5 first leaves 2 valid,
                // while removing 2 first would turn 5 into 4.
                foreach (GroupingHelper.ElementWithLocation elem in Fun.Reversed<GroupingHelper.ElementWithLocation>(elemsToGroup))
                {
                    formerlocations.Add(elem.Location);
                    elem.Location.Remove(velToModify, editor, elem.Element);
                    // Remove detached the element from the editor; attaching it again keeps it
                    // attached while it moves into the group.
                    editor.AttachToElement(elem.Element);
                }

                // undo or redo operation?
                if (elemsToGroup.Count == 0 && lstFormerGroupElems.Count > 0)
                {
                    // Elements dropped from a group without being moved exist only in
                    // lstFormerGroupElems, outside the tree, so the id search above cannot find
                    // them; this branch brings them back.
                    elemsToGroup.AddRange(lstFormerGroupElems);
                    lstFormerGroupElems.Clear();
                }
                else
                {
                    // reverse the order of the element locations to avoid overlappings
                    // when we are moving multiple elements ot of the same group around
                    formerlocations.Reverse();
                    // only save the old locations, if this is not a redo operation
                    oldElemPostions = formerlocations.ToArray();
                }

                List<IVisualElem> elementList = new List<IVisualElem>();
                IVisualElem[] nestedElements = groupSpec.NestedElements;
                elementList.AddRange(nestedElements);

                // With one position per element, the elements are sorted by those locations
                // through SortedList, which uses CompareTo, so the positions must be of one kind
                // and distinct, since SortedList.Add throws on an equal key. The sorted elements
                // are then appended after the group's existing members, not inserted at the stored
                // indices.
                if (optElemPositions != null && optElemPositions.Length == elemsToGroup.Count)
                {

                    int counter = 0;
                    SortedList<GroupingHelper.BaseElementLocation, IVisualElem> dictNestedElems = new SortedList<GroupingHelper.BaseElementLocation, IVisualElem>();

                    foreach (GroupingHelper.ElementWithLocation elem in elemsToGroup)
                    {
                        dictNestedElems.Add(optElemPositions[counter++], elem.Element);
                    }

                    elementList.AddRange(dictNestedElems.Values);
                }
                else
                {
                    // Without matching positions the elements are appended in the order they were
                    // found.
                    elementList.AddRange(
                        Fun.Map(
                            delegate(GroupingHelper.ElementWithLocation s) { return s.Element; },
                            elemsToGroup
                        )
                    );
                }

                groupSpec.NestedElements = elementList.ToArray();

                // get the surrounding rect of the group
                Rectangle groupRect = new Rectangle();
                // IVisualElem13 groups use the four-argument GetRect overload, others the
                // three-argument one; the rectangle's top-left corner is what the added elements
                // are shifted by.
                if (groupSpec is IVisualElem13)
                {
                    ((IVisualElem13)groupSpec).GetRect(ref groupRect, true, true, true);
                }
                else
                {
                    groupSpec.GetRect(ref groupRect, true, true);
                }

                // correct our elements
                foreach (GroupingHelper.ElementWithLocation entry in elemsToGroup)
                {
                    // Every element gets an entry in nestedElementsWithSupport, null when it does
                    // not implement IVisualElem13; only those that implement it get the group as
                    // parent.
                    IVisualElem13 elemSpec = entry.Element as IVisualElem13;
                    nestedElementsWithSupport.Add(elemSpec);

                    if (elemSpec != null)
                    {
                        elemSpec.NestedElementParent = groupSpec;
                    }

                    // With bMove, coordinates become relative to the group's top-left corner: an
                    // element at (60,35) in a group at (50,30) ends at (10,5). Without bMove they
                    // are left as they are.
                    if (bMove)
                    {
                        IVisualElem elem = entry.Element;
                        elem.Offset(-groupRect.Left, -groupRect.Top);
                    }
                }
                // Without bMove, and only if the dictionary already holds entries, hotkey data for
                // the added elements is read through RecursivHotkeyRead from the kind of
                // dictionary RemoveElementsFromGroup fills with RecursivHotkeyWrite on its
                // non-moving path.
                if (!bMove)
                {
                    if (elemsHotkeyDict.Count > 0)
                    {
                        foreach (IVisualElem13 elemSpec in nestedElementsWithSupport)
                        {
                            elemsHotkeyDict = Utilities.RecursivHotkeyRead(elemSpec, editor, elemsHotkeyDict);
                        }
                    }
                }
            }
            finally
            {
                editor.PreventUpdateDuringMouseEvents = false;
                editor.Cursor = Cursors.Default;
            }
        }

        #endregion

        #region RemoveElementFromGroup
        /// <summary>
        /// Takes the selected members out of one group. With moveInsteadOfDelete each is placed
        /// elsewhere at once; otherwise it is only dropped from the group and kept with its group
        /// slot in lstFormerGroupElems, and its hotkey data is written to elemsHotkeyDict. The
        /// group slots of the removed members are returned in oldElemPostions. The nested array is
        /// replaced only at the end, so every recorded index refers to the unchanged array.
        /// </summary>
        public static void RemoveElementsFromGroup(IVisualElemList velToModify, VisualEditor editor, Guid gdGroup, 
            Guid[] selectedIds, GroupingHelper.BaseElementLocation[] optElemPositions,
            bool moveInsteadOfDelete, out GroupingHelper.BaseElementLocation[] oldElemPostions, 
            List<GroupingHelper.ElementWithLocation> lstFormerGroupElems,
            Dictionary<int, ICollection<IHotkeyInput>> elemsHotkeyDict)
        {
            if (velToModify == null)
            {
                throw new ArgumentNullException("velToModify");
            }

            if (editor == null)
            {
                throw new ArgumentNullException("editor");
            }

            // One target position per selected id is expected whenever positions are given.
            Debug.Assert((optElemPositions == null) || (optElemPositions.Length == selectedIds.Length),
                "optElemPositions == null || optElemPositions.Length == selectedIds.Length");            

            IVisualElem5 groupSpec = null;
            oldElemPostions = null;

            IVisualElem group = GroupingHelper.FindElementByGuid(velToModify, gdGroup);
            if (group == null)
            {
                return;
            }

            IVisualElem[] nestedElementsFromGroup;
            if (!Utilities.IsGroupElement(group, out groupSpec, out nestedElementsFromGroup, false))
            {
                return;
            }

            double dXStretch;
            double dYStretch;
            // The factors are taken before any member leaves, from the children that
            // IsGroupElement returned.
            GetStretchingFactors(editor.ScaledElementProperties, groupSpec, nestedElementsFromGroup, out dXStretch, out dYStretch);
            
            try
            {
                editor.PreventUpdateDuringMouseEvents = true;
                editor.Cursor = Cursors.WaitCursor;
                List<GroupingHelper.BaseElementLocation> formerlocations = new List<GroupingHelper.BaseElementLocation>();

                List<IVisualElem> elementsInModifiedGroupList = new List<IVisualElem>();
                List<IVisualElem> elemsInForeignList = new List<IVisualElem>();

                IVisualElem[] nestedElements = groupSpec.NestedElements;

                elementsInModifiedGroupList.AddRange(nestedElements);
                
                // Positions are used in the order matches occur in the nested array, not in the
                // order of selectedIds: the first matching member gets optElemPositions[0], the
                // next optElemPositions[1], and so on.
                if (optElemPositions != null)
                {
                    
                    int counter = 0;
                    for (int i = 0; i < nestedElements.Length; i++)
                    {
                        IVisualElem elem = nestedElements[i];

                        foreach(Guid id in selectedIds)
                        {
                            if(id == elem.Identification)
                            {
                                GroupingHelper.GroupElementLocation groupLocation = new GroupingHelper.GroupElementLocation(gdGroup, i);
                                formerlocations.Add(groupLocation);

                                // Removal from the working copy is by value; the nested array
                                // itself, and with it the index recorded above, stays unchanged
                                // until the end.
                                elementsInModifiedGroupList.Remove(elem);
                                elemsInForeignList.Add(elem);
                                if (moveInsteadOfDelete)
                                {
                                    GroupingHelper.BaseElementLocation newLocation = optElemPositions[counter];
                                    AddFormerlyGroupedElement(velToModify, editor, elem, groupSpec, newLocation, dXStretch, dYStretch);
                                }
                                else
                                {
                                    lstFormerGroupElems.Add(new GroupingHelper.ElementWithLocation(elem, groupLocation));
                                }

                                counter++;
                            }
                        }
                    }
                }
                else
                {
                    // Members are visited from last to first and each moved one is appended to the
                    // top-level list, whose Count is read anew each time. So a group holding
                    // [A,B,C] with all selected yields C, B, A at the end of the top level, and
                    // the recorded slots run 2, 1, 0.
                    for (int i = nestedElements.Length - 1; i >= 0; i--)
                    {
                        IVisualElem elem = nestedElements[i];

                        foreach (Guid id in selectedIds)
                        {
                            if (id == elem.Identification)
                            {
                                GroupingHelper.GroupElementLocation groupLocation = new GroupingHelper.GroupElementLocation(gdGroup, i);
                                formerlocations.Add(groupLocation);

                                elementsInModifiedGroupList.Remove(elem);
                                elemsInForeignList.Add(elem);
                                if (moveInsteadOfDelete)
                                {
                                    AddFormerlyGroupedElement(velToModify, editor, elem, groupSpec, new GroupingHelper.ToplevelElementLocation(velToModify.Count), dXStretch, dYStretch);
                                }
                                else
                                {
                                    lstFormerGroupElems.Add(new GroupingHelper.ElementWithLocation(elem, groupLocation));
                                }
                            }
                        }
                    }
                }
                // Members that were not moved are now outside the tree; for those implementing
                // IVisualElem6 their hotkey data is written into elemsHotkeyDict.
                if (!moveInsteadOfDelete)
                {
                    foreach (IVisualElem elem in elemsInForeignList)
                    {
                        IVisualElem6 elemSpec = elem as IVisualElem6;
                        if (elemSpec != null)
                        {
                            elemsHotkeyDict = Utilities.RecursivHotkeyWrite(elemSpec, editor, elemsHotkeyDict);
                        }
                    }
                }

                oldElemPostions = formerlocations.ToArray();
                groupSpec.NestedElements = elementsInModifiedGroupList.ToArray();
            }
            finally
            {
                editor.Cursor = Cursors.Default;
                editor.PreventUpdateDuringMouseEvents = false;
            }
        }

        #endregion

        #region GroupElements

        /// <summary>
        /// Creates a group holding the given elements and puts it where the last of them was. The
        /// group is either a fresh one from CreateEmptyGroupElement or a copy of groupTemplate with
        /// a new Guid. The members keep the order in which the tree scan found them, and their
        /// previous slots are returned in oldElemPostions in that order.
        /// </summary>
        public static IVisualElem5 GroupElements(IVisualObject voToModify, VisualEditor editor, Guid[] gdElements, IVisualElem5 groupTemplate, int nId, out GroupingHelper.BaseElementLocation[] oldElemPostions)
        {
            if (voToModify == null)
            {
                throw new ArgumentNullException("vooModify");
            }

            if (editor == null)
            {
                throw new ArgumentNullException("editor");
            }

            if (gdElements == null)
            {
                throw new ArgumentNullException("gdElements");
            }

            try
            {
                editor.Cursor = Cursors.WaitCursor;
                editor.PreventUpdateDuringMouseEvents = true;
                IVisualElem5 groupToInsert;

                if (groupTemplate != null)//In case of drag&drop or flipping a group, duplication of the existing group is required
                {
                    // The template's members are cleared before Duplicate so the copy starts
                    // empty; this also empties the template itself.
                    groupTemplate.NestedElements = null;

                    groupToInsert = (IVisualElem5)groupTemplate.Duplicate();

                    // duplication of group must obtain a new id to avoid duplicated obejct id
                    // in visualisation object list when we move the group to another place as a whole
                    groupToInsert.Identification = Guid.NewGuid();
                }
                else
                {
                    groupToInsert = CreateEmptyGroupElement(voToModify, editor, nId);
                }
                List<GroupingHelper.ElementWithLocation> elemsToGroup;

                GroupingHelper.GetElementsByIdentification(voToModify.VisualElemList, gdElements, out elemsToGroup);

                // At least one element must be found, since the code below reads the last recorded
                // slot.
                Debug.Assert(elemsToGroup != null && elemsToGroup.Count > 0, "elemsToGroup != null && elemsToGroup.Count > 0");

                // un-optimized implementation, is not itarating through the list recursive, because we need
                // the sorted order of elemsIdMap
                foreach (GroupingHelper.ElementWithLocation elem in Fun.Reversed(elemsToGroup))
                {
                    // Removed from last to first so the earlier recorded slots keep valid indices;
                    // each element is attached again after Remove detached it.
                    elem.Location.Remove(voToModify.VisualElemList, editor, elem.Element);
                    editor.AttachToElement(elem.Element);
                }
                
                // move the elements into our group element
                groupToInsert.NestedElements = Fun.ToArr(
                        Fun.Map(
                            delegate(GroupingHelper.ElementWithLocation s) { return s.Element; },
                            elemsToGroup
                        )
                    );
                // These are the slots recorded before removal, i.e. positions in the tree as it
                // was before grouping.
                oldElemPostions = Fun.ToArr(
                        Fun.Map(
                            delegate(GroupingHelper.ElementWithLocation s) { return s.Location; },
                            elemsToGroup
                        )
                    );

                // The group's slot is the last element's slot moved back by the number of other
                // elements. Example: top-level elements at 2, 4 and 5 give 5 - 2 = 3; after their
                // removal the list holds former indices 0, 1, 3, 6, and inserting at 3 puts the
                // group right after former element 3, where the grouped elements stood. This holds
                // when the other elements sat before the last one in the same container.
                GroupingHelper.BaseElementLocation newLocation = oldElemPostions[oldElemPostions.Length - 1].Duplicate();
                newLocation.AdjustIndex((-oldElemPostions.Length + 1));

                // Insert attaches the group to the editor; AssignParent then clears its parent at
                // the top level or links it to the enclosing group.
                newLocation.Insert(voToModify.VisualElemList, editor, groupToInsert);
                newLocation.AssignParent(voToModify.VisualElemList, groupToInsert);

                // Adjust Group Rectangle and element coordinates
                AssignGroupAndElementPositions(groupToInsert, editor);
                groupToInsert.Selected = true;

                // Members implementing IVisualElem13 are linked back to the new group; others have
                // no parent link.
                foreach (IVisualElem elem in groupToInsert.NestedElements)
                {
                    if (elem is IVisualElem13)
                    {
                        ((IVisualElem13)elem).NestedElementParent = groupToInsert;
                    }
                }
                return groupToInsert;
            }
            finally
            {
                editor.PreventUpdateDuringMouseEvents = false;
                editor.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Computes how much elements leaving a group are stretched, as the group's rectangle
        /// divided by the surrounding rectangle of its children. Both factors stay 1 unless the
        /// editor's scaling cache has an entry for the group with a scale type other than None.
        /// </summary>
        private static void GetStretchingFactors(ScaledElementPropertiesCache scalingInfo, IVisualElem group,
            IVisualElem[] children, out double dXStretch, out double dYStretch)
        {
            Debug.Assert(scalingInfo != null);
            Debug.Assert(group != null);
            Debug.Assert(children != null);

            dXStretch = 1;
            dYStretch = 1;
            ScaledElementProperties scaleProp = scalingInfo[group];
            if ((scaleProp != null)
                && (scaleProp.ScaleType != ScaleType.None))
            {
                Rectangle surroundingRect = Utilities.GetSurroundingRect(children);
                Rectangle parentRect = Rectangle.Empty;
                group.GetRect(ref parentRect, true, true);
                // With a constant aspect ratio, the axis on which the children extend furthest
                // relative to the group decides one factor for both. Example: children 200x100 in
                // a group 100x100 give a width ratio of 2 against a height ratio of 1, so both
                // factors are 100/200 = 0.5.
                if (scaleProp.ScaleType == ScaleType.ConstantAspectRatio)
                {
                    // now we have to find out, what is limiting us when resizing
                    if ((((double)surroundingRect.Width / (double)parentRect.Width) > ((double)surroundingRect.Height / (double)parentRect.Height)))
                    {
                        dXStretch = dYStretch = (double)parentRect.Width / (double)surroundingRect.Width;
                    }
                    else
                    {
                        dXStretch = dYStretch = (double)parentRect.Height / (double)surroundingRect.Height;
                    }
                }
                else
                {
                    // Otherwise each axis gets its own factor, e.g. children 200x100 in a group
                    // 100x25 give 0.5 and 0.25. A zero child width or height yields an infinite or
                    // NaN double rather than an exception.
                    dXStretch = (double)parentRect.Width / (double)surroundingRect.Width;
                    dYStretch = (double)parentRect.Height / (double)surroundingRect.Height;
                }
            }
        }

        #endregion

        #region UngroupElements

        /// <summary>
        /// Ungroups without handing back the created ids or the group element.
        /// </summary>
        public static void UngroupElements(IVisualElemList velToModify, VisualEditor editor, Guid gdGroup,
            GroupingHelper.BaseElementLocation[] optElemPositions)
        {
            Guid[] idsOfCreatedElements;
            IVisualElem5 unused;
            // we don't need the ids and these shall be the default parameters
            UngroupElements(velToModify, editor, gdGroup, optElemPositions, out idsOfCreatedElements, out unused);
        }

        /// <summary>
        /// Dissolves a group: the group leaves its slot, then each member is shifted back by the
        /// group's corner, stretched if it is an IVisualElem5, and inserted either at
        /// optElemPositions, one per member in member order, or at the group's former slot.
        /// gdCreatedElements is filled only on the second path; groupElem is the group element
        /// IsGroupElement returned.
        /// </summary>
        public static void UngroupElements(IVisualElemList velToModify, VisualEditor editor, Guid gdGroup,
            GroupingHelper.BaseElementLocation[] optElemPositions, out Guid[] gdCreatedElements,out IVisualElem5 groupElem)
        {
            if (velToModify == null)
            {
                throw new ArgumentNullException("velToModify");
            }

            if (editor == null)
            {
                throw new ArgumentNullException("editor");
            }

            gdCreatedElements = null;
            groupElem = null;

            IVisualElem group = GroupingHelper.FindElementByGuid(velToModify, gdGroup);
            if (group == null)
            {
                return;
            }

            IVisualElem[] nestedElements;
            if (!Utilities.IsGroupElement(group, out groupElem, out nestedElements, true))
            {
                return;
            }

            // determine location of the group
            GroupingHelper.BaseElementLocation groupLocation = GroupingHelper.FindElement(velToModify, groupElem);
            // FindElement compares object references, so this locates the very group instance
            // obtained above.
            Debug.Assert(groupLocation != null, "groupLocation != null");

            // The group leaves its container before its members are inserted, so members placed at
            // its former slot take the index it freed.
            groupLocation.Remove(velToModify, editor, groupElem);
   
            double dXStretch;
            double dYStretch;
            GetStretchingFactors(editor.ScaledElementProperties, groupElem, nestedElements, out dXStretch, out dYStretch);
            try
            {
                editor.PreventUpdateDuringMouseEvents = true;
                editor.Cursor = Cursors.WaitCursor;

                // eventually restore the original position of elements
                if (optElemPositions != null)
                {
                    Debug.Assert(nestedElements.Length == optElemPositions.Length);
                    for (int i = 0; i < nestedElements.Length; i++)
                    {
                        GroupingHelper.AddFormerlyGroupedElement(velToModify, editor, nestedElements[i], groupElem, optElemPositions[i], dXStretch, dYStretch);
                    }
                }
                else
                {
                    // place the elements now

                    // We need to iterate in reverse order, so that the differences in the indices don't get too big
                    List<Guid> guids = new List<Guid>();
                    IVisualElem[] nestedElems = groupElem.NestedElements;

                    // Every member goes to the same slot, so inserting from last to first keeps
                    // the group order. Example: group at index 3 with [A,B,C]: C goes to 3, then B
                    // to 3 pushing C to 4, then A to 3, giving A, B, C at 3 to 5. The returned ids
                    // run C, B, A.
                    for (int i= nestedElems.Length - 1; i >= 0; i--)
                    {
                        IVisualElem elem = nestedElems[i];
                        guids.Add(elem.Identification);
                        GroupingHelper.AddFormerlyGroupedElement(velToModify, editor, elem, groupElem, groupLocation, dXStretch, dYStretch);
                        
                    }

                    gdCreatedElements = guids.ToArray();
                }
            }
            finally
            {
                editor.Cursor = Cursors.Default;
                editor.PreventUpdateDuringMouseEvents = false;
            }
        }

        /// <summary>
        /// Finds the element recursivly in the list.
        /// </summary>
        private static GroupingHelper.BaseElementLocation FindElement(IVisualElemList list, IVisualElem elem)
        {
            // Searches the top level first, then each top-level group depth-first, returning the
            // first match or null when the element is nowhere in the tree. A match inside a group
            // yields that group's Guid with the element's index in it.
            Debug.Assert(list != null, "list != null");
            Debug.Assert(elem != null, "elem != null");
   
            int idx = list.FindElement(elem);
            if (idx >= 0)
            {
                return new GroupingHelper.ToplevelElementLocation(idx);
            }
            else
            {
                for (int i = 0; i < list.Count; i++)
                {
                    IVisualElem5 groupSpec = list[i] as IVisualElem5;
                    if (groupSpec != null)
                    {
                        GroupingHelper.BaseElementLocation location = GroupingHelper.FindElementRecursive(groupSpec, elem);

                        if (location != null)
                        {
                            return location;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Matches by reference. A nested group is searched before its later siblings, and the
        /// result names the group that directly holds the element. A group whose NestedElements is
        /// null has nothing to search.
        /// </summary>
        private static GroupingHelper.BaseElementLocation FindElementRecursive(IVisualElem5 elemToSearchIn, IVisualElem elemToSearchFor)
        {
            Debug.Assert(elemToSearchIn != null, "elemToSearchIn != null");
            Debug.Assert(elemToSearchFor != null, "elemToSearchFor != null");
 
            if (elemToSearchIn.NestedElements == null)
            {
                return null;
            }

            for (int i = 0; i < elemToSearchIn.NestedElements.Length; i++)
            {
                IVisualElem elem = elemToSearchIn.NestedElements[i];

                if (elem == elemToSearchFor)
                {
                    return new GroupingHelper.GroupElementLocation(elemToSearchIn.Identification, i);
                }
                else
                {
                    IVisualElem5 groupSpec = elem as IVisualElem5;

                    if (groupSpec != null)
                    {
                        GroupingHelper.BaseElementLocation location = GroupingHelper.FindElementRecursive(groupSpec, elemToSearchFor);

                        if (location != null)
                        {
                            return location;
                        }
                    }
                }
            }

            return null;
        }
        #endregion

        #region Command "Group Active Element" (for use with TabControl)

        /// <summary>
        /// Same as the six-argument overload but drops the recorded slots.
        /// </summary>
        public static IVisualElem5 GroupElements(IVisualObject voToModify, VisualEditor editor, 
            Guid[] gdElements, IVisualElem5 groupTemplate, int nId)
        {
            GroupingHelper.BaseElementLocation[] foo;
            return GroupElements(voToModify, editor, gdElements, groupTemplate, nId, out foo);
        }
        #endregion

        /// <summary>
        /// Walks the flat wrapper that the environment creates over the list and returns the first
        /// element whose Identification equals gd, or null when none does.
        /// </summary>
        public static IVisualElem FindElementByGuid(IVisualElemList list, Guid gd)
        {
            if (list == null)
            {
                throw new ArgumentNullException("list");
            }

            IFlatVisualElementList flatVisEleList = APEnvironment.CreateFlatVisualElementWrapper();
            flatVisEleList.Initialize(list);
            foreach (IVisualElem viselem in flatVisEleList)
            {
                if (viselem.Identification == gd)
                {
                    return viselem;
                }
            }
            return null;
        }

        /// <summary>
        /// Linear scan over a copy of the ids; an empty array gives false.
        /// </summary>
        private static bool IsElementInSelectedList(IVisualElem elem, Guid[] selectedIds)
        {
            Debug.Assert(selectedIds != null);
            Debug.Assert(elem != null);
   
            List<Guid> ids = new List<Guid>();
            ids.AddRange(selectedIds);
            foreach (Guid id in ids)
            {
                if (elem.Identification == id)
                {
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Collects matches in tree scan order: each top-level element is tested, then its nested
        /// members depth-first, so the result follows the tree, not gdElems. Each matched Guid is
        /// taken out of the working list so it matches once, and the top-level scan stops once
        /// every Guid is found. Ids never found are simply absent from the result.
        /// </summary>
        public static void GetElementsByIdentification(IVisualElemList list, Guid[] gdElems, out List<GroupingHelper.ElementWithLocation> elems)
        {
            Debug.Assert(list != null);
            Debug.Assert(gdElems != null);
   
            // as the order of the guids must be preserved, we just scan the list once and remove 
            // found guids from our resultlist
            List<Guid> guids = new List<Guid>();
            guids.AddRange(gdElems);
            elems = new List<GroupingHelper.ElementWithLocation>();
            for (int i = 0; i < list.Count; i++)
            {
                IVisualElem elem = list[i];
                foreach (Guid id in guids)
                {
                    if (elem.Identification == id)
                    {
                        elems.Add(new GroupingHelper.ElementWithLocation(elem, new GroupingHelper.ToplevelElementLocation(i)));
                        // The break right after Remove is needed: continuing a foreach over a
                        // List<T> that was just changed throws InvalidOperationException.
                        guids.Remove(id);
                        break;
                    }
                }

                // The descent runs even when the element itself matched, so members of a selected
                // group can be found as well.
                GroupingHelper.GetElementsByIdentificationRecursive(elem, guids, elems);

                if (guids.Count == 0)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// For a group with members, records matches as the group's Guid plus index and descends
        /// into each member; any other element is ignored.
        /// </summary>
        private static void GetElementsByIdentificationRecursive(IVisualElem elem, List<Guid> guids, List<GroupingHelper.ElementWithLocation> elems)
        {
            IVisualElem5 groupSpec = elem as IVisualElem5;

            if ((groupSpec != null) && (groupSpec.NestedElements != null))
            {
                for (int i = 0; i < groupSpec.NestedElements.Length; i++)
                {
                    IVisualElem nestedElem = groupSpec.NestedElements[i];

                    foreach (Guid id in guids)
                    {
                        if (nestedElem.Identification == id)
                        {
                            elems.Add(new GroupingHelper.ElementWithLocation(nestedElem, new GroupingHelper.GroupElementLocation(groupSpec.Identification, i)));
                            guids.Remove(id);
                            break;
                        }
                    }

                    GroupingHelper.GetElementsByIdentificationRecursive(nestedElem, guids, elems);
                }
            }
        }

        /// <summary>
        /// Delegates to the object manager, passing the editor context, the visual object's
        /// identifier, nId and the editor's hotkey provider and configuration.
        /// </summary>
        private static IVisualElem5 CreateEmptyGroupElement(IVisualObject voToModify, VisualEditor editor, int nId)
        {
            return VisualObjectManager.Singleton.CreateGroupElement(editor.EditorContext, voToModify.UniqueIdentifier, nId, editor.HotkeysProvider, editor.CurrentHotkeysConfiguration);
        }

        /// <summary>
        /// Fits the group rectangle to its members and makes them relative to it. Example: members
        /// spanning (50,30) to (150,70) give a group rect at (50,30) sized 100x40, and a member at
        /// (60,35) moves to (10,5). Members are then deselected and their cached paint commands
        /// dropped.
        /// </summary>
        private static void AssignGroupAndElementPositions(IVisualElem5 group, VisualEditor editor)
        {
            Debug.Assert(group != null);

            Rectangle rect = Utilities.GetSurroundingRect(group.NestedElements);

            group.SetRect(rect.Left, rect.Top, rect.Width, rect.Height);
            group.UpdateCenter();

            foreach (IVisualElem elem in group.NestedElements)
            {
                elem.Offset(-rect.Left, -rect.Top);
                elem.Selected = false;
                editor.InvalidateCachedPaintCommands(elem);
            }
        }

        // called when elements are moved into or out of a group
        private static void AddFormerlyGroupedElement(IVisualElemList velToModify, VisualEditor editor, IVisualElem elemToAdd, IVisualElem5 group, BaseElementLocation destination, double dXStretch, double dYStretch)
        {
            // Undoes the relative coordinates an element got on entering the group. For an
            // IVisualElem13 group going to the top level the four-argument GetRect overload is
            // used, else the three-argument one. An IVisualElem5 element is stretched about (0,0)
            // by the given factors, then shifted by the group's corner: a member at (10,5) in a
            // group at (50,30) lands at (60,35). It is selected, linked to its new parent, then
            // inserted and attached.
            Debug.Assert(velToModify != null, "velToModify != null");
            Debug.Assert(editor != null, "editor != null");
            Debug.Assert(elemToAdd != null, "elemToAdd != null");
            Debug.Assert(group != null, "group != null");

            Rectangle rect = Rectangle.Empty;
            if ((group is IVisualElem13) && (destination is ToplevelElementLocation))
            {
                ((IVisualElem13)group).GetRect(ref rect, true, true, true);
            }
            else
            {
                group.GetRect(ref rect, true, true);
            }

            // stretch size have to be corrected, if it is a IVisualElem5 element
            if (elemToAdd is IVisualElem5)
            {
                ((IVisualElem5)elemToAdd).StretchElement(new Point(0, 0), dXStretch, dYStretch);
            }

            // correct our elements
            elemToAdd.Offset(rect.Left, rect.Top);
            // Cached paint commands are dropped since position and size have just changed.
            editor.InvalidateCachedPaintCommands(elemToAdd);
            elemToAdd.Selected = true;

            // because the old elements are still part of the old location, we can just reinsert them
            destination.AssignParent(velToModify, elemToAdd);
            destination.Insert(velToModify, editor, elemToAdd);
        }
    }
}
