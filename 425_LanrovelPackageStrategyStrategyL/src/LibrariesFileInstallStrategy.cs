namespace Lanrovel.PackageStrategy.StrategyLibrary
{
    using System;
    using System.Diagnostics.CodeAnalysis;

    using Lanrovel.Engineering.Lpk;

    /// <summary>
    /// Represents the installation strategy for library files.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible", Justification = "Reviewed. Suppression is OK here.")]
    [CLSCompliant(false)]
    public class LibrariesFileInstallStrategy : DefaultInstallStrategy
    {
        /// <summary>
        /// Gets the name of the strategy.
        /// </summary>
        /// <value>The name of the strategy.</value>
        public override string Name
        {
            get { return "LibrariesFileStrategy"; }
        }
    }
}
