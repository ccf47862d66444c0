namespace Lanrovel.Implementations.Packages.Attributes
{
    /// <summary>
    /// Sets whether a filter keeps or drops the packages it matches.
    /// </summary>
    internal enum Mode
    {
        /// <summary>
        /// Include all packages that match a filter criteria. 
        /// </summary>
        Include,

        /// <summary>
        /// Exclude all packages that match a filter criteria.
        /// </summary>
        Exclude
    }
}
