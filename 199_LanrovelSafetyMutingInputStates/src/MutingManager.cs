using System;
using System.Collections.Generic;
using System.Linq;
using Lanrovel.Safety.Model;
using Lanrovel.Safety.Strategies;

namespace Lanrovel.Safety.MutingInputStates
{
    /// <summary>
    /// This class represents the manager, used for selecting the appropriate device specific strategy.
    /// </summary>
    public class MutingManager : IMutingManager
    {
        public string StrategyName => "MutingStrategy";

        private IEnumerable<IMutingStrategy> MutingStrategies;

        /// <summary>
        /// Gets a new IMutingStrategy instance.
        /// </summary>
        /// <param name="mutingstrategies">The muting strategies.</param>
        public MutingManager(IEnumerable<IMutingStrategy> mutingstrategies)
        {
            MutingStrategies = mutingstrategies;
        }

        /// <summary>
        /// Gets the muting strategy.
        /// </summary>
        /// <param name="safetyOptionDescription">The safety option description instance.</param>
        public IMutingStrategy GetMutingStrategy(ISafetyOptionDescription safetyOptionDescription)
        {
            if (MutingStrategies != null && safetyOptionDescription != null)
            {
                // The description names the device-specific implementation under the fixed key
                // StrategyName.
                var strategy = safetyOptionDescription.GetStrategy(StrategyName);

                if (strategy != null)
                {
                    // Matched case-sensitively against each strategy's Name, which for the iSeries
                    // strategy is its type name. If names repeat, the first match wins.
                    return MutingStrategies.FirstOrDefault(ts => strategy.Implementation.Equals(ts.Name, StringComparison.Ordinal));
                }
            }

            // Null when either input is missing, the description has no entry for the key, or no
            // registered strategy matches.
            return null;
        }
    }
}
