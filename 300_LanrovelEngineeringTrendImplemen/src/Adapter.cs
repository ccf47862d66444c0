using System;
using Lanrovel.Engineering.DataLogger.Contracts.Session;
using Microsoft.Practices.Unity;

namespace Lanrovel.Engineering.Trend.Implementations.Adapters
{
    /// <summary>
    /// Base class for extension adapter class.
    /// </summary>
    public abstract class Adapter : IAdapter
    {
        /// <summary>
        /// Holds whatever the host last passed to SetSession; it stays null until the first call,
        /// so Session returns null before the host assigns one.
        /// </summary>
        private ISession currentSession;
        /// <summary>
        /// Starts empty, and nothing in this class assigns it, so Name returns an empty string
        /// unless a derived class overrides it.
        /// </summary>
        private string name = string.Empty;
        private Version version;

        /// <summary>
        /// Gets the name of the adapter.
        /// </summary>
        /// <value>
        /// Name of the adapter.
        /// </value>
        public virtual string Name => name;

        /// <summary>
        /// Gets the version of the adapter.
        /// </summary>
        /// <value>
        /// Version of the adapter.
        /// </value>
        public virtual Version Version => version;

        /// <summary>
        /// Gets the current session.
        /// </summary>
        /// <value>
        /// Current session.
        /// </value>
        public ISession Session => currentSession;

        /// <summary>
        /// Sets the current session.
        /// </summary>
        /// <param name="session">Session to use as the current session.</param>
        public void SetSession(ISession session)
        {
            // Replaces any earlier session without a null check, so passing null clears the
            // current session.
            currentSession = session;
        }
    }
}
