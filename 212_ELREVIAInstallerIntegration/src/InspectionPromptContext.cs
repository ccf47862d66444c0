/*
 * Bundles what a prompt dialog needs about an inspected project: missing plugins and add-ons,
 * optional add-ons, candidate installations and the profile. It also holds two callbacks that
 * build start arguments. It only carries data, set by the caller and handed to
 * IInstallerUIService2.ShowDialog.
 */
using PELTELOR.ElreVia.Core.Objects;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace ELREVIA.InstallerIntegration
{
	[ReleasedClass]
	public class InspectionPromptContext
	{
		public IEnumerable<GuidAndVersion> MissingPlugins { get; set; }
		public IEnumerable<IAddOnInformation> MissingAddOns { get; set; }
		public IEnumerable<IAddOnInformation> OptionalAddOns { get; set; }
		public IEnumerable<IInstallation> InstallationCandidates { get; set; }
		public string InstallationName { get; set; }
		public IEnumerable<GuidAndVersion> All { get; set; }
		public IDictionary<GuidAndVersion, IAddOnInformation> AllPluginsToAddOn { get; set; }
		public string ProfileName { get; set; }
		public CreateInstallationStartArgsCallback CreateInstallationStartArgsCallback { get; set; }
		public bool CanCreateInstallation { get; set; }
		public CreateRegularStartArgsCallback CreateRegularStartArgsCallback { get; set; }
		public Profile Profile { get; set; }
	}
}
