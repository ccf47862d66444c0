using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using PELTELOR.ElreVia.PackageManagement;
using _3S.ElreVia.PackageManagement;

namespace PELTELOR.ElreVia.VisualElemRepository
{
	/// <summary>
	/// Package item for a visualization profile, identified only by repository and name. It reads
	/// no elements beyond the base ones, so names must allow at least Repository, Name and Path;
	/// any further allowed elements are accepted but ignored. Create and overwrite install from the
	/// extracted directory, delete uninstalls, and each reports that a restart is needed. The
	/// target checksum hashes the profile directory the repository returns for that repository and
	/// name.
	/// </summary>
	internal class VisualizationProfileItem : AbstractVisualizationItem, PELTELOR.ElreVia.Core.OnlineHelp.IHasAssociatedOnlineHelpTopic
	{
		internal VisualizationProfileItem(System.Xml.XmlElement element, _3S.ElreVia.PackageManagement.IPackage4 package, IPackageManagerExtensionHelper helper, string[] names) : base(element, package, helper, names)
		{
			if (element == null)
				throw new ArgumentNullException("element");
		}

		#region IPackageEntity

		public override ItemKind Kind
		{
			get { return _3S.ElreVia.PackageManagement.ItemKind.VisualizationElement; }
		}

		#endregion

		#region IItem

		public override string NativeKindText
		{
			get { return "Visualization profile"; }
		}

		public override IEnumerable<string> LocalizedKindTexts
		{
			get { return _helper.EnumerateSupportedCultures().Select(culture => Strings.ResourceManager.GetString("VisualizationProfileItem", culture)); }
		}

		public override string GetKindText()
		{
			return Strings.VisualizationProfileItem;
		}

		#endregion

		public string GetOnlineHelpKeyword()
		{
			return null;
		}

		public string GetOnlineHelpUrl()
		{
			return "ELREVIA_Package_Designer.chm::/PD_VisualizationProfile.htm";
		}

		#region IItem

		public override string GetTargetChecksum(IPackageInstallationContext context)
		{
			// Uses only repository and name, so two profiles with equal names in the same
			// repository resolve to one directory.
			return _helper.CalculateDirectoryChecksum(APEnvironment.VisualElementRepository.GetProfileDirectory(_stRepository, _stName));
		}

		public override void CreateTarget(IPackageInstallationContext context, out bool bNeedRestart)
		{
			// Throws DirectoryNotFoundException via ExtractedLocalPath if the extracted directory
			// is missing; the restart flag is set only after the install returns.
			APEnvironment.VisualElementRepository.InstallProfileFromPackage(_stRepository, _stName, this.ExtractedLocalPath);
			bNeedRestart = true;
		}

		public override void OverwriteTarget(IPackageInstallationContext context, out bool bNeedRestart)
		{
			CreateTarget(context, out bNeedRestart);
		}

		public override void DeleteTarget(IPackageInstallationContext context, out bool bNeedRestart)
		{
			APEnvironment.VisualElementRepository.UninstallProfileFromPackage(_stRepository, _stName);
			bNeedRestart = true;
		}

		private string DisplayName
		{
			// Example: name Dark and repository Std give "Dark (Std)", with a space the base form
			// Dark(Std) used by GetDataId lacks.
			get { return _stName + " (" + _stRepository + ")"; }
		}

		public override string GetDataText()
		{
			return DisplayName;
		}

		public override bool RequiresElevation(IPackageInstallationContext context)
		{
			return false;
		}

		protected override bool NeedOptionProtection(IPackageInstallationContext context)
		{
			return false;
		}

		#endregion
	}
}
