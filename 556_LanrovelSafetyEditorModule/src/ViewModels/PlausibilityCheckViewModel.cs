namespace Lanrovel.Safety.EditorModule.ViewModels
{
    using Prism.Events;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using NLog;
    using System.Linq;
    using Lanrovel.Safety.Model; using Lanrovel.Safety.Events;
    using Lanrovel.Safety.Services;
    using System.ComponentModel;
    using Strategies;
    using System.Globalization;

    /// <summary>
    /// View model for the plausibility check.
    /// </summary>
    public class PlausibilityCheckViewModel : Observable<PlausibilityCheckViewModel>
    {
        /// <summary>
        /// Logger instance.
        /// </summary>
        private static readonly Logger Logger = LogManager.GetLogger("PlausibilityCheckViewModel");

        /// <summary>
        /// Name of the has plausibility errors property.
        /// </summary>
        private static readonly PropertyChangedEventArgs HasPlausibilityErrorsProperty = CreateArgs(x => x.HasPlausibilityErrors);

        /// <summary>
        /// Name of the has plausibility check missing property.
        /// </summary>
        private static readonly PropertyChangedEventArgs HasPlausibilityCheckMissingProperty = CreateArgs(x => x.HasPlausibilityCheckMissing);

        /// <summary>
        /// Name of the plausibility errors property.
        /// </summary>
        private static readonly PropertyChangedEventArgs PlausibilityErrorsProperty = CreateArgs(x => x.PlausibilityErrors);

        /// <summary>
        /// State of the has plausibility errors property.
        /// </summary>
        private bool hasPlausibilityErrors;

        /// <summary>
        /// State of the has plausibility check missing property.
        /// </summary>
        private bool hasPlausibilityCheckMissing;

        /// <summary>
        /// State of the plausibility errors property.
        /// </summary>
        private PlausibilityErrorCollection plausibilityErrors;

        /// <summary>
        /// Gets the plausibility check.
        /// </summary>
        private IPlausibilityCheck PlausibilityCheck { get; set; }

        /// <summary>
        /// Gets or sets the parameter manager.
        /// </summary>
        private ISafetyParameterManager ParameterManager { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="PlausibilityCheckViewModel"/> class.
        /// </summary>
        /// <param name="eventAggregator">The event aggregator.</param>
        /// <param name="parameterManager">The parameter setting manager.</param>
        /// <param name="plausibilityCheck">The plausibility check.</param>
        /// <param name="strategies">The strategies.</param>
        public PlausibilityCheckViewModel(IEventAggregator eventAggregator, ISafetyParameterManager parameterManager, IPlausibilityCheck plausibilityCheck,IDescriptionManager descriptionmanager, IEnumerable<IPlausibilityCheckStrategy> strategies)
        {
            // Strategies and description manager are stored before the checks, since they are not
            // validated.
            this.Strategies = strategies;
            this.DescriptionManager = descriptionmanager;

            if (parameterManager == null)
            {
                throw new ArgumentNullException("parameterManager");
            }

            if (eventAggregator == null)
            {
                throw new ArgumentNullException("eventAggregator");
            }

            this.ParameterManager = parameterManager;
            this.PlausibilityCheck = plausibilityCheck;

            // Each new parameter set starts a new check; results arrive separately through
            // PlausibilityCheckEvent.
            eventAggregator.GetEvent<ParametersetChangedEvent>().Subscribe(this.DoPlausibilityCheck);
            eventAggregator.GetEvent<PlausibilityCheckEvent>().Subscribe(this.PlausibilityCheckFinished);
            // Runs an initial check so the state is known before any parameter set changes.
            this.DoPlausibilityCheck(parameterManager.ParametersetChecksum);
        }
        internal IDescriptionManager DescriptionManager { get; set; }
        internal IEnumerable<IPlausibilityCheckStrategy> Strategies { get; set; }

        /// <summary>
        /// Gets the has plausibility errors property.
        /// </summary>
        public bool HasPlausibilityErrors
        {
            get
            {
                return this.hasPlausibilityErrors;
            }

            private set
            {
                // Raised on every set, even when the value is unchanged.
                this.hasPlausibilityErrors = value;
                this.OnPropertyChanged(HasPlausibilityErrorsProperty);
            }
        }

        /// <summary>
        /// Gets the has plausibility error property. True if the plausibility check
        /// has been skipped.
        /// </summary>
        public bool HasPlausibilityCheckMissing
        {
            get
            {
                return this.hasPlausibilityCheckMissing;
            }

            private set
            {
                this.hasPlausibilityCheckMissing = value;
                this.OnPropertyChanged(HasPlausibilityCheckMissingProperty);
            }
        }
 
        /// <summary>
        /// Gets the plausibility error.
        /// </summary>
        public PlausibilityErrorCollection PlausibilityErrors
        {
            get
            {
                return this.plausibilityErrors;
            }

            private set
            {
                this.plausibilityErrors = value;
                this.OnPropertyChanged(PlausibilityErrorsProperty);
            }
        }

        /// <summary>
        /// Handle event of plausibility check finished.
        /// </summary>
        /// <param name="args">The plausibility check event data.</param>
        private void PlausibilityCheckFinished(PlausibilityCheckEvent args)
        {
            this.HasPlausibilityErrors = !args.IsPlausible;

            // Throws if the description has no safety option description; a null strategy
            // description counts as missing.
            ISafetyOptionStrategy strategyDescription = this.DescriptionManager.SafetyOptionDescription.GetStrategy("PlausibilityCheck");
            if (this.HasPlausibilityErrors)
            {
                this.PlausibilityErrors = args.PlausibilityMessages;
                // True when no registered strategy implements the described check, so errors may
                // come from a skipped check rather than bad values.
                var hasPlausibilityCheckStrategy = this.Strategies.All(strategy => strategyDescription == null || strategy.Name != strategyDescription.Implementation);
                this.HasPlausibilityCheckMissing = hasPlausibilityCheckStrategy;
            }
            else
            {
                // HasPlausibilityCheckMissing is not reset here and keeps its last value after a
                // passing check.
                this.PlausibilityErrors = null;
            }
        }

        /// <summary>
        /// Start plausibility check.
        /// </summary>
        /// <param name="obj">The checksum of the parameter set.</param>
        private void DoPlausibilityCheck(Checksum obj)
        {

            ReadOnlyCollection<IParameterValue> parameterValues = null;
            try
            {
                // Reading the values can throw on a set that cannot be decoded; that is only
                // logged as a warning.
                parameterValues = this.ParameterManager.ParameterValues;
            }
            catch(Exception plausibilityException)
            {
                Logger.Warn(CultureInfo.InvariantCulture, "Invalid parameter values when starting of plausibility check ({0}).", plausibilityException.Message);
            }

            //not play safe if parameter coding is not plausible
            if(parameterValues != null)
            {
                
                this.PlausibilityCheck.StartPlausibilityCheck(parameterValues);
            }
            
        }
    }
}
