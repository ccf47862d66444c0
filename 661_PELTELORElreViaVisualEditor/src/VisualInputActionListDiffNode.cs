/*
 * Holds the input actions of one event of one element as a list diff node. The element Id and the
 * event and action numbers are fixed at construction. InsertAndDeleteFromList rebuilds that
 * event's action list in the target object. It walks the child action nodes in order, places each
 * insertion whose virtual index lies between the previous child and the current one before the
 * current child, skips children matching a deletion, and appends insertions beyond the last child.
 * The result is passed to SetInputActions. Nothing happens unless the element's input
 * configuration implements IInputConfiguration2.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>
    /// A Diff node that contains a list of inputActions
    /// </summary>
    internal sealed class VisualInputActionListDiffNode : IconStringDiffNode, IDiffGenericListNode
    {
        private int _elementId;
        private int _eventNr;
        private int _actionNr;

        internal VisualInputActionListDiffNode(IDiffGenericContentProviderBase provider, string @string, Icon icon, int elementId, int eventNr, int actionNr)
            : base(provider, @string, icon)
        {
            _elementId = elementId;
            _eventNr = eventNr;
            _actionNr = actionNr;
        }

        /// <summary>
        /// Always reports equality.
        /// </summary>
        public override bool EqualsFlat(IDiffGenericNode other_)
        {
            return true;
        }

        /// <summary>
        /// Inserts the input actions and deletes a selected actions from the visual object
        /// </summary>
        /// <param name="obj">The IObject of the visual object</param>
        /// <param name="insertions">A list of all visualelements that have to be added</param>
        /// <param name="deletions">A list of all visualelements that have to be deleted</param>
        public void InsertAndDeleteFromList(IObject obj, IEnumerable<IDiffGenericListMemberNode> insertions, IEnumerable<IDiffGenericListMemberNode> deletions)
        {
            IVisualObject vo = obj as IVisualObject;
            Debug.Assert(vo != null, "visualObject != null");
            // The search includes sub-elements, so actions of nested elements can be found.
            IVisualElem refElem = Utilities.FindElementByIdWithSubElements(_elementId, vo.VisualElemList);
            if (refElem.InputConfiguration is IInputConfiguration2)
            {
                IInputConfiguration2 inputConfiguration = refElem.InputConfiguration as IInputConfiguration2;
                IInputEvent inputEvent = refElem.InputConfiguration.InputEvents[_eventNr];
                List<IInputAction> iaList = new List<IInputAction>();
                // Example: children at virtual indices 1, 3 and 5, an insertion at 4 and a
                // deletion of 3. The pass yields action 1, then skips 3, then inserts 4 before
                // action 5, giving [1, 4, 5].
                int preVirtIdx = 0;
                foreach (var childNode in ChildNodes.OfType<IInputActionDiffGenericNode>())
                {
                    bool bIsDeletion = false;
                    if (deletions != null)
                    {
                        foreach (var deleteNode in deletions.OfType<IInputActionDiffGenericNode>())
                        {
                            if (childNode.VirtualIndex == deleteNode.VirtualIndex)
                            {
                                bIsDeletion = true;
                            }
                        }
                    }
                    if (insertions != null)
                    {
                        foreach (var insertNode in insertions.OfType<IInputActionDiffGenericNode>())
                        {
                            // Both bounds are strict. Insertions that fall into the same gap are
                            // added in the order the insertions sequence yields them, not sorted
                            // by index.
                            if (preVirtIdx < insertNode.VirtualIndex && insertNode.VirtualIndex < childNode.VirtualIndex)
                            {
                                iaList.Add(insertNode.InputAction);
                            }
                        }
                    }
                    if (!bIsDeletion)
                    {
                        iaList.Add(childNode.InputAction);
                    }
                    // The position advances even past a deleted child, so insertions are still
                    // placed relative to it.
                    preVirtIdx = childNode.VirtualIndex;
                }
                // Insertions beyond the last child's virtual index are appended at the end.
                if (insertions != null)
                {
                    foreach (var insertNode in insertions.OfType<IInputActionDiffGenericNode>())
                    {
                        if (preVirtIdx < insertNode.VirtualIndex)
                        {
                            iaList.Add(insertNode.InputAction);
                        }
                    }
                }
                // The rebuilt list replaces the event's actions as a whole.
                inputConfiguration.SetInputActions(inputEvent, iaList.AsEnumerable());
            }
        }
    }
}
