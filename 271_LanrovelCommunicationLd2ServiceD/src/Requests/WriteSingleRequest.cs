/*
 * Immutable pair of a DrvParameter and the untyped value to write to it.
 */
namespace Lanrovel.Communication.Ld2.Service.Driver.Contracts.Requests
{
    public class WriteSingleRequest
    {
        public WriteSingleRequest(DrvParameter parameter, object value)
        {
            Parameter = parameter;
            Value = value;
        }

        public DrvParameter Parameter { get; }
        public object Value { get; }
    }
}
