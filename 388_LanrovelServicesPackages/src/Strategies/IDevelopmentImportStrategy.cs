using Lanrovel.Services.Packages.Strategies;

namespace Lanrovel.Services.Packages.Strategies {
    /// <summary>
    /// Adds a name and a permission gate to an import strategy.
    /// </summary>
    public interface IDevelopmentImportStrategy : IImportModuleStrategy {
        string StrategyName { get; }

        /// <summary>
        /// This property is part of <see cref="IDevelopmentImportStrategy"/> as core developers may employ a backdoor behavior. 
        /// </summary>
        bool IsPermitted { get; }

        /// <summary>
        /// This property is part of <see cref="IDevelopmentImportStrategy"/> as core developers may employ a backdoor behavior.
        /// </summary>
        bool UseGui { get; set; }
    }
}
