/*
 * Base contract for system services, which get their session through SetSession.
 */
namespace Lanrovel.Engineering.DataLogger.Contracts.Session
{
    public interface ISystemService
    {
        void SetSession(ISession session);
    }
}
