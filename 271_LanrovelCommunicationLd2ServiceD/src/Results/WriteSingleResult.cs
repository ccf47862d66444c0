/*
 * Outcome of writing one parameter, with an optional error result and whether it came from the
 * device.
 */
namespace Lanrovel.Communication.Ld2.Service.Driver.Contracts.Results
{
    public class WriteSingleResult
    {
        /// <summary>
        /// Result stays default, which counts as a success.
        /// </summary>
        public WriteSingleResult(DrvParameter parameter, bool isFromDevice)
        {
            Parameter = parameter;
            IsFromDevice = isFromDevice;
        }

        /// <summary>
        /// Error results default to not coming from the device.
        /// </summary>
        public WriteSingleResult(DrvParameter parameter, SoltanoError errorCode, SoltanoErrorCategory errorClass,
            bool isFromDevice = false)
        {
            Result = new DriverResult(errorCode, errorClass);
            Parameter = parameter;
            IsFromDevice = isFromDevice;
        }

        public bool IsFromDevice { get; }
        public DrvParameter Parameter { get; }
        public DriverResult Result { get; }
    }
}
