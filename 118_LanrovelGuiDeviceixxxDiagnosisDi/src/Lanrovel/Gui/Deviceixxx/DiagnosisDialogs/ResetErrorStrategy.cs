/*
 * Clears a device error by writing the value 1 to the parameter at index 0x2822, subindex 3,
 * through the parameter manager. Failures are logged and reported as false.
 */
using System;
using System.Globalization;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.FunctionStrategies;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.Device;

namespace Lanrovel.Gui.Deviceixxx.DiagnosisDialogs
{
    public class ResetErrorStrategy : IResetErrorFunctionStrategy
    {
        private readonly ITracing _tracing;

        public object Context { get; set; }

        public ResetErrorStrategy()
        {
            _tracing = SystemManager.GetTracing(this);
        }

        /// <summary>
        /// Returns axis 1 for every device; the device argument is not read.
        /// </summary>
        public int GetAxis(IDevice device)
        {
            return 1;
        }

        /// <summary>
        /// Returns true only after a successful write. A missing parameter, a parse failure, a
        /// write error or an exception each yield false.
        /// </summary>
        public bool ResetError(IDevice device, int axis)
        {
            var parameterManager = SystemManager.GetService<IParameterManager>();

            try
            {
                // A null result returns false without writing a trace entry.
                var parameter = parameterManager.GetParameter(device, new IndexId(0x2822, 3));
                if (parameter == null)
                {
                    return false;
                }

                // The invariant culture keeps parsing of "1" independent of the current culture
                // settings.
                var result = parameterManager.Parse(parameter, "1", CultureInfo.InvariantCulture);
                if (result.Successful)
                {
                    var writeResult = parameterManager.Write(result.Value);
                    if (writeResult.HasError)
                    {
                        _tracing.Error(writeResult.Error.ToString());
                        return false;
                    }
                }
                else
                {
                    _tracing.Error(result.Message);
                    return false;
                }

                return true;
            }
            catch (Exception e)
            {
                // Exceptions from lookup, parse or write become false here. The service lookup
                // above the try is not covered.
                _tracing.Exception("Reset error failed", e);
                return false;
            }
        }
    }
}
