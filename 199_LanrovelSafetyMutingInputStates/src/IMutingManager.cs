/*
 * Contract that names a strategy and supplies a muting strategy for a given safety option
 * description.
 */
using Lanrovel.Safety.Model;
using Lanrovel.Safety.Strategies;

namespace Lanrovel.Safety.MutingInputStates
{
    public interface IMutingManager
    {
        string StrategyName { get; }

        IMutingStrategy GetMutingStrategy(ISafetyOptionDescription safetyOptionDescription);
    }
}
