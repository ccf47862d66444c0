/*
 * Mutable, storable list that takes ITraceDiagram arguments but stores only the concrete
 * TraceDiagram type. Each add, insert, replace, remove and lookup passes through CheckedCast,
 * which throws for null and for other ITraceDiagram implementations such as the legacy adapters.
 * FromExisting turns any diagram collection, legacy ones included, into a new one of this type.
 * CreateDiagram only builds a diagram; the caller must still Add it.
 */
#region Using directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design.Serialization;
using System.Diagnostics;
using System.Linq;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

using PELTELOR.ElreVia.TraceObject.Resources;

#endregion

namespace PELTELOR.ElreVia.TraceObject
{
    [TypeGuid("{09C4E4DE-82A7-4BC3-B8AC-0EED481C722D}")]
    [StorageVersion("3.5.11.0")]
    public class TraceDiagramCollection : GenericObject2, ITraceDiagramCollection
    {
        [DefaultDuplication(DuplicationMethod.Deep)]
        [DefaultSerialization("Diagrams")]
        [StorageVersion("3.5.11.0")]
        private readonly LList<TraceDiagram> _diagrams = new LList<TraceDiagram>();

        /// <summary>
        /// Each source diagram is rebuilt with a new GUID. Its name is assigned, its settings are
        /// cloned, and its variables are re-created from their GUIDs only. Per-variable Visible
        /// flags and the diagram's Visible flag therefore take their default of true.
        /// </summary>
        internal static ITraceDiagramCollection FromExisting(ITraceDiagramCollection diagrams)
        {
            Debug.Assert(diagrams != null, @"diagrams != null");

            TraceDiagramCollection newColl = new TraceDiagramCollection();

            foreach (ITraceDiagram oldDiagram in diagrams)
            {
                TraceDiagram newDiagram = new TraceDiagram(System.Guid.NewGuid());
                // The Name setter throws for a null or empty name, so such a source diagram stops
                // the whole conversion.
                newDiagram.Name = oldDiagram.Name;
                newDiagram.Appearance.DiagramSettings = (IDiagramSettings)oldDiagram.Appearance.DiagramSettings.Clone();
                newDiagram.Appearance.YAxisDefault = (IAxisSettings2)oldDiagram.Appearance.YAxisDefault.Clone();

                foreach (ITraceDiagramVariable newVar in oldDiagram.Variables)
                {
                    newDiagram.Variables.Add(new TraceDiagramVariable(newVar.RelatedVariableIdentification));
                }

                newColl.Add(newDiagram);
            }

            return newColl;
        }

        public ITraceDiagram this[int index]
        {
            get
            {
                return _diagrams[index];
            }
            set
            {
                // Assigning null or a non-TraceDiagram throws, and the slot keeps its previous
                // diagram.
                _diagrams[index] = CheckedCast(value, false, "ITraceDiagrams.indexer");
            }
        }

        public DiagramCompatibilityOption CompatibilityOption
        {
            get { return DiagramCompatibilityOption.Multichannel; }
        }

        public int Count
        {
            get { return _diagrams.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public void Add(ITraceDiagram item)
        {
            _diagrams.Add(CheckedCast(item, false, "item"));
        }

        public void Clear()
        {
            _diagrams.Clear();
        }

        public bool Contains(ITraceDiagram item)
        {
            return IndexOf(item) >= 0;
        }

        public void CopyTo(ITraceDiagram[] array, int arrayIndex)
        {

            // Builds an intermediate list typed as ITraceDiagram and copies from it into the
            // caller's array.
            _diagrams.Cast<ITraceDiagram>().ToLList().CopyTo(array, arrayIndex);
        }

        public ITraceDiagram CreateDiagram()
        {
            // The diagram gets a fresh GUID and the user's default appearance, but it is not added
            // to this collection.
            var diagram = new TraceDiagram(System.Guid.NewGuid());
            diagram.ResetAppearance();
            return diagram;
        }

        public IEnumerator<ITraceDiagram> GetEnumerator()
        {
            return _diagrams.GetEnumerator();
        }

        public int IndexOf(ITraceDiagram item)
        {
            // Null yields -1 instead of throwing, so Contains(null) is false. Any other
            // non-TraceDiagram item still throws ArgumentException from CheckedCast.
            if (item == null)
            {
                return -1;
            }

            return _diagrams.IndexOf(CheckedCast(item, false, "item"));
        }

        public void Insert(int index, ITraceDiagram item)
        {
            _diagrams.Insert(index, CheckedCast(item, false, "item"));
        }

        public bool Remove(ITraceDiagram item)
        {
            return _diagrams.Remove(CheckedCast(item, false, "item"));
        }

        public void RemoveAt(int index)
        {
            _diagrams.RemoveAt(index);
        }

        #region IEnumerable Member

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _diagrams.GetEnumerator();
        }

        #endregion

        /// <summary>
        /// Fixes the type arguments of the shared cast so every member reports its own parameter
        /// name.
        /// </summary>
        private static TraceDiagram CheckedCast(ITraceDiagram diagram, bool allowNull, string paramName)
        {
            return DiagramUtils.CheckedCast<TraceDiagram, ITraceDiagram>(diagram, allowNull, paramName);
        }
    }
}
