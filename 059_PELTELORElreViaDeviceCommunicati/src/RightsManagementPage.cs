/*
 * Lets the user edit access rights on device objects for the groups of the device's user
 * management. Two tree-table models share one rights-management object, which is created from the
 * online device. Setup is deferred: Initialize disables the page and starts a timer, and each tick
 * calls InitializeRightsManagement until the editor belongs to the primary project and both the
 * online device and the rights object exist; Reload then parses the XML stored in the device
 * object and builds the models. The refresh button toggles a synchronized mode that holds a shared
 * connection, reads rights from the device, and sends each permission change at once. Offline,
 * changes only set a dirty flag that guards closing. Rights can also be saved to or loaded from
 * XML files, and Save writes them back into the device object when committing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	/// <summary>
	/// Editor page hosted by the device communication editor; it implements the editor page,
	/// appearance and printing interfaces, and Initialize must be called before the page can do any
	/// work.
	/// </summary>
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_edt_device_access_rights.htm")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/access_rights.htm")]
	public class RightsManagementPage : UserControl, IEditorPage, 
		IEditorPageAppearance2, IEditorPageAppearance, IPrintable
	{
		/// <summary>
		/// Set once by Initialize; both are used by every later step, including the init timer
		/// ticks.
		/// </summary>
		private DeviceCommunicationEditor _comEditor;
		private UserManagementPage _userMgmtPage;
		/// <summary>
		/// Resolved from the device object's guid; the page subscribes to its AfterDeviceLogout
		/// event so a device-side logout leaves synchronized mode.
		/// </summary>
		private IOnlineDevice5 _onlineDevice;
		/// <summary>
		/// Being non-null marks initialization as done. Both models, the file load and save, and
		/// Save all read and write this same object.
		/// </summary>
		private IDeviceRightsManagement _rightsMgmt;
		private ObjectsTreeTableModel _objectsModel;
		private RightsTreeTableModel _rightsModel;
		/// <summary>
		/// True only while this page holds a shared connection in synchronized mode; it decides
		/// whether a permission edit is sent immediately or only sets _bChanged.
		/// </summary>
		private bool _bConnectionEstablished;
		/// <summary>
		/// Unsaved offline edits. Set by the permissions event when offline; cleared on refill,
		/// load, Clear, or when the user confirms closing.
		/// </summary>
		private bool _bChanged;
		/// <summary>
		/// Set when column widths were requested before the rights model existed; Reload applies
		/// them once the model is assigned.
		/// </summary>
		private bool _bDelayedReloadCols;

		private System.ComponentModel.IContainer components;
		private Timer _initTimer;
		private GroupBox _objectsGroupBox;
		private TreeTableView _objectsView;
		private SaveFileDialog _saveToDiskDialog;
		private OpenFileDialog _loadFromDiskDialog;
		private ToolStrip _toolStrip;
		private ToolStripButton _refreshButton;
		private ToolStripSeparator toolStripSeparator1;
		private ToolStripButton _loadFromDiskButton;
		private ToolStripButton _saveToDiskButton;
		private SplitContainerDpiAware splitContainer;
		private TreeTableView _rightsView;
		private GroupBox _rightsGroupBox;
		private ToolStripSeparator _separator1;
		private ToolStripLabel _label1;
		private ToolStripLabel _labelOnlineUser;
		private Label _labelMode;
		/// <summary>
		/// Starts enabled with a 500 ms interval in InitializeComponent and keeps the online user
		/// label current.
		/// </summary>
		private Timer _updateTimer;


		/// <summary>
		/// The width handler subscribed here is removed both in Dispose and in OnHandleDestroyed,
		/// so removal does not depend on which of them runs first.
		/// </summary>
		public RightsManagementPage()
		{
			this.InitializeComponent();

			// Load resources
			_loadFromDiskButton.Image = Strings.IconLoadFromDisk.ToBitmap();
			_saveToDiskButton.Image = Strings.IconSaveToDisk.ToBitmap();

			// Install new renderer for GUI office 2003 style
			_toolStrip.Renderer = new ProfessionalToolStripRenderer();

			_rightsView.ColumnWidthChanged += OnRightsViewColumnWidthChanged;
		}


		/// <summary>
		/// The unsubscription happens only when components exists, which InitializeComponent always
		/// creates; components also owns both timers.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				if (_rightsView != null)
					_rightsView.ColumnWidthChanged -= OnRightsViewColumnWidthChanged;

				components.Dispose();
			}

			base.Dispose(disposing);
		}


		/// <summary>
		/// Persists all five rights-view column widths whenever any of them changes. The indexes 0
		/// to 4 must stay in the same order as in UpdateRightsColumns, which restores them, and the
		/// view needs at least five columns.
		/// </summary>
		private void OnRightsViewColumnWidthChanged(object sender, EventArgs e)
		{
			OptionsHelper.GroupColumnWidth = _rightsView.Columns2[0].Width;
			OptionsHelper.AddRemoveColumnWidth = _rightsView.Columns2[1].Width;
			OptionsHelper.ModifyColumnWidth = _rightsView.Columns2[2].Width;
			OptionsHelper.ViewColumnWidth = _rightsView.Columns2[3].Width;
			OptionsHelper.ExecuteColumnWidth = _rightsView.Columns2[4].Width;
		}


		/// <summary>
		/// Throws ArgumentNullException for either argument. The page stays disabled until an
		/// _initTimer tick finishes InitializeRightsManagement.
		/// </summary>
		internal void Initialize(DeviceCommunicationEditor comEditor, UserManagementPage userMgmtPage)
		{
			if (comEditor == null)
				throw new ArgumentNullException("comEditor");
			if (userMgmtPage == null)
				throw new ArgumentNullException("userMgmtPage");

			_comEditor = comEditor;
			_userMgmtPage = userMgmtPage;

			// Initially disable page, when user switches to the page
			// we initialize things and enable the page then (_initTimer_Tick)
			Enabled = false;
			// The timer keeps firing until initialization succeeds; only
			// InitializeRightsManagement stops it.
			_initTimer.Enabled = true;

			_labelMode.Text = Strings.ModeGetStarted;
		}


		/// <summary>
		/// Ticks do nothing while the editor frame or editor is missing, or while the editor
		/// belongs to a project other than the primary one.
		/// </summary>
		private void _initTimer_Tick(object sender, EventArgs e)
		{
			if (_comEditor.DeviceEditorFrame == null || _comEditor.DeviceEditorFrame.Editor == null)
				return;

			// Only initialize if the current project is our own - not for a temporary project
			if (APEnvironment.Engine.Projects.PrimaryProject == null || APEnvironment.Engine.Projects.PrimaryProject.Handle != _comEditor.DeviceEditorFrame.Editor.ProjectHandle)
				return;

			InitializeRightsManagement();
		}


		/// <summary>
		/// Does nothing if already initialized, so CreatePrintPainter can call it as well. If the
		/// online device or its rights object cannot be obtained, the page is disabled and the
		/// timer keeps running, so a later tick tries again.
		/// </summary>
		private void InitializeRightsManagement()
		{
			if (_rightsMgmt != null) // allready initialized
				return;

			if (_comEditor.DeviceEditorFrame == null || _userMgmtPage.UserManagement == null)
				return;

			PELTELOR.ElreVia.DeviceObject.IDeviceObject baseDevice = _comEditor.GetDeviceObject(false);

			System.Diagnostics.Debug.Assert(baseDevice != null);

			// The cast yields null when the device is not found or does not implement
			// IOnlineDevice5, which disables the page.
			_onlineDevice = APEnvironment.OnlineMgr.GetOnlineDevice(baseDevice.MetaObject.ObjectGuid) as IOnlineDevice5;
			if (_onlineDevice == null)
			{
				Enabled = false;
				return;
			}
			_onlineDevice.AfterDeviceLogout += _onlineDevice_AfterDeviceLogout;

			_rightsMgmt = _onlineDevice.CreateRightsManagement();

			if (_rightsMgmt == null)
			{
				Enabled = false;
				return;
			}

			// Reload needs _rightsMgmt set, so it must come after the rights object is created;
			// the timer is stopped only after that.
			Reload();

			_initTimer.Enabled = false;

			Enabled = true;
		}


		/// <summary>
		/// Derives toolbar and label state. Loading from disk is allowed only offline. If the
		/// objects model has at least one root child, the label shows synchronized or offline and
		/// the rights area is enabled; with zero children, saving and the split area are disabled
		/// and the label shows the getting-started text.
		/// </summary>
		private void UpdateControlStates()
		{
			_loadFromDiskButton.Enabled = !_bConnectionEstablished;

			if (_objectsModel != null && _objectsModel.Sentinel.ChildCount > 0)
			{
				if (_bConnectionEstablished)
					_labelMode.Text = Strings.ModeSynchronized;
				else
					_labelMode.Text = Strings.ModeOffline;

				_saveToDiskButton.Enabled = true;

				splitContainer.Enabled = true;
			}
			else
			{
				_saveToDiskButton.Enabled = false;
				splitContainer.Enabled = false;

				_labelMode.Text = Strings.ModeGetStarted;
			}
		}


		#region IEditorPage Members
		public string PageName
		{
			get { return Strings.RightsManagementPageName; }
		}

		public System.Drawing.Icon Icon
		{
			get { return null; }
		}

		public Control Control
		{
			get { return this; }
		}
		#endregion


		/// <summary>
		/// Toggles synchronized mode. When connected, it drops the flag first, ignores any
		/// disconnect error, and empties both models. When offline, it connects, pushes the user
		/// management, reads the device rights and refills both models.
		/// </summary>
		private void _refreshButton_Activate(object sender, EventArgs e)
		{
			bool bDownLoad = false;

			if (_bConnectionEstablished)
			{
				_bConnectionEstablished = false;

				try
				{
					if (_onlineDevice != null && _onlineDevice.IsConnected)
						_onlineDevice.SharedDisconnect(this);
				}
				catch {}

				_refreshButton.CheckState = CheckState.Unchecked;

				Clear();

				UpdateControlStates();
			}
			else
			{
				// Only up/download if there's really data to send - else upload empty rights mgr might possibly overwrite existing data
				if (_rightsModel != null && _rightsModel.Sentinel.ChildCount > 0 && _objectsModel != null && _objectsModel.Sentinel.ChildCount > 0)
				{
					// The prompt appears only when both models hold data. -1 aborts; index 1 sets
					// bDownLoad, so local rights are sent to the device before being read back;
					// index 0 only reads the device state, which replaces the local edits.
					int nSelIndex = APEnvironment.MessageService.MultipleChoicePrompt(Strings.PromptSwitchToSyncMode, new string[] { Strings.PromptSwitchToSyncMode_Option0, Strings.PromptSwitchToSyncMode_Option1 }, 0, true, "Prompt_OverwriteConfiguration");
					if (nSelIndex == -1)
						return;

					bDownLoad = (nSelIndex == 1);
				}

				try
				{
					Cursor = Cursors.WaitCursor;
					_toolStrip.Enabled = false;

					try
					{
						// An ObjectDisposedException means the cached online device was disposed.
						// A fresh one is fetched by the editor's object guid, resubscribed, and
						// connected once more; a second failure falls through to the outer catch.
						_onlineDevice.SharedConnect(this);
					}
					catch (ObjectDisposedException)
					{
						_onlineDevice = APEnvironment.OnlineMgr.GetOnlineDevice(_comEditor.DeviceEditorFrame.Editor.ObjectGuid) as IOnlineDevice5; // recover
						_onlineDevice.AfterDeviceLogout += _onlineDevice_AfterDeviceLogout;
						_onlineDevice.SharedConnect(this); // retry
					}

					// The flag is set before the checks below, so the recursive call in the
					// Administrator case takes the disconnect branch.
					_bConnectionEstablished = true;
					_refreshButton.CheckState = CheckState.Checked;

                    // If connected, then upload user-mgmt and rights-mgmt
                    _userMgmtPage?.UserManagement?.Upload();

                    // With exactly one user whose name differs from the logged-in one and is
                    // "Administrator", the user is told to activate user management first. The
                    // method then calls itself to disconnect and returns without touching rights.
                    if (_userMgmtPage?.UserManagement?.UserList?.Count == 1)
                    {
                        string onlineUserName = UserManagementHelper.GetOnlineUserName(_onlineDevice);
                        string dwonloadedUserName = _userMgmtPage.UserManagement.UserList[0].Name;
                        if (onlineUserName != dwonloadedUserName)
                        {
                            if (dwonloadedUserName == "Administrator")
                            {
								APEnvironment.MessageService.Information(string.Format(Strings.UserManagement_ActivateUserManagementFirst,
																			 Strings.UserManagementPageName), 
																			 "Info_LoadUsersFirst");
								this._refreshButton_Activate(this, e);
								return;
                            }
                        }
                    }

                    // Sending first and reading back afterwards leaves the models showing what the
                    // device actually accepted.
                    if (bDownLoad)
                        Download();
                    _rightsMgmt.Upload();

                    _objectsModel?.Refill();
                    _rightsModel?.Refill();

                    // After the read-back, local state equals device state, so nothing is pending.
                    _bChanged = false;

                    UpdateControlStates();
                }
				catch (Exception exc)
				{
					// e.g. online user management failed 
					// -> if user was prompted and aborted -> disconnect
					// -> aut. logged out user management will still be in device, so lets disconnect too
					try
					{
						// ForceDisconnect is used only when the device implements IOnlineDevice11;
						// any error from it is ignored.
						if (_onlineDevice != null && _onlineDevice.IsConnected && _onlineDevice is IOnlineDevice11)
							((IOnlineDevice11) _onlineDevice).ForceDisconnect();
					}
					catch { }

					// Cancellations are silent, and so are login failures flagged
					// ShouldBeHandledSilently; every other error is shown.
					if (!(exc is OperationCanceledException || exc is CancelledByUserException))
					{
						if (!(exc is InteractiveLoginFailedException && ((InteractiveLoginFailedException)exc).ShouldBeHandledSilently))
						APEnvironment.MessageService.Error(exc.Message, "Error_UploadingUserMgrFailed");
					}
				}
				finally
				{
					Cursor = Cursors.Default;
					_toolStrip.Enabled = true;
				}
			}
		}


		/// <summary>
		/// Sends the local rights to the device. Called from the refresh toggle and from every
		/// permission change while connected. On a reportable failure it first re-reads the device
		/// state so the models do not show rights the device rejected.
		/// </summary>
		private void Download()
		{
			try
			{
				Cursor = Cursors.WaitCursor;
				_toolStrip.Enabled = false;

				_rightsMgmt.Download();
			}
			catch (Exception exc)
			{
				if (!(exc is OperationCanceledException || exc is CancelledByUserException))
				{
					if (!(exc is InteractiveLoginFailedException && ((InteractiveLoginFailedException)exc).ShouldBeHandledSilently))
					{
					// Reload from device to avoid inconsistencies
					SafeReloadAndInitModels();

					string msg = exc.Message;
					// UnknownCommandException gets an extra explanation appended after a blank
					// line.
					if (exc is UnknownCommandException)
						msg += Environment.NewLine + Environment.NewLine + Strings.ErrorRightsManagementDownloadFailedAddidtionalReason;

						APEnvironment.MessageService.Error(msg, "Error_RightsDownloadFailed");
				}
			}
			}
			finally
			{
				Cursor = Cursors.Default;
				_toolStrip.Enabled = true;
			}
		}


		/// <summary>
		/// Re-reads the rights from the device and refills both models, swallowing every error. The
		/// selection is restored by row index, not by object: if row 3 was selected, the node now
		/// at row 3 is selected, and nothing is selected if fewer rows remain.
		/// </summary>
		private void SafeReloadAndInitModels()
		{
			try
			{
				int nSelRow = -1;

				// Keep selected row index
				if (_objectsView?.SelectedNodes.Count == 1)
				{
					TreeTableViewNode objNode = _objectsView.SelectedNodes[0];
					nSelRow = _objectsView.GetRowOfNode(objNode);
				}

				// Reload from device
				_rightsMgmt.Upload();

				// Refill model -> resets modified-flag in nodes
				_objectsModel?.Refill();
				_rightsModel?.Refill();

				// Restore selection
				if (nSelRow > -1)
				{
					TreeTableViewNode objNode = _objectsView.GetNodeAtRow(nSelRow);
					if (objNode != null)
						objNode.Selected = true;
				}
			}
			catch { }
		}


		internal void InvalidateGroups()
		{
		}


		/// <summary>
		/// Maps view nodes to model nodes and skips any that are not ObjectTreeTableNode; the
		/// objects view is single-select, so the result holds at most one node.
		/// </summary>
		private IEnumerable<ObjectTreeTableNode> GetSelectedObjectNodes()
		{
			List<ObjectTreeTableNode> objList = new List<ObjectTreeTableNode>();

			foreach (TreeTableViewNode tableObjNode in _objectsView.SelectedNodes)
			{
				ObjectTreeTableNode node = _objectsView.GetModelNode(tableObjNode) as ObjectTreeTableNode;
				if (node != null)
					objList.Add(node);
			}

			return objList;
		}


		/// <summary>
		/// Wired to the objects view's SelectionChanged in InitializeComponent; it hands the
		/// current object selection to the rights model.
		/// </summary>
		private void _actionsView_SelectionChanged(object sender, EventArgs e)
		{
			_rightsModel.SetSelectedObjectNodes(GetSelectedObjectNodes());
		}


		/// <summary>
		/// Needs a user management. Without groups it only offers to load users from disk and
		/// refreshes the rights model if groups appear; the rights file itself is not loaded in
		/// that case, so the user must click again.
		/// </summary>
		private void _loadFromDiskButton_Activate(object sender, EventArgs e)
		{
			if (_userMgmtPage == null || _userMgmtPage.UserManagement == null)
			{
				APEnvironment.MessageService.Information(Strings.Error_NoUsersAndGroupsFound, "RightsManagement_Error_LoadFromDisk_NoUsers");
				return;
			}

			if (_userMgmtPage.UserManagement.GroupList == null || _userMgmtPage.UserManagement.GroupList.Count == 0)
			{
				if (APEnvironment.MessageService.Prompt(Strings.Prompt_NoUsersAndGroups_Load, PromptChoice.YesNo, PromptResult.Yes, "RightsManagement_Prompt_LoadFromDisk_NoUsers") == PromptResult.Yes)
				{
					_userMgmtPage.LoadUsersFromDisk();
					if (_userMgmtPage.UserManagement.GroupList != null && _userMgmtPage.UserManagement.GroupList.Count > 0)
						_rightsModel.Refill();
				}

				return;
			}

			// Prevent unintended overwriting of existing rights
			if (_objectsModel != null && _objectsModel.Sentinel.ChildCount > 0)
			{
				// The default is Cancel, so dismissing the prompt keeps the existing rights.
				if (APEnvironment.MessageService.Prompt(Strings.PromptOverwriteConfiguration, PromptChoice.OKCancel, PromptResult.Cancel, "Prompt_OverwriteConfiguration") != PromptResult.OK)
					return;
			}

			// This fixed guid keys the dialog state kept by FileDialogHelper; the state is stored
			// again only after the user confirms a file.
			Guid guid = new Guid("{CCD086F2-84D7-4a9c-B2AD-7E51526575E4}");
			FileDialogHelper.RestoreState(_loadFromDiskDialog, guid);

			if (_loadFromDiskDialog.ShowDialog(this) != DialogResult.OK)
				return;

			FileDialogHelper.StoreState(_loadFromDiskDialog, guid);

			try
			{
				Cursor = Cursors.WaitCursor;

				XmlDocument xmlDoc = new XmlDocument();
				// With no resolver, external entities and DTD references in the file are not
				// fetched.
				xmlDoc.XmlResolver = null;

				using (AuthFileStream stream = AuthFile.OpenRead(_loadFromDiskDialog.FileName))
				{
					xmlDoc.Load(stream);
				}

				// Loading replaces the rights object's content; the refills that follow make both
				// views show it.
				_rightsMgmt.Load(xmlDoc.DocumentElement);

				_objectsModel.Refill();
				_rightsModel.Refill();

				_bChanged = false;

				// Mode changed from 'getting started' -> so update
				UpdateControlStates();
			}
			catch (Exception exc)
			{
				APEnvironment.MessageService.Error(exc.Message, "Error_LoadFromDiskFailed");
			}
			finally
			{
				Cursor = Cursors.Default;
			}
		}


		private void _saveToDiskButton_Activate(object sender, EventArgs e)
		{
			SaveToDisk();
		}


		/// <summary>
		/// Returns true only when the file was written. It returns false on cancel or on error, and
		/// errors are shown. A null encoding makes XmlTextWriter write UTF-8, and disposing the
		/// writer closes the file stream.
		/// </summary>
		private bool SaveToDisk()
		{
			if (_saveToDiskDialog.ShowDialog(this) != DialogResult.OK)
				return false;

			try
			{
				Cursor = Cursors.WaitCursor;

				using (XmlTextWriter xmlWriter = new XmlTextWriter(AuthFile.Create(_saveToDiskDialog.FileName), null))
				{
					xmlWriter.Formatting = Formatting.Indented;
					xmlWriter.WriteStartDocument();

					_rightsMgmt.Save(xmlWriter);

					xmlWriter.WriteEndDocument();
				}


				return true;
			}
			catch (Exception exc)
			{
				APEnvironment.MessageService.Error(exc.Message, "Error_SaveToDiskFailed");

				return false;
			}
			finally
			{
				Cursor = Cursors.Default;
			}
		}


		/// <summary>
		/// Requests the device object with true, as Save does, and ignores the result.
		/// </summary>
		private void AcquireWriteAccess()
		{
			_comEditor.GetDeviceObject(true);
		}


		/// <summary>
		/// Loads the XML stored in the device object, if any, into the rights object, then always
		/// builds new models. A parse error is shown, but the models are still built over whatever
		/// state the rights object holds. An empty or null stored string skips loading.
		/// </summary>
		internal void Reload()
		{
			if (_rightsMgmt == null)
				return;

			IDeviceObject6 deviceObject = _comEditor.DeviceEditorFrame.GetDeviceObject(false) as IDeviceObject6;
			if (deviceObject != null && !String.IsNullOrEmpty(deviceObject.RightsManagement))
			{
				try
				{
					XmlDocument xmlDoc = new XmlDocument();
					xmlDoc.XmlResolver = null;
					xmlDoc.LoadXml(deviceObject.RightsManagement);
					_rightsMgmt.Load(xmlDoc.DocumentElement);
				}
				catch (Exception exc)
				{
					APEnvironment.MessageService.Error(exc.Message, "Error_ReloadFailed");
				}
			}

			_objectsModel = new ObjectsTreeTableModel(_objectsView, _rightsMgmt);
			_objectsView.Model = _objectsModel;

			_rightsModel = new RightsTreeTableModel(_objectsView, _rightsView, _userMgmtPage.UserManagement, _rightsMgmt);
			// Each new rights model gets its own subscription; OnHandleDestroyed removes only the
			// one on the current model.
			_rightsModel.PermissionsChangedEvent += _rightsModel_PermissionsChangedEvent;
			_rightsView.Model = _rightsModel;

			UpdateControlStates();

			// The column widths wait for a model to exist; now that it does, the delayed request
			// is applied.
			if (_bDelayedReloadCols)
				UpdateRightsColumns();
		}


		/// <summary>
		/// Connected, each change is sent at once and no dirty flag is needed; offline, the change
		/// is only recorded for the closing prompts.
		/// </summary>
		private void _rightsModel_PermissionsChangedEvent(object sender, EventArgs e)
		{
			if (_bConnectionEstablished)
			{
				Download();
				return;
			}

            _bChanged = true;
		}


		/// <summary>
		/// Does nothing unless committing and initialized. Requests the device object with true,
		/// then stores the rights as indented XML without a declaration, which Reload's LoadXml
		/// reads back.
		/// </summary>
		internal void Save(bool bCommit)
		{
			if (!bCommit)
				return;

			if (_rightsMgmt == null)
				return;

			IDeviceObject6 deviceObject = _comEditor.GetDeviceObject(true) as IDeviceObject6;
			if (deviceObject == null)
				return;

			// Serialize rights management object
			StringWriter sw = new StringWriter();
			using (XmlTextWriter xmlWriter = new XmlTextWriter(sw))
			{
				xmlWriter.Formatting = Formatting.Indented;
				_rightsMgmt.Save(xmlWriter);
			}
			// Save serialized rights management
			deviceObject.RightsManagement = sw.GetStringBuilder().ToString();
		}


		/// <summary>
		/// Forces initialization so the rights can be printed even if the page was never shown.
		/// </summary>
		public IPrintPainter CreatePrintPainter(long nPosition, int nLength)
		{
			// Make sure the configuration has been initialized
			InitializeRightsManagement();

			return new RightsManagementPrintPainter(_userMgmtPage.UserManagement, _rightsMgmt);
		}


		public string PageIdentifier
		{
			get { return "UserManagementPage"; }
		}

		public bool HasOnlineMode
		{
			get { return true; }
		}


		private void OnRightsViewMouseUp(object sender, MouseEventArgs e)
		{
			TreeTableViewNode ttNode = _rightsView.GetNodeAt(e.X, e.Y);
			if (ttNode != null)
			{
				GroupPermissionsNode node = ttNode.View.GetModelNode(ttNode) as GroupPermissionsNode;
			}
		}


		private void OnLoad(object sender, EventArgs e)
		{
			UpdateRightsColumns();
		}


		/// <summary>
		/// Works only once the control has a window handle. Before the first Reload there is no
		/// model, so the request is remembered in _bDelayedReloadCols instead; the indexes mirror
		/// OnRightsViewColumnWidthChanged.
		/// </summary>
		private void UpdateRightsColumns()
		{
			if (IsHandleCreated)
			{
				// The model will be created on first activation of the Rights Management page,
				// so the column update is delayed until then.
				if (_rightsView.Model == null)
				{
					_bDelayedReloadCols = true;

					return;
				}

				_bDelayedReloadCols = false;

				_rightsView.Columns2[0].Width = OptionsHelper.GroupColumnWidth;
				_rightsView.Columns2[1].Width = OptionsHelper.AddRemoveColumnWidth;
				_rightsView.Columns2[2].Width = OptionsHelper.ModifyColumnWidth;
				_rightsView.Columns2[3].Width = OptionsHelper.ViewColumnWidth;
				_rightsView.Columns2[4].Width = OptionsHelper.ExecuteColumnWidth;
			}
		}


		/// <summary>
		/// Empties both models and drops unsaved changes; UpdateControlStates then sees zero
		/// children and shows the getting-started mode.
		/// </summary>
		private void Clear()
		{
			if (_rightsModel != null)
				_rightsModel.Clear();

			if (_objectsModel != null)
				_objectsModel.Clear();

			_bChanged = false;
		}


		/// <summary>
		/// These global subscriptions are paired with OnHandleDestroyed, so a recreated handle
		/// subscribes again only after the old handle was unsubscribed.
		/// </summary>
		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);

			// Prompt user if object has been modified (currently only possible when in offline mode)
			if (APEnvironment.Engine.Frame is IFrame4)
				((IFrame4)APEnvironment.Engine.Frame).ViewClosing += UserManagementPage_ViewClosing;

			APEnvironment.ObjectMgr.ProjectClosing += ObjectMgr_ProjectClosing;
		}

		/// <summary>
		/// Releases the shared connection only if this page entered synchronized mode. Errors there
		/// are ignored so the remaining unsubscriptions still run.
		/// </summary>
		protected override void OnHandleDestroyed(EventArgs e)
		{
			try
			{
				if (_onlineDevice != null)
				{
					_onlineDevice.AfterDeviceLogout -= _onlineDevice_AfterDeviceLogout;

					if (_bConnectionEstablished)
					{
						if (_onlineDevice.IsConnected)
							_onlineDevice.SharedDisconnect(this);
					}
				}
			}
			catch { }


			if (_rightsModel != null)
				_rightsModel.PermissionsChangedEvent -= _rightsModel_PermissionsChangedEvent;

			if (_rightsView != null && !_rightsView.IsDisposed)
				_rightsView.ColumnWidthChanged -= OnRightsViewColumnWidthChanged;

			if (APEnvironment.Engine.Frame is IFrame4)
				((IFrame4)APEnvironment.Engine.Frame).ViewClosing -= UserManagementPage_ViewClosing;
			APEnvironment.ObjectMgr.ProjectClosing -= ObjectMgr_ProjectClosing;

			base.OnHandleDestroyed(e);
		}


		/// <summary>
		/// Mirrors the disconnect branch of the refresh toggle but without calling
		/// SharedDisconnect, since the device has already logged out.
		/// </summary>
		private void _onlineDevice_AfterDeviceLogout(object sender, OnlineEventArgs e)
		{
			if (_bConnectionEstablished)
			{
				_bConnectionEstablished = false;
				_refreshButton.CheckState = CheckState.Unchecked;

				Clear();
				UpdateControlStates();
			}
		}


		/// <summary>
		/// Prompts only for unsaved offline edits and only if no other handler has cancelled.
		/// Answering no cancels the close; yes clears the flag, so ProjectClosing does not ask
		/// again.
		/// </summary>
		private void UserManagementPage_ViewClosing(object sender, ViewCancelEventArgs e)
		{
			if (_bChanged)
			{
				if (!_bConnectionEstablished && !e.Cancel)
				{
					if (APEnvironment.MessageService.Prompt(Strings.WarningProjectClosing, PromptChoice.YesNo, PromptResult.Yes, "WarningProjectClosing") != PromptResult.Yes)
					{
						e.Cancel = true;
					}
					else
					{
						_bChanged = false;
					}
				}
			}
		}


		/// <summary>
		/// Ignores closings of other projects and closings that already carry an exception; a
		/// refusal cancels with CancelledByUserException.
		/// </summary>
		private void ObjectMgr_ProjectClosing(object sender, ProjectClosingEventArgs e)
		{
			if (_comEditor == null || _comEditor.DeviceEditorFrame == null || _comEditor.DeviceEditorFrame.Editor == null || _comEditor.DeviceEditorFrame.Editor.ProjectHandle != e.ProjectHandle)
				return;

			if (_bChanged && !_bConnectionEstablished && e.Exception == null)
			{
				if (APEnvironment.MessageService.Prompt(Strings.WarningProjectClosing, PromptChoice.YesNo, PromptResult.Yes, "WarningProjectClosing") != PromptResult.Yes)
				{
					e.Cancel(new CancelledByUserException());
				}
				else
				{
					_bChanged = false;
				}
			}
		}


		/// <summary>
		/// Polls the logged-in user name; a null name hides the separator, the caption and the name
		/// label together.
		/// </summary>
		private void _updateTimer_Tick(object sender, EventArgs e)
		{
			string onlineUserName = UserManagementHelper.GetOnlineUserName(_onlineDevice);

			if (onlineUserName == null)
			{
				_label1.Visible = false;
				_labelOnlineUser.Visible = false;
				_separator1.Visible = false;
			}
			else
			{
				_label1.Visible = true;
				_labelOnlineUser.Visible = true;
				_separator1.Visible = true;
				_labelOnlineUser.Text = onlineUserName;
			}
		}


		/// <summary>
		/// Builds the layout and wires the event handlers; _updateTimer starts enabled here, while
		/// _initTimer stays off until Initialize turns it on.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RightsManagementPage));
			this._initTimer = new Timer(this.components);
			this._objectsGroupBox = new GroupBox();
			this._objectsView = new TreeTableView();
			this._saveToDiskDialog = new SaveFileDialog();
			this._loadFromDiskDialog = new OpenFileDialog();
			this._toolStrip = new ToolStrip();
			this._refreshButton = new ToolStripButton();
			this.toolStripSeparator1 = new ToolStripSeparator();
			this._loadFromDiskButton = new ToolStripButton();
			this._saveToDiskButton = new ToolStripButton();
			this._separator1 = new ToolStripSeparator();
			this._label1 = new ToolStripLabel();
			this._labelOnlineUser = new ToolStripLabel();
			this.splitContainer = new SplitContainerDpiAware();
			this._rightsGroupBox = new GroupBox();
			this._rightsView = new TreeTableView();
			this._labelMode = new Label();
			this._updateTimer = new Timer(this.components);
			this._objectsGroupBox.SuspendLayout();
			this._toolStrip.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)this.splitContainer).BeginInit();
			this.splitContainer.Panel1.SuspendLayout();
			this.splitContainer.Panel2.SuspendLayout();
			this.splitContainer.SuspendLayout();
			this._rightsGroupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// _initTimer
			// 
			this._initTimer.Tick += new EventHandler(this._initTimer_Tick);
			// 
			// _objectsGroupBox
			// 
			resources.ApplyResources(this._objectsGroupBox, "_objectsGroupBox");
			this._objectsGroupBox.Controls.Add(this._objectsView);
			this._objectsGroupBox.Name = "_objectsGroupBox";
			this._objectsGroupBox.TabStop = false;
			// 
			// _objectsView
			// 
			this._objectsView.AllowColumnReorder = false;
			resources.ApplyResources(this._objectsView, "_objectsView");
			this._objectsView.AutoRestoreSelection = false;
			this._objectsView.BackColor = System.Drawing.SystemColors.Window;
			this._objectsView.BorderStyle = BorderStyle.Fixed3D;
			this._objectsView.DoNotShrinkColumnsAutomatically = false;
			this._objectsView.ForceFocusOnClick = false;
			this._objectsView.GridLines = false;
			this._objectsView.HeaderStyle = ColumnHeaderStyle.None;
			this._objectsView.HideSelection = false;
			this._objectsView.ImmediateEdit = false;
			this._objectsView.Indent = 20;
			this._objectsView.KeepColumnWidthsAdjusted = true;
			this._objectsView.Model = null;
			this._objectsView.MultiSelect = false;
			this._objectsView.Name = "_objectsView";
			this._objectsView.NoSearchStrings = false;
			this._objectsView.OnlyWhenFocused = false;
			this._objectsView.OpenEditOnDblClk = false;
			this._objectsView.ReadOnly = false;
			this._objectsView.Scrollable = true;
			this._objectsView.ShowLines = true;
			this._objectsView.ShowPlusMinus = true;
			this._objectsView.ShowRootLines = true;
			this._objectsView.ToggleOnDblClk = false;
			this._objectsView.SelectionChanged += new EventHandler(this._actionsView_SelectionChanged);
			// 
			// _saveToDiskDialog
			// 
			this._saveToDiskDialog.DefaultExt = "drm";
			resources.ApplyResources(this._saveToDiskDialog, "_saveToDiskDialog");
			// 
			// _loadFromDiskDialog
			// 
			this._loadFromDiskDialog.DefaultExt = "drm";
			resources.ApplyResources(this._loadFromDiskDialog, "_loadFromDiskDialog");
			// 
			// _toolStrip
			// 
			resources.ApplyResources(this._toolStrip, "_toolStrip");
			this._toolStrip.GripStyle = ToolStripGripStyle.Hidden;
			this._toolStrip.Items.AddRange(new ToolStripItem[] {
				this._refreshButton,
				this.toolStripSeparator1,
				this._loadFromDiskButton,
				this._saveToDiskButton,
				this._separator1,
				this._label1,
				this._labelOnlineUser});
			this._toolStrip.Name = "_toolStrip";
			// 
			// _refreshButton
			// 
			this._refreshButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
			this._refreshButton.Image = Strings.IconRefresh;
			resources.ApplyResources(this._refreshButton, "_refreshButton");
			this._refreshButton.Name = "_refreshButton";
			this._refreshButton.Click += new EventHandler(this._refreshButton_Activate);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
			// 
			// _loadFromDiskButton
			// 
			this._loadFromDiskButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this._loadFromDiskButton, "_loadFromDiskButton");
			this._loadFromDiskButton.Name = "_loadFromDiskButton";
			this._loadFromDiskButton.Click += new EventHandler(this._loadFromDiskButton_Activate);
			// 
			// _saveToDiskButton
			// 
			this._saveToDiskButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this._saveToDiskButton, "_saveToDiskButton");
			this._saveToDiskButton.Name = "_saveToDiskButton";
			this._saveToDiskButton.Click += new EventHandler(this._saveToDiskButton_Activate);
			// 
			// _separator1
			// 
			this._separator1.Name = "_separator1";
			resources.ApplyResources(this._separator1, "_separator1");
			// 
			// _label1
			// 
			resources.ApplyResources(this._label1, "_label1");
			this._label1.Name = "_label1";
			// 
			// _labelOnlineUser
			// 
			resources.ApplyResources(this._labelOnlineUser, "_labelOnlineUser");
			this._labelOnlineUser.Name = "_labelOnlineUser";
			// 
			// splitContainer
			// 
			resources.ApplyResources(this.splitContainer, "splitContainer");
			this.splitContainer.Name = "splitContainer";
			this.splitContainer.Panel1.Controls.Add(this._objectsGroupBox);
			this.splitContainer.Panel2.Controls.Add(this._rightsGroupBox);
			// 
			// _rightsGroupBox
			// 
			resources.ApplyResources(this._rightsGroupBox, "_rightsGroupBox");
			this._rightsGroupBox.Controls.Add(this._rightsView);
			this._rightsGroupBox.Name = "_rightsGroupBox";
			this._rightsGroupBox.TabStop = false;
			// 
			// _rightsView
			// 
			this._rightsView.AllowColumnReorder = false;
			resources.ApplyResources(this._rightsView, "_rightsView");
			this._rightsView.AutoRestoreSelection = false;
			this._rightsView.BackColor = System.Drawing.SystemColors.Window;
			this._rightsView.BorderStyle = BorderStyle.Fixed3D;
			this._rightsView.DoNotShrinkColumnsAutomatically = false;
			this._rightsView.ForceFocusOnClick = false;
			this._rightsView.GridLines = true;
			this._rightsView.HeaderStyle = ColumnHeaderStyle.Nonclickable;
			this._rightsView.ImmediateEdit = false;
			this._rightsView.Indent = 20;
			this._rightsView.KeepColumnWidthsAdjusted = false;
			this._rightsView.Model = null;
			this._rightsView.MultiSelect = false;
			this._rightsView.Name = "_rightsView";
			this._rightsView.NoSearchStrings = false;
			this._rightsView.OnlyWhenFocused = false;
			this._rightsView.OpenEditOnDblClk = true;
			this._rightsView.ReadOnly = false;
			this._rightsView.Scrollable = true;
			this._rightsView.ShowLines = true;
			this._rightsView.ShowPlusMinus = false;
			this._rightsView.ShowRootLines = false;
			this._rightsView.ToggleOnDblClk = false;
			this._rightsView.MouseUp += new MouseEventHandler(this.OnRightsViewMouseUp);
			// 
			// _labelMode
			// 
			resources.ApplyResources(this._labelMode, "_labelMode");
			this._labelMode.Name = "_labelMode";
			// 
			// _updateTimer
			// 
			this._updateTimer.Enabled = true;
			this._updateTimer.Interval = 500;
			this._updateTimer.Tick += new EventHandler(this._updateTimer_Tick);
			// 
			// RightsManagementPage
			// 
			this.AutoScaleMode = AutoScaleMode.Inherit;
			this.Controls.Add(this._labelMode);
			this.Controls.Add(this.splitContainer);
			this.Controls.Add(this._toolStrip);
			resources.ApplyResources(this, "$this");
			this.Name = "RightsManagementPage";
			this.Load += new EventHandler(this.OnLoad);
			this._objectsGroupBox.ResumeLayout(false);
			this._toolStrip.ResumeLayout(false);
			this._toolStrip.PerformLayout();
			this.splitContainer.Panel1.ResumeLayout(false);
			this.splitContainer.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)this.splitContainer).EndInit();
			this.splitContainer.ResumeLayout(false);
			this._rightsGroupBox.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
    }
}
