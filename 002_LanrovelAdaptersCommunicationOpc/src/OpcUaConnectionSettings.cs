/*
 * Turns a connection id or a device scan result into a gateway flag, a server IP and, for gateway
 * connections, an underlying interface name and device address, and rebuilds an id string from
 * those parts. OpcUaConnection connects to ServerUrlIp and uses ConnectionId as its connection and
 * session id. All properties are set only in the constructors.
 */
using System;
using System.Globalization;

namespace Lanrovel.Adapters.Communication.OpcUa
{
    /// <summary>
    /// Represents the connection settings of the opc ua.
    /// </summary>
    public class OpcUaConnectionSettings
    {
        /// <summary>
        /// Gtateway or device
        /// </summary>
        public bool IsGatewayConnection { get; }

        /// <summary>
        /// Gets ConnectionSettings.Url
        /// IP of the server/device
        /// </summary>
        public string ServerUrlIp { get; }

        /// <summary>
        /// IP of the server/gateway e.g. ENPT192_168_1_201
        /// </summary>
        public string UnderlayingInterface { get; }

        /// <summary>
        /// Address of the Device e.g. 5 for PLC5
        /// </summary>
        public uint UnderlayingAddress { get; }

        /// <summary>
        /// Get the ID of this connection
        /// Url = EPT_1.LanrovelController
        /// Url = IPC:192_168_1_41.ECAT.ENIP.dev2
        /// </summary>
        public string ConnectionId
        {
            get
            {
                // A gateway id is rebuilt from its parts, so the interface comes back lower-cased:
                // "IPC:192_168_1_41.ECAT.ENIP.dev2" yields "IPC:192_168_1_41.ECAT.enip.dev2".
                if (this.IsGatewayConnection)
                {
                    return $"IPC:{this.ServerUrlIp.Replace('.', '_')}.ECAT.{this.UnderlayingInterface}.dev{this.UnderlayingAddress}";
                }

                // A device id is the plain IP, with no prefix.
                return this.ServerUrlIp;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OpcUaConnectionSettings" /> class.
        /// </summary>
        /// <param name="connectionId">connectionId</param>
        public OpcUaConnectionSettings(string connectionId)
        {
            if (connectionId.StartsWith("EPL:", StringComparison.InvariantCultureIgnoreCase))
            {
                this.IsGatewayConnection = false;
                this.ServerUrlIp = connectionId.Substring(4).Trim('/').Replace('_', '.');
                return;
            }

            if (connectionId.StartsWith("IPC:", StringComparison.InvariantCultureIgnoreCase))
            {
                this.IsGatewayConnection = true;
                //IPC:192_168_1_41.ECAT.ENIP.Dev2
                var splits = connectionId.Substring(4).Split(new[] {'.'}, StringSplitOptions.RemoveEmptyEntries);
                // Any other part count leaves ServerUrlIp null, UnderlayingInterface null and
                // UnderlayingAddress 0, while IsGatewayConnection stays true.
                if (splits.Length == 3 || splits.Length == 4)
                {
                    this.ServerUrlIp = splits[0].Replace('_', '.');
                    if (splits[1].ToUpper() == "ECAT")
                    {
                        string addr;
                        // The three-part form packs interface and address into one part: "ENIP_2"
                        // gives interface "enip" and address "2".
                        if (splits.Length == 3)
                        {
                            var underlaySplits = splits[2].Split(new[] {'_'}, StringSplitOptions.RemoveEmptyEntries);
                            if (underlaySplits.Length == 2)
                            {
                                this.UnderlayingInterface = underlaySplits[0].ToLower();
                                addr = underlaySplits[1];
                            }
                            else
                            {
                                /// ERROR
                                return;
                            }
                        }
                        else
                        {
                            this.UnderlayingInterface = splits[2].ToLower();
                            addr = splits[3];
                        }

                        // The "dev" prefix is optional, so "dev2" and "2" both give address 2.
                        if (addr.StartsWith("dev", StringComparison.InvariantCultureIgnoreCase))
                        {
                            addr = addr.Substring(3);
                        }

                        // If parsing fails, for example on "devX", the address stays 0 and no
                        // error is raised.
                        if( uint.TryParse(
                            addr,
                            NumberStyles.Integer,
                            CultureInfo.InvariantCulture,
                            out var underlayingAddrNumber))
                        {
                            this.UnderlayingAddress = underlayingAddrNumber;
                        }
                    }
                    else
                    {
                        /// ERROR
                        return;
                    }
                }
            }
            else
            {
                // Without a known prefix, the whole id is used as the server address.
                this.IsGatewayConnection = false;
                this.ServerUrlIp = connectionId;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OpcUaConnectionSettings" /> class.
        /// constructor for using a device scanresult
        /// </summary>
        /// <param name="isGatewayConnection"></param>
        /// <param name="scanResult"></param>
        public OpcUaConnectionSettings(bool isGatewayConnection, string scanResult)
        {
            this.IsGatewayConnection = isGatewayConnection;
            string[] splits = scanResult.Split('_');

            // With fewer than three parts, only IsGatewayConnection is set.
            if (splits.Length >= 3)
            {
                this.ServerUrlIp = splits[0];
                this.UnderlayingInterface = splits[1].ToLower();
                // This overload parses with the current culture, unlike the invariant culture used
                // by the other constructor.
                if (uint.TryParse(
                    splits[2],
                    out var underlayingAddrNumber))
                {
                    this.UnderlayingAddress = underlayingAddrNumber;
                }
            }
        }
    }
}
