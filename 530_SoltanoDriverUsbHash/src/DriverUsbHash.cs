/*
 * Implements a WinUSB device driver on top of DriverCommon. Initialize loads the common
 * configuration once and sets the Initialized flag, which Scan and Connect check before doing
 * anything else; both return DrvNotInitialized until then. Scan lists devices under each interface
 * GUID in usbGuidList and returns connection strings made from the GUID and serial number. Connect
 * takes such a string and either raises the reference count of an existing link or creates,
 * connects and registers a new LinkUsbHash. DefaultConfig and Binaries supply default settings and
 * the binary version list used in logging.
 */
using System;
using System.Collections.Generic;
using Soltano.Driver.Common;
using Soltano.Driver.Contracts;
using Soltano.Logger.Contracts;
using MadWizard.WinUSBNet;
using LogCat = Soltano.Logger.Contracts.LogCat;

namespace Soltano.Driver.UsbHash
{
    /// <summary>
    /// What it does: DriverUsbHash
    /// </summary>
    public class DriverUsbHash: DriverCommon
    {
        // driver setup
        private const string LocalName               = "EASY USB";
        /// <summary>
        /// Used as the driver Id, set in the constructor.
        /// </summary>
        private const string ChannelGuid             = "{BEFE7F49-8639-4348-9156-5BD41CA3ED25}";

        /// <summary>
        /// Order matters: Scan applies the manufacturer check only to devices found under the entry
        /// at index 0.
        /// </summary>
        private readonly IReadOnlyList<string> usbGuidList = new List<string>
        {
            "{40EEA1EB-EF67-4D6A-AB0B-8BB588598704}",   // ECMR
            "{5261c465-171d-4943-909a-d71680585127}"    // Custom Workspace, Customer Tooling
        };

        /// <summary>
        /// Passed to InitializeCommon and also inserted as the MonitoringRefreshCycle default, so
        /// both places use the same value.
        /// </summary>
        private const int MonitoringRefreshCycleDefault = 200;   // [ms]


        public DriverUsbHash()
        {
            Name       = LocalName;
            Id         = ChannelGuid;
            LogMask    = LogCat.Gci | LogCat.Usb | LogCat.Registry;
        }

        public override DriverResult Initialize()
        {
            Log.RStd?.Std("enter", LogMask, LogCat.Enum);

            // A repeated call logs an error but still returns a success result, and the
            // configuration is not loaded a second time.
            if (Initialized)
            {
                Log.ROn?.Error("leave, driver already initialized", Name, LogMask, LogCat.Enum);
                return new DriverResult();
            }

            // Initialized is set only after this call, so Scan and Connect keep rejecting calls
            // until the common setup has run.
            InitializeCommon("Soltano.Driver.UsbHash.xml", MonitoringRefreshCycleDefault);

            /***************/
            /* initialized */
            /***************/
            Initialized = true;

            Log.RStd?.Std("leave", LogCat.Enum);

            return new DriverResult();
        }

        protected override void Binaries()
        {
            // driver binaries listed to log nsp list
            if (Log.OnReleased)
            {
                // Add driver Assembly
                Log.On(SoltanoDriverUsbHashInfo.Version(),              LogMask);

                // Add driver common Assembly
                Log.On(SoltanoDriverCommonInfo.Version(),               LogMask);

                // Add Contracts common Assemblies
                Log.On(SoltanoDriverContractsInfo.Version(),            LogMask);
                Log.On(Common.Gci.SoltanoDriverCommonGciInfo.Version(), LogMask);
                Log.On(Protocol.Gci.SoltanoProtocolGciInfo.Version(),   LogMask);
                Log.On(ErrorCodes.SoltanoErrorCodesInfo.Version(),      LogMask);
                Log.On(Service.Contracts.SoltanoServiceContractsInfo.Version(), LogMask);
            }
            // Unlike the Log.On calls above, these entries are added whether or not Log.OnReleased
            // is set.
            LogSvc.LogHeaderBinaryList("add", Name, SoltanoDriverUsbHashInfo.Version());
            LogSvc.LogHeaderBinaryList("add", Name, SoltanoDriverCommonInfo.Version());
            LogSvc.LogHeaderBinaryList("add", Name, Common.Gci.SoltanoDriverCommonGciInfo.Version());
            LogSvc.LogHeaderBinaryList("add", Name, SoltanoDriverContractsInfo.Version());
            LogSvc.LogHeaderBinaryList("add", Name, Protocol.Gci.SoltanoProtocolGciInfo.Version());
            LogSvc.LogHeaderBinaryList("add", Name, ErrorCodes.SoltanoErrorCodesInfo.Version());
            LogSvc.LogHeaderBinaryList("add", Name, Service.Contracts.SoltanoServiceContractsInfo.Version());

            if (SeparateDriverLogCreated)
            {
                LogLoggerBinaryVersions();
            }
        }


        public override DrvScanResult Scan(string configData)
        {
            Log.RStd?.Std("enter", configData, LogMask, LogCat.Enum);

            if (!Initialized)
            {
                Log.ROn?.Abort("driver not initialized", Name, (uint)DriverErrorCode.DrvNotInitialized, LogMask, LogCat.Enum);

                return new DrvScanResult((uint) DriverErrorCode.DrvNotInitialized);
            }

            List<string> usbConnectionStringsList = new List<string>();

            try
            {
                foreach (string deviceGuid in usbGuidList)
                {
                    // Returns information for every device exposing this interface GUID; an empty
                    // array just moves on to the next GUID.
                    var deviceInfo = USBDevice.GetDevices(deviceGuid);
                    Log.RNeop?.Neop(String.Format("Number of devices for GUID {0}: {1}", deviceGuid, deviceInfo.Length), LogMask);

                    if (deviceInfo.Length > 0)
                    {
                        foreach (USBDeviceInfo info in deviceInfo)
                        {
                            USBDevice device;

                            // get device
                            try
                            {
                                // A device that cannot be opened is logged and skipped, so one bad
                                // device does not stop the scan of the others.
                                device = new USBDevice(info);
                            }
                            catch (USBException exception)
                            {
                                Log.ROn?.Error("Error for device", deviceGuid, info.DevicePath, exception.ToString(), (uint)DriverErrorCode.NoDeviceFound, LogMask);
                                continue;
                            }

                            USBDeviceDescriptor descriptor = device.Descriptor;

                                // Devices under the first GUID are kept only if the descriptor
                                // exists and its manufacturer matches exactly; a skipped device is
                                // disposed before continue, so no handle stays open.
                                if (deviceGuid.Equals(usbGuidList[0]))
                                {
                                    if (descriptor == null || !string.Equals(descriptor.Manufacturer, "Lanrovel"))
                                    {
                                    Log.ROn?.Warn("Found non-Lanrovel WinUSB device. Device skipped.", descriptor?.Manufacturer, (uint) DriverErrorCode.WinUsbSkipped, LogMask, LogCat.Enum);
                                        device.Dispose();
                                        continue;
                                    }
                                }

                            // Example: GUID "{X}" with serial "A12" yields "{X}_A12", and a device
                            // without a serial yields "{X}_0". Two serial-less devices under one
                            // GUID therefore produce duplicate strings.
                            if (descriptor?.SerialNumber != null)
                            {
                                // Add Id parts (GUID + SerialNumber) to the resulting list
                                usbConnectionStringsList.Add(deviceGuid + "_" + descriptor.SerialNumber);   
                            }
                            else
                            {
                                usbConnectionStringsList.Add(deviceGuid + "_0");
                            }

                            // The device is opened only to read its descriptor; Scan keeps no
                            // device open after it returns.
                            device.Dispose();
                        }
                    }
                }

                // An empty result is reported as NoDeviceFound rather than as a successful scan
                // with an empty list.
                if (usbConnectionStringsList.Count == 0)
                {
                    Log.ROn?.Abort("No device found", (uint) DriverErrorCode.NoDeviceFound, LogMask);
                    return new DrvScanResult((uint) DriverErrorCode.NoDeviceFound);
                }

            }
            catch (USBException exception)
            {
                // A USBException escaping the loop, for example from GetDevices, discards any
                // strings already collected.
                Log.ROn?.Error("No device", exception.ToString(), (uint)DriverErrorCode.NoDeviceFound, LogMask);
                return new DrvScanResult((uint)DriverErrorCode.NoDeviceFound);
            }

            /******************/
            /* core of method */
            /******************/
            Log.RStd?.Std("leave", usbConnectionStringsList.Count, LogMask, LogCat.Enum);
            return new DrvScanResult(usbConnectionStringsList);
        }


        public override DriverResult Connect(string connection, string configData = "")
        {
            Log.RNeop?.Neop("enter", connection, ConnectionCnt, LogMask, LogCat.Enum);

            if (!Initialized)
            {
                Log.ROn?.Abort("driver not initialized", Name, (uint)DriverErrorCode.DrvNotInitialized, LogMask, LogCat.Enum);
                return new DriverResult((uint)DriverErrorCode.DrvNotInitialized);
            }

            // precheck connect, connection already exist
            if (IsConnectionInLinkManagement(connection))
            {
                // For a known connection only the link's reference count rises; no new link is
                // built and ConnectionCnt stays the same.
                IncreaseConnectionsReferenceCnt(connection);
                Log.RStd?.Std("leave, already connected", connection, ConnectionCnt, LinkManagement[connection].ReferenceCnt, LogMask, LogCat.Enum);
                return new DriverResult();
            }

            // create connection instance
            LinkUsbHash linkUsbHash = new LinkUsbHash(this, connection, ConfigData, Log);

            // connect with autoconnect
            DriverResult driverResult = linkUsbHash.Connect(false);

            // On failure the half-built link is disconnected and never added to LinkManagement, so
            // a later Connect with the same string starts fresh.
            if (driverResult.Failed)
            {

                Log.ROn?.Abort("connect failed, disconnect", connection, driverResult.ErrorCode, LogMask, LogCat.Enum);
                // rollback
                (linkUsbHash).Disconnect();

                return driverResult;
            }

            // add connection with link to the management
            AddConnectionToLinkManagement(connection, linkUsbHash);

            // Counts distinct links, not references, because repeated connects return before
            // reaching this line.
            ConnectionCnt++;

            /******************/
            /* core of method */
            /******************/
            Log.RStd?.Std("leave", connection, ConnectionCnt, linkUsbHash.ReferenceCnt, LogMask, LogCat.Enum);

            return new DriverResult();
        }


        protected override void DefaultConfig()
        {
            // Timeout and cycle values are strings in milliseconds.
            InsertDefaultConfigItem("TxTimeout", "1000");
            // value for normal gci communication
            InsertDefaultConfigItem("RxTimeout", "1000");
            // value for GCI communication with longer expectet responses
            InsertDefaultConfigItem("RxTimeoutGCI", "10000");
            // Time to block GCI messages if an communication error has occurred, at least scan has to been called meanwhile 
            InsertDefaultConfigItem("BlacklistCycle", "5000");
            // Connections timeout till disconnected
            InsertDefaultConfigItem("DisconnectTimeout", "2000");
            // monitor connections interval inac ms
            InsertDefaultConfigItem("MonitoringRefreshCycle", MonitoringRefreshCycleDefault.ToString());
            // Send a GCI keep alive message every n second if there is no communication with the device anymore
            InsertDefaultConfigItem("UseGciKeepAlive", "1");
            // Interval in milliseconds between keep-alive messages when UseGciKeepAlive is "1".
            InsertDefaultConfigItem("GciKeepAliveCycle", "5000");
        }
    }
}
