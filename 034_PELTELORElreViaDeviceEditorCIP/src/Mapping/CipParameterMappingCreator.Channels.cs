using PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCIP.Mapping
{
    /// <summary>The I/O channel of an assembly member (written from the creator's callers).</summary>
    public partial class CipParameterMappingCreator
    {
        /// <summary>
        /// Adds or reuses the I/O channel of the member (of the connection, or of a local module
        /// without one), records it on the member, and gives a new channel the mapping the member
        /// brings (from the device description or the configuration).
        /// </summary>
        protected void AddChannelMappingParameter(long channelId, string stType, EthernetIpConnection connection, AssemblyParameter param)
        {
            // A local module's channels (from 10000) belong to no connection: they are numbered 0.
            bool bModule = channelId < CIPConstants.ETHERNETIP_FIRSTINPUTCHANNEL;
            AddParameter(channelId, stType, param.ParameterName, GetChannelType(channelId, bModule), AccessRight.ReadWrite, connection ?? new EthernetIpConnection(null));
            param.ChannelParamId = channelId;
            IIoMapping target = Connector.HostParameterSet.Contains(channelId) ? Connector.HostParameterSet.GetParameter(channelId).IoMapping : null;
            IIoMapping source = param.IoMapping;
            if (target == null || source == null || ReferenceEquals(target, source) || target.VariableMappings.Count > 0)
                return;
            foreach (IVariableMapping2 mapping in source.VariableMappings)
                target.VariableMappings.AddMapping(mapping.Variable, mapping.CreateVariable);
            if (!source.AutomaticIecAddress)
            {
                target.AutomaticIecAddress = false;
                target.IecAddress = source.IecAddress;
            }
        }
    }
}
