/*
 * Rewrites the process-data mapping of an EtherCAT slave when a connector's request parameter
 * holds a non-zero number, then clears that request back to "0". UpdateDevice is the entry point:
 * it reads the device, finds the first connector carrying the request parameter and calls
 * SwitchToTpTimeBased. SwitchToTpTimeBased opens the device for modification, matches mapping
 * parameters against NewTpMappingTable row by row and rewrites each match through ReplaceParPdo.
 * The rewritten entries are collected as ChangeMappingVarInfo records, paired with input-channel
 * parameters by visible name and handed to ReplaceMappingVar. Each method that takes a modifiable
 * object hands it back through SetObject in its finally block, even when it returns early or
 * throws.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core;

namespace Lanrovel.PlcDesigner.EtherCAT.Plugin.TouchProbeMapping
{
    public abstract partial class ChangeTpMapping
    {
        /// <summary>
        /// Number of rows SwitchToTpTimeBased scans in NewTpMappingTable. It must stay equal to the
        /// table's row count of 12: a larger value would index past the table, and a smaller one
        /// would leave the last rows unmatched.
        /// </summary>
        private const int LENGTH_NEW_TP_MAPPING_TABLE = 12;
        /// <summary>
        /// Id of the connector host parameter that requests the conversion. Any value that parses
        /// to a non-zero int triggers it, and both methods write "0" back to clear it.
        /// </summary>
        private const long PAR_ID_CHANGE_TP_MAPPING = 0x80010000;

        /// <summary>
        /// Position of the Index in the TpMappingTable.
        /// </summary>
        private const int TAB_MAP_POS_INDEX = 0;
        /// <summary>
        /// Position of the SubIndex in the TpMappingTable.
        /// </summary>
        private const int TAB_MAP_POS_SUB_INDEX = 1;
        /// <summary>
        /// Position of the new Index in the TpMappingTable.
        /// </summary>
        private const int TAB_MAP_TIME_INDEX = 2;
        /// <summary>
        /// Position of new SubIndex in the TpMappingTable.
        /// </summary>
        private const int TAB_MAP_TIME_SUB_INDEX = 3;
        /// <summary>
        /// Position of IEC-Type in the TpMappingTable.
        /// </summary>
        private const int TAB_MAP_TIME_IEC_TYPE = 4;
        /// <summary>
        /// Position of new Name in the TpMappingTable.
        /// </summary>
        private const int TAB_MAP_TIME_NEW_NAME = 5;

        /// <summary>
        /// Each row maps an existing entry, given by the Index and SubIndex in columns 0 and 1, to
        /// the Index, SubIndex, IEC type and name in columns 2 to 5. Stored values are upper-cased
        /// before comparison, so the hex digits in columns 0 and 1 must stay upper case.
        /// </summary>
        private static readonly string[,] NewTpMappingTable =
        {
            {"16#60BA", "0", "16#2D01", "1", "UDINT", "TP1 rising edge: Time-stamp"},
            {"16#60BB", "0", "16#2D01", "2", "UDINT", "TP1 falling edge: Time-stamp"},
            {"16#60BC", "0", "16#2D01", "3", "UDINT", "TP2 rising edge: Time-stamp"},
            {"16#60BD", "0", "16#2D01", "4", "UDINT", "TP2 falling edge: Time-stamp"},
            {"16#68BA", "0", "16#3501", "1", "UDINT", "TP1 rising edge: Time-stamp"},
            {"16#68BB", "0", "16#3501", "2", "UDINT", "TP1 falling edge: Time-stamp"},
            {"16#68BC", "0", "16#3501", "3", "UDINT", "TP2 rising edge: Time-stamp"},
            {"16#68BD", "0", "16#3501", "4", "UDINT", "TP2 falling edge: Time-stamp"},
            {"16#2D03", "1", "16#2D01", "5", "UDINT", "TP3 rising edge: Time-stamp"},
            {"16#2D03", "2", "16#2D01", "6", "UDINT", "TP3 falling edge: Time-stamp"},
            {"16#2D03", "3", "16#2D01", "7", "UDINT", "TP4 rising edge: Time-stamp"},
            {"16#2D03", "4", "16#2D01", "8", "UDINT", "TP4 falling edge: Time-stamp"},
        };
        
        /// <summary>
        /// This method converts the touch-probe mappings when requested and then resets the
        /// request flag on the connector that carries it.
        /// </summary>
        public static void UpdateDevice(int nProjectHandle, Guid objectGuid, IDeviceIdentification deviceIdentification)
        {
            // Devices of any other type are left untouched.
            if (deviceIdentification.Type != APEnvironment.LanrovelUtilities.DeviceTypeNumbers.EtherCatSlave)
            {
                return;
            }
            
            // metaObject stays null until a modifiable copy is taken, so the finally block commits
            // only when one exists; boObjectSet records whether the request flag was actually
            // reset.
            IMetaObject                 metaObject      = null;
            bool                        boObjectSet     = false;
            try
            {
                IMetaObject metaObjectToRead = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid);
                var deviceObject = metaObjectToRead?.Object as IDeviceObject;
                if (deviceObject == null)
                {
                    return;
                }
                foreach (IConnector connector in deviceObject.Connectors)
                {
                    IParameter parChangeTpMapping = connector.HostParameterSet.GetParameter(PAR_ID_CHANGE_TP_MAPPING);
                    if (parChangeTpMapping != null)
                    {
                        // Only the first connector carrying the request parameter is handled. A
                        // zero or non-numeric value returns at once, and after conversion the
                        // method returns as well, so later connectors are never looked at.
                        if (!int.TryParse(parChangeTpMapping.Value, out int valChangeTpMapping) || valChangeTpMapping == 0)
                        {
                            return;
                        }
                        // SwitchToTpTimeBased takes and commits its own modifiable copy before
                        // this method takes another one below.
                        SwitchToTpTimeBased(deviceObject);
                        metaObject = APEnvironment.ObjectMgr.GetObjectToModify(deviceObject.MetaObject.ProjectHandle, deviceObject.MetaObject.ObjectGuid);
                        var deviceObject2 = metaObject?.Object as IDeviceObject;
                        if (deviceObject2 == null)
                        {
                            return;
                        }

                        foreach (IConnector connectTo in deviceObject2.Connectors)
                        {
                            // The connector is matched by ConnectorId on the modifiable object
                            // instead of reusing the one from the read object.
                            if (connectTo.ConnectorId != connector.ConnectorId)
                            {
                                continue;
                            }

                            IParameter parChangeTpMappingTo = connectTo.HostParameterSet.GetParameter(PAR_ID_CHANGE_TP_MAPPING);
                            if (parChangeTpMappingTo == null)
                            {
                                return;
                            }
                            parChangeTpMappingTo.Value = "0";
                            boObjectSet = true;
                            return;
                        }

                        return;
                    }
                }
            }
            finally
            {
                if (metaObject != null)
                {
                    // The editor is passed only when exactly one editor is open on the object;
                    // with none or several, null is passed.
                    IEditor[] editors = APEnvironment.Engine.EditorManager.GetEditors(metaObject);
                    IEditor editor = null;
                    if (editors.Length == 1)
                    {
                        editor = editors[0];
                    }
                    APEnvironment.ObjectMgr.SetObject(metaObject, boObjectSet, editor);
                }
            }
        }

        /// <summary>
        /// Opens the device for modification and, for the first connector whose request is non-zero
        /// and where at least one table row matches, rewrites the matching mapping parameters,
        /// pairs them with input parameters and passes them to ReplaceMappingVar. A connector where
        /// nothing matched is skipped, and the next connector with the parameter is tried.
        /// </summary>
        private static void SwitchToTpTimeBased(IDeviceObject devObj)
        {
            List<ChangeMappingVarInfo>  mappingVarInfoList;
            IMetaObject                 metaObject      = null;
            bool                        boObjectSet     = false;
            try
            {
                metaObject = APEnvironment.ObjectMgr.GetObjectToModify(devObj.MetaObject.ProjectHandle, devObj.MetaObject.ObjectGuid);
                if (metaObject == null)
                {
                    return;
                }
                var deviceObject = metaObject?.Object as IDeviceObject;
                if (deviceObject == null)
                {
                    return;
                }
                mappingVarInfoList = new List<ChangeMappingVarInfo>();
                foreach (IConnector connector in deviceObject.Connectors)
                {
                    IParameter parChangeTpMapping = connector.HostParameterSet.GetParameter(PAR_ID_CHANGE_TP_MAPPING);
                    if (parChangeTpMapping != null)
                    {
                        // A zero or unparseable request ends the whole method, not just this
                        // connector.
                        if (!int.TryParse(parChangeTpMapping.Value, out int valChangeTpMapping) || valChangeTpMapping == 0)
                        {
                            return;
                        }
                        foreach (var obj in connector.HostParameterSet)
                        {
                            if (!(obj is IParameter par))
                            {
                                continue;
                            }
                            // Only parameters whose Id carries 0x7005 in the upper 16 bits are
                            // checked; for example 0x70050003 passes and 0x70060003 is skipped.
                            if ((par.Id & 0xFFFF0000) != 0x70050000)
                            {
                                continue;
                            }
                            // Rows are tried in order and the first row whose Index and SubIndex
                            // both match wins. The loop then breaks whether or not the rewrite
                            // succeeded, so a parameter is rewritten at most once.
                            for (int newTpMappingIndex = 0; newTpMappingIndex < LENGTH_NEW_TP_MAPPING_TABLE; ++newTpMappingIndex)
                            {
                                if (!par.HasSubElements)
                                {
                                    continue;
                                }
                                bool bIndexFitsToMappingTableRow = false;
                                bool bSubIndexFitsToMappingTableRow = false;
                                foreach (var subObj in par.SubElements)
                                {
                                    if (!(subObj is IDataElement subPar))
                                    {
                                        continue;
                                    }
                                    switch (subPar.Identifier)
                                    {
                                        case "Index":
                                            // The stored value is upper-cased first, so an Index
                                            // of "16#60bc" with SubIndex "0" matches row 2 and is
                                            // later rewritten to 16#2D01 / 3.
                                            bIndexFitsToMappingTableRow =
                                                subPar.Value.ToUpper() ==
                                                NewTpMappingTable[newTpMappingIndex, TAB_MAP_POS_INDEX];
                                            break;
                                        case "SubIndex":
                                            bSubIndexFitsToMappingTableRow =
                                                subPar.Value.ToUpper() ==
                                                NewTpMappingTable[newTpMappingIndex, TAB_MAP_POS_SUB_INDEX];
                                            break;
                                    }
                                }
                                // Both flags start false for each row, so a parameter lacking
                                // either sub-element never matches.
                                if (!bIndexFitsToMappingTableRow || !bSubIndexFitsToMappingTableRow)
                                {
                                    continue;
                                }
                                var changeMappingVarInfo = new ChangeMappingVarInfo(newTpMappingIndex);
                                // On failure the row search stops and nothing is recorded for this
                                // parameter, though ReplaceParPdo may already have changed its
                                // Index and SubIndex.
                                if (!ReplaceParPdo(connector, par, newTpMappingIndex, changeMappingVarInfo))
                                {
                                    break;
                                }
                                mappingVarInfoList.Add(changeMappingVarInfo);
                                boObjectSet = true;
                                break;
                            }
                        }
                        // Second pass: each input-channel parameter whose VisibleName equals a
                        // recorded old name fills the ParId of the first record with that name
                        // that has no ParId yet. Two records sharing a name therefore receive two
                        // different parameters, in parameter order.
                        foreach (var obj in connector.HostParameterSet)
                        {
                            if (!(obj is IParameter par))
                            {
                                continue;
                            }
                            if (par.ChannelType != ChannelType.Input)
                            {
                                continue;
                            }
                            foreach (var changeMappingVarInfo in mappingVarInfoList)
                            {
                                if (par.VisibleName != changeMappingVarInfo.OldMappingName)
                                {
                                    continue;
                                }
                                if (changeMappingVarInfo.ParId != -1)
                                {
                                    continue;
                                }
                                changeMappingVarInfo.ParId = par.Id;
                                break;
                            }
                        }
                        // ReplaceMappingVar is called even when the list is empty, and it receives
                        // the original devObj rather than the modifiable copy.
                        ReplaceMappingVar(devObj, connector, mappingVarInfoList);
                        // Without any rewrite the request stays set and the next connector
                        // carrying the parameter is tried; otherwise the request is cleared and
                        // the scan ends.
                        if (!boObjectSet)
                        {
                            continue;
                        }
                        parChangeTpMapping.Value = "0";
                        break;
                    }
                }
            }
            catch (Exception exception)
            {
                // The exception is written to the console and rethrown, and the finally block
                // still commits the modifiable object.
                Console.WriteLine(exception);
                throw;
            }
            finally
            {
                if (metaObject != null)
                {
                    IEditor[] editors = APEnvironment.Engine.EditorManager.GetEditors(metaObject);
                    IEditor editor = null;
                    if (editors.Length == 1)
                    {
                        editor = editors[0];
                    }
                    // boObjectSet is true only when at least one parameter was rewritten.
                    APEnvironment.ObjectMgr.SetObject(metaObject, boObjectSet, editor);
                }
            }
        }

        /// <summary>
        /// Writes the new Index and SubIndex from the given table row into the parameter's
        /// sub-elements and records the parameter's VisibleName as the old name. It then sets Name
        /// and DataType on the companion parameter whose Id is par.Id with bit 0x100000 set.
        /// Returns false when par has no sub-elements or the companion is missing; in the latter
        /// case Index and SubIndex are already rewritten.
        /// </summary>
        private static bool ReplaceParPdo(IConnector con, IParameter par, int newTpMappingIndex, ChangeMappingVarInfo changeMappingVarInfo)
        {
            if (!par.HasSubElements)
            {
                return false;
            }
            foreach (var obj in par.SubElements)
            {
                if (!(obj is IDataElement subPar))
                {
                    continue;
                }
                switch (subPar.Identifier)
                {
                    case "Index":
                        subPar.Value = NewTpMappingTable[newTpMappingIndex, TAB_MAP_TIME_INDEX];
                        break;
                    case "SubIndex":
                        subPar.Value = NewTpMappingTable[newTpMappingIndex, TAB_MAP_TIME_SUB_INDEX];
                        break;
                }
            }
            changeMappingVarInfo.OldMappingName = par.VisibleName;

            // For example, mapping parameter 0x70050003 gets its Name and DataType written to
            // parameter 0x70150003.
            IParameter parTypeName = con.HostParameterSet.GetParameter((par.Id | 0x100000));
            if (parTypeName == null)
            {
                return false;
            }
            foreach (var obj in parTypeName.SubElements)
            {
                if (!(obj is IDataElement subPar))
                {
                    continue;
                }
                switch (subPar.Identifier)
                {
                    case "Name":
                        // Values are wrapped in single quotes, so row 0 writes 'TP1 rising edge:
                        // Time-stamp' as Name and 'UDINT' as DataType.
                        subPar.Value = "'" + NewTpMappingTable[newTpMappingIndex, TAB_MAP_TIME_NEW_NAME] + "'";
                        break;
                    case "DataType":
                        subPar.Value = "'" + NewTpMappingTable[newTpMappingIndex, TAB_MAP_TIME_IEC_TYPE] + "'";
                        break;
                }
            }
            return true;
        }

        /// <summary>
        /// Record of one rewritten entry: the table row used, the VisibleName read before the
        /// companion's Name was changed, and the Id of the input parameter paired with it in
        /// SwitchToTpTimeBased.
        /// </summary>
        private class ChangeMappingVarInfo
        {
            public string OldMappingName;
            public readonly int NewTpMappingIndex;
            public long ParId;
            
            public ChangeMappingVarInfo(int newTpMappingIndex)
            {
                OldMappingName = "";
                NewTpMappingIndex = newTpMappingIndex;
                // -1 marks that no input parameter has been paired yet; SwitchToTpTimeBased fills
                // it only while it is -1.
                ParId = -1;
            }
        }
    }
}
