/*
 * Plugs into the engineering host as its OEM customization and import provider. The host asks
 * GetValue and HasValue for branding items: about dialog, company, icon, path component, product
 * name and safety-edition names. Init runs once, and only inside the designer process, after the
 * host calls OnAllSystemInstancesAvailable. It hooks three engine events: UI ready, which checks
 * the license and shows the survey; exiting, which unregisters from the package service; and after
 * compile, which adds an error for some controllers. GetPathOfLastInstalledPlcd scans the registry
 * so the installation-information methods can report an earlier installation for import.
 */
using PELTELOR.ElreVia.EngineWin;
using Lanrovel.Engineering;
using Lanrovel.Engineering.EasyLicense.Contracts.Model;
using Lanrovel.Engineering.EasyLicense.Contracts.Services;
using Lanrovel.Engineering.GuiSupport.Contracts.Services;
using Lanrovel.Engineering.PackageManagement.Contracts.Services;
using Lanrovel.PlcDesigner.OEMcustomization.Plugin.Commands;
using Lanrovel.PlcDesigner.OEMcustomization.Plugin.Dialogs;
using Lanrovel.PlcDesigner.OEMcustomization.Plugin.Survey;
using Lanrovel.SignatureVerification;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.VersionCompatibilityManager;
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Globalization;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace Lanrovel.PlcDesigner.OEMcustomization.Plugin
{
	/// <summary>
	/// Answers branding queries by section and key, reports an earlier installation for import, and
	/// wires its engine event handlers once the host has created all system instances.
	/// </summary>
	[TypeGuid("{EF0408F1-B12B-4176-96D4-B17D7FAF1D27}")]
	[SystemInterface("PlcDesigner.OEMcustomization.Contracts.ILanrovelOEMCustomization")]
	public class Lanrovel : IOEMCustomizationProvider, ISystemInstanceRequiresInitialization, IImportInstallationProvider2, IImportInstallationProvider
	
	{
		/// <summary>
		/// Package handler used only in Init, which prepares it and then installs or removes
		/// package files.
		/// </summary>
		private readonly Packages ELREVIAPackages = new Packages();

		/// <summary>
		/// Instance-level guard so that repeated Init calls do not subscribe the event handlers
		/// twice.
		/// </summary>
		bool isInitialized = false;

		/// <summary>
		/// Built once with the plug-in and handed out as the same instance on every AboutDialog
		/// query.
		/// </summary>
		private Form AboutDialog = new AboutDialog();
		private readonly string Company = "Lanrovel";
		/// <summary>
		/// Built from the embedded icon resource at 32 by 32 pixels.
		/// </summary>
		private readonly Icon AppIcon = new Icon(Resources.PlcDesignerIcon, 32, 32);

		/// <summary>
		/// Not readonly because GetValue rebuilds it on each ProductName query once the system
		/// manager is initialized; until then the initial text is returned.
		/// </summary>
		private string ProductName = "PLC Designer";
		private readonly string ProductPathComponent = "PLCDesigner";

		private static readonly string RegValueCurGlobLang = "CurrentGlobalLanguage";
		/// <summary>
		/// Static, so every instance in the process shares one lock in EngineUIReady.
		/// </summary>
		private static readonly object LockObject = new object();

		/// <summary>
		/// Once set by finding the marker file, nothing shown here sets it back to false, so it
		/// stays in force for this instance.
		/// </summary>
		private bool SuppressVersionInfo=false;
		/// <summary>
		/// Static, so the survey check covers all instances in the process, not just this one.
		/// </summary>
		private static bool SurveyDone = false;

		public Lanrovel()
		{
		}

		/// <summary>
		/// Handler for the engine Exiting event; it undoes the registration done in
		/// PackageManagerServiceConnect.
		/// </summary>
		private void Engine_Exiting()
		{
			PackageManagerServiceDisconnect();
		}

		private void PackageManagerServiceDisconnect()
		{
			// If the service client is null, nothing is unregistered; any exception from
			// unregistering is swallowed so that shutdown goes on.
			var serviceClient = APEnvironment.EngineeringSystemProvider.ModuleRepositoryServer;
			if (serviceClient != null)
			{
				try
				{
					serviceClient.UnregisterProcess(Process.GetCurrentProcess().Id);
				}
				catch
				{
					// intentional
				}
			}
		}

		/// <summary>
		/// Runs when the engine UI is ready. Without an engineering license it shows a localized
		/// message and ends the process with exit code 0. Otherwise it may show the test-license
		/// hint and then the survey.
		/// </summary>
		private void EngineUIReady()
		{
			lock (LockObject)
			{
				// Only the message text depends on the registry language; "de" picks German, and
				// anything else, including null, picks English.
				if (!APEnvironment.EngineeringSystemProvider.LicenseSupplier.HasLicense(LicenseLevel.Engineering))
				{
					//Keine Lizenzinformationen vorhanden.
					string lang = GetNavigatorLanguage();
					var licenseManager = APEnvironment.EngineeringSystemProvider.LicenseManager;
					// Two different causes get two messages: invalid license-blocking package
					// files, or simply no license, which names the required level.
					if (!licenseManager.AreLicenseBlockingPackageFilesValid())
					{
						if (lang != null && lang.Equals("de"))
						{
							MessageBox.Show(Brand.MissingConfigurationFilesDe, Brand.PLCDesigner);
						}
						else
						{
							MessageBox.Show(Brand.MissingConfigurationFilesEn, Brand.PLCDesigner);
						}
					}
					else
					{
						string licenseLevel = licenseManager.GetLicenseLevelName(LicenseLevel.Engineering);
						if (lang != null && lang.Equals("de"))
						{
							MessageBox.Show(string.Format(Brand.noLicenseFoundDe, licenseLevel), Brand.PLCDesigner);
						}
						else
						{
							MessageBox.Show(string.Format(Brand.noLicenseFoundEn, licenseLevel), Brand.PLCDesigner);
						}
					}
					// Exit Environment when no valid license exists
					System.Environment.Exit(0);
				}

                var guiSupport = APEnvironment.EngineeringSystemProvider.GuiSupport;
				if (guiSupport != null && guiSupport.IsTestLicenseActive)
				{
					guiSupport.ShowTestLicenseHint();
				}

				// Later calls return early here, inside the lock. That return also skips hiding
				// the options below, so those options are hidden only on the first call.
				if (SurveyDone)
				{
					return;
				}
				//The survey is only shown once per application session.
				SurveyDone = true;
				var survey = WebSurvey.Instance;
				if (survey != null)
				{
					survey.ShowWebSurveyRequestForm();
				}
			}
			// Runs outside the lock, and only on the call that went on to the survey.
			CommandAndOptionManipulator.HideElreviaOptions();
		}

		/// <summary>
		/// Returns the first two characters of the stored global language, for example "de" from
		/// "de-DE". It returns null if the key is missing or the value is shorter than two
		/// characters.
		/// </summary>
		private static string GetNavigatorLanguage()
		{
			RegistryKey navigatorKey = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Lanrovel\Lanrovel Engineering", false);
			if (navigatorKey != null)
			{
				string value = navigatorKey.GetValue(RegValueCurGlobLang, "").ToString();
				if (value.Length >= 2)
				{
					return value.Substring(0, 2);
				}
			}
			return null;
		}

		/// <summary>
		/// Connect failures are ignored, and the process is still registered if a service client
		/// exists afterwards.
		/// </summary>
		private void PackageManagerServiceConnect()
		{
			try
			{
				SystemManager.ConnectService<IModuleRepositoryServer>();
			}
			catch
			{
				// intentional
			}

			var serviceClient = APEnvironment.EngineeringSystemProvider.ModuleRepositoryServer;
			if (serviceClient != null)
			{
				try
				{
					// Registers by process id; Engine_Exiting unregisters the same id.
					serviceClient.RegisterProcess(Process.GetCurrentProcess().Id);
				}
				catch
				{
					// intentional
				}
			}
		}

		/// <summary>
		/// After each compile of a real application, as opposed to an empty guid, looks up its PLC
		/// device. If the device id marks a WinCE or C7xx controller, it adds an error to the
		/// compiler message category, attached to that device object.
		/// </summary>
		private void LanguageModelMgr_AfterCompile(object sender, CompileEventArgs e)
		{
			if (e.ApplicationGuid != Guid.Empty)
			{
				IDeviceObject controller = APEnvironment.LanrovelUtilities.DeviceObjects.GetPlcDeviceFromApplication(e.ApplicationGuid);
				if (controller != null && Helper.IsWinCeControllerOrC7xx(controller?.DeviceIdentification?.Id))
				{
					IMessageCategory messageCategory = APEnvironment.LanrovelUtilities.Messages.GetMessageCompilerCategory();
					if (messageCategory != null)
					{
						APEnvironment.MessageStorage.AddMessage(messageCategory, APEnvironment.LanrovelUtilities.Messages.CreateCompilerMessage(Resources.Error3200familyControllers, Severity.Error, controller.MetaObject.ObjectGuid));
					}
				}
			}
		}

		//
		// IOEMCustomizationProvider
		//
		public object GetValue(string stSection, string stKey)
		{
			try
			{
				// Checked first: the key is answered with null here, while HasValue reports it as
				// present.
				if (stSection == null && stKey == "NotificationCenterServerUrl")
				{
					return null;
				}
				if (stSection == null && stKey == "AboutDialog")
				{
					return this.AboutDialog;
				}
				else if (stSection == null && stKey == "Company")
				{
					return this.Company;
				}
				else if (stSection == null && stKey == "Icon")
				{
					return this.AppIcon;
				}
				else if (stSection == null && stKey == "ProductName")
				{
					// The product name is rebuilt only when the system manager is initialized;
					// before that, the name from the previous build or the initial text is
					// returned.
					DirectoryInfo execDir = new FileInfo(Application.ExecutablePath).Directory;
					if (SystemManager.IsInitialized)
					{
						string baseDir = Path.GetDirectoryName(Path.GetDirectoryName(Path.GetDirectoryName(Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase.Remove(0, 8)))));
						string myPath = Application.ExecutablePath;
						// The private part of the executable's file version is the revision passed
						// to the signature check.
						int myRevision = myPath != null ? FileVersionInfo.GetVersionInfo(myPath).FilePrivatePart : 0;
						ProductSignatureV2 productSignature = new ProductSignatureV2(execDir);
						ProductState ps = productSignature.GetProductState("PLC Designer", myRevision);
						var licenseManager = APEnvironment.EngineeringSystemProvider.LicenseManager;
						string licType = licenseManager.GetLicenseTypeName(licenseManager.ReadLicense());

                        if ((execDir != null) && File.Exists(Path.Combine(execDir.FullName, "SuppressVersionInfo")))
                        {
							SuppressVersionInfo = true;
                        }

                        // A marker file named SuppressVersionInfo next to the executable keeps the
                        // name plain, with no version and no license suffix.
                        if (SuppressVersionInfo)
						{
							ProductName = "PLC Designer";
						}
						else if (Process.GetCurrentProcess().ProcessName.IndexOf("PlcDesigner", StringComparison.OrdinalIgnoreCase) >= 0)
						{
							Version version = Assembly.GetEntryAssembly().GetName().Version;
							ProductName = $"PLC Designer {version.Major}.{version.Minor}.{version.Build}";
						}
						else
						{
							ProductName = "PLC Designer";
						}

						string suffix;
						// A product state that is empty or the plain "Product" gives "(T)", where
						// T is the license type name. Any other state S gives "(S - T)".
						if (string.IsNullOrEmpty(ps.ToString()) || string.Equals(ps.ToString(), "Product"))
						{
							suffix = "(" + licType + ")";
						}
						else
						{
							suffix = $"({ps} - {licType})";
						}

						// The EndsWith check stops the same suffix being added twice to the name.
						if (!ProductName.EndsWith(suffix) && !SuppressVersionInfo)
						{
							ProductName += " " + suffix;
						}
					}
					return ProductName;
				}
				else if (stSection == null && stKey == "ProductPathComponent")
				{
					return this.ProductPathComponent;
				}
				else if (stSection == "ElreViaSafetySIL3") // -- SIL3 relevant
				{
					if (stKey == "Version.ProductName")
					{
						return "PLC Designer Safety";
					}
					else if (stKey == "Version.StandardBase")
					{
						// Keeps the first three dot-separated parts of the entry assembly version,
						// for example 3.12.1 from 3.12.1.7.
						var versions = Assembly.GetEntryAssembly().GetName().Version.ToString().Split('.');
						return $"PLC Designer {versions[0]}.{versions[1]}.{versions[2]}";
					}
				}
				return null;
			}
			catch (Exception Exc)
			{
				// Any failure while building a value is shown to the user and reported as no
				// value.
				MessageBox.Show(Resources.ErrorMessage + Exc.Message);
				return null;
			}
		}

		/// <summary>
		/// Must list the same section and key pairs that GetValue answers, so that the host asks
		/// for them.
		/// </summary>
		public bool HasValue(string stSection, string stKey)
		{
			try
			{
				if (stSection == null && stKey == "NotificationCenterServerUrl")
				{
					return true;
				}
				if (stSection == null && stKey == "AboutDialog")
				{
					return true;
				}
				else if (stSection == null && stKey == "Company")
				{
					return true;
				}
				else if (stSection == null && stKey == "Icon")
				{
					return true;
				}
				else if (stSection == null && stKey == "ProductName")
				{
					return true;
				}
				else if (stSection == null && stKey == "ProductPathComponent")
				{
					return true;
				}
				else if (stSection == "ElreViaSafetySIL3") // -- SIL3 relevant
				{
					if (stKey == "Version.ProductName")
					{
						return true;
					}
					else if (stKey == "Version.StandardBase")
					{
						return true;
					}
				}
				return false;
			}
			catch (Exception Exc)
			{
				MessageBox.Show(Resources.ErrorMessage + Exc.Message);
				return false;
			}
		}

		//
		// IImportInstallationProvider
		//
		public bool GetInstallationInformation(out string stVersionDisplayName, out string stInstallationRootPath)
		{
			// Empty if fewer than two distinct installed versions are found; see
			// GetPathOfLastInstalledPlcd.
			string pathOfLastInstalledPlcd = GetPathOfLastInstalledPlcd();

			if (string.IsNullOrEmpty(pathOfLastInstalledPlcd))
			{
				stVersionDisplayName = string.Empty;
				stInstallationRootPath = string.Empty;
				return false;
			}

			// The last path segment becomes the display version. For a path ending in
			// "Installs\3.2", the name is "PLC Designer 3.2". A trailing backslash would give an
			// empty segment.
			var split = pathOfLastInstalledPlcd.Split('\\');
			var lastFolder = split[split.Length - 1];
			stVersionDisplayName = "PLC Designer " + lastFolder;
			stInstallationRootPath = Path.Combine(pathOfLastInstalledPlcd, "PlcDesigner");

			return true;
		}

		/// <summary>
		/// Always false, so this provider reports installation information but does not offer an
		/// import.
		/// </summary>
		public bool SupportsImport { get { return false; } }

		/// <summary>
		/// Get the details about the previously installed PLC Designer version.
		/// </summary>
		/// <param name="stVersionDisplayName">Name for displaying the version, e.g. PLC Designer 3.x.x.x. Empty if no version is installed.</param>
		/// <param name="stAPRootPath">Root path of the installation including the "PlcDesigner" folder. Empty if no version is installed.</param>
		/// <returns>True if version information is available, otherwise false.</returns>
		public bool GetInstallationInformation2(out string stVersionDisplayName, out string stAPRootPath)
		{
			// Same result as GetInstallationInformation; the second interface version only renames
			// the path parameter.
			string pathOfLastInstalledPlcd = GetPathOfLastInstalledPlcd();

			if (string.IsNullOrEmpty(pathOfLastInstalledPlcd))
			{
				stVersionDisplayName = string.Empty;
				stAPRootPath = string.Empty;
				return false;
			}

			var split = pathOfLastInstalledPlcd.Split('\\');
			var lastFolder = split[split.Length - 1];
			stVersionDisplayName = "PLC Designer " + lastFolder;
			stAPRootPath = Path.Combine(pathOfLastInstalledPlcd, "PlcDesigner");

			return true;
		}

		/// <summary>
		/// Returns the path of the second-highest installed version, skipping the newest one. Only
		/// subkeys whose Path holds a PlcDesigner.exe count. Example: versions 3.1, 3.5 and 3.3 in
		/// that order. 3.1 becomes the highest. 3.5 then becomes the highest and pushes 3.1 down to
		/// the candidate. 3.3 is below 3.5 and above 3.1, so it replaces the candidate, and its
		/// path is returned.
		/// </summary>
		private string GetPathOfLastInstalledPlcd()
		{
			string pathOfSuitablePlcd = string.Empty;
			string pathOfUnsuitablePlcd = string.Empty;
			Version highestPlcdVersion = null;
			Version suitablePlcdVersion = null;
			var plcRegistryPath = @"SOFTWARE\WOW6432Node\Lanrovel\PlcDesigner3.x";
			var plcKey = Registry.LocalMachine.OpenSubKey(plcRegistryPath);

			if (plcKey != null)
			{
				var versions = plcKey.GetSubKeyNames();

				foreach (var version in versions)
				{
					var path = (string)Registry.GetValue(@"HKEY_LOCAL_MACHINE\" + plcRegistryPath + @"\" + version, "Path", null);

					if (!string.IsNullOrEmpty(path) && File.Exists(Path.Combine(path, @"PlcDesigner\Common\PlcDesigner.exe")))
					{
						// A subkey name that is not a valid version string makes this constructor
						// throw; nothing in this method catches it.
						var newVersion = new Version(version);

						if (highestPlcdVersion == null)
						{
							highestPlcdVersion = newVersion;
							pathOfUnsuitablePlcd = path;
							continue;
						}

						// A version equal to the highest one falls through both branches and is
						// ignored.
						if (newVersion.CompareTo(highestPlcdVersion) == 1)
						{
							suitablePlcdVersion = highestPlcdVersion;
							highestPlcdVersion = newVersion;
							pathOfSuitablePlcd = pathOfUnsuitablePlcd;
							pathOfUnsuitablePlcd = path;
							continue;
						}

						if (newVersion.CompareTo(highestPlcdVersion) < 0 && (suitablePlcdVersion == null || newVersion.CompareTo(suitablePlcdVersion) > 0))
						{
							suitablePlcdVersion = newVersion;
							pathOfSuitablePlcd = path;
						}
					}
				}

			}

			return pathOfSuitablePlcd;
		}


		/// <summary>
		/// This method is called if the environment provides all system instances
		/// to the plug-in, i.e. all system instances implementing 
		/// SystemInterface-attribute are instantiated.
		/// </summary>
		public void OnAllSystemInstancesAvailable()
		{
			string currentProcessName = Process.GetCurrentProcess().ProcessName;
			// Init only runs inside the designer or ELREVIA process, so other hosts loading this
			// plug-in get no event hooks or package handling.
			if (currentProcessName.IndexOf("PlcDesigner", StringComparison.OrdinalIgnoreCase) >= 0 ||
				currentProcessName.IndexOf("ElreVia", StringComparison.OrdinalIgnoreCase) >= 0)
			{
				Init();
			}
		}

        /// <summary>
        /// Subscriptions happen before the package work, so the event hooks stay in place even if
        /// the package handling below throws.
        /// </summary>
        private void Init()
        {
            if (isInitialized)
            {
                return;
            }
			isInitialized = true;

			SystemInstances.Engine.UIReady += new EngineStateHandler(EngineUIReady);
            ((IEngine3)SystemInstances.Engine).Exiting += new ExitingEventHandler(Engine_Exiting);
            ((ILanguageModelManager23)SystemInstances.LanguageModelMgr).AfterCompile += new CompileEventHandler(LanguageModelMgr_AfterCompile);
			PackageManagerServiceConnect();

			// Init culture settings
			CultureSettings.Language = (Thread.CurrentThread.CurrentUICulture.Name.StartsWith("de", StringComparison.OrdinalIgnoreCase)) ? new CultureInfo("de-de") : new CultureInfo("en-us");
			CultureSettings.RegionalSettings = Thread.CurrentThread.CurrentCulture;

			try
			{
				// Install or remove dynamic package files
				ELREVIAPackages.InitSystemManager();
				// A false result only warns the user; startup still continues.
				if (!ELREVIAPackages.HandlePackages(true))
				{
					MessageBox.Show(Resources.NoFilesInstalledText, Resources.NoFilesInstalledCaption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				}
			}
			catch (Exception ex)
			{
				// Answering Yes shuts the engine down and exits with code 1; answering No lets
				// startup continue.
				if (MessageBox.Show(string.Format(Resources.PackageHandlingFailed, ex.Message), "PLC Designer", MessageBoxButtons.YesNo, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
				{
					SystemInstances.Engine.Shutdown();
					Environment.Exit(1);
				}
			}
		}
	}
}
