/*
 * Drives the package manager's command line through one plug-in's life in a throwaway
 * installation. It installs the PInvoke assembly, adds it to the Std profile, checks the profile,
 * uninstalls it and checks again. Each step is a separate process run from Common with the same
 * bootstrap file, so all state passes between steps through the files under Root. The plug-in is
 * identified everywhere by a guid computed from its assembly name and by the version read from the
 * file.
 */
using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using Xunit;

namespace Programs.Tests
{
    public class PackageManagerCommandLineTests
    {
        [Fact]
        public void PlugInIsInstalledListedInTheProfileAndUninstalled()
        {
            // An installation made for the try: the command line in Common, an empty profile, and a
            // plug-in assembly to install.
            string folder = ProgramRunner.NewFolder();
            string common = Path.Combine(folder, "Root", "Common");
            string plugIns = Path.Combine(folder, "Root", "PlugIns");
            Directory.CreateDirectory(common);
            Directory.CreateDirectory(plugIns);
            Directory.CreateDirectory(Path.Combine(folder, "Root", "Profiles"));
            Directory.CreateDirectory(Path.Combine(folder, "Source"));
            foreach (string file in new[] { "IPMCLI.exe", "PELTELOR.ElreVia.Core.dll", "PELTELOR.ElreVia.Utilities.dll", "PELTELOR.ElreVia.PInvoke.dll", "ELREVIA.AuthZipArchive.dll", "BouncyCastle.Cryptography.dll" })
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file), Path.Combine(common, file));
            string plugIn = Path.Combine(folder, "Source", "PELTELOR.ElreVia.PInvoke.dll");
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PELTELOR.ElreVia.PInvoke.dll"), plugIn);
            File.WriteAllText(Path.Combine(folder, "Root", "Profiles", "Std.profile"), "<Profile/>");
            // An empty bootstrap file, passed with -bootstrapfile to every call and resolved
            // against the working folder.
            File.WriteAllText(Path.Combine(folder, "boot.txt"), "");
            // MD5 yields exactly the 16 bytes that the Guid constructor requires.
            Guid guid = new Guid(MD5.Create().ComputeHash(Encoding.UTF8.GetBytes("PELTELOR.ElreVia.PInvoke")));
            // Reads the version from the file's metadata without loading the assembly into the
            // test.
            string version = AssemblyName.GetAssemblyName(plugIn).Version.ToString();
            string exe = Path.Combine(common, "IPMCLI.exe");
            string boot = " -bootstrapfile:boot.txt";

            Assert.Equal(0, ProgramRunner.Run(exe, "-install:\"" + plugIn + "\"" + boot, folder, out string install));
            // guid.ToString("N") writes 32 hex digits without dashes or braces, the form used for
            // the install folder under PlugIns.
            Assert.True(File.Exists(Path.Combine(plugIns, guid.ToString("N"), version, "PELTELOR.ElreVia.PInvoke.dll")), install);
            // -addplugin takes profile name, guid and version separated by semicolons; the guid
            // goes in here in its default dashed form.
            Assert.Equal(0, ProgramRunner.Run(exe, "-addplugin:Std;" + guid + ";" + version + boot, folder, out string add));
            Assert.Equal(0, ProgramRunner.Run(exe, "-checkprofile:Std" + boot, folder, out string check));
            Assert.Contains("OK      PELTELOR.ElreVia.PInvoke", check);
            // -uninstall separates guid and version by a comma, unlike -addplugin.
            Assert.Equal(0, ProgramRunner.Run(exe, "-uninstall:" + guid + "," + version + boot, folder, out string uninstall));
            Assert.False(Directory.Exists(Path.Combine(plugIns, guid.ToString("N"), version)), uninstall);
            // With the plug-in removed, the same profile that passed before now fails with exit
            // code 1 and is reported as MISSING.
            Assert.Equal(1, ProgramRunner.Run(exe, "-checkprofile:Std" + boot, folder, out string missing));
            Assert.Contains("MISSING", missing);
        }
    }
}
