using Lanrovel.Engineering;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Microsoft.Practices.Unity;
using System.Threading;

namespace Lanrovel.Implementations.Parameter {

    /// <summary>
    /// Class that encapsulate the read of an item. <see cref="IParameterResultNotification"/> components can be informed about the result.
    /// </summary>
    internal class ReadWorker {

        /// <summary>
        /// Not readonly because Unity property injection assigns it through the setter.
        /// </summary>
        private IParameterManager parameterManager;
        private readonly IParameterResultNotification notification;
        private readonly IParameter parameter;
        private readonly ParameterValueDataSource? dataSource;

        /// <summary>
        /// Initializes a new instance of the <see cref="ReadWorker"/> class.
        /// </summary>
        /// <param name="notification">The notification.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="dataSource">The data source.</param>
        public ReadWorker(IParameterResultNotification notification, IParameter parameter, ParameterValueDataSource? dataSource) {
            this.notification = notification;
            this.parameter = parameter;
            this.dataSource = dataSource;
        }

        /// <summary>
        /// Gets or sets the parameter manager.
        /// </summary>
        [Dependency]
        public IParameterManager ParameterManager {
            get {
                if (parameterManager == null) {
                    // Lazy injection on first use; if injection leaves the field null, DoWork
                    // fails with a NullReferenceException on the worker thread.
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
                // Both workers use the same thread name. Copying the caller's cultures keeps
                // parsing and localized messages consistent with the starting thread.
                Name = "WriteItems",
                CurrentCulture = Thread.CurrentThread.CurrentCulture,
                CurrentUICulture = Thread.CurrentThread.CurrentUICulture
            }.Start();
        }

        /// <summary>
        /// Reads the parameter.
        /// </summary>
        private void DoWork() {
            var result = ParameterManager.Read(parameter, dataSource);
            // The notification is optional; with null the read still runs and the result is
            // discarded.
            notification?.NotifyFinished(result);
        }
    }
}
