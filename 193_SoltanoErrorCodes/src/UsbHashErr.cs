/*
 * Holds a USB hash result code as a negative int, not a uint.
 */
namespace Soltano.ErrorCodes
{
    public class UsbHashErr : SoltanoErr
    {
        public const int CannotWriteToPipe = unchecked((int)0x80131500);
    }
}
