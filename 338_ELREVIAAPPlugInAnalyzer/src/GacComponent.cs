/*---------------------------------------------------------------------------*/
/// <summary>Analyzer for ELREVIA application plugins (managed DLLs)</summary>
namespace ELREVIA.APPlugInAnalyzer
{
    /*-----------------------------------------------------------------------*/
    /// <summary>Represents an external assembly in the GAC.</summary>
    public class GacComponent
    {
        /*-------------------------------------------------------------------*/

        /// <summary>The name of the assembly.</summary>
        public string Name { get; set; }

        /// <summary>The original codebase of the assembly in the GAC.</summary>
        public string Codebase { get; set; }

        /// <summary>Related files and artifacts</summary>
        public RelatedFiles RelatedFiles { get; set; }
    }
}
