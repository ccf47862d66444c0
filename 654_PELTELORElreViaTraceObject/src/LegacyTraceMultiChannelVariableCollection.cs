/*
 * Diagram variable collection that holds at most one variable, so Count is always 0 or 1. An empty
 * collection can be filled once through Add, Insert at index 0 or the indexer, after which further
 * additions throw; Clear, Remove and RemoveAt always throw. The slot can be replaced through the
 * indexer but never emptied, because null is rejected.
 */
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.TraceObject
{
    internal class LegacyTraceMultiChannelVariableCollection : LegacyTraceDiagramVariableCollectionBase
    {
        /// <summary>
        /// Null means the collection is empty; the constructor leaves it null when no variable is
        /// given.
        /// </summary>
        private ITraceDiagramVariable _optVar;

        internal LegacyTraceMultiChannelVariableCollection(ITraceVariable optVar)
        {
            if (optVar != null) {
                _optVar = CreateVar(optVar);
            }
        }

        #region Overrides of LegacyTraceDiagramVariableCollectionBase

        public override ITraceDiagramVariable this[int index]
        {
            get
            {
                // With Count 1 only index 0 succeeds; with Count 0 every index throws.
                if (index >= Count || index < 0) {
                    throw new IndexOutOfRangeException("index");
                }
                return _optVar;
            }
            // Assigning is allowed on an empty collection too, which is how Add and Insert fill
            // the slot.
            set
            {
                if (value == null) {
                    throw new ArgumentNullException("LegacyTraceSingleChannelVariables.indexer");
                }
                if (index != 0) {
                    throw new IndexOutOfRangeException("index");
                }
                _optVar = value;
            }
        }

        public override int Count
        {
            get { return _optVar == null ? 0 : 1; }
        }

        public override void Add(ITraceDiagramVariable item)
        {
            // Delegates to the setter, so a null item throws ArgumentNullException rather than
            // InvalidOperationException.
            if (Count == 0) {
                this[0] = item;
            } else {
                throw new InvalidOperationException("Adding variables to diagrams is not supported in legacy mode");
            }
        }

        public override void Clear()
        {
            throw new InvalidOperationException("Clearing variables within diagrams is not supported in legacy mode");
        }

        public override bool Contains(ITraceDiagramVariable item)
        {
            return IndexOf(item) != -1;
        }

        public override void CopyTo(ITraceDiagramVariable[] array, int arrayIndex)
        {
            if (array == null) {
                throw new ArgumentNullException("array");
            }
            // Writes at most one element; an arrayIndex outside the array makes the array
            // assignment throw.
            if (_optVar != null) {
                array[arrayIndex] = _optVar;
            }
        }

    	/// <summary>
    	/// Iterator method: it yields zero or one element, and nothing runs until enumeration
    	/// starts.
    	/// </summary>
    	public override IEnumerator<ITraceDiagramVariable> GetEnumerator()
        {
            if (_optVar != null) {
                yield return _optVar;
            }
        }

        /// <summary>
        /// Null throws here, so Contains(null) throws as well.
        /// </summary>
        public override int IndexOf(ITraceDiagramVariable item)
        {
            if (item == null) {
                throw new ArgumentNullException("item");
            }
            // Both operands are interface-typed, so == compares references, not values.
            if (_optVar != null && item == _optVar) {
                return 0;
            }
            return -1;
        }

        public override void Insert(int index, ITraceDiagramVariable item)
        {
            // Only the first element of an empty collection may be inserted; any other index or a
            // filled collection throws.
            if (Count == 0 && index == 0) {
                this[0] = item;
            } else {
                throw new InvalidOperationException("Adding variables to diagrams is not supported in legacy mode");
            }
        }

        public override bool Remove(ITraceDiagramVariable item)
        {
            throw new InvalidOperationException("Removing variables from diagrams is not supported in legacy mode");
        }

        public override void RemoveAt(int index)
        {
            throw new InvalidOperationException("Removing variables from diagrams is not supported in legacy mode");
        }

        #endregion
    }
}
