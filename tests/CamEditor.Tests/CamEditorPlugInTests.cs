using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Lanrovel.PlcDesigner.CamEditor.Contracts;
using Lanrovel.PlcDesigner.CamEditor.Plugin;
using Lanrovel.PlcDesigner.CamEditor.Plugin.FileHandler;
using Lanrovel.PlcDesigner.CamEditor.Plugin.Model;
using Moq;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using SymbolConfig.Tests;
using Xunit;

namespace CamEditor.Tests
{
   public class CamEditorPlugInTests
   {
      internal static readonly IObjectManager ObjectMgr;

      static CamEditorPlugInTests()
      {
         // The host loads the plug-in by its assembly name.
         Assembly.Load("Lanrovel.PlcDesigner.CamEditor.Plugin");
         ComponentManager.Singleton.CreateSystemInstances();
         ObjectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
      }

      /// <summary>
      /// A project with an application whose motion objects folder (made by its factory, which adds the
      /// track group, profile reference and profile data folders) holds the cam tracks named.
      /// </summary>
      internal static (int handle, MotionObjectsFolder folder) NewProject(params string[] camTracks)
      {
         int handle = ObjectMgr.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes("<Project Profile='p'/>")), "p", Path.GetTempPath());
         TestProjectManager.Primary = Mock.Of<IProject>(p => p.Handle == handle);
         Guid app = ObjectMgr.AddObject(handle, Guid.Empty, Guid.NewGuid(), Mock.Of<IApplicationObject>(), "App", -1);
         var folderFactory = new MotionObjectsFolderFactory();
         Guid folder = ObjectMgr.AddObject(handle, app, Guid.NewGuid(), folderFactory.Create(), "MotionObjects", -1);
         folderFactory.ObjectCreated(handle, folder);
         var motionObjects = (MotionObjectsFolder)ObjectMgr.GetObjectToRead(handle, folder).Object;
         foreach (string camTrack in camTracks)
         {
            motionObjects.AddNewCamTrackObject(camTrack);
         }
         return (handle, motionObjects);
      }

      private static Guid ProfileReferenceFolder(int handle, MotionObjectsFolder folder)
      {
         foreach (Guid guid in ObjectMgr.GetObjectToRead(handle, folder.MetaObject.ObjectGuid).SubObjectGuids)
         {
            if (ObjectMgr.GetObjectToRead(handle, guid).Object is IProfileReferenceFolder)
            {
               return guid;
            }
         }
         throw new InvalidOperationException("no profile reference folder");
      }

      // The host hands out the plug-in under its system interface. A cam reference added through its
      // factory (found by its type guid) takes the cam track chosen in its wizard, and its global
      // variable list declares the cam data: one entry per segment plus one, read from the track's file.
      [Fact]
      public void ACamReferenceAddedThroughItsFactoryDeclaresTheCamDataOfItsTrack()
      {
         Assert.IsType<LanrovelMotionPlugIn>(ComponentManager.Singleton.GetSystemInstance<ILanrovelMotionPlcDesignerPlugIn>());
         var (handle, folder) = NewProject("Lift");
         IObject profileReferenceFolder = ObjectMgr.GetObjectToRead(handle, ProfileReferenceFolder(handle, folder)).Object;

         var factory = (IObjectFactory)ComponentManager.Singleton.CreateInstance(new Guid("{CACEDF1A-06CF-4658-805F-EAA2EBEDCBD6}"));
         Assert.True(factory.AcceptsParentObject(profileReferenceFolder));
         Assert.NotNull(factory.WizardPage);
         factory.ObjectNameControl.Text = "LiftCam";
         IObject camRef = factory.Create();
         Guid camRefGuid = ObjectMgr.AddObject(handle, profileReferenceFolder.MetaObject.ObjectGuid, Guid.NewGuid(), camRef, "LiftCam", -1);
         factory.ObjectCreated(handle, camRefGuid);

         string languageModel = ((ILanguageModelProvider)ObjectMgr.GetObjectToRead(handle, camRefGuid).Object).GetLanguageModel();

         Assert.Contains("name=\"LiftCamGVL\"", languageModel);
         Assert.Contains("LiftCam_Data :ARRAY[1..21] OF L_MC2P_CamDataObject;", languageModel);
         Assert.Contains("LiftCam :L_MC2P_CamRefFromFile := (sFileName := 'Lift.lcp', itfCamData := LiftCam_Data[1], udiCamDataCount := 21, xReloadable := FALSE);", languageModel);
      }

      // A reloadable cam reserves room for a second cam (twice the entries); a reference without a
      // track declares no file.
      [Fact]
      public void AReloadableCamReservesTwiceTheEntriesAndNoTrackGivesNoFile()
      {
         var (handle, folder) = NewProject("Lift");
         Guid referenceFolder = ProfileReferenceFolder(handle, folder);
         var camRef = new CamRef();
         Guid camRefGuid = ObjectMgr.AddObject(handle, referenceFolder, Guid.NewGuid(), camRef, "Spare", -1);
         camRef = (CamRef)ObjectMgr.GetObjectToRead(handle, camRefGuid).Object;
         camRef.MaximumAmountOfSegments = 10;
         camRef.IsReloadable = true;

         string languageModel = camRef.GetLanguageModel();

         Assert.Contains("Spare_Data :ARRAY[1..22] OF L_MC2P_CamDataObject;", languageModel);
         Assert.Contains("sFileName := ''", languageModel);
         Assert.Contains("xReloadable := TRUE", languageModel);
      }

      // A second cam reference of the same name (in any case) in the application is refused.
      [Fact]
      public void ACamReferenceNameIsUniqueInTheApplication()
      {
         var (handle, folder) = NewProject("Lift");
         IObject profileReferenceFolder = ObjectMgr.GetObjectToRead(handle, ProfileReferenceFolder(handle, folder)).Object;
         ObjectMgr.AddObject(handle, profileReferenceFolder.MetaObject.ObjectGuid, Guid.NewGuid(), new CamRef(), "LiftCam", -1);
         var factory = (IObjectFactory)ComponentManager.Singleton.CreateInstance(new Guid("{CACEDF1A-06CF-4658-805F-EAA2EBEDCBD6}"));
         Assert.True(factory.AcceptsParentObject(profileReferenceFolder));
         Assert.NotNull(factory.WizardPage);

         factory.ObjectNameControl.Text = "LIFTCAM";

         Assert.Throws<ObjectNameNotUniqueException>(() => factory.Create());
      }

      // The cam reference wizard opens only where the motion objects folder has a cam track to choose.
      [Fact]
      public void ACamReferenceNeedsACamTrackInItsMotionObjectsFolder()
      {
         var (handle, folder) = NewProject();
         IObject profileReferenceFolder = ObjectMgr.GetObjectToRead(handle, ProfileReferenceFolder(handle, folder)).Object;
         var factory = (IObjectFactory)ComponentManager.Singleton.CreateInstance(new Guid("{CACEDF1A-06CF-4658-805F-EAA2EBEDCBD6}"));

         Assert.False(factory.AcceptsParentObject(profileReferenceFolder));
         Assert.False(factory.AcceptsParentObject(folder));
      }

      // On the controller every cam file sits in ProfileData; any ".ccam" file is the one configuration
      // file, and a name without an extension has no place there.
      [Fact]
      public void CamFilesGoToTheProfileDataFolderOfTheController()
      {
         var handler = new CamFileHandler();

         Assert.Equal("/app/ProfileData/Lift.lcp", handler.GetFullTargetFileName("/app", "Lift.lcp", Guid.Empty));
         Assert.Equal("/app/ProfileData/ProfileDataConfig.ccam", handler.GetFullTargetFileName("/app", "x.ccam", Guid.Empty));
         Assert.Null(handler.GetFullTargetFileName("/app", "Lift", Guid.Empty));
      }
   }
}
