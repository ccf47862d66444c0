using System.Collections.Generic;

namespace Engineering.ComponentModel.FunctionStrategies
{
    /// <summary>
    /// This class holds a list of IFunctionStrategyProvider objects.
    /// IFunctionStrategyProvider objects can be registered by calling the RegisterFunctionStrategyFactory method.
    /// </summary>
    internal class FunctionStrategyRegistry
    {
        // List of registered IFunctionStrategyProvider objects
        #region Fields
        private readonly List<IFunctionStrategyProvider> factories = new List<IFunctionStrategyProvider>();
        #endregion

        #region Methods
        /// <summary>
        /// Registers an IFunctionStrategyProvider object within this object.
        /// </summary>
        /// <param name="factory">The IFunctionStrategyProvider object to register.</param>
        public void RegisterFunctionStrategyFactory(IFunctionStrategyProvider factory)
        {
            // Register the factory within this object
            this.factories.Add(factory);
        }

        /// <summary>
        /// Returns an object that is not null and that supports interface IStrategyContext
        /// based on the given context.
        /// This method loops over all registered factories until one factory returns an object.
        /// </summary>
        /// <typeparam name="TFunctionStrategyType">The type of the strategy.</typeparam>
        /// <param name="context">Some context information. 
        /// The type of the context depends on the type of implementation of IFunctionStrategyProvider.</param>
        /// <returns>An object that is not null and that supports interface IStrategyContext or null.</returns>
        public TFunctionStrategyType GetFunctionStrategy<TFunctionStrategyType>(object context) where TFunctionStrategyType : class, IStrategyContext
        {
            // Loop over all registered factories to get an object
            foreach (IFunctionStrategyProvider factory in this.factories)
            {
                // Providers are asked in the order they were registered, and the first non-null
                // answer wins, so registration order decides the priority among overlapping
                // providers.
                TFunctionStrategyType functionStrategy = factory.GetFunctionStrategy<TFunctionStrategyType>(context);
                if (functionStrategy != null)
                {
                    return functionStrategy;
                }
            }

            // Nothing found, therefore return null
            return null;
        }
        #endregion
    }
}
