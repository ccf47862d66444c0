/*
 * Resets a device error by writing the text value "1" to parameter 0x2822 subindex 3 through the
 * parameter manager, and reports success as a bool. Parsing first turns the text into a typed
 * value for that parameter, and only a successful parse is written. Parse failures, write errors
 * and exceptions are traced and return false.
 */
using System;
using System.Globalization;
using Lanrovel.Engineering.Device.Contracts.FunctionStrategies;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;

// ReSharper disable once CheckNamespace
namespace Lanrovel.Engineering.DeviceI500.Strategies.FunctionStrategies
{
    // snippet-resetErrorStrategy
    /// <summary>
    /// Device specific reset error function
    /// </summary>
    public class ResetErrorStrategy : IResetErrorFunctionStrategy
    {
        private readonly ITracing _tracing;

        // inject the service manager to the strategy
        public object Context { get; set; }

        public ResetErrorStrategy()
        {
            // Tracing is fetched once per instance and used by every failure path in ResetError.
            _tracing = SystemManager.GetTracing(this);
        }

        public int GetAxis(IDevice device)
        {
            // Always reports axis 1, whatever device is passed.
            return 1;
        }

        /// <summary>
        /// The axis argument is not used, so the same parameter is written for any axis.
        /// </summary>
        public bool ResetError(IDevice device, int axis)
        {
            IParameterManager parameterManager = SystemManager.GetService<IParameterManager>();
            try
            {
                // 0x2822.3 "Error reset"
                IParameter parameter = parameterManager.GetParameter(device, new IndexId(0x2822, 3));
                // A device without this parameter returns false without tracing anything.
                if (parameter == null)
                {
                    return false;
                }

                IParseResult result = parameterManager.Parse(parameter, "1", CultureInfo.InvariantCulture);
                if (result.Successful)
                {
                    IParameterResult writeResult = parameterManager.Write(result.Value);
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
            catch (Exception ex)
            {
                // Catches anything thrown while looking up the parameter, parsing or writing, so
                // callers get false instead of an exception.
                _tracing.Exception("Reset error failed", ex);
                return false;
            }
        }
    }
    // !snippet-resetErrorStrategy
}
