/*
 * Resets device errors by writing zero to the parameter at CodeId(43, 0) through the parameter
 * manager, and reports the outcome as a bool. GetAxis always returns 1. A missing parameter
 * returns false without tracing. A write error is traced with its Error text, and a thrown
 * exception is traced as well; both return false.
 */
namespace Lanrovel.Engineering.DeviceDrivePlc.Strategies.FunctionExtensions
{
    using System;
    using Lanrovel.Engineering.Device.Contracts.FunctionStrategies;
    using Lanrovel.Engineering.Parameter.Contracts.Model;
    using Lanrovel.Engineering.Parameter.Contracts.Services;
    using Lanrovel.Model.Device;
    using global::Engineering.ComponentModel.FunctionStrategies;

    /// <inheritdoc />
    /// <summary>
    /// Resets device errors by writing 0 to code 43.
    /// </summary>
    internal class ResetErrorStrategy : IResetErrorFunctionStrategy
    {
        private readonly ITracing _tracing;

        /// <inheritdoc />
        public object Context { get; set; }

        /// <summary>
        /// Creates a new instance of <see cref="ResetErrorStrategy"/>.
        /// </summary>
        public ResetErrorStrategy()
        {
            // Tracing is bound to this instance at construction, so it is ready before any
            // ResetError call.
            _tracing = SystemManager.GetTracing(this);
        }

        /// <inheritdoc />
        public int GetAxis(IDevice device)
        {
            return 1;
        }

        /// <inheritdoc />
        public bool ResetError(IDevice device, int axis)
        {
            // The parameter manager is fetched on every call, outside the try, so a failure to
            // obtain it is not caught by the handler below.
            var parameterManager = SystemManager.GetService<IParameterManager>();
            try
            {
                var parameter =
                    parameterManager.GetParameter(device, new CodeId(43, 0));
                if (parameter == null)
                {
                    return false;
                }

                var parameterValue = parameterManager.CreateParameterValue(parameter, 0, null);
                var result = parameterManager.Write(parameterValue);
                if (result.HasError)
                {
                    _tracing.Error(result.Error.ToString());
                    return false;
                }

                return true;
            }
            catch (Exception exception)
            {
                // Catching Exception turns any fault in lookup, value creation or the write into a
                // false result.
                _tracing.Exception("Reset error failed",exception);
                return false;
            }
        }
    }
}
