namespace Lanrovel.Engineering.PackageManagement.Contracts.Services.Strategies
{
    using Lanrovel.Engineering.PackageManagement.Contracts.Model;

    /// <summary>
    /// Contract for an import strategy used in development mode
    /// </summary>
    public interface IDevelopmentImportStrategy : IImportModuleStrategy
    {
        /// <summary>
        /// Gets the name of the development strategy. To be used in gui.
        /// </summary>
        string StrategyName { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is permitted to use this strategy.
        /// </summary>
        bool IsPermitted { get; }

        /// <summary>
        /// Gets or sets a value indicating whether gui is used while preparing package.
        /// </summary>
        bool UseGui { get; set; }
    }
}
