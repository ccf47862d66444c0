/*
 * Wraps an existing VisualElemDiffNode so that the whole visual element can be shown and applied
 * as one unit in the diff tree. The constructor takes over the reference node's child nodes, and
 * Value returns that node's visual element. AssignValue writes the given element into a binary
 * archive and loads it back, stamps the loaded element with the left editor's object guid, and
 * hands it to ReplaceElement. ReplaceElement swaps it either into a nesting parent's
 * NestedElements array or directly into the object's VisualElemList. EqualsFlat always returns
 * false.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using System.Diagnostics;
using System.Text;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;

namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>
    /// Represents the critical attributes of a <see cref="VisualElemDiffNode">VisualElemDiffNode</see>
    /// </summary>
    internal sealed class CriticalPropertiesDiffNode : VisualDiffNodeBase, IDiffVisualNodeWithSimpleValue
    {
        /// <summary>
        /// The reference node's element Id is used to find the element to replace in the target
        /// object. Its child nodes also become this node's children.
        /// </summary>
        private readonly VisualElemDiffNode _reference;
        private readonly IDiffGenericModificationsTable _modificationsTable;
        /// <summary>
        /// Set once in the constructor from the reference node's element and never changed
        /// afterwards.
        /// </summary>
        private object _value;
        private string _string;

        internal CriticalPropertiesDiffNode(IDiffGenericContentProviderBase provider, IDiffGenericModificationsTable modificationsTable, VisualElemDiffNode reference, string @string)
            : base(provider)
        {
            _reference = reference;
            _modificationsTable = modificationsTable;
            _value = reference.VisualElem;
            _string = @string;
            // The reference node's child nodes are added here as this node's own children, so this
            // node shows the same property rows.
            foreach (var refChild in _reference.ChildNodes)
            {
                AddChild(refChild);
            }
        }

        /// <summary>
        /// Passes true for bUseGivenValue. The three-argument overload does not read that flag, so
        /// the given value is always the one written.
        /// </summary>
        public void AssignValue(IObject modifiableObject, object value)
        {
            this.AssignValue(modifiableObject, value, true);
        }

        public object Value
        {
            get
            {
                return _value;
            }
        }

        /// <summary>
        /// Linear search by reference identity rather than by Id. An element at position 2 of a
        /// five-element list returns 2, and an element that is not in the list returns -1.
        /// </summary>
        private int FindElementIndex(IVisualElem elem, IVisualElemList elemList)
        {
            for (int idx = 0; idx < elemList.Count; ++idx)
            {
                if (ReferenceEquals(elem, elemList.GetVisualElem(idx)))
                {
                    return idx;
                }
            }

            return -1;
        }

        private void ReplaceElement(IVisualObject vo, IVisualElem6 elem, IVisualElem replacementElem)
        {
            // Elements that are nested in other objects cannot be replaced in the FB's visualelemlist directly
            // They have to be replaced in their parent's element list which is the Owner of an element in the visualelemlist
            IVisualElem13 found = Utilities.FindElementById(elem.Id, vo.VisualElemList) as IVisualElem13;
            // A nested element has to be swapped in its parent's NestedElements array instead of
            // in the object's top-level list.
            if (found.NestedElementParent != null)
            {
                IVisualElem6 elemToModify = found.NestedElementParent as IVisualElem6;
                // Find element in the parent list to replace it
                for (int nestedElemIdx = 0; nestedElemIdx < elemToModify.NestedElements.Length; ++nestedElemIdx)
                {
                    // Both sides are interface references, so == compares them by reference. The
                    // break means only the first matching slot is replaced.
                    if ((elemToModify.NestedElements[nestedElemIdx] as IVisualElem6) == elem)
                    {
                        elemToModify.NestedElements[nestedElemIdx] = replacementElem;
                        break;
                    }
                }
            }
            else
            {
                int index = FindElementIndex(elem, vo.VisualElemList);
                vo.VisualElemList[index] = replacementElem;
            }
        }

        public override bool EqualsFlat(IDiffGenericNode other_)
        {
            return false;
        }

        public override string GetString()
        {
            return _string;
        }

        public void AssignValue(IObject modifiableObject, object value, bool bUseGivenValue)
        {
            var vo = modifiableObject as IVisualObject;
            Debug.Assert(vo != null, "vo != null");

            // The element is located by Id in the target object's list, so the element that gets
            // replaced is the one belonging to vo.
            var refElem = Utilities.FindElementById(_reference.VisualElem.Id, vo.VisualElemList) as IVisualElem6;

            // The left editor's object guid is later assigned as the owner of the inserted
            // element.
            var editor = (this.Provider as VisualDiffContentProvider).EdLeft;

            // Create a copy of the visual element, eventually with the applied modification
            var ms = new ChunkedMemoryStream();
            var aw = APEnvironment.CreateBinaryArchiveWriter();
            Debug.Assert(aw != null);
            aw.Initialize(ms, Encoding.Unicode);
            IHotkeyInput[] hotkeys = null;
            // The value is wrapped in clipboard data with no hotkeys. If the value is not an
            // IVisualElem, the wrapped element is null.
            var vedata = new VisuEditorClipboardData(value as IVisualElem, hotkeys);
            aw.Save(vedata);
            ms.Close();

            // The written bytes are read out into a new stream so the archive reader can load
            // them.
            var copyReplStream = new ChunkedMemoryStream(ms.ToArray());
            IArchiveReader ar = APEnvironment.CreateBinaryArchiveReader();
            Debug.Assert(ar != null);
            ar.Initialize(copyReplStream);
            try
            {
                var newVisualElement = ar.Load();
                IVisualElem copyReplElem = null;
                hotkeys = null;
                // The loaded object may be either a bare element or the clipboard wrapper, and
                // both branches produce the element to insert.
                if (newVisualElement is IVisualElem)
                {
                    copyReplElem = (IVisualElem)newVisualElement;
                }
                else if (newVisualElement is VisuEditorClipboardData)
                {
                    VisuEditorClipboardData veClipboarddata = (VisuEditorClipboardData)newVisualElement;
                    copyReplElem = veClipboarddata.VisualElement;
                    hotkeys = veClipboarddata.Hotkeys;
                }
                Debug.Assert(copyReplElem != null);

                // Ownership is set before the element is placed into the target object.
                copyReplElem.OwningObjectGuid = editor.ObjectGuid; // assign the archive item to the destination visu object
                ReplaceElement(vo, refElem, copyReplElem);
            }
            catch (Exception)
            {
                throw;
            }

        }
    }
}
