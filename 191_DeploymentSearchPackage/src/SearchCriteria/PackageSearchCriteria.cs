using System;
using System.Collections.Generic;
using System.Linq;
using Deployment.Repository;
using Deployment.Repository.Package;
using Deployment.Repository.Versioning;
using Newtonsoft.Json;

namespace Deployment.Search.Package.SearchCriteria
{
    /// <summary>
    /// What a package search asks for; unset criteria (null) do not narrow the search. Texts may
    /// hold the wildcards * and ?, and match without regard to case.
    /// </summary>
    public class PackageSearchCriteria : SearchCriteriaBase, ISearchCriteria<PackageKey, SemanticVersion>, IQueryableSearchCriteria
    {
        public Guid? Id { get; set; }
        public string? Id2 { get; set; }
        public VersionRange<SemanticVersion>? VersionRange { get; set; }
        public VersionRange<SemanticVersion>? RequiredInstallerVersionRange { get; set; }
        public VersionRange<SemanticVersion>? LanguageModelVersionRange { get; set; }
        public string? ETag { get; set; }
        public string? Name { get; set; }
        public string? Vendor { get; set; }
        public string? Copyright { get; set; }
        public string? Description { get; set; }

        /// <summary>
        /// A package matches when it carries every tag listed.
        /// </summary>
        public ICollection<string>? Tags { get; set; }

        /// <summary>
        /// A package matches when it refers to the package of this id (a GUID or a global name).
        /// </summary>
        public string? ReferencedPackageId { get; set; }

        /// <summary>
        /// A package matches when each plug-in criterion is met by one of its plug-ins.
        /// </summary>
        public ICollection<PackageSearchPlugIn>? PlugIns { get; set; }

        /// <summary>
        /// Parameter keys are the lowercase property names; a range is given by "...from" and
        /// "...to"; tags are separated by ';'; plug-in criteria travel as JSON.
        /// </summary>
        public void MaterializeFromDictionary(IDictionary<string, string> parameters, IArtifactHandler<PackageKey, SemanticVersion> artifactHandler)
        {
            if (parameters == null) throw new ArgumentNullException(nameof(parameters));
            if (artifactHandler == null) throw new ArgumentNullException(nameof(artifactHandler));

            Id = MaterializeFromDictionary(parameters, "id", s => (Guid?)Guid.Parse(s));
            Id2 = MaterializeFromDictionary(parameters, "id2");
            VersionRange = MaterializeRange(parameters, "version", artifactHandler);
            RequiredInstallerVersionRange = MaterializeRange(parameters, "requiredinstallerversion", artifactHandler);
            LanguageModelVersionRange = MaterializeRange(parameters, "languagemodelversion", artifactHandler);
            ETag = MaterializeFromDictionary(parameters, "etag");
            Name = MaterializeFromDictionary(parameters, "name");
            Vendor = MaterializeFromDictionary(parameters, "vendor");
            Copyright = MaterializeFromDictionary(parameters, "copyright");
            Description = MaterializeFromDictionary(parameters, "description");
            Tags = MaterializeFromDictionary(parameters, "tags", s => s.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).ToList());
            ReferencedPackageId = MaterializeFromDictionary(parameters, "referencedpackageid");
            PlugIns = MaterializeFromDictionary(parameters, "plugins", JsonConvert.DeserializeObject<List<PackageSearchPlugIn>>);
        }

        public void SerializeToDictionary(IDictionary<string, string> parameters, IArtifactHandler<PackageKey, SemanticVersion> artifactHandler)
        {
            if (parameters == null) throw new ArgumentNullException(nameof(parameters));
            if (artifactHandler == null) throw new ArgumentNullException(nameof(artifactHandler));

            SerializeToDictionary(parameters, "id", Id?.ToString());
            SerializeToDictionary(parameters, "id2", Id2);
            SerializeRange(parameters, "version", VersionRange);
            SerializeRange(parameters, "requiredinstallerversion", RequiredInstallerVersionRange);
            SerializeRange(parameters, "languagemodelversion", LanguageModelVersionRange);
            SerializeToDictionary(parameters, "etag", ETag);
            SerializeToDictionary(parameters, "name", Name);
            SerializeToDictionary(parameters, "vendor", Vendor);
            SerializeToDictionary(parameters, "copyright", Copyright);
            SerializeToDictionary(parameters, "description", Description);
            SerializeToDictionary(parameters, "tags", Tags != null ? string.Join(";", Tags) : null);
            SerializeToDictionary(parameters, "referencedpackageid", ReferencedPackageId);
            SerializeToDictionary(parameters, "plugins", PlugIns != null ? JsonConvert.SerializeObject(PlugIns) : null);
        }

        [JsonIgnore]
        public int Entries => new object?[]
        {
            Id, Id2, VersionRange, RequiredInstallerVersionRange, LanguageModelVersionRange, ETag, Name, Vendor,
            Copyright, Description, Tags, ReferencedPackageId, PlugIns
        }.Count(value => value != null && !(value is string s && s.Length == 0));

        private static VersionRange<SemanticVersion>? MaterializeRange(IDictionary<string, string> parameters, string name, IArtifactHandler<PackageKey, SemanticVersion> artifactHandler)
        {
            var from = MaterializeFromDictionary(parameters, name + "from", artifactHandler.GetVersionFromConfigurationString);
            var to = MaterializeFromDictionary(parameters, name + "to", artifactHandler.GetVersionFromConfigurationString);
            return from != null || to != null ? artifactHandler.CreateVersionRange(from, to) : null;
        }

        private static void SerializeRange(IDictionary<string, string> parameters, string name, VersionRange<SemanticVersion>? range)
        {
            SerializeToDictionary(parameters, name + "from", range?.From?.ToString());
            SerializeToDictionary(parameters, name + "to", range?.To?.ToString());
        }
    }

    /// <summary>
    /// What one plug-in of a package must have; unset criteria (null) do not narrow the search.
    /// </summary>
    public class PackageSearchPlugIn
    {
        public string? AssemblyName { get; set; }
        public System.Reflection.ProcessorArchitecture? ProcessorArchitecture { get; set; }
        public string? Title { get; set; }
        public string? Description { get; set; }
        public string? Company { get; set; }
        public string? Product { get; set; }
        public string? Copyright { get; set; }
        public string? Trademark { get; set; }
        public int? APLayer { get; set; }
        public Guid? Guid { get; set; }
        public Version? Version { get; set; }
        public ICollection<string>? LicenseProtectionData { get; set; }
        public ICollection<PackageSearchType>? Types { get; set; }
    }

    /// <summary>
    /// A type that a plug-in must hold, with the interfaces it must implement.
    /// </summary>
    public class PackageSearchType
    {
        public string? FullName { get; set; }
        public Guid? Guid { get; set; }
        public string? SystemInterface { get; set; }
        public ICollection<string>? Interfaces { get; set; }
    }
}
