/*
 * Enumerates three security levels stored as single bytes, numbered 0 to 2.
 */
namespace Lanrovel.Engineering.Security.Contracts.Services
{
    public enum SecurityStatus : byte
    {
        FactoryDefault = 0x00,
        MinimumSecurity = 0x01,
        DefaultSecurity = 0x02,
    }
}
