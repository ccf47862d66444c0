/*
 * Builds the requested strategy type for a context, or returns null to decline.
 */
namespace Engineering.ComponentModel.FunctionStrategies
{
    public interface IFunctionStrategyFactory
    {
        TStrategyType GetFunctionStrategy<TStrategyType>(object context) where TStrategyType : class, IFunctionStrategy;
    }
}
