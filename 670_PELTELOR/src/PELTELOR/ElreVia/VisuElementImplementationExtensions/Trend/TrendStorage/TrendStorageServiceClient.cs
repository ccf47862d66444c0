/*
 * Reads stored trend data for one trace packet from an online device and adds it to plot data
 * sources. Initialize must run first: it stores the device, application stub and global context,
 * and works out the target byte order and the Swapper used to decode floating-point samples.
 * DetermineMinMaxTimestamps asks the device for the stored time range and writes it into the trace
 * parameter structure. ReadTrendData sends that range back with the packet's variables, parses
 * configuration, timestamps, validity bits and raw sample bytes, and adds samples per timestamp.
 * Both requests build their header tags through CreateService. A NotEnoughMemory error makes
 * ReadTrendData call itself again with half the sample count, and error codes accumulate in
 * _iLastRelevantErrorCode until reset through LastRelevantErrorCode.
 */
using System;
using System.Diagnostics;

using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.VisuInterfaceExtensions.Trace;
using PELTELOR.ElreVia.VisuElementImplementationExtensions.ComplexElementCall.Trace;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ConvertedIECCode;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisuElementImplementationExtensions.Trend.TrendStorage
{
	/// <summary>
	/// Keeps connection state between calls, so one instance serves repeated
	/// DetermineMinMaxTimestamps and ReadTrendData requests for the same application.
	/// </summary>
	internal sealed class TrendStorageServiceClient
    {
        #region private Fields

        private IOnlineDevice _onlineDevice = null;
        /// <summary>
        /// Created only when Initialize receives an application stub; ReadVariableValue uses it for
        /// REAL and LREAL values when the target is big-endian.
        /// </summary>
        private Swapper _swapper = null;
        /// <summary>
        /// Assigned only inside Initialize when an application stub is given; ReadVariableValue
        /// branches on it for REAL and LREAL decoding.
        /// </summary>
        private ByteOrder _targetByteOrder;
        private IMetaObjectStub _mosApplication = null;
        private IGlobalContext _globalContext;
        /// <summary>
        /// Persists across requests: a NotEnoughMemory error always overwrites it, while any other
        /// result of ReadTrendData only fills it while it is still zero.
        /// </summary>
        private int _iLastRelevantErrorCode = 0;

        #endregion

        #region internal Methods

        /// <summary>
        /// Must be called before any service request, because CreateService reads
        /// _mosApplication.Name and big-endian decoding needs _swapper; with a null application
        /// stub neither the byte order nor the swapper is set.
        /// </summary>
        internal void Initialize(
            IOnlineDevice onlineDevice,
            IMetaObjectStub mosApplication,
            IComplexElementCallInitializeParameters initParams,
            bool bVisualizationOnline,
            IGlobalContext globalContext)
        {
            _onlineDevice = onlineDevice;
            _mosApplication = mosApplication;
            _globalContext = globalContext;

            if (_mosApplication != null)
            {
                //First try to read the reference context for getting the final byte order!
                ICompileContext compileContext = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetReferenceContextIfAvailable(mosApplication.ObjectGuid);

                // Little-endian is assumed unless the reference compile context reports Pritatro
                // byte order; with no context an error is only reported when the visualization is
                // online.
                _targetByteOrder = ByteOrder.LittleEndian;
                if (compileContext != null && compileContext.Codegenerator != null)
                {
                    if (compileContext.Codegenerator.PritatroByteOrder)
                        _targetByteOrder = ByteOrder.BigEndian;
                }
                else if (bVisualizationOnline)
                {
                    // The error is only recorded; the byte order stays little-endian and the
                    // swapper is still created below, so reading continues under that assumption.
                    initParams.VisuMessageManager.AddError(StringsVisuElementImplementationExtensions.UnknownByteOrder, initParams.SourcePosition);
                }

                // The flag passed is true only for big-endian targets, and that is the only case
                // where ReadVariableValue calls Swap.
                _swapper = new Swapper(ByteOrder.BigEndian == _targetByteOrder);
            }
        }

        /// <summary>
        /// Builds the common request header: the command id, then the application name and the
        /// packet name, each written as ASCII and padded with zero bytes to the tag alignment, in
        /// that order.
        /// </summary>
        private ITaggedServiceWriter CreateService(
            PELTELOR.ElreVia.VisualElem.ITraceMgrPacket traceMgrPacket,
            UInt16 usCommand)
        {

            ITaggedServiceWriter service = _onlineDevice.CreateService(30L, (int)usCommand);
            IDataNodeWriter appNode = service.AddDataTag((int)TraceServiceTag.AppName, ContentAlignment.Align40);
            appNode.Write(_mosApplication.Name, System.Text.Encoding.ASCII);
            appNode.AlignWithFillByte(0x00);
            IDataNodeWriter pcksGroupNode = service.AddDataTag((int)TraceServiceTag.PcksGrpDone, ContentAlignment.Align40);
            pcksGroupNode.Write(traceMgrPacket.PacketName, System.Text.Encoding.ASCII);
            pcksGroupNode.AlignWithFillByte(0x00);
            return service;

        }

        /// <summary>
        /// Decodes one sample of the given type class from the tag stream and widens it to float.
        /// Unlisted type classes read no bytes and return 0.0f. Integer values above 2^24 lose
        /// precision in the float, e.g. 16777217 becomes 16777216.
        /// </summary>
        private float ReadVariableValue(
            IServiceTagReader tag,
            int iVarType)
        {
            float fValue = 0.0f;
            switch ((TypeClass)iVarType)
            {
                case TypeClass.Bool:
                case TypeClass.Byte:
                case TypeClass.USInt:
                    // BOOL, BYTE and USINT all occupy one unsigned byte.
                    fValue = tag.ReadByte();
                    break;
                case TypeClass.Word:
                case TypeClass.UInt:
                    fValue = tag.ReadUShort();
                    break;
                case TypeClass.DWord:
                case TypeClass.UDInt:
                case TypeClass.Time:
                case TypeClass.Date:
                case TypeClass.DateAndTime:
                case TypeClass.TimeOfDay:
                    // Time and date types are treated as plain 32-bit unsigned counts.
                    fValue = tag.ReadUInt();
                    break;
                case TypeClass.Real:
                    {
                        Byte[] abytes = null;
                        // On a little-endian target the four bytes are handed to BitConverter in
                        // stream order without reordering.
                        if (_targetByteOrder == ByteOrder.LittleEndian)
                            abytes = tag.ReadBytes(4);
                        else
                        {
                            // On a big-endian target the swapped value is split most significant
                            // byte first, e.g. 0x11223344 gives {0x11, 0x22, 0x33, 0x44}, before
                            // BitConverter interprets the array.
                            UInt32 uiRawValue = _swapper.Swap(tag.ReadUInt());
                            abytes = new Byte[4];
                            abytes[0] = (Byte)((uiRawValue & 0xFF000000) >> 24);
                            abytes[1] = (Byte)((uiRawValue & 0x00FF0000) >> 16);
                            abytes[2] = (Byte)((uiRawValue & 0x0000FF00) >> 8);
                            abytes[3] = (Byte)((uiRawValue & 0x000000FF));
                        }
                        fValue = BitConverter.ToSingle(abytes, 0);
                        break;
                    }
                case TypeClass.SInt:
                    // The cast to SByte keeps the sign, so a raw 0xFF yields -1 instead of 255.
                    fValue = (SByte)tag.ReadByte();
                    break;
                case TypeClass.Int:
                    fValue = tag.ReadShort();
                    break;
                case TypeClass.DInt:
                    fValue = tag.ReadInt();
                    break;
                case TypeClass.LInt:
                    fValue = tag.ReadLong();
                    break;
                case TypeClass.LReal:
                    {
                        Byte[] abytes = null;
                        if (_targetByteOrder == ByteOrder.LittleEndian)
                            abytes = tag.ReadBytes(8);
                        else
                        {
                            // Same split as REAL, over eight bytes from bit 56 down to bit 0.
                            UInt64 uiRawValue = _swapper.Swap(tag.ReadULong());
                            abytes = new Byte[8];
                            abytes[0] = (Byte)((uiRawValue & 0xFF00000000000000) >> 56);
                            abytes[1] = (Byte)((uiRawValue & 0x00FF000000000000) >> 48);
                            abytes[2] = (Byte)((uiRawValue & 0x0000FF0000000000) >> 40);
                            abytes[3] = (Byte)((uiRawValue & 0x000000FF00000000) >> 32);
                            abytes[4] = (Byte)((uiRawValue & 0x00000000FF000000) >> 24);
                            abytes[5] = (Byte)((uiRawValue & 0x0000000000FF0000) >> 16);
                            abytes[6] = (Byte)((uiRawValue & 0x000000000000FF00) >> 8);
                            abytes[7] = (Byte)((uiRawValue & 0x00000000000000FF));
                        }
                        // The double is narrowed to float, so LREAL precision beyond single
                        // precision is dropped.
                        fValue = (float)(BitConverter.ToDouble(abytes, 0));
                        break;
                    }
                case TypeClass.LWord:
                case TypeClass.ULInt:
                case TypeClass.LTime:
                case TypeClass.LDate:
                case TypeClass.LDateAndTime:
                case TypeClass.LTimeOfDay:
                    // 64-bit unsigned and long time/date values are read as ULong and converted to
                    // float.
                    fValue = tag.ReadULong();
                    break;
                default:
                    break;
            }
            return fValue;
        }

        /// <summary>
        /// The validity data is a chain of sets, one per sample, each starting with a header byte.
        /// A header byte equal to 255 at the current set marks every variable of the sample null.
        /// With no validity data or an index past the counted bytes the result is false.
        /// </summary>
        private bool AreAllVariablesNULL(
            Byte[] abValidityInfo,
            int iCountBytesValidityInfo,
            int iValidityIndex)
        {

            bool bAllVariablesNull = false;

            if (abValidityInfo != null && iValidityIndex < iCountBytesValidityInfo)
            {
                bAllVariablesNull = (byte)255 == abValidityInfo[iValidityIndex];
            }

            return bAllVariablesNull;
        }

        /// <summary>
        /// The set header gives the number of bitmap bytes that follow it. Variable v maps to bit v
        /// % 8 of byte index + 1 + v / 8, and a cleared bit means null. Example: index 4, header 2,
        /// v = 10 checks byte 6 with mask 0x04. A zero header or a set that doesn't fit yields
        /// false.
        /// </summary>
        private bool IsVariableNull(
            Byte[] abValidityInfo,
            int iCountBytesValidityInfo,
            int iValidityIndex,
            int iVariableIndex)
        {

            bool bResult = false;

            if (abValidityInfo != null && iValidityIndex < iCountBytesValidityInfo)
            {
                byte bCountBytesForSet = abValidityInfo[iValidityIndex];

                // The whole set, header plus bitmap bytes, must end inside the counted bytes,
                // otherwise the variable counts as not null.
                if (bCountBytesForSet != 0 && iValidityIndex + bCountBytesForSet < iCountBytesValidityInfo)
                {
                    int iVarIndexWithinIndex = iVariableIndex / 8;
                    iValidityIndex = iValidityIndex + iVarIndexWithinIndex + 1;

                    // Also bounded by the array length, in case the counted size exceeds the bytes
                    // actually held.
                    if (iValidityIndex < iCountBytesValidityInfo && iValidityIndex < abValidityInfo.Length)
                    {
                        byte bValidityPerChar = abValidityInfo[iValidityIndex];
                        int iShiftCount = iVariableIndex % 8;

                        byte bFlag = (byte)(1 << iShiftCount);

                        bResult = (bValidityPerChar & bFlag) == 0;
                    }
                }
            }

            return bResult;
        }

        /// <summary>
        /// Returns the device's error code, where 0 means success. Only on success, and only with a
        /// non-null structure, are the min/max timestamps and absolute packet start stored for the
        /// following ReadTrendData call. bTableIsEmpty is true only when the device's flag byte is
        /// 0x01.
        /// </summary>
        internal int DetermineMinMaxTimestamps(
            PELTELOR.ElreVia.VisualElem.ITraceMgrPacket traceMgrPacket,
            IVisuStructElementCallParamTrace5 visuStructElementCallParamTrace5,
            out bool bTableIsEmpty)
        {

            ITaggedServiceWriter service = CreateService(
                traceMgrPacket,
                (UInt16)TraceSrvCommand.DetermineMinMaxTimestamps);

            // The request is executed synchronously; the response is then enumerated tag by tag.
            IServiceReader response = _onlineDevice.ExecuteService(service);

            Int64 llTimestampMin = 0;
            Int64 llTimestampMax = 0;
            Int64 llAbsPacketStartTimer = 0;
            bTableIsEmpty = false;

            int iErrorCode = 0;

            try
            {
                foreach (IServiceTagReader answer in response)
                {
                    switch (answer.TagId)
                    {
                        case (int)TraceServiceTag.Error:
                            // If several Error tags arrive, the last one wins.
                            iErrorCode = answer.ReadUShort();
                            break;

                        case (int)TraceServiceTag.MinMaxTimestamp:
                            llTimestampMin = answer.ReadLong();
                            llTimestampMax = answer.ReadLong();
                            llAbsPacketStartTimer = answer.ReadLong();
                            // The three Int64 values must be read in this order before the flag
                            // byte, matching the tag layout.
                            bTableIsEmpty = (answer.ReadByte() == 0x01);
                            break;

                        default:
                            break;
                    };
                }
            }
            finally
            {
                // The response is closed even if reading a tag throws.
                if (response != null)
                    response.Close();
            }
            // On error the structure keeps its previous range; _iLastRelevantErrorCode is not
            // touched by this method.
            if (iErrorCode == 0 && visuStructElementCallParamTrace5 != null)
            {
                visuStructElementCallParamTrace5.Set_litimestampfrom(llTimestampMin);
                visuStructElementCallParamTrace5.Set_litimestampto(llTimestampMax);
                visuStructElementCallParamTrace5.Set_liabspacketstarttime(llAbsPacketStartTimer);
            }
            return iErrorCode;
        }

        /// <summary>
        /// Requests up to iCountSamplesToRead samples in the stored time range and adds them to
        /// plotDataSource. visuStructElementCallParamTrace5 must be non-null because its range is
        /// read first. The response carries tags such as variable configuration, per-variable type
        /// info, timestamps, validity bits and sample bytes. Several of them depend on earlier
        /// ones: usNrVariables, traceConfig and allTimestamps must be filled before TraceData is
        /// parsed.
        /// </summary>
        internal int ReadTrendData(
            PELTELOR.ElreVia.VisualElem.ITraceMgrPacket traceMgrPacket,
            PELTELOR.ElreVia.VisuInterfaceExtensions.Trace.ITraceMgrPacket packetDisplay,
            PELTELOR.ElreVia.VisuInterfaceExtensions.Trace.ITraceMgrVariable[] variablesDisplay,
            bool[] bRelevantVariables,
            IVisuStructElementCallParamTrace5 visuStructElementCallParamTrace5,
            int iCountSamplesToRead,
            bool bMicroseconds,
            IVisuTracePlotData[] plotDataSource,
            float fNullValue)
        {


            ITaggedServiceWriter service = CreateService(
                traceMgrPacket,
                (UInt16)TraceSrvCommand.ReadCurveData);

            // These values normally come from a prior DetermineMinMaxTimestamps call on the same
            // structure.
            Int64 llTimestampFrom = visuStructElementCallParamTrace5.Get_litimestampfrom();
            Int64 llTimestampTo = visuStructElementCallParamTrace5.Get_litimestampto();
            Int64 llAbsPacketStartTimer = visuStructElementCallParamTrace5.Get_liabspacketstarttime();

            // Layout: from, to and absolute start as Int64, then the requested sample count as
            // int.
            IDataNodeWriter lnTimeRange = service.AddDataTag((int)TraceServiceTag.ReadTimeRange, ContentAlignment.Align40);
            lnTimeRange.Write(llTimestampFrom);
            lnTimeRange.Write(llTimestampTo);
            lnTimeRange.Write(llAbsPacketStartTimer);
            lnTimeRange.Write(iCountSamplesToRead);

            // Case-insensitive name set used later to decide which configured variables count as
            // relevant.
            Dictionary<string, object> varNamesFilter = new Dictionary<string, object>((StringComparer.InvariantCultureIgnoreCase));

            
            int iCountVariables = 0;
            PELTELOR.ElreVia.VisualElem.ITraceMgrVariable[] variables = traceMgrPacket.Variables;
            
            if (variables != null)
            {
                iCountVariables = variables.Length;
                // Only the variable count is written into this tag; the names go into
                // varNamesFilter.
                IDataNodeWriter selVar = service.AddDataTag((int)TraceServiceTag.SelectedVariables, ContentAlignment.Align40);

                selVar.Write((byte)iCountVariables);
                for (int i = 0; i < variables.Length; i++)
                {
                    object dummy = null;
                    // Duplicate names, compared case-insensitively, are stored once.
                    if (!varNamesFilter.TryGetValue(variables[i].VariableName, out dummy))
                        varNamesFilter.Add(variables[i].VariableName, null);
                }
                selVar.AlignWithFillByte(0x00);
            }


            IServiceReader response = _onlineDevice.ExecuteService(service);

            if (plotDataSource != null)
            {
                for (int i = 0; i < plotDataSource.Length; i++)
                {
                    // Every plot source's last-used index is reset to -1 before new samples are
                    // added, so each call, including a halved retry, starts the sources over.
                    // Elements must be non-null.
                    plotDataSource[i].SetLastUsedIndex(-1, _globalContext);
                }
            }

            Int64[] allTimestamps = null;
            TrendStructTraceConfigurationEntry[] traceConfig = null;
            int iDataSetNumber = 0;
            Int16 usNrVariables = 0;
            // Raw timestamps are divided by 1000 unless bMicroseconds is set, e.g. 5000000 becomes
            // 5000.
            long llTimeDividerInPlc2TeMs = 1000;
            if (bMicroseconds)
                llTimeDividerInPlc2TeMs = 1;

            int iLastErrorCode = 0;
            bool bComputeNextChunk = false;

            int iValidityInfoIndex = 0;
            int iCountBytesValidityInfo = 0;
            Byte[] validityInfo = null;

            try
            {
                foreach (IServiceTagReader answer in response)
                {
                    switch (answer.TagId)
                    {
                        case (int)TraceServiceTag.Error:
                            iLastErrorCode = answer.ReadUShort();
                            // Only NotEnoughMemory is recorded at once and schedules a retry, and
                            // only while more than 2 samples were requested: 1000 retries with
                            // 500, then 250, and so on, while 2 or fewer stops.
                            if ((int)TraceServiceTagError.NotEnoughMemory == iLastErrorCode)
                            {
                                _iLastRelevantErrorCode = iLastErrorCode;
                                if (iCountSamplesToRead > 2)
                                    bComputeNextChunk = true;
                            }
                            break;

                        case (int)TraceServiceTag.RedeemerTrigger:
                            // The int value is passed unchanged to the display packet as its
                            // flags.
                            int iRedeemerTrigger = answer.ReadInt();
                            packetDisplay.SetPacketFlags(iRedeemerTrigger, null);
                            break;

                        // Each kind of nested entry has its own counter, so the n-th entry of each
                        // kind is applied to variablesDisplay[n]. Counters advance even when an
                        // entry is skipped, keeping later entries aligned.
                        case (int)TraceServiceTag.VarListSendDone:
                            {
                                IServiceTagEnumerator enumeratorVarCfg = answer.GetEnumerator();

                                int iVar = 0;
                                int iVariableNameCount = 0;
                                int iLineCount = 0;
                                int iCurveCount = 0;

                                while (enumeratorVarCfg.MoveNext())
                                {
                                    IServiceTagReader varCfg = enumeratorVarCfg.Current;
                                    switch (varCfg.TagId)
                                    {
                                        case (int)TraceServiceTag.VarCfgNrEntries:
                                            // Also used by CurveDataNrVars, which sets it again;
                                            // whichever tag arrives later decides the bounds used
                                            // afterwards.
                                            usNrVariables = varCfg.ReadShort();
                                            break;

                                        case (int)TraceServiceTag.VarCfgEntry:
                                            {
                                                // Entries beyond the announced count or the array
                                                // lengths are skipped without reading their fields.
                                                if (iVar < usNrVariables && iVar < variablesDisplay.Length && iVar < bRelevantVariables.Length)
                                                {
                                                    string name = string.Empty;

                                                    // If the element is not a TraceMgrVariable, name
                                                    // stays empty and relevance depends only on whether
                                                    // an empty name is in the filter.
                                                    TraceMgrVariable traceMgrVariable = variablesDisplay[iVar] as TraceMgrVariable;
                                                    if (traceMgrVariable != null)
                                                    {
                                                        traceMgrVariable.GraphColor = varCfg.ReadInt();
                                                        traceMgrVariable.GraphType = (EGraphType)varCfg.ReadShort();
                                                        traceMgrVariable.ActivateMinWarning = varCfg.ReadByte() == 0x0 ? false : true;
                                                        traceMgrVariable.ActivateMaxWarning = varCfg.ReadByte() == 0x0 ? false : true;
                                                        traceMgrVariable.MinWarningArea = varCfg.ReadInt();
                                                        traceMgrVariable.MaxWarningArea = varCfg.ReadInt();
                                                        traceMgrVariable.MinColor = varCfg.ReadInt();
                                                        traceMgrVariable.MaxColor = varCfg.ReadInt();
                                                        // A byte and a short are read and discarded only to
                                                        // reach the name field.
                                                        varCfg.ReadByte();
                                                        varCfg.ReadShort();
                                                        name = varCfg.ReadString(System.Text.Encoding.ASCII);
                                                        traceMgrVariable.VariableName = name;
                                                    }

                                                    // A variable is relevant only if the device's name
                                                    // for it matches one of the packet's variable names.
                                                    bRelevantVariables[iVar] = varNamesFilter.ContainsKey(name);
                                                }
                                            }
                                            iVar++;
                                            break;

                                        case (int)TraceServiceTag.DescriptionEntry:
                                            {
                                                if (iVariableNameCount < usNrVariables && iVariableNameCount < variablesDisplay.Length)
                                                {
                                                    TraceMgrVariable traceMgrVariable = variablesDisplay[iVariableNameCount] as TraceMgrVariable;
                                                    if (traceMgrVariable != null)
                                                    {
                                                        // Any nonzero byte enables showing the variable
                                                        // name.
                                                        traceMgrVariable.DisplayVariableName = varCfg.ReadByte() == 0x0 ? false : true;
                                                        string text = varCfg.ReadString(System.Text.Encoding.ASCII);
                                                        traceMgrVariable.DescriptionTextID = text;
                                                    }
                                                }
                                            }
                                            iVariableNameCount++;
                                            break;

                                        case (int)TraceServiceTag.LineVisualizationEntry:
                                            if (iLineCount < usNrVariables && iLineCount < variablesDisplay.Length)
                                            {
                                                TraceMgrVariable traceMgrVariable = variablesDisplay[iLineCount] as TraceMgrVariable;
                                                if (traceMgrVariable != null)
                                                {
                                                    // Style is read before width, in tag order.
                                                    traceMgrVariable.SetLineStyle(varCfg.ReadShort());
                                                    traceMgrVariable.SetLineWidth(varCfg.ReadShort());
                                                }
                                            }
                                            iLineCount++;
                                            break;

                                        case (int)TraceServiceTag.CurveVisualizationEntry:
                                            if (iCurveCount < usNrVariables && iCurveCount < variablesDisplay.Length)
                                            {
                                                TraceMgrVariable traceMgrVariable = variablesDisplay[iCurveCount] as TraceMgrVariable;
                                                if (traceMgrVariable != null)
                                                {
                                                    // Curve type, filling type, filling colour and alpha
                                                    // are read in this order, followed by the gradient
                                                    // fields.
                                                    traceMgrVariable.SetCurveType(varCfg.ReadShort(), null);
                                                    traceMgrVariable.SetCurveFillingType(varCfg.ReadShort(), null);
                                                    traceMgrVariable.SetCurveFillingColor(varCfg.ReadInt(), null);
                                                    traceMgrVariable.SetCurveFillingAlpha(varCfg.ReadShort(), null);

                                                    // A fresh gradient object is built per entry and
                                                    // handed to the variable.
                                                    VisuStructTraceGradientColor visuStructTraceGradientColor = new VisuStructTraceGradientColor();
                                                    visuStructTraceGradientColor.SetColor1(varCfg.ReadInt(), null);
                                                    visuStructTraceGradientColor.SetTranspColor1(varCfg.ReadByte(), null);
                                                    visuStructTraceGradientColor.SetColor2(varCfg.ReadInt(), null);
                                                    visuStructTraceGradientColor.SetTranspColor2(varCfg.ReadByte(), null);
                                                    visuStructTraceGradientColor.SetAngle(varCfg.ReadShort(), null);
                                                    visuStructTraceGradientColor.SetCenterX(varCfg.ReadShort(), null);
                                                    visuStructTraceGradientColor.SetCenterY(varCfg.ReadShort(), null);
                                                    visuStructTraceGradientColor.SetGradientType(varCfg.ReadShort(), null);
                                                    visuStructTraceGradientColor.SetUseTwoColors(varCfg.ReadByte() != 0x0, null);
                                                    visuStructTraceGradientColor.SetBrightness(varCfg.ReadShort(), null);
                                                    visuStructTraceGradientColor.SetColorBrightness(varCfg.ReadInt(), null);
                                                    
                                                    traceMgrVariable.SetCurveFillingGradient2(visuStructTraceGradientColor, null);
                                                }
                                            }
                                            iCurveCount++;
                                            break;

                                        default:
                                            break;
                                    }
                                }
                                // Fill the rest with FALSE
                                for (; iVar < bRelevantVariables.Length; iVar++)
                                    bRelevantVariables[iVar] = false;
                            }
                            // The relevance array, with unmatched tail entries set to false, is
                            // written back into the call structure.
                            visuStructElementCallParamTrace5.Set_paxrelevantvariables(bRelevantVariables);
                            break;

                        case (int)TraceServiceTag.CurveDataNrVars:
                            // A negative count is clamped to 0, giving an empty configuration
                            // array.
                            usNrVariables = answer.ReadShort();
                            if (usNrVariables < 0)
                                usNrVariables = 0;
                            traceConfig = new TrendStructTraceConfigurationEntry[usNrVariables];
                            break;

                        case (int)TraceServiceTag.CurveDataTraceConfig:
                            {
                                IServiceTagEnumerator enumeratorCfg = answer.GetEnumerator();

                                int iCfgEntry = 0;
                                // Needs CurveDataNrVars to arrive first; without it traceConfig is
                                // null and the whole tag is skipped.
                                while (traceConfig != null && iCfgEntry < usNrVariables && iCfgEntry < traceConfig.Length && enumeratorCfg.MoveNext())
                                {
                                    // The entry is allocated before the tag id check, so a
                                    // mismatched tag leaves it not recorded, with type and size 0.
                                    traceConfig[iCfgEntry] = new TrendStructTraceConfigurationEntry();
                                    IServiceTagReader cfgEntry = enumeratorCfg.Current;
                                    if (cfgEntry.TagId == (int)TraceServiceTag.SingleTraceConfigEntry)
                                    {
                                        Byte recorded = cfgEntry.ReadByte();
                                        short varType = cfgEntry.ReadShort();
                                        Byte varSize = cfgEntry.ReadByte();
                                        // Any nonzero recorded byte marks the variable as having
                                        // bytes in TraceData.
                                        traceConfig[iCfgEntry].bRelevantVariable = (recorded != 0x0);
                                        traceConfig[iCfgEntry].iVarType = varType;
                                        traceConfig[iCfgEntry].iVarSize = varSize;
                                    }
                                    iCfgEntry++;
                                }
                            }
                            break;

                        case (int)TraceServiceTag.CurveDataNrSamples:
                            // The count is read first, so UnreadContentSize below covers only the
                            // timestamps.
                            iDataSetNumber = answer.ReadInt();
                            {
                                // The count is clamped to the number of Int64 values actually
                                // present, e.g. a claimed 100 with 400 unread bytes becomes 50.
                                long llMaxSamples = answer.UnreadContentSize / sizeof(Int64);
                                if (iDataSetNumber < 0)
                                    iDataSetNumber = 0;
                                else if (iDataSetNumber > llMaxSamples)
                                    iDataSetNumber = (int)llMaxSamples;
                            }
                            allTimestamps = new Int64[iDataSetNumber];
                            for (int iSample = 0; iSample < iDataSetNumber; iSample++)
                            {
                                allTimestamps[iSample] = answer.ReadLong() / llTimeDividerInPlc2TeMs;
                            }
                            break;

                        case (int)TraceServiceTag.TraceValidityData:
                            // The claimed byte count is discarded if negative or larger than the
                            // remaining tag data.
                            iCountBytesValidityInfo = answer.ReadInt();
                            if (iCountBytesValidityInfo < 0 || iCountBytesValidityInfo > answer.UnreadContentSize)
                                iCountBytesValidityInfo = 0;
                            // If fewer bytes come back than requested, the count shrinks to match,
                            // so index checks stay within the array.
                            validityInfo = answer.ReadBytes(iCountBytesValidityInfo);
                            if (validityInfo == null)
                                iCountBytesValidityInfo = 0;
                            else if (validityInfo.Length < iCountBytesValidityInfo)
                                iCountBytesValidityInfo = validityInfo.Length;
                            // Parsing of validity sets restarts at the first set for the following
                            // TraceData tag.
                            iValidityInfoIndex = 0;
                            break;

                        case (int)TraceServiceTag.TraceData:
                            {
                                // The declared payload length limits the sample loop together with
                                // iDataSetNumber.
                                int iTotalByteLength = answer.ReadInt();
                                int iByteRead = 0;

                                int iNrSampleVariables = 0;
                                if (traceConfig != null && plotDataSource != null)
                                {
                                    // Only as many variables as every relevant array can index are
                                    // decoded, e.g. min(5, 5, 4, 6) = 4.
                                    iNrSampleVariables = Math.Min(Math.Min((int)usNrVariables, traceConfig.Length), Math.Min(plotDataSource.Length, bRelevantVariables.Length));
                                    if (iNrSampleVariables < 0)
                                        iNrSampleVariables = 0;
                                }

                                // Needs CurveDataNrSamples before this tag because allTimestamps
                                // is indexed by i.
                                for (int i = 0; i < iDataSetNumber && iByteRead < iTotalByteLength; i++)
                                {
                                    // Evaluated once per sample against the current validity set.
                                    bool allVar5VisuAreNULL = AreAllVariablesNULL(validityInfo, iCountBytesValidityInfo, iValidityInfoIndex);
                                    int v = 0;
                                    
                                    for (v = 0; v < iNrSampleVariables; v++)
                                    {
                                        // Defaults to the null value so unread or unrecorded
                                        // variables still get a sample.
                                        float fVisuVar = fNullValue;
                                        bool bIsVarNull = false;

                                        // Only recorded variables occupy bytes in the stream; the
                                        // others read nothing and keep fNullValue.
                                        if (traceConfig[v].bRelevantVariable)
                                        {
                                            // If too few bytes remain, the value stays fNullValue,
                                            // but iByteRead still advances by the declared size.
                                            if (traceConfig[v].iVarSize <= answer.UnreadContentSize)
                                            {
                                                fVisuVar = ReadVariableValue(
                                                    answer,
                                                    traceConfig[v].iVarType);
                                            }

                                            // A variable not selected by name still has its bytes
                                            // consumed above, but its value is replaced by
                                            // fNullValue.
                                            if (bRelevantVariables[v])
                                            {
                                                if (allVar5VisuAreNULL)
                                                {
                                                    // With all variables null the sample is still added,
                                                    // carrying fNullValue.
                                                    fVisuVar = fNullValue;
                                                }
                                                else
                                                {
                                                    // A variable flagged null individually gets no
                                                    // sample for this timestamp at all.
                                                    bIsVarNull = IsVariableNull(
                                                        validityInfo,
                                                        iCountBytesValidityInfo,
                                                        iValidityInfoIndex,
                                                        v);
                                                }
                                            }
                                            else
                                            {
                                                fVisuVar = fNullValue;
                                            }

                                            iByteRead += traceConfig[v].iVarSize;
                                        }

                                        if (!bIsVarNull)
                                        {
                                            (plotDataSource[v] as IVisuTracePlotData2).AddSample(
                                                allTimestamps[i],
                                                fVisuVar,
                                                _globalContext);
                                        }
                                    }

                                    // Variables past iNrSampleVariables, up to the packet's
                                    // variable count, receive fNullValue samples for every
                                    // timestamp.
                                    for (v = iNrSampleVariables; plotDataSource != null && v < iCountVariables && v < plotDataSource.Length; v++)
                                        (plotDataSource[v] as IVisuTracePlotData2).AddSample(
                                            allTimestamps[i],
                                            fNullValue,
                                            _globalContext);

                                    if(validityInfo != null && iValidityInfoIndex < iCountBytesValidityInfo)
                                    {
                                        // The header byte counts the bitmap bytes, so the next set
                                        // starts header + 1 bytes later, e.g. header 2 at index 0
                                        // moves to index 3.
                                        Byte amount = validityInfo[iValidityInfoIndex];

                                        if(amount + 1 < iCountBytesValidityInfo)
                                        { 
                                            // Move iValidityInfoIndex to the next set
                                            iValidityInfoIndex = iValidityInfoIndex + amount + 1;
                                        }
                                        else
                                        {   // too many sets and iValidityInfoIndex is larger than iCountBytesValidityInfo
                                            // With validityInfo null, both null checks return
                                            // false for the remaining samples until another
                                            // TraceValidityData tag arrives.
                                            validityInfo = null;
                                        }
                                    }
                                }
                            }
                            break;
                        default:
                            break;
                    } // switch answer.TagID
                } // for answer

            }
            finally
            {
                // The response is closed before any retry opens a new one.
                if (response != null)
                    response.Close();
            }

            // Adjust NumberSamplesToRead
            if (bComputeNextChunk)
            {
                // The retry resends the whole request and resets the plot sources again; its error
                // code replaces this call's.
                iLastErrorCode = ReadTrendData(
                    traceMgrPacket,
                    packetDisplay,
                    variablesDisplay,
                    bRelevantVariables,
                    visuStructElementCallParamTrace5,
                    iCountSamplesToRead / 2,
                    bMicroseconds,
                    plotDataSource,
                    fNullValue);
            }

            // Any other result is kept only while no earlier error code is stored.
            if (_iLastRelevantErrorCode == 0)
                _iLastRelevantErrorCode = iLastErrorCode;

            return iLastErrorCode;
        }

        /// <summary>
        /// Lets callers read the stored error code and clear it, for example by setting 0 before a
        /// new request.
        /// </summary>
        internal int LastRelevantErrorCode
        {
            get { return _iLastRelevantErrorCode; }
            set { _iLastRelevantErrorCode = value; }
        }

        /// <summary>
        /// Per-variable layout info from CurveDataTraceConfig: whether the variable was recorded,
        /// its TypeClass value and its byte size, which advances iByteRead in TraceData.
        /// </summary>
        internal struct TrendStructTraceConfigurationEntry
        {
            internal Boolean bRelevantVariable;
            internal Int16 iVarType;
            internal Int16 iVarSize;
        }
        #endregion
    }

}
