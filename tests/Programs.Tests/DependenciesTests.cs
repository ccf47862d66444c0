/*
 * Runs the dependencies program from a folder that holds only the program and the platform core,
 * with three plug-ins in an additional folder, and checks which dependencies it writes for the
 * Utilities plug-in. The plug-in is named on the command line by a guid computed from its assembly
 * name and by the version of the Utilities assembly that the tests reference. The names of the
 * written Dependency elements are then compared as a sorted set.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;
using Xunit;

namespace Programs.Tests
{
    public class DependenciesTests
    {
        [Fact]
        public void DependenciesOfAPlugInInTheAdditionalFolderAreWritten()
        {
            // The program with the platform beside it, and an additional folder of plug-ins.
            string folder = ProgramRunner.NewFolder();
            string program = Path.Combine(folder, "Program");
            // Only Extra is passed on the command line, while the plug-ins lie one level further
            // down, in its PlugIns subfolder.
            string plugIns = Path.Combine(folder, "Extra", "PlugIns");
            Directory.CreateDirectory(program);
            Directory.CreateDirectory(plugIns);
            // Only the program and the core go beside it, so Utilities, PInvoke and AuthZipArchive
            // can be found only in the additional folder.
            foreach (string file in new[] { "PELTELOR.ElreVia.Dependencies.exe", "PELTELOR.ElreVia.Core.dll" })
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file), Path.Combine(program, file));
            foreach (string file in new[] { "PELTELOR.ElreVia.Utilities.dll", "PELTELOR.ElreVia.PInvoke.dll", "ELREVIA.AuthZipArchive.dll" })
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file), Path.Combine(plugIns, file));
            // A plug-in without a Guid attribute has the guid made from its assembly name.
            Guid utilities = new Guid(MD5.Create().ComputeHash(Encoding.UTF8.GetBytes("PELTELOR.ElreVia.Utilities")));
            string version = typeof(PELTELOR.ElreVia.Utilities.LongPathFile).Assembly.GetName().Version.ToString();
            string output = Path.Combine(folder, "dependencies.xml");

            // The arguments are, in order: guid, version, output file and additional folder. The
            // two paths are quoted so that they stay single arguments.
            int exitCode = ProgramRunner.Run(Path.Combine(program, "PELTELOR.ElreVia.Dependencies.exe"),
                utilities + " " + version + " \"" + output + "\" \"" + Path.Combine(folder, "Extra") + "\"", folder, out string text);

            Assert.True(exitCode == 0, text);
            // Reads the Name attribute of every Dependency element under the root. Sorting them
            // before the comparison makes the test independent of the order in which the program
            // writes them.
            string[] names = XDocument.Load(output).Root.Elements("Dependency").Select(d => (string)d.Attribute("Name")).ToArray();
            // Exactly these two names must appear, so Utilities itself must not be listed as its
            // own dependency.
            Assert.Equal(new[] { "ELREVIA.AuthZipArchive", "PELTELOR.ElreVia.PInvoke" }, names.OrderBy(n => n).ToArray());
        }
    }
}
