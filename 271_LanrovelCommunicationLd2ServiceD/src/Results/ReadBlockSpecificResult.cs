/*
 * Empty block read result extended with settable support flags and a separate custom block read
 * result.
 */
namespace Lanrovel.Communication.Ld2.Service.Driver.Contracts.Results
{
    public class ReadBlockSpecificResult : ReadBlockResult
    {
        public ReadBlockSpecificResult() : base() { }

        public bool IsBlockReadSupported { get; set; }
        public bool IsDeviceIndexType { get; set; }
        public ReadBlockResult ReadBlockResultCustom { get; set; }
    }
}
