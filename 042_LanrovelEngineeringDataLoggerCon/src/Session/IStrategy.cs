/*
 * Base contract for strategies, carrying only a name.
 */
namespace Lanrovel.Engineering.DataLogger.Contracts.Session
{
    public interface IStrategy
    {
        string Name { get; }
    }
}
