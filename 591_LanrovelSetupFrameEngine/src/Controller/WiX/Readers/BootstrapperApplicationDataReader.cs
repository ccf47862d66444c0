/*
 * Loads a bootstrapper application data XML file and turns it into an IBundle holding packages,
 * prerequisites, per-package settings and features. ReadXmlApplicationData parses the file and
 * sets the version field from the root namespace. Every Element* name property reads that field,
 * so Read must call it before any other lookup. Read then separates the packages listed as
 * prerequisites from the ordinary ones and attaches settings and features only to the ordinary
 * packages. Finally, AdjustTitlesInBundle replaces bundle, package and feature titles with
 * translated text where a translation exists.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Lanrovel.Setup.Frame.Contracts;
using Lanrovel.Setup.Frame.Engine.Model;
using WixToolset.BootstrapperApplicationApi;

namespace Lanrovel.Setup.Frame.Engine.Controller.WiX.Readers
{
    public class BootstrapperApplicationDataReader
    {
        #region -----  Constants  ------------------------------------------------------------

        /// <summary>
        /// Element names for files whose root uses the first namespace below; they match FieldsV5
        /// except for the prerequisite element name.
        /// </summary>
        private static class FieldsV4
        {
            public static readonly XNamespace ManifestNamespace =
                "http://schemas.microsoft.com/wix/2010/BootstrapperApplicationData";

            public const string ElementBundleNameSettings = "BundleNameSettings";
            public const string ElementMain = "BootstrapperApplicationData";
            public const string ElementBundleProperties = "WixBundleProperties";
            public const string ElementPackageProperties = "WixPackageProperties";    
            public const string ElementFeatureProperties = "WixPackageFeatureInfo";
            public const string ElementPackageSettings = "PackageSettings";
            public const string ElementPreReqInfo = "WixMbaPrereqInformation";
        }

        /// <summary>
        /// Same element names under the wixtoolset.org namespace; only ElementPreReqInfo differs
        /// from FieldsV4.
        /// </summary>
        private static class FieldsV5
        {
            public static readonly XNamespace ManifestNamespace =
                "http://wixtoolset.org/schemas/v4/BootstrapperApplicationData";

            public const string ElementBundleNameSettings = "BundleNameSettings";
            public const string ElementMain = "BootstrapperApplicationData";
            public const string ElementBundleProperties = "WixBundleProperties";
            public const string ElementPackageProperties = "WixPackageProperties";    
            public const string ElementFeatureProperties = "WixPackageFeatureInfo";
            public const string ElementPackageSettings = "PackageSettings";
            public const string ElementPreReqInfo = "WixPrereqInformation";
        }

        private const string AttributeDisplayName = "DisplayName";

        private const string AttributePreReqId = "PackageId";

        #endregion

        private readonly CustomTableReader tableReader;

        private readonly string xmlDataFile;

        private readonly IWxlTranslations translations;

        /// <summary>
        /// Set by ReadXmlApplicationData from the root namespace; until then it holds the enum
        /// default. Any value other than V5 makes the Element* properties use the FieldsV4 names.
        /// </summary>
        private WixVersion version;

        /// <summary>
        /// The command supplies the default data path used when Read gets no path; the translations
        /// are shared with the CustomTableReader that builds packages, settings and features.
        /// </summary>
        public BootstrapperApplicationDataReader( IWxlTranslations translations, IBootstrapperCommand command)
        {
            this.tableReader = new CustomTableReader(translations);
            this.translations = translations;
            this.xmlDataFile = command.BootstrapperApplicationDataPath;
        }

        /// <summary>
        /// Path actually read by the last successful Read, after a null or blank argument has been
        /// replaced by the command's path.
        /// </summary>
        public string ConfigFilePath { get; private set; }

        /// <summary>
        /// Throws when the root is not BootstrapperApplicationData in the detected namespace; both
        /// the error message and ConfigFilePath use the resolved path.
        /// </summary>
        public IBundle Read(string filePath = null)
        {
            Bundle bundle = new Bundle();
            XElement document = ReadXmlApplicationData(ref filePath);
            if (document == null)
                throw new InvalidOperationException($"Failed to read xml-content of bootstrapper-config at '{filePath}'.");
            ConfigFilePath = filePath;

            // Both titles start as the DisplayName of WixBundleProperties, or null when the
            // element or attribute is absent; AdjustTitlesInBundle may replace each one later.
            bundle.SetupShortTitle = document.Element(ElementBundleProperties)?.Attribute(AttributeDisplayName)?.Value;
            bundle.SetupApplicationTitle = bundle.SetupShortTitle;

            var allPackages = document.Descendants(ElementPackageProperties).Select(tableReader.CreatePackage).ToList();

            // Each prerequisite row yields one Prerequirement, and rows with a missing or empty
            // PackageId are skipped. The display name comes from the first package with the same
            // Id or falls back to the Id itself, e.g. PackageId "NetFx" with no matching package
            // gets DisplayName "NetFx".
            var mbaPreReqs = document.Descendants(ElementPreReqInfo).Select(e => e.Attribute(AttributePreReqId)?.Value).Where(s => !string.IsNullOrEmpty(s)).Select(id => new Prerequirement { Id = id, DisplayName = allPackages.Where(p => p.Id == id).Select(p => p.DisplayName).DefaultIfEmpty(id).FirstOrDefault()}).ToList();

            // Packages named as prerequisites are removed here, so the settings and feature loops
            // below never attach anything to them and their titles are never translated.
            var packages = allPackages.Where(pkg => mbaPreReqs.All(preReq => preReq.Id != pkg.Id)).ToList();

            foreach (XElement setup in document.Descendants(ElementPackageSettings))
            {
                // When several PackageSettings rows carry the same id, the last one assigned wins;
                // rows for unknown or prerequisite ids are dropped.
                var settings = tableReader.CreatePackageSettings(setup, out string id);
                var package = packages.FirstOrDefault(p => p.Id == id);
                if (package != null)
                    package.Settings = settings;
            }

            bundle.PackageCollection.AddRange( packages );
            bundle.PreRequirementCollection.AddRange( mbaPreReqs );

            // Each feature is linked both ways to the first package with its PackageId; features
            // of unknown or prerequisite packages are discarded.
            foreach (XElement element in document.Descendants(ElementFeatureProperties))
            {
                Feature feature = tableReader.CreateFeature(element);
                Package package = bundle.PackageCollection.FirstOrDefault(pkg => pkg.Id == feature.PackageId);
                if (package != null)
                {
                    package.FeatureCollection.Add(feature);
                    feature.Package = package;
                }
            }

            // Only the first BundleNameSettings element is used; when there is none, null is
            // passed to the table reader.
            BundleNameSettings bn = tableReader.GetBundleNameSettings(document.Descendants(ElementBundleNameSettings).FirstOrDefault());
            AdjustTitlesInBundle(bundle, translations, bn);

            return bundle;
        }

        /// <summary>
        /// Runs after settings and features are attached, because feature titles are looked up in
        /// each package's Settings.FeatureTitles.
        /// </summary>
        private static void AdjustTitlesInBundle(Bundle bundle, IWxlTranslations translations, BundleNameSettings bn)
        {
            if (bn.TryTranslateSetupNameShort(translations, out string tmpTitle))
                bundle.SetupShortTitle = tmpTitle;

            if (bn.TryTranslateSetupNameLong(translations, out tmpTitle))
                bundle.SetupApplicationTitle = tmpTitle;

            foreach (var pkg in bundle.PackageCollection)
            {
                // Uses the current display name as the key for the current UI culture; a null
                // translations object or a blank result leaves the name unchanged.
                string newTitle = translations != null ? translations[System.Globalization.CultureInfo.CurrentUICulture][pkg.DisplayName] : null;
                if (!string.IsNullOrWhiteSpace(newTitle))
                    pkg.DisplayName = newTitle;

                foreach (var f in pkg.FeatureCollection)
                {
                    // The feature's current Title is treated as an Id and compared
                    // case-insensitively with the FeatureTitles entries; the first match supplies
                    // the new title.
                    var translation = pkg.Settings?.FeatureTitles?.FirstOrDefault(x => string.Equals(x.Id, f.Title, System.StringComparison.InvariantCultureIgnoreCase));
                    if (translation != null)
                        f.Title = translation.Title;
                }
            }
        }

        private XElement ReadXmlApplicationData(ref string path)
        {
            // Writing back through ref lets Read report and store the path that was actually
            // opened.
            if (string.IsNullOrWhiteSpace(path)) path = xmlDataFile;
            using (StreamReader reader = new StreamReader(path))
            {
                XDocument document = XDocument.Parse(reader.ReadToEnd());
                // A root without a namespace gives an empty string, which matches neither version
                // and throws.
                string ns = document.Root?.Name.NamespaceName ?? "";

                if (ns == FieldsV4.ManifestNamespace.NamespaceName)
                    version = WixVersion.V4;
                else if (ns == FieldsV5.ManifestNamespace.NamespaceName)
                    version = WixVersion.V5;
                else
                    throw new InvalidOperationException($"Failed to get the wix version from the config file '{path}'");

                // XDocument.Element checks only the root, so this returns null unless the root
                // itself is the namespaced BootstrapperApplicationData element. The name depends
                // on version, which is why version is set first.
                return document.Element(ElementMain);
            }
        }

        /// <summary>
        /// Each name is rebuilt on every access from the current version by joining that version's
        /// namespace with its local name.
        /// </summary>
        private XName ElementMain => version == WixVersion.V5 ? FieldsV5.ManifestNamespace + FieldsV5.ElementMain : FieldsV4.ManifestNamespace + FieldsV4.ElementMain;

        private XName ElementBundleProperties => version == WixVersion.V5 ? FieldsV5.ManifestNamespace + FieldsV5.ElementBundleProperties : FieldsV4.ManifestNamespace + FieldsV4.ElementBundleProperties;

        private XName ElementBundleNameSettings => version == WixVersion.V5 ? FieldsV5.ManifestNamespace + FieldsV5.ElementBundleNameSettings : FieldsV4.ManifestNamespace + FieldsV4.ElementBundleNameSettings;

        private XName ElementPackageProperties => version == WixVersion.V5 ? FieldsV5.ManifestNamespace + FieldsV5.ElementPackageProperties : FieldsV4.ManifestNamespace + FieldsV4.ElementPackageProperties;

        private XName ElementPackageSettings => version == WixVersion.V5 ? FieldsV5.ManifestNamespace + FieldsV5.ElementPackageSettings : FieldsV4.ManifestNamespace + FieldsV4.ElementPackageSettings;

        private XName ElementFeatureProperties => version == WixVersion.V5 ? FieldsV5.ManifestNamespace + FieldsV5.ElementFeatureProperties : FieldsV4.ManifestNamespace + FieldsV4.ElementFeatureProperties;

        private XName ElementPreReqInfo => version == WixVersion.V5 ? FieldsV5.ManifestNamespace + FieldsV5.ElementPreReqInfo : FieldsV4.ManifestNamespace + FieldsV4.ElementPreReqInfo;
    }
}
