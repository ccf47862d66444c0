using System;
using System.Collections.Generic;
using System.IO;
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

namespace ObjectManagerUtilities.Tests
{
   /// <summary>A type of the add-on plug-in (this assembly).</summary>
   [TypeGuid("{C3A8F1D2-6E47-4B19-8D5A-0F2E7B9C4D61}")]
   public class AddOnObjectType { }

   /// <summary>
   /// The host's package engine: the packages installed, as the tests set them (394's engine needs its
   /// package database, installer and security hosts behind it).
   /// </summary>
   [SystemInterface("_3S.ElreVia.PackageManagement.IPackageEngine")]
   public class TestPackageEngine : IPackageEngine
   {
      public static readonly List<IPackageInstallationInfo> Installed = new List<IPackageInstallationInfo>();
      public IPackageInstallationInfo[] GetInstalledPackages() => Installed.ToArray();
      public IPackage LoadCompressedPackage(Stream stream) => throw new NotSupportedException();
      public IPackage LoadExtractedPackage(Stream stream, string stBaseDir) => throw new NotSupportedException();
      public IPackageInstallationContext CreateContext(IPackage package) => throw new NotSupportedException();
      public IPackageInstallationContext GetInstalledPackage(Guid id, Version version) => throw new NotSupportedException();
      public bool Install(IPackageInstallationContext context) => throw new NotSupportedException();
      public void Uninstall(IPackageInstallationContext context) => throw new NotSupportedException();
   }

   /// <summary>The host's projects: the primary one, as a test opens it.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IProjectManager")]
   public class TestProjectManager : PELTELOR.ElreVia.Core.IProjectManager
   {
      public static PELTELOR.ElreVia.Core.IProject Primary;
      public PELTELOR.ElreVia.Core.IProject PrimaryProject => Primary;
      public PELTELOR.ElreVia.Core.IProject[] Projects => new[] { Primary };
      public PELTELOR.ElreVia.Core.IProject GetProjectByHandle(int nProjectHandle) => Primary?.Handle == nProjectHandle ? Primary : null;
      public event PELTELOR.ElreVia.Core.PrimaryProjectSwitchedEventHandler PrimaryProjectSwitched, BeforePrimaryProjectSwitched, AfterPrimaryProjectSwitched;
   }

   public class ProfileExtensionTests
   {
      private static readonly Guid AddOnPlugIn = new Guid("7D1C5E2A-4B3F-4A8E-9C61-2F0B8D3E5A14");
      private static readonly Guid AddOnType = new Guid("{C3A8F1D2-6E47-4B19-8D5A-0F2E7B9C4D61}");

      /// <summary>
      /// The profile extension service finds the installed package that owns a type the profile lacks; the
      /// dialog, answered with Yes, extends the profile made for the test with that package's plug-ins and
      /// hands back the file of the extended profile.
      /// </summary>
      [Fact]
      public void MissingTypeOfAnAddOnPackageExtendsTheProfile()
      {
         // the host's plug-ins (this part, and this assembly as the add-on) sit beside the tests
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(ProfileExtensionTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
         ComponentManager.Singleton.InitializePlugInCache(null);
         // the active profile holds the add-on plug-in as an extension
         var active = new Profile();
         active.SetVersionConstraint(AddOnPlugIn, new ExactVersionConstraint(new Version(2, 1, 0, 0)));
         active.SetExtension(AddOnPlugIn, true);
         ComponentManager.Singleton.ProfileList.SaveProfile("Active", active);
         ComponentManager.Singleton.ActiveProfileName = "Active";
         Guid packageId = Guid.NewGuid();
         var plugInInfo = Mock.Of<IPluginInfo>(p => p.PluginGuid == AddOnPlugIn && p.PluginVersion == new Version(2, 1, 0, 0));
         var package = new Mock<IPackageInstallationInfo2>();
         package.Setup(p => p.Id).Returns(packageId);
         package.Setup(p => p.Version).Returns(new Version(1, 0));
         package.Setup(p => p.Name.LocalizedString).Returns("Add-on");
         package.Setup(p => p.PluginInfos).Returns(new[] { plugInInfo });
         TestPackageEngine.Installed.Add(package.Object);

         var service = (IProfileExtensionService2)ComponentManager.Singleton.CreateInstance(new Guid("{6436B1AD-31CF-48E9-82D8-6961E5CD6035}"));
         MissingTypeInformation2[] missing = service.GetMissingTypeInformation(new[] { AddOnType }).ToArray();
         Assert.Equal(packageId, Assert.Single(missing).OwningPackageId);

         var objectManager = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
         int nProjectHandle = objectManager.LoadProject(new MemoryStream(System.Text.Encoding.UTF8.GetBytes("<Project/>")), "Project", Path.GetTempPath());
         TestProjectManager.Primary = Mock.Of<PELTELOR.ElreVia.Core.IProject>(p => p.Handle == nProjectHandle);
         var profile = new Profile();   // the profile the project is to be saved under, which lacks the add-on
         var dialog = (IProfileExtensionDialog2)ComponentManager.Singleton.CreateInstance(new Guid("{0EC215B4-22F1-446F-A2F4-6F14121741F8}"));
         dialog.Initalize(profile, "Dev", missing);
         var form = (Form)dialog;
         form.Show();
         form.Controls.OfType<Button>().Single(b => b.Name == "_btnYes").PerformClick();
         form.Close();

         Assert.Equal(ProfileExtensionResult.ExtendProfile, dialog.Result);
         Profile extended = Profile.FromFile(dialog.ProfileToUse);
         Assert.Equal("2.1.0.0", extended.GetVersionConstraint(AddOnPlugIn).ToString());
         Assert.True(extended.IsExtension(AddOnPlugIn));
         File.Delete(dialog.ProfileToUse);
         // the types that the extension brings in are recorded with the project
         Assert.True(objectManager.ExistsAuxiliaryFileEntry(nProjectHandle, "MissingTypeInformation"));
      }
   }
}
