/*
 * Decides, when a project is opened, whether add-ons are missing, and if so drives the project
 * inspection wizard. PromptOpenProject collects the project's type GUIDs and lets
 * AddOnShadowingChecker add types whose installed add-on version differs from the add-ons profile.
 * It then fills a WizardContext with callbacks that build installer start arguments and shows the
 * wizard. A null wizard answer leads to a yes/no warning that closes the project unless the user
 * answers Yes.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Engine;
using _3S.ElreVia.PackageManagement;
using PELTELOR.ElreVia.Utilities;
using System.Text;
using System.Windows.Forms;
using System.IO;
using PELTELOR.ElreVia.Core.Resources;
using ELREVIA.InstallerIntegration.Data;

namespace ELREVIA.InstallerIntegration
{
	[TypeGuid("{FCF6AFC4-023C-4E2F-8FFE-7CE78635C88E}")]
	public class InstallerUIService : IInstallerUIService5
	{
		/// <summary>
		/// Marks a type as missing when its owning plugin is an extension in the active profile and
		/// the installed package holding that plugin has a different version than the add-ons
		/// profile lists for that package Id.
		/// </summary>
		private class AddOnShadowingChecker
		{
			internal void CheckAddOnsShadowedByNewerVersion(LHashSet<Guid> allTypeGuids, LHashSet<Guid> missingTypeGuids)
			{
				var installations = APEnvironment.PackageEngine.GetInstalledPackages().OfType<IPackageInstallationInfo2>();
				Dictionary<Guid, Version> allAddOns = AddOnWhitelistHelper.GetVersionsFromAddOnsProfile();

				foreach (var currentType in allTypeGuids)
				{
					var typeInfo = APEnvironment.TryGetTypeInformation(currentType);
					var owningPlugin = typeInfo?.OwningComponent as OwningPlugInComponent;

					if (owningPlugin != null && APEnvironment.Profile.IsExtension(owningPlugin.PlugInName.Guid))
					{
						var versionFromActiveProfile = Common.GetPluginVersionFromActiveProfile(ComponentManager.Singleton.PlugInCache, owningPlugin.PlugInName.Guid);
						// Matches on both plugin GUID and the version the active profile uses, so
						// only the installation actually in use is compared.
						var activeInstallation = installations.FirstOrDefault(p => p.PluginInfos.Any(plugin => plugin.PluginGuid == owningPlugin.PlugInName.Guid && plugin.PluginVersion == versionFromActiveProfile));

						Version version;

						if (activeInstallation != null && allAddOns.TryGetValue(activeInstallation.Id, out version) && version != activeInstallation.Version)
						{
							missingTypeGuids.Add(currentType);
						}
					}
				}
			}
		}

		/// <summary>
		/// Lists the required add-ons as "name: action" lines under a heading. Returns an empty
		/// string when the installer is unavailable or no list comes back.
		/// </summary>
		public string GetPromptMessage(IEnumerable<GuidAndVersion> missingTypeGuids, int projectHandle, string profile)
		{
			if (InstallerAPI.InstallerService.IsInstallerAvailable)
			{
				var requiredAddOns = InstallerAPI.GetRequiredAddOns(missingTypeGuids, missingTypeGuids, null);
				if (requiredAddOns != null)
				{
					var message = new StringBuilder();
					message.AppendLine(Strings.TheFollowAddOnsAreRequired);
					foreach (var addon in requiredAddOns)
					{
						message.AppendLine(addon.Name + ": " + addon.Action);
					}

					return message.ToString();
				}
			}

			return string.Empty;
		}

		public bool? PromptOpenProject(int projectHandle, string projectPath, string profile)
		{
			return this.PromptOpenProject(projectHandle, projectPath, profile, (AddOnVersionSelector)null, null);
		}

		public bool? PromptOpenProject(int projectHandle, string projectPath, string profile, params string[] commandLineArguments)
		{
			return this.PromptOpenProject(projectHandle, projectPath, profile, null, commandLineArguments);
		}

		/// <summary>
		/// Returns true when inspection is not supported. It returns null when no types are missing
		/// or when setting up the wizard throws. Otherwise it returns the wizard's answer.
		/// </summary>
		public bool? PromptOpenProject(int projectHandle, string projectPath, string profile, AddOnVersionSelector addOnVersionSelector, params string[] commandLineArguments)
		{
			if (!ProjectInspectionService.EnvironmentSupportsInspection)
			{
				return true;
			}

			var missingTypeGuids = new LHashSet<Guid>();
			var allProjectTypeGuids = new LHashSet<Guid>();

			Common.CollectTypeGuids(projectHandle, missingTypeGuids, allProjectTypeGuids);

			AddOnShadowingChecker checker = new AddOnShadowingChecker();
			checker.CheckAddOnsShadowedByNewerVersion(allProjectTypeGuids, missingTypeGuids);

			if (missingTypeGuids.Any())
			{
				try
				{
					var guidsAndVersions = allProjectTypeGuids.Select(p => new GuidAndVersion(p, null)).ToList();
					WizardContext promptContext = new WizardContext();

					Profile projectProfile;
					string projectProfileName;

					APEnvironment.ObjectMgr.GetProfile(projectHandle, out projectProfile, out projectProfileName);

					var profilePlugins = new Dictionary<GuidAndVersion, bool>();

					var immediate = true;
					Common.AnalyzeProfile(projectProfile, profilePlugins, APEnvironment.Profile, ComponentManager.Singleton.PlugInCache, ref immediate);

					promptContext.VersionSelector = addOnVersionSelector;
					promptContext.Profile = projectProfile;
					promptContext.ProfilePlugins = profilePlugins;
					promptContext.AllProjectTypesAndVersions = guidsAndVersions;
					promptContext.All = guidsAndVersions;
					promptContext.ProfileName = profile;
					promptContext.MissingTypeGuids = missingTypeGuids;
					// Called with the installation the user picks. It builds a --startInstallation
					// command that reopens this project with that installation's profile.
					promptContext.CreateInstallationStartArgsCallback = (selectedInstallation) =>
					{
						return CreateInstallationStartArgs(projectPath, selectedInstallation, commandLineArguments);
					};

					promptContext.ProjectHandle = projectHandle;
					promptContext.InstallationName = Path.GetFileNameWithoutExtension(projectPath);
					// Regular start args (without any profile) to be able to start normally after project close
					promptContext.CreateRegularStartArgsCallback = () =>
					{
						return ProjectInspectionService.CreateStandardStartArgs(commandLineArguments);
					};

					bool? answer = ShowWizard(promptContext);

					// A null answer comes from ShowDialog catching an exception. The user is then
					// warned and may have the project closed.
					if (!answer.HasValue)
					{
						this.PromptUnknownDataWarning(projectHandle, projectPath, profile);
					}

					return answer;
				}
				catch
				{

				}
			}

			return default(bool?);
		}

		private static string CreateInstallationStartArgs(string projectPath, IInstallation selectedInstallation, string[] commandLineArguments)
		{
			StringBuilder arguments = new StringBuilder();
			arguments.Append("--startInstallation");
			arguments.Append(" --location=\"" + selectedInstallation.Location + "\"");

			// The quotes are escaped because this profile argument ends up inside the
			// double-quoted --startArgs value.
			var profileArgument = " --profile=\\\"" + selectedInstallation.Profile + "\\\"";

			string path;

			// Uses the path mapped in ProjectToArchive for this project when one exists, otherwise
			// the project path itself.
			if (!APEnvironment.EventListener.ProjectToArchive.TryGetValue(projectPath, out path))
			{
				path = projectPath;
			}

			arguments.Append(" --startArgs=\"" + profileArgument + " " + Common.GetCommandLineStartArgs(path, commandLineArguments) + " \"");

			return arguments.ToString();
		}

		private void PromptUnknownDataWarning(int projectHandle, string projectPath, string profile)
		{
			string message = String.Empty;

			if (APEnvironment.Engine.OEMCustomization.HasValue("FileCommands", "UnknownDataWarningText"))
			{
				message = APEnvironment.Engine.OEMCustomization.GetStringValue("FileCommands", "UnknownDataWarningText");
			}
			else
			{
				message = string.Format(Strings.PromptLoad_UnknownDataWarning, Path.GetFileName(projectPath), profile, APEnvironment.ProfileName);
			}

			PromptResult result = APEnvironment.MessageService.Prompt(message, PromptChoice.YesNo, PromptResult.No, "UnknownDataWarning", Path.GetFileName(projectPath));
			// Any answer other than Yes closes the project, but only if its handle still refers to
			// an existing project.
			if (result != PromptResult.Yes && APEnvironment.ObjectMgr.ExistsProject(projectHandle))
			{
				APEnvironment.Engine.Projects.GetProjectByHandle(projectHandle).Close();
			}
		}

		// InspectionPromptContext belongs to the old and deprecated UI which is not used anymore
		public bool? ShowDialog(InspectionPromptContext context)
		{
			// Always returns null, whatever the context.
			return null;
		}

		// Flat method with wizard context
		public bool? ShowWizard(WizardContext context)
		{
			return this.ShowDialog(context, null);
		}

		// Flat method with installation & JSON files parsing context
		public bool? ShowWizard(WizardContext context, Data.ProjectInspectionData inspectionData)
		{
			return this.ShowDialog(context, inspectionData);
		}

		// Internal call of ui wizard for not changing apis
		private bool? ShowDialog(WizardContext context, Data.ProjectInspectionData inspectionData)
		{
			try
			{
				ProjectInspectionWizardDialog dialog = new ProjectInspectionWizardDialog();
				dialog.Initialize(context, inspectionData);
				return dialog.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK;
			}
			catch
			{
				return null;
			}
		}
	}
}
