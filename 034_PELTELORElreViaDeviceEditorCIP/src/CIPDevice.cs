/*
 * Moves a CIP device's user configuration parameters into and out of the connector's host
 * parameter set, and builds EPaths for CIP objects. The count sits at id 0x20000000. Each
 * parameter i uses three host parameters that share one subsection under "Device parameters": a
 * settings struct at 0x20000001+i, a byte-array path at 0x20001001+i and the value at
 * 0x20002001+i. ReadAllUserParameterFromConfig rebuilds CIPParameter objects from these entries
 * and fills them in from matching EDS parameters. SaveAllUserParameterToConfig writes a list back
 * the other way. CIPObject turns class, instance and attribute ids into an EPath.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.DeviceEditorCIP;
using PELTELOR.ElreVia.DeviceEditorCIP.Extensions;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
    public class EnumType
    {
        public ulong EnumValue { get; set; }
        public bool Fixed { get; set; }
        public bool FixedValue { get; set; }
        public string EnumString { get; set; } = string.Empty;
    }

    public class CIPDeviceBase
    {
        protected IConnector _con;
        protected CipEditorType _deviceType;
        private readonly GenericDeviceOptions _deviceOptions = new GenericDeviceOptions();
        private readonly bool _isGenericDevice;

        public GenericDeviceOptions DeviceOptions => _deviceOptions;

        public CIPDeviceBase(IConnector con)
        {
            _con = con;
            // Computed once at construction, so the flag does not follow an EDS file that is
            // attached to the connector later.
            _isGenericDevice = !EDSHelper.HasEDSFile(con);
        }

        public IConnector Connector => _con;
        public bool IsGenericDevice => _isGenericDevice;
        public CipEditorType DeviceType => _deviceType;

        /// <summary>
        /// Calls EDSHelper.LoadEDSFile on every access, so code that reads this property inside a
        /// loop makes one load call per use.
        /// </summary>
        public CIPEDSFile EDSFile => EDSHelper.LoadEDSFile(_con);

        /// <summary>
        /// Rebuilds parameters by index from 0 up to the stored count. With bLoadAll false,
        /// read-only parameters are left out. An entry is added only when its settings struct at
        /// 0x20000001+i exists and has sub-elements, even if its value and path are present. The
        /// EDS lookup uses the constructor's connector, not the con argument.
        /// </summary>
        public List<CIPParameter> ReadAllUserParameterFromConfig(IConnector con, bool bLoadAll)
        {
            List<CIPParameter> configparamlist = new List<CIPParameter>();
            configparamlist.Clear();

            if (con == null) return configparamlist;

            string sTmp;
            uint size = 0;

            if (con.HostParameterSet.Contains(0x20000000))
            {
                sTmp = con.HostParameterSet.GetParameter(0x20000000).Value;
                // If the count is missing or unparsable, size stays 0 and the method returns an
                // empty list.
                uint.TryParse(sTmp, out size);
            }

            for (int i = 0; i < size; i++)
            {
                CIPParameter configparam = new CIPParameter();
                // The stored path bytes are decoded as a packed EPath. The LinkPath must exist
                // before the path step below calls SetEPath on it.
                configparam.LinkPath = new EPath(EPath.EPathType.PACKED);

                // Read Parameter Value
                if (con.HostParameterSet.Contains(0x20002001 + i))
                {
                    IParameter tmpParam = con.HostParameterSet.GetParameter(0x20002001 + i);
                    if (tmpParam != null)
                    {
                        configparam.Value = tmpParam.Value;
                        configparam.Datatype = tmpParam.GetTypeString().ParseCIPDataType();
                        // A parameter counts as read-only only when its access right is exactly
                        // Read; any other right leaves IsReadOnly false.
                        if (tmpParam.GetAccessRight(false) == AccessRight.Read)
                        {
                            configparam.IsReadOnly = true;
                        }
                    }
                }

                // Read Parameter Path
                if (con.HostParameterSet.Contains(0x20001001 + i))
                {
                    IParameter tmpParam = con.HostParameterSet.GetParameter(0x20001001 + i);
                    if (tmpParam != null)
                    {
                        configparam.LinkPath.SetEPath(tmpParam.Value, true);
                    }
                }

                // Read Parameter Setting
                if (con.HostParameterSet.Contains(0x20000001 + i))
                {
                    IParameter tmpParam = con.HostParameterSet.GetParameter(0x20000001 + i);
                    if (tmpParam != null && tmpParam.HasSubElements)
                    {
                        if (tmpParam.SubElements.Contains("Size"))
                        {
                            sTmp = tmpParam.SubElements["Size"].Value;
                            byte pSize;
                            if (byte.TryParse(sTmp, out pSize))
                            {
                                configparam.DataSize = pSize;
                            }
                        }

                        if (tmpParam.SubElements.Contains("JumpToLine"))
                        {
                            sTmp = tmpParam.SubElements["JumpToLine"].Value;
                            // Matches case-insensitively, so the "True"/"False" text written by
                            // bool.ToString() on save reads back correctly.
                            configparam.JumpLineWhenError = string.Compare(sTmp, "true", StringComparison.OrdinalIgnoreCase) == 0;
                        }

                        if (tmpParam.SubElements.Contains("AbortIfError"))
                        {
                            sTmp = tmpParam.SubElements["AbortIfError"].Value;
                            configparam.AbortWhenError = string.Compare(sTmp, "true", StringComparison.OrdinalIgnoreCase) == 0;
                        }

                        if (tmpParam.SubElements.Contains("Line"))
                        {
                            sTmp = tmpParam.SubElements["Line"].Value;
                            uint jumpLine;
                            // If parsing fails, TryParse sets jumpLine to 0, so JumpLine becomes 0
                            // rather than keeping an earlier value.
                            uint.TryParse(sTmp, out jumpLine);
                            configparam.JumpLine = jumpLine;
                        }

                        // The name and comment come from the section the settings struct belongs
                        // to, which is the shared subsection created on save.
                        configparam.Comment = tmpParam.Section.Description;
                        configparam.ParameterName = tmpParam.Section.Name;

                        if (configparam.LinkPath != null)
                        {
                            var paramFromEds = EDSFile.Parameters.Values.Where(
                                item => item.LinkPath != null && item.LinkPath.Equals(configparam.LinkPath));

                            // Among EDS parameters with an equal link path, the one with the same
                            // name is preferred. Otherwise the first match is used. For example,
                            // two EDS entries on the same path and a config name matching neither
                            // gives the first entry.
                            CIPParameter foundParam = paramFromEds.FirstOrDefault(item => item.ParameterName == configparam.ParameterName);
                            if (foundParam == null && paramFromEds.Any())
                            {
                                foundParam = paramFromEds.First();
                            }

                            if (foundParam != null)
                            {
                                configparam.CopyEDSDataFrom(foundParam);
                                // Copies the EDS parameter's path into this parameter's LinkPath
                                // after the EDS data has been copied.
                                configparam.LinkPath.Clone(foundParam.LinkPath);
                            }
                        }

                        if (bLoadAll || !configparam.IsReadOnly)
                        {
                            configparamlist.Add(configparam);
                        }
                    }
                }
            }

            return configparamlist;
        }

        /// <summary>
        /// Makes the host entries for indices 0 to Count-1 match the list. It drops surplus indices
        /// and recreates the value, path or section whenever the stored type, access, name or
        /// comment differs. If HostParameterSet cannot be cast to IParameterSet2, the cast failure
        /// is swallowed, no section is obtained and the method returns without writing.
        /// </summary>
        public void SaveAllUserParameterToConfig(IConnector con, List<CIPParameter> configparamlist)
        {
            if (con == null) return;

            IParameterSet2 hostparameterset = null;
            IStringTable table = null;

            try
            {
                hostparameterset = (IParameterSet2)con.HostParameterSet;
                table = hostparameterset.StringTable;
            }
            catch { }

            IParameterSection2 section = null;
            if (hostparameterset != null)
            {
                section = hostparameterset.GetOrCreateSection(null, "Device parameters", string.Empty);
            }

            if (section == null)
            {
                return;
            }

            IStringRef parametername;
            IStringRef comment;

            int hostcount = 0;
            if (con.HostParameterSet.Contains(0x20000000))
            {
                // The old count is read before it is overwritten so the trimming step knows how
                // many stale indices to delete. If 0x20000000 does not exist, hostcount stays 0
                // and no count is stored.
                int.TryParse(con.HostParameterSet.GetParameter(0x20000000).Value, out hostcount);
                con.HostParameterSet.GetParameter(0x20000000).Value = configparamlist.Count.ToString();
            }

            // Remove Parameters
            if (hostcount > configparamlist.Count)
            {
                // For example, with 5 stored entries and 3 in the list, indices 3 and 4 lose all
                // three host parameters and their subsection. The section is taken from the
                // settings parameter before that parameter is removed.
                for (int i = configparamlist.Count; i < hostcount; i++)
                {
                    IParameterSection parametersection = null;
                    IParameter parameter = con.HostParameterSet.GetParameter(0x20000001 + i);
                    if (parameter != null)
                    {
                        parametersection = parameter.Section;
                    }

                    con.HostParameterSet.RemoveParameter(0x20000001 + i);
                    con.HostParameterSet.RemoveParameter(0x20002001 + i);
                    con.HostParameterSet.RemoveParameter(0x20001001 + i);

                    if (parametersection != null)
                    {
                        section.RemoveSubSection(parametersection);
                    }
                }
            }

            for (int i = 0; i < configparamlist.Count; i++)
            {
                CIPParameter currentParam = configparamlist[i];
                IParameter tmpParam1 = null;
                IParameter tmpParam2 = null;
                IParameter tmpParam3 = null;
                IParameterSection tmpSection = null;
                uint tmpSize = 0;
                string tmpPath = string.Empty;
                bool bEdsParmaChanged = false; //Configuration changed 

                // tmpSize receives the path length in bytes. Both the path parameter's array type
                // and the PathSize setting use it.
                tmpPath = configparamlist[i].LinkPath.GetIECArray(out tmpSize);

                //Create the CIPConfigData Parameter first for it's Section could used by every parameters
                if (con.HostParameterSet.Contains(0x20000001 + i))
                {
                    tmpParam1 = con.HostParameterSet.GetParameter(0x20000001 + i);
                    tmpSection = tmpParam1.Section;
                    if (tmpSection != null)
                    {
                        // If any content changed, remove and re-create the parameter section.
                        if (tmpSection.Name != currentParam.ParameterName || tmpSection.Description != currentParam.Comment)
                        {
                            hostparameterset.RemoveParameter(0x20000001 + i);
                            tmpParam1 = null;

                            bEdsParmaChanged = true;
                        }
                    }
                }

                if (con.HostParameterSet.Contains(0x20002001 + i))
                {
                    tmpParam2 = con.HostParameterSet.GetParameter(0x20002001 + i);

                    //if the Readonly changed, remove and recreate the parameter
                    if (tmpParam2.GetTypeString() != currentParam.Datatype.ToDataTypeString()
                        || (tmpParam2.GetAccessRight(false) == AccessRight.Read) != currentParam.IsReadOnly
                        || bEdsParmaChanged)
                    {
                        hostparameterset.RemoveParameter(0x20002001 + i);
                        tmpParam2 = null;
                    }
                }

                // Any existing path parameter is always removed, so tmpParam3 is null from here on
                // and the path is recreated on every save.
                if (con.HostParameterSet.Contains(0x20001001 + i))
                {
                    hostparameterset.RemoveParameter(0x20001001 + i);
                    tmpParam3 = null;
                }

                // Because && binds tighter than ||, the section is dropped when the settings and
                // value parameters are both gone or when the name or comment changed. In either
                // case none of its three parameters remain attached.
                if ((tmpParam1 == null) && (tmpParam2 == null) && (tmpParam3 == null) || bEdsParmaChanged)
                {
                    if (tmpSection != null)
                    {
                        section.RemoveSubSection(tmpSection);
                        tmpSection = null;
                    }
                }

                // Create Parameter Section
                if (tmpSection == null)
                {
                    parametername = table.CreateStringRef("", "", currentParam.ParameterName);
                    comment = table.CreateStringRef("", "", currentParam.Comment);

                    tmpSection = section.AddSubSection(parametername, comment, -1);
                }

                //Create Parameter ReadOnly
                if (tmpParam2 == null)
                {
                    try
                    {
                        parametername = table.CreateStringRef("", "", currentParam.ParameterName);
                        comment = table.CreateStringRef("", "", currentParam.Comment);
                        AccessRight access = AccessRight.ReadWrite;
                        if (currentParam.IsReadOnly)
                        {
                            access = AccessRight.Read;
                        }

                        // Uses the same access right for both access arguments. Any failure to add
                        // is swallowed, which leaves tmpParam2 null so no value is written.
                        tmpParam2 = hostparameterset.AddParameter(0x20002001 + i, parametername, comment,
                            access, access, ChannelType.None, "std:" + currentParam.Datatype.ToDataTypeString(), tmpSection);
                    }
                    catch { }
                }

                if (tmpParam2 != null)
                {
                    tmpParam2.Value = currentParam.Value;
                }

                //Parameter path
                if (tmpParam3 == null)
                {
                    try
                    {
                        // For a 4-byte path the type is ARRAY[0..3] OF BYTE. tmpSize is unsigned,
                        // so a size of 0 makes tmpSize-1 wrap to 4294967295.
                        string type = "std:" + String.Format("ARRAY[0..{0}] OF BYTE", tmpSize-1);

                        parametername = table.CreateStringRef("", "", "Parameter Path");
                        comment = table.CreateStringRef("", "", "");

                        tmpParam3 = hostparameterset.AddParameter(0x20001001 + i, parametername, comment,
                            AccessRight.Read, AccessRight.Read, ChannelType.None, type, tmpSection);
                    }
                    catch { }
                }

                if (tmpParam3 != null)
                {
                    tmpParam3.Value = tmpPath;
                }

                //CIPConfigData
                if (tmpParam1 == null)
                {
                    try
                    {
                        parametername = table.CreateStringRef("", "", "Parameter Settings");
                        comment = table.CreateStringRef("", "", "");

                        // Uses the localTypes:StructCIPParameter struct, whose sub-elements Size,
                        // PathSize, JumpToLine, AbortIfError and Line are filled in just below.
                        tmpParam1 = hostparameterset.AddParameter(0x20000001 + i, parametername, comment,
                            AccessRight.Read, AccessRight.Read, ChannelType.None, "localTypes:StructCIPParameter", tmpSection);
                    }
                    catch { }
                }

                if (tmpParam1 != null)
                {
                    // Each sub-element is written only if the struct type defines it. Booleans are
                    // stored as "True"/"False" text, which the reader compares case-insensitively.
                    if (tmpParam1.HasSubElements)
                    {
                        if (tmpParam1.SubElements.Contains("Size"))
                        {
                            tmpParam1.SubElements["Size"].Value = currentParam.DataSize.ToString();
                        }

                        if (tmpParam1.SubElements.Contains("PathSize"))
                        {
                            tmpParam1.SubElements["PathSize"].Value = tmpSize.ToString();
                        }

                        if (tmpParam1.SubElements.Contains("JumpToLine"))
                        {
                            tmpParam1.SubElements["JumpToLine"].Value = currentParam.JumpLineWhenError.ToString();
                        }

                        if (tmpParam1.SubElements.Contains("AbortIfError"))
                        {
                            tmpParam1.SubElements["AbortIfError"].Value = currentParam.AbortWhenError.ToString();
                        }

                        if (tmpParam1.SubElements.Contains("Line"))
                        {
                            tmpParam1.SubElements["Line"].Value = currentParam.JumpLine.ToString();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Holds a CIP class, instance and attribute id plus a name. The object type, set only in the
    /// constructor, decides whether the instance becomes an instance segment or a connection-point
    /// segment in GetEPath.
    /// </summary>
    public sealed class CIPObject
    {
        public enum CipObjectType
        {
            GENERIC_OBJECT = 0,
            CONNECTION_POINT,
        }
        private string mName = string.Empty;
        private CipObjectType mType;
        /// <summary>
        /// The class id starts at 4, while the instance and attribute ids start at 0.
        /// </summary>
        private ushort mClass = 4;
        private uint mInstance = 0;
        private ushort mAttribute = 0;

        public CIPObject(CipObjectType eType)
        {
            mType = eType;
        }

        public CipObjectType ObjectType => mType;

        /// <summary>
        /// Copies the class, instance, attribute and name but not the object type, so the clone
        /// keeps the type it was constructed with.
        /// </summary>
        public void Clone(CIPObject original)
        {
            mClass = original.Class;
            mInstance = original.Instance;
            mAttribute = original.Attribute;
            mName = original.Name;
        }

        public ushort Class
        {
            set => mClass = value;
            get => mClass;
        }
        public uint Instance
        {
            set => mInstance = value;
            get => mInstance;
        }
        public ushort Attribute
        {
            set => mAttribute = value;
            get => mAttribute;
        }
        public string Name
        {
            set => mName = value;
            get => mName;
        }

        /// <summary>
        /// True only when the class, instance and attribute ids are all 0; the name is ignored.
        /// </summary>
        public bool IsZero
        {
            get
            {
                if (mClass == 0 && mAttribute == 0 && mInstance == 0)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Appends segments in this order: class (optional), then instance or connection point,
        /// then attribute. The attribute segment is left out when it is 3, unless bForceAttributeID
        /// is set. For example, class 4, instance 100 and attribute 3 with bWithAssemblyClass true
        /// gives class 4 followed by instance 100. Setting bForceAttributeID adds attribute 3.
        /// </summary>
        public EPath GetEPath(bool bPadded, bool bWithAssemblyClass, bool bForceAttributeID = false)
        {
            EPath ePath = new EPath(bPadded ? EPath.EPathType.PADDED : EPath.EPathType.PACKED);

            if (bWithAssemblyClass)
            {
                ePath.AppendLogicalSegment(EPath.LogicalSegmentType.CLASS, Class);
            }
            // Any other CipObjectType value adds no instance or connection-point segment.
            if (mType == CipObjectType.GENERIC_OBJECT)
            {
                ePath.AppendLogicalSegment(EPath.LogicalSegmentType.INSTANCE, Instance);
            }
            else if (mType == CipObjectType.CONNECTION_POINT)
            {
                ePath.AppendLogicalSegment(EPath.LogicalSegmentType.CONNECTIONPOINT, Instance);
            }

            if (Attribute != 3 || bForceAttributeID)
            {
                ePath.AppendLogicalSegment(EPath.LogicalSegmentType.ATTRIBUTE, Attribute);
            }

            return ePath;
        }
    }
}
