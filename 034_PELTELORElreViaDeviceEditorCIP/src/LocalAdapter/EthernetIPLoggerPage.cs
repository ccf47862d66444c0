/*
 * Decides which logger entries appear on the logger page of an EtherNet/IP connector. The factory
 * hands out a filter only when host parameter 805306369 parses as true. That flag is taken from
 * the connector itself for module types 100 and 120, and from its parent connector for type 101;
 * every other case returns null. Each filter stores the connector's module address at construction
 * and matches entries by component ID and error ID.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCIP.LocalAdapter
{
    [TypeGuid("{3ef062bb-82f5-4b7c-8b67-0379259d44bf}")]
    class EthernetIPLoggerPage : ILoggerPageFilterFactory
    {
        public ILoggerPageFilter CreateLoggerPageFilter(IConnector connector)
        {
            if (connector.ModuleType == 100)
            {
                bool useCips = false;
                if (connector.HostParameterSet.Contains(805306369)
                    && bool.TryParse(connector.HostParameterSet.GetParameter(805306369).Value, out useCips) && useCips)
                {
                    return new EtherNetIPLoggerFilter(connector);
                }
            }
            else if (connector.ModuleType == 120)
            {
                bool useCipa = false;
                if (connector.HostParameterSet.Contains(805306369)
                    && bool.TryParse(connector.HostParameterSet.GetParameter(805306369).Value, out useCipa) && useCipa)
                {
                    return new EtherNetIPAdapterLoggerFilter(connector);
                }
            }
            else if (connector.ModuleType == 101)
            {
                bool useCips = false;
                // For type 101 the flag is read from the parent connector, while the filter is
                // still built from this connector's own address.
                var ipConnector = (connector as IIoProvider).Parent as IConnector;
                if (ipConnector.HostParameterSet.Contains(805306369)
                    && bool.TryParse(ipConnector.HostParameterSet.GetParameter(805306369).Value, out useCips) && useCips)
                {
                    return new EtherNetIPLoggerFilter(connector);
                }
            }

            return null;
        }

        internal class EtherNetIPLoggerFilter : ILoggerPageFilter
        {
            private readonly uint _uiInstance;
            private readonly uint _uiModuleType;

            public EtherNetIPLoggerFilter(IConnector con)
            {
                (con as IIoProvider).GetModuleAddress(out _uiModuleType, out _uiInstance);
            }

            /// <summary>
            /// Both branches need CmpID 0x1014. A type-101 filter shows an entry only when ErrorID
            /// / 0x80000000 is 1 and the remainder equals the instance: ErrorID 0x80000003 gives
            /// quotient 1 and remainder 3, so instance 3 shows it. Filters of any other type need
            /// ErrorID equal to the instance.
            /// </summary>
            public bool ShowLoggerEntry(ILoggerEntries loggerEntry)
            {
                if (loggerEntry.ErrorID / (0x80000000) == 1 && _uiModuleType == 101)
                {
                    uint offsetErrorID = loggerEntry.ErrorID % ((uint)0x80000000);
                    if (loggerEntry.CmpID == 0x00001014 && _uiInstance == offsetErrorID)
                        return true;
                }
                else if (loggerEntry.CmpID == 0x00001014 && _uiInstance == loggerEntry.ErrorID && _uiModuleType != 101)
                {
                    return true;
                }

                return false;
            }
        }

        internal class EtherNetIPAdapterLoggerFilter : ILoggerPageFilter
        {
            readonly uint _uiInstance;

            public EtherNetIPAdapterLoggerFilter(IConnector con)
            {
                // The module type is held in a local only because GetModuleAddress has an out
                // parameter for it; adapter entries are matched by instance and component ID
                // 0x1016 alone.
                uint uiModuleType = 0;
                (con as IIoProvider).GetModuleAddress(out uiModuleType, out _uiInstance);
            }

            public bool ShowLoggerEntry(ILoggerEntries loggerEntry)
            {
                if (loggerEntry.CmpID == 0x00001016 && loggerEntry.ErrorID == _uiInstance)
                {
                    return true;
                }

                return false;
            }
        }
    }
}
