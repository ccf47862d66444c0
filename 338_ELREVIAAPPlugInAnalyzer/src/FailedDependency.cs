/*---------------------------------------------------------------------------*/
/// <summary>Analyzer for ELREVIA application plugins (managed DLLs)</summary>
namespace ELREVIA.APPlugInAnalyzer
{
    /*-----------------------------------------------------------------------*/
    /// <summary>Represents a missing dependency, i.e. an assembly that is required but could not be loaded.</summary>
    public class FailedDependency
    {
        /*-------------------------------------------------------------------*/
        public string Name { get; set; }
        /// <summary>
        /// Cause is the text recorded for the failure, taken from the value of the context's
        /// failed-dependency entry.
        /// </summary>
        public string Cause { get; set; }
        /// <summary>
        /// True when the name of this failed dependency was also recorded as found in the GAC.
        /// </summary>
        public bool FoundInGac { get; set; }
    }
}
