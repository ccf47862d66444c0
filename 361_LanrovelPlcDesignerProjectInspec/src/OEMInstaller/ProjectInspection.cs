/*
 * Decides, when a project is opened, whether to warn that it was saved with another profile and
 * offer to reopen it in an older installed PlcDesigner. It gathers the project's type GUIDs and
 * marks a type as missing when it is unknown. A type is also missing when its owning extension
 * resolves to a different version in the active profile than the project's profile pins. A dialog
 * appears only when the profile names differ, and its answer either launches the old version and
 * exits, or sets the caller's closeProject flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ELREVIA.InstallerIntegration;
using Lanrovel.PlcDesigner.Common;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace Lanrovel.PlcDesigner.ProjectInspection.Plugin.OEMInstaller
{
    internal class ProjectInspection
    {
        public void CheckProjectForCompatibility(IProject newproject, Profile profileOfProject, string profileNameOfProject, ref bool closeProject)
        {
            if (LanrovelHelper.Is_DisablePrjInspector())
                return;

            if (LanrovelHelper.Is_noUI_Passed())
                return;

            bool allTypesPresent = true;
            HashSet<Guid> missingTypeGuids = new HashSet<Guid>();
            HashSet<Guid> allTypeGuids = new HashSet<Guid>();
            Common.CollectTypeGuids(newproject.Handle, missingTypeGuids, allTypeGuids, null);
            // This GUID equals DeviceSMEditorFactory in the customization provider's filter, and
            // is never reported as missing.
            missingTypeGuids.Remove(Guid.Parse("{B58CDD58-C0B7-4530-BC80-F16A7E7E73B6}"));

            // Entries start with a null version; the plugin check below adds entries that carry a
            // version.
            IList<GuidAndVersion> missingTypeGuidsAndVersions = missingTypeGuids.Select(guid => new GuidAndVersion(guid, null)).ToList();
            IList<GuidAndVersion> allTypeGuidsAndVersions = allTypeGuids.Select(guid => new GuidAndVersion(guid, null)).ToList();

            IDictionary<Guid, Version> pluginVersionsOfExtensions = ResolveProfile(profileOfProject);
            CheckTypesBeingPresentWithinTheCorrectPlugin(allTypeGuids, pluginVersionsOfExtensions, missingTypeGuidsAndVersions, allTypeGuidsAndVersions);
            allTypesPresent = !missingTypeGuidsAndVersions.Any();

            string activeProfileName = APEnvironment.ProfileName;
            // Matching profile names end the check here, so missing types alone never show the
            // dialog.
            if (string.Equals(profileNameOfProject, activeProfileName))
                return;

            if (!allTypesPresent || !string.Equals(profileNameOfProject, activeProfileName))
            {
                using (ProjectInspectionOverview overview = new ProjectInspectionOverview(profileNameOfProject))
                {
                    DialogResult result = overview.ShowDialog();
                    // OK with PLCDesingerVersion at its default launches the relevant old version
                    // on the project's path, then ends this process with exit code 0.
                    if (result == DialogResult.OK && overview.PLCDesingerVersion == default)
                    {
                        Helper.OpenRelevantPLCVersion(newproject.Path);
                        Environment.Exit(0);
                    }
                    // Cancel only sets the flag, and the after-switch handler in PlugIn performs
                    // the close; other results leave the project open.
                    if (result == DialogResult.Cancel)
                    {
                        closeProject = true;
                    }
                }
            }
        }

        /// <summary>
        /// Maps each extension plugin of the project's profile to its exact version. If any
        /// extension has another kind of constraint, the whole map is cleared, which turns off the
        /// per-plugin check.
        /// </summary>
        private IDictionary<Guid, Version> ResolveProfile(Profile profile)
        {
            Dictionary<Guid, Version> pluginVersions = new Dictionary<Guid, Version>();
            foreach (Guid pluginGuid in profile.GetEntries())
            {
                if (profile.IsExtension(pluginGuid))
                {
                    ExactVersionConstraint constraint = profile.GetVersionConstraint(pluginGuid) as ExactVersionConstraint;
                    if (constraint == null)
                    {
                        pluginVersions.Clear();
                        return pluginVersions;
                    }
                    Version version = constraint.Version;
                    pluginVersions.Add(pluginGuid, version);
                }
            }
            return pluginVersions;
        }

        private void CheckTypesBeingPresentWithinTheCorrectPlugin(HashSet<Guid> allTypeGuids, IDictionary<Guid, Version> pluginGuidAndVersionOfExtensions, IList<GuidAndVersion> missingTypeGuidsAndVersions, IList<GuidAndVersion> allTypteGuidsAndVersions)
        {
            foreach (Guid typeGuid in allTypeGuids)
            {
                TypeInformation typeInformation = APEnvironment.TryGetTypeInformation(typeGuid);
                if (typeInformation == null)
                    continue;

                OwningPlugInComponent owningPlugIn = typeInformation.OwningComponent as OwningPlugInComponent;
                // Types without an owning plugin, or whose plugin is not an exact-version
                // extension of the project profile, are not checked further.
                if (owningPlugIn != null && pluginGuidAndVersionOfExtensions.TryGetValue(owningPlugIn.PlugInName.Guid, out Version version))
                {
                    if (GetPluginVersionFromActiveProfile(owningPlugIn.PlugInName.Guid) != version)
                    {
                        missingTypeGuidsAndVersions.Add(new GuidAndVersion(typeGuid, version));
                    }
                    else
                    {
                        // First cannot fail here: every GUID of allTypeGuids was put into this
                        // list before the call.
                        GuidAndVersion existing = allTypteGuidsAndVersions.First(entry => entry.Guid == typeGuid);
                        allTypteGuidsAndVersions.Remove(existing);
                        allTypteGuidsAndVersions.Add(new GuidAndVersion(typeGuid, version));
                    }
                }
            }
        }

        private Version GetPluginVersionFromActiveProfile(Guid pluginGuid)
        {
            IEnumerable<Version> installedVersions = ComponentManager.Singleton.PlugInCache.GetPlugInVersionsFast(pluginGuid);
            VersionConstraint constraint = APEnvironment.Profile.GetVersionConstraint(pluginGuid);
            if (installedVersions == null || constraint == null)
                return Common.VersionEmpty;

            Version version = constraint.FindVersionFast(installedVersions);
            if (version == null)
                return Common.VersionEmpty;

            return version;
        }

        internal bool TryGetSaveContextProfile(int handle, out Profile profile, out string profileName)
        {
            return Common.TryGetSaveContextProfile(handle, out profile, out profileName);
        }
    }
}
