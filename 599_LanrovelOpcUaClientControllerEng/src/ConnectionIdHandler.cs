/*
 * Parses a connection id string into an ip address, a session purpose and, for ids starting with
 * "IPC:", a gateway flag, a field bus adapter and a device number. All parsing happens once in the
 * constructor and fills get-only properties; only Purpose can be changed afterwards. The static
 * GetSessionIp pulls out just the ip without building an instance, using a looser prefix check.
 */
using System;
using System.Globalization;
using System.Linq;

namespace Lanrovel.OpcUaClient.ControllerEngineeringInterface
{
    public class ConnectionIdHandler
    {
        /// <summary>
        /// indicates if string is valid
        /// </summary>
        public bool Valid { get; }

        /// <summary>
        /// Extracted ip address
        /// </summary>
        public string Ip { get; }

        /// <summary>
        /// Indicated if device connected to ip gateway
        /// </summary>
        public bool IsGatewayConnection { get; }

        /// <summary>
        /// Number of device e.g 4 off ECAT1.Dev4
        /// </summary>
        public uint UnderlayingdeviceAddress { get; }

        /// <summary>
        /// Field bus
        /// </summary>
        public FiledBusApapter FieldBusApapter { get; }

        public SessionPurpose Purpose { get; set; }

        public ConnectionIdHandler(string connectionId)
        {
            // A null or empty id leaves Valid false, Purpose None and every other property at its
            // default.
            if (string.IsNullOrEmpty(connectionId))
            {
                Valid = false;
                Purpose = SessionPurpose.None;
                return;
            }

            if (connectionId.StartsWith("IPC:", StringComparison.InvariantCultureIgnoreCase))
            {
                IsGatewayConnection = true;
                Purpose = SessionPurpose.Ecat;
                // The four characters of "IPC:" are stripped, and empty segments are dropped, so
                // "a..b" gives two tokens.
                var tokens = connectionId.Substring(4).Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries);

                // Any token count other than 3 or 4 returns with Valid still false, even though
                // the gateway flag and Ecat purpose are already set.
                switch (tokens.Length)
                {
                    case 3:
                    case 4:
                        {
                            // Underscores in the first token stand for dots, so "a_b_c_d" becomes
                            // "a.b.c.d".
                            Ip = tokens[0].Replace('_', '.');

                            if (tokens[1].ToUpper() == "ECAT")
                            {
                                string devToken;
                                string ecatToken;

                                // With three tokens the bus and device share the last token,
                                // joined by an underscore as in "ecat1_dev4"; with four they
                                // arrive as separate tokens.
                                if (tokens.Length == 3)
                                {
                                    var include33 = tokens[2].Split(new[] {'_'}, StringSplitOptions.RemoveEmptyEntries);
                                    ecatToken = include33[0];
                                    devToken = include33[1];
                                }
                                else
                                {
                                    ecatToken = tokens[2];
                                    devToken = tokens[3];
                                }

                                switch (ecatToken.ToLower())
                                {
                                    case "ecat1":
                                        FieldBusApapter = FiledBusApapter.ECT1;
                                        break;
                                    case "ecat2":
                                        FieldBusApapter = FiledBusApapter.ECT2;
                                        break;
                                    // An unknown bus name still counts as valid but clears the
                                    // gateway flag, leaving the adapter and device number at their
                                    // defaults.
                                    default:
                                        Valid = true;
                                        IsGatewayConnection = false;
                                        return;
                                }

                                // The "dev" prefix is matched in any case, so "Dev4" leaves "4".
                                if (devToken.StartsWith("dev", StringComparison.InvariantCultureIgnoreCase))
                                    devToken = devToken.Substring(3);


                                {
                                    // A remainder that is not a number leaves the device address
                                    // at 0, yet Valid still becomes true.
                                    if (
                                        uint.TryParse(devToken, NumberStyles.Integer, CultureInfo.InvariantCulture,
                                            out var devNr))
                                        UnderlayingdeviceAddress = devNr;
                                }
                                Valid = true;
                                break;
                            }
                            // Reached when the second token is not "ECAT": the ip is kept, but the
                            // gateway flag is cleared and Purpose stays Ecat.
                            Valid = true;
                            IsGatewayConnection = false;
                            return;
                        }
                    default:
                        {
                            return;
                        }
                }

            }
            else
            {
                // An id without the prefix is taken to be the device address itself and used
                // unchanged as Ip.
                Valid = true;
                Purpose = SessionPurpose.Device;
                IsGatewayConnection = false;
                Ip = connectionId;
            }
        }

        /// <summary>
        /// Returns the ip of a session as
        /// "a.b.c.d"
        /// independent if it's to the ip gateway or the device itself
        /// </summary>
        /// <param name="connectionId"></param>
        /// <returns></returns>
        public static string GetSessionIp(string connectionId)
        {
            if (string.IsNullOrEmpty(connectionId)) return string.Empty;
            // This check is case-sensitive and does not need the colon, unlike the constructor's.
            if (connectionId.StartsWith("IPC"))
            {
                // Splitting on both '.' and ':' puts the encoded ip at index 1:
                // "IPC:a_b_c_d.ECAT.ecat1_dev4" gives "a.b.c.d".
                var splitted = connectionId.Split('.', ':');

                if (splitted.Any())
                    return splitted[1].Replace('_', '.');
            }
            return connectionId;
        }
    }
}
