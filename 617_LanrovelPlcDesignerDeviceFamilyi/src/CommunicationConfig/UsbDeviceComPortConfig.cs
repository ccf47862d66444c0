/*
 * Finds USB serial devices whose hardware ID carries a fixed vendor and product ID, using WMI, and
 * makes the local gateway's COM port list match them. SetComPortGatewayConfiguration scans once
 * and then walks the online manager's gateways. It stops at the first gateway that passes
 * CheckLocalGateway and Connect and reads that gateway's configured ports. Depending on whether
 * devices and configured ports exist, it asks the user to retry, offers to clear the ports, or
 * passes both lists to CheckAndAddComPortForIsmCommunication. Every return after a successful
 * Connect calls Disconnect first.
 */
namespace Lanrovel.PlcDesigner.DeviceFamilyi5xx.Plugin.CommunicationConfig
{
    using PELTELOR.ElreVia.Core;
    using System.Collections.Generic;
    using System.Management;
    using Lanrovel.PlcDesigner.Essential.Contracts.Gateway;
    using System;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;

    internal class UsbDeviceComPortConfig
    {
        private const string UsbComDeviceVendorId = "VID_0B42";
        private const string UsbComDeviceProductId = "PID_01F6";
        private const int DefaultBaudrate = 115200;

        /// <summary>
        /// Connect and Disconnect in SetComPortGatewayConfiguration change this object's state, and
        /// every port read or write happens between those two calls.
        /// </summary>
        private ILocalGatewayConfig localGatewayConfig;

        public UsbDeviceComPortConfig(ILocalGatewayConfig localGatewayConfig)
        {            
            this.localGatewayConfig = localGatewayConfig;
        }

        internal void SetComPortGatewayConfiguration()
        {
            // The scan runs once, before the loop, and is reused for each gateway; it is repeated
            // only when the user picks Retry.
            var comPortsToFind = GetComPortsFromDeviceManagerForIsmCommunication();

            foreach (var gateWay in APEnvironment.OnlineMgr.GetGateways())
            {
                System.Net.IPAddress ipAddress;
                ushort port;

                // Because of the short-circuit, Connect runs only when CheckLocalGateway succeeds,
                // and it uses the address and port that call filled in.
                if (localGatewayConfig.CheckLocalGateway(out ipAddress, out port, gateWay) &&
                    localGatewayConfig.Connect(gateWay, ipAddress, port))
                {
                    var configuredComPorts = localGatewayConfig.GetAllComPorts();
                    // There are three cases: no device and no configured ports leads to a retry
                    // prompt; no device but configured ports leads to a dialog that can delete
                    // them; found devices are compared with the configured ports.
                    if (comPortsToFind == null || comPortsToFind.Length == 0)
                    {
                        if (configuredComPorts == null || configuredComPorts.Length == 0)
                        {
                            // The loop ends only when a rescan finds a device or the user chooses
                            // anything but Retry, which is not the default.
                            while (comPortsToFind == null || comPortsToFind.Length == 0)
                            {
                                var result1 = APEnvironment.Engine.MessageService.Prompt
                                (
                                    ResourceGateway.NoComPortsFound,
                                    PromptChoice.RetryCancel,
                                    PromptResult.Cancel
                                );

                                if (result1 != PromptResult.Retry)
                                {
                                    localGatewayConfig.Disconnect();
                                    return;
                                }

                                comPortsToFind = GetComPortsFromDeviceManagerForIsmCommunication();
                            }

                            // The configured list is null or empty here, so each found port counts
                            // as missing and the user is always asked to apply.
                            CheckAndAddComPortForIsmCommunication(comPortsToFind, configuredComPorts);
                        }
                        else
                        {
                            while (comPortsToFind == null || comPortsToFind.Length == 0)
                            {
                                // Yes clears every configured port, Cancel and any other result
                                // just disconnect, and Retry rescans; a rescan that still finds
                                // nothing shows the dialog again.
                                ComPortConfigNoPortsFoundDialog noPortsFoundDialog = new ComPortConfigNoPortsFoundDialog();
                                switch (noPortsFoundDialog.ShowDialog())
                                {
                                    case DialogResult.Yes:
                                        localGatewayConfig.DeleteAllComPorts();
                                        localGatewayConfig.Disconnect();
                                        ComPortConfigDialog configDialog = new ComPortConfigDialog();
                                        configDialog.ShowDialog();
                                        return;
                                    case DialogResult.Cancel:
                                        localGatewayConfig.Disconnect();
                                        return;
                                    case DialogResult.Retry:
                                        comPortsToFind = GetComPortsFromDeviceManagerForIsmCommunication();
                                        if (comPortsToFind != null && comPortsToFind.Length > 0)
                                        {
                                            CheckAndAddComPortForIsmCommunication(comPortsToFind, configuredComPorts);
                                            localGatewayConfig.Disconnect();
                                            return;
                                        }
                                        // This break leaves only the switch, so the while loop
                                        // repeats.
                                        break;
                                    default:
                                        localGatewayConfig.Disconnect();
                                        return;
                                }
                            }
                        }
                    }
                    else
                    {
                        CheckAndAddComPortForIsmCommunication(comPortsToFind, configuredComPorts);
                    }
                    localGatewayConfig.Disconnect();
                    return;
                }
            }

            // This is reached only when no gateway passes both CheckLocalGateway and Connect,
            // which includes an empty gateway list.
            APEnvironment.Engine.MessageService.Prompt(ResourceGateway.NoLocalGatewayFound, PromptChoice.OK, PromptResult.OK);
        }

        /// <summary>
        /// Returns the COM numbers of matching devices, one per device, as an empty array rather
        /// than null when none match; for example, a caption "Serial Device (COM7)" yields 7.
        /// </summary>
        private int[] GetComPortsFromDeviceManagerForIsmCommunication()
        {
            List<int> comPorts = new List<int>();

            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_PnPEntity WHERE Caption like '%(COM%'"))
            {
                foreach (ManagementBaseObject device in searcher.Get())
                {
                    string[] hardwareIds = device["HardwareID"] as string[];
                    if (hardwareIds != null)
                    {
                        // The trailing "&" means a hardware ID must continue after the product ID;
                        // an ID that ends right at the product ID does not match.
                        string deviceHardwareIdl = "USB\\" + UsbComDeviceVendorId + "&" + UsbComDeviceProductId + "&";

                        foreach (string hardwareId in hardwareIds)
                        {
                            if (hardwareId.Contains(deviceHardwareIdl))
                            {
                                string caption = device["Caption"].ToString();
                                if (!string.IsNullOrWhiteSpace(caption))
                                {
                                    // Only the first "COM" followed by digits in the caption is
                                    // used.
                                    Match match = Regex.Match(caption, @"COM(\d+)");
                                    if (match.Success && int.TryParse(match.Groups[1].Value, out var comPort))
                                    {
                                        comPorts.Add(comPort);
                                        // Stops checking this device's remaining hardware IDs, so
                                        // each device adds its port only once.
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return comPorts.ToArray();
        }

        /// <summary>
        /// A change is needed when any found port is missing from the configured list or is
        /// configured with a baud rate other than DefaultBaudrate. For example, found {3,5} and
        /// configured {3 at 115200} gives missing port 5, so the user is prompted.
        /// </summary>
        private void CheckAndAddComPortForIsmCommunication(int[] foundedComPorts, ComPort[] allConfiguerdComPorts)
        {
            if (allConfiguerdComPorts == null)
            {
                allConfiguerdComPorts = new ComPort[0];
            }

            bool isConfigurationChangeNecessary = false;
            foreach (int port in foundedComPorts)
            {
                bool found = false;
                foreach (ComPort comPort in allConfiguerdComPorts)
                {
                    if (comPort.Port == port)
                    {
                        // A wrong baud rate leaves found false, but it sets the change flag
                        // directly, which has the same effect.
                        if (comPort.Baudrate != DefaultBaudrate)
                        {
                            isConfigurationChangeNecessary = true;
                            break;
                        }
                        found = true;
                        break;
                    }
                }

                if (!found)
                {
                    isConfigurationChangeNecessary = true;
                }

                if (isConfigurationChangeNecessary)
                {
                    break;
                }
            }

            // Even when every found port is configured correctly, a count mismatch still counts as
            // a change. For example, found {3} and configured {3 at 115200, 4 at 9600} gives
            // lengths 1 and 2, so the user is prompted.
            if (!isConfigurationChangeNecessary && foundedComPorts.Length == allConfiguerdComPorts.Length)
            {
                APEnvironment.Engine.MessageService.Prompt
                (
                    ResourceGateway.NoChangedConfiguration,
                    PromptChoice.OK,
                    PromptResult.OK
                );
                return;
            }

            // The message depends on whether one port or several were found; Yes is the default
            // answer.
            var result = APEnvironment.Engine.MessageService.Prompt
                (
                    foundedComPorts.Length == 1 ? ResourceGateway.OneComPortFound : ResourceGateway.SeveralComPortsFound,
                    PromptChoice.YesNo,
                    PromptResult.Yes
                );

            if (result == PromptResult.No)
            {
                return;
            }

            // Replaces the whole list rather than patching it; every found port is re-added at
            // DefaultBaudrate before the configuration dialog opens.
            localGatewayConfig.DeleteAllComPorts();
            foreach (int port in foundedComPorts)
            {
                localGatewayConfig.AddComPort(port, DefaultBaudrate);
            }

            ComPortConfigDialog dialog = new ComPortConfigDialog();
            dialog.ShowDialog();
        }
    }
}
