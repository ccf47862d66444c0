/*
 * Session context plus generic lookups for system services, adapters and strategies, each
 * constrained to a class of that kind.
 */
namespace Lanrovel.Engineering.DataLogger.Contracts.Session
{
    public interface ISession
    {
        IDomainObject Context { get; }
        T GetSystemService<T>() where T : class, ISystemService;
        T GetAdapter<T>() where T : class, IAdapter;
        T GetStrategy<T>() where T : class, IStrategy;
    }
}
