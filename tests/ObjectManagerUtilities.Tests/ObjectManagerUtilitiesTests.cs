/*
 * Runs the object manager utilities against a project built in memory, and the custom
 * informational profile service against the folder of TestSandboxService. The static constructor
 * creates the system instances once and keeps the object manager for both tests. The first test
 * loads a project from an XML string and builds a tree of mocked objects, whose interfaces decide
 * which nodes count as devices or applications. It then queries the utilities through the shared
 * instance that serves IObjectManagerUtilities3. The second test saves a profile, reads it back,
 * and uses TestMessageService.Errors to confirm that no error was reported.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Moq;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using Xunit;

namespace ObjectManagerUtilities.Tests
{
   public class ObjectManagerUtilitiesTests
   {
      /// <summary>
      /// Set once in the static constructor and shared by both tests.
      /// </summary>
      private static readonly IObjectManager ObjectMgr;

      static ObjectManagerUtilitiesTests()
      {
         // System instances are created first, so the object manager lookup that follows finds
         // one.
         ComponentManager.Singleton.CreateSystemInstances();
         ObjectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
      }

      [Fact]
      public void TheUtilitiesThatPlugInsInjectFindApplicationsByOwnerTypeAndQualifiedName()
      {
         // Dev (device) > Plc > App (application) > Pou, and a second device Other > App.
         int nHandle = ObjectMgr.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes("<Project Profile='p'/>")), "p", Path.GetTempPath());
         // Mock.Of gives an object that implements only the interface it names, so Dev matches
         // IDeviceObject while Plc, a plain IObject, matches neither devices nor applications.
         Guid dev = ObjectMgr.AddObject(nHandle, Guid.Empty, Guid.NewGuid(), Mock.Of<IDeviceObject>(), "Dev", -1);
         Guid plc = ObjectMgr.AddObject(nHandle, dev, Guid.NewGuid(), Mock.Of<IObject>(), "Plc", -1);
         Guid app = ObjectMgr.AddObject(nHandle, plc, Guid.NewGuid(), Mock.Of<IApplicationObject>(), "App", -1);
         Guid pou = ObjectMgr.AddObject(nHandle, app, Guid.NewGuid(), Mock.Of<IObject>(), "Pou", -1);
         // A second device holds an application that is also named App, so the name alone does not
         // single out an application; the device in front of it does.
         Guid other = ObjectMgr.AddObject(nHandle, Guid.Empty, Guid.NewGuid(), Mock.Of<IDeviceObject>(), "Other", -1);
         Guid otherApp = ObjectMgr.AddObject(nHandle, other, Guid.NewGuid(), Mock.Of<IApplicationObject>(), "App", -1);

         // as the plug-ins' dependency bags get it: the shared instance that serves the interface
         var utilities = (IObjectManagerUtilities3)ComponentManager.Singleton.GetSharedInstance(typeof(IObjectManagerUtilities3));

         // The nearest owner of Pou that is an application is App. Above Plc there is only Dev,
         // which is a device, so the next check gives null.
         Assert.Equal(app, utilities.FindOwningObject(nHandle, pou, typeof(IApplicationObject)).ObjectGuid);
         Assert.Null(utilities.FindOwningObject(nHandle, plc, typeof(IApplicationObject)));
         // All applications in the project, with app before otherApp as this assertion expects;
         // the following call limits the search to the objects under Other.
         Assert.Equal(new[] { app, otherApp }, utilities.GetAllMetaObjectStubs(nHandle, typeof(IApplicationObject)).Select(s => s.ObjectGuid));
         Assert.Equal(new[] { otherApp }, utilities.GetAllMetaObjectStubs(nHandle, typeof(IApplicationObject), other).Select(s => s.ObjectGuid));
         // The device's name comes first, then the application's, and the Plc in between is left
         // out, giving "Dev.App".
         Assert.Equal("Dev.App", utilities.GetFullApplicationName(ObjectMgr.GetMetaObjectStub(nHandle, app)));
         // "Other.App" is resolved with IDeviceObject as the type of the qualifying part, which
         // picks otherApp rather than app.
         Assert.Equal(otherApp, utilities.FindObject(nHandle, typeof(IApplicationObject), "Other.App", new[] { typeof(IDeviceObject) }).ObjectGuid);
         // HasParent looks through several levels: Pou, then App, then Plc, then Dev.
         Assert.True(utilities.HasParent(ObjectMgr.GetMetaObjectStub(nHandle, pou), ObjectMgr.GetMetaObjectStub(nHandle, dev)));
         Assert.False(utilities.HasParent(ObjectMgr.GetMetaObjectStub(nHandle, pou), ObjectMgr.GetMetaObjectStub(nHandle, other)));
         // The nearest devices above the two applications are Dev and Other, so the applications
         // do not share a parent of that type.
         Assert.False(utilities.HaveSameParent(ObjectMgr.GetMetaObjectStub(nHandle, app), ObjectMgr.GetMetaObjectStub(nHandle, otherApp), typeof(IDeviceObject)));
      }

      [Fact]
      public void ACustomInformationalProfileIsStoredUnderItsNameAndReadBack()
      {
         // CreateInstanceOf gives a new service for this test.
         var service = (ICustomInformationalProfileService)ComponentManager.Singleton.CreateInstanceOf(typeof(ICustomInformationalProfileService));
         Assert.Empty(service.ProfileNames);   // no profile folder yet
         var profile = new Profile();
         Guid plugIn = Guid.NewGuid();
         // The profile holds one plug-in with an exact version of 3.5.1, marked as an extension.
         profile.SetVersionConstraint(plugIn, new ExactVersionConstraint(new Version(3, 5, 1)));
         profile.SetExtension(plugIn, true);

         service.SaveProfile(profile, "Dev_Extended");

         Assert.Empty(TestMessageService.Errors);
         // The profile is written under TestSandboxService.Folder as the profile name plus
         // ".profile".
         Assert.True(File.Exists(Path.Combine(TestSandboxService.Folder, "ELREVIA", "CustomInformationalProfiles", "Dev_Extended.profile")));
         Assert.Equal(new[] { "Dev_Extended" }, service.ProfileNames);
         Profile read = service.GetProfile("Dev_Extended");
         Assert.Equal("3.5.1", read.GetVersionConstraint(plugIn).ToString());
         Assert.Equal(new[] { plugIn }, read.GetEntries());
         // Asking for a name that was never saved throws ProfileLoadException, and the exception
         // carries the requested name.
         Assert.Equal("Missing", Assert.Throws<ProfileLoadException>(() => service.GetProfile("Missing")).ProfileName);
         // The sandbox folder is deleted only if every assertion above has passed.
         Directory.Delete(TestSandboxService.Folder, true);
      }
   }
}
