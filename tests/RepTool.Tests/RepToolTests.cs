/*
 * Runs the RepTool executable under mono in a scratch folder to check its reduced device list. Of
 * several versions of a device the list keeps the highest, sorted by name. The tool and its
 * libraries are copied beside an empty profile, and the input list includes a comment line and a
 * blank line.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace RepTool.Tests
{
    public class RepToolTests
    {
        [Fact]
        public void ReducedListOfDevicesKeepsTheLatestVersionOfEachDeviceSortedByName()
        {
            // The tool as installed for the try: its exe and dlls with an empty profile beside them.
            string bin = Path.GetDirectoryName(typeof(RepToolTests).Assembly.Location);
            string folder = Path.Combine(Path.GetTempPath(), "RepTool.Tests", Path.GetRandomFileName());
            Directory.CreateDirectory(Path.Combine(folder, "Profiles"));
            File.Copy(Path.Combine(bin, "RepTool.exe"), Path.Combine(folder, "RepTool.exe"));
            // The xunit assemblies and the RepTool-prefixed assemblies are left out; the
            // executable is copied separately.
            foreach (string dll in Directory.GetFiles(bin, "*.dll"))
                if (!Path.GetFileName(dll).StartsWith("xunit", StringComparison.OrdinalIgnoreCase) && !Path.GetFileName(dll).StartsWith("RepTool", StringComparison.OrdinalIgnoreCase))
                    File.Copy(dll, Path.Combine(folder, Path.GetFileName(dll)));
            File.WriteAllText(Path.Combine(folder, "Profiles", "Std.profile"), "<Profile />");
            File.WriteAllLines(Path.Combine(folder, "devices.txt"), new[] { "; devices of the build", "Vendor/Drive/1.0.0.0", "Vendor/Drive/1.10.0.0", "", "Other/IO/2.0.0.0", "Vendor/Drive/1.2.0.0" });

            var info = new ProcessStartInfo("mono", "RepTool.exe --profile=Std --calculateReducedListOfDevices devices.txt reduced.txt")
            {
                WorkingDirectory = folder,
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            // MONO_IOMAP=all makes mono ignore case in file paths. HOME points at the scratch
            // folder, so any user files the tool writes land there.
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            info.EnvironmentVariables["HOME"] = folder;
            using (var process = Process.Start(info))
            {
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                // The tool's output serves as the assertion message, so a failing run shows what
                // it printed.
                Assert.True(process.ExitCode == 0, output);
            }
            Assert.Equal(new[] { "Other/IO/2.0.0.0", "Vendor/Drive/1.10.0.0" }, File.ReadAllLines(Path.Combine(folder, "reduced.txt")));
        }
    }
}
