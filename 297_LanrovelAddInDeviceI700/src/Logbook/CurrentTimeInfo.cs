using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.ServiceDataUpload.Contracts.Model;

namespace Lanrovel.AddIn.DeviceI700.Logbook
{
    /// <summary>
    /// The device time shown above the i700 logbook, declared by no part. No part names the i700 parameter
    /// that holds the device time, so it names none: the logbook then subscribes to no time parameter.
    /// </summary>
    public class CurrentTimeInfo : ICurrentTimeInfo
    {
        public ParameterId ParameterId => ParameterId.Empty;

        public string GetValueText(IParameterValue parameterValue)
        {
            return parameterValue?.Value?.ToString();
        }
    }
}
