using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using System;
using Lanrovel.Model.Device;
using System.Collections.Generic;
using Microsoft.Practices.Unity;
using IControllerState = Lanrovel.Engineering.Device.Contracts.Services.IControllerState;

// ReSharper disable once CheckNamespace

namespace Lanrovel.Engineering.StrategyLibrary
{
    /// <summary>
    /// Implementation of Parameter Observation for Class2 Code 150 and Code 2108
    /// </summary>
    [StrategyComponent]
    public class ControllerAndModeStateObserver :
        IParameterObservation
    {
        #region Properties

        // ReSharper disable MemberCanBePrivate.Global
        // ReSharper disable UnusedAutoPropertyAccessor.Global
        [Dependency]
        public IControllerState ControllerStateNotification { get; set; }

        // ReSharper restore UnusedAutoPropertyAccessor.Global
        // ReSharper restore MemberCanBePrivate.Global

        // ReSharper disable MemberCanBePrivate.Global
        // ReSharper disable UnusedAutoPropertyAccessor.Global
        [Dependency]
        public Lanrovel.Engineering.Device.Contracts.Services.IApplicationState ApplicationStateNotification { get; set; }

        // ReSharper restore UnusedAutoPropertyAccessor.Global
        // ReSharper restore MemberCanBePrivate.Global

        /// <summary>
        /// <see cref="Lanrovel.Model.Device.IDevice"/>
        /// </summary>
        public IDevice Device { get; set; }
        #endregion

        #region ParameterObservation IParameterObservation

        /// <summary>
        /// <see cref="Lanrovel.Engineering.Device.Contracts.Strategies.IParameterObservation.ParametersToObserve"/>
        /// </summary>
        public ICollection<ParameterId> ParametersToObserve
        {
            get
            {
                return new List<ParameterId>
                       {
                           new CodeId(150,0), // DCTRL controller status
                           new CodeId(2108,0), // AIF actual execution monitor
                       };
            }
        }

        /// <summary>
        /// <see cref="Lanrovel.Engineering.Device.Contracts.Strategies.IParameterObservation.NotifyObservedValueChanged"/>
        /// </summary>
        public void NotifyObservedValueChanged(ParameterId parameterId, IParameterValue parameterValue)
        {
            // ReSharper disable once UsePatternMatching
            var codeId = parameterId as CodeId;
            if (codeId == null)
            {
                return;
            }

            // if it is the controller state parameter, write it to the associated property
            if (codeId.Code == 150)
            {
                // Conversion throws when the value is not numeric or is out of the 16-bit range.
                var controllerStateValue = Convert.ToUInt16(parameterValue.DeviceValue, CultureSettings.RegionalSettings);
                // check VL inhibit bit
                ControllerState controllerState = ((controllerStateValue & 0x0080) == 0x0080)
                    ? ControllerState.Inhibit
                    : ControllerState.Enabled;
                ControllerStateNotification.NotifyControllerStateChanged(this.Device, controllerState);
            }

            if (codeId.Code == 2108)
            {
                // Any mode value other than 10000 or 20000 is reported as unknown rather than
                // skipped, which matches ModeApplicationState.
                ApplicationState applicationState = ApplicationState.Unknown;

                // Read as 32 bits because the mode values go beyond one byte; a non-numeric value
                // throws.
                uint state = Convert.ToUInt32(parameterValue.DeviceValue, CultureSettings.RegionalSettings);
                switch (state)
                {
                    case 10000:
                        applicationState = ApplicationState.Running;
                        break;

                    case 20000:
                        applicationState = ApplicationState.Stopped;
                        break;
                }

                this.ApplicationStateNotification.NotifyApplicationStateChanged(this.Device, applicationState);
            }
        }
        #endregion
    }
}
