/*
 * Installs a help structure file into the same per-profile extension folder that merge items use.
 * The constructor parses a required Path element. GetTargetPath builds the location from the
 * component root, "Online Help\Extensions", the context's CurrentTargetProfile and the archive
 * file name, and every operation goes through it, so a null context throws. CreateTarget makes the
 * folder if needed and copies the extracted file with overwrite enabled, OverwriteTarget reuses
 * it, and DeleteTarget removes it. A restart is never requested.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.PackageManagement.Properties;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace _3S.ElreVia.PackageManagement
{
    internal class OnlineHelpStructureItem : AbstractOnlineHelpItem, IOnlineHelpStructureItem, IItem, IItemRequiresTargetProfile
    {
        internal OnlineHelpStructureItem(XmlElement element, Package package)
        {
            if (element == null)
                throw new ArgumentNullException("element");
            if (package == null)
                throw new ArgumentNullException("package");

            // Child elements are limited to Path and Annotation, and no attributes are allowed;
            // Annotation is not read.
            XmlHelper.CheckAllowedElementsNoAttributes(element,
                new[] { "Path", "Annotation" });

            XmlElement el = XmlHelper.GetRequiredSingleElement(element, "Path");
            _path = new Path(el, package);
        }

        public override IPath Path
        {
            get { return _path; }
            // The setter casts to Path, so any other IPath implementation throws
            // InvalidCastException.
            set { _path = (Path)value; }
        }

        public override string GetOnlineHelpUrl()
        {
            return "ELREVIA_Package_Designer.chm::/PD_OnlineHelpStructure.htm";
        }

        public override bool RequiresRestart(IPackageInstallationContext context)
        {
            return false;
        }

        public override ItemKind Kind
        {
            get { return ItemKind.OnlineHelpStructureItem; }
        }

        public override string NativeKindText
        {
            get { return "Online help structure"; }
        }

        public override IEnumerable<string> LocalizedKindTexts
        {
            get { return GetLocalizedKindTexts("OnlineHelpStructureItem"); }
        }

        public override string GetKindText()
        {
            return Resources.OnlineHelpStructureItem;
        }

        internal string GetTargetPath(IPackageInstallationContext context)
        {
            if(context == null)
                throw new ArgumentNullException("context");

            // The layout is the same as the merge item's, so a structure file and a merge file
            // with the same name and profile resolve to one target. For example, root R, profile
            // "P1" and "s/toc.hhc" give R\Online Help\Extensions\P1\toc.hhc.
            return LongPath.Combine(
                LongPath.Combine(
                        LongPath.Combine(ComponentManager.Singleton.RootFolder,
                                     "Online Help\\Extensions"),
                        context.CurrentTargetProfile),
                LongPath.GetFileName(_path.ArchivePath));
        }

        #region Operations

        //To check whether the file is installed.
        public override string GetDataId(IPackageInstallationContext context)
        {
            // The id is the profile-specific target path, so installation state is tracked
            // separately for each target profile.
            return GetTargetPath(context);
        }

        public override string GetSourceChecksum(IPackageInstallationContext context)
        {
            // Hashes the file extracted from the package, which is the file CreateTarget copies to
            // the target.
            return Common.CalculateFileChecksum(_path.ExtractedLocalPath);
        }

        public override string GetTargetChecksum(IPackageInstallationContext context)
        {
            return Common.CalculateFileChecksum(GetTargetPath(context));
        }

        public override void CreateTarget(IPackageInstallationContext context, out bool bNeedRestart)
        {
            string sTargetPath = GetTargetPath(context);
            string sTargetDirectory = LongPath.GetDirectoryName(sTargetPath);
            // The profile folder is created on demand, so the first install under a new profile
            // still succeeds.
            if (!LongPathDirectory.Exists(sTargetDirectory))
                LongPathDirectory.CreateDirectory(sTargetDirectory, true, false);

            // Overwrite is enabled, which lets OverwriteTarget reuse this method unchanged.
            LongPathFile.Copy(_path.ExtractedLocalPath, sTargetPath, true);

            bNeedRestart = RequiresRestart(context);
        }


        public override void OverwriteTarget(IPackageInstallationContext context, out bool bNeedRestart)
        {
            CreateTarget(context, out bNeedRestart);
        }

        public override void DeleteTarget(IPackageInstallationContext context, out bool bNeedRestart)
        {
            // Deletes only the file for the current profile, without removing the folder.
            DirectoryOperation.DeleteFileSync(GetTargetPath(context));
            bNeedRestart = RequiresRestart(context);
        }

        #endregion
    }
}
