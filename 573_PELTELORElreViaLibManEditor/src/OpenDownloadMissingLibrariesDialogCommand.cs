/*
 * Finds the libraries that a library manager object cannot resolve and offers them for download.
 * This happens either in a dialog or, in batch mode with "noUI", directly through
 * LibraryDownloadController. The menu and batch paths act on the single node selected in the
 * primary project. The public overload that takes a project handle and GUID serves callers such as
 * the message launcher. Every path ends in the internal OpenDownloadMissingLibrariesDialog, which
 * does nothing unless the object implements both library manager interfaces.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManEditor
{
   [TypeGuid("{0AE00F1A-9483-402B-96BD-54B568FD2520}")]
   internal sealed class OpenDownloadMissingLibrariesDialogCommand : IStandardCommand, IOpenDownloadMissingLibrariesDialogCommand
   {
      internal static Guid Guid
      {
         // Reads the GUID from the class's own TypeGuid attribute, so the two cannot drift apart.
         get { return ((TypeGuidAttribute)typeof(OpenDownloadMissingLibrariesDialogCommand).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid; }
      }

      public string[] CreateBatchArguments()
      {
         return new string[] { };
      }

      public string ToolTipText
      {
         get { return Name; }
      }

      /// <summary>
      /// Shown only in context menus, only when OptionsHelper.LibraryDownloadNotSupported is unset,
      /// and only for a selected download-capable library manager.
      /// </summary>
      public bool IsVisible(bool bContextMenu)
      {
         if (OptionsHelper.LibraryDownloadNotSupported) return false;
         return bContextMenu && IsLibManSelected();
      }

      public Icon LargeIcon
      {
         get { return SmallIcon; }
      }

      public string Description
      {
         get { return Strings.DownloadMissingLibraries_Description; }
      }

      public string Name
      {
         get { return Strings.DownloadMissingLibraries_Name; }
      }

      public bool Enabled
      {
         get { return IsLibManSelected(); }
      }

      /// <summary>
      /// Only the first argument is examined, and only the exact, case-sensitive text "noUI" skips
      /// the dialog; the object always comes from the current selection, not from the arguments.
      /// </summary>
      public void ExecuteBatch(string[] arguments)
      {
         bool noUI = false;
         if (arguments != null && arguments.Length > 0)
         {
            noUI = (arguments[0] == "noUI");
         }
         IMetaObjectStub selectedMetaObjectStub = GetSelectedMetaObjectStub();
         if (selectedMetaObjectStub != null)
         {
            ILibManObjectSupportsLibraryDownload libManObject = APEnvironment.ObjectMgr.GetObjectToRead(selectedMetaObjectStub.ProjectHandle, selectedMetaObjectStub.ObjectGuid).Object as ILibManObjectSupportsLibraryDownload;
            OpenDownloadMissingLibrariesDialog(libManObject, noUI);
         }
      }

      public void AddedToUI()
      {
      }

      public Icon SmallIcon
      {
         get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.LibManEditor.Resources.Download.ico"); }
      }

      public void RemovedFromUI()
      {
      }

      public Guid Category
      {
         get { return LibraryManagerCommandCategory.TypeGuid; }
      }

      public string[] BatchCommand
      {
         get { return BATCH_COMMAND; }
      }

      private static readonly string[] BATCH_COMMAND = new string[] { "libman", "opendownloadmissinglibrariesdialog" };

      private IMetaObjectStub GetSelectedMetaObjectStub()
      {
         IMetaObjectStub result = null;
         IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
         // Yields a stub only when exactly one node is selected; no selection or a multi-selection
         // gives null, which also makes Enabled false.
         if (primaryProject != null && primaryProject.SelectedSVNodes != null && 1 == primaryProject.SelectedSVNodes.Length)
         {
            result = primaryProject.SelectedSVNodes[0].GetMetaObjectStub();
         }
         return result;
      }

      private bool IsLibManSelected()
      {
         bool result = false;

         IMetaObjectStub selectedMetaObjectStub = GetSelectedMetaObjectStub();
         if (selectedMetaObjectStub != null)
         {
            // Decided from the stub's declared object type.
            result = typeof(ILibManObjectSupportsLibraryDownload).IsAssignableFrom(selectedMetaObjectStub.ObjectType);
         }
         return result;
      }

      internal void OpenDownloadMissingLibrariesDialog(ILibManObjectSupportsLibraryDownload libManObject, bool bNoUI)
      {
         LibManObject.ILibManObject lmo = libManObject as LibManObject.ILibManObject;
         if (libManObject != null && lmo != null)
         {
            // The unavailable libraries are collected once and handed either to the controller or
            // to the dialog.
            IEnumerable<ILibraryDownloadItem> enumerable = libManObject.CollectUnavailableLibraries();
            if (bNoUI)
            {
               LibraryDownloadController controller = new LibraryDownloadController(null);
               controller.Initialize(enumerable, lmo.MetaObject.ProjectHandle, lmo.MetaObject.ObjectGuid);
               controller.DownloadMissingLibrariesCompoundAction();
            }
            else
            {
               // Fixed key under which the dialog's position and size are saved. Restoring before
               // ShowDialog and storing after it reopens the dialog with the user's last layout.
               Guid guidStatePosSize = new Guid("{1332A910-9728-47BA-929E-3E0B5BEF4D96}");

               LibraryDownloadDialog dlgMissingLibs = new LibraryDownloadDialog(enumerable, lmo.MetaObject.ProjectHandle, lmo.MetaObject.ObjectGuid);
               DialogHelper.RestoreStateWithPosition(dlgMissingLibs, guidStatePosSize);
               dlgMissingLibs.ShowDialog(APEnvironment.FrameForm);
               DialogHelper.StoreState(dlgMissingLibs, guidStatePosSize);
            }
         }
      }

      public void OpenDownloadMissingLibrariesDialog(int iProjectHandle, Guid gdObject)
      {
         // Does nothing when the object no longer exists in the project.
         if (APEnvironment.ObjectMgr.ExistsObject(iProjectHandle, gdObject))
         {
            ILibManObjectSupportsLibraryDownload libManObject = APEnvironment.ObjectMgr.GetObjectToRead(iProjectHandle, gdObject).Object as ILibManObjectSupportsLibraryDownload;
            bool bNoUI = false;
            OpenDownloadMissingLibrariesDialog(libManObject, bNoUI);
         }
      }
   }
}
