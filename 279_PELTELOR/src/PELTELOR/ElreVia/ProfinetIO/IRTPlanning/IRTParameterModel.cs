/*
 * Keeps three structured parameters on a connector's host parameter set (global data, frame data
 * and begin/end data) in step with planning objects passed in. Each of the three has a Changed
 * method and a Save method. The Changed method rebuilds the text form of the in-memory values and
 * compares it with the stored sub-element values. The Save method first defines or redefines the
 * device's local structure and array types, sized to the data, then fetches or adds the parameter
 * and writes the same text forms into it. Because both sides share formatting rules, a saved value
 * reads back as unchanged only if the two methods build identical strings. Each public method
 * reads or writes parameters only when the connector given to the constructor or to SlaveConnector
 * is an IConnector11. The Save methods also need a non-null device and redefine its types only
 * when the device is marked for modification.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.ProfinetIO.Config;

namespace PELTELOR.ElreVia.ProfinetIO.IRTPlanning
{
    class IRTParameterModel
    {
        /// <summary>
        /// The connector whose host parameter set holds the three parameters. It stays null when
        /// the connector given is not an IConnector11, and every public method then skips its
        /// parameter work.
        /// </summary>
        IConnector11 _slaveConnector;

        /// <summary>
        /// Leaves the connector null, so SlaveConnector must be set before any method reads or
        /// writes parameters.
        /// </summary>
        public IRTParameterModel() { }

        public IRTParameterModel(IConnector slaveConnector)
        {
            // The 'as' cast yields null for a connector that is not an IConnector11 instead of
            // throwing.
            _slaveConnector = (slaveConnector) as IConnector11;

        }

        /// <summary>
        /// Reports true when the stored global data parameter is missing, or when its NumberOfPorts
        /// or PortDelays text differs from globalData. IRDataUUID and FrameDataProperties are
        /// written by SaveGlobalData but are not compared here. Sub-elements the stored type lacks
        /// are skipped rather than counted as a change, and with no connector the result is false.
        /// </summary>
        public bool GlobalDataChanged(IRTGlobalData globalData)
        {
            bool retVal = false;
            if (_slaveConnector != null)
            {
                // Parameters are looked up by fixed numeric ID in the connector's host parameter
                // set; the same IDs are used by the Save methods, RemoveIRTParameter and
                // CheckHasIRTParameter.
                IParameter globalDataParameter = _slaveConnector.HostParameterSet.GetParameter((uint)Constants.PARAMETERID_IRT_GLOBALDATA);
                if (globalDataParameter != null)
                {
                    if (globalDataParameter.SubElements.Contains("NumberOfPorts"))
                    {
                        // Values are compared as text, so the stored value must be the exact
                        // ToString form; for two ports the stored text must be "2".
                        retVal |= !globalDataParameter.SubElements["NumberOfPorts"].Value.Equals(globalData.NumberOfPorts.ToString());
                    }
                    if (globalDataParameter.SubElements.Contains("PortDelays"))
                    {
                        // Builds the same flat list SaveGlobalData writes: four values per port in
                        // Tx, Rx, line Rx, yellow order. One port with 10, 20, 5 and 100 gives
                        // "[10,20,5,100]".
                        string portDelays = "[";
                        foreach (MaxPortDelay delay in globalData.PortDelays)
                        {
                            portDelays += delay.MaxPortTxDelay.ToString();
                            portDelays += ",";
                            portDelays += delay.MaxPortRxDelay.ToString();
                            portDelays += ",";
                            portDelays += delay.MaxLineRxDelay.ToString();
                            portDelays += ",";
                            portDelays += delay.YellowTime.ToString();
                            portDelays += ",";
                        }
                        // Drops the trailing comma. With no port delays the text becomes "[]".
                        portDelays = portDelays.TrimEnd(',');
                        portDelays += "]";
                        retVal |= !globalDataParameter.SubElements["PortDelays"].Value.Equals(portDelays);
                    }
                }
                else
                    retVal = true;
            }

            return retVal;
        }

        /// <summary>
        /// Reports true when the frame data parameter is missing, when its element count differs
        /// from frameData.Count, or when any per-frame field's text differs. The list is compared
        /// as given, so it must be filtered the same way SaveFrameData filtered it for relative
        /// forwarders, or the counts can differ.
        /// </summary>
        public bool FrameDataChanged(List<IRTFrameData> frameData)
        {
            bool retVal = false;
            if (_slaveConnector != null)
            {
                IParameter frameArrayDataParameter = _slaveConnector.HostParameterSet.GetParameter((uint)Constants.PARAMETERID_FRAMEDATA);
                if (frameArrayDataParameter != null)
                {
                    // The count check runs only when the stored parameter has sub-elements. A
                    // count mismatch sets the result and skips the per-field loop below.
                    if (frameArrayDataParameter.HasSubElements && frameArrayDataParameter.SubElements.Count != frameData.Count)
                    {
                        retVal = true;
                    }

                    if(!retVal)
                    {
                        // frameIndex pairs the n-th frame of the list with the n-th stored array
                        // element, so the same frames in another order are compared against
                        // different elements.
                        int frameIndex = 0;
                        foreach (IRTFrameData iData in frameData)
                        {
                            if (frameArrayDataParameter.SubElements[frameIndex] != null && frameArrayDataParameter.SubElements[frameIndex].SubElements.Contains("DataLength"))
                            {
                                // The |= keeps any difference already found; later equal fields
                                // cannot clear it, so the loop runs on but the result stays true.
                                retVal |= !frameArrayDataParameter.SubElements[frameIndex].SubElements["DataLength"].Value.Equals(iData.DataLength.ToString());
                            }
                            if (frameArrayDataParameter.SubElements[frameIndex] != null && frameArrayDataParameter.SubElements[frameIndex].SubElements.Contains("FrameSendOffset"))
                            {
                                retVal |= !frameArrayDataParameter.SubElements[frameIndex].SubElements["FrameSendOffset"].Value.Equals(iData.FrameSendOffset.ToString());
                            }
                            if (frameArrayDataParameter.SubElements[frameIndex] != null && frameArrayDataParameter.SubElements[frameIndex].SubElements.Contains("ReductionRatio"))
                            {
                                retVal |= !frameArrayDataParameter.SubElements[frameIndex].SubElements["ReductionRatio"].Value.Equals(iData.ReductionRatio.ToString());
                            }
                            if (frameArrayDataParameter.SubElements[frameIndex] != null && frameArrayDataParameter.SubElements[frameIndex].SubElements.Contains("Phase"))
                            {
                                retVal |= !frameArrayDataParameter.SubElements[frameIndex].SubElements["Phase"].Value.Equals(iData.Phase.ToString());
                            }
                            if (frameArrayDataParameter.SubElements[frameIndex] != null && frameArrayDataParameter.SubElements[frameIndex].SubElements.Contains("FrameID"))
                            {
                                retVal |= !frameArrayDataParameter.SubElements[frameIndex].SubElements["FrameID"].Value.Equals(iData.FrameID.ToString());
                            }
                            if (frameArrayDataParameter.SubElements[frameIndex] != null && frameArrayDataParameter.SubElements[frameIndex].SubElements.Contains("EtherType"))
                            {
                                // EtherType is stored as a 16# literal with four upper-case hex
                                // digits; 26 becomes "16#001A" and 0xABCD becomes "16#ABCD".
                                // SaveFrameData writes the same format.
                                retVal |= !frameArrayDataParameter.SubElements[frameIndex].SubElements["EtherType"].Value.Equals(string.Format("16#{0:X4}", iData.EtherType));
                            }
                            if (frameArrayDataParameter.SubElements[frameIndex] != null && frameArrayDataParameter.SubElements[frameIndex].SubElements.Contains("RxPort"))
                            {
                                retVal |= !frameArrayDataParameter.SubElements[frameIndex].SubElements["RxPort"].Value.Equals(iData.RxPort.ToString());
                            }
                            if (frameArrayDataParameter.SubElements[frameIndex] != null && frameArrayDataParameter.SubElements[frameIndex].SubElements.Contains("FrameDetails"))
                            {
                                retVal |= !frameArrayDataParameter.SubElements[frameIndex].SubElements["FrameDetails"].Value.Equals(iData.FrameDetails.ToString());
                            }
                            if (frameArrayDataParameter.SubElements[frameIndex] != null && frameArrayDataParameter.SubElements[frameIndex].SubElements.Contains("TxPortGroup"))
                            {
                                // The nested TxPortGroup fields are checked one by one; a stored
                                // type without one of them skips that comparison.
                                if (frameArrayDataParameter.SubElements[frameIndex].SubElements["TxPortGroup"].SubElements.Contains("NumberOfTxPortGroups"))
                                {
                                    retVal |= !frameArrayDataParameter.SubElements[frameIndex].SubElements["TxPortGroup"].SubElements["NumberOfTxPortGroups"].Value.Equals(iData.TxPortGroup.NumberOfTxPortGroups.ToString());
                                }
                                if (frameArrayDataParameter.SubElements[frameIndex].SubElements["TxPortGroup"].SubElements.Contains("TxPortGroupArray"))
                                {
                                    int count = 0;
                                    string txPortGroups = "[";
                                    foreach (byte partOfTxPortGroup in iData.TxPortGroup.TxPortGroupArray)
                                    {
                                        txPortGroups += partOfTxPortGroup.ToString();
                                        txPortGroups += ",";
                                        count++;
                                    }

                                    // The listed bytes are followed by an "n(0)" entry for the
                                    // remaining zeros up to 16; a group array holding 3 and 0
                                    // gives "[3,0,14(0)]". This must match the text SaveFrameData
                                    // builds.
                                    txPortGroups += string.Format("{0}(0)", 16 - count);
                                    txPortGroups += "]";
                                    retVal |= !frameArrayDataParameter.SubElements[frameIndex].SubElements["TxPortGroup"].SubElements["TxPortGroupArray"].Value.Equals(txPortGroups);
                                }
                            }

                            frameIndex++;
                        }
                    }
                    
                }
                else
                    retVal = true;
            }

            return retVal;
        }

        /// <summary>
        /// Reports true when StartOfRedFrameID, EndOfRedFrameID or the port count differ as text.
        /// If those agree, it also reports true when any port's number, assignment count, or Rx/Tx
        /// period begins and phase masks differ. The nested walk uses the same element names and
        /// formats as SaveBeginEndData, so the two methods must be changed together.
        /// </summary>
        public bool BeginEndDataChanged(IRTBeginEndData beginEndData)
        {
            bool retVal = false;
            if (_slaveConnector != null)
            {
                IParameter beginEndDataParameter = _slaveConnector.HostParameterSet.GetParameter((uint)Constants.PARAMETERID_IRT_BEGINENDDATA);
                if (beginEndDataParameter != null)
                {
                    if (beginEndDataParameter.SubElements.Contains("StartOfRedFrameID"))
                    {
                        retVal |= !beginEndDataParameter.SubElements["StartOfRedFrameID"].Value.Equals(beginEndData.StartOfRedFrameID.ToString());
                    }
                    if (beginEndDataParameter.SubElements.Contains("EndOfRedFrameID"))
                    {
                        retVal |= !beginEndDataParameter.SubElements["EndOfRedFrameID"].Value.Equals(beginEndData.EndOfRedFrameID.ToString());
                    }
                    if (beginEndDataParameter.SubElements.Contains("NumberOfPorts"))
                    {
                        // The stored port count is compared with the number of entries in
                        // RedBeginEndGroup, the same figure SaveBeginEndData writes and uses to
                        // size RedBeginEndGroupArray.
                        retVal |= !beginEndDataParameter.SubElements["NumberOfPorts"].Value.Equals(beginEndData.RedBeginEndGroup.Count.ToString());
                    }
                    // The array walk runs only while no difference has been found; once a
                    // top-level field differs, the result is already true and the nested
                    // comparisons are skipped.
                    if (!retVal && beginEndDataParameter.SubElements.Contains("RedBeginEndGroupArray"))
                    {
                        IDataElement redBeginEndArray = beginEndDataParameter.SubElements["RedBeginEndGroupArray"];
                        int portArrayIndex = 0;
                        foreach (Port port in beginEndData.RedBeginEndGroup)
                        {
                            // Ports and stored array elements are paired by position; the walk
                            // stops at the first position for which the stored array yields no
                            // element.
                            IDataElement redBeginEndGroup = redBeginEndArray.SubElements[portArrayIndex];
                            if (redBeginEndGroup == null)
                                break;

                            if (redBeginEndGroup.SubElements.Contains("PortNr"))
                            {
                                // PortNr is stored one higher than the in-memory value, so port 0
                                // is compared with "1".
                                retVal |= !redBeginEndGroup.SubElements["PortNr"].Value.Equals((port.PortNr + 1).ToString());
                            }
                            if (redBeginEndGroup.SubElements.Contains("NumberOfAssignments"))
                            {
                                retVal |= !redBeginEndGroup.SubElements["NumberOfAssignments"].Value.Equals(port.NumberOfAssignments.ToString());
                            }
                            // Fetched without a Contains check; when it yields null, this port's
                            // assignment groups are not compared.
                            IDataElement beginEndAssignmentArray = redBeginEndGroup.SubElements["BeginEndAssigmentArray"];
                            if (beginEndAssignmentArray != null)
                            {
                                int assignmentGroupIndex = 0;
                                foreach (BeginEndAssignmentGroup assignGroup in port.BeginEndAssignments)
                                {
                                    // Only as many assignment groups as the stored array yields
                                    // are compared; CreateBeginEndAssignmentGroup sizes that array
                                    // 0..3.
                                    if (beginEndAssignmentArray.SubElements[assignmentGroupIndex] == null)
                                        break;

                                    IDataElement beginEndGroup = beginEndAssignmentArray.SubElements[assignmentGroupIndex];
                                    IDataElement beginEndAssignmentGroupRx = beginEndGroup.SubElements["BeginEndAssigmentGroupRx"];
                                    IDataElement beginEndAssignmentGroupTx = beginEndGroup.SubElements["BeginEndAssigmentGroupTx"];
                                    BeginEndAssignment rxBeginEndAssignment = assignGroup.RxBeginEndAssignment;
                                    // A missing Rx assignment is compared as a default
                                    // BeginEndAssignment, the same substitute SaveBeginEndData
                                    // writes, so a null side saved earlier reads back as
                                    // unchanged.
                                    if (rxBeginEndAssignment == null)
                                        rxBeginEndAssignment = new BeginEndAssignment();

                                    retVal |= !beginEndAssignmentGroupRx.SubElements["RedOrangePeriodBegin"].Value.Equals(rxBeginEndAssignment.RedOrangePeriodBegin.ToString());

                                    retVal |= !beginEndAssignmentGroupRx.SubElements["OrangePeriodBegin"].Value.Equals(rxBeginEndAssignment.OrangePeriodBegin.ToString());

                                    retVal |= !beginEndAssignmentGroupRx.SubElements["GreenPeriodBegin"].Value.Equals(rxBeginEndAssignment.GreenPeriodBegin.ToString());

                                    // Phases use the same 16# four-hex-digit form as EtherType; a
                                    // mask of 5 becomes "16#0005".
                                    retVal |= !beginEndAssignmentGroupRx.SubElements["PhaseAssignment"].Value.Equals(string.Format("16#{0:X4}", rxBeginEndAssignment.Phases));

                                    BeginEndAssignment txBeginEndAssignment = assignGroup.TxBeginEndAssignment;
                                    if (txBeginEndAssignment == null)
                                        txBeginEndAssignment = new BeginEndAssignment();

                                    retVal |= !beginEndAssignmentGroupTx.SubElements["RedOrangePeriodBegin"].Value.Equals(txBeginEndAssignment.RedOrangePeriodBegin.ToString());

                                    retVal |= !beginEndAssignmentGroupTx.SubElements["OrangePeriodBegin"].Value.Equals(txBeginEndAssignment.OrangePeriodBegin.ToString());

                                    retVal |= !beginEndAssignmentGroupTx.SubElements["GreenPeriodBegin"].Value.Equals(txBeginEndAssignment.GreenPeriodBegin.ToString());

                                    retVal |= !beginEndAssignmentGroupTx.SubElements["PhaseAssignment"].Value.Equals(string.Format("16#{0:X4}", txBeginEndAssignment.Phases));
                                    assignmentGroupIndex++;
                                }
                            }
                            portArrayIndex++;
                        }
                    }
                }
            }
            else
                retVal = true;

            return retVal;
        }

        /// <summary>
        /// Defines or redefines the global data structure type for globalData.NumberOfPorts, gets
        /// or adds the parameter, and writes the UUID, frame data properties, port count and port
        /// delays. Returns true whenever a connector and a device are present, even if the
        /// parameter had none of the expected sub-elements.
        /// </summary>
        public bool SaveGlobalData(IRTGlobalData globalData, IDeviceObject deviceToModify)
        {
            bool retVal = false;
            if (_slaveConnector != null && deviceToModify != null)
            {
                // The type is defined first because a parameter added below refers to it by the
                // type reference "local:" plus its name.
                CreateGlobalDataType(deviceToModify as IDeviceObject14, globalData.NumberOfPorts);
                IParameter parameter = _slaveConnector.HostParameterSet.GetParameter((uint)Constants.PARAMETERID_IRT_GLOBALDATA);
                if (parameter == null)
                {
                    // The type reference uses the "local" prefix, the same namespace
                    // CreateGlobalDataType passes to AddStructureType.
                    string strTypeRef = "local" + ":" + Constants.IRT_GLOBALDATA_TYPE;
                    IParameterSet5 paraSet = _slaveConnector.HostParameterSet as IParameterSet5;                    
                    // When the parameter set has a top-level section named exactly
                    // "InterfaceSubmodule1", the parameter is added into it with a string-table
                    // name reference and an empty description reference. Otherwise it is added
                    // directly, with the plain type name as its name.
                    IParameterSection2 paraSection = GetSection(paraSet.GetTopLevelSections(), "InterfaceSubmodule1") as IParameterSection2;
                    if (paraSection == null)
                    {
                        parameter = paraSet.AddParameter((uint)Constants.PARAMETERID_IRT_GLOBALDATA, Constants.IRT_GLOBALDATA_TYPE, AccessRight.IO, AccessRight.IO, ChannelType.Byte, strTypeRef);
                    }
                    else
                    {
                        parameter = paraSet.AddParameter((uint)Constants.PARAMETERID_IRT_GLOBALDATA, (deviceToModify as IDeviceObject14).StringTable3.CreateStringRef("local", Constants.IRT_GLOBALDATA_TYPE, Constants.IRT_GLOBALDATA_TYPE), (deviceToModify as IDeviceObject14).StringTable3.CreateStringRef("", "", ""), AccessRight.IO, AccessRight.IO, ChannelType.Byte, strTypeRef, paraSection as IParameterSection);
                    }
                }
                // Each field is written only if the stored type has it, so a parameter built from
                // a different type layout is partly filled rather than failing.
                if (parameter.SubElements.Contains("IRDataUUID"))
                {
                    // The UUID is written as a bracketed list of its 16 bytes in decimal, matching
                    // the 16-element IRDataUUID array declared by CreateGlobalDataType.
                    parameter.SubElements["IRDataUUID"].Value = "[" + ConvertGUID(globalData.DataUUID) + "]";
                }
                if (parameter.SubElements.Contains("FrameDataProperties"))
                {
                    parameter.SubElements["FrameDataProperties"].Value = globalData.FrameDataProperties.ToString();
                }
                if (parameter.SubElements.Contains("NumberOfPorts"))
                {
                    parameter.SubElements["NumberOfPorts"].Value = globalData.NumberOfPorts.ToString();
                }
                if (parameter.SubElements.Contains("PortDelays"))
                {
                    string portDelays = "[";
                    foreach (MaxPortDelay delay in globalData.PortDelays)
                    {
                        portDelays += delay.MaxPortTxDelay.ToString();
                        portDelays += ",";
                        portDelays += delay.MaxPortRxDelay.ToString();
                        portDelays += ",";
                        portDelays += delay.MaxLineRxDelay.ToString();
                        portDelays += ",";
                        portDelays += delay.YellowTime.ToString();
                        portDelays += ",";
                    }
                    // Drops the trailing comma; with an empty PortDelays list the value written is
                    // "[]". The text must match the one built in GlobalDataChanged.
                    portDelays = portDelays.TrimEnd(',');
                    portDelays += "]";
                    parameter.SubElements["PortDelays"].Value = portDelays;
                }
                retVal = true;
            }
            return retVal;
        }

        /// <summary>
        /// Writes each frame's fields into the frame data array parameter, after sizing the array
        /// type to the number of frames kept. With relativeForwarder set, only frames received on
        /// RxPort 0, or whose first TxPortGroupArray byte has bit 0 set, are kept.
        /// </summary>
        public bool SaveFrameData(bool relativeForwarder, List<IRTFrameData> _frameData, IDeviceObject deviceToModify)
        {
            bool retVal = false;
            if (_slaveConnector != null && deviceToModify != null)
            {
                List<IRTFrameData> frameData = _frameData;
                if (relativeForwarder)
                {
                    // A frame with RxPort 2 and first group byte 0x03 is kept because bit 0 is
                    // set; one with RxPort 2 and 0x02 is dropped. RxPort 0 short-circuits the
                    // test, so only frames on other ports need a first group byte.
                    frameData = _frameData.FindAll(f => f.RxPort == 0 || (f.TxPortGroup.TxPortGroupArray[0] & 0x01) == 1);
                }

                // The array upper bound becomes frameData.Count - 1, so three kept frames give
                // 0..2; FrameDataChanged later compares against this element count.
                CreateFrameDataArrayType(deviceToModify as IDeviceObject14, frameData.Count);
                IParameter frameArrayDataParameter = _slaveConnector.HostParameterSet.GetParameter((uint)Constants.PARAMETERID_FRAMEDATA);
                if (frameArrayDataParameter == null)
                {
                    string strTypeRef = "local" + ":" + Constants.IRT_FRAMEDATA_ARRAYTYPE;
                    IParameterSet5 paraSet = _slaveConnector.HostParameterSet as IParameterSet5;                    
                    IParameterSection2 paraSection = GetSection(paraSet.GetTopLevelSections(), "InterfaceSubmodule1") as IParameterSection2;
                    if (paraSection == null)
                    {
                        // Without the section, the parameter is named after the element type while
                        // its type reference is the array type.
                        frameArrayDataParameter = paraSet.AddParameter((uint)Constants.PARAMETERID_FRAMEDATA, Constants.IRT_FRAMEDATA_TYPE, AccessRight.IO, AccessRight.IO, ChannelType.Byte, strTypeRef);
                    }
                    else
                    {
                        frameArrayDataParameter = paraSet.AddParameter((uint)Constants.PARAMETERID_FRAMEDATA, (deviceToModify as IDeviceObject14).StringTable3.CreateStringRef("local", Constants.IRT_FRAMEDATA_TYPE, Constants.IRT_FRAMEDATA_TYPE), (deviceToModify as IDeviceObject14).StringTable3.CreateStringRef("", "", ""), AccessRight.IO, AccessRight.IO, ChannelType.Byte, strTypeRef, paraSection as IParameterSection);
                    }
                }

                // Frames are written to array elements by position. The per-field Contains checks
                // let a stored element that lacks a field skip it instead of failing.
                int frameIndex = 0;
                foreach (IRTFrameData iData in frameData)
                {
                    if (frameArrayDataParameter.SubElements[frameIndex] != null && frameArrayDataParameter.SubElements[frameIndex].SubElements.Contains("DataLength"))
                    {
                        frameArrayDataParameter.SubElements[frameIndex].SubElements["DataLength"].Value = iData.DataLength.ToString();
                    }
                    if (frameArrayDataParameter.SubElements[frameIndex] != null && frameArrayDataParameter.SubElements[frameIndex].SubElements.Contains("FrameSendOffset"))
                    {
                        frameArrayDataParameter.SubElements[frameIndex].SubElements["FrameSendOffset"].Value = iData.FrameSendOffset.ToString();
                    }
                    if (frameArrayDataParameter.SubElements[frameIndex] != null && frameArrayDataParameter.SubElements[frameIndex].SubElements.Contains("ReductionRatio"))
                    {
                        frameArrayDataParameter.SubElements[frameIndex].SubElements["ReductionRatio"].Value = iData.ReductionRatio.ToString();
                    }
                    if (frameArrayDataParameter.SubElements[frameIndex] != null && frameArrayDataParameter.SubElements[frameIndex].SubElements.Contains("Phase"))
                    {
                        frameArrayDataParameter.SubElements[frameIndex].SubElements["Phase"].Value = iData.Phase.ToString();
                    }
                    if (frameArrayDataParameter.SubElements[frameIndex] != null && frameArrayDataParameter.SubElements[frameIndex].SubElements.Contains("FrameID"))
                    {
                        frameArrayDataParameter.SubElements[frameIndex].SubElements["FrameID"].Value = iData.FrameID.ToString();
                    }
                    if (frameArrayDataParameter.SubElements[frameIndex] != null && frameArrayDataParameter.SubElements[frameIndex].SubElements.Contains("EtherType"))
                    {
                        // The same 16# format that FrameDataChanged compares against.
                        frameArrayDataParameter.SubElements[frameIndex].SubElements["EtherType"].Value = string.Format("16#{0:X4}", iData.EtherType);
                    }
                    if (frameArrayDataParameter.SubElements[frameIndex] != null && frameArrayDataParameter.SubElements[frameIndex].SubElements.Contains("RxPort"))
                    {
                        frameArrayDataParameter.SubElements[frameIndex].SubElements["RxPort"].Value = iData.RxPort.ToString();
                    }
                    if (frameArrayDataParameter.SubElements[frameIndex] != null && frameArrayDataParameter.SubElements[frameIndex].SubElements.Contains("FrameDetails"))
                    {
                        frameArrayDataParameter.SubElements[frameIndex].SubElements["FrameDetails"].Value = iData.FrameDetails.ToString();
                    }
                    if (frameArrayDataParameter.SubElements[frameIndex] != null && frameArrayDataParameter.SubElements[frameIndex].SubElements.Contains("TxPortGroup"))
                    {
                        if (frameArrayDataParameter.SubElements[frameIndex].SubElements["TxPortGroup"].SubElements.Contains("NumberOfTxPortGroups"))
                        {
                            frameArrayDataParameter.SubElements[frameIndex].SubElements["TxPortGroup"].SubElements["NumberOfTxPortGroups"].Value = iData.TxPortGroup.NumberOfTxPortGroups.ToString();
                        }
                        if (frameArrayDataParameter.SubElements[frameIndex].SubElements["TxPortGroup"].SubElements.Contains("TxPortGroupArray"))
                        {
                            int count = 0;
                            string txPortGroups = "[";
                            foreach (byte partOfTxPortGroup in iData.TxPortGroup.TxPortGroupArray)
                            {
                                txPortGroups += partOfTxPortGroup.ToString();
                                txPortGroups += ",";
                                count++;
                            }

                            // Pads to 16 entries with an "n(0)" repeat entry; group bytes 1 and 2
                            // are written as "[1,2,14(0)]".
                            txPortGroups += string.Format("{0}(0)", 16 - count);
                            txPortGroups += "]";
                            frameArrayDataParameter.SubElements[frameIndex].SubElements["TxPortGroup"].SubElements["TxPortGroupArray"].Value = txPortGroups;
                        }
                    }

                    frameIndex++;
                }

                retVal = true;
            }
            return retVal;
        }

        /// <summary>
        /// Rebuilds the begin/end type tree sized for the port count, gets or adds the parameter,
        /// then writes the red frame ID range and the port count. For each port it writes the port
        /// number and as many Rx/Tx assignment groups as the array holds. Returns true whenever a
        /// connector and a device are present.
        /// </summary>
        public bool SaveBeginEndData(IRTBeginEndData beginEndData, IDeviceObject deviceToModify)
        {
            bool retVal = false;
            if (_slaveConnector != null && deviceToModify != null)
            {
                // RedBeginEndGroup.Count sizes RedBeginEndGroupArray and is also written as
                // NumberOfPorts below, keeping both in step.
                CreateBeginEndData(deviceToModify as IDeviceObject14, beginEndData.RedBeginEndGroup.Count);
                IParameter parameter = _slaveConnector.HostParameterSet.GetParameter((uint)Constants.PARAMETERID_IRT_BEGINENDDATA);
                if (parameter == null)
                {
                    string strTypeRef = "local" + ":" + Constants.IRT_BEGINENDDATA_TYPE;
                    IParameterSet5 paraSet = _slaveConnector.HostParameterSet as IParameterSet5;                    
                    IParameterSection2 paraSection = GetSection(paraSet.GetTopLevelSections(), "InterfaceSubmodule1") as IParameterSection2;
                    if (paraSection == null)
                    {
                        parameter = paraSet.AddParameter((uint)Constants.PARAMETERID_IRT_BEGINENDDATA, Constants.IRT_BEGINENDDATA_TYPE, AccessRight.IO, AccessRight.IO, ChannelType.Byte, strTypeRef);
                    }
                    else
                    {
                        parameter = paraSet.AddParameter((uint)Constants.PARAMETERID_IRT_BEGINENDDATA, (deviceToModify as IDeviceObject14).StringTable3.CreateStringRef("local", Constants.IRT_BEGINENDDATA_TYPE, Constants.IRT_BEGINENDDATA_TYPE), (deviceToModify as IDeviceObject14).StringTable3.CreateStringRef("", "", ""), AccessRight.IO, AccessRight.IO, ChannelType.Byte, strTypeRef, paraSection as IParameterSection);
                    }
                }

                if (parameter.SubElements.Contains("StartOfRedFrameID"))
                {
                    parameter.SubElements["StartOfRedFrameID"].Value = beginEndData.StartOfRedFrameID.ToString();
                }
                if (parameter.SubElements.Contains("EndOfRedFrameID"))
                {
                    parameter.SubElements["EndOfRedFrameID"].Value = beginEndData.EndOfRedFrameID.ToString();
                }
                if (parameter.SubElements.Contains("NumberOfPorts"))
                {
                    parameter.SubElements["NumberOfPorts"].Value = beginEndData.RedBeginEndGroup.Count.ToString();
                }
                // Unlike BeginEndDataChanged, the port walk here runs whatever the top-level
                // fields hold.
                if (parameter.SubElements.Contains("RedBeginEndGroupArray"))
                {
                    IDataElement redBeginEndArray = parameter.SubElements["RedBeginEndGroupArray"];
                    int portArrayIndex = 0;
                    foreach (Port port in beginEndData.RedBeginEndGroup)
                    {
                        // Ports fill array elements in list order; the loop ends early when there
                        // is no element at the current index.
                        IDataElement redBeginEndGroup = redBeginEndArray.SubElements[portArrayIndex];
                        if (redBeginEndGroup == null)
                            break;

                        if (redBeginEndGroup.SubElements.Contains("PortNr"))
                        {
                            // Stored one-based: an in-memory PortNr of 0 is written as 1, and
                            // BeginEndDataChanged compares with the same offset.
                            redBeginEndGroup.SubElements["PortNr"].Value = (port.PortNr + 1).ToString();
                        }
                        if (redBeginEndGroup.SubElements.Contains("NumberOfAssignments"))
                        {
                            redBeginEndGroup.SubElements["NumberOfAssignments"].Value = port.NumberOfAssignments.ToString();
                        }
                        IDataElement beginEndAssignmentArray = redBeginEndGroup.SubElements["BeginEndAssigmentArray"];
                        if (beginEndAssignmentArray != null)
                        {
                            int assignmentGroupIndex = 0;
                            foreach (BeginEndAssignmentGroup assignGroup in port.BeginEndAssignments)
                            {
                                // A port with more assignment groups than the array holds is cut
                                // off at the array length.
                                if (beginEndAssignmentArray.SubElements[assignmentGroupIndex] == null)
                                    break;

                                IDataElement beginEndGroup = beginEndAssignmentArray.SubElements[assignmentGroupIndex];
                                IDataElement beginEndAssignmentGroupRx = beginEndGroup.SubElements["BeginEndAssigmentGroupRx"];
                                IDataElement beginEndAssignmentGroupTx = beginEndGroup.SubElements["BeginEndAssigmentGroupTx"];
                                BeginEndAssignment rxBeginEndAssignment = assignGroup.RxBeginEndAssignment;
                                // A null side is written as a default BeginEndAssignment, so both
                                // the Rx and the Tx element receive values.
                                if (rxBeginEndAssignment == null)
                                    rxBeginEndAssignment = new BeginEndAssignment();

                                beginEndAssignmentGroupRx.SubElements["RedOrangePeriodBegin"].Value = rxBeginEndAssignment.RedOrangePeriodBegin.ToString();

                                beginEndAssignmentGroupRx.SubElements["OrangePeriodBegin"].Value = rxBeginEndAssignment.OrangePeriodBegin.ToString();
                                
                                beginEndAssignmentGroupRx.SubElements["GreenPeriodBegin"].Value = rxBeginEndAssignment.GreenPeriodBegin.ToString();

                                beginEndAssignmentGroupRx.SubElements["PhaseAssignment"].Value = string.Format("16#{0:X4}", rxBeginEndAssignment.Phases);

                                BeginEndAssignment txBeginEndAssignment = assignGroup.TxBeginEndAssignment;
                                if (txBeginEndAssignment == null)
                                    txBeginEndAssignment = new BeginEndAssignment();

                                beginEndAssignmentGroupTx.SubElements["RedOrangePeriodBegin"].Value = txBeginEndAssignment.RedOrangePeriodBegin.ToString();

                                beginEndAssignmentGroupTx.SubElements["OrangePeriodBegin"].Value = txBeginEndAssignment.OrangePeriodBegin.ToString();

                                beginEndAssignmentGroupTx.SubElements["GreenPeriodBegin"].Value = txBeginEndAssignment.GreenPeriodBegin.ToString();

                                beginEndAssignmentGroupTx.SubElements["PhaseAssignment"].Value = string.Format("16#{0:X4}", txBeginEndAssignment.Phases);
                                assignmentGroupIndex++;
                            }
                        }
                        portArrayIndex++;
                    }
                }

                retVal = true;
            }
            return retVal;
        }

        /// <summary>
        /// Creates the global data structure type or clears an existing one, then adds its four
        /// components in order. Runs only for a device that has type definitions and is marked for
        /// modification; otherwise the current type is left as is.
        /// </summary>
        private void CreateGlobalDataType(IDeviceObject14 device, uint numberOfPorts)
        {
            if (device != null && device.TypeDefinitions != null && device.MetaObject.IsToModify)
            {
                ITypeList typeList = device.TypeDefinitions;
                ITypeStructureUnion irGlobalDataType = null;
                if (!typeList.Types.ContainsKey(Constants.IRT_GLOBALDATA_TYPE))
                {
                    irGlobalDataType = typeList.AddStructureType("local", Constants.IRT_GLOBALDATA_TYPE);
                }
                else
                {
                    irGlobalDataType = typeList.Types[Constants.IRT_GLOBALDATA_TYPE] as ITypeStructureUnion;
                    // Clearing before re-adding keeps the type from gaining duplicate components
                    // when it is redefined, and lets a new port count change the PortDelays
                    // length.
                    irGlobalDataType.TypeComponents.Clear();
                }
                // IRDataUUID is ARRAY[0..15] OF BYTE, 16 bytes, the length returned by the
                // Guid.ToByteArray call in ConvertGUID.
                irGlobalDataType.AddComponent("IRDataUUID", string.Format("{0}:ARRAY[0..{1}] OF {2}", "std", 15, "BYTE"), device.StringTable3.CreateStringRef("local", "IRDataUUID", "IRDataUUID"), "");
                irGlobalDataType.AddComponent("FrameDataProperties", "std:UDINT", device.StringTable3.CreateStringRef("local", "FrameDataProperties", "FrameDataProperties"), "0");
                irGlobalDataType.AddComponent("NumberOfPorts", "std:UDINT", device.StringTable3.CreateStringRef("local", "NumberOfPorts", "NumberOfPorts"), "0");
                // Four unsigned values per port (Tx, Rx, line Rx delay, yellow time) are stored
                // flat, so two ports give ARRAY[0..7]. With zero ports the upper bound is -1,
                // as for an empty frame array.
                irGlobalDataType.AddComponent("PortDelays", string.Format("{0}:ARRAY[0..{1}] OF {2}", "std", (long)numberOfPorts * 4 - 1, "UDINT"), device.StringTable3.CreateStringRef("local", "PortDelays", "PortDelays"), "");
            }
        }

        /// <summary>
        /// Makes sure the frame element type exists, then creates or reuses the frame array type
        /// and sets it to one dimension from 0 to numberOfFrames - 1. The element type is built
        /// only when missing, so an existing one keeps its components.
        /// </summary>
        private void CreateFrameDataArrayType(IDeviceObject14 device, int numberOfFrames)
        {
            if (device != null && device.TypeDefinitions != null && device.MetaObject.IsToModify)
            {
                ITypeList typeList = device.TypeDefinitions;

                if (!typeList.Types.ContainsKey(Constants.IRT_FRAMEDATA_TYPE))
                {
                    CreateFrameDataType(device);
                }

                ITypeArray frameArray = null;
                if (!typeList.Types.ContainsKey(Constants.IRT_FRAMEDATA_ARRAYTYPE))
                {
                    frameArray = typeList.AddArrayType("local", Constants.IRT_FRAMEDATA_ARRAYTYPE, "local" + ":" + Constants.IRT_FRAMEDATA_TYPE);
                }
                else
                {
                    // An existing array type is reused; only its dimension and bounds are
                    // rewritten below.
                    frameArray = typeList.Types[Constants.IRT_FRAMEDATA_ARRAYTYPE] as ITypeArray;
                }

                frameArray.Dimensions = 1;
                frameArray.FirstDimension.LowerBorder = "0";
                // Two frames give the upper border "1"; zero frames give "-1".
                frameArray.FirstDimension.UpperBorder = (numberOfFrames - 1).ToString();
            }
        }

        /// <summary>
        /// Creates the frame element structure, or clears an existing one, and adds its nine
        /// components. The TxPortGroup structure is created first when missing, because the last
        /// component refers to it as "local:TxPortGroup".
        /// </summary>
        private void CreateFrameDataType(IDeviceObject14 device)
        {
            if (device != null && device.TypeDefinitions != null && device.MetaObject.IsToModify)
            {
                ITypeList typeList = device.TypeDefinitions;
                ITypeStructureUnion irGlobalDataType = null;
                if (!typeList.Types.ContainsKey(Constants.IRT_FRAMEDATA_TYPE))
                {
                    irGlobalDataType = typeList.AddStructureType("local", Constants.IRT_FRAMEDATA_TYPE);
                }
                else
                {
                    irGlobalDataType = typeList.Types[Constants.IRT_FRAMEDATA_TYPE] as ITypeStructureUnion;
                    irGlobalDataType.TypeComponents.Clear();
                }

                if (!typeList.Types.ContainsKey("TxPortGroup"))
                {
                    CreateTxPortGroupType(device);
                }

                // The Save and Changed methods look these fields up by name, not by position, so
                // the order here does not affect them.
                irGlobalDataType.AddComponent("FrameSendOffset", "std:UDINT", device.StringTable3.CreateStringRef("local", "FrameSendOffset", "FrameSendOffset"), "0");
                irGlobalDataType.AddComponent("DataLength", "std:UINT", device.StringTable3.CreateStringRef("local", "DataLength", "DataLength"), "0");
                irGlobalDataType.AddComponent("ReductionRatio", "std:UINT", device.StringTable3.CreateStringRef("local", "ReductionRatio", "ReductionRatio"), "0");
                irGlobalDataType.AddComponent("Phase", "std:UINT", device.StringTable3.CreateStringRef("local", "Phase", "Phase"), "0");
                irGlobalDataType.AddComponent("FrameID", "std:UINT", device.StringTable3.CreateStringRef("local", "FrameID", "FrameID"), "0");
                irGlobalDataType.AddComponent("EtherType", "std:UINT", device.StringTable3.CreateStringRef("local", "EtherType", "EtherType"), "0");
                irGlobalDataType.AddComponent("RxPort", "std:UINT", device.StringTable3.CreateStringRef("local", "RxPort", "RxPort"), "0");
                irGlobalDataType.AddComponent("FrameDetails", "std:BYTE", device.StringTable3.CreateStringRef("local", "FrameDetails", "FrameDetails"), "0");
                irGlobalDataType.AddComponent("TxPortGroup", "local" + ":" + "TxPortGroup", device.StringTable3.CreateStringRef("local", "TxPortGroup", "TxPortGroup"), "");
            }
        }

        /// <summary>
        /// Creates or clears the TxPortGroup structure: a BYTE group count followed by the
        /// TxPortGroupArray byte array.
        /// </summary>
        private void CreateTxPortGroupType(IDeviceObject14 device)
        {
            if (device != null && device.TypeDefinitions != null && device.MetaObject.IsToModify)
            {
                ITypeList typeList = device.TypeDefinitions;
                ITypeStructureUnion txGroup = null;
                if (!typeList.Types.ContainsKey("TxPortGroup"))
                {
                    txGroup = typeList.AddStructureType("local", "TxPortGroup");
                }
                else
                {
                    txGroup = typeList.Types["TxPortGroup"] as ITypeStructureUnion;
                    txGroup.TypeComponents.Clear();
                }
                txGroup.AddComponent("NumberOfTxPortGroups", "std:BYTE", device.StringTable3.CreateStringRef("local", "NumberOfTxPortGroups", "NumberOfTxPortGroups"), "0");
                txGroup.AddComponent("TxPortGroupArray", string.Format("{0}:ARRAY[0..{1}] OF {2}", "std", 16, "BYTE"), device.StringTable3.CreateStringRef("local", "TxPortGroupArray", "TxPortGroupArray"), "");
            }
        }

        /// <summary>
        /// Builds the begin/end type tree from the inside out. CreateRedBeginEndArray, through
        /// CreateRedBeginEndGroup and CreateBeginEndAssignmentGroup, defines the nested types
        /// before this structure adds a component referring to "local:RedBeginEndGroupArray".
        /// </summary>
        private void CreateBeginEndData(IDeviceObject14 device, int numPorts)
        {
            if (device != null && device.TypeDefinitions != null && device.MetaObject.IsToModify)
            {
                ITypeList typeList = device.TypeDefinitions;
                ITypeStructureUnion beginEndData = null;
                if (!typeList.Types.ContainsKey(Constants.IRT_BEGINENDDATA_TYPE))
                {
                    beginEndData = typeList.AddStructureType("local", Constants.IRT_BEGINENDDATA_TYPE);
                }
                else
                {
                    beginEndData = typeList.Types[Constants.IRT_BEGINENDDATA_TYPE] as ITypeStructureUnion;
                    beginEndData.TypeComponents.Clear();
                }
                beginEndData.AddComponent("StartOfRedFrameID", "std:UINT", device.StringTable3.CreateStringRef("local", "StartOfRedFrameID", "StartOfRedFrameID"), "0");
                beginEndData.AddComponent("EndOfRedFrameID", "std:UINT", device.StringTable3.CreateStringRef("local", "EndOfRedFrameID", "EndOfRedFrameID"), "0");
                beginEndData.AddComponent("NumberOfPorts", "std:UDINT", device.StringTable3.CreateStringRef("local", "NumberOfPorts", "NumberOfPorts"), "0");

                // Called between the scalar components and the array component, so the array type
                // exists and is sized to numPorts before it is referenced.
                CreateRedBeginEndArray(device, numPorts);
                beginEndData.AddComponent("RedBeginEndGroupArray", "local" + ":" + "RedBeginEndGroupArray", device.StringTable3.CreateStringRef("local", "RedBeginEndGroupArray", "RedBeginEndGroupArray"), "");
            }
        }

        /// <summary>
        /// Rebuilds the RedBeginEndGroup element type, then creates or reuses the array type and
        /// sets its bounds to 0..numPorts - 1; two ports give 0..1.
        /// </summary>
        private void CreateRedBeginEndArray(IDeviceObject14 device, int numPorts)
        {
            if (device != null && device.TypeDefinitions != null && device.MetaObject.IsToModify)
            {
                // The element type is rebuilt on every call, unlike the array type, which is
                // reused and only resized.
                CreateRedBeginEndGroup(device);

                ITypeList typeList = device.TypeDefinitions;
                ITypeArray redBeginEndArray = null;
                if (!typeList.Types.ContainsKey("RedBeginEndGroupArray"))
                {
                    redBeginEndArray = typeList.AddArrayType("local", "RedBeginEndGroupArray", "local" + ":" + "RedBeginEndGroup");
                }
                else
                {
                    redBeginEndArray = typeList.Types["RedBeginEndGroupArray"] as ITypeArray;
                }

                redBeginEndArray.Dimensions = 1;
                redBeginEndArray.FirstDimension.LowerBorder = "0";
                redBeginEndArray.FirstDimension.UpperBorder = (numPorts - 1).ToString();
            }
        }

        /// <summary>
        /// Creates or clears the per-port structure: PortNr, NumberOfAssignments and the fixed-size
        /// assignment array. CreateBeginEndAssignmentGroup defines the array's type before it is
        /// referenced.
        /// </summary>
        private void CreateRedBeginEndGroup(IDeviceObject14 device)
        {
            if (device != null && device.TypeDefinitions != null && device.MetaObject.IsToModify)
            {
                ITypeList typeList = device.TypeDefinitions;
                ITypeStructureUnion redBeginEndGroup = null;
                if (!typeList.Types.ContainsKey("RedBeginEndGroup"))
                {
                    redBeginEndGroup = typeList.AddStructureType("local", "RedBeginEndGroup");
                }
                else
                {
                    redBeginEndGroup = typeList.Types["RedBeginEndGroup"] as ITypeStructureUnion;
                    redBeginEndGroup.TypeComponents.Clear();
                }
                redBeginEndGroup.AddComponent("PortNr", "std:UDINT", device.StringTable3.CreateStringRef("local", "PortNr", "PortNr"), "0");
                redBeginEndGroup.AddComponent("NumberOfAssignments", "std:UDINT", device.StringTable3.CreateStringRef("local", "NumberOfAssignments", "NumberOfAssignments"), "0");

                CreateBeginEndAssignmentGroup(device);
                // These element names must match, letter for letter, the strings SaveBeginEndData
                // and BeginEndDataChanged index with.
                redBeginEndGroup.AddComponent("BeginEndAssigmentArray", "local" + ":" + "BeginEndAssigmentArray", device.StringTable3.CreateStringRef("local", "BeginEndAssigmentArray", "BeginEndAssigmentArray"), "");
            }
        }

        /// <summary>
        /// Creates or clears the structure holding one side of an assignment: three period begin
        /// values and the phase mask, each a UDINT.
        /// </summary>
        private void CreateBeginEndAssignment(IDeviceObject14 device)
        {
            if (device != null && device.TypeDefinitions != null && device.MetaObject.IsToModify)
            {
                ITypeList typeList = device.TypeDefinitions;
                ITypeStructureUnion redBeginEndGroup = null;
                if (!typeList.Types.ContainsKey("BeginEndAssigment"))
                {
                    redBeginEndGroup = typeList.AddStructureType("local", "BeginEndAssigment");
                }
                else
                {
                    redBeginEndGroup = typeList.Types["BeginEndAssigment"] as ITypeStructureUnion;
                    redBeginEndGroup.TypeComponents.Clear();
                }
                redBeginEndGroup.AddComponent("RedOrangePeriodBegin", "std:UDINT", device.StringTable3.CreateStringRef("local", "RedOrangePeriodBegin", "RedOrangePeriodBegin"), "0");
                redBeginEndGroup.AddComponent("OrangePeriodBegin", "std:UDINT", device.StringTable3.CreateStringRef("local", "OrangePeriodBegin", "OrangePeriodBegin"), "0");
                redBeginEndGroup.AddComponent("GreenPeriodBegin", "std:UDINT", device.StringTable3.CreateStringRef("local", "GreenPeriodBegin", "GreenPeriodBegin"), "0");
                redBeginEndGroup.AddComponent("PhaseAssignment", "std:UDINT", device.StringTable3.CreateStringRef("local", "PhaseAssignment", "PhaseAssignment"), "0");
            }
        }

        /// <summary>
        /// Defines three types: the single-side structure, the Rx/Tx group structure built from two
        /// of it, and the group array. The array is fixed at bounds 0..3, four groups per port,
        /// however many assignments a port has.
        /// </summary>
        private void CreateBeginEndAssignmentGroup(IDeviceObject14 device)
        {
            if (device != null && device.TypeDefinitions != null && device.MetaObject.IsToModify)
            {
                // The single-side type is defined first because both group components refer to
                // "local:BeginEndAssigment".
                CreateBeginEndAssignment(device);

                ITypeList typeList = device.TypeDefinitions;
                ITypeStructureUnion assignGroupType = null;
                if (!typeList.Types.ContainsKey("BeginEndAssigmentGroup"))
                {
                    assignGroupType = typeList.AddStructureType("local", "BeginEndAssigmentGroup");
                }
                else
                {
                    assignGroupType = typeList.Types["BeginEndAssigmentGroup"] as ITypeStructureUnion;
                    assignGroupType.TypeComponents.Clear();
                }
                assignGroupType.AddComponent("BeginEndAssigmentGroupRx", "local" + ":" + "BeginEndAssigment", device.StringTable3.CreateStringRef("local", "BeginEndAssigmentGroupRx", "BeginEndAssigmentGroupRx"), "");
                assignGroupType.AddComponent("BeginEndAssigmentGroupTx", "local" + ":" + "BeginEndAssigment", device.StringTable3.CreateStringRef("local", "BeginEndAssigmentGroupTx", "BeginEndAssigmentGroupTx"), "");

                ITypeArray assignGroupAarray = null;
                if (!typeList.Types.ContainsKey("BeginEndAssigmentArray"))
                {
                    assignGroupAarray = typeList.AddArrayType("local", "BeginEndAssigmentArray", "local" + ":" + "BeginEndAssigmentGroup");
                }
                else
                {
                    assignGroupAarray = typeList.Types["BeginEndAssigmentArray"] as ITypeArray;
                }
                assignGroupAarray.Dimensions = 1;
                assignGroupAarray.FirstDimension.LowerBorder = "0";
                // Unlike the frame and port arrays, this bound is constant, so SaveBeginEndData
                // writes at most four assignment groups per port.
                assignGroupAarray.FirstDimension.UpperBorder = "3";
            }
        }

        /// <summary>
        /// Removes whichever of the three parameters are present; the local type definitions
        /// created by the Save methods stay on the device.
        /// </summary>
        public void RemoveIRTParameter()
        {
            if (_slaveConnector != null)
            {
                if (_slaveConnector.HostParameterSet.Contains((uint)Constants.PARAMETERID_IRT_GLOBALDATA))
                {
                    _slaveConnector.HostParameterSet.RemoveParameter((uint)Constants.PARAMETERID_IRT_GLOBALDATA);
                }
                if (_slaveConnector.HostParameterSet.Contains((uint)Constants.PARAMETERID_IRT_BEGINENDDATA))
                {
                    _slaveConnector.HostParameterSet.RemoveParameter((uint)Constants.PARAMETERID_IRT_BEGINENDDATA);
                }
                if (_slaveConnector.HostParameterSet.Contains((uint)Constants.PARAMETERID_FRAMEDATA))
                {
                    _slaveConnector.HostParameterSet.RemoveParameter((uint)Constants.PARAMETERID_FRAMEDATA);
                }
            }
        }

        /// <summary>
        /// True when at least one of the three parameters exists, so a partly saved set still
        /// counts.
        /// </summary>
        public bool CheckHasIRTParameter()
        {
            bool retVal = false;
            if (_slaveConnector != null)
            {
                if (_slaveConnector.HostParameterSet.Contains((uint)Constants.PARAMETERID_IRT_GLOBALDATA) ||
                    _slaveConnector.HostParameterSet.Contains((uint)Constants.PARAMETERID_IRT_BEGINENDDATA) ||
                    _slaveConnector.HostParameterSet.Contains((uint)Constants.PARAMETERID_FRAMEDATA))
                {
                    retVal = true;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Returns the first connector of the device for which
        /// ConfigManager.CheckChildConnectorUsed is true, or null when the device is null or no
        /// connector qualifies.
        /// </summary>
        private IConnector GetConnector(IDeviceObject device)
        {
            if (device != null)
            {
                foreach (IConnector con in device.Connectors)
                {
                    if (ConfigManager.CheckChildConnectorUsed(con))
                    {
                        return con;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Finds the connector of deviceToModify whose ConnectorId equals that of conToRead,
        /// matching by ID rather than by reference. Returns null when deviceToModify is null or no
        /// ID matches.
        /// </summary>
        private static IConnector GetConnector(IDeviceObject deviceToModify, IConnector conToRead)
        {
            if (deviceToModify != null)
            {
                foreach (IConnector con in deviceToModify.Connectors)
                {
                    if (con.ConnectorId == conToRead.ConnectorId)
                    {
                        return con;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first section whose Name equals Identifier exactly (ordinal,
        /// case-sensitive), or null when none does or the array is empty.
        /// </summary>
        private IParameterSection GetSection(IParameterSection[] sections, string Identifier)
        {
            foreach (IParameterSection section in sections)
            {
                if (section.Name.Equals(Identifier))
                {
                    return section;
                }
            }
            return null;
        }

        /// <summary>
        /// Turns the GUID's 16 bytes, in Guid.ToByteArray order, into comma-separated decimal text
        /// without brackets; SaveGlobalData adds the brackets. That order stores the first three
        /// fields little-endian, so a GUID starting 00000001- yields text beginning "1,0,0,0".
        /// </summary>
        private string ConvertGUID(Guid guid)
        {
            byte[] iidByte = guid.ToByteArray();

            string irDataUUID = "";
            foreach (byte iid in iidByte)
            {
                irDataUUID += iid.ToString();
                irDataUUID += ",";
            }
            // Drops the final comma; the byte array always has 16 entries, so the string is never
            // empty here.
            irDataUUID = irDataUUID.Remove(irDataUUID.Length - 1);

            return irDataUUID;
        }

        /// <summary>
        /// Setting a connector that is not an IConnector11 stores null, and every public method
        /// then skips its parameter work.
        /// </summary>
        public IConnector SlaveConnector
        {
            get { return _slaveConnector; }
            set { _slaveConnector = value as IConnector11; }
        }
    }
}
