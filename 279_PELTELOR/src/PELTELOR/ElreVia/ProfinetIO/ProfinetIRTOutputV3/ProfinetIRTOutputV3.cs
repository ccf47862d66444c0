/*
 * Maps the planner's output XML onto objects for XmlSerializer: switch types with their port
 * delays, the topology's switches, the planned messages with length, reduction and phase, and, for
 * each switch, the frames it receives, the frames it starts and the red periods of its ports.
 * Every array and nested object starts non-null. When an element is missing from the file, the
 * reader finds an empty array or an object with zero values instead of null. Elements nest as the
 * properties do, and scalar values are attributes.
 */
using System;
using System.Xml.Serialization;

// The IRT planner's output file (output.xml), written by the planner proxy and read by IRTOutputInterpreter.
// No part held these classes: written from their caller, in the form of the planner input classes beside them
// (switches and messages named by attributes, lists as arrays of named items).
namespace PELTELOR.ElreVia.ProfinetIO.ProfinetIRTOutputV3
{
    /// <summary>
    /// The document element must be named IRT_PlanningOutput, with no namespace given. The two
    /// Switches lists are different types: this one holds each switch's schedule, and Topology's
    /// holds only name and type pairs.
    /// </summary>
    [Serializable]
    [XmlRoot("IRT_PlanningOutput", IsNullable = false)]
    public class IRT_PlanningOutput
    {
        /// <summary>
        /// This is a wrapped array, a &lt;SwitchTypes&gt; element with &lt;SwitchType&gt; children.
        /// If the wrapper is absent, the setter is not called and the empty default stays.
        /// </summary>
        [XmlArrayItem("SwitchType", IsNullable = false)]
        public IRT_PlanningOutputSwitchType[] SwitchTypes { get; set; } = new IRT_PlanningOutputSwitchType[0];

        public IRT_PlanningOutputTopology Topology { get; set; } = new IRT_PlanningOutputTopology();

        [XmlArrayItem("Message", IsNullable = false)]
        public IRT_PlanningOutputMessage[] Messages { get; set; } = new IRT_PlanningOutputMessage[0];

        [XmlArrayItem("Switch", IsNullable = false)]
        public IRT_PlanningOutputSwitch[] Switches { get; set; } = new IRT_PlanningOutputSwitch[0];
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    public class IRT_PlanningOutputSwitchType
    {
        [XmlArrayItem("Port", IsNullable = false)]
        public IRT_PlanningOutputSwitchTypePort[] Ports { get; set; } = new IRT_PlanningOutputSwitchTypePort[0];

        [XmlAttribute]
        public string Name { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    public class IRT_PlanningOutputSwitchTypePort
    {
        [XmlAttribute]
        public int Nr { get; set; }

        [XmlAttribute]
        public uint RxDelay { get; set; }

        [XmlAttribute]
        public uint TxDelay { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    public class IRT_PlanningOutputTopology
    {
        [XmlArrayItem("Switch", IsNullable = false)]
        public IRT_PlanningOutputTopologySwitch[] Switches { get; set; } = new IRT_PlanningOutputTopologySwitch[0];
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    public class IRT_PlanningOutputTopologySwitch
    {
        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public string Type { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    public class IRT_PlanningOutputMessage
    {
        /// <summary>
        /// MsgId is the attribute shared with the switches' Msg entries, so it links a planned
        /// message to its times at each switch.
        /// </summary>
        [XmlAttribute]
        public int MsgId { get; set; }

        [XmlAttribute]
        public ushort Length { get; set; }

        [XmlAttribute]
        public ushort Reduction { get; set; }

        [XmlAttribute]
        public ushort Phase { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    public class IRT_PlanningOutputSwitch
    {
        /// <summary>
        /// XmlElement makes RxPort a flat list: each &lt;RxPort&gt; sits directly inside
        /// &lt;Switch&gt; with no wrapper. TxLocal and RedBeginEndGroup, in contrast, are wrapper
        /// elements holding &lt;Msg&gt; and &lt;Port&gt; items.
        /// </summary>
        [XmlElement("RxPort")]
        public IRT_PlanningOutputSwitchRxPort[] RxPort { get; set; } = new IRT_PlanningOutputSwitchRxPort[0];

        [XmlArrayItem("Msg", IsNullable = false)]
        public IRT_PlanningOutputSwitchMsg[] TxLocal { get; set; } = new IRT_PlanningOutputSwitchMsg[0];

        [XmlArrayItem("Port", IsNullable = false)]
        public IRT_PlanningOutputSwitchPort[] RedBeginEndGroup { get; set; } = new IRT_PlanningOutputSwitchPort[0];

        [XmlAttribute]
        public string Name { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    public class IRT_PlanningOutputSwitchRxPort
    {
        /// <summary>
        /// Defaults to an object, so an absent &lt;LineRxDelay&gt; reads as Delay 0 rather than
        /// null. Msg, like RxPort, repeats directly inside its parent.
        /// </summary>
        public IRT_PlanningOutputSwitchRxPortLineRxDelay LineRxDelay { get; set; } = new IRT_PlanningOutputSwitchRxPortLineRxDelay();

        [XmlElement("Msg")]
        public IRT_PlanningOutputSwitchRxPortMsg[] Msg { get; set; } = new IRT_PlanningOutputSwitchRxPortMsg[0];

        [XmlAttribute]
        public int Nr { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    public class IRT_PlanningOutputSwitchRxPortLineRxDelay
    {
        [XmlAttribute]
        public uint Delay { get; set; }
    }

    /// <summary>A frame received at a port: sent on at Time to the port TxPorts, or kept at the station (Local).</summary>
    [Serializable]
    [XmlType(AnonymousType = true)]
    public class IRT_PlanningOutputSwitchRxPortMsg
    {
        [XmlAttribute]
        public int MsgId { get; set; }

        [XmlAttribute]
        public uint Time { get; set; }

        [XmlAttribute]
        public bool Local { get; set; }

        [XmlAttribute]
        public int TxPorts { get; set; }
    }

    /// <summary>A frame that starts at the station: sent at Time to the port TxPorts.</summary>
    [Serializable]
    [XmlType(AnonymousType = true)]
    public class IRT_PlanningOutputSwitchMsg
    {
        [XmlAttribute]
        public int MsgId { get; set; }

        [XmlAttribute]
        public uint Time { get; set; }

        [XmlAttribute]
        public int TxPorts { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    public class IRT_PlanningOutputSwitchPort
    {
        /// <summary>
        /// RxPeriodGroup and TxPeriodGroup repeat unwrapped inside each &lt;Port&gt;. For example,
        /// &lt;Port Nr="1"&gt;&lt;RxPeriodGroup .../&gt;&lt;TxPeriodGroup .../&gt;&lt;/Port&gt;
        /// fills one item in each array.
        /// </summary>
        [XmlElement("RxPeriodGroup")]
        public IRT_PlanningOutputSwitchPortRxPeriodGroup[] RxPeriodGroup { get; set; } = new IRT_PlanningOutputSwitchPortRxPeriodGroup[0];

        [XmlElement("TxPeriodGroup")]
        public IRT_PlanningOutputSwitchPortTxPeriodGroup[] TxPeriodGroup { get; set; } = new IRT_PlanningOutputSwitchPortTxPeriodGroup[0];

        [XmlAttribute]
        public int Nr { get; set; }
    }

    /// <summary>A red period of a port: from Start to End, for the phases listed in Phase ("[1, 2]").</summary>
    [Serializable]
    [XmlType(AnonymousType = true)]
    public class IRT_PlanningOutputSwitchPortRxPeriodGroup
    {
        [XmlAttribute]
        public int Nr { get; set; }

        [XmlAttribute]
        public uint Start { get; set; }

        [XmlAttribute]
        public uint End { get; set; }

        /// <summary>
        /// Phase is kept as the raw attribute text; nothing here parses the bracketed list.
        /// </summary>
        [XmlAttribute]
        public string Phase { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    public class IRT_PlanningOutputSwitchPortTxPeriodGroup
    {
        [XmlAttribute]
        public int Nr { get; set; }

        [XmlAttribute]
        public uint Start { get; set; }

        [XmlAttribute]
        public uint End { get; set; }

        /// <summary>
        /// Has the same attributes as RxPeriodGroup, read from &lt;TxPeriodGroup&gt; elements;
        /// Phase is again raw text.
        /// </summary>
        [XmlAttribute]
        public string Phase { get; set; }
    }
}
