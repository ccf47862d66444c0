/*
 * Keeps an ordered list of strategy factories and answers a typed request by asking each factory
 * in registration order, returning the first non-null strategy.
 */
using System.Collections.Generic;

namespace Engineering.ComponentModel.FunctionStrategies
{
    public class FunctionStrategyManager
    {
        public void RegisterFunctionStrategyFactory(IFunctionStrategyFactory factory)
        {
            this.factories.Add(factory);
        }

        public TFunctionStrategyType GetFunctionStrategy<TFunctionStrategyType>(object context) where TFunctionStrategyType : class, IFunctionStrategy
        {
            // The first match wins, so an earlier factory shadows later ones; with no factories or
            // no match the result is null.
            foreach (var factory in this.factories)
            {
                TFunctionStrategyType functionStrategy = factory.GetFunctionStrategy<TFunctionStrategyType>(context);
                if (functionStrategy != null)
                {
                    return functionStrategy;
                }
            }

            return null;
        }

        private readonly List<IFunctionStrategyFactory> factories = new List<IFunctionStrategyFactory>();
    }
}
