/*
 * Entity for one plug-in assembly inside a package: assembly name, codebase, processor
 * architecture, assembly metadata texts, licence protection data, Guid, version and the types it
 * contains. Package is Required, so a plug-in cannot exist without a PPackage, and each PType
 * points back through its PlugIn property.
 */
using System;
using System.Reflection;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;

namespace Deployment.Search.Package.Internal.Entity
{
    [ExcludeFromCodeCoverage]
    public class PPlugIn
    {
        public int Id { get; set; }
        public string AssemblyName { get; set; }
        public string AssemblyNameLower { get; set; }
        public string Codebase { get; set; }
        /// <summary>
        /// Uses the System.Reflection enum, with values such as MSIL or Amd64.
        /// </summary>
        public ProcessorArchitecture ProcessorArchitecture { get; set; }
        public string Title { get; set; }
        public string TitleLower { get; set; }
        public string Description { get; set; }
        public string DescriptionLower { get; set; }
        public string Company { get; set; }
        public string CompanyLower { get; set; }
        public string Product { get; set; }
        public string ProductLower { get; set; }
        public string Copyright { get; set; }
        public string CopyrightLower { get; set; }
        public string Trademark { get; set; }
        public string TrademarkLower { get; set; }
        /// <summary>
        /// Nullable, so a plug-in may carry no APLayer value.
        /// </summary>
        public int? APLayer { get; set; }
        public string LicenseProtectionData { get; set; }
        public string AlternativeLicenseProtectionData { get; set; }
        public Guid Guid { get; set; }
        public Version Version { get; set; }

        //
        // Navigation properties
        //

        [Required]
        public PPackage Package { get; set; }
        public ICollection<PType> Types { get; set; }
    }
}
