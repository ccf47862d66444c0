/*
 * Maps XElement rows, whose attributes are named after table columns, into feature, package,
 * package-settings and bundle-name model objects. Each method reads attributes by name through the
 * nested column-name classes. A missing attribute gives a null string, and numeric or yes/no
 * columns go through the XmlExtensions helpers, which fall back to 0 or false. The only state is
 * the translations object given to the constructor; it is handed to each Translation built for a
 * package's feature titles.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Lanrovel.Setup.Frame.Contracts;
using Lanrovel.Setup.Frame.Engine.Model;

namespace Lanrovel.Setup.Frame.Engine.Controller.WiX.Readers
{
    internal class CustomTableReader
    {
        /// <summary>
        /// Used only by CreateFeatureTitles, which passes it to each Translation it creates.
        /// </summary>
        private readonly IWxlTranslations translations;

        public CustomTableReader(IWxlTranslations translations)
        {
            this.translations = translations;
        }

        /// <summary>
        /// A null element yields a Feature with every property null, because each read uses the
        /// null-conditional operator.
        /// </summary>
        public Model.Feature CreateFeature(XElement e)
        {
            return new Model.Feature
                {
                    PackageId = e?.Attribute(FeatureColumn.Id)?.Value,
                    Description = e?.Attribute(FeatureColumn.Description)?.Value,
                    FeatureId = e?.Attribute(FeatureColumn.Feature)?.Value,
                    Title = e?.Attribute(FeatureColumn.Title)?.Value,
                };
        }

        public Model.Package CreatePackage(XElement e)
        {
            // A column sets its flag only when its attribute equals "yes" in any casing; for
            // example, Cache="yes" and Vital="YES" give Cached | Vital.
            var flags = PackageFlags.None;
            if (e.GetAttributeAsBit(PackageFlagColumn.Cache))
                flags |= PackageFlags.Cached;
            if (e.GetAttributeAsBit(PackageFlagColumn.Compressed))
                flags |= PackageFlags.Compressed;
            if (e.GetAttributeAsBit(PackageFlagColumn.Permanent))
                flags |= PackageFlags.Permanent;
            if (e.GetAttributeAsBit(PackageFlagColumn.Vital))
                flags |= PackageFlags.Vital;
            if (e.GetAttributeAsBit(PackageFlagColumn.DisplayInternalUi))
                flags |= PackageFlags.DisplayInternalUI;
            // The bit and long helpers are extension methods that also guard with e?, so a null
            // element gives null strings, zero sizes and no flags rather than an exception.
            return new Model.Package
                {
                    Id = e?.Attribute(PackageColumn.Id)?.Value,
                    DisplayName = e?.Attribute(PackageColumn.DisplayName)?.Value,
                    Description = e?.Attribute(PackageColumn.Description)?.Value,
                    Version = e?.Attribute(PackageColumn.Version)?.Value,
                    Flags = flags,
                    DownloadSize = e.GetAttributeAsLong(PackageColumn.DownloadSize),
                    InstalledSize = e.GetAttributeAsLong(PackageColumn.InstalledSize),
                    PackageSize = e.GetAttributeAsLong(PackageColumn.Size),
                    PackageType = e?.Attribute(PackageColumn.Type)?.Value,
                    HasInstallCondition = !string.IsNullOrWhiteSpace(e?.Attribute(PackageColumn.InstallCondition)
                                                                      ?.Value)
                };
        }

        /// <summary>
        /// The package id is returned through the out parameter and is not stored on the settings
        /// object.
        /// </summary>
        public Model.PackageSettings CreatePackageSettings(XElement e, out string packageId)
        {
            packageId = e?.Attribute(PackageSettingsColumn.Id)?.Value;
            var masterId = e?.Attribute(PackageSettingsColumn.MasterId)?.Value;
            var translationForId = e?.Attribute(PackageSettingsColumn.IsTranslationForId)?.Value;
            var iconFilePath = e?.Attribute(PackageSettingsColumn.IconPath)?.Value;
            var featureNameList = e?.Attribute(PackageSettingsColumn.FeatureNameList)?.Value;
            var featureTitleList = e?.Attribute(PackageSettingsColumn.FeatureTitleList)?.Value;
            var durationValue = e?.Attribute(PackageSettingsColumn.DurationSeconds)?.Value;
            // A missing or non-numeric Mode attribute becomes 0 and is then cast to the flags
            // type.
            var mode = (PackageModeFlags)e.GetAttributeAsInt(PackageSettingsColumn.Mode);
            int durationNumber;
            // InstallTimeSecs="90" gives a 90-second Duration; a missing or unparseable value
            // gives a zero duration.
            var settings = new Model.PackageSettings
                {
                    Duration = System.TimeSpan.FromSeconds(int.TryParse(durationValue, out durationNumber)
                                                               ? durationNumber
                                                               : 0),
                    IconFilepath = iconFilePath,
                    Mode = mode,
                    MasterId = masterId,
                    TranslationForId = translationForId
                };
            // Both lists are semicolon-separated and are paired by position.
            settings.FeatureTitleList.AddRange(CreateFeatureTitles(featureNameList, featureTitleList));
            return settings;
        }

        public BundleNameSettings GetBundleNameSettings(XElement e)
        {
            var settings = new BundleNameSettings
            {
                BundleNameTranslationKey = e?.Attribute(BundleNameColumn.BundleNameTranslationKey)?.Value,
                Company = e?.Attribute(BundleNameColumn.Company)?.Value,
                VersionFull = e?.Attribute(BundleNameColumn.VersionFull)?.Value,
                VersionMask = e?.Attribute(BundleNameColumn.VersionMask)?.Value
            };

            return settings;
        }

        /// <summary>
        /// Lazy iterator that runs when AddRange enumerates it. If either list is blank, nothing is
        /// produced; otherwise entries are paired by index and any extra entries are dropped. With
        /// keys "A;B;C" and titles "X;Y", the pairs are (A,X) and (B,Y).
        /// </summary>
        private IEnumerable<Model.Translation> CreateFeatureTitles(string keys, string titles)
        {
            if (string.IsNullOrWhiteSpace(keys) || string.IsNullOrWhiteSpace(titles))
                yield break;

            var keyArray = keys.Split(';');
            var titleArray = titles.Split(';');
            for (var i = 0; i < System.Math.Min(keyArray.Length, titleArray.Length); i++)
            {
                var key = keyArray[i];
                var title = titleArray[i];
                yield return new Translation(translations, key, title);
            }
        }

        private static class BundleNameColumn
        {
            public const string BundleNameTranslationKey = "BundleNameTranslationKey";
            public const string Company = "Company";
            public const string VersionFull = "VersionFull";
            public const string VersionMask = "VersionMask";
        }

        /// <summary>
        /// Id maps to the "Package" attribute, so a feature's PackageId names its owning package
        /// row.
        /// </summary>
        private static class FeatureColumn
        {
            public const string Description = "Description";
            public const string Feature = "Feature";
            public const string Id = "Package";
            public const string Title = "Title";
        }

        /// <summary>
        /// Id also maps to "Package"; the package and feature rows share this key column.
        /// </summary>
        private static class PackageColumn
        {
            public const string Description = "Description";
            public const string DisplayName = "DisplayName";
            public const string DownloadSize = "DownloadSize";
            public const string Id = "Package";
            public const string InstallCondition = "InstallCondition";
            public const string InstalledSize = "InstalledSize";
            public const string Size = "PackageSize";
            public const string Type = "PackageType";
            public const string Version = "Version";
        }

        private static class PackageFlagColumn
        {
            public const string Cache = "Cache";
            public const string Compressed = "Compressed";
            public const string DisplayInternalUi = "DisplayInternalUI";
            public const string Permanent = "Permanent";
            public const string Vital = "Vital";
        }

        /// <summary>
        /// These rows use "Id" as their key, unlike the package and feature rows.
        /// </summary>
        private static class PackageSettingsColumn
        {
            public const string DurationSeconds = "InstallTimeSecs";
            public const string FeatureNameList = "FeatureList";
            public const string FeatureTitleList = "FeatureTitleList";
            public const string IconPath = "IconFilePath";
            public const string Id = "Id";
            public const string IsTranslationForId = "TranslationFor";
            public const string MasterId = "MasterId";
            public const string Mode = "Mode";
        }
        
    } // class
}
