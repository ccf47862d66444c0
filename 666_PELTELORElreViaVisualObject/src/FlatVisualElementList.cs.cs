/*
 * Flattens a visual element list, including elements nested inside group elements (IVisualElem5),
 * into one list of entries. Each entry records the element, its enclosing group, the index of its
 * top-level ancestor and its position inside its group. FlatVisualElementWrapper exposes that
 * flattened list through IFlatVisualElementList once Initialize has been called, and
 * VisualElemIndexOrID carries the index/ID pair that an entry computes.
 */
using System;
using System.Diagnostics;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject.CodeGeneration;
using PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// <see cref="FlatVisualElementList"/> ist eine Liste von <see cref="FlatVisualElementEntry"/>.
	/// Sie enthält neben den <see cref="IVisualElem"/> der Ursprungsliste zusätzlich Informationen über die übergeordneten Gruppen.
	/// </summary>
	public class FlatVisualElementList : System.Collections.Generic.List<FlatVisualElementEntry>
    {
        private System.Collections.Generic.List<IVisualElem> _elementsOnly;

		/// <summary>
		/// Konstruktor
		/// </summary>
		/// <param name="elements">Visu Element Liste</param>
        public FlatVisualElementList(PELTELOR.ElreVia.VisualElem.IVisualElemList elements)
		{
			if (elements == null)
				throw new ArgumentNullException("elements");

			// Top-level elements get null as their group and 0 as their nested position.
			for (int nIndex = 0; nIndex < elements.Count; nIndex++)
			{
                AddElementRecursively(elements[nIndex], null, nIndex, 0);
			}
		}

        public System.Collections.Generic.IEnumerable<IVisualElem> FlatElements
        {
            get
            {
                // The list is built on first access from the entries present at that moment and
                // reused on later calls.
                if (_elementsOnly == null)
                {
                    _elementsOnly = new System.Collections.Generic.List<IVisualElem>();
                    foreach (FlatVisualElementEntry entry in this)
                    {
                        _elementsOnly.Add(entry.Element);
                    }
                }
                return _elementsOnly;
            }
        }

		public FlatVisualElementEntry FindElementEntry(IVisualElem elem)
		{
            foreach (FlatVisualElementEntry entry in this)
            {
                // This compares references, so the first entry holding that exact element instance
                // is returned, or null if there is none.
                if (entry.Element == elem)
                {
                    return entry;
                }
            }

            return null;
		}

        /// <summary>
        /// Every nested element, at any depth, keeps the top-level index iIndex of its outermost
        /// ancestor; only the nested position i restarts at 0 for each group.
        /// </summary>
        private void AddElementsRecursively(PELTELOR.ElreVia.VisualElem.IVisualElem[] elems, IVisualElem5 optGroup, int iIndex)
        {
            Debug.Assert(elems != null);

            int i = 0;
            foreach(IVisualElem elem in elems)
            {
                AddElementRecursively(elem, optGroup, iIndex, i);
                ++i;
            }
        }

        /// <summary>
        /// Nested elements are added before the group that holds them, depth first. For [A, G(B,
        /// C)] the entries come out as A (index 0, nested 0), B (1, 0, group G), C (1, 1, group G),
        /// then G (1, 0, no group).
        /// </summary>
        private void AddElementRecursively(IVisualElem baseElem, IVisualElem5 optGroup, int iIndex, int iIndexNested)
        {
            IVisualElem5 group = baseElem as IVisualElem5;
            
            IVisualElem[] nestedElems = (group != null) ? group.NestedElements : null;
            if (nestedElems != null)
            {
                AddElementsRecursively(nestedElems, group, iIndex);
            }

            this.Add(new FlatVisualElementEntry(baseElem, optGroup, iIndex, iIndexNested));
        }

    }

	[TypeGuid("{E9944537-8140-42d4-AEA4-CE359EE646D6}")]
    public class FlatVisualElementWrapper : IFlatVisualElementList
    {
        private FlatVisualElementList _baseList;

        public void Initialize(IVisualElemList elemList)
        {
            if (elemList == null)
            {
                throw new ArgumentNullException("elemList");
            }

            // Calling Initialize again replaces the flattened list. Count, the indexer and
            // enumeration throw InvalidOperationException until it has been called.
            this._baseList = new FlatVisualElementList(elemList);
        }

        public int Count
        {
            get
            {
                if (this._baseList == null)
                {
                    throw new InvalidOperationException("Object is not initialized correctly");
                }
                return this._baseList.Count;
            }
        }

        public IVisualElem this[int iIndex]
        {
            get 
            {
                if (this._baseList == null)
                {
                    throw new InvalidOperationException("Object is not initialized correctly");
                }
                // iIndex is a position in the flattened list, nested elements included, not a
                // top-level index.
                return _baseList[iIndex].Element;
            }
            
        }

        public System.Collections.Generic.IEnumerator<IVisualElem> GetEnumerator()
        {
            if (this._baseList == null)
            {
                throw new InvalidOperationException("Object is not initialized correctly");
            }

            return this._baseList.FlatElements.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            if (this._baseList == null)
            {
                throw new InvalidOperationException("Object is not initialized correctly");
            }

            return this._baseList.FlatElements.GetEnumerator();
        }
    }
    public class VisualElemIndexOrID
    {
        /// <summary>
        /// Filled by FlatVisualElementEntry.ElementIndexOrID. _iElemIndex is the overall index when
        /// set, otherwise the top-level list index. _iElemIndexOrID is the element's Id if it
        /// implements IVisualElem6, otherwise that same index.
        /// </summary>
        public int _iElemIndex;
        public int _iElemIndexOrID;
    }
}
