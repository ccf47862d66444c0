using Lanrovel.Engineering.DataLogger.Contracts.Session;

namespace Lanrovel.Datalogger.Implementation.Services
{
    /// <summary>
    /// SystemService
    /// </summary>
    public abstract class SystemService : ISystemService
    {
        #region Private Fields
        /// <summary>
        /// Stays null until SetSession is called; Session and Context depend on it being set.
        /// </summary>
        private ISession currentSession;
        #endregion Private Fields

        #region Public Functions
        /// <summary>
        /// To set Session
        /// </summary>
        /// <param name="session">session object</param>
        public void SetSession(ISession session)
        {
            // Can be called again to rebind the service to another session; later lookups then use
            // the new one.
            this.currentSession = session;
        }
        #endregion Public Functions

        #region Public Properties
        /// <summary>
        /// Gets the current session.
        /// </summary>
        /// <value>The current session.</value>
        protected ISession Session
        {
            get { return this.currentSession; }
        }

        /// <summary>
        /// Gets the context.
        /// </summary>
        /// <value>The context.</value>
        protected IDomainObject Context
        {
            get
            {
                // Throws NullReferenceException if SetSession was never called, since
                // currentSession is dereferenced directly.
                return this.currentSession.Context;
            }
        }
        #endregion Public Properties
    }
}
