/*
 * Decides whether the logger page shows entries for a netX EtherNet/IP connector, and if it does,
 * supplies the filter that picks out that connector's entries. CreateLoggerPageFilter first needs
 * the connector's netX-enabled host parameter to parse as true. A scanner then needs its own
 * show-logger parameter to be true, while a target reads that parameter from its parent scanner.
 * Each filter captures the module type and an offset instance number from the connector's module
 * address once, when it is built, and matches each log entry against them.
 */
using System;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;

namespace PELTELOR.ElreVia.DeviceEditorNetX
{
    [TypeGuid("{3ef062bb-82f5-4b7c-8b67-0379259d22bf}")]
    class EthernetIPNetXLoggerPage : ILoggerPageFilterFactory
    {

        #region ILoggerPageFilterFactory Members

        /// <summary>
        /// Returns null, meaning no filter, whenever a needed parameter is missing, fails to parse
        /// as a boolean or is false, and for any module type other than scanner or target.
        /// </summary>
        public ILoggerPageFilter CreateLoggerPageFilter(IConnector connector)
        {
            bool showLoggerEntry = false;
            if ((connector.HostParameterSet.Contains(NetXConstants.PARAMETER_NETX_ENABLED))
                && bool.TryParse(connector.HostParameterSet.GetParameter(NetXConstants.PARAMETER_NETX_ENABLED).Value, out showLoggerEntry) && showLoggerEntry)
            {
                // scanner
                if (connector.ModuleType == NetXConstants.NETXETHERNETIPSCANNER)
                {
                    showLoggerEntry = false;
                    if (connector.HostParameterSet.Contains(NetXConstants.SHOWLOGGERPAGE) &&
                        bool.TryParse(connector.HostParameterSet.GetParameter(NetXConstants.SHOWLOGGERPAGE).Value, out showLoggerEntry) &&
                        showLoggerEntry)
                    {
                        return new EtherNetIPNetXLoggerFilter(connector);
                    }

                }
                // target
                else if (connector.ModuleType == NetXConstants.NETXETHERNETIPTARGET)
                {
                    var isActivatedLoggerPage = false;
                    // A target has no switch of its own, so the scanner it sits under decides for
                    // its targets too.
                    var scanner = (connector as IIoProvider).Parent as IConnector;

                    if (scanner.HostParameterSet.Contains(NetXConstants.SHOWLOGGERPAGE) &&
                        bool.TryParse(scanner.HostParameterSet.GetParameter(NetXConstants.SHOWLOGGERPAGE).Value, out isActivatedLoggerPage) &&
                        isActivatedLoggerPage)
                    {
                        return new EtherNetIPNetXTargetLoggerFilter(connector);
                    }
                }
            }
            return null;
        }

        internal class EtherNetIPNetXLoggerFilter: ILoggerPageFilter
        {
            private readonly uint _uiInstance;
            private readonly uint _uiModuleType;

            public EtherNetIPNetXLoggerFilter(IConnector con)
            {
                var ioProvider = con as IIoProvider;
                ioProvider.GetModuleAddress(out _uiModuleType, out _uiInstance);
                // Scanner entries carry the instance offset by 20000, so instance 3 is matched
                // against ErrorID 20003.
                _uiInstance += 20000;  // 20000: Ethernet/IP Scanner 
            }

            /// <summary>
            /// All three conditions must hold. The module-type test repeats the one
            /// CreateLoggerPageFilter made before building this filter.
            /// </summary>
            public bool ShowLoggerEntry( ILoggerEntries loggerEntry)
            {
                if (loggerEntry.CmpID == NetXConstants.NETXETHERNETIP_COMPONENT && 
                    loggerEntry.ErrorID == _uiInstance &&
                    _uiModuleType == NetXConstants.NETXETHERNETIPSCANNER)
                {
                    return true;
                }
                return false;
            }

        }

        internal class EtherNetIPNetXTargetLoggerFilter : ILoggerPageFilter
        {
            private readonly uint _uiInstance;
            private readonly uint _uiModuleType;

            public EtherNetIPNetXTargetLoggerFilter(IConnector con)
            {
                var ioProvider = con as IIoProvider;
                ioProvider.GetModuleAddress(out _uiModuleType, out _uiInstance);
                // Targets use 10000 instead, so instance 3 matches ErrorID 10003, which keeps
                // target entries apart from scanner entries while instances stay below 10000.
                _uiInstance += 10000; // 10000: Ethernet/IP Target 
            }

            public bool ShowLoggerEntry(ILoggerEntries loggerEntry)
            {
                if (loggerEntry.CmpID == NetXConstants.NETXETHERNETIP_COMPONENT && 
                    loggerEntry.ErrorID == _uiInstance &&
                    _uiModuleType == NetXConstants.NETXETHERNETIPTARGET)
                {
                    return true;
                }
                return false;
            }

        }

        #endregion
    }
}
