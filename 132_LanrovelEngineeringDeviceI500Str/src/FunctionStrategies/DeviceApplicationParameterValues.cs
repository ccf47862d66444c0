/*
 * Reads the device application's USER_DATA load file and turns its entries into parameter values
 * for the device held in Context. BinaryParameterSetFileExists only asks the application builder
 * whether that file is present. GetParameterValuesFromBinaryParameterSetFile opens the file and
 * lets the I-series data service parse it. It then maps each entry's index and subindex to an
 * index parameter of the device and converts the entry's raw data into a value. Context must hold
 * an IDevice before reading, or an empty list comes back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lanrovel.Engineering.DeviceApplication.Contracts;
using Lanrovel.Engineering.DeviceApplication.Contracts.FunctionStrategies;
using Lanrovel.Engineering.DeviceApplication.Contracts.Model;
using Lanrovel.Engineering.DeviceApplication.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using System.IO;
using Lanrovel.Model.Device;
using Lanrovel.Engineering.ApplicationLogic.Contracts;
using Engineering.ComponentModel.FunctionStrategies;

namespace Lanrovel.Engineering.DeviceI500.Strategies.FunctionStrategies
{
    public class DeviceApplicationParameterValues : IDeviceApplicationParameterValues
    {
        /// <summary>
        /// Name of the load file holding the binary parameter set; both methods look it up with
        /// FileType.LoadFile.
        /// </summary>
        const string ParameterSetFileName = "USER_DATA";

        #region IDeviceApplicationParameterValues Members

        /// <summary>
        /// Expected to hold the IDevice that file entries are mapped to; any other object, or null,
        /// makes the read return an empty list.
        /// </summary>
        public object Context { get; set; }

        public bool BinaryParameterSetFileExists(IDeviceApplication deviceApplication)
        {
            var deviceApplicationBuilder = SystemManager.GetService<IDeviceApplicationBuilder>();

            return deviceApplicationBuilder.FileExists(deviceApplication, ParameterSetFileName, FileType.LoadFile);
        }

        public System.Collections.Generic.IEnumerable<IParameterValue> GetParameterValuesFromBinaryParameterSetFile(IDeviceApplication deviceApplication)
        {
            // Each early return below hands back this same empty list, so a missing device or
            // service gives an empty sequence rather than null.
            IList<IParameterValue> parameterValues = new List<IParameterValue>();
            IDevice device = Context as IDevice;
            if (device == null)
            {
                return parameterValues;
            }

            var iseriesDeviceApplicationBuilder = SystemManager.GetService<IISeriesMotecDeviceApplicationDataService>();
            if (iseriesDeviceApplicationBuilder == null)
            {
                return parameterValues;
            }

            var deviceApplicationBuilder = SystemManager.GetService<IDeviceApplicationBuilder>();
            if (deviceApplicationBuilder == null)
            {
                return parameterValues;
            }

            var indexParameterManager = SystemManager.GetService<IIndexParameterManager>();
            if (indexParameterManager == null)
            {
                return parameterValues;
            }

            // The stream is disposed when the block ends, after a normal return and after the
            // catch.
            using (Stream stream = deviceApplicationBuilder.OpenFile(deviceApplication, ParameterSetFileName, FileType.LoadFile))
            {
                try
                {
                    var parameterSetFile = iseriesDeviceApplicationBuilder.ReadParameterSetFile(stream);
                    // A null parse result or a null entry collection skips the loop and returns
                    // the empty list.
                    if ((parameterSetFile?.ParamDataEntries) != null)
                    {
                        foreach (var paramDataEntry in parameterSetFile.ParamDataEntries)
                        {
                            // Entries whose index and subindex match no parameter on the device
                            // are skipped; the casts narrow the entry's index fields to int.
                            var indexParameter = indexParameterManager.GetIndexParameter(
                                                    device, (int)paramDataEntry.Index, (int)paramDataEntry.SubIndex);

                            if (indexParameter != null)
                            {
                                var value = iseriesDeviceApplicationBuilder.GetValueObject(indexParameter, paramDataEntry.Data);
                                var parameterValue = indexParameterManager.CreateParameterValue(indexParameter, null, value);
                                // Values that come back null or not IsValid are dropped, so the
                                // result can hold fewer items than the file has entries.
                                if (parameterValue != null && parameterValue.IsValid)
                                {
                                    parameterValues.Add(parameterValue);
                                }
                            }
                        }
                    }

                    return parameterValues;
                }
                catch
                {
                    // Any exception from parsing or conversion discards the values gathered so
                    // far, so a partly read file yields an empty list rather than a partial one.
                    parameterValues.Clear();
                    return parameterValues;
                }
            }
        }

        /// <summary>
        /// Both flags are constant true for this device strategy.
        /// </summary>
        public bool DownloadDataAffectsCommunicationEvenIfParameterGroupIsUndefined { get { return true; } }

        public bool DownloadDataAffectsMotorEvenIfParameterGroupIsUndefined { get { return true; } }

        #endregion
    }
}
