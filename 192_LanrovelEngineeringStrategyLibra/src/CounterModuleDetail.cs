namespace Lanrovel.Engineering.StrategyLibrary
{
    /// <summary>
    /// Class is used to store the detail of counter modules
    /// </summary>
    internal class CounterModuleDetail
    {
        /// <summary>
        /// Number of channels present in a module
        /// </summary>
        public int NumberOfChannel { set; get; }

        /// <summary>
        /// Number of distinct entries present in index 6000
        /// </summary>
        public int NumberofDistinctEntries6000 { set; get; }

        /// <summary>
        /// Number of distinct entries present in index 7000
        /// </summary>
        public int NumberofDistinctEntries7000 { set; get; }
       
    }
}
