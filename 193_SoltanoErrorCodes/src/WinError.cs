/*
 * Holds a Windows-style int code, where zero means no error.
 */
namespace Soltano.ErrorCodes
{
    public class WinError
    {
        public const int NoError = 0; // No error
    }
}
