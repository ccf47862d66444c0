/*
 * Installs an informational profile from a package into the component manager's informational
 * profile list. The profile is identified by the name derived from its extracted file path. The
 * source checksum is computed with Common.CalculateProfileChecksum from the packaged file, and the
 * target checksum with the same routine from the installed profile of that name. Create and
 * overwrite both import the extracted file, delete removes the profile by name, and no operation
 * asks for a restart.
 */
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Xml;
using System.Xml.Schema;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.PackageManagement
{
    /// <summary>
    /// An item representing an informational profile.
    /// </summary>
    internal class InformationalProfileItem
        : AbstractFileBasedItem, IInformationalProfileItem, IHasAssociatedOnlineHelpTopic
    {
        #region Constructor

        internal InformationalProfileItem(XmlElement element, Package package)
            : base(element, package)
        {
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Restricts the item element to Path and Annotation children, with no attributes allowed.
        /// </summary>
        protected override void CheckAllowedElements(XmlElement element)
        {
            XmlHelper.CheckAllowedElementsNoAttributes(element, new string[]{"Path", "Annotation"});
        }

        #endregion

        #region Public Properties

        public override ItemKind Kind
        {
            get { return ItemKind.InformationalProfile; }
        }

        public override string NativeKindText
        {
            get { return "Informational profile"; }
        }

        public override IEnumerable<string> LocalizedKindTexts
        {
            get { return GetLocalizedKindTexts("InformationalProfileItem"); }
        }

        public override string GetKindText()
        {
            return Properties.Resources.InformationalProfileItem;
        }

        #endregion

        #region IHasAssociatedOnlineHelpTopic Implementation

        public string GetOnlineHelpKeyword()
        {
            return null;
        }

        public string GetOnlineHelpUrl()
        {
            return "ELREVIA_Package_Designer.chm::/PD_InformationalProfile.htm";
        }
        #endregion IOnlineHelp Implementation

        #region IInformationalProfileItem Implementation

        public override string GetDataId(IPackageInstallationContext context)
        {
            // The data id is the profile name taken from the extracted file path, so two items
            // whose files yield the same profile name get the same id.
            return Common.GetProfileName(Path.ExtractedLocalPath);
        }

        public override string GetSourceChecksum(IPackageInstallationContext context)
        {
            Profile profile = Profile.FromFile(Path.ExtractedLocalPath);
            return Common.CalculateProfileChecksum(profile);
        }

        public override string GetTargetChecksum(IPackageInstallationContext context)
        {
            // Any exception from the name lookup, the profile lookup or the checksum calculation
            // yields null instead of propagating, so a target that cannot be read reports no
            // checksum.
            try
            {
                string stProfileName = Common.GetProfileName(Path.ExtractedLocalPath);
                Profile profile = ComponentManager.Singleton.InformationalProfileList.GetProfile(stProfileName);
                return Common.CalculateProfileChecksum(profile);
            }
            catch
            {
                return null;
            }
        }

        public override void CreateTarget(IPackageInstallationContext context, out bool bNeedRestart)
        {
            // Importing reads the file at the extracted path; the restart flag comes from
            // RequiresRestart, which is always false for this item.
            ComponentManager.Singleton.InformationalProfileList.ImportProfile(Path.ExtractedLocalPath);
            bNeedRestart = RequiresRestart(context);
        }

        public override void OverwriteTarget(IPackageInstallationContext context, out bool bNeedRestart)
        {
            // always import, even if the item is considered "unchanged"
            // - the profile may have been changed by an external tool
            // - the profile may have been changed previously to reflect a change of a dependency
            CreateTarget(context, out bNeedRestart);
        }

        public override void DeleteTarget(IPackageInstallationContext context, out bool bNeedRestart)
        {
            string profile = Common.GetProfileName(Path.ExtractedLocalPath);
            ComponentManager.Singleton.InformationalProfileList.DeleteProfile(profile);
            bNeedRestart = RequiresRestart(context);
        }

        public override bool RequiresElevation(IPackageInstallationContext context)
        {
            // Write access is tested on the additional profiles folder when one is set, otherwise
            // on the regular profiles folder; elevation is needed exactly when that folder is not
            // writable.
            string stDirectory = ComponentManager.Singleton.AdditionalProfilesFolder ?? ComponentManager.Singleton.ProfilesFolder;

            bool elevated = !Common.WriteAccess(stDirectory);
            return elevated;
        }

        public override bool RequiresRestart(IPackageInstallationContext context)
        {
            // Informational profiles never request a restart, unlike ProfileItem and
            // ProfileChangeItem, which both return true.
            return false;
        }

        protected override bool NeedOptionProtection(IPackageInstallationContext context)
        {
            return false;
        }

        #endregion
    }
}
