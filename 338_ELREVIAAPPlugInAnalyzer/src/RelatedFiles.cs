using System.Collections.Generic;

/*---------------------------------------------------------------------------*/
/// <summary>Analyzer for ELREVIA application plugins (managed DLLs)</summary>
namespace ELREVIA.APPlugInAnalyzer
{
    /*-----------------------------------------------------------------------*/
    /// <summary>Represents related files of plugin and interface components</summary>
    public class RelatedFiles
    {
        /*-------------------------------------------------------------------*/

        /// <summary>The collection of linked resources.</summary>
        public ICollection<string> LinkedResources { get; set; }

        /// <summary>The collection of module files.</summary>
        public ICollection<string> ModuleFiles { get; internal set; }

        /// <summary>
        /// The collection of satellite assemblies possibly related to this component.
        /// Consider whether the satellite resource assemblies are really belonging to the current public assembly used. The file paths retrieved here could indeed miss satellites with wrong public keys.
        /// Check these cases after having retrieved resource assemblies and their key with help of the assembly build machine.
        /// </summary>
        public ICollection<string> SatelliteAssemblies { get; internal set; }
    }
}
