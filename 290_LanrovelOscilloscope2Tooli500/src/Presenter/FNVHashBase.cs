/*
 * Shared base for the FNV hashes that holds the 32-bit constants; the constructor records the hash
 * size in bits and resets the state through Initialize.
 */
using System.Security.Cryptography;

namespace Lanrovel.Oscilloscope2.Tool.i500.Presenter
{
    public abstract class FNVHashBase : HashAlgorithm
    {
        protected const uint FNV32_PRIME = 0x1000193;
        protected const uint FNV32_OFFSETBASIS = 0x811C9DC5;

        protected FNVHashBase(int hashSize)
        {
            HashSizeValue = hashSize;
            Initialize();
        }
    }
}
