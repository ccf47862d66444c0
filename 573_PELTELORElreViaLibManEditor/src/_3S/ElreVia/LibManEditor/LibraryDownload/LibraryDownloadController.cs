/*
 * Drives the download-missing-libraries dialog, or the same work with no dialog when the listener
 * is null. Initialize fills a tree model with the libraries an object reports as unavailable.
 * SetSelected and the download, cancel and uninstall actions then read the checked nodes and
 * switch the listener's buttons, progress indicator and visibility. NextTask and TaskProgress turn
 * per-task item counts into one progress value. After a download that was not canceled, the object
 * is asked again for unavailable libraries, and newly found ones are added and downloaded in turn.
 * Without a listener, final download states are written to the message storage. Initialize must
 * run before any member that uses the model or the library set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.LibManObject.Properties;

namespace PELTELOR.ElreVia.LibManEditor.LibraryDownload {

	sealed class LibraryDownloadController : ILibraryDownloadViewListener {
		
		/// <summary>
		/// CANCEL also serves as the idle state. It is the start value, it is set again when a
		/// download ends, and it is what Canceled reports.
		/// </summary>
		enum DialogState { DOWNLOAD = 0, CANCEL = 1 }
		DialogState _state = DialogState.CANCEL;
		
		readonly ILibraryDownloadModelListener _libraryDownloadModelListener;
		
		/// <summary>
		/// Holds every library ever added to the model. The re-collection after a download adds
		/// only libraries not yet in this set, so no library is added to the model twice.
		/// </summary>
		HashSet<ILibraryDownloadItem> _hsUnavailableLibraries;
		
		LibraryDownloadTreeModel _model;
		
		/// <summary>
		/// These identify the object whose unavailable libraries are shown. They are used for the
		/// stored messages and for asking the object again after a download.
		/// </summary>
		int _iProjectHandle;
		Guid _gdLibManObject;

		readonly ILibraryDownloadManager _libraryDownloadManager;
		/// <summary>
		/// Reused across downloads until it reports Finished, then replaced.
		/// </summary>
		LibraryDownloadProgressCallback _progressCallback;

		string _stCurrentTask;
		int _nCurrentItemsTask;
		int _nTotalItemsTask;
		int _nCurrentTasks;
		int _nTotalTasks;

		/// <summary>
		/// Keyed by item.ToString() and created on the first report.
		/// </summary>
		Dictionary<string, ILibraryDownloadItem> _htAlreadyReported;

		/// <summary>
		/// A null listener means no dialog: every control and progress call is skipped, and final
		/// download states go to the message storage. With bOmitLibraryDownloadMgr set, the
		/// download manager stays null.
		/// </summary>
		internal LibraryDownloadController(ILibraryDownloadModelListener libraryDownloadModelListener,
		                                   bool bOmitLibraryDownloadMgr = false) {
			_libraryDownloadModelListener = libraryDownloadModelListener;
			if (!bOmitLibraryDownloadMgr) {
				_libraryDownloadManager = APEnvironment.LibraryDownloadMgr;
			}
		}

		/// <summary>
		/// True while idle, after a download ends, and after CancelDownload. It is false only while
		/// a download that has not been canceled is running.
		/// </summary>
		internal bool Canceled => DialogState.CANCEL == _state;

		/// <summary>
		/// Progress is counted as 100 units per task; the item total scales the items of a task to
		/// those 100 units, and the unit is not used in that count.
		/// </summary>
		internal void NextTask(string stTask, int nItemsTotal, string stItemsUnit) {
			_stCurrentTask = stTask;
			_nCurrentItemsTask = 0;
			_nTotalItemsTask = nItemsTotal;
			_nCurrentTasks++;
		}

		/// <summary>
		/// Example: during the third task (index 2) with 40 of 100 items done, the value sent is 240.
		/// </summary>
		internal void TaskProgress(string stItem, int nItemsCompletedIncrement) {
			_nCurrentItemsTask += nItemsCompletedIncrement;
			// When the item total is 0, the task adds nothing beyond its base units. The long
			// arithmetic keeps items times 100 from overflowing, and Math.Min caps an overshoot so
			// one task never reaches the next task's range; 150 of 100 items gives 100.
			int nScaled = _nTotalItemsTask > 0
				? (int)Math.Min(100L, (long)_nCurrentItemsTask * 100 / _nTotalItemsTask)
				: 0;
			_libraryDownloadModelListener?.TaskProgress(
				_nCurrentTasks * 100 + nScaled);
		}

		private void AddMessage(string stText, Severity eSeverity) {
			APEnvironment.MessageStorage.AddMessage(LibraryDownloadMessageCategory.Singleton,
				new LibraryDownloadMessage(stText, eSeverity, _iProjectHandle, _gdLibManObject));
		}

		/// <summary>
		/// Each item is reported at most once per controller, keyed by its ToString(), so a later
		/// state of the same item is ignored. Installed is reported as Information; failed and
		/// not-supported states are reported as Error.
		/// </summary>
		private void ReportDownloadState(ILibraryDownloadItem item) {
			if (_htAlreadyReported == null) {
				_htAlreadyReported = new Dictionary<string, ILibraryDownloadItem>();
			}

			if (_htAlreadyReported.ContainsKey((item.ToString()))) {
				return;
			}

			string stDownloadState =
				LibraryDownloadNode.DownloadStateToString(item.DownloadState);
			Severity severity = Severity.Information;
			switch (item.DownloadState) {
				case ELibraryDownloadState.DownloadNotSupported:
				case ELibraryDownloadState.DownloadFailed:
				case ELibraryDownloadState.InstallationFailed:
					severity = Severity.Error;
					break;
			}

			string stMessage = $"{item.Title}, {item.Version} ({item.Company}): {stDownloadState}";
			AddMessage(stMessage, severity);
			_htAlreadyReported[item.ToString()] = item;
		}

		/// <summary>
		/// True when at least one DownloadInfo entry has a non-null DownloadUrl. A null or empty
		/// array gives false.
		/// </summary>
		private static bool HasDownloadUrl(ILibraryDownloadItem item) {
			if (item.DownloadInfo != null && item.DownloadInfo.Length > 0) {
				foreach (var info in item.DownloadInfo) {
					if (info.DownloadUrl != null) {
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// The node is added whether or not the item can be downloaded. The return value only says
		/// whether it has a download URL.
		/// </summary>
		private bool AddItemToModel(ILibraryDownloadItem item, out LibraryDownloadNode node) {
			var bHasDownloadUrl = HasDownloadUrl(item);
			node = _model.AddNode(item);
			return bHasDownloadUrl;
		}

		/// <summary>
		/// Re-collects the object's unavailable libraries after a download and adds those not seen
		/// before. If any new one has a download URL, it starts another download; otherwise it
		/// refreshes the checked nodes.
		/// </summary>
		private void UpdateModelAfterDownload() {

			bool bHasDownloadUrl = false;
			LibraryDownloadNode node = null;
			// The object may no longer exist. In that case nothing is re-collected, Start is
			// disabled, and the else branch below runs.
			IMetaObject libManObject = APEnvironment.ObjectMgr.ExistsObject(_iProjectHandle, _gdLibManObject) ?
				APEnvironment.ObjectMgr.GetObjectToRead(_iProjectHandle, _gdLibManObject) : null;

			if (libManObject != null) {

				ILibManObjectSupportsLibraryDownload libSupportsDownload =
					libManObject.Object as ILibManObjectSupportsLibraryDownload;

				if (libSupportsDownload != null) {
					var libraries = libSupportsDownload.CollectUnavailableLibraries();
					foreach (var item in libraries) {
						if (!_hsUnavailableLibraries.Contains(item)) {
							_hsUnavailableLibraries.Add(item);

							// After the loop, node is the last node added, which need not be one
							// with a URL. That node is the one scrolled into view.
							if (AddItemToModel(item, out node)) {
								bHasDownloadUrl = true;
							}
						}
					}
				}
			}

			_libraryDownloadModelListener?.SetEnabled(EEditorPosition.StartDownload, bHasDownloadUrl);

			if (bHasDownloadUrl) {
				_libraryDownloadModelListener?.EnsureVisible(node);
				// This starts another download whose finally block calls this method again. The
				// chain ends once a re-collection yields no new library with a download URL, or
				// once a download is canceled.
				DownloadMissingLibraries();
			} else {
				// Each checked node is unchecked. Setting Undefined and then the saved state
				// leaves the library's state as it was, but makes the property pass through a
				// change.
				foreach (var item in _model.GetCheckedItems()) {
					ELibraryDownloadState eNewDownloadState = item.Library.DownloadState;
					item.Checked = false;
					item.Library.DownloadState = ELibraryDownloadState.Undefined;
					item.Library.DownloadState = eNewDownloadState;
				}
			}
		}

		/// <summary>
		/// Replaces the model and the library set, so a second call starts over. Start is enabled
		/// only if some library has a download URL. Cancel, progress and Uninstall are hidden, and
		/// Uninstall is disabled.
		/// </summary>
		public void Initialize(IEnumerable<ILibraryDownloadItem> unavailableLibraries,
		                       int iProjectHandle, Guid gdLibManObject) {
			_hsUnavailableLibraries = new HashSet<ILibraryDownloadItem>();
			_iProjectHandle = iProjectHandle;
			_gdLibManObject = gdLibManObject;
			_model = new LibraryDownloadTreeModel(this);
			_libraryDownloadModelListener?.SetTableModel(_model);

			bool bHasDownloadUrl = false;
			foreach (var item in unavailableLibraries) {
				_hsUnavailableLibraries.Add(item);

				LibraryDownloadNode node = null;
				if (AddItemToModel(item, out node)) {
					bHasDownloadUrl = true;
				}
			}

			_libraryDownloadModelListener?.SetEnabled(EEditorPosition.StartDownload, bHasDownloadUrl);
			_libraryDownloadModelListener?.SetVisible(EEditorPosition.CancelDownload, false);
			_libraryDownloadModelListener?.SetVisible(EEditorPosition.ProgressIndicator, false);
			_libraryDownloadModelListener?.SetVisible(EEditorPosition.Uninstall, false);
			_libraryDownloadModelListener?.SetEnabled(EEditorPosition.Uninstall, false);

			// Stored messages of this category are cleared only when there is no listener, the
			// only mode in which DownloadStateChanged writes them.
			if (_libraryDownloadModelListener == null) {
				APEnvironment.MessageStorage.ClearMessages(
					LibraryDownloadMessageCategory.Singleton);
			}
		}

		public bool IsSelected(LibraryDownloadNode node) {
			if (node == null) {
				return false;
			}
			return _model.IsChecked(node);
		}

		/// <summary>
		/// After applying the checks, it recomputes the buttons from all checked nodes, not only
		/// from the nodes passed in.
		/// </summary>
		public void SetSelected(IEnumerable<LibraryDownloadNode> nodes, bool bSelected) {

			foreach (var node in nodes) {
				_model.SetCheck(node, bSelected);
			}

			ILibraryDownloadItem[] selectedLibrariesToDownload;
			selectedLibrariesToDownload =
				_model.GetCheckedItems().Select(x => x.Library).ToArray();

			// use for download or installation:
			ILibraryDownloadItem[] availableLibrariesToDownload =
				selectedLibrariesToDownload.Where(libraryToDownload => libraryToDownload.DownloadState !=
				                                                       ELibraryDownloadState.Installed &&
				                                                       HasDownloadUrl(libraryToDownload)).ToArray();

			// Start needs a checked library that is not installed and has a download URL.
			// Uninstall needs a checked library that is installed.
			_libraryDownloadModelListener?.SetEnabled(EEditorPosition.StartDownload,
				availableLibrariesToDownload.Length > 0);
			_libraryDownloadModelListener?.SetVisible(EEditorPosition.ProgressIndicator, false);
			_libraryDownloadModelListener?.SetVisible(EEditorPosition.CancelDownload, false);

			// use for uninstallation:
			ILibraryDownloadItem[] installedLibrariesToDownload =
				selectedLibrariesToDownload.Where(libraryToDownload => libraryToDownload.DownloadState ==
				                                                       ELibraryDownloadState.Installed).ToArray();

			_libraryDownloadModelListener?.SetEnabled(EEditorPosition.Uninstall,
				installedLibrariesToDownload.Length > 0);
		}

		/// <summary>
		/// Wraps the download in a compound action on the primary project's undo manager, so its
		/// changes form one undo step. The finally block ends the action even if the download
		/// throws. Without a primary project, the download runs without a compound action.
		/// </summary>
		public void DownloadMissingLibrariesCompoundAction() {
			
			IUndoManager undoManager = null;
			if (APEnvironment.Engine.Projects.PrimaryProject != null) {
				undoManager = APEnvironment.ObjectMgr.GetUndoManager(APEnvironment.Engine.Projects
					.PrimaryProject.Handle);
			}
			try {
				if (undoManager != null) {
					undoManager.BeginCompoundAction(string.Empty);
				}
				DownloadMissingLibraries();
			}
			finally {
				if (undoManager != null) {
					undoManager.EndCompoundAction();
				}
			}
		}
		
		public void DownloadMissingLibraries() {
			_libraryDownloadModelListener?.SetVisible(EEditorPosition.ProgressIndicator, true);
			_libraryDownloadModelListener?.SetVisible(EEditorPosition.CancelDownload, true);
			_libraryDownloadModelListener?.SetEnabled(EEditorPosition.StartDownload, false);
			_libraryDownloadModelListener?.SetEnabled(EEditorPosition.Close, false);
			_libraryDownloadModelListener?.SetEnabled(EEditorPosition.Uninstall, false);
			_state = DialogState.DOWNLOAD;

			// Only checked libraries are downloaded. Unlike SetSelected, this filter drops
			// not-supported libraries rather than libraries without a URL.
			var importedLibraries = _model.GetCheckedItems().Select(x => x.Library).ToArray();

			// use for download or installation:
			ILibraryDownloadItem[] availableLibrariesToDownload =
				importedLibraries.Where(libraryToDownload => libraryToDownload.DownloadState !=
				                                             ELibraryDownloadState.Installed &&
				                                             libraryToDownload.DownloadState !=
				                                             ELibraryDownloadState.DownloadNotSupported).ToArray();

			try {
				if (_progressCallback == null || _progressCallback.Finished) {
					_progressCallback = new LibraryDownloadProgressCallback(this);
				}
				_nTotalTasks = availableLibrariesToDownload.Length;
				_nCurrentTasks = -1; // first task will set to 0
				// The upper value, total tasks times 100, matches the 100 units per task that
				// TaskProgress sends.
				_libraryDownloadModelListener?.TaskProgress(0, 0, _nTotalTasks * 100);
				_libraryDownloadManager.Download(availableLibrariesToDownload, _progressCallback);
			} finally {
				// Captured before _state is reset below, because this is the only point where a
				// cancel during Download can be told apart from a normal end.
				bool bWasCanceled = DialogState.CANCEL == _state;
				_libraryDownloadModelListener?.TaskProgress(0, 0, 100);
				
				_libraryDownloadModelListener?.SetVisible(EEditorPosition.ProgressIndicator, false);
				_libraryDownloadModelListener?.SetVisible(EEditorPosition.CancelDownload, false);
				_libraryDownloadModelListener?.SetEnabled(EEditorPosition.Close, true);

				// Start is enabled again when any checked library is still not installed,
				// including failed and not-supported ones. Uninstall is made visible, not enabled,
				// when any checked library is installed.
				availableLibrariesToDownload = importedLibraries.Where(
					libraryToDownload => libraryToDownload.DownloadState !=
					                     ELibraryDownloadState.Installed).ToArray();
				_libraryDownloadModelListener?.SetEnabled(EEditorPosition.StartDownload,
					availableLibrariesToDownload.Length > 0);

				ILibraryDownloadItem[] installedLibrariesToDownload = importedLibraries.Where(
					libraryToDownload => libraryToDownload.DownloadState ==
					                     ELibraryDownloadState.Installed).ToArray();
				_libraryDownloadModelListener?.SetVisible(EEditorPosition.Uninstall,
					installedLibrariesToDownload.Length > 0);
			
				_state = DialogState.CANCEL;

				// The follow-up re-collection also runs when Download threw. It runs before the
				// exception leaves this method.
				if (!bWasCanceled) {
					UpdateModelAfterDownload();
				}
			}
		}

		/// <summary>
		/// Reports only when there is no listener, and only final states. Intermediate states are
		/// not written.
		/// </summary>
		public void DownloadStateChanged(LibraryDownloadNode node) {
			if (_libraryDownloadModelListener == null) {
				switch (node.Library.DownloadState) {
					case ELibraryDownloadState.DownloadNotSupported:
					case ELibraryDownloadState.Installed:
					case ELibraryDownloadState.DownloadFailed:
					case ELibraryDownloadState.InstallationFailed:
						ReportDownloadState(node.Library);
						break;
				}
			}
		}

		/// <summary>
		/// Only the state and the controls change here. Canceled turns true, and the running
		/// download's finally block then skips the re-collection.
		/// </summary>
		public void CancelDownload() {
			_libraryDownloadModelListener?.SetEnabled(EEditorPosition.StartDownload, true);
			_libraryDownloadModelListener?.SetEnabled(EEditorPosition.Close, true);
			_libraryDownloadModelListener?.SetVisible(EEditorPosition.ProgressIndicator, false);
			_libraryDownloadModelListener?.SetVisible(EEditorPosition.CancelDownload, false);
			_state = DialogState.CANCEL;
		}

		/// <summary>
		/// Acts only on checked libraries that are installed. Each one is uninstalled, its state
		/// reset to Undefined and its Library cleared, so it counts as downloadable again.
		/// </summary>
		public void Uninstall() {

			ILibraryDownloadItem[] importedLibraries =
				_model.GetCheckedItems().Select(x => x.Library).ToArray();

			var selectedLibrariesToUninstall =
				importedLibraries.Where(selectedLibrary =>
					selectedLibrary.DownloadState == ELibraryDownloadState.Installed).ToArray();

			if (selectedLibrariesToUninstall != null && selectedLibrariesToUninstall.Length > 0) {
				foreach (var library in selectedLibrariesToUninstall) {
					APEnvironment.ManagedLibraryMgr.UninstallLibrary(library.Repository,
						library.Library);
					library.DownloadState = ELibraryDownloadState.Undefined;
					library.Library = null;
				}
				_libraryDownloadModelListener?.SetEnabled(EEditorPosition.StartDownload, true);
				_libraryDownloadModelListener?.SetEnabled(EEditorPosition.Uninstall, false);
			}
		}

		/// <summary>
		/// The model is null if Initialize never ran.
		/// </summary>
		public void PresentationLayerDestroyed() {
			_model?.Dispose();
		}
	}
}
