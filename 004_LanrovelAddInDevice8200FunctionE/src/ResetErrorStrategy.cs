/*
 * Resets a device error by writing 0 to the parameter identified by CodeId(43, 0) through the
 * parameter manager, and reports success as a bool. GetAxis always gives 1. Every failure ends in
 * false rather than an exception.
 */
namespace Lanrovel.AddIn.Device8200.FunctionExtensions
{
    using System;
    using Engineering;
    using Engineering.Device.Contracts.FunctionStrategies;
    using Engineering.Parameter.Contracts.Model;
    using Engineering.Parameter.Contracts.Services;
    using Model.Device;

    /// <summary>
    /// Device8200 specific strategy for reset errors.
    /// </summary>
    internal class ResetErrorStrategy : IResetErrorFunctionStrategy
    {
        /// <summary>
        /// DCE tracing.
        /// </summary>
        private readonly ITracing _tracing;


        /// <summary>
        /// Initializes a new instance of the <see cref="ResetErrorStrategy"/> class.
        /// </summary>
        public ResetErrorStrategy()
        {
            // The tracing object is fetched once per instance, and the factory creates a new
            // instance for each request.
            _tracing = SystemManager.GetTracing(this);
        }


        /// <inheritdoc />
        public object Context { get; set; }

        /// <inheritdoc />
        public int GetAxis(IDevice device)
        {
            return 1;
        }

        /// <inheritdoc />
        public bool ResetError(IDevice device, int axis)
        {
            // set C00043 to 0
            IParameterManager parameterManager = SystemManager.GetService<IParameterManager>();

            // Exceptions from the lookup, value creation or write are traced and turned into
            // false.
            try
            {
                IParameter parameter = parameterManager.GetParameter(device, new CodeId(43, 0));
                // If the device has no such parameter, false is returned without tracing.
                if (parameter == null)
                {
                    return false;
                }

                IParameterValue value = parameterManager.CreateParameterValue(parameter, 0, null);
                IParameterResult result = parameterManager.Write(value);

                // Write errors are traced with the error's text; true means the write reported no
                // error.
                if (result.HasError)
                {
                    _tracing.Error(result.Error.ToString());
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                _tracing.Exception("Reset error failed", ex);
                return false;
            }
            
        }
    }
}
