// The root of the IRT planner's input file and its debug and global settings, beside the element classes of
// ProfinetIRTInputV3.cs. Written from their caller IRTInputGenerator: the values it sets, serialized as XML.
using System;
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.ProfinetIO.ProfinetIRTInputV3
{
    /// <summary>
    /// XmlSerializer writes this as the document element named after the class, IRT_PlanningInput,
    /// with no namespace; Name and Description become its attributes and are left out when null,
    /// and a null DebugInfo, Globals, Topology or array is left out as a whole.
    /// </summary>
    [Serializable]
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public class IRT_PlanningInput
    {
        public IRT_PlanningInputDebugInfo DebugInfo { get; set; }

        public IRT_PlanningInputGlobals Globals { get; set; }

        /// <summary>
        /// Each array gets a wrapper element named after its property with one child element per
        /// item. For example, two switch types give &lt;SwitchTypes&gt;&lt;SwitchType
        /// .../&gt;&lt;SwitchType .../&gt;&lt;/SwitchTypes&gt;.
        /// </summary>
        [XmlArrayItem("SwitchType", IsNullable = false)]
        public IRT_PlanningInputSwitchType[] SwitchTypes { get; set; }

        public IRT_PlanningInputTopology Topology { get; set; }

        [XmlArrayItem("Message", IsNullable = false)]
        public IRT_PlanningInputMessage[] Messages { get; set; }

        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public string Description { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    public class IRT_PlanningInputDebugInfo
    {
        /// <summary>
        /// Every flag is written as an attribute even when false, because none has a Specified or
        /// ShouldSerialize partner. A false flag appears as ShowDuration="false".
        /// </summary>
        [XmlAttribute] public bool ShowDuration { get; set; }
        [XmlAttribute] public bool ShowRxPort { get; set; }
        [XmlAttribute] public bool ShowTxPort { get; set; }
        [XmlAttribute] public bool ShowLocalPeriod { get; set; }
        [XmlAttribute] public bool ShowRxPeriod { get; set; }
        [XmlAttribute] public bool ShowTxPeriod { get; set; }
        [XmlAttribute] public bool ShowTxRxPeriod { get; set; }
        [XmlAttribute] public bool ShowPortSummary { get; set; }
        [XmlAttribute] public bool ShowSwitchSummary { get; set; }
        [XmlAttribute] public bool ShowPhaseSummary { get; set; }
        [XmlAttribute] public bool ShowPathSummary { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    public class IRT_PlanningInputGlobals
    {
        /// <summary>
        /// As with the debug flags, each number and bool here is always written, so a value the
        /// generator never set reaches the planner as "0" or "false". Only ShareEdges, Reductions
        /// and MaxPhases are strings, so they drop out when null and otherwise pass their text
        /// through as given.
        /// </summary>
        [XmlAttribute] public ushort ByteLengthFactor { get; set; }
        [XmlAttribute] public ushort FramePreamble { get; set; }
        [XmlAttribute] public ushort FrameHeader { get; set; }
        [XmlAttribute] public ushort FrameTrailer { get; set; }
        [XmlAttribute] public bool RedShift { get; set; }
        [XmlAttribute] public uint RedShiftTxOffset { get; set; }
        [XmlAttribute] public uint MaxTimeLag { get; set; }
        [XmlAttribute] public uint MinInterLsduGap { get; set; }
        [XmlAttribute] public bool StartAlignedBorder { get; set; }
        [XmlAttribute] public bool AdaptTimeLag { get; set; }
        [XmlAttribute] public bool ShortestPaths { get; set; }
        [XmlAttribute] public string ShareEdges { get; set; }
        [XmlAttribute] public uint AdditionalLinkDelay { get; set; }
        [XmlAttribute] public ushort FrameMinDataLength { get; set; }
        [XmlAttribute] public ushort SFFrameAppendix { get; set; }
        [XmlAttribute] public ushort SFCRC16 { get; set; }
        [XmlAttribute] public ushort SFEndDelimiter { get; set; }
        [XmlAttribute] public uint StartTime { get; set; }
        [XmlAttribute] public bool ReportResourceConflicts { get; set; }
        [XmlAttribute] public string Reductions { get; set; }
        [XmlAttribute] public string MaxPhases { get; set; }
        [XmlAttribute] public uint MaxTxRxTime { get; set; }
    }
}
