/*
 * Records in one or more target profiles that a package installation controls a given plug-in
 * version, and removes that record on uninstall. The constructor reads the required PlugIn GUID
 * and Version from the item element. Because the item needs multiple calls,
 * GetCallDataValues(context) yields the current target profile and, when the
 * applyToAdditionalFolder command-line option is set, the profile files found in additional
 * folders. Each of these values then arrives as context.CurrentCallDataValue. Every target
 * operation loads that profile through LoadProfile, keys its entry by an originator string built
 * from the installation key, and writes it back through SaveProfile.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.AddInView;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Debugging;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.PackageManagement
{
    /// <summary>
    /// An item representing a profile change.
    /// </summary>
    internal class ProfileChangeItem
        : AbstractItem, IProfileChangeItem2, IItemRequiresTargetProfile, IHasAssociatedOnlineHelpTopic, IItemRequiresMultipleCalls2
    {
        #region Constructor

        internal ProfileChangeItem(XmlElement element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            //Check allowed elements
            XmlHelper.CheckAllowedElementsNoAttributes(element, new string[]{"PlugIn", "Version", "Annotation"});
            _plugInGuid = XmlHelper.GetRequiredGuidElement(element, "PlugIn");
            _version = XmlHelper.GetRequiredVersionElement(element, "Version");
        }
        #endregion Constructor

        #region Public properties
        public Guid PlugInGuid
        {
            get
            {
                return _plugInGuid;
            }
            set
            {
                _plugInGuid = value;
            }
        }
        public  Version Version
        {
            get
            {
                return _version;
            }
            set
            {
                _version = value;
            }
        }

        #endregion Public Properties

        #region IItem implementation
        public override ItemKind Kind
        {
            get { return ItemKind.ProfileChange; }
        }
        public override string NativeKindText
        {
            get { return "Profile change"; }
        }
        public override IEnumerable<string> LocalizedKindTexts
        {
            get { return GetLocalizedKindTexts("ProfileChangeItem"); }
        }

        public override string GetKindText()
        {
            return Properties.Resources.ProfileChangeItem;
        }
        /// <summary>
        /// The data text shown for the item is the plug-in GUID alone, without the version.
        /// </summary>
        public override string GetDataText()
		{
            return _plugInGuid.ToString();
        }
        #endregion IItem Implementation


        #region IItemRequiresTargetProfile Implementation
        /// <summary>
        /// No child objects are accepted under this item.
        /// </summary>
        public bool AcceptsChild(object child)
        {
            return false;
        }
        #endregion IItemRequiresTargetProfile Implementation


        #region IHasAssociatedOnlineHelpTopic Implementation

        public string GetOnlineHelpKeyword()
        {
            return null;
        }

        public string GetOnlineHelpUrl()
        {
            return "ELREVIA_Package_Designer.chm::/PD_ProfileChange.htm";
        }

        #endregion IOnlineHelp Implementation


        #region IProfileChangeItem2 Implementation

        public override string GetDataId(IPackageInstallationContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            if (context.InstallationKey == null)
            {
                throw new ArgumentNullException("context.InstallationKey");
            }
            if (context.CurrentCallDataValue == null)
            {
                throw new ArgumentNullException("context.CurrentCallDataValue");
            }

            // The id combines installation key, target profile and plug-in, for example
            // 'InstallationKey=K; Profile=P; PlugIn=' followed by the GUID and ';'. This gives
            // each profile visited in a multi-call run its own id.
            string dataId = string.Format(
                "InstallationKey={0}; Profile={1}; PlugIn={2};",
                context.InstallationKey,
                context.CurrentCallDataValue,
                _plugInGuid.ToString());

            return dataId;
        }

        public override string GetSourceChecksum(IPackageInstallationContext context)
        {
            // The source checksum is just the configured version string, so it equals the target
            // checksum when the profile already records this version for the same originator and
            // plug-in.
            return _version.ToString();
        }

        public override string GetTargetChecksum(IPackageInstallationContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            if (context.CurrentCallDataValue == null)
            {
                throw new ArgumentNullException("context.CurrentCallDataValue");
            }


            // Any failure in loading the profile or reading the entry returns null, as does a
            // profile that has no entry for this originator and plug-in.
            try
            {
                Profile profile = LoadProfile(context);
                string originator = GetOriginator(context);

                Version version = profile.GetControlledExtension(originator, _plugInGuid);
                string stVersion = version != null ? version.ToString() : null;
                return stVersion;
            }
            catch
            {
                return null;
            }
        }

        public override void CreateTarget(IPackageInstallationContext context, out bool bNeedRestart)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            if (context.CurrentCallDataValue == null)
            {
                throw new ArgumentNullException("context.CurrentCallDataValue");
            }

            // The package's neutral name is stored together with the originator, GUID and version
            // before the profile is saved back to its source.
            Profile profile = LoadProfile(context);
            string originator = GetOriginator(context);
            profile.AddControlledExtension(originator, _plugInGuid, _version, context.Package.Name.NeutralString);
            SaveProfile(profile, context);
            bNeedRestart = RequiresRestart(context);
        }

        public override void OverwriteTarget(IPackageInstallationContext context, out bool bNeedRestart)
        {
            // Overwriting runs the same add-and-save sequence as creation.
            CreateTarget(context, out bNeedRestart);
        }

        public override void DeleteTarget(IPackageInstallationContext context, out bool bNeedRestart)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            if (context.CurrentCallDataValue == null)
            {
                throw new ArgumentNullException("context.CurrentCallDataValue");
            }

            // Removal is best effort: a load, remove or save failure is swallowed, and the restart
            // flag is still set afterwards.
            try
            {
                Profile profile = LoadProfile(context);
                string originator = GetOriginator(context);

                profile.RemoveControlledExtension(originator, _plugInGuid);
                SaveProfile(profile, context);
            }
            catch
            {
                // silently ignore any error
            }
            bNeedRestart = RequiresRestart(context);
        }

        private Profile LoadProfile(IPackageInstallationContext context)
        {
            // A call data value that names an existing file, such as a path collected from an
            // additional folder, is read as a profile file. Any other value is treated as a
            // profile name in the component manager's profile list.
            if (AuthFile.Exists(context.CurrentCallDataValue))
            {
                return Profile.FromFile(context.CurrentCallDataValue);
            }
            else
            {
                return ComponentManager.Singleton.ProfileList.GetProfile(context.CurrentCallDataValue);
            }
        }

        private void SaveProfile(Profile profile, IPackageInstallationContext context)
        {
            // This branches on the same test as LoadProfile, so a profile read from a file is
            // written back to that file and a listed profile is saved back to the list.
            if (AuthFile.Exists(context.CurrentCallDataValue))
            {
                profile.ToFile(context.CurrentCallDataValue);
            }
            else
            {
                ComponentManager.Singleton.ProfileList.SaveProfile(context.CurrentCallDataValue, profile);
            }
        }

        private string GetOriginator(IPackageInstallationContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            if (context.InstallationKey == null)
            {
                throw new ArgumentNullException("context.InstallationKey");
            }

            // For installation key K the originator is 'PackageManagement:K', so entries written
            // by different installations stay separate within one profile.
            string stOriginator = string.Format("PackageManagement:{0}", context.InstallationKey);
            return stOriginator;
        }

        public override bool RequiresElevation(IPackageInstallationContext context)
        {
            // Uses the same folder test as the other profile items: elevation is needed when the
            // additional profiles folder is not writable, or the profiles folder when no
            // additional folder is set.
            string stDirectory = ComponentManager.Singleton.AdditionalProfilesFolder ?? ComponentManager.Singleton.ProfilesFolder;

            bool elevated = !Common.WriteAccess(stDirectory);
            return elevated;
        }

        public override bool RequiresRestart(IPackageInstallationContext context)
        {
            // Every profile change requests a restart, including a delete whose errors were
            // ignored.
            return true;
        }

        protected override bool NeedOptionProtection(IPackageInstallationContext context)
        {
            return false;
        }

        #endregion IProfileChangeItem2 Implementation

        #region IItemRequiresMultipleCalls Implementation
        /// <summary>
        /// The overload without a context yields no call data values.
        /// </summary>
        public string[] GetCallDataValues()
        {
            return new string[0];
        }

        public string[] GetCallDataValues(IPackageInstallationContext context)
        {
            // The option is read from the process command line on every call.
            string stApplyToAdditionalFolder = new CommandLine().GetOptionValue("applyToAdditionalFolder");

            if (!String.IsNullOrEmpty(stApplyToAdditionalFolder)) //only if option exists and value is not empty
            {
                // The current target profile always comes first, ahead of any profiles found in
                // additional folders.
                List<string> listProfiles = new List<string>()
                {
                    context.CurrentTargetProfile
                };
                
                // For 'A,B', profiles found in A\Profiles and B\Profiles are added, with relative
                // names resolved under the additional folders root. An empty entry, as in 'A,,B',
                // makes CollectProfilesFromAdditionalFolder throw ArgumentException. Duplicate
                // paths are not removed.
                string[] additionalFolders = stApplyToAdditionalFolder.Split(',');//value can be one or more folders seperate by ','
                
                // 'All' has special meaning only as the sole entry; in 'All,B' it is treated as a
                // folder named All.
                if (additionalFolders.Length == 1 && additionalFolders[0] == "All") //if we find 'All' we use all existing additionalFolders, where we find profiles
                {

                    CallectAllAdditionalFolders(listProfiles);
                }
                else //if no 'All' we search for profiles in all existing folders from commandline
                {
                    foreach (string additionalFolder in additionalFolders)
                    {
                        listProfiles.AddRange(CollectProfilesFromAdditionalFolder(additionalFolder));
                    }
                }

                return listProfiles.ToArray();
            }

            return new string[] { context.CurrentTargetProfile };
        }

        /// <summary>
        /// Search all additionalFolders inside Root/AdditionalFolders for profile files
        /// </summary>
        private static void CallectAllAdditionalFolders(List<string> profiles)
        {
            // A missing root yields no profiles. Otherwise each immediate subdirectory is scanned,
            // and nested subdirectories are not.
            if (LongPathDirectory.Exists(additionalFoldersRoot))
            {
                string[] directoriesInAdditionalFoldersRoot = LongPathDirectory.GetDirectories(additionalFoldersRoot, "*", SearchOption.TopDirectoryOnly);
                foreach (string directory in directoriesInAdditionalFoldersRoot)
                {
                    profiles.AddRange(CollectProfilesFromAdditionalFolder(directory));
                }
            }
        }

        /// <summary>
        /// Search for profiles inside the Profiles folder of a directory
        /// </summary>
        private static IEnumerable<string> CollectProfilesFromAdditionalFolder(string additionalFolder)
        {
            // The argument check lives outside the iterator so that it throws at call time rather
            // than on first enumeration.
            if (string.IsNullOrEmpty(additionalFolder))
            {
                throw new ArgumentException("additionalFolder");
            }

            return CollectProfilesFromAdditionalFolderIterator(additionalFolder);
        }

        private static IEnumerable<string> CollectProfilesFromAdditionalFolderIterator(string additionalFolder)
        {
            // Rooted values are used as given; any other value is resolved under the additional
            // folders root, so 'B' becomes RootFolder\AdditionalFolders\B.
            string additionalFolderName = System.IO.Path.IsPathRooted(additionalFolder) ? //if the value is not rooted. we try to combine the value with root\additionalFolders
                additionalFolder : System.IO.Path.Combine(additionalFoldersRoot, additionalFolder);

            // A folder that does not exist contributes nothing instead of failing.
            if (!LongPathDirectory.Exists(additionalFolderName))
            {
                yield break;
            }

            string profilesFolder = System.IO.Path.Combine(additionalFolderName, "Profiles");
			// Only top-level files in the Profiles subfolder are listed, one search per known
			// profile extension. The full paths returned are later read as files by LoadProfile
			// because they exist on disk.
			foreach (string profileCommonExtension in ProfileCommon.ProfileExtensions)
            {
                string[] profilesInAdditionalFolder = LongPathDirectory.GetFiles(profilesFolder, "*"+profileCommonExtension, SearchOption.TopDirectoryOnly);
                foreach (string profile in profilesInAdditionalFolder)
                {
                    yield return profile;
                }
            }
        }
        #endregion

        #region Member variables

        private Guid _plugInGuid;
        private Version _version;

        /// <summary>
        /// Computed once, when the type is initialized, from the component manager's root folder,
        /// so the value stays fixed for the life of the process.
        /// </summary>
        private static readonly string additionalFoldersRoot = System.IO.Path.Combine(ComponentManager.Singleton.RootFolder, "AdditionalFolders");

        #endregion
    }
}
