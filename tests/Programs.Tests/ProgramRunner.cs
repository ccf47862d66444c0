using System;
using System.Diagnostics;
using System.IO;

namespace Programs.Tests
{
    /// <summary>
    /// Starts a program of the build as its users start it: its exe (copied beside the tests, or a
    /// full path) under mono, in a working folder of the test's own, which is also its home.
    /// </summary>
    internal static class ProgramRunner
    {
        internal static int Run(string exeName, string arguments, string workingFolder, out string output)
        {
            var info = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, exeName) + "\" " + arguments)
            {
                WorkingDirectory = workingFolder,
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                RedirectStandardInput = true,
            };
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            info.EnvironmentVariables["HOME"] = workingFolder;
            info.EnvironmentVariables.Remove("XDG_CONFIG_HOME");
            using (var process = Process.Start(info))
            {
                process.StandardInput.Close();
                var error = process.StandardError.ReadToEndAsync();
                output = process.StandardOutput.ReadToEnd() + error.Result;
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        internal static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "Programs.Tests", Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            return folder;
        }
    }
}
