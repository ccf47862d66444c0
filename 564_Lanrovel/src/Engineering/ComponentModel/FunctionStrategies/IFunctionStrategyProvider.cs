namespace Engineering.ComponentModel.FunctionStrategies
{
    /// <summary>
    /// Provides function strategies for a context.
    /// </summary>
    internal interface IFunctionStrategyProvider
    {
        /// <summary>
        /// Gets the function strategy for the specified context.
        /// </summary>
        /// <typeparam name="TStrategyType">The type of the strategy.</typeparam>
        /// <param name="context">The context.</param>
        TStrategyType GetFunctionStrategy<TStrategyType>(object context) where TStrategyType : class, IStrategyContext;
    }

    /// <summary>
    /// Specifies a strategy that works on a context.
    /// </summary>
    internal interface IStrategyContext
    {
        /// <summary>
        /// Gets or sets the context.
        /// </summary>
        object Context { get; set; }
    }
}
