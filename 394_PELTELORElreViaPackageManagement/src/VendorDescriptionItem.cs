/*
 * Package item for a vendor description file. It installs the file into the system device
 * repository and removes it by vendor id from the same repository. When no system repository is
 * found, it falls back to the first repository source. The vendor id is read once from the
 * extracted file and cached. The source checksum hashes the package file. The target checksum
 * hashes Additional\Vendors\<id>\vendor.xml under the same repository's local path.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;

using PELTELOR.ElreVia.Utilities;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.PackageManagement
{
	internal class VendorDescriptionItem : AbstractFileBasedItem, IVendorDescriptionItem
	{
		internal VendorDescriptionItem(System.Xml.XmlElement element, Package package) : base(element, package)
		{
		}

		protected override void CheckAllowedElements(System.Xml.XmlElement element)
		{
			XmlHelper.CheckAllowedElementsNoAttributes(element, "Path", "Annotation");
		}

	#region IItem Members

		public override ItemKind Kind
		{
			get
			{
				return ItemKind.VendorDescription;
			}
		}

		public override string NativeKindText
		{
			get
			{
				return "Vendor description";
			}
		}

		public override System.Collections.Generic.IEnumerable<string> LocalizedKindTexts
		{
			get
			{
				return GetLocalizedKindTexts("VendorDescriptionItem");
			}
		}

		public override string GetKindText()
		{
			return global::PELTELOR.ElreVia.PackageManagement.Properties.Resources.VendorDescriptionItem;
		}

	#endregion

	#region IHasAssociatedOnlineHelpTopic Members

		public string GetOnlineHelpKeyword()
		{
			return null;
		}

		/// <summary>
		/// Gets the online help URL.
		/// </summary>
		/// <returns></returns>
		public string GetOnlineHelpUrl()
		{
			return "ELREVIA_Package_Designer.chm::/PD_VendorDescription.htm";
		}
		#endregion

	#region IPackageEntity Members
		public override string GetDataId(IPackageInstallationContext context)
		{
			// The id is written as an invariant-culture decimal, so the data id does not depend on
			// the locale.
			return this.VendorId.ToString(CultureInfo.InvariantCulture);
		}

		public override string GetSourceChecksum(IPackageInstallationContext context)
		{
			return Common.CalculateFileChecksum(this.Path.ExtractedLocalPath);
		}

		public override string GetTargetChecksum(IPackageInstallationContext context)
		{
			// GetVendorPath picks the same repository as CreateTarget and DeleteTarget, so the
			// checksum looks where the file was imported.
			return Common.CalculateFileChecksum(GetVendorPath(VendorId));
		}

		/// <summary>
		/// Executes the installation, replacing files in local file system if existing.
		/// </summary>
		public override void CreateTarget(IPackageInstallationContext context, out bool bNeedRestart)
		{
			// The system device repository is preferred; otherwise the first entry of Sources is
			// used.
			IRepositorySource repos = Common.GetSystemDeviceRepository(APEnvironment.DeviceRepository.Sources);
			if (repos != null)
				APEnvironment.DeviceRepository.ImportVendorDescription(this.Path.ExtractedLocalPath, repos);
			else
				APEnvironment.DeviceRepository.ImportVendorDescription(this.Path.ExtractedLocalPath, APEnvironment.DeviceRepository.Sources[0]);	// Fallback: one of the other repositories

			// RequiresRestart always returns false for vendor descriptions.
			bNeedRestart = RequiresRestart(context);
		}

		/// <summary>
		/// Executes the installation, replacing files in local file system if existing.
		/// </summary>
		public override void OverwriteTarget(IPackageInstallationContext context, out bool bNeedRestart)
		{
            CreateTarget(context, out bNeedRestart);
		}

		/// <summary>
		/// Uninstalls this vendor description
		/// </summary>
		/// <param name="context">The package installation context</param>
		public override void DeleteTarget(IPackageInstallationContext context, out bool bNeedRestart)
		{
			// Removal uses the same repository choice as CreateTarget. Unlike the device and
			// library items, it does not check Common.KeepRepositories.
			IRepositorySource repos = Common.GetSystemDeviceRepository(APEnvironment.DeviceRepository.Sources);
			if (repos != null)
				APEnvironment.DeviceRepository.RemoveVendorDescription(VendorId, repos);
			else
				APEnvironment.DeviceRepository.RemoveVendorDescription(VendorId, APEnvironment.DeviceRepository.Sources[0]);	// Fallback: one of the other repositories
			bNeedRestart = RequiresRestart(context);
		}

		/// <summary>
		/// A nullable int is used so HasValue separates "not loaded yet" from any loaded id,
		/// including 0.
		/// </summary>
		private int VendorId
		{
			get
			{
				if (!this._nnVendorId.HasValue)
				{
					this._nnVendorId = APEnvironment.DeviceRepository.LoadVendorDescription(this.Path.ExtractedLocalPath).VendorId;
				}
				System.Diagnostics.Debug.Assert(this._nnVendorId.HasValue);
				return this._nnVendorId.Value;
			}
		}

		private string GetVendorPath(int nVendorId)
		{
			IRepositorySource repos = Common.GetSystemDeviceRepository(APEnvironment.DeviceRepository.Sources);
			string stBasePath;
			if (repos != null)
				stBasePath = new Uri(repos.LocationUrl).LocalPath;
			else
				stBasePath = new Uri(APEnvironment.DeviceRepository.Sources[0].LocationUrl).LocalPath;	// Fallback: one of the other repositories
			// Example: a base path of <base> and vendor id 42 give
			// <base>\Additional\Vendors\42\vendor.xml.
			string stPath = LongPath.Combine(LongPath.Combine(LongPath.Combine(LongPath.Combine(
				stBasePath
				, "Additional"
				), "Vendors"), nVendorId.ToString(CultureInfo.InvariantCulture)), "vendor.xml");
			return stPath;
		}

		/// <summary>
		/// Vendor description installs never require elevation, a restart or option protection.
		/// </summary>
		public override bool RequiresElevation(IPackageInstallationContext context)
		{
			return false;
		}

		public override bool RequiresRestart(IPackageInstallationContext context)
		{
			return false;
		}
		protected override bool NeedOptionProtection(IPackageInstallationContext context)
		{
			return false;
		}

		#endregion

		#region member variables
		/// <summary>
		/// Cached vendor id; empty until VendorId is first read.
		/// </summary>
		int? _nnVendorId;
		#endregion
	}
}
