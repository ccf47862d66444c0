/*
 * Wraps the external installer command-line tool so the rest of the program can query versions,
 * search installations and add-ons, and create installations or install packages. Each public
 * operation writes its input to a temporary JSON file, builds a quoted argument string and runs
 * the tool through StartCLI. Query operations wait for the tool and read its JSON output file
 * back. Install operations start the tool with the "runas" verb and return without waiting. The
 * detected tool version is cached in a static field shared by all instances and decides whether
 * newer flags such as --updateMode are passed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.Core.AssemblyInformation;
using PELTELOR.ElreVia.Utilities;
using System.Text;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ELREVIA.InstallerIntegration
{
	[TypeGuid("{89A715D6-2CED-43CC-8498-67123420508B}")]
	public class InstallerConsoleService : IInstallerService5
	{
		/// <summary>
		/// Cached result of running the CLI with --version. It stays null until first read, then
		/// holds the parsed version or Common.VersionEmpty when detection failed.
		/// </summary>
		private static Version _installerVersion;

		private const String GuidFramePlugin = "55DA38AF-E78A-46ae-915B-7686657F6FAC";

		public Version InstallerVersion
		{
			get
			{
				// Lazy detection: the CLI process is only started the first time either property
				// is read.
				if (_installerVersion == null)
				{
					SetInstallerVersion();
				}

				return _installerVersion;
			}
		}

		public bool IsInstallerAvailable
		{
			get
			{
				// A failed detection caches VersionEmpty rather than null, so the CLI is not asked
				// again and this keeps returning false for the rest of the process.
				if (_installerVersion == null)
				{
					SetInstallerVersion();
				}

				return _installerVersion > Common.VersionEmpty;
			}
		}

		/// <summary>
		/// Runs the CLI with --version, reads all of its standard output and parses the last line
		/// as a Version. A start failure, a parse failure or empty output all leave VersionEmpty,
		/// and the finally block stores that value.
		/// </summary>
		private static void SetInstallerVersion()
		{
			Version versionHelper = Common.VersionEmpty;

			try
			{
				var process = Process.Start(
					new ProcessStartInfo
					{
						FileName = InstallerConsoleService.GetInstallerLocationInternal(KindOfExecutable.CLI),
						Arguments = "--version",
						CreateNoWindow = true,
						RedirectStandardOutput = true,
						UseShellExecute = false,
					});

				// Waits at most 2000 ms. The read loop below then takes whatever output is
				// available.
				process.WaitForExit(2000);

				List<String> output = new List<String>();

				while (!process.StandardOutput.EndOfStream)
				{
					output.Add(process.StandardOutput.ReadLine());
				}

				// Only the last output line is parsed, so any banner lines printed before the
				// version are ignored.
				String result = output.LastOrDefault();

				if (!String.IsNullOrEmpty(result))
				{
					versionHelper = Version.Parse(result);
				}
			}
			catch
			{
			}
			finally
			{
				_installerVersion = versionHelper;
			}
		}

		/// <summary>
		/// Builds an interactive --createFixedInstallation call from type GUIDs and the project's
		/// start arguments. No --version is passed here, unlike CreateFixedInstallation.
		/// </summary>
		public void CreateNewInstallation(IEnumerable<GuidAndVersion> typeGuids, String projectPath)
		{
			String jSON = typeGuids.ToJSON();
			var startArgs = Common.GetCommandLineStartArgs(projectPath);

			// A fixed file name in the temp folder, so each call overwrites the previous file.
			// This method does not delete it after starting the CLI.
			var searchCriteriaFile = Path.Combine(Path.GetTempPath(), "InstallerSearchCriteria.tmp");

			AuthFile.WriteAllText(searchCriteriaFile, jSON);

			StringBuilder arguments = new StringBuilder();
			arguments.Append("--createFixedInstallation ");
			arguments.Append(" --pluginFile=\"" + searchCriteriaFile + "\"");

			if (!String.IsNullOrEmpty(startArgs))
			{
				arguments.Append(" --startArgs=\"" + startArgs + " \"");
			}

			arguments.Append(" --interactive");

			// Starts the tool with the "runas" verb and a visible window. It does not wait, so
			// errors inside the installer are not reported back to this method.
			StartCLI(GetInstallerLocation(KindOfExecutable.CLI), arguments.ToString(), "runas", false, false);
		}

		/// <summary>
		/// Returns true only when the CLI runs to exit code 0. A non-zero exit makes StartCLI
		/// throw, and that exception, like a failure to start, becomes false.
		/// </summary>
		public bool CanCreateInstallation(string name)
		{
			StringBuilder arguments = new StringBuilder();
			arguments.Append("--canCreateInstallation");
			arguments.Append(" --version=\"" + name + "\"");

			try
			{
				StartCLI(GetInstallerLocation(KindOfExecutable.CLI), arguments.ToString(), String.Empty, true, true);

				return true;
			}
			catch
			{
				return false;
			}
		}

		public void CreateFixedInstallation(IEnumerable<GuidAndVersion> pluginsAndVersions, String versionName, String startArgs, String installationName = null, String updateMode = null)
		{
			String jSON = pluginsAndVersions.ToJSON();

			var searchCriteriaFile = Path.Combine(Path.GetTempPath(), "InstallerSearchCriteria.tmp");

			AuthFile.WriteAllText(searchCriteriaFile, jSON);

			StringBuilder arguments = new StringBuilder();
			arguments.Append("--createFixedInstallation ");
			arguments.Append(" --pluginFile=\"" + searchCriteriaFile + "\"");

			arguments.Append(" --version=\"" + versionName + "\"");

			if (!String.IsNullOrEmpty(installationName))
			{
				arguments.Append(" --installationName=\"" + installationName + "\"");
			}

			if (!String.IsNullOrEmpty(startArgs))
			{
				arguments.Append(" --startArgs=\"" + startArgs + " \"");
			}

			// --updateMode is not supported by all installer CLI versions
			if ((InstallerVersion != null) && (InstallerVersion >= new Version("2.1.0.0")) && !String.IsNullOrEmpty(updateMode))
			{
				arguments.Append(" --updateMode=\"" + updateMode + "\"");
			}

			arguments.Append(" --interactive");

			StartCLI(GetInstallerLocation(KindOfExecutable.CLI), arguments.ToString(), "runas", false, false);
		}

		// Overload with support of IAddOnInformations
		public void CreateFixedInstallation(IEnumerable<IAddOnInformation> addOnInformations, String versionName, String startArgs, String installationName = null, String updateMode = null)
		{
			// This overload writes add-on package descriptions rather than plugin GUIDs. It uses a
			// different temp file and passes --packageFile instead of --pluginFile.
			String jSON = addOnInformations.ToDeploymentServerJSON(_installerVersion);

			var searchCriteriaFile = Path.Combine(Path.GetTempPath(), "InstallerAddOnInfos.tmp");

			AuthFile.WriteAllText(searchCriteriaFile, jSON);

			StringBuilder arguments = new StringBuilder();
			arguments.Append("--createFixedInstallation ");
			arguments.Append(" --packageFile=\"" + searchCriteriaFile + "\"");

			arguments.Append(" --version=\"" + versionName + "\"");

			if (!String.IsNullOrEmpty(installationName))
			{
				arguments.Append(" --installationName=\"" + installationName + "\"");
			}

			if (!String.IsNullOrEmpty(startArgs))
			{
				arguments.Append(" --startArgs=\"" + startArgs + " \"");
			}

			// --updateMode is not supported by all installer CLI versions
			if ((InstallerVersion != null) && (InstallerVersion >= new Version("2.1.0.0")) && !String.IsNullOrEmpty(updateMode))
			{
				arguments.Append(" --updateMode=\"" + updateMode + "\"");
			}

			arguments.Append(" --interactive");

			StartCLI(GetInstallerLocation(KindOfExecutable.CLI), arguments.ToString(), "runas", false, false);
		}

		/// <summary>
		/// Wraps the formatter's text in square brackets to form the JSON array that is written as
		/// the search criteria file.
		/// </summary>
		private String CreateSearchCriteriaJSON(IEnumerable<GuidAndVersion> guidsAndVersions, Func<IEnumerable<GuidAndVersion>, String> toStringFunc)
		{
			String result = "[" + toStringFunc(guidsAndVersions) + "]";
			return result;
		}

		public IEnumerable<IInstallation> GetMatchingInstallations(IEnumerable<GuidAndVersion> typeGuids)
		{
			return this.GetMatchingInstallations(typeGuids, true);
		}

		/// <summary>
		/// byType picks whether the criteria file goes to the CLI as --typeFile or --pluginFile.
		/// Any exception, including a non-zero exit, yields an empty sequence. Both temp files are
		/// deleted in finally on every path.
		/// </summary>
		public IEnumerable<IInstallation> GetMatchingInstallations(IEnumerable<GuidAndVersion> gav, bool byType)
		{
			var outputFile = APEnvironment.Engine.TemporaryFileService.GetTempFile("InstallerIntegration", "output");
			// VersionConverter writes each Version as a string in the criteria JSON.
			var searchCriteria = JsonConvert.SerializeObject(gav, new JsonConverter[] { new VersionConverter() });
			var searchCriteriaFile = APEnvironment.Engine.TemporaryFileService.GetTempFile("InstallerIntegration", "json");

			var criteriaFromParameter = (byType ? ("typeFile") : ("pluginFile"));

			IEnumerable<IInstallation> result = Enumerable.Empty<IInstallation>();

			try
			{
				// We need to transfer our criteria to work with plugin checks, otherwise our cmd does only work for type criteria 
				AuthFile.WriteAllText(searchCriteriaFile, searchCriteria);

				// Now we need to call our cmd to detect which profiles do have the given type mappings
				StringBuilder arguments = new StringBuilder();
				arguments.Append("--searchInstallation");
				arguments.Append(" --" + criteriaFromParameter + "=\"" + searchCriteriaFile + "\"");
				arguments.Append(" --outputfile=\"" + outputFile + "\"");

				// StartCLI throws on a non-zero exit, so this branch covers a successful run that
				// produced no output file.
				if (StartCLI(GetInstallerLocation(KindOfExecutable.CLI), arguments.ToString(), String.Empty, true, true) == 0 && !AuthFile.Exists(outputFile))
				{
					return result;
				}

				// Need to deserialize here because of plugin mapping needs, too
				result = JsonConvert.DeserializeObject<System.Collections.Generic.List<Installation>>(AuthFile.ReadAllText(outputFile));

				return result;
			}
			catch
			{
				return result;
			}
			finally
			{
				if (AuthFile.Exists(outputFile))
				{
					AuthFile.Delete(outputFile);
				}

				if (AuthFile.Exists(searchCriteriaFile))
				{
					AuthFile.Delete(searchCriteriaFile);
				}
			}
		}

		/// <summary>
		/// Picks the highest version for each add-on Id through a Max selector. For example,
		/// entries for one Id at 1.0 and 2.0 collapse to one entry at 2.0.
		/// </summary>
		internal IEnumerable<IAddOnInformation> GetAddOns(IEnumerable<GuidAndVersion> pluginGuidAndVersions, Boolean complete, Func<IEnumerable<GuidAndVersion>, String> toStringFunc)
		{
			string serchCriteria = CreateSearchCriteriaJSON(pluginGuidAndVersions, toStringFunc);
			AddOnVersionSelector selector = (id, infos) => infos.Max(g => g.Version);

			return InternalGetAddOnInformation(serchCriteria, complete, selector);
		}

		internal IEnumerable<IAddOnInformation> DiscoverAddOns(IEnumerable<GuidAndVersion> pluginGuidAndVersions, Boolean complete, Func<IEnumerable<GuidAndVersion>, String> toStringFunc)
		{
			return this.DiscoverAddOns(pluginGuidAndVersions, complete, toStringFunc, null);
		}

		internal IEnumerable<IAddOnInformation> DiscoverAddOns(IEnumerable<GuidAndVersion> pluginGuidAndVersions, Boolean complete, Func<IEnumerable<GuidAndVersion>, String> toStringFunc, AddOnVersionSelector addOnVersionSelector)
		{
			string searchCriteria = CreateSearchCriteriaJSON(pluginGuidAndVersions, toStringFunc);
			return InternalGetAddOnInformation(searchCriteria, complete, addOnVersionSelector);
		}

		/// <summary>
		/// Shared worker for add-on discovery. It runs --discoverAddOns, adding --complete when
		/// requested, and reads the output list. There is no catch here, so CLI failures reach the
		/// caller, although the temp files are still deleted.
		/// </summary>
		private IEnumerable<IAddOnInformation> InternalGetAddOnInformation(string searchCriteria, Boolean complete, AddOnVersionSelector addOnVersionSelector)
		{
			var outputFile = APEnvironment.Engine.TemporaryFileService.GetTempFile("InstallerIntegration", "output");
			var searchCriteriaFile = APEnvironment.Engine.TemporaryFileService.GetTempFile("InstallerIntegration", "searchCrit");

			AuthFile.WriteAllText(searchCriteriaFile, searchCriteria);

			StringBuilder arguments = new StringBuilder();
			arguments.Append("--discoverAddOns");
			arguments.Append(" --searchCriteriaFile=\"" + searchCriteriaFile + "\"");
			arguments.Append(" --outputfile=\"" + outputFile + "\"");

			if (complete)
			{
				arguments.Append(" --complete");
			}

			try
			{
				if (StartCLI(GetInstallerLocation(KindOfExecutable.CLI), arguments.ToString(), String.Empty, true, true) == 0 && !AuthFile.Exists(outputFile))
				{
					return Enumerable.Empty<IAddOnInformation>();
				}

				var result = JsonConvert.DeserializeObject<List<AddOnInformation>>(AuthFile.ReadAllText(outputFile), new JsonConverter[] { new VersionConverter() });

				// With a selector, the results are grouped by Id into one entry each. That entry
				// takes its version from the selector and its name from the first entry in the
				// group. Without a selector, the raw list is returned, duplicates included.
				if ((result != null) && (addOnVersionSelector != null))
				{
					return result.GroupBy(x => x.Id).Select(p => new AddOnInformation
					{
						Id = p.Key,
						Version = addOnVersionSelector(p.Key, p),
						Name = p.First().Name
					}).ToList();
				}
				else if (result != null)
				{
					return result;
				}

				return Enumerable.Empty<IAddOnInformation>();
			}
			finally
			{
				if (AuthFile.Exists(outputFile))
				{
					AuthFile.Delete(outputFile);
				}

				if (AuthFile.Exists(searchCriteriaFile))
				{
					AuthFile.Delete(searchCriteriaFile);
				}
			}
		}

		public IEnumerable<IAddOnInformation> GetNecessaryAddOns(IEnumerable<GuidAndVersion> typeGuids)
		{
			return this.GetNecessaryAddOns(typeGuids, null);
		}

		/// <summary>
		/// Any exception from building criteria or running the CLI is turned into an empty result
		/// here.
		/// </summary>
		public IEnumerable<IAddOnInformation> GetNecessaryAddOns(IEnumerable<GuidAndVersion> typeGuids, AddOnVersionSelector addOnVersionSelector)
		{
			try
			{
				var searchCriteria = CreateSearchCriteriaJSON(typeGuids, Extensions.ToTypeSearchCriteria);

				return InternalGetAddOnInformation(searchCriteria, false, addOnVersionSelector);
			}
			catch
			{
				return Enumerable.Empty<IAddOnInformation>();
			}
		}

		public void InternalInstallAddOns(IEnumerable<IAddOnInformation> addOns, String startArgs)
		{
			// Package JSON is produced with the cached installer version field as it stands,
			// without triggering detection.
			String jSON = addOns.ToDeploymentServerJSON(_installerVersion);

			var packageFile = Path.Combine(Path.GetTempPath(), "InstallerAddOnList.tmp");

			try
			{
				AuthFile.WriteAllText(packageFile, jSON);

				Cursor.Current = Cursors.WaitCursor;

				StringBuilder arguments = new StringBuilder();
				arguments.Append("--installPackages");
				arguments.Append(" --packageFile=\"" + packageFile + "\"");
				// Installs into AdditionalRootFolder when it is set, otherwise into RootFolder.
				arguments.AppendFormat(" --location=\"{0}\"", String.IsNullOrEmpty(ComponentManager.Singleton.AdditionalRootFolder) ? ComponentManager.Singleton.RootFolder : ComponentManager.Singleton.AdditionalRootFolder);
				arguments.Append(" --startArgs=\"" + startArgs + " \"");

				// Uses the GUI executable, not the CLI. The wait cursor is reset in finally right
				// after the process starts, because the process is not awaited.
				StartCLI(GetInstallerLocation(KindOfExecutable.GUI), arguments.ToString(), "runas", false, false);
			}
			finally
			{
				Cursor.Current = Cursors.Default;
			}
		}

		// This function is deprecated and should not be used anymore
		public void InstallAddOns(IEnumerable<IAddOnInformation> addOns, String projectPath)
		{
			// When the project yields no start arguments, nothing is installed.
			String startArgs = Common.GetCommandLineStartArgs(projectPath);

			if (!String.IsNullOrEmpty(startArgs))
			{
				this.InternalInstallAddOns(addOns, startArgs);
			}
		}

		public int Start(string args)
		{
			return StartCLI(GetInstallerLocation(KindOfExecutable.CLI), args, String.Empty, true, true);
		}

		/// <summary>
		/// Runs an executable. When createNoWindow is true the window is also hidden. When
		/// waitForExit is true it blocks until exit and throws
		/// ProcessNotFinishedSuccessfullyException on a non-zero code, so it can only return 0.
		/// Without waiting it returns 0 straight away.
		/// </summary>
		private static int StartCLI(string executable, string args, string verb = "", Boolean createNoWindow = true, Boolean waitForExit = true)
		{
			var installerProcess = Process.Start(
												new ProcessStartInfo(executable, args)
												{
													CreateNoWindow = createNoWindow,
													WindowStyle = createNoWindow ? ProcessWindowStyle.Hidden : ProcessWindowStyle.Normal,
													Verb = verb
												});

			if (waitForExit)
			{
				installerProcess.WaitForExit();

				if (installerProcess.ExitCode != 0)
				{
					throw new ProcessNotFinishedSuccessfullyException(executable, args);
				}
				else
				{
					return installerProcess.ExitCode;
				}
			}
			else
			{
				return 0;
			}
		}

		public IEnumerable<IAddOnInformation> GetNecessaryAddOnsByPlugin(IEnumerable<GuidAndVersion> pluginGuids)
		{
			return InstallerAPI.InstallerService.GetAddOns(pluginGuids, false, Extensions.ToPluginSearchCriteria);
		}

		public IEnumerable<IInstallationProfile> GetAllProfiles()
		{
			return new InternalProfileService().GetAllProfiles();
		}

		public IEnumerable<IInstallationProfile> GetAllProfiles(Version maxVersion)
		{
			return new InternalProfileService().GetAllProfiles(maxVersion);
		}

		public string GetInstallerLocation(KindOfExecutable executable)
		{
			return InstallerConsoleService.GetInstallerLocationInternal(executable);
		}

		/// <summary>
		/// The folder comes from the OEM customization key when that key is present, otherwise from
		/// the fixed default path. The kind selects between the GUI and CLI executable names.
		/// </summary>
		public static string GetInstallerLocationInternal(KindOfExecutable executable)
		{
			var installerLocation = APEnvironment.Engine.OEMCustomization.HasValue("InstallerIntegration", "InstallerLocation") ?
				APEnvironment.Engine.OEMCustomization.GetStringValue("InstallerIntegration", "InstallerLocation") :
				@"C:\Program Files (x86)\ELREVIA\APInstaller";

			if (executable == KindOfExecutable.GUI)
			{
				return InstallerConsoleService.BuildInstallerPath(installerLocation, "APInstaller.GUI.exe");
			}
			else
			{
				return InstallerConsoleService.BuildInstallerPath(installerLocation, "APInstaller.CLI.exe");
			}
		}

		/// <summary>
		/// An empty location yields the bare file name.
		/// </summary>
		private static string BuildInstallerPath(string installerLocation, string installerName)
		{
			if (!String.IsNullOrEmpty(installerLocation))
			{
				return Path.Combine(installerLocation, installerName);
			}
			else
			{
				return installerName;
			}
		}

		class InternalProfileService
		{
			/// <summary>
			/// Lists the profile files of every installation reported by --getInstallations
			/// --minimal. Any failure returns an empty list, and the output file is deleted
			/// afterwards.
			/// </summary>
			public IEnumerable<IInstallationProfile> GetAllProfiles(Version maxVersion = null)
			{
				var outputFile = APEnvironment.Engine.TemporaryFileService.GetTempFile("InstallerIntegration", "output");

				StringBuilder arguments = new StringBuilder();
				arguments.Append("--getInstallations --minimal");
				arguments.Append(" --outputfile=\"" + outputFile + "\"");

				try
				{
					if (InstallerConsoleService.StartCLI(new InstallerConsoleService().GetInstallerLocation(KindOfExecutable.CLI), arguments.ToString(), String.Empty, true, true) == 0 && !AuthFile.Exists(outputFile))
					{
						return Enumerable.Empty<IInstallationProfile>();
					}

					var result = JsonConvert.DeserializeObject<List<InstallationDetail>>(AuthFile.ReadAllText(outputFile));

					if (result != null)
					{
						return this.AddProfiles(result, maxVersion);
					}

					return Enumerable.Empty<IInstallationProfile>();
				}
				catch
				{
					return Enumerable.Empty<IInstallationProfile>();
				}
				finally
				{
					if (AuthFile.Exists(outputFile))
					{
						AuthFile.Delete(outputFile);
					}

				}
			}

			/// <summary>
			/// Flattens all installations into one profile list. With maxVersion set, each profile
			/// file is loaded and skipped when it pins the frame plugin to an exact version above
			/// the limit. For example, with a limit of 3.5, a constraint of 3.5.1 is dropped, 3.5
			/// is kept, and a non-exact constraint is kept.
			/// </summary>
			private List<IInstallationProfile> AddProfiles(List<InstallationDetail> installations, Version maxVersion)
			{
				var allProfiles = new List<IInstallationProfile>();

				foreach (var installation in installations)
				{
					foreach (var profile in installation.ProfileFiles)
					{
						if (maxVersion != null)
						{
							var containedProfile = Profile.FromFile(profile);
							var frameConstraint = containedProfile.GetVersionConstraint(new Guid(InstallerConsoleService.GuidFramePlugin)) as ExactVersionConstraint;

							if (frameConstraint != null && frameConstraint.Version > maxVersion)
							{
								continue;
							}
						}

						InstallerProfileInformation information = new InstallerProfileInformation(profile, installation.ToString());
						allProfiles.Add(information);
					}
				}

				return allProfiles;
			}
		}
	}
}
