/*
 * Runs the project repair program on a project with three objects: a device at the top, a folder
 * object under the device whose SVFolder also names the device, and a POU under that folder. The
 * repaired project must carry the profile named on the command line. Its parents, in document
 * order, must be empty, empty and the device: the folder moves to the top and the POU moves under
 * the device.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace Programs.Tests
{
    public class RepairProjectTests
    {
        [Fact]
        public void AnObjectUnderAFolderMovesToTheObjectTheFolderBelongsTo()
        {
            // The program in its installation folder with a profile; a project whose folder hangs
            // under a device and holds a POU.
            string folder = ProgramRunner.NewFolder();
            // The program and its libraries sit in the test folder, which serves as the
            // installation folder that holds Profiles.
            foreach (string file in new[] { "RepairProject.exe", "PELTELOR.ElreVia.Core.dll", "PELTELOR.ElreVia.Utilities.dll", "PELTELOR.ElreVia.PInvoke.dll", "ELREVIA.AuthZipArchive.dll", "BouncyCastle.Cryptography.dll" })
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file), Path.Combine(folder, file));
            Directory.CreateDirectory(Path.Combine(folder, "Profiles"));
            // The Std profile named on the command line; an empty Profile element is enough.
            File.WriteAllText(Path.Combine(folder, "Profiles", "Std.profile"), "<Profile />");
            // Fixed guids, so the expected parents can be written down and compared.
            string device = "{11111111-0000-0000-0000-000000000001}", folderObject = "{11111111-0000-0000-0000-000000000002}";
            File.WriteAllText(Path.Combine(folder, "broken.project"),
                "<Project Profile='Old'>" +
                "<Object Guid='" + device + "' Parent='" + Guid.Empty.ToString("B") + "' Name='Device' Type='{5e7b1d2a-0000-4000-8000-000000000001}'/>" +
                "<Object Guid='" + folderObject + "' Parent='" + device + "' Name='Folder' Type='{738bea1e-99bb-4f04-90bb-a7a567e74e3a}'>" +
                "<SVFolder View='{22222222-0000-0000-0000-000000000001}' Parent='" + device + "'/></Object>" +
                "<Object Guid='{11111111-0000-0000-0000-000000000003}' Parent='" + folderObject + "' Name='Pou' Type='{5e7b1d2a-0000-4000-8000-000000000002}'/>" +
                "</Project>");

            // Arguments: profile name, input project, output project, the two files relative to
            // the working folder.
            int exitCode = ProgramRunner.Run(Path.Combine(folder, "RepairProject.exe"), "Std broken.project repaired.project", folder, out string text);

            Assert.True(exitCode == 0, text);
            XElement project = XDocument.Load(Path.Combine(folder, "repaired.project")).Root;
            // The Profile attribute changes from Old to the profile passed on the command line.
            Assert.Equal("Std", (string)project.Attribute("Profile"));
            // Compared in document order: device, folder, POU.
            Assert.Equal(new[] { Guid.Empty, Guid.Empty, new Guid(device) },
                project.Elements("Object").Select(o => new Guid((string)o.Attribute("Parent"))).ToArray());
        }
    }
}
