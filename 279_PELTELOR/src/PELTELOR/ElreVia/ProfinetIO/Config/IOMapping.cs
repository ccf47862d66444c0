using PELTELOR.ElreVia.DeviceObject;
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.ProfinetIO.Config
{
    [Core.Components.TypeGuid("{94A2F626-F5AA-468E-8A8B-3F94DEAECE95}")]
    internal class IOMapping : ISortTaskMapFactory
    {
        private const uint PARAMETER_IOMAPPING_OPTIMIZATION = 0x70000005;
        private readonly bool compress = true;

        #region ISortTaskMapFactory Members

        public void SortTaskMappings(
            IDeviceObject rootDevice,
            Dictionary<ITaskMappingInfo, List<ITaskMapping>> taskmapList,
            bool bIsInput, Guid taskGuid)
        {
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 0))
            {
                if (!compress)
                {
                    return;
                }

                Dictionary<Guid, List<KeyValuePair<ITaskMappingInfo, List<ITaskMapping>>>> masterMap
                    = new Dictionary<Guid, List<KeyValuePair<ITaskMappingInfo, List<ITaskMapping>>>>();
                Dictionary<Guid, List<Guid>> masterMapGuid
                    = new Dictionary<Guid, List<Guid>>();
                // For each master, builds the GUIDs of all IO providers in its tree with
                // duplicates dropped; masterMap starts with an empty list per master, filled in
                // the next loop.
                foreach (PNIOConfig pnConfig in APEnvironment.ConfigController.PNConfigs.Values)
                {
                    Guid masterGuid = pnConfig.Guid;
                    masterMap[masterGuid] = new List<KeyValuePair<ITaskMappingInfo, List<ITaskMapping>>>();
                    List<Guid> allIoList = new List<Guid>();
                    masterMapGuid[masterGuid] = allIoList;
                    List<IIoProvider> iotList = Load(rootDevice.MetaObject.ProjectHandle, masterGuid);
                    foreach (IIoProvider ioProvider in iotList)
                    {
                        Guid ioGuid = ioProvider.GetMetaObject().ObjectGuid;
                        if (!allIoList.Contains(ioGuid))
                        {
                            allIoList.Add(ioGuid);
                        }
                    }
                }

                //find all IO of this master
                foreach (KeyValuePair<ITaskMappingInfo, List<ITaskMapping>> conMapping in taskmapList)
                {
                    ITaskMappingInfo ioMapInfo = conMapping.Key;
                    Guid tioGuid = ioMapInfo.IoProvider.GetMetaObject().ObjectGuid;
                    // An entry whose provider lies under several masters is added to each of them,
                    // and so is processed once per master.
                    foreach (Guid masterGuid in masterMapGuid.Keys)
                    {
                        if (masterMapGuid[masterGuid].Contains(tioGuid))
                        {
                            masterMap[masterGuid].Add(conMapping);
                        }
                    }
                }


                foreach (Guid masterGuid in masterMap.Keys)
                {
                    PNIOConfig pnConfig = APEnvironment.ConfigController.PNConfigs[masterGuid];
                    // Masters with ShowCIFXWatchdog set leave their mapping lists untouched.
                    if (!pnConfig.configOptions.ShowCIFXWatchdog)
                    {
                        foreach (KeyValuePair<ITaskMappingInfo, List<ITaskMapping>> conMapping in masterMap[masterGuid])
                        {
                            Process(pnConfig.configOptions.ChannelOptions, conMapping);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Expands only the first connector of the master device that is a parent connector or a
        /// child connector in use, returning it and every provider below it. A non-device, or a
        /// device without such a connector, gives an empty list.
        /// </summary>
        private List<IIoProvider> Load(int projectHandle, Guid masterGuid)
        {
            IDeviceManagerInfo deviceManagerInfo = APEnvironment.DeviceMgr.CreateInfo(projectHandle, masterGuid);
            if (deviceManagerInfo.IsDevice)
            {
                IDeviceObject busDevice = deviceManagerInfo.Object as IDeviceObject;
                foreach (IConnector con in busDevice.Connectors)
                {
                    if ((con.ConnectorRole == ConnectorRole.ParentConnector) || ((con.ConnectorRole == ConnectorRole.ChildConnector) && (ConfigManager.CheckChildConnectorUsed(con))))
                    {
                        IIoProvider conIo = con as IIoProvider;
                        if (conIo != null)
                        {
                            return GetIoProviders(conIo);
                        }
                    }
                }
            }
            return new List<IIoProvider>();
        }

        /// <summary>
        /// Depth-first, each provider listed before its children, recursing through Children.
        /// </summary>
        private List<IIoProvider> GetIoProviders(IIoProvider ioProvider)
        {
            List<IIoProvider> ioProviderList = new List<IIoProvider>();
            ioProviderList.Add(ioProvider);
            foreach (IIoProvider subConIo in ioProvider.Children)
            {
                ioProviderList.AddRange(GetIoProviders(subConIo));
            }
            return ioProviderList;
        }

        private void Process(IOChannelOptions options, KeyValuePair<ITaskMappingInfo, List<ITaskMapping>> conMapping)
        {
            // Without Byte or GreaterByte nothing is merged: every mapping lands in remaingMap and
            // only the optional sort applies.
            bool compress = options.Byte || options.GreaterByte;
            List<ITaskMapping> newMap = new List<ITaskMapping>();
            List<ITaskMapping> mapToExist = new List<ITaskMapping>();
            List<ITaskMapping> remaingMap = new List<ITaskMapping>();
            foreach (ITaskMapping m in conMapping.Value)
            {
                // Mappings narrower than 8 bits are never merged and keep their relative order in
                // remaingMap.
                if (m.BitSize >= 8 && compress)
                {
                    if (m.MapToExisiting)
                    {
                        mapToExist.Add(m);
                    }
                    else
                    {
                        newMap.Add(m);
                    }
                }
                else
                {
                    remaingMap.Add(m);
                }
            }
            List<ITaskMapping> result = Compress(options, newMap);
            // Sorting by parameter id, then bit offset, puts the members of one run next to each
            // other.
            mapToExist.Sort(new MappingComparer());
            List<ITaskMapping> existMap = new List<ITaskMapping>();
            ITaskMapping merge = null;
            int lastByteLength = 0;
            int byteLength = 0;
            foreach (ITaskMapping mapping in mapToExist)
            {
                byteLength = GetByteLength(mapping);
                // A run continues only while mappings share the mapped address and parameter id
                // and each starts exactly where the previous run's parameter bits end.
                if ((merge != null) &&
                    (merge.MappedAddress == mapping.MappedAddress) &&
                    (merge.ParameterId == mapping.ParameterId) &&
                    ((merge.ParameterBitOffset + merge.BitSize) == (mapping.ParameterBitOffset)))
                {
                    // The first entry of the run grows by this mapping and its DataType is rewritten.
                    if ((options.GreaterByte) || ((lastByteLength == byteLength) && (byteLength != 0)))
                    {
                        merge.BitSize += mapping.BitSize;
                        if (options.GreaterByte)
                        {
                            int length = merge.BitSize / 8;
                            merge.DataType = string.Format("ARRAY[0..{0}] OF BYTE", length - 1);
                        }
                        else
                        {
                            // Example: two UINT mappings of 16 bits each give BitSize 32, length
                            // 32 / (2 * 8) = 2 and DataType ARRAY[0..1] OF UINT; with GreaterByte
                            // the same run gives 32 / 8 = 4 and ARRAY[0..3] OF BYTE.
                            int length = merge.BitSize / (byteLength * 8);
                            string basetype = string.Empty;
                            switch (lastByteLength)
                            {
                                case 1:
                                    basetype = "BYTE";
                                    break;
                                case 2:
                                    basetype = "UINT";
                                    break;
                                case 4:
                                    basetype = "UDINT";
                                    break;
                                case 8:
                                    basetype = "ULINT";
                                    break;
                            }
                            merge.DataType = string.Format("ARRAY[0..{0}] OF {1}", length - 1, basetype);
                        }
                        // The absorbed mapping is dropped from the output; only the enlarged first
                        // mapping of the run remains.
                        continue;
                    }
                }
                merge = mapping;
                // Kept from the run's first mapping instead of recomputed from merge, because
                // after a merge its DataType is an ARRAY string, which GetByteLength maps to 0.
                lastByteLength = byteLength;
                existMap.Add(merge);
            }
            // Output order is merged new mappings, then merged existing ones, then narrow ones,
            // unless Sort reorders everything by parameter and bit offset.
            result.AddRange(existMap);
            result.AddRange(remaingMap);
            if (options.Sort)
            {
                result.Sort(new MappingComparer());
            }
            // The dictionary's list object is refilled rather than replaced, so the caller's
            // taskmapList sees the result.
            conMapping.Value.Clear();
            conMapping.Value.AddRange(result);
        }
        /// <summary>
        /// Merges like the existing-mapping loop in Process, but ignores MappedAddress and also
        /// requires contiguous IEC address bits; it sorts the passed list in place.
        /// </summary>
        private List<ITaskMapping> Compress(IOChannelOptions options, List<ITaskMapping> mapping)
        {
            mapping.Sort(new MappingComparer());
            List<ITaskMapping> list = new List<ITaskMapping>();
            ITaskMapping merge = null;
            int lastByteLength = 0;
            int byteLength = 0;
            foreach (ITaskMapping mapping2 in mapping)
            {
                byteLength = this.GetByteLength(mapping2);
                if (((merge != null) && (merge.ParameterId == mapping2.ParameterId)) && ((merge.ParameterBitOffset + merge.BitSize) == mapping2.ParameterBitOffset))
                {
                    // Example: a run at BitOffset 0 with BitSize 16 and IecAddrBitOffset 0 takes a
                    // next mapping at BitOffset 16 and IecAddrBitOffset 0, since 0 + 16 + 0 equals
                    // 16 + 0.
                    if ((((merge.BitOffset + merge.BitSize) + merge.IecAddrBitOffset) == (mapping2.BitOffset + mapping2.IecAddrBitOffset)) && ((options.GreaterByte || (lastByteLength == byteLength))))
                    {
                        merge.BitSize += mapping2.BitSize;
                        if (options.GreaterByte)
                        {
                            int length = merge.BitSize / 8;
                            merge.DataType = string.Format("ARRAY[0..{0}] OF BYTE", length - 1);
                        }
                        else
                        {
                            string basetype = string.Empty;
                            switch (lastByteLength)
                            {
                                case 1:
                                    basetype = "BYTE";
                                    break;
                                case 2:
                                    basetype = "UINT";
                                    break;
                                case 4:
                                    basetype = "UDINT";
                                    break;
                                case 8:
                                    basetype = "ULINT";
                                    break;
                                // Reached when types with no known size (byte length 0 on both
                                // sides) are merged without GreaterByte, so such a run aborts the
                                // whole sort with this exception.
                                default:
                                    throw new Exception("Error when compressing IO-Mappings: Unkown datatype");
                            }
                            int length = merge.BitSize / (lastByteLength * 8);
                            merge.DataType = string.Format("ARRAY[0..{0}] OF {1}", length - 1, basetype);
                        }
                        continue;
                    }
                }
                merge = mapping2;
                // Equals byteLength here; later merges compare against this element size of the
                // run's first mapping, not the ARRAY type written into merge.
                lastByteLength = this.GetByteLength(merge);
                list.Add(merge);
            }
            return list;
        }

        #region CompressHelper

        /// <summary>
        /// Element size in bytes taken from the DataType string; any name GetTypeClass does not
        /// match exactly gives 0.
        /// </summary>
        private int GetByteLength(ITaskMapping next)
        {
            TypeClass nextCls = GetTypeClass(next.DataType);
            return GetByteLength(nextCls);
        }

        /// <summary>
        /// Case-sensitive match on the plain type name; ARRAY strings, BOOL, WORD and every other
        /// name fall to USERBASE.
        /// </summary>
        private TypeClass GetTypeClass(string type)
        {
            switch (type)
            {
                case "BYTE":
                    return TypeClass.BYTE;

                case "SINT":
                    return TypeClass.SINT;

                case "INT":
                    return TypeClass.INT;

                case "DINT":
                    return TypeClass.DINT;

                case "LINT":
                    return TypeClass.LINT;

                case "USINT":
                    return TypeClass.USINT;

                case "UINT":
                    return TypeClass.UINT;

                case "UDINT":
                    return TypeClass.UDINT;

                case "ULINT":
                    return TypeClass.ULINT;

                case "REAL":
                    return TypeClass.REAL;

                case "LREAL":
                    return TypeClass.LREAL;

                default:
                    return TypeClass.USERBASE;
            }
        }

        /// <summary>
        /// Sizes in bytes of the listed elementary types; USERBASE and any other class give 0.
        /// </summary>
        private int GetByteLength(TypeClass typeClass)
        {
            switch (typeClass)
            {
                case TypeClass.BYTE:
                case TypeClass.SINT:
                case TypeClass.USINT:
                    return 1;

                case TypeClass.INT:
                case TypeClass.UINT:
                    return 2;

                case TypeClass.DINT:
                case TypeClass.REAL:
                case TypeClass.UDINT:
                    return 4;

                case TypeClass.LINT:
                case TypeClass.LREAL:
                case TypeClass.ULINT:
                    return 8;
            }
            return 0;
        }

        /// <summary>
        /// Orders by ParameterId, then by ParameterBitOffset within one parameter; other fields are
        /// ignored, so equal keys get no defined relative order from List.Sort.
        /// </summary>
        internal class MappingComparer : IComparer<ITaskMapping>    //sort
        {
            #region IComparer<ITaskMapping> Members

            public int Compare(ITaskMapping x, ITaskMapping y)
            {
                if (x.ParameterId == y.ParameterId)
                {
                    return x.ParameterBitOffset.CompareTo(y.ParameterBitOffset);
                }
                else
                {
                    return x.ParameterId.CompareTo(y.ParameterId);
                }
            }

            #endregion IComparer<ITaskMapping> Members
        }

        #endregion CompressHelper

        #endregion ISortTaskMapFactory Members

        public static readonly Version s_ver3520 = new Version("3.5.2.0");

        public static readonly Version s_ver35420 = new Version("3.5.4.20");
    }
}
