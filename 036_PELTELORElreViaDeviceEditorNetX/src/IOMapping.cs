using System;
using System.Collections.Generic;
using System.Diagnostics;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DeviceEditorNetX
{
    [TypeGuid("{D634EE64-827B-4519-B48C-950A39D0CFDF}")]
    class IOMapping : ISortTaskMapFactory
    {
        private readonly bool compress = true;

        public static readonly Version s_ver3520 = new Version("3.5.2.0");
        public static readonly Version s_ver35420 = new Version("3.5.4.20");

        #region ISortTaskMapFactory Members

        public void SortTaskMappings(IDeviceObject rootDevice, Dictionary<ITaskMappingInfo, List<ITaskMapping>> taskmapList, bool bIsInput, Guid taskGuid)
        {
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 0))
            {
                if (!compress)
                    return;

                // Three maps keyed by master guid: the mapping entries to process, the parsed
                // option word, and the guids of every I/O provider in the master's tree.
                var mappingGuidToCons = new Dictionary<Guid, List<KeyValuePair<ITaskMappingInfo, List<ITaskMapping>>>>();
                var guidToOptions = new Dictionary<Guid, Options>();
                var netxMasters = new Dictionary<Guid, List<Guid>>();
                foreach (Guid masterGuid in APEnvironment.NetxInstances.MasterGuids.DeviceGuids)
                {
                    mappingGuidToCons[masterGuid] = new List<KeyValuePair<ITaskMappingInfo, List<ITaskMapping>>>();

                    var ioProviders = new List<Guid>();
                    netxMasters[masterGuid] = ioProviders;


                    uint options;
                    var childProviders = Load(rootDevice.MetaObject.ProjectHandle, masterGuid, out options);

                    guidToOptions[masterGuid] = new Options(options);

                    foreach (IIoProvider childProvider in childProviders)
                    {
                        Guid guid = childProvider.GetMetaObject().ObjectGuid;
                        if (!ioProviders.Contains(guid))
                        {
                            ioProviders.Add(guid);
                        }
                    }
                }

                // An entry joins the list of each master whose provider tree holds its provider,
                // so an entry found in two trees is processed once per master.
                foreach (var conMapping in taskmapList)
                {
                    Guid provGuid = conMapping.Key.IoProvider.GetMetaObject().ObjectGuid;

                    foreach (var child in netxMasters)
                    {
                        Guid masterGuid = child.Key;
                        if (netxMasters[masterGuid].Contains(provGuid))
                        {
                            mappingGuidToCons[masterGuid].Add(conMapping);
                        }
                    }
                }

                foreach (var mapping in mappingGuidToCons)
                {
                    foreach (var conMapping in mapping.Value)
                    {
                        Process(guidToOptions[mapping.Key], conMapping);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the I/O provider tree of the first connector that qualifies. A connector
        /// qualifies when it is a parent connector, or a child connector with a used slot, and its
        /// parameter 1879048197 parses through NetxInstances.TryParseNumeric to a number above
        /// zero; that number becomes options. If no connector qualifies, options is 0 and the list
        /// is empty, so no mapping is assigned to that master.
        /// </summary>
        private List<IIoProvider> Load(int projectHandle, Guid masterGuid, out uint options)
        {
            IDeviceManagerInfo masterInfo = APEnvironment.DeviceMgr.CreateInfo(projectHandle, masterGuid);
            if (masterInfo.IsDevice)
            {
                foreach (IConnector definition in (masterInfo.Object as IDeviceObject).Connectors)
                {
                    if (definition.ConnectorRole == ConnectorRole.Parent ||
                        (definition.ConnectorRole == ConnectorRole.Child && CheckChildConnectorUsed(definition)))
                    {
                        IParameter netxOptimization = definition.HostParameterSet.GetParameter(1879048197L);
                        if (netxOptimization != null &&
                            !string.IsNullOrEmpty((netxOptimization as IDataElement).Value))
                        {
                            uint nSize = 0;
                            if (NetxInstances.TryParseNumeric<uint>((netxOptimization as IDataElement).Value, out nSize) &&
                                nSize > 0)
                            {
                                options = nSize;

                                // A qualifying connector that is not an IIoProvider does not end
                                // the search; the loop goes on, and options is reset to 0 at the
                                // end if nothing returns.
                                IIoProvider provider = definition as IIoProvider;
                                if (provider != null)
                                    return GetIoProviders(provider);
                            }
                        }
                    }
                }
            }

            options = 0;
            return new List<IIoProvider>();
        }

        /// <summary>
        /// Pre-order walk: the provider itself comes first, followed by each child's whole subtree
        /// in child order.
        /// </summary>
        private List<IIoProvider> GetIoProviders(IIoProvider ioProvider)
        {
            var list = new List<IIoProvider>();
            list.Add(ioProvider);

            foreach (var child in ioProvider.Children)
            {
                list.AddRange(GetIoProviders(child));
            }

            return list;
        }

        /// <summary>
        /// A child connector counts as used when any of its slot adapters has a first module guid
        /// that is not empty; other adapter kinds are ignored.
        /// </summary>
        internal static bool CheckChildConnectorUsed(IConnector con)
        {
            foreach (IAdapter adapt in con.Adapters)
            {
                if (adapt is ISlotAdapter && adapt.Modules.Length > 0 && adapt.Modules[0] != Guid.Empty)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Sorts entries into three groups: merge candidates, split by MapToExisiting, and the
        /// rest. Byte admits exactly 8-bit entries and GreaterByte admits any entry of 8 bits or
        /// more; everything else goes to tmpBits unchanged.
        /// </summary>
        private void Process(Options options, KeyValuePair<ITaskMappingInfo, List<ITaskMapping>> conMapping)
        {
            var tmpBytesList = new List<ITaskMapping>();
            var tmpBytesMapedList = new List<ITaskMapping>();

            var tmpBits = new List<ITaskMapping>();

            foreach (ITaskMapping taskmap in conMapping.Value)
            {
                if ((taskmap.BitSize == 8 && options.Byte) ||
                    (taskmap.BitSize >= 8 && options.GreaterByte))
                {
                    if (taskmap.MapToExisiting)
                        tmpBytesMapedList.Add(taskmap);
                    else
                        tmpBytesList.Add(taskmap);
                }
                else
                    tmpBits.Add(taskmap);
            }

            var newMappings = new List<ITaskMapping>();
            // Sorting by parameter id and parameter bit offset puts neighbours next to each other,
            // so a single pass can merge whole runs.
            tmpBytesList.Sort(new MappingComparer());
            ITaskMapping taskMapping = null;
            foreach (ITaskMapping taskMap in tmpBytesList)
            {
                // Merges when the entry continues the current run both in the same parameter and
                // in the I/O image. Example: current has ParameterBitOffset 0, BitSize 8,
                // BitOffset 16, IecAddrBitOffset 0; next has ParameterBitOffset 8, BitOffset 24,
                // IecAddrBitOffset 0. The sums give 8 and 24 on both sides, so the two become one
                // 16-bit entry.
                if (taskMapping != null &&
                    taskMapping.ParameterId == taskMap.ParameterId &&
                   taskMapping.ParameterBitOffset + taskMapping.BitSize == taskMap.ParameterBitOffset &&
                   taskMapping.BitOffset + taskMapping.BitSize + taskMapping.IecAddrBitOffset == taskMap.BitOffset + taskMap.IecAddrBitOffset)
                {
                    // The run head is widened in place and the merged entry is dropped, so the
                    // rebuilt list holds fewer, wider items.
                    taskMapping.BitSize += taskMap.BitSize;
                    if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 4, 20))
                    {
                        int byteCount = taskMapping.BitSize / 8;
                        taskMapping.DataType = string.Format("ARRAY[0..{0}] OF BYTE", byteCount - 1);
                    }
                }
                else
                {
                    taskMapping = taskMap;
                    newMappings.Add(taskMapping);
                }
            }

            tmpBytesMapedList.Sort(new MappingComparer());
            taskMapping = null;
            foreach (ITaskMapping taskMap in tmpBytesMapedList)
            {
                // Entries mapped to an existing variable merge only when they share the same
                // MappedAddress; the I/O image offset is not compared here.
                if (taskMapping != null &&
                    taskMapping.MappedAddress == taskMap.MappedAddress &&
                    taskMapping.ParameterId == taskMap.ParameterId &&
                    taskMapping.ParameterBitOffset + taskMapping.BitSize == taskMap.ParameterBitOffset)
                {
                    taskMapping.BitSize += taskMap.BitSize;
                    if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 4, 20))
                    {
                        int byteCount = taskMapping.BitSize / 8;
                        taskMapping.DataType = string.Format("ARRAY[0..{0}] OF BYTE", byteCount - 1);
                    }
                }
                else
                {
                    taskMapping = taskMap;
                    newMappings.Add(taskMapping);
                }
            }

            // Unmerged entries are appended after all the merged ones, so without the Sort option
            // the byte entries come first.
            newMappings.AddRange(tmpBits);
            
            if (options.Sort)
                newMappings.Sort(new MappingComparer());

            // The list object held in taskmapList is kept and refilled, so the caller sees the
            // result through its own dictionary.
            conMapping.Value.Clear();
            conMapping.Value.AddRange(newMappings);
        }

        internal class MappingComparer : IComparer<ITaskMapping>
        {
            #region IComparer<ITaskMapping> Members

            /// <summary>
            /// Orders by ParameterId first, then by ParameterBitOffset within one parameter.
            /// </summary>
            public int Compare(ITaskMapping x, ITaskMapping y)
            {
                if (x.ParameterId == y.ParameterId)
                    return x.ParameterBitOffset.CompareTo(y.ParameterBitOffset);
                return x.ParameterId.CompareTo(y.ParameterId);
            }

            #endregion
        }

        /// <summary>
        /// Reads flags from the option word: bit 0 is Sort, bit 1 Bit, bit 2 Byte and bit 3
        /// GreaterByte. For example, 13 (binary 1101) turns on Sort, Byte and GreaterByte and
        /// leaves Bit off.
        /// </summary>
        internal class Options
        {
            private readonly uint options;

            internal Options(uint options)
            {
                this.options = options;
            }

            internal bool Sort
            {
                get { return (options & 1) == 1; }
            }
            internal bool Bit
            {
                get { return ((options >> 1) & 1) == 1; }
            }

            internal bool Byte
            {
                get { return ((options >> 2) & 1) == 1; }
            }

            internal bool GreaterByte
            {
                get { return ((options >> 3) & 1) == 1; }
            }
        }

        #endregion
    }
}
