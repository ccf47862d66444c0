using System.Collections;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TraceObject
{
    /// <summary>
    /// Shared base for legacy diagram variable collections; subclasses decide which list operations
    /// work.
    /// </summary>
    internal abstract class LegacyTraceDiagramVariableCollectionBase : LegacyGenericObject, ITraceDiagramVariableCollection
    {
        /// <summary>
        /// In future versions of trace, assignment will no longer be allowed. Please consider using innovative 
        /// methods offered by <see cref="ITraceDiagramVariableCollection"/> to replace the collection as a whole.
        /// </summary>
        public abstract ITraceDiagramVariable this[int index] { get; set; }

        #region Implementation of ICollection<ITraceDiagramVariable>

        /// <summary>
        /// In future versions of trace, this collection will no longer be read only. 
        /// Please always pay attention to the 'CompatibilityOption' properties which will exist on diagram and diagram collection level.
        /// </summary>
        public bool IsReadOnly
        {
            // Always reports read-only, even though the single-channel subclass still allows Add,
            // Insert and Remove.
            get { return true; }
        }

        public abstract int Count { get; }

        public abstract void Add(ITraceDiagramVariable item);

        public abstract void Clear();

        public abstract bool Contains(ITraceDiagramVariable item);

        public abstract void CopyTo(ITraceDiagramVariable[] array, int arrayIndex);

        public abstract IEnumerator<ITraceDiagramVariable> GetEnumerator();

        #endregion

        #region Implementation of IList<ITraceDiagramVariable>

        public abstract int IndexOf(ITraceDiagramVariable item);

        public abstract void Insert(int index, ITraceDiagramVariable item);

        public abstract bool Remove(ITraceDiagramVariable item);

        public abstract void RemoveAt(int index);

        #endregion

        #region Implementation of ITraceDiagramVariableCollectionAdvanced

        /// <summary>
        /// Create a diagram variable on base of the referenced variable
        /// </summary>
        /// <param name="referencedVar">the referenced variable</param>
        /// <returns>the created diagram variable</returns>
        public ITraceDiagramVariable CreateVar(ITraceVariable referencedVar)
        {
            // A null variable is rejected here, before its guid is read.
            if (referencedVar == null) {
                throw new System.ArgumentNullException("referencedVar");
            }
            // The new diagram variable refers to the traced variable only by its guid and is not
            // added to any collection.
            return new TraceDiagramVariable(referencedVar.guid);
        }

        #endregion

        /// <summary>
        /// The non-generic enumerator forwards to the typed one, so both yield the same items.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
