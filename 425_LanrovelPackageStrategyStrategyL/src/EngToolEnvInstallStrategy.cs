namespace Lanrovel.PackageStrategy.StrategyLibrary
{
    using System;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Represents the installation strategy for engineering tool environments.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible", Justification = "Reviewed. Suppression is OK here.")]
    [CLSCompliant(false)]
    public class EngToolEnvInstallStrategy : DefaultInstallStrategy
    {
        /// <summary>
        /// Gets the name of the strategy.
        /// </summary>
        /// <value>The name of the strategy.</value>
        public override string Name
        {
            get { return "EngToolEnvInstallStrategy"; }
        }
    }
    
}
