/*
 * After a compile, walks the primary project's device tree below the compiled application's device
 * and finds CAN slaves (bus, then master, then slave) and ETC slaves (below an ETC master,
 * searched recursively through nested slaves). For each such slave, GetMappingAdress reads the
 * slave's process-data mapping entries into a table keyed by parameter ID. It then writes derived
 * parameters onto the host parameter set of each matching child axis: per-slot address and length
 * values in the 8010–8999 range, a mapping count at 10000 and a sorted list of all mappings in the
 * 10010–12000 range. Every write first runs in check-only mode against a read copy. Only when that
 * pass reports a difference is the object opened for modification, rewritten by the same routine
 * and saved, or released when an exception occurs. SetAxisGuid is a separate entry point that
 * stores an axis object's GUID as four numeric parameters, 10001 to 10004.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Compiler;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Engine;


namespace Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin
{
    /// <summary>
    /// Static helpers only, with no fields. All state passes through parameters and through
    /// SystemInstances.ObjectMgr.
    /// </summary>
    class Compile
    {
        /// <summary>
        /// One collected mapping entry. Every field is a string because each value is written as
        /// text into a parameter value. The readers below store Index and SubIndex in "16#…" form,
        /// and IndexSubindex holds the decimal text of Index*65536+SubIndex. Adress stays null
        /// unless the mapping-value parameter carries an IoMapping.
        /// </summary>
        public struct myParam
        {
            /// <summary> PDOMapping: Name </summary>
            public string Name;
            /// <summary> PDOMapping: %M-Adresse </summary>
            public string Adress;
            /// <summary> PDOMapping: Index </summary>
            public string Index;
            /// <summary> PDOMapping: Subindex </summary>
            public string SubIndex;
            /// <summary> PDOMapping: Size in Bytes </summary>
            public string ObjectLength;
            /// <summary> PDOMapping: sent/received </summary>
            public string MappingDirection;
            /// <summary> PDOMapping: Index:Subindex </summary>
            public string IndexSubindex;
        }

        /// <summary>
        /// Entry point run after a compile. Nothing happens for an empty application GUID, or when
        /// the application object or its device cannot be read. Only the direct children of the
        /// application's device are matched against the CAN bus and ETC master types.
        /// </summary>
        public static void AfterCompile(CompileEventArgs e)
        {
            if (e.ApplicationGuid != Guid.Empty)
            {
                // All object lookups in this method and in the helpers use the primary project's
                // handle.
                int nHandle = SystemInstances.Engine.Projects.PrimaryProject.Handle;

                // Read-only access. Objects are opened for writing only later, in
                // GetMappingAdress, and only when a change is needed.
                IMetaObject appObj = SystemInstances.ObjectMgr.GetObjectToRead(nHandle, e.ApplicationGuid);
                if (appObj == null)
                {
                    return;
                }

                // The IApplicationObject4 interface supplies DeviceGuid, the device under which
                // the application sits.
                IApplicationObject4 applicationObject = appObj.Object as IApplicationObject4;
                if (applicationObject == null)
                {
                    return;
                }

                IMetaObject devObj = SystemInstances.ObjectMgr.GetObjectToRead(nHandle, applicationObject.DeviceGuid);
                if (devObj == null)
                {
                    return;
                }

                foreach (Guid guid in devObj.SubObjectGuids)
                {
                    IMetaObject mob = SystemInstances.ObjectMgr.GetObjectToRead(nHandle, guid);
                    // The CAN path goes exactly three levels deep: bus, master, slave. Slaves
                    // placed deeper below a CAN slave are not visited from this branch.
                    if ((mob.Object is IDeviceObject) && (((IDeviceObject)mob.Object).DeviceIdentification.Type == Common.CONNECTOR_ID_CAN_BUS))
                    {
                        foreach (Guid guidSub in mob.SubObjectGuids)
                        {
                            IMetaObject mobSub = SystemInstances.ObjectMgr.GetObjectToRead(nHandle, guidSub);
                            if ((mobSub.Object is IDeviceObject) && (((IDeviceObject)mobSub.Object).DeviceIdentification.Type == Common.CONNECTOR_ID_CAN_MASTER))
                            {
                                foreach (Guid guidSubSub in mobSub.SubObjectGuids)
                                {
                                    IMetaObject mobSubSub = SystemInstances.ObjectMgr.GetObjectToRead(nHandle, guidSubSub);
                                    if ((mobSubSub.Object is IDeviceObject) && (((IDeviceObject)mobSubSub.Object).DeviceIdentification.Type == Common.CONNECTOR_ID_CAN_SLAVE))
                                    {
                                        // Passes the CAN slave ID and the CAN connector-type
                                        // table, so GetMappingAdress can match the slave's module
                                        // connector and its host connector types.
                                        GetMappingAdress(mobSubSub, Common.CONNECTOR_ID_CAN_SLAVE, Common.CONNECTOR_TYPES_LENZEMOTION_CAN);
                                    }
                                }
                            }
                        }
                    }
                    else if ((mob.Object is IDeviceObject) && (((IDeviceObject)mob.Object).DeviceIdentification.Type == Common.CONNECTOR_ID_ETC_MASTER))
                    {
                        // ETC path: direct ETC slaves below the master are processed first, and
                        // then their own subtrees are searched.
                        foreach (Guid guidSub in mob.SubObjectGuids)
                        {
                            IMetaObject mobSub = SystemInstances.ObjectMgr.GetObjectToRead(nHandle, guidSub);
                            if ((mobSub.Object is IDeviceObject) && (((IDeviceObject)mobSub.Object).DeviceIdentification.Type == Common.CONNECTOR_ID_ETC_SLAVE))
                            {
                                GetMappingAdress(mobSub, Common.CONNECTOR_ID_ETC_SLAVE, Common.CONNECTOR_TYPES_LENZEMOTION_ECAT);
                                // Runs after the slave itself is processed, to reach slaves
                                // chained behind it.
                                CheckSubSlaves(nHandle, mobSub);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rekursive Suche nach Unterslaves an angeschlossenen Slaves, bei gefundenen Slaves wird deren Versorgungsparameterset modifiziert
        /// </summary>
        /// <param name="nHandle"> Interner Identifier des Projekts </param>
        /// <param name="mob"> Die internen Metadaten eines Baums </param>
        public static void CheckSubSlaves(int nHandle, IMetaObject mob)
        {
            // Recursion over a subtree. ETC slaves are processed and searched further. CAN masters
            // have only their direct CAN slaves processed. Any other child is descended into, so
            // intermediate nodes of other types do not stop the search.
            if (mob == null)
            {
                return;
            }

            foreach (Guid guidSub in mob.SubObjectGuids)
            {
                IMetaObject mobSub = SystemInstances.ObjectMgr.GetObjectToRead(nHandle, guidSub);
                if ((mobSub.Object is IDeviceObject) && (((IDeviceObject)mobSub.Object).DeviceIdentification.Type == Common.CONNECTOR_ID_ETC_SLAVE))
                {
                    // Same call as in AfterCompile. Each ETC slave found at any depth gets its
                    // axes updated before its own children are searched.
                    GetMappingAdress(mobSub, Common.CONNECTOR_ID_ETC_SLAVE, Common.CONNECTOR_TYPES_LENZEMOTION_ECAT);
                    CheckSubSlaves(nHandle, mobSub);
                }
                else if ((mobSub.Object is IDeviceObject) && (((IDeviceObject)mobSub.Object).DeviceIdentification.Type == Common.CONNECTOR_ID_CAN_MASTER))
                {
                    // No recursion below a CAN master. Only its immediate children of CAN slave
                    // type are handled.
                    foreach (Guid guidSubSub in mobSub.SubObjectGuids)
                    {
                        IMetaObject mobSubSub = SystemInstances.ObjectMgr.GetObjectToRead(nHandle, guidSubSub);
                        if ((mobSubSub.Object is IDeviceObject) && (((IDeviceObject)mobSubSub.Object).DeviceIdentification.Type == Common.CONNECTOR_ID_CAN_SLAVE))
                        {
                            GetMappingAdress(mobSubSub, Common.CONNECTOR_ID_CAN_SLAVE, Common.CONNECTOR_TYPES_LENZEMOTION_CAN);
                        }
                    }
                }
                else
                {
                    // Children that are neither ETC slaves nor CAN masters are walked through. The
                    // recursion ends at nodes that have no sub-objects.
                    CheckSubSlaves(nHandle, mobSub);
                }
            }
        }

        /// <summary>
        /// Methode zur Ausführung der eigentlichen Arbeit
        /// </summary>
        /// <param name="mob"> Die internen Metadaten eines Baums </param>
        /// <param name="SlaveID"> CONNECTOR_ID des Slave </param>
        /// <param name="ConnectorTypes_LanrovelMotion"> Hash-Tabelle / Liste der unterstützten LanrovelMotion-Typen </param>
        public static void GetMappingAdress(IMetaObject mob, int SlaveID, Hashtable ConnectorTypes_LanrovelMotion)
        {
            // Does the per-slave work. It locates the slave's module connector and host connector,
            // collects the slave's mapping entries once, and then, for each axis child, runs a
            // check pass followed by a write pass if needed.
            int nHandle = SystemInstances.Engine.Projects.PrimaryProject.Handle;
            Hashtable ParamMappingList;
            // The cast is unchecked. Both callers pass only objects whose Object is an
            // IDeviceObject of a slave type.
            IDeviceObject IDevObj = (IDeviceObject)mob.Object;
            IConnector SlaveConnector = null;
            IConnector AxisConnector = null;
            Boolean hasMappingParameter = false;
            Boolean MasterAxesMappingParametersSet = false;
            // Device types accepted as axis children. The array is taken from the table entry for
            // the host connector's module type.
            int[] ConTypes = null;
            // Maps a quoted key built from direction, Index and SubIndex to the matching
            // ParamMappingList key. It is built once per slave and shared by every axis of that
            // slave.
            Dictionary<string, long> ParamDict = new Dictionary<string, long>();
            ArrayList ParamList;
            IParameterSet ParamSet;
            ParamSet = null;
            ParamDict.Clear();
            // Key is the mapping parameter ID (long) assigned by the GetMappedObjects readers;
            // value is a myParam.
            ParamMappingList = new Hashtable();
            ParamMappingList.Clear();

            // A module connector and a host connector are both needed, so a device with one
            // connector or none is left untouched.
            if (IDevObj.Connectors.Count > 1)
            {
                // When several connectors match, the last one in enumeration order wins, both for
                // SlaveConnector and for ConTypes.
                foreach (IConnector10 connect in IDevObj.Connectors) // alle Connectoren am Device
                {
                    // Wenn Modul nicht auf gesucht vorhanden ist, nächstes Element
                    if (connect.ModuleType == SlaveID && connect.ConnectorRole == ConnectorRole.CR_MODULE)
                    {
                        SlaveConnector = connect;
                    }
                    // The host connector's module type must be a key in the connector-type table.
                    // The stored value is cast to int[], so each table value must be an int array.
                    if (ConnectorTypes_LanrovelMotion.ContainsKey(connect.ModuleType) && connect.ConnectorRole == ConnectorRole.CR_HOST)
                    {
                        hasMappingParameter = true;
                        ConTypes = (int[])ConnectorTypes_LanrovelMotion[connect.ModuleType];
                    }
                }

                if (SlaveConnector != null && hasMappingParameter)
                {
                    // The slave's own module-connector host parameters hold the mapping data that
                    // the readers below parse.
                    ParamSet = SlaveConnector.HostParameterSet;

                    // Computed once before the axis loop. It holds the Index:SubIndex strings that
                    // any axis of this slave already references, and SetAdditionalMappingParameter
                    // uses it for the per-entry in-use flag.
                    ParamList = GetUsedObjectsFromAxisConnetors(nHandle, mob, ConTypes);

                    foreach (Guid guidSub in mob.SubObjectGuids)
                    {
                        IMetaObject mobSub = SystemInstances.ObjectMgr.GetObjectToRead(nHandle, guidSub);
                        if (mobSub.Object is IDeviceObject)
                        {
                            // Only children whose device type is in ConTypes count as axes; other
                            // children are ignored.
                            if (ConTypes.Contains(((IDeviceObject)mobSub.Object).DeviceIdentification.Type))
                            {
                                // The device type must be a key in CONNECTOR_TYPES_MOTIONDEVICES.
                                // Unboxing the null returned for a missing key would throw.
                                int ParentModule = (int)Common.CONNECTOR_TYPES_MOTIONDEVICES[((IDeviceObject)mobSub.Object).DeviceIdentification.Type];
                                IDeviceObject IAxisObj = (IDeviceObject)mobSub.Object;
                                AxisConnector = null;
                                if (IAxisObj.Connectors.Count >= 1)
                                {
                                    // The last connector with the expected module type is used.
                                    foreach (IConnector10 connVar in IAxisObj.Connectors)
                                    {
                                        //falls es mehrere Achsen mit demselben Namen gibt solangenormals kein Problem solange die Parameter stimmen.
                                        if (connVar.ModuleType == ParentModule)
                                        {
                                            AxisConnector = connVar;
                                        }
                                    }

                                    // Axes without a matching connector are skipped entirely, and
                                    // they do not trigger the one-time mapping collection.
                                    if (AxisConnector != null)
                                    {
                                        Boolean ret = false;
                                        Boolean ret2 = false;
                                        // Collection happens only once per slave, at the first
                                        // qualifying axis. If no axis qualifies, the slave's
                                        // parameter set is never parsed.
                                        if (!MasterAxesMappingParametersSet)
                                        {
                                            MasterAxesMappingParametersSet = true;
                                            // einmalig die Input1/Input2 Parameter vorbereiten
                                            if (SlaveID == Common.CONNECTOR_ID_ETC_SLAVE)
                                            {
                                                // ETC uses two reads, with direction "1" and "2".
                                                // The third argument is the first mapping key, and
                                                // it grows by 1 for each entry that exists.
                                                GetMappedObjectsETC(0x50050000L, 0x70000000L, 0x01000002L, ref ParamMappingList, ref ParamSet, "1");
                                                GetMappedObjectsETC(0x50070000L, 0x70050000L, 0x02000002L, ref ParamMappingList, ref ParamSet, "2");
                                            }
                                            else if (SlaveID == Common.CONNECTOR_ID_CAN_SLAVE)
                                            {
                                                // CAN also uses two reads, with direction "1" and
                                                // "2". Here the mapping keys grow by 0x10 per entry
                                                // and by 0x1000 per PDO.
                                                GetMappedObjectsCAN(4L, 0x01400000L, 0x11600011L, ref ParamMappingList, ref ParamSet, "1");
                                                GetMappedObjectsCAN(5L, 0x01800000L, 0x11A00011L, ref ParamMappingList, ref ParamSet, "2");
                                            }

                                            if (ParamMappingList.Count > 0)
                                            {
                                                // Hashtable enumeration order is unspecified. When
                                                // two entries produce the same key text, which
                                                // ParamMappingList entry ParamDict keeps is
                                                // therefore not defined.
                                                foreach (DictionaryEntry ActParam in ParamMappingList)
                                                {
                                                    // Example: direction "1", Index "16#6040" and
                                                    // SubIndex "16#00" give the key "'116#604016#00'".
                                                    string varName = "'" + ((myParam)ActParam.Value).MappingDirection + ((myParam)ActParam.Value).Index + ((myParam)ActParam.Value).SubIndex + "'"; ;
                                                    if (!(ParamDict.ContainsKey(varName)))
                                                    {
                                                        ParamDict.Add(varName, ((long)ActParam.Key));
                                                    }
                                                }
                                            }
                                        }

                                        // Check-only pass on the read copy. Each call returns true
                                        // as soon as it finds any parameter that would change.
                                        ret = SetMappingParameter(ParamMappingList, ref AxisConnector, true);
                                        ret2 = SetAdditionalMappingParameter(ParamMappingList, ref AxisConnector, true, ref ParamList, ref ParamDict);

                                        // Non-short-circuit OR of two values that are both already
                                        // computed. Either difference leads into the write path.
                                        if (ret | ret2)
                                        {
                                            // The connector found earlier belongs to the read
                                            // copy, so it is looked up again on the modifiable
                                            // object before anything is written.
                                            IMetaObject mobVar = SystemInstances.ObjectMgr.GetObjectToModify(nHandle, guidSub);
                                            try
                                            {
                                                foreach (IConnector10 connVar in ((IDeviceObject)mobVar.Object).Connectors)
                                                {
                                                    if (connVar.ModuleType == ParentModule)
                                                    {
                                                        AxisConnector = connVar;
                                                    }
                                                }
                                                // Only the part that reported a difference is rerun,
                                                // now with checkonly false.
                                                if (ret)
                                                {
                                                    ret = SetMappingParameter(ParamMappingList, ref AxisConnector, false);
                                                }
                                                if (ret2)
                                                {
                                                    ret2 = SetAdditionalMappingParameter(ParamMappingList, ref AxisConnector, false, ref ParamList, ref ParamDict);
                                                }
                                                // Commits the modified object. The catch releases it
                                                // without saving and rethrows, so the object is not
                                                // left open for modification.
                                                SystemInstances.ObjectMgr.SetObject(mobVar, true, null);
                                            }
                                            catch
                                            {
                                                if (mobVar != null)
                                                {
                                                    SystemInstances.ObjectMgr.SetObject(mobVar, false, null);
                                                }
                                                throw;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Methode zum Abfragen/Ändern der LanrovelMotion-Parameterset
        /// </summary>
        /// <param name="ParamIdx"> Die Indexnummer des Parameters </param>
        /// <param name="stName"> Der VisibleName innerhalb des Parameters </param>
        /// <param name="stType"> Der Datentyp innerhalb des Parameters </param>
        /// <param name="stValue"> Der Wert einzutragen </param>
        /// <param name="Axis"> Die Connector des Geräts </param>
        /// <param name="checkonly"> true nur auf Änderung prüfen </param>
        /// <returns> ret - true bei fehlenden Parameter ober verschiedenen Werten </returns>
        static bool CheckMappingParameter(int ParamIdx, string stName, string stType, string stValue, ref IConnector Axis, bool checkonly)
        {
            // Makes the parameter at ParamIdx match the given name, type and value exactly, with
            // channel CT_ADRESS and access rights AC_ALL and AC_BROWSE. In check mode it returns
            // true at the first difference without touching anything.
            Boolean ret = false;

            if (Axis.HostParameterSet.Contains(ParamIdx))
            {
                IParameter12 actParam;
                actParam = (IParameter12)Axis.HostParameterSet.GetParameter(ParamIdx);
                // Any single differing attribute triggers a rewrite. The two GetAccessRight checks
                // mirror the two access-right arguments later passed to AddParameter.
                if ((actParam.Value != stValue) ||
                    (((IParameter15)actParam).ParamType != stType) ||
                    (actParam.VisibleName != stName) ||
                    (actParam.ChannelType != ChannelType.CT_ADRESS) ||
                    (actParam.GetAccessRight(true) != AccessRight.AC_ALL) ||
                    (actParam.GetAccessRight(false) != AccessRight.AC_BROWSE))
                {
                    if (!checkonly)
                    {
                        // The parameter is rebuilt by removing it and adding it again, so every
                        // attribute, not only the value, ends up as requested.
                        Axis.HostParameterSet.RemoveParameter(ParamIdx);
                        Axis.HostParameterSet.AddParameter(ParamIdx, stName, AccessRight.AC_ALL, AccessRight.AC_BROWSE, ChannelType.CT_ADRESS, stType);
                        Axis.HostParameterSet.GetParameter(ParamIdx).Value = stValue;
                        ret = true;
                    }
                    else
                    {
                        return true;
                    }
                }
            }
            else
            {
                if (!checkonly)
                {
                    // A missing parameter is created. In check mode its absence alone counts as a
                    // change.
                    Axis.HostParameterSet.AddParameter(ParamIdx, stName, AccessRight.AC_ALL, AccessRight.AC_BROWSE, ChannelType.CT_ADRESS, stType);
                    Axis.HostParameterSet.GetParameter(ParamIdx).Value = stValue;
                    ret = true;
                }
                else
                {
                    return true;
                }
            }
            return ret;
        }

        /// <summary>
        /// Methode zum Löschen eines Mapping einer LanrovelMotion-Parameterset
        /// </summary>
        /// <param name="BaseIdx"> Der erster Indexnummer des Parameters, also x000, wobei x für das zu löschenden Set steht </param>
        /// <param name="Axis"> Der Connector des Gerätes </param>
        /// <param name="checkonly"> true nur auf Existenz prüfen </param>
        /// <returns> ret - true bei vorhanden Parameter </returns>
        static bool DeleateMappingParameter(int BaseIdx, ref IConnector Axis, bool checkonly)
        {
            // Clears offsets +2 to +5 of a slot, which are the four values SetMappingParameter
            // derives. Offsets 0 and 1, the source name and Index:SubIndex, are kept. Example:
            // BaseIdx 8010 removes 8012 through 8015.
            Boolean ret = false;

            // In check mode, the first parameter found returns true. In write mode, all four are
            // removed.
            for(int i = 2; i<=5; i++)
            {
                int ParamIdx = BaseIdx+i;
               
                if (Axis.HostParameterSet.Contains(ParamIdx))
                {
                    if (!checkonly)
                    {
                        Axis.HostParameterSet.RemoveParameter(ParamIdx);
                        ret = true;
                    }
                    else
                    {
                        return true;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Methode zum Löschen eines Mapping einer LanrovelMotion-Parameterset
        /// </summary>
        /// <param name="BaseIdx"> Der erster Indexnummer des Parameters, also x000, wobei x für das zu löschenden Set steht </param>
        /// <param name="Axis"> Der Connector des Gerätes </param>
        /// <param name="checkonly"> true nur auf Existenz prüfen </param>
        /// <returns> ret - true bei vorhanden Parameter </returns>
        static bool DeleteAdditionalMappingParameter(int BaseIdx, ref IConnector Axis, bool checkonly)
        {
            // Clears the whole eight-parameter slot at offsets 0 to 7, including the key at offset
            // 0. Example: BaseIdx 10020 removes 10020 through 10027.
            Boolean ret = false;

            for (int i = 0; i <= 7 ; i++)
            {
                int ParamIdx = BaseIdx + i;

                if (Axis.HostParameterSet.Contains(ParamIdx))
                {
                    if (!checkonly)
                    {
                        Axis.HostParameterSet.RemoveParameter(ParamIdx);
                        ret = true;
                    }
                    else
                    {
                        return true;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Methode zum Hinzufügen der eigentlichen Parameter des Mappings
        /// </summary>
        /// <param name="ParamMappingList"> Hash-Tabelle / Liste der möglichen Input-Mappings </param>
        /// <param name="Axis"> Der Connector des Gerätes </param>
        /// <param name="checkonly"> true nur prüfen </param>
        static bool SetMappingParameter(Hashtable ParamMappingList, ref IConnector Axis, bool checkonly)
        {
            // Scans 99 slots, at 8010, 8020 and so on up to 8990. In each slot, offset 0 supplies
            // the visible name and offset 1 holds an Index:SubIndex string. A slot whose string
            // matches a collected entry gets four derived parameters; any other slot has them
            // deleted.
            Boolean Changed = false;
            Boolean ret = false;

            for (int i = 8010; i < 9000; i = i + 10)
            {
                IParameter TmpParam1 = Axis.HostParameterSet.GetParameter(i);
                IParameter TmpParam2 = Axis.HostParameterSet.GetParameter(i + 1);
                // A slot counts as configured only when both offset 0 and offset 1 exist.
                if ((TmpParam1 != null) && (TmpParam2 != null))
                {
                    Boolean Found = false;

                    if (ParamMappingList.Count > 0)
                    {
                        foreach (myParam ActParam in ParamMappingList.Values)
                        {
                            // The match is exact text such as "16#6040:16#00", which is why the
                            // readers normalize SubIndex to a two-digit "16#XX" form.
                            if ((ActParam.Index + ":" + ActParam.SubIndex).Equals(TmpParam2.Value))
                            {
                                Found = true;
                                // Writes the quoted address, the quoted length, an ADR() pointer
                                // expression and the raw length as USINT at offsets +2 to +5. ret
                                // is overwritten each time, and Changed collects the results.
                                ret = CheckMappingParameter(i + 2, TmpParam1.VisibleName, "std:STRING", "'" + ActParam.Adress + "'", ref Axis, checkonly);
                                Changed = Changed | ret;
                                ret = CheckMappingParameter(i + 3, TmpParam1.VisibleName, "std:STRING", "'" + ActParam.ObjectLength + "'", ref Axis, checkonly);
                                Changed = Changed | ret;
                                ret = CheckMappingParameter(i + 4, TmpParam1.VisibleName, "std:POINTER TO BYTE", "ADR(" + ActParam.Adress + ")", ref Axis, checkonly);
                                Changed = Changed | ret;
                                ret = CheckMappingParameter(i + 5, TmpParam1.VisibleName, "std:USINT", ActParam.ObjectLength, ref Axis, checkonly);
                                Changed = Changed | ret;
                            }
                        }
                    }

                    if (!Found)
                    {
                        // das Mapping wird nicht verwendet, die Parameter der Achse müssen gelöscht werden
                        ret = DeleateMappingParameter(i, ref Axis, checkonly);
                        Changed = Changed | ret;
                    }
                }
                else
                {
                    //das Mapping wird nicht verwendet, die Parameter des Slaves müssen gelöscht werden.
                    ret = DeleateMappingParameter(i, ref Axis, checkonly); 
                    Changed = Changed | ret;
                }
                // In check mode the scan stops at the first slot that reports a change.
                if (checkonly & Changed)
                {
                    return true;
                }  
            }
            return Changed;
        }

        /// <summary>
        /// Methode zum Hinzufügen der eigentlichen zusätzlichen Parameter, wie Subindex, Index und I/O-Parameter der Mappingliste
        /// </summary>
        /// <param name="ParamMappingList"> Hash-Tabelle / Liste der möglichen Input-Mappings </param>
        /// <param name="Axis"> Der Connector des Gerätes </param>
        /// <param name="checkonly"> true nur prüfen </param>
        /// <param name="AllMappedAxisPar"> Liste der möglichen Input-Mappings, die von den möglichen Achsen verwendet werden </param>
        /// <param name="ParamDict"> Dictionary der Mappings für die Sortierung und die Zuname Referenz aus ParamMappingList </param>
        static bool SetAdditionalMappingParameter(Hashtable ParamMappingList, ref IConnector Axis, bool checkonly, 
                                                  ref ArrayList AllMappedAxisPar, ref Dictionary<string, long> ParamDict)
        {
            // Maintains the sorted mapping list. Parameter 10000 holds the entry count, and each
            // ten-ID slot from 10010 holds one entry's key followed by seven derived values.
            Boolean Changed = false;
            Boolean ret = false;

            // Parameter 10000 must already exist. Without it the method returns false and writes
            // nothing.
            IParameter TmpParam = Axis.HostParameterSet.GetParameter(10000);
            if (TmpParam != null)
            {
                // Compares the stored count text with the number of keys. For example, three
                // collected keys require the value "3".
                if (TmpParam.Value != ((ICollection)ParamDict.Keys).Count.ToString())
                {
                    if (checkonly)
                    {
                        Changed = true;
                    }
                    else
                    {
                        Axis.HostParameterSet.RemoveParameter(10000);
                        Axis.HostParameterSet.AddParameter(10000, "MappingCount", AccessRight.AC_ALL, AccessRight.AC_BROWSE, ChannelType.CT_ADRESS, "std:UDINT");
                        Axis.HostParameterSet.GetParameter(10000).Value = ((ICollection)ParamDict.Keys).Count.ToString();
                    }
                }
            }
            else
            {
                return false;
            }

            // In check mode, a wrong count is enough to report a change.
            if (Changed && checkonly)
            {
                return Changed;
            }

            // Slot n, at 10010 + 10n, receives the n-th key of the sorted order. When nothing was
            // collected the array stays empty, and every existing slot falls into the cleanup
            // branch.
            ArrayList tmpSortArray = new ArrayList();
            if ((ParamMappingList.Count > 0) && (ParamDict.Count > 0))
            {
                tmpSortArray = new ArrayList(ParamDict.Keys);
                tmpSortArray.Sort();
            }
            Int32 ArrayIdx = 0;

            // There are 200 slots, 10010 through 12000. Keys after the 200th are not written.
            for (int i = 10010; i <= 12000; i = i + 10)
            {
                IParameter Param = Axis.HostParameterSet.GetParameter(i);
                if (ArrayIdx < ((ICollection)ParamDict.Keys).Count)
                {
                    // Resolves the sorted key through ParamDict to the ParamMappingList key, then
                    // to the entry itself.
                    myParam ActParam = (myParam)ParamMappingList[ParamDict[tmpSortArray[ArrayIdx].ToString()]];
                    // The slot already holds this key at offset 0, so offsets +1 to +7 are checked
                    // one by one rather than rebuilt.
                    if ((Param != null) && (Param.Value.Equals(tmpSortArray[ArrayIdx].ToString())))
                    {
                        // Offset +1 holds the numeric IndexSubindex as UDINT. Offsets +2 to +5
                        // follow the same layout as SetMappingParameter's slots.
                        ret = CheckMappingParameter(i + 1, Param.VisibleName, "std:UDINT", ActParam.IndexSubindex, ref Axis, checkonly);
                        Changed = Changed | ret;
                        ret = CheckMappingParameter(i + 2, Param.VisibleName, "std:STRING", "'" + ActParam.Adress + "'", ref Axis, checkonly);
                        Changed = Changed | ret;
                        ret = CheckMappingParameter(i + 3, Param.VisibleName, "std:STRING", "'" + ActParam.ObjectLength + "'", ref Axis, checkonly);
                        Changed = Changed | ret;
                        ret = CheckMappingParameter(i + 4, Param.VisibleName, "std:POINTER TO BYTE", "ADR(" + ActParam.Adress + ")", ref Axis, checkonly);
                        Changed = Changed | ret;
                        ret = CheckMappingParameter(i + 5, Param.VisibleName, "std:USINT", ActParam.ObjectLength, ref Axis, checkonly);
                        Changed = Changed | ret;
                        // Offset +6 holds the direction ("1" or "2"), named after the key rather
                        // than after offset 0's visible name.
                        ret = CheckMappingParameter(i + 6, tmpSortArray[ArrayIdx].ToString(), "std:USINT", ActParam.MappingDirection, ref Axis, checkonly);
                        Changed = Changed | ret;

                        string tmpStr = "0";
                        // Offset +7 is "1" when any axis of this slave already references this
                        // entry's Index:SubIndex, and "0" otherwise.
                        if (AllMappedAxisPar.Contains(ActParam.Index + ":" + ActParam.SubIndex))
                        {
                            tmpStr = "1";
                        }
                        ret = CheckMappingParameter(i + 7, tmpSortArray[ArrayIdx].ToString(), "std:USINT", tmpStr, ref Axis, checkonly);
                        Changed = Changed | ret;
                    }
                    else
                    {
                        // The slot is empty or holds a different key. Check mode reports a change;
                        // write mode clears the slot and rebuilds all eight values.
                        if (checkonly)
                        {
                            Changed = true;
                        }
                        else
                        {
                            //Parameter füllen
                            string Element = tmpSortArray[ArrayIdx].ToString();
                            DeleteAdditionalMappingParameter(i, ref Axis, checkonly);
                            // The slot was just cleared, so each call here takes the add path.
                            // Offset 0 stores the key as a STRING whose visible name is also the
                            // key.
                            ret = CheckMappingParameter(i, Element, "std:STRING", tmpSortArray[ArrayIdx].ToString(), ref Axis, checkonly);
                            ret = CheckMappingParameter(i + 1, Element, "std:UDINT", ActParam.IndexSubindex, ref Axis, checkonly);
                            ret = CheckMappingParameter(i + 2, Element, "std:STRING", "'" + ActParam.Adress + "'", ref Axis, checkonly);
                            ret = CheckMappingParameter(i + 3, Element, "std:STRING", "'" + ActParam.ObjectLength + "'", ref Axis, checkonly);
                            ret = CheckMappingParameter(i + 4, Element, "std:POINTER TO BYTE", "ADR(" + ActParam.Adress + ")", ref Axis, checkonly);
                            ret = CheckMappingParameter(i + 5, Element, "std:USINT", ActParam.ObjectLength, ref Axis, checkonly);
                            ret = CheckMappingParameter(i + 6, Element, "std:USINT", ActParam.MappingDirection, ref Axis, checkonly);

                            string tmpStr = "0";
                            if (AllMappedAxisPar.Contains(ActParam.Index + ":" + ActParam.SubIndex))
                            {
                                tmpStr = "1";
                            }
                            ret = CheckMappingParameter(i + 7, tmpSortArray[ArrayIdx].ToString(), "std:USINT", tmpStr, ref Axis, checkonly);
                        }
                    }
                    // In check mode, processing stops at the first slot that differs.
                    if (checkonly & Changed)
                    {
                        return true;
                    }
                }
                else
                {
                    // Slots beyond the last key are leftovers. Only offset 0 is tested for
                    // presence, but the deletion clears all eight offsets.
                    if (Param != null)
                    {
                        if (checkonly)
                        {
                            return true;
                        }
                        else
                        {
                            DeleteAdditionalMappingParameter(i, ref Axis, checkonly);
                        }
                    }
                }
                // ArrayIdx advances once per slot, so the key index and the slot number stay in
                // step.
                ArrayIdx++;
            }
            return Changed;
        }

        /// <summary>
        /// Methode zum Abfragen der Mapping-Parameter der ESM
        /// </summary>
        /// <param name="nHandle"> Interner Identifier des Projekts </param>
        /// <param name="mob"> Die internen Metadaten eines Baums </param>
        /// <param name="DevList"> Liste der möglichen Mapping-Geräte </param>
        /// <return> AllMappedAxisPar - Liste der möglichen Input-Mappings, die von den möglichen Achsen verwendet werden </return>
        static ArrayList GetUsedObjectsFromAxisConnetors(int nHandle, IMetaObject mob, int[] DevList)
        {
            // Collects the distinct values at offset +1 of slots 8010 to 8990 across all axis
            // children whose type is in DevList. The caller only ever tests this list with
            // Contains.
            ArrayList AllMappedAxisPar = new ArrayList();
            AllMappedAxisPar.Clear();

            foreach (Guid guidSub in mob.SubObjectGuids)
            {
                IMetaObject mobSub = SystemInstances.ObjectMgr.GetObjectToRead(nHandle, guidSub);
                if (mobSub.Object is IDeviceObject)
                {
                    if (DevList.Contains(((IDeviceObject)mobSub.Object).DeviceIdentification.Type))
                    {
                        // Uses the same device-type-to-module-type lookup as GetMappingAdress, so
                        // both see the same axis connectors.
                        int ParentModule = (int)Common.CONNECTOR_TYPES_MOTIONDEVICES[((IDeviceObject)mobSub.Object).DeviceIdentification.Type];
                        IDeviceObject IAxisObj = (IDeviceObject)mobSub.Object;
                        IConnector AxisConnector = null;
                        if (IAxisObj.Connectors.Count >= 1)
                        {
                            foreach (IConnector10 connVar in IAxisObj.Connectors)
                            {
                                //falls es mehrere Achsen mit demselben Namen gibt solangenormals kein Problem solange die Parameter stimmen.
                                if (connVar.ModuleType == ParentModule)
                                {
                                    AxisConnector = connVar;
                                }
                            }
                            if (AxisConnector != null)
                            {
                                for (int i = 8010; i < 9000; i = i + 10)
                                {
                                    IParameter TmpParam2 = AxisConnector.HostParameterSet.GetParameter(i + 1);
                                    // ArrayList.Contains compares with Equals, so duplicates are
                                    // dropped by exact string value.
                                    if ((TmpParam2 != null) && !(AllMappedAxisPar.Contains(TmpParam2.Value)))
                                    {
                                        AllMappedAxisPar.Add(TmpParam2.Value);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            //liste Sortieren
            if (AllMappedAxisPar.Count > 0)
            {
                AllMappedAxisPar.Sort();
            }
            else
            {
                AllMappedAxisPar.Add(("")); //falls keine Achsen zugeordnet wurden muss es doch mindestens ein Element geben.
            }
            return AllMappedAxisPar;
        }

        /// <summary>
        /// Methode zum Sammeln der Mapping-Informationen einer ESM
        /// </summary>
        /// <param name="lPID_NrOfPDO"> PID für die Anzahl der PDO </param>
        /// <param name="lPID_FirstPDO"> PID des ersten PDO </param>
        /// <param name="lPID_ActMapVal"> lPID des aktuellen Mappingwertes </param>
        /// <param name="MapList"> Mapping-Informationen zusammengefasst </param>
        /// <param name="parset"> Das Mapping-Parameterset </param>
        /// <param name="direction"> Richtung des Mappings </param>
        static void GetMappedObjectsETC(long lPID_NrOfPDO, long lPID_FirstPDO, long lPID_ActMapVal, ref Hashtable MapList, ref IParameterSet parset, String direction)
        {
            // The count parameter gives the number of PDOs, and PDO n sits at lPID_FirstPDO +
            // 0x100*n. Example: with first ID 0x70000000, PDO 2 is read from 0x70000200.
            long lPID_PDO = 0x0100;
            uint nNrOf = 0;

            // A missing count parameter leaves nNrOf at 0, and nothing is collected.
            IParameter12 param = (IParameter12)parset.GetParameter(lPID_NrOfPDO);
            if (param != null)
            {
                // Convert.ToUInt32 on the value text throws a FormatException for text that is not
                // numeric.
                nNrOf = System.Convert.ToUInt32(param.Value);

            }

            for (uint nPDO = 0; nPDO < nNrOf; nPDO++)
            {
                long lPID_ActPDO = lPID_FirstPDO + (lPID_PDO * nPDO);
                IParameter12 param2 = (IParameter12)parset.GetParameter(lPID_ActPDO);
                if (param2 != null)
                {
                    Int16 elementsnr = 0;
                    Boolean Use_SM = false;

                    foreach (IDataElement7 Element3 in param2.SubElements)
                    {

                        // Identifiers are compared case-insensitively. If a name appears more than
                        // once, the last value wins.
                        if (Element3.Identifier.ToLower() == "numberofentries")
                        {
                            elementsnr = System.Convert.ToInt16(Element3.Value);
                        }
                        if (Element3.Identifier.ToLower() == "sm")
                        {
                            Use_SM = (System.Convert.ToInt16(Element3.Value) == 2) || (System.Convert.ToInt16(Element3.Value) == 3);
                        }
                    }

                    // A PDO is read only when its "sm" element is 2 or 3 and it has at least one
                    // entry.
                    if (Use_SM && elementsnr > 0)
                    {
                        for (int loop = 0; loop < elementsnr; loop++)
                        {

                            // Entry k of a PDO is at lPID_ActPDO + 2 + k, so the first entry is at
                            // offset +2.
                            IParameter12 Param3 = (IParameter12)parset.GetParameter(lPID_ActPDO + 2 + loop);
                            if (Param3 != null)
                            {
                                myParam TmpParam;
                                TmpParam = new myParam();

                                TmpParam.Name = Param3.VisibleName;
                                TmpParam.MappingDirection = direction;
                                foreach (IDataElement7 Element3 in Param3.SubElements)
                                {
                                    if (Element3.Identifier.ToLower() == "size")
                                    {
                                        TmpParam.ObjectLength = Element3.Value;
                                    }
                                    if (Element3.Identifier.ToLower() == "index")
                                    {
                                        TmpParam.Index = Element3.Value;
                                        // An index of "0" becomes "16#0000", which makes the entry
                                        // drop out of the table further down.
                                        if (TmpParam.Index == "0")
                                        {
                                            TmpParam.Index = "16#0000";
                                        }
                                    }
                                    if (Element3.Identifier.ToLower() == "subindex")
                                    {
                                        TmpParam.SubIndex = Element3.Value;
                                        // SubIndex normalization to "16#XX". An empty value
                                        // becomes "16#00"; decimal "5" becomes "16#05"; "10"
                                        // becomes "16#0A"; an already-prefixed "16#5" is padded to
                                        // "16#05".
                                        if (TmpParam.SubIndex == "")
                                        {
                                            TmpParam.SubIndex = "16#00";
                                        }
                                        if (!(TmpParam.SubIndex.Contains("16#")))
                                        {
                                            TmpParam.SubIndex = String.Format("{0:x}", Convert.ToInt32(TmpParam.SubIndex));
                                            TmpParam.SubIndex = TmpParam.SubIndex.ToUpper();
                                            if (TmpParam.SubIndex.Length == 1)
                                            {
                                                TmpParam.SubIndex = "0" + TmpParam.SubIndex;
                                            }
                                            TmpParam.SubIndex = "16#" + TmpParam.SubIndex;
                                        }
                                        if (TmpParam.SubIndex.Length == 4)
                                        {
                                            TmpParam.SubIndex = TmpParam.SubIndex.Insert(3, "0");
                                        }
                                    }
                                }

                                // Substring(3) assumes the "16#" prefix. Example: Index "16#6040"
                                // with SubIndex "16#01" gives 24640*65536+1 = 1614807041.
                                uint IndexValue = (uint)(Int32.Parse(TmpParam.Index.Substring(3), System.Globalization.NumberStyles.HexNumber));
                                uint SubindexValue = (uint)(Int32.Parse(TmpParam.SubIndex.Substring(3), System.Globalization.NumberStyles.HexNumber));
                                TmpParam.IndexSubindex = ((IndexValue * 65536) + SubindexValue).ToString();
                                // The address comes from the parameter at the current mapping key,
                                // and only when its channel is process image or cyclic read/write
                                // and it has an IoMapping. Name is then replaced by the count
                                // parameter's VisibleName.
                                IParameter12 param3 = (IParameter12)parset.GetParameter(lPID_ActMapVal);
                                if (param3 != null)
                                {
                                    IIoMapping ioMap = param3.IoMapping;

                                    if (param3.ChannelType == ChannelType.CT_PROCESS_IMAGE || param3.ChannelType == ChannelType.CT_CYCLICREADWRITE)
                                    {
                                        if (ioMap != null)
                                        {
                                            TmpParam.Adress = ioMap.IecAddress;
                                            TmpParam.Name = param.VisibleName;
                                        }
                                    }
                                }

                                // Entries with index 16#0000 are not stored, but the mapping key
                                // still advances below, so later entries keep their positions.
                                if (!(TmpParam.Index.Equals("16#0000")))
                                {
                                    // Hashtable.Add throws on a duplicate key. Keys rise within a
                                    // call, and the two callers start at different keys.
                                    MapList.Add(lPID_ActMapVal, TmpParam);
                                }

                                lPID_ActMapVal++;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Methode zum Sammeln der Mapping-Informationen einer ESM
        /// </summary>
        /// <param name="lPID_NrOfPDO"> PID für die Anzahl der PDO </param>
        /// <param name="lPID_FirstPDO"> PID des ersten PDO </param>
        /// <param name="lPID_ActMapVal"> lPID des aktuellen Mappingwertes </param>
        /// <param name="MapList"> Mapping-Informationen zusammengefasst </param>
        /// <param name="parset"> Das Mapping-Parameterset </param>
        /// <param name="direction"> Richtung des Mappings </param>
        static void GetMappedObjectsCAN(long lPID_NrOfPDO, long lPID_FirstPDO, long lPID_ActMapVal, ref Hashtable MapList, ref IParameterSet parset, String direction)
        {
            // PDO n is read from lPID_FirstPDO + 0x1000*n, and its mapping keys start at
            // lPID_ActMapVal + 0x1000*n.
            long lPID_PDO = 0x1000;
            uint nNrOf = 0;
            long lMapPID = 0;

            IParameter12 param = (IParameter12)parset.GetParameter(lPID_NrOfPDO);
            if (param != null)
            {
                nNrOf = System.Convert.ToUInt32(param.Value);
            }

            for (uint nPDO = 0; nPDO < nNrOf; nPDO++)
            {
                long lPID_ActPDO = lPID_FirstPDO + (lPID_PDO * nPDO);
              
                // The mapping key is recomputed for each PDO, so skipped entries in one PDO do not
                // shift the next PDO.
                lMapPID = (long)(lPID_ActMapVal + (lPID_PDO * nPDO));

                IParameter12 param2 = (IParameter12)parset.GetParameter(lPID_ActPDO);
                if (param2 != null)
                {
                    // Starts at 8 when the PDO has no "numberofentries" element; the loop below
                    // starts at 1, so at most 8 entries are read then.
                    Int16 elementsnr = 8;
                    Int32 cobid = 0;

                    foreach (IDataElement7 Element3 in param2.SubElements)
                    {
                        if (Element3.Identifier.ToLower() == "numberofentries")
                        {
                            elementsnr = System.Convert.ToInt16(Element3.Value);
                        }
                        // The COB-ID is parsed as hex when it carries a "16#" prefix and as
                        // decimal otherwise. Example: "16#181" gives 385.
                        if (Element3.Identifier.ToLower() == "cobid")
                        {
                            if (Element3.Value.Contains("16#"))
                            {
                                cobid = System.Convert.ToInt32(Element3.Value.Replace("16#", ""), 16);
                            }
                            else
                            {
                                cobid = System.Convert.ToInt32(Element3.Value);
                            }
                        }
                    }

                    // A PDO whose COB-ID is missing or not positive is skipped completely.
                    if (cobid > 0)
                    {
                        for (int loop = 1; loop <= elementsnr; loop++)
                        {
                            // Entry k is at lPID_ActPDO + 0x10200000 + 0x10*k. Example: first ID
                            // 0x01400000, PDO 0, entry 1 gives 0x11600010.
                            IParameter12 Param3 = (IParameter12)parset.GetParameter(lPID_ActPDO + 0x10200000 + (loop * 0x10));
                            if (Param3 != null)
                            {
                                myParam TmpParam;
                                TmpParam = new myParam();

                                TmpParam.Name = Param3.VisibleName;
                                TmpParam.MappingDirection = direction;
                                foreach (IDataElement7 Element3 in Param3.SubElements)
                                {
                                    // The CAN element for the length is "objectlength", where the
                                    // ETC reader uses "size".
                                    if (Element3.Identifier.ToLower() == "objectlength")
                                    {
                                        TmpParam.ObjectLength = Element3.Value;
                                    }
                                    if (Element3.Identifier.ToLower() == "index")
                                    {
                                        // Index is kept as read here, in hex or decimal form. Both
                                        // forms are handled when IndexSubindex is computed.
                                        TmpParam.Index = Element3.Value;
                                    }
                                    if (Element3.Identifier.ToLower() == "subindex")
                                    {
                                        TmpParam.SubIndex = Element3.Value;
                                        // Same two-digit "16#XX" normalization of SubIndex as in
                                        // the ETC reader.
                                        if (!(TmpParam.SubIndex.Contains("16#")))
                                        {
                                            TmpParam.SubIndex = String.Format("{0:x}", Convert.ToInt32(TmpParam.SubIndex));
                                            TmpParam.SubIndex = TmpParam.SubIndex.ToUpper();
                                            if (TmpParam.SubIndex.Length == 1)
                                            {
                                                TmpParam.SubIndex = "0" + TmpParam.SubIndex;
                                            }
                                            TmpParam.SubIndex = "16#" + TmpParam.SubIndex;
                                        }
                                        if (TmpParam.SubIndex.Length == 4)
                                        {
                                            TmpParam.SubIndex = TmpParam.SubIndex.Insert(3, "0");
                                        }
                                    }
                                }
                                // When Index or SubIndex is missing, IndexSubindex stays null.
                                if (TmpParam.Index != null && TmpParam.SubIndex != null)
                                {
                                    // Example: decimal Index "24640" and SubIndex "16#00" give
                                    // 24640*65536 = 1614807040.
                                    uint IndexValue = TmpParam.Index.Contains("16#") ? System.Convert.ToUInt32(TmpParam.Index.Replace("16#", ""), 16) : System.Convert.ToUInt32(TmpParam.Index);
                                    uint SubindexValue = System.Convert.ToUInt32(TmpParam.SubIndex.Replace("16#", ""), 16);
                                    TmpParam.IndexSubindex = ((IndexValue * 65536) + SubindexValue).ToString();
                                }
                                // The address is looked up at the mapping key, not at the entry's
                                // own ID. With start 0x11600011, entry 1 of PDO 0 reads
                                // 0x11600011.
                                IParameter12 param3 = (IParameter12)parset.GetParameter(lMapPID);
                                if (param3 != null)
                                {
                                    IIoMapping ioMap = param3.IoMapping;

                                    if (param3.ChannelType == ChannelType.CT_PROCESS_IMAGE || param3.ChannelType == ChannelType.CT_CYCLICREADWRITE)
                                    {
                                        if (ioMap != null)
                                        {
                                            TmpParam.Adress = ioMap.IecAddress;
                                            TmpParam.Name = param.VisibleName;
                                        }
                                    }
                                }

                                // Unlike the ETC reader, every entry that exists is stored,
                                // whatever its index. The key then moves up by 0x10.
                                MapList.Add(lMapPID, TmpParam);
                                lMapPID += 0x10;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Stores an axis object's GUID on its connector as parameters 10001 to 10004, named Guid1
        /// to Guid4. This applies only to motion device types that are not in the logic table, and
        /// the object is rewritten only when a stored value is missing or differs.
        /// </summary>
        public static void SetAxisGuid(int nHandle, System.Guid ObjectGuid)
        {
            IMetaObject mobSub = SystemInstances.ObjectMgr.GetObjectToRead(nHandle, ObjectGuid);
            if ((mobSub.Object is IDeviceObject) &&
                Common.CONNECTOR_TYPES_MOTIONDEVICES.ContainsKey(((IDeviceObject)mobSub.Object).DeviceIdentification.Type) &&
                !Common.CONNECTOR_TYPES_LOGIC.ContainsKey(((IDeviceObject)mobSub.Object).DeviceIdentification.Type))
            {
                IDeviceObject IAxisObj = (IDeviceObject)mobSub.Object;
                
                IConnector AxisConnector = null;
                // An axis without connectors is left unchanged.
                if (IAxisObj.Connectors.Count < 1)
                {
                    return;
                }

                // An array, so that one device type can accept several connector module types.
                // Other types use a single element filled from CONNECTOR_TYPES_MOTIONDEVICES.
                int[] ParentModule = { 0 };
                if (IAxisObj.DeviceIdentification.Type == Common.DEVICE_TYPE_OLD_LENZEMOTIONDRIVE_ENC)
                {
                    ParentModule = Common.CONNECTOR_TYPES_OLD_LENZEMOTIONDRIVE_ENC;
                }
                else
                {
                    ParentModule[0] = (int)Common.CONNECTOR_TYPES_MOTIONDEVICES[IAxisObj.DeviceIdentification.Type];
                }
                

                // The last connector whose module type is in ParentModule wins.
                foreach (IConnector10 connVar in IAxisObj.Connectors)
                {
                        if (ParentModule.Contains(connVar.ModuleType))
                        {
                            AxisConnector = (IConnector)connVar;
                        }
                }

                if (AxisConnector == null)
                {
                    return;
                }

                // ObjectGuid and mobSub.ObjectGuid refer to the same object, so the GUID's 16
                // bytes come from Guid.ToByteArray.
                byte[] TmpGuid = mobSub.ObjectGuid.ToByteArray();
                uint[] BasicGui = new uint[4];
                Boolean DoGuiSettings = false;

                for (int i = 0; i < 4; i++)
                {
                    // Each group of four bytes becomes one uint, in the machine's byte order. All
                    // four values are filled even after a difference is found, because the write
                    // step below needs them.
                    BasicGui[i] = BitConverter.ToUInt32(TmpGuid, (i * 4));
                    if (!DoGuiSettings)
                    {
                        long Ident = 10001 + i;
                        // Values are compared as decimal text. A missing parameter or any mismatch
                        // triggers the rewrite.
                        if (AxisConnector.HostParameterSet.Contains(Ident))
                        {
                            if (AxisConnector.HostParameterSet.GetParameter(Ident).Value != BasicGui[i].ToString())
                            {
                                DoGuiSettings = true;
                            }
                        }
                        else
                        {
                            DoGuiSettings = true;
                        }
                    }
                }

                if (DoGuiSettings)
                {
                    // The connector is looked up again on the modifiable copy, because the one
                    // found earlier belongs to the read copy.
                    IMetaObject mobVar = SystemInstances.ObjectMgr.GetObjectToModify(nHandle, ObjectGuid);
                    IAxisObj = (IDeviceObject)mobVar.Object;
                    foreach (IConnector10 connVar in IAxisObj.Connectors)
                    {
                        if (ParentModule.Contains(connVar.ModuleType))
                        {
                            AxisConnector = (IConnector)connVar;
                        }
                    }

                    // Parameter schreiben
                    for (int i = 0; i < 4; i++)
                    {
                        // Each of the four parameters is removed if present and added again, so
                        // its type, rights and name are reset along with its value.
                        long Ident = 10001 + i;
                        if (AxisConnector.HostParameterSet.Contains(Ident))
                        {
                            AxisConnector.HostParameterSet.RemoveParameter(Ident);
                        }
                        AxisConnector.HostParameterSet.AddParameter(Ident, "Guid" + (i + 1).ToString(), AccessRight.AC_ALL, AccessRight.AC_BROWSE, ChannelType.CT_ADRESS, "std:UDINT");
                        AxisConnector.HostParameterSet.GetParameter(Ident).Value = BasicGui[i].ToString();
                    }

                    // Commits the modified object with the four rewritten parameters.
                    SystemInstances.ObjectMgr.SetObject(mobVar, true, null);
                }
            }
        }
    }
}
