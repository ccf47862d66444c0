/*
 * Declares the UI side of the installer integration: prompting before a project opens, building
 * the message about missing types, and showing a dialog or wizard from a context object. The two
 * delegates let the UI ask its caller for the arguments to start with, either for a chosen
 * installation or for a regular start. Later interfaces add overloads that pass command-line
 * arguments, an AddOnVersionSelector or ProjectInspectionData.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace ELREVIA.InstallerIntegration
{
	[ReleasedDelegate]
	public delegate string CreateInstallationStartArgsCallback(IInstallation installation);
	[ReleasedDelegate]
	public delegate string CreateRegularStartArgsCallback();

	[ReleasedInterface]
	public interface IInstallerUIService
	{
		bool? PromptOpenProject(int projectHandle, string projectPath, string profile);
		string GetPromptMessage(IEnumerable<GuidAndVersion> missingTypeGuids, int projectHandle, string profile);
	}
	[ReleasedInterface]
	public interface IInstallerUIService2 : IInstallerUIService
	{
		bool? ShowDialog(InspectionPromptContext context);
	}
	[ReleasedInterface]
	public interface IInstallerUIService3 : IInstallerUIService2, IInstallerUIService
	{
		bool? PromptOpenProject(int projectHandle, string projectPath, string profile, params string[] commandLineArguments);
		bool? PromptOpenProject(int projectHandle, string projectPath, string profile, AddOnVersionSelector addOnVersionSelector, params string[] commandLineArguments);
	}
	[ReleasedInterface]
	public interface IInstallerUIService4 : IInstallerUIService3, IInstallerUIService2, IInstallerUIService
	{
		bool? ShowWizard(WizardContext context);
	}
	[ReleasedInterface]
	public interface IInstallerUIService5 : IInstallerUIService4, IInstallerUIService3, IInstallerUIService2, IInstallerUIService
	{
		bool? ShowWizard(WizardContext context, ELREVIA.InstallerIntegration.Data.ProjectInspectionData inspectionData);
	}
}
