using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis; 
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml.Schema;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Ldp;
using Lanrovel.Engineering.Lpk;
using Lanrovel.Engineering.Lpk.Manifest;
using DorsaVo;

namespace Lanrovel.PackageStrategy.ReleaseStrategyLibrary
{
    /// <summary>
    /// Working state of a single package release.
    /// </summary>
    internal class ReleaseData
    {
        #region Location on HDD

        /// <summary>
        /// Current directory where this tool runs.
        /// </summary>
        [SuppressMessage("Lanrovel.Engineering.Rules", "L1010:UseSubClassInProtectedMemberAccessRule", Justification = "ReleaseData is used only internal within a instance of LpkPackageReleaseStrategy.")]
        internal DirectoryInfo ExecutionDirectory;

        /// <summary>
        /// File of uncompressed package file.
        /// </summary>
        internal FileInfo SourceLpkFile;

        /// <summary>
        /// Representation of LPK to manage. <see cref="SourceLpkFile"/> is serialized with this member variable.
        /// </summary>
        internal LPK SourcePackage;

        /// <summary>
        /// Top-most temp directory. <see cref="ExtractionDirectory"/> and <see cref="WorkingDirectory"/> are child directories.
        /// </summary>
        internal DirectoryInfo TempDirectory;

        /// <summary>
        /// Directory with extracted content of <see cref="SourceLpkFile"/>.
        /// </summary>
        internal DirectoryInfo ExtractionDirectory;

        /// <summary>
        /// Cover embedded ldp file inside LPK.
        /// </summary>
        internal LDP ExtractedLdp;

        /// <summary>
        /// Extracted package modules other than the embedded LDP, keyed by their file in the
        /// extraction folder.
        /// </summary>
        internal Dictionary<FileInfo, PackageModule> ExtractedNonLdpModules;

        /// <summary>
        /// Contains a list of all LXD file structures in an extracted LDP. Contains at least one item.
        /// </summary>
        internal IList<LXDFileStructure> ExtractedFileStructureList;

        /// <summary>
        /// Working directory. A new LPK will be created there.
        /// </summary>
        internal DirectoryInfo WorkingDirectory;

        /// <summary>
        /// New embedded ldp file.
        /// </summary>
        internal FileInfo WorkingLdpFile;

        /// <summary>
        /// Representation of LDP, which is going to be embedded in LPK.
        /// </summary>
        internal LDP WorkingLdp;

        /// <summary>
        /// Newly created LPK. File <see cref="TargetLpkFile"/> is serialization of <see cref="TargetPackage"/>,
        /// because it can processed more easily.
        /// </summary>
        internal FileInfo TargetLpkFile;

        /// <summary>
        /// Representation of newly created LPK, which is going to serialized to disk.
        /// </summary>
        internal LPK TargetPackage;

        #endregion

        #region Configuration

        /// <summary>
        /// This dictionary contains a list of all possible localized package names. Provide a name for the 'invariant culture'!
        /// </summary>
        internal Dictionary<CultureInfo, string> ConfiguredPackageNameList;

        /// <summary>
        /// Contains a list of all customizable name nodes in a LXD.
        /// </summary>
        internal Dictionary<CultureInfo, string> ConfiguredDisplayNodesList;

        #endregion
        
        #region File handling

        /// <summary>
        /// File location of LXD schema.
        /// </summary>
        internal FileInfo LxdSchemaFile;

        /// <summary>
        /// Representation of LxdSchemaFile.
        /// </summary>
        internal XmlSchema LxdSchema;

        #endregion

        #region Miscellaneous

        /// <summary>
        /// Timestamp of operation. DateTime.UtcNow.
        /// </summary>
        internal DateTime ReleaseTime;

        /// <summary>
        /// Sibling folder "Released" next to the source package; created by Prepare if absent and
        /// not removed by Cleanup.
        /// </summary>
        internal DirectoryInfo ReleasedDirectory;

        #endregion

        #region Methods

        /// <summary>
        /// Initialize memeber variables.
        /// </summary>
        internal void Prepare(FileInfo packageFile)
        {
            // Checks run before any member is assigned, so a failed precondition leaves the
            // instance unchanged.
            if (packageFile == null)
            {
                throw new ArgumentNullException(nameof(packageFile));
            }

            if (packageFile.Exists == false)
            {
                throw new FileNotFoundException("packageFile not found");
            }

            // Directory is null only when the file sits at a filesystem root; Released and Temp
            // are placed in this folder, so it must exist.
            if (packageFile.Directory == null)
            {
                throw new ApplicationException("packageFile directory not found");
            }

            if (packageFile.Directory.Exists == false)
            {
                throw new DirectoryNotFoundException("packageFile directory not found");
            }

            SourceLpkFile = packageFile;
            // Taken once in UTC so every step of this release shares the same timestamp.
            ReleaseTime = DateTime.UtcNow;

            // DirectoryName is non-null here because Directory was checked above.
            ReleasedDirectory = new DirectoryInfo(Path.Combine(packageFile.DirectoryName, "Released"));
            ReleasedDirectory.Refresh();

            if (!ReleasedDirectory.Exists)
            {
                ReleasedDirectory.Create();
            }

            string tempString;

            #region Local paths

            // Location is the assembly file path; GetDirectoryName yields null or empty for a root
            // or empty path, which is rejected below.
            tempString = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

            if (string.IsNullOrEmpty(tempString))
            {
                throw new ApplicationException("Error while determining execution directory!");
            }

            ExecutionDirectory = new DirectoryInfo(tempString);
            if (string.IsNullOrEmpty(ExecutionDirectory.FullName))
            {
                throw new ApplicationException("Error while determining directory of executing assembly.");
            }

            #endregion

            #region LXD schema

            // The schema is expected beside the executing assembly, not beside the package.
            LxdSchemaFile = new FileInfo(Path.Combine(ExecutionDirectory.FullName, "LXD.xsd"));
            LxdSchemaFile.Refresh();

            if (LxdSchemaFile.Exists == false)
            {
                throw new ApplicationException(string.Format(CultureSettings.InvariantSettings, "LXD schema file \"{0}\" not found", LxdSchemaFile.FullName));
            }

            // Loaded once here and kept for validating every LXD of this release.
            LxdSchema = LXDValidator.LoadXmlSchema(LxdSchemaFile.FullName);

            #endregion

            #region Temp directories

            // CreateSubdirectory returns the existing folder when "Temp" is already present, so
            // leftover content from an earlier run stays in place.
            TempDirectory = packageFile.Directory.CreateSubdirectory("Temp");
            // Refresh reloads the cached attributes so the Exists check below reflects the disk
            // after creation.
            TempDirectory.Refresh();

            if (TempDirectory.Exists == false)
            {
                TempDirectory.Create();
            }

            // Extraction and Target are created only after the schema has loaded, so a missing or
            // invalid schema leaves no temp folders behind.
            ExtractionDirectory = TempDirectory.CreateSubdirectory("Extraction");
            ExtractionDirectory.Refresh();

            if (ExtractionDirectory.Exists == false)
            {
                ExtractionDirectory.Create();
            }

            WorkingDirectory = TempDirectory.CreateSubdirectory("Target");
            WorkingDirectory.Refresh();

            if (WorkingDirectory.Exists == false)
            {
                WorkingDirectory.Create();
            }
            #endregion
        }

        /// <summary>
        /// Remove temp directory. Returns false on error.
        /// </summary>
        internal bool Cleanup()
        {
            try
            {
                // Recursive delete removes Extraction and Target with everything in them. Throws
                // NullReferenceException, caught below, when Prepare did not reach temp folder
                // creation.
                TempDirectory.Delete(true);
            }
            catch (Exception)
            {
                // Any failure, including a locked file or a missing folder, is reported as false
                // rather than thrown.
                return false;
            }

            return true;
        }

        #endregion
    }
}
