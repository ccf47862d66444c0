/*
 * Closes a package manager's processes before setup and runs its update afterwards. Stopping
 * closes the tray process and then the main process through a ProcessHelper. Starting gives up in
 * silent mode or when a custom setting says so, then looks for the executable through two registry
 * values and finally a file search. It runs the executable with an update flag, a log file in the
 * temp folder and the setup's reboot decision. The parent plugin is the source of every log
 * message and is handed to the ProcessHelper.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using Lanrovel.Setup.Frame.Contracts;
using Lanrovel.Setup.Plugin.Common;

namespace Lanrovel.Setup.Plugin.JalreRio
{
    internal class PackageManagerHandling
    {
        private const string PackageManagerName                = "PackageManager";
        private const string PackageManagerSysTrayName         = "PackageManagerSysTray";
        /// <summary>
        /// Key read by FindExecutable: its Path value holds a folder, while its ExePath value holds
        /// a full file path whose folder is used.
        /// </summary>
        private const string PackageManagerRegistryPath        = @"HKEY_LOCAL_MACHINE\SOFTWARE\Lanrovel\PackageManager";
        /// <summary>
        /// Custom setting that skips the update when its value passes IsTruthy.
        /// </summary>
        private const string CustomSettingNameNoPackageManagerUpdate = "NoPackageUpdate";

        /// <summary>
        /// Passed with every LogMsg call so the messages are attributed to the owning plugin.
        /// </summary>
        private readonly IPlugin        parent;
        private readonly ProcessHelper  procHelper;

        public PackageManagerHandling(IPlugin parent)
        {
            this.parent     = parent;
            procHelper      = new ProcessHelper(parent);
        }

        public void StartPackageManagerUpdate(ISetupConfig config)
        {
            // Checked first, so a silent run never touches the registry or starts a process.
            if (config.IsSilent)
            {
                config.LogMsg(parent, LogMessages.SilentModePackageManager, LogLevelType.Information);
                return;
            }

            // respect custom setting
            var noUpdate = config.GetCustomSettings().FirstOrDefault(i => i.Name == CustomSettingNameNoPackageManagerUpdate);
            // A missing setting or a null value counts as not set, so only a value that IsTruthy
            // accepts suppresses the update.
            if (noUpdate?.Value?.IsTruthy() == true)
            {
                config.LogMsg(parent, LogMessages.PackageUpdateSuppressedByCustomConfig, LogLevelType.Information);
                return;
            }


            var packageManagerPath = FindExecutable(config, "PackageManager.exe");
            // The reboot flag is set only when a reboot is both required and approved.
            var reboot = config.IsRebootApproved && config.IsRebootRequired;
            // FindExecutable's last fallback result is not checked inside it, so the path is
            // checked again here before the run.
            if (!string.IsNullOrWhiteSpace(packageManagerPath) && File.Exists(packageManagerPath))
            {
                config.LogMsg(parent, LogMessages.StartingPackageManagerUpdate, LogLevelType.Information);
                // The log path is quoted so that a temp folder with spaces stays one argument.
                var args = @"-update -log """ + GetLogFileTarget(config) + @"""";
                procHelper.Run(packageManagerPath, args, config, reboot);
            }
            else
                config.LogMsg(parent, LogMessages.FailedToStartPackagemanagerUpdate, LogLevelType.Error, packageManagerPath);
        }

        public void StopPackageManager(ISetupConfig config)
        {
            config.LogMsg(parent, LogMessages.StoppingPackageManager, LogLevelType.Information);
            // The tray process is closed before the main process.
            procHelper.CloseApp(PackageManagerSysTrayName, config);

            config.LogMsg(parent, LogMessages.StoppingPackageManagerUpdate, LogLevelType.Information);
            procHelper.CloseApp(PackageManagerName, config);
        }

        private string FindExecutable(ISetupConfig config, string file)
        {
            // The lookup yields null when the key is missing or the value is not a string, and
            // both cases fall through to the next lookup.
            var value = (Registry.GetValue(PackageManagerRegistryPath, "Path", "") as string);
            config.LogMsg(parent, LogMessages.PackageManagerRegistryPathSearch, LogLevelType.Information, file, PackageManagerRegistryPath + @"\(Path)", value);
            if (!string.IsNullOrEmpty(value))
            {
                var f = Path.Combine(value, file);
                if (File.Exists(f))
                    return f;
            }

            value = (Registry.GetValue(PackageManagerRegistryPath, "ExePath", "") as string);
            config.LogMsg(parent, LogMessages.PackageManagerRegistryPathSearch, LogLevelType.Information, file, PackageManagerRegistryPath + @"\(ExePath)", value);
            if (!string.IsNullOrEmpty(value))
            {
                // Only the folder of ExePath is kept, so an ExePath of C:\X\Other.exe leads to
                // C:\X\ plus the requested file name.
                var f = Path.Combine(Path.GetDirectoryName(value) ?? "", file);
                if (File.Exists(f))
                    return f;
            }

            // Last fallback when neither registry value leads to an existing file.
            config.LogMsg(parent, LogMessages.PackageManagerDirectorySearch, LogLevelType.Information, file, config.InstallPath);
            return procHelper.FindFile(config, file);
        }

        private string GetLogFileTarget(ISetupConfig config)
        {
            // The current time down to the second gives each run its own log file name.
            return Path.Combine(config.TempFolder, $"PackageManager_{DateTime.Now:yyyy_MM_dd_hh_mm_ss}.log");
        }
    }
}
