/*
 * Collects installation and usage data and posts it as JSON to a usage analysis server. Common
 * builds storage paths per instance and profile, and APEnvironment resolves engine services
 * through an injected DependencyBag on first access. Once all system instances are available and
 * several conditions pass, UsageAnalysis waits for the UI to be ready. It then loads or creates a
 * stored installation id, asking PromptUser subscribers for consent. Finally it either posts one
 * discreet message or starts an ExecutionSessionTracker and collects and sends data on a
 * background worker.
 */
using System;
using System.Globalization;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using ELREVIA.Engine;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Management;
using System.Net;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Forms;
using Newtonsoft.Json;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.PackageManagement;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.UsageAnalysis
{
	static class Common
	{
		/// <summary>
		/// construct file/folder path with the following semantic:
		/// <common app data directory>\<base dir>\<sub folder>\<<instance name>-<root folder hashcode>-<profile hashcode>>
		/// </summary>
		internal static string GetSpecialFilePath(string baseDirRootFolder, string subFolder)
		{
			try
			{
				// base folder is <common app data directory>\<base dir>\<sub folder>
				string profileCommonPath = Path.Combine(APEnvironment.SandboxService.CommonAppDataPath, baseDirRootFolder, subFolder);
				
				// appendix is <instance name>-<root folder hashcode>-<profile hashcode>
				string rootFolder = ComponentManager.Singleton.RootFolder;
				// Path.GetDirectoryName returns null for a drive root, so the literal (root) is
				// used in that case.
				string parentDirOfRootFolder = Path.GetDirectoryName(rootFolder) ?? "(root)";
				string onlyName = Path.GetFileName(rootFolder); // instanceName in Application Data folder
				onlyName = onlyName ?? "(root)";
				
				// Lower-casing and turning forward slashes into backslashes make different
				// spellings of the same parent folder hash alike. For example, root folder
				// C:\Apps\Inst1 under profile P gives the final segment "Inst1-<hex hash of
				// c:\apps>-<hex hash of P>".
				string projectPathId = parentDirOfRootFolder.ToLowerInvariant().Replace('/', '\\');
				string instanceId =onlyName;
				string was = $"{instanceId}-{projectPathId.GetHashCode().ToString("X", CultureInfo.InvariantCulture)}-{APEnvironment.ProfileName.GetHashCode().ToString("X", CultureInfo.InvariantCulture)}";
				
				return Path.Combine(profileCommonPath, was);
			}
			catch
			{
				// Any failure yields null, which callers must handle; Directory.Exists(null), for
				// instance, returns false.
				return null;
			}
		}
	}
	
	static class APEnvironment
	{
		static APEnvironment()
		{
			// The bag, and with it dependency injection, is built on the first use of any
			// APEnvironment member rather than when the class loads.
			s_bag = new Lazy<DependencyBag>(() =>
			{
				return new DependencyBag();
			});
		}
		
		static Lazy<DependencyBag> s_bag;
		
		public static Profile Profile { get { return s_bag.Value.ProfileInformation.Profile; } }
		public static string ProfileName { get { return s_bag.Value.ProfileInformation.ProfileName; } }
		public static _3S.ElreVia.PackageManagement.IPackageEngine PackageEngineOrNull { get { return s_bag.Value.PackageEngineProvider.Value; } }
		public static IEngine3 Engine { get { return s_bag.Value.EngineProvider.Value; } }
		public static Core.Objects.IObjectManager ObjectMgr { get { return s_bag.Value.ObjectMgrProvider.Value; } }
		public static Core.OnlineHelp.IOnlineHelpService CreateOnlineHelpService(Guid typeGuid) { return s_bag.Value.AnyOnlineHelpServiceProvider.Create(typeGuid); }
		public static ISandboxService SandboxService { get { return s_bag.Value.SandboxServiceProvider.Value; } }
	}
	/// <summary>
	/// The constructor asks the component model to fill the attributed properties below. Optional =
	/// true on the package engine provider lets that dependency be absent.
	/// </summary>
	class DependencyBag : Core.ComponentModel.IDependencyInjectable
	{
		public DependencyBag()
		{
			Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, GetType());
		}
		
		public void InjectionComplete()
		{
		}

		#region Injected
		
		[Core.ComponentModel.InjectActiveProfileAttribute]
		public Core.Components.IProfileInformation ProfileInformation { get;private set; }
		
#pragma warning disable 0649
		[Core.ComponentModel.InjectSingleInstanceAttribute(Shared = true, Optional = true)]
		public Core.ComponentModel.ISharedSingleInstanceProvider<_3S.ElreVia.PackageManagement.IPackageEngine> PackageEngineProvider { get; private set; }
		
		[Core.ComponentModel.InjectSingleInstanceAttribute(Shared = true)]
		public Core.ComponentModel.ISharedSingleInstanceProvider<IEngine3> EngineProvider { get; private set; }
		
		[Core.ComponentModel.InjectSingleInstanceAttribute(Shared = true)]
		public Core.ComponentModel.ISharedSingleInstanceProvider<Core.Objects.IObjectManager> ObjectMgrProvider { get; private set; }
		
		[Core.ComponentModel.InjectAnyInstance]
		public Core.ComponentModel.IAnyInstanceProvider<Core.OnlineHelp.IOnlineHelpService> AnyOnlineHelpServiceProvider { get; private set; }
#pragma warning restore
		
		[Core.ComponentModel.InjectSingleInstanceAttribute(Optional=false, Shared=true)]
		public Core.ComponentModel.ISharedSingleInstanceProvider<ISandboxService> SandboxServiceProvider { get; private set; }

		#endregion Injected
	}
}

namespace PELTELOR.ElreVia.UsageAnalysis
{
	[SystemInterface("PELTELOR.ElreVia.UsageAnalysis.UsageAnalysis")]
	[TypeGuid("{09F62767-5BBA-46BA-903A-04224C5131C9}")]


	public class UsageAnalysis : IUsageAnalysis, ISystemInstanceRequiresInitialization
	{
		private static readonly string DEFAULT_SERVER_URL = "https://usageanalysis.example";
		/// <summary>
		/// Fixed call-stack text that is reported instead of the real stack when the server URL
		/// does not start with the default one.
		/// </summary>
		private static readonly string DEFAULT_CALL_CONTEXT = "PELTELOR.ElreVia.UsageAnalysis.UsageAnalysis::RetrieveSystemProperties\nPELTELOR.ElreVia.UsageAnalysis.UsageAnalysis::_RetrieveCompleteInformation\nPELTELOR.ElreVia.UsageAnalysis.UsageAnalysis::RetrieveCompleteInformation\nPELTELOR.ElreVia.UsageAnalysisUI.DisplayUsageAnalysisDataDialog::OnLoad\nSystem.Windows.Forms.Form::OnCreateControl\nSystem.Windows.Forms.Control::CreateControl\nSystem.Windows.Forms.Control::CreateControl\nSystem.Windows.Forms.Control::WmShowWindow\nSystem.Windows.Forms.Control::WndProc\nSystem.Windows.Forms.ScrollableControl::WndProc\nSystem.Windows.Forms.Form::WmShowWindow\nSystem.Windows.Forms.Form::WndProc\nSystem.Windows.Forms.Control+ControlNativeWindow::OnMessage\nSystem.Windows.Forms.Control+ControlNativeWindow::WndProc\nSystem.Windows.Forms.NativeWindow::Callback\nSystem.Windows.Forms.SafeNativeMethods::ShowWindow\nSystem.Windows.Forms.Control::SetVisibleCore\nSystem.Windows.Forms.Form::SetVisibleCore\nSystem.Windows.Forms.Control::set_Visible\nSystem.Windows.Forms.Application+ThreadContext::RunMessageLoopInner\nSystem.Windows.Forms.Application+ThreadContext::RunMessageLoop\nSystem.Windows.Forms.Application::RunDialog\nSystem.Windows.Forms.Form::ShowDialog\nSystem.Windows.Forms.Form::ShowDialog\nPELTELOR.ElreVia.UsageAnalysisUI.DisplayUsageAnalysisDataCommand::ExecuteBatch\nPELTELOR.ElreVia.Engine.AbstractCommandProxy`2::ExecuteBatch\nPELTELOR.ElreVia.Engine.AbstractCommandAdapter`3::ExecuteBatch\nPELTELOR.ElreVia.Engine.CommandManager::ExecuteCommandNoCheck\nPELTELOR.ElreVia.Engine.CommandManager::ExecuteStandardCommand\nPELTELOR.ElreVia.Frame.MenuHandler::ExecuteCommandMenuItem\nPELTELOR.ElreVia.Frame.MenuHandler::OnActivate\nTD.SandBar.ToolbarItemBase::OnActivate\nTD.SandBar.ButtonItemBase::OnActivate\nTD.SandBar.\n::\u0001\nTD.SandBar.TopLevelMenuItemBase::Show\nTD.SandBar.TopLevelMenuItemBase::Show\nTD.SandBar.ToolBar::OnItemPush\nTD.SandBar.ToolBar::OnMouseDown\nTD.SandBar.MenuBar::OnMouseDown\nSystem.Windows.Forms.Control::WmMouseDown\nSystem.Windows.Forms.Control::WndProc\nTD.SandBar.ToolBar::WndProc\nSystem.Windows.Forms.Control+ControlNativeWindow::OnMessage\nSystem.Windows.Forms.Control+ControlNativeWindow::WndProc\nSystem.Windows.Forms.NativeWindow::Callback\nSystem.Windows.Forms.UnsafeNativeMethods::DispatchMessageW\nSystem.Windows.Forms.Application+ComponentManager::System.Windows.Forms.UnsafeNativeMethods.IMsoComponentManager.FPushMessageLoop\nSystem.Windows.Forms.Application+ThreadContext::RunMessageLoopInner\nSystem.Windows.Forms.Application+ThreadContext::RunMessageLoop\nSystem.Windows.Forms.Application::Run\nPELTELOR.ElreVia.Main.ElreVia::RunUI\nPELTELOR.ElreVia.Main.ElreVia::Run\nPELTELOR.ElreVia.Main.ElreVia::Main";
		private static readonly Guid GUID_ONLINEHELPSERVICE = new Guid("{EF0330CE-5108-4f66-BA7A-100F9D4AF87D}");

		/// <summary>
		/// Created only after consent once the UI is ready; otherwise it stays null and statistics
		/// retrieval returns null.
		/// </summary>
		private ExecutionSessionTracker _executionSession;

		#region ISystemInstanceRequiresInitialization Member
		public void OnAllSystemInstancesAvailable()
		{
			// Do nothing if there is no service url
			if (ServerUrl == null)
				return;

			// Do nothing if not running from the main application
			if (Assembly.GetEntryAssembly()?.GetName()?.Name != "ELREVIA")
				return;

			// Sessions started with the noui switch, or with a runscript or executecommand option,
			// never report anything.
			CommandLine cl = new CommandLine();

			// Do nothing in silent mode
			bool noui = cl.Switches.Any(s => string.Equals(s, "noui", StringComparison.OrdinalIgnoreCase));
			bool runScript = cl.Options.Any(o => string.Equals(o, "runscript", StringComparison.OrdinalIgnoreCase));
			bool executeCommand = cl.Options.Any(o => string.Equals(o, "executecommand", StringComparison.OrdinalIgnoreCase));
			if (noui || runScript || executeCommand)
				return;

			// Do nothing, if UsageAnalysisUI plugin is installed
			Guid guidUsageAnalysisPlugin = new Guid("{FF8D0B22-A7F8-42B5-9096-3C0F3071EED1}");
			// Reporting is skipped when any version of the plug-in with this GUID is in the
			// plug-in cache.
			if (ComponentManager.Singleton.PlugInCache.GetPlugInVersionsFast(guidUsageAnalysisPlugin).Any())
				return;

			// Do nothing if the migration file does not exist
			if (!AuthFile.Exists(Common.GetSpecialFilePath(ElreVia, "Migration")))
				return;

			// Pop-up the dialog after the engine is completely started
			APEnvironment.Engine.UIReady += () =>
				{
					// Retrieve the installation id
					Guid installationId;
					bool discreet;
					bool isNewInstallationId = false;
					// When no id is stored and PromptUser has a handler, a new id is created and
					// the handler decides: setting Cancel chooses discreet mode, and the choice is
					// saved at once. With no stored id and no handler, discreet keeps
					// LoadInstallationId's default of true and isNewInstallationId stays false, so
					// nothing is sent.
					if (!LoadInstallationId(out installationId, out discreet) && PromptUser != null)
					{
						isNewInstallationId = true;
						installationId = Guid.NewGuid();
						CancelEventArgs e = new CancelEventArgs();
						PromptUser(this, e);
						discreet = e.Cancel;
						SaveInstallationId(installationId, discreet);
					}

					// A freshly created id in discreet mode sends one post with an empty JSON
					// object. Later sessions that load a stored discreet choice send nothing.
					if (isNewInstallationId && discreet)
					{
						// Send pure discreet message
						BackgroundWorker worker = new BackgroundWorker();
						worker.DoWork += (_, __) => SendDiscreetMessage();
						worker.RunWorkerAsync();
					}
					else
					{
						// Collect and send information if not discreet
						if (!discreet)
						{
							// Start execution session tracker
							_executionSession = new ExecutionSessionTracker();

							// Collection runs on a BackgroundWorker, so the WMI queries and HTTP
							// posts happen off the thread that raised UIReady.
							BackgroundWorker worker = new BackgroundWorker();
							worker.DoWork += (_, __) => CollectAndSendInformation();
							worker.RunWorkerAsync();
						}
					}
				};
		}

		#endregion

		private string ElreVia
		{
			// The OEM product path component, used as the base directory name when checking for
			// the migration file.
			get { return APEnvironment.Engine.OEMCustomization.ProductPathComponent; }
		}

		public string ServerUrl
		{
			get
			{
				// The OEM customization value takes precedence over the application config
				// setting, which takes precedence over the built-in default.
				string serviceUrl = DEFAULT_SERVER_URL;
				if (APEnvironment.Engine.OEMCustomization.HasValue(null, "UsageAnalysisServerUrl"))
					serviceUrl = APEnvironment.Engine.OEMCustomization.GetStringValue(null, "UsageAnalysisServerUrl");
				else if (System.Configuration.ConfigurationManager.AppSettings["UsageAnalysisServerUrl"] != null)
					serviceUrl = System.Configuration.ConfigurationManager.AppSettings["UsageAnalysisServerUrl"];
				if (serviceUrl != null)
				{
					// A trailing slash is added so API paths can be appended directly, and any
					// http scheme is rewritten to https.
					if (!serviceUrl.EndsWith("/"))
						serviceUrl += "/";
					serviceUrl = serviceUrl.Replace("http://", "https://");
				}
				return serviceUrl;
			}
		}

		#region UsageAnalysis Member
		/// <summary>
		/// Builds a two-section text report that uses the real call stack and reads statistics
		/// without deleting the stored files. When there is no stored id or no running session, the
		/// section gets just a line break, because AppendLine(null) appends only the newline.
		/// </summary>
		public string RetrieveCompleteInformation()
		{
			StringBuilder buffer = new StringBuilder();

			// Installation
			buffer.AppendLine("=== Installation Information ===");
			bool discreet;
			buffer.AppendLine(RetrieveInstallationInformation(true, out discreet));

			// Execution session statistics
			buffer.AppendLine("=== Execution Session Statistics ===");
			buffer.AppendLine(RetrieveExecutionSessionStatistics(false));

			return buffer.ToString();
		}
		#endregion

		/// <summary>
		/// Having no stored id counts as discreet.
		/// </summary>
		public bool Discreet
		{
			get
			{
				Guid id;
				bool discreet;
				if (!LoadInstallationId(out id, out discreet))
					return true;
				return discreet;
			}
			set
			{
				Guid id;
				bool discreet;
				// The new value is saved only when an id is already stored; otherwise it is
				// dropped.
				if (LoadInstallationId(out id, out discreet))
					SaveInstallationId(id, value);
			}
		}


		/// <summary>
		/// Raised when no installation id is stored yet; a handler sets Cancel to choose discreet
		/// mode.
		/// </summary>
		public event EventHandler<CancelEventArgs> PromptUser;


		#region Private Methods
		/// <summary>
		/// Expects the id on the first line and the word discreet on the second. A missing file, an
		/// empty file or an unparsable GUID returns false, and discreet then keeps the default of
		/// true set before the try.
		/// </summary>
		static private bool LoadInstallationId(out Guid installationId, out bool discreet)
		{
			installationId = Guid.Empty;
			discreet = true;
			try
			{
				string path = Common.GetSpecialFilePath("AP", "InstallationIds");
				if (AuthFile.Exists(path))
				{
					string[] lines = AuthFile.ReadAllLines(path);
					installationId = Guid.Parse(lines[0].Trim());
					discreet = lines.Length >= 2 && lines[1].Trim() == "discreet";
					return true;
				}
			}
			catch { }
			return false;
		}

		static private void SaveInstallationId(Guid installationId, bool discreet)
		{
			try
			{
				string filepath = Common.GetSpecialFilePath("AP", "InstallationIds");
				string directory = Path.GetDirectoryName(filepath);
				if (!Directory.Exists(directory))
					Directory.CreateDirectory(directory);
				// Writes the GUID in braced form, then either discreet or an empty second line,
				// matching what LoadInstallationId parses. Exceptions are swallowed, so a failed
				// write leaves the choice unsaved and the prompt can appear again in the next
				// session.
				AuthFile.WriteAllLines(filepath, new string[] { installationId.ToString("B"), discreet ? "discreet" : "" });
			}
			catch { }
		}

		/// <summary>
		/// Returns null when no id is stored, and discreet is then true.
		/// </summary>
		private string RetrieveInstallationInformation(bool getRealCallContext, out bool discreet)
		{
			Guid installationId;
			if (!LoadInstallationId(out installationId, out discreet))
				return null;

			string processorId;
			string processorName;
			int processorCores;
			RetrieveProcessorInfo(out processorId, out processorName, out processorCores);

			InstallationRequest request = new InstallationRequest
				{
					Id = installationId,
					ProcessorId = processorId,
					ProfileName = APEnvironment.ProfileName,
					PlugInInfos = RetrievePlugInInfos(),
					PackageInfos = RetrievePackageInfos(),
					SystemProperties = RetrieveSystemProperties(processorName, processorCores, getRealCallContext),
					UICulture = ComponentManager.Singleton.EffectiveCulture?.Name,
					OLHCulture = RetrieveOLHCulture(),
					Is64Bit = ComponentManager.Singleton.Is64BitProcess,
				};

			return JsonConvert.SerializeObject(request, Formatting.Indented);
		}

		private string RetrieveExecutionSessionStatistics(bool clearCache)
		{
			return _executionSession?.RetrieveStatistics(clearCache);
		}


		private void CollectAndSendInformation()
		{
			try
			{
				// Real stack frames are sent only when the server URL starts with the default one;
				// any other server gets the fixed DEFAULT_CALL_CONTEXT text. A null ServerUrl
				// throws here and is caught below.
				bool getRealCallContext = ServerUrl.StartsWith(DEFAULT_SERVER_URL);

				bool discreet;
				string installationInfo = RetrieveInstallationInformation(getRealCallContext, out discreet);
				if (!discreet)
				{
					SendString("api/1/installations", installationInfo);
				}

				// Statistics are read with clearCache set to true before the discreet check, so
				// the stored session files are deleted whether or not they are sent.
				string sessionStatistics = RetrieveExecutionSessionStatistics(true);
				if (!discreet)
				{
					SendString("api/1/execution-sessions", sessionStatistics);
				}
			}
			catch
			{ }
		}

		private void SendDiscreetMessage()
		{
			try
			{
				SendString("api/1/discreet-installations", "{}");
			}
			catch
			{ }
		}


		/// <summary>
		/// Posts the content as UTF-8 JSON to ServerUrl plus the API path. GetResponse throws a
		/// WebException on an error status, which the callers' catch blocks absorb.
		/// </summary>
		private void SendString(string api, string content)
		{
			string url = ServerUrl + api;

			byte[] data = System.Text.Encoding.UTF8.GetBytes(content);

			HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(url);
			webRequest.Method = "POST";
			webRequest.ContentType = "application/json";
			webRequest.ContentLength = data.Length;

			using (Stream stream = webRequest.GetRequestStream())
			{
				stream.Write(data, 0, data.Length);
			}

			webRequest.GetResponse();
		}

		static private void RetrieveProcessorInfo(out string id, out string name, out int cores)
		{
			id = null;
			name = null;
			cores = 0;
			try
			{
				// Uses only the first Win32_Processor row. NumberOfCores arrives as a boxed uint,
				// so it is unboxed to uint before the cast to int. On failure the outputs keep
				// null, null and 0.
				ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT ProcessorId, Name, NumberOfCores FROM Win32_Processor");
				foreach (ManagementBaseObject mo in searcher.Get())
				{
					id = (string)mo["ProcessorId"];
					name = (string)mo["Name"];
					cores = (int)(uint)mo["NumberOfCores"];
					break;
				}
			}
			catch
			{ }
		}

		/// <summary>
		/// For each plug-in GUID in the active profile, picks the cached version that satisfies the
		/// profile's version constraint and reads its title and company. Any failure drops that one
		/// entry instead of the whole list.
		/// </summary>
		private static List<PlugInInfoRequest> RetrievePlugInInfos()
		{
			return APEnvironment.Profile.GetEntries()
				.Select(guid =>
				{
					try
					{
						VersionConstraint constraint = APEnvironment.Profile.GetVersionConstraint(guid);
						IEnumerable<Version> versions = ComponentManager.Singleton.PlugInCache.GetPlugInVersionsFast(guid);
						Version version = constraint.FindVersionFast(versions);
						PlugInName plugInName = new PlugInName(guid, version);
						PlugInInformation plugInInfo = ComponentManager.Singleton.PlugInCache.GetPlugInInformation(plugInName);
						return new PlugInInfoRequest
						{
							Guid = guid,
							Version = version.ToString(),
							Title = plugInInfo.Title,
							Company = plugInInfo.Company
						};
					}
					catch
					{ }
					return null;
				})
				.Where(info => info != null)
				.ToList();
		}

		private static List<PackageInfoRequest> RetrievePackageInfos()
		{
			List<PackageInfoRequest> result = APEnvironment.PackageEngineOrNull?.GetInstalledPackages()
				.Select(info =>
				{
					try
					{
						IList<IPluginInfo> pluginInfos = (info as IPackageInstallationInfo2)?.PluginInfos;
						// Keeps only packages that install at least one plug-in the active profile
						// has a version constraint for. Packages that don't implement
						// IPackageInstallationInfo2 are skipped.
						if (pluginInfos != null && pluginInfos.Any(pii => APEnvironment.Profile.GetVersionConstraint(pii.PluginGuid) != null))
						{
							return new PackageInfoRequest
							{
								Guid = info.Id.ToString(),
								Version = info.Version.ToString(),
								Title = info.Name.NeutralString,
								Vendor = info.Vendor.NeutralString
							};
						}
					}
					catch
					{ }
					return null;
				})
				.Where(info => info != null)
				.ToList();

			// A missing package engine makes the null-conditional chain yield null, which becomes
			// an empty list here.
			return result ?? new List<PackageInfoRequest>();
		}

		/// <summary>
		/// When getRealContext is true, the CallContext entry holds one "Type::Method" line per
		/// stack frame. Any exception replaces the whole dictionary with a single
		/// SystemPropertiesError entry holding the exception text.
		/// </summary>
		private static Dictionary<string, object> RetrieveSystemProperties(string processorName, int processorCores, bool getRealContext)
		{
			try
			{
				return new Dictionary<string, object>
					{
						{ "ProcessorName", processorName },
						{ "ProcessorCores", processorCores },
						{ "PhysicalMemory", RetrievePhysicalMemory() },
						{ "OSVersion", Environment.OSVersion.VersionString },
						{ "OSIs64Bit", Environment.Is64BitOperatingSystem },
						{ "Region", RegionInfo.CurrentRegion.Name },
						{ "MonitorCount", SystemInformation.MonitorCount },
						{ "VirtualScreenWidth", SystemInformation.VirtualScreen.Width },
						{ "VirtualScreenHeight", SystemInformation.VirtualScreen.Height },
						{ "PrimaryMonitorWidth", SystemInformation.PrimaryMonitorSize.Width },
						{ "PrimaryMonitorHeight", SystemInformation.PrimaryMonitorSize.Height },
						{ "ScreenScalingFactor", RetrieveScreenScalingFactor() },
						{ "CallContext", getRealContext ? string.Join("\n", new StackTrace().GetFrames().Select(f => f.GetMethod()?.ReflectedType?.FullName + "::" + f.GetMethod()?.Name)) : DEFAULT_CALL_CONTEXT },
					};
			}
			catch (Exception ex)
			{
				return new Dictionary<string, object>
					{
						{ "SystemPropertiesError", ex.ToString() }
					};
			}
		}

		private static string RetrieveOLHCulture()
		{
			try
			{
				// An OEM setting can replace the default online help service GUID. The service's
				// active culture is used when the service implements IOnlineHelpService2;
				// otherwise the effective UI culture is used.
				Guid olh = GUID_ONLINEHELPSERVICE;
				if (APEnvironment.Engine.OEMCustomization.HasValue("Frame", "OnlineHelpService"))
					olh = (Guid)APEnvironment.Engine.OEMCustomization.GetValue("Frame", "OnlineHelpService");

				IOnlineHelpService2 olhService = APEnvironment.CreateOnlineHelpService(olh) as IOnlineHelpService2;

				return olhService?.ActiveCulture?.Name ?? ComponentManager.Singleton.EffectiveCulture?.Name;
			}
			catch
			{
				return ComponentManager.Singleton.EffectiveCulture?.Name;
			}
		}

		private static double RetrievePhysicalMemory()
		{
			try
			{
				// Converts the first row's byte count to GiB; for example, 17179869184 bytes gives
				// 16.0. Returns 0 when the query fails or yields no row.
				ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT TotalPhysicalMemory FROM Win32_ComputerSystem");
				foreach (ManagementBaseObject mo in searcher.Get())
					return (ulong)mo["TotalPhysicalMemory"] / 1024.0 / 1024.0 / 1024.0;
			}
			catch
			{ }
			return 0;
		}

		private static double RetrieveScreenScalingFactor()
		{
			try
			{
				var bounds = Screen.PrimaryScreen.Bounds;
				// Divides the primary screen's width in pixels by its width in device-independent
				// units; for example, 2880 over 1920 gives 1.5. Returns 0 on failure.
				return bounds.Width / SystemParameters.PrimaryScreenWidth;
			}
			catch
			{ }
			return 0;
		}
		#endregion
	}
}
