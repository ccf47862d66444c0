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
    /// Implementation of Parameter Observation for C150
    /// </summary>
    [StrategyComponent]
    public class ControllerStateObserver :
        IParameterObservation
    {
        #region Properties

        // ReSharper disable MemberCanBePrivate.Global
        // ReSharper disable UnusedAutoPropertyAccessor.Global
        [Dependency]
        public IControllerState ControllerStateNotification { get; set; }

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
            // A new list is returned on each get, so callers can change it without affecting this
            // observer.
            get
            {
                return new List<ParameterId>
                       {
                           new CodeId(150,0), // DCTRL controller status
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
                // Conversion throws when the device value is not numeric or does not fit in 16
                // bits.
                var controllerStateValue = Convert.ToUInt16(parameterValue.DeviceValue, CultureSettings.RegionalSettings);
                // check VL inhibit bit
                ControllerState controllerState = ((controllerStateValue & 0x0080) == 0x0080)
                    ? ControllerState.Inhibit
                    : ControllerState.Enabled;
                ControllerStateNotification.NotifyControllerStateChanged(this.Device, controllerState);
            }
        }
        #endregion
    }
}
