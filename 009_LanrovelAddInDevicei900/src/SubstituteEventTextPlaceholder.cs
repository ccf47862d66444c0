using Lanrovel.Engineering;
using Lanrovel.Engineering.Communication.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.Device;

namespace Lanrovel.AddIn.DeviceI900
{
    /// <summary>
    /// Declared by no part, written from its callers (ErrorTextHelper, the diagnosis controls): tells
    /// whether a device fills the "%s" placeholders of its event texts itself.
    /// </summary>
    public class SubstituteEventTextPlaceholder
    {
        /// <summary>
        /// A device fills the placeholders when it has 0x2010:7, the event number whose parameters
        /// the data event monitor holds.
        /// </summary>
        public static bool CheckPlaceholderFeature(IDevice device)
        {
            var parameterManager = SystemManager.GetService<IParameterManager>();
            return device != null && parameterManager != null && parameterManager.GetParameter(device, new IndexId(0x2010, 7)) != null;
        }
    
        /// <summary>The device's data event monitor file: the parameters of its last event.</summary>
        public const string DataEventMonitorFile = "DataEventMonitor.bin";

        /// <summary>
        /// Reads the data event monitor file over the device's connection; null without a connection or
        /// when the read fails.
        /// </summary>
        public byte[] UploadDataEventMonitor(IDevice device)
        {
            var connection = SystemManager.GetService<IConnectionManager>()?.GetConnection(device);
            var fileServices = SystemManager.GetService<IDeviceFileServices>();
            if (connection == null || fileServices == null)
            {
                return null;
            }

            IResult<byte[]> result = fileServices.ReadFile(connection, DataEventMonitorFile, null);
            return result == null || result.HasError ? null : result.ResultObject;
        }
    }
}
