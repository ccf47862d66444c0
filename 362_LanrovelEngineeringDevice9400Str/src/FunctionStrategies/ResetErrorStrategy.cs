/*
 * Resets a device error by writing a fixed text value to the code parameter with code 2, subcode
 * 0. Every failure is reported as false rather than thrown, and errors are traced through the
 * tracing instance fetched at construction.
 */
using System;

using Lanrovel.Engineering.Device.Contracts.FunctionStrategies;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.Device9400.Strategies.FunctionStrategies
{
    internal class ResetErrorStrategy : IResetErrorFunctionStrategy, global::Engineering.ComponentModel.FunctionStrategies.IFunctionStrategy
    {
        private readonly ITracing _tracing;

        public object Context { get; set; }

        public ResetErrorStrategy()
        {
            _tracing = SystemManager.GetTracing(this);
        }

        public int GetAxis(IDevice device)
        {
            // Always reports axis 1, whatever device is passed.
            return 1;
        }

        public bool ResetError(IDevice device, int axis)
        {
            var parameterManager = SystemManager.GetService<IParameterManager>();

            try
            {
                // Get instance from 9400
                var parameter = parameterManager.GetParameter(device, new CodeId(0x2, 0));
                if (parameter == null)
                {
                    return false;
                }

                // Set current error to write to device
                var change = parameterManager.Parse(parameter, "43");
                if (!change.Successful)
                {
                    return false;
                }

                var result = parameterManager.Write(change.Value);
                if (result.HasError)
                {
                    _tracing.Error(result.Error.ToString());
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                // Any exception, including one from a missing parameter manager, becomes a traced
                // false result.
                _tracing.Exception("Reset error failed", ex);
                return false;
            }
        }
    }
}
