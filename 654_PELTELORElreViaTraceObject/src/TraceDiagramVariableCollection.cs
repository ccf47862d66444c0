/*
 * Mutable, storable list of diagram variable references that holds only TraceDiagramVariable
 * instances. This is enforced through CheckedCast on every add, insert, replace, remove and
 * lookup, so null or any other implementation throws. CreateVar builds a reference from a trace
 * variable's GUID without adding it; the caller passes the result to Add or Insert.
 */
#region Using directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

#endregion

namespace PELTELOR.ElreVia.TraceObject
{
    [TypeGuid("{732A698E-182D-4C08-BE90-B42C1A34EBAE}")]
    [StorageVersion("3.5.11.0")]
    public class TraceDiagramVariableCollection : GenericObject2, ITraceDiagramVariableCollection
    {
        [DefaultDuplication(DuplicationMethod.Deep)]
        [DefaultSerialization("Variables")]
        [StorageVersion("3.5.11.0")]
        private readonly LList<TraceDiagramVariable> _variables = new LList<TraceDiagramVariable>();

        public ITraceDiagramVariable this[int index]
        {
            get
            {
                return _variables[index];
            }
            set
            {
                // Assigning null or a foreign implementation throws, and the slot keeps its
                // previous entry.
                _variables[index] = CheckedCast(value, false, "TraceDiagramVariables.indexer");
            }
        }

        public int Count
        {
            get { return _variables.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public void Add(ITraceDiagramVariable item)
        {
            _variables.Add(CheckedCast(item, false, "item"));
        }

        public void Clear()
        {
            _variables.Clear();
        }

        public bool Contains(ITraceDiagramVariable item)
        {
            return IndexOf(item) >= 0;
        }

        public void CopyTo(ITraceDiagramVariable[] array, int arrayIndex)
        {
            // Builds an intermediate list typed as the interface and copies from it into the
            // caller's array.
            _variables.Cast<ITraceDiagramVariable>().ToLList().CopyTo(array, arrayIndex);
        }

        #region IDiagramModifications Member

        /// <summary>
        /// Only the variable's guid is kept, and Visible starts at true. Later changes to the trace
        /// variable are seen only when GetVariable resolves it again.
        /// </summary>
        public ITraceDiagramVariable CreateVar(ITraceVariable referencedVar)
        {
            if (referencedVar == null)
            {
                throw new ArgumentNullException("referencedVar");
            }

            return new TraceDiagramVariable(referencedVar.guid);
        }

        #endregion

        #region IEnumerable<ITraceDiagramVariable> Members

        public IEnumerator<ITraceDiagramVariable> GetEnumerator()
        {
            return _variables.GetEnumerator();
        }

        #endregion

        #region IList<ITraceDiagramVariable> Members

        public int IndexOf(ITraceDiagramVariable item)
        {
            if (item == null)
            {
                // Null yields -1 rather than throwing, so Contains(null) is false, while a
                // non-TraceDiagramVariable still throws ArgumentException.
                return -1;
            }

            return _variables.IndexOf(CheckedCast(item, false, "item"));
        }

        public void Insert(int index, ITraceDiagramVariable item)
        {
            _variables.Insert(index, CheckedCast(item, false, "item"));
        }

        public bool Remove(ITraceDiagramVariable item)
        {
            // A non-TraceDiagramVariable argument throws instead of returning false.
            return _variables.Remove(CheckedCast(item, false, "item"));
        }

        public void RemoveAt(int index)
        {
            _variables.RemoveAt(index);
        }

        #endregion

        #region IEnumerable Member

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _variables.GetEnumerator();
        }

        #endregion

        /// <summary>
        /// Fixes the type arguments of the shared cast for this collection's element type.
        /// </summary>
        private static TraceDiagramVariable CheckedCast(ITraceDiagramVariable var, bool allowNull, string paramName)
        {
            return DiagramUtils.CheckedCast<TraceDiagramVariable, ITraceDiagramVariable>(var, allowNull, paramName);
        }
    }
}
