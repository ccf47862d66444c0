using System;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services.Identification;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using IControllerState = Lanrovel.Engineering.Device.Contracts.Services.IControllerState;
using IApplicationState = Lanrovel.Engineering.Device.Contracts.Services.IApplicationState;
using ISTOState = Lanrovel.Engineering.Device.Contracts.Services.ISTOState;
using System.Collections.Generic;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;

namespace Lanrovel.Engineering.DeviceStrategies.Strategies
{
    /// <summary>
    /// Class for the definition of the strategie "12 I 1018 2" for controller state, STO state, drive fault,
    /// product code and application status notification.
    /// </summary>
    public class ObjectObservationI1018Sub2I6041I5810Sub1 : IParameterObservation, IDeviceStrategy
    {
        [Dependency]
        public IControllerState ControllerStateNotification { get; set; }

        [Dependency]
        public IProductCode ProductCodeNotification { get; set; }

        [Dependency]
        public IApplicationState ApplicationStateNotification { get; set; }

        [Dependency]
        public ISTOState STOStateNotification { get; set; }

        [Dependency]
        public IDriveFaultState DriveFaultNotification { get; set; }

        private string LastProductCode { get; set; }

        public IDevice Device { get; set; }

        public virtual ICollection<ParameterId> ParametersToObserve
        {
            get
            {
                //This list must correspond to the content of the checkStatus parameter in the lxd.
                var parametersToObserve = new List<ParameterId>
                {
                    //4120: I 1018 2 Device identification
                    new IndexId(0x1018, 2),

                    //24641: I 6041 Status word
                    new IndexId(0x6041, 0),

                    //22544: I 5810 1 Application status 
                    new IndexId(0x5810, 1)
                };
                 return parametersToObserve;
            }
        }

        public virtual void NotifyObservedValueChanged(ParameterId parameterId, IParameterValue parameterValue)
        {

            // Parameters that are not IndexId, and index/subindex pairs not handled below, are
            // ignored without any error.
            var indexId = parameterId as IndexId;
            if(indexId == null)
            {
                // Not of interest
                return;
            }

            // Status Word Observation
            if (0x6041 == indexId.Index)
            {

                 // Controller state ( 1: online; 2: booting )
                ControllerState newControllerState;
                // Status word bit 2 set means the controller is booting; clear means it is online.
                if ((Convert.ToUInt16(parameterValue.DeviceValue, CultureSettings.RegionalSettings) & 0x0004) == 0x0004)
                {
                    newControllerState = ControllerState.Booting;
                }
                else
                {
                    newControllerState = ControllerState.Online;
                }
                ControllerStateNotification.NotifyControllerStateChanged(Device, newControllerState);

                // STO state
                STOStateNotification.NotifySTOStateChanged(Device, new AxisSTOState
                {
                    State = GetSTOState(parameterValue),
                    AxisSpecifier = AxisSpecifier.Axis0 //default Axis0 for controllers
                });

                // Drive fault state ( 0: None; 1: present; 2: not present )
                DriveFaultNotification.NotifyDriveFaultStateChanged(Device, new AxisDriveFaultState
                {
                    State = GetDriveFaultState(parameterValue),
                    AxisSpecifier = AxisSpecifier.Axis0 //default Axis0 for controllers
                });
            }

            // Device Identification Observation
            else if (0x1018 == indexId.Index && 2 == indexId.SubIndex )
            {
                string productCode = null;
                if (parameterValue.DeviceValue != null)
                {
                    productCode = parameterValue.DeviceValue.ToString();
                }
                // The product code is cached for the application status branch, which uses it.
                // That branch therefore depends on 0x1018/2 having been reported earlier.
                LastProductCode = productCode;
    
                ProductCodeNotification.NotifyProductCodeChanged(Device, productCode);
            }

            // Application Status Observation
            else if (0x5810 == indexId.Index && 1 == indexId.SubIndex) {

                // Incorrect application could be because the firmware is META or BaseFW and the controller has been disconnected
                var incorrectApplication = ((Convert.ToUInt16(parameterValue.DeviceValue, CultureSettings.RegionalSettings) != 1)
                        ? ApplicationState.Incorrect : ApplicationState.Correct);

                // Unavailable application when the controller returns a TA number of 0
                uint productCode;
                // A TA number of 0 overrides the state to Unavailable. If no numeric product code
                // has been seen yet, this override is skipped.
                if(uint.TryParse(LastProductCode, out productCode) 
                    && SystemManager.GetService<IProductCode>().GetTANumberFromProductCode(productCode) == 0)
                {
                    incorrectApplication = ApplicationState.Unavailable;
                }

                ApplicationStateNotification.NotifyApplicationStateChanged(Device, incorrectApplication);
            }

        }

        /// <summary>
        /// Returns the STO state based on the value for Status Word.
        /// </summary>
        /// <param name="parameterValue">The parameter value.</param>
        /// <returns>STO state.</returns>
        private static STOState GetSTOState(IParameterValue parameterValue)
        {
            //STO_Status_AU, bit 15
            var statusWord = Convert.ToUInt16(parameterValue.DeviceValue, CultureSettings.RegionalSettings);
            // An unverified value always reports STO as Inactive, whatever bit 15 says.
            if (!parameterValue.IsVerified)
            {
                return STOState.Inactive;
            }
            // STO is Active when status word bit 15 is clear. For example, 0x0237 gives Active and
            // 0x8237 gives Inactive.
            if ((statusWord & 0x8000) == 0x0000)
            {
                return STOState.Active;
            }

            return STOState.Inactive;
        }

        /// <summary>
        /// Returns the drive fault state based on the value for Status Word.
        /// </summary>
        /// <param name="parameterValue">The parameter value.</param>
        /// <returns>Drive fault state </returns>
        private static DriveFaultState GetDriveFaultState(IParameterValue parameterValue)
        {
            //Fault_Status_AU, bit 3
            if ((Convert.ToUInt16(parameterValue.DeviceValue, CultureSettings.RegionalSettings) & 0x0008) == 0x0000)
            {
                // Status word bit 3 set means a fault is present. For example, 0x0008 gives
                // Present and 0x0000 gives NotPresent.
                return DriveFaultState.NotPresent;
            }
            return DriveFaultState.Present;
        }        
    }
}
