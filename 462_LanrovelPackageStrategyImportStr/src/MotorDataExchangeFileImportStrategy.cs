/*
 * Imports a ".mdxf" motor data exchange file into an LPK package as a user motor description.
 * Import converts the file to an LXD model and writes it, plus an LDP container holding it, into a
 * timestamp-named temporary folder. If an installed package has the same UserPackageId, the new
 * data is compared and merged against that predecessor's exported LXD and LDP. That reuses its
 * file names, manifest id and version, and raises the minor version when content changed. Manifest
 * fields then come from the motor identity and data and are compared with the predecessor's.
 * Conversion messages and exception text go to a "<name>.importerror.txt" file beside the input.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Schema;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Configuration.Contracts.Services;
using Lanrovel.Engineering.Ldp;
using Lanrovel.Engineering.Lpk;
using Lanrovel.Engineering.Lpk.Manifest;
using DorsaVo;
using Lanrovel.Engineering.PackageManagement.Contracts;
using Lanrovel.Engineering.PackageManagement.Contracts.Model;
using Lanrovel.Engineering.PackageManagement.Contracts.Services;
using Lanrovel.Implementations.Packages.Model;
using Lanrovel.PackageStrategy.ImportStrategyLibrary.Properties;
using Microsoft.Practices.Unity;
using SelleVik.Mdxf;
using StringBuilder = System.Text.StringBuilder;
using System.Globalization;

namespace Lanrovel.PackageStrategy.ImportStrategyLibrary
{
    public class MotorDataExchangeFileImportStrategy : DefaultImportStrategy
    {
        /// <summary>
        /// Throws on null; returns false for a missing file or another extension, compared without
        /// regard to case.
        /// </summary>
        public override bool IsSupported(FileInfo import)
        {
            if (import == null)
            {
                throw new ArgumentNullException("import");
            }

            if (!import.Exists)
            {
                return false;
            }

            if (string.Compare(import.Extension, ".mdxf", StringComparison.OrdinalIgnoreCase) != 0)
            {
                return false;
            }

            return true;
        }

        public override string DisplayName
        {
            get { return Resources.MotorDataExchangeFilesImportText; }
        }

        public override string ImportFileSelectText
        {
            get { return Resources.MotorDescriptionSelectText; }
        }

        public override bool IsPublic
        {
            get { return true; }
        }

        public override string ImportFilePattern
        {
            get { return "*.mdxf"; }
        }

        /// <summary>
        /// Shared by the try, catch and finally blocks of Import, so one instance cannot run two
        /// imports at the same time.
        /// </summary>
        private StreamWriter logFileWriter;
        private string logFilePath;

        public override IImportResult Import(LPK package, FileInfo importInfo, bool forceImport)
        {
            // Set to false only after every step has succeeded. The finally block deletes the log
            // file only in that case, so the log is kept when the import fails.
            bool deleteErrorLogFile = true;
            try
            {
                if (importInfo == null)
                {
                    throw new ArgumentNullException("importInfo");
                }

                // These exceptions are caught below and become a Failed result, like any later
                // error.
                if (!importInfo.Exists || importInfo.DirectoryName == null)
                {
                    throw new FileNotFoundException("importInfo");
                }

                //Create error log file
                logFilePath = Path.Combine(importInfo.DirectoryName, Path.GetFileNameWithoutExtension(importInfo.Name) + ".importerror.txt");
                // An existing log file with the same name is overwritten.
                logFileWriter = new StreamWriter(logFilePath);

                //Convert to user motor LXD
                UserMotorLxd userMotorLxd = Mdxf2MotorLxdConverter.Convert(importInfo, logFileWriter);

                //Create temorary folder
                DirectoryInfo tempDirectory = GetTempDirectoryForMdxfImport(userMotorLxd.Creation);

                //Search predecessor data
                MdxfPredecessorData predecessorData = SearchPredecessorData(userMotorLxd.UserPackageId, tempDirectory);

                //Convert LXD to LDP
                Tuple<FileInfo, LdpUpdateResult, Version> ldpData = ConvertMdxf2Ldp(userMotorLxd, predecessorData, tempDirectory);

                //Add module to package
                package.ClearModules();
                // The module added is the merged LDP in the temp folder (Item1), with the version
                // read from it (Item3).
                SystemManager.GetService<IPackageManager>().AddModule(package, ldpData.Item1, ldpData.Item3);

                //Set manifest data
                SetManifestData(package, predecessorData, userMotorLxd.Lxd, ldpData.Item2);

                var manifestChanged = false;
                if (predecessorData != null)
                {
                    // Runs after SetManifestData, so the rebuilt manifest is compared with the
                    // installed one. A difference also raises the minor version.
                    manifestChanged = ManifestContentDiffers(package.PackageManifest, predecessorData.PackageManifest);
                    if (manifestChanged)
                    {
                        package.PackageManifest.Version = GetIncrementedVersion(predecessorData.PackageManifest.Version);
                    }
                }

                //Delete temp dir
                tempDirectory.Delete(true);

                deleteErrorLogFile = false;

                // With no predecessor the LDP result is New, so a first import always reports
                // Successful.
                var changed = ldpData.Item2 != LdpUpdateResult.Unchanged;
                return changed || manifestChanged
                    ? new ImportResultObject(importInfo, package, ImportResult.Successful)
                    : new ImportResultObject(importInfo, package, ImportResult.Unchanged);
            }
            catch (Exception ex)
            {
                // The writer is null when the failure happened before it was created, for example
                // for a null or missing input.
                logFileWriter?.WriteLine(ex.Message);
                // The returned message points to the log file path.
                return new ImportResultObject(importInfo, package, ImportResult.Failed, string.Format(Resources.ErrorsOccuredDuringMdxfImportCheckLogFile, logFilePath));
            }
            finally
            {
                // The writer is flushed, closed and cleared on every path, so the next Import
                // starts with no writer.
                if (logFileWriter != null)
                {
                    logFileWriter.Flush();
                    logFileWriter.Close();
                }
                logFileWriter = null;
                if (!deleteErrorLogFile && !string.IsNullOrEmpty(logFilePath))
                {
                    if (File.Exists(logFilePath))
                    {
                        File.Delete(logFilePath);
                    }
                }
            }
        }

        private static Version GetIncrementedVersion(Version preVersion)
        {
            int newMinor = preVersion.Minor + 1;
            if (0 <= preVersion.Build)
            {
                if (0 <= preVersion.Revision)
                {
                    return new Version(preVersion.Major, newMinor, preVersion.Build, preVersion.Revision);
                }

                return new Version(preVersion.Major, newMinor, preVersion.Build);
            }

            return new Version(preVersion.Major, newMinor);
        }

        /// <summary>
        /// Fills the manifest from the converted motor data. A predecessor supplies the id and
        /// version, and the version is raised when the LDP comparison reported Modified.
        /// </summary>
        private void SetManifestData(LPK package, MdxfPredecessorData predecessorData, LXD lxd, LdpUpdateResult ldpResult)
        {
            if (predecessorData != null)
            {
                package.PackageManifest.Id = predecessorData.PackageManifest.Id;
                package.PackageManifest.Version = predecessorData.PackageManifest.Version;
                if (ldpResult == LdpUpdateResult.Modified)
                {
                    package.PackageManifest.Version = GetIncrementedVersion(predecessorData.PackageManifest.Version);
                }
            }

            package.PackageManifest.Content = "UserMotorDescription";
            package.PackageManifest.ContentForView = "MotorDescription";
            // The install strategy depends only on whether the motor carries a UserPackageId
            // property.
            LXDProperty userPackageId = lxd.Motor.GetProperty("UserPackageId");
            package.PackageManifest.InstallStrategyName = userPackageId != null ? "MotorWithUserPackageIdInstallStrategy" : "MotorDescriptionInstallStrategy";

            //Set displayname
            LXDMotorDataItem pn = null;
            double power = 0;
            // The rated power is read from the item "PN" in the partition named "Allgemeine
            // Daten", when both exist.
            LXDMDSPartition generalDataPartition = lxd.Motor.MotorDataSet.GetPartition("Allgemeine Daten");
            if (generalDataPartition != null)
            {
                pn = generalDataPartition.GetItem("PN");

                if (pn != null)
                {
                    // A value that does not parse throws FormatException, which Import turns into
                    // a Failed result.
                    power = double.Parse(pn.Value, NumberStyles.Float, LXD.NUMERICFORMATPROVIDER);
                }
            }

            if (pn != null)
            {
                if (pn.Unit == null)
                {
                    // A missing unit defaults to kW on the data item itself. For example, PN "5.5"
                    // with no unit gives the name "ProductName [5.5kW]".
                    pn.Unit = "kW";
                }

                package.PackageManifest.PackageName.Text = string.Format(CultureInfo.InvariantCulture, "{0} [{1}{2}]", lxd.Motor.MotorIdentity.ProductName, power, pn.Unit);
            }
            else
            {
                package.PackageManifest.PackageName.Text = string.Format(CultureInfo.InvariantCulture, "{0}", lxd.Motor.MotorIdentity.ProductName);
            }

            package.PackageManifest.SetDisplayNodes(new string[]
            {
                lxd.Motor.MotorIdentity.VendorName,
                lxd.Motor.MotorIdentity.ProductFamily
            }, CultureInfo.InvariantCulture);

            //Setup properties
            package.PackageManifest.Properties.Add("InstallGuid", "true");
            // InComplete is added only when the motor is flagged. A property removed or added
            // between imports therefore counts as a manifest change.
            if (lxd.Motor.InComplete)
            {
                package.PackageManifest.Properties.Add("InComplete", "true");
            }
            if (userPackageId != null)
            {
                package.PackageManifest.Properties.Add("UserPackageId", userPackageId.Value);
            }
        }

        /// <summary>
        /// Returns true on the first difference in content, content-for-view, install strategy,
        /// package name, display nodes or properties. The display nodes are compared as their split
        /// parts joined without separators.
        /// </summary>
        private bool ManifestContentDiffers(PackageManifest newManifest, PackageManifest predecessorManifest)
        {
            if (!(newManifest.Content.Equals(predecessorManifest.Content)))
            {
                return true;
            }

            if (!(newManifest.ContentForView.Equals(predecessorManifest.ContentForView)))
            {
                return true;
            }

            if (!(newManifest.InstallStrategyName.Equals(predecessorManifest.InstallStrategyName)))
            {
                return true;
            }

            if (!(newManifest.PackageName.Text.Equals(predecessorManifest.PackageName.Text)))
            {
                return true;
            }

            var newDisplayNodes = new StringBuilder();
            foreach (var s in PackageManifest.SplitDisplayNodes(newManifest.DisplayNodesText.Text))
            {
                newDisplayNodes.Append(s);
            }
            var predecessorDisplayNodes = new StringBuilder();
            foreach (var s in PackageManifest.SplitDisplayNodes(predecessorManifest.DisplayNodesText.Text))
            {
                predecessorDisplayNodes.Append(s);
            }
            if (!newDisplayNodes.ToString().Equals(predecessorDisplayNodes.ToString()))
            {
                return true;
            }

            //compare properties
            foreach (var property in newManifest.Properties)
            {
                if (!predecessorManifest.Properties.Contains(property.Key))
                {
                    return true;
                }

                if (!predecessorManifest.Properties[property.Key].Equals(property.Value))
                {
                    return true;
                }
            }

            foreach (var property in predecessorManifest.Properties)
            {
                if (!newManifest.Properties.Contains(property.Key))
                {
                    return true;
                }

                if (!newManifest.Properties[property.Key].Equals(property.Value))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Freshly written files go into the "New" subfolder. The merged results that are returned
        /// live directly in tempDirectory.
        /// </summary>
        private static Tuple<FileInfo, LdpUpdateResult, Version> ConvertMdxf2Ldp(UserMotorLxd userMotorLxd, MdxfPredecessorData predecessorData, DirectoryInfo tempDirectory)
        {
            var subDirectoryForNewData = tempDirectory.CreateSubdirectory("New");
            var lxdUpdateResult = UpdateOrCreateLxd(userMotorLxd, predecessorData, tempDirectory, subDirectoryForNewData);
            var result = UpdateOrCreateLdp(lxdUpdateResult, userMotorLxd, predecessorData, tempDirectory, subDirectoryForNewData);
            return result;
        }

        private static Tuple<FileInfo, LdpUpdateResult, Version> UpdateOrCreateLdp(FileInfo lxdFile, UserMotorLxd userMotorLxd, MdxfPredecessorData predecessorData, DirectoryInfo tempDirectory, DirectoryInfo subDirectoryForNewData)
        {
            // The default name follows "UserMotor_YYYY_MM_DD_hh_mm_ss_fff.ldp", taken from the
            // conversion's Creation time. A predecessor's LDP name replaces it, so the merge
            // targets that copy.
            var newLdpFileName = GetDefaultFileName(userMotorLxd.Creation) + ".ldp";
            if (predecessorData != null)
            {
                newLdpFileName = predecessorData.LdpFile.Name;
            }
            var newLdpFile = new FileInfo(Path.Combine(subDirectoryForNewData.FullName, newLdpFileName));

            var ldp = new LDP();
            ldp.Create(newLdpFile.FullName, "LDP/Motor");
            // The LDP holds the LXD file structure identified from the merged LXD file.
            ldp.Add(LXDFileStructure.IdentifyLXDFileStructure(lxdFile.FullName));
            ldp.Close();

            var tempLdpFile = new FileInfo(Path.Combine(tempDirectory.FullName, newLdpFileName));
            var ldpResult = LdpUpdateResult.New;
            if (predecessorData == null)
            {
                // Without a predecessor the new LDP is copied into tempDirectory unchanged, and
                // the result stays New.
                newLdpFile.CopyTo(tempLdpFile.FullName);
            }
            else
            {
                // tempLdpFile is the predecessor's LDP copied there by SearchPredecessorData. A
                // null return from the comparison means no difference, giving Unchanged; otherwise
                // Modified.
                var comparedLdpFilePath = LDPServiceProvider.CompareAndUpdateLdp(newLdpFile, tempLdpFile, tempDirectory.CreateSubdirectory("LdpCompare"));
                ldpResult = comparedLdpFilePath == null
                                ? LdpUpdateResult.Unchanged
                                : LdpUpdateResult.Modified;
            }
            // The version is read back from the resulting file in tempDirectory.
            var newLdp = new LDP();
            newLdp.Open(tempLdpFile.FullName, FileAccess.Read);
            var version = newLdp.Version;
            newLdp.Close();

            return new Tuple<FileInfo, LdpUpdateResult, Version>(tempLdpFile, ldpResult, version);
        }

        /// <summary>
        /// Concatenates zero-padded parts of widths 4, 2, 2, 2, 2, 2 and 3 into a 17-digit name
        /// that sorts by time.
        /// </summary>
        private static string GetDirectoryNameFromDateTime(DateTime dateTime)
        {
            return dateTime.Year.ToString("D4")
                   + dateTime.Month.ToString("D2")
                   + dateTime.Day.ToString("D2")
                   + dateTime.Hour.ToString("D2")
                   + dateTime.Minute.ToString("D2")
                   + dateTime.Second.ToString("D2")
                   + dateTime.Millisecond.ToString("D3");
        }

        /// <summary>
        /// Returns null when the id is empty, no installed package matches, the match has no
        /// modules, or no repository service exists. Otherwise it copies the first module's file
        /// into tempDirectory and exports the LDP's first main LXD document there.
        /// </summary>
        private MdxfPredecessorData SearchPredecessorData(string userPackageId, DirectoryInfo tempDirectory)
        {
            if (string.IsNullOrEmpty(userPackageId))
            {
                return null;
            }

            if (tempDirectory == null)
            {
                throw new ArgumentNullException("tempDirectory");
            }

            var predecessor = SearchPredecessor(userPackageId);
            if (predecessor?.Modules == null || predecessor.Modules.Count == 0)
            {
                return null;
            }

            var module = predecessor.Modules[0];

            var repository = SystemManager.GetService<IModuleRepository>();
            if (repository == null)
            {
                return null;
            }

            var ldpFile = repository.GetModuleFile(predecessor, module.Name);
            var ldpFilePath = ldpFile.CopyTo(Path.Combine(tempDirectory.FullName, ldpFile.Name));
            var ldp = new LDP();
            ldp.Open(ldpFilePath.FullName, FileAccess.Read);
            var m = ldp.GetMainDocumentNames();
            var structure = ldp.ExportLXDFileStructure(m[0], tempDirectory.FullName);
            ldp.Close();

            // LdpFile is the copy in tempDirectory, not the installed file, so later merges never
            // touch the repository.
            return new MdxfPredecessorData {PackageManifest = predecessor, LdpFile = ldpFilePath, LxdFile = new FileInfo(structure.MainDocumentPath)};
        }

        private PackageManifest SearchPredecessor(string userPackageId)
        {
            var packageRepositoryAccess = SystemManager.GetService<IModuleRepositoryAccess>();
            // Only installed packages with content "UserMotorDescription" are searched. The first
            // one whose UserPackageId equals the given id exactly is used.
            var packages = packageRepositoryAccess?.GetInstalledPackages("UserMotorDescription");

            if (packages == null || packages.Count <= 0)
            {
                return null;
            }

            PackageManifest predecessor = null;
            foreach (var p in packages)
            {
                if (p.Properties.Contains("UserPackageId"))
                {
                    var value = p.Properties["UserPackageId"];
                    if (!string.IsNullOrEmpty(value))
                    {
                        if (userPackageId.Equals(value))
                        {
                            predecessor = p;
                            break;
                        }
                    }
                }
            }
            return predecessor;
        }

        private DirectoryInfo GetTempDirectoryForMdxfImport(DateTime dateTime)
        {
            // Refreshes before and after creating the folder so that Exists reflects the disk
            // rather than cached state. A second import with the same Creation millisecond reuses
            // the same folder.
            SystemManager.TemporaryDirectory.Refresh();
            var tempDir = SystemManager.TemporaryDirectory.CreateSubdirectory(GetDirectoryNameFromDateTime(dateTime));
            tempDir.Refresh();
            if (!tempDir.Exists)
            {
                tempDir.Create();
            }
            return tempDir;
        }

        #region Helper methods

        /// <summary>
        /// New means there was no predecessor. Modified and Unchanged come from the LDP comparison.
        /// </summary>
        private enum LdpUpdateResult
        {
            New,
            Modified,
            Unchanged
        };

        /// <summary>
        /// Bundles the predecessor's manifest with its LXD and LDP files, both copied into the temp
        /// folder.
        /// </summary>
        internal class MdxfPredecessorData
        {
            internal PackageManifest PackageManifest;
            internal FileInfo LxdFile;
            internal FileInfo LdpFile;
        }

        private static string GetDefaultFileName(DateTime dateTime)
        {
            return "UserMotor_" + dateTime.Year.ToString("D4") + "_" + dateTime.Month.ToString("D2") + "_" + dateTime.Day.ToString("D2") + "_" + dateTime.Hour.ToString("D2") + "_" + dateTime.Minute.ToString("D2") + "_" + dateTime.Second.ToString("D2") + "_" + dateTime.Millisecond.ToString("D3");
        }

        private static FileInfo UpdateOrCreateLxd(UserMotorLxd userMotorLxd, MdxfPredecessorData predecessorData, DirectoryInfo tempDirectory, DirectoryInfo subDirectoryForNewData)
        {
            // Uses the same naming rule as the LDP. A predecessor's exported LXD name is reused,
            // so the merge target is that export.
            var newLxdFileName = MotorDataExchangeFileImportStrategy.GetDefaultFileName(userMotorLxd.Creation) + ".lxd";
            if (predecessorData != null)
            {
                newLxdFileName = predecessorData.LxdFile.Name;
            }
            var newLxdFile = new FileInfo(Path.Combine(subDirectoryForNewData.FullName, newLxdFileName));
            var writer = new LXDWriter();
            writer.Write(userMotorLxd.Lxd, newLxdFile.FullName);

            var schema = FindLxdSchema();

            var tempLxdFile = new FileInfo(Path.Combine(tempDirectory.FullName, newLxdFileName));
            // The comparison ignores descriptive data and the update merges it, validated against
            // the LXD schema. The merged file in tempDirectory is the result.
            LXDServiceProvider.CompareAndUpdateLXDFile(newLxdFile, tempLxdFile, LXDServiceProvider.LXDCompareMode.IgnoreDescriptiveData, LXDServiceProvider.LXDUpdateMode.MergeDescriptiveData, schema);

            return tempLxdFile;
        }

        private static XmlSchema FindLxdSchema()
        {
            // LXD.xsd must sit beside the executing assembly. Its absence throws, which Import
            // reports as Failed.
            var schemaSearchDirPath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            if (schemaSearchDirPath == null)
            {
                throw new Exception("Error while determining search directory for LXD schema from execution directory");
            }
            var schemaFilePath = Path.Combine(schemaSearchDirPath, "LXD.xsd");
            if (!File.Exists(schemaFilePath))
            {
                throw new FileNotFoundException("File not found: " + schemaFilePath);
            }
            return LXDValidator.LoadXmlSchema(schemaFilePath);
        }

        #endregion
    }
}
