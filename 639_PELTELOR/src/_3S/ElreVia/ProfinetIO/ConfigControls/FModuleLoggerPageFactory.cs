/*
 * Builds a logger page filter for a connector whose ModuleType is 87, so that the page shows only
 * entries from components 7937 and 7938 that belong to one driver instance. The factory follows
 * the connector's physical logical device to its single mapped parent device. It checks that this
 * device has exactly one connector, of ModuleType 151, and reads host parameter 0x70000018 from
 * it. The first comma-separated number in that value becomes the driver instance kept by
 * LoggerPageFilterFModule. If any condition fails or any step throws, no filter is created and
 * null is returned.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using _3S.ElreVia.SafetyEditor;

namespace _3S.ElreVia.ProfinetIO.ConfigControls
{
    [TypeGuid("{09678C37-3C74-46EB-A861-8BA1ADDB7CF0}")]
    public class FModuleLoggerPageFactory : ILoggerPageFilterFactory
    {
        public ILoggerPageFilter CreateLoggerPageFilter(IConnector connector)
        {
            if (connector.ModuleType == 87) // Debugger Connector
            {
                // Any exception in the lookup chain or the number conversion is swallowed, and
                // control falls through to return null.
                try
                {
                    uint fModuleApplicationAndGlobalSafetyIDIndex = 0x70000018u;

                    // get me device
                    IDeviceObject deviceObject = connector.GetDeviceObject();
                    ILogicalDevice module = deviceObject as ILogicalDevice;
                    if (module != null && module.IsPhysical)
                    {
                        // Exactly one mapped device is required; with zero or several, no filter
                        // is made.
                        if (module.MappedDevices.Count == 1)
                        {
                            Guid parentPnDeviceGuid = module.MappedDevices[0].GetMappedDevice;
                            if (parentPnDeviceGuid != Guid.Empty)
                            {
                                // get parent "PN-Device"
                                int projectHandle = deviceObject.MetaObject.ProjectHandle;
                                IObject parentPnDevice = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, parentPnDeviceGuid).Object;
                                if (parentPnDevice is IDeviceObject dparentPnDevice)
                                {
                                    // Exactly one connector is required, and its ModuleType must
                                    // be 151, before the parameter is read.
                                    if (dparentPnDevice.Connectors.Count == 1 && dparentPnDevice.Connectors[0].ModuleType == 151)
                                    {
                                        IConnector cparentPnDevice = dparentPnDevice.Connectors[0];

                                        if (cparentPnDevice.HostParameterSet.Contains(fModuleApplicationAndGlobalSafetyIDIndex))
                                        {
                                            uint driverInstance = 0xFFFF;
                                            IParameter param = cparentPnDevice.HostParameterSet.GetParameter(fModuleApplicationAndGlobalSafetyIDIndex);
                                            if (param != null)
                                            {
                                                // GetParameter
                                                string value = param.Value;
                                                // The brackets are stripped separately, so a value
                                                // with only one of them still parses, for example
                                                // "[12,345]" becomes "12,345".
                                                if (value.StartsWith("["))
                                                {
                                                    value = value.Substring(1);
                                                }

                                                if (value.EndsWith("]"))
                                                {
                                                    value = value.Substring(0, value.Length - 1);
                                                }

                                                // Split returns the whole string when there is no
                                                // comma, so "12" and "12,345" both yield "12". An
                                                // empty or non-numeric part makes Convert.ToUInt32
                                                // throw, which the catch turns into null.
                                                string applID = value.Split(',')[0];
                                                driverInstance = Convert.ToUInt32(applID);
                                                return new LoggerPageFilterFModule(driverInstance);
                                            }   // end if IParameter is not null
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch
                { }
            }

            // Reached for a connector with any other ModuleType and for every lookup that fails.
            return null;
        }
    }

    /// <summary>
    /// Filter for FModule Logger Entries
    /// </summary>
    public class LoggerPageFilterFModule : ILoggerPageFilter
    {
        /// <summary>
        /// Set once by the factory and compared against each entry's ErrorID.
        /// </summary>
        private uint _driverInstance;

        /// <summary>
        /// Not supported; instances are created by the factory.
        /// </summary>
        public LoggerPageFilterFModule()
        {
            // The public constructor always throws, so a usable filter only comes from the
            // internal constructor.
            throw new NotSupportedException("External instanciation is not supported!");
        }

        internal LoggerPageFilterFModule(uint driverInstance)
        {
            _driverInstance = driverInstance;
        }

        /// <summary>
        /// An entry is shown only when both conditions hold: its CmpID is 7937 or 7938, and its
        /// ErrorID equals the stored driver instance. Every other entry is hidden.
        /// </summary>
        public bool ShowLoggerEntry(ILoggerEntries loggerEntry)
        {
            if (loggerEntry.CmpID == 7937u || loggerEntry.CmpID == 7938u)
            {
                if (_driverInstance == loggerEntry.ErrorID)
                {
                    return true;
                }
            }

            return false;
        }
    }

}
