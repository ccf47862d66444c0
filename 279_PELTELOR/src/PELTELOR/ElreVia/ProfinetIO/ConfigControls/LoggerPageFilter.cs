using System;
using System.Globalization;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceEditor;

namespace PELTELOR.ElreVia.ProfinetIO.ConfigControls
{
    /// <summary>
    /// Filters master entries for one driver instance. ErrorID is read as bits 24-31 severity flags
    /// and bits 16-23 driver instance. Example: 0x01030005 gives severity 1 and instance 3, so it
    /// is shown only when _driverInstance is 3.
    /// </summary>
    public class LoggerPageFilter : ILoggerPageFilter
    {
        private readonly uint _driverInstance;

        internal LoggerPageFilter(uint driverInstance)
        {
            _driverInstance = driverInstance;
        }

        /// <summary>
        /// Should the logged event be displayed on the logger page of the ProfinetIO device?
        /// </summary>
        /// <param name="loggerEntry"></param>
        /// <returns></returns>
        public bool ShowLoggerEntry(ILoggerEntries loggerEntry)
        {
            // Is the log entry from the ProfinetIO driver?
            if (loggerEntry.CmpID == 0x10A2)
            {
                // Get the severity
                var severity = (byte)(loggerEntry.ErrorID >> 24);

                // get the driver instance
                uint driverInstance = (loggerEntry.ErrorID & 0x00FF0000) >> 16;

                // Is it an error event sent by that driver instance?
                if (driverInstance == _driverInstance && severity > 0)
                {
                    // Only show errors of the ProfinetIO master (not the Io-Device)
                    bool isMasterError = (severity & 1) > 0;
                    // Severity 3 also has bit 0 set, so such an entry shows here and also passes
                    // the slave filter for its device.
                    return isMasterError;
                }
            }
            // Entries from other components, from other driver instances, or with severity 0 are
            // hidden.
            return false;
        }
    }

    /// <summary>
    /// Filters entries for one device of one driver instance. Besides severity and instance, bits
    /// 0-11 of ErrorID hold the device index. Example: 0x02030007 gives severity 2, instance 3 and
    /// device 7.
    /// </summary>
    public class LoggerPageFilterSlave : ILoggerPageFilter
    {
        private readonly uint _driverInstance;
        private readonly uint _deviceIndex;

        internal LoggerPageFilterSlave(uint driverInstance, uint deviceIndex)
        {
            _driverInstance = driverInstance;
            _deviceIndex = deviceIndex;
        }

        /// <summary>
        /// Should the logged event be displayed on the logger page of the ProfinetIO device?
        /// </summary>
        /// <param name="loggerEntry"></param>
        /// <returns></returns>
        public bool ShowLoggerEntry(ILoggerEntries loggerEntry)
        {
            // Is the log entry from the ProfinetIO driver?
            if (loggerEntry.CmpID == 0x10A2)
            {
                // Get the severity
                var severity = (byte)(loggerEntry.ErrorID >> 24);

                // get the driver instance
                uint driverInstance = (loggerEntry.ErrorID & 0x00FF0000) >> 16;
                // Bits 12-15 are not compared, so entries that differ only there match the same
                // device.
                uint deviceIndex = loggerEntry.ErrorID & 0xFFF;
                
                // Is it an error event sent by that driver instance?
                if (driverInstance == _driverInstance && deviceIndex == _deviceIndex && severity > 0)
                {
                    var flags = (uint)(severity & 3);
                    // This is true whenever bit 1 of severity is set. Severity 1 gives flags 1 and
                    // is hidden here, because it belongs to the master page.
                    bool isDeviceError = flags == 2 || flags == 3;

                    return isDeviceError;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Any nonzero severity from the matching driver instance is shown. No flag bits or device
    /// index are tested.
    /// </summary>
    public class LoggerPageFilterDevice : ILoggerPageFilter
    {
        private readonly uint _driverInstance;

        internal LoggerPageFilterDevice(uint driverInstance)
        {
            _driverInstance = driverInstance;
        }
        /// <summary>
        /// Should the logged event be displayed on the device logger page for the device?
        /// </summary>
        /// <param name="loggerEntry"></param>
        /// <returns></returns>
        public bool ShowLoggerEntry(ILoggerEntries loggerEntry)
        {
            // Is the log entry from the DeviceScan driver?
            if (loggerEntry.CmpID == 0x1017)
            {
                // Get the severity
                var severity = (byte)(loggerEntry.ErrorID >> 24);

                // get the driver instance
                uint driverInstance = (loggerEntry.ErrorID & 0x00FF0000) >> 16;

                // Is it an error event sent by that driver instance?
                if (driverInstance == _driverInstance && severity > 0)
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// This handler can be used to add some special treatements for log messages, e.g. the punycode stationname should be converted to unicode names, 
    /// as the unicode  name can not be saved in some old devices at scan time because of their old firmware.
    /// </summary>
    /// <remarks>This handler is called for alls log messages, so it is there to customize all log messages. CmpID has to be checked at the strat of the filter function.</remarks>
    [PELTELOR.ElreVia.Core.Components.TypeGuid("{752553C9-8158-4DCF-87D4-24B0F0289B09}")]
    public class LoggerEntryHandler : PELTELOR.ElreVia.Core.Online.ILoggerEntriesHandler
    {
        /// <summary>
        /// Returns true for both driver components even when Info is left unchanged, and false for
        /// every other component. Only the first quoted name starting with xn-- is converted.
        /// </summary>
        public bool HandleLoggerEntry(PELTELOR.ElreVia.Core.Online.ILoggerEntries2 loggerEntry)
        {
            if (loggerEntry.CmpID == 0x10A2 || loggerEntry.CmpID == 0x1017)
            {
                if (!String.IsNullOrEmpty(loggerEntry.Info))
                {
                    int positionPunyCodeStart = loggerEntry.Info.IndexOf("'xn--");
                    if (positionPunyCodeStart > -1)
                    {
                        // Skip the opening quote so the extracted name starts at "xn--" and the
                        // quote stays in the rebuilt text.
                        positionPunyCodeStart++;
                        int positionPunyCodeEnd = loggerEntry.Info.IndexOf("'", positionPunyCodeStart);
                        // IndexOf returns -1 when there is no closing quote, so an unterminated
                        // name leaves Info unchanged.
                        if (positionPunyCodeEnd > positionPunyCodeStart)
                        {
                            string puniCodeString = loggerEntry.Info.Substring(positionPunyCodeStart, positionPunyCodeEnd - positionPunyCodeStart);
                            try
                            {
                                IdnMapping mapping = new IdnMapping();
                                // GetUnicode throws ArgumentException on a malformed label. The
                                // empty catch then keeps the original Info.
                                string unicodeString = mapping.GetUnicode(puniCodeString);
                                string info = loggerEntry.Info.Substring(0, positionPunyCodeStart) + unicodeString + loggerEntry.Info.Substring(positionPunyCodeEnd);
                                loggerEntry.Info = info;
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }
                return true;
            }
            return false;
        }
    }
}
