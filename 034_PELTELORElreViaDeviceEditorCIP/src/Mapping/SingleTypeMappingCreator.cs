/*
 * Creates I/O channel parameters for one connection by cutting its producing and consuming byte
 * counts into fixed-size channels. In BYTE mode, input bytes become word channels two at a time
 * unless the connector's generic device options ask for byte channels only; otherwise they become
 * byte channels. Output bytes always become one byte channel each. The caller's channel counters
 * advance by reference, so mappings of successive connections continue the numbering.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP;
using PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP.GenericModule;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCIP.Mapping
{
    public class SingleTypeMappingCreator : BaseMappingCreator
    {
        public ChannelMappingType MappingType { get; set; } = ChannelMappingType.BYTE;
        /// <summary>
        /// Initializes a new instance of the <see cref="SingleTypeMappingCreator"/> class.
        /// </summary>
        /// <param name="connector">The connector.</param>
        public SingleTypeMappingCreator(IConnector connector) : base(connector)
        {
        }

        /// <summary>
        /// Creates the mapping.
        /// </summary>
        /// <param name="connection">The connection.</param>
        /// <param name="lLastInputChannel">The l last input channel.</param>
        /// <param name="lLastOutputChannel">The l last output channel.</param>
        public override void CreateMapping(EthernetIpConnection connection, ref long lLastInputChannel, ref long lLastOutputChannel)
        {
            string channelName;
            string type;
            GenericDeviceOptions options = new GenericDeviceOptions();
            options.ReadGenericeDeviceOptions(Connector);

            //add input parameters
            for (int i = 0; i < connection.ToSize;)
            {
                // The visible number is the low 16 bits of the counter plus one, so a counter of
                // 0x10003 gives "Input4".
                channelName = "Input" + (((lLastInputChannel & 0xffff) + 1).ToString());
                if (MappingType == ChannelMappingType.BYTE)
                {
                    // A word is used while at least two bytes remain; a size of 5 yields words at
                    // 0 and 2 and a byte at 4, three channels in all.
                    if ((i <= (connection.ToSize - 2)) && (connection.ToSize >= 2) && (!options.OnlyByteChannels))
                    {
                        type = "localTypes:TBitFieldWord";
                        i += 2;
                    }
                    else
                    {
                        type = "localTypes:TBitFieldByte";
                        i++;
                    }
                }
                else
                {
                    type = "localTypes:TBitFieldByte";
                    i++;
                }

                AddParameter(lLastInputChannel, type, channelName, ChannelType.Input, AccessRight.ReadWrite, connection);
                lLastInputChannel++;
            }

            //add output parameters
            for (int i = 0; i < connection.OtSize; i++)
            {
                channelName = "Output" + (((lLastOutputChannel & 0xffff) + 1).ToString());
                type = "localTypes:TBitFieldByte";
                AddParameter(lLastOutputChannel, type, channelName, ChannelType.Output, AccessRight.ReadWrite, connection);
                lLastOutputChannel++;
            }
        }
    }
}
