/*
 * Package item for a visualization extension, identified by repository, company, name and version.
 * The base constructor reads Repository, Name and Path, and this constructor adds the required
 * Company and Version elements as raw text. Create and overwrite make the same install call,
 * delete makes the matching uninstall call, and all three report that a restart is needed. Each of
 * these calls passes those four strings to the visual element repository. The target checksum
 * hashes the directory the repository returns for the same four strings.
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
	internal class VisualizationExtensionItem : AbstractVisualizationItem, PELTELOR.ElreVia.Core.OnlineHelp.IHasAssociatedOnlineHelpTopic
	{
		private string _stCompany = string.Empty;
		private string _stVersion = string.Empty;

		/// <summary>
		/// Company and Version must also be in names, or the base constructor's allowed-element
		/// check rejects them before they are read here.
		/// </summary>
		internal VisualizationExtensionItem(System.Xml.XmlElement element, _3S.ElreVia.PackageManagement.IPackage4 package, IPackageManagerExtensionHelper helper, string[] names) : base(element, package, helper, names)
		{
			if (element == null)
				throw new ArgumentNullException("element");

			XmlElement elementCompany = XmlHelper.GetRequiredSingleElement(element, "Company");
			_stCompany = elementCompany.InnerText;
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
			get { return "Visualization extension"; }
		}

		public override IEnumerable<string> LocalizedKindTexts
		{
			get { return _helper.EnumerateSupportedCultures().Select(culture => Strings.ResourceManager.GetString("VisualizationExtensionItem", culture)); }
		}

		public override string GetKindText()
		{
			return Strings.VisualizationExtensionItem;
		}

		#endregion

		#region IVisualizationElementId

		public string Company
		{
			get { return _stCompany; }
			set { _stCompany = value; }
		}

		/// <summary>
		/// Parsed on each read. Text that Version.TryParse rejects, such as 1.2beta, yields null,
		/// while the raw text is still what the repository calls and the display name use.
		/// </summary>
		public Version Version
		{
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
			return "ELREVIA_Package_Designer.chm::/PD_VisualizationExtension.htm";
		}

		#region IItem

		public override string GetTargetChecksum(IPackageInstallationContext context)
		{
			return _helper.CalculateDirectoryChecksum(APEnvironment.VisualElementRepository.GetExtensionDirectory(_stRepository, _stCompany, _stName, _stVersion));
		}

		/// <summary>
		/// Installs from ExtractedLocalPath, so this throws DirectoryNotFoundException if the
		/// extracted directory is gone. bNeedRestart is set only after the install returns.
		/// </summary>
		public override void CreateTarget(IPackageInstallationContext context, out bool bNeedRestart)
		{
			APEnvironment.VisualElementRepository.InstallExtensionFromPackage(_stRepository, _stCompany, _stName, _stVersion, this.ExtractedLocalPath);
			bNeedRestart = true;
		}

		public override void OverwriteTarget(IPackageInstallationContext context, out bool bNeedRestart)
		{
			CreateTarget(context, out bNeedRestart);
		}

		public override void DeleteTarget(IPackageInstallationContext context, out bool bNeedRestart)
		{
			APEnvironment.VisualElementRepository.UninstallExtensionFromPackage(_stRepository, _stCompany, _stName, _stVersion);
			bNeedRestart = true;
		}

		private string DisplayName
		{
			get { return _stName + ", " + _stVersion + " (" + _stCompany + ")(" + _stRepository + ")"; }
		}

		/// <summary>
		/// Only the data text uses this longer form; GetDataId still returns the base class's
		/// name(repository) form.
		/// </summary>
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
