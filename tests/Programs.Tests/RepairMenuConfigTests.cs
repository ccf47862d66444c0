/*
 * Runs the menu repair program from a bin folder and checks that it removes the
 * CommandIconConfiguration entry from the menu files in the sibling Settings folder. Only
 * Standard.opt.menu holds that entry, so the report must count one repaired file and keep the
 * other entry in place.
 */
using System;
using System.IO;
using Xunit;

namespace Programs.Tests
{
    public class RepairMenuConfigTests
    {
        [Fact]
        public void ObsoleteIconConfigurationIsRemovedFromMenuFiles()
        {
            // Installed layout: the program in bin/, the menu configurations for all users in Settings/.
            string folder = ProgramRunner.NewFolder();
            string bin = Path.Combine(folder, "bin");
            Directory.CreateDirectory(bin);
            // Every DLL of the test output is copied, so the program finds whatever libraries it
            // loads beside it.
            foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll"))
                File.Copy(file, Path.Combine(bin, Path.GetFileName(file)));
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PELTELOR.ElreVia.RepairMenuConfig.exe"), Path.Combine(bin, "PELTELOR.ElreVia.RepairMenuConfig.exe"));
            string settings = Path.Combine(folder, "Settings");
            Directory.CreateDirectory(settings);
            // Holds the CommandIconConfiguration element next to one that must survive.
            File.WriteAllText(Path.Combine(settings, "Standard.opt.menu"),
                "<Menu><Single Name=\"CommandIconConfiguration\"><Icons/></Single><Single Name=\"Keep\">y</Single></Menu>");
            // Already free of that entry, so it must not be counted as repaired.
            File.WriteAllText(Path.Combine(settings, "Clean.opt.menu"), "<Menu><Single Name=\"Keep\">y</Single></Menu>");

            // No arguments: the menu files are found from the layout alone.
            int exitCode = ProgramRunner.Run(Path.Combine(bin, "PELTELOR.ElreVia.RepairMenuConfig.exe"), "", folder, out string output);

            Assert.Equal(0, exitCode);
            Assert.Contains("Repaired 1 file(s)", output);
            string repaired = File.ReadAllText(Path.Combine(settings, "Standard.opt.menu"));
            Assert.DoesNotContain("CommandIconConfiguration", repaired);
            Assert.Contains("Keep", repaired);
            // The closing tag must survive, so the file is still a complete document after the
            // removal.
            Assert.EndsWith("</Menu>", repaired.TrimEnd());
        }
    }
}
