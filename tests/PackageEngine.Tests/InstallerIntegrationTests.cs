using System;
using System.IO;
using System.IO.Compression;
using ELREVIA.InstallerIntegration;
using PELTELOR.ElreVia.Core.Components;
using Xunit;

namespace PackageEngine.Tests
{
   /// <summary>The installer integration (513) on the engine, asking the installer stand-in (stubs/APInstaller.CLI).</summary>
   public partial class PackageEngineTests
   {
      /// <summary>A type of the plug-in that the add-on made for the test holds (605's package UI service).</summary>
      private static readonly Guid RequiredType = new Guid("{CCCE94F1-FD8D-433a-8BF5-1FD0EF68DDFD}");

      /// <summary>
      /// The installer beside the tests (where the host's customization points the installer integration,
      /// which asks the installer's version once a process), whose catalogue holds version 1.0 of the test
      /// package with one plug-in.
      /// </summary>
      private IInstallerUIService InstallerWithAddOnInCatalogue()
      {
         string stBin = Path.GetDirectoryName(typeof(PackageEngineTests).Assembly.Location);
         string stPackage = Path.Combine(stBin, "AddOns", "Test.package");
         Directory.CreateDirectory(Path.GetDirectoryName(stPackage));
         File.Delete(stPackage);
         using (ZipArchive zip = ZipFile.Open(stPackage, ZipArchiveMode.Create))
         {
            using (StreamWriter writer = new StreamWriter(zip.CreateEntry("package.manifest").Open()))
               writer.Write(
                  "<Package><General><Id>" + PackageGuid.ToString("B") + "</Id><Version>1.0.0.0</Version><Name>Test package</Name></General>" +
                  "<Components><Component><General><Id>1</Id><Name>Plug-ins</Name></General><Items>" +
                  "<PlugIn><Path>PELTELOR.ElreVia.PackageManagementUI.dll</Path></PlugIn></Items></Component></Components></Package>");
            zip.CreateEntryFromFile(Path.Combine(stBin, "PELTELOR.ElreVia.PackageManagementUI.dll"), "PELTELOR.ElreVia.PackageManagementUI.dll");
         }
         return (IInstallerUIService)ComponentManager.Singleton.CreateInstance(new Guid("{FCF6AFC4-023C-4E2F-8FFE-7CE78635C88E}"));
      }

      /// <summary>
      /// The add-on's action comes from the engine's installed packages, which the integration reads once
      /// a process: so one test only.
      /// </summary>
      [Fact]
      public void InstallerIntegrationReportsTheMissingAddOnOfARequiredType()
      {
         IInstallerUIService installer = InstallerWithAddOnInCatalogue();

         string stMessage = installer.GetPromptMessage(new[] { new GuidAndVersion(RequiredType, new Version()) }, 0, "Std");

         Assert.Equal("The following add-ons are required:\nTest package: Missing\n", stMessage.Replace("\r", ""));
      }
   }
}
