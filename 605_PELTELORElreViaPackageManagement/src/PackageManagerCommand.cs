/*
 * Provides the standard UI and batch command that opens package management. The installer version
 * is looked up once in the static constructor, and that version then decides the behaviour. At 1.2
 * or higher, the name, description and icon use installer branding, and execution starts the
 * external installer GUI in view mode. Below that version, or if the launch fails, the built-in
 * PackageManagerDialog opens modally in admin mode. Batch execution needs an interactive frame and
 * accepts no arguments.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.PackageManagement;

namespace PELTELOR.ElreVia.PackageManagementUI
{
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_package_manager.htm")]
    [SuppressMessage("AP.Patterns", "Pat002", Justification = "/ No F1 help available")]
    [TypeGuid("{7D20F8E2-A557-47ff-ABAB-70D417887AC3}")]
    public class PackageManagerCommand : IStandardCommand
    {
        private readonly System.Version MIN_VIEW_VERSION = new Version(1, 2, 0, 0);
        /// <summary>
        /// Default GUI location, replaced when the installer service implements IInstallerService4
        /// and reports its own path.
        /// </summary>
        private readonly string INSTALLER_GUI_FILE = @"C:\Program Files (x86)\ELREVIA\APInstaller\APInstaller.GUI.exe";
        private static readonly string[] BATCH_COMMAND = { "installation", "packagemanager" };
        private static readonly Guid GUID_INSTALLATIONCOMMANDCATEGORY = new Guid("{5D307819-752A-4ea4-BCAC-D96D23491133}");
        private const string INSTALLER_CLI_FILE = @"C:\Program Files (x86)\ELREVIA\APInstaller\APInstaller.CLI.exe";
        /// <summary>
        /// Set by the static constructor before the class is first used and never changed
        /// afterwards. The installer is therefore queried only once, and every property sees the
        /// same version.
        /// </summary>
        private static readonly Version _currentVersion;
        static PackageManagerCommand()
        {
            _currentVersion = InitializeCurrentVersion();
        }

        /// <summary>
        /// Always empty, matching ExecuteBatch, which rejects any argument.
        /// </summary>
        public string[] CreateBatchArguments()
        {
            return new string[0];
        }

        public void AddedToUI()
        {
        }

        public void RemovedFromUI()
        {
        }

        public System.Guid Category
        {
            get
            {
                return GUID_INSTALLATIONCOMMANDCATEGORY;
            }
        }

        public string Name
        {
            get
            {
                return _currentVersion >= MIN_VIEW_VERSION ? 
                    Properties.Resources.APInstaller_Name : Properties.Resources.PackageManager_Name;
            }
        }

        public string Description
        {
            get
            {
                return _currentVersion >= MIN_VIEW_VERSION ?
                    Properties.Resources.APInstaller_Description : Properties.Resources.PackageManager_Description;
            }
        }

        public string ToolTipText
        {
            get { return this.Name; }
        }

        public Icon SmallIcon
        {
            get
            {
                return _currentVersion >= MIN_VIEW_VERSION ? Properties.Resources.Ico_ELREVIA : Properties.Resources.Ico_PackageManager;
            }
        }

        public Icon LargeIcon
        {
            get { return this.SmallIcon; }
        }

        public bool Enabled
        {
            get { return true; }
        }

        /// <summary>
        /// Shown in menus and toolbars, but never in context menus.
        /// </summary>
        public bool IsVisible(bool bContextMenu)
        {
            return !bContextMenu;
        }

        public string[] BatchCommand
        {
            get { return BATCH_COMMAND; }
        }

        public void ExecuteBatch(string[] arguments)
        {
            // The checks run in this order: null arguments, then any argument at all, then a
            // missing main frame. The frame is required because both launch paths are interactive.
            if (arguments == null)
                throw new ArgumentNullException("arguments");
            if (arguments.Length != 0)
                throw new BatchTooManyArgumentsException(BATCH_COMMAND, arguments.Length, 0);
            if (APEnvironment.Engine.Frame == null)
                throw new BatchInteractiveException(BATCH_COMMAND);

            if (_currentVersion >= MIN_VIEW_VERSION)                    //use new package manager
            {
                // Any exception while locating or starting the installer, such as a missing
                // executable, falls back to the built-in dialog.
                try
                {
                    string fileName = INSTALLER_GUI_FILE;
                    //try getting installer location from pm
                    if (APEnvironment.InstallerServiceOrNull is ELREVIA.InstallerIntegration.IInstallerService4 iIS4)
                        fileName = iIS4.GetInstallerLocation(ELREVIA.InstallerIntegration.KindOfExecutable.GUI);

                    // The additional root folder is used when it is non-empty; otherwise the
                    // component manager's root folder is passed.
                    string location = !string.IsNullOrEmpty(ComponentManager.Singleton.AdditionalRootFolder) ? ComponentManager.Singleton.AdditionalRootFolder : ComponentManager.Singleton.RootFolder;
                    string culture = GetCulture();
                    ProcessStartInfo psi = new ProcessStartInfo();
                    psi.FileName = fileName;
                    // Example: location C:\Data and culture de-DE produce --view
                    // --location="C:\Data" --culture="de-DE".
                    psi.Arguments = "--view --location=\"" + location + "\" --culture=\"" + culture + "\"";
                    Process.Start(psi);
                }
                catch
                {
                    //old package manager, as fallback
                    new PackageManagerDialog(InstallationMode.AdminMode).ShowDialog(APEnvironment.FrameForm);
                }
            }
            else
                new PackageManagerDialog(InstallationMode.AdminMode).ShowDialog(APEnvironment.FrameForm);
        }

        private static Version InitializeCurrentVersion()
        {
            if (APEnvironment.Engine.OEMCustomization.HasValue("PackageManager", "DoNotUseInstaller")
                && APEnvironment.Engine.OEMCustomization.GetBoolValue("PackageManager", "DoNotUseInstaller")
                || APEnvironment.InstallerServiceOrNull == null)
                return new Version(0, 0, 0, 0);
            else
                return GetInstallerVersion();
        }

        /// <summary>
        /// Uses the version reported through IInstallerService3, and starts the command-line tool
        /// only when the service does not implement that interface.
        /// </summary>
        private static Version GetInstallerVersion()
        {
            if (APEnvironment.InstallerServiceOrNull is ELREVIA.InstallerIntegration.IInstallerService3 iIS3)
                return iIS3.InstallerVersion;
            else
                return GetInstallerVersionFromCommandLine();
        }

        /// <summary>
        /// Runs the CLI with --version and no window, waits for it to exit, collects every output
        /// line and parses the last one. Any exception, such as a missing executable, returns
        /// 0.0.0.0.
        /// </summary>
        private static Version GetInstallerVersionFromCommandLine()
        {
            Version version = new Version(0, 0, 0, 0);
            try
            {
                //Read version by command line 
                Process process = Process.Start(new ProcessStartInfo
                {
                    FileName = INSTALLER_CLI_FILE,
                    Arguments = "--version",
                    CreateNoWindow = true,
                    RedirectStandardOutput = true,
                    UseShellExecute = false
                });
                process.WaitForExit();
                var output = new List<string>();
                while (!process.StandardOutput.EndOfStream)
                    output.Add(process.StandardOutput.ReadLine());
                Version.TryParse(output.LastOrDefault(), out version);
                return version;
            }
            catch
            {
                return version;
            }
        }

        /// <summary>
        /// Uses the name of the effective UI culture, replacing zh-CHS with zh-Hans. An OEM mapping
        /// function, if one is configured, overrides both. It receives the original effective
        /// culture, not the substituted one.
        /// </summary>
        private static string GetCulture()
        {
            string culture = ComponentManager.Singleton.EffectiveCulture.Name;

            if (ComponentManager.Singleton.EffectiveCulture.Equals(new CultureInfo("zh-CHS")))
                culture = new CultureInfo("zh-Hans").Name;

            if (APEnvironment.Engine.OEMCustomization.HasValue("PackageManager", "CultureMapping")
                && APEnvironment.Engine.OEMCustomization.GetValue("PackageManager", "CultureMapping") is Func<CultureInfo, string> mapping)
                culture = mapping(ComponentManager.Singleton.EffectiveCulture);

            return culture;
        }
    }
}
