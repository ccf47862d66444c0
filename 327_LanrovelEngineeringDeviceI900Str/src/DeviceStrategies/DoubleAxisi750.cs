/*
 * Reads axis data for the i750 double-axis contract from the device parameters. AxisType and
 * SerialNumber each look up a fixed index, read it, and return null when the parameter is absent
 * or the read reports an error. Second-axis identification is not supported.
 */
using Lanrovel.Engineering.ApplicationLogic.Contracts.Strategies.i750;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;
using System;

namespace Lanrovel.Engineering.DeviceI900.Strategies.DeviceStrategies
{
    public class DoubleAxisi750 : IDoubleAxis
    {
        [Dependency]
        public IParameterManager ParameterManager { get; set; }

        public byte? AxisType
        {
            get
            {
                // Device must be assigned before this getter is used, because it is passed
                // straight to GetParameter.
                var axisTypeParam = ParameterManager.GetParameter(Device, new IndexId(0x2004, 0));
                if (axisTypeParam != null)
                {
                    var result = ParameterManager.Read(axisTypeParam);

                    if (!result.HasError)
                    {
                        // Convert.ToByte throws for values above 255 or for non-numeric values, so
                        // such a value raises an exception here instead of returning null.
                        return Convert.ToByte(result.ParameterValue.Value);
                    }
                }

                return null;
            }
        }

        public string SerialNumber
        {
            get
            {
                var serialNrParam = ParameterManager.GetParameter(Device, new IndexId(0x2000, 2));
                if (serialNrParam != null)
                {
                    var result = ParameterManager.Read(serialNrParam);

                    if (!result.HasError)
                    {
                        // The raw parameter value is turned into text as-is, with no formatting
                        // applied.
                        return result.ParameterValue.Value.ToString();
                    }
                }

                return null;
            }
        }

        public object IdentifySecondAxis()
        {
            // Always throws, so callers must not rely on second-axis identification for this
            // device.
            throw new NotSupportedException();
        }

        public IDevice Device { get; set; }
    }
}
