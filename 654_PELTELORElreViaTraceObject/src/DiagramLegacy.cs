/*
 * Adapters that present a TraceRecord's settings through the ITraceDiagram, diagram collection and
 * appearance interfaces without holding settings of their own. Getters read from the record or
 * from one trace variable, and setters write straight back to it. In single-channel mode there is
 * exactly one diagram, and its Y axis is the record's common Y axis. A multi-channel diagram has a
 * number used only for its name and takes its Y axis from its single variable. Names are
 * generated, and renaming, adding, inserting, removing and clearing all throw
 * InvalidOperationException.
 */
#region Using directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml.Serialization;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

using PELTELOR.ElreVia.TraceObject.Resources;

#endregion

namespace PELTELOR.ElreVia.TraceObject
{
    /// <summary>
    /// Common base for all the adapters below. It adds only a guard that reports a trace failure
    /// when serialization of an adapter begins, because these objects only mirror state held by a
    /// TraceRecord or a trace variable.
    /// </summary>
    internal abstract class LegacyGenericObject : GenericObject2
    {
        protected LegacyGenericObject()
        {
        }

        public override void BeforeSerialize()
        {
            // Trace.Fail notifies the registered trace listeners but does not throw, so
            // serialization still continues into the base class afterwards.
            Trace.Fail("Objects of type " + GetType().Name + " are not intended for being serialized");
            base.BeforeSerialize();
        }
    }

    /// <summary>
    /// Pass-through wrapper in which every property reads and writes the wrapped IAxisSettings2. A
    /// change made through the wrapper therefore lands in the base settings at once, and two
    /// wrappers over the same base see each other's changes.
    /// </summary>
    internal class LegacyTimeAxisSettings : LegacyGenericObject, IAxisSettings2
    {
        private readonly IAxisSettings2 _baseSettings;

        /// <summary>
        /// Null is caught only by the debug assertion; in a build without DEBUG, a null base first
        /// fails when a property is accessed.
        /// </summary>
        internal LegacyTimeAxisSettings(IAxisSettings2 baseSettings)
        {
            Debug.Assert(baseSettings != null, "baseSettings != null");

            _baseSettings = baseSettings;
        }

        #region IAxisSettings Members

        public System.Drawing.Color Color
        {
            get
            {
                return _baseSettings.Color;
            }
            set
            {
                _baseSettings.Color = value;
            }
        }

        public string Description
        {
            get
            {
                return _baseSettings.Description;
            }
            set
            {
                _baseSettings.Description = value;
            }
        }

        public bool DrawDescription
        {
            get
            {
                return _baseSettings.DrawDescription;
            }
            set
            {
                _baseSettings.DrawDescription = value;
            }
        }

        public bool DrawGrid
        {
            get
            {
                return _baseSettings.DrawGrid;
            }
            set
            {
                _baseSettings.DrawGrid = value;
            }
        }

        public IFontDesc Font
        {
            get
            {
                return _baseSettings.Font;
            }
            set
            {
                _baseSettings.Font = value;
            }
        }

        public System.Drawing.Color GridColor
        {
            get
            {
                return _baseSettings.GridColor;
            }
            set
            {
                _baseSettings.GridColor = value;
            }
        }

        public double MaxVal
        {
            get
            {
                return _baseSettings.MaxVal;
            }
            set
            {
                _baseSettings.MaxVal = value;
            }
        }

        public double MinVal
        {
            get
            {
                return _baseSettings.MinVal;
            }
            set
            {
                _baseSettings.MinVal = value;
            }
        }

        public EAxisScaleMode Mode
        {
            get
            {
                return _baseSettings.Mode;
            }
            set
            {
                _baseSettings.Mode = value;
            }
        }

        public double Range
        {
            get
            {
                return _baseSettings.Range;
            }
            set
            {
                _baseSettings.Range = value;
            }
        }

        #endregion

        /// <summary>
        /// The tick mark members sit outside the IAxisSettings region but are forwarded in the same
        /// way as the members above.
        /// </summary>
        public double TickMarkFixedDistance
        {
            get
            {
                return _baseSettings.TickMarkFixedDistance;
            }
            set
            {
                _baseSettings.TickMarkFixedDistance = value;
            }
        }

        public bool TickMarkFixedSpacing
        {
            get
            {
                return _baseSettings.TickMarkFixedSpacing;
            }
            set
            {
                _baseSettings.TickMarkFixedSpacing = value;
            }
        }

        public int TickMarkFixedSubdivisions
        {
            get
            {
                return _baseSettings.TickMarkFixedSubdivisions;
            }
            set
            {
                _baseSettings.TickMarkFixedSubdivisions = value;
            }
        }
    }

    /// <summary>
    /// Appearance view over a TraceRecord. DiagramSettings maps to the record's Appearance.Diagram
    /// in both modes, and derived classes decide where the Y axis default is read and written.
    /// </summary>
    internal abstract class LegacyTraceDiagramAppearanceBase : LegacyGenericObject, ITraceDiagramAppearance
    {
        /// <summary>
        /// Shared with derived classes so they can reach the record's Appearance without a second
        /// reference.
        /// </summary>
        protected readonly TraceRecord _tr;

        internal LegacyTraceDiagramAppearanceBase(TraceRecord tr)
        {
            Debug.Assert(tr != null, "tr != null");

            _tr = tr;
        }

        public IDiagramSettings DiagramSettings
        {
            get
            {
                return _tr.Appearance.Diagram;
            }
            set
            {
                // Null is rejected before the record is touched, so this path never stores a null
                // diagram setting in the record.
                if (value == null)
                {
                    throw new ArgumentNullException(@"WholeDiagramSettings");
                }
                _tr.Appearance.Diagram = value;
            }
        }

        public abstract IAxisSettings2 YAxisDefault { get; set; }
    }

    /// <summary>
    /// Single-channel appearance, whose Y axis default is the record-wide YAxisCommon shared by the
    /// whole trace.
    /// </summary>
    internal class LegacyTraceSingleChannelDiagramAppearance : LegacyTraceDiagramAppearanceBase
    {
        internal LegacyTraceSingleChannelDiagramAppearance(TraceRecord tr) : base(tr)
        {
        }

        public override IAxisSettings2 YAxisDefault
        {
            get
            {
                // The cast assumes YAxisCommon holds an IAxisSettings2; any other implementation
                // throws InvalidCastException here.
                return (IAxisSettings2)_tr.Appearance.YAxisCommon;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(@"YAxisDefault");
                }

                _tr.Appearance.YAxisCommon = value;
            }
        }
    }

    /// <summary>
    /// Multi-channel appearance that takes the Y axis default from the one trace variable passed
    /// in. Each such diagram therefore carries its axis on its variable rather than on the record.
    /// </summary>
    internal class LegacyTraceMultiChannelDiagramAppearance : LegacyTraceDiagramAppearanceBase
    {
        private readonly ITraceVariable3 _var;

        internal LegacyTraceMultiChannelDiagramAppearance(TraceRecord tr, ITraceVariable3 var)
            : base(tr)
        {
            Debug.Assert(var != null, "var != null");
            _var = var;
        }

        public override IAxisSettings2 YAxisDefault
        {
            get
            {
                return (IAxisSettings2)_var.YAxisSettings;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(@"YAxisDefault");
                }

                _var.YAxisSettings = value;
            }
        }
    }

    /// <summary>
    /// Common shape of the adapter diagrams. CanRename is false for every derived class, and each
    /// of their Name setters throws.
    /// </summary>
    internal abstract class LegacyTraceDiagramBase : LegacyGenericObject, ITraceDiagram
    {
        public abstract string Name { get; set; }

        public abstract ITraceDiagramAppearance Appearance { get; set; }

        public abstract ITraceDiagramVariableCollection Variables { get; }

        public bool CanRename
        {
            get { return false; }
        }
    }

    /// <summary>
    /// The only diagram of a single-channel record. Its variable collection is built once in the
    /// constructor and the same instance is returned on every Variables call.
    /// </summary>
    internal class LegacyTraceSingleChannelDiagram : LegacyTraceDiagramBase
    {
        private readonly TraceRecord _tr;
        private readonly LegacyTraceSingleChannelVariableCollection _vars;

        internal LegacyTraceSingleChannelDiagram(TraceRecord tr)
        {
            Debug.Assert(tr != null, "tr != null");

            _tr = tr;
            _vars = new LegacyTraceSingleChannelVariableCollection(tr);
        }

        public override ITraceDiagramAppearance Appearance
        {
            get
            {
                // Each get returns a new adapter. Two Appearance results are therefore distinct
                // objects, although both read and write the same record.
                return new LegacyTraceSingleChannelDiagramAppearance(_tr);
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(@"Appearance");
                }

                // The incoming appearance object is not kept. Its DiagramSettings and YAxisDefault
                // are assigned into the record through a new adapter. Because DiagramSettings is
                // assigned first, a null YAxisDefault throws only after the diagram settings have
                // already been written.
                LegacyTraceSingleChannelDiagramAppearance oldAppearance = new LegacyTraceSingleChannelDiagramAppearance(_tr);

                oldAppearance.DiagramSettings = value.DiagramSettings;
                oldAppearance.YAxisDefault = value.YAxisDefault;
            }
        }

        public override string Name
        {
            get
            {
                // The pattern is always formatted with 1, because this mode has exactly one
                // diagram.
                return string.Format(Strings.NumberedDiagramNamePattern, 1);
            }
            set
            {
                throw new InvalidOperationException("Name cannot be modified in legacy mode");
            }
        }

        public override ITraceDiagramVariableCollection Variables
        {
            get
            {
                return _vars;
            }
        }
    }

    /// <summary>
    /// A numbered diagram whose variable collection is built from the optional variable given to
    /// the constructor; the number is used only to build the name.
    /// </summary>
    internal class LegacyTraceMultiChannelDiagram : LegacyTraceDiagramBase
    {
        private readonly TraceRecord _tr;
        private readonly LegacyTraceMultiChannelVariableCollection _variables;
        private readonly int _number;

        internal LegacyTraceMultiChannelDiagram(TraceRecord tr, ITraceVariable3 optVar, int number)
        {
            Debug.Assert(tr != null, "tr != null");

            _tr = tr;
            _variables = new LegacyTraceMultiChannelVariableCollection(optVar);
            _number = number;
        }

        public override ITraceDiagramAppearance Appearance
        {
            get
            {
                // Appearance requires the collection to hold exactly one variable, and that
                // variable must resolve in the record to an ITraceVariable3. The lookup runs on
                // every get, so the result follows the record's current variable.
                Debug.Assert(_variables.Count == 1, "_variables.Count == 1");
                ITraceVariable var = _variables[0].GetVariable(_tr);
                Debug.Assert(var != null, "var != null");

                ITraceVariable3 var3 = var as ITraceVariable3;
                Debug.Assert(var3 != null, "var3 != null");

                return new LegacyTraceMultiChannelDiagramAppearance(_tr, var3);
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(@"Appearance");
                }

                // The getter is reused to get an adapter bound to the current variable, and then
                // both settings are assigned. As in single-channel mode, DiagramSettings is
                // written before YAxisDefault is checked for null.
                ITraceDiagramAppearance oldAppearance = Appearance;
                oldAppearance.DiagramSettings = value.DiagramSettings;
                oldAppearance.YAxisDefault = value.YAxisDefault;
            }
        }

        public override string Name
        {
            get
            {
                // The number stored at construction is passed to the pattern; for example, a
                // diagram built with number 3 formats the pattern with 3.
                return string.Format(Strings.NumberedDiagramNamePattern, _number);
            }
            set
            {
                throw new InvalidOperationException("Name cannot be modified in legacy mode");
            }
        }

        public override ITraceDiagramVariableCollection Variables
        {
            get
            {
                return _variables;
            }
        }
    }

    /// <summary>
    /// Read-only list of diagrams over one TraceRecord. IsReadOnly is true, and every mutating
    /// IList member throws InvalidOperationException. Derived classes supply lookup, count,
    /// enumeration, CreateDiagram and the compatibility option.
    /// </summary>
    internal abstract class LegacyTraceDiagramCollectionBase : LegacyGenericObject, ITraceDiagramCollection
    {
        /// <summary>
        /// Set only by the constructor; a null record is caught only by the debug assertion.
        /// </summary>
        protected TraceRecord _tr;

        public abstract DiagramCompatibilityOption CompatibilityOption { get; }

        internal LegacyTraceDiagramCollectionBase(TraceRecord tr)
        {
            Debug.Assert(tr != null, "tr != null");

            _tr = tr;
        }

        public bool IsReadOnly
        {
            get { return true; }
        }

        #region ITraceDiagramCollection Members

        public abstract ITraceDiagram CreateDiagram();

        #endregion

        #region IEnumerable<ITraceDiagram> Members

        public abstract IEnumerator<ITraceDiagram> GetEnumerator();

        #endregion

        #region IList<ITraceDiagram> Members

        public abstract ITraceDiagram this[int index]
        {
            get;
            set;
        }

        public void Add(ITraceDiagram item)
        {
            throw new InvalidOperationException("It's not possible to add diagrams in legacy mode");
        }

        public void Clear()
        {
            throw new InvalidOperationException("It's not possible to clear diagrams in legacy mode");
        }

        public abstract bool Contains(ITraceDiagram item);

        public abstract void CopyTo(ITraceDiagram[] array, int arrayIndex);

        public abstract int Count { get; }

        public abstract int IndexOf(ITraceDiagram item);

        public void Insert(int index, ITraceDiagram item)
        {
            throw new InvalidOperationException("It's not possible to add diagrams in legacy mode");
        }

        public bool Remove(ITraceDiagram item)
        {
            throw new InvalidOperationException("It's not possible to remove diagrams in legacy mode");
        }

        public void RemoveAt(int index)
        {
            throw new InvalidOperationException("It's not possible to remove diagrams in legacy mode");
        }

        #endregion

        #region IEnumerable Member

        /// <summary>
        /// Non-generic enumeration delegates to the abstract generic enumerator, so both yield the
        /// same diagrams.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
    }

    /// <summary>
    /// Holds one diagram created in the constructor. Count, the indexer, enumeration, Contains and
    /// IndexOf all refer to that single instance.
    /// </summary>
    internal class LegacyTraceSingleChannelDiagramCollection : LegacyTraceDiagramCollectionBase
    {
        private readonly LegacyTraceSingleChannelDiagram _diagram;

        internal LegacyTraceSingleChannelDiagramCollection(TraceRecord tr)
            : base(tr)
        {
            _diagram = new LegacyTraceSingleChannelDiagram(tr);
        }

        public override DiagramCompatibilityOption CompatibilityOption
        {
            get { return DiagramCompatibilityOption.SingleChannel; }
        }

        #region ITraceDiagramCollection Members

        public override ITraceDiagram CreateDiagram()
        {
            throw new InvalidOperationException("It's not possible to create diagrams in singlechannel legacy mode");
        }

        #endregion

        #region IEnumerable<ITraceDiagram> Members

        public override IEnumerator<ITraceDiagram> GetEnumerator()
        {
            // Iterator method that yields the single diagram once and then ends.
            yield return _diagram;
        }

        #endregion

        #region IList<ITraceDiagram> Members

        public override ITraceDiagram this[int index]
        {
            get
            {
                // Only index 0 is valid; any other index, including a negative one, throws
                // IndexOutOfRangeException.
                if (index != 0)
                {
                    throw new IndexOutOfRangeException("Invalid index for accessing LegacyTraceSingleChannelDiagrams");
                }

                return _diagram;
            }
            set
            {
                throw new InvalidOperationException("Assignment of whole diagrams is not supported in legacy mode");
            }
        }

        public override int Count
        {
            get { return 1; }
        }

        public override bool Contains(ITraceDiagram item)
        {
            // The operator compares references on the interface type, so only the instance held
            // here matches, not another adapter over the same record.
            return item == _diagram;
        }

        public override void CopyTo(ITraceDiagram[] array, int arrayIndex)
        {
            if (array == null)
            {
                throw new ArgumentNullException(@"array");
            }

            // Exactly one element is written, at arrayIndex; an index outside the array throws
            // from the array access itself.
            array[arrayIndex] = _diagram;
        }

        public override int IndexOf(ITraceDiagram item)
        {
            // For example, IndexOf(this[0]) gives 0, while null or any other diagram gives -1.
            if (Contains(item))
            {
                return 0;
            }
            else
            {
                return -1;
            }
        }

        #endregion
    }
}
