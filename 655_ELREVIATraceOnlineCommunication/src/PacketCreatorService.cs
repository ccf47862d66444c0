/*
 * Creates a trace packet on the device over the online service and then registers its variables.
 * CreatePacket puts the packet's strings, cycle, buffer and flag values, an optional trigger block
 * and an optional condition block into one CREATE_PACKET request. AddVariableInfo encodes a
 * variable's address, name, type class and size, and is shared by the trigger, the condition and
 * each variable. When the reply carries a packet handle, each enabled variable goes out in its own
 * CREATE_VARIABLE request with that handle, followed by a COMPLETION request. Error codes other
 * than Ok are handed to ResultHandling.ThrowResultException.
 */
using System;
using System.Text;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;
using ELREVIA.TraceOnlineCommunication.Resources;

namespace ELREVIA.TraceOnlineCommunication
{
    public class PacketCreatorService
    {
        /// <summary>
        /// Tag ids written directly rather than taken from TraceOnlineManager; used only for the
        /// instance and offset of a MANAGERSEGMENT address.
        /// </summary>
        const int TAG_MANAGERINSTANCE = 68;
        const int TAG_MANAGEROFFSET = 70;

        readonly OnlineService _onlineService;

        /// <summary>
        /// Packet strings use TraceOnlineManager's encoding, whereas PacketManagementService
        /// encodes its names and file names with its own UTF-8 field.
        /// </summary>
        static Encoding STRING_ENCODING{get { return TraceOnlineManager.STRING_ENCODING;}}

        public PacketCreatorService(OnlineService onlineService)
        {
            _onlineService = onlineService;
        }

        public void CreatePacket(ITraceMgrPacket tracePacket)
        {
            // Reset first so that a failed creation leaves -1 in the packet instead of an older
            // handle.
            tracePacket.nPacketHandle = -1;

            ITaggedServiceWriter sw = _onlineService.CreateService((int)ServiceCommands.CREATE_PACKET);
            // After its text, each string tag is padded with zero fill bytes up to the tag's
            // alignment; the three string tags below follow the same pattern.
            var packetName = sw.AddDataTag(TraceOnlineManager.TAG_PACKETNAME, ContentAlignment.Align40);
            packetName.Write(tracePacket.stPacketName, STRING_ENCODING);
            packetName.AlignWithFillByte(0);

            var comment = sw.AddDataTag(TraceOnlineManager.TAG_COMMENT, ContentAlignment.Align40);
            comment.Write(tracePacket.stComment, STRING_ENCODING);
            comment.AlignWithFillByte(0);

            var applicationName = sw.AddDataTag(TraceOnlineManager.TAG_APPLICATIONNAME, ContentAlignment.Align40);
            applicationName.Write(tracePacket.stApplicationName, STRING_ENCODING);
            applicationName.AlignWithFillByte(0);

            var taskName = sw.AddDataTag(TraceOnlineManager.TAG_TASKNAME, ContentAlignment.Align40);
            taskName.Write(tracePacket.stTaskName, STRING_ENCODING);
            taskName.AlignWithFillByte(0);

            sw.AddDataTag(TraceOnlineManager.TAG_EVERYNCYCLE, ContentAlignment.Align40).Write(tracePacket.uiEveryNCycles);
            sw.AddDataTag(TraceOnlineManager.TAG_BUFFERENTRIES, ContentAlignment.Align40).Write(tracePacket.uiBufferEntries);
            // Flags are sent as a raw uint; the same flags decide below whether a condition block
            // is added.
            sw.AddDataTag(TraceOnlineManager.TAG_PACKETFLAGS, ContentAlignment.Align40).Write((uint)tracePacket.pfPacketFlags);

            // The trigger block goes in before the condition block; AddTrigger writes nothing
            // unless TRIGGERED is set.
            AddTrigger(sw, tracePacket);

            // The condition variable is encoded only when CONDITION is set; otherwise stCondition
            // and tmiCondition are ignored.
            if ((tracePacket.pfPacketFlags & PacketFlags.CONDITION) != 0)
            {
                var condition = sw.AddComplexTag(TraceOnlineManager.TAG_CONDITION);
                AddVariableInfo(condition, tracePacket.stCondition, tracePacket.tmiCondition);
            }

            IServiceReader result = _onlineService.ExecuteService(sw);
            // True only after a handle was received and the variables and completion were sent; a
            // reply with neither a handle nor a failing error code ends in ERROR.Failed.
            if (AddPacketTags(tracePacket, result))
                return;

            ResultHandling.ThrowResultException(ERROR.Failed);
        }

        /// <summary>
        /// Scans reply tags in order. An Ok error tag does not stop the scan, so a handle tag after
        /// it is still found. The first handle tag ends the scan at once, and later tags are not
        /// read.
        /// </summary>
        bool AddPacketTags(ITraceMgrPacket tracePacket, IServiceReader resultReader)
        {
            foreach (IServiceTagReader reader in resultReader)
            {
                switch (reader.TagId)
                {
                    case TraceOnlineManager.TAG_PACKETHANDLE:
                        tracePacket.nPacketHandle = reader.ReadInt();
                        // Variables need the handle just received, and completion is sent only
                        // after all of them are created.
                        AddVariables(tracePacket);
                        CompletePacket(tracePacket.nPacketHandle);
                        return true;
                    case TraceOnlineManager.TAG_ERROR:
                        ERROR riError = (ERROR)reader.ReadShort();
                        if (riError != ERROR.Ok)
                            ResultHandling.ThrowResultException(riError);
                        break;
                    default:
                        break;
                }
            }
            return false;
        }

        /// <summary>
        /// A variable that does not implement ITraceMgrVariable4 counts as enabled. Disabled
        /// variables are skipped entirely, so AddVariable never resets their nHandle to -1 and they
        /// keep whatever handle they held.
        /// </summary>
        void AddVariables(ITraceMgrPacket tracePacket)
        {
            foreach (ITraceMgrVariable variable in tracePacket.Variables)
            {
                bool enabled = true;
                var traceVariable3 = variable as ITraceMgrVariable4;
                if (traceVariable3 != null)
                    enabled = traceVariable3.Enabled;
                if (enabled)
                    AddVariable(tracePacket.nPacketHandle, variable);
            }
        }
        
        /// <summary>
        /// Writes the address flags, then the address fields those flags select, then name, type
        /// class and size for every flag combination. The first check tests bits and the next ones
        /// test exact equality, so order matters: SEGMENTRELATIVE with STLOCATIONADDRESS takes the
        /// first branch even with other bits set, while SINGLEADDRESS combined with any other bit
        /// misses the second.
        /// </summary>
        void AddVariableInfo(IComplexNodeWriter writer, string stName, ITraceMgrInfo tmi)
        {
            writer.AddDataTag(TraceOnlineManager.TAG_ADDRESSFLAGS, ContentAlignment.Align40).Write((uint)tmi.afAddressFlags);
            if ((tmi.afAddressFlags & AddressFlags.SEGMENTRELATIVE) != 0 && (tmi.afAddressFlags & AddressFlags.STLOCATIONADDRESS) != 0)
            {
                
                IDataNodeWriter s = writer.AddDataTag(TraceOnlineManager.TAG_USAREA, ContentAlignment.Align40);
                s.Write(tmi.usArea);
                s.AlignWithFillByte(0);
                writer.AddDataTag(TraceOnlineManager.TAG_UIOFFSET, ContentAlignment.Align40).Write(tmi.uiOffset);
            }
            else if (tmi.afAddressFlags == AddressFlags.SINGLEADDRESS)
                writer.AddDataTag(TraceOnlineManager.TAG_UIADDRESS, ContentAlignment.Align40).Write(tmi.uiAddress);
            else if (tmi.afAddressFlags == AddressFlags.APPLICATIONOBJECT_OFFSETADDRESS|| tmi.afAddressFlags == AddressFlags.APPLICATIONOBJECT_ADDRESS)
            {
                // uiParameterId is sent as the application object id; both application object flag
                // values send the same four fields.
                writer.AddDataTag(TraceOnlineManager.TAG_APPLICATIONOBJECTID, ContentAlignment.Align40).Write(tmi.uiParameterId);
                writer.AddDataTag(TraceOnlineManager.TAG_MODULETYPE, ContentAlignment.Align40).Write(tmi.uiModuleType);
                writer.AddDataTag(TraceOnlineManager.TAG_INSTANCE, ContentAlignment.Align40).Write(tmi.uiInstance);
                writer.AddDataTag(TraceOnlineManager.TAG_UIOFFSET, ContentAlignment.Align40).Write(tmi.uiOffset);
            }
            else if (tmi.afAddressFlags != AddressFlags.SEGMENTRELATIVE)
            {
                //Verwaltung
                if (tmi.afAddressFlags == AddressFlags.MANAGERSEGMENT)
                {
                    // For a manager segment, usArea is sent as the segment and uiAddress as the
                    // rule.
                    var segment = writer.AddDataTag(TraceOnlineManager.TAG_SEGMENT, ContentAlignment.Align40);
                    segment.Write(tmi.usArea);
                    segment.AlignWithFillByte(0);
                    writer.AddDataTag(TAG_MANAGERINSTANCE, ContentAlignment.Align40).Write(tmi.uiInstance);
                    var managedRule = writer.AddDataTag(TraceOnlineManager.TAG_MANAGERRULE, ContentAlignment.Align40);
                    // The ushort cast keeps only the low 16 bits in the default unchecked context,
                    // so a uiAddress of 65541 is sent as 5.
                    managedRule.Write((ushort)tmi.uiAddress);
                    managedRule.AlignWithFillByte(0);
                    writer.AddDataTag(TAG_MANAGEROFFSET, ContentAlignment.Align40).Write(tmi.uiOffset);
                }
                else if ((tmi.afAddressFlags & AddressFlags.SEGMENTRELATIVE) != 0 && (tmi.afAddressFlags& AddressFlags.MONITORINGSERVICE) != 0)
                {
                    // A hard cast, so an info object with the MONITORINGSERVICE bit that does not
                    // implement ITraceMgrInfo2 raises InvalidCastException. This bit is checked
                    // before MONITORING2BYTECODE, so with both bits set only the id is sent.
                    var tmiId= (ITraceMgrInfo2)tmi;
                    writer.AddDataTag(TraceOnlineManager.TAG_MONITORINGID, ContentAlignment.Align40).Write(tmiId.MonitoringService);
                }
                else if ((tmi.afAddressFlags & AddressFlags.SEGMENTRELATIVE) != 0 && (tmi.afAddressFlags & AddressFlags.MONITORING2BYTECODE) != 0)
                {
                    var tmi2bc = (ITraceMgrInfo3)tmi;
                    var data = tmi2bc.Monitoring2ByteCode.ToArr();
                    // The length goes in its own tag before the bytes; 10 bytes give a size tag of
                    // 10, then a 10-byte tag padded with zeros.
                    writer.AddDataTag(TraceOnlineManager.TAG_MONITORING2BYTECODESIZE, ContentAlignment.Align40).Write((uint)data.Length);
                    IDataNodeWriter arrayNodWriter=writer.AddDataTag(TraceOnlineManager.TAG_MONITORING2BYTECODE, ContentAlignment.Align40);
                    arrayNodWriter.Write(data);
                    arrayNodWriter.AlignWithFillByte(0);
                }
            }
            
            // Flags equal to exactly SEGMENTRELATIVE, or any combination no branch above matches,
            // reach this point with no address fields written.
            IDataNodeWriter name= writer.AddDataTag(TraceOnlineManager.TAG_VARIABLENAME, ContentAlignment.Align40);
            name.Write(stName, STRING_ENCODING);
            name.AlignWithFillByte(0);
            writer.AddDataTag(TraceOnlineManager.TAG_TYPECLASS, ContentAlignment.Align40).Write((uint)tmi.tcTypeClass);
            writer.AddDataTag(TraceOnlineManager.TAG_ITEMSIZE, ContentAlignment.Align40).Write(tmi.uiSize);
        }

       /// <summary>
       /// Inside one trigger tag it writes an optional level, the edge, either the trigger position
       /// or the post-trigger sample count, the flags, and the trigger variable's info.
       /// </summary>
       void AddTrigger(ITaggedServiceWriter sw, ITraceMgrPacket tracePacket)
        {
            if ((tracePacket.tfTriggerFlags & TriggerFlags.TRIGGERED) == 0)
                return;

            IComplexNodeWriter trigger = sw.AddComplexTag(TraceOnlineManager.TAG_TRIGGER);

            ITraceMgrPacket3 tp3 = tracePacket as ITraceMgrPacket3;
            // The level is written only for ITraceMgrPacket3 packets with a non-blank TriggerLevel
            // and a non-empty device guid; otherwise no level tag is sent and no error is raised.
            if (tp3 != null && tp3.TriggerLevel.Trim() != string.Empty && _onlineService.DeviceObjectGuid != Guid.Empty)
            {
                // The application guid is looked up from the device guid and the packet's
                // application name; an empty result raises OnlineManagerException naming that
                // application.
                var appGuid = ProjectHelper.GetApplicationGuid(_onlineService.DeviceObjectGuid, tp3.stApplicationName);
                if(appGuid== Guid.Empty)
                    throw new OnlineManagerException(string.Format(Strings.ErrInvalidAppName_1, tp3.stApplicationName)); 
                // The level text is converted to raw bytes for the trigger variable's type class;
                // a null result raises OnlineManagerException with the level text.
                var triggerLevelRaw = TriggerLevelService.GetTriggerLevelRawStatic(tp3.TriggerLevel, tp3.tmiTrigger.tcTypeClass,appGuid);
                if (triggerLevelRaw == null)
                    throw new OnlineManagerException(string.Format(Strings.ErrInvalidTriggerLevel_1, tp3.TriggerLevel)); 
                var triggerLevel = trigger.AddDataTag(TraceOnlineManager.TAG_TRIGGERLEVEL, ContentAlignment.Align40);
                    triggerLevel.Write(triggerLevelRaw);
                    triggerLevel.AlignWithFillByte(0);
                
            }
                
            var triggerEdge = trigger.AddDataTag(TraceOnlineManager.TAG_TRIGGEREDGE, ContentAlignment.Align40);
            triggerEdge.Write((byte)tracePacket.teTriggerEdge);
            triggerEdge.AlignWithFillByte(0);

            // Without POSTPONED the trigger position byte is sent. With POSTPONED, the
            // post-trigger sample count is sent only for ITraceMgrPacket3, so other packets send
            // neither.
            if ((tracePacket.tfTriggerFlags & TriggerFlags.POSTPONED) == 0)
            {
                var bTriggerPosW = trigger.AddDataTag(TraceOnlineManager.TAG_TRIGGERPOSITION, ContentAlignment.Align40);
                bTriggerPosW.Write(tracePacket.byTriggerPosition);
                bTriggerPosW.AlignWithFillByte(0);
            }
            else if (tp3 != null)
            {
                trigger.AddDataTag(TraceOnlineManager.TAG_POSTTRIGSAMPLES, ContentAlignment.Align40).Write(tp3.uiPostTriggerSamples);
            }

            trigger.AddDataTag(TraceOnlineManager.TAG_TRIGGERFLAGS, ContentAlignment.Align40).Write((uint)tracePacket.tfTriggerFlags);
            var triggerVar = trigger.AddComplexTag(TraceOnlineManager.TAG_VARIABLEINFO);
            AddVariableInfo(triggerVar, tracePacket.stTriggerVariable, tracePacket.tmiTrigger);
        }

        /// <summary>
        /// Sends one CREATE_VARIABLE request for an already created packet and stores the returned
        /// variable handle; nHandle stays -1 when the reply has neither a handle nor a failing
        /// error.
        /// </summary>
        void AddVariable(int nPacketHandle, ITraceMgrVariable traceVariable)
        {
            traceVariable.nHandle = -1;

            ITaggedServiceWriter sw = _onlineService.CreateService((int)ServiceCommands.CREATE_VARIABLE);

            sw.AddDataTag(TraceOnlineManager.TAG_PACKETHANDLE, ContentAlignment.Align40).Write(nPacketHandle);
            IComplexNodeWriter vi = sw.AddComplexTag(TraceOnlineManager.TAG_VARIABLEINFO);
            AddVariableInfo(vi, traceVariable.stVariableName, traceVariable.tmiVariableInfo);
            // Graph type and color are added to the same variable info tag that AddVariableInfo
            // just filled.
            vi.AddDataTag(TraceOnlineManager.TAG_TYPE, ContentAlignment.Align40).Write(traceVariable.nGraphType);
            vi.AddDataTag(TraceOnlineManager.TAG_COLOR, ContentAlignment.Align40).Write(traceVariable.nGraphColor);
           
            // Booleans are sent as bytes 1 or 0; this local is reset before reuse for the max
            // warning.
            byte bActivateWarning = 0;
            if (traceVariable.bActivateMinWarning)
                bActivateWarning = 1;


            IDataNodeWriter activateMinWarning= vi.AddDataTag(TraceOnlineManager.TAG_ACTIVATEMINWARNING, ContentAlignment.Align40);
            activateMinWarning.Write(bActivateWarning);
            activateMinWarning.AlignWithFillByte(0);
            
            
            bActivateWarning = 0;
            if (traceVariable.bActivateMaxWarning)
                bActivateWarning = 1;


            IDataNodeWriter activateMaxWarning= vi.AddDataTag(TraceOnlineManager.TAG_ACTIVATEMAXWARNING, ContentAlignment.Align40);
            activateMaxWarning.Write(bActivateWarning);
            activateMaxWarning.AlignWithFillByte(0);


            IDataNodeWriter yAxis = vi.AddDataTag(TraceOnlineManager.TAG_YAXIS, ContentAlignment.Align40);
            yAxis.Write((byte)traceVariable.nYAxis);
            yAxis.AlignWithFillByte(0);

            // Each warning area is assigned to the union's m_float and sent as its m_uint0 member.
            // The union is reused for the max area, so each assignment must come right before its
            // own write.
            Int64Union raw = Int64Union.Empty();
            raw.m_float = traceVariable.fMinWarningArea;
            vi.AddDataTag(TraceOnlineManager.TAG_MINWARNINGAREA, ContentAlignment.Align40).Write(raw.m_uint0);
            vi.AddDataTag(TraceOnlineManager.TAG_MINWARNINGCOLOR, ContentAlignment.Align40).Write(traceVariable.nMinColor);

            raw.m_float = traceVariable.fMaxWarningArea;
            vi.AddDataTag(TraceOnlineManager.TAG_MAXWARNINGAREA, ContentAlignment.Align40).Write(raw.m_uint0);
            vi.AddDataTag(TraceOnlineManager.TAG_MAXWARNINGCOLOR, ContentAlignment.Align40).Write(traceVariable.nMaxColor);

            IServiceReader result = _onlineService.ExecuteService(sw);
            foreach (IServiceTagReader reader in result)
            {
                switch (reader.TagId)
                {
                    // The first handle or error tag decides: a handle returns at once, while an Ok
                    // error returns with nHandle still -1 even if a handle tag follows.
                    case TraceOnlineManager.TAG_VARIABLEHANDLE:
                        traceVariable.nHandle = reader.ReadInt();
                        return;
                    case TraceOnlineManager.TAG_ERROR:
                        ERROR riError = (ERROR)reader.ReadShort();
                        if(riError == ERROR.Ok)
                            return;
                        ResultHandling.ThrowResultException(riError);
                        break;
                }
            }
        }

        /// <summary>
        /// Succeeds on an Ok error tag or on a reply with no error tag; the first error tag
        /// decides.
        /// </summary>
        void CompletePacket(int nPacketHandle)
        {
            ITaggedServiceWriter sw = _onlineService.CreateService((int)ServiceCommands.COMPLETION);
            sw.AddDataTag(TraceOnlineManager.TAG_PACKETHANDLE, ContentAlignment.Align40).Write(nPacketHandle);
            IServiceReader result = _onlineService.ExecuteService(sw);
            foreach (IServiceTagReader reader in result)
            {
                if (reader.TagId == TraceOnlineManager.TAG_ERROR)
                {
                    ERROR riError = (ERROR)reader.ReadShort();
                    if(riError == ERROR.Ok)
                        return;
                    ResultHandling.ThrowResultException(riError);
                }
            }
        }
    }
}
