/*
 * Finds profiles by name in three sources: the regular profile list, the informational profile
 * list, and a custom informational profile service. The service is created lazily on first use.
 * GetListOfProfiles builds the names to offer: the current profile comes first, followed by other
 * profiles whose object manager plugin version constraint passes SupportsNewStorageFormat. Errors
 * for a single profile are swallowed, so that profile is simply left out.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using System;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ObjectManagerUtilities;

using _3S.ElreVia.ProjectInfoEditor;

namespace PELTELOR.ElreVia.ProjectInfoEditor
{
    internal class ProfileHelper
    {
        private static readonly Version V3_3_0_0 = new Version("3.3.0.0");
        internal static readonly Version V3_5_15_0 = new System.Version(3, 5, 15, 0);
        private static readonly Guid GUID_OBJECTMANAGERPLUGIN = new Guid("{56184F7C-712C-49ca-B23C-CB85F35E8C54}");
        internal static readonly Guid GUID_LIBMANOBJECTPLUGIN = new Guid("{66F42804-6B4F-4457-9BC3-DCE709C2FB72}");
        /// <summary>
        /// Lazy defers creating the service until CustomInformationalProfileService is first read.
        /// With the default mode of Lazy, the factory runs at most once, even when several threads
        /// read the value.
        /// </summary>
        private static System.Lazy<ICustomInformationalProfileService> cips = new System.Lazy<ICustomInformationalProfileService>(() =>
        {
            return APEnvironment.CreateCustomInformationalProfileService();
        });

        /// <summary>
        /// Returns null for a null or empty name, for a name that no source knows, or when a
        /// ProfileLoadException is thrown. Any other exception reaches the caller.
        /// </summary>
        internal static PELTELOR.ElreVia.Core.Components.Profile GetProfile(string stProfileName)
        {
            if (string.IsNullOrEmpty(stProfileName)) return null;
            Profile profile = null;
            try
            {
                profile = ComponentManager.Singleton.ProfileList.GetProfile(stProfileName) ??
                    ComponentManager.Singleton.InformationalProfileList.GetProfile(stProfileName);
                if (profile == null) profile = CustomInformationalProfileService.GetProfile(stProfileName);
            }
            catch (ProfileLoadException)
            {
            }
            return profile;
        }

        /// <summary>
        /// The current profile is always added first and unconditionally. The later loops skip
        /// names that are already in the list. A profile whose check throws is left out.
        /// </summary>
        internal static LList<string> GetListOfProfiles()
        {
            LList<string> profiles = new LList<string>();
            profiles.Add(APEnvironment.ProfileName);
            foreach (string profileName in ComponentManager.Singleton.ProfileList.GetProfiles())
            {
                try
                {
                    if (ConsiderCompatibilityProfile(profileName, false)) profiles.Add(profileName);
                }
                catch { }
            }
            foreach (string profileName in ComponentManager.Singleton.InformationalProfileList.GetProfiles())
            {
                try
                {
                    if (!profiles.Contains(profileName) && ConsiderCompatibilityProfile(profileName, true)) profiles.Add(profileName);
                }
                catch { }
            }
            foreach (string profileName in CustomInformationalProfileService.ProfileNames)
            {
                try
                {
                    if (!profiles.Contains(profileName) && ConsiderCompatibilityProfile(profileName, true)) profiles.Add(profileName);
                }
                catch { }
            }
            return profiles;
        }

        internal static bool ConsiderCompatibilityProfile(string stProfileName, bool bInformationalProfile)
        {
            // Returns false for the current profile, because GetListOfProfiles has already added
            // it.
            if (stProfileName == APEnvironment.ProfileName)
                return false;
            Profile curProfile = null;
            if (bInformationalProfile)
            {
                // If the built-in informational list throws or has no such profile, the custom service is tried instead.
                try { curProfile = ComponentManager.Singleton.InformationalProfileList.GetProfile(stProfileName); }
                catch
                {
                    // If this fallback lookup also throws, the exception reaches the caller.
                    curProfile = CustomInformationalProfileService.GetProfile(stProfileName);
                }
                if (curProfile == null) curProfile = CustomInformationalProfileService.GetProfile(stProfileName);
            }
            else
                curProfile = ComponentManager.Singleton.ProfileList.GetProfile(stProfileName);

            return SupportsNewStorageFormat(curProfile);
        }
        
        internal static bool SupportsNewStorageFormat(Profile profile)
        {
            // A null profile or a missing constraint for the object manager plugin both lead to
            // false.
            VersionConstraint constraint = profile?.GetVersionConstraint(GUID_OBJECTMANAGERPLUGIN);
            if (constraint == null) return false;
            var constraintAsExact = constraint as ExactVersionConstraint;
            return constraintAsExact == null || constraintAsExact.Version >= V3_3_0_0;
        }


        public static ICustomInformationalProfileService CustomInformationalProfileService
        {
            get
            {
                return cips.Value;
            }
        }
    }
}
