/*
 * Resets a pending device error on the 8400 by writing the value 1 to code parameter 2, subcode
 * 19, through the code parameter manager service. Failures are traced and reported as false
 * instead of being thrown.
 */
namespace Lanrovel.AddIn.Device8400.FunctionExtensions
{
    using System;
    using global::Engineering.ComponentModel.FunctionStrategies;
    using Lanrovel.Engineering;
    using Engineering.Device.Contracts.FunctionStrategies;
    using Engineering.Device.Contracts.Services;
    using Engineering.Parameter.Contracts.Services;

    /// <inheritdoc/>
    internal class ResetErrorStrategy : IResetErrorFunctionStrategy, IFunctionStrategy
    {
        #region Private Members

        private readonly ITracing _tracing;

        #endregion

        #region Public Properties

        /// <summary>
        /// The context in which the FunctionStrategy has been found. Optional.
        /// </summary>
        public Object Context { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ResetErrorStrategy"/> class
        /// </summary>
        public ResetErrorStrategy()
        {
            // Tracing bound to this instance; ResetError uses it only to log write errors and
            // exceptions.
            _tracing = SystemManager.GetTracing(this);
        }

        #endregion

        #region Public Methods

        /// <inheritdoc/>
        public int GetAxis(Model.Device.IDevice device)
        {
            // The 8400 device has no separate axis, so always return 1
            return 1;
        }

        /// <inheritdoc/>
        public bool ResetError(Model.Device.IDevice device, int axis)
        {
            // If the manager service is missing, the call below throws, and the catch turns that
            // into a traced false result.
            ICodeParameterManager codeParameterManager = SystemManager.GetService<ICodeParameterManager>();
            Engineering.Parameter.Contracts.Model.ICodeParameter codeParameter;

            try
            {
                codeParameter = codeParameterManager.GetCodeParameter(device, 2, 19);

                if (codeParameter == null)
                {
                    return false;
                }

                // Created with the byte value 1; the second argument is passed as null.
                var parameterValue = codeParameterManager.CreateParameterValue(codeParameter, null, (byte)1);
                var result = codeParameterManager.Write(parameterValue);

                // A write error is traced with its text and ends the reset with false.
                if (result.HasError)
                {
                    _tracing.Error(result.Error.ToString());
                    return false;
                }
            }
            catch (Exception ex)
            {
                _tracing.Exception("Reset error failed", ex);
                return false;
            }

            // Reached only after a write that reported no error.
            return true;
        }
        #endregion
    }
}
