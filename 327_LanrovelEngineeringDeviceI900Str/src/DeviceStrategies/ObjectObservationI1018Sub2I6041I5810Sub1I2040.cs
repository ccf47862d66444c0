using System;
using System.Collections.Generic;
using System.Linq;

using Lanrovel.Engineering.DeviceStrategies.Strategies;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Model;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Services;

using Microsoft.Practices.Unity;

namespace Lanrovel.Engineering.DeviceI900.Strategies.DeviceStrategies
{
    /// <summary>
    /// Observes the following parameters:
    /// - Controller status word (Lanrovel 0x6041)
    /// - Product serial number (Lanrovel 0x1018 sub 2)
    /// - Controller status parameter (Lanrovel 0x5810 sub 1)
    /// - P_0x2040 (Lanrovel 0x8256)
    /// and prepares those notifications accordingly.
    /// </summary>
    public class ObjectObservationI1018Sub2I6041I5810Sub1I2040 : ObjectObservationI1018Sub2I6041I5810Sub1
    {
        /// <summary>
        /// Gets or sets the write access protection API to notify write protection state changes.
        /// </summary>
        [Dependency]
        public IWriteAccessProtectionManager WriteAccessProtectionNotification { get; set; }

        /// <summary>
        /// Gets a collection with the parameters which will be observed.
        /// </summary>
        public override ICollection<ParameterId> ParametersToObserve
        {
            get
            {
                // Extends the base set with P_0x2040 so write protection changes are reported in
                // addition to the inherited observations.
                return new List<ParameterId>(base.ParametersToObserve)
                       {
                           // P_0x2040 (Lanrovel 0x8256)
                           new IndexId(0x2040, 0x0)
                       };
            }
        }

        /// <summary>
        /// Notifies that the observed parameter's value has changed.
        /// </summary>
        /// <param name="parameterId"> parameter Id.</param>
        /// <param name="parameterValue">Current parameter value.</param>
        public override void NotifyObservedValueChanged(ParameterId parameterId, IParameterValue parameterValue)
        {
            // The base class handles the inherited parameters first, and then the write protection
            // word is evaluated here.
            base.NotifyObservedValueChanged(parameterId, parameterValue);

            var indexId = parameterId as IndexId;
            if (indexId == null)
            {
                return;
            }

            // P_0x2040 (Lanrovel 0x8256)
            if (0x2040 == indexId.Index)
            {
                var protectionState = WriteProtectionState.Off;

                // The conversion uses regional settings; a device value that cannot be converted
                // to a 16-bit unsigned value throws.
                ushort test = Convert.ToUInt16(parameterValue.DeviceValue, CultureSettings.RegionalSettings);

                // Bit 0 takes priority over bit 1, so a value of 0x03 is reported as
                // ProtectedByParameter.
                if ((test & 0x01) == 0x01) // Device is write protected if Bit 0 set
                {
                    protectionState = WriteProtectionState.ProtectedByParameter;
                }
                else if ((test & 0x02) == 0x02) // Device is write protection authorized if Bit 1 set
                {
                    protectionState = WriteProtectionState.WriteAccessByPassword;
                }

                // A state is sent on every change of 0x2040, including Off when neither bit is
                // set.
                WriteAccessProtectionNotification.NotifyWriteProtectionStateChanged(base.Device, protectionState);
            }
        }
    }
}
