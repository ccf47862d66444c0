/*
 * Names the hash algorithms a package can declare, with Default at zero.
 */
namespace DrameTro.Dictionary
{
    public enum PackageHashAlgorithm
    {
        Default = 0,
        SHA512 = 1
    }
}
