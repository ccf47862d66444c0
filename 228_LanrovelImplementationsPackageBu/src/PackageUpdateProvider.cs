/*
 * Brings a destination LPK package in line with a source package and reports each change as a text
 * line. The manifest step refuses packages whose content types differ, then copies localized
 * texts, simple manifest fields and properties from source to destination. The module step exports
 * each source module to a temporary directory and either hands it to the package builder's
 * matching buildup strategy or, for unsupported modules, compares MD5 hashes and bumps the
 * revision when content differs. Modules whose path no longer appears in the source are removed
 * afterwards. Both steps change the destination only in memory; neither saves it.
 */
namespace Lanrovel.Implementations.PackageBuilder
{
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Security.Cryptography;
    using Lanrovel.Engineering;
    using Lanrovel.Engineering.Lpk;
    using Lanrovel.Engineering.Lpk.Manifest;
    using Lanrovel.Engineering.PackageBuilder.Contracts.Services;
    using Lanrovel.SystemManagement.Utilities;
    using PropertyCollection = Lanrovel.Engineering.Lpk.Manifest.PropertyCollection;

    internal class PackageUpdateProvider
    {
        /// <summary>
        /// Supplies strategy lookup and module add/update, so modules go through the same rules as
        /// a direct call to the builder.
        /// </summary>
        private readonly IPackageBuilder packageBuilder;

        public PackageUpdateProvider(IPackageBuilder packageBuilder)
        {
            this.packageBuilder = packageBuilder;
        }

        /// <summary>
        /// Copies manifest data from source to destination and returns PackageUpdated true only
        /// when at least one change line was produced.
        /// </summary>
        public PackageUpdateResult UpdatePackageManifest(LPK sourcePackage, LPK destinationPackage)
        {
            var changes = new List<string>();

            var source = sourcePackage.PackageManifest;
            var destination = destinationPackage.PackageManifest;

            // A content-type mismatch stops before anything is touched, so the destination stays
            // unchanged and the result carries the message as its error.
            if (!source.Content.Equals(destination.Content))
            {
                return new PackageUpdateResult(false, "The content type of the packages differ. Update is not possible.");
            }

            changes.AddRange(CompareAndUpdate(source.PackageName, destination.PackageName, "Package name"));
            changes.AddRange(CompareAndUpdate(source.DisplayNodesText, destination.DisplayNodesText, "Display nodes"));
            changes.AddRange(CompareAndUpdate(source.ContentText, destination.ContentText, "Content text"));

            if (!source.ContentForView.Equals(destination.ContentForView))
            {
                changes.Add(string.Format(CultureInfo.InvariantCulture, "Update ContentForView: {0} -> {1}", destination.ContentForView, source.ContentForView));
                destination.ContentForView = source.ContentForView;
            }

            if (!source.InstallStrategyName.Equals(destination.InstallStrategyName))
            {
                changes.Add(string.Format(CultureInfo.InvariantCulture, "Update InstallStrategyName: {0} -> {1}", destination.InstallStrategyName, source.InstallStrategyName));
                destination.InstallStrategyName = source.InstallStrategyName;
            }

            if (!source.ReleaseCode.Equals(destination.ReleaseCode))
            {
                changes.Add(string.Format(CultureInfo.InvariantCulture, "Update ReleaseCode: {0} -> {1}", destination.ReleaseCode, source.ReleaseCode));
                destination.ReleaseCode = source.ReleaseCode;
            }

            // The protected key only shields a destination property from removal; if the source
            // has it, it is still added or overwritten. Motor descriptions protect "IgnoreThis",
            // all other content types protect "InstallGuid".
            if (destination.Content.Equals("MotorDescription"))
            {
                changes.AddRange(CompareAndUpdate(source.Properties, destination.Properties, new[] { "IgnoreThis" }));
            }
            else
            {
                changes.AddRange(CompareAndUpdate(source.Properties, destination.Properties, new[] { "InstallGuid" }));
            }

            return new PackageUpdateResult(changes.Count > 0, changes);
        }

        /// <summary>
        /// Syncs modules in three passes: update or add each source module, sync its properties,
        /// then drop destination modules missing from the source. Returns early with an error as
        /// soon as a module update fails.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "System.IO.DirectoryInfo.Create", Justification = "The directories are created within their destructors")]
        public PackageUpdateResult UpdatePackageModules(LPK sourcePackage, LPK destinationPackage)
        {
            var changes = new List<string>();

            // create directories
            var sourceTempDirectory = SystemManager.TemporaryDirectory.Combine(sourcePackage.PackageManifest.Id.ToString() + "_source");
            // The different suffixes keep the two exports apart even when both manifests carry the
            // same Id.
            var destinationTempDirectory = SystemManager.TemporaryDirectory.Combine(destinationPackage.PackageManifest.Id.ToString() + "_destination");
            sourceTempDirectory.Create();
            destinationTempDirectory.Create();

            try
            {
                // Snapshot taken before any change, so the removal pass only considers modules
                // that existed originally and not ones added in this run.
                var originalModules = new List<PackageModule>(destinationPackage.Modules.ToList());

                // Collects the source paths; a destination module whose path is not in this list
                // is removed at the end.
                var currentModules = new List<string>();
                foreach (var sourceModule in sourcePackage.Modules)
                {
                    currentModules.Add(sourceModule.Path);

                    // Looked up before the update, so null here means the module was new to the
                    // destination.
                    var destinationModule = destinationPackage.GetModuleByFileName(sourceModule.Path);

                    // export module into temp directory
                    var moduleFile = sourcePackage.ExportModuleFile(sourceModule, sourceTempDirectory);

                    // module is supported -> update module in package
                    var buildupStrategy = this.packageBuilder.GetStrategy(moduleFile);

                    IResult<PackageModule> moduleResult = null;
                    // With forceUpdate false, the strategy decides whether the existing module is
                    // replaced.
                    if (buildupStrategy != null)
                    {
                        moduleResult = this.packageBuilder.UpdatePackageModule(destinationPackage, moduleFile, buildupStrategy, false);
                    }
                    else
                    {
                        // module is not supported -> add module only if it does not exist or the content differs
                        var update = destinationModule == null;
                        // Existing unsupported module: both copies are exported and their MD5
                        // hashes compared, so only a byte difference triggers an update.
                        if (!update)
                        {
                            var destinationModuleFile = destinationPackage.ExportModuleFile(sourceModule, destinationTempDirectory);
                            var sourceFileHash = CalculateFileHash(moduleFile);
                            var destinationFileHash = CalculateFileHash(destinationModuleFile);
                            update = !sourceFileHash.Equals(destinationFileHash);
                        }

                        if (update)
                        {
                            var version = sourceModule.Version;
                            if (destinationModule != null)
                            {
                                // different module content found -> change module version
                                version = new System.Version(destinationModule.Version.Major, destinationModule.Version.Minor, destinationModule.Version.Build, destinationModule.Version.Revision + 1);
                            }

                            // With forceUpdate false this overload replaces an existing module
                            // only when the given version is higher than the existing one.
                            moduleResult = this.packageBuilder.UpdatePackageModule(destinationPackage, moduleFile, version, sourceModule.Name, false);
                        }
                    }

                    if (moduleResult != null)
                    {
                        // Returning from inside the try still runs the finally block, so the
                        // temporary directories are cleaned up on failure too.
                        if (moduleResult.HasError)
                        {
                            return new PackageUpdateResult(false, moduleResult.ErrorObject.ToString());
                        }

                        // A null ResultObject without error means the module was left as it was,
                        // so no change line is written.
                        if (moduleResult.ResultObject != null)
                        {
                            changes.Add(string.Format(CultureInfo.InvariantCulture, "Package Module updated: {0}, {1}", moduleResult.ResultObject.Name, moduleResult.ResultObject.Version));
                        }
                    }

                    // A module added in this iteration is fetched again so its properties are
                    // synced as well.
                    if (destinationModule == null)
                    {
                        destinationModule = destinationPackage.GetModuleByFileName(sourceModule.Path);
                    }

                    if (destinationModule != null)
                    {
                        // Passing null protected keys means module properties are only added or
                        // updated, never removed.
                        changes.AddRange(CompareAndUpdate(sourceModule.Properties, destinationModule.Properties, null));
                    }
                }

                // remove all modules which does not exist any more
                foreach (var originalModule in originalModules)
                {
                    // The GetModule check skips modules already gone from the destination.
                    if (destinationPackage.GetModule(originalModule.Name) != null
                     && !currentModules.Contains(originalModule.Path))
                    {
                        destinationPackage.RemoveModule(originalModule.Name);
                        changes.Add(string.Format(CultureInfo.InvariantCulture, "Remove Package Module: {0}, {1}", originalModule.Name, originalModule.Version));
                    }
                }

                return new PackageUpdateResult(changes.Count > 0, changes);
            }
            finally
            {
                // delete directories
                try
                {
                    // Recursive delete; any exception is swallowed so cleanup problems do not
                    // replace the update result.
                    sourceTempDirectory.Delete(true);
                    destinationTempDirectory.Delete(true);
                }
#pragma warning disable SA1300 // Element must begin with upper-case letter
#pragma warning disable RECS0022 // A catch clause that catches System.Exception and has an empty body
                catch (System.Exception)
#pragma warning restore RECS0022 // A catch clause that catches System.Exception and has an empty body
#pragma warning restore SA1300 // Element must begin with upper-case letter
                {
                    // ignore exception
                }
            }
        }

        /// <summary>
        /// Makes destination properties match the source and returns one line per change. Example:
        /// source {A=1, B=2}, destination {B=3, C=4, InstallGuid=true}, protected [InstallGuid]
        /// gives "Add A", "Update B 3 -&gt; 2", "Remove C", and InstallGuid stays.
        /// </summary>
        private static IEnumerable<string> CompareAndUpdate(PropertyCollection sourceProperties, PropertyCollection destinationProperties, string[] protectedProperties)
        {
            var result = new List<string>();

            // update existing or adding new properties (overwrite ignores protected properties)
            foreach (var property in sourceProperties)
            {
                // Missing keys are added with the source value; existing keys are overwritten only
                // when the values are not equal.
                if (!destinationProperties.ContainsKey(property.Key))
                {
                    destinationProperties.Add(property.Key, property.Value);
                    result.Add(string.Format(CultureInfo.InvariantCulture, "Add property: {0} - {1}", property.Key, property.Value));
                }
                else if (!property.Value.Equals(destinationProperties[property.Key]))
                {
                    result.Add(string.Format(CultureInfo.InvariantCulture, "Update property: {0}: {1} -> {2}", property.Key, destinationProperties[property.Key], property.Value));
                    destinationProperties[property.Key] = property.Value;
                }
            }

            // remove old properties (only when protected properties are given)
            var removedProperties = new List<string>();
            // Keys are gathered first and removed in a second loop so the collection is not
            // changed while it is enumerated.
            foreach (var property in destinationProperties)
            {
                if (protectedProperties != null
                 && !protectedProperties.Contains(property.Key)
                 && !sourceProperties.ContainsKey(property.Key))
                {
                    removedProperties.Add(property.Key);
                }
            }

            foreach (var removedProperty in removedProperties)
            {
                result.Add(string.Format(CultureInfo.InvariantCulture, "Remove property: {0}", removedProperty));
                destinationProperties.Remove(removedProperty);
            }

            return result;
        }

        /// <summary>
        /// Makes a localized text match the source: default text, then each culture added, updated
        /// or removed, one change line per step.
        /// </summary>
        private static IEnumerable<string> CompareAndUpdate(LocalizedText source, LocalizedText destination, string textName)
        {
            var result = new List<string>();

            // update text
            if (!source.Text.Equals(destination.Text))
            {
                result.Add(string.Format(CultureInfo.InvariantCulture, "Update {0}: {1} -> {2}", textName, destination.Text, source.Text));
                destination.Text = source.Text;
            }

            // update/add cultures
            var sourceCultures = new List<CultureInfo>(source.Cultures);
            foreach (var culture in sourceCultures)
            {
                var destinationText = destination.GetLocalizedText(culture);
                // A null lookup is taken as the culture being absent in the destination.
                if (destinationText == null)
                {
                    destination.SetLocalizedText(culture, source.GetLocalizedText(culture));
                    result.Add(string.Format(CultureInfo.InvariantCulture, "Add localized text at {0}: {1},  {2}", textName, culture.Name, source.GetLocalizedText(culture)));
                }
                else if (!source.GetLocalizedText(culture).Equals(destinationText))
                {
                    result.Add(string.Format(CultureInfo.InvariantCulture, "Update localized text at {0}: {1},  {2} -> {3}", textName, culture.Name, destination.GetLocalizedText(culture), source.GetLocalizedText(culture)));
                    destination.SetLocalizedText(culture, source.GetLocalizedText(culture));
                }
            }

            // remove old cultures
            var destinationCultures = new List<CultureInfo>(destination.Cultures);
            // Iterates a copy because RemoveLocalizedText changes the destination's culture set
            // during the loop.
            foreach (var culture in destinationCultures)
            {
                if (!sourceCultures.Contains(culture))
                {
                    result.Add(string.Format(CultureInfo.InvariantCulture, "Remove localized text at {0}: {1},  {2}", textName, culture.Name, destination.GetLocalizedText(culture)));
                    destination.RemoveLocalizedText(culture);
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the MD5 digest as Base64; it serves only to test two files' contents for
        /// equality.
        /// </summary>
        private static string CalculateFileHash(FileInfo file)
        {
            using (var md5 = MD5.Create())
            {
                using (var stream = file.OpenRead())
                {
                    return System.Convert.ToBase64String(md5.ComputeHash(stream));
                }
            }
        }
    }
}
