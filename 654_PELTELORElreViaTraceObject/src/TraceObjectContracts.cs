// The trace object's own contracts (the trace configuration, its records, variables, diagrams and
// appearance settings), declared by no part and written here from their callers: this part's
// classes and the trace script driver (642) and visual elements (663) that name them in this
// namespace. Members are those the callers use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.TraceObject
{
    /// <summary>How an axis finds its range: from the values, fixed bounds, or a fixed length that follows the values.</summary>
    public enum EAxisScaleMode
    {
        Automatic,
        Manual,
        FixedSize
    }

    /// <summary>Which diagram layout a record's diagram collection stands for.</summary>
    public enum DiagramCompatibilityOption
    {
        SingleChannel,
        AllowMultipleVariablesForLegacyDiagrams,
        Multichannel
    }

    /// <summary>The time stamp resolution of a record; the values are the packet's time stamp flags.</summary>
    public enum EResolution
    {
        Milliseconds = PacketFlags.Timestamp_MS,
        Microseconds = PacketFlags.Timestamp_US
    }

    /// <summary>The kinds of device trace object a device trace factory creates.</summary>
    [Flags]
    public enum EDeviceTraceCreationFlags
    {
        None = 0,
        IsHidden = 0x1,
        IsTransient = 0x2
    }

    /// <summary>
    /// The input of a trace object that a source position points at: the generated code carries it
    /// in its position pragmas, the cross references and find/replace encode it (see
    /// TraceObject.EncodePosition). Each variable's inputs are offset by (index + 1) * 100. The
    /// refactoring classes name some inputs otherwise; those names stand for the same values.
    /// </summary>
    public enum InputPosition
    {
        Declare = 0,
        Trigger = 1,
        Trace = 2,
        Values = 3,
        Timestamps = 4,
        BufferSize = 5,
        CycleToLeave = 6,
        Values_After_Trigger = 7,
        RecordCondition = 8,
        Task = 9,
        TriggerLevel = 10,

        TriggerVar = Trigger,
        FilterExp = RecordCondition,
        Variable = Trace,
        eTriggerVariable = Trigger,
        eTriggerLevel = TriggerLevel,
        eCondition = RecordCondition,
        eSymbolName = Trace
    }

    /// <summary>A variable of the old trace interface (before records).</summary>
    public interface ITraceVar
    {
    }

    /// <summary>A variable description of the old trace interface (before records).</summary>
    public struct TraceVarInfo
    {
    }

    [ReleasedInterface]
    public interface IFontDesc : IGenericObject, IArchivable, ICloneable, IComparable
    {
        string Name { get; set; }

        float Size { get; set; }
    }

    [ReleasedInterface]
    public interface IFontDesc2 : IFontDesc
    {
    }

    [ReleasedInterface]
    public interface IAxisSettings : IGenericObject, IArchivable, ICloneable, IComparable
    {
        EAxisScaleMode Mode { get; set; }

        double MinVal { get; set; }

        double MaxVal { get; set; }

        /// <summary>Kept on its own: it is not recomputed when MinVal or MaxVal change.</summary>
        double Range { get; set; }

        bool DrawDescription { get; set; }

        string Description { get; set; }

        Color Color { get; set; }

        IFontDesc Font { get; set; }

        bool DrawGrid { get; set; }

        Color GridColor { get; set; }
    }

    [ReleasedInterface]
    public interface IAxisSettings2 : IAxisSettings
    {
        bool TickMarkFixedSpacing { get; set; }

        double TickMarkFixedDistance { get; set; }

        int TickMarkFixedSubdivisions { get; set; }
    }

    [ReleasedInterface]
    public interface IDiagramSettings : IGenericObject, IArchivable, ICloneable, IComparable
    {
        Color BgColor { get; set; }

        Color BgColorSel { get; set; }
    }

    [ReleasedInterface]
    public interface IAppearanceSettings : IGenericObject, IArchivable, ICloneable, IComparable
    {
        IAxisSettings TimeAxis { get; set; }

        IAxisSettings YAxisCommon { get; set; }

        IDiagramSettings Diagram { get; set; }
    }

    [ReleasedInterface]
    public interface ITraceSettings : IGenericObject, IArchivable, ICloneable, IComparable
    {
        string stAutoSaveFileName { get; set; }

        int nRefreshDuration { get; set; }

        uint uiBufferPerVariable { get; set; }

        bool bHorizontalOrder { get; set; }
    }

    [ReleasedInterface]
    public interface ITraceSettings2 : ITraceSettings
    {
    }

    [ReleasedInterface]
    public interface ITraceVariable : ITraceMgrVariable2, IGenericObject, IArchivable, ICloneable, IComparable
    {
        Guid guid { get; }

        string stGraphName { get; }
    }

    [ReleasedInterface]
    public interface ITraceVariable2 : ITraceVariable
    {
    }

    [ReleasedInterface]
    public interface ITraceVariable3 : ITraceVariable2, ITraceMgrVariable3
    {
        IAxisSettings YAxisSettings { get; set; }
    }

    [ReleasedInterface]
    public interface ITraceVariable4 : ITraceVariable3
    {
        bool Enabled { get; set; }
    }

    [ReleasedInterface]
    public interface ITraceVariableList : IGenericObject, IArchivable, ICloneable, IComparable, IEnumerable
    {
        ITraceVariable this[int nIndex] { get; set; }

        int Count { get; }

        int Add(ITraceVariable tv);

        void RemoveAt(int nIndex);

        void Clear();

        void CopyTo(Array array, int nIndex);
    }

    [ReleasedInterface]
    public interface ITraceVariableList2 : ITraceVariableList
    {
        int IndexOf(Guid guid);
    }

    [ReleasedInterface]
    public interface ITraceRecord : ITraceMgrPacket3, IGenericObject, IArchivable, ICloneable, IComparable
    {
        string stRecordName { get; set; }

        ITraceVariableList VariableList { get; }

        string stTriggerLevel { get; set; }

        Guid guidPOU { get; }

        bool bGenerateVisuCode { get; set; }

        bool bVisible { get; set; }

        bool bSelected { get; set; }

        /// <summary>The old plotting configuration, converted into the appearance settings on load.</summary>
        Hashtable htPlotLib { get; set; }

        bool bAutostart { get; set; }

        // The record's time resolution, as TraceRecord holds it and the trace copy (663) reads it.
        bool bMicroSeconds { get; set; }
    }

    [ReleasedInterface]
    public interface ITraceRecord2 : ITraceRecord, ITraceMgrPacket2
    {
    }

    [ReleasedInterface]
    public interface ITraceRecord3 : ITraceRecord2, ITraceMgrPacket3
    {
    }

    [ReleasedInterface]
    public interface ITraceRecord4 : ITraceRecord3
    {
        [Obsolete("Replaced by ITraceDiagram.Appearance and ITraceRecord6.TimeAxis")]
        IAppearanceSettings Appearance { get; set; }

        /// <summary>The record's settings as the old plot library's table (TraceRecord holds it; the older trace
        /// element's code generation (666) and call (670) read it).</summary>
        System.Collections.Hashtable GetLegacyPlotLibConfig();
    }

    [ReleasedInterface]
    public interface ITraceRecord5 : ITraceRecord4
    {
    }

    [ReleasedInterface]
    public interface ITraceRecord6 : ITraceRecord5
    {
        ITraceDiagramCollection Diagrams { get; }

        IAxisSettings2 TimeAxis { get; }
    }

    [ReleasedInterface]
    public interface ITraceRecord7 : ITraceRecord6
    {
        EResolution Resolution { get; set; }

        string RecordCondition { get; set; }
    }

    [ReleasedInterface]
    public interface ITraceRecordSupportsReset
    {
    }

    [ReleasedInterface]
    public interface ITraceRecordList : IGenericObject, IArchivable, ICloneable, IComparable, IEnumerable
    {
        void Clear();

        // The records, as TraceRecordList holds them and the older trace's readers (661, 666, 670) count and index them.
        int Count { get; }

        ITraceRecord this[int nIndex] { get; set; }
    }

    [ReleasedInterface]
    public interface ITraceDiagramVariable : IGenericObject, IArchivable, ICloneable, IComparable
    {
        Guid RelatedVariableIdentification { get; }

        /// <summary>The record's variable this entry refers to, or null.</summary>
        ITraceVariable GetVariable(ITraceRecord tr);
    }

    [ReleasedInterface]
    public interface ITraceDiagramVariable2 : ITraceDiagramVariable
    {
        bool Visible { get; set; }
    }

    [ReleasedInterface]
    public interface ITraceDiagramVariableCollection : IList<ITraceDiagramVariable>, IGenericObject, IArchivable, ICloneable, IComparable
    {
        ITraceDiagramVariable CreateVar(ITraceVariable referencedVar);
    }

    [ReleasedInterface]
    public interface ITraceDiagramAppearance : IGenericObject, IArchivable, ICloneable, IComparable
    {
        IDiagramSettings DiagramSettings { get; set; }

        IAxisSettings2 YAxisDefault { get; set; }
    }

    [ReleasedInterface]
    public interface ITraceDiagram : IGenericObject, IArchivable, ICloneable, IComparable
    {
        string Name { get; set; }

        ITraceDiagramAppearance Appearance { get; }

        ITraceDiagramVariableCollection Variables { get; }

        bool CanRename { get; }
    }

    [ReleasedInterface]
    public interface ITraceDiagram2 : ITraceDiagram
    {
        bool Visible { get; set; }
    }

    [ReleasedInterface]
    public interface ITraceDiagram3 : ITraceDiagram2
    {
    }

    [ReleasedInterface]
    public interface ITraceDiagramCollection : IList<ITraceDiagram>, IGenericObject, IArchivable, ICloneable, IComparable
    {
        ITraceDiagram CreateDiagram();
    }

    /// <summary>What the trace object knows of an IEC expression it traces.</summary>
    [ReleasedInterface]
    public interface IIECExprInfo
    {
        IType Type { get; }

        IVariable Var { get; }

        bool IsBitAccess { get; }

        bool IsProperty { get; }

        string PropertyMonitor { get; }
    }

    [ReleasedInterface]
    public interface ITraceTypeHelper
    {
    }

    [ReleasedInterface]
    public interface ITraceTypeHelper2 : ITraceTypeHelper
    {
    }

    [ReleasedInterface]
    public interface ITraceDefaultConfiguration
    {
    }

    [ReleasedInterface]
    public interface IDeviceTraceObjectFactory
    {
    }

    [ReleasedInterface]
    public interface ITraceObject : IObject
    {
    }

    [ReleasedInterface]
    public interface ITraceObject2 : ITraceObject
    {
    }

    [ReleasedInterface]
    public interface ITraceObject3 : ITraceObject2
    {
        /// <summary>Gives the generated code new ids (bVisuOnly: only the visualization's).</summary>
        void UpdateGuids(string stName, bool bVisuOnly);
    }

    [ReleasedInterface]
    public interface ITraceObject4 : ITraceObject3
    {
        ITraceRecord Record { get; }
    }

    [ReleasedInterface]
    public interface ITraceObject5 : ITraceObject4
    {
        /// <summary>The records of an older trace object (the older trace call, 670, reads them).</summary>
        ITraceRecordList RecordList { get; set; }
    }

    [ReleasedInterface]
    public interface ITraceObject6 : ITraceObject5
    {
        // The trace's settings, as TraceObject holds them and the trace copy (663) reads them.
        ITraceSettings TraceSettings { get; set; }
    }

    [ReleasedInterface]
    public interface ITraceObject7 : ITraceObject6
    {
    }

    [ReleasedInterface]
    public interface ITraceObject8 : ITraceObject7
    {
        /// <summary>The text a configuration value is stored as (variable names resolved to their storage form).</summary>
        string GetInternalRepresentationForStorage(string stConfigurationValue);
    }
}
