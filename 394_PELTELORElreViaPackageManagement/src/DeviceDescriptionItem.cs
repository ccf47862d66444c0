/*
 * Package item for a device description file. Installing imports the file into the device
 * repository, and uninstalling removes the device by its identification. DeviceId is read lazily
 * from the extracted file, then reused by GetDataId, the target checksum and DeleteTarget. Both
 * checksums hash a directory. For the source, the file is imported into a temporary repository
 * source and the resulting directory is hashed. For the target, the matching directory in the
 * system device repository is hashed, or in the first source when there is no system repository.
 * GetDirectory builds both paths from the type, the escaped id and the escaped version.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Security;
using System.Security.Permissions;
using System.Text;

using PELTELOR.ElreVia.Utilities;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.PackageManagement
{
	[Serializable()]
	internal class DeviceDescriptionItem : AbstractFileBasedItem, IDeviceDescriptionItem
	{
		internal DeviceDescriptionItem(System.Xml.XmlElement element, Package package) : base(element, package)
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
				return ItemKind.DeviceDescription;
			}
		}

		public override string NativeKindText
		{
			get
			{
				return "Device description";
			}
		}

		public override System.Collections.Generic.IEnumerable<string> LocalizedKindTexts
		{
			get
			{
				return GetLocalizedKindTexts("DeviceDescriptionItem");
			}
		}

		public override string GetKindText()
		{
			return global::PELTELOR.ElreVia.PackageManagement.Properties.Resources.DeviceDescriptionItem;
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
			return "ELREVIA_Package_Designer.chm::/PD_DeviceDescription.htm";
		}
		#endregion

	#region IPackageEntity Members
		public override string GetDataId(IPackageInstallationContext context)
		{
			// Type is formatted with the invariant culture, so the data id does not depend on the
			// current locale.
			return string.Format("Type={0}; Id={1}; Version={2}",
				this.DeviceId.Type.ToString(CultureInfo.InvariantCulture),
				this.DeviceId.Id,
				this.DeviceId.Version);
		}

		public override string GetSourceChecksum(IPackageInstallationContext context)
		{
			// The directory checksum is calculated inside the using block, while the temporary
			// source created for this import is still open.
			using (TemporaryDeviceRepositorySource tmpSrc = new TemporaryDeviceRepositorySource())
			{
				IDeviceIdentification devId = APEnvironment.DeviceRepository.ImportDevice(this.Path.ExtractedLocalPath, tmpSrc, false);
				return Common.CalculateDirectoryChecksum(GetDirectory(tmpSrc, devId));
			}
		}

		public override string GetTargetChecksum(IPackageInstallationContext context)
		{
			IRepositorySource repos = Common.GetSystemDeviceRepository(APEnvironment.DeviceRepository.Sources);
			string stDir = null;
			if (repos != null)
				stDir = GetDirectory(repos, this.DeviceId);
			else
				stDir = GetDirectory(APEnvironment.DeviceRepository.Sources[0], this.DeviceId); // Fallback: one of the other repositories
			// stDir is null when GetDirectory receives a null source or a null device id.
			return Common.CalculateDirectoryChecksum(stDir);
		}

		/// <summary>
		/// Executes the installation, replacing files in local file system if existing.
		/// </summary>
          public override void CreateTarget(IPackageInstallationContext context, out bool bNeedRestart)
          {
              // Contexts that implement IPackageInstallationContext7 use the three-argument import
              // and register the device cache for rebuild. Older contexts use the two-argument
              // overload and register nothing.
              if (context is IPackageInstallationContext7) {
                  APEnvironment.DeviceRepository.ImportDevice(this.Path.ExtractedLocalPath, null, false);
                  ((IPackageInstallationContext7)context).AddCacheForRebuild(KindOfCaches.Device);
              } else {
                  APEnvironment.DeviceRepository.ImportDevice(this.Path.ExtractedLocalPath, null);
              }

              // RequiresRestart always returns false for device descriptions.
              bNeedRestart = RequiresRestart(context);
		}

		/// <summary>
		/// Executes the installation, replacing files in local file system if existing.
		/// </summary>
		public override void OverwriteTarget(IPackageInstallationContext context, out bool bNeedRestart)
		{
            // Overwriting is the same import as creating a new target.
            CreateTarget(context, out bNeedRestart);
		}

		/// <summary>
		/// Uninstalls this device description.
		/// </summary>
		/// <param name="context">The package installation context</param>
        public override void DeleteTarget(IPackageInstallationContext context, out bool bNeedRestart)
          {
              // When Common.KeepRepositories is set, uninstalling leaves the device in the
              // repository and reports no restart.
              if (Common.KeepRepositories)
              {
                  bNeedRestart = false;
                  return;
              }
              // Same split as in CreateTarget: only an IPackageInstallationContext7 gets the
              // device cache queued for rebuild.
              if (context is IPackageInstallationContext7) {
                  APEnvironment.DeviceRepository.RemoveDevice(this.DeviceId, null, false);
                  ((IPackageInstallationContext7)context).AddCacheForRebuild(KindOfCaches.Device);
              } else {
                  APEnvironment.DeviceRepository.RemoveDevice(this.DeviceId, null);
              }

              bNeedRestart = RequiresRestart(context);
          }

		/// <summary>
		/// Loaded from the extracted file on first read and cached afterwards. The setter can
		/// supply an identification so the file is never loaded.
		/// </summary>
		internal  IDeviceIdentification DeviceId
		{
			get
			{
				if (this._deviceId == null)
				{
					_deviceId = APEnvironment.DeviceRepository.LoadDevice(this.Path.ExtractedLocalPath).DeviceIdentification;
				}
				System.Diagnostics.Debug.Assert(_deviceId != null);
				return this._deviceId;
			}
			set
			{
				this._deviceId = value;
			}
		}

		#endregion

		/// <summary>
		/// Returns null if either argument is null. Otherwise the result is the repository's local
		/// base path, then the device type, then the escaped id, then the escaped version. For
		/// example, an id of "a/b" becomes the folder "a%2Fb".
		/// </summary>
		private static string GetDirectory(IRepositorySource source, IDeviceIdentification deviceId)
		{
			if (source == null)
			{
				return null;
			}
			if (deviceId == null)
			{
				return null;
			}

			string stBasePath = new Uri(source.LocationUrl).LocalPath;
			string stDeviceId = EscapeString(deviceId.Id);
			string stDeviceVersion = EscapeString(deviceId.Version);

			return LongPath.Combine(LongPath.Combine(LongPath.Combine(stBasePath, deviceId.Type.ToString()), stDeviceId), stDeviceVersion);
		}

		/// <summary>
		/// Percent-escapes a string for use as one folder name. ASCII letters, digits, '_', '-',
		/// '.' and space are kept as they are. Every other character becomes its UTF-8 bytes as
		/// uppercase %XX, so ':' gives "%3A" and 'ä' gives "%C3%A4". A null input returns null.
		/// </summary>
		private static string  EscapeString(string st)
		{
			if (st == null)
			{
				return null;
			}
			// A one-character buffer is reused for each character that needs escaping, which
			// avoids allocating a new array per character.
			char[] achSrc = new char[] { '\0' };
			// Twice the input length is only the starting capacity; the builder grows if
			// multi-byte escapes need more.
			StringBuilder sbDest = new StringBuilder(st.Length * 2);
			
			foreach (char ch in st)
			{
				// url excaping based on Uri.EscapeString and HttpUtils.UrlencodePortable
				if (
					((ch >= 'a') && (ch <= 'z'))
					|| ((ch >= 'A') && (ch <= 'Z'))
					|| ((ch >= '0') && (ch <= '9'))
					|| ("_-. ".IndexOf(ch) >= 0)	// UnreservedReserved = "_-."
				)
				{
					sbDest.Append(ch);
				}
				else
				{
					achSrc[0] = ch;
					byte[] abDest = System.Text.Encoding.UTF8.GetBytes(achSrc);
					for (int i = 0; i < abDest.Length; i++)
					{
						// Each byte yields three characters, e.g. byte 0xC3 becomes "%C3".
						sbDest.AppendFormat("%{0:X2}", abDest[i]);
					}
				}
			}

			return sbDest.ToString();
		}

		/// <summary>
		/// Device description installs never require elevation, a restart or option protection.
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

		#region member variables
		/// <summary>
		/// Cached result of DeviceId; null until it is first read or set.
		/// </summary>
		private IDeviceIdentification _deviceId;
		#endregion
	}
}
