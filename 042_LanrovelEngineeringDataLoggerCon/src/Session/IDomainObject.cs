/*
 * Equality contract for domain objects; GetHashCode is already met by Object, so only
 * Equals(IDomainObject) needs new code.
 */
namespace Lanrovel.Engineering.DataLogger.Contracts.Session
{
    public interface IDomainObject
    {
        bool Equals(IDomainObject obj);
        int GetHashCode();
    }
}
