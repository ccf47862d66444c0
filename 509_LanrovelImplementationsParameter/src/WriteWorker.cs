using Lanrovel.Engineering;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Microsoft.Practices.Unity;
using System.Threading;

namespace Lanrovel.Implementations.Parameter {
    /// <summary>
    /// Class that encapsulate the write of an item. <see cref="IParameterResultNotification"/> components can be informed about the result.
    /// </summary>
    internal class WriteWorker {
        private readonly IParameterResultNotification notification;
        private readonly IParameterValue parameterValue;
        private readonly ParameterValueDataSource? dataSource;
        private IParameterManager parameterManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="WriteWorker"/> class.
        /// </summary>
        /// <param name="notification">The notification.</param>
        /// <param name="parameterValue">The parameter value.</param>
        /// <param name="dataSource">The data source (undefined values are taken from current... e.g. data source cache).</param>
        public WriteWorker(IParameterResultNotification notification, IParameterValue parameterValue, ParameterValueDataSource? dataSource) {
            this.notification = notification;
            this.parameterValue = parameterValue;
            this.dataSource = dataSource;
        }

        /// <summary>
        /// Gets or sets the parameter manager.
        /// </summary>
        [Dependency]
        public IParameterManager ParameterManager {
            get {
                if (parameterManager == null) {
                    // Lazy injection on first use, so a worker constructed without the container
                    // still resolves its manager before writing.
                    SystemManager.InjectServices(this);
                }
                return parameterManager;
            }
            set { parameterManager = value; }
        }

        /// <summary>
        /// Starts this worker in a new thread.
        /// </summary>
        public void Start() {
            new Thread(DoWork) {
                // Copying the caller's cultures keeps number formatting and localized messages on
                // the worker thread the same as on the starting thread.
                Name = "WriteItems",
                CurrentCulture = Thread.CurrentThread.CurrentCulture,
                CurrentUICulture = Thread.CurrentThread.CurrentUICulture
            }.Start();
        }

        /// <summary>
        /// Writes the parameter value.
        /// </summary>
        private void DoWork() {
            var result = ParameterManager.Write(parameterValue, dataSource);
            // The notification is optional; with null the write still runs and the result is
            // discarded.
            notification?.NotifyFinished(result);
        }
    }
}
