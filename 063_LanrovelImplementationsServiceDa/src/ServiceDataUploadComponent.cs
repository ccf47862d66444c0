#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.ServiceDataUpload.Contracts.Model;
using Lanrovel.Engineering.ServiceDataUpload.Contracts.Services;
using Lanrovel.Engineering.ServiceDataUpload.Contracts.Strategies;
using Lanrovel.Model.Device;

#endregion

namespace Lanrovel.Implementations.ServiceDataUpload {
    /// <summary>
    /// Implementation of <see cref="IServiceDataUpload" />: hands out the service data upload
    /// transfer and the logbook reader of a device, and writes an uploaded transfer to a file.
    /// </summary>
    [Component]
    public class ServiceDataUploadComponent : IServiceDataUpload {
        /// <summary>
        /// Every device gets a transfer: it reads the identification parameters its menu or
        /// function extension names and the logbook its strategy or extension reads, if any.
        /// </summary>
        public bool HasServiceDataUpload(IDevice device) {
            return device != null;
        }

        public IServiceDataUploadTransfer GetServiceDataUploadTransfer(IDevice device) {
            return new ServiceDataUploadTransfer(device);
        }

        /// <summary>
        /// Writes one "name;value" line per parameter value read, one "name;error" line per
        /// parameter that failed, then the logbook lines (a header line of the column names and
        /// one line per entry).
        /// </summary>
        public void WriteServiceDataFile(IServiceDataUploadTransfer transfer, string filename) {
            if (transfer == null) {
                throw new ArgumentNullException(nameof(transfer));
            }

            var lines = new List<String>();
            foreach (IParameterValue value in transfer.ParameterValues ?? new ReadOnlyCollection<IParameterValue>(new IParameterValue[0])) {
                lines.Add(value.Parameter.DisplayName + ";" + value.ValueText);
            }

            foreach (IParameterResult error in transfer.ParameterErrors ?? new ReadOnlyCollection<IParameterResult>(new IParameterResult[0])) {
                lines.Add(error.Parameter.DisplayName + ";" + error.Error);
            }

            lines.AddRange(transfer.LogbookItems);
            File.WriteAllLines(filename, lines, Encoding.UTF8);
        }

        public ILogbookReader GetLogbookReader(IDevice device) {
            return new LogbookReader(device);
        }

        /// <summary>
        /// The device's logbook strategy turns the raw data into an item; null without one.
        /// </summary>
        public ILogbookItem ConvertToLogbookItem(object data, IDevice device) {
            var strategyManager = SystemManager.GetService<IDeviceStrategyManager>();
            ILogbookStrategy strategy = strategyManager == null ? null : strategyManager.GetStrategy<ILogbookStrategy>(device);
            return strategy == null ? null : strategy.ConvertToLogbookItem(data);
        }
    }
}
