/*
 * Turns a package manifest XML stream into a PackageManifest. The constructor loads the whole
 * document up front, and Parse fills one shared _result through a fixed sequence of steps. The
 * string table is read first so that any "$"-prefixed value can be resolved against _stringTable.
 * Components, references, items and dependencies are each built by walking their child elements.
 * Missing or unparseable values are mostly left null or at their defaults rather than raising
 * errors.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using Deployment.Repository.Metadata;
using Deployment.Repository.Package.Metadata;
using Deployment.Repository.Versioning;
using File = Deployment.Repository.Package.Metadata.File;

namespace Deployment.Repository.Package.Internal;

internal class PackageManifestParser
{
    private readonly XmlDocument _document;

    /// <summary>
    /// The single manifest instance that every Parse step writes into; each call to Parse returns
    /// this same object.
    /// </summary>
    private readonly PackageManifest _result = new PackageManifest();

    /// <summary>
    /// Maps a String element's Id to its texts by culture; the Neutral text is stored under the
    /// invariant culture.
    /// </summary>
    private readonly Dictionary<string, Dictionary<CultureInfo, string>> _stringTable = new Dictionary<string, Dictionary<CultureInfo, string>>();

    public PackageManifestParser(System.IO.Stream stream)
    {
        _document = new XmlDocument();
        // The whole stream is read here, so malformed XML throws an XmlException from the
        // constructor, before Parse runs.
        _document.Load(stream);
    }

    public PackageManifest Parse()
    {
        // Has to run before anything calls GetLocalizedString, or every "$" reference would find
        // an empty table and resolve to null.
        ParseStringTable();

        ParseId();
        ParseReferences();
        ParseComponents();

        // XPath expressions starting with "//" match anywhere in the document, and
        // SelectSingleNode takes the first match in document order.
        _result.RequiredInstallerVersion = GetVersion("//General/RequiredInstallerVersion");
        _result.Name = GetLocalizedString("//General/Name");
        _result.Vendor = GetLocalizedString("//General/Vendor");
        _result.Copyright = GetLocalizedString("//General/Copyright");
        _result.Description = GetLocalizedString("//General/Description");
        // Build and Icon are taken as raw text with no "$" lookup, unlike the localized fields
        // around them.
        _result.Build = _document.SelectSingleNode("//General/Build")?.InnerText;
        _result.HtmlPath = GetLocalizedString("//General/HTML");
        _result.LicenseAgreementPath = GetLocalizedString("//General/LicenseAgreement");
        _result.ReadMePath = GetLocalizedString("//General/ReadMe");
        _result.IconPath = _document.SelectSingleNode("//General/Icon")?.InnerText;

        return _result;
    }

    private SemanticVersion? GetVersion(string xpath)
    {
        var node = _document.SelectSingleNode(xpath);
            
        return GetVersion(node);
    }

    /// <summary>
    /// Returns null when the node is absent or its text is rejected by SemanticVersion.TryParse, so
    /// a bad version never throws.
    /// </summary>
    private SemanticVersion? GetVersion(XmlNode? node)
    {
        if (node?.InnerText is { } version && SemanticVersion.TryParse(version, out SemanticVersion result))
        {
            return result;
        }

        return null;
    }

    private LocalizedStringTable GetLocalizedString(XmlNode? node)
    {
        if (node?.InnerText is not { } stringTableId)
        {
            return null;
        }

        // A leading "$" marks a reference into the string table: "$Title" looks up Id "Title". An
        // unknown Id yields null, not the literal text. Any other text is wrapped as a single
        // plain string.
        if (stringTableId.StartsWith("$"))
        {
            stringTableId = stringTableId.Substring(1);
            _stringTable.TryGetValue(stringTableId, out Dictionary<CultureInfo, string> table);
            if (table == null) return null;

            return new LocalizedStringTable(table);
        }
        else
        {
            return new LocalizedStringTable(stringTableId);
        }
    }

    private LocalizedStringTable GetLocalizedString(XmlNode xmlNode, string xpath)
    {
        var node = xmlNode.SelectSingleNode(xpath);
        return GetLocalizedString(node);
    }
        
    private LocalizedStringTable GetLocalizedString(string xpath)
    {
        var node = _document.SelectSingleNode(xpath);
        return GetLocalizedString(node);
    }

    /// <summary>
    /// If two String elements share an Id, the later one replaces the earlier one, because the
    /// dictionary indexer overwrites. A missing Neutral element stores null under the invariant
    /// culture.
    /// </summary>
    private void ParseStringTable()
    {
        var nodes = _document.SelectNodes("//Strings/String");
        foreach (var stringNode in nodes!.OfType<XmlElement>())
        {
            string stringId = stringNode.GetAttribute("Id");

            var stringTable = new Dictionary<CultureInfo, string>();
            _stringTable[stringId] = stringTable;

            string neutral = stringNode.SelectSingleNode("Neutral")?.InnerText;
            stringTable[CultureInfo.InvariantCulture] = neutral;

            var localizedNodes = stringNode.SelectNodes("Localized");
            foreach (var localizedNode in localizedNodes!.OfType<XmlElement>())
            {
                // A culture name that .NET does not know throws CultureNotFoundException, which is
                // caught so that only that entry is skipped. An empty Culture attribute gives the
                // invariant culture, which overwrites the Neutral text. A repeated culture keeps
                // its last value.
                try
                {
                    string cultureName = localizedNode.GetAttribute("Culture");
                    var culture = new CultureInfo(cultureName);

                    string localized = localizedNode.InnerText;
                    stringTable[culture] = localized;
                }
                catch (CultureNotFoundException)
                {
                }
            }
        }
    }

    private void ParseId()
    {
        // Parse package key
        string id = _document.SelectSingleNode("//General/Id")?.InnerText;
        // A missing or unparseable Id leaves Guid.Empty, which is then turned into a null Key.Id.
        Guid idGuid = Guid.Empty;
        if (id != null)
        {
            Guid.TryParse(id, out idGuid);
        }

        string id2 = _document.SelectSingleNode("//General/Id2")?.InnerText;

        var key = new PackageKey
        {
            Id = (idGuid == Guid.Empty) ? null : idGuid,
            Id2 = id2
        };

        // Parse version
        var version = GetVersion("//General/Version");

        _result.Key = key;
        _result.Version = version;
    }

    private void ParseReferences()
    {
        // Builds one PackageReference per ReferencedPackage element, in document order.
        var nodes = _document.SelectNodes("//PackageReferences/ReferencedPackage");
        _result.References = nodes!.OfType<XmlElement>()
            .Select(element =>
            {
                var reference = new PackageReference();
                    
                string id = element.SelectSingleNode("ReferencedPackageId")?.InnerText;
                // When the text parses as a GUID it goes into Id. Otherwise the raw text goes into
                // Id2, which is null when the element is absent.
                if (id != null && Guid.TryParse(id, out var guid))
                {
                    reference.Key = new PackageKey { Id = guid };
                }
                else
                {
                    reference.Key = new PackageKey { Id2 = id };
                }

                // Only the first child node of the constraint decides the case. If that first node
                // is a comment, its Name is "#comment" and it falls through to the default case.
                var constraintNode = element.SelectSingleNode("ReferencedPackageVersionConstraint")?.FirstChild;
                switch (constraintNode?.Name)
                {
                    // Exact pins the version by setting both bounds to the same value.
                    case "Exact":
                    {
                        XmlNode exactNode = constraintNode.SelectSingleNode("Version");

                        var minVersion = GetVersion(exactNode);
                        reference.MinimumVersion = minVersion;
                        reference.MaximumVersion = minVersion;
                    }
                    break;

                    // NewestBefore sets only the upper bound and leaves MinimumVersion unset.
                    case "NewestBefore":
                    {
                        XmlNode versionNode = constraintNode.SelectSingleNode("Version");

                        var maxVersion = GetVersion(versionNode);
                        reference.MaximumVersion = maxVersion;
                    }
                    break;

                    case "NewestBetween":
                    {
                        XmlNode fromNode = constraintNode.SelectSingleNode("FromVersion");
                        XmlNode toNode = constraintNode.SelectSingleNode("ToVersion");

                        var minVersion = GetVersion(fromNode);
                        var maxVersion = GetVersion(toNode);

                        reference.MinimumVersion = minVersion;
                        reference.MaximumVersion = maxVersion;
                    }
                    break;
                    // Newest leaves both bounds unset.
                    case "Newest":
                        break;
                    default:
                        // A missing or unrecognized constraint sets the minimum to 999.999.999,
                        // above the maximum of 0.0.0, so no version lies between the bounds.
                        reference.MinimumVersion = new SemanticVersion("999.999.999");
                        reference.MaximumVersion = new SemanticVersion("0.0.0");
                        break;
                }

                // Only text equal to "true", ignoring case, counts as optional; "1", "yes" or "
                // true " with spaces all give false.
                reference.Optional = element.SelectSingleNode("ReferenceOptional")?.InnerText?.ToLowerInvariant() == "true";

                return reference;
            })
            .ToArray();
    }

    private void ParseComponents()
    {
        var nodes = _document.SelectNodes("//Components/Component");
        // The "./" paths below are relative to each Component element, and components keep their
        // document order.
        _result.Components = nodes!.OfType<XmlElement>()
            .Select(element =>
            {
                var component = new PackageComponent();

                // Component ID
                if (int.TryParse(element.SelectSingleNode("./General/Id")?.InnerText, out int componentId))
                    component.Id = componentId;
                
                component.Name = GetLocalizedString(element, "./General/Name");
                component.Description = GetLocalizedString(element, "./General/Description");
                
                string requiredCompilerVersion = element.SelectSingleNode("./General/RequiredCompilerVersion")?.InnerText;
                if (requiredCompilerVersion != null && Version.TryParse(requiredCompilerVersion, out Version version))
                    component.RequiredCompilerVersion = version;

                ParseItems(element, component);
                ParseDependencies(element, component);

                return component;
            })
            .ToArray();
    }

    private void ParseItems(XmlElement xmlElement, PackageComponent component)
    {
        var itemList = new List<PackageItem>();
        // Takes the direct child elements of Items. The element name picks the item type, and
        // names not listed in the switch are skipped without error. File and Folder receive the
        // element to read from; the other types are created empty.
        var nodes = xmlElement.SelectNodes("./Items/*");

        foreach (var subElement in nodes!.OfType<XmlElement>())
        {
            switch (subElement.Name)
            {
                case "VisualizationStyle":
                {
                    var style = new VisualizationStyle();
                    itemList.Add(style);
                }
                break;
                case "VisualizationExtensions":
                {
                    var extensions = new VisualizationExtensions();
                    itemList.Add(extensions);
                }
                break;
                case "PlugIn":
                {
                    var plug = new PlugIn();
                    itemList.Add(plug);
                }
                break;
                case "File":
                {
                    var file = new File(subElement);
                    itemList.Add(file);
                }
                break;
                case "Folder":
                {
                    var folder = new Folder(subElement);
                    itemList.Add(folder);
                }
                break;
                case "ExternalCall":
                {
                    var call = new ExternalCall();
                    itemList.Add(call);
                }
                break;
            }
        }

        component.Items = itemList.ToArray();
    }

    private void ParseDependencies(XmlElement xmlElement, PackageComponent component)
    {
        var dependencyList = new List<PackageDependency>();
        // Dependencies follow the same pattern: the element name picks the type, and unlisted
        // names are ignored.
        var nodes = xmlElement.SelectNodes("./Dependencies/*");

        foreach (var subElement in nodes!.OfType<XmlElement>())
        {
            switch (subElement.Name)
            {
                case "MinimumPlugInVersion":
                {
                    var dependency = new MinimumPlugInVersionDependency();
                    ParsePlugInVersionDependency(subElement, dependency);
                    dependencyList.Add(dependency);
                }
                break;
                case "MaximumPlugInVersion":
                {
                    var dependency = new MaximumPlugInVersionDependency();
                    ParsePlugInVersionDependency(subElement, dependency);
                    dependencyList.Add(dependency);
                }
                break;
                case "MinimumProfile":
                {
                    var dependency = new MinimumProfileDependency();

                    string path = subElement.SelectSingleNode("./Path")?.InnerText;
                    // A missing Path leaves the dependency's default Path in place.
                    if (path != null) dependency.Path = path;

                    dependencyList.Add(dependency);
                }
                break;
            }
        }

        component.Dependencies = dependencyList.ToArray();
    }

    private void ParsePlugInVersionDependency(XmlElement element, AbstractPlugInVersionDependency dependency)
    {
        string plugIn = element.SelectSingleNode("./PlugIn")?.InnerText;
        // An absent or non-GUID PlugIn value leaves dependency.PlugIn unset, and Version becomes
        // null when it is missing or cannot be parsed.
        if (plugIn != null && Guid.TryParse(plugIn, out Guid plug))
            dependency.PlugIn = plug;

        dependency.Version = GetVersion(element.SelectSingleNode("./Version"));
    }
}
