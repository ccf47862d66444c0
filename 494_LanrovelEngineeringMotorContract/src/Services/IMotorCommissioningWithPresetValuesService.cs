/*
 * Declares a service that gives a device's motor data partition name and fills preset motor and
 * plant parameter values for a motor description index entry.
 */
using Lanrovel.Engineering;
using Lanrovel.Engineering.Motor.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;
using System.Collections.Generic;

namespace Lanrovel.Engineering.Motor.Contracts.Services
{
    [Service]
    public interface IMotorCommissioningWithPresetValuesService
    {
        #region methods

        string GetMotorDataPartitionName(IDevice device);

        /// <summary>
        /// Out parameters must be assigned before any normal return, so both dictionaries are set
        /// even when the result is false, possibly to null.
        /// </summary>
        bool GetPresetValuesUsingMotorDataPartition(
            IDevice device,
            IMotorDescriptionIndexEntry motorDescriptionIndexEntry,
            out IDictionary<ParameterId, IResult<string, IParameterValue>> motorParameterValues, 
            out IDictionary<ParameterId, IResult<string, IParameterValue>> plantParameterValues,
            MonitoringUserInput monitoringUserInput);

        #endregion
    }
}
