using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceEditorCIP.Extensions;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
    /// <summary>
    /// A member of an assembly: a CIP parameter placed in the assembly with its own bit size
    /// (written from its callers: CIPAssembly, the assembly list extensions and the editors).
    /// </summary>
    public class AssemblyParameter : CIPParameter
    {
        public AssemblyParameter() { }

        public AssemblyParameter(string stName, CipDataType datatype, int nBitSize)
        {
            GenericParameter(stName, datatype);
            AssemblyBitSize = nBitSize;
        }

        public AssemblyParameter(CIPParameter param, MemberReference memberReference) : this(param)
        {
            if (memberReference?.BitSize != null)
                AssemblyBitSize = memberReference.BitSize.Value;
        }

        public AssemblyParameter(CIPParameter param)
        {
            CopyAllDataFrom(param);
            var assemblyParameter = param as AssemblyParameter;
            AssemblyBitSize = assemblyParameter != null ? assemblyParameter.AssemblyBitSize : param.DataSize * 8;
            if (assemblyParameter != null)
            {
                SkippedByIndirectParameter = assemblyParameter.SkippedByIndirectParameter;
                IsIndirectParameterPadding = assemblyParameter.IsIndirectParameterPadding;
                IoMapping = assemblyParameter.IoMapping;
                ChannelParamId = assemblyParameter.ChannelParamId;
            }
        }

        /// <summary>The bits the parameter takes in the assembly.</summary>
        public int AssemblyBitSize { get; set; }

        /// <summary>Set when an indirect parameter reference stands for this member.</summary>
        public bool SkippedByIndirectParameter { get; set; }

        /// <summary>The padding that stands for an indirect parameter that could not be resolved.</summary>
        public bool IsIndirectParameterPadding { get; set; }

        /// <summary>The I/O channel of the member in the connector's host parameters, and its mapping.</summary>
        public long ChannelParamId { get; set; }
        public IIoMapping IoMapping { get; set; }

        /// <summary>The mappings of the filler-byte channels that follow the member's channel, by their position after it.</summary>
        public Dictionary<int, IIoMapping> FillingBytesIoMapping { get; } = new Dictionary<int, IIoMapping>();

        public override object Clone() => new AssemblyParameter(this);

        /// <summary>
        /// The offline parameter that describes the member of an I/O channel: the input channels from
        /// 16#10010000 and the output channels from 16#10020000 have their parameters 16#20000 above.
        /// </summary>
        /// <summary>
        /// The online parameter (CIPBaseParamN) of an I/O channel: 16#40000 above the channels from
        /// 16#10010000, as CIPConstants' ranges give it; a local module's channels (inputs from 10000,
        /// outputs from 20000) have theirs the distance LocalAdapterConstants gives above.
        /// </summary>
        public static long CalculateOnlineParamIdByChannelId(long channelId, bool module) =>
            channelId + (module ? LocalAdapter.LocalAdapterConstants.PARAMETERID_MODULE_CHANNEL_PARAMN_DISTANCE
                : CIPConstants.ETHERNETIP_FIRSTINPUTCIPBASEPARAMN - CIPConstants.ETHERNETIP_FIRSTINPUTCHANNEL);

        public static long CalculateOfflineParamIdByChannelId(long channelId) =>
            channelId + (CIPConstants.ETHERNETIP_FIRSTINPUTPARAM - CIPConstants.ETHERNETIP_FIRSTINPUTCHANNEL);

        /// <summary>
        /// Builds the member of an I/O channel from the connector: name, type and value from its offline
        /// parameter, the mapping from the channel (bMapping false leaves the mapping to ReadIoMapping).
        /// </summary>
        public static AssemblyParameter ReadFromConfig(IConnector connector, long channelId, bool bMapping)
        {
            IParameter channel = connector.HostParameterSet.GetParameter(channelId);
            IParameter param = connector.HostParameterSet.GetParameter(CalculateOfflineParamIdByChannelId(channelId));
            string stType = param.BaseType ?? string.Empty;
            int nColon = stType.IndexOf(':');
            var assemblyParameter = new AssemblyParameter(param.VisibleName, stType.Substring(nColon + 1).ParseCIPDataType(), (int)channel.GetBitSize())
            {
                Value = param.Value ?? string.Empty,
                ChannelParamId = channelId,
            };
            assemblyParameter.ReadIoMapping(connector);
            return assemblyParameter;
        }

        /// <summary>Takes the mapping of the member's I/O channel from the connector.</summary>
        public void ReadIoMapping(IConnector con)
        {
            if (ChannelParamId != 0 && con.HostParameterSet.Contains(ChannelParamId))
                IoMapping = con.HostParameterSet.GetParameter(ChannelParamId).IoMapping;
        }

        /// <summary>Takes the mapping of the nIndex-th filler-byte channel after the member.</summary>
        public void ReadFillingByteIoMapping(IConnector con, long channelId, int nIndex)
        {
            if (con.HostParameterSet.Contains(channelId))
                FillingBytesIoMapping[nIndex] = con.HostParameterSet.GetParameter(channelId).IoMapping;
            else
                FillingBytesIoMapping.Remove(nIndex);
        }
    }

    /// <summary>An assembly parameter with its bit offset in the assembly.</summary>
    public class AssemblyParameterBitOffset
    {
        public AssemblyParameter Parameter { get; set; }
        public int BitOffset { get; set; }
    }

    /// <summary>A parameter group of an EDS file's [Groups] section: name and member parameters.</summary>
    public class CIPParameterGroup
    {
        public string GroupName { get; set; } = string.Empty;

        public List<CIPParameter> ParameterList { get; } = new List<CIPParameter>();

        /// <summary>
        /// Reads "name, number of members, ParamN, ..." of a GroupN entry; the members are the EDS
        /// file's parameters, each of which gets the group. False when the entry has no name.
        /// </summary>
        public bool ParseGroupLine(string stLine, CIPEDSFile eds)
        {
            string[] fields = CIPHelper.SplitLine(stLine);
            if (fields.Length < 1)
                return false;
            GroupName = fields[0].NormalizeEdsString() ?? string.Empty;
            for (int i = 2; i < fields.Length; i++)
            {
                string stParam = fields[i].Trim();
                CIPParameter param = eds.GetParam(stParam.StartsWith("param", StringComparison.OrdinalIgnoreCase) ? stParam : "param" + stParam);
                if (param != null)
                {
                    ParameterList.Add(param);
                    param.Groups.Add(this);
                }
            }
            return GroupName.Length != 0;
        }
    }

    /// <summary>
    /// The options of a generic device (one without EDS file): how many connections it takes, the
    /// connection a new one starts from, and whether its I/O channels are bytes only. The files give
    /// no description entry for them, so a connector holds the defaults.
    /// </summary>
    public class GenericDeviceOptions
    {
        public GenericDeviceOptions()
        {
            GenericConnection.GenericConnection();
        }

        public uint MaxConnection { get; private set; } = 1;

        public bool OnlyByteChannels { get; private set; }

        public EtherNetIP.EthernetIpConnection GenericConnection { get; } = new EtherNetIP.EthernetIpConnection(null);

        /// <summary>Takes the options of the connector's device: the defaults, whose description gives none.</summary>
        public void ReadGenericeDeviceOptions(IConnector con)
        {
            MaxConnection = 1;
            OnlyByteChannels = false;
        }
    }
}
