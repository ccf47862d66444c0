/*
 * Decides whether a project may be opened in the running environment by checking that the plugins,
 * add-ons and types it needs are present in the right versions. When they are not, it lets the
 * user choose through an installer UI service. The public Inspect overloads first consume a
 * one-shot abort option, then return true without inspecting when the environment or the profile
 * rules inspection out. Otherwise they hand off to one of four concrete nested inspectors: one for
 * a profile alone, one for inspection data stored in the project, one for profiles older than
 * SP17, and one that collects type GUIDs from a loaded project. The inspectors share the outer
 * instance's UI service, active profile and plugin cache, and each treats a null dialog result as
 * permission to open. Static helpers build the command-line strings the dialogs use to restart
 * with the same or another installation.
 */
using ELREVIA.InstallerIntegration.Data;
using ELREVIA.Plugins.Terminology;
using ELREVIA.ProjectUpdateConfigurator;
using static ELREVIA.InstallerIntegration.InstallerAPI;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using _3S.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using _3S.ElreVia.PackageManagement;
using PELTELOR.ElreVia.Utilities;

namespace ELREVIA.InstallerIntegration
{
    /// <summary>
    /// Each Inspect overload returns true to let the project open, and false only when a stored
    /// abort option or the UI service's answer says not to.
    /// </summary>
    [TypeGuid("{64334B66-5DF9-41D8-8E93-2D9E025A2EDC}")]
    public class ProjectInspectionService : IProjectInspectionService3
    {
        /// <summary>
        /// Shows the prompt, dialog or wizard at the end of each inspector's failure path; besides
        /// ReadOptions, its answers are the only source of a false result.
        /// </summary>
        private readonly IInstallerUIService5 _uiService;
        /// <summary>
        /// Passed to Common.AnalyzeProfile as the reference profile; the plugin version lookups in
        /// the inspectors read APEnvironment.Profile directly instead.
        /// </summary>
        private readonly Profile _activeProfile;
        /// <summary>
        /// Supplies the cached plugin versions that GetPluginVersionFromActiveProfile chooses from,
        /// and is also passed to Common.AnalyzeProfile.
        /// </summary>
        private readonly PlugInCache _plugInCache;
        
        /// <summary>
        /// Captures the environment's profile and the component manager's plugin cache once, at
        /// construction; a profile switched later is not reflected in _activeProfile.
        /// </summary>
        public ProjectInspectionService()
        {
            _uiService = new InstallerUIService();
            _activeProfile = APEnvironment.Profile;
            _plugInCache = ComponentManager.Singleton.PlugInCache;
        }

        /// <summary>
        /// Takes the three dependencies as given, without null checks; a null argument surfaces
        /// only when an inspector first uses it.
        /// </summary>
        public ProjectInspectionService(IInstallerUIService5 uiService, Profile activeProfile, PlugInCache cache)
        {
            _uiService = uiService;
            _activeProfile = activeProfile;
            _plugInCache = cache;
        }

        /// <summary>
        /// Recomputed on every read. Inspection is allowed only with none of the noui, runscript or
        /// executecommand arguments, an available installer, no OEM switch-off and the inspection
        /// option enabled.
        /// </summary>
        internal static bool EnvironmentSupportsInspection
        {
            get
            {
                var cmdLine = new CommandLine();
                // noui is looked up among the switches while runscript and executecommand are
                // looked up among the options; all three comparisons ignore case.
                var noUIArgument = cmdLine.Switches.Any(s => string.Equals(s, "noui", StringComparison.OrdinalIgnoreCase));
                var runScriptArgument = cmdLine.Options.Any(o => string.Equals(o, "runscript", StringComparison.OrdinalIgnoreCase));
                var executeCommandArgument = cmdLine.Options.Any(o => string.Equals(o, "executecommand", StringComparison.OrdinalIgnoreCase));
                var isInstallerAvailable = InstallerService.IsInstallerAvailable;
                // Both calls must agree, so a missing key, or a key whose value is false, leaves
                // inspection enabled.
                var disabledViaOemCustomization = APEnvironment.Engine.OEMCustomization.HasValue("ProjectInspection", "DisableProjectInspection") &&
                                                  APEnvironment.Engine.OEMCustomization.GetBoolValue("ProjectInspection", "DisableProjectInspection");

                // Any single blocking condition is enough; every caller treats false as "open the
                // project without inspecting".
                if (noUIArgument || runScriptArgument || executeCommandArgument || !isInstallerAvailable || disabledViaOemCustomization ||
                    !OptionHelper.InspectionEnabled)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Inspection is attempted only for profiles that list the engine entry and pin it to one
        /// exact version; a null profile, a missing entry or any other kind of constraint returns
        /// false.
        /// </summary>
        internal static bool ProfileSupportsInspection(Profile profile)
        {
            if (profile == null)
            {
                return false;
            }

            // FirstOrDefault over GUIDs yields Guid.Empty when the engine entry is absent, which
            // the next check relies on.
            var elreviaPlugin = profile.GetEntries().FirstOrDefault(p => p == Common.s_GUID_ENGINE);
            if (elreviaPlugin == Guid.Empty)
            {
                return false;
            }

            return profile.GetVersionConstraint(elreviaPlugin) is ExactVersionConstraint;
        }

        /// <summary>
        /// Profile-only path for when no project content is loaded; the stored abort option is read
        /// before anything else, so it is consumed even when inspection would be skipped.
        /// </summary>
        public bool Inspect(Profile profile, string profileName, string projectFilename = null, params string[] commandLineArguments)
        {
            bool openProject;
            if (ReadOptions(out openProject))
            {
                return openProject;
            }

            if (!EnvironmentSupportsInspection || !ProfileSupportsInspection(profile))
            {
                return true;
            }

            if (profile == null)
            {
                throw new ArgumentNullException(nameof(profile));
            }

            // PluginInspector judges only the profile's plugin entries, without looking at the
            // types a project uses.
            var inspector = new PluginInspector(this);
            return inspector.InspectPlugins(profile, profileName, projectFilename, commandLineArguments);
        }

        /// <summary>
        /// Passes null for the additional required types so the call binds to the overload that
        /// also accepts them; that overload loads the project and then inspects it by handle.
        /// </summary>
        public bool Inspect(Stream projectStream, string projectFilename = null, params string[] commandLineArguments)
        {
            return Inspect(projectStream, projectFilename, null, commandLineArguments);
        }

        /// <summary>
        /// Same forwarding for a project that is already loaded and known by its handle.
        /// </summary>
        public bool Inspect(int projectHandle, string projectFilename = null, params string[] commandLineArguments)
        {
            return Inspect(projectHandle, projectFilename, null, commandLineArguments);
        }

        /// <summary>
        /// Chooses one of three inspections for a loaded project: stored inspection data first,
        /// then the pre-SP17 prompt, then type and plugin collection; each branch returns its
        /// inspector's outcome.
        /// </summary>
        public bool Inspect(int projectHandle, string projectFilename = null, IEnumerable<Guid> additionalRequiredTypes = null, params string[] commandLineArguments)
        {
            bool openProject;
            if (ReadOptions(out openProject))
            {
                return openProject;
            }

            Profile profile;
            string profileName;

            // A profile saved in the project's SaveContext_Profile entry takes precedence; the
            // object manager's profile is read only when that entry is absent.
            if (!TryGetSaveContextProfile(projectHandle, out profile, out profileName))
            {
                APEnvironment.ObjectMgr.GetProfile(projectHandle, out profile, out profileName);
            }

            //either it's too early to check or it's not allowed due to environment settings
            if (!EnvironmentSupportsInspection || !ProfileSupportsInspection(profile))
            {
                return true;
            }

            // Checked before the SP17 test, so a project carrying ProjectInspectionData uses
            // DataInspector whatever its profile version.
            if (ProjectProvidesInspectionData(projectHandle))
            {
                var inspector = new DataInspector(this);
                return inspector.InspectTypesAndPlugins(projectHandle, profile, projectFilename, additionalRequiredTypes, commandLineArguments);
            }

            if (IsPriorSP17(profile))
            {
                var inspector = new Sp16AndOlderInspector(this);
                return inspector.InspectSp16OrOlder(profileName, projectHandle, projectFilename, commandLineArguments);
            }

            // Only the bare file name is passed on; for example, a project filename of
            // C:\Work\Line1.project becomes Line1, which TypeAndPlugInInspector uses as the
            // installation name.
            return Inspect(projectHandle, profile, profileName, Path.GetFileNameWithoutExtension(projectFilename),
                additionalRequiredTypes, commandLineArguments);
        }

        /// <summary>
        /// Loads a project from a stream into a temporary folder, inspects it by handle, and
        /// releases what it created whether the inspection returns or throws.
        /// </summary>
        public bool Inspect(Stream projectStream, string projectFilename = null, IEnumerable<Guid> additionalRequiredTypes = null, params string[] commandLineArguments)
        {
            // Reading the option here resets it to DoNotAbort, so the handle overload called below
            // finds nothing pending and runs the inspection.
            bool openProject;
            if (ReadOptions(out openProject))
            {
                return openProject;
            }

            IProject tempProject = null;
            string project = null;
            var projectHandle = -1;

            try
            {
                // A temporary read-only primary project that provides the language model is
                // created only when none is open; an existing primary project is left as it is.
                if (APEnvironment.Engine.Projects.PrimaryProject == null)
                {
                    project = APEnvironment.Engine.TemporaryFileService.GetTempFile("ProjectInspection", ".project"); 
                    tempProject = APEnvironment.Engine.Projects.CreateProject(Path.GetDirectoryName(project),
                        Path.GetFileName(project), ProjectAttributes.Primary, ProjectAttributes.ProvidesLanguageModel, ProjectAttributes.ReadOnly);
                }

                // If LoadProject throws, projectHandle stays -1 and the finally block skips
                // closing it.
                projectHandle = APEnvironment.ObjectMgr.LoadProject(projectStream, projectFilename, APEnvironment.Engine.TemporaryFileService.GetTempFolder("ProjectInspection"));
                return Inspect(projectHandle, projectFilename, additionalRequiredTypes, commandLineArguments);
            }
            finally
            {
                // The temporary primary project is closed before its file is deleted; the
                // inspected project is closed last, and only when its handle is valid and still
                // known to the object manager.
                if (tempProject != null)
                {
                    tempProject.Close();
                }

                if (project != null && AuthFile.Exists(project))
                {
                    AuthFile.Delete(project);
                }

                if (projectHandle >= 0 && APEnvironment.ObjectMgr.ExistsProject(projectHandle))
                {
                    APEnvironment.ObjectMgr.CloseProject(projectHandle);
                }
            }
        }

        /// <summary>
        /// True for any profile that Common.IsOrLater does not place at or after SP17; the handle
        /// overload uses it to pick Sp16AndOlderInspector.
        /// </summary>
        public bool IsPriorSP17(Profile profile)
        {
            return !Common.IsOrLater(Common.SP17, profile);
        }

        /// <summary>
        /// The existence check runs first, so the auxiliary lookup is made only for a handle the
        /// object manager knows.
        /// </summary>
        private bool ProjectProvidesInspectionData(int projectHandle)
        {
            return APEnvironment.ObjectMgr.ExistsProject(projectHandle) &&
                   APEnvironment.ObjectMgr.ExistsAuxiliaryFileEntry(projectHandle, "ProjectInspectionData");
        }

        /// <summary>
        /// Last step of the handle path: it applies the environment and profile checks again, then
        /// lets TypeAndPlugInInspector compare the project's types with the installed plugins.
        /// </summary>
        private bool Inspect(int projectHandle, Profile profile, string profileName, string projectFilename = null,
            IEnumerable<Guid> additionalRequiredTypes = null, params string[] commandLineArguments)
        {
            if (!EnvironmentSupportsInspection || !ProfileSupportsInspection(profile))
            {
                return true;
            }

            if (profile == null)
            {
                throw new ArgumentNullException(nameof(profile));
            }

            var inspector = new TypeAndPlugInInspector(this);
            return inspector.InspectTypesAndPlugins(projectHandle, profile, profileName, projectFilename, additionalRequiredTypes,
                commandLineArguments);
        }

        /// <summary>
        /// Rebuilds the argument string for a restart. An argument whose first quoted part names a
        /// project in EventListener.ProjectToArchive is replaced as a whole by the start arguments
        /// for that archive; other arguments are copied unchanged. For example, [--x, "P.project"],
        /// with P.project mapped to archive A, gives "--x " followed by
        /// Common.GetCommandLineStartArgs(A). A null array gives an empty string.
        /// </summary>
        internal static string CreateStandardStartArgs(string[] commandLineArguments)
        {
            if (commandLineArguments != null)
            {
                var stringBuilder = new StringBuilder();
                for (var i = 0; i < commandLineArguments.Length; i++)
                {
                    var argument = commandLineArguments[i];

                    var project = GetProjectFromArgument(argument);
                    string archive;
                    // An argument without a quoted part yields an empty project name, so it is
                    // copied as it stands with no dictionary lookup.
                    if (!string.IsNullOrEmpty(project) && APEnvironment.EventListener.ProjectToArchive.TryGetValue(project, out archive))
                    {
                        stringBuilder.Append(Common.GetCommandLineStartArgs(archive));
                    }
                    else
                    {
                        stringBuilder.Append(argument);
                    }
                    // The single-space separator is skipped after the last argument, so the result
                    // has no trailing space.
                    if (i < commandLineArguments.Length - 1)
                    {
                        stringBuilder.Append(" ");
                    }
                }

                return stringBuilder.ToString();
            }

            return string.Empty;
        }

        /// <summary>
        /// The lazy .*? stops at the next quote, so only the first quoted run of an argument
        /// matches; Singleline lets that run span line breaks.
        /// </summary>
        private static readonly Regex s_projectRegex = new Regex("\"(.*?)\"", RegexOptions.Compiled | RegexOptions.Singleline);

        /// <summary>
        /// Null or empty input is returned as it is; otherwise the first quoted run is returned
        /// without quotes, or an empty string when there is none. For example,
        /// --project=\"D:\x.project\" matches "D:\x.project\", and stripping quotes leaves
        /// D:\x.project.
        /// </summary>
        private static string GetProjectFromArgument(string argument)
        {
            if (string.IsNullOrEmpty(argument))
            {
                return argument;
            }

            var archiveMatch = s_projectRegex.Match(argument);
            if (archiveMatch.Success)
            {
                // Backslash-quote pairs are removed before plain quotes; in the reverse order the
                // example above would keep a trailing backslash.
                return archiveMatch.Value.Replace("\\\"", "").Replace("\"", "");
            }

            return string.Empty;
        }

        /// <summary>
        /// Builds --startInstallation, the quoted location and a quoted --startArgs value holding
        /// the profile and the standard arguments. The profile's quotes are backslash-escaped so
        /// they do not end the outer quotes. With location L, profile P and null arguments the
        /// result is --startInstallation --location="L" --startArgs=" --profile=\"P\"" plus a
        /// trailing space. selectedInstallation must not be null.
        /// </summary>
        internal static string CreateInstallationStartArgs(string[] commandLineArguments, IInstallation selectedInstallation)
        {
            var stringBuilder = new StringBuilder();

            stringBuilder.Append("--startInstallation");
            stringBuilder.Append(" --location=\"" + selectedInstallation.Location + "\"");
            var startArguments = " --profile=\\\"" + selectedInstallation.Profile + "\\\"";
            if (commandLineArguments != null)
            {
                startArguments += " " + CreateStandardStartArgs(commandLineArguments) + " ";
            }

            stringBuilder.Append(" --startArgs=\"" + startArguments + "\" ");

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Base class for the nested inspectors; it gives them read access to the outer instance's
        /// private dependencies through the parent reference.
        /// </summary>
        private abstract class AbstractInspector
        {
            private readonly ProjectInspectionService _parent;

            protected AbstractInspector(ProjectInspectionService parent)
            {
                _parent = parent;
            }

            protected IInstallerUIService5 UiService => _parent._uiService;
            protected Profile ActiveProfile => _parent._activeProfile;
            protected PlugInCache PlugInCache => _parent._plugInCache;
        }

        /// <summary>
        /// Handles profiles older than SP17, which get a single prompt from the UI service instead
        /// of a wizard.
        /// </summary>
        private sealed class Sp16AndOlderInspector : AbstractInspector
        {
            public Sp16AndOlderInspector(ProjectInspectionService parent) : base(parent)
            {}

            /// <summary>
            /// The add-ons profile is read once and captured by the version-selection callback,
            /// which the prompt may call for each add-on it lists; a null answer counts as
            /// permission to open.
            /// </summary>
            public bool InspectSp16OrOlder(string profileName, int projectHandle , string projectFilename, string[] commandLineArguments)
            {
                var dict = AddOnsProfileManager.GetAddonsProfile();
                var result = UiService.PromptOpenProject(projectHandle, projectFilename, profileName,
                    (key, infos) => Common.SelectVersionForAddOn(dict, key, infos), commandLineArguments);

                if (result == null)
                {
                    return true;
                }

                return result.GetValueOrDefault();
            }
        }

        /// <summary>
        /// Reads the SaveContext_Profile entry, laid out as the profile name in UTF-8 on the first
        /// line, a CR LF or LF line end, then the serialized profile; when the entry is absent it
        /// returns false with both outputs null.
        /// </summary>
        private static bool TryGetSaveContextProfile(int projectHandle, out Profile profile, out string profileName)
        {
            if (APEnvironment.ObjectMgr.ExistsAuxiliaryFileEntry(projectHandle, "SaveContext_Profile"))
            {
                using (var ms = new ChunkedMemoryStream())
                {
                    APEnvironment.ObjectMgr.GetAuxiliaryFileEntry(projectHandle, "SaveContext_Profile", ms);
                    ms.Position = 0;
                    // The reader leaves the memory stream open, so the profile can still be read
                    // from it after the reader is disposed.
                    using (var sr = new StreamReader(ms, Encoding.UTF8, false, 1024, true))
                    {
                        profileName = sr.ReadLine();
                    }
                    // The reader buffers ahead, so the position is reset from the name's byte
                    // length rather than taken from the reader. For the name Std the length is 3:
                    // a CR at offset 3 is followed by the LF at 4 and the profile starts at 5,
                    // while a bare LF at 3 is consumed by the check and the profile starts at 4.
                    var nameLength = Encoding.UTF8.GetByteCount(profileName);

                    ms.Position = nameLength;
                    if (ms.ReadByte() == '\r')
                    {
                        // read the '\n'
                        ms.ReadByte();
                    }

                    profile = Profile.FromStream(ms);

                    return true;
                }
            }

            profileName = null;
            profile = null;
            return false;
        }

        /// <summary>
        /// Consumes the one-shot option set through the project update configurator. It returns
        /// true when the option asks to abort inspection. Without a configurator the option counts
        /// as DoNotAbort and the method returns false.
        /// </summary>
        private static bool ReadOptions(out bool openProject)
        {
            var options = APEnvironment.ProjectUpdateConfiguratorOrNull?.GetProjectInspectionOptions() ??
                          ProjectInspectionOptions.DoNotAbort;
            
            //reset state in anycase
            APEnvironment.ProjectUpdateConfiguratorOrNull?.SetProjectInspectionOptions(ProjectInspectionOptions.DoNotAbort);

            // Any abort option other than AbortAndOpenProject yields false, which Inspect returns
            // as "do not open".
            openProject = options == ProjectInspectionOptions.AbortAndOpenProject;
            return options != ProjectInspectionOptions.DoNotAbort;
        }

        /// <summary>
        /// Inspects a loaded project by its type GUIDs and by the plugin versions its profile pins;
        /// it derives from PluginInspector but runs its own wizard-based check.
        /// </summary>
        private class TypeAndPlugInInspector : PluginInspector
        {
            internal TypeAndPlugInInspector(ProjectInspectionService parent) : base(parent)
            {}

            /// <summary>
            /// Maps every extension in the profile to its exact pinned version and ignores other
            /// entries, all or nothing. For example, extension A pinned to 2.1 and extension B
            /// given a range yield an empty map. With an empty map both version checks in
            /// InspectTypesAndPlugins pass, so only missing types can fail.
            /// </summary>
            private IDictionary<Guid, Version> ResolveProfile(Profile profile)
            {
                var result = new LDictionary<Guid, Version>();

                foreach (var p in profile.GetEntries())
                {
                    if (profile.IsExtension(p))
                    {
                        var versionConstraint = profile.GetVersionConstraint(p) as ExactVersionConstraint;
                        if (versionConstraint != null)
                        {
                            var version = versionConstraint.Version;
                            result.Add(p, version);
                        }
                        else
                        {
                            result.Clear();
                            return result;
                        }
                    }
                }

                return result;
            }
            
            /// <summary>
            /// Returns the version the running environment resolves for a plugin, as picked by
            /// APEnvironment.Profile's constraint from the plugin cache's versions. Returns
            /// Common.VersionEmpty when there are no versions, no constraint, or no pick.
            /// </summary>
            private Version GetPluginVersionFromActiveProfile(Guid pluginGuid)
            {
                var versionsFast = PlugInCache.GetPlugInVersionsFast(pluginGuid);
                var versionConstraint = APEnvironment.Profile.GetVersionConstraint(pluginGuid);

                if (versionsFast == null || versionConstraint == null)
                {
                    return Common.VersionEmpty;
                }

                var findVersionFast = versionConstraint.FindVersionFast(versionsFast);
                if (findVersionFast == null)
                {
                    return Common.VersionEmpty;
                }

                return findVersionFast;
            }

            /// <summary>
            /// Second chance when the type-to-plugin check fails. Each pinned extension passes when
            /// an installed package listing that plugin has a language model version equal to the
            /// pinned version. Failing that, it passes when the package's language model version
            /// equals the one add-on discovery reports for the package's Id. A mismatch on both
            /// counts, or any exception, returns false.
            /// </summary>
            private bool PackageLanguageModelVersionMatching(IDictionary<Guid, Version> pluginGuidAndVersionOfExtensions)
            {
                try
                {
                    //get all GuidAndVersion from plugins and types and create an installer console service from this

                    IList<GuidAndVersion> allGuidAndVersions = new List<GuidAndVersion>();
                    // Built from every extension, so the single discovery call below covers them
                    // all.
                    allGuidAndVersions.AddRange(pluginGuidAndVersionOfExtensions.Select(r => new GuidAndVersion(r.Key, r.Value)));



                    IList<IAddOnInformation3> getInfosOfPlugins = new List<IAddOnInformation3>();
                    // Add-on discovery is run lazily, at most once, and only if some extension
                    // fails the direct comparison.
                    var isPreped = false;
                    foreach (var plugin in pluginGuidAndVersionOfExtensions)
                    {
                        var package
                            = APEnvironment.PackageEngine.GetInstalledPackages().OfType<IPackageInstallationInfo2>().FirstOrDefault(r
                                => r.PluginInfos.Any(p => 
                                    p.PluginGuid.Equals(plugin.Key))) as IPackageInstallationInfo7;

                        // A null package also enters this branch, and then ends in false after
                        // discovery because the package check below needs a package.
                        if (!(package?.LanguageModelVersion.Equals(plugin.Value) ?? false))
                        {
                            if (!isPreped)
                            {
                                // If the discovery result is not a sequence of IAddOnInformation3
                                // the list becomes null, and the lookup below then finds nothing.
                                getInfosOfPlugins =
                                    (new InstallerConsoleService().DiscoverAddOns(allGuidAndVersions,
                                        true, Extensions.ToPluginSearchCriteria) as IEnumerable<IAddOnInformation3>)?.Distinct().ToList();

                                isPreped = true;
                            }

                            //get info of the add on that fits to a plugin we got here.
                            if (package != null 
                                && package.LanguageModelVersion
                                    == getInfosOfPlugins?.FirstOrDefault(r => r.Id == package.Id)?.LanguageModelVersion)
                            {
                                continue;
                            }

                            return false;
                        }
                    }
                }
                catch
                {
                    return false;
                }
                return true;
            }

            /// <summary>
            /// Gathers the project's type GUIDs together with any additional required types, and
            /// shows the wizard only when the environment does not fit. Missing types always fail
            /// the check. Beyond that, either the types' owning plugins must run in their pinned
            /// versions or the packages' language model versions must match.
            /// </summary>
            public bool InspectTypesAndPlugins(int projectHandle, Profile profile, string profileName, string projectFilename,
                IEnumerable<Guid> additionalRequiredTypes = null, params string[] commandLineArguments)
            {
                var okay = true;

                var profilePlugins = new Dictionary<GuidAndVersion, bool>();

                var allTypeGuids = new LHashSet<Guid>();
                var destinationSet = new LHashSet<Guid>();
                // Fills both sets: entries of allTypeGuids are treated as missing below, and
                // destinationSet supplies the types whose owning plugins are checked and listed
                // for the wizard.
                Common.CollectTypeGuids(projectHandle, allTypeGuids, destinationSet, additionalRequiredTypes);

                // Types marked as excluded from inspection never count as missing.
                var missingTypeGuids =
                    allTypeGuids.Where(p => !p.IsExcludedFromInspection()).Select(p => new GuidAndVersion(p, null)).ToList();

                var allGav = destinationSet.Select(p => new GuidAndVersion(p, null)).ToList();

                var pluginGuidAndVersionOfExtensions = ResolveProfile(profile);
                
                // The following &= always evaluates its right side, so the type-to-plugin check
                // still runs, and updates allGav, when types are already missing; the language
                // model check runs only when that check fails.
                okay = !missingTypeGuids.Any();
                //if there are no missing types, but the profile is not in sync, check if the package versions are matching the plugin versions
                okay &= CheckTypesBeingPresentWithinTheCorrectPlugin(destinationSet, pluginGuidAndVersionOfExtensions, allGav)
                        || PackageLanguageModelVersionMatching(pluginGuidAndVersionOfExtensions);

                IProgressCallback progressCallback = null;
                bool? result = null;

                if (!okay)
                {
                    try
                    {
                        // Fills profilePlugins, whose keys the wizard receives as All and
                        // ProfilePlugins, from the project profile, the active profile and the
                        // plugin cache.
                        Common.AnalyzeProfile(profile, profilePlugins, ActiveProfile, PlugInCache, ref okay);

                        // AllProjectTypesAndVersions is the allGav list after CheckExclusion has
                        // stamped pinned versions on matching types; the two callbacks defer
                        // building restart arguments until the wizard calls them.
                        var context = new WizardContext
                        {
                            ProfileName = profileName,
                            Profile = profile, 
                            AllProjectTypesAndVersions = allGav, 
                            ProfilePlugins = profilePlugins,
                            MissingTypeGuids = missingTypeGuids.Select(p => p.Guid).ToList(),
                            CreateInstallationStartArgsCallback =
                                selectedInstallation =>
                                    CreateInstallationStartArgs(commandLineArguments, selectedInstallation),
                            InstallationName = Path.GetFileNameWithoutExtension(projectFilename),
                            CreateRegularStartArgsCallback = () => CreateStandardStartArgs(commandLineArguments), 
                            All = profilePlugins.Keys,
                            ProjectHandle = projectHandle
                        };

                        result = UiService.ShowWizard(context);
                    }
                    catch
                    {
                        // ignored
                    }
                    finally
                    {
                        progressCallback?.Finish();
                    }
                }

                // A wizard that throws or returns null leaves result null, which counts as
                // permission to open the project.
                return result == null || result.Value;
            }
            
            /// <summary>
            /// Walks the destination types that have type information and are owned by a plugin the
            /// profile pins. Such a type passes when the environment resolves its plugin to the
            /// pinned version or when the type is excluded from inspection. The first other type
            /// returns false. Types without information, or owned by an unpinned plugin, are
            /// skipped.
            /// </summary>
            private bool CheckTypesBeingPresentWithinTheCorrectPlugin(LHashSet<Guid> allTypeGuids, IDictionary<Guid, Version> pluginGuidAndVersionOfExtensions, IList<GuidAndVersion> allTypteGuidsAndVersions)
            {
                foreach (var typeGuid in allTypeGuids)
                {
                    var ti = APEnvironment.TryGetTypeInformation(typeGuid);
                    if (ti != null)
                    {
                        var pluginComponent = ti?.OwningComponent as OwningPlugInComponent;

                        if (pluginComponent != null 
                            && pluginGuidAndVersionOfExtensions.TryGetValue(pluginComponent.PlugInName.Guid, out var versionDefinedByProfile))
                        {
                            // For example, a plugin pinned to 3.5 but resolved to 3.4, or to
                            // Common.VersionEmpty because nothing fits, is not a match.
                            var matchingPluginActive =
                                GetPluginVersionFromActiveProfile(pluginComponent.PlugInName.Guid) ==
                                versionDefinedByProfile;

                            if (!CheckExclusion(allTypteGuidsAndVersions, matchingPluginActive, typeGuid, versionDefinedByProfile))
                            {
                                return false;
                            }
                        }
                    }
                }

                return true;
            }

            /// <summary>
            /// A non-matching plugin is tolerated only for excluded types. On a match the type's
            /// list entry is replaced by one carrying the pinned version, so (T, null) becomes (T,
            /// 3.5) and moves to the end of the list.
            /// </summary>
            private static bool CheckExclusion(IList<GuidAndVersion> allTypteGuidsAndVersions, bool matchingPluginActive, Guid typeGuid, Version versionDefinedByProfile)
            {
                if (!matchingPluginActive)
                {
                    if (typeGuid.IsExcludedFromInspection())
                    {
                        return true;
                    }

                    return false;
                }
                
                // First throws when the type has no entry; the list was built from the same
                // destination set that is being walked, so each walked type has one.
                var entry = allTypteGuidsAndVersions.First(p => p.Guid == typeGuid);
                allTypteGuidsAndVersions.Remove(entry);
                allTypteGuidsAndVersions.Add(new GuidAndVersion(typeGuid, versionDefinedByProfile));

                return true;
            }
        }

        /// <summary>
        /// Inspects a profile alone: it lets Common.AnalyzeProfile mark the profile's entries and,
        /// when some are unresolved, looks up add-ons for them and shows the installation dialog.
        /// </summary>
        private class PluginInspector : AbstractInspector
        {
            internal PluginInspector(ProjectInspectionService parent) : base(parent)
            {}

            /// <summary>
            /// When AnalyzeProfile leaves okay true, the method returns true without starting
            /// progress or showing a dialog.
            /// </summary>
            internal bool InspectPlugins(Profile profile, string profileName, string projectFilename, params string[] commandLineArguments)
            {
                var okay = true;

                var profilePlugins = new Dictionary<GuidAndVersion, bool>();

                Common.AnalyzeProfile(profile, profilePlugins, ActiveProfile, PlugInCache, ref okay);

                IProgressCallback progressCallback = null;
                bool? result = null;

                if (!okay)
                {
                    try
                    {
                        // Progress is started only on the failure path and cannot be aborted; the
                        // finally block finishes it even when building the dialog context throws.
                        progressCallback = APEnvironment.Engine.StartLengthyOperation();
                        progressCallback.Abortable = false;

                        // The first task's count covers every entry marked false, extensions and
                        // others together.
                        progressCallback.NextTask(Strings.ProjectInspectionResolvingPlugins, profilePlugins.Count(p => !p.Value), "Plugins");
                        // Entries marked false are split by whether the profile treats them as
                        // extensions; the extension list is looked up as add-ons and the other
                        // list as plugins.
                        var gavPlugins = profilePlugins.Where(p => !p.Value && profile.IsExtension(p.Key.Guid)).Select(p => p.Key).ToList();
                        var gavAddOns = profilePlugins.Where(p => !p.Value && !profile.IsExtension(p.Key.Guid)).Select(p => p.Key).ToList();



                        List<IAddOnInformation> missingAddOnInformations = new List<IAddOnInformation>();
                        List<IAddOnInformation> pluginsMovedToAddons = new List<IAddOnInformation>();


                        var allInstalledPackages = Common.AllInstalledPackages; //enumarator is quite slow, so put it in a local variable

                        // The extension list is HandleAddOns' first argument and the other list
                        // its third. Extensions without add-on information are therefore appended
                        // to the non-extension list before HandlePlugIns searches it, and the
                        // dialog receives that list as MissingPlugins.
                        missingAddOnInformations = HandleAddOns(gavPlugins, missingAddOnInformations, gavAddOns, allInstalledPackages,
                            Extensions.ToPluginSearchCriteria);
                        // Receives the list returned by HandleAddOns and may add to it, so add-ons
                        // found for plugins also reach MissingAddOns through that list.
                        pluginsMovedToAddons = HandlePlugIns(gavAddOns, pluginsMovedToAddons, missingAddOnInformations);

                        // The second task has no count; the installation lookups in the context
                        // initializer below run under it.
                        progressCallback.NextTask(Strings.ProjectInspectionSearchingInstallations, 0, "");

                        var context = new InspectionPromptContext
                        {
                            InstallationName = projectFilename,
                            All = profilePlugins.Keys,
                            MissingAddOns = missingAddOnInformations.Concat(pluginsMovedToAddons),
                            MissingPlugins = gavAddOns,
                            CanCreateInstallation = InstallerService.CanCreateInstallation(profileName),
                            InstallationCandidates = InstallerService.GetMatchingInstallations(profilePlugins.Keys, false),
                            ProfileName = profileName,
                            CreateInstallationStartArgsCallback = selectedInstallation => CreateInstallationStartArgs(commandLineArguments, selectedInstallation),
                            CreateRegularStartArgsCallback = () => CreateStandardStartArgs(commandLineArguments)
                        };

                        // Any exception while resolving or showing the dialog is swallowed and
                        // leaves result null, which counts as permission to open.
                        result = UiService.ShowDialog(context);
                    }
                    catch
                    {
                        // ignored
                    }
                    finally
                    {
                        progressCallback?.Finish();
                    }
                }

                return result == null || result.Value;
            }

            /// <summary>
            /// Pairs each looked-up add-on with the input at the same index, walking backwards so
            /// RemoveAt never shifts an unvisited position. Entries whose add-on has an Id leave
            /// gavPlugins whatever their install state. With no entries the passed-in list is
            /// returned unchanged.
            /// </summary>
            private static List<IAddOnInformation> HandlePlugIns(List<GuidAndVersion> gavPlugins, List<IAddOnInformation> pluginsMovedToAddons,
            List<IAddOnInformation> missingAddOnInformations)
            {
                if (gavPlugins.Any())
                {
                    // The passed-in list is replaced by the lookup result, not extended.
                    pluginsMovedToAddons = InstallerService.GetAddOns(gavPlugins, true, Extensions.ToPluginSearchCriteria).ToList();
                    var pluginCounter = pluginsMovedToAddons.Count;
                    while (pluginCounter-- > 0)
                    {
                        var addOnInfo = pluginsMovedToAddons[pluginCounter] as AddOnInformation;
                        // An add-on with an Id that is not yet installed is scheduled for
                        // installation and listed as missing; an installed add-on, or an empty Id
                        // (no add-on exists), drops the entry.
                        if (addOnInfo.Id != Guid.Empty)
                        {
                            gavPlugins.RemoveAt(pluginCounter);
                            //get an addon for a plugin that does not have it's own package in the studio
                            //but still exists as a package because of another plugin or extension
                            if (!APEnvironment.PackageEngine.IsPackageInstalled(addOnInfo.Id, addOnInfo.Version))
                            {
                                // The add-on gets an installer action before it is listed as
                                // missing.
                                InstallerAPI.SetAddOnAction(addOnInfo);
                                missingAddOnInformations.Add(addOnInfo);
                                continue;
                            }
                        }
                        pluginsMovedToAddons.RemoveAt(pluginCounter);
                    }
                }

                return pluginsMovedToAddons;
            }

            /// <summary>
            /// Looks up add-ons for gavAddOns, pairing results with inputs by index and walking
            /// backwards. An entry with no add-on information is dropped and its input appended to
            /// gavPlugins. An add-on whose exact version is installed and is the highest installed
            /// version of its Id is dropped as satisfied. Any other add-on gets an installer action
            /// and stays.
            /// </summary>
            protected static List<IAddOnInformation> HandleAddOns(IList<GuidAndVersion> gavAddOns, List<IAddOnInformation> missingAddOnInformations,
                List<GuidAndVersion> gavPlugins, IPackageInstallationInfo[] allInstalledPackages, Func<IEnumerable<GuidAndVersion>, string> toStringFunc)
            {
                if (gavAddOns.Any())
                {
                    missingAddOnInformations = InstallerService.GetAddOns(gavAddOns, true, toStringFunc).ToList();

                    var addOnCounter = missingAddOnInformations.Count;
                    while (addOnCounter-- > 0)
                    {
                        var addOnInfo = missingAddOnInformations[addOnCounter] as AddOnInformation;
                        //Addon information is an object which has an Id of Guid.Empty. This means that there is not add on information available. 
                        if (addOnInfo.Id == Guid.Empty)
                        {
                            missingAddOnInformations.RemoveAt(addOnCounter);
                            gavPlugins.Add(gavAddOns[addOnCounter]);
                            continue;
                        }

                        //all installed packages that use the id that is found in the addOnInfo
                        //select the latest version of these installed packages using Max
                        var versionOfLatestPackage = allInstalledPackages.Where(p => p.Id == addOnInfo.Id).Max(p => p.Version);
                        // For example, with versions 1.0 and 2.0 of an Id installed, an add-on at
                        // 2.0 is dropped, while one at 1.0 (installed but not the latest) or 3.0
                        // (not installed) keeps its action.
                        var isTheLatestVersion = allInstalledPackages.Any(p => p.Id == addOnInfo.Id && p.Version == addOnInfo.Version);

                        if (versionOfLatestPackage == addOnInfo.Version
                             && isTheLatestVersion)
                        {
                            missingAddOnInformations.RemoveAt(addOnCounter);
                        }
                        else
                        {
                            InstallerAPI.SetAddOnAction(addOnInfo);
                        }
                    }
                }

                return missingAddOnInformations;
            }
        }

        /// <summary>
        /// Inspects a project that carries ProjectInspectionData, using the owning plugin, package
        /// and language model details stored for each mandatory type instead of collecting types
        /// from the project.
        /// </summary>
        private sealed class DataInspector : AbstractInspector
        {
            private static Version VersionZero = new Version(0, 0, 0, 0);
            public DataInspector(ProjectInspectionService parent) : base(parent)
            {}

            /// <summary>
            /// Unavailable, non-excluded types fail the check. Otherwise either every detail's
            /// plugin must resolve to its stored version or the language model check must pass. The
            /// wizard gets the stored profile name and version instead of a profile object.
            /// </summary>
            internal bool InspectTypesAndPlugins(int projectHandle, Profile profile, string projectFilename, IEnumerable<Guid> additionalRequiredTypes = null, params string[] commandLineArguments)
            {
                var serializer = new Serializer();
                var inspectionData = serializer.DeserializeFromAuxiliary(projectHandle);

                // This query is lazy: it is evaluated at the Any call and again when the wizard's
                // type list is built, querying type information each time.
                var missingPackageIds = inspectionData.MandatoryTypes.Packages().Where(p => APEnvironment.TryGetTypeInformation(p.TypeGuid) == null && !p.TypeGuid.IsExcludedFromInspection());
                var okay = !missingPackageIds.Any();
                okay &= AreAllPluginsPresentAndMatching(inspectionData.MandatoryTypes.Packages()) || PackageLanguageModelVersionMatching(inspectionData.MandatoryTypes.Packages());

                bool? result = null;
                var profilePlugins = new Dictionary<GuidAndVersion, bool>();

                if (!okay)
                {
                    try
                    {
                        Common.AnalyzeProfile(profile, profilePlugins, ActiveProfile, PlugInCache, ref okay);

                        var context = new WizardContext();

                        var missingTypeGuids = new List<Guid>(missingPackageIds.Select(p => p.TypeGuid));

                        // Additional required types are added only on the failure path and only
                        // when unavailable; by themselves they never make the inspection fail.
                        if (additionalRequiredTypes != null)
                        {
                            missingTypeGuids.AddRange(additionalRequiredTypes.Where(p => APEnvironment.TryGetTypeInformation(p) == null));
                        }

                        context.MissingTypeGuids = missingTypeGuids;
                        context.ProfileName = inspectionData.ProfileName;
                        context.Profile = null;
                        if (inspectionData.ProfileVersion != null)
                        {
                            context.ProfileVersion = (Version) inspectionData.ProfileVersion;
                        }

                        context.CreateInstallationStartArgsCallback = selectedInstallation =>
                            CreateInstallationStartArgs(commandLineArguments, selectedInstallation);
                        context.InstallationName = Path.GetFileNameWithoutExtension(projectFilename);
                        context.CreateRegularStartArgsCallback = () => CreateStandardStartArgs(commandLineArguments);

                        context.ProjectHandle = projectHandle;
                        context.All = profilePlugins.Keys;

                        // The deserialized data is passed along with the context; a wizard that
                        // throws or returns null leaves result null, which opens the project.
                        result = UiService.ShowWizard(context, inspectionData);
                    }
                    catch
                    {
                        // ignored
                    }
                }

                return result == null || result.Value;
            }

            /// <summary>
            /// Skips details whose type is unavailable or whose stored language model version is
            /// 0.0.0.0. For the rest, the installed package is found by stored package Id and the
            /// version the environment resolves for the owning plugin. When the stored language
            /// model version is null, the detail passes only if that package's version matches the
            /// one discovery reports for the package Id. Any exception returns false.
            /// </summary>
            private bool PackageLanguageModelVersionMatching(IEnumerable<ProjectInspectionDetail> projectInspectionDetails)
            {
                try
                {
                    //get all GuidAndVersion from plugins and types (from package and plugin type) and create an installer console service from this

                    IList<GuidAndVersion> allGuidAndVersions = new List<GuidAndVersion>();
                    // The discovery input covers every detail's owning plugin, so the single lazy
                    // call below serves all details.
                    allGuidAndVersions.AddRange(projectInspectionDetails.Select(r => new GuidAndVersion(r.OwningPluginGuid, r.OwningPluginVersion)));

                    IList<IAddOnInformation3> getInfosOfPlugins = new List<IAddOnInformation3>();
                    var isPreped = false;

                    foreach (var projectInspection in projectInspectionDetails)
                    {
                        if (APEnvironment.TryGetTypeInformation(projectInspection.TypeGuid) == null)
                        {
                            continue;
                        }
                        if (projectInspection.OwningPackageLanguageModelVersion == null 
                            || projectInspection.OwningPackageLanguageModelVersion != VersionZero)
                        {
                            var fccCondition = true;
                            //get the package to a plugin type
                            var pinfo = APEnvironment.PackageEngine.GetPackageInstallationInfo(projectInspection.OwningPackageID,
                                GetPluginVersionFromActiveProfile(projectInspection.OwningPluginGuid));

                            if (projectInspection.OwningPackageLanguageModelVersion == null)
                            {
                                if (!isPreped)
                                {
                                    getInfosOfPlugins =
                                        (new InstallerConsoleService().DiscoverAddOns(allGuidAndVersions,
                                            true, Extensions.ToPluginSearchCriteria) as IEnumerable<IAddOnInformation3>)?.Distinct().ToList();

                                    isPreped = true;
                                }

                                //will be null if doesn't exist in add-ons.
                                var languageModelVersion = getInfosOfPlugins?.FirstOrDefault(r => r.Id == pinfo.Id)?.LanguageModelVersion;
                                // No discovered add-on for the package Id means the detail cannot
                                // pass through the discovery comparison.
                                if (languageModelVersion == null)
                                {
                                    //which will result in falling in the other package
                                    fccCondition = false;
                                }
                                else
                                {
                                    fccCondition &= (pinfo as IPackageInstallationInfo7)?.LanguageModelVersion.Equals(languageModelVersion) ?? false;
                                }
                            }

                            //check if the plugin has a proper languagemodel version.
                            if (!((pinfo as IPackageInstallationInfo7)?.LanguageModelVersion.Equals(projectInspection.OwningPluginVersion) ?? false)
                                || !((pinfo as IPackageInstallationInfo7)?.LanguageModelVersion.Equals(projectInspection.OwningPackageLanguageModelVersion) ?? false))
                            {
                                if (!fccCondition)
                                {
                                    return false;
                                }
                            }
                        }
                    }
                }
                catch
                {
                    return false;
                }

                return true;
            }

            /// <summary>
            /// Passes when each available type's owning plugin resolves to the stored plugin
            /// version and each unavailable type is excluded from inspection; an excluded available
            /// type passes despite a version mismatch, and an empty sequence passes.
            /// </summary>
            private bool AreAllPluginsPresentAndMatching(IEnumerable<ProjectInspectionDetail> projectInspectionDetails)
            {
                
                foreach (var projectInspectionDetail in projectInspectionDetails)
                {
                    
                    if (APEnvironment.TryGetTypeInformation(projectInspectionDetail.TypeGuid) != null)
                    {
                        if (GetPluginVersionFromActiveProfile(projectInspectionDetail.OwningPluginGuid) ==
                            projectInspectionDetail.OwningPluginVersion || projectInspectionDetail.TypeGuid.IsExcludedFromInspection())
                        {
                            continue;
                        }
                        
                        return false;
                    }

                    if (!projectInspectionDetail.TypeGuid.IsExcludedFromInspection())
                    {
                        return false;
                    }
                }

                return true;
            }

            /// <summary>
            /// Same lookup as in TypeAndPlugInInspector: APEnvironment.Profile's constraint picks
            /// among the plugin cache's versions, with Common.VersionEmpty when any step yields
            /// nothing.
            /// </summary>
            private Version GetPluginVersionFromActiveProfile(Guid pluginGuid)
            {
                var versionsFast = PlugInCache.GetPlugInVersionsFast(pluginGuid);
                var versionConstraint = APEnvironment.Profile.GetVersionConstraint(pluginGuid);

                if (versionsFast == null || versionConstraint == null)
                {
                    return Common.VersionEmpty;
                }

                var findVersionFast = versionConstraint.FindVersionFast(versionsFast);
                if (findVersionFast == null)
                {
                    return Common.VersionEmpty;
                }

                return findVersionFast;
            }
        }
    }
}
