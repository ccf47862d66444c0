/*
 * Installs a full profile from a package into the component manager's profile list, optionally
 * with desktop and start-menu shortcuts that start the program with that profile. Before
 * installation, AssertEnvironmentPrerequisites checks that each plug-in the profile constrains is
 * either installed already or supplied in a matching version by a component selected in the same
 * package. It returns, rather than throws, an exception describing any gap. Create, overwrite and
 * delete all work through the profile name derived from the file path; delete also removes both
 * shortcuts, and every change requests a restart. Three exception types follow, two of which the
 * check returns.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Schema;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.AddInView;
using PELTELOR.ElreVia.Core.Compiler;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Telemetry;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.VisualStyles;
using PELTELOR.ElreVia.Utilities;

using vbAccelerator.Components.Shell;

namespace PELTELOR.ElreVia.PackageManagement
{
    /// <summary>
    /// An item representing a new profile.
    /// </summary>
    /// <remarks>
    /// A new profile can be created interactively from a full profile by selecting Project|Add new target profile ...
    /// </remarks>
    internal class ProfileItem
        : AbstractFileBasedItem, IProfileItem2, IItemRequiresEnvironmentPrerequisites2, IHasAssociatedOnlineHelpTopic
    {
        #region Constructor

        internal ProfileItem(XmlElement element, Package package)
            : base(element, package)
        {
            // Both link flags default to false when their elements are absent.
            CreateDesktopLink = XmlHelper.GetOptionalBoolElement(element, "CreateDesktopLink", false);
            CreateStartMenuLink = XmlHelper.GetOptionalBoolElement(element, "CreateStartMenuLink", false);
        }

        #endregion

        #region Protected Methods

        protected override void CheckAllowedElements(XmlElement element)
        {
            // Allowed children are Path, the two link flags and Annotation; attributes are not
            // allowed.
            XmlHelper.CheckAllowedElementsNoAttributes(element, new string[]{"Path", "CreateDesktopLink", "CreateStartMenuLink", "Annotation"});
        }

        #endregion

        #region Public Properties

        public override ItemKind Kind
        {
            get { return ItemKind.Profile; }
        }

        public override string NativeKindText
        {
            get { return "Profile"; }
        }

        public override IEnumerable<string> LocalizedKindTexts
        {
            get { return GetLocalizedKindTexts("ProfileItem"); }
        }

        public override string GetKindText()
        {
            return Properties.Resources.ProfileItem;
        }

        #endregion

        #region IItemRequiresEnvironmentPrerequisites Implementation

        public Exception AssertEnvironmentPrerequisites(IPackageInstallationContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            //
            // Cache information about installed and to-be-installed plug-in assemblies for subsequent accesses
            //
            Dictionary<string, PlugInInformation> cache = new Dictionary<string, PlugInInformation>();

            Profile profile;
            // A profile that cannot be read is reported as an InvalidProfileException wrapping the
            // load error, which is returned to the caller rather than thrown.
            try
            {
                profile = Profile.FromFile(Path.ExtractedLocalPath);
            }
            catch (Exception ex)
            {
                return new InvalidProfileException(Common.GetProfileName(Path.ExtractedLocalPath), ex);
            }

            List<string> plugInsCannotBeInstalled = new List<string>();
            foreach (Guid plugInGuid in profile.GetEntries())
            {
                VersionConstraint versionConstraint = profile.GetVersionConstraint(plugInGuid);

                // Entries without a version constraint impose no requirement and are skipped.
                if (versionConstraint == null)
                {
                    continue;
                }
                // Installed plug-ins are checked first, then the package's selected components;
                // only when both checks fail is the plug-in listed as missing.
                if (IsInstalled(plugInGuid, versionConstraint))
                {
                    continue;
                }
                if (WillBeInstalled(plugInGuid, versionConstraint, context, cache))
                {
                    continue;
                }

                // The display name starts as the GUID in braces form and is replaced by a cached
                // title when any installed version has information. With several versions, the
                // last one whose information is found wins, and lookup errors keep the previous
                // name.
                string stPlugIn = plugInGuid.ToString("B");

                IEnumerable<Version> installedVersions = ComponentManager.Singleton.PlugInCache.GetPlugInVersionsFast(plugInGuid);
                foreach (Version plugInVersion in installedVersions ?? new Version[0])
                {
                    try
                    {
                        PlugInName plugInName = new PlugInName(plugInGuid, plugInVersion);
                        PlugInInformation plugInInformation = ComponentManager.Singleton.PlugInCache.GetPlugInInformation(plugInName);
                        if (plugInInformation != null)
                        {
                            stPlugIn = plugInInformation.Title;
                        }
                    }
                    catch
                    {
                    }
                }
                // A plug-in titled Logger whose constraint prints as C is listed as 'Logger (C)'.
                stPlugIn = string.Format("{0} ({1})", stPlugIn, versionConstraint);
                plugInsCannotBeInstalled.Add(stPlugIn);
            }
            // All missing plug-ins are collected before a single exception is returned; null means
            // every requirement is met.
            if (plugInsCannotBeInstalled.Count > 0)
            {
                return new ProfileCannotBeInstalledException(
                    Common.GetProfileName(Path.ExtractedLocalPath),
                    plugInsCannotBeInstalled.ToArray());
            }
            return null;
        }

        /// <summary>
        /// The overload without a context performs no check.
        /// </summary>
        public Exception AssertEnvironmentPrerequisites()
        {
            return null;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Determines whether the specified plug-in is installed.
        /// </summary>
        /// <param name="plugInGuid">The GUID of the plug-in.</param>
        /// <param name="versionConstraint">The version constraint.</param>
        /// <returns><see langword="true" /> if the plug-in is installed; <see langword="false" /> otherwise.</returns>
        private bool IsInstalled(Guid plugInGuid, VersionConstraint versionConstraint)
        {
            Debug.Assert(versionConstraint != null);

            // A null version list means the cache knows no version of the plug-in.
            IEnumerable<Version> installedVersions = ComponentManager.Singleton.PlugInCache.GetPlugInVersionsFast(plugInGuid);
            if (installedVersions == null)
            {
                return false;
            }
            // FindVersionFast returns a version that satisfies the constraint, or null; any match
            // counts as installed.
            Version installedVersion = versionConstraint.FindVersionFast(installedVersions);
            if (installedVersion == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Determines whether the specified plug-in will be installed.
        /// </summary>
        /// <param name="plugInGuid">The GUID of the plug-in.</param>
        /// <param name="versionConstraint">The version constraint.</param>
        /// <param name="context">The package installation context.</param>
        /// <param name="cache">Cache to save PlugIn informations.</param>
        /// <returns><see langword="true" /> if the plug-in will be installed; <see langword="false" /> otherwise.</returns>
        private bool WillBeInstalled(Guid plugInGuid, VersionConstraint versionConstraint, IPackageInstallationContext context, Dictionary<string, PlugInInformation> cache)
        {
            Debug.Assert(versionConstraint != null);
            Debug.Assert(context != null);

            // Only components selected for this installation count. Each of their plug-in items is
            // inspected through the plug-in file at its extracted path.
            foreach (int componentId in context.GetSelectedComponents())
            {
                IComponent component = context.Package.FindComponent(componentId);
                if (component == null || component.Items == null)
                {
                    continue;
                }
                foreach (IItem item in component.Items)
                {
                    IPlugInItem plugInItem = item as IPlugInItem;
                    if (plugInItem == null)
                    {
                        continue;
                    }
                    string filePath = plugInItem.Path.ExtractedLocalPath;
                    PlugInInformation info;
                    // Results are cached per file path for the whole prerequisite check, null
                    // results included, so each plug-in file is read once however many profile
                    // entries are tested.
                    if(!cache.TryGetValue(filePath,out info))
                    {
                        info = ComponentManager.Singleton.GetPlugInInformation(filePath);
                        cache[filePath] = info;
                    }
                    if(info!=null && info.Name.Guid == plugInGuid)
                    {
                        // The single version the package would install is wrapped in an array so
                        // that the same constraint matching as in IsInstalled applies.
                        Version[] versions = { info.Name.Version };
                        Version installedVersion = versionConstraint.FindVersionFast(versions);
                        if (installedVersion != null)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        #endregion IItem Implementation

        #region IHasAssociatedOnlineHelpTopic Implementation

        public string GetOnlineHelpKeyword()
        {
            return null;
        }

        public string GetOnlineHelpUrl()
        {
            return "ELREVIA_Package_Designer.chm::/PD_Profile.htm";
        }

        #endregion IOnlineHelp Implementation

        #region IProfileItem2 Implementation

        public bool CreateStartMenuLink { get; set; }

        public bool CreateDesktopLink { get; set; }

        public override string GetDataId(IPackageInstallationContext context)
        {
            return Common.GetProfileName(Path.ExtractedLocalPath);
        }

        public override string GetSourceChecksum(IPackageInstallationContext context)
        {
            Profile profile = Profile.FromFile(Path.ExtractedLocalPath);
            return Common.CalculateProfileChecksum(profile);
        }

        public override string GetTargetChecksum(IPackageInstallationContext context)
        {
            try
            {
                string stProfileName = Common.GetProfileName(Path.ExtractedLocalPath);
                Profile profile = ComponentManager.Singleton.ProfileList.GetProfile(stProfileName);
                return Common.CalculateProfileChecksum(profile);
            }
            catch
            {
                return null;
            }
        }

        public override void CreateTarget(IPackageInstallationContext context, out bool bNeedRestart)
        {
            // The profile is imported before any shortcut work, so an exception while building a
            // shortcut leaves the profile already installed.
            ComponentManager.Singleton.ProfileList.ImportProfile(Path.ExtractedLocalPath);
            if (CreateDesktopLink || CreateStartMenuLink)
            {
                string stDirectory;
                string stStartMenuDirectory;
                string stIconFile;
                int? iIconIndex;
                // Shortcuts are made only when setup information is available and names a program
                // directory. That directory is taken relative to the common folder and becomes the
                // link target.
                if (Common.GetSetupInfo(out stDirectory, out stStartMenuDirectory, out stIconFile, out iIconIndex))
                {
                    if (stDirectory != null)
                    {
                        // A profile named Lab gives the file name Lab.lnk and the arguments
                        // --profile="Lab".
                        string stProfile = Common.GetProfileName(Path.ArchivePath);
                        string profileFile = LongPath.Combine(ComponentManager.Singleton.CommonFolder, stDirectory);
                        string stLnk = string.Format("{0}.lnk", stProfile);
                        string stLongLnk = stLnk;
                        using (var lnk = new ShellLink())
                        {
                            lnk.Target = profileFile;
                            lnk.Arguments = string.Format("--profile=\"{0}\"", stProfile);
                            lnk.WorkingDirectory = LongPath.GetDirectoryName(profileFile);
                            lnk.DisplayMode = ShellLink.LinkDisplayMode.edmNormal;
                            // The icon is set only when the named file exists under the common
                            // folder, and the icon index is applied only in that case.
                            if (stIconFile != null)
                            {
                                string stIconFileFull = LongPath.Combine(ComponentManager.Singleton.CommonFolder, stIconFile);
                                if (LongPathFile.Exists(stIconFileFull))
                                {
                                    lnk.IconPath = stIconFileFull;
                                    if (iIconIndex != null)
                                    {
                                        lnk.IconIndex = iIconIndex.Value;
                                    }
                                }
                            }
                            // One configured link object is saved to each requested location under
                            // the same file name.
                            if (CreateDesktopLink)
                            {
                                string stDesktopDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                                string stLongDesktopLnk = LongPath.Combine(stDesktopDirectory, stLongLnk);
                                lnk.Save(stLongDesktopLnk);
                            }
                            if (CreateStartMenuLink)
                            {
                                // The start-menu link is skipped when setup information gives no
                                // start-menu directory; the directory is created first if it is
                                // missing.
                                if (stStartMenuDirectory != null)
                                {
                                    string stLongMyLnk = LongPath.Combine(stStartMenuDirectory, stLongLnk);
                                    if (!LongPathDirectory.Exists(stStartMenuDirectory))
                                    {
                                        LongPathDirectory.CreateDirectory(stStartMenuDirectory, true, false);
                                    }
                                    lnk.Save(stLongMyLnk);
                                }
                            }
                        }
                    }
                }
            }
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
            ComponentManager.Singleton.ProfileList.DeleteProfile(profile);

            string stDirectory;
            string stStartMenuDirectory;
            string stIconFile;
            int? iIconIndex;

            // Both shortcut locations are cleaned up regardless of the link flags; any deletion
            // error is ignored.
            if (Common.GetSetupInfo(out stDirectory, out stStartMenuDirectory, out stIconFile, out iIconIndex))
            {
                string stLnk = string.Format("{0}.lnk", profile);

                if (stStartMenuDirectory != null)
                {
                    string stLongMyLnk = LongPath.Combine(stStartMenuDirectory, stLnk);
                    try
                    {
                        DirectoryOperation.DeleteFileSync(stLongMyLnk);
                    }
                    catch
                    {
                        // silently ignore any error
                    }
                }

                string stDesktopDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                string stLongDesktopLnk = LongPath.Combine(stDesktopDirectory, stLnk);
                try
                {
                    DirectoryOperation.DeleteFileSync(stLongDesktopLnk);
                }
                catch
                {
                    // silently ignore any error
                }

            }
            bNeedRestart = RequiresRestart(context);
        }

        public override bool RequiresElevation(IPackageInstallationContext context)
        {
            // Uses the same writable-folder test as the other profile items.
            string stDirectory = ComponentManager.Singleton.AdditionalProfilesFolder ?? ComponentManager.Singleton.ProfilesFolder;

            bool elevated = !Common.WriteAccess(stDirectory);
            return elevated;
        }

        public override bool RequiresRestart(IPackageInstallationContext context)
        {
            // Installing or removing a full profile always requests a restart.
            return true;
        }

        protected override bool NeedOptionProtection(IPackageInstallationContext context)
        {
            return false;
        }
    }
    #endregion

    #region InvalidProfileException

    /// <summary>
    /// An exception that is thrown if a profile cannot be loaded.
    /// </summary>
    internal class InvalidProfileException
        : ApplicationException
    {
        #region Constructor

        /// <summary>
        /// The message is formatted from a resource string with the profile name, and the load
        /// error is kept as the inner exception.
        /// </summary>
        internal InvalidProfileException(string stProfile, Exception inner)
            : base(string.Format(Strings.InvalidProfileException, stProfile), inner)
        {
        }

        #endregion
    }
    #endregion

    #region ProfileCannotBeInstalledException

    /// <summary>
    /// An exception that is thrown if a profile cannot be installed because at least one required plug-in is missing.
    /// </summary>
    internal class ProfileCannotBeInstalledException
        : ApplicationException
    {
        #region Constructor

        /// <summary>
        /// Both arguments must be non-null; the missing plug-in texts are stored as given and
        /// formatted only when Message is read.
        /// </summary>
        internal ProfileCannotBeInstalledException(string profile, string[] missingPlugIns)
        {
            if (profile == null)
            {
                throw new ArgumentNullException("profile");
            }
            if (missingPlugIns == null)
            {
                throw new ArgumentNullException("missingPlugIns");
            }
            _profile = profile;
            _missingPlugIns = missingPlugIns;
        }

        #endregion

        #region Public Properties

        public override string Message
        {
            get
            {
                // Each missing plug-in text goes on its own line, joined with CRLF, and the list
                // is placed into the resource text together with the profile name.
                string stMissingPlugIns = string.Join("\r\n", _missingPlugIns);
                string stMessage = string.Format(Properties.Resources.ProfileCannotBeInstalledException2, _profile, stMissingPlugIns);
                return stMessage;
            }
        }
        #endregion

        #region Member Variables

        private string _profile;
        private string[] _missingPlugIns;

        #endregion
    }
    #endregion

    #region AttemptToInstall32BitPackageInto64BitEnvironmentException

    /// <summary>
    /// An exception that is thrown if an attempt is made to to install a 32-bit package into a 64-bit environment.
    /// </summary>
    internal class AttemptToInstall32BitPackageInto64BitEnvironmentException
        : ApplicationException
    {
        #region Public Properties

        /// <summary>
        /// The message comes entirely from a resource string; the exception carries no other data.
        /// </summary>
        public override string Message
        {
            get { return Strings.AttemptToInstall32BitPackageInto64BitEnvironmentExceptionMessage; }
        }
        #endregion
    }
    #endregion
}
