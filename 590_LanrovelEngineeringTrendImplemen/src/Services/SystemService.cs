/*
 * Base for the session-backed services: SetSession stores the session that Session and Context
 * read; before it is called, Session is null and reading Context throws.
 */
using Lanrovel.Engineering.DataLogger.Contracts.Session;

namespace Lanrovel.Engineering.Trend.Implementation.Services
{
    public abstract class SystemService : ISystemService
    {
        #region Protected declarations

        private ISession currentSession;

        protected ISession Session => currentSession;

        protected IDomainObject Context => currentSession.Context;

        #endregion

        #region ISystemServices Members

        public void SetSession(ISession session)
        {
            currentSession = session;
        }

        #endregion

    }
}
