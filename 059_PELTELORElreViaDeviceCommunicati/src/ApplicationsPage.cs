/*
 * Lists the applications found on a device in a single-column tree table and offers toolbar
 * actions to refresh the list, remove selected or all applications, and show details or content
 * for one application. Reset and RefreshList each attach a new ApplicationsModel to the list view,
 * and the Model property reads it back from there, so the view always holds the current model.
 * Each action handler disables every button, does its work, and then recomputes the button states
 * in a finally block, which also resizes the column. Initialize must be called with the editor
 * before the page loads. It subscribes to path changes so that the list is cleared, and
 * OnHandleDestroyed removes that subscription.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Diagnostics;
using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Undo;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	/// <summary>
	/// Page for listing applications in device editor.
	/// </summary>
	[AssociatedOnlineHelpTopic(@"elrevia.chm::/_fenvavel_edt_device_applications.htm")]
	[AssociatedOnlineHelpTopic(@"elrevia.chm::/Applications.htm")]
	public class ApplicationsPage : UserControl, IEditorPage, IEditorPageAppearance2, IEditorPageAppearance
	{
		#region fields
		/// <summary>
		/// Assigned only by Initialize. OnHandleDestroyed, RefreshList, UpdateControlStates and the
		/// button handlers all use it without a null check, so Initialize has to run first.
		/// </summary>
		private DeviceCommunicationEditor _comEditor;
		
		//Model
		private TreeTableView _applicationsListView;
		
		/// <summary>
		/// The toolbar buttons are enabled by UpdateControlStates and all disabled by
		/// DisableAllControlstates while an action runs.
		/// </summary>
		private ToolStrip _tsApplications;
		private ToolStripButton _tsbRefreshList;
		private ToolStripButton _tsbRemove;
		private ToolStripButton _tsbRemoveAll;
		private ToolStripButton _tsbDetails;
		private ToolStripButton _tsbContent;
		private System.Windows.Forms.Label _label;
		private ToolStripSeparator toolStripSeparator2;
		private System.ComponentModel.IContainer components;
		
		#endregion
		
		/// <summary>
		/// Initializes a new instance of the <see cref="ApplicationsPage"/> class.
		/// </summary>
		public ApplicationsPage()
		{
			//
			// The InitializeComponent() call is required for Windows Forms designer support.
			//
			InitializeComponent();
		}
		
		/// <summary>
		/// This must be called before this object becomes visible.
		/// </summary>
		/// <param name="comEditor">The DeviceCommunicationEditor.</param>
		public void Initialize(DeviceCommunicationEditor comEditor)
		{
			_comEditor = comEditor;
			
			// When ClassicComPage is null, no subscription is made, and the list is then only
			// cleared on load.
			if (_comEditor.ClassicComPage != null)
				_comEditor.ClassicComPage.ActivePathChanged += OnActivePathChanged;
		}

		/// <see cref="Control.OnHandleCreated" />
		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			_tsApplications.Renderer = new ProfessionalToolStripRenderer();
		}

		/// <see cref="Control.OnHandleDestroyed" />
		protected override void OnHandleDestroyed(EventArgs e)
		{
			// Undoes the subscription made in Initialize so that path changes no longer reach this
			// page after its handle is gone. The null check matches the one in Initialize.
			if (_comEditor.ClassicComPage != null)
			{
				_comEditor.ClassicComPage.ActivePathChanged -= OnActivePathChanged;
			}
			base.OnHandleDestroyed(e);
		}

		private void OnActivePathChanged(object sender, EventArgs e)
		{
			// A path change clears the list back to the refresh prompt without contacting the
			// device. The user must refresh to read the applications again.
			Reset();
		}

		/// <summary>
		/// Clears the list.
		/// </summary>
		public void Reset()
		{
			// The new model has to be attached before Model.Reset is called, because Model reads
			// it from the view. The designer sets the view's model to null, so on the first load
			// the cast would give null and the Reset call would throw.
			_applicationsListView.Model = new ApplicationsModel();
			Model.Reset();
			// At this point the only node is the refresh prompt, which is not an ApplicationNode.
			// So Remove, Remove all and Details end up disabled.
			UpdateControlStates(false);
		}
		
		/// <summary>
		/// Clears the list and queries the PLC again for the existing applications.
		/// </summary>
		protected void RefreshList()
		{
			try
			{
				// Buttons stay disabled while the device is queried. The finally block restores
				// them from the new list even if Refresh throws.
				UpdateControlStates(true);
				Cursor = Cursors.WaitCursor;
				
				// Model.Refresh works on the model the view currently holds, so the fresh model
				// must be attached first.
				_applicationsListView.Model = new ApplicationsModel();
				
				IDeviceObject deviceObject = _comEditor.GetDeviceObject(false);
				// The assert runs only in debug builds. A null device makes Model.Refresh throw
				// ArgumentNullException, which leaves RefreshList after the finally block has
				// restored the buttons and the cursor.
				Debug.Assert(deviceObject != null);
				Model.Refresh(deviceObject);
			}
			finally
			{
				UpdateControlStates(false);
				Cursor = Cursors.Default;
			}
		}

		/// <see cref="Component.Dispose" />
		protected override void Dispose(bool disposing)
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <see cref="Control.OnLoad" />
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			Reset();
		}

		// Model for the list of applications.
		private ApplicationsModel Model
		{
			// Returns null until Reset or RefreshList has attached a model.
			get { return (ApplicationsModel)_applicationsListView.Model; }
		}		

		// Names of the selected applications.
		private string[] SelectedApplications
		{
			get
			{
				// Only ApplicationNode entries count. The refresh-prompt, no-applications and
				// exception nodes fail the as-cast, so a selection made only of those nodes gives
				// an empty array. The array is rebuilt on every read.
				ArrayList lst = new ArrayList();
				foreach (TreeTableViewNode node in _applicationsListView.SelectedNodes)
				{
					ApplicationNode appNode = _applicationsListView.GetModelNode(node) as ApplicationNode;
					
					if (appNode != null)
						lst.Add(appNode.GetValue(0).ToString());
				}
				
				// The ArrayList is copied into a string array because both remove paths take
				// string[].
				string[] applications = new string[lst.Count];
				lst.CopyTo(applications);
				
				return applications;
			}
		}
		
		// Names of the existing applications.
		private string[] ExistingApplications
		{
			get
			{
				ArrayList lst = new ArrayList();
				// Walks all nodes of the view rather than the selection, so Remove all targets
				// every listed application whatever is selected.
				foreach (TreeTableViewNode node in _applicationsListView.Nodes)
				{
					ApplicationNode appNode = _applicationsListView.GetModelNode(node) as ApplicationNode;
					
					if (appNode != null)
						lst.Add(appNode.GetValue(0).ToString());
				}
				
				string[] applications = new string[lst.Count];
				lst.CopyTo(applications);
				
				return applications;
			}
		}
		
		// Enables and disables controls according to the current mode and state.
		private void UpdateControlStates(bool bDisableAll)
		{
			if (bDisableAll)
			{
				DisableAllControlstates();
			}
			else
			{
				UpdateControlStates();
			}
		}

		// Enables and disables controls according to the current mode and state.
		private void UpdateControlStates()
		{
			// Refresh is always enabled. Remove needs at least one selected application, Remove
			// all needs at least one listed application, and Details needs exactly one selected
			// application.
			_tsbRefreshList.Enabled = true;
			
			_tsbRemove.Enabled = (SelectedApplications.Length > 0);
			
			_tsbRemoveAll.Enabled = (ExistingApplications.Length > 0);
			
			_tsbDetails.Enabled = (SelectedApplications.Length == 1);

			// Content starts hidden and is shown only when the device's target settings report a
			// runtime version of at least 3.5.0.0.
			_tsbContent.Visible = false;

			IDeviceObject deviceObject = _comEditor.GetDeviceObject(false);
			// Returning here also skips the column-width adjustment further down.
			if (deviceObject == null)
			    return;

			ITargetSettings targetSettings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceObject.DeviceIdentification);
			if (targetSettings == null)
			    return;

			string runtimeVersion = LocalTargetSettings.RuntimeVersion.GetStringValue(targetSettings);
			try
			{
				if (new Version(runtimeVersion) >= new Version("3.5.0.0"))
				{
					_tsbContent.Visible = true;
				    _tsbContent.Enabled = (SelectedApplications.Length == 1);
				}
			}
			catch
			{
				// bad version format -> don't enable Application content
			}
			
			// Fits the single column to the widest visible row text, measured width plus 6 pixels,
			// with a minimum of 100. For example, texts measuring 80 and 150 pixels give a width
			// of 156.
			if (_applicationsListView != null && _applicationsListView.Columns.Count == 1)
			{
				try
				{
					using (Graphics g = _applicationsListView.CreateGraphics())
					{
						int maxTextWidth = 100;
						for (int rowIndex = 0; rowIndex < _applicationsListView.VisibleRowCount; ++rowIndex)
						{
							TreeTableViewNode node = _applicationsListView.GetNodeAtRow(rowIndex);
							int textWidth = (int)g.MeasureString(node.CellValues[0].ToString(), _applicationsListView.Font).ToSize().Width + 6;
							if (textWidth > maxTextWidth)
							{
								maxTextWidth = textWidth;
							}
						}
						_applicationsListView.Columns[0].Width = maxTextWidth;
					}
				}
				catch
				{
					// If measuring fails, the column falls back to a fixed width of 1000.
					_applicationsListView.Columns[0].Width = 1000;
				}
			}
		}
		
		// Disables all controls on this page.
		private void DisableAllControlstates()
		{
			// Content is only disabled here; its visibility stays as UpdateControlStates last set
			// it.
			_tsbRefreshList.Enabled = false;
			
			_tsbRemove.Enabled = false;
			
			_tsbRemoveAll.Enabled = false;
			
			_tsbDetails.Enabled = false;

			_tsbContent.Enabled = false;
		}
		
		#region Windows 
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ApplicationsPage));
			this._applicationsListView = new TreeTableView();
			this._tsApplications = new ToolStrip();
			this._tsbRefreshList = new ToolStripButton();
            this.toolStripSeparator2 = new ToolStripSeparator();
			this._tsbRemove = new ToolStripButton();
			this._tsbRemoveAll = new ToolStripButton();
			this._tsbDetails = new ToolStripButton();
			this._tsbContent = new ToolStripButton();
			this._label = new System.Windows.Forms.Label();

			this._tsApplications.SuspendLayout();
			this.SuspendLayout();
			// 
			// _applicationsListView
			// 
			this._applicationsListView.AllowColumnReorder = false;
			resources.ApplyResources(this._applicationsListView, "_applicationsListView");
			this._applicationsListView.AutoRestoreSelection = false;
			this._applicationsListView.BackColor = System.Drawing.SystemColors.Window;
			this._applicationsListView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._applicationsListView.DoNotShrinkColumnsAutomatically = false;
			this._applicationsListView.ForceFocusOnClick = false;
			this._applicationsListView.GridLines = false;
			this._applicationsListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this._applicationsListView.HideSelection = false;
			this._applicationsListView.ImmediateEdit = false;
			this._applicationsListView.Indent = 20;
			this._applicationsListView.KeepColumnWidthsAdjusted = true;
			this._applicationsListView.Model = null;
			this._applicationsListView.MultiSelect = true;
			this._applicationsListView.Name = "_applicationsListView";
			this._applicationsListView.NoSearchStrings = false;
			this._applicationsListView.OnlyWhenFocused = false;
			this._applicationsListView.OpenEditOnDblClk = false;
			this._applicationsListView.ReadOnly = false;
			this._applicationsListView.Scrollable = true;
			this._applicationsListView.ShowLines = false;
			this._applicationsListView.ShowPlusMinus = false;
			this._applicationsListView.ShowRootLines = false;
			this._applicationsListView.ToggleOnDblClk = false;
			this._applicationsListView.SelectionChanged += new System.EventHandler(this.OnApplicationsListViewSelectionChanged);
			// 
			// _tsApplications
			// 
			resources.ApplyResources(this._tsApplications, "_tsApplications");
			this._tsApplications.GripStyle = ToolStripGripStyle.Hidden;
			this._tsApplications.ImageScalingSize = new Size(20, 20);
			this._tsApplications.Items.AddRange(new ToolStripItem[] {
			this._tsbRefreshList,
            this.toolStripSeparator2,
			this._tsbRemove,
			this._tsbRemoveAll,
			this._tsbDetails,
            this._tsbContent});
			this._tsApplications.Name = "_tsApplications";
			this._tsApplications.TabStop = true;
			// 
			// _tsbRefresh
			// 
			this._tsbRefreshList.DisplayStyle = ToolStripItemDisplayStyle.Image;
			this._tsbRefreshList.Image = Strings.IconRefresh;
			resources.ApplyResources(this._tsbRefreshList, "_tsbRefreshList");
			this._tsbRefreshList.Name = "_tsbRefreshList";
			this._tsbRefreshList.Click += new System.EventHandler(this.OnRefreshListButtonClick);
			
			//
			// toolStripSeparator2
			//
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
			
			// 
			// _tsbRemove
			// 
			this._tsbRemove.DisplayStyle = ToolStripItemDisplayStyle.Image;
			this._tsbRemove.Image = Strings.DelItemSmall;
			resources.ApplyResources(this._tsbRemove, "_tsbRemove");
			this._tsbRemove.Name = "_tsbRemove";
			this._tsbRemove.Click += new System.EventHandler(this.OnRemoveButtonClick);
			// 
			// _tsbRemoveAll
			// 
			this._tsbRemoveAll.DisplayStyle = ToolStripItemDisplayStyle.Image;
			this._tsbRemoveAll.Image = Strings.DeleteAllSmall;
			resources.ApplyResources(this._tsbRemoveAll, "_tsbRemoveAll");
			this._tsbRemoveAll.Name = "_tsbRemoveAll";
			this._tsbRemoveAll.Click += new System.EventHandler(this.OnRemoveAllButtonClick);
			// 
			// _tsbDetails
			// 
			this._tsbDetails.DisplayStyle = ToolStripItemDisplayStyle.Image;
			this._tsbDetails.Image = Strings.Details;
			resources.ApplyResources(this._tsbDetails, "_tsbDetails");
			this._tsbDetails.Name = "_tsbDetails";
			this._tsbDetails.Click += new System.EventHandler(this.OnDetailsButton_Click);
			
			// 
			// _tsbContent
			// 
			this._tsbContent.DisplayStyle = ToolStripItemDisplayStyle.Image;
			this._tsbContent.Image = Strings.Content;
			resources.ApplyResources(this._tsbContent, "_tsbContent");
			this._tsbContent.Name = "_tsbContent";
			this._tsbContent.Click += new System.EventHandler(this.OnContentButtonClick);
			
			//
			// _label
			//
			resources.ApplyResources(this._label, "_label");
			this._label.Name = "_label";
			// 
			// ApplicationsPage
			// 
			this.Controls.Add(this._label);
			this.Controls.Add(this._tsApplications);
			this.Controls.Add(this._applicationsListView);
			resources.ApplyResources(this, "$this");
			this.Name = "ApplicationsPage";
			this._tsApplications.ResumeLayout(false);
			this._tsApplications.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
		
		#region Application list
		
		// Handles a change in the selection in the list.
		private void OnApplicationsListViewSelectionChanged(object sender, EventArgs e)
		{
			// Selection drives the enabling of Remove, Details and Content.
			UpdateControlStates(false);
		}
		
		// Handler for click on 'Refresh List' button.
		private void OnRefreshListButtonClick(object sender, EventArgs e)
		{
			RefreshList();
		}
		
		// Removes the selected applications.
		/// <summary>
		/// Removes the selected applications from the PLC.
		/// </summary>
		public void RemoveApplications()
		{
			// If the editor returns no device, Model.RemoveApplications throws
			// ArgumentNullException.
			IDeviceObject deviceObject = _comEditor.GetDeviceObject(false);
			
			// The names are taken from the selection as it is at the moment of the call.
			Model.RemoveApplications(deviceObject, SelectedApplications);
		}
		
		// Removes all existing applications.
		/// <summary>
		/// Removes all applications from the PLC.
		/// </summary>
		public void RemoveAllApplications()
		{
			IDeviceObject deviceObject = _comEditor.GetDeviceObject(false);
			
			Model.RemoveApplications(deviceObject, ExistingApplications);
		}
		
		// Handler for click on 'Remove' button.
		private void OnRemoveButtonClick(object sender, EventArgs e)
		{
			IMessageServiceWithKeys messageService = (IMessageServiceWithKeys) APEnvironment.MessageService;
			// The prompt defaults to No, and any answer other than an explicit Yes aborts before
			// anything is disabled.
			if (messageService.Prompt(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "PromptRemoveApplication"), PromptChoice.YesNo, PromptResult.No, "Prompt_RemoveApplication") != PromptResult.Yes)
			{
				return;
			}
			
			try
			{
				// The removal itself runs as a standard command, identified by GUID, through the
				// command manager.
				UpdateControlStates(true);
				Cursor = Cursors.WaitCursor;
				
				((ICommandManager2)APEnvironment.Engine.CommandManager).ExecuteStandardCommand(GUID_REMOVEAPPLICATION_CMD, false);
			}
			finally 
			{
				Cursor = Cursors.Default;
				// After the command finishes, the states are recomputed from whatever list the
				// model holds at that point.
				UpdateControlStates(false);
			}
		}
		
		// Handler for click on 'Remove all' button.
		private void OnRemoveAllButtonClick(object sender, EventArgs e)
		{
			IMessageServiceWithKeys messageService = (IMessageServiceWithKeys) APEnvironment.MessageService;
			// Same confirmation pattern as Remove, with its own prompt text and key.
			if (messageService.Prompt(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "PromptRemoveAllApplications"), PromptChoice.YesNo, PromptResult.No, "Prompt_RemoveAllApplications") != PromptResult.Yes)
			{
				return;
			}
			
			try
			{
				UpdateControlStates(true);
				Cursor = Cursors.WaitCursor;

				((ICommandManager2)APEnvironment.Engine.CommandManager).ExecuteStandardCommand(GUID_REMOVEAPPLICATIONS_CMD, false);
			}
			finally
			{
				Cursor = Cursors.Default;
				UpdateControlStates(false);
			}
		}
		#endregion

		#region Properties
		/// <see cref="PELTELOR.ElreVia.DeviceEditor.IEditorPage.Control" />
		public System.Windows.Forms.Control Control
		{
			get { return this; }
		}

		/// <see cref="PELTELOR.ElreVia.DeviceEditor.IEditorPage.Icon" />
		public Icon Icon
		{
			get { return null; }
		}

		/// <see cref="PELTELOR.ElreVia.DeviceEditor.IEditorPage.PageName" />
		public string PageName
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ApplicationsPageName"); }
		}

		/// <see cref="PELTELOR.ElreVia.DeviceEditor.IEditorPage.PageIdentifier" />
		public string PageIdentifier
		{
			get { return "ApplicationsPage"; }
		}
		
		/// <see cref="PELTELOR.ElreVia.DeviceEditor.IEditorPage.HasOnlineMode" />
		public bool HasOnlineMode
		{
		    get { return true; }
		}
		#endregion
		
		// Handler for click on 'Details' button.
		private void OnDetailsButton_Click(object sender, EventArgs e)
		{
			try
			{
				UpdateControlStates(true);
				// Every failure path below shows the same cannot-read error and returns. The
				// finally block restores the button states in all cases.
				if (SelectedApplications.Length != 1)
				{
					((IMessageServiceWithKeys)APEnvironment.MessageService).Error(Strings.CannotReadApplicationInfoFromPLC, "Error_CannotReadApplicationInfoFromPLC");
					return;
				}
				
				string stAppName = SelectedApplications[0];
				// Matches the name shown for the device against application objects in the project
				// tree under the edited device. Guid.Empty means no match was found.
				Guid guid = FindAppByName(stAppName);
				
				if (guid == Guid.Empty)
				{
					((IMessageServiceWithKeys)APEnvironment.MessageService).Error(Strings.CannotReadApplicationInfoFromPLC, "Error_CannotReadApplicationInfoFromPLC");
					return;
				}
				
				IOnlineApplication10 oa = APEnvironment.OnlineMgr.GetApplication(guid) as IOnlineApplication10;
				if (oa == null)
				{
					((IMessageServiceWithKeys)APEnvironment.MessageService).Error(Strings.CannotReadApplicationInfoFromPLC, "Error_CannotReadApplicationInfoFromPLC");
					return;
				}
				
				IOnlineApplicationInfo oai = oa.ReadApplicationInfo();
				if (oai == null)
				{
					((IMessageServiceWithKeys)APEnvironment.MessageService).Error(Strings.CannotReadApplicationInfoFromPLC, "Error_CannotReadApplicationInfoFromPLC");
					return;
				}

				// The compiler version is only available through the extended info interface.
				// Otherwise null is passed to the dialog.
				IOnlineApplicationInfo2 oai2 = oai as IOnlineApplicationInfo2;
				string compilerVersion = (oai2!=null) ? oai2.CompilerVersion : null;

				ApplicationDetailsDialog dialog = new ApplicationDetailsDialog();
				dialog.Initialize
				(
					oai.ProjectName,
					oai.LastModification.ToLongDateString() + " " + oai.LastModification.ToShortTimeString(),
					oai.Profile,
					oai.Author,
					oai.Version,
					compilerVersion,
					oai.Description
				);
				// Modal, so the finally block restores the buttons only after the dialog closes.
				dialog.ShowDialog(this);				
			}
			catch
			{
				((IMessageServiceWithKeys)APEnvironment.MessageService).Error(Strings.CannotReadApplicationInfoFromPLC, "Error_CannotReadApplicationInfoFromPLC");
			}
			finally
			{
				UpdateControlStates(false);
			}
		}

		// Handler for click on 'Content' button.
		private void OnContentButtonClick(object sender, EventArgs e)
		{
			try
			{
				UpdateControlStates(true);
				if (SelectedApplications.Length != 1)
				{
					((IMessageServiceWithKeys)APEnvironment.MessageService).Error(Strings.CannotReadApplicationInfoFromPLC, "Error_CannotReadApplicationInfoFromPLC");
					return;
				}

				string stAppName = SelectedApplications[0];
				Guid guid = FindAppByName(stAppName);

				if (guid == Guid.Empty)
				{
					((IMessageServiceWithKeys)APEnvironment.MessageService).Error(Strings.CannotReadApplicationInfoFromPLC, "Error_CannotReadApplicationInfoFromPLC");
					return;
				}

				IOnlineApplication14 oa = APEnvironment.OnlineMgr.GetApplication(guid) as IOnlineApplication14;
				if (oa == null)
				{
					((IMessageServiceWithKeys)APEnvironment.MessageService).Error(Strings.CannotReadApplicationInfoFromPLC, "Error_CannotReadApplicationInfoFromPLC");
					return;
				}

				IApplicationContent contentOnline = oa.ReadApplicationContent();
				if (contentOnline == null)
				{
					((IMessageServiceWithKeys)APEnvironment.MessageService).Error(Strings.CannotReadApplicationInfoFromPLC, "Error_CannotReadApplicationInfoFromPLC");
					return;
				}

				IApplicationContent contentSource = null;

				//try compile context first (if available)
				ICompileContext9 yContext = APEnvironment.LanguageModelMgr.GetCompileContext(guid) as ICompileContext9;
				// The compile context is tried first. If it is missing or gives no content, the
				// reference context is tried next.
				if (yContext!=null)
				{
				    contentSource = yContext.GetApplicationContent();
				}

				//if there is no compile context available, or the previous returned null, try ref context
				if (contentSource==null)
				{
					// yContext is overwritten here, so the dialog receives the reference context
					// (possibly null) rather than the compile context whenever this branch runs.
					yContext = APEnvironment.LanguageModelMgr.GetReferenceContextIfAvailable(guid) as ICompileContext9;
					if (yContext!=null)
					{
						contentSource = yContext.GetApplicationContent();
					}
				}

				ApplicationContentDialog dialog = new ApplicationContentDialog();
				dialog.Initialize(stAppName, contentOnline, contentSource, yContext);

				// Fixed key under which the dialog's state and position are restored before it
				// opens and stored after it closes.
				Guid guidKey = new Guid("{9D8B5225-6CBC-4DA3-9EE3-4FF969880FB5}");
				DialogHelper.RestoreStateWithPosition(dialog, guidKey);
				dialog.ShowDialog(this);
				DialogHelper.StoreState(dialog, guidKey);
			}
			catch
			{
				((IMessageServiceWithKeys)APEnvironment.MessageService).Error(Strings.CannotReadApplicationInfoFromPLC, "Error_CannotReadApplicationInfoFromPLC");
			}
			finally
			{
				UpdateControlStates(false);
			}
		}

		private Guid FindAppByName(string stName)
		{
			// Without an editor frame there is no project object to search from, so Guid.Empty is
			// returned.
			if (_comEditor.DeviceEditorFrame != null && _comEditor.DeviceEditorFrame.Editor != null)
			{
				IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(_comEditor.DeviceEditorFrame.Editor.ProjectHandle, _comEditor.DeviceEditorFrame.Editor.ObjectGuid);
				Debug.Assert(mos != null);
				return FindAppByName(mos, stName);
			}
			return Guid.Empty;
		}

		/// <summary>
		/// Depth-first search. Each child is checked as an application object with an equal name,
		/// and then its subtree is searched before the next sibling. The first match in that order
		/// wins, so duplicate names resolve to the earliest match found.
		/// </summary>
		private Guid FindAppByName(IMetaObjectStub mosParent, string stName)
		{
			foreach (Guid guid in mosParent.SubObjectGuids)
			{
				IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(mosParent.ProjectHandle, guid);
				Debug.Assert(mos != null);

				if (typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType))
				{
					// String equality here is ordinal and case-sensitive.
					if (mos.Name==stName) return guid;
				}

				Guid result = FindAppByName(mos, stName);
				if (result!=Guid.Empty) return result;
			}
			return Guid.Empty;
		}

		/// <summary>
		/// Command identifiers passed to ExecuteStandardCommand by the Remove all and Remove
		/// handlers.
		/// </summary>
		private static readonly Guid GUID_REMOVEAPPLICATIONS_CMD = new Guid("{F6818F3A-4BB9-43E5-98B9-F122EE191717}");
		private static readonly Guid GUID_REMOVEAPPLICATION_CMD = new Guid("{03178CC9-C563-4066-9D26-3F374ADBBAE4}");
	}
}
