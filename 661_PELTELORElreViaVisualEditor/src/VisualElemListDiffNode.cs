/*
 * Represents a list of visual elements in the diff tree and applies accepted insertions and
 * deletions to it. The list is either the nested elements of one parent element or, when no parent
 * is given, the object's top-level element list. InsertAndDeleteFromList collects the target's
 * current elements and keys them by virtual index in a SortedList. It then adds inserted elements
 * at their virtual indices, removes deleted indices, and writes the sorted result back. Virtual
 * indices come from matching child diff nodes by Id, or from _htAddedElements, which remembers
 * elements inserted by earlier calls. EqualsFlat always returns true.
 */
using System.Collections;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using System;
using System.Diagnostics;
using System.Collections.Generic;
using PELTELOR.ElreVia.ProjectCompare;
using System.Drawing;

namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>
    /// A diff node that contains VisualElements that are childs of another VisualElem
    /// </summary>
    internal sealed class VisualElemListDiffNode : IconStringDiffNode, IDiffGenericListComparisonDisableOpposeChanges
    {
        /// <summary>
        /// Null means the list is the object's top-level element list rather than a parent's nested
        /// elements.
        /// </summary>
        private IVisualElem6 _visualElem = null;

        /// <summary>
        /// Maps each inserted element to its virtual index across calls, so elements added earlier
        /// can still be placed. Entries are only ever added.
        /// </summary>
        private Hashtable _htAddedElements = new Hashtable();

        internal VisualElemListDiffNode(IDiffGenericContentProviderBase provider, IVisualElem6 visualElem, string @string, Icon icon)
            : base(provider, @string, icon)
        {
            _visualElem = visualElem;
        }

        public override bool EqualsFlat(IDiffGenericNode other)
        {
            return true;
        }

        /// <summary>
        /// Inserts and deletes the selected visualelements from the shape
        /// </summary>
        /// <param name="obj">The IObject of the visual elem</param>
        /// <param name="insertions">A list of all visualelements that have to be added</param>
        /// <param name="deletions">A list of all visualelements that have to be deleted</param>
        public void InsertAndDeleteFromList(IObject obj, IEnumerable<IDiffGenericListMemberNode> insertions, IEnumerable<IDiffGenericListMemberNode> deletions)
        {
            var vo = obj as IVisualObject;
            Debug.Assert(vo != null, "visualObject != null");

            var veList = vo.VisualElemList;

            IVisualElem6 refVisElem = null;
            IVisualElem[] veNestedElems = null;

            if (_visualElem != null)
            {
                // If the parent element is not found in the target object, nothing is changed.
                refVisElem = Utilities.FindElementById(_visualElem.Id, veList) as IVisualElem6;
                if (refVisElem == null)
                    return;
                veNestedElems = refVisElem.NestedElements;
            }
            else
            {
                // List members are directly part of the visual objects list
                var elems = new List<IVisualElem>();
                // The top-level list is copied into an array so that one mapping step serves both
                // cases.
                for (int i = 0; i < veList.Count; ++i)
                {
                    elems.Add(veList.GetVisualElem(i));
                }
                veNestedElems = elems.ToArray();
            }

            // Ordering by virtual index fixes the output order. For example, existing elements at
            // 0 and 2, an insertion at 1 and a deletion at 2 give [element 0, inserted 1].
            var virtIndex2VisualElem = new SortedList<int, IVisualElem6>();
            this.InsertVisualElemsAtVirtualIndex(veNestedElems, virtIndex2VisualElem);

            if (insertions != null)
            {
                foreach (var inserted in insertions)
                {
                    // An insertion must not reuse an occupied index, and each inserted node must
                    // be a VisualElemDiffNode.
                    Debug.Assert(!virtIndex2VisualElem.ContainsKey(inserted.VirtualIndex), "!virtIndex2VisualElem.ContainsKey(inserted.VirtualIndex)");
                    var diffNodeForInsertedVisuElem = inserted as VisualElemDiffNode;
                    Debug.Assert(diffNodeForInsertedVisuElem != null, "diffNode != null");
                    virtIndex2VisualElem.Add(inserted.VirtualIndex, diffNodeForInsertedVisuElem.VisualElem);
                    if (!_htAddedElements.ContainsKey(diffNodeForInsertedVisuElem.VisualElem))
                        _htAddedElements.Add(diffNodeForInsertedVisuElem.VisualElem, inserted.VirtualIndex);
                }
            }
            if (deletions != null)
            {
                foreach (var deleted in deletions)
                {
                    // Removing an index that is not in the SortedList does nothing.
                    virtIndex2VisualElem.Remove(deleted.VirtualIndex);
                }
            }

            if (_visualElem != null && refVisElem != null)
            {
                var visElements = new List<IVisualElem>();
                foreach (var visElem in virtIndex2VisualElem.Values)
                {
                    visElements.Add(visElem);
                }
                refVisElem.NestedElements = visElements.ToArray();
            }
            else
            {
                // Remove exisiting objects
                while (veList.Count > 0)
                {
                    var elem = veList[0];
                    veList.Remove(elem);
                }

                // Insert new value list
                foreach (var visElem in virtIndex2VisualElem.Values)
                {
                    veList.Add(visElem);
                }
            }
        }

        private void InsertVisualElemsAtVirtualIndex(IVisualElem[] visualElements, SortedList<int, IVisualElem6> virtIndex2VisualElem)
        {
            Debug.Assert(visualElements != null, "visualElements != null");
            Debug.Assert(virtIndex2VisualElem != null, "virtIndex2VisualElem != null");

            for (int elemIndex = 0; elemIndex < visualElements.Length; ++elemIndex)
            {
                var visualElem = visualElements[elemIndex] as IVisualElem6;
                int virtIndex = DeriveVirtualIndex(visualElem);
                // Two elements resolving to the same virtual index would make SortedList.Add
                // throw.
                Debug.Assert(!virtIndex2VisualElem.ContainsKey(virtIndex), "!virtIndex2VisualElem.ContainsKey(index)");
                virtIndex2VisualElem.Add(virtIndex, visualElem);
            }
        }

        private int DeriveVirtualIndex(IVisualElem6 visualElem)
        {
            Debug.Assert(visualElem != null, "visualElem != null");

            // Child diff nodes are matched by Id first. Elements inserted earlier are then looked
            // up by reference.
            for (int i = 0; i < ChildNodes.Count; i++)
            {
                var diffNode = ChildNodes[i] as VisualElemDiffNode;
                Debug.Assert(diffNode != null, "diffNode != null");
                if (diffNode.Id == visualElem.Id)
                {
                    return diffNode.VirtualIndex;
                }
            }

            if (_htAddedElements.ContainsKey(visualElem))
            {
                return (int)_htAddedElements[visualElem];
            }

            // An element that matches neither source aborts the whole call. Because mapping
            // happens before anything is written, the target list is still unchanged at that
            // point.
            Debug.Fail("Unexpected visual elem for deriving virtual index");
            throw new InvalidOperationException("Unexpected visual elem for deriving virtual index");
        }
    }
}
