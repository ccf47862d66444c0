/*
 * Turns a connection identifier into a short address for display, for diagnosis, Ethernet, CAN,
 * controller, EtherCAT gateway, CAN gateway and ADS identifiers. GetDisplayAddressPath tries one
 * private parser per form in a fixed order. Each parser matches its prefix with a regular
 * expression and either returns the formatted address or null so that the next parser is tried.
 * The class holds no state; only the Ethernet parser reads application settings.
 */
using Lanrovel.Engineering;
using System;
using System.Configuration;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Lanrovel.Implementations.ConnectionManager
{
    internal class AddressPathConverter
    {
        /// <summary>
        /// The first parser that returns non-null wins, so a form checked earlier takes precedence.
        /// A null connectionId makes the first Regex.Match throw ArgumentNullException.
        /// </summary>
        public string GetDisplayAddressPath(string connectionId)
        {
            var ddCmp = GetDiagnosisAddressPath(connectionId);
            if (ddCmp != null)
                return ddCmp;

            var ethernet = GetEthernetAddressPath(connectionId);
            if (ethernet != null)
                return ethernet;

            var can = GetCanAddressPath(connectionId);
            if (can != null)
                return can;

            var controller = GetControllerAddressPath(connectionId);
            if (controller != null)
                return controller;

            var ecatGw = GetGatewayEthercatAddressPath(connectionId);
            if (ecatGw != null)
                return ecatGw;

            var canGw = GetGatewayCanAddressPath(connectionId);
            if (canGw != null)
                return canGw;
            
            var adsGw = GetAdsGatewayAddressPath(connectionId);
            if (adsGw != null)
                return adsGw;

            // If no parser recognises the identifier, it is shown unchanged.
            return connectionId;
        }

        /// <summary>
        /// Tries numeric hardware ids, then ids starting with L, and finally any DDCMP identifier,
        /// which shows as "-".
        /// </summary>
        private string GetDiagnosisAddressPath(string connectionId)
        {
            var re = new Regex(@"DDCMP:/HW-\d+:/");
            var match = re.Match(connectionId);
            if (match.Success)
            {
                // Example: "DDCMP:/HW-12:/" gives "12", and "DDCMP:/HW-Lab:/" gives "Lab" through
                // the second pattern.
                return match.Value.Replace("DDCMP:/HW-", "").Replace(":/", "");
            }

            var reL = new Regex(@"DDCMP:/HW-L\w+:/");
            match = reL.Match(connectionId);
            if (match.Success)
            {
                return match.Value.Replace("DDCMP:/HW-", "").Replace(":/", "");
            }

            var reDefault = new Regex(@"DDCMP:/");
            if (reDefault.IsMatch(connectionId))
            {
                return "-";
            }

            return null;
        }

        private string GetEthernetAddressPath(string connectionId)
        {
            var re = new Regex(@"EPL:/\d{1,3}_\d{1,3}_\d{1,3}_\d{1,3}/(?<port>\d+)?/?");
            var match = re.Match(connectionId);
            if (match.Success)
            {
                var displayAddress = match.Value.Replace("EPL:/", "");
                displayAddress = displayAddress.Replace('_', '.');
                displayAddress = displayAddress.Replace("/", "");
                if (match.Groups["port"].Success
                    && !String.IsNullOrEmpty(match.Groups["port"].Value)
                    && Int32.TryParse(match.Groups["port"].Value, out int port))
                {
                    // The default offset of 30000 is replaced by the ECATConnectionPortOffset app
                    // setting only when that setting parses as an integer.
                    int ecatConnectionPortOffset = 30000;
                    if (!String.IsNullOrEmpty(ConfigurationManager.AppSettings["ECATConnectionPortOffset"])
                        && Int32.TryParse(ConfigurationManager.AppSettings["ECATConnectionPortOffset"], out int ecatPortOffset))
                    {
                        ecatConnectionPortOffset = ecatPortOffset;
                    }
                    displayAddress = displayAddress.Replace(port.ToString(CultureInfo.InvariantCulture), "");
                    displayAddress = string.Format(CultureInfo.InvariantCulture, "{0} - ECAT - {1}", displayAddress, port - ecatConnectionPortOffset);
                }
                return displayAddress;
            }
            return null;
        }

        private string GetCanAddressPath(string connectionId)
        {
            // The line-and-device form is tried first, because "can:/dev7/" has no digits after
            // "can:/" and falls through to the device-only pattern below.
            var re = new Regex(@"can:/\d+/dev\d+/");
            var match = re.Match(connectionId);
            if (match.Success)
            {
                var reDev = new Regex(@"\d+");

                var devMatch = reDev.Match(match.Value);
                if (!devMatch.Success)
                {
                    return match.Value;
                }
                if (!Int32.TryParse(devMatch.Value, out int lineId))
                {
                    return devMatch.Value;
                }

                // The first run of digits is the line id and the next is the device id.
                devMatch = devMatch.NextMatch();

                if (!Int32.TryParse(devMatch.Value, out int deviceId))
                {
                    return devMatch.Value;
                }

                // Example: "can:/2/dev5/" gives "005", then the localized Adapter text, then "2".
                // The device id is padded to three digits.
                return String.Format(CultureSettings.RegionalSettings, "{0:D3} {1} {2}", deviceId, Properties.Resources.Adapter, lineId);
            }

            var re2 = new Regex(@"can:/dev\d+/");
            match = re2.Match(connectionId);
            if (match.Success)
            {
                var reDev = new Regex(@"\d+");

                var devMatch = reDev.Match(match.Value);
                if (!devMatch.Success)
                {
                    return match.Value;
                }
                if (!Int32.TryParse(devMatch.Value, out int deviceId))
                {
                    return devMatch.Value;
                }

                // Example: "can:/dev7/" gives "007".
                return String.Format(CultureSettings.RegionalSettings, "{0:D3}", deviceId);
            }
            return null;
        }

        private string GetControllerAddressPath(string connectionId)
        {
            var re = new Regex(@"IPC:\d+_\d+_\d+_\d+.DM.");
            Match match = re.Match(connectionId);
            if (match.Success)
            {
                // Counting every run of digits in the matched address assumes exactly four numbers,
                // and int.Parse throws on a run too large for Int32.
                object[] values = new object[4];

                int count = 0;
                Regex r = new Regex(@"\d+");
                foreach (Match m in r.Matches(match.Value))
                {
                    values[count] = int.Parse(m.Value);
                    ++count;
                }

                return String.Format(CultureSettings.RegionalSettings, "{0}.{1}.{2}.{3}", values);
            }
            return null;
        }

        private string GetGatewayEthercatAddressPath(string connectionId)
        {
            var re = new Regex(@"IPC:\d+_\d+_\d+_\d+.ECAT.ecat\d+.dev\d+.");
            Match match = re.Match(connectionId);
            if (match.Success)
            {
                // The six runs of digits are the four address parts, the ecat number and the dev
                // number, in that order.
                object[] values = new object[6];

                int count = 0;
                Regex r = new Regex(@"\d+");
                foreach (Match m in r.Matches(match.Value))
                {
                    values[count] = int.Parse(m.Value);
                    ++count;
                }


                return String.Format(CultureSettings.RegionalSettings, "{0}.{1}.{2}.{3}/ECAT{4}/{5}", values);
            }
            return null;
        }

        private string GetGatewayCanAddressPath(string connectionId)
        {
            var re = new Regex(@"IPC:\d+_\d+_\d+_\d+.CAN.can\d+.dev\d+.");
            Match match = re.Match(connectionId);
            if (match.Success)
            {
                object[] values = new object[6];

                int count = 0;
                Regex r = new Regex(@"\d+");
                foreach (Match m in r.Matches(match.Value))
                {
                    values[count] = int.Parse(m.Value);
                    ++count;
                }

                return String.Format(CultureSettings.RegionalSettings, "{0}.{1}.{2}.{3}/CAN{4}/{5}", values);
            }
            return null;
        }

        private string GetAdsGatewayAddressPath(string connectionId)
        {
            var re = new Regex(@"ADS:/");
            if (re.Match(connectionId).Success)
            {
                // Every occurrence of "ADS:/" is removed and the rest of the identifier is kept as
                // it is.
                return connectionId.Replace("ADS:/", "");
            }
            return null;
        }
    }
}
