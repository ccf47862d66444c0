using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Lanrovel.Setup.Frame.Contracts;

namespace Lanrovel.Setup.Plugin.Common
{
    /// <summary>Starts, finds and closes the programs a plugin deals with, and logs each step in the plugin's name.</summary>
    public class ProcessHelper
    {
        private static readonly TimeSpan CloseTimeout = TimeSpan.FromSeconds(10);

        private readonly IPlugin parent;

        public ProcessHelper(IPlugin parent)
        {
            this.parent = parent;
        }

        /// <summary>Asks every process of that name to close its main window, and ends those that are still running after the timeout.</summary>
        public void CloseApp(string processName, ISetupConfig config)
        {
            foreach (var process in Process.GetProcessesByName(processName))
            {
                try
                {
                    config.LogMsg(this.parent, "Closing process {0} ({1})", LogLevelType.Information, process.ProcessName, process.Id);
                    if (!process.CloseMainWindow() || !process.WaitForExit((int)CloseTimeout.TotalMilliseconds))
                    {
                        process.Kill();
                    }
                }
                catch (Exception ex)
                {
                    config.LogMsg(this.parent, ex.GetFullErrorMessage(), LogLevelType.Warning);
                }
            }
        }

        /// <summary>Searches the installation folder and its subfolders for the file; empty when it is not there.</summary>
        public string FindFile(ISetupConfig config, string file)
        {
            if (string.IsNullOrWhiteSpace(config.InstallPath) || !Directory.Exists(config.InstallPath))
            {
                return string.Empty;
            }

            return Directory.EnumerateFiles(config.InstallPath, file, SearchOption.AllDirectories).FirstOrDefault() ?? string.Empty;
        }

        /// <summary>Starts the program with the arguments; when told to, waits for it to end and logs its exit code.</summary>
        public void Run(string fileName, string arguments, ISetupConfig config, bool waitForExit)
        {
            try
            {
                config.LogMsg(this.parent, "Starting {0} {1}", LogLevelType.Information, fileName, arguments);
                using (var process = Process.Start(new ProcessStartInfo(fileName, arguments) { UseShellExecute = false }))
                {
                    if (waitForExit && process != null)
                    {
                        process.WaitForExit();
                        config.LogMsg(this.parent, "{0} ended with exit code {1}", LogLevelType.Information, fileName, process.ExitCode);
                    }
                }
            }
            catch (Exception ex)
            {
                config.LogMsg(this.parent, ex.GetFullErrorMessage(), LogLevelType.Warning);
            }
        }
    }

    /// <summary>The files a plugin keeps aside while the setup runs.</summary>
    public class FileCopy
    {
        private readonly IPlugin parent;

        public FileCopy(IPlugin parent)
        {
            this.parent = parent;
        }

        /// <summary>The setup's own folder in the user's temp folder.</summary>
        public string TempLanrovelFolder => Path.Combine(Path.GetTempPath(), "Lanrovel");
    }
}
