/*
 * Reads alarm data from a connected controller for an alarm table element, using the online
 * device's tagged services. Initialize stores the device, element delegate, toolkit, application
 * stub and message manager and settles the byte order; it has to run before GetCount or GetAlarms.
 * Each request gets the same filter tags from AddFilterCriteria, is executed, and its tagged reply
 * is walked: return codes go to ProcessReturnCode, and raw values go through ConvertFromRaw, which
 * asks TypeUtilities for the scalar type. GetAlarms first uses service 0x83. If that reply carries
 * none of the tags it knows, this instance switches to service 0x82 for good.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ConvertedIECCode;
using NGTypes = System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.VisualElem;
using VisuServices = PELTELOR.ElreVia.VisuInterfaceExtensions.AlarmTable;
using System.Collections.Generic;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.VisuElementImplementationExtensions.AlarmTable.MetaObjectStubs;
// The online device hands back the service reply as the online layer's service reader.
using IServiceResponse = PELTELOR.ElreVia.Core.Online.IServiceReader;

namespace PELTELOR.ElreVia.VisuElementImplementationExtensions.AlarmTable.AlarmStorage
{
    /// <summary>
    /// Client for the alarm manager command group. GetCount fills the total row count of an alarm
    /// data block and GetAlarms fills its rows, both against the device passed to Initialize.
    /// </summary>
    [TypeGuid("{AEB31D26-0885-4732-B22B-8A700E111015}")]
    public sealed class AlarmManagerServiceClient : VisuServices.IAlarmManagerServiceClient2
    {
        /// <summary>
        /// Command group passed with every service this class creates. The number within the group
        /// picks the count service (0x81), the nested list reply (0x82) or the per-alarm list reply
        /// (0x83).
        /// </summary>
        internal const int COMMAND_GROUP_ALARM_MANAGER = 0x0018;

        /// <summary>
        /// Return codes read from tag 1 of a reply. ProcessReturnCode logs an error for 1, 2 and 3,
        /// does nothing for 0 and ignores any other value.
        /// </summary>
        private const int RETURN_OK = 0;
        private const int RETURN_NO_EVENT = 1;
        private const int RETURN_BUFFER_OVERFLOW = 2;
        private const int RETURN_NOT_HANDLED = 3;

        /// <summary>
        /// Set only in Initialize. Every service call goes through this device, so a request made
        /// before Initialize fails on a null reference.
        /// </summary>
        private PELTELOR.ElreVia.Core.Online.IOnlineDevice _onlineDevice;
        /// <summary>
        /// Source of the element's filter settings: the group and class selection strings and the
        /// severity range.
        /// </summary>
        private PELTELOR.ElreVia.VisualElem.IAlarmTableComplexElementDelegate _alarmTableComplexElementDelegate;
        /// <summary>
        /// Turns the delegate's group and class strings into objects whose internal IDs become
        /// filter tags.
        /// </summary>
        private PELTELOR.ElreVia.AlarmConfigurationObjects.IAlarmManagerToolkit _alarmManagerToolkit;
        /// <summary>
        /// Application stub. Its name goes into filter tag 1, and it is passed to the toolkit when
        /// groups and classes are resolved.
        /// </summary>
        private PELTELOR.ElreVia.Core.Objects.IMetaObjectStub _mosAppl;
        /// <summary>
        /// Receives every error this client reports; none of them stops a request.
        /// </summary>
        private PELTELOR.ElreVia.VisuGenerated.IVisuMessageManager _visuMessageManager;

        /// <summary>
        /// Byte order handed to every raw conversion. It keeps the enum default unless Initialize
        /// sees the code generator report Pritatro order.
        /// </summary>
        private PELTELOR.ElreVia.Core.LanguageModel.ByteOrder _byteOrder;
        /// <summary>
        /// Copied from the application stub in Initialize and passed to every raw conversion.
        /// </summary>
        private System.Guid _applGuid;

        /// <summary>
        /// Service number GetAlarms uses. It is 0x83 after Initialize and is lowered to 0x82 the
        /// first time the 0x83 reply is not recognised; only another Initialize raises it again.
        /// Left at zero (no Initialize), GetAlarms takes the 0x82 path.
        /// </summary>
        private UInt16 _usServiceToRead;

        /// <summary>
        /// Leaves every field at its default; Initialize must be called before any request.
        /// </summary>
        public AlarmManagerServiceClient()
        {
        }

        /// <summary>
        /// Stores the collaborators, caches the application guid, settles the byte order and sets
        /// GetAlarms to try service 0x83 first. A missing compile context is reported through the
        /// message manager but does not stop initialization.
        /// </summary>
        public void Initialize(PELTELOR.ElreVia.Core.Online.IOnlineDevice onlineDevice,
            PELTELOR.ElreVia.VisualElem.IAlarmTableComplexElementDelegate alarmTableComplexElementDelegate,
            PELTELOR.ElreVia.AlarmConfigurationObjects.IAlarmManagerToolkit alarmManagerToolkit,
            PELTELOR.ElreVia.Core.Objects.IMetaObjectStub mosAppl,
            PELTELOR.ElreVia.VisuGenerated.IVisuMessageManager visuMessageManager)
        {
            _onlineDevice = onlineDevice;
            _alarmTableComplexElementDelegate = alarmTableComplexElementDelegate;
            _alarmManagerToolkit = alarmManagerToolkit;
            _mosAppl = mosAppl;
            _visuMessageManager = visuMessageManager;

            // Read once here, so ConvertFromRaw does not go back to the stub for each value;
            // mosAppl must not be null because it is dereferenced at once.
            this._applGuid = mosAppl.ObjectGuid;

            // Byte order stays at the field's default unless the code generator reports Pritatro
            // order; without a compile context the default is kept and an error is logged.
            ICompileContext context = APEnvironment.LanguageModelMgr.GetReferenceContextIfAvailable(mosAppl.ObjectGuid) as ICompileContext;
            if (context != null && null != context.Codegenerator)
            {
                if ((bool)context.Codegenerator.PritatroByteOrder)
                    this._byteOrder = ByteOrder.PritatroByteOrder;
            }
            else
            {
                visuMessageManager.AddError(StringsVisuElementImplementationExtensions.NoByteOrder_Error, 0);
            }

            // Setting this here means a client that is initialized again after a fallback tries
            // service 0x83 again.
            _usServiceToRead = 0x83;
        }


        /// <summary>
        /// Asks the device for the number of alarms matching the element's filter (service 0x81)
        /// and stores it as the block's total row count. Only tag 1 of the reply is used; it holds
        /// a 16-bit return code followed by a 32-bit count. If no tag 1 arrives, an error is logged
        /// and the count stays 0, so the block is told there are no rows.
        /// </summary>
        public int GetCount(VisuServices.IAlarmDataBlock2 alarmDataBlock, IGlobalContext globalContext)
        {
            int iCount = 0;

            IOnlineDevice onlineDevice = _onlineDevice;
            ITaggedServiceWriter serviceWriter = onlineDevice.CreateService(
                AlarmManagerServiceClient.COMMAND_GROUP_ALARM_MANAGER,
                0x0081);

            // The same filter tags are sent as in both list services, so the count and the list
            // are requested under one filter.
            AddFilterCriteria(serviceWriter);

            // Sends the request and gets the reply back as a sequence of tags to enumerate.
            IServiceResponse serviceResponse = onlineDevice.ExecuteService(serviceWriter);
            IServiceTagEnumerator serviceTagEnumerator = serviceResponse.GetEnumerator();

            bool bReturnCodeRead = false;

            // Tags other than 1 are skipped.
            while (serviceTagEnumerator.MoveNext())
            {
                IServiceTagReader serviceTagReader = serviceTagEnumerator.Current;
                switch (serviceTagReader.TagId)
                {
                    case 0x0001:
                        bReturnCodeRead = true;
                        // The return code must be read before the count because the tag reader is
                        // sequential. ProcessReturnCode only logs, so the count is read even when
                        // the code reports an error.
                        int iReturnCode = (int)serviceTagReader.ReadUShort();
                        ProcessReturnCode(iReturnCode);
                        // If a reply held several tag 1 entries, the count from the last one would
                        // win.
                        iCount = (int)serviceTagReader.ReadUInt();
                        break;
                }
            }

            if (!bReturnCodeRead)
            {
                _visuMessageManager.AddError(
                    StringsVisuElementImplementationExtensions.NoServiceResponse_Error,
                    0);
            }

            // Set on every call, also to 0 when the reply was missing.
            alarmDataBlock.SetTotalCountRows(iCount, globalContext);

            return iCount;
        }


        /// <summary>
        /// Fills the rows of the block for the window given in the call parameters. With 0x83
        /// selected it tries GetAlarmsGE3_5_8. A false result means the reply held none of the tags
        /// that path reads, so the field is lowered and the same request is repeated at once with
        /// GetAlarmsLT3_5_8. Later calls go straight to that path.
        /// </summary>
        public void GetAlarms(VisuServices.IVisuStructAlarmTableElementCallParam3 alarmTableElementCallParam,
            VisuServices.IAlarmDataBlock2 alarmDataBlock,
            Dictionary<uint, IAlarmGroupObject> htAlarmGroups,
            IGlobalContext globalContext)
        {
            if (0x83 == _usServiceToRead)
            {
                if (!GetAlarmsGE3_5_8(alarmTableElementCallParam, alarmDataBlock, htAlarmGroups, globalContext))
                {
                    // Lowered before the retry so that later calls skip the 0x83 attempt.
                    _usServiceToRead = 0x82;
                    GetAlarmsLT3_5_8(alarmTableElementCallParam, alarmDataBlock, htAlarmGroups, globalContext);
                }
            }
            else
            {
                GetAlarmsLT3_5_8(alarmTableElementCallParam, alarmDataBlock, htAlarmGroups, globalContext);
            }
        }

        /// <summary>
        /// Adds the filter tags shared by all three services. Tag 1 always holds the application
        /// name. Tags 2, 3 and 4 are left out when the element selects all groups, all classes or
        /// the full severity range.
        /// </summary>
        private void AddFilterCriteria(ITaggedServiceWriter writer)
        {
            IDataNodeWriter appNodeWriter = writer.AddDataTag(0x0001, ContentAlignment.Align40);
            int count = 0;
            // The name is written as ASCII and padded with zero bytes up to the tag's alignment.
            appNodeWriter.Write(_mosAppl.Name, Encoding.ASCII);
            appNodeWriter.AlignWithFillByte(0x00);

            IAlarmGroupObject[] aggs = null;
            bool allAlarmGroups = false;
            string alarmGroups = _alarmTableComplexElementDelegate.GetAlarmGroups();
            // The toolkit resolves the delegate's group string into group objects. When it reports
            // all groups or yields no array, tag 2 is omitted.
            _alarmManagerToolkit.DetermineAlarmGroups(alarmGroups, this._mosAppl, out aggs, out allAlarmGroups);
            if (!allAlarmGroups && aggs != null)
            {
                // Layout is a count followed by one internal ID per group; for example, groups
                // with IDs 4 and 9 are written as 2, 4, 9.
                IDataNodeWriter alarmGroupNodeWriter = writer.AddDataTag(0x0002, ContentAlignment.Align40);
                count = aggs.Length;
                alarmGroupNodeWriter.Write(count);
                for (Int32 i = 0; i < count; ++i)
                    alarmGroupNodeWriter.Write(aggs[i].InternalID);
            }

            IAlarmClassObject[] acos = null;
            bool allAlarmClasses = false;
            string alarmClasses = _alarmTableComplexElementDelegate.GetAlarmClasses();
            _alarmManagerToolkit.DetermineAlarmClasses(alarmClasses, this._mosAppl, out acos, out allAlarmClasses);
            // Same layout as tag 2: the count, then the internal IDs.
            if (!allAlarmClasses && acos != null)
            {
                IDataNodeWriter alarmClassNodeWriter = writer.AddDataTag(0x0003, ContentAlignment.Align40);
                count = acos.Length;
                alarmClassNodeWriter.Write(count);
                // Each class object must also implement IAlarmClassObject2, because the internal
                // ID is read through that cast.
                for (Int32 i = 0; i < count; ++i)
                    alarmClassNodeWriter.Write(((IAlarmClassObject2)acos[i]).InternalID);
            }

            byte iMinSeverity = _alarmTableComplexElementDelegate.GetPriorityFrom();
            byte iMaxSeverity = _alarmTableComplexElementDelegate.GetPriorityTo();
            // The full range 0 to 0xFF needs no tag. A range of 10 to 255, for example, writes tag
            // 4 with the bytes 10 and 255 followed by zero padding.
            if (iMinSeverity != 0 || iMaxSeverity != 0xFF)
            {
                IDataNodeWriter severityNodeWriter = writer.AddDataTag(0x0004, ContentAlignment.Align40);
                severityNodeWriter.Write((byte)iMinSeverity);
                severityNodeWriter.Write((byte)iMaxSeverity);
                severityNodeWriter.AlignWithFillByte(0x00);
            }

        }


        /// <summary>
        /// Maps a return code to a logged error. It neither throws nor returns anything, so callers
        /// keep reading the reply after an error code; values outside 0 to 3 pass silently.
        /// </summary>
        private void ProcessReturnCode(int iReturnCode)
        {
            switch (iReturnCode)
            {
                case RETURN_OK:
                    {
                        // everything is ok nothing to do
                    } break;

                case RETURN_NO_EVENT:
                    {
                        _visuMessageManager.AddError(
                            StringsVisuElementImplementationExtensions.ReturnCodeNoEvent_Error,
                            0);
                    } break;

                case RETURN_BUFFER_OVERFLOW:
                    {
                        _visuMessageManager.AddError(StringsVisuElementImplementationExtensions.ReturnCodeBufferOverflow_Error, 0);
                    } break;

                case RETURN_NOT_HANDLED:
                    {
                        _visuMessageManager.AddError(
                            StringsVisuElementImplementationExtensions.ReturnCodeNotHandled_Error,
                            0);
                    } break;
            }
        }

        /// <summary>
        /// Converts raw data into a <see cref="ValueTypeBundle"/>.
        /// </summary>
        /// <param name="bytes">Raw data.</param>
        /// <param name="typeClass">Type clas of the raw data. The <paramref name="bytes"/> can be converted
        /// by <see cref="ILanguageModelManager2.ConvertRaw(byte[], IType, Guid, ByteOrder)"/></param>
        /// to the scalar type that corresponds to that type clas.
        /// <returns>A value type bundle containing the converted raw data and its compatible type class.
        /// In case of any error the contained value will be null.</returns>
        private ValueTypeBundle ConvertFromRaw(byte[] bytes, TypeClass typeClass)
        {
            Object bytes2Object = null;                                                        // the output value
            // A null scalar type skips conversion and yields a bundle with a null value. This
            // covers any type class TypeUtilities does not map, such as StringWClass.
            var saveType = TypeUtilities.GetScalarTypeByTypeClass(typeClass);
            if (null != saveType)
            {
                // convert the bytes into an object
                byte[] bytesToConvert = null;                                                   // Byte array to convert
                int iTypeSize = 0;
                // Every class in this switch has a type in TypeUtilities, and the reverse holds
                // too, so iTypeSize stays 0 only for classes already rejected above.
                switch (typeClass)
                {
                    case TypeClass.BoolClass:   //  bool
                    case TypeClass.ByteClass:   //  byte
                    case TypeClass.SintClass:   //  sint
                    case TypeClass.USintClass:  //  usint
                        iTypeSize = 1;
                        break;
                    case TypeClass.WordClass:   // word
                    case TypeClass.IntClass:    // int
                    case TypeClass.UIntClass:   // uint
                        iTypeSize = 2;
                        break;
                    case TypeClass.DWordClass:  // dword
                    case TypeClass.DIntClass:   // dint
                    case TypeClass.UDIntClass:  // udint
                    case TypeClass.RealClass:   // float
                        iTypeSize = 4;
                        break;
                    case TypeClass.LWordClass:  // lword
                    case TypeClass.LIntClass:   // lint
                    case TypeClass.ULIntClass:  // ulint
                    case TypeClass.LRealClass:  // double
                        iTypeSize = 8;
                        break;
                }
                // An 8-byte value uses the buffer as it is; shorter values take its leading bytes.
                // For IntClass, for example, only the first 2 of the 8 bytes read from the reply
                // are converted, and _byteOrder decides how those 2 bytes are read.
                if (8 == iTypeSize)
                {
                    bytesToConvert = bytes;
                }
                else if (0 < iTypeSize)
                {
                    bytesToConvert = new byte[iTypeSize];
                    Array.Copy(bytes, bytesToConvert, iTypeSize);
                }
                if (bytesToConvert != null)
                {
                    var languageModelManager = APEnvironment.LanguageModelMgr;
                    // If the language model reports that it cannot convert, the value stays null
                    // and nothing is thrown.
                    if (languageModelManager.CanConvertRaw(bytesToConvert, saveType, this._applGuid, this._byteOrder))
                    {
                        if (languageModelManager.CanConvertRaw(bytesToConvert, saveType, this._applGuid, this._byteOrder))
                            bytes2Object = languageModelManager.ConvertRaw(bytesToConvert, saveType, this._applGuid, this._byteOrder);
                    }
                }
            }

            // The bundle always carries the requested type class, even when the value is null.
            return new ValueTypeBundle(bytes2Object, (int)typeClass);
        }

        /// <summary>
        /// Requests alarms through service 0x83 and fills one row per 0x84 tag in the reply. The
        /// request carries the filter, tag 5 with the rows to skip and the maximum rows to read,
        /// and tag 6 with the row ID when the call parameters mark it valid. Returns whether tag 1,
        /// 3 or 0x84 appeared; GetAlarms takes false as the signal to retry with service 0x82.
        /// </summary>
        private bool GetAlarmsGE3_5_8(VisuServices.IVisuStructAlarmTableElementCallParam3 alarmTableElementCallParam,
            VisuServices.IAlarmDataBlock2 alarmDataBlock,
            Dictionary<uint, IAlarmGroupObject> htAlarmGroups,
            IGlobalContext globalContext)
        {
            bool bReturnedEvents = false;
            int iReturnCode = 0;
            int iRowId = 0;

            bool bReturnCodeRead = false;

            ITaggedServiceWriter serviceWriter = _onlineDevice.CreateService(
                AlarmManagerServiceClient.COMMAND_GROUP_ALARM_MANAGER,
                0x0083);

            AddFilterCriteria(serviceWriter);
            IDataNodeWriter alarmDescrNodeWriter;
            alarmDescrNodeWriter = serviceWriter.AddDataTag(0x0005, ContentAlignment.Align40);

            alarmDescrNodeWriter.Write(alarmTableElementCallParam.Get_irowstoskip());
            alarmDescrNodeWriter.Write(alarmTableElementCallParam.Get_imaxrowstoread());

            // Tag 6 is sent only when an earlier call stored a valid row ID in the parameters,
            // which both list methods do whenever a tag 3 arrived.
            if (alarmTableElementCallParam.Get_browidvalid())
            {
                alarmDescrNodeWriter = serviceWriter.AddDataTag(0x0006, ContentAlignment.Align40);

                alarmDescrNodeWriter.Write(alarmTableElementCallParam.Get_dirowid());
            }

            // Unlike in GetCount, reading this reply is wrapped in a catch for
            // EndOfBufferException.
            IServiceTagEnumerator serviceTagEnumerator = _onlineDevice.ExecuteService(serviceWriter).GetEnumerator();
            IServiceTagEnumerator alarmEnumerator = null;
            IServiceTagReader alarmTagReader = null;

            // Counts the 0x84 tags. It is the index of the row being filled and, at the end, the
            // row count.
            short alarmIndex = 0;

            try
            {
                while (serviceTagEnumerator.MoveNext())
                {
                    IServiceTagReader serviceTagReader = serviceTagEnumerator.Current;

                    switch (serviceTagReader.TagId)
                    {
                        // The return code is logged, but reading continues, so rows after an error
                        // code are still filled.
                        case 0x0001:
                            bReturnCodeRead = true;
                            iReturnCode = (int)serviceTagReader.ReadUShort();
                            ProcessReturnCode(iReturnCode);
                            break;
                        // The row ID is written back into the call parameters at the end, which
                        // makes the next request send it as tag 6.
                        case 0x0003:
                            bReturnCodeRead = true;
                            iRowId = serviceTagReader.ReadInt();
                            bReturnedEvents = true;
                            break;
                        case 0x0084:    // ListAlarm Service Response
                            {
                                bReturnCodeRead = true;

                                // Stub for row alarmIndex. The cast requires the block's stubs to
                                // implement IAlarmStorageMetaObjectStub2.
                                VisuServices.IAlarmStorageMetaObjectStub2 aso
                                    = (VisuServices.IAlarmStorageMetaObjectStub2)
                                        alarmDataBlock.GetAlarmMetaObjectStub(alarmIndex, 0, globalContext);

                                // When the stub supports additional latch variables, latch values
                                // of any order go through it; otherwise only orders 1 and 2 are
                                // kept.
                                VisuServices.IAlarmMetaObjectStubSupportsAdditionalLatchVariables asoalv = aso as VisuServices.IAlarmMetaObjectStubSupportsAdditionalLatchVariables;
                                alarmEnumerator = serviceTagReader.GetEnumerator();

                                while (alarmEnumerator.MoveNext())
                                {
                                    alarmTagReader = alarmEnumerator.Current;
                                    switch (alarmTagReader.TagId)
                                    {
                                        // Fields are read in a fixed order because the reader
                                        // advances through the tag. The order is four 64-bit
                                        // timestamps, 8 raw trigger bytes, group and alarm IDs, a
                                        // state byte and a type class byte. The type class comes
                                        // after the raw bytes, so the trigger is converted at the
                                        // end.
                                        case 0x0021:
                                            {
                                            aso.SetTimestampLast(alarmTagReader.ReadLong());
                                            aso.SetTimestampActive(alarmTagReader.ReadLong());
                                            aso.SetTimestampInactive(alarmTagReader.ReadLong());
                                            aso.SetTimestampAcknowledge(alarmTagReader.ReadLong());

                                            // Kept raw until the type class at the end of the
                                            // record is known.
                                            Byte[] bytesTriggerValue = alarmTagReader.ReadBytes(8);

                                            UInt32 uiAlarmGroupInternalID = alarmTagReader.ReadUInt();
                                            UInt32 uiAlarmInternalID = alarmTagReader.ReadUInt();

                                            IAlarmGroupObject aggAlarm = null;
                                            // Translation: aggAlarm <- htAlarmGroups[uiAlarmGroupInternalID]
                                            if (htAlarmGroups.TryGetValue(uiAlarmGroupInternalID, out aggAlarm))
                                            {
                                                // An unknown group ID leaves the row's group name
                                                // and ID unset by this call. The rest of the record
                                                // is still read, so the reader stays in step.
                                                aso.SetAlarmGroup(aggAlarm.MetaObject.Name);
                                                IAlarm alarm = aggAlarm.GetAlarm(uiAlarmInternalID);
                                                IAlarmGroupObject3 aggAlarm3 = aggAlarm as IAlarmGroupObject3;
                                                if ((null != alarm) && (null != aggAlarm3))
                                                {
                                                    long id = aggAlarm3.GetEnumValue(alarm);
                                                    aso.SetID(id);
                                                    AlarmStorageMetaObjectStub alarmStorageMetaObjectStub;
                                                    // Latch values are cleared only here, when group and
                                                    // alarm both resolve. Latch tags 0x22 and 0x32 for
                                                    // this alarm must come after 0x21 to survive the
                                                    // reset.
                                                    if (null != (alarmStorageMetaObjectStub = aso as AlarmStorageMetaObjectStub))
                                                        alarmStorageMetaObjectStub.ResetAllLatchVarValues();
                                                }
                                            }

                                            Byte bState = alarmTagReader.ReadByte();
                                            aso.SetState((short)bState);

                                            TypeClass scanStringTriggerVar
                                                = (TypeClass)alarmTagReader.ReadByte();
                                            aso.SetTriggerValue(ConvertFromRaw(bytesTriggerValue, scanStringTriggerVar));

                                        } break;
                                        // Unlike in tag 0x21, the type class here is 16 bits wide
                                        // and comes before the 8 raw bytes.
                                        case 0x0022: // latch variable, raw value
                                            {
                                                short iOrder = alarmTagReader.ReadShort();
                                                TypeClass tc = (TypeClass)alarmTagReader.ReadUShort();
                                                byte[] raw = alarmTagReader.ReadBytes(8);
                                                var vtb = ConvertFromRaw(raw, tc);

                                                if (asoalv == null)
                                                {
                                                    // Orders other than 1 and 2 are dropped on this
                                                    // path.
                                                    if (1 == iOrder)
                                                    {
                                                        aso.SetLatchVar1Value(vtb);
                                                    }
                                                    else if (2 == iOrder)
                                                    {
                                                        aso.SetLatchVar2Value(vtb);
                                                    }
                                                }
                                                else
                                                {
                                                    asoalv.SetLatchVarValue(iOrder, vtb, globalContext);
                                                }
                                            }
                                            break;
                                        case 0x0032: // latch variable, string value
                                            {
                                                short iOrder = alarmTagReader.ReadShort();
                                                TypeClass tc = (TypeClass)alarmTagReader.ReadUShort();
                                                // StringWClass values are read with Encoding.Unicode
                                                // (UTF-16); every other class is read with
                                                // Encoding.Default.
                                                Encoding encoding = Encoding.Default;

                                                if (tc == TypeClass.StringWClass)
                                                    encoding = Encoding.Unicode;

                                                string value = alarmTagReader.ReadString(encoding);
                                                // The string is stored as read, without
                                                // ConvertFromRaw, together with the reported type
                                                // class.
                                                var vtb = new ValueTypeBundle(value, (int)tc);

                                                if (asoalv == null)
                                                {
                                                    if (1 == iOrder)
                                                    {
                                                        aso.SetLatchVar1Value(vtb);
                                                    }
                                                    else if (2 == iOrder)
                                                    {
                                                        aso.SetLatchVar2Value(vtb);
                                                    }
                                                }
                                                else
                                                {
                                                    asoalv.SetLatchVarValue(iOrder, vtb, globalContext);
                                                }
                                            }
                                            break;
                                    }
                                }

                                // Advances once per 0x84 tag, even one with no 0x21 inside it.
                                ++alarmIndex;
                            }
                            break;
                    } // switch (serviceTagReader.TagId)
                }
            } // try
            catch (EndOfBufferException)
            {
                // nothing to do
            }


            // Running past the end of the reply ends parsing without an error. The rows filled so
            // far are counted, because the count comes from alarmIndex and not from any announced
            // number.
            alarmDataBlock.SetCountRows(alarmIndex, globalContext);

            // Row ID validity follows whether tag 3 arrived in this reply; without it the next
            // request sends no tag 6.
            alarmTableElementCallParam.Set_browidvalid(bReturnedEvents);
            alarmTableElementCallParam.Set_dirowid(iRowId);
            alarmTableElementCallParam.Set_alarmdatablock(alarmDataBlock);

            // True as soon as tag 1, 3 or 0x84 was seen, even if the return code reported an
            // error.
            return bReturnCodeRead;
        }

        /// <summary>
        /// Requests alarms through service 0x82. The request matches the 0x83 one, but the reply
        /// nests everything inside one 0x82 tag: tag 1 holds the return code, tag 3 the row ID, and
        /// tag 2 a count followed by that many fixed-size records. Trigger and both latch values
        /// come as raw 8-byte fields. The method has no result and no fallback.
        /// </summary>
        private void GetAlarmsLT3_5_8(VisuServices.IVisuStructAlarmTableElementCallParam3 alarmTableElementCallParam,
            VisuServices.IAlarmDataBlock2 alarmDataBlock,
            Dictionary<uint, IAlarmGroupObject> htAlarmGroups,
            IGlobalContext globalContext)
        {
            bool bReturnedEvents = false;
            int iReturnCode = 0;
            int iRowId = 0;


            ITaggedServiceWriter serviceWriter = _onlineDevice.CreateService(
                AlarmManagerServiceClient.COMMAND_GROUP_ALARM_MANAGER,
                0x0082);

            AddFilterCriteria(serviceWriter);
            IDataNodeWriter alarmDescrNodeWriter;
            alarmDescrNodeWriter = serviceWriter.AddDataTag(0x0005, ContentAlignment.Align40);

            alarmDescrNodeWriter.Write(alarmTableElementCallParam.Get_irowstoskip());
            alarmDescrNodeWriter.Write(alarmTableElementCallParam.Get_imaxrowstoread());

            if (alarmTableElementCallParam.Get_browidvalid())
            {
                alarmDescrNodeWriter = serviceWriter.AddDataTag(0x0006, ContentAlignment.Align40);

                alarmDescrNodeWriter.Write(alarmTableElementCallParam.Get_dirowid());
            }


            IServiceTagEnumerator serviceTagEnumerator = _onlineDevice.ExecuteService(serviceWriter).GetEnumerator();

            try
            {
                while (serviceTagEnumerator.MoveNext())
                {
                    IServiceTagReader serviceTagReader = serviceTagEnumerator.Current;

                    switch ((int)serviceTagReader.TagId)
                    {
                        // Tags other than 0x82 at the top level, and other than 1, 2 and 3 inside
                        // it, are skipped.
                        case 0x00000082: // ListAlarm Service Response
                            {
                                IServiceTagEnumerator alarmEnumerator = serviceTagReader.GetEnumerator();

                                while (alarmEnumerator.MoveNext())
                                {
                                    IServiceTagReader alarmTagReader = alarmEnumerator.Current;
                                    switch ((int)alarmTagReader.TagId)
                                    {
                                        case 0x00000001:
                                            {
                                                iReturnCode = (int)alarmTagReader.ReadUShort();
                                                ProcessReturnCode((int)iReturnCode);
                                            } break;
                                        case 0x00000003:
                                            {
                                                iRowId = alarmTagReader.ReadInt();
                                                bReturnedEvents = true;
                                            } break;
                                        case 0x00000002:
                                            {
                                                // The count is cast to short when passed on, and the
                                                // row count is set before any record is read.
                                                int iFoundEvents = alarmTagReader.ReadInt();

                                                alarmDataBlock.SetCountRows((short)iFoundEvents, globalContext);

                                                for (short i = 0; i < iFoundEvents; i++)
                                                {
                                                    VisuServices.IAlarmStorageMetaObjectStub2 aso
                                                        = (VisuServices.IAlarmStorageMetaObjectStub2)
                                                            alarmDataBlock.GetAlarmMetaObjectStub(i, 0, globalContext);

                                                    // Record layout in reading order: four 64-bit
                                                    // timestamps, three 8-byte raw fields (trigger,
                                                    // latch 1, latch 2), group and alarm IDs, a state
                                                    // byte, then three type class bytes matching the raw
                                                    // fields.
                                                    aso.SetTimestampLast(alarmTagReader.ReadLong());
                                                    aso.SetTimestampActive(alarmTagReader.ReadLong());
                                                    aso.SetTimestampInactive(alarmTagReader.ReadLong());
                                                    aso.SetTimestampAcknowledge(alarmTagReader.ReadLong());

                                                    Byte[] bytesTriggerValue
                                                        = alarmTagReader.ReadBytes(8);
                                                    Byte[] bytesLatchVar1
                                                        = alarmTagReader.ReadBytes(8);
                                                    Byte[] bytesLatchVar2
                                                        = alarmTagReader.ReadBytes(8);

                                                    UInt32 uiAlarmGroupInternalID = alarmTagReader.ReadUInt();
                                                    UInt32 uiAlarmInternalID = alarmTagReader.ReadUInt();

                                                    // Unlike the 0x83 path, a resolved alarm does not
                                                    // reset latch values here, because both latch fields
                                                    // are set from this record below.
                                                    IAlarmGroupObject aggAlarm = null;
                                                    // Translation: aggAlarm <- htAlarmGroups[uiAlarmGroupInternalID]
                                                    if (htAlarmGroups.TryGetValue(uiAlarmGroupInternalID, out aggAlarm))
                                                    {
                                                        aso.SetAlarmGroup(aggAlarm.MetaObject.Name);
                                                        IAlarm alarm = aggAlarm.GetAlarm(uiAlarmInternalID);
                                                        IAlarmGroupObject3 aggAlarm3 = aggAlarm as IAlarmGroupObject3;
                                                        if ((null != alarm) && (null != aggAlarm3))
                                                        {
                                                            long id = aggAlarm3.GetEnumValue(alarm);
                                                            aso.SetID(id);
                                                        }
                                                    }

                                                    Byte alarmState
                                                        = alarmTagReader.ReadByte();
                                                    aso.SetState((short)alarmState);

                                                    TypeClass scanStringTriggerVar
                                                        = (TypeClass)alarmTagReader.ReadByte();
                                                    TypeClass scanStringLatchVar1
                                                        = (TypeClass)alarmTagReader.ReadByte();
                                                    TypeClass scanStringLatchVar2
                                                        = (TypeClass)alarmTagReader.ReadByte();

                                                    // Conversion can only run now, after the type class
                                                    // bytes that follow the raw fields.
                                                    aso.SetTriggerValue(ConvertFromRaw(bytesTriggerValue, scanStringTriggerVar));
                                                    aso.SetLatchVar1Value(ConvertFromRaw(bytesLatchVar1, scanStringLatchVar1));
                                                    aso.SetLatchVar2Value(ConvertFromRaw(bytesLatchVar2, scanStringLatchVar2));
                                                }
                                            } break;
                                        default:
                                            { } break;
                                    }
                                }

                            } break;
                        default:
                            { }
                            break;
                    }


                }

            }
            catch (EndOfBufferException)
            {
            }

            // Unlike the 0x83 path, SetCountRows is called only when tag 2 arrives, while these
            // parameter updates happen on every call.
            alarmTableElementCallParam.Set_browidvalid(bReturnedEvents);
            alarmTableElementCallParam.Set_dirowid(iRowId);
            alarmTableElementCallParam.Set_alarmdatablock(alarmDataBlock);
        }

    }

    /// <summary>
    /// Holds the compiled scalar types used for raw conversion, each parsed once from its type
    /// name, and maps a type class to one of them.
    /// </summary>
    internal static class TypeUtilities
    {
        #region scalar types)
        /// <summary>
        /// Each field is parsed in the type initializer, so a parse failure surfaces as an
        /// exception on the first use of TypeUtilities.
        /// </summary>
        private static readonly ICompiledType BoolType = ParseType("BOOL");

        private static readonly ICompiledType ByteType = ParseType("BYTE");
        private static readonly ICompiledType USintType = ParseType("USINT");

        private static readonly ICompiledType WordType = ParseType("WORD");
        private static readonly ICompiledType UIntType = ParseType("UINT");

        private static readonly ICompiledType DWordType = ParseType("DWORD");
        private static readonly ICompiledType UDIntType = ParseType("UDINT");

        private static readonly ICompiledType LWordType = ParseType("LWORD");
        private static readonly ICompiledType ULIntType = ParseType("ULINT");

        private static readonly ICompiledType SintType = ParseType("SINT");
        private static readonly ICompiledType IntType = ParseType("INT");
        private static readonly ICompiledType DIntType = ParseType("DINT");
        private static readonly ICompiledType LIntType = ParseType("LINT");

        private static readonly ICompiledType RealType = ParseType("REAL");
        private static readonly ICompiledType LRealType = ParseType("LREAL");
        #endregion

        /// <summary>Returns the scalar type that corresponds to a given type class.</summary>
        /// <param name="tc">Scalar type class.</param>
        /// <returns>Scalar type (e.g. For [LWordClass] the type [LWORD] is returned).</returns>
        internal static ICompiledType GetScalarTypeByTypeClass(TypeClass tc)
        {
            // Returns null for any class not listed, such as the string classes; ConvertFromRaw
            // takes null as not convertible.
            ICompiledType type = null;
            switch (tc)
            {
                case TypeClass.BoolClass:
                    type = BoolType;
                    break;
                case TypeClass.ByteClass:
                    type = ByteType;
                    break;
                case TypeClass.USintClass:
                    type = USintType;
                    break;
                case TypeClass.WordClass:
                    type = WordType;
                    break;
                case TypeClass.UIntClass:
                    type = UIntType;
                    break;
                case TypeClass.DWordClass:
                    type = DWordType;
                    break;
                case TypeClass.UDIntClass:
                    type = UDIntType;
                    break;
                case TypeClass.LWordClass:
                    type = LWordType;
                    break;  
                case TypeClass.ULIntClass:
                    type = ULIntType;
                    break;
                case TypeClass.SintClass:
                    type = SintType;
                    break;
                case TypeClass.IntClass:
                    type = IntType;
                    break;
                case TypeClass.DIntClass:
                    type = DIntType;
                    break;
                case TypeClass.LIntClass:
                    type = LIntType;
                    break;
                case TypeClass.RealClass:
                    type = RealType;
                    break;
                case TypeClass.LRealClass:
                    type = LRealType;
                    break;
                
            }
            return type;
        }


        /// <summary>Parses the type declaration.</summary>
        /// <param name="stType">Type declaration.</param>
        /// <returns>Type.</returns>
        private static ICompiledType ParseType(string stType)
        {
            // Scanner and parser come from the language model manager. The parser must implement
            // IParser2 to offer ParseTypeDeclaration.
            var scanner = APEnvironment.LanguageModelMgr.CreateScanner(stType, false, false, false, false);
            var parser = APEnvironment.LanguageModelMgr.CreateParser(scanner) as IParser2;
            return parser.ParseTypeDeclaration();
        }

    }
}
