using System;
using System.Collections.Generic;
using System.Reflection;

/*---------------------------------------------------------------------------*/
/// <summary>Analyzer for ELREVIA application plugins (managed DLLs)</summary>
namespace ELREVIA.APPlugInAnalyzer
{
    /*-----------------------------------------------------------------------*/
    /// <summary>Represents an plug-in component.</summary>
    public class PlugInComponent
    {
        /*-------------------------------------------------------------------*/

        /// <summary>The name of the assembly.</summary>
        public string AssemblyName { get; set; }

        /// <summary>The codebase of the assembly.</summary>
        public string Codebase { get; set; }

        /// <summary>
        /// Taken from the assembly info, as for interface components.
        /// </summary>
        public ProcessorArchitecture ProcessorArchitecture { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }

        public string Company { get; set; }

        public string Product { get; set; }

        public string Copyright { get; set; }

        public string Trademark { get; set; }

        /// <summary>
        /// Nullable, since it is copied from the plug-in attribute info and may have no value.
        /// </summary>
        public int? APLayer { get; set; }

        public ICollection<string> LicenseProtectionData { get; set; }

        public ICollection<string> AlternativeLicenseProtectionData { get; set; }

        /// <summary>
        /// Comes from the plug-in attribute info, not from the assembly's own identity.
        /// </summary>
        public Guid Guid { get; set; }

        public Version Version { get; set; }

        public string PlugInKey { get; set; }

        /// <summary>
        /// Flags that go with PlugInKey, copied from the same plug-in attribute info.
        /// </summary>
        public ICollection<string> PlugInKeyFlags { get; set; }

        public string AlternativeLicenseInformationTextResourceName { get; set; }

        public string AlternativeLicenseInformationTextResourceIdentifier { get; set; }

        public string LicenseAgreementResourceName { get; set; }

        /// <summary>
        /// Left null when type infos are not requested, and holds only types that have a type GUID.
        /// </summary>
        public ICollection<TypeInformation> TypeInfos { get; set; }

        /// <summary>Related files and artifacts</summary>
        public RelatedFiles RelatedFiles { get; set; }
    }
}
