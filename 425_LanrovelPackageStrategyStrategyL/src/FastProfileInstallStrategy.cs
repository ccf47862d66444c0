namespace Lanrovel.PackageStrategy.StrategyLibrary
{
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Represents the installation strategy for fast profile lpks.
    /// Because the fast profiles have dynamic Guids (based on the database of fast) matching and 
    /// assumes same attributes to be the same module package.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible", Justification = "Reviewed. Suppression is OK here.")]
    public class FastProfileInstallStrategy : DefaultGuidInstallStrategy
    {
        /// <summary>
        /// Gets the name of the strategy.
        /// </summary>
        /// <value>The name of the strategy.</value>
        public override string Name
        {
            get { return "FASTProfileStrategy"; }
        }
    }
}
