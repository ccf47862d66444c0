/*
 * Parses a file entry from package XML and installs, overwrites or removes that single file. The
 * constructor reads the target folder, which is either a literal path or a '$n' reference to a
 * package target directory definition. It also reads the archive Path, optional overwrite rules
 * and an optional id. GetTargetPath turns these into an absolute destination shared by
 * CreateTarget, DeleteTarget, the checksums and the elevation test. CreateTarget asks
 * CheckOverwrite whether an existing file is replaced, and falls back to the boot-strap file when
 * the copy hits an IOException during boot-strapping.
 */
namespace PELTELOR.ElreVia.PackageManagement
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Xml;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Utilities;

    internal abstract class FileItemBase : AbstractItem
    {
        public abstract string GetTargetDirectory(IPackageInstallationContext context, bool bExpand);

        /// <summary>
        /// targetFolderElementName must be non-empty, and element and package must be non-null.
        /// allowedElements lists every child element the XML may contain.
        /// </summary>
        protected FileItemBase(
                        XmlElement element, Package package,
            string targetFolderElementName, params string[] allowedElements)
        {
            if (string.IsNullOrEmpty(targetFolderElementName))
                throw new ArgumentNullException("targetFolderElementName");
            if (element == null)
                throw new ArgumentNullException("element");
            if (package == null)
                throw new ArgumentNullException("package");
            XmlHelper.CheckAllowedElementsNoAttributes(
                element, allowedElements);

            XmlElement elemTargetDir = XmlHelper.GetRequiredSingleElement(
                element, targetFolderElementName);
            XmlHelper.CheckAllowedElementsNoAttributes(elemTargetDir);
            this.TargetFolder = elemTargetDir.InnerText;
            // A '$' prefix marks a reference: '$3' stores id 3, which must resolve in the package
            // or an XmlSchemaException is thrown. int.Parse throws on text such as '$x'. Literal
            // folders store id -1.
            if (this.TargetFolder.StartsWith("$"))
            {
                _nTargetDirectoryId = int.Parse(this.TargetFolder.Substring(1));
                if (package.FindTargetDirectoryDefinition(_nTargetDirectoryId) == null)
                {
                    throw new System.Xml.Schema.XmlSchemaException(string.Format(
                        Properties.Resources.UnresolvedTargetDirectoryDefinitionReference,
                        _nTargetDirectoryId));
                }
            }
            else
                _nTargetDirectoryId = -1;

            XmlElement elemPath = XmlHelper.GetRequiredSingleElement(element, "Path");
            _path = new Path(elemPath, package);
            this.IgnoreArchiveFolder = XmlHelper.GetOptionalBoolElement(
                element, "IgnoreArchiveFolder", false);

            // Without an Overwrite element the property stays null, and CheckOverwrite then always
            // copies.
            XmlElement elemOverwrite = XmlHelper.GetOptionalSingleElement(
                element, "Overwrite");
            if (elemOverwrite != null)
            {
                XmlHelper.CheckAllowedElementsNoAttributes(elemOverwrite,
                    "Option", "Version");
                // Version is read for every option but only matters for the TargetVersion options.
                // When it is absent, CheckOverwrite compares against the packaged file's own
                // version.
                Version version = XmlHelper.GetOptionalVersionElement(elemOverwrite, "Version", null);
                string stOption = XmlHelper.GetRequiredSingleElement(elemOverwrite, "Option").InnerText;
                switch (stOption)
                {
                    case "Yes":
                        this.Overwrite = new Overwrite(OverwriteOption.Yes);
                        break;
                    case "No":
                        this.Overwrite = new Overwrite(OverwriteOption.No);
                        break;
                    case "TargetVersionSmaller":
                        this.Overwrite = new Overwrite(OverwriteOption.TargetVersionSmaller, version);
                        break;
                    case "TargetVersionEqual":
                        this.Overwrite = new Overwrite(OverwriteOption.TargetVersionEqual, version);
                        break;
                    case "TargetVersionGreater":
                        this.Overwrite = new Overwrite(OverwriteOption.TargetVersionGreater, version);
                        break;
                    case "TargetVersionSmallerOrEqual":
                        this.Overwrite = new Overwrite(OverwriteOption.TargetVersionSmallerOrEqual, version);
                        break;
                    case "TargetVersionGreaterOrEqual":
                        this.Overwrite = new Overwrite(OverwriteOption.TargetVersionGreaterOrEqual, version);
                        break;
                    default:
                        throw new System.Xml.Schema.XmlSchemaException(string.Format(
                            Properties.Resources.UnknownValue, stOption, elemOverwrite.Name));
                }
            }
            // Id stays null when the element is absent.
            this.Id = XmlHelper.GetOptionalIntElement(element, "Id");
        }

        protected string TargetDirectory
        {
            get { return this.TargetFolder; }
        }

        /// <summary>
        /// Example: target directory C:\App and archive path bin\a.dll give C:\App\bin\a.dll, or
        /// C:\App\a.dll when IgnoreArchiveFolder is set.
        /// </summary>
        public string GetTargetPath(IPackageInstallationContext context)
        {
            string stTargetDir = this.GetTargetDirectory(context, true);
            if (this.IgnoreArchiveFolder)
            {
                return CombineWithinTargetDirectory(stTargetDir,
                    LongPath.GetFileName(_path.ArchivePath));
            }
            else
            {
                return CombineWithinTargetDirectory(stTargetDir, _path.ArchivePath);
            }
        }

        /// <summary>
        /// Keeps the result under stTargetDir: a rooted relative path, or any segment equal to '..'
        /// after trimming, throws InvalidOperationException. An empty or null relative path skips
        /// both checks and is passed to LongPath.Combine as is.
        /// </summary>
        private static string CombineWithinTargetDirectory(string stTargetDir, string stRelativePath)
        {
            if (!string.IsNullOrEmpty(stRelativePath))
            {
                if (System.IO.Path.IsPathRooted(stRelativePath))
                    throw new InvalidOperationException(string.Format(
                        "The archive path '{0}' must be relative to the target directory.", stRelativePath));
                foreach (string stSegment in stRelativePath.Split('\\', '/'))
                {
                    if (stSegment.Trim() == "..")
                        throw new InvalidOperationException(string.Format(
                            "The archive path '{0}' must not leave the target directory.", stRelativePath));
                }
            }
            return LongPath.Combine(stTargetDir, stRelativePath);
        }

        /// <summary>
        /// With bExpand false the raw folder text, possibly '$n', is returned untouched. Otherwise
        /// an id of 0 or more is looked up through the context, which must then be non-null, and
        /// environment variables in the result are expanded.
        /// </summary>
        protected string GetTargetDirectoryBase(IPackageInstallationContext context, bool bExpand,
            string targetDirectory, int targetDirectoryId)
        {
            if (!bExpand) return targetDirectory;

            string stTargetDir;
            if (targetDirectoryId >= 0)
            {
                if (context == null) throw new ArgumentNullException("context");
                stTargetDir = context.GetTargetDirectory(targetDirectoryId);
            }
            else
                stTargetDir = targetDirectory;
            Debug.Assert(stTargetDir != null);

            stTargetDir = Common.ExpandEnvironmentVariables(stTargetDir, context);
            return stTargetDir;
        }

        /// <summary>
        /// Creates missing parent folders, decides via CheckOverwrite, then copies the extracted
        /// package file over the target. CheckOverwrite runs outside the try, so its exceptions
        /// always propagate.
        /// </summary>
        public override void CreateTarget(IPackageInstallationContext context,
            out bool bNeedRestart)
        {
            string stTargetPath = GetTargetPath(context);
            string stTargetDir = LongPath.GetDirectoryName(stTargetPath);
            if (!LongPathDirectory.Exists(stTargetDir))
            {
                LongPathDirectory.CreateDirectory(stTargetDir,
                    true,
                    false);
            }

            var overwrite = CheckOverwrite(_path.ExtractedLocalPath, stTargetPath);

            try
            {


                if (overwrite)
                {
                    LongPathFile.Copy(_path.ExtractedLocalPath, stTargetPath, true);
                }
            }
            catch (System.IO.IOException)
            {
                // An IOException, such as one from a locked target, is rethrown unless the
                // boot-strap copy file exists. If it does, the copy is queued there and the item
                // counts as created.
                bool bootStrapping = LongPathFile.Exists(ComponentManager.Singleton.BootStrappedCopyOperationsFile);
                if (!bootStrapping) throw;
                WriteIntoBootStrapFile(_path.ExtractedLocalPath, stTargetPath);
            }
            bNeedRestart = this.RequiresRestart(context);
        }

        public override void OverwriteTarget(IPackageInstallationContext context,
            out bool bNeedRestart)
        {
            this.CreateTarget(context, out bNeedRestart);
        }

        /// <summary>
        /// Deletes the file, then deletes each parent folder left empty, walking upward until it
        /// reaches a folder that still has entries. An UnauthorizedAccessException stops this
        /// silently but still sets bNeedRestart; other exceptions propagate.
        /// </summary>
        public override void DeleteTarget(IPackageInstallationContext context,
            out bool bNeedRestart)
        {
            try
            {


                string stTargetPath = this.GetTargetPath(context);
                DirectoryOperation.DeleteFileSync(stTargetPath);

                //delete folder if it is empty
                string stDir = LongPath.GetDirectoryName(stTargetPath);
                while (LongPathDirectory.GetFileSystemEntries(
                    stDir, "*", SearchOption.TopDirectoryOnly).Length == 0)
                {
                    DirectoryOperation.DeleteDirectorySync(stDir);
                    stDir = LongPath.GetDirectoryName(stDir);
                }
            }
            catch (UnauthorizedAccessException)
            {
            }
            bNeedRestart = this.RequiresRestart(context);
        }
        
        /// <summary>
        /// Returns true when the target should be replaced. The checks run in order: a missing
        /// target, no Overwrite rule and Option Yes all copy, while No never copies.
        /// </summary>
        private bool CheckOverwrite(string stExtractedLocalPath, string stTargetPath)
        {
            if (!LongPathFile.Exists(stTargetPath)) return true;
            if (this.Overwrite == null) return true;
            if (this.Overwrite.Option == OverwriteOption.Yes) return true;
            if (this.Overwrite.Option == OverwriteOption.No) return false;

            // targetVersion receives the reference version, either the configured one or the one
            // read from the extracted package file. sourceVersion receives the version of the file
            // already installed at stTargetPath.
            Version targetVersion = null;
            Version sourceVersion = null;

            if (this.Overwrite.Version == null)
            {
                var sourceVersionInfo = FileVersionInfo.GetVersionInfo(stExtractedLocalPath);
                if (sourceVersionInfo != null && sourceVersionInfo.FileVersion != null)
                {
                    Version.TryParse(sourceVersionInfo.FileVersion, out targetVersion);
                }
            }
            else
            {
                targetVersion = this.Overwrite.Version;
            }

            var versionInfo = FileVersionInfo.GetVersionInfo(stTargetPath);
            if (versionInfo != null && versionInfo.FileVersion != null)
            {
                Version.TryParse(versionInfo.FileVersion, out sourceVersion);
            }
            // If the installed file has no readable version it is replaced. If only the reference
            // version is missing, the installed file is kept.
            if (sourceVersion == null && targetVersion == null) return true;
            if (sourceVersion == null) return true;
            if (targetVersion == null) return false;

            switch (this.Overwrite.Option)
            {
                case OverwriteOption.TargetVersionSmaller:
                    return sourceVersion < targetVersion;
                case OverwriteOption.TargetVersionEqual:
                    return sourceVersion == targetVersion;
                case OverwriteOption.TargetVersionGreater:
                    return sourceVersion > targetVersion;
                case OverwriteOption.TargetVersionSmallerOrEqual:
                    return sourceVersion <= targetVersion;
                case OverwriteOption.TargetVersionGreaterOrEqual:
                    return sourceVersion >= targetVersion;
            }
                return true;
        }


        /// <summary>
        /// The setter casts to Path, so assigning any other IPath implementation throws
        /// InvalidCastException.
        /// </summary>
        public IPath Path
        {
            get { return _path; }
            set { _path = (Path)value; }
        }

        public bool IgnoreArchiveFolder { get; set; }

        public override string GetDataText()
        {
            return _path.ArchivePath;
        }

        /// <summary>
        /// -1 for a literal folder; otherwise the '$n' reference number parsed in the constructor.
        /// </summary>
        public int TargetDirectoryId
        {
            get { return _nTargetDirectoryId; }
            internal set { _nTargetDirectoryId = value; }
        }

        public string TargetFolder { get; set; }

        public IOverwrite Overwrite { get; set; }
        public int? Id { get; set; }
         
        [Obsolete("The Package Designer is no longer part of the Package Manager, so this member is meaningless now.")]
        public event PathChangedEventHandler PathChanged;

        private int _nTargetDirectoryId;
        private Path _path;

        /// <summary>
        /// Identifies the item by its resolved target path, so two items aimed at the same file
        /// produce the same id.
        /// </summary>
        public override string GetDataId( IPackageInstallationContext context )
        {
            return GetTargetPath( context );
        }

        public override string GetSourceChecksum( IPackageInstallationContext context )
        {
            return Common.CalculateFileChecksum( _path.ExtractedLocalPath );
        }

        public override string GetTargetChecksum( IPackageInstallationContext context )
        {
            return Common.CalculateFileChecksum( GetTargetPath( context ) );
        }

        /// <summary>
        /// Elevation is needed whenever Common.WriteAccess reports no write access to the resolved
        /// target path.
        /// </summary>
        public override bool RequiresElevation( IPackageInstallationContext context )
        {
            return !Common.WriteAccess( GetTargetPath( context ) );
        }

        public override bool RequiresRestart( IPackageInstallationContext context )
        {
            return false;
        }

        protected override bool NeedOptionProtection( IPackageInstallationContext context )
        {
            return false;
        }

        public bool AcceptsChild( object child )
        {
            return false;
        }
    }
}
