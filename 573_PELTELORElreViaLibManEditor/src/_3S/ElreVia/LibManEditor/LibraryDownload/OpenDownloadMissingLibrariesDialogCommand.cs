/*
 * Implements a command, usable from the context menu or as the batch command "libman
 * opendownloadmissinglibrariesdialog", that collects an object's unavailable libraries. It either
 * shows the download dialog or, in no-UI batch mode, downloads through a LibraryDownloadController
 * with no listener inside one undo compound action. The command applies only when exactly one node
 * is selected in the primary project and that node's object type supports library download. The
 * public overload by project handle and object guid always opens the dialog, and the message
 * details menu reaches the dialog through it.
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
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManEditor.LibraryDownload {
	[TypeGuid("{0AE00F1A-9483-402B-96BD-54B568FD2520}")]
	internal sealed class OpenDownloadMissingLibrariesDialogCommand : IStandardCommand,
		IOpenDownloadMissingLibrariesDialogCommand {

		/// <summary>
		/// Reads this class's TypeGuid attribute by reflection on every access.
		/// </summary>
		static internal Guid Guid =>
			((TypeGuidAttribute) typeof(OpenDownloadMissingLibrariesDialogCommand).
				 GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid;

		static readonly string[] BATCH_COMMAND = {"libman", "opendownloadmissinglibrariesdialog"};
		public string[] CreateBatchArguments() => new string[0];

		public string ToolTipText => Name;

		/// <summary>
		/// Visible only in context menus, only while library download is not switched off in the
		/// options, and only when a download-capable object is the single selection. Enabled checks
		/// the selection alone.
		/// </summary>
		public bool IsVisible(bool bContextMenu) {
			return !OptionsHelper.LibraryDownloadNotSupported && (bContextMenu && IsLibManSelected());
		}

		public Icon LargeIcon => SmallIcon;
		public string Description => Strings.DownloadMissingLibraries_Description;
		public string Name => Strings.DownloadMissingLibraries_Name;
		public bool Enabled => IsLibManSelected();

		/// <summary>
		/// Only an exact first argument of "noUI" suppresses the dialog; any other argument, or
		/// none, opens it. Without a single selected object, nothing happens.
		/// </summary>
		public void ExecuteBatch(string[] arguments) {
			bool bNoUi = false;
			if (arguments != null && arguments.Length > 0) {
				bNoUi =  arguments[0] == "noUI";
			}

			
			IMetaObjectStub stub = GetSelectedMetaObjectStub();
			if (stub != null) {
				ILibManObjectSupportsLibraryDownload libManObject =
					APEnvironment.ObjectMgr
						.GetObjectToRead(stub.ProjectHandle, stub.ObjectGuid)
						.Object as ILibManObjectSupportsLibraryDownload;
				OpenDownloadMissingLibrariesDialog(libManObject, bNoUi);
			}
		}

		public void AddedToUI() {}

		public Icon SmallIcon {
			get {
				return APEnvironment.Engine.ResourceManager.GetIcon(
					GetType(), "_3S.ElreVia.LibManEditor.Resources.Download.ico");
			}
		}

		public void RemovedFromUI() {}
		public Guid Category => LibraryManagerCommandCategory.TypeGuid;
		public string[] BatchCommand => BATCH_COMMAND;

		/// <summary>
		/// Returns null when there is no primary project, no selection, or more than one selected
		/// node.
		/// </summary>
		private IMetaObjectStub GetSelectedMetaObjectStub() {

			IMetaObjectStub iStub = null;
			IProject project = APEnvironment.Engine.Projects.PrimaryProject;
			if (project != null && project.SelectedSVNodes != null &&
			    project.SelectedSVNodes.Length == 1) {
				iStub = project.SelectedSVNodes[0].GetMetaObjectStub();
			}
			return iStub;
		}

		bool IsLibManSelected() {
			bool bIsLibManSelected = false;
			IMetaObjectStub iStub = GetSelectedMetaObjectStub();
			if (iStub != null) {
				bIsLibManSelected =
					typeof(ILibManObjectSupportsLibraryDownload).IsAssignableFrom(iStub.ObjectType);
			}
			return bIsLibManSelected;
		}

		/// <summary>
		/// The object must implement both interfaces, otherwise nothing happens. The project handle
		/// and object guid come from its meta object.
		/// </summary>
		internal void OpenDownloadMissingLibrariesDialog(
			ILibManObjectSupportsLibraryDownload libManObject, bool bNoUI) {

			ILibManObject libManObj = libManObject as ILibManObject;
			if (libManObject != null && libManObj != null) {

				IEnumerable<ILibraryDownloadItem> unavailableLibraries;
				unavailableLibraries = libManObject.CollectUnavailableLibraries();

				if (bNoUI) {

					// With a null listener there is no dialog; final states end up as Error or
					// Information messages in the message storage.
					var controller = new LibraryDownloadController(null, false);
					controller.Initialize(unavailableLibraries, libManObj.MetaObject.ProjectHandle,
						libManObj.MetaObject.ObjectGuid);
					controller.DownloadMissingLibrariesCompoundAction();

				} else {
					// A fixed key under which the dialog's state and position are restored before
					// it is shown and stored after it closes.
					var guid = new Guid("{1332A910-9728-47BA-929E-3E0B5BEF4D96}");
					var dialog = new LibraryDownloadDialog(unavailableLibraries,
						libManObj.MetaObject.ProjectHandle, libManObj.MetaObject.ObjectGuid);
					DialogHelper.RestoreStateWithPosition(dialog, guid);
					dialog.ShowDialog(APEnvironment.FrameForm);
					DialogHelper.StoreState(dialog, guid);
				}
			}
		}

		/// <summary>
		/// Does nothing when the object does not exist. Otherwise it always opens the dialog, never
		/// the no-UI path.
		/// </summary>
		public void OpenDownloadMissingLibrariesDialog(int iProjectHandle, Guid gdObject) {

			if (APEnvironment.ObjectMgr.ExistsObject(iProjectHandle, gdObject)) {
				var libManObject =
					APEnvironment.ObjectMgr.GetObjectToRead(
						iProjectHandle, gdObject).Object as ILibManObjectSupportsLibraryDownload;
				bool bNoUI = false;
				OpenDownloadMissingLibrariesDialog(libManObject, bNoUI);
			}
		}
	}
}
