using System;
using System.Reactive.Concurrency;

namespace Deployment.Repository.Setup
{
    /// <summary>
    /// An update service specially for setup artifacts.
    /// </summary>
    public class SetupUpdateService : UpdateService<SetupKey, SetupVersion>
    {
        /// <summary>
        /// Create an instance of <see cref="SetupUpdateService"/>.
        /// </summary>
        /// <inheritdoc/>
        public SetupUpdateService(TimeSpan interval, IScheduler? scheduler = null)
            : base(interval, scheduler)
        {
        }
    }
}
