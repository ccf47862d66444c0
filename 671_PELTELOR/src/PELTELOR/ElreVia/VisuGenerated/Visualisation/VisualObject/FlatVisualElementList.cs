using PELTELOR.ElreVia.VisualElem;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace PELTELOR.ElreVia.VisuGenerated.Visualisation.VisualObject
{
    /// <summary>
    /// Simple dictionary for access to all visual elements in a flat array, because visual elements are nested:
    /// ele1
    ///   ele2 child1
    ///        child2
    ///   ele3 child3
    ///        child4
    /// could equal to list of visual element
    /// ele1 
    /// ele2
    /// child1
    /// child2
    /// ele3
    /// child3
    /// child4
    /// 
    /// </summary>
    internal sealed class FlatVisualElementList : List<FlatVisualElementEntry>
    {
        /// <summary>
        /// Built lazily on first access to FlatElements and never rebuilt; the list must not change
        /// after construction.
        /// </summary>
        private List<IVisualElem> _elementsOnly;

        /// <summary>
        /// Creates a new instance of this class with the specified elements.
        /// </summary>
        /// <param name="elements"></param>
        public FlatVisualElementList(IVisualElemList elements)
        {
            if (elements == null)
                throw new ArgumentNullException("elements");

            for (int i = 0; i < elements.Count; i++)
            {
                // Each top-level index is passed down so that nested children record their root
                // position.
                AddElementRecursively(elements[i], i);
            }
        }

        public IEnumerable<IVisualElem> FlatElements
        {
            get
            {
                // Built lazily; entries added after the first read are missing from this view.
                if (_elementsOnly == null)
                {
                    _elementsOnly = new List<IVisualElem>();
                    foreach (FlatVisualElementEntry entry in this)
                    {
                        _elementsOnly.Add(entry.Element);
                    }
                }

                return _elementsOnly;
            }
        }

        /// <summary>
        /// Finds the element entry for the specified element.
        /// This search is a slow operation.
        /// </summary>
        /// <param name="elem">Element to search it in the flat list</param>
        /// <returns>Element entry listing whether the element can be found or null if it cannot be found</returns>
        public FlatVisualElementEntry FindElementEntry(IVisualElem elem)
        {
            foreach (FlatVisualElementEntry entry in this)
            {
                // Reference equality, so an element found in a different list does not match.
                if (entry.Element == elem)
                    return entry;
            }

            return null;
        }

        // task based: Only used for flat representation of visual elements
        private void AddElementsRecursively(IVisualElem[] elems, int iIndex)
        {
            Debug.Assert(elems != null);
            foreach (IVisualElem elem in elems)
            {
                // All nested children share the root index, not their own position.
                AddElementRecursively(elem, iIndex);
            }
        }

        // task based: Only used for flat representation of visual elements.
        private void AddElementRecursively(IVisualElem baseElem, int iIndex)
        {
            IVisualElem5 e5 = baseElem as IVisualElem5;
            IVisualElem[] subElems = e5?.NestedElements;

            if (subElems != null)    // only IVisualElem5 elements maintained as NestedElements! 
            {
                // Children are added before their parent, giving a post-order list: for a group
                // with child1 and child2 the order is child1, child2, group.
                AddElementsRecursively(subElems, iIndex);
            }

            // ... after that the normal entry
            Add(new FlatVisualElementEntry(baseElem, iIndex));
        }

        internal FlatVisualElementEntry GetEntry(int iIndex)
        {
            // The index here is the position in the flat list, not the root index.
            return this[iIndex];
        }
    }

    ///<summary>
    ///Holds fast access to a visual element and its index in the visual element list.
    ///</summary> 
    internal sealed class FlatVisualElementEntry
    {
        private IVisualElem _element;
        private int _iElemListIndex;

        /// <summary>
        /// Creates a new instance of this class with the specified element.
        /// </summary>
        /// <param name="elem"></param>
        /// <param name="iElemListIndex">Position / index of the visual element in the top level visual element list</param>
        public FlatVisualElementEntry(IVisualElem elem, int iElemListIndex)
        {
            // Null elements are rejected so Element never returns null.
            if (elem == null)
                throw new ArgumentNullException("elem");

            _element = elem;
            _iElemListIndex = iElemListIndex;
        }

        /// <summary>
        /// Referenced visual element
        /// </summary>
        public IVisualElem Element
        {
            get
            {
                return _element;
            }
        }

        /// <summary>
        /// Index of the element in the top level visual element list (visual object) 
        /// Attention: 
        /// If nested element (IVisualElem5.NestedElements), its index not changed!
        /// </summary>
        public int RootElementListIndex
        {
            get
            {
                return _iElemListIndex;
            }
        }
    }
}
