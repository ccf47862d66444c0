/*
 * Abstract adapter base that holds whatever session SetSession hands it, alongside a name and
 * version that derived adapters may override.
 */
using System;
using Lanrovel.Engineering.DataLogger.Contracts.Session;

namespace Lanrovel.Datalogger.Implementations.Adapters
{
    public abstract class Adapter : IAdapter
    {
        #region Private

        string name = string.Empty;

        ISession currentSession;

        System.Version version;
        #endregion

        public virtual string Name { get { return name; } }
        public virtual Version Version { get { return version; } }

        public ISession Session { get { return currentSession; } }

        protected Adapter()
        {
        }

        public void SetSession(ISession session)
        {
            // Replaces any earlier session without checks; Session returns null until first
            // called.
            currentSession = session;
        }
    }
}
