/*
 * Ties trend recording into project events once all system instances exist. Before a compile, the
 * application's trend recording manager puts its language model. Before an application download,
 * that manager acts on the download. After an offline boot application is created, a local trend
 * storage file is written for each recording object under the boot folder. When a trend recording
 * object is added, it is bound to a new global text list. The first three handlers work on the
 * primary project, and every handler reaches services through APEnvironment.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.TrendRecordingObjects.Download;

namespace PELTELOR.ElreVia.TrendRecordingObjects
{
  [SystemInterface("PELTELOR.ElreVia.TrendRecordingObjects.TrendRecordingEventWatcher")]
  [TypeGuid("{09E4D098-4C55-4DEC-B052-F46B764E0F26}")]
  internal sealed class TrendRecordingEventWatcher : ISystemInstanceRequiresInitialization
  {
    /// <summary>
    /// Subscribes only when every system instance is available, since each handler calls other
    /// services through APEnvironment.
    /// </summary>
    public void OnAllSystemInstancesAvailable()
    {
      APEnvironment.LanguageModelMgr.BeforeCompile += OnLanguageModelMgr_BeforeCompile;
      APEnvironment.OnlineMgr.BeforeApplicationDownload += OnOnlineMgr_BeforeApplicationDownload;
      APEnvironment.OnlineMgr.AfterOfflineBootApplication += OnOnlineMgr_AfterOfflineBootapplication;
      APEnvironment.ObjectMgr.ObjectAdded += OnTrendRecordingObjectAdded;
    }

    /// <summary>
    /// Compile events carrying an empty application GUID are ignored; for any other application its
    /// direct sub-objects are searched for a manager.
    /// </summary>
    private void OnLanguageModelMgr_BeforeCompile(object sender, CompileEventArgs e)
    {
      Debug.Assert(APEnvironment.Engine.Projects.PrimaryProject != null);

      if (Guid.Empty != e.ApplicationGuid)
      {
        var projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
        TrendRecordingManagerObject tro;
        if (IsApplicationWithTrendRecordingManager(projectHandle, e.ApplicationGuid, out tro))
        {
          tro.PutLanguageModel();
        }
      }
    }

    /// <summary>
    /// Unlike the compile handler, no empty-GUID check is made; the event's object GUID is used
    /// directly as the application GUID, and the same GUID and project handle are handed to the
    /// manager.
    /// </summary>
    private void OnOnlineMgr_BeforeApplicationDownload(object sender, OnlineCancelEventArgs e)
    {
      Debug.Assert(APEnvironment.Engine.Projects.PrimaryProject != null);
      TrendRecordingManagerObject tro;
      if (
        IsApplicationWithTrendRecordingManager(APEnvironment.Engine.Projects.PrimaryProject.Handle, e.ObjectGuid, out tro)
        )
      {
        tro.OnDuringApplicationDownload(APEnvironment.Engine.Projects.PrimaryProject.Handle, e.ObjectGuid);
      }
    }

    private void OnOnlineMgr_AfterOfflineBootapplication(object sender, OnlineEventArgs e)
    {
      var oea2 = e as OnlineEventArgs2;
      // Reacts only to extended OnlineEventArgs2 whose cause is Offline; plain OnlineEventArgs or
      // other causes leave the handler without effect.
      if ((oea2 != null) && (OnlineEventCause.Offline == oea2.Cause))
      {
        var currentProject = APEnvironment.Engine.Projects.PrimaryProject;
        if (currentProject != null)
        {
          var projectHandle = currentProject.Handle;
          var objectGuid = e.GuidObject;
          var stub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
          // this may be null
          IDeviceObject5 device = null;
          // The device is the owning IDeviceObject of the event's object and is kept only if it
          // also implements IDeviceObject5; in every other case device stays null and is passed on
          // that way.
          if (stub != null)
          {
            var deviceStub = APEnvironment.ObjectMgrUtilities.FindOwningObject(projectHandle, stub.ObjectGuid,
              typeof(IDeviceObject));

            if (deviceStub != null)
            {
              var mo = APEnvironment.ObjectMgr.GetObjectToRead(deviceStub.ProjectHandle, deviceStub.ObjectGuid);
              if ((mo != null) && (mo.Object is IDeviceObject5))
              {
                device = (IDeviceObject5)mo.Object;
              }
            }
          }

          // create boot project folder structure
          var folders = oea2.Data as string;
          if (folders != null)
          {
            // The last backslash segment is dropped to get the boot application folder; for
            // example C:\Boot\Dev\App splits into four parts, the first three are kept and joined
            // into C:\Boot\Dev, and data with no backslash yields an empty folder.
            var foldersCompact = folders.Split('\\');
            var deviceFolders = new string[foldersCompact.Length - 1];
            Array.Copy(foldersCompact, deviceFolders, foldersCompact.Length - 1);

            var bootAppFolder = CombinePath(deviceFolders);

            // find TRM
            var trms = APEnvironment.ObjectMgrUtilities.GetAllMetaObjectStubs(projectHandle, typeof (ITrendRecordingManagerObject), objectGuid);
            // Proceeds only when exactly one trend recording manager lies under the event's
            // object; zero or several managers skip file creation entirely.
            if (trms.Count == 1)
            {
              var trendRecordingObjects = APEnvironment.ObjectMgrUtilities.GetAllObjects(projectHandle, typeof(ITrendRecordingObject2), trms[0].ObjectGuid);
              foreach (var trendRecordingObject in trendRecordingObjects)
              {
                // Recording objects not of type TrendRecordingObject, or a type derived from it,
                // are skipped, because InitialDownload is built from the concrete class.
                var tro = trendRecordingObject as TrendRecordingObject;
                if (tro != null)
                {
                  var pageSize = Utilities.GetPageSize(device);
                  var download = new InitialDownload(tro, pageSize);
                  try
                  {
                    // Folder creation sits inside the try, so a failure creating the folder or
                    // writing the file is reported as an error for that object and the loop moves
                    // on to the next one.
                    var plcLogicFolder = CreateFoldersForOfflineBootApplication(bootAppFolder, @"PlcLogic\trend");
                    download.CreateLocalTrendStorageFile(plcLogicFolder);
                  }
                  catch (Exception ex)
                  {
                    APEnvironment.MessageService.Error(ex.Message, string.Empty);
                  }
                }
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Joins segments with a backslash between them and none at either end; null or an empty array
    /// gives an empty string, and {"C:","Boot"} gives C:\Boot.
    /// </summary>
    private string CombinePath(params string[] stPaths)
    {
      var sb = new System.Text.StringBuilder();

      if (stPaths != null)
      {
        for (int i = 0; i < stPaths.Length; ++i)
        {
          if (0 < i)
          {
            sb.Append("\\");
          }
          sb.Append(stPaths[i]);
        }
      }
      return sb.ToString();
    }

    /// <summary>
    /// Path.Combine appends the relative PlcLogic\trend to the boot folder, and
    /// Directory.CreateDirectory also creates any missing parent folders, so later boot application
    /// runs reuse the same folder.
    /// </summary>
    private static string CreateFoldersForOfflineBootApplication(string stBootApplicationFolder, string stPlcLogicFolder)
    {
      var plcLogicFolder = Path.Combine(stBootApplicationFolder, stPlcLogicFolder);
      
      // create plcLogicFolder, if not yet existing
      Directory.CreateDirectory(plcLogicFolder);
    
      return plcLogicFolder;
    }

    /// <summary>
    /// Checks only the direct sub-objects of the application and returns the first one whose stub
    /// type is TrendRecordingManagerObject or a subclass, read with GetObjectToRead; when none
    /// matches, the result is false and tro is null.
    /// </summary>
    private static bool IsApplicationWithTrendRecordingManager(int nProjectHandle, Guid gdApplication, out TrendRecordingManagerObject tro)
    {
      var stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdApplication);
      var subObjectGuids = stub.SubObjectGuids;
      foreach (var subObjectGuid in subObjectGuids)
      {
        var stubSubObect = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, subObjectGuid);
        // Find the TRM within the application object.
        // Allow inherited TRM objects as well.
        if (typeof (TrendRecordingManagerObject).IsAssignableFrom(stubSubObect.ObjectType))
        {
          var metaObj = APEnvironment.ObjectMgr.GetObjectToRead(stubSubObect.ProjectHandle, stubSubObect.ObjectGuid);
          tro = (TrendRecordingManagerObject)metaObj.Object;
          return true;
        }
      }

      tro = null;
      return false;
    }

    /// <summary>
    /// Reacts to every added object but acts only on trend recording objects, giving each one its
    /// own global text list as soon as it appears in a project.
    /// </summary>
    private void OnTrendRecordingObjectAdded(object sender, ObjectEventArgs e)
    {
      // Get meta object stub to determine object type.
      // This step is necessary to cover plugin objects as well.
      var stub = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
      // Allow inherited recording objects as well.
      if (typeof (TrendRecordingObject).IsAssignableFrom(stub.ObjectType))
      {
        // Declared outside the try so the finally block can write back whatever object was
        // obtained.
        IMetaObject mo = null;
        try
        {
          // Read the recording object in order to modify it.
          mo = APEnvironment.ObjectMgr.GetObjectToModify(stub.ProjectHandle, stub.ObjectGuid);
          var trec = mo?.Object as TrendRecordingObject;
          if (trec == null)
          {
            return;
          }

          // Create a new global text list instance in order to bind it to the
          // recording object.
          trec.UpdateGlobalTextList();
        }
        finally
        {
          // Write back the modified object.
          if (mo != null)
          {
            // Runs whenever an object was obtained for modification, including the early return
            // when it is not a TrendRecordingObject, so each GetObjectToModify here is followed by
            // a SetObject.
            APEnvironment.ObjectMgr.SetObject(mo, true, null);
          }
        }
      }
    }
  }
}
