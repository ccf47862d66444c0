/*
 * Reads an IRT planning output XML file and turns each planned switch into an IRTOutputData
 * record. Each record carries global port delay data, frame schedule entries and red begin/end
 * assignment data. InterpretOutputFile is the entry point: it picks the file path, deserializes
 * the document into outputXML and hands it to MapToOutputData. MapToOutputData then calls three
 * mapping helpers once per switch. The helpers link switches to topology entries by name, topology
 * entries to switch types by type name, and frames to messages by MsgId, and each lookup takes the
 * first match in file order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using PELTELOR.ElreVia.ProfinetIO.ProfinetIRTOutputV3;
using System.Net.NetworkInformation;
using PELTELOR.ElreVia.DeviceEditor.Util;
using PELTELOR.ElreVia.Utilities;
using System.IO;

namespace PELTELOR.ElreVia.ProfinetIO.IRTPlanning
{
    class IRTOutputInterpreter
    {
        /// <summary>
        /// Path of the XML file to read. An empty string means "not chosen yet", and
        /// InterpretOutputFile then fills in a default in the temp folder.
        /// </summary>
        private string outputFilePath;
        /// <summary>
        /// The most recently deserialized planning document, exposed through IRTPlanningOutput. It
        /// starts as an empty instance so the property has an object before any file is read.
        /// </summary>
        private IRT_PlanningOutput outputXML;

        /// <summary>
        /// Leaves the path empty, so the first InterpretOutputFile call without a set
        /// OutputFilePath reads output.xml from the temp folder.
        /// </summary>
        public IRTOutputInterpreter()
        {
            this.outputXML = new IRT_PlanningOutput();
            this.outputFilePath = string.Empty;
        }

        /// <summary>
        /// Returns one entry per switch in the file. Exceptions from opening, parsing or mapping
        /// are not caught and reach the caller, while the using blocks still dispose the stream and
        /// reader.
        /// </summary>
        public List<IRTOutputData> InterpretOutputFile()
        {
            List<IRTOutputData> planningData = new List<IRTOutputData>();

            // Only an exact empty string selects the default. The default is written back into the
            // field, so later calls and OutputFilePath see the temp-folder path.
            if (this.outputFilePath == string.Empty)
            {
                string tempFolderPath = System.IO.Path.GetTempPath();
                this.outputFilePath = System.IO.Path.Combine(new string[] { tempFolderPath, "output.xml" });
            }

            using (AuthFileStream fileStream = AuthFile.OpenRead(this.outputFilePath))
            {
                using (XmlReader xmlReader = XmlReader.Create(fileStream))
                {
                    if (xmlReader != null)
                    {
                        XmlSerializer xmlSerializer = new XmlSerializer(typeof(IRT_PlanningOutput));
                        if (xmlSerializer != null)
                        {
                            // outputXML is replaced before mapping starts, so IRTPlanningOutput
                            // reflects this file even if a mapping step later throws.
                            this.outputXML = (IRT_PlanningOutput)xmlSerializer.Deserialize(xmlReader);

                            if (outputXML != null)
                            {
                                planningData = MapToOutputData(outputXML);
                            }
                        }
                    }
                }
            }
            // The empty list created above is returned only when the mapping step did not run.
            return planningData;
        }

        /// <summary>
        /// Builds one IRTOutputData per entry in Switches, keeping file order, and fills it from
        /// the three helpers that follow.
        /// </summary>
        private List<IRTOutputData> MapToOutputData(IRT_PlanningOutput outputFile)
        {
            List<IRTOutputData> listOfIRTOutput = new List<IRTOutputData>();

            foreach (IRT_PlanningOutputSwitch irtSwitch in outputFile.Switches)
            {
                IRTOutputData outputData = new IRTOutputData();
                outputData.StationName = irtSwitch.Name;
                // Every record gets the same fixed slot and subslot, whatever the switch.
                outputData.SlotNumber = 0;
                outputData.SubSlotNumber = 32768; // 0x8000

                // Global IRT Data
                outputData.GlobalIRTData = MapToGlobalData(outputFile, irtSwitch);

                // Frame Data
                outputData.FrameData = MapToFrameData(outputFile, irtSwitch);

                // Begin End Data
                outputData.BeginEndData = MapToBeginEndData(outputFile, irtSwitch);

                listOfIRTOutput.Add(outputData);
            }

            return listOfIRTOutput;
        }

        /// <summary>
        /// Two-step lookup: first the topology entry with the switch's name, then the switch type
        /// named by that entry's Type. Returns null if either step finds nothing.
        /// </summary>
        private IRT_PlanningOutputSwitchType GetSwitchType(IRT_PlanningOutput outputFile, IRT_PlanningOutputSwitch irtSwitch)
        {
            IRT_PlanningOutputTopologySwitch switchInTopo = GetTopologySwitch(outputFile, irtSwitch);

            if (switchInTopo != null)
            {
                foreach(IRT_PlanningOutputSwitchType switchType in outputFile.SwitchTypes)
                {
                    if (switchInTopo.Type.Equals(switchType.Name))
                    {
                        return switchType;
                    }
                }
            }
            return null;
        }

        private IRT_PlanningOutputTopologySwitch GetTopologySwitch(IRT_PlanningOutput outputFile, IRT_PlanningOutputSwitch irtSwitch)
        {

            // String.Equals compares ordinally and case-sensitively, and the first topology switch
            // with the name wins, so later duplicates are ignored.
            foreach (IRT_PlanningOutputTopologySwitch topologySwitch in outputFile.Topology.Switches)
            {
                if (irtSwitch.Name.Equals(topologySwitch.Name))
                {
                    return topologySwitch;
                }
            }
            return null;
        }

        /// <summary>
        /// Linear scan over all messages, returning the first whose MsgId equals msgID, or null
        /// when none does.
        /// </summary>
        private IRT_PlanningOutputMessage FindMessage(IRT_PlanningOutput outputFile, int msgID)
        {
            foreach (IRT_PlanningOutputMessage message in outputFile.Messages)
            {
                if (message.MsgId == msgID)
                {
                    return message;
                }
            }

            return null;
        }

        /// <summary>
        /// When no switch type is found, the returned object keeps its default NumberOfPorts and
        /// PortDelays. Otherwise it holds one delay entry per type port, in the type's port order.
        /// </summary>
        private IRTGlobalData MapToGlobalData(IRT_PlanningOutput outputFile, IRT_PlanningOutputSwitch irtSwitch)
        {
            IRTGlobalData globalData = new IRTGlobalData();

            IRT_PlanningOutputSwitchType switchType = GetSwitchType(outputFile, irtSwitch);


            if (switchType != null)
            {
                // GetLength(0) is the length of the Ports array, so NumberOfPorts always equals
                // the number of PortDelays entries added below.
                globalData.NumberOfPorts = (uint)switchType.Ports.GetLength(0);

                globalData.PortDelays = new List<MaxPortDelay>();

                foreach (IRT_PlanningOutputSwitchTypePort port in switchType.Ports)
                {
                    MaxPortDelay maxPortDelay = new MaxPortDelay();
                    maxPortDelay.MaxPortRxDelay = port.RxDelay;
                    maxPortDelay.MaxPortTxDelay = port.TxDelay;
                    // The line delay comes from this switch's own RxPort with the same Nr as the
                    // type port, so the type's port numbering and the switch's port numbering must
                    // agree.
                    maxPortDelay.MaxLineRxDelay = GetMaxLineRxDelay(irtSwitch, port);
                    // The same fixed YellowTime is written for every port.
                    maxPortDelay.YellowTime = 125000;
                    globalData.PortDelays.Add(maxPortDelay);
                }
            }
            return globalData;
        }

        /// <summary>
        /// Produces received frames first, grouped by RxPort and then by message order within each
        /// port. Locally sent frames follow. Length, reduction and phase come from the matching
        /// global message.
        /// </summary>
        private List<IRTFrameData> MapToFrameData(IRT_PlanningOutput outputFile, IRT_PlanningOutputSwitch irtSwitch)
        {
            List<IRTFrameData> listOfFrameData = new List<IRTFrameData>();

            foreach (IRT_PlanningOutputSwitchRxPort rxPort in irtSwitch.RxPort)
            {
                foreach (IRT_PlanningOutputSwitchRxPortMsg msg in rxPort.Msg)
                {
                    IRTFrameData frameData = new IRTFrameData();
                    frameData.TxPortGroup = new TxPortGroup();

                    // Search in Messages for corresponding Message infos:
                    IRT_PlanningOutputMessage outputMessage = FindMessage(outputFile, msg.MsgId);

                    frameData.FrameSendOffset = msg.Time;
                    frameData.DataLength = outputMessage.Length;
                    frameData.ReductionRatio = outputMessage.Reduction;
                    frameData.Phase = outputMessage.Phase;
                    frameData.FrameID = (ushort)msg.MsgId;
                    frameData.EtherType = 0x8892; 
                    // Receive ports are stored as Nr + 1, keeping 0 free for locally originated
                    // frames (see the TxLocal loop). For example, Nr 0 becomes RxPort 1.
                    frameData.RxPort = (ushort)(rxPort.Nr + 1);
                    frameData.FrameDetails = 0;

                    /*** TxPortGroup ***/
                    frameData.TxPortGroup.NumberOfTxPortGroups = 1;
                    // Exactly one port-group byte is used, and it holds a single-bit mask.
                    frameData.TxPortGroup.TxPortGroupArray = new byte[frameData.TxPortGroup.NumberOfTxPortGroups];

                    // local
                    if (msg.Local == true)
                    {
                        // bit 0 = local
                        frameData.TxPortGroup.TxPortGroupArray[0] = 0x01;
                    }
                    // on port
                    else
                    {
                        int port = msg.TxPorts + 1; // +1 : bit 0 is for local, port-numbers start at 1
                        // Example: TxPorts 1 gives port 2, so the mask is 0x01 << 2 = 0x04, which
                        // is bit 2 and leaves bit 0 for local delivery.
                        frameData.TxPortGroup.TxPortGroupArray[0] = (byte)(0x01 << port);

                    }
                    /*********************/

                    listOfFrameData.Add(frameData);
                }

            }

            // Frames the switch sends itself have no receive port and are always sent on a port,
            // never delivered locally.
            foreach (IRT_PlanningOutputSwitchMsg localMsg in irtSwitch.TxLocal)
            {

                IRTFrameData frameData = new IRTFrameData();
                frameData.TxPortGroup = new TxPortGroup();

                // Search in Messages for corresponding Message infos:
                IRT_PlanningOutputMessage outputMessage = FindMessage(outputFile, localMsg.MsgId);

                frameData.FrameSendOffset = localMsg.Time;
                frameData.DataLength = outputMessage.Length;
                frameData.ReductionRatio = outputMessage.Reduction;
                frameData.Phase = outputMessage.Phase;
                frameData.FrameID = (ushort)localMsg.MsgId;
                frameData.EtherType = 0x8892;
                frameData.RxPort = 0; // local RX 
                frameData.FrameDetails = 0;

                /*** TxPortGroup ***/
                frameData.TxPortGroup.NumberOfTxPortGroups = 1;
                frameData.TxPortGroup.TxPortGroupArray = new byte[frameData.TxPortGroup.NumberOfTxPortGroups];

                // on port
                int port = localMsg.TxPorts + 1; // +1 : bit 0 is for local, port-numbers start at 1
                // Same mask rule as for forwarded frames: TxPorts 0 gives bit 1, 0x02.
                frameData.TxPortGroup.TxPortGroupArray[0] = (byte)(0x01 << port);

                /*********************/

                listOfFrameData.Add(frameData);
            }

            return listOfFrameData;
        }

        /// <summary>
        /// Computes the lowest and highest frame ID over all received and locally sent messages,
        /// then builds the per-port red period assignments.
        /// </summary>
        private IRTBeginEndData MapToBeginEndData(IRT_PlanningOutput outputFile, IRT_PlanningOutputSwitch irtSwitch)
        {
            IRTBeginEndData beginEndData = new IRTBeginEndData();

            // Find min. PDU Nr
            foreach (IRT_PlanningOutputSwitchRxPort rxPort in irtSwitch.RxPort)
            {
                foreach (IRT_PlanningOutputSwitchRxPortMsg msg in rxPort.Msg)
                {
                    // for first: set this message to begin
                    if (beginEndData.StartOfRedFrameID == 0 || msg.MsgId < beginEndData.StartOfRedFrameID)
                    {
                        // 0 serves as "not set yet", so the first message always wins. Example:
                        // IDs 5, 3, 9 give start 3 and end 9. A MsgId of 0 cannot be told apart
                        // from "not set".
                        beginEndData.StartOfRedFrameID = (ushort)msg.MsgId;
                    }

                    // for last: set this message to end
                    if (beginEndData.EndOfRedFrameID == 0 || msg.MsgId > beginEndData.EndOfRedFrameID)
                    {
                        beginEndData.EndOfRedFrameID = (ushort)msg.MsgId;
                    }
                }
            }

            // search in local too
            foreach (IRT_PlanningOutputSwitchMsg localMsg in irtSwitch.TxLocal)
            {
                // for first: set this message to begin
                if (beginEndData.StartOfRedFrameID == 0 || localMsg.MsgId < beginEndData.StartOfRedFrameID)
                {
                    beginEndData.StartOfRedFrameID = (ushort)localMsg.MsgId;
                }

                // for last: set this message to end
                if (beginEndData.EndOfRedFrameID == 0 || localMsg.MsgId > beginEndData.EndOfRedFrameID)
                {
                    beginEndData.EndOfRedFrameID = (ushort)localMsg.MsgId;
                }
            }


            /*** Red begin end group ***/

            beginEndData.RedBeginEndGroup = new List<Port>();

            // One Port entry per port in RedBeginEndGroup. Each entry collects its Rx and Tx
            // period groups into assignment groups keyed by the group Nr.
            foreach (IRT_PlanningOutputSwitchPort switchPort in irtSwitch.RedBeginEndGroup)
            {
                Port port = new Port();
                port.PortNr = (ushort)switchPort.Nr;

                // create lists
                List<BeginEndAssignmentGroup> tmpBeginEndGroups = new List<BeginEndAssignmentGroup>();
                List<BeginEndAssignment> rxBeginEndsTmp = new List<BeginEndAssignment>();
                List<BeginEndAssignment> txBeginEndsTmp;

                // Rx period groups
                foreach (IRT_PlanningOutputSwitchPortRxPeriodGroup rxPeriodGroup in switchPort.RxPeriodGroup)
                {
                    BeginEndAssignment rxBeginEnd = new BeginEndAssignment();
                    rxBeginEnd.RedOrangePeriodBegin = rxPeriodGroup.Start;
                    rxBeginEnd.OrangePeriodBegin = rxPeriodGroup.End;
                    // Orange and green both start at End, so the mapped orange period has zero
                    // length and green follows red/orange directly.
                    rxBeginEnd.GreenPeriodBegin = rxPeriodGroup.End;
                    // The Phase text is parsed into numbers. On a parse error the bitmap stays 0,
                    // meaning no phases.
                    ushort[] phases = ParamUtil.CreateNumericArray<ushort>(rxPeriodGroup.Phase, out bool isErrorcase);

                    // set bitmap
                    uint rxPhasesBitmap = 0;
                    if (!isErrorcase)
                    {
                        foreach (var item in phases)
                        {
                            if (item > 0 && item <= 16)
                            {
                                // Phase n sets bit n-1, and values outside 1..16 are skipped.
                                // Example: phases 1 and 3 give 0b101 = 5.
                                rxPhasesBitmap |= (uint)(1 << (item - 1));
                            }
                        }
                    }
                    rxBeginEnd.Phases = rxPhasesBitmap;

                    rxBeginEndsTmp.Add(rxBeginEnd);

                    // find if nr is already in list
                    var tmpGroup = tmpBeginEndGroups.Find(x => x.Nr == rxPeriodGroup.Nr);

                    // if not create new one
                    if (tmpGroup == null)
                    {
                        // An Rx and a Tx period group with the same Nr share one assignment group.
                        // A later Rx entry with an already seen Nr overwrites the earlier Rx
                        // assignment.
                        tmpGroup = new BeginEndAssignmentGroup();
                        tmpGroup.Nr = (ushort)rxPeriodGroup.Nr;
                        tmpBeginEndGroups.Add(tmpGroup);
                    }

                    // set new begin end to group
                    tmpGroup.RxBeginEndAssignment = rxBeginEnd;
                }

                // Tx period groups
                txBeginEndsTmp = new List<BeginEndAssignment>();
                foreach (IRT_PlanningOutputSwitchPortTxPeriodGroup txPeriodGroup in switchPort.TxPeriodGroup)
                {
                    BeginEndAssignment txBeginEnd = new BeginEndAssignment();
                    txBeginEnd.RedOrangePeriodBegin = txPeriodGroup.Start;
                    txBeginEnd.OrangePeriodBegin = txPeriodGroup.End;
                    txBeginEnd.GreenPeriodBegin = txPeriodGroup.End;
                    // Phases are parsed and turned into a bitmap exactly as for the Rx groups
                    // above.
                    ushort[] phases = ParamUtil.CreateNumericArray<ushort>(txPeriodGroup.Phase, out bool isErrorcase);
                    uint txPhasesBitMap = 0;
                    if (!isErrorcase)
                    {
                        foreach (var item in phases)
                        {
                            if (item > 0 && item <= 16)
                            {
                                txPhasesBitMap |= (uint)(1 << (item - 1));
                            }
                        }
                    }
                    txBeginEnd.Phases = txPhasesBitMap;
                    txBeginEndsTmp.Add(txBeginEnd);

                    // find corresponding group
                    var tmpGroup = tmpBeginEndGroups.Find(x => x.Nr == txPeriodGroup.Nr);

                    // if not create new one
                    if (tmpGroup == null)
                    {
                        tmpGroup = new BeginEndAssignmentGroup();
                        tmpGroup.Nr = (ushort)txPeriodGroup.Nr;
                        tmpBeginEndGroups.Add(tmpGroup);
                    }

                    // The Tx assignment joins the group created by a matching Rx Nr. If there is
                    // none, the group holds only a Tx assignment.
                    tmpGroup.TxBeginEndAssignment = txBeginEnd;


                }

                // The count is the number of distinct Nr values across both Rx and Tx period
                // groups of this port.
                port.NumberOfAssignments = (ushort)tmpBeginEndGroups.Count;
                port.BeginEndAssignments = tmpBeginEndGroups;

                beginEndData.RedBeginEndGroup.Add(port);
            }
            /***************************/

            return beginEndData;
        }

        /// <summary>
        /// Returns the largest phase number parsed from any Rx period group of the port, or 0 when
        /// the port has no such groups. Enumerable.Max throws if a Phase parses to an empty array.
        /// </summary>
        private ushort GetMaxPhase(IRT_PlanningOutputSwitchPort port)
        {
            ushort maxPhase = 0;

            foreach (IRT_PlanningOutputSwitchPortRxPeriodGroup rxPeriodGroups in port.RxPeriodGroup)
            {
                ushort[] phaseNrs = ParamUtil.CreateNumericArray<ushort>(rxPeriodGroups.Phase, out bool isErrorCase);
                ushort maxPhaseNr = phaseNrs.Max(); 
                if (maxPhaseNr > maxPhase)
                {
                    maxPhase = maxPhaseNr;
                }
            }
            return maxPhase;
        }


        /// <summary>
        /// Takes the LineRxDelay of the first switch RxPort whose Nr matches the type port. It
        /// returns 0 when the switch has no such port.
        /// </summary>
        private uint GetMaxLineRxDelay(IRT_PlanningOutputSwitch irtSwitch, IRT_PlanningOutputSwitchTypePort port)
        {
            uint lineRxDelay = 0;

            foreach (IRT_PlanningOutputSwitchRxPort rxport in irtSwitch.RxPort)
            {
                if (rxport.Nr == port.Nr)
                {
                    lineRxDelay = rxport.LineRxDelay.Delay;
                    break;
                }
            }
            return lineRxDelay;
        }

        /// <summary>
        /// The document from the last InterpretOutputFile call, or the empty instance from the
        /// constructor if nothing has been read.
        /// </summary>
        public IRT_PlanningOutput IRTPlanningOutput
        {
            get
            {
                return this.outputXML;
            }
        }

        /// <summary>
        /// Set before InterpretOutputFile to read a specific file. Setting it back to an empty
        /// string restores the temp-folder default on the next read.
        /// </summary>
        public String OutputFilePath
        {
            get
            {
                return this.outputFilePath;

            }
            set
            {
                this.outputFilePath = value;
            }
        }
    }
}
