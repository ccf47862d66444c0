/*
 * Supplies the three cells of one row in the download list for one library item: a checkbox image
 * with the library name, an icon and label for the download state, and the download URLs one per
 * line. Rows are flat and read-only. A row reports no children and no parent, refuses edits, and
 * throws on child access. The checked flag starts true and is changed through the model. The state
 * cell is rebuilt from the item's current DownloadState on every GetValue call, so refreshing a
 * row shows the latest state. The images are loaded once and shared by all rows.
 */
using System;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using System.Drawing;

namespace PELTELOR.ElreVia.LibManEditor.LibraryDownload
{
    /// <summary>
    /// Tree node for the rows in the Library Download dialog.
    /// Columns are 0: Library (with checkbox), 1: State and 2: Download URLs.
    /// </summary>
    internal class LibraryDownloadNode : ITreeTableNode
	{
        #region constants
        /// <summary>
        /// These indexes follow the order in which LibraryDownloadTreeModel adds its columns:
        /// library, status, download URLs.
        /// </summary>
        internal const int					    COLIDX_LIBRARY = 0;
		internal const int					    COLIDX_STATE = 1;
		internal const int                      COLIDX_DOWNLOADURL = 2;
		private static readonly Image			IMAGE_CHECKED;
		private static readonly Image			IMAGE_UNCHECKED;
		private static readonly Image			s_imageUnavailableLibrary;
        private static readonly Image           s_imageNotYetAvailable;
        private static readonly Image           s_imageDownloadCancelled;
        private static readonly Image           s_imageDownloadError;
        #endregion

        #region private fields
        private ITreeTableModel			_model = null;
		private ILibraryDownloadItem	_library;
		private bool					_bChecked = false;
        #endregion
        #region static constructor

        /// <summary>
        /// Runs once before the class is first used. If an icon lookup returned null, reading
        /// Handle would throw, and every later use of this class would then throw
        /// TypeInitializationException.
        /// </summary>
        static LibraryDownloadNode()
		{
			IMAGE_CHECKED = Bitmap.FromHicon(Strings.Checked.Handle);
			IMAGE_UNCHECKED = Bitmap.FromHicon(Strings.Unchecked.Handle);

            Icon unavailableLibrary = APEnvironmentFacade.Instance.GetIcon(
                "PELTELOR.ElreVia.LibManEditor.Resources.UnavailableLibrary.ico");

            Icon notYetAvailable = APEnvironmentFacade.Instance.GetIcon(
                "PELTELOR.ElreVia.LibManEditor.Resources.TryToReload.ico");

            Icon downloadCancelled = APEnvironmentFacade.Instance.GetIcon(
                "PELTELOR.ElreVia.LibManEditor.Resources.DownloadCancelled.ico");

            Icon error = APEnvironmentFacade.Instance.GetIcon(
                "PELTELOR.ElreVia.LibManEditor.Resources.Error.ico");

            s_imageUnavailableLibrary = Bitmap.FromHicon(unavailableLibrary.Handle);
            s_imageNotYetAvailable = Bitmap.FromHicon(notYetAvailable.Handle);
            s_imageDownloadCancelled = Bitmap.FromHicon(downloadCancelled.Handle);
            s_imageDownloadError = Bitmap.FromHicon(error.Handle);
		}

        #endregion
        #region ctor

        internal LibraryDownloadNode(ITreeTableModel model, ILibraryDownloadItem library)
		{
			_model = model;
			_library = library;
			// Every new row starts checked, so all listed libraries are selected for download by
			// default.
			_bChecked = true;
        }
        #endregion
        #region public properties

        /// <summary>
        /// Gets the library.
        /// </summary>
        /// <value>The library.</value>
        internal ILibraryDownloadItem Library
		{
			get { return _library; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the node is checked or not.
		/// </summary>
		/// <value><c>true</c> if checked; otherwise, <c>false</c>.</value>
		internal bool Checked 
		{
			get
			{
				return _bChecked;
			}
			set
			{
				_bChecked = value;
			}
		}

        #endregion
        #region ITreeTableNode implementation

        public int ChildCount
		{
			get { return 0; }
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			// A row has no children, so any index is out of range.
			throw new ArgumentOutOfRangeException("nIndex");
		}

		public int GetIndex(ITreeTableNode node)
		{
			return -1;
		}

		public object GetValue(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case COLIDX_LIBRARY:
                    // The checkbox is only an image; toggling it is handled by the dialog's hit
                    // test on the first 20 pixels of this cell.
                    return new IconLabelTreeTableViewCellData(_bChecked ? IMAGE_CHECKED : IMAGE_UNCHECKED, _library.ToString());
                    
				case COLIDX_STATE:
					string stState = DownloadStateToString(_library.DownloadState);

                    // Starts with the unavailable icon, so any state not handled below still shows
                    // an image.
                    Image stateIcon = s_imageUnavailableLibrary;
                    switch (_library.DownloadState)
                    {
                        case ELibraryDownloadState.STATE_NONE:
                            stateIcon = s_imageUnavailableLibrary;
                            break;
                        // Pending, downloading, downloaded and installing all share the
                        // not-yet-available icon, and only the label tells them apart.
                        case ELibraryDownloadState.STATE_PENDING:
                            stateIcon = s_imageNotYetAvailable;
                            break;
                        case ELibraryDownloadState.STATE_DOWNLOADING:
                            stateIcon = s_imageNotYetAvailable;
                            break;
                        case ELibraryDownloadState.STATE_DOWNLOADED:
                            stateIcon = s_imageNotYetAvailable;
                            break;
                        case ELibraryDownloadState.STATE_DOWNLOADERROR:
                            stateIcon = s_imageDownloadError;
                            break;
                        case ELibraryDownloadState.STATE_INSTALLING:
                            stateIcon = s_imageNotYetAvailable;
                            break;
                        case ELibraryDownloadState.STATE_INSTALLED:
                            // An installed library shows its own icon when the provider finds one;
                            // if the provider returns null, the unavailable icon stays.
                            Icon icon = LibraryRepository.LibraryIconProvider.DetermineLibraryIcon(_library.Library);
                            if (icon != null)
                                stateIcon = icon.ToBitmap();
                            break;
                        case ELibraryDownloadState.STATE_INSTALLERROR:
                            stateIcon = s_imageDownloadError;
                            break;
                        case ELibraryDownloadState.STATE_CANCELED:
                            stateIcon = s_imageDownloadCancelled;
                            break;
                    }

                    return new IconLabelTreeTableViewCellData(stateIcon, stState);

                case COLIDX_DOWNLOADURL:
                    string downloadUrl = string.Empty;
                    // Joins the URLs with CRLF between entries. A null URL adds no text but keeps
                    // its separator, so for three entries where only the middle URL is null the
                    // result is the first URL, two line breaks, then the third. An empty
                    // DownloadInfo array gives an empty string, which the URL renderer shows as a
                    // placeholder.
                    for (int i=0; i < _library.DownloadInfo.Length; ++i)
                    {
                        if (_library.DownloadInfo[i].DownloadUrl != null)
                        {
                            downloadUrl += _library.DownloadInfo[i].DownloadUrl.ToString();
                        }
                        if (i < _library.DownloadInfo.Length - 1)
                        {
                            downloadUrl += "\r\n";
                        }
                    }
                    return downloadUrl;
				default:
					throw new ArgumentOutOfRangeException("nColumnIndex");
			}
		}

		public bool HasChildren
		{
			get { return false; }
		}

		/// <summary>
		/// No column is editable, which matches SetValue always throwing.
		/// </summary>
		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}

		public ITreeTableNode Parent
		{
			get { return null; }
		}

		public void SetValue(int nColumnIndex, object value)
		{
			throw new System.InvalidOperationException("This node is read-only.");
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
			throw new ArgumentOutOfRangeException("nIndex1");
		}
        
		#endregion
        #region internal static method

        /// <summary>
        /// Downloadstate to string.
        /// </summary>
        /// <param name="eLibraryDownloadState">The eLibraryDownloadState.</param>
        internal static string DownloadStateToString( ELibraryDownloadState eLibraryDownloadState )
        {
            // Starts empty, so any state not handled in the switch gives an empty label rather
            // than null.
            string stDownloadState = string.Empty;
            switch (eLibraryDownloadState)
            {
                case ELibraryDownloadState.STATE_NONE:
                    stDownloadState = Strings.LibraryDownloadStateNone;
                    break;
                case ELibraryDownloadState.STATE_PENDING:
                    stDownloadState = Strings.LibraryDownloadStatePending;
                    break;
                case ELibraryDownloadState.STATE_DOWNLOADING:
                    stDownloadState = Strings.LibraryDownloadStateDownloading;
                    break;
                case ELibraryDownloadState.STATE_DOWNLOADED:
                    stDownloadState = Strings.LibraryDownloadStateDownloadFinished;
                    break;
                case ELibraryDownloadState.STATE_DOWNLOADERROR:
                    stDownloadState = Strings.LibraryDownloadStateDownloadError;
                    break;
                case ELibraryDownloadState.STATE_INSTALLING:
                    stDownloadState = Strings.LibraryDownloadStateInstalling;
                    break;
                case ELibraryDownloadState.STATE_INSTALLED:
                    stDownloadState = Strings.LibraryDownloadStateInstallationFinished;
                    break;
                case ELibraryDownloadState.STATE_INSTALLERROR:
                    stDownloadState = Strings.LibraryDownloadStateInstallationError;
                    break;
                case ELibraryDownloadState.STATE_CANCELED:
                    stDownloadState = Strings.LibraryDownloadStateCanceled;
                    break;
                default:
                    break;
            }

            return stDownloadState;
        }
		#endregion
    }
}
