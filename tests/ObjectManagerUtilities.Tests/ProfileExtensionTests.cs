using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows.Forms;
using _3S.ElreVia.PackageManagement;
using PELTELOR.ElreVia.PackageManagement;
using Moq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using Xunit;

// The test assembly is a plug-in of its own: the add-on whose type a profile lacks.
[assembly: System.Runtime.InteropServices.Guid("7D1C5E2A-4B3F-4A8E-9C61-2F0B8D3E5A14")]
[assembly: System.Reflection.AssemblyVersion("2.1.0.0")]

namespace ObjectManagerUtilities.Tests
{
   /// <summary>A type of the add-on plug-in (this assembly).</summary>
   [TypeGuid("{C3A8F1D2-6E47-4B19-8D5A-0F2E7B9C4D61}")]
   public class AddOnObjectType { }

   /// <summary>The host's projects: the primary one, as a test opens it.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IProjectManager")]
   public class TestProjectManager : PELTELOR.ElreVia.Core.IProjectManager
   {
      public static PELTELOR.ElreVia.Core.IProject Primary;
      public PELTELOR.ElreVia.Core.IProject PrimaryProject => Primary;
      public PELTELOR.ElreVia.Core.IProject[] Projects => Primary == null ? new PELTELOR.ElreVia.Core.IProject[0] : new[] { Primary };
      public PELTELOR.ElreVia.Core.IProject GetProjectByHandle(int nProjectHandle) => Primary?.Handle == nProjectHandle ? Primary : null;
      public event PELTELOR.ElreVia.Core.PrimaryProjectSwitchedEventHandler PrimaryProjectSwitched { add { } remove { } }
      public event PELTELOR.ElreVia.Core.PrimaryProjectSwitchedEventHandler BeforePrimaryProjectSwitched { add { } remove { } }
      public event PELTELOR.ElreVia.Core.PrimaryProjectSwitchedEventHandler AfterPrimaryProjectSwitched { add { } remove { } }
   }

   public class ProfileExtensionTests : IDisposable
   {
      private static readonly Guid AddOnPlugIn = new Guid("7D1C5E2A-4B3F-4A8E-9C61-2F0B8D3E5A14");
      private static readonly Guid AddOnType = new Guid("{C3A8F1D2-6E47-4B19-8D5A-0F2E7B9C4D61}");
      private static readonly Guid PackageGuid = new Guid("{2B7E9D41-5C3A-4F68-8E12-9A4D6C0B3F75}");

      private readonly string _stRoot = Path.Combine(Path.GetTempPath(), "OMUPackages" + Guid.NewGuid().ToString("N"));
      private readonly string _stBin = Path.GetDirectoryName(typeof(ProfileExtensionTests).Assembly.Location);

      public ProfileExtensionTests()
      {
         // An installation of the test's own: its package database, profiles and deferred installs in a folder made
         // for it; its plug-ins (this part, the package engine beside it, and this assembly as the add-on) those
         // beside the tests.
         Directory.CreateDirectory(_stRoot);
         ComponentManager.SetRootFolder(_stRoot);
         ComponentManager.SetRelativePlugInsFolder(_stBin);
         ComponentManager.Singleton.InitializePlugInCache(null);
      }

      public void Dispose()
      {
         File.Delete(ComponentManager.CalculatePlugInCacheFile(_stRoot, false));
         ComponentManager.SetRootFolder(null);
         ComponentManager.SetRelativePlugInsFolder("PlugIns");
         Directory.Delete(_stRoot, true);
      }

      /// <summary>A package made for the test whose one component installs the add-on plug-in.</summary>
      private string MakeAddOnPackage()
      {
         string stPackage = Path.Combine(_stRoot, "AddOn.package");
         using (ZipArchive zip = ZipFile.Open(stPackage, ZipArchiveMode.Create))
         {
            using (StreamWriter writer = new StreamWriter(zip.CreateEntry("package.manifest").Open()))
               writer.Write(
                  "<Package><General><Id>" + PackageGuid.ToString("B") + "</Id><Version>1.0.0.0</Version><Name>Add-on</Name></General>" +
                  "<Components><Component><General><Id>1</Id><Name>Plug-ins</Name></General><Items>" +
                  "<PlugIn><Path>ObjectManagerUtilities.Tests.dll</Path></PlugIn></Items></Component></Components></Package>");
            zip.CreateEntryFromFile(typeof(ProfileExtensionTests).Assembly.Location, "ObjectManagerUtilities.Tests.dll");
            zip.CreateEntry("64BitCompatible");
         }
         return stPackage;
      }

      /// <summary>The active profile holds the add-on plug-in, as an extension or as a plug-in of its own.</summary>
      private static void ActivateProfileWithAddOn(bool bExtension)
      {
         var active = new Profile();
         active.SetVersionConstraint(AddOnPlugIn, new ExactVersionConstraint(new Version(2, 1, 0, 0)));
         active.SetExtension(AddOnPlugIn, bExtension);
         ComponentManager.Singleton.ProfileList.SaveProfile("Active", active);
         ComponentManager.Singleton.ActiveProfileName = "Active";
      }

      /// <summary>Installs the add-on package through the package engine that the host finds.</summary>
      private void InstallAddOnPackage()
      {
         IPackageEngine16 engine = (IPackageEngine16)ComponentManager.Singleton.GetSharedInstance(typeof(IPackageEngine16));
         string stPackage = MakeAddOnPackage();
         IPackage package;
         using (Stream stream = File.OpenRead(stPackage))
            package = engine.LoadCompressedPackage(stream);
         Assert.True(engine.Install(engine.CreateContext(package, stPackage), true));
      }

      private static IProfileExtensionService2 CreateService()
      {
         return (IProfileExtensionService2)ComponentManager.Singleton.CreateInstance(new Guid("{6436B1AD-31CF-48E9-82D8-6961E5CD6035}"));
      }

      /// <summary>
      /// The add-on package is installed through the package engine (394) that the host finds beside this part; the
      /// profile extension service finds that package as the owner of a type the profile lacks; the dialog, answered
      /// with Yes, extends the profile with the package's plug-ins and hands back the file of the extended profile.
      /// </summary>
      [Fact]
      public void TheInstalledPackageOfAMissingAddOnTypeExtendsTheProfile()
      {
         ActivateProfileWithAddOn(true);
         InstallAddOnPackage();

         MissingTypeInformation2 missing = Assert.Single(CreateService().GetMissingTypeInformation(new[] { AddOnType }));
         Assert.Equal(PackageGuid, missing.OwningPackageId);
         Assert.Equal("Add-on", missing.OwningPackageName);
         Assert.Equal(new Version(1, 0, 0, 0), missing.OwningPackageVersion);

         var objectManager = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
         int nProjectHandle = objectManager.LoadProject(new MemoryStream(System.Text.Encoding.UTF8.GetBytes("<Project/>")), "Project", _stRoot);
         TestProjectManager.Primary = Mock.Of<PELTELOR.ElreVia.Core.IProject>(p => p.Handle == nProjectHandle);
         var profile = new Profile();   // the profile the project is to be saved under, which lacks the add-on
         var dialog = (IProfileExtensionDialog2)ComponentManager.Singleton.CreateInstance(new Guid("{0EC215B4-22F1-446F-A2F4-6F14121741F8}"));
         dialog.Initalize(profile, "Dev", new[] { missing });
         var form = (Form)dialog;
         form.Show();
         form.Controls.OfType<Button>().Single(b => b.Name == "_btnYes").PerformClick();
         form.Close();

         Assert.Equal(ProfileExtensionResult.ExtendProfile, dialog.Result);
         Profile extended = Profile.FromFile(dialog.ProfileToUse);
         File.Delete(dialog.ProfileToUse);
         Assert.Equal("2.1.0.0", extended.GetVersionConstraint(AddOnPlugIn).ToString());
         Assert.True(extended.IsExtension(AddOnPlugIn));
         // the types that the extension brings in are recorded with the project
         Assert.True(objectManager.ExistsAuxiliaryFileEntry(nProjectHandle, "MissingTypeInformation"));
      }

      /// <summary>
      /// A type whose plug-in the active profile holds as a plug-in of its own, not as an extension, names no
      /// package, though an installed package holds that plug-in.
      /// </summary>
      [Fact]
      public void ATypeOfAPlugInThatIsNoExtensionNamesNoPackage()
      {
         ActivateProfileWithAddOn(false);
         InstallAddOnPackage();

         MissingTypeInformation2 missing = Assert.Single(CreateService().GetMissingTypeInformation(new[] { AddOnType }));
         Assert.Equal(Guid.Empty, missing.OwningPackageId);
      }
   }
}
