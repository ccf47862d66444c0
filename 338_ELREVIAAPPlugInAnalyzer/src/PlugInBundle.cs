using System.Collections.Generic;

/*---------------------------------------------------------------------------*/
/// <summary>Analyzer for ELREVIA application plugins (managed DLLs)</summary>
namespace ELREVIA.APPlugInAnalyzer
{
    /*-----------------------------------------------------------------------*/
    /// <summary>Represents a bundle of plug-in, interface and gac components.</summary>
    public class PlugInBundle
    {
        /*-------------------------------------------------------------------*/

        /// <summary>The set of <see cref="PlugInComponent"/>s.</summary>
        public ICollection<PlugInComponent> PlugInComponents { get; set; }

        /// <summary>The set of <see cref="InterfaceComponent"/>s.</summary>
        public ICollection<InterfaceComponent> InterfaceComponents { get; set; }

        /// <summary>The set of <see cref="GacComponent"/>s.</summary>
        public ICollection<GacComponent> GacComponents { get; set; }

        /// <summary>The collection of license agreement infos for every referenced interface component.</summary>
        public ICollection<LicenseAgreementResourceInfo> DependentLicenseAgreementResourceInfos { get; set; }

        /// <summary>The set of <see cref="FailedDependency"/>s.</summary>
        public ICollection<FailedDependency> FailedDependencies { get; set; }
    }
}
