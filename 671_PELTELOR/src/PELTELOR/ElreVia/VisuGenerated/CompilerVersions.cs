namespace PELTELOR.ElreVia.VisuGenerated
{
    using PELTELOR.ElreVia.Core.LanguageModel;

    /// <summary>
    /// This class is used to check if the CompilerVersion is greater/equal than 
    /// the required CompilerVersion that is hard coded. 
    /// This has to be done, because some things will work just from a specific CompilerVersion
    /// and if a CompilerVersion is too old the compiler will throw exceptions and don't work.
    /// That is why some things must be adjusted for the right CompilerVersion
    /// </summary>
    internal static class CompilerVersions
    {
        #region Properties

        /// <summary>
        /// Gets whether the CompilerVersion is 3.5.8.0 or newer
        /// </summary>
        internal static bool GE_V35_8
        {
            get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0); }
        }

        #endregion
    }
}
