/*
 * Carries the inputs for IInstallerUIService4.ShowWizard: the profile and its version, the
 * project's types and versions, and which type GUIDs are missing. It also holds a flag for each
 * profile plugin, the start-argument callbacks, a version selector and an optional project handle.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace ELREVIA.InstallerIntegration
{
	[ReleasedClass]
	public class WizardContext
	{
		public string ProfileName { get; set; }
		public Profile Profile { get; set; }
		public Version ProfileVersion { get; set; }
		public IEnumerable<GuidAndVersion> AllProjectTypesAndVersions { get; set; }
		public IEnumerable<Guid> MissingTypeGuids { get; set; }
		public IDictionary<GuidAndVersion, bool> ProfilePlugins { get; set; }
		public CreateInstallationStartArgsCallback CreateInstallationStartArgsCallback { get; set; }
		public CreateRegularStartArgsCallback CreateRegularStartArgsCallback { get; set; }
		public string InstallationName { get; set; }
		public IEnumerable<GuidAndVersion> All { get; set; }
		public AddOnVersionSelector VersionSelector { get; set; }
		public int? ProjectHandle { get; set; }
	}
}
