/*
 * Base contract for adapters: a name, a version and a session given through SetSession.
 */
using System;

namespace Lanrovel.Engineering.DataLogger.Contracts.Session
{
    public interface IAdapter
    {
        string Name { get; }
        Version Version { get; }
        ISession Session { get; }
        void SetSession(ISession session);
    }
}
