/*
 * Installs a single help file into a folder for its culture. The constructor reads the required
 * Culture and Path elements from the package XML. GetTargetPath joins the component root, an
 * "Online Help" folder, the culture name and the archive file name, and every install operation
 * works on that one path. CreateTarget copies the extracted file there with overwrite enabled, so
 * OverwriteTarget simply reuses it. The checksum methods hash the extracted source file and the
 * installed target file. No operation ever asks for a restart.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.PackageManagement.Properties;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace _3S.ElreVia.PackageManagement
{
    internal class OnlineHelpFileItem : AbstractOnlineHelpItem, IOnlineHelpFileItem, IItem
    {
        internal delegate void CultureChangedEventHandler(object sender, EventArgs e);

        [field: NonSerialized]
        internal event CultureChangedEventHandler CultureChanged = null;

        private CultureInfo _culture = null;

        internal OnlineHelpFileItem(XmlElement element, Package package)
        {
            if (element == null)
                throw new ArgumentNullException("element");
            if (package == null)
                throw new ArgumentNullException("package");

            // Only Culture, Path and Annotation child elements are allowed, and no attributes;
            // Annotation is accepted but never read.
            XmlHelper.CheckAllowedElementsNoAttributes(element,
                new[] { "Culture", "Path", "Annotation" });

            // Culture is mandatory because its Name becomes a folder in the target path, for
            // example "de-DE".
            _culture = XmlHelper.GetRequiredCultureInfoElement(element, "Culture");

            XmlElement el = XmlHelper.GetRequiredSingleElement(element, "Path");
            _path = new Path(el, package);
        }

        public CultureInfo Culture { 
            get { return _culture; }
            // The new culture is stored before CultureChanged fires, so handlers already see the
            // new value. The target path follows the culture, so once it changes, GetDataId and
            // DeleteTarget address the new culture folder, not the old one.
            set 
            {
                _culture = value;
                if (CultureChanged != null)
                    CultureChanged(this, new EventArgs());
            }
        }

        public override IPath Path { 
            get { return _path; } 
            // The cast throws InvalidCastException if the assigned IPath is not a Path.
            set { _path = (Path)value; }
        }

        public override bool RequiresRestart(IPackageInstallationContext context)
        {
            return false;
        }

        public override ItemKind Kind
        {
            get { return ItemKind.OnlineHelpFileItem; }
        }

        public override string NativeKindText
        {
            get { return "Online help file"; }
        }

        public override IEnumerable<string> LocalizedKindTexts
        {
            get { return GetLocalizedKindTexts("OnlineHelpFileItem"); }
        }

        public override string GetKindText()
        {
            return Resources.OnlineHelpFileItem;
        }

        public override string GetOnlineHelpUrl()
        {
            return "ELREVIA_Package_Designer.chm::/PD_OnlineHelpFile.htm";
        }

        #region Operations

        //To check whether the file is installed.
        public override string GetDataId(IPackageInstallationContext context)
        {
            // The item is identified by its install location, so any two items resolving to the
            // same target path share one id.
            return GetTargetPath();
        }

        public override string GetSourceChecksum(IPackageInstallationContext context)
        {
            return Common.CalculateFileChecksum(_path.ExtractedLocalPath);
        }

        public override string GetTargetChecksum(IPackageInstallationContext context)
        {
            return Common.CalculateFileChecksum(GetTargetPath());
        }

        public override void CreateTarget(IPackageInstallationContext context, out bool bNeedRestart)
        {
            string sTargetPath = GetTargetPath();
            string sTargetDirectory = LongPath.GetDirectoryName(sTargetPath);
            // The culture folder may not exist the first time a file for that culture is
            // installed, so it is created before the copy.
            if (!LongPathDirectory.Exists(sTargetDirectory))
                LongPathDirectory.CreateDirectory(sTargetDirectory, true, false);

            // The last argument allows an existing target to be replaced, which is why
            // OverwriteTarget can simply call CreateTarget.
            LongPathFile.Copy(_path.ExtractedLocalPath, sTargetPath, true);

            bNeedRestart = RequiresRestart(context);
        }


        public override void OverwriteTarget(IPackageInstallationContext context, out bool bNeedRestart)
        {
            CreateTarget(context, out bNeedRestart);
        }

        public override void DeleteTarget(IPackageInstallationContext context, out bool bNeedRestart)
        {
            DirectoryOperation.DeleteFileSync(GetTargetPath());
            bNeedRestart = RequiresRestart(context);
        }

        #endregion

        #region Helpers

        internal string GetTargetPath()
        {
            // Only the file name of the archive path is kept. With root R, culture "en-US" and
            // archive path "Help/guide.chm", the result is R\Online Help\en-US\guide.chm.
            return LongPath.Combine(
                LongPath.Combine(
                    LongPath.Combine(ComponentManager.Singleton.RootFolder,
                    "Online Help"),
                _culture.Name),
                LongPath.GetFileName(_path.ArchivePath));
        }

        #endregion
    }
}
