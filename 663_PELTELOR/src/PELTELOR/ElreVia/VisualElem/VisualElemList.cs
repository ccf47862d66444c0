/*
 * Holds an ordered collection of visual elements for an editor and adds hit testing, selection,
 * painting of selection marks and text-list updates on top of it. List operations go straight to
 * the collection. Selection, painting and text-id helpers reach nested elements by recursing
 * through IVisualElem5.NestedElements. Most click searches run from the last entry to the first,
 * so the last matching entry wins. Repeated Ctrl+Shift clicks cycle through overlapping elements
 * using static ring arrays that all instances share. Background state lives in one
 * BackgroundSettings object, and AfterDeserialize moves the separate old color and bitmap fields
 * into it.
 */
#region "Using directives"

using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TextList;

#endregion

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Represents a list of VisualElements, customary underlying data structure for the VisualEditor
    /// </summary>
#pragma warning disable BC013 // This API is used by other components and can not be removed
    [TypeGuid("{F285C9A3-7019-446b-B98C-CCEC3A0AF8FA}")]
    [StorageVersion("3.3.0.0")]
    public class VisualElemList : GenericObject2, IVisualElemList7, IVisualElemList6, IVisualElemList5, IVisualElemList4, IVisualElemList3, IVisualElemList2, IVisualElemList, IEnumerable
    {
        /// <summary>
        /// Set and returned only through OwnerObject; nothing else in this class reads it.
        /// </summary>
        private IObject _ownerObject = null;
        /// <summary>
        /// Backing store for every list operation; created in the constructor and serialized with
        /// deep duplication.
        /// </summary>
        [DefaultSerialization("VisualElementList")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private VisualElemCollection _vecElemList = null;
        /// <summary>
        /// Number of valid indices written into s_nRingElements by the last rebuild. It is static,
        /// so every instance shares it.
        /// </summary>
        private static int s_nRingElementsCount = 0;
        /// <summary>
        /// Caps the ring at ten entries; elements hit beyond the tenth at one point are never
        /// entered into the ring.
        /// </summary>
        private static int MAX_RING_ELEMENTS = 10;                              // Maximum Number of elements in one ring struct
        /// <summary>
        /// Indices into _vecElemList of the elements hit at the last click point, in list order;
        /// unused slots hold -1.
        /// </summary>
        private static int[] s_nRingElements = new int[MAX_RING_ELEMENTS];      // The actual elements
        /// <summary>
        /// Set to 1 once the ring entry at the same slot has been handed out. All slots go back to
        /// 0 when the last valid entry is returned, which restarts the cycle.
        /// </summary>
        private static int[] s_nStateRingElements = new int[MAX_RING_ELEMENTS]; // The state of the actual element
        /// <summary>
        /// False until the first GetNextSelection call, which then builds the ring without
        /// comparing. Nothing in this class sets it back to false.
        /// </summary>
        private bool _nUpToDate = false;

        /// <summary>
        /// Default of _bgColor_OBSOLETE; OldBgSettingsCompatibility treats any other value as a
        /// color that must be moved into _bgSettings.
        /// </summary>
        internal const int InitBgColor = 0xffffff;
        /// <summary>
        /// Only stored and exposed through AllElementsHaveDynamicVisibility; this class never
        /// computes it from the elements.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Shallow)]
        [DefaultSerialization("AllElementsHaveDynamicVisibility")]
        [StorageVersion("4.7.0.0")]
        [StorageDefaultValue(false)]
        private bool _bAllElementsHaveDynamicVisibility = false;

        //old background settings, no longer used
        [DefaultSerialization("BackgroundBitmapId")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private string _stBgBitmapID_OBSOLETE = string.Empty;

        /// <summary>
        /// Reset to InitBgColor once copied, so a later save and reload does not copy it again over
        /// changes made in _bgSettings.
        /// </summary>
        [DefaultSerialization("BackgroundColor")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private int _bgColor_OBSOLETE = InitBgColor;

        /// <summary>
        /// The live background state: BackgroundBitmapId, BackgroundColor and Background all read
        /// or write this one object.
        /// </summary>
        [DefaultSerialization("Background")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private BackgroundSettings _bgSettings = new BackgroundSettings();

        /// <summary>
        /// Standard constructor.  To be called by only inheriting objects.
        /// </summary>
        public VisualElemList()
        {
            // The collection exists from construction, so list operations work before any content
            // is added.
            _vecElemList = new VisualElemCollection();
        }

#region IEnumerable Member

        /// <summary>
        /// Enumerates top-level entries only; nested elements are not visited.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return _vecElemList.GetEnumerator();
        }
    

#endregion

        #region Background Members
        public string BackgroundBitmapId
        {
            get { return _bgSettings.BackgroundBitmapId; }
            set
            {
                // Null is rejected with ArgumentNullException; any other string is passed to the
                // settings unchanged.
                if (value == null)
                    throw new ArgumentNullException("value", "Null is no valid value for a background bitmap");
                else
                    _bgSettings.BackgroundBitmapId = value;
            }
        }
        public int BackgroundColor
        {
            get { return _bgSettings.BackgroundColor; }
            // Passed straight through with no range check.
            set { _bgSettings.BackgroundColor = value; }
        }
        #endregion

        #region List Operations
        /// <summary>
        /// Counts top-level entries only, not nested elements.
        /// </summary>
        public int Count { get { return _vecElemList.Count; } }
        public int Add(IVisualElem visualElem)
        {
            // Returns whatever the collection's Add returns.
            return _vecElemList.Add(visualElem);
        }
        public void Insert(int nIndex, IVisualElem visualElem)
        {
            _vecElemList.Insert(nIndex, visualElem);
        }
        public void Remove(IVisualElem visualElem)
        {
            // After removal, if the element implements IVisualElem3 and a primary project is open,
            // every language model registered under the element's guids is removed from that
            // project. With no primary project only the list entry is removed.
            _vecElemList.Remove(visualElem);
            IVisualElem3 ve = visualElem as IVisualElem3;
            if (ve != null && APEnvironment.Engine.Projects.PrimaryProject != null)
            {
                foreach (Guid guid in ve.GetElementSpecificLanguageModelGuids())
                {
                    APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(APEnvironment.Engine.Projects.PrimaryProject.Handle, guid);
                }
            }
        }
        /// <summary>
        /// The index is not checked here; out-of-range handling is left to the collection.
        /// </summary>
        public IVisualElem GetVisualElem(int nIndex)
        {
            return _vecElemList[nIndex];
        }
        /// <summary>
        /// returns an element for modification, this has to be a real reference
        /// </summary>
        /// <param name="nIndex">index of element</param>
        /// <returns>the element</returns>
        public IVisualElem GetVisualElemToModify(int nIndex)
        {
            return _vecElemList[nIndex];
        }
        public IVisualElem this[int nIndex]
        {
            get { return _vecElemList[nIndex]; }
            // Replacing an entry through the setter skips the language-model removal that Remove
            // performs for the old element.
            set { _vecElemList[nIndex] = value; }
        }
        /// <summary>
        /// Compares with object ==, so only the same reference matches. Searches from the first
        /// entry and returns -1 if absent, unlike FindElement(IVisualElem), which uses Equals and
        /// searches from the end.
        /// </summary>
        private int IndexOf(object visualElem)
        {
            int i;
            for (i=0; i<_vecElemList.Count; i++)
                if (visualElem == _vecElemList[i])
                    return i;
            return -1;
        }
        public void OffsetSelection(int xOffset, int yOffset)
        {
            // Uses the selection without nested entries: a selected child inside a selected
            // container is not visited, so it is not offset separately from the container.
            foreach (IVisualElem visualElem in SelectedElementsNoNestedSelection)
            {
                visualElem.Offset(xOffset, yOffset);
            }
        }

        /// <summary>
        /// Selects all items within a rectangular area
        /// </summary>
        /// <param name="rectArea">area within which elements will be selected</param>
        /// <param name="bShift">if true, don't deselect previously selected</param>
        /// <returns></returns>
        public bool SelectRect(ref Rectangle rectArea, bool bShift)
        {
            bool bSelectionOccured = false;
            Rectangle rectElem = Rectangle.Empty;

            //deselect previously selected, if appropriate
            if (!bShift)
            {
                int i;
                // Only top-level entries are cleared here; nested selections stay as they were.
                for (i = Count - 1; i >= 0; i--)
                {
                    GetVisualElem(i).Selected = false;
                }
            }

            //set selection for all elements
            for (int i = Count - 1; i >= 0; i--)
            {
                IVisualElem currentElement = GetVisualElem(i);
                currentElement.GetRect(ref rectElem, true, true);

                // Only elements named "GroupBox" that also implement IVisualElem5 get the nested
                // pass. Its result is discarded, and the group itself is still tested below
                // against its own rectangle.
                if (currentElement.ElementName.Equals("GroupBox") && currentElement is IVisualElem5)
                {
                    SelectRectGroupboxRecursively(ref rectArea, currentElement, 0, 0);
                }

                //for all rotated objects select if all corners are inside the selection area
                IVisualElemTransformation elemTransformator = (currentElement as IVisualElem20)?.Transformation;
                // A rotated element is selected only if all four of its rotated corners fall
                // inside the area.
                if (elemTransformator != null && elemTransformator.IsRotation)
                {
                    Point p1 = new Point(rectElem.Left, rectElem.Top);
                    Point p2 = new Point(rectElem.Right, rectElem.Top);
                    Point p3 = new Point(rectElem.Right, rectElem.Bottom);
                    Point p4 = new Point(rectElem.Left, rectElem.Bottom);

                    elemTransformator.RotatePoint(ref p1);
                    elemTransformator.RotatePoint(ref p2);
                    elemTransformator.RotatePoint(ref p3);
                    elemTransformator.RotatePoint(ref p4);
                    
                    if (rectArea.Contains(p1) && rectArea.Contains(p2) && rectArea.Contains(p3) && rectArea.Contains(p4))
                        currentElement.Selected = true;
                }
                //for conventional objects select if bounding box/rectangle is inside the selection area
                else
                {
                    // Tests the inclusive top-left and bottom-right pixels. For a rectangle X=10,
                    // Y=20, W=30, H=40 they are (10,20) and (39,59). Rectangle.Contains excludes
                    // the right and bottom edges, so without the -1 an area of exactly (0,0,40,60)
                    // would reject an element that fills it.
                    Point p = Point.Empty;
                    Point p2 = Point.Empty;
                    p.X = rectElem.X;
                    p.Y = rectElem.Y;
                    p2.X = rectElem.X + rectElem.Width - 1;
                    p2.Y = rectElem.Y + rectElem.Height - 1;
                    if (rectArea.Contains(p) && rectArea.Contains(p2))
                    {
                        GetVisualElem(i).Selected = true;
                    }
                }
            }

            return bSelectionOccured;
        }

        /// <summary>
        /// helper method for recursive selection of grouped elements
        /// </summary>
        /// <param name="rectArea">selection area</param>
        /// <param name="pve">grouped element</param>
        /// <param name="iXOffsetParent">X-Offset (adding up when recursively going deeper into groupboxes)</param>
        /// <param name="iYOffsetParent">Y-Offset (adding up when recursively going deeper into groupboxes)</param>
        /// <returns>True if no object was selected recursively, no further selection nessesary, false otherwise</returns>
        private bool SelectRectGroupboxRecursively(ref Rectangle rectArea, IVisualElem pve, int iXOffsetParent, int iYOffsetParent)
        {
            Rectangle rectElem = Rectangle.Empty;
            Point pMin = Point.Empty;
            Point pMax = Point.Empty;
            // Stays true while nothing in this subtree has been selected; callers read false as
            // handled.
            bool SelectionState = true;

            if (pve.ElementName.Equals("GroupBox") && pve is IVisualElem5)
            {//groupbox should only be leaf in recursion already

                //get groupbox rectangle
                Rectangle groupRect = Rectangle.Empty;
                pve.GetRect(ref groupRect, true, true);
                //calculate min and max points offsetted by parent rectangle but also by content rectangle
                pMin.X = groupRect.X + iXOffsetParent;
                // A nested group's rectangle is relative to its parent group, so the offsets
                // summed over all enclosing groups are added.
                pMin.Y = groupRect.Y + iYOffsetParent;
                pMax.X = pMin.X + groupRect.Width - 1;
                pMax.Y = pMin.Y + groupRect.Height - 1;
                // If the whole group lies inside the area, the group is selected and its children
                // are not examined.
                if (rectArea.Contains(pMin) && rectArea.Contains(pMax))
                {
                 
                    //group as whole fits into the selection area
                    pve.Selected = true;
                    return false;
                }
                
                // A non-group child's rectangle is relative to the group's origin. With no parent
                // offset, a group at (100,50) and a child at (5,5,10,10), the child spans (105,55)
                // to (114,64).
                IVisualElem5 nestedElements = pve as IVisualElem5;
                if (nestedElements != null && nestedElements.NestedElements?.Length > 0)
                {
                    foreach (IVisualElem child in nestedElements.NestedElements)
                    {
                        if (child.ElementName.Equals("GroupBox") && child is IVisualElem5)
                        {
                            //recursion step in recursion tree
                            SelectionState = SelectRectGroupboxRecursively(ref rectArea, child, iXOffsetParent + groupRect.X,
                                iYOffsetParent + groupRect.Y);
                        }
                        else
                        {
                            //fetch child rectangle

                            child.GetRect(ref rectElem, false, false);

                            //calculate min and max points offsetted by parent rectangle but also by content rectangle
                            pMin.X = rectElem.X + groupRect.X + iXOffsetParent;
                            pMin.Y = rectElem.Y + groupRect.Y + iYOffsetParent;
                            pMax.X = pMin.X + rectElem.Width - 1;
                            pMax.Y = pMin.Y + rectElem.Height - 1;
                            if (rectArea.Contains(pMin) && rectArea.Contains(pMax))
                            {
                                //elem within group fits into the selection area
                                child.Selected = true;
                                SelectionState = false;
                            }
                        }
                    }
                }

                // Nothing was selected inside, so the code tests the reverse case: the selection
                // area lying wholly inside the group. For example, an area (110,60,5,5) inside a
                // group at (100,50,50,50) selects the group.
                if (SelectionState)
                {
                    
                    //calculate min and max points offsetted by parent rectangle
                    pMin.X = rectArea.X;
                    pMin.Y = rectArea.Y;
                    pMax.X = rectArea.X + rectArea.Width - 1;
                    pMax.Y = rectArea.Y + rectArea.Height - 1;
                    // Shift the group rectangle into the same coordinate space as the area before
                    // testing containment.
                    groupRect.X += iXOffsetParent;
                    groupRect.Y += iYOffsetParent;

                    if (groupRect.Contains(pMin) && groupRect.Contains(pMax))
                    {
                        //group as whole fits into the selection area
                        pve.Selected = true;
                        SelectionState = false;
                    }
                    else
                    {
                        // If the group is already selected, it stays selected only when it was the
                        // first selected element; either way the subtree counts as handled.
                        if (pve.Selected)
                        {
                            //group still selected
                            if ((pve as IVisualElem15) != null && !((IVisualElem15)pve).FirstSelected)
                                pve.Selected = false;
                            SelectionState = false;
                        }
                        else
                        {
                            // An unselected top-level group (no NestedElementParent) that was
                            // first selected and overlaps the area is selected again.
                            IVisualElem13 parentPve = pve as IVisualElem13;
                            if (parentPve != null && parentPve.NestedElementParent == null &&
                                groupRect.IntersectsWith(rectArea) &&
                                (pve as IVisualElem15) != null && ((IVisualElem15)pve).FirstSelected)
                            {
                                pve.Selected = true;
                                SelectionState = false;
                            }
                        }
                    }
                }
            }
            return SelectionState;
        }
        /// <summary>
        /// Determines which element was clicked (if more than one, the last object in the list will be returned)
        /// </summary>
        /// <param name="x">x point clicked (relative to list origin, e.g at 0,0)</param>
        /// <param name="y">y point clicked</param>
        /// <returns></returns>
        public int FindElement(int x, int y)
        {
            // Checks top-level entries only, from last to first; nested elements are not inspected
            // here.
            for (int i = _vecElemList.Count - 1; i >= 0 ; i--)
                if (GetVisualElem(i).IsClicked(x, y))
                    return i;
            return -1;
        }
        /// <summary>
        /// Determine the ID of the element within the list
        /// </summary>
        /// <param name="visualElem"></param>
        /// <returns></returns>
        public int FindElement(IVisualElem visualElem)
        {
            // Uses Equals, which an element type may override, and searches from the end, so the
            // last equal entry's index is returned.
            for (int i = _vecElemList.Count-1; i >= 0; i--)
                if (GetVisualElem(i).Equals(visualElem))
                    return i;
            return -1;
        }
        /// <summary>
        /// Looks if element can be edited, e.g. a text can be changed in Visu Editor
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="rect"></param>
        /// <returns></returns>
        public int FindToEdit(int x, int y, ref Rectangle rect)
        {
            // Stops at the topmost clicked element. Its index is returned only if it also reports
            // an edit hit, so an editable element lying underneath is never found.
            for (int i = _vecElemList.Count-1; i >= 0; i--)
            {
                if (GetVisualElem(i).IsClicked(x, y) && GetVisualElem(i).IsClickedToEdit(x, y, ref rect))
                    return i;
                else if (GetVisualElem(i).IsClicked(x, y))
                    return -1;
            }
            return -1;
        }
        /// <summary>
        /// Cycles through the elements under a point. If elements 2, 5 and 7 are hit, the first
        /// call builds the ring [2,5,7] and returns 2. The next calls with the same hits return 5,
        /// then 7. Returning 7 clears all states, so the following call returns 2 again. A
        /// different hit set fails the comparison and forces a rebuild.
        /// </summary>
        private int GetNextSelection(int x, int y)
        {
            int nCounter = 0;
            bool bSame = true;

            // just go to the top if it's not initialized

            if (_nUpToDate == false)
            {
                bSame = false;
                _nUpToDate = true;
            }
            else
            {
                // first step: check if the array is still correct

                for (int i = 0; i < _vecElemList.Count; i++)
                {

                    // The hits are collected in list order and compared slot by slot with the
                    // stored ring; any mismatch marks the ring stale.
                    if (GetVisualElem(i).IsClicked(x, y))
                    {
                        // counter has to be smaller than maximum number and the similar element should be the same

                        if (nCounter < MAX_RING_ELEMENTS)
                            if (i != s_nRingElements[nCounter])
                                bSame = false;
                        nCounter++;
                    }
                }

                // delete all the others elements in the array

                for (int i = nCounter; i < MAX_RING_ELEMENTS; i++)
                {
                    // Slots past the current hit count are cleared so entries no longer hit are
                    // not returned.
                    s_nRingElements[i] = -1;
                    s_nStateRingElements[i] = 0;
                }
            }

            // reset our search for similar element

            nCounter = 0;

            if (bSame == false)
            {
                // we have to search again now because the element are not the same

                s_nRingElementsCount = 0;

                // Rebuild: clear every slot and state, then record up to ten hit indices.
                for (int i = 0; i < MAX_RING_ELEMENTS; i++)
                {
                    s_nRingElements[i] = -1;
                    s_nStateRingElements[i] = 0;
                }

                for (int i = 0; i < _vecElemList.Count; i++)
                {
                    // check if the elements are the same

                    if (GetVisualElem(i).IsClicked(x, y) && nCounter < MAX_RING_ELEMENTS)
                    {
                        // they are the same => write to array

                        s_nRingElements[nCounter] = i;
                        s_nRingElementsCount++;
                        nCounter++;
                    }
                }
            }

            // finally we are going through the array to see which element was allready clicked on and go for the next one

            nCounter = 0;

            for (int i = 0; i < MAX_RING_ELEMENTS; i++)
            {
                // The first slot with a valid index that has not been handed out yet is the next
                // selection.
                if (s_nStateRingElements[i] == 0 && s_nRingElements[i] >= 0)
                {
                    s_nStateRingElements[i] = 1;

                    // Handing out the last recorded entry resets all states, so the cycle wraps to
                    // the first entry on the next call.
                    if (i == s_nRingElementsCount - 1)
                    {
                        for (int j = 0; j < MAX_RING_ELEMENTS; j++)
                            s_nStateRingElements[j] = 0;
                    }
                    return s_nRingElements[i];
                }
            }

            // Returns -1 when no valid, unreturned entry remains, for example when nothing is hit.
            return -1;
        }
        /// <summary>
        /// Returns the deepest hit element, looking inside GroupBox containers only when their
        /// frame type is vector. Children are scanned last to first. bIsClicked becomes true if the
        /// element itself or any nested child is hit, so a child can be returned even when the
        /// group reports no hit. With no hit the element itself is returned and the flag is left as
        /// it was.
        /// </summary>
        private IVisualElem IsClickedRecursive(IVisualElem elem, int x, int y, ref bool bIsClicked)
        {
            int i;
            IVisualElem5 parentElem = elem as IVisualElem5;

            //visualize all possible elements to be selected
            if (elem.IsClicked(x, y))
                bIsClicked = true;

            bool bGroupClicked = false;
            if (parentElem != null && parentElem.NestedElements?.Length > 0 && 
                Utilities.DetermineFrameType(parentElem.DescriptionTree) == ScaleType.Vector && 
                parentElem.ElementName == "GroupBox")
            {
                //grouped element -> go through elements to select fitting element
                for (i = parentElem.NestedElements.Length - 1; i >= 0; i--)
                {
                    // bGroupClicked is shared across iterations; the first child subtree that sets
                    // it ends the search.
                    IVisualElem rootElem = IsClickedRecursive(parentElem.NestedElements[i], x, y, ref bGroupClicked);
                    if (bGroupClicked)
                    {
                        bIsClicked = true;
                        return rootElem;
                    }
                }
            }
            return elem;
        }

        /// <summary>
        /// Unlike IsClickedRecursive, this descends into any container with nested elements.
        /// Children are tested first, last to first, so the innermost modify hit wins. The
        /// element's own test runs only after every child misses. The element is returned even on a
        /// miss, so callers must check the flag.
        /// </summary>
        private IVisualElem IsClickedToModifyRecursive(IVisualElem elem, int x, int y, ref bool bIsClickedToModify)
        {
            int i;

            IVisualElem5 parentElem = elem as IVisualElem5;
            if (parentElem != null && parentElem.NestedElements?.Length > 0)
            {
                //search inner elements
                for (i = parentElem.NestedElements.Length - 1; i >= 0; i--)
                {
                    IVisualElem rootElem = IsClickedToModifyRecursive(parentElem.NestedElements[i], x, y, ref bIsClickedToModify);
                    if (bIsClickedToModify)
                        return rootElem;
                }
            }

            if (elem.IsClickedToModify(x, y))
                bIsClickedToModify = true;

            return elem;
        }
        /// <summary>
        /// Descends only when the element itself reports an edit hit; children are then tried first
        /// to last. The children's result goes into a separate local, so the caller's flag stays
        /// true even if no child matches.
        /// </summary>
        private IVisualElem IsClickedToEditRecursive(IVisualElem elem, int x, int y, ref Rectangle rect, ref bool bIsClickedToEdit)
        {
            int i;

            IVisualElem5 parentElem = elem as IVisualElem5;

            if (elem.IsClickedToEdit(x, y, ref rect))
            {
                bIsClickedToEdit = true;
                //search inner elements
                bool bIsClickedToModify = false;
                
                if (parentElem != null && parentElem.NestedElements?.Length > 0)
                {
                    foreach (IVisualElem childElem in parentElem.NestedElements)
                    {
                        IVisualElem rootElem = IsClickedToEditRecursive(childElem, x, y, ref rect, ref bIsClickedToModify);
                        if (bIsClickedToModify)
                            return rootElem;
                    }
                }
            }

            return elem;
        }
        /// <summary>
        /// Modifier keys choose the mode. Ctrl and Shift together cycle through overlapping
        /// elements via GetNextSelection. Exactly one of them toggles the topmost hit element.
        /// Neither replaces the selection with the topmost hit element.
        /// </summary>
        public bool Select(Control cControl, int x, int y, bool bShift, bool bCtrl)
        {
            int i;

            bool bSelectionOccured = false;

            if ((bCtrl & bShift) == true)
            {
                // Cycling starts by clearing every top-level selection, including FirstSelected,
                // so only the cycled element ends up selected.
                for (i = _vecElemList.Count - 1; i >= 0 ; i--)
                {
                    IVisualElem currentElement = GetVisualElem(i);
                    if (currentElement.Selected)
                    {
                        currentElement.Selected = false;
                        if (currentElement is IVisualElem15 )
                            ((IVisualElem15)currentElement).FirstSelected = false;

                        cControl.Invalidate();
                    }
                }

                int nNextSelection = GetNextSelection(x, y);

                if (nNextSelection >= 0)
                {
                    // The ring's candidate is checked against the current point again before it is
                    // selected.
                    if (GetVisualElem(nNextSelection).IsClicked(x, y))
                    {
                        // FirstSelected is marked only when nothing else is selected.
                        // AddSelectedElements later puts that element at the front of
                        // SelectedElements.
                        if (SelectionCount == 0 && GetVisualElem(nNextSelection) is IVisualElem15)
                            ((IVisualElem15)GetVisualElem(nNextSelection)).FirstSelected = true;
                        GetVisualElem(nNextSelection).Selected = true;
                        cControl.Invalidate();
                        return true;
                    }
                }

                // If the ring yields nothing usable, the topmost hit element is selected instead,
                // descending into vector GroupBox children.
                for (i = _vecElemList.Count - 1; i >= 0 ; i--)
                {
                    //nested elements are only selectable if they directly are clicked on
                    bool bIsClicked = false;
                    IVisualElem rootElem = GetVisualElem(i);
                    rootElem = IsClickedRecursive(rootElem, x, y, ref bIsClicked);

                    if (bIsClicked)
                    {
                        if (!rootElem.Selected)
                        {
                            if (SelectionCount == 0 && rootElem is IVisualElem15)
                                ((IVisualElem15)rootElem).FirstSelected = true;
                            rootElem.Selected = true;
                            bSelectionOccured = true;
                        }
                        cControl.Invalidate();
                        break;
                    }
                }
            }

            else if (bShift ^ bCtrl)
            {
                for (i = _vecElemList.Count - 1; i >= 0 ; i--)
                {
				    bool bIsClicked = false;
                    IVisualElem rootElem = GetVisualElem(i);
                    rootElem = IsClickedRecursive(rootElem, x, y, ref bIsClicked);
                    if (bIsClicked)
                    {
                        // When toggling, FirstSelected is set only when this click creates the
                        // sole selection; in every other case it is cleared.
                        if (rootElem is IVisualElem15)
                        {
                            if (SelectionCount == 0 && !rootElem.Selected)
                                ((IVisualElem15)rootElem).FirstSelected = true;
                            else
                                ((IVisualElem15)rootElem).FirstSelected = false;
                        }

                        rootElem.Selected = !rootElem.Selected;
                        cControl.Invalidate();
                        bSelectionOccured = true;
                        break;
                    }
                }
            }

            else
            {
                for (i = _vecElemList.Count - 1; i >= 0 ; i--)
                {
                    bool bIsClicked = false;
                    IVisualElem rootElem = GetVisualElem(i);
                    rootElem = IsClickedRecursive(rootElem, x, y, ref bIsClicked);                    
                    // If the topmost hit element is already selected, the selection is left
                    // unchanged and true is returned without calling Update.
                    if (rootElem.Selected && bIsClicked)
                    {
                        return true;
                    }
                    else if (bIsClicked && !rootElem.Selected)
                    {
                        IVisualElem15 elem15 = rootElem as IVisualElem15;
                        // Reads the element's fill color. Color.FromArgb(int) takes alpha from the
                        // high byte, so a value 0x80FF0000 gives A=128 and counts as translucent.
                        // The check runs only if the member's value is a boxed uint.
                        IVisualElemMember m = rootElem.GetVisualElemMember("m_StaticColors.NormalColors.dwFillColor");

                        bool bDoNotSelect = false;
                        if (m != null)
                        {
                            uint col;
                            if ((m.Value is uint))
                            {
                                col = (uint)m.Value;
                                
                                Color c = Color.FromArgb((int)col);
                                if (c.A < 255)  
                                {
                                    // A translucent element is skipped when any other top-level
                                    // element is also hit, and the loop goes on to lower elements.
                                    foreach (IVisualElem ve in _vecElemList)
                                    {
                                        if (ve != rootElem && ve.IsClicked(x, y))
                                        {
                                            bDoNotSelect = true;
                                            break;
                                        }
                                    }
                                    
                                }
                            }

                        }


                        if (!bDoNotSelect)
                        {
                            // Clears every level, nested elements included, before selecting the
                            // single element.
                            SelectAll(false, false);
                            rootElem.Selected = true;
                            if (elem15 != null)
                                elem15.FirstSelected = true;
                            cControl.Invalidate();
                            cControl.Update();
                            return true;
                        }
                    }
                }

                // Reached when nothing was hit or every hit was skipped. All selections are
                // cleared, then the topmost hit element is selected after all, so a translucent
                // element skipped above is chosen here when nothing else was.
                SelectAll(false, false);
                cControl.Invalidate();

                for (i = _vecElemList.Count - 1; i >= 0 ; i--)
                {
                    bool bIsClicked = false;
                    IVisualElem rootElem = GetVisualElem(i);
                    rootElem = IsClickedRecursive(rootElem, x, y, ref bIsClicked);
                    if (bIsClicked)
                    {
                        if (!rootElem.Selected)
                        {
                            rootElem.Selected = true;
                            if (rootElem is IVisualElem15)
                                ((IVisualElem15)rootElem).FirstSelected = true;
                            bSelectionOccured = true;
                        }
                        cControl.Invalidate();
                        break;
                    }
                }
            }
            // Control.Update paints the invalidated area at once instead of waiting for the next
            // paint message.
            cControl.Update();
            return bSelectionOccured;
        }
        /// <summary>
        /// Asks the topmost hit element, descending into vector GroupBox children, for its cursor.
        /// Arrow is used when nothing is hit or the element returns null.
        /// </summary>
        public Cursor GetCursor(int x, int y, ref CursorState csState)
        {
            Cursor c = null;

            for (int i = _vecElemList.Count - 1; i >= 0 ; i--)
            {
                bool bIsClicked = false;
                IVisualElem rootElem = GetVisualElem(i);
                rootElem = IsClickedRecursive(rootElem, x, y, ref bIsClicked);
                if (bIsClicked)
                {
                    c = rootElem.GetCursor(x, y, ref csState);
                    break;
                }
            }
            if (c == null)
                c = Cursors.Arrow;
            return c;
        }

        private void PaintSelectionRecursive(System.Drawing.Graphics g, IVisualElem elem)
        {
            IVisualElem5 visualParentElem = elem as IVisualElem5;
            // The parent is painted before its children, so the children's selection marks are
            // drawn over the parent's.
            elem.PaintSelection(g);
            if (visualParentElem != null && visualParentElem.NestedElements?.Length > 0)
            {
                foreach (IVisualElem child in visualParentElem.NestedElements)
                    PaintSelectionRecursive(g, child);
            }
        }
        /// <summary>
        /// Select painting (black rectangle for background)
        /// </summary>
        /// <param name="g">graphics object</param>
        public void PaintSelection(System.Drawing.Graphics g)
        {
            // Runs first to last, so entries later in the list are painted over earlier ones.
            for (int i = 0; i < _vecElemList.Count; i++)
            {
                IVisualElem currentElem = (IVisualElem)_vecElemList[i];
                PaintSelectionRecursive(g, currentElem);//paints selection around each visual element
            }
        }

        /// <summary>
        /// Returns how many elements are selected, nested ones included, and sets rect to the union
        /// of their rectangles. Selected rectangles (0,0,10,10) and (20,5,10,10) give (0,0,30,15).
        /// With no selection rect is Rectangle.Empty and the result is 0.
        /// </summary>
        public int GetSelectionRect(ref Rectangle rect)
        {
            Rectangle r;
            r = Rectangle.Empty;
            rect = Rectangle.Empty;
            int nCount = 0;
            foreach (IVisualElem visualElem in SelectedElements)
            {
                visualElem.GetRect(ref r, false, false);
                if (nCount == 0)
                {
                    rect = r;
                }
                else
                {
                    rect = Rectangle.Union(rect, r);
                }
                nCount++;
            }
            return nCount;
        }

        /// <summary>
        /// Searches first to last and returns only a selected top-level element whose modify area
        /// is hit; unselected elements are never returned.
        /// </summary>
        public int FindToModify(int x, int y)
        {
            int i;

            for (i = 0; i < _vecElemList.Count; i++)
            {
                IVisualElem v = (IVisualElem)GetVisualElem(i);
                if (v.Selected && v.IsClickedToModify(x, y))
                {
                    return i;
                }
            }
            return -1;
        }
        /// <summary>
        /// With bDoNotSelectTopLevel, top-level Selected flags are left alone while every nested
        /// level is still set. FirstSelected is cleared at every level in every case, even when
        /// selecting.
        /// </summary>
        private void SelectAll(bool bSelect, IVisualElem elem, bool bTopLevel, bool bDoNotSelectTopLevel)
        {
            if (!bDoNotSelectTopLevel || !bTopLevel)
                elem.Selected = bSelect;

            if (elem is IVisualElem15 )
                ((IVisualElem15)elem).FirstSelected = false;

            IVisualElem5 visualElemContainer = elem as IVisualElem5;
            if (visualElemContainer != null && visualElemContainer.NestedElements?.Length > 0)
            {
                foreach (IVisualElem visElem in visualElemContainer.NestedElements)
                {
                    SelectAll(bSelect, visElem, false, bDoNotSelectTopLevel);
                }                
            }
        }
        /// <summary>
        /// Applies bSelect to every element at every nesting level.
        /// </summary>
        public void SelectAll(bool bSelect)
        {
            SelectAll(bSelect, false);
        }
        private void SelectAll(bool bSelect, bool bDoNotSelectTopLevel)
        {
            // Walks every top-level entry; the recursive overload handles each subtree.
            for (int i = 0; i < _vecElemList.Count; i++)
                SelectAll(bSelect, GetVisualElem(i), true, bDoNotSelectTopLevel);
        }

        #endregion

        #region IVisualElemList2 Member

        public IObject OwnerObject
        {
            get { return _ownerObject as IObject; }
            set { _ownerObject = value; }
        }

        #endregion

        /// <summary>
        /// Pre-order walk that also checks children of selected containers. An element marked
        /// FirstSelected is inserted at index 0; if several are marked, the last one visited ends
        /// up in front.
        /// </summary>
        private void AddSelectedElements(ArrayList alSelection, IVisualElem elem)
        {
            if (elem.Selected)
            {

                IVisualElem15 ve = elem as IVisualElem15;

                if (ve!=null && ve.FirstSelected)
                    alSelection.Insert(0, elem);
                else
                    alSelection.Add(elem);
            }

            IVisualElem5 visualElemContainer = elem as IVisualElem5;
            if (visualElemContainer != null && visualElemContainer.NestedElements?.Length > 0)
            {
                foreach (IVisualElem rootElem in visualElemContainer.NestedElements)
                    AddSelectedElements(alSelection, rootElem);
            }
        }

        /// <summary>
        /// Like AddSelectedElements, but it does not descend below a selected element, so children
        /// of a selected container are left out.
        /// </summary>
        private void AddSelectedElementsNoNestedSelection(List<IVisualElem> result, IVisualElem elem)
        {
            if (elem.Selected)
            {
                if (elem is IVisualElem15 && ((IVisualElem15)elem).FirstSelected)
                    result.Insert(0, elem);
                else
                    result.Add(elem);
            }
            else
            {
                IVisualElem5 visualElemContainer = elem as IVisualElem5;
                if (visualElemContainer != null && visualElemContainer.NestedElements?.Length > 0)
                {
                    foreach (IVisualElem rootElem in visualElemContainer.NestedElements)
                    {
                        AddSelectedElementsNoNestedSelection(result, rootElem);
                    }
                }
            }
        }

        /// <summary>
        /// all selected elements contained within the container (be nested or not)
        /// </summary>
        public IVisualElem[] SelectedElements
        {
            get
            {
                // Builds a fresh array on each read by walking the whole tree.
                ArrayList alSelection = new ArrayList();

                foreach (IVisualElem visualElem in _vecElemList)
                    AddSelectedElements(alSelection, visualElem);

                IVisualElem[] sel = new IVisualElem[alSelection.Count];
                alSelection.CopyTo(sel);
                return sel;
            }
        }

        /// <summary>
        /// all selected elements like SelectedElements but nested elements are not included
        /// </summary>
        private IEnumerable<IVisualElem> SelectedElementsNoNestedSelection
        {
            get
            {
                List<IVisualElem> result = new List<IVisualElem>();
                foreach (IVisualElem visualElem in _vecElemList)
                    AddSelectedElementsNoNestedSelection(result, visualElem);

                return result;
            }
        }

        /// <summary>
        /// How many elements are selected (including nested elements)
        /// </summary>
        public int SelectionCount
        {
            // Builds the full selection array on each read; Select reads it inside its loops.
            get { return SelectedElements.Length; }
        }

        public bool IsToUpdate(VisualUpdateFlags updateFlags)
        {
            // Returns true as soon as one top-level element reports a pending update; nested
            // elements are not asked here.
            foreach (IVisualElem visElem in _vecElemList)
            {
                if (visElem.IsToUpdate(updateFlags))
                    return true;
            }
            
            return false;
        }

        public void Update(VisualUpdateFlags updateFlags)
        {
            // This branch needs an open primary project, because its handle is read without a null
            // check.
            if (updateFlags == VisualUpdateFlags.GlobalTextListTextAppended)
            {
                int projectGuid = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                List<IMetaObject> textListsToModify = new List<IMetaObject>();

                // The finally block writes back every text list collected so far, even if an
                // element update throws partway through.
                try
                {
                    foreach (IVisualElem visElem in _vecElemList)
                    {
                        UpdateTextIds(textListsToModify, visElem);
                    }
                }
                finally
                {
                    foreach(IMetaObject textList in textListsToModify)
                        APEnvironment.ObjectMgr.SetObject(textList, true, null);
                }
            }
            else
            {
                // For other flags, only top-level elements that report a pending update are
                // updated.
                for (int i = 0; i < _vecElemList.Count; i++)
                {
                    IVisualElem visElem = _vecElemList[i];

                    if (visElem.IsToUpdate(updateFlags))
                        visElem.Update(updateFlags);
                }
            }
        }

        /// <summary>
        /// Used to restore the global text list of the visualization when it is restored.
        /// <param name="globalTextListIn">the global text list. The method does nothing if this object is not of type IGlobalTextListObject</param>
        /// </summary>
        public void UpdateGlobalTextList(object globalTextListIn)
        {
            // Anything other than IGlobalTextListObject is ignored. The given list is placed first
            // in the collection list; unlike Update, the lists collected here are not written back
            // with SetObject.
            IGlobalTextListObject textList = globalTextListIn as IGlobalTextListObject;
            if (textList != null)
            {
                List<IMetaObject> textListsToModify = new List<IMetaObject>();
                textListsToModify.Add(textList.MetaObject);

                foreach (IVisualElem visElem in _vecElemList)
                {
                    UpdateTextIds(textListsToModify, visElem);
                }
            }
        }

        /// <summary>
        /// For every description-tree node whose Html5ControlEditorType attribute is
        /// "EditorType.Text", pairs the text member at the node's path with the id member at the
        /// same path plus the text-id suffix. When both have non-null values, the id is replaced by
        /// what AddTextToGlobalTextList returns.
        /// </summary>
        void UpdateTextIdsHtml5ControlEditorTypeText(List<IMetaObject> textListsToModify, GenericVisualElem elem)
        {
            ITypeNode[] nodes = Utilities.FindTypeNodesByAttribute(elem.DescriptionTree, "Html5ControlEditorType");
            if (nodes?.Length > 0)
            {
                foreach (ITypeNode node in nodes)
                {
                    if (node.Attributes.GetAttributeValue("Html5ControlEditorType") == "EditorType.Text")
                    {
                        IVisualElemMember textMember = elem.GetVisualElemMember(node.CompletePath);
                        IVisualElemMember textIdMember = elem.GetVisualElemMember(node.CompletePath + VisuUtilities.TextParameterStructure.TEXT_ID_SUFFIX);
                        
                        if (textMember?.Value != null && textIdMember?.Value != null)
                        {
                            textIdMember.Value = Utilities.AddTextToGlobalTextList(elem.OwningObjectGuid, textMember.Value.ToString(),
                                                 textIdMember.Value.ToString(), textListsToModify);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The element must be a GenericVisualElem, because the cast result is used without a null
        /// check. Text and tooltip get ids only when they are non-empty. Then nested elements,
        /// sub-elements from IVisualElem8 and the extra text paths from IVisualElem13 are handled
        /// the same way.
        /// </summary>
        void UpdateTextIds(List<IMetaObject> textListsToModify, IVisualElem elem)
        {
            GenericVisualElem genVisElem = elem as GenericVisualElem;
            //try to add the text to a text list
            if (genVisElem.Text != null && genVisElem.Text.Length > 0)
                genVisElem.TextId = Utilities.AddTextToGlobalTextList(genVisElem.OwningObjectGuid, genVisElem.Text, genVisElem.TextId, textListsToModify);
            //try to add the tooltip to a text list
            if (genVisElem.Tooltip != null && genVisElem.Tooltip.Length > 0)            
                genVisElem.TooltipId = Utilities.AddTextToGlobalTextList(genVisElem.OwningObjectGuid, genVisElem.Tooltip, genVisElem.TooltipId, textListsToModify);

            UpdateTextIdsHtml5ControlEditorTypeText(textListsToModify, genVisElem);

            IVisualElem5 visualParentElem = elem as IVisualElem5;
            if (visualParentElem != null)
            {
                if (visualParentElem.NestedElements?.Length > 0)
                {
                    foreach (IVisualElem childElem in visualParentElem.NestedElements)
                    {
                        UpdateTextIds(textListsToModify, childElem);
                    }
                }
            }

            // Sub-elements come from a separate element list, so they are walked in addition to
            // the nested elements.
            IVisualElem8 visualSubElementsParent = elem as IVisualElem8;
            if (visualSubElementsParent != null)
            {
                IVisualElemList subElems = visualSubElementsParent.GetSubElements();
                if (subElems != null && subElems.Count > 0)
                {
                    foreach (IVisualElem childElem in subElems)
                    {
                        UpdateTextIds(textListsToModify, childElem);
                    }
                }
            }

            IVisualElem13 nestFormSrc = elem as IVisualElem13;
            if (nestFormSrc != null) 
            {
                ICollection<ILocalizableTextPaths> additionalLocalizableTexts = nestFormSrc.AdditionalLocalizableTexts;
                if (additionalLocalizableTexts != null)
                {
                    foreach (ILocalizableTextPaths textPath in additionalLocalizableTexts)
                    {
                        IVisualElemMember iTextMember = elem.GetVisualElemMember(textPath.TextPath);
                        if (iTextMember != null)
                        {
                            IVisualElemMember textIDMember = elem.GetVisualElemMember(textPath.TextIDPath);
                            // An empty id is passed rather than the current value of textIDMember.
                            String textId = String.Empty;
                            // The direct cast throws InvalidCastException if the member holds a
                            // value that is not a string.
                            String text = (String)iTextMember.Value;
                            if (textIDMember != null && text != null)
                            {
                                textIDMember.Value = Utilities.AddTextToGlobalTextList(genVisElem.OwningObjectGuid, text, textId, textListsToModify);
                            }
                        }
                    }
                }
            }
        }

        public IBackgroundSettings Background
        {
            get
            {
                // Returns the live settings object, so changes made through it apply to this list
                // directly.
                return _bgSettings;
            }
        }

        /// <summary>
        /// This methods goes through the list and calls the IVisualElem5.DoAdditionalPainting(Graphics g) method on elements that implement
        /// the IVisualElem5 interface
        /// </summary>
        /// <param name="graphics"></param>
        public void DoAdditionalPainting(Graphics graphics)
        {
            // Only top-level elements that implement IVisualElem5 get the extra painting call.
            foreach (IVisualElem elem in _vecElemList)
            {
                if (elem is IVisualElem5)
                {
                    IVisualElem5 elem5 = (IVisualElem5)elem;
                    elem5.DoAdditionalPainting(graphics);
                }
            }
        }

        #region GenericObject2
        /// <summary>
        /// Called after the object has been deserialized.
        /// </summary>
        public override void AfterDeserialize()
        {
            // Runs the background migration once the stored fields are loaded.
            OldBgSettingsCompatibility();
        }
        #endregion

        private void OldBgSettingsCompatibility()
        {
            //compatibility old background settings, where there has been no explicit information whether background has been activated or not
            if (_bgColor_OBSOLETE != InitBgColor)
            {
                _bgSettings.BackgroundColor = _bgColor_OBSOLETE;
                _bgColor_OBSOLETE = InitBgColor;
                _bgSettings.UseBackgroundColor = true;
            }
            // A non-empty old bitmap id is moved into the settings, background bitmap is switched
            // on, and the old field is emptied so the move happens only once.
            if (_stBgBitmapID_OBSOLETE != string.Empty)
            {
                _bgSettings.UseBackgroundBitmap = true;
                _bgSettings.BackgroundBitmapId = _stBgBitmapID_OBSOLETE;
                _stBgBitmapID_OBSOLETE = string.Empty;
            }
        }

        public int FindToModifyId(int x, int y)
        {
            // Searches first to last, descending into every nested level. The Id is returned only
            // for a selected hit element that implements IVisualElem6; otherwise the search moves
            // on to the next top-level entry.
            for (int i = 0; i < _vecElemList.Count; i++)
            {
                bool bIsClicked = false;
                IVisualElem rootElem = GetVisualElem(i);
                rootElem = IsClickedToModifyRecursive(rootElem, x, y, ref bIsClicked);
                
                if (rootElem.Selected && bIsClicked)
                {
                    IVisualElem6 elem = rootElem as IVisualElem6;
                    if (elem != null)
                        return elem.Id;
                }
            }
            return -1;
        }

        public int FindToEditId(int x, int y, ref Rectangle rect)
        {
            // Two passes per entry, last to first: first find the hit element, descending into
            // vector GroupBoxes, then look inside that element for an edit target. A hit
            // IVisualElem6 without an edit hit ends the search with -1; a hit element without
            // IVisualElem6 lets the search go on to lower entries.
            for (int i = _vecElemList.Count - 1; i >= 0; i--)
            {
                bool bIsClicked = false;
                IVisualElem rootElem = GetVisualElem(i);
                rootElem = IsClickedRecursive(rootElem, x, y, ref bIsClicked);

                bool bIsClickedToEdit = false;
                rootElem = IsClickedToEditRecursive(rootElem, x, y, ref rect, ref bIsClickedToEdit);
                if (bIsClicked && bIsClickedToEdit)
                {
                    IVisualElem6 elem = rootElem as IVisualElem6;
                    if (elem != null)
                        return elem.Id;
                }
                else if (bIsClicked && rootElem is IVisualElem6)
                    return -1;
            }
            return -1;
        }

        public int FindElementId(int x, int y)
        {
            // Returns the Id of the topmost hit element, or of its deepest vector GroupBox child.
            // Hit elements without IVisualElem6 are skipped, and the search goes on below them.
            for (int i = _vecElemList.Count - 1; i >= 0; i--)
            {
                bool bIsClicked = false;
                IVisualElem rootElem = GetVisualElem(i);
                rootElem = IsClickedRecursive(rootElem, x, y, ref bIsClicked);
                if (bIsClicked && rootElem is IVisualElem6)
                {
                    return ((IVisualElem6)rootElem).Id;
                }
            }
            return -1;
        }
        
        #region IVisualElemList3 Member

        /// <summary>
        /// Returns true if all elements have the attribute visibility = &quot;$dynamic$&quot;, otherwise false
        /// </summary>
        public bool AllElementsHaveDynamicVisibility
        {
            get { return _bAllElementsHaveDynamicVisibility; }
            set { _bAllElementsHaveDynamicVisibility = value; }
        }

        #endregion
        #region IVisualElemList4
        /// <summary>
        /// Selects all top level elements, but deselects all non top level elements. This allows for a special behaviour for groupbox elements in the VisuEditor.
        /// </summary>
        public void SelectAllTopLevel()
        {
            for (int i = 0; i < _vecElemList.Count; i++)
            {
                IVisualElem e = GetVisualElem(i);
                // Each top-level element is selected and has FirstSelected cleared.
                e.Selected = true;
                if (e is IVisualElem15)
                    ((IVisualElem15)e).FirstSelected = false;
                IVisualElem5 visualParentElem = e as IVisualElem5;
                if (visualParentElem != null)
                {
                    if (visualParentElem.NestedElements?.Length > 0)
                    {
                        // Every nested element at any depth is deselected and has FirstSelected
                        // cleared.
                        foreach (IVisualElem rootElem in visualParentElem.NestedElements)
                            SelectAll(false, rootElem, false, false);
                    }
                }
            }
        }
        #endregion
    }
#pragma warning restore BC013
}
