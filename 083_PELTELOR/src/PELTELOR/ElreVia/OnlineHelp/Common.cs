/*
 * Decides where help content lives and which help client answers a request. Paths are built lazily
 * and cached: the culture-specific help folder comes first, and the root CHM, fallback CHM and URL
 * prefix derive from it; InvalidateCachedFolders clears them so they are rebuilt. GetHelpClient
 * prefers a web client when the options ask for it, probing the server once, and otherwise returns
 * an offline client, which may be null.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Threading;
using ELREVIA.OnlineHelp;
using _3S.ElreVia.OnlineHelp;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.OnlineHelp
{
	internal abstract class Common
	{
	    /// <summary>
	    /// major V3 version
	    /// </summary>
	    internal const int ELREVIA_MAJOR_VERSION = 3;

		/// <summary>
		/// Shared by the contents and additional help commands.
		/// </summary>
		internal static readonly Guid GUID_HELPCOMMANDCATEGORY = new Guid("{AB91AD5B-A221-457b-B0A7-04DEC62342CB}");

		/// <summary>
		/// Replaced by each GetWebHelpClient result; once it is null, later calls skip the web path
		/// for good.
		/// </summary>
		private static WebHelpClient s_webHelpClient;
		
		[DllImport("user32.dll", SetLastError = false)]
		public static extern bool SetForegroundWindow(nint hWnd);

		/// <summary>
		/// Set before the probe, so the probe runs at most once even when it fails.
		/// </summary>
		private static bool s_bIsInitialized = false;
		/// <summary>
		/// -1 marks that no help process is tracked.
		/// </summary>
		private static int s_nRemoteOnlineHelpProcessId = -1;
		internal static void OpenOldschoolHelpFolder(string stFolder)
		{
			// A tracked process gets focus instead of a second start; if it has exited,
			// GetProcessById throws and the id is cleared, so a new process starts below.
			if (s_nRemoteOnlineHelpProcessId != -1)
			{
				try
				{
					var handle = System.Diagnostics.Process.GetProcessById(s_nRemoteOnlineHelpProcessId).MainWindowHandle;
					SetForegroundWindow(handle);
					return;
				}
				catch
				{
					s_nRemoteOnlineHelpProcessId = -1;
				}
			}

			try
			{
				// Process.Start returns null when it starts no new process, and then nothing is
				// tracked.
				var help = System.Diagnostics.Process.Start(stFolder);
				if (help != null)
				{
					s_nRemoteOnlineHelpProcessId = help.Id;
				}
			}
			catch (Exception e)
			{
				string stMsg = string.Format(Properties.Resources.CannotStartOnlineHelp, e.Message);
				APEnvironment.MessageService.Error(stMsg, "CannotStartOnlineHelp", e.Message);
			}
		}

		internal static IHelpClient GetHelpClient(string[] urls, object context, CultureInfo activeCulture)
		{
			// DisableWebHelp is read only when the OEM key exists, and when true it bypasses the
			// web client entirely.
			if (APEnvironment.Engine.OEMCustomization.HasValue(OEM_CST_SECTION_ONLINEHELP, "DisableWebHelp") &&
			    APEnvironment.Engine.OEMCustomization.GetBoolValue(OEM_CST_SECTION_ONLINEHELP, "DisableWebHelp"))
			{
				return GetOfflineHelpClient();
			}

			if (OptionsHelper.OnlineHelpFirstTryWeb)
			{
				if (!s_bIsInitialized)
				{
					s_webHelpClient = CreateWebHelpClient();
				}
				if (s_webHelpClient != null)
				{
					s_webHelpClient = GetWebHelpClient(urls, context, activeCulture);
				}
				if (s_webHelpClient != null)
				{
					return s_webHelpClient;
				}
			}

			return GetOfflineHelpClient();
		}

		private static WebHelpClient CreateWebHelpClient()
		{
			s_bIsInitialized = true;
			var flag = false;
			HttpWebResponse httpWebResponse = null;
			
			try
			{
				var httpWebRequest = WebRequest.Create(OptionsHelper.OnlineHelpServer) as HttpWebRequest;
				httpWebRequest.Method = "HEAD";
				// Seconds to milliseconds: 5 becomes 5000.
				httpWebRequest.Timeout = WebHelpClient.OnlineTimeoutSeconds * 1000;
				httpWebResponse = httpWebRequest.GetResponse() as HttpWebResponse;
			}
			catch (WebException webException)
			{
				// A protocol error still means the server replied, so it counts as reachable; any
				// other failure, such as a timeout, returns null.
				if (webException.Status != WebExceptionStatus.ProtocolError)
				{
					return null;
				}
				flag = true;
			}
			catch (Exception e)
			{
				System.Diagnostics.Debug.WriteLine($"CreateWebHelpClient caught the following Exception: {e}");
				return null;
			}

			if (httpWebResponse != null)
			{
				switch (httpWebResponse.StatusCode)
				{
					// These statuses, 401 and 404 included, count as reachable; any other leaves
					// flag false and yields null.
					case HttpStatusCode.OK:
					case HttpStatusCode.MultipleChoices:
					case HttpStatusCode.MovedPermanently:
					case HttpStatusCode.Found:
					case HttpStatusCode.NotModified:
					case HttpStatusCode.TemporaryRedirect:
					case HttpStatusCode.Unauthorized:
					case HttpStatusCode.NotFound:
						flag = true;
						break;

					default:
						break;
				}
				// Closed only after the status code is read; a closed response no longer gives it.
				httpWebResponse.Close();
			}

			if (flag)
			{
				return new WebHelpClient();
			}
			return null;
		}

		/// <summary>
		/// Returns the cached client when the topic is available or, failing that, when the server
		/// is; without URLs and a context, only server availability decides. Assumes
		/// s_webHelpClient is not null.
		/// </summary>
		private static WebHelpClient GetWebHelpClient(string[] urls, object context, CultureInfo activeCulture)
		{
			if (urls != null && context != null)
			{
				if (s_webHelpClient.IsTopicAvailable(urls, activeCulture))
				{
					return s_webHelpClient;
				}
				if (!s_webHelpClient.IsAvailable)
				{
					return null;
				}
				return s_webHelpClient;
			}
			if (s_webHelpClient.IsAvailable)
			{
				return s_webHelpClient;
			}
			return null;
		}

		internal static IHelpClient GetOfflineHelpClient()
		{
			// Null when the offline client reports itself unavailable, so GetHelpClient can return
			// null too.
			IHelpClient helpClient = new OfflineHelpClient();
			if (!helpClient.IsAvailable)
			{
				return null;
			}
			return helpClient;
		}

		internal static void CannotNavigateOnlineHelp(string stReason)
		{
			string str = string.Format(Properties.Resources.CannotNavigateOnlineHelp, stReason);
			APEnvironment.MessageService.Error(str, "CannotNavigateOnlineHelp", stReason);
		}

		private static string s_stOnlineHelpFolder;
		private static CultureInfo s_onlineHelpCultureInfo;

		/// <summary>
		/// Walks the culture chain up to the invariant culture, taking the first existing subfolder
		/// of Online Help: for de-AT it tries de-AT, then de. If none exists, en is used without
		/// checking that its folder exists.
		/// </summary>
		internal static string GetOnlineHelpFolder(out CultureInfo onlineHelpCultureInfo)
		{
			if (s_stOnlineHelpFolder == null || s_onlineHelpCultureInfo == null)
			{
				string helpDirectoryPath = Path.Combine(ComponentManager.Singleton.RootFolder, "Online Help");
				for (CultureInfo cultureInfo = (OptionsHelper.OnlineHelpCulture
					?? Thread.CurrentThread.CurrentUICulture);
					!Equals(cultureInfo, CultureInfo.InvariantCulture);
					cultureInfo = cultureInfo.Parent)
				{
					string stPath = Path.Combine(helpDirectoryPath, cultureInfo.Name);
					if (Directory.Exists(stPath))
					{
						s_stOnlineHelpFolder = stPath;
						s_onlineHelpCultureInfo = cultureInfo;
						break;
					}
				}

				if (s_stOnlineHelpFolder == null)
				{
					s_stOnlineHelpFolder = Path.Combine(helpDirectoryPath, "en");
					s_onlineHelpCultureInfo = new CultureInfo("en");
				}
			}
			onlineHelpCultureInfo = s_onlineHelpCultureInfo;
			return s_stOnlineHelpFolder;
		}

		private static string s_stOnlineHelpUrlPrefix;
		internal static string OnlineHelpUrlPrefix
		{
			get
			{
				if (s_stOnlineHelpUrlPrefix == null)
				{
					// A folder ending in Online Help\en gives ms-its:…\Online Help\en\, which ends
					// in a backslash so a file name can follow.
					s_stOnlineHelpUrlPrefix = $"ms-its:{GetOnlineHelpFolder(out CultureInfo _)}\\";
				}
				return s_stOnlineHelpUrlPrefix;
			}
		}

		private static string s_stOnlineHelpRootChm;
		internal static string GetOnlineHelpRootChm(out CultureInfo onlineHelpCultureInfo)
		{

			if (s_stOnlineHelpRootChm == null || s_onlineHelpCultureInfo == null)
			{
				string chmName;

				if (APEnvironment.Engine.OEMCustomization.HasValue(OEM_CST_SECTION_ONLINEHELP, "ChmName"))
				{
					chmName = APEnvironment.Engine.OEMCustomization.GetStringValue(OEM_CST_SECTION_ONLINEHELP, "ChmName");
				}
				else
				{
					// Without an OEM ChmName, the product path component takes a .chm extension,
					// so Foo becomes Foo.chm, placed inside the culture help folder.
					chmName = Path.ChangeExtension(APEnvironment.Engine.OEMCustomization.ProductPathComponent, ".chm");
				}

				s_stOnlineHelpRootChm = Path.Combine(GetOnlineHelpFolder(out _), chmName);
			}
			onlineHelpCultureInfo = s_onlineHelpCultureInfo;
			return s_stOnlineHelpRootChm;
		}

		private static string s_stOnlineHelpFallbackRootChm;
		internal static string OnlineHelpFallbackRootChm
		{
			get
			{
				// Cached as an empty string when no FallbackChmName is configured, which
				// IsOldschoolHelpInFolder treats as no folder.
				if (s_stOnlineHelpFallbackRootChm == null)
				{
					string chmName = null;

					if (APEnvironment.Engine.OEMCustomization.HasValue(OEM_CST_SECTION_ONLINEHELP, "FallbackChmName"))
					{
						chmName = APEnvironment.Engine.OEMCustomization.GetStringValue(OEM_CST_SECTION_ONLINEHELP, "FallbackChmName");
					}

					if (chmName != null)
					{
						s_stOnlineHelpFallbackRootChm = Path.Combine(GetOnlineHelpFolder(out _), chmName);
					}
					else
					{
						s_stOnlineHelpFallbackRootChm = string.Empty;
					}
				}
				return s_stOnlineHelpFallbackRootChm;
			}
		}

		private static string s_stOnlineHelpExtensionFolder;
		internal static string OnlineHelpExtensionFolder
		{
			get
			{
				if (s_stOnlineHelpExtensionFolder == null)
				{
					s_stOnlineHelpExtensionFolder = Path.Combine(ComponentManager.Singleton.RootFolder, "Online Help",
						"Extensions", APEnvironment.ProfileName);
				}
				return s_stOnlineHelpExtensionFolder;
			}
		}

		internal const string OEM_CST_SECTION_ONLINEHELP = "OnlineHelp";
		internal const string OEM_CST_KEY_HINTTEXT_OFFLINEHELP = "HintTextOfflineHelp";
		internal const string OEM_CST_KEY_DOWNLOAD_LINK_OFFLINEHELP = "DownloadLinkOfflineHelp";

		internal static IOnlineHelpService CreateOnlineHelpService()
		{
			// The OEM value is cast to a Guid to pick the service; a value of another type throws
			// InvalidCastException.
			return APEnvironment.Engine.OEMCustomization.HasValue("Frame", "OnlineHelpService")
				? APEnvironment.CreateOnlineHelpService((Guid)APEnvironment.Engine.OEMCustomization.GetValue("Frame", "OnlineHelpService"))
				: new OnlineHelpService();
		}

		internal static void InvalidateCachedFolders()
		{
			// The culture, web client and process id stay; the culture is still rebuilt because a
			// null folder reruns the search in GetOnlineHelpFolder.
			s_stOnlineHelpFolder = null;
			s_stOnlineHelpUrlPrefix = null;
			s_stOnlineHelpRootChm = null;
			s_stOnlineHelpFallbackRootChm = null;
			s_stOnlineHelpExtensionFolder = null;
		}
	}
}
