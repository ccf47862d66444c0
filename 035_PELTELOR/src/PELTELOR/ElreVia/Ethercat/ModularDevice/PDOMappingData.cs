/*
 * Writes the PDO mapping for one direction into a connector's host parameter set.
 * SaveMappingToConfig first stores the PDO's sync manager index. It then rebuilds one output or
 * input parameter for each visible entry bit under consecutive IDs, removes stale IDs beyond the
 * new count and records that count. Last, it recomputes the length and enable values of the sync
 * manager and FMMU channel parameters from the summed PDO bit sizes. GetDataTypeString,
 * GetMaxBitCount and PDOSize supply the type, the per-entry parameter count and the bit lengths
 * that these steps use.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceObject.Help;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Ethercat.ModularDevice
{
    internal class PDOMappingData
    {
        /// <summary>
        /// PDOItems holds the device's PDOITEMs, and item selects the direction: RX builds outputs
        /// and TX builds inputs. Only items with a non-negative iSm and a Type matching item.Type
        /// produce channel parameters. The SM and FMMU length sums, however, count every item in
        /// PDOItems by its iSm alone. A null connector makes the call do nothing.
        /// </summary>
        public void SaveMappingToConfig(System.Collections.ArrayList PDOItems, PDOITEM item, IConnector con)
        {
	        if (con == null)
	        {
		        return;
	        }

	        // The converter is used further down to parse the textual SM and FMMU sub-element
	        // values into integers.
	        IConverterFromIEC converter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();

	        // Save invisble SM-Informationen
	        SaveSMToConfig(item, con);


	        // This is true when a child device of the connector's device has identification type
	        // 2051. Every newly added channel parameter gets this AlwaysMapping value.
	        bool alwaysMapping = CheckAlwaysMapping(con);

            IParameterSet2 hostParameterSet = null;
            IStringTable stringTable = null;
            // If the cast or the StringTable access throws, the method stops here, after the SM
            // index has already been saved.
            try
            {
                hostParameterSet = (IParameterSet2)con.HostParameterSet;
                stringTable = hostParameterSet.StringTable;
            }
            catch
            {
                return;
            }

            int numindpend = 0;
            // Output IDs run ETC_OUT + 1, + 2, ... in the order of visible PDOs, then their
            // entries, then each entry's bits. Hiding or reordering a PDO therefore shifts the IDs
            // of all later channels.
            if (item.Type == PDOTYPE.RX)
            {
                // This is the previous output count, which sets how far stale IDs must be removed.
                // It stays 0 if the parameter is absent or cannot be parsed.
                int numMapOut = 0;
                if (con.HostParameterSet.Contains(ETCConstants.ETC_MAPNUMBEROFOUTPUTS))
                {
                    int.TryParse(con.HostParameterSet.GetParameter(ETCConstants.ETC_MAPNUMBEROFOUTPUTS).Value, out numMapOut);
                }

                // Counts the output channels created or kept so far, and is also the offset for
                // the next ID.
                int outparam = 0;
                foreach (PDOITEM itmpdo in PDOItems)
                {
                    if (itmpdo.iSm >= 0 && itmpdo.Type == item.Type)
                    {
                        // Each PDO's channel parameters go into a section named after that PDO,
                        // which is created on first use.
                        IParameterSection2 section = SectionHelper.GetOrCreateSection(hostParameterSet, null, SectionHelper.CreatePDONameFolder(itmpdo, false));
                        foreach (PDOITEMENTRY itmentr in itmpdo.Entry)
                        {
                            string type = GetDataTypeString(itmentr);
                            AccessRight accss = AccessRight.ReadWriteAccess;
                            // A BIT entry of size 4 yields 4, one parameter per bit; other typed
                            // entries yield 1.
                            int bitSizeCnt = GetMaxBitCount(itmentr, type);
                            // An entry with no known data type or with index 0 becomes a no-access
                            // channel whose type follows its bit size. An unmatched size such as 3
                            // becomes 3 single BIT parameters. A size of 0 gives no parameter and
                            // uses no ID.
                            if (type == "" || itmentr.uiIndex == 0)
                            {
                                accss = AccessRight.NoAccess;
                                bitSizeCnt = 1;
                                switch (itmentr.uiSize)
                                {
                                    case 1:
                                        type = "BIT"; break;
                                    case 8:
                                        type = "USINT"; break;
                                    case 16:
                                        type = "INT"; break;
                                    case 32:
                                        type = "DWORD"; break;
                                    default:
                                        type = "BIT";
                                        bitSizeCnt = (int)itmentr.uiSize;
                                        break;
                                }
                            }

                            for (int i = 0; i < bitSizeCnt; ++i)
                            {
                                // Entries of hidden PDOs are skipped and use no ID.
                                if (itmpdo.bIsMappingVisable)
                                {
                                    long lID = ETCConstants.ETC_OUT + (long)outparam + 1;
                                    IParameter10 Param = null;
                                    // the parameter with same ID already exists, but with different access right
                                    if (con.HostParameterSet.Contains(lID))
                                    {
                                        // An existing parameter is kept only if the type after the
                                        // colon (as in "std:INT") equals the new type, raw or as
                                        // an IEC identifier, and its access right matches. A name
                                        // change alone is applied in place.
                                        Param = con.HostParameterSet.GetParameter(lID) as IParameter10;
                                        string[] aParamType = Param.ParamType.Split(':');
                                        string convertedType = EthercatDeviceDescriptionConverter.BuildIecIdentifier(type);
                                        if (aParamType.Length > 1 && aParamType[1] != type && aParamType[1] != convertedType)
                                        {
	                                        con.HostParameterSet.RemoveParameter(lID);
	                                        Param = null;
                                        }
                                        // A rename keeps the parameter if the string table is
                                        // available; otherwise the parameter keeps its old name.
                                        if (Param != null && stringTable != null && Param.VisibleName != itmentr.sName)
                                        {
	                                        if (Param != null && stringTable != null)
	                                        {
		                                        IStringRef name = stringTable.CreateStringRef(string.Empty, string.Empty, itmentr.sName);
		                                        IStringRef desc = stringTable.CreateStringRef(string.Empty, string.Empty, itmentr.sName);
		                                        Param.SetName(name);
		                                        Param.SetDescription(desc);
	                                        }
	                                        else
	                                        {
		                                        con.HostParameterSet.RemoveParameter(lID);
		                                        Param = null;
	                                        }
                                        }
                                        if (Param != null)
                                        {
	                                        // The access right is checked last. A parameter
	                                        // renamed above can still be dropped and rebuilt here,
	                                        // for example when it switches between a no-access
	                                        // channel and a read-write channel.
	                                        if (Param.GetAccessRight(false) != accss)
	                                        {
		                                        con.HostParameterSet.RemoveParameter(lID);
		                                        Param = null;
	                                        }
                                        }
                                    }
                                    // Only newly created parameters get the section, the
                                    // "std:"-prefixed type, AlwaysMapping and the RestoreMapping
                                    // call with bit index i. Parameters kept above get none of
                                    // these.
                                    if (Param == null)
                                    {
                                        IStringRef name = stringTable.CreateStringRef("", "", itmentr.sName);
                                        Param = hostParameterSet.AddParameter(lID, name, name, accss, accss, ChannelType.Output, "std:" + type, section)
	                                        as IParameter10;

                                        IParameter5 param5 = Param as IParameter5;
                                        if (param5 != null)
                                        {
	                                        param5.AlwaysMapping = alwaysMapping;
                                        }

                                        // save visible flag
                                        LoadSavePDOData.RestoreMapping(con.HostParameterSet as IParameterSet2, Param, itmentr, i);
                                    }
                                    // The counter advances for both reused and new parameters,
                                    // which keeps the IDs dense.
                                    outparam++;
                                }
                            }
                        }
                    }
                }
                // Removes IDs from outparam + 1 up to numMapOut + 1. Example: with 5 outputs
                // before and 3 now, numindpend runs 3, 4 and 5, removing ETC_OUT + 4, + 5 and + 6
                // where they exist.
                numindpend = outparam;

                for (; numindpend <= numMapOut; ++numindpend)
	                {
		                if (con.HostParameterSet.Contains(ETCConstants.ETC_OUT + numindpend + 1))
		                {
			                con.HostParameterSet.RemoveParameter(ETCConstants.ETC_OUT + numindpend + 1);
		                }
	                }

	                // The new count goes into both the output count and the output info count
	                // parameters, which are created as DWORD parameters on first use.
	                numMapOut = outparam;
                string sTemp = numMapOut.ToString();
                if (!con.HostParameterSet.Contains(ETCConstants.ETC_MAPNUMBEROFOUTPUTS))
                {
	                con.HostParameterSet.AddParameter(ETCConstants.ETC_MAPNUMBEROFOUTPUTS, ETCConstants.ETC_NAME_MAPNUMBEROFOUTPUTS, AccessRight.ReadWriteAccess, AccessRight.ReadWriteAccess, ChannelType.None, "std:DWORD");
                }
                con.HostParameterSet.GetParameter(ETCConstants.ETC_MAPNUMBEROFOUTPUTS).Value = sTemp;
                if (!con.HostParameterSet.Contains(ETCConstants.ETC_MAPNUMBEROFOUTPUTINFOS))
                {
	                con.HostParameterSet.AddParameter(ETCConstants.ETC_MAPNUMBEROFOUTPUTINFOS, ETCConstants.ETC_NAME_NUMBEROFOUTPUTINFO, AccessRight.ReadWriteAccess, AccessRight.ReadWriteAccess, ChannelType.None, "std:DWORD");
                }
                con.HostParameterSet.GetParameter(ETCConstants.ETC_MAPNUMBEROFOUTPUTINFOS).Value = sTemp;
            }
            // The input branch mirrors the output branch, using ETC_INP IDs and ChannelType.Input.
            // One difference: entries whose sDataType is null are skipped here and take no ID,
            // whereas the output branch turns them into no-access channels.
            if (item.Type == PDOTYPE.TX)
            {
                int numMapIn = 0;
                if (con.HostParameterSet.Contains(ETCConstants.ETC_MAPNUMBEROFINPUTS))
                {
                    int.TryParse(con.HostParameterSet.GetParameter(ETCConstants.ETC_MAPNUMBEROFINPUTS).Value, out numMapIn);
                }

                int iInputCount = 0;
                foreach (PDOITEM itmpdo in PDOItems)
                {
                    if (itmpdo.iSm >= 0 && itmpdo.Type == item.Type)
                    {
                        IParameterSection2 section = SectionHelper.GetOrCreateSection(hostParameterSet, null, SectionHelper.CreatePDONameFolder(itmpdo, false));
                        foreach (PDOITEMENTRY itmentr in itmpdo.Entry)
                        {
                            if (itmentr.sDataType != null)
                            {
                                string type = GetDataTypeString(itmentr);
                                AccessRight accss = AccessRight.ReadWriteAccess;
                                int bitSizeCnt = GetMaxBitCount(itmentr, type);
                                if (type == "" || itmentr.uiIndex == 0)
                                {
                                    accss = AccessRight.NoAccess;
                                    bitSizeCnt = 1;
                                    switch (itmentr.uiSize)
                                    {
                                        case 1:
                                            type = "BIT"; break;
                                        case 8:
                                            type = "USINT"; break;
                                        case 16:
                                            type = "INT"; break;
                                        case 32:
                                            type = "DWORD"; break;
                                        default:
                                            type = "BIT";
                                            bitSizeCnt = (int)itmentr.uiSize;
                                            break;
                                    }
                                }

                                for (int i = 0; i < bitSizeCnt; ++i)
                                {
                                    if (itmpdo.bIsMappingVisable)
                                    {
                                        // Example: the third visible input bit gets ETC_INP + 3,
                                        // because iInputCount is 2 before it is incremented.
                                        long lID = ETCConstants.ETC_INP + (long)iInputCount + 1;
                                        IParameter10 Param = null;
                                        // the parameter with same ID already exists, but with different access right
                                        if (con.HostParameterSet.Contains(lID))
                                        {
                                            Param = con.HostParameterSet.GetParameter(lID) as IParameter10;
                                            string[] aParamType = Param.ParamType.Split(':');
                                            string convertedType = EthercatDeviceDescriptionConverter.BuildIecIdentifier(type);
                                            if (aParamType.Length > 1 && aParamType[1] != type && aParamType[1] != convertedType)
                                            {
	                                            con.HostParameterSet.RemoveParameter(lID);
	                                            Param = null;
                                            }
                                            if (Param != null && stringTable != null && Param.VisibleName != itmentr.sName)
                                            {
	                                            if (Param != null && stringTable != null)
	                                            {
		                                            IStringRef name = stringTable.CreateStringRef(string.Empty, string.Empty, itmentr.sName);
		                                            IStringRef desc = stringTable.CreateStringRef(string.Empty, string.Empty, itmentr.sName);
		                                            Param.SetName(name);
		                                            Param.SetDescription(desc);
	                                            }
	                                            else
	                                            {
		                                            con.HostParameterSet.RemoveParameter(lID);
		                                            Param = null;
	                                            }
                                            }
                                            if (Param != null)
                                            {
	                                            if (Param.GetAccessRight(false) != accss)
	                                            {
		                                            con.HostParameterSet.RemoveParameter(lID);
		                                            Param = null;
	                                            }
                                            }
                                        }
                                        if (Param == null)
                                        {
                                            IStringRef name = stringTable.CreateStringRef("", "", itmentr.sName);
                                            Param = hostParameterSet.AddParameter(lID, name, name, accss, accss, ChannelType.Input, "std:" + type, section)
	                                            as IParameter10;

                                            IParameter5 param5 = Param as IParameter5;
                                            if (param5 != null)
                                            {
	                                            param5.AlwaysMapping = alwaysMapping;
                                            }

                                            // save visible flag
                                            LoadSavePDOData.RestoreMapping(con.HostParameterSet as IParameterSet2, Param, itmentr, i);
                                        }
                                        iInputCount++;
                                    }
                                }
                            }
                        }
                    }
                }
                // This is the same stale cleanup as for outputs: IDs ETC_INP + iInputCount + 1
                // through ETC_INP + numMapIn + 1 are removed.
                numindpend = iInputCount;

                for (; numindpend <= numMapIn; ++numindpend)
	                {
		                if (con.HostParameterSet.Contains(ETCConstants.ETC_INP + numindpend + 1))
		                {
			                con.HostParameterSet.RemoveParameter(ETCConstants.ETC_INP + numindpend + 1);
		                }
	                }

	                numMapIn = iInputCount;
                string sTemp = numMapIn.ToString();
                if (!con.HostParameterSet.Contains(ETCConstants.ETC_MAPNUMBEROFINPUTS))
                {
	                con.HostParameterSet.AddParameter(ETCConstants.ETC_MAPNUMBEROFINPUTS, ETCConstants.ETC_NAME_MAPNUMBEROFINPUTS, AccessRight.ReadWriteAccess, AccessRight.ReadWriteAccess, ChannelType.None, "std:DWORD");
                }
                con.HostParameterSet.GetParameter(ETCConstants.ETC_MAPNUMBEROFINPUTS).Value = sTemp;
                if (!con.HostParameterSet.Contains(ETCConstants.ETC_MAPNUMBEROFINPUTSINFOS))
                {
	                con.HostParameterSet.AddParameter(ETCConstants.ETC_MAPNUMBEROFINPUTSINFOS, ETCConstants.ETC_NAME_NUMBEROFINPUTINFO, AccessRight.ReadWriteAccess, AccessRight.ReadWriteAccess, ChannelType.None, "std:DWORD");
                }
                con.HostParameterSet.GetParameter(ETCConstants.ETC_MAPNUMBEROFINPUTSINFOS).Value = sTemp;
            }

            // collect physical addresses of used FMMU channels
            uint[] _physAdrSMChannelData = new uint[0]; // for FMMU configuration, because the device requires same index as SM type
            LDictionary<int, ETCStructSyncChannel> _syncData = new LDictionary<int, ETCStructSyncChannel>(); // for saving ETC_PARAMETER_SYNC_FLAGCTRL content

            // Without this parameter the address array stays empty. No FMMU below can then match,
            // so the FMMU parameters are left unchanged.
            if (con.HostParameterSet.Contains(ETCConstants.ETC_SYNCMANPARAADR))
            {
                // how many SM do we have
                int numberSMChannels;
                // The value is the SM count n, and the channels are the parameters
                // ETC_SYNCMANPARAADR + 1 to + n. SM i corresponds to PDOITEM.iSm == i - 1. A count
                // that cannot be parsed gives 0 channels.
                int.TryParse(con.HostParameterSet.GetParameter(ETCConstants.ETC_SYNCMANPARAADR).Value, out numberSMChannels);
                // The array is sized to the SM count, so index i - 1 holds the start address of SM
                // i.
                _physAdrSMChannelData = new uint[numberSMChannels];

                for (uint i = 1; i <= numberSMChannels; i++)
                {
                    // Get subelements of i-th SM
                    IParameter param = con.HostParameterSet.GetParameter(ETCConstants.ETC_SYNCMANPARAADR + i);

                    ETCStructSyncChannel syncData = new ETCStructSyncChannel();

                    string tmpStr;
                    ushort tmpUInt16;

                    tmpStr = param.SubElements[ETCConstants.ETC_PARAMETER_SYNC_PHYSADDR].Value;
                    ConvertHelper.ConvertToUInt16(converter, tmpStr, out tmpUInt16);
                    syncData.uiPhysStartAdr = tmpUInt16;

                    tmpStr = param.SubElements[ETCConstants.ETC_PARAMETER_SYNC_LENGTH].Value;
                    ConvertHelper.ConvertToUInt16(converter, tmpStr, out tmpUInt16);
                    syncData.uiLength = tmpUInt16;

                    tmpStr = param.SubElements[ETCConstants.ETC_PARAMETER_SYNC_TYPE].Value;
                    ConvertHelper.ConvertToByte(converter, tmpStr, out syncData.byType);

                    // Start addresses are stored by SM index so that FMMUs can later be matched to
                    // their SM by address.
                    _physAdrSMChannelData[i - 1] = syncData.uiPhysStartAdr;

                    // Only SMs whose type code fits the current direction are rewritten: 1 or 11
                    // for RX, 0 or 10 for TX. Other SMs are only recorded.
                    if (((syncData.byType == 1) || (syncData.byType == 11)) && item.Type == PDOTYPE.RX
                        ||
                        ((syncData.byType == 0) || (syncData.byType == 10)) && item.Type == PDOTYPE.TX)
                    {
                        uint uiBitLength = 0;
                        // Sums the bit sizes of all PDO items assigned to this SM, whatever their
                        // Type or visibility.
                        for (int k = 0; k < PDOItems.Count; k++)
                        {
                            if (((PDOITEM)PDOItems[k]).iSm == i - 1)
                            {
                                uiBitLength += PDOSize(PDOItems, k);
                            }
                        }

                        // An SM with no mapped bits is disabled with control 0 and length 0.
                        if (uiBitLength == 0)
                        {
                            int control = 0;
                            param.SubElements[ETCConstants.ETC_PARAMETER_SYNC_FLAGCTRL].Value = control.ToString();
                            param.SubElements[ETCConstants.ETC_PARAMETER_SYNC_LENGTH].Value = control.ToString();
                        }
                        else
                        {
                            int control = 1;
                            param.SubElements[ETCConstants.ETC_PARAMETER_SYNC_FLAGCTRL].Value = control.ToString();

                            // The length is in bytes, rounded up: 12 bits give (12 + 7) / 8 = 2.
                            param.SubElements[ETCConstants.ETC_PARAMETER_SYNC_LENGTH].Value = ((uiBitLength + 7) / 8).ToString();
                        }
                    }

                    // The stored record keeps the length read before the update above; only its
                    // byType is used later.
                    _syncData[(int)i - 1] = syncData;
                }
            }

            // Behandle die FMMU -> Sollte das Device keine FMMU haben, so wird es nicht behandelt!
            if (con.HostParameterSet.Contains(ETCConstants.ETC_FMMUPARAADR))
            {
                // how many FMMU do we have
                int numberFMMUChannels;
                // FMMUs use the same numbering as the SMs: the count is in ETC_FMMUPARAADR and
                // channel i is at ETC_FMMUPARAADR + i. Unlike the SM step, FMMUs are updated for
                // either direction, whichever SM they match.
                int.TryParse(con.HostParameterSet.GetParameter(ETCConstants.ETC_FMMUPARAADR).Value, out numberFMMUChannels);

                for (int i = 1; i <= numberFMMUChannels; i++)
                {
                    // Get subelements of i-th FMMU
                    IParameter param = con.HostParameterSet.GetParameter((ETCConstants.ETC_FMMUPARAADR + i));

                    ETCStructMMUChannel fmmuData = new ETCStructMMUChannel();
                    // An FMMU whose parameter is missing is skipped.
                    if (param != null)
                    {
                        string tmpStr;
                        ushort tmpUInt16;

                        tmpStr = param.SubElements[ETCConstants.ETC_PARAMETER_MMU_LENGTH].Value;
                        ConvertHelper.ConvertToUInt16(converter, tmpStr, out tmpUInt16);
                        fmmuData.uiLength = tmpUInt16;

                        tmpStr = param.SubElements[ETCConstants.ETC_PARAMETER_MMU_PHYSSTARTADR].Value;
                        ConvertHelper.ConvertToUInt16(converter, tmpStr, out tmpUInt16);
                        fmmuData.uiPhysStartAdr = tmpUInt16;

                        tmpStr = param.SubElements[ETCConstants.ETC_PARAMETER_MMU_ACCESS].Value;
                        ConvertHelper.ConvertToByte(converter, tmpStr, out fmmuData.byAccess);

                        tmpStr = param.SubElements[ETCConstants.ETC_PARAMETER_MMU_STARTBIT].Value;
                        ConvertHelper.ConvertToByte(converter, tmpStr, out fmmuData.byStartBit);

                        tmpStr = param.SubElements[ETCConstants.ETC_PARAMETER_MMU_ENDBIT].Value;
                        ConvertHelper.ConvertToByte(converter, tmpStr, out fmmuData.byEndBit);

                        for (int j = 0; j < _physAdrSMChannelData.Length; j++)
                        {
                            // An FMMU is tied to every SM whose physical start address equals its
                            // own. Each match recomputes the FMMU from that SM's PDO bits, so with
                            // several matches the last one written stays.
                            if (_physAdrSMChannelData[j] == fmmuData.uiPhysStartAdr)
                            {
                                // Berechne wie die Bitanzahl ist

                                uint uiBitLength = 0;
                                for (int k = 0; k < PDOItems.Count; k++)
                                {
	                                if (((PDOITEM)PDOItems[k]).iSm == j && j != -1)
	                                {
		                                uiBitLength += PDOSize(PDOItems, k);
	                                }
                                }

                                // FMMUs matched to an SM of type 5 are left unchanged.
                                if (!_syncData.ContainsKey(j) || _syncData[j].byType != 5)
                                {
                                    // With no mapped bits, the FMMU is disabled and its length and
                                    // end bit are reset to 0.
                                    if (uiBitLength == 0)
                                    {
                                        int control = 0;
                                        param.SubElements[ETCConstants.ETC_PARAMETER_MMU_FLAGS].Value = control.ToString();
                                        param.SubElements[ETCConstants.ETC_PARAMETER_MMU_LENGTH].Value = control.ToString();
                                        param.SubElements[ETCConstants.ETC_PARAMETER_MMU_ENDBIT].Value = control.ToString();
                                    }
                                    else
                                    {
                                        int control = 1;
                                        param.SubElements[ETCConstants.ETC_PARAMETER_MMU_FLAGS].Value = control.ToString();

                                        // The length covers the start-bit offset, and the end bit
                                        // is the last used bit within its byte. Example: start bit
                                        // 3 and 12 bits give length (3 + 12 + 7) / 8 = 2 and end
                                        // bit (3 + 12 - 1) % 8 = 6.
                                        param.SubElements[ETCConstants.ETC_PARAMETER_MMU_LENGTH].Value = ((fmmuData.byStartBit + uiBitLength + 7) / 8).ToString();
                                        param.SubElements[ETCConstants.ETC_PARAMETER_MMU_ENDBIT].Value = ((fmmuData.byStartBit + uiBitLength - 1) % 8).ToString();
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Scans the sub-object GUIDs of the connector's device; any existing sub-object that is a
        /// device with DeviceIdentification.Type 2051 makes the result true. A missing device, meta
        /// object or GUID list gives false, and GUIDs that no longer exist are ignored.
        /// </summary>
        private static bool CheckAlwaysMapping(IConnector con)
        {
            bool returnValue = false;
            IDeviceObject ioAdapter = con.GetDeviceObject();
            if (ioAdapter?.MetaObject?.SubObjectGuids != null)
	            foreach (Guid subObjectGuid in ioAdapter.MetaObject.SubObjectGuids)
                {
                    if (APEnvironment.ObjectMgr.ExistsObject(ioAdapter.MetaObject.ProjectHandle, subObjectGuid))
                    {
                        IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(ioAdapter.MetaObject.ProjectHandle, subObjectGuid);
                        if (metaObject != null && metaObject.Object is IDeviceObject && ((IDeviceObject)metaObject.Object).DeviceIdentification.Type == 2051)
                        {
                            returnValue = true;
                        }
                    }
                }
            return returnValue;
        }

        /// <summary>
        /// Returns how many single-bit channel parameters an entry needs. It is the bit size for
        /// BIT entries larger than one bit, or for untyped entries whose size is not 1, 8, 16 or
        /// 32; otherwise it is 1. Example: an untyped size 3 gives 3, and BIT size 1 gives 1.
        /// </summary>
        internal static int GetMaxBitCount(PDOITEMENTRY entry, string sDataType)
        {
            int bitSizeCnt = 1;
            if (sDataType == "BIT" && entry.uiSize > 1)
            {
                bitSizeCnt = (int)entry.uiSize;
            }
            if (sDataType == "")
            {
                switch (entry.uiSize)
                {
                    case 1:
                    case 8:
                    case 16:
                    case 32:
                        break;
                    default:
                        bitSizeCnt = (int)entry.uiSize;
                        break;
                }
            }

            return bitSizeCnt;
        }

        /// <summary>
        /// Upper-cases the entry's data type and maps BOOL to BIT, FLOAT and REAL32 to REAL, and
        /// REAL64 to LREAL. Other names pass through upper-cased. A null type gives an empty
        /// string, which callers treat as untyped. Example: "Real64" becomes "LREAL".
        /// </summary>
        internal static string GetDataTypeString(PDOITEMENTRY entry)
        {
            string type = string.Empty;
            if (entry.sDataType != null)
            {
                type = entry.sDataType.ToUpperInvariant();
            }
            switch (type)
            {
                case "BOOL":
                    type = "BIT";
                    break;
                case "FLOAT":
                    type = "REAL";
                    break;
                case "REAL32":
                    type = "REAL";
                    break;
                case "REAL64":
                    type = "LREAL";
                    break;
            }
            return type;
        }

        /// <summary>
        /// Writes item.iSm into the SM sub-element of the PDO's config parameter at base +
        /// iConfigIndex * ETX_RXPDO_INCREMENT, with RX and TX each using their own base. Example:
        /// iConfigIndex 2 addresses base + 2 increments. If that parameter does not exist, nothing
        /// is written.
        /// </summary>
        public void SaveSMToConfig(PDOITEM item, IConnector con)
        {
            if (con != null)
            {
                if (item.Type == PDOTYPE.RX && con.HostParameterSet.Contains(ETCConstants.ETC_RXPDO_ENTRIES + (item.iConfigIndex * ETCConstants.ETX_RXPDO_INCREMENT)))
                {
                    con.HostParameterSet.GetParameter(ETCConstants.ETC_RXPDO_ENTRIES + (item.iConfigIndex * ETCConstants.ETX_RXPDO_INCREMENT))
                       .SubElements[ETCConstants.ETC_PARAMETER_PDO_SM].Value = item.iSm.ToString();
                }

                if (item.Type == PDOTYPE.TX && con.HostParameterSet.Contains(ETCConstants.ETC_TXPDO_ENTRIES + (item.iConfigIndex * ETCConstants.ETX_RXPDO_INCREMENT)))
                {
                    con.HostParameterSet.GetParameter(ETCConstants.ETC_TXPDO_ENTRIES + (item.iConfigIndex * ETCConstants.ETX_RXPDO_INCREMENT))
                       .SubElements[ETCConstants.ETC_PARAMETER_PDO_SM].Value = item.iSm.ToString();
                }
            }
        }

        /// <summary>
        /// Gives the bit length of one PDO by summing uiSize over the first iPdoEntryCount entries,
        /// capped at the actual number of entries. Example: iPdoEntryCount 5 with entries of 16, 8
        /// and 1 bits gives 25.
        /// </summary>
        private uint PDOSize(System.Collections.ArrayList PDOItems, int iIndex)
        {
            uint uiBitLength = 0;

            PDOITEM pdoItem = (PDOITEM)PDOItems[iIndex];

            for (int i = 0; i < pdoItem.iPdoEntryCount; i++)
            {
                if (i < pdoItem.Entry.Count)
                {
                    PDOITEMENTRY entryItem = (PDOITEMENTRY)pdoItem.Entry[i];
                    uiBitLength += entryItem.uiSize;
                }
            }
            return uiBitLength;
        }
    }
}
