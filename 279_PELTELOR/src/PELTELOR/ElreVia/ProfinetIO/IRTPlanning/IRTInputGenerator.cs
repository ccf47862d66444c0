/*
 * Builds the input document for the IRT planner from a list of IRTSlaveData and a MasterConfig,
 * and saves it as XML. GenerateInputXML does the work in a fixed order: fixed name, debug and
 * global settings first, then switch types and topology, then messages, and finally serialization
 * to InputFilePath. All steps fill one shared inputXML object and read the same irtDatas list. The
 * master picks the controller slave with the matching station name, and that slave's reduction is
 * left out of the global list. Without slaves or a master, no file is written and an empty
 * planning object is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ProfinetIRTInput =  PELTELOR.ElreVia.ProfinetIO.ProfinetIRTInputV3;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.Utilities;
using System.Xml;
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.ProfinetIO.IRTPlanning
{
    class IRTInputGenerator
    {
      /// <summary>
      /// Slave descriptions, including the controller's own entry. The constructors store the
      /// caller's list reference, so changes to that list show up in later generation.
      /// </summary>
      private List<IRTSlaveData> irtDatas;
      private string inputFilePath;
      /// <summary>
      /// Planning object filled by the Set and Create steps. It is set to null when generation is
      /// skipped, and IRTPlanningInputXML then replaces it with a fresh empty instance.
      /// </summary>
      private ProfinetIRTInput.IRT_PlanningInput inputXML;
      /// <summary>
      /// Only the third constructor sets this. With the other constructors it stays null, and
      /// GenerateInputXML returns before building anything.
      /// </summary>
      private readonly MasterConfig master;

      public IRTInputGenerator()
      {
         this.irtDatas = new List<IRTSlaveData>();
         this.inputXML = new ProfinetIRTInput.IRT_PlanningInput();
         this.inputFilePath = string.Empty;
      }

      public IRTInputGenerator(List<IRTSlaveData> irtDatas)
      {
         this.irtDatas = irtDatas;
         this.inputXML = new ProfinetIRTInput.IRT_PlanningInput();
         this.inputFilePath = string.Empty;
      }

      public IRTInputGenerator(List<IRTSlaveData> irtDatas, MasterConfig master)
      {
         this.irtDatas = irtDatas;
         this.inputXML = new ProfinetIRTInput.IRT_PlanningInput();
         this.inputFilePath = string.Empty;
         this.master = master;
      }

      public ProfinetIRTInput.IRT_PlanningInput GenerateInputXML()
      {
         try
         {
            // An empty path falls back to input.xml in the temp folder, and the chosen path is
            // stored so later calls reuse it.
            if(InputFilePath == string.Empty)
            {
               InputFilePath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "input.xml");
            }
            // Because inputXML is nulled before returning through IRTPlanningInputXML, the caller
            // gets a new empty object rather than null, and no file is written.
            if(irtDatas.Count == 0 || master == null)
            { 
            inputXML = null;
            return IRTPlanningInputXML;
            }
            inputXML.Name = "1";
            inputXML.Description = "ELREVIA PN IRT Planning";
            SetDebugInfo();
            // SetGlobals must come after the master check, because GetReductions reads
            // master.StationName. SetTopology fills SwitchTypes before the topology switches that
            // refer to them by name.
            SetGlobals();
            SetTopology();
            inputXML.Messages = CreateMessages().ToArray();

            // The file is written only after every section is filled, so it matches the returned
            // object.
            WriteToXMLFile(); 
         }
         catch (Exception e)
         {
            throw e;
         }
         return IRTPlanningInputXML;
      }



      #region Create Input XML
      /// <summary>
      /// Switches on the planner's debug outputs; these flags are fixed and do not depend on the
      /// slave data.
      /// </summary>
      private void SetDebugInfo()
      {
         if(inputXML != null)
         {
            inputXML.DebugInfo = new ProfinetIRTInput.IRT_PlanningInputDebugInfo();
            inputXML.DebugInfo.ShowDuration = true;
            inputXML.DebugInfo.ShowRxPort = true;
            inputXML.DebugInfo.ShowTxPort = true;
            inputXML.DebugInfo.ShowLocalPeriod = true;
            inputXML.DebugInfo.ShowRxPeriod = true;
            inputXML.DebugInfo.ShowTxPeriod = true;
            inputXML.DebugInfo.ShowTxRxPeriod = true;
            inputXML.DebugInfo.ShowPortSummary = true;
            inputXML.DebugInfo.ShowSwitchSummary = true;
            inputXML.DebugInfo.ShowPhaseSummary = true;
            inputXML.DebugInfo.ShowPathSummary = true;
         }
      }

      /// <summary>
      /// Writes fixed timing and frame constants; only Reductions and MaxPhases come from the
      /// slaves.
      /// </summary>
      private void SetGlobals()
      {
         if (inputXML != null)
         {
            inputXML.Globals = new ProfinetIRTInput.IRT_PlanningInputGlobals();
            inputXML.Globals.ByteLengthFactor = 80;
            inputXML.Globals.FramePreamble = 8;
            inputXML.Globals.FrameHeader = 16;
            inputXML.Globals.FrameTrailer = 8;
            inputXML.Globals.RedShift = false;
            inputXML.Globals.RedShiftTxOffset = 8690;
            inputXML.Globals.MaxTimeLag = 6880;
            inputXML.Globals.MinInterLsduGap = 1120;
            inputXML.Globals.StartAlignedBorder = true;
            inputXML.Globals.AdaptTimeLag = true;
            inputXML.Globals.ShortestPaths = false;
            inputXML.Globals.ShareEdges = "Always";
            inputXML.Globals.AdditionalLinkDelay = 1000;
            inputXML.Globals.FrameMinDataLength = 40;
            inputXML.Globals.SFFrameAppendix = 6;
            inputXML.Globals.SFCRC16 = 2;
            inputXML.Globals.SFEndDelimiter = 2;
            inputXML.Globals.StartTime = 5000;
            inputXML.Globals.ReportResourceConflicts = false;
            // For example, non-controller ratios 4, 2, 4 give the sorted distinct set 2, 4,
            // written as "2,4". MaxPhases receives the same string.
            inputXML.Globals.Reductions = CreateValueList(GetReductions());
            inputXML.Globals.MaxPhases = inputXML.Globals.Reductions;
            inputXML.Globals.MaxTxRxTime = 1000000;
         }
      }

      /// <summary>
      /// Joins the values with commas and no spaces, so 1, 2, 8 becomes "1,2,8". An empty array
      /// gives an empty string, and a single value gets no comma.
      /// </summary>
      internal static string CreateValueList<T>(T[] data) where T : IConvertible
      {
         StringBuilder builder = new StringBuilder();
         string format;
         for (int i = 0; i < data.Length; i++)
         {
            format = "{0}";
            builder.AppendFormat(format, data[i]);
            if (i < data.Length - 1)
            {
               builder.Append(",");
            }
         }
         return builder.ToString();
      }

      /// <summary>
      /// Builds the switch types first, then one topology switch per slave carrying its station
      /// name, switch type name and bridge delay, then the links between them. X and Y are always
      /// 0.
      /// </summary>
      private void SetTopology()
      {
         if (inputXML != null)
         {
            inputXML.SwitchTypes = CreateSwitchTypes().ToArray();
            inputXML.Topology = new  ProfinetIRTInput.IRT_PlanningInputTopology();

            List<ProfinetIRTInput.IRT_PlanningInputTopologySwitch> topSwitchList = new List<ProfinetIRTInput.IRT_PlanningInputTopologySwitch>();
            foreach(IRTSlaveData data in irtDatas)
            {
               ProfinetIRTInput.IRT_PlanningInputTopologySwitch topSwitch = new ProfinetIRTInput.IRT_PlanningInputTopologySwitch();
               topSwitch = new ProfinetIRTInput.IRT_PlanningInputTopologySwitch();
               topSwitch.Name = data.StationName;
               topSwitch.Type = data.switchType;
               topSwitch.X = 0;
               topSwitch.Y = 0;
               // Relative forwarding devices get 100 added to their bridge delay, so 500 becomes
               // 600. The sum is cast back to ushort, so it wraps if it exceeds 65535.
               ushort bridgeDelay = data.ForwardingModeRelative ? (ushort)(data.MaxBridgeDelay + 100) : data.MaxBridgeDelay;
               topSwitch.BridgeDelay = bridgeDelay;
               topSwitchList.Add(topSwitch);
            }
            inputXML.Topology.Switches = topSwitchList.ToArray();
            inputXML.Topology.Links = CreateLinkList().ToArray();
         }
      }

      /// <summary>
      /// Produces one message per direction that carries data: a device's input goes from the
      /// device to the controller, and its output from the controller to the device. If no slave
      /// matches the master's station name, the list is empty.
      /// </summary>
      private List<ProfinetIRTInput.IRT_PlanningInputMessage> CreateMessages()
      {
         List<ProfinetIRTInput.IRT_PlanningInputMessage> messageList = new List<ProfinetIRTInput.IRT_PlanningInputMessage>();
         IRTSlaveData controllerData = FindController();
         if (irtDatas != null && controllerData != null)
         {
            ProfinetIRTInput.IRT_PlanningInputMessage inputData;
            foreach (IRTSlaveData data in irtDatas)
            {
               // A device with zero input or output length gets no message for that direction.
               if (data.inputLen > 0)
               {
                  //INPUT
                  inputData = new ProfinetIRTInput.IRT_PlanningInputMessage();
                  inputData.ShareEdges = false;
                  // Reduction, phase and length are narrowed to byte, so values above 255 keep
                  // only their low eight bits.
                  inputData.Reduction = (byte)data.ReductionRatio;
                  inputData.Phase = (byte)data.Phase;
                  // Input message ids are 0x100 plus inputID, so inputID 3 gives 0x103.
                  inputData.MsgId = 0x100 + data.inputID;
                  inputData.RedundantMsgId = -1;
                  inputData.Length = (byte)data.inputLen;
                  inputData.Sender = new ProfinetIRTInput.IRT_PlanningInputMessageSender();
                  inputData.Sender.Switch = data.StationName;
                  inputData.Receiver = new ProfinetIRTInput.IRT_PlanningInputMessageReceiver();
                  inputData.Receiver.Switch = controllerData.StationName;
                  messageList.Add(inputData);

               }
               if (data.outputLen > 0)
               {
                  ProfinetIRTInput.IRT_PlanningInputMessage outputData = new ProfinetIRTInput.IRT_PlanningInputMessage();
                  outputData.ShareEdges = false;
                  outputData.Reduction = (byte)data.ReductionRatio;
                  outputData.Phase = (byte)data.Phase;
                  // The output id also uses inputID, offset by 0x200, so inputID 3 yields 0x203
                  // alongside input id 0x103.
                  outputData.MsgId = 0x200 + data.inputID;
                  outputData.RedundantMsgId = -1;
                  outputData.Length = (byte)data.outputLen;
                  outputData.Sender = new ProfinetIRTInput.IRT_PlanningInputMessageSender();
                  outputData.Sender.Switch = controllerData.StationName;
                  outputData.Receiver = new ProfinetIRTInput.IRT_PlanningInputMessageReceiver();
                  outputData.Receiver.Switch = data.StationName;
                  messageList.Add(outputData);
               }
            }
         }
         return messageList;
      }

      /// <summary>
      /// Emits each cable once, written with 0-based ports as "Station,Port". For example, port 2
      /// of station A cabled to port 1 of station B gives From "A,1" and To "B,0".
      /// </summary>
      private List<ProfinetIRTInput.IRT_PlanningInputTopologyLink> CreateLinkList()
      {
         List<ProfinetIRTInput.IRT_PlanningInputTopologyLink> linkData = new List<ProfinetIRTInput.IRT_PlanningInputTopologyLink>();
         if (irtDatas != null)
         {
            List<IRTPortData> processed = new List<IRTPortData>();
            
            foreach (IRTSlaveData data in irtDatas)
            {
               foreach (IRTPortData port in data.ports)
               {
                  // A port with no peer name, or a station with no name, produces no link. A port
                  // already in processed is the far end of a link that was already emitted.
                  if(!processed.Contains(port) && !string.IsNullOrEmpty(data.StationName) && !string.IsNullOrEmpty(port.PeerStationName)) 
                  { 
                     ProfinetIRTInput.IRT_PlanningInputTopologyLink inputData = new ProfinetIRTInput.IRT_PlanningInputTopologyLink();
                     inputData.From = data.StationName + "," + (port.PortNr-1).ToString();
                     inputData.To = port.PeerStationName + "," + (port.PeerPortNr-1).ToString();
                     inputData.LinkDelay = port.CableDelay;
                     // The peer is looked up ignoring case, and its matching port is marked so the
                     // reverse direction is skipped when the loop reaches that device. A peer
                     // missing from the list still gets a link, but nothing is marked.
                     IRTSlaveData peer = irtDatas.Find(x => string.Equals(x.StationName, port.PeerStationName, StringComparison.InvariantCultureIgnoreCase));
                     if (peer != null)
                     {
                        IRTPortData peerPort = peer.ports.Find(x => x.PortNr == port.PeerPortNr);
                        if(peerPort != null)
                        {
                           processed.Add(peerPort);
                        }
                     }
                     linkData.Add(inputData);
                  }
               }
            }
         }
         return linkData;
      }
      #endregion
      #region Create Switch Types
      /// <summary>
      /// Creates one switch type per distinct switchType name, compared ignoring case. The first
      /// slave with a given name supplies the forwarding mode and port delays; later slaves sharing
      /// that name add nothing.
      /// </summary>
      private List<ProfinetIRTInput.IRT_PlanningInputSwitchType> CreateSwitchTypes()
      {
         List<ProfinetIRTInput.IRT_PlanningInputSwitchType> switchList = new List<ProfinetIRTInput.IRT_PlanningInputSwitchType>();
         if (inputXML != null)
         {
            

            foreach (IRTSlaveData slave in irtDatas)
            {
               if (slave != null && switchList.Find(x => string.Equals(x.Name, slave.switchType, StringComparison.InvariantCultureIgnoreCase)) == null)
               {
                  ProfinetIRTInput.IRT_PlanningInputSwitchType type = new ProfinetIRTInput.IRT_PlanningInputSwitchType();
                  type.Name = slave.switchType;
                  type.ForwardingMode = slave.ForwardingModeRelative ? "Relative" : "Absolute";
                  type.MaxBufferTime = 0;
                  type.AdditionalLsduGap = 0;
                  type.AdditionalReductionGap = 0;
                  type.Proxy = false;
                  type.ERTEC400Sync = false;
                  type.MaxDfpFeed = 0;
                  type.PeerToPeerJitter = 0;
                  type.SFCRC16 = false;
                  List<ProfinetIRTInput.IRT_PlanningInputSwitchTypePort> ports = new List<ProfinetIRTInput.IRT_PlanningInputSwitchTypePort>();
                  foreach (IRTPortData portdata in slave.ports)
                  {
                     ProfinetIRTInput.IRT_PlanningInputSwitchTypePort port = new ProfinetIRTInput.IRT_PlanningInputSwitchTypePort();
                     // Port numbers are 1-based in the slave data and written 0-based, matching
                     // the link notation.
                     port.Nr = (byte)(portdata.PortNr - 1);
                     port.RxDelay = portdata.RxDelay;
                     port.TxDelay = portdata.TxDelay;
                     ports.Add(port);
                  }
                  type.Ports = ports.ToArray();
                  switchList.Add(type);
               }
            }
         }
         return switchList;
      }

      /// <summary>
      /// Looks up a type by name, ignoring case, among the switch types already stored on inputXML.
      /// It finds nothing until SetTopology has run and returns null when there is no match.
      /// </summary>
      private ProfinetIRTInput.IRT_PlanningInputSwitchType GetSwitchType(IRTSlaveData slaveData)
      {
         if (inputXML.SwitchTypes != null)
         {
            foreach(ProfinetIRTInput.IRT_PlanningInputSwitchType type in inputXML.SwitchTypes)
            {
               if(string.Equals(type.Name, slaveData.switchType, StringComparison.InvariantCultureIgnoreCase)) 
               { 
                  return type;
               }
            }
         }
         return null;
      }

      #endregion
      #region Get Specific Data

      /// <summary>
      /// The controller is the first slave whose station name equals the master's, ignoring case.
      /// Returns null when there is no master or no match.
      /// </summary>
      private IRTSlaveData FindController()
      {
         if (master != null)
         {
            return irtDatas.Find(x => string.Equals(x.StationName, master.StationName, StringComparison.InvariantCultureIgnoreCase));
         }
         return null;
      }


      /// <summary>
      /// Returns the largest Phase among the slaves, or 0 for a null or empty list.
      /// </summary>
      private UInt16 GetMaxPhase()
      {
         UInt16 phase = 0;
         if (irtDatas != null)
         {
            foreach (IRTSlaveData data in irtDatas)
            {
               if(data.Phase > phase)
               {
                  phase = data.Phase;
               }
            }
         } 
         return phase;
      }

      /// <summary>
      /// Collects each distinct ReductionRatio except the controller's, sorted ascending. It reads
      /// master.StationName, so master must be set.
      /// </summary>
      private UInt16[] GetReductions()
      {
         List<UInt16> reductions = new List<UInt16>();
         if (irtDatas != null)
         {
            foreach (IRTSlaveData data in irtDatas)
            {
               if (!string.Equals(data.StationName, master.StationName, StringComparison.InvariantCultureIgnoreCase) && !reductions.Contains(data.ReductionRatio))
               {
                  reductions.Add(data.ReductionRatio);
               }
            }
         }
         reductions.Sort();
         return reductions.ToArray();
      }

      #endregion

      #region XML I/O

      /// <summary>
      /// Serializes inputXML to inputFilePath with two-space indentation, CRLF line ends, no XML
      /// declaration, and UTF-8 without a byte order mark.
      /// </summary>
      private void WriteToXMLFile()
      {
         try
         { 
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.IndentChars = ("  ");
            settings.NewLineChars = ("\r\n");
            settings.OmitXmlDeclaration = true;
            Encoding enc = new UTF8Encoding(false);
            settings.Encoding = enc;
            using (AuthFileStream authFile = AuthFile.OpenWrite(inputFilePath)) 
            { 
               using (XmlWriter writer = XmlWriter.Create(authFile, settings))
               {
                  if (writer != null)
                  {
                     XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                     // Mapping the empty prefix to the empty namespace stops XmlSerializer from
                     // adding the xsi and xsd namespace declarations to the root element.
                     ns.Add("", "");
                     XmlSerializer serializer = new XmlSerializer(typeof(ProfinetIRTInput.IRT_PlanningInput));
                     serializer.Serialize(writer, inputXML, ns);
                     // Adds a final line break after the root element, which the writer does not
                     // emit on its own.
                     writer.WriteRaw("\r\n");
                     writer.Flush();
                  }
                  else
                  {
                     inputXML = null;
                  }
               }
            } 
         }
         catch(ArgumentNullException e)
         { 
            throw e;
         }
         catch (Exception e2)
         {
            throw e2;
         }
      }

      #endregion
      #region Getter and Setter


      /// <summary>
      /// Replaces the slave list read by the next GenerateInputXML call.
      /// </summary>
      public List<IRTSlaveData> IRTData
      {
         get
         {
            return irtDatas;
         }
         set
         {
            irtDatas = value;
         }
      }

      /// <summary>
      /// An empty value makes GenerateInputXML choose input.xml in the temp folder.
      /// </summary>
      public string InputFilePath
      {
         get
         {
            return inputFilePath;
         }
         set
         {
            inputFilePath = value;
         }
      }

      /// <summary>
      /// Never returns null: a missing object is replaced by a new empty one, which is also stored.
      /// </summary>
      public ProfinetIRTInput.IRT_PlanningInput IRTPlanningInputXML
      {
         get
         {
            if (inputXML == null)
            {
               inputXML = new ProfinetIRTInput.IRT_PlanningInput();
            }
            return inputXML;
         }
      }

      #endregion
   }
}
