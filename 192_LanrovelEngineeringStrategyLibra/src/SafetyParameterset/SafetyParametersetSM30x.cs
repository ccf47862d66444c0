/*
 * Reads the device's safety parameter set version as one byte from parameter code 15016, subcode
 * 0, using the injected parameter communication service. It returns the value as an int, or null
 * when the value cannot be read.
 */
using System;
using Lanrovel.Engineering.SafetyEditor.Contracts.Strategies;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;

namespace Lanrovel.Engineering.StrategyLibrary.SafetyParameterset
{
    class SafetyParametersetSM30x : ISafetyParametersetStrategy
    {
        [Dependency]
        public IParameterCommunication ParameterCommunication { get; set; }

        public int? ReadSafetyParametersetVersion()
        {           
            CodeId paramIdSafetyVersion = new CodeId(15016, 0);

            try
            {
                var result = ParameterCommunication.ReadByte(this.Device, paramIdSafetyVersion);
                // A null result or a result flagged with an error leads to the null return. Any
                // exception thrown by the read is swallowed by the empty catch and gives the same
                // outcome.
                if ((null != result) && (!result.HasError))
                {
                    return Convert.ToInt32(result.ResultObject);                    
                }
            }
            catch { }

            return null;
        }

        #region IDeviceStrategy Members

        public IDevice Device { get; set; }

        #endregion
    }
}
