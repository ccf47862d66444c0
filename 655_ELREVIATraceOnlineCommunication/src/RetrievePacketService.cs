/*
 * Builds a trace packet configuration object from a device's tagged response. RetrievePacketConfig
 * walks the top-level tags, filling packet fields directly and passing nested groups on. Variable
 * tags go to ReadVariable, the trigger group goes to ReadTrigger, and the condition and
 * trigger-variable info go to ReadVariableInfo. The raw trigger level bytes are held until every
 * tag has been read. They are then converted to IEC literal text using the trigger's type class
 * and the device's byte order. Variables are collected in arrival order and assigned to the packet
 * as an array at the end. A non-Ok result tag throws, and so does a variable that comes back null.
 */
using System;
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;
using ELREVIA.TraceOnlineCommunication.Resources;

namespace ELREVIA.TraceOnlineCommunication
{
    /// <summary><c>RetrievePacketService</c> provides a client service.
    /// The main function is to retrieve a trace packet configuration
    /// from the device.</summary>
    public class RetrievePacketService
    {
        private readonly OnlineService _onlineDevice;
        private readonly ITraceObjectFactory _traceObjectFactory;

        //ctor
        /// <summary>ctor</summary>
        public RetrievePacketService(OnlineService onlineDevice, ITraceObjectFactory traceObjectFactory)
        {
            this._onlineDevice = onlineDevice;
            _traceObjectFactory = traceObjectFactory;
        }

        /// <summary>
        /// Every string tag in this class is decoded with the encoding shared by
        /// TraceOnlineManager.
        /// </summary>
        private static Encoding STRING_ENCODING { get { return TraceOnlineManager.STRING_ENCODING; } }

        /// <summary>get the packet configuration data for a given trace packet.</summary>
        public ITraceMgrPacket RetrievePacketConfig(IServiceReader resultReader)
        {
            var tmp = _traceObjectFactory.CreateTraceMgrPacket();
            var vars = new LList<ITraceMgrVariable>();
            // Starts empty, so a response without a trigger group produces an empty trigger level
            // string.
            byte[] rawTriggerLevel = new byte[] { };

            foreach (IServiceTagReader readerTags in resultReader)
            {
                switch (readerTags.TagId)
                {
                    case 0x0010:
                        tmp.stPacketName = readerTags.ReadString(STRING_ENCODING);
                        break;
                    case 0x0011:
                        tmp.stApplicationName = readerTags.ReadString(STRING_ENCODING);
                        break;
                    case 0x0012:
                        tmp.stTaskName = readerTags.ReadString(STRING_ENCODING);
                        break;
                    case 0x0016:
                        tmp.stComment = readerTags.ReadString(STRING_ENCODING);
                        break;
                    case 0x0013:
                        tmp.uiEveryNCycles = readerTags.ReadUInt();
                        break;
                    case 0x0014:
                        tmp.uiBufferEntries = readerTags.ReadUInt();
                        break;
                    case 0x0015:
                        tmp.pfPacketFlags = (PacketFlags)readerTags.ReadUInt();
                        break;
                    case 0x0086:
                        // The level is kept raw here because converting it needs the trigger type
                        // class, which is read within the same trigger group.
                        rawTriggerLevel = ReadTrigger(readerTags, tmp);
                        break;
                    case 0x0085:
                        {
                            var triggerCond = ReadVariableInfo(readerTags, tmp.tmiCondition);
                            tmp.stCondition = triggerCond;
                        }
                        break;
                    case 0x0084: //variables
                        {
                            ITraceMgrVariable tmv = ReadVariable(readerTags);
                            // A null variable stops the whole retrieval with a Failed result
                            // exception rather than leaving a gap in the list.
                            if (tmv == null) ResultHandling.ThrowResultException(ERROR.Failed);
                            vars.Add(tmv);
                        }
                        break;
                    case 0xff7f: //result
                        {
                            var result = (ERROR)readerTags.ReadShort();
                            // This break only leaves the switch, so tags that arrive after an Ok
                            // result tag are still processed.
                            if (result == ERROR.Ok)
                            {
                                break;
                            }
                            // Any non-Ok code throws immediately and discards the partly filled
                            // packet.
                            ResultHandling.ThrowResultException(result);
                        }
                        break;
                }
            }

            //T2 TriggerLevel string
            var tmp2 = tmp as ITraceMgrPacket2;
            // Only packets that implement ITraceMgrPacket2 get a trigger level string. The
            // conversion runs after the loop, so the trigger type class is already set whatever
            // order the tags came in.
            if (tmp2 != null)
            {
                Guid gdDevObj = _onlineDevice.DeviceObjectGuid;
                tmp2.TriggerLevel = CvtTriggerLevel(rawTriggerLevel, tmp2.tmiTrigger.tcTypeClass, gdDevObj);
            }

            // The collected list is copied into a fixed array of the same count, keeping response
            // order.
            var varsArray = new ITraceMgrVariable[vars.Count];
            vars.CopyTo(varsArray);
            tmp.Variables = varsArray;
            return tmp;
        }

        /// <summary>
        /// Fills a new variable from nested tags in any order. Unknown tags are ignored, and fields
        /// without a tag keep the values the factory gave them.
        /// </summary>
        private ITraceMgrVariable ReadVariable(IServiceTagReader tagParam)
        {
            // One union is shared by both warning areas. Each tag overwrites m_uint0 before
            // m_float is taken, so the min value does not leak into the max.
            var union = Int64Union.Empty();

            ITraceMgrVariable tmv = _traceObjectFactory.CreateTraceMgrVariable();
            uint uiIncVarDataSize = 0;
            foreach (IServiceTagReader Tag in tagParam)
            {
                switch (Tag.TagId)
                {
                    // Record Handle
                    case 0x0041:
                        // nHandle is what ReadPacketResultService matches against the record
                        // handle of incoming sample buffers, so it ties this variable to its data.
                        tmv.nHandle = Tag.ReadInt();
                        break;
                    // Variable Name
                    case 0x0020:
                        tmv.stVariableName = Tag.ReadString(STRING_ENCODING);
                        break;
                    // Graph Type
                    case 0x0027:
                        tmv.nGraphType = Tag.ReadInt();
                        break;
                    // Graph Color
                    case 0x0028:
                        tmv.nGraphColor = Tag.ReadInt();
                        break;
                    // Active Min Warning
                    case 0x0032:
                        {
                            byte bytValue = Tag.ReadByte();
                            tmv.bActivateMinWarning = (bytValue != 0);
                        }
                        break;
                    // Min Warning Area
                    case 0x0033:
                        union.m_uint0 = Tag.ReadUInt();
                        tmv.fMinWarningArea = union.m_float;
                        break;
                    // Min Color
                    case 0x0034:
                        tmv.nMinColor = Tag.ReadInt();
                        break;
                    // Active Max Warning
                    case 0x0035:
                        {
                            byte bytValue = Tag.ReadByte();
                            tmv.bActivateMaxWarning = (bytValue != 0);
                        }
                        break;
                    // Max Warning Area
                    case 0x0036:
                        union.m_uint0 = Tag.ReadUInt();
                        tmv.fMaxWarningArea = union.m_float;
                        break;
                    // Max Color
                    case 0x0037:
                        tmv.nMaxColor = Tag.ReadInt();
                        break;
                    // Yaxis
                    case 0x0038:
                        tmv.nYAxis = Tag.ReadByte();
                        break;
                    // Address Flags
                    case 0x0021:
                        tmv.tmiVariableInfo.afAddressFlags = (AddressFlags)Tag.ReadUInt();
                        break;
                    // Physical Address
                    case 0x0022:
                        tmv.tmiVariableInfo.uiAddress = Tag.ReadUInt();
                        break;
                    // Physical Area
                    case 0x0023:
                        tmv.tmiVariableInfo.usArea = Tag.ReadUShort();
                        break;
                    // Physical Offset
                    case 0x0024:
                        tmv.tmiVariableInfo.uiOffset = Tag.ReadUInt();
                        break;
                    // Area i/q/m
                    case 0x0043:
                        // Tags 0x23 and 0x43 both set usArea. Likewise 0x22 and 0x45 both set
                        // uiAddress, and 0x44 and 0x31 both set uiInstance. In each pair,
                        // whichever arrives later wins.
                        tmv.tmiVariableInfo.usArea = Tag.ReadUShort();
                        break;
                    // Instance
                    case 0x0044:
                        tmv.tmiVariableInfo.uiInstance = Tag.ReadUInt();
                        break;
                    // Variable index
                    case 0x0045:
                        // The variable index is a 16-bit value widened into uiAddress.
                        tmv.tmiVariableInfo.uiAddress = Tag.ReadUShort();
                        break;
                    // Offset
                    case 0x0046:
                        tmv.tmiVariableInfo.uiOffset = Tag.ReadUInt();
                        break;
                    // Type Class
                    case 0x25:
                        tmv.tmiVariableInfo.tcTypeClass = (TypeClass)Tag.ReadInt();
                        break;
                    // Size
                    case 0x26:
                        tmv.tmiVariableInfo.uiSize = Tag.ReadUInt();
                        break;
                    // ParameterID
                    case 0x0029:
                        tmv.tmiVariableInfo.uiParameterId = Tag.ReadUInt();
                        break;
                    // ModuleType
                    case 0x30:
                        tmv.tmiVariableInfo.uiModuleType = Tag.ReadUInt();
                        break;
                    // ModuleInstance
                    case 0x31:
                        tmv.tmiVariableInfo.uiInstance = Tag.ReadUInt();
                        break;
                    // Monitoring service
                    case 0x4B:
                        // The length prefix is always consumed. The bytes themselves are read only
                        // when the info object supports ITraceMgrInfo2; otherwise they stay unread
                        // in this tag.
                        int nBytes = (int)Tag.ReadUInt();
                        var tmv3 = tmv.tmiVariableInfo as ITraceMgrInfo2;
                        if (tmv3 != null)
                        {
                            tmv3.MonitoringService = Tag.ReadBytes(nBytes);
                        }
                        break;
                    case 0x4E: //Support fixed trace moni services
                        // The size from 0x4E must arrive before 0x4D. If 0x4D comes first, or the
                        // size is 0, its bytes are not read.
                        uiIncVarDataSize = Tag.ReadUInt();
                        break;
                    case 0x4D: //Support fixed trace moni services
                        var tmv4 = tmv.tmiVariableInfo as ITraceMgrInfo3;
                        if (tmv4 != null && uiIncVarDataSize != 0)
                        {
                            tmv4.Monitoring2ByteCode = Tag.ReadBytes((int)uiIncVarDataSize);
                        }
                        break;
                }
            }
            return tmv;
        }

        /// <summary>Read the packet trigger data from the transport buffer</summary>
        private static byte[] ReadTrigger(IServiceTagReader tagParam, ITraceMgrPacket tracePacket)
        {
            // Returns the level bytes untouched, or an empty array when tag 48 is absent. The
            // other trigger tags are written straight into the packet.
            byte[] rawTriggerLevel = new byte[] { };
            foreach (IServiceTagReader Tag in tagParam)
            {
                switch (Tag.TagId)
                {
                    //TriggerLevel
                    case 48:
                        rawTriggerLevel = Tag.ReadBytes();
                        break;
                    // TriggerEdge
                    case 49:
                        tracePacket.teTriggerEdge = (TriggerEdge)Tag.ReadByte();
                        break;
                    // TriggerPosition
                    case 50:
                        tracePacket.byTriggerPosition = Tag.ReadByte();
                        break;
                    // PostTriggerSamples
                    case 52:
                        {
                            // The value is read even when the packet lacks ITraceMgrPacket3, so
                            // the tag is consumed either way and the value is then dropped.
                            uint post_trig = Tag.ReadUInt();
                            var tmp3 = tracePacket as ITraceMgrPacket3;
                            if (tmp3 != null)
                            {
                                tmp3.uiPostTriggerSamples = post_trig;
                            }
                        }
                        break;
                    // TriggerFlags
                    case 51:
                        tracePacket.tfTriggerFlags = (TriggerFlags)Tag.ReadUInt();
                        break;
                    // TriggerInfo
                    case 0x83:
                        // Fills tracePacket.tmiTrigger, whose type class later drives
                        // CvtTriggerLevel, and stores the trigger variable's name.
                        var triggerVarInfo = ReadVariableInfo(Tag, tracePacket.tmiTrigger);
                        tracePacket.stTriggerVariable = triggerVarInfo;
                        break;
                }
            }
            return rawTriggerLevel;
        }

        /// <summary>
        /// Fills the given info object from nested tags and returns the variable name, or an empty
        /// string when tag 0x20 is missing. The 0x4E-before-0x4D order rule applies here as in
        /// ReadVariable.
        /// </summary>
        private static string ReadVariableInfo(IServiceTagReader tagParam, ITraceMgrInfo tmi)
        {
            string varName = string.Empty;
            uint uiIncVarDataSize = 0;
            foreach (IServiceTagReader Tag in tagParam)
            {
                switch (Tag.TagId)
                {
                    // Address Flags
                    case 0x0021:
                        tmi.afAddressFlags = (AddressFlags)Tag.ReadUInt();
                        break;
                    // Physical Area
                    case 0x0023:
                        // Unlike ReadVariable, the area is read as a signed short and cast. In the
                        // default unchecked context the bit pattern is kept, so -1 becomes 65535.
                        tmi.usArea = (ushort)Tag.ReadShort();
                        break;
                    // Physical Offset
                    case 0x0024:
                        tmi.uiOffset = Tag.ReadUInt();
                        break;
                    // Physical Address
                    case 0x0022:
                        tmi.uiAddress = Tag.ReadUInt();
                        break;
                    // Variable Name
                    case 0x0020:
                        varName = Tag.ReadString(STRING_ENCODING);
                        break;
                    // Type Class
                    case 0x25:
                        tmi.tcTypeClass = (TypeClass)Tag.ReadInt();
                        break;
                    // Size
                    case 0x26:
                        tmi.uiSize = Tag.ReadUInt();
                        break;
                    // Monitoring service
                    case 0x4B:
                        int nBytes = (int)Tag.ReadUInt();
                        var tmi2 = tmi as ITraceMgrInfo2;
                        if (tmi2 != null)
                        {
                            tmi2.MonitoringService = Tag.ReadBytes(nBytes);
                        }
                        break;
                    case 0x4E: //Support fixed trace moni services
                        uiIncVarDataSize = Tag.ReadUInt();
                        break;
                    case 0x4D: //Support fixed trace moni services
                        var tmi3 = tmi as ITraceMgrInfo3;
                        if (tmi3 != null && uiIncVarDataSize != 0)
                        {
                            tmi3.Monitoring2ByteCode = Tag.ReadBytes((int)uiIncVarDataSize);
                        }
                        break;
                }
            }

            return varName;
        }

        /// <summary>calculate trigger level string with respect to type range limits</summary>
        private static String CvtTriggerLevel(byte[] rawTriggerLevel, TypeClass tc, Guid gdDevObj)
        {
            // Empty level bytes and pointer type classes produce an empty string instead of a
            // literal, and so does a type class with no compiled type.
            if (rawTriggerLevel.Length == 0 || tc == TypeClass.t_ptr || tc == TypeClass.t_funcptr)
            {
                return "";
            }
            ICompiledType type = TypeHelper.GetTypeFromClass(tc);
            if (type == null || type.Class == TypeClass.t_null)
            {
                return "";
            }

            // The device's byte order decides how the raw bytes become a value. Without it the
            // conversion cannot proceed, so it throws.
            ByteOrder? byteOrder = ProjectHelper.GetTargetByteOrderOfDevice(gdDevObj);
            if (!byteOrder.HasValue)
            {
                throw new OnlineManagerException(Strings.ErrNoTargetByteOrder);
            }

            // Only the first typeSize bytes are converted; extra bytes are ignored and too few
            // throw. For example, 8 raw bytes for a 4-byte type use bytes 0 to 3, while 2 bytes
            // for that type throw.
            int typeSize = type.Size(null);
            if (typeSize > rawTriggerLevel.Length)
            {
                throw new OnlineManagerException(string.Format(Strings.ErrInvalidTriggerLevelSize_3, rawTriggerLevel.Length, typeSize, type));
            }

            var convRaw = APEnvironment.LanguageModelMgr.ConvertRaw(SubArray(rawTriggerLevel, 0, typeSize), type, Guid.Empty, byteOrder.Value);
            ILiteralConverter literalConverter = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Readable);
            return literalConverter.GetLiteralText(convRaw, tc);
        }

        private static T[] SubArray<T>(T[] ts, int iStart, int iLen)
        {
            if (ts == null)
            {
                throw new ArgumentNullException("ts");
            }
            // A start outside the array is rejected even for zero length, so an empty array always
            // throws here. CvtTriggerLevel returns before reaching this on empty input.
            if (iStart < 0 || iStart >= ts.Length || iLen < 0 || iStart + iLen > ts.Length)
            {
                throw new ArgumentException("SubArray");
            }
            var subArr = new T[iLen];
            int iCounter = 0;
            // Copies element by element, so start 1 and length 2 of {a, b, c, d} yields {b, c}.
            while (iCounter != iLen)
            {
                subArr[iCounter] = ts[iCounter + iStart];
                iCounter++;
            }
            return subArr;
        }
    }
}
