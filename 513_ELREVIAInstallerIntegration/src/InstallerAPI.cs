/*
 * Wraps the installer console service to work out which add-ons a project needs. CalculateAddOns
 * is the main path. It discovers one add-on per project type and the add-ons behind the profile's
 * extension plugins, adds the newest add-ons for missing types when needed, and classifies each
 * add-on with SetAddOnAction. UpdateLists then splits the types into unknown ones and ones backed
 * by a required add-on. The result is returned through out parameters: required, optional,
 * unknown, a plugin map and a type map. SetAddOnAction compares an add-on against
 * Common.AllInstalledPackages.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using _3S.ElreVia.PackageManagement;
using ELREVIA.InstallerIntegration.Properties;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ELREVIA.InstallerIntegration
{
    internal static class InstallerAPI
    {
        private static InstallerConsoleService _installerService;
        /// <summary>
        /// The service is created on first access and reused by every later call.
        /// </summary>
        internal static InstallerConsoleService InstallerService => _installerService ?? (_installerService = new InstallerConsoleService());

        internal static IList<IAddOnInformation> GetRequiredAddOns(
            IEnumerable<GuidAndVersion> missingTypes,
            IEnumerable<GuidAndVersion> allTypeGuids,
            Action<GuidAndVersion, bool> missingTypeAction)
        {
            return GetRequiredAddOns(missingTypes, allTypeGuids, missingTypeAction, null);
        }

        /// <summary>
        /// When allTypeGuids is empty no query is made and an empty list is returned; otherwise the
        /// search uses missingTypes only. Any exception is swallowed, leaving the list as it was at
        /// that moment. The result can be null if the service returns null.
        /// </summary>
        internal static IList<IAddOnInformation> GetRequiredAddOns(
            IEnumerable<GuidAndVersion> missingTypes,
            IEnumerable<GuidAndVersion> allTypeGuids,
            Action<GuidAndVersion, bool> missingTypeAction,
            AddOnVersionSelector addOnVersionSelector)
        {
            IList<IAddOnInformation> addons = new List<IAddOnInformation>();
            if (allTypeGuids.Any())
            {
                try
                {
                    addons = InstallerService.GetNecessaryAddOns(missingTypes, addOnVersionSelector)?.ToList();
                    if (addons != null)
                    {
                        // Cast throws for elements that are not AddOnInformation. The catch below
                        // swallows that, and add-ons already processed keep their actions.
                        foreach (AddOnInformation addOnInfo in addons.Cast<AddOnInformation>())
                        {
                            SetAddOnAction(addOnInfo);
                        }
                    }
                }
                catch
                {
                }
            }
            return addons;
        }

        /// <summary>
        /// Classifies an add-on against the installed packages with the same ID. Examples: none
        /// installed gives Missing; 1.0 and 2.0 installed with add-on 1.0 gives Overshadow; only
        /// 2.0 installed with add-on 1.5 gives Downgrade; 1.0 installed with add-on 2.0 gives
        /// Update; 2.0 installed with add-on 2.0 gives Matching.
        /// </summary>
        internal static void SetAddOnAction(AddOnInformation addOnInfo)
        {
            var paisAvailable = Common.AllInstalledPackages.Any(p => p.Id == addOnInfo.Id && p.Version == addOnInfo.Version);
            // Max over an empty set of Version values yields null, which is the "none installed"
            // case tested next.
            var newestAvailableInstallation = Common.AllInstalledPackages.Where(p => p.Id == addOnInfo.Id).Max(p => p.Version);
            if (!paisAvailable && newestAvailableInstallation == null)
            {
                addOnInfo.Action = Strings.AddOnMissing;
                addOnInfo.ActionType = AddOnAction.Missing;
            }
            else if (newestAvailableInstallation.CompareTo(addOnInfo.Version) > 0 && paisAvailable)
            {
                addOnInfo.Action = String.Format(Strings.Overshadowed, addOnInfo.Version, newestAvailableInstallation);
                addOnInfo.ActionType = AddOnAction.Overshadow;
            }
            else if (newestAvailableInstallation.CompareTo(addOnInfo.Version) > 0)
            {
                addOnInfo.Action = String.Format(Strings.DowngradeAddOnAction, newestAvailableInstallation, addOnInfo.Version);
                addOnInfo.ActionType = AddOnAction.Downgrade;
            }
            else if (newestAvailableInstallation < addOnInfo.Version)
            {
                addOnInfo.Action = String.Format(Strings.UpdateAddOnAction, newestAvailableInstallation, addOnInfo.Version);
                addOnInfo.ActionType = AddOnAction.Update;
            }
            else
            {
                addOnInfo.Action = Strings.UpdateAddOnActionMatching;
                addOnInfo.ActionType = AddOnAction.Matching;
            }
        }

        /// <summary>
        /// Keeps only installations outside this application's own root folder. The additional root
        /// folder is used instead when one is set.
        /// </summary>
        internal static void DetermineMatchingInstallations(WizardContext context, IEnumerable<GuidAndVersion> pluginAndVersions, out IEnumerable<IInstallation> installations)
        {
            if (!Common.IsOrLater(Common.SP17, context))
            {
                var prior17Installations = InstallerService.GetMatchingInstallations(pluginAndVersions, false);
                installations = prior17Installations;
            }
            else
            {
                var installer17Installations = InstallerService.GetMatchingInstallations(pluginAndVersions, false);
                installations = installer17Installations;
            }
            // This filter is lazy: it runs when the caller enumerates the result, using the root
            // folders as they are at that time.
            installations = installations.Where(p => !p.Location.StartsWith(
                string.IsNullOrEmpty(ComponentManager.Singleton.AdditionalRootFolder) ? ComponentManager.Singleton.RootFolder : ComponentManager.Singleton.AdditionalRootFolder));
        }

        internal static bool IsPriorSp17(WizardContext context)
        {
            return !Common.IsOrLater(Common.SP17, context);
        }

        /// <summary>
        /// The outputs are the required add-ons, optional profile add-ons not already required,
        /// unknown types, a map from profile plugins to add-ons and a map from each project type to
        /// its discovered add-on. The type map is filled inside UpdateLists.
        /// </summary>
        internal static void CalculateAddOns(WizardContext context, out IEnumerable<IAddOnInformation> requiredAddons, out IEnumerable<IAddOnInformation> optionalAddOns, out IEnumerable<GuidAndVersion> unknownTypes, out IDictionary<GuidAndVersion, IAddOnInformation> allPluginsToAddOn, out IDictionary<GuidAndVersion, IAddOnInformation> typeToAddon)
        {
            // UpdateLists pairs this list with AllProjectTypesAndVersions by index, so entry i
            // must belong to type i.
            var allTypesAddons = InstallerService.DiscoverAddOns(
                 context.AllProjectTypesAndVersions, true, lst => lst.ToTypeSearchCriteria()).ToList();
            typeToAddon = new Dictionary<GuidAndVersion, IAddOnInformation>(context.AllProjectTypesAndVersions.Count());

            // Only profile plugins that the profile marks as extensions are searched.
            var addOnsFromProfilePlugins = context.ProfilePlugins.Where(p => context.Profile.IsExtension(p.Key.Guid)).Select(p => p.Key).ToList();
            var byProfile = InstallerService.DiscoverAddOns(addOnsFromProfilePlugins, true, lst => lst.ToPluginSearchCriteria()).ToList();

            AddRequiredAddOnsIfNotPresentInProfile(context, allTypesAddons, byProfile);

            // The action is computed from the discovered version before
            // UpdateVersionFromMissingTypes may raise that version to the one recorded at the last
            // save.
            foreach (AddOnInformation aoi in byProfile.OfType<AddOnInformation>())
            {
                SetAddOnAction(aoi);
                UpdateVersionFromMissingTypes(context, aoi);
            }

            var missingAddOnInformations = new List<IAddOnInformation>();
            var unknownTypesList = new List<GuidAndVersion>();

            UpdateLists(allTypesAddons, context.AllProjectTypesAndVersions.ToList(), context.MissingTypeGuids, unknownTypesList, byProfile, missingAddOnInformations, typeToAddon);

            IList<IAddOnInformation> typeRequiredByPar = null;

            // The extra query for missing types runs only for installers older than SP17;
            // otherwise the plugin map gets null for it.
            if (IsPriorSp17(context))
            {
                typeRequiredByPar = GetRequiredAddOns(context.MissingTypeGuids.Select(p => new GuidAndVersion(p, Common.VersionEmpty)), context.AllProjectTypesAndVersions, null, context.VersionSelector);
            }

            allPluginsToAddOn = Common.MapToAddonDictionary(addOnsFromProfilePlugins, byProfile, typeRequiredByPar);
            // Distinct and Contains rely on the add-on objects' own equality.
            requiredAddons = missingAddOnInformations.Distinct();
            unknownTypes = unknownTypesList;
            // This is lazy and is evaluated when the caller enumerates it. It excludes add-ons
            // with an empty ID and any add-on already listed as required.
            optionalAddOns = byProfile.Where(p => p.Id != Guid.Empty).Distinct().Where(p => !missingAddOnInformations.Contains(p));
        }

        private static void AddRequiredAddOnsIfNotPresentInProfile(WizardContext context, List<IAddOnInformation> addOns, List<IAddOnInformation> byProfile)
        {
            // Runs only if some type's discovered add-on has an ID that matches no profile add-on.
            // The missing types are then queried with a selector that picks the highest available
            // version.
            if (addOns.Where(addOn => byProfile.Select(profile => profile.Id).All(profile => profile != addOn.Id)).Any())
            {
                foreach (var newestVersionsForRequiredType in GetRequiredAddOns(
                    context.MissingTypeGuids.Select(p => new GuidAndVersion(p, Common.VersionEmpty)),
                    context.AllProjectTypesAndVersions,
                    null,
                    (id, items) => items.Max(g => g.Version)))
                {
                    // A candidate is added unless it is already in the profile list or that exact
                    // ID and version are installed.
                    if (!byProfile.Contains(newestVersionsForRequiredType) &&
                        !Common.AllInstalledPackages.Any(p => p.Id == newestVersionsForRequiredType.Id && p.Version == newestVersionsForRequiredType.Version))
                    {
                        byProfile.Add(newestVersionsForRequiredType);
                    }
                }
            }
        }

        /// <summary>
        /// Raises the add-on's version to the version recorded for it at the project's last save
        /// when that one is higher. This needs a project handle, a loaded project and IProject7
        /// support; otherwise nothing changes.
        /// </summary>
        private static void UpdateVersionFromMissingTypes(WizardContext context, AddOnInformation profileAddOnInformation)
        {
            if (context.ProjectHandle.HasValue)
            {
                if (APEnvironment.Engine.Projects.GetProjectByHandle(context.ProjectHandle.Value) != null)
                {
                    var addOnInformationFromDuringLastSave = (APEnvironment.Engine.Projects.GetProjectByHandle(context.ProjectHandle.Value) as IProject7)?.AddOnsPresentDuringLastSave?.FirstOrDefault(p => p.PackageId == profileAddOnInformation.Id);
                    if (addOnInformationFromDuringLastSave != null && addOnInformationFromDuringLastSave.PackageVersion > profileAddOnInformation.Version)
                    {
                        profileAddOnInformation.Version = addOnInformationFromDuringLastSave.PackageVersion;
                    }
                }
            }
        }

        /// <summary>
        /// For each type index: an add-on with an empty ID means none was found, and the type
        /// counts as unknown only if it is also missing. An add-on with a matching profile entry is
        /// reclassified and becomes required if that entry is Missing or a downgrade, or if the
        /// type is missing.
        /// </summary>
        private static void UpdateLists(List<IAddOnInformation> addOns, IList<GuidAndVersion> allTypeGuidsAndVersions, IEnumerable<Guid> missingTypeGuids, List<GuidAndVersion> unknownTypes, List<IAddOnInformation> byProfile, List<IAddOnInformation> missingAddOnInformations, IDictionary<GuidAndVersion, IAddOnInformation> typeToAddon)
        {
            for (int i = 0; i < addOns.Count; i++)
            {
                var requiredAddOnByType = addOns[i];
                // The key is the type entry before its version is replaced further down.
                typeToAddon[allTypeGuidsAndVersions[i]] = requiredAddOnByType;
                if (requiredAddOnByType.Id == Guid.Empty)
                {
                    GuidAndVersion typeGuidAndVersion = allTypeGuidsAndVersions[i];
                    if (missingTypeGuids.Contains(typeGuidAndVersion.Guid))
                        unknownTypes.Add(allTypeGuidsAndVersions[i]);
                }
                else if (byProfile.FirstOrDefault(p => p.Id == requiredAddOnByType.Id) is AddOnInformation requiredAddOnInformation)
                {
                    SetAddOnAction(requiredAddOnInformation);
                    if (requiredAddOnInformation.ActionType == AddOnAction.Missing || requiredAddOnInformation.ActionType == AddOnAction.Downgrade || missingTypeGuids.Contains(allTypeGuidsAndVersions[i].Guid))
                        missingAddOnInformations.Add(requiredAddOnInformation);

                    // The type keeps its GUID but takes the add-on's version; for example, type
                    // {G, 1.0} with profile add-on 3.2 becomes {G, 3.2}.
                    var typeWithVersion = new GuidAndVersion(allTypeGuidsAndVersions[i].Guid, requiredAddOnInformation.Version);
                    allTypeGuidsAndVersions.RemoveAt(i);
                    allTypeGuidsAndVersions.Insert(i, typeWithVersion);
                }
            }
        }
    }
}
