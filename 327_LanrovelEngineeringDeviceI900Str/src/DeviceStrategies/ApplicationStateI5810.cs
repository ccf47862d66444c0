/*
 * Reports an I900 drive's application state, read-only. HasApplicationState only checks that the
 * active-application parameter exists. ReadApplicationState first checks that the product code
 * yields a nonzero TA number, then maps the active-application value to Running or Stopped. Every
 * missing parameter, null read, read error or conversion exception becomes Undefined with a
 * message. SetApplicationState writes nothing and returns a fresh read. The injected services and
 * Device must be set before either member is used.
 */
using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Engineering.Device.Contracts.Services;
using IApplicationState = Lanrovel.Engineering.Device.Contracts.Strategies.IApplicationState;
using Lanrovel.Engineering.ErrorTexts.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;

namespace Lanrovel.Engineering.DeviceI900.Strategies.DeviceStrategies
{
    /// <summary>
    /// Implementation of the IApplicationState strategy
    /// </summary>
    class ApplicationStateI5810 : IApplicationState
    {
        /// <summary>
        /// Filled by Unity property injection when the strategy is resolved through the container.
        /// </summary>
        [Dependency]
        public IParameterCommunication ParameterCommunication { get; set; }

        [Dependency]
        public IParameterManager ParameterManager { get; set; }

        [Dependency]
        public IErrorTextManager ErrorTextManager { get; set; }

        /// <summary>
        /// Target device for every GetParameter call here; it is not injected, so the caller
        /// assigns it before the strategy is queried.
        /// </summary>
        public IDevice Device { get; set; }

        /// <summary>
        /// Provide the current application state access rights
        /// </summary>
        /// <remarks>Possible values are read/write(2), read-only(1), none(0).</remarks>
        /// <value>The application state access rights</value>
        public ApplicationStateAccess HasApplicationState
        {
            get
            {
                // Uses the same parameter that ReadApplicationState reads as the active
                // application. Only its presence is tested and its value is not read, so a present
                // parameter always gives ReadOnly.
                var parameterManager = ParameterManager.GetParameter(Device, new IndexId(22544, 1));
                if (parameterManager == null)
                {
                    return ApplicationStateAccess.None;
                }

                // read mode only
                return ApplicationStateAccess.ReadOnly;
            }
        }

        /// <summary>
        /// Works in two scoped blocks that reuse the name readResult. The first block can only
        /// return early; the second sets detailedApplicationState. Each failure returns at once, so
        /// a later parameter is never read once an earlier step fails.
        /// </summary>
        public IApplicationStateResult ReadApplicationState()
        {
            // provide a detailed state
            var detailedApplicationState = ApplicationState.Undefined;

            {
                // product code (0x1028:002)
                var deviceControlStateIndexId = new IndexId(4120, 2);
                // The null-conditional means a missing ParameterManager ends up in the same
                // "Missing parameter" result as an absent parameter.
                var deviceControlStateParameter = ParameterManager?.GetParameter(Device, deviceControlStateIndexId);
                if (deviceControlStateParameter == null)
                {
                    return new ApplicationStateResult(ApplicationState.Undefined, "Missing parameter " + deviceControlStateIndexId.IdString);
                }

                var readResult = ParameterManager.Read(deviceControlStateParameter);
                // The null checks come before HasError so that readResult and its value are safe
                // to touch in the later steps.
                if (readResult == null || readResult.ParameterValue?.DeviceValue == null)
                {
                    return new ApplicationStateResult(ApplicationState.Undefined, "Reading parameter " + deviceControlStateIndexId.IdString + " returned null");
                }

                if (readResult.HasError)
                {
                    return new ApplicationStateResult(ApplicationState.Undefined, readResult.Error);
                }

                // Without a TA number no application state is available
                try
                {
                    var productCode = System.Convert.ToUInt32(readResult.ParameterValue.DeviceValue);
                    // A TA number of 0 means no application state is reported at all: the result
                    // is NoValueAvailable with no message, and the application parameter is never
                    // read.
                    var taNumber = SystemManager.GetService<IProductCode>().GetTANumberFromProductCode(productCode);
                    if (0 == taNumber)
                    {
                        return new ApplicationStateResult(ApplicationState.NoValueAvailable, null);
                    }
                }
                catch
                {
                    // Catches conversion failures, such as a non-numeric device value, and
                    // anything thrown by the product-code service.
                    return new ApplicationStateResult(ApplicationState.Undefined, "Exception while evaluating product code");
                }
            }

            {
                // application state
                //
                // 0x5810:001 (22544) active application
                //
                var applicationStateIndexId = new IndexId(22544, 1);
                var applicationStateParameter = ParameterManager?.GetParameter(Device, applicationStateIndexId);
                if (applicationStateParameter == null)
                {
                    return new ApplicationStateResult(ApplicationState.Undefined, "Missing parameter " + applicationStateIndexId.IdString);
                }

                // Get the Application state
                var readResult = ParameterManager.Read(applicationStateParameter);
                if (readResult == null || readResult.ParameterValue?.DeviceValue == null)
                {
                    return new ApplicationStateResult(ApplicationState.Undefined, "Reading parameter " + applicationStateIndexId.IdString + " returned null");
                }

                if (readResult.HasError)
                {
                    return new ApplicationStateResult(ApplicationState.Undefined, readResult.Error);
                }

                // Converting Application state:
                // If Value is null - Device does not support this paramter - Application state cannot be read.
                // In this case the Application state should designated as undefined
                try
                {
                    var applicationStateValue = System.Convert.ToUInt32(readResult.ParameterValue.DeviceValue);
                    // Only an exact value of 1 means Running. For example, 0, 2 or 255 all give
                    // Stopped.
                    detailedApplicationState = (1u == applicationStateValue) ?
                        ApplicationState.Running :
                        ApplicationState.Stopped;
                }
                catch
                {
                    return new ApplicationStateResult(ApplicationState.Undefined, "Exception while evaluating application state");
                }
            }

            return new ApplicationStateResult(detailedApplicationState, null);
        }

        /// <summary>
        /// The requested state is ignored. Callers get back the state actually on the device, so
        /// they can see that nothing changed.
        /// </summary>
        public IApplicationStateResult SetApplicationState(ApplicationState applicationState)
        {
            // the application state is read only
            return ReadApplicationState();
        }
    }
}
