// The XML classes of a GSDML device description (the ISO 15745 profile of a PROFINET IO device), in the form of the
// generated set that GSDML/APPLCommonGSD.cs belongs to. Written from their callers in this part: only the elements and
// attributes they read. GsdmlBuffer reads a description into them with XmlSerializer and then calls RebuildBuffers.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    /// <remarks/>
    [XmlType(AnonymousType = true, Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    [XmlRoot(Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile", IsNullable = false)]
    public partial class ISO15745Profile
    {
        /// <summary>
        /// Access points of the description, keyed by their ID attribute. Only RebuildBuffers fills
        /// it, so GetDeviceAccessPointItem returns null until that has run. The field is private,
        /// and XmlSerializer reads and writes only public members. So each freshly deserialized
        /// profile starts with an empty index and needs RebuildBuffers.
        /// </summary>
        private Dictionary<string, DeviceAccessPointItemT> dapBuffer = new Dictionary<string, DeviceAccessPointItemT>();

        /// <summary>
        /// Modules keyed by their ID, kept apart from dapBuffer so an access point and a module may
        /// share an ID without replacing each other. Access points are taken only from
        /// DeviceAccessPointList. So although DeviceAccessPointItemT derives from ModuleItemT,
        /// GetModuleItem does not find an access point unless ModuleList also holds it.
        /// </summary>
        private Dictionary<string, ModuleItemT> moduleBuffer = new Dictionary<string, ModuleItemT>();

        /// <remarks/>
        public ISO15745ProfileProfileBody ProfileBody { get; set; }

        /// <summary>The UI culture in effect when the description was read.</summary>
        [XmlIgnore]
        public CultureInfo CultureInfo { get; set; }

        /// <summary>Indexes the access points and modules of the application process by their ID.</summary>
        public void RebuildBuffers()
        {
            // Both indexes are emptied first, so a second call after ProfileBody or its lists were
            // replaced drops items that are no longer in the description. Without the clear,
            // lookups would still find those stale items.
            this.dapBuffer.Clear();
            this.moduleBuffer.Clear();
            // ProfileBody or ApplicationProcess is null when its element is absent from the XML or
            // was never set, and either case leaves process null.
            ApplicationProcessT process = this.ProfileBody != null ? this.ProfileBody.ApplicationProcess : null;
            // Returning here leaves both indexes empty, so every later lookup returns null instead
            // of failing.
            if (process == null)
                return;
            // A list element missing from the description leaves its array null. The check skips
            // only that list, and the other list is still indexed.
            if (process.DeviceAccessPointList != null)
            {
                // The indexer assignment, unlike Add, does not throw on a repeated ID: the later
                // item replaces the earlier one. For example, two DeviceAccessPointItem elements
                // with ID "DAP 1" leave only the second in the index. Keys use the default
                // ordinal, case-sensitive comparer, so "dap 1" and "DAP 1" are different keys. An
                // item without an ID attribute has a null ID, and the dictionary throws
                // ArgumentNullException on a null key.
                foreach (DeviceAccessPointItemT dap in process.DeviceAccessPointList)
                    this.dapBuffer[dap.ID] = dap;
            }
            if (process.ModuleList != null)
            {
                // Modules are indexed by the same rules as access points: a later duplicate ID
                // wins, and a null ID makes the dictionary throw.
                foreach (ModuleItemT module in process.ModuleList)
                    this.moduleBuffer[module.ID] = module;
            }
        }

        /// <summary>The access point of that ID, or null.</summary>
        public DeviceAccessPointItemT GetDeviceAccessPointItem(string id)
        {
            // Holds the match from TryGetValue and is read only when TryGetValue returned true.
            DeviceAccessPointItemT dap;
            // The null test comes first because Dictionary throws ArgumentNullException on a null
            // key, and && short-circuits so a null id gives null without a lookup. An unknown id,
            // or any id before RebuildBuffers has run, also gives null, so callers must check the
            // result.
            return id != null && this.dapBuffer.TryGetValue(id, out dap) ? dap : null;
        }

        /// <summary>The module of that ID, or null.</summary>
        public ModuleItemT GetModuleItem(string id)
        {
            ModuleItemT module;
            // Same rules as GetDeviceAccessPointItem: a null id, an unknown id, or a call before
            // RebuildBuffers returns null. The match is case-sensitive.
            return id != null && this.moduleBuffer.TryGetValue(id, out module) ? module : null;
        }
    }

    /// <remarks/>
    [XmlType(AnonymousType = true, Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public partial class ISO15745ProfileProfileBody
    {
        /// <remarks/>
        public DeviceIdentityT DeviceIdentity { get; set; }

        /// <remarks/>
        public ApplicationProcessT ApplicationProcess { get; set; }
    }

    /// <remarks/>
    [XmlType(Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public partial class DeviceIdentityT
    {
        /// <remarks/>
        [XmlAttribute]
        public string VendorID { get; set; }

        /// <remarks/>
        [XmlAttribute]
        public string DeviceID { get; set; }
    }

    /// <remarks/>
    [XmlType(Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public partial class ApplicationProcessT
    {
        /// <remarks/>
        [XmlArrayItem("DeviceAccessPointItem", IsNullable = false)]
        public DeviceAccessPointItemT[] DeviceAccessPointList { get; set; }

        /// <remarks/>
        [XmlArrayItem("ModuleItem", IsNullable = false)]
        public ModuleItemT[] ModuleList { get; set; }
    }

    /// <remarks/>
    [XmlType(Namespace = "http://www.profibus.com/GSDML/2003/11/Primitives")]
    public partial class ObjectT
    {
        /// <remarks/>
        [XmlAttribute]
        public string ID { get; set; }
    }

    /// <remarks/>
    [XmlType(Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public partial class ModuleItemT : ObjectT
    {
        /// <remarks/>
        [XmlArrayItem("VirtualSubmoduleItem", IsNullable = false)]
        public BuiltInSubmoduleItemT[] VirtualSubmoduleList { get; set; }

        /// <remarks/>
        [XmlAttribute]
        public string ModuleIdentNumber { get; set; }
    }

    /// <remarks/>
    [XmlType(Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public partial class DeviceAccessPointItemT : ModuleItemT
    {
    }

    /// <remarks/>
    [XmlType(Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public partial class BuiltInSubmoduleItemT : SubmoduleItemBaseT
    {
    }

    /// <remarks/>
    [XmlType(AnonymousType = true, Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public partial class BuiltInSubmoduleItemTRecordDataList
    {
        /// <remarks/>
        [XmlElement("ParameterRecordDataItem")]
        public ParameterRecordDataT[] ParameterRecordDataItem { get; set; }

        /// <remarks/>
        [XmlElement("ParameterRecordDataRef")]
        public ApplicationRecordDataRefT[] ParameterRecordDataRef { get; set; }

        /// <remarks/>
        public F_ParameterRecordDataT F_ParameterRecordDataItem { get; set; }
    }

    /// <remarks/>
    [XmlType(Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public partial class F_ParameterRecordDataT
    {
        /// <remarks/>
        public F_ParameterRecordDataTF_Check_iPar F_Check_iPar { get; set; }
        /// <remarks/>
        public F_ParameterRecordDataTF_SIL F_SIL { get; set; }
        /// <remarks/>
        public F_ParameterRecordDataTF_CRC_Length F_CRC_Length { get; set; }
        /// <remarks/>
        public F_ParameterRecordDataTF_CRC_Seed F_CRC_Seed { get; set; }
        /// <remarks/>
        public F_ParameterRecordDataTF_Passivation F_Passivation { get; set; }
        /// <remarks/>
        public F_ParameterRecordDataTF_Block_ID F_Block_ID { get; set; }
        /// <remarks/>
        public F_ParameterRecordDataTF_Par_Version F_Par_Version { get; set; }
        /// <remarks/>
        public F_ParameterRecordDataTF_Source_Add F_Source_Add { get; set; }
        /// <remarks/>
        public F_ParameterRecordDataTF_Dest_Add F_Dest_Add { get; set; }
        /// <remarks/>
        public F_ParameterRecordDataTF_WD_Time F_WD_Time { get; set; }
        /// <remarks/>
        public F_ParameterRecordDataTF_WD_Time_2 F_WD_Time_2 { get; set; }
        /// <remarks/>
        public F_ParameterRecordDataTF_iPar_CRC F_iPar_CRC { get; set; }
        /// <remarks/>
        public F_ParameterRecordDataTF_Par_CRC F_Par_CRC { get; set; }

        /// <remarks/>
        [XmlAttribute]
        public string F_SupportedParameters { get; set; }
    }

    /// <summary>The Visible and Changeable attributes that every F-parameter element has.</summary>
    [XmlType(Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public abstract class F_ParameterItemT
    {
        /// <remarks/>
        [XmlAttribute, DefaultValue(true)]
        public bool Visible { get; set; } = true;

        /// <remarks/>
        [XmlAttribute, DefaultValue(false)]
        public bool Changeable { get; set; }
    }

    /// <remarks/>
    [XmlType(AnonymousType = true, Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public partial class F_ParameterRecordDataTF_Check_iPar : F_ParameterItemT
    {
        /// <remarks/>
        [XmlAttribute, DefaultValue(F_Check_iParEnumT.NoCheck)]
        public F_Check_iParEnumT DefaultValue { get; set; } = F_Check_iParEnumT.NoCheck;
        /// <remarks/>
        [XmlAttribute, DefaultValue("Check NoCheck")]
        public string AllowedValues { get; set; } = "Check NoCheck";
    }

    /// <remarks/>
    [XmlType(AnonymousType = true, Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public partial class F_ParameterRecordDataTF_SIL : F_ParameterItemT
    {
        /// <remarks/>
        [XmlAttribute, DefaultValue(F_SIL_EnumT.SIL3)]
        public F_SIL_EnumT DefaultValue { get; set; } = F_SIL_EnumT.SIL3;
        /// <remarks/>
        [XmlAttribute, DefaultValue("SIL1 SIL2 SIL3 NoSIL")]
        public string AllowedValues { get; set; } = "SIL1 SIL2 SIL3 NoSIL";
    }

    /// <remarks/>
    [XmlType(AnonymousType = true, Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public partial class F_ParameterRecordDataTF_CRC_Length : F_ParameterItemT
    {
        /// <remarks/>
        [XmlAttribute, DefaultValue(F_CRC_LengthEnumT.Item3ByteCRC)]
        public F_CRC_LengthEnumT DefaultValue { get; set; } = F_CRC_LengthEnumT.Item3ByteCRC;
        /// <remarks/>
        [XmlAttribute, DefaultValue("3-Byte-CRC")]
        public string AllowedValues { get; set; } = "3-Byte-CRC";
    }

    /// <remarks/>
    [XmlType(AnonymousType = true, Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public partial class F_ParameterRecordDataTF_CRC_Seed : F_ParameterItemT
    {
        /// <remarks/>
        [XmlAttribute]
        public F_CRC_SeedEnumT DefaultValue { get; set; }
        /// <remarks/>
        [XmlAttribute]
        public string AllowedValues { get; set; } = "CRC-Seed24/32";
    }

    /// <remarks/>
    [XmlType(AnonymousType = true, Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public partial class F_ParameterRecordDataTF_Passivation : F_ParameterItemT
    {
        /// <remarks/>
        [XmlAttribute]
        public F_PassivationEnumT DefaultValue { get; set; }
        /// <remarks/>
        [XmlAttribute]
        public string AllowedValues { get; set; } = "Device/Module";
    }

    /// <remarks/>
    [XmlType(AnonymousType = true, Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public partial class F_ParameterRecordDataTF_Block_ID : F_ParameterItemT
    {
        /// <remarks/>
        [XmlAttribute, DefaultValue(typeof(byte), "0")]
        public byte DefaultValue { get; set; }
        /// <remarks/>
        [XmlAttribute, DefaultValue("0..7")]
        public string AllowedValues { get; set; } = "0..7";
    }

    /// <remarks/>
    [XmlType(AnonymousType = true, Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public partial class F_ParameterRecordDataTF_Par_Version : F_ParameterItemT
    {
        /// <remarks/>
        [XmlAttribute, DefaultValue(typeof(byte), "1")]
        public byte DefaultValue { get; set; } = 1;
        /// <remarks/>
        [XmlAttribute, DefaultValue("1")]
        public string AllowedValues { get; set; } = "1";
    }

    /// <remarks/>
    [XmlType(AnonymousType = true, Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public partial class F_ParameterRecordDataTF_Source_Add : F_ParameterItemT
    {
        /// <remarks/>
        [XmlAttribute, DefaultValue(typeof(ushort), "1")]
        public ushort DefaultValue { get; set; } = 1;
        /// <remarks/>
        [XmlAttribute, DefaultValue("1..65534")]
        public string AllowedValues { get; set; } = "1..65534";
    }

    /// <remarks/>
    [XmlType(AnonymousType = true, Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public partial class F_ParameterRecordDataTF_Dest_Add : F_ParameterItemT
    {
        /// <remarks/>
        [XmlAttribute]
        public ushort DefaultValue { get; set; }
        /// <remarks/>
        [XmlAttribute, DefaultValue("1..65534")]
        public string AllowedValues { get; set; } = "1..65534";
    }

    /// <remarks/>
    [XmlType(AnonymousType = true, Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public partial class F_ParameterRecordDataTF_WD_Time : F_ParameterItemT
    {
        /// <remarks/>
        [XmlAttribute, DefaultValue(typeof(ushort), "150")]
        public ushort DefaultValue { get; set; } = 150;
        /// <remarks/>
        [XmlAttribute, DefaultValue("1..65535")]
        public string AllowedValues { get; set; } = "1..65535";
    }

    /// <remarks/>
    [XmlType(AnonymousType = true, Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public partial class F_ParameterRecordDataTF_WD_Time_2 : F_ParameterItemT
    {
        /// <remarks/>
        [XmlAttribute]
        public ushort DefaultValue { get; set; }
        /// <remarks/>
        [XmlAttribute, DefaultValue("1..65535")]
        public string AllowedValues { get; set; } = "1..65535";
    }

    /// <remarks/>
    [XmlType(AnonymousType = true, Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public partial class F_ParameterRecordDataTF_iPar_CRC : F_ParameterItemT
    {
        /// <remarks/>
        [XmlAttribute, DefaultValue(typeof(uint), "0")]
        public uint DefaultValue { get; set; }
        /// <remarks/>
        [XmlAttribute, DefaultValue("0..4294967295")]
        public string AllowedValues { get; set; } = "0..4294967295";
    }

    /// <remarks/>
    [XmlType(AnonymousType = true, Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public partial class F_ParameterRecordDataTF_Par_CRC : F_ParameterItemT
    {
        /// <remarks/>
        [XmlAttribute, DefaultValue(typeof(ushort), "53356")]
        public ushort DefaultValue { get; set; } = 53356;
        /// <remarks/>
        [XmlAttribute, DefaultValue("0..65535")]
        public string AllowedValues { get; set; } = "0..65535";
    }

    /// <remarks/>
    [XmlType(Namespace = "http://www.profibus.com/GSDML/2003/11/Primitives")]
    public enum F_Check_iParEnumT
    {
        /// <remarks/>
        Check,
        /// <remarks/>
        NoCheck,
    }

    /// <remarks/>
    [XmlType(Namespace = "http://www.profibus.com/GSDML/2003/11/Primitives")]
    public enum F_SIL_EnumT
    {
        /// <remarks/>
        SIL1,
        /// <remarks/>
        SIL2,
        /// <remarks/>
        SIL3,
        /// <remarks/>
        NoSIL,
    }

    /// <remarks/>
    [XmlType(Namespace = "http://www.profibus.com/GSDML/2003/11/Primitives")]
    public enum F_CRC_LengthEnumT
    {
        /// <remarks/>
        [XmlEnum("3-Byte-CRC")]
        Item3ByteCRC,
        /// <remarks/>
        [XmlEnum("4-Byte-CRC")]
        Item4ByteCRC,
    }

    /// <remarks/>
    [XmlType(Namespace = "http://www.profibus.com/GSDML/2003/11/Primitives")]
    public enum F_CRC_SeedEnumT
    {
        /// <remarks/>
        [XmlEnum("CRC-Seed24/32")]
        Value1,
    }

    /// <remarks/>
    [XmlType(Namespace = "http://www.profibus.com/GSDML/2003/11/Primitives")]
    public enum F_PassivationEnumT
    {
        /// <remarks/>
        [XmlEnum("Device/Module")]
        DeviceModule,
        /// <remarks/>
        Channel,
    }
}
