/*
 * Package item for an HTML5 control in the visualization element repository, keyed by repository,
 * company, name and version. Beyond the base elements, it reads the required Company and Version
 * elements, storing the company in an auto-property and the version as raw text. Create and
 * overwrite both install from the extracted directory, delete uninstalls by the same key, and each
 * reports that a restart is needed. The target checksum hashes the repository's directory for that
 * key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using PELTELOR.ElreVia.PackageManagement;
using _3S.ElreVia.PackageManagement;

namespace PELTELOR.ElreVia.VisualElemRepository
{
	internal class VisualizationHtml5ControlItem : AbstractVisualizationItem, PELTELOR.ElreVia.Core.OnlineHelp.IHasAssociatedOnlineHelpTopic
	{
		private string _stVersion = string.Empty;

		/// <summary>
		/// Company and Version must be included in names, since the base constructor rejects any
		/// child element not listed there.
		/// </summary>
		internal VisualizationHtml5ControlItem(System.Xml.XmlElement element, _3S.ElreVia.PackageManagement.IPackage4 package, _3S.ElreVia.PackageManagement.IPackageManagerExtensionHelper helper, string[] names) : base(element, package, helper, names)
		{
			if (element == null)
				throw new ArgumentNullException("element");
			XmlElement elementCompany = XmlHelper.GetRequiredSingleElement(element, "Company");
			// Company is a publicly settable property, so a later assignment changes which
			// directory the install, uninstall and checksum calls address.
			Company = elementCompany.InnerText;
			XmlElement elementVersion = XmlHelper.GetRequiredSingleElement(element, "Version");
			_stVersion = elementVersion.InnerText;
		}

		#region IPackageEntity

		public override ItemKind Kind
		{
			get { return ItemKind.VisualizationElement; }
		}

		#endregion

		#region IItem

		public override string NativeKindText
		{
			get { return "Visualization html5 control"; }
		}

		public override IEnumerable<string> LocalizedKindTexts
		{
			get { return _helper.EnumerateSupportedCultures().Select(culture => Strings.ResourceManager.GetString("VisualizationHtml5ControlItem", culture)); }
		}

		public override string GetKindText()
		{
			return Strings.VisualizationHtml5ControlItem;
		}

		#endregion

		#region IVisualizationElementId

		public string Company { get; set; }

		public Version Version
		{
			// Parsed on each read. Text that Version.TryParse rejects yields null, while the raw
			// _stVersion text is still what reaches the repository calls.
			get { Version ver; Version.TryParse(_stVersion, out ver); return ver; }
			set { _stVersion = value != null ? value.ToString() : null; }
		}
		#endregion

		public string GetOnlineHelpKeyword()
		{
			return null;
		}

		public string GetOnlineHelpUrl()
		{
			return "ELREVIA_Package_Designer.chm::/PD_VisualizationHtml5Control.htm";
		}

		#region IItem

		public override string GetTargetChecksum(IPackageInstallationContext context)
		{
			return _helper.CalculateDirectoryChecksum(APEnvironment.VisualElementRepository.GetHtml5ControlDirectory(_stRepository, Company, _stName, _stVersion));
		}

		public override void CreateTarget(IPackageInstallationContext context, out bool bNeedRestart)
		{
			// Throws DirectoryNotFoundException via ExtractedLocalPath when the extracted
			// directory is missing, before anything is installed.
			APEnvironment.VisualElementRepository.InstallHtml5ControlFromPackage(_stRepository, Company, _stName, _stVersion, this.ExtractedLocalPath);
			bNeedRestart = true;
		}

		public override void OverwriteTarget(IPackageInstallationContext context, out bool bNeedRestart)
		{
			CreateTarget(context, out bNeedRestart);
		}

		public override void DeleteTarget(IPackageInstallationContext context, out bool bNeedRestart)
		{
			APEnvironment.VisualElementRepository.UninstallHtml5ControlFromPackage(_stRepository, Company, _stName, _stVersion);
			bNeedRestart = true;
		}

		private string DisplayName
		{
			// Example: name Btn, version 2.1, company X and repository Std give "Btn, 2.1
			// (X)(Std)"; GetDataId keeps the base form Btn(Std).
			get { return _stName + ", " + _stVersion + " (" + Company + ")(" + _stRepository + ")"; }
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
