/*
 * Parses a folder entry from package XML and copies or removes a whole directory tree. The
 * constructor reads the target folder (a literal path or a '$n' reference to a package target
 * directory definition), the archive Path and IgnoreArchiveFolder. GetTargetPath combines the
 * expanded target directory with the archive path and is shared by the create, delete, checksum
 * and elevation logic. CreateTarget copies recursively and overwrites existing files. DeleteTarget
 * removes the tree and any parents left empty, unless it points into a kept repository.
 */
namespace PELTELOR.ElreVia.PackageManagement
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Windows.Forms;
    using System.Xml;
    using System.Xml.Schema;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.OnlineHelp;
    using PELTELOR.ElreVia.Engine;
    using PELTELOR.ElreVia.PackageManagement;
    using PELTELOR.ElreVia.PackageManagement.Properties;
    using PELTELOR.ElreVia.Utilities;

    internal class FolderItem : AbstractItem, IFolderItem2, IHasAssociatedOnlineHelpTopic
    {
        private string _stTargetDirectory;
        private int _nTargetDirectoryId;
        private IPath _path;
        private bool _bIgnoreArchiveFolder;

        /// <summary>
        /// Unlike file items there is no Overwrite or Id element, and any other child element makes
        /// the allowed-element check fail.
        /// </summary>
        internal FolderItem(XmlElement element, Package package)
        {
            if (element == null)
                throw new ArgumentNullException("element");
            if (package == null)
                throw new ArgumentNullException("package");

            XmlHelper.CheckAllowedElementsNoAttributes(element,
                "TargetFolder", "Path", "IgnoreArchiveFolder", "Annotation");

            XmlElement elemTargetDir = XmlHelper.GetRequiredSingleElement( element, "TargetFolder" );
            XmlHelper.CheckAllowedElementsNoAttributes( elemTargetDir );
            _stTargetDirectory = elemTargetDir.InnerText;
            // '$3' stores id 3, which must resolve in the package or an XmlSchemaException is
            // thrown; int.Parse throws on non-numeric text. Literal folders get -1.
            if (_stTargetDirectory.StartsWith("$"))
            {
                _nTargetDirectoryId = int.Parse(_stTargetDirectory.Substring(1));
                if (package.FindTargetDirectoryDefinition(_nTargetDirectoryId) == null)
                {
                    throw new XmlSchemaException(string.Format(
                        Resources.UnresolvedTargetDirectoryDefinitionReference,
                        _nTargetDirectoryId));
                }
            }
            else
                _nTargetDirectoryId = -1;

            XmlElement elemPath = XmlHelper.GetRequiredSingleElement(element, "Path");
            _path = new Path(elemPath, package, true);
            // IgnoreArchiveFolder defaults to false when the element is absent.
            _bIgnoreArchiveFolder = XmlHelper.GetOptionalBoolElement(
                element, "IgnoreArchiveFolder", false);
        }

        /// <summary>
        /// With bExpand false the raw text, possibly '$n', is returned. Otherwise an id of 0 or
        /// more is resolved through the context, which must then be non-null, and environment
        /// variables are expanded.
        /// </summary>
        public string GetTargetDirectory( IPackageInstallationContext context, bool bExpand )
        {
            if (!bExpand) return _stTargetDirectory;

            string stTargetDir;
            if (_nTargetDirectoryId >= 0)
            {
                if (context == null) throw new ArgumentNullException("context");
                stTargetDir = context.GetTargetDirectory(_nTargetDirectoryId);
            }
            else
                stTargetDir = _stTargetDirectory;
            Debug.Assert(stTargetDir != null);

            stTargetDir = Common.ExpandEnvironmentVariables(stTargetDir, context);
            return stTargetDir;
        }

        /// <summary>
        /// The setter casts to Path, so any other IPath implementation throws InvalidCastException.
        /// </summary>
        public IPath Path
        {
            get { return _path; }
            set { _path = (Path)value; }
        }

        public bool IgnoreArchiveFolder
        {
            get
            {
                return _bIgnoreArchiveFolder;
            }
            set
            {
                _bIgnoreArchiveFolder = value;
            }
        }

        public override ItemKind Kind
        {
            get { return ItemKind.Folder; }
        }

        public override string NativeKindText
        {
            get { return "File"; }
        }

        public override IEnumerable<string> LocalizedKindTexts
        {
            get { return base.GetLocalizedKindTexts("FileItem"); }
        }

        public override string GetKindText()
        {
            return Resources.FileItem;
        }

        public override string GetDataText()
        {
            return _path.ArchivePath;
        }

        /// <summary>
        /// With an id of 0 or more, GetTargetDirectory ignores TargetFolder when expanding and
        /// resolves the id through the context.
        /// </summary>
        public int TargetDirectoryId
        {
            get { return _nTargetDirectoryId; }
            internal set { _nTargetDirectoryId = value; }
        }

        public string TargetFolder
        {
            get { return _stTargetDirectory; }
            set { _stTargetDirectory = value; }
        }

        [Obsolete("The Package Designer is no longer part of the Package Manager, so this member is meaningless now.",
            error: false)]
        public event PathChangedEventHandler PathChanged;

        public bool AcceptsChild(object child)
        {
            return false;
        }

        public string GetOnlineHelpKeyword()
        {
            return null;
        }

        public string GetOnlineHelpUrl()
        {
            return "ELREVIA_Package_Designer.chm::/PD_Folder.htm";
        }


        /// <summary>
        /// The resolved target path serves as the data id.
        /// </summary>
        public override string GetDataId(IPackageInstallationContext context)
        {
            return GetTargetPath(context);
        }

        /// <summary>
        /// The checksum covers the whole extracted directory; the target checksum runs the same
        /// calculation on the installed tree, so the two can be compared.
        /// </summary>
        public override string GetSourceChecksum(IPackageInstallationContext context)
        {
            return Common.CalculateDirectoryChecksum(_path.ExtractedLocalPath);
        }

        public override string GetTargetChecksum(IPackageInstallationContext context)
        {
            return Common.CalculateDirectoryChecksum(GetTargetPath(context));
        }

        /// <summary>
        /// A missing extracted folder makes CopyDirectory return false without copying anything,
        /// and CreateTarget still completes.
        /// </summary>
        public override void CreateTarget(IPackageInstallationContext context,
            out bool bNeedRestart)
        {
            string stTargetPath = GetTargetPath(context);
            this.CopyDirectory(_path.ExtractedLocalPath, stTargetPath);
            bNeedRestart = this.RequiresRestart(context);
        }

        /// <summary>
        /// Overwriting is the same as creating, because the copy already replaces existing files.
        /// </summary>
        public override void OverwriteTarget(IPackageInstallationContext context,
            out bool bNeedRestart)
        {
            this.CreateTarget(context, out bNeedRestart);
        }

        public override void DeleteTarget(IPackageInstallationContext context,
            out bool bNeedRestart)
        {
            // Repository folders are left in place when Common.KeepRepositories is set and the
            // unexpanded TargetFolder text contains Common.RepositoryLocation.
            if (Common.KeepRepositories && TargetFolder.Contains( Common.RepositoryLocation ) )
            {
                bNeedRestart = false;
                return;
            }
            string stTargetPath = GetTargetPath(context);
            // Removes the tree recursively; unlike FileItemBase, nothing is caught here.
            DirectoryOperation.DeleteDirectorySync(stTargetPath, true);

            //delete folder if it is empty
            string stDir = LongPath.GetDirectoryName(stTargetPath);
            // Walks upward, deleting each parent that has no entries left, and stops at the first
            // non-empty one. Example: removing C:\A\B\C also removes B and then A if each becomes
            // empty.
            while (LongPathDirectory.GetFileSystemEntries(
                stDir, "*", SearchOption.TopDirectoryOnly).Length == 0)
            {
                DirectoryOperation.DeleteDirectorySync(stDir);
                stDir = LongPath.GetDirectoryName(stDir);
            }

            bNeedRestart = this.RequiresRestart(context);
        }

        /// <summary>
        /// Example: target C:\Data and archive path lib\tools give C:\Data\lib\tools, or
        /// C:\Data\tools with IgnoreArchiveFolder set.
        /// </summary>
        private string GetTargetPath(IPackageInstallationContext context)
        {
            string stTargetDir = this.GetTargetDirectory(context, true);
            if (_bIgnoreArchiveFolder)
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
        /// Rejects rooted relative paths and any '..' segment so the result stays inside
        /// stTargetDir. An empty archive path skips the checks and is combined as is.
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
        /// Copies the files of stSource into stDestination, overwriting existing ones, then
        /// recurses into each subdirectory. Returns false for empty arguments or a missing source.
        /// Otherwise the result is that of the last subdirectory's call, or true when there is no
        /// subdirectory.
        /// </summary>
        private bool CopyDirectory(string stSource, string stDestination)
        {
            bool bSuccess = true;
            if (string.IsNullOrEmpty(stSource) || string.IsNullOrEmpty(stDestination))
                return false;
            if (!LongPathDirectory.Exists(stSource))
                return false;
            // Destination folders are created as needed at every level of the recursion.
            if (!LongPathDirectory.Exists(stDestination))
            {
                LongPathDirectory.CreateDirectory(stDestination,
                    true,
                    false);

            }

            foreach (string stFile in LongPathDirectory.GetFiles(stSource, "*", SearchOption.TopDirectoryOnly))
            {
                string stTarget = LongPath.Combine(stDestination, LongPath.GetFileName(stFile));
                LongPathFile.Copy(stFile, stTarget, true);
            }

            foreach (string stDir in LongPathDirectory.GetDirectories(stSource, "*", SearchOption.TopDirectoryOnly))
            {
                string stTarget = LongPath.Combine(stDestination, LongPath.GetFileName(stDir));
                bSuccess = this.CopyDirectory(stDir, stTarget);
            }
            return bSuccess;
        }

        /// <summary>
        /// Needs elevation when Common.WriteAccess reports no write access to the resolved folder
        /// path.
        /// </summary>
        public override bool RequiresElevation(IPackageInstallationContext context)
        {
            return !Common.WriteAccess(GetTargetPath(context));
        }

        public override bool RequiresRestart(IPackageInstallationContext context)
        {
            return false;
        }

        protected override bool NeedOptionProtection(IPackageInstallationContext context)
        {
            return false;
        }
    }
}
