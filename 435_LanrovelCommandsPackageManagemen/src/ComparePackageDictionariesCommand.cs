/*
 * Compares two package dictionaries loaded through the package repository service and reports
 * which packages of the first dictionary are new, or newer than in the second. Execute validates
 * both files and loads each dictionary from the folder that holds its file. It then walks the
 * first dictionary's manifests and collects one CompareInformation for each difference. The list
 * is returned as the ExecuteResult's Result, and an exception during loading or comparing is
 * logged and returned as an error result.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using Lanrovel.Commands.PackageManagement.Properties;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Lpk.Manifest;
using Lanrovel.Engineering.PackageManagement.Contracts.Services;
using Lanrovel.Engineering.PackageDictionaries.Dictionary;

namespace Lanrovel.Commands.PackageManagement {
    /// <summary>
    /// Command to compare 2 package dictionaries and lists the differences.
    /// </summary>
    public class ComparePackageDictionariesCommand : Command {
        /// <summary>
        /// Its packages are the ones reported; a package found only in the second dictionary
        /// produces no entry.
        /// </summary>
        private readonly FileInfo packageDictionary1;
        private readonly FileInfo packageDictionary2;
        /// <summary>
        /// Error number used when loading or comparing throws.
        /// </summary>
        private const int UpdateFailure = 2000;

        /// <summary>
        /// Initializes a new instance of the <see cref="ComparePackageDictionariesCommand"/> class.
        /// </summary>
        public ComparePackageDictionariesCommand (FileInfo packageDictionary1, FileInfo packageDictionary2) {
            this.packageDictionary1 = packageDictionary1;
            this.packageDictionary2 = packageDictionary2;
        }

        /// <summary>
        /// Gets the Package Dictionary Compare command display name.
        /// </summary>
        /// <value>
        /// The Display name.
        /// </value>
        public override string DisplayName {
            get { return Resources.ComparePackageDictionaries; }
        }

        /// <summary>
        /// Executes this command logic.
        /// </summary>
        /// <returns>
        /// A list with the found compare results
        /// </returns>
        public override ExecuteResult Execute() {
            // Nulls are checked before Exists so the FileInfo members are only read on a defined
            // argument.
            if (packageDictionary1 == null) {
                return new ExecuteResult(ExecuteResult.ParameterNotDefined, "Package dictionary 1");
            }
            if (packageDictionary2 == null) {
                return new ExecuteResult(ExecuteResult.ParameterNotDefined, "Package dictionary 2");
            }

            if (!packageDictionary1.Exists) {
                return new ExecuteResult(ExecuteResult.FileNotFound, packageDictionary1.Name);
            }
            if (!packageDictionary2.Exists) {
                return new ExecuteResult(ExecuteResult.FileNotFound, packageDictionary2.Name);
            }

            try {
                IPackageRepository repository = SystemManager.GetService<IPackageRepository>();
                // The repository is given the file's directory, not the file itself, so the
                // dictionary is read from the folder containing the chosen file.
                PackageDictionary dictionary1 = repository.LoadDictionary(packageDictionary1.Directory);
                PackageDictionary dictionary2 = repository.LoadDictionary(packageDictionary2.Directory);
                
                List<CompareInformation> compareResults = new List<CompareInformation>();

                foreach(PackageManifest manifest in dictionary1.PackageManifests)
                {
                    // The reported file name comes from the first dictionary, the side the
                    // manifest belongs to.
                    string packageName = dictionary1.GetPackageFileInfo(manifest).Name;
                    if (!dictionary2.Contains(manifest.Id))
                    {
                        compareResults.Add(new CompareInformation(CompareResult.Add, manifest, packageName));
                    }
                    else if (dictionary2.GetPackage(manifest.Id).Version < manifest.Version){
                        compareResults.Add(new CompareInformation(CompareResult.Update, manifest, packageName));
                    }
                }

                return new ExecuteResult(compareResults);

            } catch (Exception e) {
                Logger.WriteError("Unknown error: {0}", e.ToString());
                return new ExecuteResult(UpdateFailure, "Update of package dictionary failed", (string)null, e);
            }
        }
    }
}
