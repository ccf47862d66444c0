/*
 * Keeps a searchable relational copy of package metadata using Entity Framework Core, and supplies
 * the package-specific parts that the generic search context base needs. PutRootEntity replaces
 * any stored package with the same repository, identifier and version. It deletes the old row and
 * saves, makes sure each interface name used by the new plug-ins exists, then builds the package
 * graph with its localized strings, plug-ins, types, interface links, shared tags and shared
 * references, and saves it. Lower-cased copies of text fields are stored beside the originals for
 * case-insensitive matching. Several steps save partway through because later lookups query the
 * database, not pending changes.
 */
using ELREVIA.APPlugInAnalyzer;
using Deployment.Repository;
using Deployment.Repository.Metadata;
using Deployment.Repository.Package;
using Deployment.Repository.Package.Metadata;
using Deployment.Repository.Versioning;
using Deployment.Search.Internal;
using Deployment.Search.Package.Internal;
using Deployment.Search.Package.Internal.Converter;
using Deployment.Search.Package.Internal.Entity;
using Deployment.Search.Package.Internal.SearchEvaluator;
using Deployment.Search.Package.SearchCriteria;
using Microsoft.EntityFrameworkCore;
using System.Globalization;

namespace Deployment.Search.Package;

/// <summary>
/// Binds the generic search base to packages: keys are PackageKey pairs, versions are semantic
/// versions, and PPackage rows are the root entities that search evaluators filter.
/// </summary>
public class PackageSearchDbContext : SearchDbContextBase<PackageKey, SemanticVersion, PackageSearchCriteria, PackageSearchPayload, PPackage>
{
    public DbSet<PCopyright> Copyrights { get; set; }

    public DbSet<PDescription> Descriptions { get; set; }

    public DbSet<PInterface> Interfaces { get; set; }
    public DbSet<PName> Names { get; set; }

    public DbSet<PPackage> Packages { get; set; }
    public DbSet<PPlugIn> PlugIns { get; set; }
    public DbSet<PType> Types { get; set; }
    /// <summary>
    /// Join rows between types and interfaces, keyed by the TypeId and InterfaceId pair.
    /// </summary>
    public DbSet<PTypeInterface> TypeInterfaces { get; set; }

    public DbSet<PVendor> Vendors { get; set; }

    public DbSet<PTag> Tags { get; set; }

    public DbSet<PReference> References { get; set; }
    public PackageSearchDbContext(DbContextOptions options) : base(options)
    {
    }

    /// <summary>
    /// Search queries start from all stored packages, whatever their repository.
    /// </summary>
    protected override IQueryable<PPackage> RootEntities => Packages;

    /// <summary>
    /// Either identifier of the key may be null, so both stored columns are copied as they are.
    /// </summary>
    protected override ArtifactId<PackageKey, SemanticVersion> CreateArtifactId(PPackage rootEntity) { PackageKey key = new() { Id = rootEntity.PackageId, Id2 = rootEntity.PackageId2 }; return new PackageId(key, rootEntity.Version); }

    /// <summary>
    /// A row matches if either identifier matches, so a lookup that carries only Id2 "abc" still
    /// finds a row stored with a Guid and PackageId2 "abc", provided repository and version are
    /// equal.
    /// </summary>
    protected override PPackage? FindRootEntity(string repositoryName, ArtifactId<PackageKey, SemanticVersion> artifact) => 
        Packages.Where(p => p.RepositoryName == repositoryName)
                .Where(p => (p.PackageId != null && p.PackageId == artifact.Key.Id) || 
                            (p.PackageId2 != null && p.PackageId2 == artifact.Key.Id2))
                .Where(p => p.Version.Equals(artifact.Version))
                .FirstOrDefault();

    /// <summary>
    /// Writes a package as a delete-then-insert rather than updating rows in place, so no child
    /// rows from the old package survive on the new row.
    /// </summary>
    protected override void PutRootEntity(string repositoryName, ArtifactId<PackageKey, SemanticVersion> artifact, PackageSearchPayload payload)
    {
        PPackage? found = FindRootEntity(repositoryName, artifact);
        // Identifiers of the replaced row are kept so a put that supplies only one key part does
        // not lose the other: old Id G and Id2 "Pkg" with a new key of Id null, Id2 "Pkg" yields
        // PackageId G.
        Guid? existingPackageId = null;
        string? existingPackageId2 = null;

        if (found != null)
        {
            existingPackageId = found.PackageId;
            existingPackageId2 = found.PackageId2;

            Remove(found);
            // Saving here commits the delete before the replacement is inserted with the same
            // repository, key and version.
            SaveChanges();
            found = null;
        }

        // Must run before CreatePlugIns, because CreateTypeInterface looks interfaces up in the
        // database and finds only rows already saved.
        CreateMissingInterfaces(payload.PlugInBundle);

        PPackage package = new()
        {
            RepositoryName = repositoryName,
            PackageId = artifact.Key.Id ?? existingPackageId,
            PackageId2 = artifact.Key.Id2 ?? existingPackageId2,
            PackageId2Lower = artifact.Key.Id2?.ToLowerInvariant() ?? existingPackageId2?.ToLowerInvariant(),
            Version = artifact.Version,
            ETag = payload.ETag,
            ETagLower= payload.ETag?.ToLowerInvariant(),
            RequiredInstallerVersion = payload.PackageManifest.RequiredInstallerVersion,
            Name = CreateLocalizedStrings<PName>(found, payload.PackageManifest.Name),
            Vendor = CreateLocalizedStrings<PVendor>(found, payload.PackageManifest.Vendor),
            Copyright = CreateLocalizedStrings<PCopyright>(found, payload.PackageManifest.Copyright),
            Description = CreateLocalizedStrings<PDescription>(found, payload.PackageManifest.Description),
            PlugIns = CreatePlugIns(found, payload.PlugInBundle),
            Tags = CreateOrGetTags(found, payload.Tags),
            LanguageModelVersion = payload.LanguageModelVersion,
            References = CreateOrGetReferences(found, payload.PackageManifest.References)
        };

        Add(package);
        SaveChanges();
    }

    /// <summary>
    /// One evaluator per searchable criterion, each given this context so it can query the sets
    /// declared here.
    /// </summary>
    protected override IEnumerable<ISearchEvaluator<PackageSearchCriteria, PPackage>> GetSearchEvaluators()
    {
        yield return new IdSearchEvaluator(this);
        yield return new VersionSearchEvaluator(this);
        yield return new RequiredInstallerVersionSearchEvaluator(this);
        yield return new ETagSearchEvaluator(this);
        yield return new NameSearchEvaluator(this);
        yield return new VendorSearchEvaluator(this);
        yield return new CopyrightSearchEvaluator(this);
        yield return new DescriptionSearchEvaluator(this);
        yield return new PlugInSearchEvaluator(this);
        yield return new TagSearchEvaluator(this);
        yield return new LanguageModelVersionEvaluator(this);
        yield return new ReferenceSearchEvaluator(this);
    }

    /// <summary>
    /// Collects every interface name used by any type of any plug-in component and saves a row for
    /// each name not yet stored; a null bundle adds nothing.
    /// </summary>
    private void CreateMissingInterfaces(PlugInBundle? plugInBundle)
    {
        if (plugInBundle == null) return;
        Dictionary<string, PInterface> interfaces = new();

        var availableTypeInterfaces = plugInBundle.PlugInComponents.SelectMany(p => p.TypeInfos).SelectMany(t => t.ItfTypes).Distinct();

        foreach (var itfType in availableTypeInterfaces)
        {
            if (interfaces.ContainsKey(itfType)) continue;

            //Alredy in db?
            PInterface? existing = FindInterface(itfType);
            if (existing != null) continue;
            
            PInterface newItfTye = new PInterface() { Name = itfType };
            interfaces[itfType] = newItfTye;
        }
        AddRange(interfaces.Values);
        SaveChanges();
    }

    /// <summary>
    /// Returns null, not an empty list, when the table is null; otherwise one entry for each
    /// language the table defines.
    /// </summary>
    private ICollection<T>? CreateLocalizedStrings<T>(PPackage? package, LocalizedStringTable? stringTable) where T : class, ILocalizedString, new()
    {
        return stringTable?.GetDefinedLanguages().Select(lang => CreateLocalizedString<T>(package, lang, stringTable.GetLocalized(lang))).ToList();
    }

    private T CreateLocalizedString<T>(PPackage? package, CultureInfo language, string tring) where T : class, ILocalizedString, new()
    {
        T retVal = new()
        {
            Language = language,
            String = tring,
            StringLower = tring?.ToLowerInvariant(),
            Package = package
        };

        return retVal;
    }

    /// <summary>
    /// A null bundle gives an empty array, so the package still gets a non-null plug-in collection.
    /// </summary>
    private ICollection<PPlugIn> CreatePlugIns(PPackage? package, PlugInBundle? plugInBundle)
    {
        if (plugInBundle == null) return Array.Empty<PPlugIn>();

        return plugInBundle.PlugInComponents.Select(pic => CreatePlugIn(package, pic)).ToList();
    }

    /// <summary>
    /// Each text field gets a lower-cased twin, null when the source is null, for case-insensitive
    /// search.
    /// </summary>
    private PPlugIn CreatePlugIn(PPackage? package, PlugInComponent plugInComponent)
    {
        PPlugIn retVal = new()
        {
            AssemblyName = plugInComponent.AssemblyName,
            AssemblyNameLower = plugInComponent.AssemblyName?.ToLowerInvariant(),
            Codebase = plugInComponent.Codebase,
            ProcessorArchitecture = plugInComponent.ProcessorArchitecture,
            Title = plugInComponent.Title,
            TitleLower = plugInComponent.Title?.ToLowerInvariant(),
            Description = plugInComponent.Description,
            DescriptionLower = plugInComponent.Description?.ToLowerInvariant(),
            Company = plugInComponent.Company,
            CompanyLower = plugInComponent.Company?.ToLowerInvariant(),
            Product = plugInComponent.Product,
            ProductLower = plugInComponent.Product?.ToLowerInvariant(),
            Copyright = plugInComponent.Copyright,
            CopyrightLower = plugInComponent.Copyright?.ToLowerInvariant(),
            Trademark = plugInComponent.Trademark,
            TrademarkLower = plugInComponent.Trademark?.ToLowerInvariant(),
            APLayer = plugInComponent.APLayer,
            LicenseProtectionData = JoinProtectionData(plugInComponent.LicenseProtectionData),
            AlternativeLicenseProtectionData = JoinProtectionData(plugInComponent.AlternativeLicenseProtectionData),
            Guid = plugInComponent.Guid,
            Version = plugInComponent.Version,
            Package = package
        };

        // Types are built after the plug-in object exists so each type can point back to it.
        retVal.Types = CreateType(retVal, plugInComponent.TypeInfos);

        return retVal;
    }

    private ICollection<PType> CreateType(PPlugIn plugIn, IEnumerable<TypeInformation> typeInformations) { return typeInformations.Select(ti => CreateType(plugIn, ti)).ToList(); }

    private PType CreateType(PPlugIn plugIn, TypeInformation typeInformation)
    {
        PType retVal = new()
        {
            Guid = typeInformation.TypeGuid,
            Name = typeInformation.TypeName,
            SystemItf = typeInformation.SystemItf,
            PlugIn = plugIn
        };
        
        retVal.TypeInterfaces = CreateTypeInterfaces(retVal, typeInformation.ItfTypes);

        return retVal;
    }

    /// <summary>
    /// Duplicate names are removed because the composite key on TypeId and InterfaceId allows one
    /// link per type and interface.
    /// </summary>
    ICollection<PTypeInterface> CreateTypeInterfaces(PType type, IEnumerable<string> itfTypes){ return itfTypes.Distinct().Select(it => CreateTypeInterface(type, it)).ToList(); }

    PTypeInterface CreateTypeInterface(PType type, string itfType)
    {
        PTypeInterface retVal = new()
        {
            Type = type,
            Interface = FindInterface(itfType)
        };

        return retVal;
    }

    /// <summary>
    /// Tags are shared between packages: names are lower-cased and deduplicated, so ["Foo", "foo"]
    /// yields one tag "foo", reused if already stored and created otherwise.
    /// </summary>
    private ICollection<PTag> CreateOrGetTags(PPackage? dbPackage, ICollection<string>? tags)
    {
        if (tags == null || tags.Count == 0) return Array.Empty<PTag>();

        List<PTag> retVal = new();

        foreach (string tag in tags.Select(t => t.ToLowerInvariant()).Distinct())
        {
            PTag? matched = Tags.SingleOrDefault(t => t.String == tag);

            if (matched == null)
            {
                matched = new() { String = tag, Packages = new List<PPackage>() };
                Tags.Add(matched);
            }
            retVal.Add(matched);
        }

        // Saves newly created tags before the package that refers to them is added.
        SaveChanges();
        return retVal;
    }

    /// <summary>
    /// References are shared rows as well; an existing one is reused only when key, optionality and
    /// both version bounds all match.
    /// </summary>
    ICollection<PReference> CreateOrGetReferences(PPackage? package, ICollection<PackageReference>? packageManifestReferences)
    {
        if (packageManifestReferences == null || packageManifestReferences.Count == 0) return Array.Empty<PReference>();

        List<PReference> retVal = new();

        foreach (PackageReference reference in packageManifestReferences)
        {
            // The whole reference table is loaded into memory because IsSameReference is a C#
            // method that the query provider cannot turn into SQL.
            PReference? matched = References.ToArray().SingleOrDefault(x => IsSameReference(x, reference));

            if(matched == null)
            {
                // The key is stored lower-cased: the Guid's string form when Id is set, otherwise
                // Id2.
                matched = new() { PackageId = reference.Key.Id?.ToString().ToLower() ?? reference.Key.Id2.ToLower(),
                                  MaximumVersion = reference.MaximumVersion,
                                  MinimumVersion = reference.MinimumVersion,
                                  Optional = reference.Optional,
                                  Packages = new List<PPackage>()
                };

                References.Add(matched);
            }

            retVal.Add(matched);
        }

        SaveChanges();
        return retVal;
    }

    private bool IsSameReference(PReference pReference, PackageReference manifestReference)
    {
        if(RepresentsSamePackageKey(pReference, manifestReference)  && 
            pReference.Optional == manifestReference.Optional &&
            pReference.MinimumVersion == manifestReference.MinimumVersion &&
            pReference.MaximumVersion == manifestReference.MaximumVersion)
                return true;
        else
            return false;
    }

    /// <summary>
    /// Tries the Guid form of Id first, then Id2, each compared to the stored PackageId ignoring
    /// case under the current culture.
    /// </summary>
    private bool RepresentsSamePackageKey(PReference pReference, PackageReference manifestReference)
    {
        if (manifestReference.Key.Id != null && string.Equals(manifestReference.Key.Id.ToString(), 
                                                              pReference.PackageId, 
                                                              StringComparison.CurrentCultureIgnoreCase))
        {
            return true;
        }
        else if (!String.IsNullOrEmpty(manifestReference.Key.Id2) && string.Equals(manifestReference.Key.Id2, pReference.PackageId,
                                                              StringComparison.CurrentCultureIgnoreCase))
        {
            return true;
        }
        else
            return false;
    }

    /// <summary>
    /// Exact name match against saved rows only; entities added but not yet saved are not seen.
    /// </summary>
    private PInterface? FindInterface(string itfType) => Interfaces.FirstOrDefault(i => i.Name == itfType);


    /// <summary>
    /// Maps the composite join key, both sides of the type–interface relation, and string
    /// conversions for cultures and versions.
    /// </summary>
    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        //Keys
        modelBuilder.Entity<PTypeInterface>().HasKey(ti => new
        {
            ti.TypeId,
            ti.InterfaceId
        });

        //Relation
        modelBuilder.Entity<PTypeInterface>().HasOne(ti => ti.Type).WithMany(t => t.TypeInterfaces).HasForeignKey(ti => ti.TypeId);
        modelBuilder.Entity<PTypeInterface>().HasOne(ti => ti.Interface).WithMany(i => i.TypeInterfaces).HasForeignKey(ti => ti.InterfaceId);

        //Culture info converter
        modelBuilder.Entity<PCopyright>().Property(c => c.Language).HasConversion<string>(CultureInfoValueConverter.Instance);
        modelBuilder.Entity<PDescription>().Property(d => d.Language).HasConversion<string>(CultureInfoValueConverter.Instance);
        modelBuilder.Entity<PName>().Property(n => n.Language).HasConversion<string>(CultureInfoValueConverter.Instance);

        // Semantic version converter
        modelBuilder.Entity<PPackage>().Property(pi => pi.Version).HasConversion<string>(SemanticVersionValueConverter.Instance);
        modelBuilder.Entity<PPackage>().Property(pi => pi.RequiredInstallerVersion).HasConversion<string>(SemanticVersionValueConverter.Instance);
        modelBuilder.Entity<PPackage>().Property(pi => pi.LanguageModelVersion).HasConversion<string>(SemanticVersionValueConverter.Instance);

        //Version converter
        modelBuilder.Entity<PPlugIn>().Property(pi => pi.Version).HasConversion<string>(VersionValueConverter.Instance);

        //Vendor converter
        modelBuilder.Entity<PVendor>().Property(v => v.Language).HasConversion<string>(CultureInfoValueConverter.Instance);

        //references
        modelBuilder.Entity<PReference>().Property(v => v.MaximumVersion).HasConversion<string>(SemanticVersionValueConverter.Instance);
        modelBuilder.Entity<PReference>().Property(v => v.MinimumVersion).HasConversion<string>(SemanticVersionValueConverter.Instance);

        // Entity Framework Core 3.1, the last for .NET Framework, maps no many-to-many relation
        // without a join entity: tags and references are mapped from the package's side alone,
        // and outlive a removed package to be taken up again.
        modelBuilder.Entity<PPackage>().HasMany(p => p.Tags).WithOne().OnDelete(DeleteBehavior.SetNull);
        modelBuilder.Entity<PTag>().Ignore(t => t.Packages);
        modelBuilder.Entity<PPackage>().HasMany(p => p.References).WithOne().OnDelete(DeleteBehavior.SetNull);
        modelBuilder.Entity<PReference>().Ignore(r => r.Packages);
    }

    /// <summary>
    /// Removes interfaces that no type links to any more, such as those left behind after packages
    /// are replaced or deleted.
    /// </summary>
    protected override void CleanUp()
    {
        //Remove unreferenced interfaces
        var unreferencedInterfaces = Interfaces.Where(i => !i.TypeInterfaces.Any());
        Interfaces.RemoveRange(unreferencedInterfaces);
    }

    /// <summary>
    /// Joins values with ";", so ["a", "b"] becomes "a;b"; null stays null and an empty collection
    /// becomes an empty string.
    /// </summary>
    internal static string? JoinProtectionData(ICollection<string>? values) => values is not null ? string.Join(";", values) : null;
}
