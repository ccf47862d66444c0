/*
 * Outcome of reading one parameter: either a value or an error result, plus whether it came from
 * the device.
 */
namespace Lanrovel.Communication.Ld2.Service.Driver.Contracts.Results
{
    public class ReadSingleResult
    {
        /// <summary>
        /// Result stays default here, so it counts as a success.
        /// </summary>
        public ReadSingleResult(DrvParameter parameter, object value, bool isFromDevice)
        {
            Parameter = parameter;
            Value = value;
            IsFromDevice = isFromDevice;
        }

        /// <summary>
        /// Value stays null on this path, and isFromDevice defaults to false.
        /// </summary>
        public ReadSingleResult(DrvParameter parameter, SoltanoError errorCode, SoltanoErrorCategory errorClass,
            bool isFromDevice = false)
        {
            Parameter = parameter;
            IsFromDevice = isFromDevice;
            Result = new DriverResult(errorCode, errorClass);
        }

        public bool IsFromDevice { get; }
        public DrvParameter Parameter { get; }
        public DriverResult Result { get; }
        public object Value { get; }
    }
}
