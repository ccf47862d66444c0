/*
 * Empty block write result with a settable support flag and a separate custom write result.
 */
namespace Lanrovel.Communication.Ld2.Service.Driver.Contracts.Results
{
    public class WriteBlockSpecificResult : WriteBlockResult
    {
        public WriteBlockSpecificResult() : base() { }
        public bool IsBlockWriteSupported { get; set; }
        public WriteBlockResult WriteBlockResultCustom { get; set; }
    }
}
