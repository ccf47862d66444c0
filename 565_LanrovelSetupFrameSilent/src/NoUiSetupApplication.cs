/*
 * Runs a setup without a user interface. Run asks the controller to initialize, and the
 * Initialized handler attaches to a parent console if one exists, stops with failure while
 * forbidden processes run, and then starts the install. Ordinary launches take their settings from
 * an optional configuration file overlaid with command-line options and push them into the
 * controller before InstallNow; Diagnostics launches skip that step and install with reboot
 * approved. The Progress handler quits with success once all work is done, and errors during
 * initialization quit with failure.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using Lanrovel.Setup.Frame.Contracts;
using Lanrovel.Setup.Frame.Contracts.EventArguments;
using Lanrovel.Setup.Frame.Contracts.License;

namespace Lanrovel.Setup.Frame.Silent
{
    public class NoUiSetupApplication : ISetupApplication
    {
        /// <summary>
        /// Parent process ids already tried while walking up the process tree; when Add returns
        /// false the walk stops, so a repeated id cannot make it recurse forever.
        /// </summary>
        private readonly HashSet<int> visitedIds = new HashSet<int>();
        private readonly LaunchActionType actionType;
        private readonly ConfigFileReader configFileReader;
        private readonly ISetupController controller;

        public NoUiSetupApplication(ISetupController controller, LaunchActionType actionType)
        {
            this.controller = controller;
            this.actionType = actionType;

            // Subscribing in the constructor puts the handlers in place before Run calls
            // Initialize.
            this.controller.Initialized += this.OnControllerInitialized;
            this.controller.Progress += this.OnControllerProgress;

            this.configFileReader = new ConfigFileReader();

            this.controller.Log(LogMessages.ApplicationCreated);
        }

        public void Run()
        {
            this.controller.Initialize();
        }

        private void AddHeader()
        {
            // Without a title no header is printed at all, version included; the null-conditional
            // also covers a controller with no Content.
            if (string.IsNullOrWhiteSpace(this.controller.Content?.SetupApplicationTitle))
            {
                return;
            }

            Console.ForegroundColor = ConsoleColor.Green;

            Console.WriteLine();
            Console.WriteLine(this.controller.Content.SetupApplicationTitle);
            Console.WriteLine(this.controller.Version);
            Console.WriteLine();

            Console.ResetColor();
        }

        private void ApplyChanges()
        {
            // Diagnostics launches install straight away with reboot approved and apply no
            // configuration, install path, overrides or license.
            if (this.actionType == LaunchActionType.Diagnostics)
            {
                this.InstallNow(approveReboot: true);
                return;
            }

            this.RunInstall();
        }

        /// <summary>
        /// Walks up from p through its ancestors and tries to attach to each one's console. It
        /// returns true at the first ancestor where AttachConsole succeeds, and false when Parent
        /// yields null or an ancestor id repeats. The process passed in is never tried itself.
        /// </summary>
        private bool AttachConsoleOnProcess(Process p)
        {
            var parent = p?.Parent();
            if (parent == null || !this.visitedIds.Add(parent.Id))
            {
                return false;
            }

            return AttachConsole(parent.Id) || this.AttachConsoleOnProcess(parent);
        }

        /// <summary>
        /// Win32 call that attaches this process to the console of the process with the given id;
        /// it returns false when that fails.
        /// </summary>
        [DllImport("kernel32.dll")]
        private static extern bool AttachConsole(int dwProcessId);

        /// <summary>
        /// Builds the effective settings: file values come first when the path is non-blank and the
        /// file exists, defaults otherwise, and then non-empty command-line user, company and
        /// license code replace them. Install path and overrides come only from the file.
        /// </summary>
        private ConfigFileContent GetConfig()
        {
            var commandLineOptions = this.controller.CommandLineOptions;
            var configFile = commandLineOptions.ConfigurationFile;

            var content = new ConfigFileContent();

            if (!string.IsNullOrWhiteSpace(configFile) && System.IO.File.Exists(configFile))
            {
                content = this.configFileReader.Read(configFile);
            }

            // The command line can only turn NoRestart on, never off: a file value of "1" stays
            // true even when the option is false.
            content.NoRestart |= commandLineOptions.NoRestart;

            if (!string.IsNullOrEmpty(commandLineOptions.User))
            {
                content.UserName = commandLineOptions.User;
            }

            if (!string.IsNullOrEmpty(commandLineOptions.Company))
            {
                content.Company = commandLineOptions.Company;
            }

            if (!string.IsNullOrEmpty(commandLineOptions.LicenseCode))
            {
                content.LicenseKey = commandLineOptions.LicenseCode;
            }

            return content;
        }

        /// <summary>
        /// Sets reboot approval, accepts the license terms and starts the installation, in that
        /// order.
        /// </summary>
        private void InstallNow(bool approveReboot)
        {
            this.controller.ApproveReboot(approveReboot);
            this.controller.SetLicenseTermsAccepted(accepted: true);

            this.controller.InstallNow();
        }

        private void OnControllerInitialized(object sender, InitializedEventArgs e)
        {
            try
            {
                // The log handler and header are attached only after a console attach succeeds, so
                // without a console neither writes anything.
                if (this.AttachConsoleOnProcess(Process.GetCurrentProcess()))
                {
                    this.controller.LogReceived += this.OnControllerLogReceived;
                    this.AddHeader();
                }

                var forbiddenProcesses = this.controller.GetForbiddenProcessNames();

                // Any running forbidden process ends setup with a failure result, logging the
                // names joined by commas, before any install step starts.
                if (forbiddenProcesses.Any())
                {
                    this.controller.Log(string.Format(LogMessages.ForbiddenProcessRunning, string.Join(", ", forbiddenProcesses)), LogLevelType.Error, false);
                    this.controller.QuitApplication(ActionResultType.Failure);
                    return;
                }
                this.ApplyChanges();
            }
            catch (Exception ex)
            {
                // Exceptions from console attachment, the process check or starting the install
                // are logged and end the application with failure instead of escaping the event
                // handler.
                this.controller.Log(ex.ToString(), LogLevelType.Error, false);
                this.controller.QuitApplication(ActionResultType.Failure);
            }
        }

        private void OnControllerLogReceived(object sender, LogEventArgs e)
        {
            // Verbose and informational entries are dropped; errors print red, warnings yellow,
            // any other level gray.
            if (e.Entry.Type == LogLevelType.Verbose || e.Entry.Type == LogLevelType.Information)
            {
                return;
            }

            if (e.Entry.Type == LogLevelType.Error)
            {
                Console.ForegroundColor = ConsoleColor.Red;
            }
            else if (e.Entry.Type == LogLevelType.Warning)
            {
                Console.ForegroundColor = ConsoleColor.Yellow;
            }
            else
            {
                Console.ForegroundColor = ConsoleColor.Gray;
            }

            Console.WriteLine(e.Entry.Message);

            // Color is set back to gray rather than via ResetColor, so later output is gray
            // whatever the console's original color was.
            Console.ForegroundColor = ConsoleColor.Gray;
        }

        private void OnControllerProgress(object sender, ProgressEventArgs e)
        {
            // Intermediate progress is ignored; a report with AllDone set logs the temp folder and
            // quits with success.
            if (!e.AllDone)
            {
                return;
            }

            this.controller.Log(string.Format(LogMessages.LogFolder, this.controller.TempFolder));
            this.controller.QuitApplication(ActionResultType.Success);
        }

        /// <summary>
        /// Applies the install path, overrides and license from GetConfig to the controller, then
        /// installs with the reboot approved unless NoRestart is set.
        /// </summary>
        private void RunInstall()
        {
            var env = this.GetConfig();

            if (!string.IsNullOrWhiteSpace(env.InstallPath))
            {
                this.controller.SetInstallPath(env.InstallPath);
            }

            // Overrides are sent in file order, so a repeated name reaches the controller once per
            // line, with the last value sent last.
            if (env.Overrides?.Any() ?? false)
            {
                foreach (var o in env.Overrides)
                {
                    this.controller.SetOverride(o.VariableName, o.Value);
                }
            }

            // A license is created only when both user name and company are non-blank; the key
            // itself may still be empty.
            if (!string.IsNullOrWhiteSpace(env.UserName) && !string.IsNullOrWhiteSpace(env.Company))
            {
                ILicenseInfo license = this.controller.LicenseManager.CreateLicense(env.UserName, env.Company, env.LicenseKey);
                this.controller.SetLicense(license);
            }

            this.InstallNow(!env.NoRestart);
        }
    }
}
