/*
 * Reads and writes device repository settings in the option storage, under one subkey inside three
 * roots. User options of the current version hold the dialog placement, the vendor selection and
 * the download server lists. User options of the last version hold the repository list, and
 * machine options hold the download defaults. Each access reopens the subkey through CreateSubKey,
 * so nothing is cached between calls. When HasValue reports no value of the expected type, the
 * getters return defaults. DeviceRepositoryExportableOption names that same subkey under the
 * last-version root.
 */
using System;
using System.Collections;
using Microsoft.Win32;
using System.Drawing;
using System.ComponentModel;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.DeviceRepository
{
	internal static class OptionsHelper
	{
		const string SELECTED_VENDOR = "SelectedVendor";
		const string DEVICE_REPOSITORY_DIALOG_WINDOW_LOCATION = "DeviceRepositoryDialogWindowLocation";
		const string DEVICE_REPOSITORY_DIALOG_WINDOW_SIZE = "DeviceRepositoryDialogWindowSize";

		internal const string SUB_KEY = "{A7749CBB-5959-468e-90E4-DA809585CDE3}";

		/// <summary>
		/// Point and Size are stored as invariant-culture strings so they read back the same under
		/// any user culture.
		/// </summary>
		private static readonly TypeConverter POINT_CONVERTER = TypeDescriptor.GetConverter(typeof(Point));
		private static readonly TypeConverter SIZE_CONVERTER = TypeDescriptor.GetConverter(typeof(Size));

		const string DEVICE_DOWNLOAD_NOT_SUPPORTED = "DeviceDownloadNotSupported";
		const string DEVICE_DOWNLOAD_DEFAULT_SERVER = "DeviceDownloadDefaultServer";
		const string DEVICE_DOWNLOAD_SERVERS = "DeviceDownloadServers";

		const string DEVICE_DOWNLOAD_DISABLED_SERVERS = "DeviceDownloadDisabledServers";

		internal static string SelectedVendor
		{
			get
			{
				if (OptionKey.HasValue(SELECTED_VENDOR, typeof(string)))
					return (string)OptionKey[SELECTED_VENDOR];
				else
					return null;
			}
			set
			{
				OptionKey[SELECTED_VENDOR] = value;
			}
		}

		internal static Point DeviceRepositoryDialogWindowLocation
		{
			get
			{
				if (OptionKey.HasValue(DEVICE_REPOSITORY_DIALOG_WINDOW_LOCATION, typeof(string)))
					return (Point)POINT_CONVERTER.ConvertFromInvariantString((string)OptionKey[DEVICE_REPOSITORY_DIALOG_WINDOW_LOCATION]);
				else
					return Point.Empty;
			}
			set
			{
				OptionKey[DEVICE_REPOSITORY_DIALOG_WINDOW_LOCATION] = POINT_CONVERTER.ConvertToInvariantString(value);
			}
		}

		internal static Size DeviceRepositoryDialogWindowSize
		{
			get
			{
				if (OptionKey.HasValue(DEVICE_REPOSITORY_DIALOG_WINDOW_SIZE, typeof(string)))
					return (Size)SIZE_CONVERTER.ConvertFromInvariantString((string)OptionKey[DEVICE_REPOSITORY_DIALOG_WINDOW_SIZE]);
				else
					return new Size(640,480);
			}
			set
			{
				OptionKey[DEVICE_REPOSITORY_DIALOG_WINDOW_SIZE] = SIZE_CONVERTER.ConvertToInvariantString(value);
			}
		}

		public static bool DeviceDownloadNotSupported
		{
			get
			{
				// True only when the machine root holds a bool that is set to true.
				return MachineOptionKey.HasValue(DEVICE_DOWNLOAD_NOT_SUPPORTED, typeof(bool)) && (bool)MachineOptionKey[DEVICE_DOWNLOAD_NOT_SUPPORTED];
			}
		}

		public static string DeviceDownloadDefaultServer
		{
			get
			{
				if (MachineOptionKey.HasValue(DEVICE_DOWNLOAD_DEFAULT_SERVER, typeof(string)))
					return (string)MachineOptionKey[DEVICE_DOWNLOAD_DEFAULT_SERVER];
				else
					return "https://devicestore.example/DeviceDownloads/";
			}
		}

		public static ArrayList DevicesDownloadServers
		{
			get
			{
				if (OptionKey.HasValue(DEVICE_DOWNLOAD_SERVERS, typeof(ArrayList)))
					return (ArrayList)OptionKey[DEVICE_DOWNLOAD_SERVERS];
				else
				{
					// Without a stored list, the result is built from DeviceDownloadDefaultServer,
					// which is the machine value or the built-in fallback; a blank default gives
					// an empty list.
					ArrayList arServer = new ArrayList();
					string defaultServer = DeviceDownloadDefaultServer;
					if (string.IsNullOrWhiteSpace(defaultServer) == false)
						arServer.Add(defaultServer);
					return arServer;
				}
			}
			set
			{
				OptionKey[DEVICE_DOWNLOAD_SERVERS] = value;
			}
		}

		public static ArrayList DevicesDownloadDisabledServers
		{
			get
			{
				if (OptionKey.HasValue(DEVICE_DOWNLOAD_DISABLED_SERVERS, typeof(ArrayList)))
					return (ArrayList)OptionKey[DEVICE_DOWNLOAD_DISABLED_SERVERS];
				else
					return new ArrayList();
			}
			set
			{
				OptionKey[DEVICE_DOWNLOAD_DISABLED_SERVERS] = value;
			}
		}

		#region Key definition
		static IOptionKey OptionKey
		{
			get
			{
				// This is the current-version user root; Repositories uses the last-version root
				// instead.
				return APEnvironment.OptionStorage.GetRootKey(OptionRoot.UserKeyCurrentVersion).CreateSubKey(SUB_KEY);
			}
		}
		#endregion

		#region Repositories

		private const string REPOSITORIES = "DeviceRepositories";

		public static LList<IRepositorySource> Repositories
		{
			get
			{
				if (OptionKeyRoot.HasValue(REPOSITORIES, typeof(ArrayList)))
				{
					// Each stored repository is a nested ArrayList of strings: name, location URL,
					// Internal and, when it was written for an IRepositorySource2, Enabled.
					ArrayList repositories = (ArrayList)OptionKeyRoot[REPOSITORIES];
					LList<IRepositorySource> res = new LList<IRepositorySource>();
					foreach (ArrayList rep in repositories)
					{
						// Entries with fewer than three items are dropped. A value that does not
						// parse as a bool reads as false, so [name, url, "True", "x"] gives an
						// internal but disabled source.
						if (rep.Count >= 3)
						{
							bool bInternalRepository;
							Boolean.TryParse(rep[2].ToString(), out bInternalRepository);
							RepositorySource source = new RepositorySource(rep[0].ToString(), rep[1].ToString(), bInternalRepository);
							// With only three items, Enabled keeps whatever RepositorySource sets
							// by default.
							if (rep.Count > 3)
							{
								bool enabled;
								Boolean.TryParse(rep[3].ToString(), out enabled);
								source.Enabled = enabled;
							}
							res.Add(source);
						}
					}
					return res;
				}
				else
					return new LList<IRepositorySource>();
			}
			set
			{
				// The whole list is rewritten, so sources left out of value are removed from
				// storage.
				ArrayList repositories = new ArrayList();
				foreach (IRepositorySource rep in value)
				{
					ArrayList repository = new ArrayList();
					repository.Add(rep.RepositoryName);
					repository.Add(rep.LocationUrl);
					repository.Add(rep.Internal.ToString());
					if (rep is IRepositorySource2)
					{
						repository.Add(((IRepositorySource2)rep).Enabled.ToString());
					}
					repositories.Add(repository);
				}
				OptionKeyRoot[REPOSITORIES] = repositories;
			}
		}
		#endregion

		private static IOptionKey OptionKeyRoot
		{
			get
			{
				return APEnvironment.OptionStorage.GetRootKey(OptionRoot.UserKeyLastVersion).CreateSubKey(SUB_KEY);
			}
		}

		private static IOptionKey MachineOptionKey
		{
			get
			{
				return APEnvironment.OptionStorage.GetRootKey(OptionRoot.Machine).CreateSubKey(SUB_KEY);
			}
		}
	}

	[PELTELOR.ElreVia.Core.Components.TypeGuid("{6D55BBDB-9CBB-43A4-AFBB-9A5023230488}")]
	public class DeviceRepositoryExportableOption : IExportableOption
	{
		#region IExportableOption Member

		/// <summary>
		/// Path and Root point at the key that OptionKeyRoot opens, which holds the repository
		/// list.
		/// </summary>
		private readonly static string[] PATH = { OptionsHelper.SUB_KEY };
		public string Name
		{
			get
			{
				return Strings.ExportableOption_Name;
			}
		}

		public System.Collections.Generic.IEnumerable<string> Path
		{
			get
			{
				return PATH;
			}
		}

		public OptionRoot Root
		{
			get
			{
				return OptionRoot.UserKeyLastVersion;
			}
		}

		#endregion
	}
}
