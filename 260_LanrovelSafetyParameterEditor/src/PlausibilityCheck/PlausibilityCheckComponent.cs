using System.Collections.Generic;
using System.Linq;
using Lanrovel.Safety.Events;
using Lanrovel.Safety.Model;
using Lanrovel.Safety.Services;
using Lanrovel.Safety.Strategies;
using Prism.Events;

namespace Lanrovel.Safety.PlausibilityCheck
{
    /// <summary>
    /// Checks a parameter set with the plausibility strategy that the safety option description
    /// names (its strategy "PlausibilityCheck"); a set is plausible when that strategy reports no
    /// error. Without a description or a registered strategy of that name there is no check.
    /// </summary>
    public class PlausibilityCheckComponent : IPlausibilityCheck
    {
        private const string StrategyName = "PlausibilityCheck";
        private const string DeviceFamilyProperty = "DeviceFamily";

        private readonly IDescriptionManager descriptionManager;
        private readonly IEventAggregator eventAggregator;
        private readonly IEnumerable<IPlausibilityCheckStrategy> strategies;
        private readonly ICommonSettings commonSettings;

        public PlausibilityCheckComponent(IDescriptionManager descriptionmanager, IEventAggregator eventaggregator, IEnumerable<IPlausibilityCheckStrategy> strategies, ICommonSettings commonsettings)
        {
            this.descriptionManager = descriptionmanager;
            this.eventAggregator = eventaggregator;
            this.strategies = strategies;
            this.commonSettings = commonsettings;
        }

        public bool HasPlausibilityCheck => Strategy != null;

        /// <summary>
        /// The errors the described strategy finds; failed when there is no strategy to check with.
        /// </summary>
        public OperationResult<PlausibilityErrorCollection> CheckPlausibility(IEnumerable<IParameterValue> parameterValues)
        {
            var strategy = Strategy;
            if (strategy == null)
            {
                var result = new OperationResult<PlausibilityErrorCollection>(false, new PlausibilityErrorCollection());
                result.AddMessage($"No plausibility check '{Description?.Implementation}' is available.");
                return result;
            }

            return strategy.CheckPlausibility(parameterValues, DeviceFamily);
        }

        /// <summary>
        /// Checks the set and tells the subscribers of PlausibilityCheckEvent the outcome; a missing
        /// check counts as not plausible.
        /// </summary>
        public void StartPlausibilityCheck(IEnumerable<IParameterValue> parameterValues)
        {
            var result = CheckPlausibility(parameterValues);
            var errors = result.ResultObject ?? new PlausibilityErrorCollection();
            if (!HasPlausibilityCheck)
            {
                errors = new PlausibilityErrorCollection(new List<PlausibilityError> { new PlausibilityError(result.Message) });
            }

            var isPlausible = HasPlausibilityCheck && errors.Count == 0;
            eventAggregator?.GetEvent<PlausibilityCheckEvent>().Publish(new PlausibilityCheckEvent(isPlausible, isPlausible ? null : errors));
        }

        private ISafetyOptionStrategy Description => descriptionManager.SafetyOptionDescription?.GetStrategy(StrategyName);

        private IPlausibilityCheckStrategy Strategy
        {
            get
            {
                var description = Description;
                return description == null ? null : strategies.FirstOrDefault(s => s.Name == description.Implementation);
            }
        }

        /// <summary>
        /// The family the description gives the strategy, else the device's type.
        /// </summary>
        private string DeviceFamily =>
            Description?.Properties?.FirstOrDefault(p => p.Name == DeviceFamilyProperty)?.Value
            ?? commonSettings?.DeviceInformation?.DeviceType;
    }
}
