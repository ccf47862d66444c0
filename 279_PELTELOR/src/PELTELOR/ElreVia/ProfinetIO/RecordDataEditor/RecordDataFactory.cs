/*
 * Builds the in-memory submodule configuration of a PROFINET device from its parsed GSDML profile,
 * and produces default parameter record bytes. GetDAPConfig and GetModuleConfig walk the virtual,
 * interface and port submodules of an access point or module. The GetSubmodule overloads turn each
 * of these into a GsdSubmodule, and AddRecordData and AddFRecordData attach its records. The
 * Builder region fills a zeroed byte array of the record length, first with constant bytes and
 * then with each data reference's default value. The helpers split mixed record items by type and
 * compare byte arrays.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.ProfinetIO.GSDML;
using PELTELOR.ElreVia.ProfinetIO.Import;
using PELTELOR.ElreVia.ProfinetIO.IOLink;
#endregion

namespace PELTELOR.ElreVia.ProfinetIO.RecordDataEditor
{
    /// <summary>
    /// Holds no fields, so its methods need no call order. Each call builds new objects from its
    /// arguments, and the Add helpers change only the submodule they are given.
    /// </summary>
    internal static class RecordDataFactory
    {
        /// <summary>
        /// Returns one GsdSubmodule per subslot of each virtual submodule, followed by one per
        /// system-defined port submodule, in GSD order. A module with neither list gives an empty
        /// list.
        /// </summary>
        internal static List<GsdSubmodule> GetModuleConfig(ISO15745Profile gsd, ModuleItemT moduleItem)
        {
            List<GsdSubmodule> config = new List<GsdSubmodule>();
            if (moduleItem.VirtualSubmoduleList != null)
            {
                foreach (BuiltInSubmoduleItemT submoduleItem in moduleItem.VirtualSubmoduleList)
                {
                    // Without FixedInSubslots, a virtual submodule goes in subslot 1 only. With
                    // it, one copy is built for each listed subslot; for example, subslots 1 and 2
                    // yield two submodules that share the same GSD item.
                    ushort[] slots = new ushort[] { 1 };
                    if (submoduleItem.FixedInSubslots != null)
                    {
                        slots = Primitives.ReadValueList(submoduleItem.FixedInSubslots);
                    }
                    foreach (ushort subslot in slots)
                    {
                        GsdSubmodule submodule = GetSubmodule(gsd, submoduleItem, subslot);
                        config.Add(submodule);
                    }
                }
            }
            if (moduleItem.SystemDefinedSubmoduleList != null)
            {
                foreach (BuiltInPortSubmoduleItemT portItem in moduleItem.SystemDefinedSubmoduleList.PortSubmoduleItem)
                {
                    GsdSubmodule submodule = GetSubmodule(portItem);
                    config.Add(submodule);
                }
            }
            return config;
        }

        /// <summary>
        /// Builds the virtual submodules the same way as GetModuleConfig, then adds the interface
        /// submodule and the built-in ports of the access point. With addPortSubmodules set, it
        /// also creates port submodules for the physical subslots named by the useable submodule
        /// references.
        /// </summary>
        internal static List<GsdSubmodule> GetDAPConfig(ISO15745Profile gsd, DeviceAccessPointItemT dapItem, bool addPortSubmodules)
        {
            List<GsdSubmodule> config = new List<GsdSubmodule>();
            if (dapItem.VirtualSubmoduleList != null)
            {
                foreach (BuiltInSubmoduleItemT submoduleItem in dapItem.VirtualSubmoduleList)
                {
                    ushort[] slots = new ushort[] { 1 };
                    if (submoduleItem.FixedInSubslots != null)
                    {
                        slots = Primitives.ReadValueList(submoduleItem.FixedInSubslots);
                    }
                    foreach (ushort subslot in slots)
                    {
                        GsdSubmodule submodule = GetSubmodule(gsd, submoduleItem, subslot);
                        config.Add(submodule);
                    }
                }
            }
            if (dapItem.SystemDefinedSubmoduleList != null)
            {
                InterfaceSubmoduleItemT interfaceItem = dapItem.SystemDefinedSubmoduleList.InterfaceSubmoduleItem;
                if (interfaceItem != null)
                {
                    // Unlike the other submodule kinds, the interface submodule is also built from
                    // the access point item.
                    GsdSubmodule submodule = GetSubmodule(dapItem, interfaceItem);
                    config.Add(submodule);
                }
                if (dapItem.SystemDefinedSubmoduleList.PortSubmoduleItem != null)
                {
                    foreach (BuiltInPortSubmoduleItemT portItem in dapItem.SystemDefinedSubmoduleList.PortSubmoduleItem)
                    {
                        GsdSubmodule submodule = GetSubmodule(portItem);
                        config.Add(submodule);
                    }
                }

                // Only reached when a SystemDefinedSubmoduleList exists; otherwise no port
                // submodules are created from physical subslots.
                if (addPortSubmodules)
                {
                    // Wraps each useable submodule reference so that its fixed and used slot lists
                    // can be searched by subslot number.
                    List<ModuleRef> mrefs = new List<ModuleRef>();
                    ValueList<ushort> physSubslots = ValueList<ushort>.Create(dapItem.PhysicalSubslots, TypeCode.UInt16);
                    if (dapItem.UseableSubmodules != null)
                    {
                        foreach (UseableSubmodulesTSubmoduleItemRef mref in dapItem.UseableSubmodules)
                        {
                            ModuleRef mr = new ModuleRef(mref);
                            mrefs.Add(mr);
                        }

                        // The delegate given to GetValues adds one to its input. Each subslot
                        // number that GetValues yields is decoded below.
                        foreach (ushort subslot in physSubslots.GetValues(delegate(ushort input) { return ++input; }))
                        {
                            // Splits the subslot into its top nibble, the next nibble and the low
                            // byte. For example, 0x8001 gives slot 0x8000, port 0x0000 and idx 1,
                            // and it passes. 0x8000 gives idx 0 and is skipped, as is 0x0001,
                            // whose top nibble is neither 0x8000 nor 0x9000.
                            ushort slot = (ushort)(subslot & 0xF000);
                            ushort port = (ushort)(subslot & 0x0F00);
                            ushort idx = (ushort)(subslot & 0x00FF);
                            if (slot == 0x8000 || slot == 0x9000)
                            {
                                if (port >= 0x0000 && idx > 0)
                                {
                                    PortSubmoduleItemT portItem = null;
                                    // A reference fixed in this subslot takes priority. Only when
                                    // none matches is a reference usable in the subslot searched,
                                    // and each search takes its first match.
                                    ModuleRef fix = mrefs.Find(delegate(ModuleRef mref) { return mref.fixedInSlots.Contains(subslot); });
                                    if (fix != null)
                                    {
                                        // The as-cast gives null when the target is not a port
                                        // submodule item, and such a subslot gets no submodule.
                                        portItem = gsd.GetSubmoduleItem(fix.moduleItemTarget) as PortSubmoduleItemT;
                                    }
                                    else
                                    {
                                        ModuleRef use = mrefs.Find(delegate(ModuleRef mref) { return mref.usedInSlots.Contains(subslot); });
                                        if (use != null)
                                        {
                                            portItem = gsd.GetSubmoduleItem(use.moduleItemTarget) as PortSubmoduleItemT;
                                        }
                                    }
                                    if (portItem != null)
                                    {
                                        GsdSubmodule submodule = GetSubmodule(portItem, subslot);
                                        config.Add(submodule);
                                    }
                                }

                            }
                        }
                    }
                }
            }
            return config;
        }

        /// <summary>
        /// Builds a submodule for one subslot and collects its parameter records. Inline records
        /// come first, then references resolved against the application-wide record list, so
        /// recordData keeps that order.
        /// </summary>
        internal static GsdSubmodule GetSubmodule(ISO15745Profile gsd, SubmoduleItemBaseT submoduleItem, ushort subslot)
        {
            GsdSubmodule rdSubmodule = new GsdSubmodule(submoduleItem);
            rdSubmodule.subslotNumber = subslot;
            if (submoduleItem.RecordDataList != null)
            {
                if (submoduleItem.RecordDataList.ParameterRecordDataItem != null)
                {
                    AddRecordData(rdSubmodule, submoduleItem.RecordDataList.ParameterRecordDataItem);
                }

                ApplicationRecordDataT[] applRecords = gsd.ProfileBody.ApplicationProcess.RecordDataList;
                if (submoduleItem.RecordDataList.ParameterRecordDataRef != null && applRecords != null)
                {
                    ApplicationRecordDataRefT[] recordRefList = submoduleItem.RecordDataList.ParameterRecordDataRef;
                    for (int i = 0; i < recordRefList.Length; i++)
                    {
                        ApplicationRecordDataRefT recordRef = recordRefList[i];
                        // Matches RecordDataTarget against ID. A reference with no matching
                        // application record is dropped without notice, and if IDs repeat the
                        // first match is used.
                        ApplicationRecordDataT applRecord = Array.Find(applRecords, delegate(ApplicationRecordDataT r) { return r.ID == recordRef.RecordDataTarget; });
                        if (applRecord != null)
                        {
                            GsdRecordData rdRecord = new GsdRecordData(recordRef, applRecord);
                            rdSubmodule.recordData.Add(rdRecord);
                            // recordDataCount is raised with every Add, so it stays equal to the
                            // list size; AddRecordData keeps the same rule.
                            rdSubmodule.recordDataCount++;
                        }
                    }
                }

                if (submoduleItem.RecordDataList.F_ParameterRecordDataItem != null)
                {
                    // Only one F-parameter record is kept per submodule. It is stored apart from
                    // recordData and is not counted in recordDataCount.
                    AddFRecordData(rdSubmodule, submoduleItem.RecordDataList.F_ParameterRecordDataItem);
                }
            }
            return rdSubmodule;
        }

        /// <summary>
        /// Built-in ports carry their own subslot number in the GSD, so no subslot argument is
        /// needed.
        /// </summary>
        private static GsdSubmodule GetSubmodule(BuiltInPortSubmoduleItemT portSubmodule)
        {
            GsdSubmodule rdSubmodule = new GsdSubmodule(portSubmodule);
            rdSubmodule.subslotNumber = portSubmodule.SubslotNumber;
            AddRecordData(rdSubmodule, portSubmodule.RecordDataList);
            return rdSubmodule;
        }

        /// <summary>
        /// Used for ports created from physical subslots, where the caller supplies the subslot
        /// instead of the item.
        /// </summary>
        internal static GsdSubmodule GetSubmodule(PortSubmoduleItemT portSubmodule, ushort subslotNumber)
        {
            GsdSubmodule rdSubmodule = new GsdSubmodule(portSubmodule);
            rdSubmodule.subslotNumber = subslotNumber;
            AddRecordData(rdSubmodule, portSubmodule.RecordDataList);
            return rdSubmodule;
        }

        private static GsdSubmodule GetSubmodule(DeviceAccessPointItemT dapItem, InterfaceSubmoduleItemT interfaceSubmodule)
        {
            GsdSubmodule rdSubmodule = new GsdSubmodule(dapItem, interfaceSubmodule);
            rdSubmodule.subslotNumber = interfaceSubmodule.SubslotNumber;
            AddRecordData(rdSubmodule, interfaceSubmodule.RecordDataList);
            return rdSubmodule;
        }

        /// <summary>
        /// A null list adds nothing and leaves recordDataCount unchanged.
        /// </summary>
        private static void AddRecordData(GsdSubmodule submodule, ParameterRecordDataT[] recordDataList)
        {
            if (recordDataList != null)
            {
                foreach (ParameterRecordDataT item in recordDataList)
                {
                    GsdRecordData rdRecord = new GsdRecordData(item);
                    submodule.recordData.Add(rdRecord);
                    submodule.recordDataCount++;
                }
            }
        }
        private static void AddFRecordData(GsdSubmodule submodule, F_ParameterRecordDataT f_ParameterRecordData)
        {
            submodule.fRecordData = new GsdFRecordData(f_ParameterRecordData);
        }

        #region Builder

        /// <summary>
        /// Builds the default bytes of an inline parameter record from its constant items and
        /// reference items.
        /// </summary>
        internal static byte[] CreateRecordData(ParameterRecordDataT recordData)
        {
            List<RecordDataConstT> consts = GetConstItems(recordData);
            List<RecordDataRefT> refs = GetRefItems(recordData.Items);
            return CreateRecordData(recordData.Length, consts, refs);
        }

        /// <summary>
        /// Does the same as the other overload for an application-level record, but splits the
        /// items by type inline instead of through the helpers.
        /// </summary>
        internal static byte[] CreateRecordData(ApplicationRecordDataT recordData)
        {
            List<RecordDataConstT> consts = new List<RecordDataConstT>();
            List<RecordDataRefT> refs = new List<RecordDataRefT>();
            if (recordData.Items != null)
            {
                foreach (object item in recordData.Items)
                {
                    RecordDataConstT c = item as RecordDataConstT;
                    if (c != null)
                    {
                        consts.Add(c);
                    }
                    RecordDataRefT r = item as RecordDataRefT;
                    if (r != null)
                    {
                        refs.Add(r);
                    }
                }
            }

            return CreateRecordData(recordData.Length, consts, refs);
        }

        /// <summary>
        /// Returns a zeroed array of len bytes. Constants are written first and reference defaults
        /// second, so a reference that overlaps a constant overwrites those bytes. A len of 0 gives
        /// an empty array.
        /// </summary>
        internal static byte[] CreateRecordData(uint len, List<RecordDataConstT> recordDataConsts, List<RecordDataRefT> recordDataRefs)
        {
            byte[] recordData = new byte[len];
            ValueEncoder valEnc = new ValueEncoder(recordData);
            if (recordDataConsts != null)
            {
                foreach (RecordDataConstT recordDataConst in recordDataConsts)
                {
                    uint offset = recordDataConst.ByteOffset;
                    // Data is a comma-separated list of bytes, written from ByteOffset onward. For
                    // example, offset 2, data 0x01,0x02 and len 4 give 00 00 01 02.
                    string[] bytes = recordDataConst.Data.Split(new char[] { ',' });
                    foreach (string byteVal in bytes)
                    {
                        byte val = 0;
                        // Some tokens leave their byte unchanged but still advance the offset: one
                        // not starting with exactly 0x, such as one with a leading space or
                        // written 0X, and one whose hex does not parse. Bytes past the end of the
                        // array are dropped.
                        if (byteVal.StartsWith("0x"))
                        {
                            bool parsed = Byte.TryParse(byteVal.Substring(2), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out val);
                            if (parsed && offset < recordData.Length)
                            {
                                recordData[offset] = val;
                            }
                        }
                        offset++;
                    }
                }
            }

            if (recordDataRefs != null)
            {
                foreach (RecordDataRefT recordDataRef in recordDataRefs)
                {
                    // A default that fails to parse or encode is skipped, and the bytes already
                    // there stay as they are.
                    DataRef d = DataRef.Create(recordDataRef);
                    GSDMLValue v = new GSDMLValue(d.DataType);
                    byte[] b = null;
                    if (d.IsBitfield)
                    {
                        ushort val = 0;
                        // Bit field defaults are read as decimal ushort values and written into
                        // the area given by ByteOffset, BitOffset and BitLength. A default such as
                        // 0x3 does not parse and is skipped.
                        if (ushort.TryParse(recordDataRef.DefaultValue, out val))
                        {
                            valEnc.WriteBitArea(d.ByteOffset, d.BitOffset, d.BitLength, val);
                        }
                    }
                    else if (v.TryEncode(recordDataRef.DefaultValue, recordDataRef.Length, out b))
                    {
                        valEnc.WriteBytes(d, b);
                    }
                }
            }
            return recordData;
        }

        #endregion


        #region Helpers

        /// <summary>
        /// Keeps only the constant items of the record, in document order; null Items give an empty
        /// list.
        /// </summary>
        internal static List<RecordDataConstT> GetConstItems(ParameterRecordDataT recordData)
        {
            List<RecordDataConstT> recordDataConsts = new List<RecordDataConstT>();
            if (recordData.Items != null)
            {
                foreach (object item in recordData.Items)
                {
                    RecordDataConstT recordDataConst = item as RecordDataConstT;
                    if (recordDataConst != null)
                    {
                        recordDataConsts.Add(recordDataConst);
                    }
                }
            }
            return recordDataConsts;
        }

        /// <summary>
        /// Applies the same filter for reference items; items of any other type are ignored.
        /// </summary>
        internal static List<RecordDataRefT> GetRefItems(object[] recordDataItems)
        {
            List<RecordDataRefT> recordDataRefs = new List<RecordDataRefT>();
            if (recordDataItems != null)
            {
                foreach (object item in recordDataItems)
                {
                    RecordDataRefT recordDataRef = item as RecordDataRefT;
                    if (recordDataRef != null)
                    {
                        recordDataRefs.Add(recordDataRef);
                    }
                }
            }
            return recordDataRefs;
        }

        /// <summary>
        /// Compares the lengths first, then the bytes one by one, returning at the first
        /// difference. Both arrays must be non-null, since Length is read on each.
        /// </summary>
        internal static bool IsEqual(byte[] bytes, byte[] otherBytes)
        {
            if (bytes.Length != otherBytes.Length)
            {
                return false;
            }
            for (int i = 0; i < bytes.Length; i++)
            {
                if (bytes[i] != otherBytes[i])
                {
                    return false;
                }
            }
            return true;
        }

        #endregion Helpers
    }
}
