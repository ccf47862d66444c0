/*
 * Shows two file trees side by side, one for the local host file system and one for the file
 * system of the device behind the editor's object, and copies files and directories between them.
 * The host side drives HostFSOModel through a path combo of drives and path levels. The runtime
 * side drives RuntimeRFSModel with a SharedConnect, refill, SharedDisconnect sequence on an
 * IOnlineDevice3 fetched through the object's GUID. Upload copies selected runtime entries into
 * the current host folder, and download copies selected host entries into the current runtime
 * path; both poll asynchronous transfers and report to a progress callback. Initialize must be
 * called with the communication editor before any runtime action, because every device lookup goes
 * through it. Re-entrancy flags keep combo rebuilds from firing their own selection handlers a
 * second time.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using PELTELOR.ElreVia.Controls.Collections;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.CommonIcons;
using PELTELOR.ElreVia.PInvoke;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	///<summary>
	/// The file transfer page of a communication device editor
	///</summary>
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_edt_device_files.htm")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/Files.htm")]
	public class UpDownloadPage : UserControl, IEditorPage, IEditorPageAppearance2, IEditorPageAppearance
	{
		/// <summary>
		/// Key under which the message service stores the "apply to all files" answer of the
		/// overwrite prompts; each upload and download resets it first so that an earlier answer
		/// does not carry over.
		/// </summary>
		readonly string APPLY_TO_ALL_FILES="ApplyToAllFiles";

		/// <summary>
		/// Flags for SHGetFileInfo that ask for an icon handle in small size; GetIconForFile ORs in
		/// any extra flags the caller passes.
		/// </summary>
		const uint SHGFI_ICON = 0x100;
		const uint SHGFI_SMALLICON = 0x1;

		/// <summary>
		/// Values compared with IDirInfo.Flag in runtime listings; the delete code skips entries
		/// with any other flag, while upload treats every non-directory entry as a file.
		/// </summary>
		const uint DIRINFO_FILE = 0;
		const uint DIRINFO_DIRECTORY = 2;

		/// <summary>
		/// Fills SHFILEINFO.hIcon with an icon handle that the caller owns and must destroy, which
		/// GetIconForFile does after cloning it.
		/// </summary>
		[DllImport("Shell32.dll", EntryPoint="SHGetFileInfo", CharSet=CharSet.Ansi)]
		[System.Security.SuppressUnmanagedCodeSecurity]
		static extern IntPtr SHGetFileInfo( string pszPath, uint dwFileAttributes,  ref SHFILEINFO psfi,uint cbSizeFileInfo,uint uFlags);
	
		/// <summary>
		/// Set only by Initialize; every runtime operation reads the device object through it.
		/// </summary>
		DeviceCommunicationEditor _comEditor;
		HostFSOModel _modelHost;
		RuntimeRFSModel _modelRuntime;

		Panel _hostPanel;
		Panel _runtimePanel;
		Button _uploadButton;
		Button _downloadButton;
		Panel _syncPanel;
		/// <summary>
		/// Fetched anew from the online manager by most runtime operations, so later code in the
		/// same operation works with the device of the editor's current object.
		/// </summary>
		IOnlineDevice3 _onlineDevice;
		IDeviceObject _deviceObject;
		/// <summary>
		/// Selection snapshots taken by the selection-changed handlers; the Delete key handlers
		/// check them before they act.
		/// </summary>
		AbstractFSONode[] _hostNodes;
		AbstractRTFSNode[] _runtimeNodes;
		Panel _messagePanel;
		Label _messageLabel;
		ToolStrip _hostToolBar;
		ToolStripLabel _hostCaptionLabel;
		ToolStripSeparator toolStripSeparator1;
		ToolStripLabel _hostLocationLabel;
		ToolStripSeparator toolStripSeparator2;
		StretchingToolStripComboBox _hostComboBox;
		ToolStripSeparator toolStripSeparator3;
		ToolStripButton _createHostDirectoryButton;
		ToolStripButton _deleteHostItemButton;
		ToolStripButton _hostRefreshButton;
		/// <summary>
		/// A ToolStrip, not a combo box: it holds the runtime caption, location label, path combo
		/// and the directory buttons.
		/// </summary>
		ToolStrip _runtimeLocationComboBox;
		ToolStripLabel _runtimeCaptionLabel;
		ToolStripSeparator toolStripSeparator4;
		ToolStripLabel _runtimeLocationLabel;
		ToolStripSeparator toolStripSeparator5;
		StretchingToolStripComboBox _runtimeComboBox;
		ToolStripSeparator toolStripSeparator6;
		ToolStripButton _createRuntimeDirectoryButton;
		ToolStripButton _deleteRuntimeItemButton;
		ToolStripButton _runtimeRefreshButton;
		TreeTableView _hostTreeTableView;
		TreeTableView _runtimeTreeTableView;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		System.ComponentModel.IContainer components;

		/// <summary>
		/// The combos are filled before any selection handler is attached (that happens in
		/// OnHandleCreated), so these Items.Add calls do not trigger navigation or device access.
		/// </summary>
		public UpDownloadPage()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			InitializeHostCombo();
			InitializeRuntimeCombo();

			_modelHost = new HostFSOModel();
			// The runtime model receives its view, unlike the host model.
			_modelRuntime = new RuntimeRFSModel(_runtimeTreeTableView);//the runtime file system

			_hostTreeTableView.Model = _modelHost;
			_runtimeTreeTableView.Model = _modelRuntime;

			// The transfer and create buttons stay off until a selection handler or a successful
			// runtime load turns them on.
			_downloadButton.Enabled = false;
			_uploadButton.Enabled = false;
			_createRuntimeDirectoryButton.Enabled = false;
			_createHostDirectoryButton.Enabled = false;
			_runtimeComboBox.ComboBox.Enabled = false;
		}

		/// <summary>
		/// Raised while the runtime combo is being rebuilt, so the SelectedValueChanged that the
		/// rebuild raises skips a second refill.
		/// </summary>
		bool _bDuringRuntimePathChange;
		/// <summary>
		/// Raised while BrowseToRTSelection goes up one level; OnRuntimeComboBoxSelectedItemChanged
		/// then returns at once.
		/// </summary>
		bool _bDuringDirectoryUpOperation;
		void OnRuntimeComboBoxSelectedItemChanged(object sender, EventArgs e)
		{
			// A level-up refills the model itself, so handling the selection change here would
			// contact the device a second time.
			if (_bDuringDirectoryUpOperation)
				return;
			//build the Connection up
			_deviceObject = _comEditor.GetDeviceObject(false);
			_onlineDevice = APEnvironment.OnlineMgr.GetOnlineDevice(_deviceObject.MetaObject.ObjectGuid) as IOnlineDevice3;
			bool bupdateDrives = true;
			// A wait cursor that is still showing means an outer operation is running; the
			// drop-down is then not rebuilt, and the controls are left disabled at the end for
			// that operation to re-enable.
			if (Cursor.Current == Cursors.WaitCursor)
				bupdateDrives = false;
			Cursor = Cursors.WaitCursor;
      
			// Rebuilding the drop-down sets SelectedIndex, which calls this handler again; with
			// the flag raised, that nested call does nothing.
			if(!_bDuringRuntimePathChange)
			{
				_bDuringRuntimePathChange = true;
				// Token that pairs this SharedConnect with the SharedDisconnect in finally; the
				// same instance must be passed to both.
				object objecttolockonconnect = new object();
				UpdateControlStates(false);
				try
				{
					// The root entry "/" becomes the empty string, which is how the model and the
					// path builders in this class mark the root.
					string currentPath = _runtimeComboBox.ComboBox.SelectedItem.ToString();
					if (currentPath == "/")
						currentPath = string.Empty;

					if (bupdateDrives)
						RefreshDropDownRuntime(currentPath);

					// The model's path is set first; RefillSync then reads that path from the
					// device under the shared connection.
					_modelRuntime.DropDownDestination(currentPath);		
					_onlineDevice.SharedConnect(objecttolockonconnect);
					_modelRuntime.RefillSync(_onlineDevice, _modelRuntime.CurrentPath);

					_runtimeComboBox.ComboBox.Enabled = true;
					_createRuntimeDirectoryButton.Enabled = true;
				}
				catch(Exception ex)
				{
					// User cancellations and login failures flagged as silent show no message;
					// Reset runs in every failure case and returns the runtime side to its
					// disconnected state.
					if(!(ex is CancelledByUserException))
						if(!(ex is System.OperationCanceledException))
							if(!(ex is InteractiveLoginFailedException) 
								|| !((InteractiveLoginFailedException)ex).ShouldBeHandledSilently )
								APEnvironment.MessageService.Error(ex.Message, "Error_UpdatingRuntimeFailed");
					Reset();
				}
				finally
				{
					this.Cursor = Cursors.Default;
					_bDuringRuntimePathChange = false;
					// A failed disconnect is ignored so the controls are still re-enabled below.
					try
					{
						_onlineDevice.SharedDisconnect(objecttolockonconnect);
					}
					catch{}
					UpdateControlStates(bupdateDrives);
				}
			}
		}
       
		/// <summary>
		/// Rebuilds the runtime combo as the root "/" followed by one cumulative entry per path
		/// level, and selects the deepest. Example: "a/b/c" gives "/", "a", "a/b", "a/b/c" with
		/// index 3 selected. Setting SelectedIndex raises OnRuntimeComboBoxSelectedItemChanged.
		/// </summary>
		private void RefreshDropDownRuntime(string currentPath)
		{
			const string ROOTPATH = "/";
			object objlabelregistergroup = (object)ROOTPATH;
			int idx = -1;
			string strTemp = string.Empty;
			char[] chrDelimiters = new char[] { '\\', '/' };
			// Both slash kinds split, and empty entries are dropped, so "/a//b/" yields ["a","b"].
			string[] split = currentPath.Split(chrDelimiters, StringSplitOptions.RemoveEmptyEntries);
			_runtimeComboBox.Items.Clear();

			try
			{
				//add root path
				_runtimeComboBox.Items.Add(objlabelregistergroup);

				// For "/" only the root item is added and idx stays -1, so nothing is selected;
				// for the empty string the loop adds nothing and idx becomes 0, which selects "/".
				if (currentPath != ROOTPATH)
				{
					//add one entry per path level
					for (int iPos = 0; iPos < split.Length; iPos++)
					{
						// Path.Combine joins with a backslash on Windows; the replace keeps the
						// runtime's forward-slash form, so "a" and "b" give "a/b".
						strTemp = System.IO.Path.Combine(strTemp, split[iPos]).Replace("\\", "/");
						_runtimeComboBox.Items.Add(strTemp);
					}

					idx = _runtimeComboBox.Items.Count - 1;
				}

				_runtimeComboBox.ComboBox.SelectedIndex = idx;
			}
			catch(Exception ex)
			{
				throw ex;
			}

			//Recalc column widths
			_runtimeTreeTableView.DistributeColumnWidths(new int[] {2, 1, 1});
		}

		/// <summary>
		/// Owner-draws a runtime path entry with a folder icon. In the list, only the last path
		/// segment is shown and it is indented 10 pixels per level. In the edit portion, the full
		/// path is shown at the left.
		/// </summary>
		void OnRuntimeComboBoxDrawItem(object sender, DrawItemEventArgs e)
		{
			Image _FolderImage = FileTransferHelper.GetImageFromCommonIcon(CommonIconNames.FOLDER_SMALL);

			Rectangle rect = e.Bounds;
			int nXMove = 1;
			// Index -1 is passed when the combo has no item to draw.
			if (e.Index < 0) return;
        
			string currentPath = _runtimeComboBox.Items[e.Index].ToString();
		
			// Draw the background of the item.
			e.DrawBackground();
			e.DrawFocusRectangle();

			// Create a new StringFormat object for vertical alignment.
			StringFormat fmt = new StringFormat();
			fmt.LineAlignment = StringAlignment.Center;

			// Get the root part of the path.
			string strPathRoot = Path.GetPathRoot(currentPath);
			char[] chrDelimiters = new char[] { '\\', '/' };
			string[] split = currentPath.Split(chrDelimiters, StringSplitOptions.RemoveEmptyEntries);
			int iSplitLen = split.Length;
			// Example: "a/b" drawn in the list splits into 2 parts, so it shows "b" indented by 20
			// pixels; the root "/" splits into none and keeps its text "/".
			if ((iSplitLen > 0) & ((e.State & DrawItemState.ComboBoxEdit) != DrawItemState.ComboBoxEdit))
			{
				currentPath =  split[iSplitLen - 1];
				if(_runtimeComboBox.ComboBox.Width > iSplitLen)
					nXMove = iSplitLen * 10;
			}
			// The edit portion always starts at the left edge, whatever depth was computed above.
			if( (e.State & DrawItemState.ComboBoxEdit) == DrawItemState.ComboBoxEdit)
				nXMove = 1;

			//Create image rectangle
			Rectangle rcImg = new Rectangle(nXMove + rect.Left + 1, rect.Top + 1 , _runtimeComboBox.ComboBox.ItemHeight - 2, _runtimeComboBox.ComboBox.ItemHeight);
			Size szImg = rcImg.Size;
			Rectangle rectText = new Rectangle(nXMove + rect.Left + 1 + szImg.Width + 3, rect.Top, rect.Width - szImg.Width - 3, rect.Height);
      

			// Draw the image and string for the item.
			e.Graphics.DrawImage(_FolderImage, rcImg);
			e.Graphics.DrawString(currentPath, e.Font, new SolidBrush(e.ForeColor), rectText, fmt);
		}

		bool _bDuringHostPathChange = false;
		/// <summary>
		/// Loads the selected drive or path level into the host model, then rebuilds the drop-down
		/// for that folder. The flag stops the SelectedIndex set during the rebuild from
		/// re-entering this handler. A null selection loads the empty folder.
		/// </summary>
		void OnComboBoxSelectedItemChanged(object sender, EventArgs e)
		{
			if(!_bDuringHostPathChange)
			{
				_bDuringHostPathChange = true;
				try
				{
					object objAsTemp = _hostComboBox.ComboBox.SelectedItem;
					string strCurrentPath = objAsTemp == null ? string.Empty : objAsTemp.ToString();

					_modelHost.CurrentFolder = strCurrentPath;//set new current folder

					RefreshDropDownHost(_modelHost.CurrentFolder);
				}
				finally
				{
					_bDuringHostPathChange = false;
				}
			}
		}
   
		///<summary>
		/// Gets a Icon from path
		///</summary>
		///<param name="stName"></param>
		///<returns>
		/// System.Drawing.Icon
		///</returns>
		public static Icon GetIconForFile(string stName)
		{
			// A path without a parent directory, such as "C:\", is a drive root and gets the fixed
			// drive icon; every other path asks the shell.
			DirectoryInfo di = new DirectoryInfo(stName);
			if (di.Parent == null)
			{
				return Icons.LOGICALDRIVE;
			}
		 
			return GetIconForFile(stName,0);
		}

		/// <summary>
		/// Returns null when the shell provides no icon for the path.
		/// </summary>
		public static Icon GetIconForFile(string stName, uint nAdditionalFlags)
		{
			SHFILEINFO info=new SHFILEINFO();

			// Small icon by default; callers can add further SHGFI flags.
			uint nFlags = SHGFI_ICON | SHGFI_SMALLICON;
			nFlags |= nAdditionalFlags;
			SHGetFileInfo( stName, 0, ref info,(uint) Marshal.SizeOf(info), nFlags);

			if(info.hIcon == IntPtr.Zero)
			{
				return null;
			}
			else
			{
				// Icon.FromHandle does not take ownership of the handle, so the icon is cloned
				// before the native handle is destroyed and the clone stays usable.
				Icon ic = Icon.FromHandle(info.hIcon).Clone() as Icon;
				User32.DestroyIcon(info.hIcon);

				return ic;
			}
		}

		/// <summary>
		/// Owner-draws a host path entry with the shell icon of that path. Unlike the runtime
		/// combo, an entry indents and shortens only with more than one segment, so drive roots
		/// keep their full text.
		/// </summary>
		void OnHostComboBoxDrawItem(object sender, DrawItemEventArgs e)
		{
			
			Rectangle rect = e.Bounds;
			if (e.Index == -1) return;

			string currentPath = _hostComboBox.Items[e.Index].ToString();
			string strDisplayString = currentPath;
			int nXMove = 1;
		
			// Draw the background of the item.
			e.DrawBackground();
			e.DrawFocusRectangle();

			// Create a new StringFormat object for vertical alignment.
			StringFormat fmt = new StringFormat();
			fmt.LineAlignment = StringAlignment.Center;

			// Get the root part of the path.
			string strPathRoot = Path.GetPathRoot(strDisplayString);
			char[] chrDelimiters = new char[] { '\\', '/' };
			string[] split = strDisplayString.Split(chrDelimiters, StringSplitOptions.RemoveEmptyEntries);
			int iSplitLen = split.Length;
			// Example: "C:\Data\Logs" splits into 3 parts, so it shows "Logs" indented 30 pixels;
			// "C:\" has one part and is drawn as is.
			if((iSplitLen > 1) & ((e.State & DrawItemState.ComboBoxEdit) != DrawItemState.ComboBoxEdit))
			{
				strDisplayString =  split[iSplitLen - 1];
				if(_hostComboBox.ComboBox.Width > iSplitLen)
					nXMove = iSplitLen * 10;
			}

			Rectangle rcImg = new Rectangle(nXMove + rect.Left + 1, rect.Top + 1 , _hostComboBox.ComboBox.ItemHeight - 2, _hostComboBox.ComboBox.ItemHeight);
			Size szImg = rcImg.Size;
			Rectangle rectText = new Rectangle(nXMove + rect.Left + 1 + szImg.Width + 3, rect.Top, rect.Width - szImg.Width - 3, rect.Height);
      
			// The shell is queried on every draw, and a path without an icon draws text only.
			Icon ico = GetIconForFile(currentPath);
			if(ico != null)
				e.Graphics.DrawIcon(ico, rcImg);

			e.Graphics.DrawString(strDisplayString, e.Font, new SolidBrush(e.ForeColor), rectText, fmt);
		}

		/// <summary>
		/// Gives the first three indexes fixed heights and every item the same width; other indexes
		/// keep the height the event arrived with.
		/// </summary>
		private void OnComboBoxMeasureItem(object sender, MeasureItemEventArgs e)
		{
			//Set the height of the drop-down items.
			switch (e.Index)
			{
				case 0:
					e.ItemHeight = 45;
					break;
				case 1:
					e.ItemHeight = 20;
					break;
				case 2:
					e.ItemHeight = 35;
					break;
			}

			//Set the width of the drop-down items.
			e.ItemWidth = 260;
		}

		/// <summary>
		/// Root placeholder shown before any device has been read; Reset clears it again.
		/// </summary>
		void InitializeRuntimeCombo()
		{
			_runtimeComboBox.Items.Add((object)"/");
		}

		/// <summary>
		/// One entry per logical drive, in the form "C:\", matching what RefreshDropDownHost
		/// compares against Path.GetPathRoot.
		/// </summary>
		void InitializeHostCombo()
		{
			string[] drives = Environment.GetLogicalDrives();
			foreach (string drive in drives)
			{
				_hostComboBox.Items.Add((object)drive);
			}
		}

		/// <summary>
		/// Returns the runtime side to its disconnected state: empty model, rebalanced columns, an
		/// empty disabled path combo and all runtime and transfer buttons off. It is called on load
		/// and after failed device operations.
		/// </summary>
		public void Reset()
		{ 
			if(_runtimeTreeTableView.Model == null)
				_runtimeTreeTableView.Model = new RuntimeRFSModel(_runtimeTreeTableView);
			
			((RuntimeRFSModel)_runtimeTreeTableView.Model).Reset();

			// The first column is fitted to its content first, and the rest of the width is shared
			// by the other two columns.
			_runtimeTreeTableView.AdjustColumnWidth(0, true);
			int firstcolwidth = _runtimeTreeTableView.Columns[0].Width;
			// Example: a 400-pixel view with a 150-pixel first column gives wd 246, so columns 1
			// and 2 get 123 each; a negative remainder is clamped to 0.
			int wd = _runtimeTreeTableView.Width - firstcolwidth - 4;//scrollbar and border width
			if (wd < 0) wd = 0;
			
			_runtimeTreeTableView.Columns[1].Width = wd/2;
			_runtimeTreeTableView.Columns[2].Width = wd/2;
			// Disabling the whole item leaves the combo unusable until a runtime load enables its
			// inner ComboBox again.
			_runtimeComboBox.Items.Clear();
			_runtimeComboBox.Enabled = false;
			_createRuntimeDirectoryButton.Enabled = false;
			_deleteRuntimeItemButton.Enabled = false;
			_downloadButton.Enabled = false;
			_uploadButton.Enabled = false;
		}

		/// <summary>
		/// Starts the runtime side empty on first display, whatever the constructor set up.
		/// </summary>
		protected override void OnLoad(System.EventArgs e)
		{
			base.OnLoad(e);

			Reset();
		}
	
		/// <summary>
		/// Must run before any runtime operation, because they all reach the device through the
		/// editor.
		/// </summary>
		public void Initialize(DeviceCommunicationEditor comEditor)
		{
			_comEditor = comEditor;
		}

		/// <summary>
		/// Owner drawing, the combo selection handlers and the column-click sorting are attached
		/// only once a window handle exists; the constructor's earlier combo filling therefore
		/// triggers none of them.
		/// </summary>
		protected override void OnHandleCreated(System.EventArgs e)
		{
			base.OnHandleCreated(e);

			_hostComboBox.ComboBox.DrawMode = DrawMode.OwnerDrawFixed;
			_hostComboBox.ComboBox.MeasureItem += new MeasureItemEventHandler(this.OnComboBoxMeasureItem);
			_hostComboBox.ComboBox.DrawItem += new DrawItemEventHandler(OnHostComboBoxDrawItem);
			_hostComboBox.ComboBox.SelectedValueChanged += new EventHandler(OnComboBoxSelectedItemChanged);

			_runtimeComboBox.ComboBox.DrawMode = DrawMode.OwnerDrawFixed;
			_runtimeComboBox.ComboBox.MeasureItem += new MeasureItemEventHandler(this.OnComboBoxMeasureItem);
			_runtimeComboBox.ComboBox.DrawItem += new DrawItemEventHandler(OnRuntimeComboBoxDrawItem);
			_runtimeComboBox.ComboBox.SelectedValueChanged += new EventHandler(OnRuntimeComboBoxSelectedItemChanged);
			
			//Registering for ColumnClick only after the handle is created. This way _hostTreeTableView doesn't throw a
			// 'this control is being created in a different thread' error message
			_hostTreeTableView.DistributeColumnWidths(new int[] {2, 1, 1});
			// The column weights 2:1:1 give the first column half the width.
			_hostTreeTableView.ColumnClick += new ColumnClickEventHandler(this.SortColumn);
			
			_runtimeTreeTableView.DistributeColumnWidths(new int[] {2, 1, 1});
			_runtimeTreeTableView.ColumnClick += new ColumnClickEventHandler(this.SortColumn);

			SetResources();
		}

		protected override void OnHandleDestroyed(EventArgs e)
		{
			// Removing a new delegate instance works because delegates compare equal by target and
			// method; this undoes the subscriptions made in OnHandleCreated.
			_hostTreeTableView.ColumnClick -= new ColumnClickEventHandler(this.SortColumn);
			_runtimeTreeTableView.ColumnClick -= new ColumnClickEventHandler(this.SortColumn);
			base.OnHandleDestroyed(e);
		}

		/// <summary>
		/// Assigns the toolbar button images from the shared icon sets.
		/// </summary>
		void SetResources()
		{
			_createHostDirectoryButton.Image = Icons.FOLDER;
			_deleteHostItemButton.Image = Icons.DELETE;
			_hostRefreshButton.Image = Strings.IconRefresh;

			_createRuntimeDirectoryButton.Image = Icons.FOLDER;
			_deleteRuntimeItemButton.Image = Icons.DELETE;
			_runtimeRefreshButton.Image = Strings.IconRefresh;
		}

		protected void RefreshHost()
		{		
		  
		}
		
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		///<summary>
		/// Handles position of nested panels
		///</summary>
		///<param name="e">EventArgs</param>
		protected override void OnSizeChanged(EventArgs e)
		{
			// Lays out host panel, sync strip and runtime panel in a row above the message panel.
			// Example: 800x500 with a 60-wide sync panel and a 30-high message panel gives host
			// (0,0,370,470), sync at x 370, runtime at x 430 with width 370, and messages at
			// (0,470,800,30).
			base.OnSizeChanged(e);

			_hostPanel.Bounds = new Rectangle(0, 0, (this.Width - this._syncPanel.Width) / 2, this.Height - _messagePanel.Height);
			_runtimePanel.Bounds = new Rectangle(_hostPanel.Width + _syncPanel.Width, 0, (this.Width - this._syncPanel.Width) / 2, this.Height - _messagePanel.Height);
			_syncPanel.Bounds = new Rectangle((this.Width - this._syncPanel.Width) / 2, 0, _syncPanel.Width, this.Height - _messagePanel.Height);
			// Depends on the host and runtime bounds set just above, so this line must stay after
			// them.
			_messagePanel.Bounds = new Rectangle(0, _hostPanel.Height, this._runtimePanel.Width + _hostPanel.Width + _syncPanel.Width, this.Height - _runtimePanel.Height);

			// The buttons are centred around mid-height, download above and upload below. Example:
			// height 500 and buttons 23 high give download top 227 and upload top 273.
			_uploadButton.Top = (this.Height + 2 * _downloadButton.Height) / 2;
			_downloadButton.Top = (this.Height - 2 * _uploadButton.Height) / 2;
		}

		///<summary>
		/// Gets the SelectedDirectories as string array
		///</summary>
		///<returns>
		/// String array
		///</returns>
		string[] SelectedHostDirectories()
		{
			// Name holds the full host path, which DownloadDirectoriesRecursively and
			// DeleteHostItem use directly.
			ArrayList al_selDirs=new ArrayList();
			foreach(TreeTableViewNode n in _hostTreeTableView.SelectedNodes)
			{
				// Rows whose model node is not a file-system node are skipped.
				AbstractFSONode _abstractFso= _hostTreeTableView.GetModelNode(n) as AbstractFSONode;

				if(_abstractFso == null)
					continue;

				if(_abstractFso is DirectoryNode)
				{
					al_selDirs.Add(_abstractFso.Name);
				}
			}
			string[] dirs=new string[al_selDirs.Count];
			al_selDirs.CopyTo(dirs);
			return dirs;
		}

		///<summary>
		/// Gets the SelectedFiles as string array
		///</summary>
		///<returns>
		/// String array
		///</returns>
		string[] SelectedHostFiles()
		{
			// Only file rows count; the full paths returned here are opened directly by
			// DownloadFileToRT.
			ArrayList al_selFiles=new ArrayList();
			foreach(TreeTableViewNode node in _hostTreeTableView.SelectedNodes)
			{
				AbstractFSONode abstractFso= _hostTreeTableView.GetModelNode(node) as AbstractFSONode;

				if(abstractFso == null)
					continue;

				if(abstractFso is FileNode)
				{
					al_selFiles.Add(abstractFso.Name);
				}
			}
			string[] files=new string[al_selFiles.Count];
			al_selFiles.CopyTo(files);
			return files;
		}

		///<summary>
		/// Gets the SelectedDirectories as string array
		///</summary>
		///<returns>
		/// String array
		///</returns>
		string[] SelectedRuntimeDirectories()
		{
			// Collects the Destination of each selected runtime directory; the upload combines it
			// with both the host folder and the runtime path.
			ArrayList selectedDirs=new ArrayList();
			string[] stringSelectedDirs=null;
			try
			{
				foreach(TreeTableViewNode node in _runtimeTreeTableView.SelectedNodes)
				{
					AbstractRTFSNode abstractRtfs= _runtimeTreeTableView.GetModelNode(node) as AbstractRTFSNode;
					if(abstractRtfs == null)
						continue;

					if(abstractRtfs is DirectoryNodeRT)
					{
						selectedDirs.Add(abstractRtfs.Destination);
					}
				}

				stringSelectedDirs=new String[selectedDirs.Count];
				selectedDirs.CopyTo(stringSelectedDirs);
			}
			catch(Exception e)
			{
				APEnvironment.MessageService.Error(e.Message, "Error_SelectingRuntimeDirFailed");
			}
			// Null only when enumerating the selection threw, after the error has been shown.
			return stringSelectedDirs;
		}

		///<summary>
		/// Gets the SelectedFiles as string array
		///</summary>
		///<returns>
		/// String array
		///</returns>
		string[] SelectedRuntimeFiles()
		{
			ArrayList alSelectedFiles=new ArrayList();
			string[] stringSelectedFiles=null;
			try
			{
				foreach(TreeTableViewNode node in _runtimeTreeTableView.SelectedNodes)
				{
					AbstractRTFSNode abstractRtfs= _runtimeTreeTableView.GetModelNode(node) as AbstractRTFSNode;

					if(abstractRtfs == null)
						continue;

					if(abstractRtfs is FileNodeRT)
					{
						// Destination of each selected runtime file; the upload combines it the
						// same way as directories.
						alSelectedFiles.Add(abstractRtfs.Destination);
					}
				}
				stringSelectedFiles=new string[alSelectedFiles.Count];
				alSelectedFiles.CopyTo(stringSelectedFiles);
			}
			catch(Exception e)
			{
				APEnvironment.MessageService.Error(e.Message, "Error_SelectingRuntimeFilesFailed");
			}
			return stringSelectedFiles;
		}

		///<summary>
		/// Gets the selected Nodes of Runtime as AbstractRTFSNode array
		///</summary>
		///<returns>
		/// AbstractRTFSNode array
		///</returns>
		AbstractRTFSNode[] SelectedRuntimeNodes()
		{
			// The array keeps one slot per selected row in selection order; a row whose model node
			// is not an AbstractRTFSNode leaves a null slot, and the type checks in the callers
			// are false for null.
			AbstractRTFSNode[] selectedNodes=new AbstractRTFSNode[_runtimeTreeTableView.SelectedNodes.Count];
			int count=0;
			foreach(TreeTableViewNode n in _runtimeTreeTableView.SelectedNodes)
			{
				selectedNodes[count]= _runtimeTreeTableView.GetModelNode(n) as AbstractRTFSNode;
				count++;
			}

			return selectedNodes;
		}

		///<summary>
		/// Gets the selected Nodes of Host as AbstractFSONode array
		///</summary>
		///<returns>
		/// AbstractFSONode array
		///</returns>
		AbstractFSONode[] SelectedHostNodes()
		{
			// Same for the host view; a slot is null where a row's model node is not an
			// AbstractFSONode.
			AbstractFSONode[] selectedNodes=new AbstractFSONode[_hostTreeTableView.SelectedNodes.Count];
			int count=0;
			foreach(TreeTableViewNode n in _hostTreeTableView.SelectedNodes)
			{
				selectedNodes[count]= _hostTreeTableView.GetModelNode(n) as AbstractFSONode;
				count++;
			}

			return selectedNodes;
		}

		///<summary>
		/// Resets all sort column icons in a specified TreeTableView
		///</summary>
		///<param name="table">the TreeTableView</param>
		private void ResetHeaderSortIcons(TreeTableView table)
		{
			// Clears the icons of the three columns; a null table is ignored.
			if(table!=null)
			{
				table.SetColumnHeaderSortOrderIcon(0, SortOrder.None);
				table.SetColumnHeaderSortOrderIcon(1, SortOrder.None);
				table.SetColumnHeaderSortOrderIcon(2, SortOrder.None);
			}
		}

		///<summary>
		/// Triggers a sort on a column
		///</summary>
		///<param name="obj">sending object</param>
		///<param name="e">Event parameters</param>
		private void SortColumn( object obj, ColumnClickEventArgs e )
		{
			// The sort order toggles from the model's last order, whichever column was clicked.
			// Example: Name sorted ascending becomes descending on a click; a click on Size next
			// toggles that to ascending.
			TreeTableView table = obj as TreeTableView;

			ResetHeaderSortIcons(table);
			
			SortOrder newSortOrder = SortOrder.None;
			if(table == _hostTreeTableView)
			{
				//change sortorder if necessary
				if(_modelHost.SortOrder == SortOrder.Ascending)
					newSortOrder = SortOrder.Descending;
				else
					newSortOrder = SortOrder.Ascending;
			
				// The column index is cast to FileInfoColumn, so the column order must match that
				// enum.
				_modelHost.Sort((FileInfoColumn)e.Column, newSortOrder);
			}
			else if(table == _runtimeTreeTableView)
			{
				//change sortorder if necessary
				if(_modelRuntime.SortOrder == SortOrder.Ascending)
					newSortOrder = SortOrder.Descending;
				else
					newSortOrder = SortOrder.Ascending;
			
				_modelRuntime.Sort((FileInfoColumn)e.Column, newSortOrder);
			}
			
			// After all three icons are cleared, only the clicked column shows the new order.
			table?.SetColumnHeaderSortOrderIcon(e.Column, newSortOrder);
		}

#region Designer Part

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UpDownloadPage));
			this._hostPanel = new System.Windows.Forms.Panel();
			this._hostTreeTableView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this._hostToolBar = new System.Windows.Forms.ToolStrip();
			this._hostCaptionLabel = new System.Windows.Forms.ToolStripLabel();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this._hostLocationLabel = new System.Windows.Forms.ToolStripLabel();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this._hostComboBox = new PELTELOR.ElreVia.DeviceCommunicationEditor.StretchingToolStripComboBox();
			this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
			this._createHostDirectoryButton = new System.Windows.Forms.ToolStripButton();
			this._deleteHostItemButton = new System.Windows.Forms.ToolStripButton();
			this._hostRefreshButton = new System.Windows.Forms.ToolStripButton();
			this._runtimePanel = new System.Windows.Forms.Panel();
			this._runtimeTreeTableView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this._runtimeLocationComboBox = new System.Windows.Forms.ToolStrip();
			this._runtimeCaptionLabel = new System.Windows.Forms.ToolStripLabel();
			this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
			this._runtimeLocationLabel = new System.Windows.Forms.ToolStripLabel();
			this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
			this._runtimeComboBox = new PELTELOR.ElreVia.DeviceCommunicationEditor.StretchingToolStripComboBox();
			this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
			this._createRuntimeDirectoryButton = new System.Windows.Forms.ToolStripButton();
			this._deleteRuntimeItemButton = new System.Windows.Forms.ToolStripButton();
			this._runtimeRefreshButton = new System.Windows.Forms.ToolStripButton();
			this._uploadButton = new System.Windows.Forms.Button();
			this._downloadButton = new System.Windows.Forms.Button();
			this._syncPanel = new System.Windows.Forms.Panel();
			this._messagePanel = new System.Windows.Forms.Panel();
			this._messageLabel = new System.Windows.Forms.Label();
			this._hostPanel.SuspendLayout();
			this._hostToolBar.SuspendLayout();
			this._runtimePanel.SuspendLayout();
			this._runtimeLocationComboBox.SuspendLayout();
			this._syncPanel.SuspendLayout();
			this._messagePanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// _hostPanel
			// 
			resources.ApplyResources(this._hostPanel, "_hostPanel");
			this._hostPanel.Controls.Add(this._hostTreeTableView);
			this._hostPanel.Controls.Add(this._hostToolBar);
			this._hostPanel.Name = "_hostPanel";
			// 
			// _hostTreeTableView
			// 
			this._hostTreeTableView.AllowColumnReorder = false;
			resources.ApplyResources(this._hostTreeTableView, "_hostTreeTableView");
			this._hostTreeTableView.AutoRestoreSelection = false;
			this._hostTreeTableView.BackColor = System.Drawing.SystemColors.Window;
			this._hostTreeTableView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._hostTreeTableView.DoNotShrinkColumnsAutomatically = false;
			this._hostTreeTableView.ForceFocusOnClick = false;
			this._hostTreeTableView.GridLines = false;
			this._hostTreeTableView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
			this._hostTreeTableView.HideSelection = false;
			this._hostTreeTableView.ImmediateEdit = false;
			this._hostTreeTableView.Indent = 20;
			this._hostTreeTableView.KeepColumnWidthsAdjusted = false;
			this._hostTreeTableView.Model = null;
			this._hostTreeTableView.MultiSelect = true;
			this._hostTreeTableView.Name = "_hostTreeTableView";
			this._hostTreeTableView.NoSearchStrings = false;
			this._hostTreeTableView.OnlyWhenFocused = false;
			this._hostTreeTableView.OpenEditOnDblClk = false;
			this._hostTreeTableView.ReadOnly = false;
			this._hostTreeTableView.Scrollable = true;
			this._hostTreeTableView.ShowLines = false;
			this._hostTreeTableView.ShowPlusMinus = false;
			this._hostTreeTableView.ShowRootLines = false;
			this._hostTreeTableView.ToggleOnDblClk = false;
			this._hostTreeTableView.SelectionChanged += new System.EventHandler(this.OnHostSelectionChanged);
			this._hostTreeTableView.Load += new System.EventHandler(this._hostTreeTableView_Load);
			this._hostTreeTableView.DoubleClick += new System.EventHandler(this.OnHostTreeTableViewDoubleClick);
			this._hostTreeTableView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnHostTreeTableViewKeyDown);
			this._hostTreeTableView.KeyUp += new System.Windows.Forms.KeyEventHandler(this.OnHostTreeTableViewKeyUp);
			// 
			// _hostToolBar
			// 
			resources.ApplyResources(this._hostToolBar, "_hostToolBar");
			this._hostToolBar.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this._hostToolBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._hostCaptionLabel,
            this.toolStripSeparator1,
            this._hostLocationLabel,
            this.toolStripSeparator2,
            this._hostComboBox,
            this.toolStripSeparator3,
            this._createHostDirectoryButton,
            this._deleteHostItemButton,
            this._hostRefreshButton});
			this._hostToolBar.Name = "_hostToolBar";
			// 
			// _hostCaptionLabel
			// 
			resources.ApplyResources(this._hostCaptionLabel, "_hostCaptionLabel");
			this._hostCaptionLabel.Name = "_hostCaptionLabel";
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
			// 
			// _hostLocationLabel
			// 
			this._hostLocationLabel.Name = "_hostLocationLabel";
			resources.ApplyResources(this._hostLocationLabel, "_hostLocationLabel");
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
			// 
			// _hostComboBox
			// 
			this._hostComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._hostComboBox.Name = "_hostComboBox";
			resources.ApplyResources(this._hostComboBox, "_hostComboBox");
			this._hostComboBox.StretchToParent = false;
			// 
			// toolStripSeparator3
			// 
			this.toolStripSeparator3.Name = "toolStripSeparator3";
			resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
			// 
			// _createHostDirectoryButton
			// 
			this._createHostDirectoryButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this._createHostDirectoryButton, "_createHostDirectoryButton");
			this._createHostDirectoryButton.Name = "_createHostDirectoryButton";
			this._createHostDirectoryButton.Click += new System.EventHandler(this.OnHostCreateDirectoryButtonClick);
			// 
			// _deleteHostItemButton
			// 
			this._deleteHostItemButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this._deleteHostItemButton, "_deleteHostItemButton");
			this._deleteHostItemButton.Name = "_deleteHostItemButton";
			this._deleteHostItemButton.Click += new System.EventHandler(this.OnHostDeleteButtonActivate);
			// 
			// _hostRefreshButton
			// 
			this._hostRefreshButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this._hostRefreshButton.Image = Strings.IconRefresh;
			resources.ApplyResources(this._hostRefreshButton, "_hostRefreshButton");
			this._hostRefreshButton.Name = "_hostRefreshButton";
			this._hostRefreshButton.Click += new System.EventHandler(this._hostRefreshButton_Activate);
			// 
			// _runtimePanel
			// 
			resources.ApplyResources(this._runtimePanel, "_runtimePanel");
			this._runtimePanel.Controls.Add(this._runtimeTreeTableView);
			this._runtimePanel.Controls.Add(this._runtimeLocationComboBox);
			this._runtimePanel.Name = "_runtimePanel";
			// 
			// _runtimeTreeTableView
			// 
			this._runtimeTreeTableView.AllowColumnReorder = false;
			resources.ApplyResources(this._runtimeTreeTableView, "_runtimeTreeTableView");
			this._runtimeTreeTableView.AutoRestoreSelection = false;
			this._runtimeTreeTableView.BackColor = System.Drawing.SystemColors.Window;
			this._runtimeTreeTableView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._runtimeTreeTableView.DoNotShrinkColumnsAutomatically = false;
			this._runtimeTreeTableView.ForceFocusOnClick = false;
			this._runtimeTreeTableView.GridLines = false;
			this._runtimeTreeTableView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
			this._runtimeTreeTableView.HideSelection = false;
			this._runtimeTreeTableView.ImmediateEdit = false;
			this._runtimeTreeTableView.Indent = 20;
			this._runtimeTreeTableView.KeepColumnWidthsAdjusted = false;
			this._runtimeTreeTableView.Model = null;
			this._runtimeTreeTableView.MultiSelect = true;
			this._runtimeTreeTableView.Name = "_runtimeTreeTableView";
			this._runtimeTreeTableView.NoSearchStrings = false;
			this._runtimeTreeTableView.OnlyWhenFocused = false;
			this._runtimeTreeTableView.OpenEditOnDblClk = false;
			this._runtimeTreeTableView.ReadOnly = false;
			this._runtimeTreeTableView.Scrollable = true;
			this._runtimeTreeTableView.ShowLines = false;
			this._runtimeTreeTableView.ShowPlusMinus = false;
			this._runtimeTreeTableView.ShowRootLines = false;
			this._runtimeTreeTableView.ToggleOnDblClk = false;
			this._runtimeTreeTableView.SelectionChanged += new System.EventHandler(this.OnRuntimeSelectionChanged);
			this._runtimeTreeTableView.DoubleClick += new System.EventHandler(this.OnRuntimeTreeTableViewDoubleClick);
			this._runtimeTreeTableView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnRuntimeTreeTableViewKeyDown);
			this._runtimeTreeTableView.KeyUp += new System.Windows.Forms.KeyEventHandler(this.OnRuntimeTreeTableViewKeyUp);
			// 
			// _runtimeLocationComboBox
			// 
			resources.ApplyResources(this._runtimeLocationComboBox, "_runtimeLocationComboBox");
			this._runtimeLocationComboBox.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this._runtimeLocationComboBox.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._runtimeCaptionLabel,
            this.toolStripSeparator4,
            this._runtimeLocationLabel,
            this.toolStripSeparator5,
            this._runtimeComboBox,
            this.toolStripSeparator6,
            this._createRuntimeDirectoryButton,
            this._runtimeRefreshButton,
            this._deleteRuntimeItemButton});
			this._runtimeLocationComboBox.Name = "_runtimeLocationComboBox";
			// 
			// _runtimeCaptionLabel
			// 
			resources.ApplyResources(this._runtimeCaptionLabel, "_runtimeCaptionLabel");
			this._runtimeCaptionLabel.Name = "_runtimeCaptionLabel";
			// 
			// toolStripSeparator4
			// 
			this.toolStripSeparator4.Name = "toolStripSeparator4";
			resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
			// 
			// _runtimeLocationLabel
			// 
			this._runtimeLocationLabel.Name = "_runtimeLocationLabel";
			resources.ApplyResources(this._runtimeLocationLabel, "_runtimeLocationLabel");
			// 
			// toolStripSeparator5
			// 
			this.toolStripSeparator5.Name = "toolStripSeparator5";
			resources.ApplyResources(this.toolStripSeparator5, "toolStripSeparator5");
			// 
			// _runtimeComboBox
			// 
			this._runtimeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._runtimeComboBox.Name = "_runtimeComboBox";
			resources.ApplyResources(this._runtimeComboBox, "_runtimeComboBox");
			this._runtimeComboBox.StretchToParent = false;
			// 
			// toolStripSeparator6
			// 
			this.toolStripSeparator6.Name = "toolStripSeparator6";
			resources.ApplyResources(this.toolStripSeparator6, "toolStripSeparator6");
			// 
			// _createRuntimeDirectoryButton
			// 
			this._createRuntimeDirectoryButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this._createRuntimeDirectoryButton, "_createRuntimeDirectoryButton");
			this._createRuntimeDirectoryButton.Name = "_createRuntimeDirectoryButton";
			this._createRuntimeDirectoryButton.Click += new System.EventHandler(this.OnRuntimeCreateDirectoryButtonClick);
			// 
			// _deleteRuntimeItemButton
			// 
			this._deleteRuntimeItemButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this._deleteRuntimeItemButton, "_deleteRuntimeItemButton");
			this._deleteRuntimeItemButton.Name = "_deleteRuntimeItemButton";
			this._deleteRuntimeItemButton.Click += new System.EventHandler(this.OnRuntimeDeleteButtonActivate);
			// 
			// _runtimeRefreshButton
			// 
			this._runtimeRefreshButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this._runtimeRefreshButton.Image = Strings.IconRefresh;
			resources.ApplyResources(this._runtimeRefreshButton, "_runtimeRefreshButton");
			this._runtimeRefreshButton.Name = "_runtimeRefreshButton";
			this._runtimeRefreshButton.Click += new System.EventHandler(this.OnRuntimeRefreshButtonActivate);
			// 
			// _uploadButton
			// 
			resources.ApplyResources(this._uploadButton, "_uploadButton");
			this._uploadButton.Name = "_uploadButton";
			this._uploadButton.Click += new System.EventHandler(this.OnUploadButtonClick);
			// 
			// _downloadButton
			// 
			resources.ApplyResources(this._downloadButton, "_downloadButton");
			this._downloadButton.Name = "_downloadButton";
			this._downloadButton.Click += new System.EventHandler(this.OnDownloadButtonClick);
			// 
			// _syncPanel
			// 
			this._syncPanel.Controls.Add(this._downloadButton);
			this._syncPanel.Controls.Add(this._uploadButton);
			resources.ApplyResources(this._syncPanel, "_syncPanel");
			this._syncPanel.Name = "_syncPanel";
			// 
			// _messagePanel
			// 
			this._messagePanel.AccessibleRole = System.Windows.Forms.AccessibleRole.StatusBar;
			this._messagePanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._messagePanel.Controls.Add(this._messageLabel);
			resources.ApplyResources(this._messagePanel, "_messagePanel");
			this._messagePanel.Name = "_messagePanel";
			// 
			// _messageLabel
			// 
			this._messageLabel.AccessibleRole = System.Windows.Forms.AccessibleRole.StatusBar;
			resources.ApplyResources(this._messageLabel, "_messageLabel");
			this._messageLabel.Name = "_messageLabel";
			// 
			// UpDownloadPage
			// 
			this.Controls.Add(this._messagePanel);
			this.Controls.Add(this._runtimePanel);
			this.Controls.Add(this._hostPanel);
			this.Controls.Add(this._syncPanel);
			resources.ApplyResources(this, "$this");
			this.Name = "UpDownloadPage";
			this._hostPanel.ResumeLayout(false);
			this._hostPanel.PerformLayout();
			this._hostToolBar.ResumeLayout(false);
			this._hostToolBar.PerformLayout();
			this._runtimePanel.ResumeLayout(false);
			this._runtimePanel.PerformLayout();
			this._runtimeLocationComboBox.ResumeLayout(false);
			this._runtimeLocationComboBox.PerformLayout();
			this._syncPanel.ResumeLayout(false);
			this._messagePanel.ResumeLayout(false);
			this._messagePanel.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion

		///<summary>
		/// Opens a file or update the current path in the host tree
		///</summary>
		void BrowseToSelection()
		{
			// Folder rows load that folder into the host model, and file rows are opened with
			// their shell association. Either way, finally syncs the path combo and restores the
			// cursor.
			try
			{
				this.Cursor = Cursors.WaitCursor;
				UpdateControlStates(false);
				
				// Acts on the focused row, not the selection, so Enter and double click act on the
				// same row.
				TreeTableViewNode tn = _hostTreeTableView.FocusedNode;
				AbstractFSONode afs = _hostTreeTableView.GetModelNode(tn) as AbstractFSONode;
				if(afs == null)
					return;
				FileNode fileNode = afs as FileNode;
				if(fileNode == null)
				{
					// A new folder listing comes unsorted, so the old header icons would be stale;
					// EndUpdate in finally closes this BeginUpdate.
					ResetHeaderSortIcons(_hostTreeTableView);
					_hostTreeTableView.BeginUpdate();
					// Setting CurrentFolder reloads the host listing from the directory node's
					// full path.
					_modelHost.CurrentFolder = afs.Name;
				
					// Selecting and focusing the first row keeps keyboard navigation going in the
					// new folder.
					if (_hostTreeTableView.Nodes.Count > 0)
					{
						_hostTreeTableView.Nodes[0].Selected = true;
						_hostTreeTableView.Nodes[0].Focus(0);
					}
				}
				else
				{  
					try
					{
						string strPathAndFile = fileNode?.Name;

						// Only existing files are started; exceptions from Process.Start are
						// ignored so a missing association does not break browsing.
						if (!string.IsNullOrEmpty(strPathAndFile) && AuthFile.Exists(strPathAndFile))
							Process.Start(strPathAndFile);
					}
					catch
					{

					}
				}
			}
			finally
			{
				try
				{
					// The flag is held while the combo is rebuilt and the current folder selected,
					// so neither SelectedIndex nor SelectedItem re-enters
					// OnComboBoxSelectedItemChanged.
					if(!_bDuringHostPathChange)
					{
						_bDuringHostPathChange = true;
						RefreshDropDownHost(_modelHost.CurrentFolder);
					}
					_hostComboBox.ComboBox.SelectedItem = (object)(string)_modelHost.CurrentFolder;
				}
				finally
				{
					_bDuringHostPathChange = false;
				}
			
				_hostTreeTableView.EndUpdate();
				this.Cursor = Cursors.Default;
				// While the runtime model runs an online operation, the controls stay disabled for
				// that operation to re-enable.
				if(!((RuntimeRFSModel)_runtimeTreeTableView.Model).IsInOnlineOperation)
					UpdateControlStates(true);
			}
		}

		///<summary>
		/// Handles Refresh Button Click
		///</summary>
		///<param name="sender">Event sender</param>
		///<param name="e">EventArgs</param>
		void OnRuntimeRefreshButtonActivate(Object sender, EventArgs e)
		{
			// Runtime refresh takes focus away; when the host view had it, focus is returned and
			// the host selection rules are run again, because the runtime handlers disable
			// host-side buttons.
			bool hostTableViewHadFocus = _hostTreeTableView.ContainsFocus;

			try
			{
				UpdateControlStates(false);
				// The device is read through the SelectedIndex set by the rebuild, which raises
				// OnRuntimeComboBoxSelectedItemChanged and its RefillSync.
				RefreshDropDownRuntime(_modelRuntime.CurrentPath);
			}
			catch(Exception ex)
			{
				if(!(ex is OperationCanceledException))
					APEnvironment.MessageService.Error(ex.Message, "Error_RefreshRuntimeFailed");
			}
			finally
			{
				// Controls stay disabled while the runtime model still runs an online operation.
				if(!((RuntimeRFSModel)_runtimeTreeTableView.Model).IsInOnlineOperation)
				{
					UpdateControlStates(true);
					if(hostTableViewHadFocus)
					{ 
						_hostTreeTableView.Focus();
						OnHostSelectionChanged(this, EventArgs.Empty);
					}
				}
			}
		}

		///<summary>
		/// Refreshes paths in path-combobox above the host tree
		///</summary>
		private void RefreshDropDownHost(string currentPath)
		{
			// Rebuilds the host combo as every logical drive, with the levels of currentPath
			// inserted right after its own drive, and selects the deepest level. Example:
			// "C:\Data\Logs" with drives C and D gives C:\, C:\Data, C:\Data\Logs, D:\ with index
			// 2.
			int idx = -1;

			string strCurrentPath = string.Empty;
			string strPathRoot = string.Empty;
			// An empty path has no root, so no drive matches, idx stays -1 and nothing is
			// selected.
			if (currentPath != string.Empty)
				strPathRoot = Path.GetPathRoot(currentPath);
			char[] chrDelimiters = new char[] { '\\', '/' };
			string[] split = currentPath.Split(chrDelimiters, StringSplitOptions.RemoveEmptyEntries);
			int iSplitLen = split.Length;
			string[] strDrives = Environment.GetLogicalDrives();
			try
			{
				_hostComboBox.Items.Clear();
				foreach(string drive in strDrives)
				{
					_hostComboBox.Items.Add(drive);
					
					if(drive == strPathRoot)
					{
						// Add one entry per path level below the root drive.
						strCurrentPath = strPathRoot;
						// The loop starts at 1 because split[0] is the drive part, for example
						// "C:", which strPathRoot already covers.
						for(int iPos = 1; iPos<iSplitLen;iPos++)
						{
							strCurrentPath = Path.Combine(strCurrentPath, split[iPos]);
							_hostComboBox.Items.Add(Path.GetFullPath(strCurrentPath));
						}
			
						idx = _hostComboBox.Items.Count - 1;
					}
				}

				// A new host directory can be created only when a folder is shown, and deleting is
				// blocked with no folder selected.
				_createHostDirectoryButton.Enabled = (idx != -1);
				if(idx == -1)
					_deleteHostItemButton.Enabled = false;

				// Raises SelectedValueChanged; callers that must not reload the folder raise
				// _bDuringHostPathChange first.
				_hostComboBox.ComboBox.SelectedIndex = idx;
			}
			catch(Exception ex)
			{
				APEnvironment.MessageService.Error(ex.Message, "Error_RefreshHostFailed");
			}
		}

		///<summary>
		/// Updates the current path in the runtime file system
		///</summary>
		void BrowseToRTSelection()
		{
			// The device is looked up before the try, so finally can disconnect it on every path.
			_deviceObject = _comEditor.GetDeviceObject(false);
			_onlineDevice = APEnvironment.OnlineMgr.GetOnlineDevice(_deviceObject.MetaObject.ObjectGuid) as IOnlineDevice3;
			object objecttolockonconnect = new object();
			try
			{
				this.Cursor = Cursors.WaitCursor;
				UpdateControlStates(false);

				TreeTableViewNode tn = _runtimeTreeTableView.FocusedNode;
				AbstractRTFSNode rtfs = _runtimeTreeTableView.GetModelNode(tn) as AbstractRTFSNode;

				// Empty rows and the refresh placeholder do nothing; returning still runs finally,
				// which restores cursor and controls.
				if(rtfs == null || rtfs is RefreshNodeRT)
					return;
            
				_onlineDevice.SharedConnect(objecttolockonconnect);

				// File rows are not opened here, only directories and the level-up row navigate.
				if(!(rtfs is FileNodeRT))
				{
					ResetHeaderSortIcons(_runtimeTreeTableView);

					if(rtfs is DirectoryLevelUpRTNode)
					{
						// The flag is held during the level-up and refill so that a combo
						// selection change in that span returns at once.
						_bDuringDirectoryUpOperation = true;
						_modelRuntime.LevelUpDestination();
						_modelRuntime.RefillSync(_onlineDevice, _modelRuntime.CurrentPath);
						_bDuringDirectoryUpOperation = false;
					}
					else
					{
						_modelRuntime.Destination(rtfs.Destination);
						_modelRuntime.RefillSync(_onlineDevice, _modelRuntime.CurrentPath);
					}
             
					// The model has just been refilled, so the flag makes the selection change
					// raised by the combo rebuild skip a second device read.
					if(!_bDuringRuntimePathChange)
					{
						_bDuringRuntimePathChange = true;
						RefreshDropDownRuntime(_modelRuntime.CurrentPath);
					}
					// Navigation leaves nothing selected to delete.
					_deleteRuntimeItemButton.Enabled = false;
				}

			
			}
			finally
			{
				// Both flags are cleared here so that an exception cannot leave navigation
				// blocked.
				_bDuringRuntimePathChange = false;
				_bDuringDirectoryUpOperation = false;
				this.Cursor = Cursors.Default;
				try
				{
					_onlineDevice.SharedDisconnect(objecttolockonconnect);
				}
				catch{}
				if(!((RuntimeRFSModel)_runtimeTreeTableView.Model).IsInOnlineOperation)
					UpdateControlStates(true);
			}
		}

		/// <summary>
		/// Delete needs a non-empty selection snapshot, an enabled delete button and a Yes at the
		/// prompt. F5 rebuilds the combo, whose selection change then reloads the current folder.
		/// </summary>
		void OnHostTreeTableViewKeyUp(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == System.Windows.Forms.Keys.Delete)
			{
				if (_hostNodes != null && _hostNodes.Length > 0)
					if (_deleteHostItemButton.Enabled == true)
						if (APEnvironment.MessageService.Prompt(Strings.FileDeleteAreYouSure, PromptChoice.YesNo, PromptResult.Cancel, "Prompt_FileDeleteAreYouSure") == PromptResult.Yes)
							DeleteHostItem();
            
			}
			else if (e.KeyCode == Keys.F5)
			{ //refresh the hostcombo and hosttreeview
				RefreshDropDownHost(_modelHost.CurrentFolder);
			}
		}

		///<summary>
		/// Starts browsing host for a selected
		///</summary>
		///<param name="sender">Event sending object (the _hostTreeTableView)</param>
		///<param name="e">Event parameters (Enter Key)</param>		
		private void OnHostTreeTableViewKeyDown(object sender, KeyEventArgs e)
		{
			// Enter acts like a double click.
			if (e.KeyCode == System.Windows.Forms.Keys.Return)
				BrowseToSelection();			
		}

		///<summary>
		/// Starts browsing host for a selected
		///</summary>
		///<param name="sender">Event sending object (the _hostTreeTableView)</param>
		///<param name="e">Event parameters (MouseClick)</param>
		void OnHostTreeTableViewDoubleClick(object sender, EventArgs e)
		{
			BrowseToSelection();
		}

		/// <summary>
		/// Disables or enables whole panels, including every button and view in them.
		/// </summary>
		private void UpdateControlStates(bool bEnable)
		{
			_runtimePanel.Enabled = bEnable;
			_hostPanel.Enabled = bEnable;
			_syncPanel.Enabled = bEnable;
		}

		/// <summary>
		/// IEditorPage members: the page itself as control, no tab icon, and a localized page name.
		/// </summary>
		public Control Control { get { return this; } }

		public Icon Icon { get { return null; } }

		public string PageName { get { return Strings.DownloadUploadPageName; } }

		///<summary>
		/// Starts goto path for current selection if it is a directory
		///</summary>
		///<param name="sender">Event sender</param>
		///<param name="e">EventArgs</param>
		void OnRuntimeTreeTableViewDoubleClick(object sender, EventArgs e)
		{
			// Only a single selected directory or level-up row navigates; every other selection is
			// ignored.
			try
			{
				AbstractRTFSNode[] selectedNodes = SelectedRuntimeNodes();
				if(selectedNodes.Length == 1 && selectedNodes.Length > 0 && (selectedNodes[0] is DirectoryNodeRT
					|| selectedNodes[0] is DirectoryLevelUpRTNode))
					BrowseToRTSelection();
			}
			catch(Exception ex)
			{
				//don't take into account cancelled by user at interactive messages
				if((ex is OperationCanceledByUserNotificationFromPlc) == false)
					APEnvironment.MessageService.Error(ex.Message, "Error_BrowseToRtSelectionFailed");
			}
			
		}

		///<summary>
		/// Uploads directories recursively from runtime
		///</summary>
		///<param name="stPathHost">directory to be created on host</param>
		///<param name="stPathRts">directory on RTS</param>
		bool UploadDirectoriesRecursively(string stPathHost, string stPathRts, IProgressCallback cb, bool bVerboseMode)
		{
			// The host directory is created when missing, which the progress shows as a task
			// without a size. When it exists, only the verbose top-level call asks once, and
			// Cancel ends the whole upload.
			if(!Directory.Exists(stPathHost))
			{
				cb.NextTask(stPathHost, -1, string.Empty);
				try
				{
					Directory.CreateDirectory(stPathHost);
				}
				catch(Exception ex)
				{
					if(!(ex is OperationCanceledByUserNotificationFromPlc))
						APEnvironment.MessageService.Error(ex.Message, "Error_CreatingDirOnHostFailed");
					return false;
				}
			}
			else if(bVerboseMode)
				if(PromptResult.Cancel 
					== APEnvironment.MessageService.Prompt(String.Format(Strings.Prompt_DirectoryExists, stPathHost), 
					PromptChoice.OKCancel, 
					PromptResult.Cancel,
					"Prompt_DirectoryExists"))
					return false;

			// One listing per directory; every entry is copied to the same-named host path.
			IDirInfo[] infos = GetDirectoryInfosRT(stPathRts, cb);
			foreach(IDirInfo info in infos)
			{
				// "." and ".." would make the walk recurse into the directory itself or its
				// parent.
				if(info.Name == ".")
					continue;
				if(info.Name == "..")
					continue;
				
				string stPathHostTemp = Path.Combine(stPathHost, info.Name);
				// Entry names from the device could point outside the target folder, for example
				// "..\x"; such entries are skipped.
				if(!IsPathInsideFolder(stPathHost, stPathHostTemp))
					continue;
				// Joins with exactly one slash: "/" with "a" gives "/a", and "dir" with "a" gives
				// "dir/a".
				string stPathRtsTemp = stPathRts;
				if(stPathRts.EndsWith("/"))
					stPathRtsTemp += info.Name;
				else
					stPathRtsTemp = stPathRtsTemp + "/" + info.Name;

				// Nested calls run without prompts; the first failure or cancel returns false
				// through every level.
				if(info.Flag == DIRINFO_DIRECTORY )
				{
					if(!UploadDirectoriesRecursively(stPathHostTemp, stPathRtsTemp, cb, false))//false = don't ask for every directory; one question for first it's ok
						return false;
				}
				else
				{
					if(!UploadFileFromRT(stPathHostTemp, stPathRtsTemp, cb, false))
						return false;
				}
			}
			return true;
		}

		///<summary>
		/// Uploads a file if it does exists it prompts an ask dialog with the ApplyToAll option
		///</summary>
		///<param name="stPathHost">local host path</param>
		///<param name="stPathRts">path on runtime target</param>
		///<param name="cb">callback for the progress</param>
		///<param name="bVerboseMode">whether the user is asked before overwriting</param> 
		bool UploadFileFromRT(string stPathHost, string stPathRts, IProgressCallback cb, bool bVerboseMode)
		{
			try
			{
				// An existing host file is overwritten only after the prompt; a Cancel, or an
				// apply-to-all answer stored for the prompt key, decides. Read-only files are not
				// overwritten and go to the error handling below.
				if(AuthFile.Exists(stPathHost))
				{
					string prompt = String.Format(Strings.Prompt_FileExists, stPathHost);

					if(bVerboseMode 
						&& PromptResult.Cancel == APEnvironment.MessageService.Prompt(prompt, 
						PromptChoice.OKCancel,
						PromptResult.Cancel,
						Strings.ApplyToAllFiles,
						APPLY_TO_ALL_FILES,
						"Prompt_FileExists"))
					{
						return false;
					}
					
					FileInfo tempFileInfo = new FileInfo(stPathHost);

					if(tempFileInfo.IsReadOnly)
						throw new Exception(String.Format(Strings.FileIsReadOnly, stPathHost));
					
					AuthFile.Delete(stPathHost);
				}
				
				AuthFileStream fsHost;
				// FileMode.Create truncates or creates the host file that receives the device
				// data.
				fsHost = new AuthFileStream(stPathHost, FileMode.Create);
				IFileUpload2 upload = null;
				IAsyncResult ar = null;
				try
				{
					// IFileUpload3 is also told the host path; checked transfer is turned off when
					// supported.
					upload = _onlineDevice.CreateFileUpload(fsHost, stPathRts) as IFileUpload2;
					IFileUpload3 upload3 = upload as IFileUpload3;
					if(upload3 != null)
						upload3.SetHostPath(stPathHost);

					if(upload is ICheckedFileTransfer)
						((ICheckedFileTransfer)upload).DisableCheckedFileTransfer();

					ar = upload.BeginUpload(true, null, null);
				}
				catch
				{
					// If setting up the transfer fails, the stream is closed here before
					// rethrowing; after that, the finally below owns it.
					fsHost.Close();
					throw;
				}
				// ullProgressDiff holds the last position reported, so TaskProgress receives
				// deltas. Example: positions 4096 then 10000 report 4096 then 5904.
				long ullTotalPos = 0;
				long lSize = -1;
				long ullProgressDiff = 0;
				// The first poll in the Upload phase announces the total size; earlier phases
				// report zero progress.
				bool bFirst = true;
				try
				{
					//Monitor and update progress info in a loop
					cb.NextTask(stPathRts, 1, "");
					// Polls every 10 ms, and DoEvents keeps the UI painting and lets the cancel
					// request reach cb.Aborting.
					while(!ar.AsyncWaitHandle.WaitOne(10, false))
					{
						//Get the current progress information
						UploadProgress prog;
						upload.GetProgress(ar, out prog, out ullTotalPos, out lSize);

						//Update UI
						switch(prog)
						{
							case UploadProgress.GetInfo:
								cb.TaskProgress(Strings.ReadingFileInfo, 0);
								break;
							case UploadProgress.Initialize:
								cb.TaskProgress(Strings.FileTransferInitialize, 0);
								break;
							case UploadProgress.Upload:
								if(bFirst)
								{
									cb.NextTask(stPathRts, (int)lSize, " bytes");
									bFirst = false;
								}

								cb.TaskProgress(Strings.FileTransferUpload, (int)(ullTotalPos - ullProgressDiff));
								ullProgressDiff = ullTotalPos;
								break;
							case UploadProgress.Finish:
								cb.TaskProgress(Strings.FileTansferFinish, 0);
								break;
						}

						//Check if the user wants to cancel
						if(cb.Aborting)
						{
							// On cancel, the partial host file is closed and deleted; fsHost set
							// to null stops finally from closing it twice.
							upload.CancelUpload(ar);
							APEnvironment.MessageService.Error(Strings.UploadCancel, "Error_UploadCancel");
							try
							{
								if(fsHost != null && AuthFile.Exists(stPathHost))
								{
									fsHost.Close();
									fsHost = null;
									AuthFile.Delete(stPathHost);
								}
							}
							catch{}
							return false;
						}
						Application.DoEvents();
					}
				}
				catch(Exception ex)
				{
					ar = null;
					throw ex;
				}
				finally
				{
					// Runs on every path out of the loop, so the host file is released before
					// EndUpdate or the error handling.
					if(fsHost != null)
						fsHost.Close();
				}

				//Get the result information
				upload.EndUpload(ar);
			}
			catch(Exception ex)
			{
				// Cancels by the user or the device end silently; every failure returns false,
				// which stops the caller's loop.
				if(!cb.Aborting && !(ex is CancelledByUserException) && !(ex is OperationCanceledByUserNotificationFromPlc))
					APEnvironment.MessageService.Error(ex.Message, "Error_UploadFileFromRtFailed");
				return false;
			}		
			return true;
		}

		///<summary>
		/// Combines a directory and a file name to a runtime path
		///</summary>
		///<param name="strDir">directory</param>
		///<param name="strFile">file name</param>
		///<returns>
		/// String with new path
		///</returns>
		private static bool IsPathInsideFolder(string strBase, string strPath)
		{
			// The base gets exactly one trailing separator, so "C:\Data" does not accept
			// "C:\Database\x". Example: base "C:\Data" and path "C:\Data\..\Win\x" resolve to
			// "C:\Data\" and "C:\Win\x", which gives false. An empty base means the current
			// directory.
			string strFullBase = Path.GetFullPath(string.IsNullOrEmpty(strBase) ? "." : strBase)
				.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
			string strFullPath = Path.GetFullPath(strPath);
			// Compared without regard to case.
			return strFullPath.StartsWith(strFullBase, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Example: "logs" and "a.txt" combine to "logs\a.txt" and become "logs/a.txt"; a result
		/// with ":" keeps its backslashes. An empty directory gives the bare file name.
		/// </summary>
		private string ConstructSafeRuntimePath(string strDir, string strFile)
		{
			string retVal = Path.Combine(strDir,strFile);
			//the runtime system on Windows accepts the path with \\ too, the Linux system is more fastidious
			if(! retVal.Contains(":"))
				retVal = retVal.Replace("\\", "/");
			return retVal;
		}

		///<summary>
		/// Does the main operations for the file upload; 
		/// gets the selected Directories and files,
		/// opens the engine and checks the online device and loops trough directories and files
		///</summary>
		///<param name="sender">sending object</param>
		///<param name="e">eventargs</param>
		private void OnUploadButtonClick(object sender, EventArgs e)
		{
            // Runtime selections are the source; the current host folder receives them.
            string[] selFiles = SelectedRuntimeFiles();
            string[] selDirs = SelectedRuntimeDirectories();

            if (selFiles == null && (selDirs == null || selDirs.Length == 0))
                return;

		   string stPathAndFileNameRuntime = string.Empty;
            string stPathAndFileNameHost = string.Empty;
            // Remembered so that the host folder is reassigned at the end, which reloads its
            // listing and shows the new files.
            string stFileNameHost = _modelHost.CurrentFolder;
            _deviceObject = _comEditor.GetDeviceObject(false);


            // Every exit after this point must call cb.Finish, which both the connect failure
            // branch and finally do.
            IProgressCallback cb = APEnvironment.Engine.StartLengthyOperation();
            cb.NextTask(Strings.FileOperationPreparing);
            // Uses the device known from earlier runtime work, before it is fetched again below.
            if (!_onlineDevice.IsConnected)
                cb.NextTask(Strings.TryToConnect);
            // Token pairing the SharedConnect below with the SharedDisconnect in finally.
            object objecttolockonconnect = new object();
            try
            {
                _onlineDevice = APEnvironment.OnlineMgr.GetOnlineDevice(_deviceObject.MetaObject.ObjectGuid) as IOnlineDevice3;
                _onlineDevice.SharedConnect(objecttolockonconnect);
            }
            catch(Exception ex)
            {
                // The progress is closed before returning; cancellations return silently without
                // Reset.
                cb.Finish();
                if(!(ex is CancelledByUserException))
                    if(!(ex is OperationCanceledByUserNotificationFromPlc))
                    {
                        APEnvironment.MessageService.Error(ex.Message, "Error_FileUploadFailed");
                        Reset();
                    }
                return;
            }

            // Cancelling is offered only once the connection is up.
            cb.Abortable = true;

            try
            {
                // Prompts in this run start with no stored apply-to-all answer.
                APEnvironment.MessageService.ResetStoredResult(APPLY_TO_ALL_FILES);

                // Stays true while every directory succeeded; files are uploaded only then.
                bool bAbort = true;
                foreach (string selDir in selDirs) // upload selected directories recursively
                {
                    // Selected names are placed inside the current host folder; names that resolve
                    // elsewhere are skipped.
                    stPathAndFileNameHost = Path.Combine(_modelHost.CurrentFolder, selDir );
                    if (!IsPathInsideFolder(_modelHost.CurrentFolder, stPathAndFileNameHost))
                        continue;
                    stPathAndFileNameRuntime = ConstructSafeRuntimePath(_modelRuntime.CurrentPath, selDir);

					// Only this top-level call prompts when the host directory already exists.
					if (!UploadDirectoriesRecursively(stPathAndFileNameHost, stPathAndFileNameRuntime, cb, true))
                    {
                        bAbort = false;
                        break; // if UploadDirectoriesRecursively fails (i.e. cancelled) stop upload process
                    }
                }


                if (bAbort)
                 foreach (string selFile in selFiles)
                 {
                    stPathAndFileNameHost = Path.Combine(_modelHost.CurrentFolder, selFile);
                    if (!IsPathInsideFolder(_modelHost.CurrentFolder, stPathAndFileNameHost))
                        continue;
                    stPathAndFileNameRuntime = ConstructSafeRuntimePath(_modelRuntime.CurrentPath, selFile);
                    // The first failing or cancelled file ends the loop.
                    if (!UploadFileFromRT(stPathAndFileNameHost, stPathAndFileNameRuntime, cb, true))
                        break;
                }
            }
            catch{}
            finally
            {
                try
                {
                    _onlineDevice.SharedDisconnect(objecttolockonconnect);
                }
                catch{}

                //Restore the current directory after the upload completed
                _modelHost.CurrentFolder = stFileNameHost;
                cb.Finish();
            }
        }

        ///<summary>
        /// Download a file to the runtimes file system without checking if it's really a file
        ///</summary>
        ///<param name="stPathAndFileNameHost">file system and file path from hostcombo</param>
        ///<param name="stPathRts">file system and file path from plcs file system</param>
        ///<returns></returns>
        private bool DownloadFileToRT(string stPathAndFileNameHost, string stPathRts, IDirInfo[] dirInfosRts, IProgressCallback cb, bool bVerboseMode)
		{
			// Remembers a read-only attribute cleared for reading, so finally can set it again.
			bool bFileIsReadOnly = false;
			bool bAbortOrSkipProcess = false;
			// The file name only, used both in the existing-name check and in the target path.
			string stFile = Path.GetFileName(stPathAndFileNameHost);
			try
			{
				FileInfo tempFileInfo = new FileInfo(stPathAndFileNameHost);
				// A missing host file throws NoFile, which the outer catch reports and turns into
				// false.
				if(tempFileInfo.Exists)
				{   
					cb.NextTask(stPathAndFileNameHost,-1, string.Empty);
					if(bVerboseMode)
					{ //avoid checking for file every time a new file has to be downloaded
						// Compared by upper-cased name against the listing of the target folder. A
						// Cancel, or an apply-to-all answer stored for the prompt key, skips only
						// this file: the method still returns true and the caller goes on.
						if(dirInfosRts != null)
							foreach(IDirInfo info in dirInfosRts)
							{ //if a file (not directory) with the same name already exisiting: ask how to behave
								if(info.Name.ToUpperInvariant() == Path.GetFileName(stFile.ToUpperInvariant()))
								{
									string strStackMessage = String.Format(Strings.Prompt_FileExists, stFile);
									if(APEnvironment.MessageService.Prompt(strStackMessage, 
										PromptChoice.OKCancel,
										PromptResult.Cancel,
										Strings.ApplyToAllFiles,
										APPLY_TO_ALL_FILES,
										"Prompt_FileExists") == PromptResult.Cancel)
									{
										bAbortOrSkipProcess = true;
										break;
									}
								} 
							}
					} 


					if(!bAbortOrSkipProcess)
					{
						DownloadProgress prog;
						long ullTotalPos = 0;
						long lSize = -1;
						long ullProgressDiff = 0;
						FileAccess fileAccess = FileAccess.ReadWrite;
						// A read-only file is opened for reading, and its attribute is cleared
						// during the transfer; finally sets it again.
						bFileIsReadOnly = tempFileInfo.IsReadOnly;
						if(bFileIsReadOnly)
						{
							fileAccess = FileAccess.Read;
							tempFileInfo.IsReadOnly = false;
						}
						AuthFileStream fs = new AuthFileStream(stPathAndFileNameHost, FileMode.Open, fileAccess);
						cb.NextTask(stPathAndFileNameHost, (int)fs.Length, " bytes");

						// Example: "logs" with "a.txt" becomes "logs/a.txt"; an empty path means
						// the runtime root and gives "a.txt".
						if(stPathRts != string.Empty)
							stPathRts = stPathRts + "/" + stFile;
						else
							stPathRts = stFile;

						IFileDownload2 download = null;
						IAsyncResult ar = null;
						try
						{
							// Checked transfer is turned off when the download object supports it.
							download = _onlineDevice.CreateFileDownload(fs, stPathRts) as IFileDownload2;
							if(download is ICheckedFileTransfer)
								((ICheckedFileTransfer)download).DisableCheckedFileTransfer();

							//Issue download to the embedded file system
							ar = download.BeginDownload(true, null, null);
						}
						catch
						{
							// The stream is closed here only if creating or starting the download
							// fails. After that, the finally block further down owns closing it.
							if(fs != null)
								fs.Close();
							// The stream is closed here only if creating or starting the download
							// fails; after that, the finally below owns it.
							throw;
						}
						// Same polling as the upload: 10 ms waits, progress sent as deltas of the
						// position, and DoEvents so a cancel can arrive.
						try
						{
							//Monitor and update progress info in a loop
							while(!ar.AsyncWaitHandle.WaitOne(10, false) && !bAbortOrSkipProcess)
							{
								//Get the current progress information
								download.GetProgress(ar, out prog, out ullTotalPos, out lSize);

								//Update UI
								switch(prog)
								{
									case DownloadProgress.GetInfo:
										cb.TaskProgress(Strings.ReadingFileInfo, 0);
										break;
									case DownloadProgress.Initialize:
										cb.TaskProgress(Strings.FileTransferInitialize, 0);
										break;
									case DownloadProgress.Download:
										cb.TaskProgress(Strings.FileTransferDownload, (int)(ullTotalPos - ullProgressDiff));
										ullProgressDiff = ullTotalPos;
										break;
									case DownloadProgress.Finish:
										cb.TaskProgress(Strings.FileTansferFinish, 0);
										break;
								}

								//Check if the user wants to cancel
								if(cb.Aborting)
								{
									// The return still passes the inner finally, which closes the
									// stream, and the outer finally, which restores the read-only
									// flag.
									bAbortOrSkipProcess = true;
									download.CancelDownload(ar);
									APEnvironment.MessageService.Error(Strings.DownloadCancel, "Error_DownloadCancel");
									return false;
								}
								Application.DoEvents();
							}
						}
						catch(Exception ex)
						{
							// A polling error is shown; with the connection still up, execution
							// goes on to EndDownload, which reports the result.
							APEnvironment.MessageService.Error(ex.Message, "Error_DownloadFailedDuringOperation");
							if(!_onlineDevice.IsConnected)
								return false;
						}
						finally
						{
							fs.Close();
						}
						//Get the result information
						download.EndDownload(ar);
					}
				
				}
				else
					throw new Exception(Strings.NoFile);
			}
			catch(Exception ex)
			{
				if(!cb.Aborting && !(ex is CancelledByUserException) && !(ex is OperationCanceledByUserNotificationFromPlc))
					APEnvironment.MessageService.Error(ex.Message, "Error_DownloadFailedNotStarted");
				return false;
			}
			finally
			{//change back the ReadOnly attribute to be sure
				// Runs after success, failure and cancel alike, so the host file keeps its
				// read-only attribute.
				if(bFileIsReadOnly)
				{
					FileInfo setRdOnly = new FileInfo(stPathAndFileNameHost);
					setRdOnly.IsReadOnly = true;
				}
			}
			return true;
		}

		///<summary>
		/// Recursively downloads a directory with directories and files
		///</summary>
		///<param name="stPathHost">file system and path host</param>
		///<param name="stPathRts">file system and path runtime</param>
		///<param name="infos">directory info</param>
		///<param name="cb">ProgressCallback</param>
		///<param name="bVerboseMode">whether the user is asked if the directory exists</param>
		private bool DownloadDirectoriesRecursively(string stPathHost, string stPathRts, IDirInfo[] infos, IProgressCallback cb,
			bool bVerboseMode)
		{
			// Looks in the parent's listing for a directory of the same name. When found, it is
			// reused; only the verbose top-level call asks first, and Cancel ends with false.
			bool bDirExists = false;
			string stDirName = Path.GetFileName(stPathHost);
			if(infos != null)
			{
				foreach(IDirInfo info in infos)
				{
					// Slashes are normalized, and only the last segment is compared with the host
					// directory's name.
					string stEntry = Path.GetFileName(info.Name).Replace("\\","/");

					if(stEntry == stDirName && info.Flag == DIRINFO_DIRECTORY)
					{ //if a directory exists: Quit
						if (bVerboseMode && PromptResult.Cancel 
							== APEnvironment.MessageService.Prompt(String.Format(Strings.Prompt_DirectoryExists, info.Name),
                                                                   PromptChoice.OKCancel,
                                                                   PromptResult.Cancel,
                                                                   "Prompt_DirectoryExists")) return false;

						bDirExists = true;
						break;
					}
				}
			}
			// A missing directory is created through CreateRuntimeDirectoryNoUI, which has its own
			// connect and disconnect.
			if(bDirExists == false)
			{//create a directory on the target if it doesn't exist
				cb.NextTask(stPathRts,-1, string.Empty);
				if(CreateRuntimeDirectoryNoUI(stPathRts) == false)
					return false;
			}
		
			//recursively call for all directories
			string[] dirs = Directory.GetDirectories(stPathHost);
			// The target is listed once, and that listing is handed to every child for its
			// existing-name checks; null here means the listing was cancelled.
			IDirInfo[] infosRts = GetDirectoryInfosRT(stPathRts, cb);
			foreach(string dir in dirs)
			{
				// dir is already a full path, and Path.Combine returns a rooted second argument
				// unchanged, so stPath equals dir.
				string stPath = Path.Combine(stPathHost,dir);
				string stPathRtsTemp = stPathRts + "/" + Path.GetFileName(dir);
				// A null listing or any failing subdirectory stops the whole walk.
				if(null == infosRts || !DownloadDirectoriesRecursively(stPath, stPathRtsTemp, infosRts, cb, false))//don't ask any more
					return false; 
			}
				
			//send all files
			foreach(string file in Directory.GetFiles(stPathHost))
			{
				// Files in this directory go without prompts; the first failure returns false.
				if(!DownloadFileToRT(file, stPathRts, infosRts, cb, false))//don't ask any more
					return false;
			}
			return true;
		}

		///<summary>
		/// Gets directory entries from the runtime for especially download
		///</summary>
		///<param name="stPathRT">path to be searched</param>
		///<returns>
		/// array of IDirInfo
		///</returns>
		private IDirInfo[] GetDirectoryInfosRT(string stPathRT, IProgressCallback cb)
		{
			// A new directory service for every listing.
			IDirectoryFunctionService dirSvc = _onlineDevice.CreateDirFunctionService();
			
			cb.TaskProgress(Strings.ReadingFileInfo);
         
			IAsyncResult ar = dirSvc.BeginGetDirectoryInfos(null, null, stPathRT, true);
			// Polls every 100 ms with DoEvents; when the user aborts, the request is cancelled and
			// null is returned, and the callers treat null as a stop.
			while(!ar.IsCompleted)
			{
				if(cb.Aborting)
				{
					dirSvc.CancelGetDirectoryInfo(ar);
					return null;
				}

				Application.DoEvents();
				System.Threading.Thread.Sleep(100);
			}

			// Returns the entries of stPathRT as the device reports them.
			return dirSvc.EndGetDirectoryInfo(ar);
		}

		///<summary>
		/// Does the main operations for the file download;
		/// gets the selected Directories and files,
		/// opens the engine and checks the online device and loops trough directories and files
		///</summary>
		///<param name="sender">sending object</param>
		///<param name="e">eventargs</param>
		private void OnDownloadButtonClick(object sender, EventArgs e)
		{
			// Host selections are the source; the current runtime path receives them.
			string[] selFiles = SelectedHostFiles();
			string[] selDirs = SelectedHostDirectories();

			_deviceObject = _comEditor.GetDeviceObject(false);

			IProgressCallback cb = APEnvironment.Engine.StartLengthyOperation();
			cb.NextTask(Strings.FileOperationPreparing);

			// Create a new IOnlineDevice Object each time the button is pressed

			//Check whether a connection to the PLC exists. If not create a connection.
			if(!_onlineDevice.IsConnected)
				cb.NextTask(Strings.TryToConnect);
			// Token pairing the SharedConnect below with the SharedDisconnect in finally.
			object objecttolockonconnect = new object();
			try
			{
				_onlineDevice = APEnvironment.OnlineMgr.GetOnlineDevice(_deviceObject.MetaObject.ObjectGuid) as IOnlineDevice3;
				_onlineDevice.SharedConnect(objecttolockonconnect);
			}
			catch(Exception ex)
			{
				// The progress is closed before returning; cancellations return silently without
				// Reset.
				cb.Finish();
				if(!(ex is CancelledByUserException))
					if(!(ex is OperationCanceledByUserNotificationFromPlc))
					{
						APEnvironment.MessageService.Error(ex.Message, "Error_DownloadFailedNoConnection");
						Reset();
					}
				return;
			}

			cb.Abortable = true;

			try
			{
				// Prompts in this run start with no stored apply-to-all answer.
				APEnvironment.MessageService.ResetStoredResult(APPLY_TO_ALL_FILES);

				// The listing of the target folder is read once for every existing-name check;
				// null, meaning the user aborted, skips all transfers.
				IDirInfo[] infos = GetDirectoryInfosRT(_modelRuntime.CurrentPath, cb);
				if(infos != null)
				{
					bool bAbort = true;
					foreach(string selDir in selDirs) // download selected directories recursively
					{
						// Example: current path "data" or "data/" with the directory "C:\x\Logs"
						// gives "data/Logs"; at the root it gives "Logs".
						string stPathRts = Path.GetFileName(selDir);
						if(_modelRuntime.CurrentPath != string.Empty)
							if(_modelRuntime.CurrentPath.EndsWith("/") == true)
								stPathRts = _modelRuntime.CurrentPath + stPathRts;
							else
								stPathRts = _modelRuntime.CurrentPath + "/" + stPathRts;

						bAbort = DownloadDirectoriesRecursively(selDir, stPathRts, infos, cb, true);
					}
					
					if(bAbort)
						foreach(string selFile in selFiles)
							if(!DownloadFileToRT(selFile, _modelRuntime.CurrentPath, infos, cb, true))
							{
								// Reassigning the host folder reloads its listing after the first
								// failed file.
								_modelHost.CurrentFolder = _modelHost.CurrentFolder;
								break;
							}
				}
			}
			catch{}
			finally
			{
				// The runtime view is refilled while still connected, so downloaded entries show
				// at once.
				if(_onlineDevice.IsConnected)
					_modelRuntime.RefillSync(_onlineDevice, _modelRuntime.CurrentPath);
				try
				{
					_onlineDevice.SharedDisconnect(objecttolockonconnect);
				}
				catch{}
				cb.Finish();
			}	
		}

		///<summary>
		/// Deletes a file or directory in the runtimes file system
		///</summary>
		///<param name="sender">Event sender</param>
		///<param name="e">EventArgs</param>
		private void OnRuntimeDeleteButtonActivate(object sender, EventArgs e)
		{
			IProgressCallback cb = null;
			// Two prompts: first a confirmation, then, if any selected directory has content, a
			// second one. The scan for content stops at the first directory found non-empty.
			if(_runtimeTreeTableView.SelectedNodes.Count > 0)
			{
				try
				{
					bool bContainsEntries = false;
					AbstractRTFSNode[] selectedNodes = SelectedRuntimeNodes();

					PromptResult result = APEnvironment.MessageService.Prompt(Strings.FileDeleteAreYouSure, 
						PromptChoice.YesNo, PromptResult.Cancel, "Prompt_FileDeleteAreYouSure");
					if(PromptResult.Yes != result)
						return;

					// The progress starts only after the user has confirmed, and finally closes it
					// once started.
					cb = APEnvironment.Engine.StartLengthyOperation();
					cb.NextTask(Strings.FileOperationPreparing);

					cb.Abortable = true;

					string curPath = ((RuntimeRFSModel)_runtimeTreeTableView.Model).CurrentPath;
					bool bDirIsNonEmpty = false;
					foreach(AbstractRTFSNode node in selectedNodes)
					{
						if(node is DirectoryNodeRT)
						{
							if(cb.Aborting)
								break;
							// Example: current path "data" and entry "logs/" give "data/logs/",
							// and the trailing slash is cut to "data/logs"; at the root the entry
							// name is used unchanged.
							string dirPath = node.EntryInfo.Name;
							IDirInfo[] dirs = null;
							if(curPath != string.Empty)
							{
								if(curPath.EndsWith("/"))
									dirPath = curPath + dirPath;
								else
									dirPath = curPath + "/" + dirPath;

								if(dirPath.EndsWith("/"))
									dirPath = dirPath.Substring(0, dirPath.Length - 1);
							}
							// When the model sets bDirIsNonEmpty, scanning stops and the method
							// returns below without deleting anything.
							dirs = ((RuntimeRFSModel)_runtimeTreeTableView.Model).GetDirectoryEntriesSync(cb, _onlineDevice, dirPath, out bDirIsNonEmpty);
							if(bDirIsNonEmpty)
								break;
							if(dirs != null)
							{
								foreach(IDirInfo info in dirs)
								{
									// Any file, or any subdirectory other than "." and "..",
									// counts as content.
									if(((info.Flag == DIRINFO_DIRECTORY) && ((info.Name != ".") && (info.Name != ".."))) || 
										(info.Flag == DIRINFO_FILE))
									{
										bContainsEntries = true;
										break;
									}
								}
							}
						}
						if(bContainsEntries == true)
							break;
					}

					// An abort during the scan or a set bDirIsNonEmpty ends without deleting.
					if(cb.Aborting || bDirIsNonEmpty)
						return;

					if(bContainsEntries)
						result = APEnvironment.MessageService.Prompt(
							Strings.FileDeleteDirectorieNotEmpty, PromptChoice.YesNo, 
							PromptResult.Cancel, "Prompt_FileDeleteDirectorieNotEmpty");                                                                                                         
					else
						result = PromptResult.Yes;
					                            
					// Without content, the second answer is taken as Yes and deletion starts at
					// once.
					if(PromptResult.Yes == result)
                        DeleteRuntimeItems(cb, selectedNodes, curPath);
				}
				finally
				{
					if(null != cb)
						cb.Finish();
				}
			}
		}

		///<summary>
		/// Deletes files /directories syncron with the runtime
		///</summary>
		///<param name="onldev">current online device</param>
		///<param name="stFilePath">file path</param>
		///<param name="bIsDirectory">boolean if directory</param>
		private void DeleteRuntimeFileSync(IOnlineDevice onldev, string stFilePath, bool bIsDirectory)
		{
			// Starts the delete asynchronously, then waits in a DoEvents loop until the callback
			// has run. The wait ends after at most 30 seconds, which silently ends the wait.
			IDirectoryFunctionService dir = _onlineDevice.CreateDirFunctionService();
			IAsyncResult ar = null;
			try
			{
				// State object handed to the callback; its Infos turning non-null is the
				// completion signal for the wait loop.
				DirServiceStateInformation dssi = new DirServiceStateInformation(_onlineDevice.CreateDirFunctionService());
				string stElreviaFormatPath = stFilePath.Replace("\\", "/");
				if(bIsDirectory)
				{
					ar = dir.BeginDeleteDir(new AsyncCallback
						(CallbackDeleteRuntimeSync), dssi, stElreviaFormatPath);
					// A call that completed synchronously has its callback run here.
					if(ar.CompletedSynchronously)
						CallbackDeleteRuntimeSync(ar);
				}
				else
				{
					ar = dir.BeginDeleteFile(new AsyncCallback
						(CallbackDeleteRuntimeSync), dssi, stElreviaFormatPath);
					if(ar.CompletedSynchronously)
						CallbackDeleteRuntimeSync(ar);
				}
				long startTime = DateTime.Now.Ticks;
				while(dssi.Infos == null)
				{
					Application.DoEvents();
					// 30 × 10 × 1000 × 1000 = 300,000,000 ticks of 100 ns each, which is 30
					// seconds.
					if(DateTime.Now.Ticks - startTime > 30 * 10 * 1000 * 1000)
						break;
				}
			}
			catch(Exception ex)
			{
				if(!(ex is OperationCanceledByUserNotificationFromPlc))
					APEnvironment.MessageService.Error(ex.Message, "Error_DeleteRuntimeSyncFailed");
			}
		}

		///<summary>
		/// For DeleteRuntimeFileSync: trigger next operation if operation finished
		///</summary>
		///<param name="result">IAsyncResult</param>
		void CallbackDeleteRuntimeSync(IAsyncResult result)
		{
			// Completes a delete started by DeleteRuntimeFileSync.
			DirServiceStateInformation dssi = 
				result.AsyncState as DirServiceStateInformation;
			try
			{
				dssi.DirService.EndDeleteFile(result);
			}
			catch(Exception ex)
			{
				if(!(ex is OperationCanceledByUserNotificationFromPlc))
					APEnvironment.MessageService.Error(Strings.FileDeletingFailed, "Error_FileDeletingCallbackFailed");
			}
			finally
			{
				// Infos is set even after a failure, so the waiting loop is released either way.
				if(dssi != null)
					dssi.Infos = new IDirInfo[0];
			}
		}

		///<summary>
		/// Deletes files recursively with DirectoryFunctionservice
		///</summary>
		///<param name="cb">IProgressCallback</param>
		///<param name="onlineDevice">IOnlineDevice3</param>
		///<param name="stDirPath">Directory as string</param>
		private void DeleteRuntimeItemsRecursivelySync(IProgressCallback cb,
			IOnlineDevice3 onlineDevice, string stDirPath)
		{
			// Deletes depth-first: files, then subdirectories, then the directory itself. Example:
			// "d" with "a.txt" and a subdirectory "s" deletes "d/a.txt", then everything in "d/s"
			// and "d/s", then "d". A null progress callback means no abort checks.
			bool bDirIsNonEmpty = false;
			IDirInfo[] dirInfo = ((RuntimeRFSModel)_runtimeTreeTableView.Model).GetDirectoryEntriesSync(null, _onlineDevice, stDirPath, out bDirIsNonEmpty);
			if(dirInfo != null)
			{
				foreach(IDirInfo temp in dirInfo)
				{
					if(cb != null)
						if(cb.Aborting)
							return;
					if(temp.Flag == DIRINFO_FILE)
					{
						DeleteRuntimeFileSync(onlineDevice, stDirPath + "/" + temp.Name, false);
					}
					else
						if(temp.Flag == DIRINFO_DIRECTORY && temp.Name != "." && temp.Name != "..")
					{
						DeleteRuntimeItemsRecursivelySync(cb, onlineDevice, stDirPath + "/" + temp.Name);
					}
				}
			}
			// A set bDirIsNonEmpty keeps the directory itself, and an abort likewise stops before
			// removing it.
			if(bDirIsNonEmpty == true)
				return;
			if(cb != null && cb.Aborting)
				return;
			DeleteRuntimeFileSync(onlineDevice, stDirPath, true);
		}

		///<summary>
		/// Deletes the selected runtime items with DirectoryFunctionservice
		///</summary>
		///<param name="cb">IProgressCallback</param>
		///<param name="selectedNodes">nodes to be deleted</param>
		///<param name="stDirPath">Directory as string</param>
		private void DeleteRuntimeItems(IProgressCallback cb, AbstractRTFSNode[] selectedNodes, string stDirPath)
		{
			// The token stays null until SharedConnect is attempted, so finally disconnects only a
			// connection it tried to open.
			object objecttolockonconnect = null;
			IOnlineDevice3 onlineDevice = null;
			// The path is captured before deleting, so the refill at the end lists the same
			// folder.
			string stPathRts = _modelRuntime.CurrentPath;
			try
			{
				// The first node reports its name without advancing; each later one advances by 1,
				// so 3 nodes move the progress twice.
				bool bFirstDeleteAddition = false;
				// The device is looked up through the GUID of the editor's frame, not through
				// GetDeviceObject as elsewhere.
				onlineDevice = APEnvironment.OnlineMgr.GetOnlineDevice(_comEditor.DeviceEditorFrame.Editor.ObjectGuid) as IOnlineDevice3;
				if(cb != null)
					if(!onlineDevice.IsConnected)
						cb.NextTask(Strings.TryToConnect, selectedNodes.Length, string.Empty);
				objecttolockonconnect = new object();
				onlineDevice.SharedConnect(objecttolockonconnect);
				
				cb.NextTask(Strings.FileDeleting, selectedNodes.Length, string.Empty);

				foreach(AbstractRTFSNode node in selectedNodes)
				{
					if(cb != null && cb.Aborting)
						break;
					string strPathAndFile = node.EntryInfo.Name;
					if(cb != null)
						if(bFirstDeleteAddition == false)
							cb.TaskProgress(strPathAndFile);
						else
							cb.TaskProgress(strPathAndFile, 1);

					// Builds the full runtime path as in the delete scan: "data" and "logs/" give
					// "data/logs".
					if(stDirPath != string.Empty)
					{
						if((stDirPath.EndsWith("/")) == true)
							strPathAndFile = stDirPath + strPathAndFile;
						else
							strPathAndFile = stDirPath + "/" + strPathAndFile;
						if(strPathAndFile.EndsWith("/"))
							strPathAndFile = strPathAndFile.Substring(0, strPathAndFile.Length - 1);
					}

					// Directories are emptied first (files directly, subdirectories recursively),
					// then removed unless bDirIsNonEmpty is set.
					if(node is DirectoryNodeRT)
					{
						bool bDirIsNonEmpty = false;
						IDirInfo[] dirInfo = null;
                                                dirInfo = ((RuntimeRFSModel)_runtimeTreeTableView.Model).GetDirectoryEntriesSync(null, _onlineDevice, strPathAndFile, out bDirIsNonEmpty);
						
						if(dirInfo != null)
						{
							foreach(IDirInfo temp in dirInfo)
							{
								if(cb != null && cb.Aborting)
									break;
								if(temp.Flag == DIRINFO_FILE)
								{
									DeleteRuntimeFileSync(onlineDevice, strPathAndFile + "/" + temp.Name, false);
								}
								else
									if(temp.Flag == DIRINFO_DIRECTORY && temp.Name != "." && temp.Name != "..")
								{
									DeleteRuntimeItemsRecursivelySync(cb, onlineDevice, strPathAndFile + "/" + temp.Name);
								}
							}
						}
						if(bDirIsNonEmpty == false)
							DeleteRuntimeFileSync(onlineDevice, strPathAndFile, true);
					}
					else
					{
						if(node is FileNodeRT)
							DeleteRuntimeFileSync(onlineDevice, strPathAndFile, false);
					}
					bFirstDeleteAddition = true;
				}
				// The refill runs after all nodes so that deleted entries disappear from the view.
				_modelRuntime.RefillSync(onlineDevice, stPathRts);
			}
			catch(Exception ex)
			{
				// A failure shows the error, then Reset leaves the runtime side in its
				// disconnected state.
				APEnvironment.MessageService.Error(ex.Message, "Error_DeleteRuntimeItemsFailed");
				Reset();
			}
			finally
			{
				if(onlineDevice != null && objecttolockonconnect != null)
					onlineDevice.SharedDisconnect(objecttolockonconnect);             
			}
		}

		///<summary>
		/// Creates a directory in the local file system of the PLC without UI
		/// used for the download and uploadfunction
		///</summary>
		///<param name="stDirName">name of the directory</param>
		bool CreateRuntimeDirectoryNoUI(string stDirName)
		{    
			// Reassigns the shared _onlineDevice from the same device object; a running download
			// goes on using this instance.
			_deviceObject = _comEditor.GetDeviceObject(false);
			_onlineDevice = APEnvironment.OnlineMgr.GetOnlineDevice(_deviceObject.MetaObject.ObjectGuid) as IOnlineDevice3;

			IDirectoryFunctionService dirSvc = _onlineDevice.CreateDirFunctionService();
			try
			{
				// The directory service itself serves as connect token, paired with the disconnect
				// in finally.
				_onlineDevice.SharedConnect(dirSvc);

				//Create the directory
				stDirName = stDirName.Replace('\\', '/');
				// Backslashes become slashes, so "data\new" is created as "data/new".
				dirSvc.CreateDirectory(stDirName);
			}
			catch(Exception ex)
			{
				if(!(ex is CancelledByUserException))
					APEnvironment.MessageService.Error(ex.Message, "Error_CreateRuntimeDirFailed");
				// False makes DownloadDirectoriesRecursively stop; the message is left out for
				// user cancels.
				return false;
			}
			finally
			{
				try
				{
					_onlineDevice.SharedDisconnect(dirSvc);
				}
				catch{}
			}
			return true;
		}

		///<summary>
		/// Creates a directory in the runtimes file system
		///</summary>
		///<param name="stDirname">name of the directory</param>
		void CreateRuntimeDirectory(string stDirname)
		{
			// Shows a progress during connect and create, and finally always closes it.
			IProgressCallback cb = APEnvironment.Engine.StartLengthyOperation();
			cb.NextTask(Strings.FileOperationPreparing);

			_deviceObject = _comEditor.GetDeviceObject(false);
			_onlineDevice = APEnvironment.OnlineMgr.GetOnlineDevice(_deviceObject.MetaObject.ObjectGuid) as IOnlineDevice3;

			if(!_onlineDevice.IsConnected)
				cb.NextTask(Strings.TryToConnect);
			IDirectoryFunctionService dirSvc = _onlineDevice.CreateDirFunctionService();
			try
			{
				// The directory service serves as connect token, paired with the disconnect in
				// finally.
				_onlineDevice.SharedConnect((Object)dirSvc);

				cb.NextTask(Strings.CreatingDirectory, 1, string.Empty);
				cb.TaskProgress(stDirname);   

				string stFullPath = stDirname;
                                // The name is placed under the current runtime path with slashes:
                                // "data" and "new" give "data/new", and at the root just "new".
                                string stFullName = Path.Combine(_modelRuntime.CurrentPath, stFullPath );
                                stFullName = stFullName.Replace('\\', '/');
				dirSvc.CreateDirectory(stFullName);
				// The refill shows the new directory at once.
				_modelRuntime.RefillSync(_onlineDevice, _modelRuntime.CurrentPath);
			}
			catch(Exception ex)
			{
				// A non-cancel failure resets the runtime side before showing the error.
				if(!(ex is CancelledByUserException))
				{
					Reset();
					APEnvironment.MessageService.Error(ex.Message, "Error_CreateRuntimeDirFailed");
				}
			}
			finally
			{
				try
				{
					_onlineDevice.SharedDisconnect(dirSvc);
				}
				catch{}
				cb.Finish();
			}
		}

		///<summary>
		/// settings for the runtime buttons and tabletree
		///</summary>
		///<param name="sender">Event sender</param>
		///<param name="e">EventArgs</param>
		void OnRuntimeSelectionChanged(object sender, EventArgs e)
		{
			// Computes the runtime and upload buttons from the runtime selection, and turns off
			// download and host delete, so only one direction is active at a time.
			bool bGotLevelUp = false;

			//in case there will be more selection help a refresh
			if(_runtimeComboBox.ComboBox.SelectedItem != null) 
				if((_modelRuntime.CurrentPath == "") && !((_runtimeComboBox.ComboBox.SelectedItem as String).Equals("/")))
					RefreshDropDownRuntime("");

			// When the model is at the root but the combo shows another entry, the combo is
			// rebuilt to show "/".
			try
			{
				_messageLabel.Text = "";
				// Snapshot used by the Delete key handler.
				_runtimeNodes = SelectedRuntimeNodes();

				if(_runtimeNodes.Length>0)
				{
					// A level-up as first selected row, or a view whose first row is the refresh
					// placeholder, disables both delete and upload.
					if (_runtimeNodes[0] is DirectoryLevelUpRTNode || 
						(_runtimeTreeTableView.Nodes.Count > 0 &&
						_runtimeTreeTableView.GetModelNode(_runtimeTreeTableView.Nodes[0]) is RefreshNodeRT))
					{
						_deleteRuntimeItemButton.Enabled = false;
						_uploadButton.Enabled = false;
						return;
					}
					else
						_deleteRuntimeItemButton.Enabled = true;
				}
			
				// Any implicit or placeholder directory in the selection blocks delete and upload.
				for(int iPos=0;iPos<_runtimeNodes.Length;iPos++)
				{
					if(_runtimeNodes[iPos] is DirectoryImplicitNodeRT || _runtimeNodes[iPos] is DirectoryPlaceHolderNodeRT)
					{
						_deleteRuntimeItemButton.Enabled = false;
						_uploadButton.Enabled = false;
						return;
					}
					else if(_runtimeNodes[iPos] is DirectoryLevelUpRTNode)
						bGotLevelUp = true;
				}

				// Upload needs a host folder to write into and no level-up row in the selection.
				if((_modelHost.CurrentFolder != string.Empty) && !bGotLevelUp && _runtimeTreeTableView.SelectedNodes.Count != 0)
					_uploadButton.Enabled = true;
				else if(_runtimeTreeTableView.SelectedNodes.Count == 0)
				{
					_uploadButton.Enabled = false;
					_deleteRuntimeItemButton.Enabled = false;
				}
				else
					_uploadButton.Enabled = false;

				_downloadButton.Enabled = false;
				_deleteHostItemButton.Enabled = false;
			}
			catch(Exception ex)
			{
				APEnvironment.MessageService.Error(ex.Message, "Error_NavigatingRuntime");
			}
		}

		///<summary>
		/// checks for allowed buttons and select state
		///</summary>
		///<param name="sender">Event sender</param>
		///<param name="e">EventArgs</param>
		void OnHostSelectionChanged(object sender, EventArgs e)
		{
			// Mirrors the runtime rules for the host view: download is allowed only with a runtime
			// listing loaded, and upload and runtime delete are turned off.
			bool bGotLevelUp = false;
            try
            {
                _messageLabel.Text = "";
                // Snapshot used by the Delete key handler.
                _hostNodes = SelectedHostNodes();
                if (_hostNodes.Length > 0)
                {
                    // A level-up as first selected row blocks delete and download; otherwise
                    // delete is enabled only when the path combo shows a folder.
                    if (_hostNodes[0] is DirectoryLevelUpNode)
                    {
                        _deleteHostItemButton.Enabled = false;
                        _downloadButton.Enabled = false;
                        return;
                    }
                    else
                        if (_hostComboBox.ComboBox.SelectedIndex != -1)
                            _deleteHostItemButton.Enabled = true;
                }

                for (int iPos = 0; iPos < _hostNodes.Length; iPos++)
                {
                    if (_hostNodes[iPos] is DirectoryLevelUpNode)
                        bGotLevelUp = true;
                }

                // A view whose first row is the refresh placeholder has no runtime listing to
                // download into.
                if (!bGotLevelUp && _hostTreeTableView.SelectedNodes.Count != 0 &&
                    !(_runtimeTreeTableView.Nodes.Count > 0 &&
                    _runtimeTreeTableView.GetModelNode(_runtimeTreeTableView.Nodes[0]) is RefreshNodeRT))
                    _downloadButton.Enabled = true;
                else if (_hostTreeTableView.SelectedNodes.Count == 0)
                {
                    _downloadButton.Enabled = false;
                    _deleteHostItemButton.Enabled = false;
                }
                else
                    _downloadButton.Enabled = false;

                _uploadButton.Enabled = false;
                _deleteRuntimeItemButton.Enabled = false;
            }
            catch (Exception ex)
            {
                APEnvironment.MessageService.Error(ex.Message, "Error_HostSelectionChangeFailed");
            }
		}

		///<summary>
		/// creates a directory and refreshes the settings
		///</summary>
		///<param name="sender">Event sender</param>
		///<param name="e">EventArgs</param>
		private void OnRuntimeCreateDirectoryButtonClick(object sender, EventArgs e)
		{
			// The name from the dialog is created below the current runtime path.
			try
			{
				DirectoryForm dirfrm = new DirectoryForm();
				DialogResult dlgresult = dirfrm.ShowDialog();
				if(dlgresult == DialogResult.OK)
				{
					CreateRuntimeDirectory(dirfrm.DirectoryName);
				}
			}
			catch(Exception ex)
			{
				APEnvironment.MessageService.Error(ex.Message, "Error_CreateRuntimeDirButtonFailed");
			}
		}

		///<summary>
		/// Deletes item on host fs after user prompt
		///</summary>
		///<param name="sender">Event sender</param>
		///<param name="e">EventArgs</param>
		private void OnHostDeleteButtonActivate(object sender, EventArgs e)
		{
			// Nothing selected means no prompt and no delete.
			if(_hostTreeTableView.SelectedNodes.Count != 0)
			{
				if(APEnvironment.MessageService.Prompt(Strings.FileDeleteAreYouSure, 
					PromptChoice.YesNo, PromptResult.Cancel, "Prompt_HostFileDeleteAreYouSure") == PromptResult.Yes)
					DeleteHostItem();
			}
		}


		///<summary>
		/// Deletes item on host fs
		///</summary>
		private void DeleteHostItem()
		{
			// Once set by a read-only file, this flag keeps every selected row in the view,
			// including rows whose items were deleted.
			bool bPreventDeleteFile = false;
			// Selection is read again here instead of trusting the snapshot from the last
			// selection change.
			_hostNodes = SelectedHostNodes();
			
			_hostPanel.Enabled = false;
			_runtimePanel.Enabled = false;
			try
			{
				UpdateControlStates(false);
				// Level-up rows are skipped, read-only files only produce a warning, and
				// directories are removed with all their content.
				foreach(AbstractFSONode node in _hostNodes)
				{
					if(node is DirectoryLevelUpNode)
						continue;
					else if(node is FileNode)
					{
						System.IO.FileInfo file = new System.IO.FileInfo(node.Name);
										
						bPreventDeleteFile = file.IsReadOnly;
		
						if(bPreventDeleteFile == true)
						{
							APEnvironment.MessageService.Warning(String.Format(Strings.FileIsReadOnly, node.Name), "Warning_DeleteHostReadOnlyFile");
							bPreventDeleteFile = true;
						}
						else
							file.Delete();
					}
					else
						if(node is DirectoryNode)
						Directory.Delete(node.Name, true);
				}

				// The row at index 0 always stays in the view.
				foreach(TreeTableViewNode node in _hostTreeTableView.SelectedNodes)
					if(node.Index != 0 && bPreventDeleteFile == false)
						node.Remove();
			}
			catch(Exception ex)
			{
				APEnvironment.MessageService.Error(ex.Message, "Error_DeleteHostFailed");
			}
			finally
			{
				// Focus returns to the host view and the controls are enabled again even after an
				// error.
				_hostTreeTableView.Focus();
				UpdateControlStates(true);
			}
		}

		///<summary>
		/// creates a directory in the host file system
		///</summary>
		///<param name="sender">Event sender</param>
		///<param name="e">EventArgs</param>
		void OnHostCreateDirectoryButtonClick(object sender, EventArgs e)
		{
			// The dialog works directly on the host model.
			DirectoryHostForm dirfrm = new DirectoryHostForm(_modelHost);
			dirfrm.ShowDialog();
		}

		private void OnRuntimeTreeTableViewKeyUp(object sender, KeyEventArgs e)
		{
			// Delete needs a non-empty selection snapshot and an enabled delete button; the delete
			// handler asks for confirmation itself. F5 rebuilds the combo, whose selection change
			// refills the view from the device.
			if (e.KeyCode == System.Windows.Forms.Keys.Delete)
			{
				if (_runtimeNodes != null && _runtimeNodes.Length > 0)
					if (_deleteRuntimeItemButton.Enabled == true)
						OnRuntimeDeleteButtonActivate(this, new EventArgs());
				e.Handled = true;
			}
			else if (e.KeyCode == Keys.F5)
			{ //refresh the runtimcombo and runtimetreeview
				RefreshDropDownRuntime(_modelRuntime.CurrentPath);
				e.Handled = true;
			}
		}

		///<summary>
		/// Starts browsing runtime for a selected directory (Enter button; identical to double click within TreeView)
		///</summary>
		///<param name="sender">Event sender (_runtimeTreeTableView)</param>
		///<param name="e">Event parameters (VK_Enter)</param>
		private void OnRuntimeTreeTableViewKeyDown(object sender, KeyEventArgs e)
		{
			// Enter navigates like a double click; marked handled so the view does not process the
			// key again.
			if (e.KeyCode == System.Windows.Forms.Keys.Return)
			{
				BrowseToRTSelection();
				e.Handled = true;
			}
		}

		///<summary>
		/// Refreshes the host view by reassigning the current folder
		///</summary>
		///<param name="sender">Event sender</param>
		///<param name="e">EventArgs</param>
		private void _hostRefreshButton_Activate(object sender, EventArgs e)
		{
			_modelHost.CurrentFolder = _modelHost.CurrentFolder;
		}

		private void _hostTreeTableView_Load(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Fixed identifier of the page, and a flag that the page has an online mode.
		/// </summary>
		public string PageIdentifier => "UpDownloadPage";
		public bool HasOnlineMode => true;
  }

}
