/*
 * Maps an EtherNet/IP connection as one array parameter per direction rather than one per assembly
 * member. CreateMapping adds one input and one output parameter through the base AddParameter,
 * each followed by an offline copy with no channel type or offline access. It advances each ref
 * counter by one, so successive connections get consecutive IDs.
 */
using PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCIP.Mapping
{
    /// <summary>
    /// Handles the creation of the mapping parameters for an Ethernet/IP connection for the whole assembly and not for each member.
    /// </summary>
    public class ArrayMappingCreator : BaseMappingCreator
    {
        public string ArrayBaseType { get; set; } = "BYTE";

        public ArrayMappingCreator(IConnector connector) : base(connector) { }

        public override void CreateMapping(
            EthernetIpConnection connection,
            ref long lLastInputChannel,
            ref long lLastOutputChannel)
        {
            // The offline ID keeps the channel's offset but moves it to another range, e.g.
            // 0x10010002 becomes 0x10030002. It is computed before the counter is incremented.
            long lInputChannelOffline = 0x10030000L + (lLastInputChannel - 0x10010000L);
            long lOutputChannelOffline = 0x10040000L + (lLastOutputChannel - 0x10020000L);
            string stIecType;
            string stName;
            ChannelType chType;
            if (connection.ToSize > 0)
            {
                chType = ChannelType.Input;
                // For example, ToSize 4 gives "std:ARRAY [0..3] OF BYTE".
                stIecType = "std:ARRAY [0.." + (connection.ToSize - 1) + "] OF " + ArrayBaseType;
            }
            else
            {
                // With size zero the parameter is still created, as a single base-type value with
                // no channel type.
                chType = ChannelType.None;
                stIecType = "std:" + ArrayBaseType;
            }

            // The name counts from the low 16 bits plus one, so 0x10010000 gives "Input1".
            stName = "Input" + ((lLastInputChannel & 0xffff) + 1);
            AddParameter(lLastInputChannel, stIecType, stName, chType, AccessRight.ReadWrite, connection);
            lLastInputChannel++;
            AddParameter(lInputChannelOffline, stIecType, stName, ChannelType.None,
                AccessRight.None, connection);

            if (connection.OtSize > 0)
            {
                chType = ChannelType.Output;
                stIecType = "std:ARRAY [0.." + (connection.OtSize - 1) + "] OF " + ArrayBaseType;
            }
            else
            {
                chType = ChannelType.None;
                stIecType = "std:" + ArrayBaseType;
            }

            stName = "Output" + ((lLastOutputChannel & 0xffff) + 1);
            AddParameter(lLastOutputChannel, stIecType, stName, chType, AccessRight.ReadWrite, connection);
            lLastOutputChannel++;
            AddParameter(lOutputChannelOffline, stIecType, stName, ChannelType.None,
                AccessRight.None, connection);
        }
    }
}
