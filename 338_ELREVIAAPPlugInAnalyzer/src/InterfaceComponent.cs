using System.Collections.Generic;
using System.Reflection;

/*---------------------------------------------------------------------------*/
/// <summary>Analyzer for ELREVIA application plugins (managed DLLs)</summary>
namespace ELREVIA.APPlugInAnalyzer
{
    /*-----------------------------------------------------------------------*/
    /// <summary>Represents an interface component.</summary>
    public class InterfaceComponent
    {
        /*-------------------------------------------------------------------*/

        /// <summary>The name of the assembly.</summary>
        public string AssemblyName { get; set; }

        /// <summary>The codebase of the assembly. This is the original codebase, where the interface file was found.</summary>
        public string Codebase { get; set; }

        /// <summary>The runtime version of the interface component.</summary>
        public string RuntimeVersion { get; set; }

        /// <summary>The processor architecture of the interface component.</summary>
        public ProcessorArchitecture ProcessorArchitecture { get; set; }

        /// <summary>Related files and artifacts</summary>
        public RelatedFiles RelatedFiles { get; set; }

        /// <summary>The collection of types in this interface dll.</summary>
        public ICollection<TypeInformation> TypeInfos { get; set; }
    }
}
