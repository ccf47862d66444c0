/*
 * Checks that the usage analysis system instance reports the installation id found in its id file
 * and writes consent back to that file. A fresh profile is saved and made active, and the id file
 * is written under the name the instance derives. The sandbox folder and the profile file are
 * removed in the finally block even when an assertion fails.
 */
using System;
using System.Globalization;
using System.IO;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.UsageAnalysis;
using Xunit;

namespace PackageManagement.Tests
{
   public class UsageAnalysisTests
   {
      /// <summary>
      /// The usage analysis system instance reads the installation id and consent that the first run stored for this
      /// instance and profile, and reports them with the collected information; declining later is stored back.
      /// </summary>
      [Fact]
      public void InstallationInformationIsReportedAndConsentStored()
      {
         string profileName = "Usage analysis test " + Guid.NewGuid().ToString("N");
         ComponentManager.Singleton.ProfileList.SaveProfile(profileName, new Profile());
         ComponentManager.Singleton.ActiveProfileName = profileName;
         var usageAnalysis = ComponentManager.Singleton.GetSystemInstance<IUsageAnalysis>();
         Guid installationId = Guid.NewGuid();
         string rootFolder = ComponentManager.Singleton.RootFolder;
         // The name joins three parts: the root folder's own name, the hex hash of its lowercased
         // parent path with '/' turned into '\', and the hex hash of the active profile name. A
         // root with no parent hashes "(root)" instead.
         string name = $"{Path.GetFileName(rootFolder)}-{(Path.GetDirectoryName(rootFolder) ?? "(root)").ToLowerInvariant().Replace('/', '\\').GetHashCode().ToString("X", CultureInfo.InvariantCulture)}-{ComponentManager.Singleton.ActiveProfileName.GetHashCode().ToString("X", CultureInfo.InvariantCulture)}";
         string idFile = Path.Combine(TestSandboxService.Folder, "AP", "InstallationIds", name);
         Directory.CreateDirectory(Path.GetDirectoryName(idFile));
         // The first line holds the id in braces and the second holds the consent. The test
         // expects an empty second line to read as not discreet.
         File.WriteAllLines(idFile, new[] { installationId.ToString("B"), "" });
         try
         {
            Assert.False(usageAnalysis.Discreet);
            string information = usageAnalysis.RetrieveCompleteInformation();
            Assert.Contains(installationId.ToString(), information);

            usageAnalysis.Discreet = true;
            Assert.Equal("discreet", File.ReadAllLines(idFile)[1]);
         }
         finally
         {
            Directory.Delete(TestSandboxService.Folder, true);
            File.Delete(Path.Combine(ComponentManager.Singleton.ProfilesFolder, profileName + ".profile"));
         }
      }
   }
}
