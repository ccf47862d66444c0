/*
 * Holds the salt that both encryption directions feed into key derivation; changing it stops
 * stored values from decrypting.
 */
using System.Security.Cryptography;
using System.Windows.Forms;

namespace ELREVIA.WebBrowserIntegration
{
    static class WhiteStuff
    {
        internal static readonly byte[] HASH_SALT = new byte[] { 0x53, 0x41, 0x4C, 0x54, 0x5F, 0x50, 0x4C, 0x41, 0x43, 0x45, 0x48, 0x4F, 0x4C, 0x44, 0x45, 0x52 };
    }
}
