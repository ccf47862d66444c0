/*
 * Hosts the EtherCAT expert process-data editor page, which shows a slave's sync managers, the
 * PDOs that can be assigned to the selected one, every PDO of the device, and the entries of the
 * selected PDO. Reload reads the sync managers and PDO list from the edited connector and rebuilds
 * the views in a fixed order. User edits change the in-memory PDOITEM list and go through
 * LoadSavePDOData to the connector, or only set _bChange, and Save writes those pending changes.
 * An online upload reads the assignment and mapping objects from the running slave, using a
 * timer-driven retry loop and a watchdog. UpdateLists then rebuilds the PDO list from the uploaded
 * records.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditorEthercat;
using PELTELOR.ElreVia.Ethercat;
using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.Ethercat
{
	/// <summary>
	/// Provides the PDO Mapping page
	/// </summary>
	/// At the top a list of sync managers are shown. These sync managers are assigned to PDO items (right list). At the bottom of the page a list
	/// of specific content of an assigned PDO is displayed if an item in the PDO item list is selected.
	[AssociatedOnlineHelpTopic(@"core_EtherCAT_Configuration_Editor.chm::/_ecat_edt_slave_expert_process.htm")]
	[AssociatedOnlineHelpTopic(@"core_EtherCAT_Configuration_Editor.chm::/Expert_Process_Data.htm")]
	[AssociatedOnlineHelpTopic(@"elrevia.chm::/Expert_Process_Data.htm")]
	[AssociatedOnlineHelpTopic(@"core.DeviceEditorEtherCat.Editor.chm::/Expert_Process_Data.htm")]
	public class EthercatProcessDataPage : System.Windows.Forms.UserControl, IEditorPage3, IVisibleEditor
	{
		
		#region standard command guids
		
		/// <summary>GUID for the standard cut command to be used with Execute.</summary>
		public static readonly Guid GUID_EDITCUT = new Guid("{586FB001-60CA-4dd1-A2F9-F9319EE13C95}");
		
		/// <summary>GUID for the standard copy command to be used with Execute.</summary>
		public static readonly Guid GUID_EDITCOPY = new Guid("{E76B8E0B-9247-41e7-93D5-80FE36AF9449}");
		
		/// <summary>GUID for the standard paste command to be used with Execute and Delete.</summary>
		public static readonly Guid GUID_EDITPASTE = new Guid("{73A7678B-2707-44f6-963B-8A4B3C05A331}");
		
		/// <summary>GUID for the standard delete command to be used with Execute.</summary>
		public static readonly Guid GUID_EDITDELETE = new Guid("{C5AAECF0-F55A-4864-871E-4584D1CCC9AF}");

		#endregion

		#region Fields

		private IConnectorEditorFrame _ParentFrame;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.ColumnHeader PDOListheader1;
		private System.Windows.Forms.ColumnHeader PDOListheader2;
		private System.Windows.Forms.ColumnHeader PDOListheader3;
		private System.Windows.Forms.ColumnHeader PDIcontentHeader1;
		private System.Windows.Forms.ColumnHeader PDIcontentHeader2;
		private System.Windows.Forms.ColumnHeader PDIcontentHeader3;
		private System.Windows.Forms.ColumnHeader PDIcontentHeader4;
		private System.Windows.Forms.ColumnHeader PDIcontentHeader5;
		private System.Windows.Forms.ColumnHeader SyncHeader1;
		private System.Windows.Forms.ColumnHeader SyncHeader2;
		private System.Windows.Forms.ColumnHeader SyncHeader3;
		private System.Windows.Forms.ColumnHeader PDOcontentHeader1;
		private System.Windows.Forms.ColumnHeader PDOcontentHeader2;
		private System.Windows.Forms.ColumnHeader PDOcontentHeader3;
		private System.Windows.Forms.ColumnHeader PDOcontentHeader4;
		private System.Windows.Forms.ColumnHeader PDOcontentHeader5;
		private System.Windows.Forms.ColumnHeader PDOListheader4;
		private System.Windows.Forms.ColumnHeader PDOListheader5;
		/// <summary>
		/// Checklist of PDOs that can be assigned to the selected sync manager. A checked row means
		/// that PDO's iSm equals _iSelectedSync.
		/// </summary>
		private EthercatProcessDataSimplePage.MultiCheckedListView _clbPDO;
		private EthercatProcessDataSimplePage.MultiCheckedListView _lvPDOList;
		private EthercatProcessDataSimplePage.MultiCheckedListView _lvPDOContent;
		private EthercatProcessDataSimplePage.MultiCheckedListView _lvSync;
		private System.Windows.Forms.SplitContainer splitContainer1;
		private System.Windows.Forms.SplitContainer splitContainer2;
		private System.Windows.Forms.SplitContainer splitContainer3;
		private System.Windows.Forms.GroupBox _grpDownload;
		private System.Windows.Forms.CheckBox _ckbPDOAssign;
		private System.Windows.Forms.CheckBox _ckbPDOConfig;
		private System.Windows.Forms.Button _btPDOUpload;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ToolStrip _toolStripPDOList;
		private System.Windows.Forms.ToolStripButton _btAddPDO;
		private System.Windows.Forms.ToolStripButton _btEdit;
		private System.Windows.Forms.ToolStripButton _btDelete;
		private System.Windows.Forms.ToolStrip _toolStripPDOContent;
		private System.Windows.Forms.ToolStripButton _btInsertPDO;
		private System.Windows.Forms.ToolStripButton _btEditPDO;
		private System.Windows.Forms.ToolStripButton _btDeletePDO;
		private System.Windows.Forms.ToolStripButton _btMoveUpPDO;
		private System.Windows.Forms.ToolStripButton _btMoveDownPDO;
		private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
		private System.Windows.Forms.ToolStripMenuItem editToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem addToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem deleteToolStripMenuItem;
		private System.Windows.Forms.ContextMenuStrip contextMenuStrip2;
		private System.Windows.Forms.ToolStripMenuItem insertPDOToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem editPDOToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem deletePDOPToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private System.Windows.Forms.ToolStripMenuItem moveUpPDOToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem moveDownPDOToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripMenuItem cutToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem copyToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem pasteToolStripMenuItem;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Stored by IsOnline. EnableGroups works out the online state from the editor itself and
		/// does not read this flag.
		/// </summary>
		private bool _bIsOnline;
		/// <summary>
		/// Sync managers of the connector, in the order they appear in _lvSync. Row index i in that
		/// view is sync manager i here.
		/// </summary>
		private ETCStructSyncChannel[] _syncs;
		/// <summary>
		/// Working list of all PDOITEMs of the device. Reload replaces the instance, while
		/// UpdateLists refills the existing instance in place.
		/// </summary>
		private ArrayList _PDOItems;
		/// <summary>
		/// Set while ShowPDOAssignment rebuilds _clbPDO, so that setting Checked on rows does not
		/// run the assignment logic in _clbPDO_ItemCheck.
		/// </summary>
		private bool _bRedraw;
		private LoadSavePDOData _loadsave;
		/// <summary>
		/// Set by _ehParameterChanged. IsHidden runs a Reload only when this is set, and page edits
		/// clear it after writing to the connector.
		/// </summary>
		private bool _bReload;
		/// <summary>
		/// True for the duration of Reload. Handlers that would write back or open dialogs return
		/// early while it is set.
		/// </summary>
		private bool _bReloadActive;
		private bool _bIsSercos;
		/// <summary>
		/// Marks mappings that must be pushed to the modular device data in SaveMdpChange.
		/// </summary>
		private bool _bMDPChange;
		private bool isHidden;
		/// <summary>
		/// Index into _syncs and _lvSync of the sync manager whose assignments are shown, or -1
		/// when none is selected.
		/// </summary>
		private int _iSelectedSync = -1;
		/// <summary>
		/// View index in _lvPDOList, not a position in _PDOItems, because that list view sorts its
		/// rows.
		/// </summary>
		private int _iSelectedPDO = -1;
		/// <summary>
		/// _lvSync row indexes of output-type sync managers, in ascending order. _iInputSync holds
		/// the same for input types. Both are rebuilt on each Reload.
		/// </summary>
		private readonly ArrayList _iOutputSync = new ArrayList();
		private readonly ArrayList _iInputSync = new ArrayList();
		/// <summary>
		/// Parallel to the rows of _clbPDO, so a row index from an ItemCheck event maps back to its
		/// PDOITEM.
		/// </summary>
		private readonly List<PDOITEM> liDisplayedPDO = new List<PDOITEM>();
		/// <summary>
		/// Records collected by an online PDO upload. StartPDOUpload clears it, and UpdateLists
		/// turns it into PDOITEMs.
		/// </summary>
		private readonly List<PDOUpload.UploadData> _liUpData = new List<PDOUpload.UploadData>();

		#endregion
				
		/// <summary>
		/// The renderer is set after InitializeComponent because the designer code creates both
		/// tool strips without one.
		/// </summary>
		public EthercatProcessDataPage()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			this._toolStripPDOList.Renderer = new ProfessionalToolStripRenderer();
			this._toolStripPDOContent.Renderer = new ProfessionalToolStripRenderer();
		}
		
		#region Properties

		/// <summary>gets the Control object that represents the editor page.</summary>
        public System.Windows.Forms.Control Control
		{
			get { return this; }
		}

		/// <summary>gets the Icon for the editor page. If no Icon is available then null, not Icon.Empty, has to be returned.</summary>
        public System.Drawing.Icon Icon
		{
			get { return null; }
		}

		/// <summary>gets the name or title of the editor page.</summary>
		public string PageName
		{
			get { return Strings.EtherCATExpertProcessDataPageName; }
		}

		/// <summary>
		/// Set the reference to the the parent editor
		/// </summary>
		public IConnectorEditorFrame ConnectorEditorFrame
		{
			get
			{
				return this._ParentFrame;
			}
			// A non-null frame is stored and its ParameterChanged is routed to
			// _ehParameterChanged. Null only unsubscribes the handler from the current frame.
			set
			{
				if(value == null)
				{
					if(this._ParentFrame != null)
					{
						this._ParentFrame.ParameterChanged -= new ParameterChangedEventHandler(this._ehParameterChanged);
					}
				}
				else
				{
					this._ParentFrame = value;
					this._ParentFrame.ParameterChanged += new ParameterChangedEventHandler(this._ehParameterChanged);					
				}
			}
		}

		/// <summary>
		/// Id of the edited connector
		/// </summary>
		public int ConnectorId { get; set; }

		#endregion

		#region IVisibleEditor Members

		/// <summary>returns true if the editor supports online mode. Online mode provides a different control layout.</summary>
		/// <remarks>HasOnlineMode is used together with <see cref="IsOnline"/> and <see cref="OnlineModeExcludeList"/>.</remarks>
		public bool HasOnlineMode
		{
			get { return true; }
		}

		/// <summary>
		/// returns a list of controls that are hidden in online mode. 
		/// </summary>
		/// <remarks>OnlineModeExcludeList is used together with <see cref="HasOnlineMode"/> and <see cref="IsOnline"/>.</remarks>
		public IList<System.Windows.Forms.Control> OnlineModeExcludeList
		{
			// A new empty list is returned on every call, so no control is hidden in online mode.
			get { return new List<System.Windows.Forms.Control>(); }
		}

		/// <summary> Must be implemented by an editor that supports online mode. On True the online activated panel must be shown.</summary>
		/// <remarks>IsOnline is used together with <see cref="HasOnlineMode"/> and <see cref="OnlineModeExcludeList"/>.</remarks>
		public bool IsOnline
		{
			get
			{
				return _bIsOnline;
			}
			set
			{
				// Any change of the online flag recomputes which controls are enabled and which
				// lists are read-only.
				_bIsOnline = value;
				EnableGroups();
			}
		}

		#endregion
		
		#region IDisposable overrides

        /// <summary>
        /// Dispose() calls Dispose(true)
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EthercatProcessDataPage));
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.label4 = new System.Windows.Forms.Label();
            this._lvSync = new EthercatProcessDataSimplePage.MultiCheckedListView();
            this.SyncHeader1 = new System.Windows.Forms.ColumnHeader();
            this.SyncHeader2 = new System.Windows.Forms.ColumnHeader();
            this.SyncHeader3 = new System.Windows.Forms.ColumnHeader();
            this._toolStripPDOList = new System.Windows.Forms.ToolStrip();
            this._btAddPDO = new System.Windows.Forms.ToolStripButton();
            this._btEdit = new System.Windows.Forms.ToolStripButton();
            this._btDelete = new System.Windows.Forms.ToolStripButton();
            this.label2 = new System.Windows.Forms.Label();
            this._lvPDOList = new EthercatProcessDataSimplePage.MultiCheckedListView();
            this.PDOListheader1 = new System.Windows.Forms.ColumnHeader();
            this.PDOListheader2 = new System.Windows.Forms.ColumnHeader();
            this.PDOListheader3 = new System.Windows.Forms.ColumnHeader();
            this.PDOListheader4 = new System.Windows.Forms.ColumnHeader();
            this.PDOListheader5 = new System.Windows.Forms.ColumnHeader();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.addToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.splitContainer3 = new System.Windows.Forms.SplitContainer();
            this.label1 = new System.Windows.Forms.Label();
            this._clbPDO = new EthercatProcessDataSimplePage.MultiCheckedListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this._toolStripPDOContent = new System.Windows.Forms.ToolStrip();
            this._btInsertPDO = new System.Windows.Forms.ToolStripButton();
            this._btEditPDO = new System.Windows.Forms.ToolStripButton();
            this._btDeletePDO = new System.Windows.Forms.ToolStripButton();
            this._btMoveUpPDO = new System.Windows.Forms.ToolStripButton();
            this._btMoveDownPDO = new System.Windows.Forms.ToolStripButton();
            this.label3 = new System.Windows.Forms.Label();
            this._lvPDOContent = new EthercatProcessDataSimplePage.MultiCheckedListView();
            this.PDOcontentHeader1 = new System.Windows.Forms.ColumnHeader();
            this.PDOcontentHeader2 = new System.Windows.Forms.ColumnHeader();
            this.PDOcontentHeader3 = new System.Windows.Forms.ColumnHeader();
            this.PDOcontentHeader4 = new System.Windows.Forms.ColumnHeader();
            this.PDOcontentHeader5 = new System.Windows.Forms.ColumnHeader();
            this.contextMenuStrip2 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.insertPDOToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editPDOToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deletePDOPToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.moveUpPDOToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.moveDownPDOToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.cutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.copyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pasteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.PDIcontentHeader1 = new System.Windows.Forms.ColumnHeader();
            this.PDIcontentHeader2 = new System.Windows.Forms.ColumnHeader();
            this.PDIcontentHeader3 = new System.Windows.Forms.ColumnHeader();
            this.PDIcontentHeader4 = new System.Windows.Forms.ColumnHeader();
            this.PDIcontentHeader5 = new System.Windows.Forms.ColumnHeader();
            this._grpDownload = new System.Windows.Forms.GroupBox();
            this._ckbPDOConfig = new System.Windows.Forms.CheckBox();
            this._ckbPDOAssign = new System.Windows.Forms.CheckBox();
            this._btPDOUpload = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).BeginInit();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this._toolStripPDOList.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer3)).BeginInit();
            this.splitContainer3.Panel1.SuspendLayout();
            this.splitContainer3.Panel2.SuspendLayout();
            this.splitContainer3.SuspendLayout();
            this._toolStripPDOContent.SuspendLayout();
            this.contextMenuStrip2.SuspendLayout();
            this._grpDownload.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.splitContainer2);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.splitContainer3);
            // 
            // splitContainer2
            // 
            this.splitContainer2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.splitContainer2, "splitContainer2");
            this.splitContainer2.Name = "splitContainer2";
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.Controls.Add(this.label4);
            this.splitContainer2.Panel1.Controls.Add(this._lvSync);
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.Controls.Add(this._toolStripPDOList);
            this.splitContainer2.Panel2.Controls.Add(this.label2);
            this.splitContainer2.Panel2.Controls.Add(this._lvPDOList);
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // _lvSync
            // 
            resources.ApplyResources(this._lvSync, "_lvSync");
            this._lvSync.CheckOnClick = false;
            this._lvSync.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.SyncHeader1,
            this.SyncHeader2,
            this.SyncHeader3});
            this._lvSync.FullRowSelect = true;
            this._lvSync.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._lvSync.HideSelection = false;
            this._lvSync.Name = "_lvSync";
            this._lvSync.ReadOnly = false;
            this._lvSync.UseCompatibleStateImageBehavior = false;
            this._lvSync.View = System.Windows.Forms.View.Details;
            this._lvSync.SelectedIndexChanged += new System.EventHandler(this._lvSync_SelectedIndexChanged);
            // 
            // SyncHeader1
            // 
            resources.ApplyResources(this.SyncHeader1, "SyncHeader1");
            // 
            // SyncHeader2
            // 
            resources.ApplyResources(this.SyncHeader2, "SyncHeader2");
            // 
            // SyncHeader3
            // 
            resources.ApplyResources(this.SyncHeader3, "SyncHeader3");
            // 
            // _toolStripPDOList
            // 
            resources.ApplyResources(this._toolStripPDOList, "_toolStripPDOList");
            this._toolStripPDOList.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this._toolStripPDOList.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._btAddPDO,
            this._btEdit,
            this._btDelete});
            this._toolStripPDOList.Name = "_toolStripPDOList";
            this._toolStripPDOList.TabStop = true;
            // 
            // _btAddPDO
            // 
            this._btAddPDO.Image = Strings.Add;
            this._btAddPDO.Name = "_btAddPDO";
            resources.ApplyResources(this._btAddPDO, "_btAddPDO");
            this._btAddPDO.Click += new System.EventHandler(this.menuItemInsert_Click);
            // 
            // _btEdit
            // 
            resources.ApplyResources(this._btEdit, "_btEdit");
            this._btEdit.Name = "_btEdit";
            this._btEdit.Click += new System.EventHandler(this.menuItemEdit_Click);
            // 
            // _btDelete
            // 
            resources.ApplyResources(this._btDelete, "_btDelete");
            this._btDelete.Name = "_btDelete";
            this._btDelete.Click += new System.EventHandler(this.menuItemDelete_Click);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // _lvPDOList
            // 
            resources.ApplyResources(this._lvPDOList, "_lvPDOList");
            this._lvPDOList.CheckOnClick = false;
            this._lvPDOList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.PDOListheader1,
            this.PDOListheader2,
            this.PDOListheader3,
            this.PDOListheader4,
            this.PDOListheader5});
            this._lvPDOList.ContextMenuStrip = this.contextMenuStrip1;
            this._lvPDOList.FullRowSelect = true;
            this._lvPDOList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._lvPDOList.HideSelection = false;
            this._lvPDOList.Name = "_lvPDOList";
            this._lvPDOList.ReadOnly = false;
            this._lvPDOList.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this._lvPDOList.UseCompatibleStateImageBehavior = false;
            this._lvPDOList.View = System.Windows.Forms.View.Details;
            this._lvPDOList.SelectedIndexChanged += new System.EventHandler(this._lvPDOList_SelectedIndexChanged);
            this._lvPDOList.DoubleClick += new System.EventHandler(this._lvPDOList_DoubleClick);
            // 
            // PDOListheader1
            // 
            resources.ApplyResources(this.PDOListheader1, "PDOListheader1");
            // 
            // PDOListheader2
            // 
            resources.ApplyResources(this.PDOListheader2, "PDOListheader2");
            // 
            // PDOListheader3
            // 
            resources.ApplyResources(this.PDOListheader3, "PDOListheader3");
            // 
            // PDOListheader4
            // 
            resources.ApplyResources(this.PDOListheader4, "PDOListheader4");
            // 
            // PDOListheader5
            // 
            resources.ApplyResources(this.PDOListheader5, "PDOListheader5");
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addToolStripMenuItem,
            this.editToolStripMenuItem,
            this.deleteToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            resources.ApplyResources(this.contextMenuStrip1, "contextMenuStrip1");
            // 
            // addToolStripMenuItem
            // 
            this.addToolStripMenuItem.Image = Strings.Add;
            this.addToolStripMenuItem.Name = "addToolStripMenuItem";
            resources.ApplyResources(this.addToolStripMenuItem, "addToolStripMenuItem");
            this.addToolStripMenuItem.Click += new System.EventHandler(this.menuItemInsert_Click);
            // 
            // editToolStripMenuItem
            // 
            this.editToolStripMenuItem.Image = Strings.Edit;
            this.editToolStripMenuItem.Name = "editToolStripMenuItem";
            resources.ApplyResources(this.editToolStripMenuItem, "editToolStripMenuItem");
            this.editToolStripMenuItem.Click += new System.EventHandler(this.menuItemEdit_Click);
            // 
            // deleteToolStripMenuItem
            // 
            this.deleteToolStripMenuItem.Image = Strings.Delete;
            this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
            resources.ApplyResources(this.deleteToolStripMenuItem, "deleteToolStripMenuItem");
            this.deleteToolStripMenuItem.Click += new System.EventHandler(this.menuItemDelete_Click);
            // 
            // splitContainer3
            // 
            this.splitContainer3.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.splitContainer3, "splitContainer3");
            this.splitContainer3.Name = "splitContainer3";
            // 
            // splitContainer3.Panel1
            // 
            this.splitContainer3.Panel1.Controls.Add(this.label1);
            this.splitContainer3.Panel1.Controls.Add(this._clbPDO);
            // 
            // splitContainer3.Panel2
            // 
            this.splitContainer3.Panel2.Controls.Add(this._toolStripPDOContent);
            this.splitContainer3.Panel2.Controls.Add(this.label3);
            this.splitContainer3.Panel2.Controls.Add(this._lvPDOContent);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _clbPDO
            // 
            resources.ApplyResources(this._clbPDO, "_clbPDO");
            this._clbPDO.CheckOnClick = true;
            this._clbPDO.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
            this._clbPDO.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this._clbPDO.HideSelection = false;
            this._clbPDO.Name = "_clbPDO";
            this._clbPDO.ReadOnly = false;
            this._clbPDO.UseCompatibleStateImageBehavior = false;
            this._clbPDO.View = System.Windows.Forms.View.Details;
            this._clbPDO.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this._clbPDO_ItemCheck);
            this._clbPDO.SelectedIndexChanged += new System.EventHandler(this._clbPDO_SelectedIndexChanged);
            // 
            // columnHeader1
            // 
            resources.ApplyResources(this.columnHeader1, "columnHeader1");
            // 
            // _toolStripPDOContent
            // 
            resources.ApplyResources(this._toolStripPDOContent, "_toolStripPDOContent");
            this._toolStripPDOContent.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this._toolStripPDOContent.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._btInsertPDO,
            this._btEditPDO,
            this._btDeletePDO,
            this._btMoveUpPDO,
            this._btMoveDownPDO});
            this._toolStripPDOContent.Name = "_toolStripPDOContent";
            this._toolStripPDOContent.TabStop = true;
            // 
            // _btInsertPDO
            // 
            this._btInsertPDO.Image = Strings.Add;
            this._btInsertPDO.Name = "_btInsertPDO";
            resources.ApplyResources(this._btInsertPDO, "_btInsertPDO");
            this._btInsertPDO.Click += new System.EventHandler(this.menuItemInsertPDO_Click);
            // 
            // _btEditPDO
            // 
            resources.ApplyResources(this._btEditPDO, "_btEditPDO");
            this._btEditPDO.Name = "_btEditPDO";
            this._btEditPDO.Click += new System.EventHandler(this.menuItemEditPDO_Click);
            // 
            // _btDeletePDO
            // 
            resources.ApplyResources(this._btDeletePDO, "_btDeletePDO");
            this._btDeletePDO.Name = "_btDeletePDO";
            this._btDeletePDO.Click += new System.EventHandler(this.menuItemDeletePDO_Click);
            // 
            // _btMoveUpPDO
            // 
            resources.ApplyResources(this._btMoveUpPDO, "_btMoveUpPDO");
            this._btMoveUpPDO.Name = "_btMoveUpPDO";
            this._btMoveUpPDO.Click += new System.EventHandler(this.menuItemMoveUpPDO_Click);
            // 
            // _btMoveDownPDO
            // 
            resources.ApplyResources(this._btMoveDownPDO, "_btMoveDownPDO");
            this._btMoveDownPDO.Name = "_btMoveDownPDO";
            this._btMoveDownPDO.Click += new System.EventHandler(this.menuItemMoveDownPDO_Click);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // _lvPDOContent
            // 
            resources.ApplyResources(this._lvPDOContent, "_lvPDOContent");
            this._lvPDOContent.CheckOnClick = false;
            this._lvPDOContent.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.PDOcontentHeader1,
            this.PDOcontentHeader2,
            this.PDOcontentHeader3,
            this.PDOcontentHeader4,
            this.PDOcontentHeader5});
            this._lvPDOContent.ContextMenuStrip = this.contextMenuStrip2;
            this._lvPDOContent.FullRowSelect = true;
            this._lvPDOContent.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._lvPDOContent.HideSelection = false;
            this._lvPDOContent.Name = "_lvPDOContent";
            this._lvPDOContent.ReadOnly = false;
            this._lvPDOContent.UseCompatibleStateImageBehavior = false;
            this._lvPDOContent.View = System.Windows.Forms.View.Details;
            this._lvPDOContent.SelectedIndexChanged += new System.EventHandler(this._lvPDOContent_SelectedIndexChanged);
            this._lvPDOContent.DoubleClick += new System.EventHandler(this._lvPDOContent_DoubleClick);
            // 
            // PDOcontentHeader1
            // 
            resources.ApplyResources(this.PDOcontentHeader1, "PDOcontentHeader1");
            // 
            // PDOcontentHeader2
            // 
            resources.ApplyResources(this.PDOcontentHeader2, "PDOcontentHeader2");
            // 
            // PDOcontentHeader3
            // 
            resources.ApplyResources(this.PDOcontentHeader3, "PDOcontentHeader3");
            // 
            // PDOcontentHeader4
            // 
            resources.ApplyResources(this.PDOcontentHeader4, "PDOcontentHeader4");
            // 
            // PDOcontentHeader5
            // 
            resources.ApplyResources(this.PDOcontentHeader5, "PDOcontentHeader5");
            // 
            // contextMenuStrip2
            // 
            this.contextMenuStrip2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.insertPDOToolStripMenuItem,
            this.editPDOToolStripMenuItem,
            this.deletePDOPToolStripMenuItem,
            this.toolStripSeparator2,
            this.moveUpPDOToolStripMenuItem,
            this.moveDownPDOToolStripMenuItem,
            this.toolStripSeparator1,
            this.cutToolStripMenuItem,
            this.copyToolStripMenuItem,
            this.pasteToolStripMenuItem});
            this.contextMenuStrip2.Name = "contextMenuStrip2";
            resources.ApplyResources(this.contextMenuStrip2, "contextMenuStrip2");
            // 
            // insertPDOToolStripMenuItem
            // 
            this.insertPDOToolStripMenuItem.Image = Strings.Add;
            this.insertPDOToolStripMenuItem.Name = "insertPDOToolStripMenuItem";
            resources.ApplyResources(this.insertPDOToolStripMenuItem, "insertPDOToolStripMenuItem");
            this.insertPDOToolStripMenuItem.Click += new System.EventHandler(this.menuItemInsertPDO_Click);
            // 
            // editPDOToolStripMenuItem
            // 
            this.editPDOToolStripMenuItem.Image = Strings.Edit;
            this.editPDOToolStripMenuItem.Name = "editPDOToolStripMenuItem";
            resources.ApplyResources(this.editPDOToolStripMenuItem, "editPDOToolStripMenuItem");
            this.editPDOToolStripMenuItem.Click += new System.EventHandler(this.menuItemEditPDO_Click);
            // 
            // deletePDOPToolStripMenuItem
            // 
            this.deletePDOPToolStripMenuItem.Image = Strings.Delete;
            this.deletePDOPToolStripMenuItem.Name = "deletePDOPToolStripMenuItem";
            resources.ApplyResources(this.deletePDOPToolStripMenuItem, "deletePDOPToolStripMenuItem");
            this.deletePDOPToolStripMenuItem.Click += new System.EventHandler(this.menuItemDeletePDO_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // moveUpPDOToolStripMenuItem
            // 
            this.moveUpPDOToolStripMenuItem.Image = Strings.MoveUp;
            this.moveUpPDOToolStripMenuItem.Name = "moveUpPDOToolStripMenuItem";
            resources.ApplyResources(this.moveUpPDOToolStripMenuItem, "moveUpPDOToolStripMenuItem");
            this.moveUpPDOToolStripMenuItem.Click += new System.EventHandler(this.menuItemMoveUpPDO_Click);
            // 
            // moveDownPDOToolStripMenuItem
            // 
            this.moveDownPDOToolStripMenuItem.Image = Strings.MoveDown;
            this.moveDownPDOToolStripMenuItem.Name = "moveDownPDOToolStripMenuItem";
            resources.ApplyResources(this.moveDownPDOToolStripMenuItem, "moveDownPDOToolStripMenuItem");
            this.moveDownPDOToolStripMenuItem.Click += new System.EventHandler(this.menuItemMoveDownPDO_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // cutToolStripMenuItem
            // 
            this.cutToolStripMenuItem.Image = Strings.EditCut;
            this.cutToolStripMenuItem.Name = "cutToolStripMenuItem";
            resources.ApplyResources(this.cutToolStripMenuItem, "cutToolStripMenuItem");
            this.cutToolStripMenuItem.Click += new System.EventHandler(this.cutToolStripMenuItem_Click);
            // 
            // copyToolStripMenuItem
            // 
            this.copyToolStripMenuItem.Image = Strings.EditCopy;
            this.copyToolStripMenuItem.Name = "copyToolStripMenuItem";
            resources.ApplyResources(this.copyToolStripMenuItem, "copyToolStripMenuItem");
            this.copyToolStripMenuItem.Click += new System.EventHandler(this.copyToolStripMenuItem_Click);
            // 
            // pasteToolStripMenuItem
            // 
            this.pasteToolStripMenuItem.Image = Strings.EditPaste;
            this.pasteToolStripMenuItem.Name = "pasteToolStripMenuItem";
            resources.ApplyResources(this.pasteToolStripMenuItem, "pasteToolStripMenuItem");
            this.pasteToolStripMenuItem.Click += new System.EventHandler(this.pasteToolStripMenuItem_Click);
            // 
            // PDIcontentHeader1
            // 
            resources.ApplyResources(this.PDIcontentHeader1, "PDIcontentHeader1");
            // 
            // PDIcontentHeader2
            // 
            resources.ApplyResources(this.PDIcontentHeader2, "PDIcontentHeader2");
            // 
            // PDIcontentHeader3
            // 
            resources.ApplyResources(this.PDIcontentHeader3, "PDIcontentHeader3");
            // 
            // PDIcontentHeader4
            // 
            resources.ApplyResources(this.PDIcontentHeader4, "PDIcontentHeader4");
            // 
            // PDIcontentHeader5
            // 
            resources.ApplyResources(this.PDIcontentHeader5, "PDIcontentHeader5");
            // 
            // _grpDownload
            // 
            resources.ApplyResources(this._grpDownload, "_grpDownload");
            this._grpDownload.Controls.Add(this._ckbPDOConfig);
            this._grpDownload.Controls.Add(this._ckbPDOAssign);
            this._grpDownload.Name = "_grpDownload";
            this._grpDownload.TabStop = false;
            // 
            // _ckbPDOConfig
            // 
            resources.ApplyResources(this._ckbPDOConfig, "_ckbPDOConfig");
            this._ckbPDOConfig.Name = "_ckbPDOConfig";
            this._ckbPDOConfig.UseVisualStyleBackColor = true;
            this._ckbPDOConfig.CheckedChanged += new System.EventHandler(this._ckbPDOConfig_CheckedChanged);
            // 
            // _ckbPDOAssign
            // 
            resources.ApplyResources(this._ckbPDOAssign, "_ckbPDOAssign");
            this._ckbPDOAssign.Name = "_ckbPDOAssign";
            this._ckbPDOAssign.UseVisualStyleBackColor = true;
            this._ckbPDOAssign.CheckedChanged += new System.EventHandler(this._ckbPDOAssign_CheckedChanged);
            // 
            // _btPDOUpload
            // 
            resources.ApplyResources(this._btPDOUpload, "_btPDOUpload");
            this._btPDOUpload.Name = "_btPDOUpload";
            this._btPDOUpload.UseVisualStyleBackColor = true;
            this._btPDOUpload.Click += new System.EventHandler(this._btPDOUpload_Click);
            // 
            // EthercatProcessDataPage
            // 
            this.Controls.Add(this._btPDOUpload);
            this.Controls.Add(this._grpDownload);
            this.Controls.Add(this.splitContainer1);
            resources.ApplyResources(this, "$this");
            this.Name = "EthercatProcessDataPage";
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            this.splitContainer2.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).EndInit();
            this.splitContainer2.ResumeLayout(false);
            this._toolStripPDOList.ResumeLayout(false);
            this._toolStripPDOList.PerformLayout();
            this.contextMenuStrip1.ResumeLayout(false);
            this.splitContainer3.Panel1.ResumeLayout(false);
            this.splitContainer3.Panel2.ResumeLayout(false);
            this.splitContainer3.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer3)).EndInit();
            this.splitContainer3.ResumeLayout(false);
            this._toolStripPDOContent.ResumeLayout(false);
            this._toolStripPDOContent.PerformLayout();
            this.contextMenuStrip2.ResumeLayout(false);
            this._grpDownload.ResumeLayout(false);
            this._grpDownload.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

		protected override void OnHandleCreated(EventArgs e)
		{
			// The three online-manager events all go to one handler that calls EnableGroups. They
			// are attached once the handle exists and removed in OnHandleDestroyed.
			APEnvironment.OnlineMgr.ApplicationStateChanged += new ApplicationStateChangedEventHandler(this.OnlineMgr_AfterApplicationLoginLogout);
			APEnvironment.OnlineMgr.AfterApplicationLogin += new AfterApplicationLoginEventHandler(this.OnlineMgr_AfterApplicationLoginLogout);
			APEnvironment.OnlineMgr.AfterApplicationLogout += new AfterApplicationLogoutEventHandler(this.OnlineMgr_AfterApplicationLoginLogout);
			base.OnHandleCreated(e);
		}

		protected override void OnHandleDestroyed(EventArgs e)
		{
			base.OnHandleDestroyed(e);
			// The same delegates are removed after the base call, and any upload service that
			// CreatePDOUpload opened is closed, using null-conditional calls when no upload ever
			// ran.
			APEnvironment.OnlineMgr.ApplicationStateChanged -= new ApplicationStateChangedEventHandler(this.OnlineMgr_AfterApplicationLoginLogout);
			APEnvironment.OnlineMgr.AfterApplicationLogin -= new AfterApplicationLoginEventHandler(this.OnlineMgr_AfterApplicationLoginLogout);
			APEnvironment.OnlineMgr.AfterApplicationLogout -= new AfterApplicationLogoutEventHandler(this.OnlineMgr_AfterApplicationLoginLogout);
			this.pdoUpload?.Services?.CloseService();
		}
		
		private void OnlineMgr_AfterApplicationLoginLogout(object sender, OnlineEventArgs e)
		{
			EnableGroups();
		}
		
		/// <summary>
		/// Works out two states from the editor: online (the editor's online application GUID is
		/// set) and logged in (that application is in run state). From these it enables the
		/// download flags, the upload button and editing of the four lists.
		/// </summary>
		private void EnableGroups()
		{
			bool bDeviceIsLoggedIn = false;
			bool bDeviceIsOnline = false;
			
			Guid gProject = Guid.Empty;
			// Any exception while querying the online state is swallowed, which leaves both flags
			// false and the page treated as offline.
			try
			{
				if (this.Editor != null)
					gProject = this.Editor.OnlineState.OnlineApplication;
				
				if (gProject != Guid.Empty)
				{
					bDeviceIsOnline = true;
					if (APEnvironment.OnlineMgr.GetApplication(gProject).ApplicationState == ApplicationState.run)
						bDeviceIsLoggedIn = true;
				}
			}
			catch
			{
				
			}

			// The download flags can only be changed offline.
			this._grpDownload.Enabled = !bDeviceIsOnline;
			if (Editor == null)
			{
				this._btPDOUpload.Enabled = false;
			}
			else
			{
				if (Editor.XmlHelper == null)
				{
					this._btPDOUpload.Enabled = false;
				}
				else
				{
					// Upload needs a CANopen-capable device description. It is allowed when the
					// application runs, or at any time if
					// EtherCATAdaption.PdoUploadButtonAlwaysActive is set.
					if (Editor.XmlHelper.HasCanOpen())
					{
						this._btPDOUpload.Enabled = bDeviceIsLoggedIn || EtherCATAdaption.PdoUploadButtonAlwaysActive;
					}
					else
					{
						this._btPDOUpload.Enabled = false;
					}
				}
			}			
			// Online, all four lists are read-only. Offline, all become editable again.
			this._lvPDOContent.ReadOnly = bDeviceIsOnline;
			this._lvSync.ReadOnly = bDeviceIsOnline;
			this._lvPDOList.ReadOnly = bDeviceIsOnline;
			this._clbPDO.ReadOnly = bDeviceIsOnline;
		}
        #region Member



        /// <summary>Parent editor whi creates this tabpage.</summary>
        internal EthercatSlaveConnectorEditor Editor { get; set; }

		internal ArrayList PDOItems
		{
			get
			{
				return this._PDOItems;
			}
		}

		#endregion

		#region Public interface	
		private void _ehParameterChanged(object sender, ParameterChangedEventArgs e)
		{
			// Only marks the page as stale. The actual Reload happens when the page is next shown,
			// through IsHidden.
			this._bReload = true;
		}

		/// <summary>
		/// Load the data from the device object
		/// </summary>
		public void Reload()
		{
			// EnableGroups runs first so the Sercos and CANopen state is current. _bReloadActive
			// then blocks the checkbox and list handlers that fire while rows and check states are
			// rebuilt.
			this.EnableGroups();
			this._bReloadActive = true;

			this._PDOItems = new ArrayList();

			// With no PDO chosen yet, the first row of the PDO list is selected later by
			// ShowPDOList.
			if (this._iSelectedPDO == -1)
				this._iSelectedPDO = 0;

			this._syncs = SyncManager.GetSyncManagersFromDevice(this.ConnectorEditorFrame.GetConnector(this.ConnectorId, false));
			
			this._lvSync.Items.Clear();

			this._iOutputSync.Clear();
			this._iInputSync.Clear();

			if (Editor != null)
			{
				this._bIsSercos = this.Editor.XmlHelper.HasSercos();
			}
			this._ckbPDOAssign.Enabled = !this._bIsSercos;
			
			// Each sync manager's row index is recorded by direction before its row is added, so
			// the index equals its position in _lvSync. The last output sync found becomes the
			// selection. For types [MailboxOut, MailboxIn, Outputs, Inputs], _iOutputSync=[2],
			// _iInputSync=[3] and _iSelectedSync=2.
			foreach (ETCStructSyncChannel sync in this._syncs)
			{
				if (sync.byType == (byte)SyncType.Outputs || sync.byType == (byte)SyncType.DynamicOutputs)
				{
					this._iOutputSync.Add(this._lvSync.Items.Count);
                    this._iSelectedSync = this._lvSync.Items.Count;
				}
				
				if (sync.byType == (byte)SyncType.Inputs || sync.byType == (byte)SyncType.DynamicInputs)
				{
					this._iInputSync.Add(this._lvSync.Items.Count);
				}

				this.AddSynctoList(sync);
			}

            // With no output sync, the first input sync is used, unless a selection from an
            // earlier Reload is still in _iSelectedSync.
            if (this._iSelectedSync == -1 && this._iInputSync.Count > 0)
                this._iSelectedSync = (int)this._iInputSync[0];
            
            if (this._iSelectedSync >= 0)
			    this._lvSync.Items[this._iSelectedSync].Selected = true;
			
			// LoadParams must run before the Show methods because they read _PDOItems and
			// _loadsave. ShowPDOContent(true) passes the reload flag so GetCurrentPDO still
			// answers while _bReloadActive is set.
			this.LoadParams();
			this.ShowPDOAssignment();
			this.ShowPDOList();
			this.ShowPDOContent(true);
			this.UpdateSize();
			this._bReloadActive = false;
		}
		
		/// <summary>
		/// Fills _PDOItems from the connector and creates the _loadsave helper that every later
		/// edit uses, then loads the two download flags. Nothing happens without a connector and
		/// editor, which leaves _PDOItems empty and _loadsave unset.
		/// </summary>
		private void LoadParams()
		{
			// load params
			IConnector connector = this.ConnectorEditorFrame.GetConnector(this.ConnectorId, false);
			if (connector != null && this.Editor != null)
			{
                this._loadsave = new LoadSavePDOData(this.Editor.XmlHelper);
				this._loadsave.LoadDataFromConfig(this._PDOItems, connector);
				//If there was no configuration data found and the xml file was loaded all pdos will be displayed.
				if (!LoadSavePDOData.CheckSaveAllPdoItems(connector))
				{
					this._PDOItems = this.Editor.XmlHelper.MergePdoList(this.Editor.XmlHelper.CreatePdoListFromXML(), this._PDOItems);
				}
				// RX PDOs are matched against output sync managers and TX PDOs against input sync
				// managers. Other handlers repeat this order whenever a PDO's type can change.
				this._loadsave.SetExcpectedSyncMan(this._PDOItems, PDOTYPE.RX, this._iOutputSync);
				this._loadsave.SetExcpectedSyncMan(this._PDOItems, PDOTYPE.TX, this._iInputSync);
				
				try
				{
					bool bValue;
					// A missing host parameter disables its checkbox. A value that bool.TryParse
					// rejects leaves the box unchecked. Setting Checked here fires CheckedChanged,
					// but the handlers ignore it because _bReloadActive is set.
					if(connector.HostParameterSet.Contains((long)ETCConstants.ETC_PDOASSIGN))
					{
						bool.TryParse(connector.HostParameterSet.GetParameter((long)ETCConstants.ETC_PDOASSIGN).Value, out bValue);
						this._ckbPDOAssign.Checked = bValue;
					}
					else
						this._ckbPDOAssign.Enabled = false;
					
					if(connector.HostParameterSet.Contains((long)ETCConstants.ETC_PDOCONFIG))
					{
						bool.TryParse(connector.HostParameterSet.GetParameter((long)ETCConstants.ETC_PDOCONFIG).Value, out bValue);
						this._ckbPDOConfig.Checked = bValue;
					}
					else
						this._ckbPDOConfig.Enabled = false;

				}
				catch
				{
				}
			}
		}
		
		/// <summary>
		/// Sets _bMDPChange when the connector has no modular-device-profile host parameter and at
		/// least one PDO is marked bOverwrittenByModule. Once the flag is set, the scan is skipped.
		/// </summary>
		private void CheckMDPChange()
		{
			if (this._bMDPChange)
			{
				return;
			}
			IConnector connector = this.ConnectorEditorFrame.GetConnector(this.ConnectorId, false);
			if (connector == null)
				return;

			if (connector.HostParameterSet.Contains((long)ETCConstants.ETC_MODULARDEVICEPROFILE))
				return;
			
			foreach (object oItem in this._PDOItems)
			{
				PDOITEM ob = (PDOITEM)oItem;
				if (ob.bOverwrittenByModule)
				{
					this._bMDPChange = true;
				}
			}
		}
		
		/// <summary>
		/// Set by assignment checks and the download-flag checkboxes. Dialog edits write to the
		/// connector at once through _loadsave and do not rely on this flag.
		/// </summary>
		private bool _bChange = false;
		
		/// <summary>
		/// Store tha data to the device if the data was changed before
		/// </summary>
		public void Save(bool bCommit)
		{
			// Without commit nothing is written, including the modular device update.
			if (!bCommit)
				return;

			if (this._bChange)
			{
				this._bChange = false;

				IConnector connector = this.ConnectorEditorFrame.GetConnector(this.ConnectorId, true);

				if (connector != null)
				{
					// The connector decides between two store modes: per-PDO mapping writes for
					// each item, or one SaveAllPdos call with the whole list.
					bool bSaveAllPdoItems = LoadSavePDOData.CheckSaveAllPdoItems(connector);

					foreach (PDOITEM ob in this._PDOItems)
					{
						if (bSaveAllPdoItems)
						{
							_loadsave.SaveMappingToConfig(this._PDOItems, ob, connector);
						}
					}
					
					if (!bSaveAllPdoItems)
					{
						this._loadsave.SaveAllPdos(connector, _PDOItems);
					}
				}
			}
			// Runs on every committed save, whether or not _bChange was set, so module mappings
			// are stored even when only entry edits happened.
			this.SaveMdpChange();
		}
		
		/// <summary>
		/// The flag is cleared before the update, so a failing update is not tried again on the
		/// next save. The compound action makes the update one undo step, and the finally block
		/// closes it only if it was opened.
		/// </summary>
		private void SaveMdpChange()
		{
			this.CheckMDPChange();
			if (this._bMDPChange)
			{
				this._bMDPChange = false;
				
				IUndoManager2 undoMgr = null;
				try
				{
					IDeviceObject host = this.ConnectorEditorFrame.GetAssociatedDeviceObject(false);
					int iProject = host.MetaObject.ProjectHandle;
					undoMgr = APEnvironment.ObjectMgr.GetUndoManager(iProject) as IUndoManager2;
					
					if (undoMgr != null)
					{
						undoMgr.BeginCompoundAction("StoreMappingsInModule");
					}
					
					ETCNotification.UpdateModularDeviceData(host, false, true, /*bStoreMappings*/ true, false, true);
				}
				catch
				{
				}
				finally
				{
					if (undoMgr != null)
					{
						undoMgr.EndCompoundAction();
					}
				}
				
			}
		}
		#endregion
		
		#region Implementation

		/// <summary>
		/// Recomputes each sync manager's byte length from the bit sizes of the PDOs assigned to it
		/// and redraws its row. For example, entries of 16, 8 and 1 bits on sync 2 give 25 bits and
		/// (25 + 7) / 8 = 4 bytes.
		/// </summary>
		private void UpdateSize()
		{
			this._lvSync.BeginUpdate();
			for (int i = 0; i < this._syncs.Length; i ++)
			{
				ETCStructSyncChannel sync = this._syncs[i];
				uint size = 0;
				for (int j = 0; j < this._PDOItems.Count; j ++)
				{
					if (((PDOITEM)this._PDOItems[j]).iSm == i)
					{
						size += this.PDOSize(j);
					}
				}

				// mailbox sync managers keep their length
				if (sync.byType == (int)SyncType.MailboxOut || sync.byType == (int)SyncType.MailboxIn)
				{
					// Multiplying by 8 cancels the byte rounding below, so a mailbox length of 128
					// stays 128.
					size = sync.uiLength * 8;
				}
				// Rounds the bit total up to whole bytes. Zero assigned bits gives length 0.
				sync.uiLength = (size + 7) / 8;
				this.ChangeSynctoList(sync, i);
			}
			this._lvSync.EndUpdate();
		}

		/// <summary>
		/// creates the displayed name of a Sync Manager
		/// </summary>
		/// <param name="sync">Struct for the Sync Manager</param>
		private string SyncListName(ETCStructSyncChannel sync)
		{
			// A type outside the listed cases shows an empty name.
			string strType = "";
			switch (sync.byType)
			{
				case (byte)SyncType.DynamicInputs:
					strType = Strings.DynamicInput_Name;
					break;
				case (byte)SyncType.DynamicOutputs:
					strType = Strings.DynamicOutput_Name;
					break;
				case (byte)SyncType.Unknown:
					strType = Strings.Unknown_Name;
					break;
				case (byte)SyncType.MailboxOut:
					strType = Strings.MbxOut_Name;
					break;
				case (byte)SyncType.MailboxIn:
					strType = Strings.MbxIn_Name;
					break;
				case (byte)SyncType.Outputs:
					strType = Strings.Output_Name;
					break;
				case (byte)SyncType.Inputs:
					strType = Strings.Input_Name;
					break;
			}			
			return strType;
		}

		/// <summary>
		/// adds a Sync Manager to the listview
		/// </summary>
		/// <param name="sync">Structure for the Sync Manager</param>
		private void AddSynctoList(ETCStructSyncChannel sync)
		{
			// The current item count is the index the new row will get, so the first column
			// numbers sync managers from 0.
			string[] strName = {this._lvSync.Items.Count.ToString(), 
								   sync.uiLength.ToString(),
								   SyncListName(sync)};

			this._lvSync.Items.Add(new ListViewItem(strName));
		}
		
		/// <summary>
		/// changes a Sync Manager in the listview
		/// </summary>
		/// <param name="sync">Structure for the Sync Manager</param>
		/// <param name="iIndex">Index of the PDO item</param>
		private void ChangeSynctoList(ETCStructSyncChannel sync, int iIndex)
		{
			string[] strName = {iIndex.ToString(), 
								   sync.uiLength.ToString(),
								   SyncListName(sync)};

			// Removing the row also removes its selection, so the selected sync row is selected
			// again after the insert.
			this._lvSync.Items.RemoveAt(iIndex);
			this._lvSync.Items.Insert(iIndex, new ListViewItem(strName));
			if (this._iSelectedSync >= 0)
				this._lvSync.Items[this._iSelectedSync].Selected = true;
		}

		/// <summary>
		/// ShowPDOAssignment is rebuilt only when the selected index really changes. Clearing the
		/// selection keeps the last index.
		/// </summary>
		private void _lvSync_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			bool bReload = false;
			foreach (ListViewItem lvi in this._lvSync.SelectedItems)
			{
				if (this._iSelectedSync != lvi.Index)
				{
					bReload = true;
					this._iSelectedSync = lvi.Index;
				}
			}
			if (bReload)
				this.ShowPDOAssignment();
		}

		/// <summary>
		/// Rebuilds the assignment checklist for the selected sync manager. It lists PDOs whose
		/// direction fits the sync (RX for output types, TX for input types), checks those assigned
		/// to it, and disables rows that cannot be toggled here. The scroll position is kept by row
		/// text.
		/// </summary>
		private void ShowPDOAssignment()
		{
			this._bRedraw = true;
			
			if (this._iSelectedSync >= 0)
			{
				if (_bIsSercos)
				{
					this.label1.Text = string.Format(Strings.LabelPdoAssignment, "SM "+this._iSelectedSync.ToString());
				}
				else
				{
					// The CoE label appends the sync index to a fixed prefix, so sync 2 is shown
					// as 16#1C12. Sercos shows "SM 2".
					this.label1.Text = string.Format(Strings.LabelPdoAssignment, "16#1C1" + this._iSelectedSync.ToString());
				}
			}
			
			string oldTopItem = this._clbPDO.TopItem != null ? this._clbPDO.TopItem.Text : null;
			ListViewItem newTopItem = null;

			this._clbPDO.BeginUpdate();
			this._clbPDO.Items.Clear();
			this.liDisplayedPDO.Clear();
				PELTELOR.ElreVia.Core.LanguageModel.IConverterToIEC conv = (IConverterToIEC)APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, PELTELOR.ElreVia.Core.LanguageModel.DisplayMode.Hexadecimal);
				int iCounter = 0;
				// Collects every sync of the same type as the selected one. The selected index
				// always matches its own type, so the Contains test below holds whenever a sync is
				// selected.
				LList<int> liPossibleSMs = new LList<int>();
				if (this._iSelectedSync >= 0)
				{
					for (int i = 0; i < this._syncs.Length; i ++)
					{
						if (this._syncs[i].byType == this._syncs[this._iSelectedSync].byType)
						{
							liPossibleSMs.Add(i);
						}
					}
				}
                foreach (object oItem in this._PDOItems)
                {
                    PDOITEM ob = (PDOITEM)oItem;
                    if (liPossibleSMs.Contains(this._iSelectedSync))
                    {
                        // A mailbox or unknown sync selection matches neither branch and leaves
                        // the checklist empty.
                        if ((this._syncs[this._iSelectedSync].byType == (byte)SyncType.Outputs || this._syncs[this._iSelectedSync].byType == (byte)SyncType.DynamicOutputs) && ob.Type == PDOTYPE.RX ||
                            (this._syncs[this._iSelectedSync].byType == (byte)SyncType.Inputs || this._syncs[this._iSelectedSync].byType == (byte)SyncType.DynamicInputs) && ob.Type == PDOTYPE.TX)
                        {
                            string strIndex;
                            if (this._bIsSercos)
                            {
                                IDN idn = new IDN();
                                idn.Bin = (ushort)ob.uiIndex;
                                strIndex = idn.ToString();
                            }
                            else
                            {
                                strIndex = conv.GetInteger(ob.uiIndex, TypeClass.Int);
                            }
                            uint uiExcluded;
                            bool bExcluded = this.PDODisableState(ob, out uiExcluded);
							if (bExcluded)
							{
								string strExcIndex = conv.GetInteger(uiExcluded, TypeClass.Int);
								strIndex += " (" + Strings.ProcessDataExcluded + " " + strExcIndex + ")";
							}
							string[] strName = { strIndex };
							ListViewItem lvi = this._clbPDO.Items.Add(new ListViewItem(strName));
							// Added in the same order as the rows so that row i of _clbPDO is
							// liDisplayedPDO[i].
							this.liDisplayedPDO.Add(ob);
							this._clbPDO.SetIndexDisabledState(iCounter, bExcluded);
                            // A PDO whose iSm is not a process-data sync index, for example -1,
                            // always shows as unchecked.
                            if (this._iOutputSync.Contains(ob.iSm) || this._iInputSync.Contains(ob.iSm))
                            {
                                if (ob.iSm == this._iSelectedSync)
                                {
                                    this._clbPDO.Items[iCounter].Checked = true;
                                }
                                else
                                {
                                    this._clbPDO.Items[iCounter].Checked = false;
                                }
                            }
                            else
                            {
                                this._clbPDO.Items[iCounter].Checked = false;
                            }

                            // Mandatory PDOs and PDOs assigned to another sync cannot be toggled
                            // here. Excluded PDOs were disabled just above.
                            if (ob.bMandatory || (ob.iSm != this._iSelectedSync && ob.iSm != -1))
                            {
                                this._clbPDO.SetIndexDisabledState(iCounter, true);
                            }
                            // The comparison uses the full row text including any exclusion
                            // suffix, matching what TopItem.Text returned before the rebuild.
                            if (oldTopItem == strIndex)
                            {
                                newTopItem = lvi;
                            }
                            iCounter++;
                        }
                    }
                }

            this._clbPDO.EndUpdate();
		
            // restore the viewed position as well as possible
            if (newTopItem != null)
            {
                this._clbPDO.TopItem = newTopItem;
            }
            this._bRedraw = false;
        }

		/// <summary>
		/// A PDO counts as excluded when any PDO currently assigned to a process-data sync lists
		/// its index in Exclude. The first such PDO's index is returned for the row text, and 0
		/// when none matches.
		/// </summary>
		private bool PDODisableState(PDOITEM ActPdo, out uint uiExcluded)
		{
			foreach (PDOITEM ob in this._PDOItems)
            {
                if (this._iOutputSync.Contains(ob.iSm) || this._iInputSync.Contains(ob.iSm))
                {
					foreach(UInt32 uiPdoIndex in ob.Exclude)
						if(ActPdo.uiIndex == uiPdoIndex)
						{
							uiExcluded = ob.uiIndex;
							return true;
						}
                }
            }
			uiExcluded = 0;
			return false;
		}

		/// <summary>
		/// Runs only for real user toggles, not during Reload or ShowPDOAssignment redraws.
		/// Checking assigns the row's PDO to the selected sync and unchecking sets iSm to -1. The
		/// change is stored only when Save commits, through _bChange.
		/// </summary>
		private void _clbPDO_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			if (this._bReloadActive)
				return;
			if (this._bRedraw)
				return;
            if (e.NewValue != e.CurrentValue)
			{
				if (this.liDisplayedPDO.Count > e.Index)
				{
					PDOITEM pdo = (PDOITEM)this.liDisplayedPDO[e.Index];
					// The event fires before the check state changes, so NewValue is the state
					// being applied.
					if (e.NewValue == CheckState.Checked)
					{
						pdo.iSm = this._iSelectedSync;
					}
					else
					{
						pdo.iSm = -1;
					}

					this.ConnectorEditorFrame.GetConnector(this.ConnectorId, true);
					this._bChange = true;
				}
                // The checklist is rebuilt after the assignment, so check and disabled states,
                // sync lengths and the Sync column of the PDO list all follow the new iSm.
                this.ShowPDOAssignment();
				this.UpdateSize();
				this.ShowPDOList();
			}
		}
		
		private void _clbPDO_SelectedIndexChanged(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// With several rows selected, the last one in the collection becomes _iSelectedPDO.
		/// </summary>
		private void _lvPDOList_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			foreach (ListViewItem lvi in this._lvPDOList.SelectedItems)
			{
				this._iSelectedPDO = lvi.Index;
			}
			this.ShowPDOContent(false);
		}

		/// <summary>
		/// Sums the bit sizes of the first iPdoEntryCount entries, capped at the number of entries
		/// actually stored.
		/// </summary>
		private uint PDOSize(int iIndex)
		{
			uint uiSize = 0;
			PDOITEM ob = (PDOITEM)this._PDOItems[iIndex];
			for (int i = 0; i < ob.iPdoEntryCount; i++)
			{
				if (i < ob.Entry.Count)
				{
					PDOITEMENTRY pdoItem = (PDOITEMENTRY)ob.Entry[i];
					uiSize += pdoItem.uiSize;
				}
			}
			return uiSize;
		}

		/// <summary>
		/// Builds one PDO list row. Its hidden sixth column stores the PDO's position in _PDOItems,
		/// because the list sorts its rows by index text and view positions then differ from list
		/// positions.
		/// </summary>
		private ListViewItem CreatePDO(PDOITEM pdo, int iCounter, out string sIndex)
		{
			uint uiSize = this.PDOSize(iCounter);
			// Shown as bytes.bits, so 25 bits gives "3.1".
			string strLength = ((uint)(uiSize / 8)).ToString() + "." +((uint)(uiSize & 7)).ToString();
			IConverterToIEC conv = (IConverterToIEC)APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Hexadecimal);
			if (this._bIsSercos)
			{
				IDN idn = new IDN();
				idn.Bin = (ushort)pdo.uiIndex;
				sIndex = idn.ToString();
			}
			else
			{
				sIndex = conv.GetInteger(pdo.uiIndex, TypeClass.Int);
			}
			
			string strFlags = "";
			if (pdo.bFixed)
			{
				strFlags = "F";
			}
			if (pdo.bMandatory)
			{
				strFlags += "M";
			}
			if (pdo.bVirtual)
			{
				strFlags += "V";
			}
			string strSync = "";
			// The Sync column is left blank unless the PDO sits on a process-data sync manager.
			if (_iOutputSync.Contains(pdo.iSm) || _iInputSync.Contains(pdo.iSm))
			{
				strSync = pdo.iSm.ToString();
			}
			
			string[] strName = { sIndex, strLength, pdo.sName, strFlags, strSync, iCounter.ToString()};
			
			ListViewItem lvi = this._lvPDOList.Items.Add(new ListViewItem(strName));
			return lvi;
		}

		/// <summary>
		/// Rebuilds the whole PDO list, clamps the selected view index to the new row count, and
		/// restores both the scroll position and the selection.
		/// </summary>
		private void ShowPDOList()
		{
			string strOldTopItem = this._lvPDOList.TopItem != null ? this._lvPDOList.TopItem.Text : null;
			ListViewItem newTopItem = null;
			
			this._lvPDOList.BeginUpdate();
			this._lvPDOList.Items.Clear();
			int iCounter = 0;
			foreach (object oItem in this._PDOItems)
			{
				PDOITEM pdo = (PDOITEM)oItem;
                
                string strIndex;
                ListViewItem lvi = this.CreatePDO(pdo, iCounter, out strIndex);
                
                if (strIndex == strOldTopItem)
                {
                    newTopItem = lvi;
                }
				iCounter ++;
			}

			// With 3 PDOs and _iSelectedPDO 5, the index becomes 2. An empty list gives 0, and no
			// row is then selected.
			if (this._iSelectedPDO > this._PDOItems.Count - 1)
			{
				this._iSelectedPDO = this._PDOItems.Count - 1;
				if(this._iSelectedPDO < 0)
					this._iSelectedPDO = 0;
			}
			this._lvPDOList.EndUpdate();
            
            // restore the viewed position as well as possible
            if (newTopItem != null)
            {
                this._lvPDOList.TopItem = newTopItem;
            }

			if (this._PDOItems.Count > 0)
				this._lvPDOList.Items[this._iSelectedPDO].Selected = true;
		}

		/// <summary>
		/// Opens the PDO dialog for the selected row, found through the position in column 5. On OK
		/// the dialog's item replaces the old one in _PDOItems and the change goes to the
		/// connector. A changed type is written as a delete plus an add, and an unchanged type as
		/// an edit.
		/// </summary>
		private void _lvPDOList_DoubleClick(object sender, System.EventArgs e)
		{
			if (this._bReloadActive)
				return;
			foreach (ListViewItem lvi in this._lvPDOList.SelectedItems)
			{
				this._iSelectedPDO = lvi.Index;
			}
			if (this._iSelectedPDO < 0 || this._iSelectedPDO >= this._lvPDOList.Items.Count)
				return;
			
			FormPDOList form = new FormPDOList();
            int iIndex;
            int.TryParse(this._lvPDOList.Items[this._iSelectedPDO].SubItems[5].Text, out iIndex);
            form.SetPDOForm(iIndex, this._PDOItems, this._bIsSercos);
			if (form.ShowDialog(this) == DialogResult.OK)
			{
				// Holds the old item's type, config index, sync unit and sync manager, so
				// DeletePDOItem can remove the stored PDO after the list entry has been replaced.
				PDOITEM ob = new PDOITEM();
                ob.Type = ((PDOITEM)this._PDOItems[iIndex]).Type;
                ob.iConfigIndex = ((PDOITEM)this._PDOItems[iIndex]).iConfigIndex;
                ob.iSyncUnit = ((PDOITEM)this._PDOItems[iIndex]).iSyncUnit;
                ob.iSm = ((PDOITEM)this._PDOItems[iIndex]).iSm;

				PDOITEM newpdo = form.getPDOForm();
				this._PDOItems[iIndex] = newpdo;

				// A mandatory PDO cannot stay unassigned, so it gets a default sync manager.
				if(newpdo.bMandatory && newpdo.iSm == -1)
					this.CalcNewSm(newpdo);
                    
                // A type change moves the PDO to the other direction, so the expected sync
                // managers are recomputed before the delete and the add.
                if (newpdo.Type != ob.Type)
				{
					IConnector connector = this.ConnectorEditorFrame.GetConnector(this.ConnectorId, true);
					if (connector != null)
					{
		                this._loadsave.SetExcpectedSyncMan(this._PDOItems, PDOTYPE.RX, this._iOutputSync);
		                this._loadsave.SetExcpectedSyncMan(this._PDOItems, PDOTYPE.TX, this._iInputSync);

						this._loadsave.DeletePDOItem(this._PDOItems, ob, connector);
		                this._loadsave.AddPDOItem(this._PDOItems, newpdo, connector);
		                // Clears a reload request set by _ehParameterChanged, so showing the page
		                // again does not rebuild it from the connector.
		                this._bReload = false;
	                }
                }
                else
                {
					IConnector connector = this.ConnectorEditorFrame.GetConnector(this.ConnectorId, true);
					if (connector != null)
					{
		                this._loadsave.EditPDOItem(this._PDOItems, newpdo, connector);
		                this._bReload = false;
	                }
                }
				this.ShowPDOContent();
				this.ShowPDOList();
				this.ShowPDOAssignment();
				this.UpdateSize();
			}
		}

		/// <summary>
		/// Picks a sync manager of the PDO's direction, using iSyncUnit as the position in that
		/// direction's list and falling back to the first one. With _iOutputSync=[2,4], an RX PDO
		/// with iSyncUnit 1 gets 4 and one with iSyncUnit 3 gets 2. Without a sync of that
		/// direction, iSm is left unchanged.
		/// </summary>
		void CalcNewSm(PDOITEM newpdo)
		{
			// which type of pdo & sync
			if (newpdo.Type == PDOTYPE.RX)
			{
				if (this._iOutputSync.Count > 0)
				{
					if (this._iOutputSync.Count > newpdo.iSyncUnit)
					{
						newpdo.iSm = (int)this._iOutputSync[newpdo.iSyncUnit];
						return;
					}
					else
					{
						newpdo.iSm = (int)this._iOutputSync[0];
						return;
					}
				}
			}
			else
			{
				if (this._iInputSync.Count > 0)
				{
					if (this._iInputSync.Count > newpdo.iSyncUnit)
					{
						newpdo.iSm = (int)this._iInputSync[newpdo.iSyncUnit];
						return;
					}
					else
					{
						newpdo.iSm = (int)this._iInputSync[0];
						return;
					}
				}
			}
		}

		/// <summary>
		/// Same choice as CalcNewSm, but applied only to mandatory PDOs.
		/// </summary>
		void SetSM(PDOITEM newpdo)
		{
			if (!newpdo.bMandatory)
				return;
			// which type of pdo & sync
			if (newpdo.Type == PDOTYPE.RX)
			{
				if (this._iOutputSync.Count > 0)
				{
					if (this._iOutputSync.Count > newpdo.iSyncUnit)
					{
						newpdo.iSm = (int)this._iOutputSync[newpdo.iSyncUnit];
						return;
					}
					else
					{
						newpdo.iSm = (int)this._iOutputSync[0];
						return;
					}
				}
			}
			else
			{
				if (this._iInputSync.Count > 0)
				{
					if (this._iInputSync.Count > newpdo.iSyncUnit)
					{
						newpdo.iSm = (int)this._iInputSync[newpdo.iSyncUnit];
						return;
					}
					else
					{
						newpdo.iSm = (int)this._iInputSync[0];
						return;
					}
				}
			}
		}

		/// <summary>
		/// The new PDOITEM is appended before the dialog opens so the form can work on it at
		/// position Count-1. Cancel removes it again, and OK gives the appended item a sync manager
		/// and stores it on the connector.
		/// </summary>
		private void menuItemInsert_Click(object sender, System.EventArgs e)
		{
			if (this._bReloadActive)
				return;
			PDOITEM ob = new PDOITEM();
			this._PDOItems.Add(ob);
			FormPDOList form = new FormPDOList();
			int iSelected = this._PDOItems.Count - 1;
			form.SetPDOForm(iSelected, this._PDOItems, this._bIsSercos);
			if (form.ShowDialog(this) == DialogResult.OK)
			{
				PDOITEM newpdo = form.getPDOForm();
				this.SetSM(ob);
				IConnector connector = this.ConnectorEditorFrame.GetConnector(this.ConnectorId, true);
				this._loadsave.SetExcpectedSyncMan(this._PDOItems, PDOTYPE.RX, this._iOutputSync);
				this._loadsave.SetExcpectedSyncMan(this._PDOItems, PDOTYPE.TX, this._iInputSync);
				this._loadsave.AddPDOItem(this._PDOItems, ob, connector);
				this.ShowPDOList();
				this.ShowPDOAssignment();
				this.DoPDOStrip(false);
				this._bReload = false;
			}
			else
			{
				this._PDOItems.Remove(ob);
			}
		}
        


		private void menuItemDelete_Click(object sender, System.EventArgs e)
		{
			this.DeletePDO();
		}

		/// <summary>
		/// Deletes the PDOs selected in the PDO list after a confirmation. Each one is removed from
		/// the connector and from _PDOItems, then SetManualConfig runs and all views are rebuilt.
		/// </summary>
		private void DeletePDO()
		{
			if (this._bReloadActive)
				return;
			if (this._lvPDOList.SelectedItems.Count <= 0)
				return;
			// Only an explicit Yes proceeds. Any other answer keeps the PDOs.
			if (PromptResult.Yes != APEnvironment.MessageService.Prompt(Strings.Delete_Query, PromptChoice.YesNo, PromptResult.Yes, "Delete_Query"))
			{
				return;
			}
			try
			{
				IConnector connector = this.ConnectorEditorFrame.GetConnector(this.ConnectorId, true);
				// The selected PDOs are collected first, so removals cannot shift the indexes read
				// from the view.
				List<PDOITEM> liDelete = new List<PDOITEM>();
				foreach (ListViewItem lvi in this._lvPDOList.SelectedItems)
				{
					int iPDOIndex;
					int.TryParse(lvi.SubItems[5].Text, out iPDOIndex);
					liDelete.Add((PDOITEM)(this._PDOItems[iPDOIndex]));
				}
				foreach (PDOITEM pdoDelete in liDelete)
				{
					if (connector != null) 
					{
						this._loadsave.DeletePDOItem(this._PDOItems, pdoDelete, connector);
					}
					this._bReload = false;
					// The removal goes by item after the loadsave call, so that call still sees
					// the item in the list.
					this._PDOItems.Remove(pdoDelete);
				}
				
				// Runs after all removals so that, outside the store-all mode, the connector
				// records that PDOs were deleted by hand.
				SetManualConfig(connector);
			}
			catch
			{
			}
			this.ShowPDOList();
			this.ShowPDOAssignment();
			this.ShowPDOContent();
			this.UpdateSize();
		}
		
		/// <summary>
		/// Outside the store-all mode, adds a BOOL host parameter DeletedPDOs set to TRUE and
		/// excluded from download where IParameter4 is available. If the parameter already exists,
		/// nothing changes.
		/// </summary>
		private static void SetManualConfig(IConnector con)
		{
			if(!LoadSavePDOData.CheckSaveAllPdoItems(con))
			{
				if (con != null)
				{
					if (!con.HostParameterSet.Contains((long)ETCConstants.ETC_ETC_DELETEDPDOS))
					{
						IParameter par = con.HostParameterSet.AddParameter((long)ETCConstants.ETC_ETC_DELETEDPDOS, "DeletedPDOs", AccessRight.None, AccessRight.None, ChannelType.None, "std:BOOL");
						par.Value = "TRUE";
						IParameter4 par4 = par as IParameter4;
						if (par4 != null)
							par4.SetDownload(false);
					}
				}
			}
		}

		private void menuItemEdit_Click(object sender, System.EventArgs e)
		{
			this._lvPDOList_DoubleClick(sender, e);
		}

		/// <summary>
		/// Fills the entry list of the current PDO, adds a closing row with the total length, and
		/// keeps the previous selection position when possible. Without a current PDO, the list
		/// keeps its old content.
		/// </summary>
		private void ShowPDOContent(bool bReload = false)
		{
			int iSelected = 0;
			bool bSelected = false;
			PDOITEM ob = this.GetCurrentPDO(bReload);
			if (ob == null)
				return;
			foreach (ListViewItem lvi in this._lvPDOContent.SelectedItems)
			{
				iSelected = lvi.Index;
				bSelected = true;
			}
			this._lvPDOContent.BeginUpdate();
			this._lvPDOContent.Items.Clear();

			if (this._PDOItems.Count > 0)
			{
				IConverterToIEC conv = (IConverterToIEC)APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Hexadecimal);

				uint uiOffs = 0;

				if (this._bIsSercos)
				{
					IDN idn = new IDN();
					idn.Bin = (ushort)ob.uiIndex;
					this.label3.Text = string.Format(Strings.LabelPdoContent, idn.ToString()); 
				}
				else
				{
					string strIndex = conv.GetInteger(ob.uiIndex, TypeClass.Int);
					this.label3.Text = string.Format(Strings.LabelPdoContent, strIndex); 
				}
				// Returns the bit offset after the last entry, which is also the PDO's total bit
				// length.
				uiOffs = ShowPdoIndexLabel(ob, conv, uiOffs);

				// add an item "end of list"
				string strLength = ((uint)(uiOffs / 8)).ToString() + "." +((uint)(uiOffs & 7)).ToString();
				// The closing row has empty index and length cells and carries the total in the
				// offset column. For entries of 16, 8 and 1 bits it shows "3.1". Handlers skip
				// this row by comparing with Items.Count - 1.
				string[] strName = { "", "", strLength };
				this._lvPDOContent.Items.Add( new ListViewItem(strName));
			}

			// If the old selection index is beyond the new rows, nothing is selected. Without an
			// old selection the first row is selected.
			if (bSelected)
			{
				if (this._lvPDOContent.Items.Count > iSelected)
					this._lvPDOContent.Items[iSelected].Selected = true;
			}
			else if (this._lvPDOContent.Items.Count > 0)
				this._lvPDOContent.Items[0].Selected = true;

			this._lvPDOContent.EndUpdate();

			this.DoPDOStrip(true);
		}

		/// <summary>
		/// Adds one row per stored entry, up to iPdoEntryCount. Offsets run on from uiOffs: entries
		/// of 16, 8 and 1 bits get offsets "0.0", "2.0" and "3.0".
		/// </summary>
		private uint ShowPdoIndexLabel(PDOITEM ob, IConverterToIEC conv, uint uiOffs)
		{
			for (int i = 0; i < ob.iPdoEntryCount; i++)
			{
				if (i < ob.Entry.Count)
				{
					uint uiSub;
					PDOITEMENTRY pdoItem = ob.Entry[i];
					uiSub = pdoItem.uiIndex;
					string strIndex = conv.GetInteger(uiSub, TypeClass.Int);
					// An entry with index 0 is shown as a gap. Its name and data type are
					// overwritten in the entry object itself, not only in the row.
					if (uiSub == 0)
					{
						strIndex = "---";
						pdoItem.sName = "---";
						pdoItem.sDataType = "";
					}
					else
					{
						if (this._bIsSercos)
						{
							IDN idn = new IDN();
							idn.Bin = (ushort)pdoItem.uiIndex;
							strIndex = idn.ToString();
						}
						else
						{
							// CoE rows show index:subindex in hexadecimal. Sercos rows show only
							// the IDN.
							strIndex = strIndex + ":" + conv.GetInteger(pdoItem.usSubIndex, TypeClass.USInt);
						}
						
					}

					uint uiSize = pdoItem.uiSize;
					string strLength = ((uint)(uiSize / 8)).ToString() + "." + ((uint)(uiSize & 7)).ToString();
					string strOffs = ((uint)(uiOffs >> 3)).ToString() + "." + ((uint)(uiOffs & 7)).ToString();
					string[] strName = { strIndex, strLength, strOffs, pdoItem.sName , pdoItem.sDataType};
					this._lvPDOContent.Items.Add(new ListViewItem(strName));
					uiOffs += uiSize;
				}
			}
			return uiOffs;
		}

		/// <summary>
		/// Enables the entry toolbar and context menu from the current PDO and the entry selection.
		/// With nothing selected, both are disabled as a whole, whatever DoPdoStrip set.
		/// </summary>
		private void DoPDOStrip(bool bRéload = false)
		{
			try
			{
				bool bSelected = false;
				bool bMoveUp = true;
				bool bMoveDown = true;
				bool bDeleteEdit = true;
				
				PDOITEM ob = this.GetCurrentPDO(bRéload);
				if (ob != null)
				{
					// Check PDO item attributes from selected pdo
					this.DoPdoStrip(ref bSelected, ref bMoveUp, ref bMoveDown, ref bDeleteEdit, ob);
				}
				
				if (bSelected)
				{
					this.contextMenuStrip2.Enabled = true;
					this._toolStripPDOContent.Enabled = true;

					this._btMoveUpPDO.Enabled = bMoveUp;
					this._btMoveDownPDO.Enabled = bMoveDown;
					this._btDeletePDO.Enabled = bDeleteEdit;
					this._btEditPDO.Enabled = bDeleteEdit;
					
					this.moveUpPDOToolStripMenuItem.Enabled = bMoveUp;
					this.moveDownPDOToolStripMenuItem.Enabled = bMoveDown;
					this.deletePDOPToolStripMenuItem.Enabled = bDeleteEdit;
					this.editPDOToolStripMenuItem.Enabled = bDeleteEdit;
					this.cutToolStripMenuItem.Enabled = bDeleteEdit;
					this.copyToolStripMenuItem.Enabled = bDeleteEdit;
					
				}
				else
				{
					this.contextMenuStrip2.Enabled = false;
					this._toolStripPDOContent.Enabled = false;
				}
			}
			catch
			{
			}
		}

        /// <summary>
        /// A fixed PDO disables the whole entry strip. Otherwise each selected row narrows the
        /// flags: the closing row cannot be edited or deleted, moving up needs rows 1 to Count-2,
        /// and moving down needs rows below Count-2. With three entries plus the closing row, row 0
        /// can only move down, row 2 only up, and row 3 neither.
        /// </summary>
        private void DoPdoStrip(ref bool bSelected, ref bool bMoveUp, ref bool bMoveDown, ref bool bDeleteEdit, PDOITEM ob)
        {
            this._toolStripPDOContent.Enabled = !ob.bFixed;
			contextMenuStrip2.Enabled = !ob.bFixed;
			if (!ob.bFixed)
			{
				if (this._lvPDOContent.Items.Count == 0)
				{
					bSelected = true;
				}
				if(this._lvPDOContent.SelectedItems.Count == 0)
				{
					bMoveUp = false;
					bMoveDown = false;
					bDeleteEdit = false;
				}
				else
				{
					foreach (ListViewItem lvi in this._lvPDOContent.SelectedItems)
					{
						bSelected = true;
						int iIndex = lvi.Index;
						if (iIndex >= ob.Entry.Count)
						{
							bDeleteEdit = false;
						}
						bMoveUp = bMoveUp && iIndex > 0 && iIndex < this._lvPDOContent.Items.Count -1;
						bMoveDown = bMoveDown && iIndex < this._lvPDOContent.Items.Count -2;
					}
				}
			}
		}

		/// <summary>
		/// Returns the PDOITEM behind the first selected row of the PDO list, using the position in
		/// column 5. It returns null while a reload runs (unless called with bReload), when
		/// _iSelectedPDO is outside the view, or when nothing is selected.
		/// </summary>
		private PDOITEM GetCurrentPDO(bool bReload = false)
		{
			if ((!bReload && this._bReloadActive) || this._iSelectedPDO < 0 || this._iSelectedPDO >= this._lvPDOList.Items.Count)
				return null;
			
			if (this._lvPDOList.SelectedItems.Count > 0)
			{
				int iIndex;
				int.TryParse(this._lvPDOList.SelectedItems[0].SubItems[5].Text, out iIndex);
				return (PDOITEM)this._PDOItems[iIndex];
			}
		
			return null;
		}

		private void _lvPDOContent_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			this.DoPDOStrip();
		}

		/// <summary>
		/// Edits the last selected entry. The closing total row is ignored, and fixed PDOs show an
		/// error instead.
		/// </summary>
		private void _lvPDOContent_DoubleClick(object sender, System.EventArgs e)
		{
			PDOITEM ob = this.GetCurrentPDO();
			if (ob == null)
				return;
			if (ob.bFixed == true)
			{
				APEnvironment.MessageService.Error(Strings.PDO_Fixed, "PDO_Fixed");
				return;
			}
			int iSelected = 0;
			bool bSelected = false;
			foreach (ListViewItem lvi in this._lvPDOContent.SelectedItems)
			{
				iSelected = lvi.Index;
				bSelected = true;
			}
			if (bSelected && iSelected != this._lvPDOContent.Items.Count - 1)
			{
				this.ChangePdoContent(ob, iSelected);
			}
		}

		/// <summary>
		/// Opens the IDN dialog for Sercos devices and the SDO dialog otherwise, preloaded with the
		/// entry and the PDO direction. On OK the dialog writes back into the same entry object,
		/// and the PDO's entries are then updated on the connector.
		/// </summary>
		private void ChangePdoContent(PDOITEM ob, int iIndexContent)
		{
			bool bRet = false;
			if (this._bIsSercos)
			{
				EthercatIDNSelect form = new EthercatIDNSelect();
				PDOITEMENTRY pdoItem = ob.Entry[iIndexContent];
				form.SetFormData(pdoItem, ob.Type == PDOTYPE.RX);
				if (this.Editor.XmlHelper != null)
					form.LoadXMLFile(this.Editor.XmlHelper, true);
				if (form.ShowDialog(this) == DialogResult.OK)
				{
					form.GetFormData(ob.Entry[iIndexContent]);
					bRet = true;
				}
			}
			else
			{
				EthercatSDOSelect form = new EthercatSDOSelect();
				PDOITEMENTRY pdoItem = (PDOITEMENTRY)ob.Entry[iIndexContent];
				form.SetFormData(pdoItem, ob.Type == PDOTYPE.RX);
				if (this.Editor.XmlHelper != null)
					form.LoadXMLFile(this.Editor.XmlHelper, true);
				if (form.ShowDialog(this) == DialogResult.OK)
				{
					form.GetFormData(ob.Entry[iIndexContent]);
					bRet = true;
				}
			}
			if (!bRet)
				return;
			IConnector connector = this.ConnectorEditorFrame.GetConnector(this.ConnectorId, true);
			if (connector != null)
			{
				this._loadsave.AddAndUpdateEntries(this._PDOItems, ob, connector, false, true);
				// Entries of modular or module-overwritten PDOs must also reach the module data in
				// SaveMdpChange.
				if (ob.bIsMDPModule || ob.bOverwrittenByModule)
				{
					this._bMDPChange = true;
				}
			}
			this._bReload = false;
			
			this.ShowPDOList();
			this.ShowPDOAssignment();
			this.ShowPDOContent();
			this.UpdateSize();
		}

		private void menuItemEditPDO_Click(object sender, System.EventArgs e)
		{
			this._lvPDOContent_DoubleClick(sender, e);
		}

		/// <summary>
		/// New entries go in at the last selected row's index, or at 0 with no selection. Selecting
		/// the closing row therefore appends them after the last entry.
		/// </summary>
		private void menuItemInsertPDO_Click(object sender, System.EventArgs e)
		{
			PDOITEM ob = this.GetCurrentPDO();
			if (ob == null)
				return;
			if (ob.bFixed == true)
			{
				APEnvironment.MessageService.Error(Strings.PDO_Fixed, "PDO_Fixed");
				return;
			}
			int iSelected = 0;
			foreach (ListViewItem lvi in this._lvPDOContent.SelectedItems)
			{
				iSelected = lvi.Index;
			}
			
			PDOITEMENTRY[] items = null;
			if (this._bIsSercos)
			{
				items = this.InsertSoeItem(ob);
			}
			else
			{
				items = this.InsertCoeItem(ob);
			}
			this.InsertPdoItems(ob, iSelected, items);
		}

		/// <summary>
		/// Returns null when the dialog is cancelled. A multiple selection is returned as an array
		/// sized by GetNumberSelected, and a single choice as a one-element array with a new entry.
		/// InsertSoeItem does the same with the IDN dialog.
		/// </summary>
		private PDOITEMENTRY[] InsertCoeItem(PDOITEM ob)
		{
    		PDOITEMENTRY[] items = null;
			EthercatSDOSelect form = new EthercatSDOSelect();
			PDOITEMENTRY pdoItem = new PDOITEMENTRY();
			form.SetFormData(pdoItem, ob.Type == PDOTYPE.RX);
			if (this.Editor.XmlHelper != null)
				form.LoadXMLFile(this.Editor.XmlHelper, true);
			if (form.ShowDialog(this) == DialogResult.OK)
			{
				int iNum = form.GetNumberSelected();
				if ( iNum > 1)
				{
					items = new PDOITEMENTRY[iNum];
					form.GetFormData(items);
				}
				else
				{
					items = new PDOITEMENTRY[1];
					items[0] = new PDOITEMENTRY();
					form.GetFormData(items[0]);
				}
			}
			return items;
		}

		private PDOITEMENTRY[] InsertSoeItem(PDOITEM ob)
		{
	   		PDOITEMENTRY[] items = null;
			EthercatIDNSelect form = new EthercatIDNSelect();
			PDOITEMENTRY pdoItem = new PDOITEMENTRY();
			form.SetFormData(pdoItem, ob.Type == PDOTYPE.RX);
			if (this.Editor.XmlHelper != null)
				form.LoadXMLFile(this.Editor.XmlHelper, true);
			if (form.ShowDialog(this) == DialogResult.OK)
			{
				int iNum = form.GetNumberSelected();
				if ( iNum > 1)
				{
					items = new PDOITEMENTRY[iNum];
					form.GetFormData(items);
				}
				else
				{
					items = new PDOITEMENTRY[1];
					items[0] = new PDOITEMENTRY();
					form.GetFormData(items[0]);
				}
			}
			return items;
		}

		/// <summary>
		/// A null array, from a cancelled dialog, changes nothing. Items keep their order: three
		/// items inserted at row 2 end up at 2, 3 and 4, and iPdoEntryCount grows by 3.
		/// </summary>
		private void InsertPdoItems(PDOITEM ob, int iIndexContent, PDOITEMENTRY[] items)
		{
			if (items != null)
			{
				if (items.Length > 1)
				{
					for (int i = 0; i < items.Length; i ++)
					{
						ob.iPdoEntryCount += 1;
						ob.Entry.Insert(iIndexContent + i, items[i]);
					}
				}
				else
				{
					ob.iPdoEntryCount += 1;
					ob.Entry.Insert(iIndexContent, items[0]);
				}
				IConnector connector = this.ConnectorEditorFrame.GetConnector(this.ConnectorId, true);
				if (connector != null)
				{
					this._loadsave.EditPDOItem(this._PDOItems, ob, connector);
					if (ob.bIsMDPModule || ob.bOverwrittenByModule)
					{
						this._bMDPChange = true;
					}
				}
				this._bReload = false;
				
				this.ShowPDOList();
				this.ShowPDOAssignment();
				this.ShowPDOContent();
				this.UpdateSize();
				
			}
		}
        
        /// <summary>
        /// Return all selected pdo items
        /// </summary>
        /// <param name="ob">PDO item</param>
        /// <param name="reverse">affects only the sort order of the result</param>
        /// <returns>list of selected pdo entries</returns>
        private LList<PDOITEMENTRY> GetSelectedPdoContent(PDOITEM ob, bool reverse)
        {
            // Maps each selected view row to the entry at the same index. Building the list from
            // the front reverses it, which move-down needs.
            LList<PDOITEMENTRY> result = new LList<PDOITEMENTRY>();
			foreach (ListViewItem lvi in this._lvPDOContent.SelectedItems)
			{
				PDOITEMENTRY item = ob.Entry[lvi.Index];
				if (reverse)
					result.Insert(0, item);
				else
					result.Add(item);
			}
            
            return result;
        }
        
        /// <summary>
        /// Selects and scrolls to the rows whose entries were moved, so a repeated move acts on the
        /// same entries. The closing row has no entry and is skipped.
        /// </summary>
        private void SelectPdoContent(PDOITEM ob, LList<PDOITEMENTRY> liSelected)
        {
			foreach (ListViewItem lvi in this._lvPDOContent.Items)
			{
                if (ob.Entry.Count > lvi.Index)
                {
    				PDOITEMENTRY item = ob.Entry[lvi.Index];
    				if (liSelected.Contains(item))
    				{
    					lvi.Selected = true;
    					lvi.EnsureVisible();
    				}
    				else
    				{
    				    lvi.Selected = false;
    				}
                }
			}
        }

		/// <summary>
		/// Moves each selected entry one place down, starting with the lowest one. With entries 1
		/// and 2 selected, 2 moves to 3 first and then 1 to 2. In the other order, the first move
		/// would put a selected entry back under the second one. Moving the last entry leaves it
		/// last, because the insert after the remove appends it.
		/// </summary>
		private void menuItemMoveDownPDO_Click(object sender, System.EventArgs e)
		{
			PDOITEM ob = this.GetCurrentPDO();
			if (ob == null)
				return;
			if (ob.bFixed == true)
			{
				APEnvironment.MessageService.Error(Strings.PDO_Fixed, "PDO_Fixed");
				return;
			}
			if (this._lvPDOContent.SelectedItems.Count == 0)
			{
				return;
			}
            LList<PDOITEMENTRY> liContent = GetSelectedPdoContent(ob, /*reverse*/ true);
            
            foreach (PDOITEMENTRY item in liContent)
            {
                int iIndex = ob.Entry.IndexOf(item);
                if (iIndex < ob.Entry.Count)
                {
                    ob.Entry.Remove(item);
                    ob.Entry.Insert(iIndex + 1, item);
                    IConnector connector = this.ConnectorEditorFrame.GetConnector(this.ConnectorId, true);
                    if (connector != null)
                    {
                        this._loadsave.EditPDOItem(this._PDOItems, ob, connector);
                    }
					if (ob.bIsMDPModule || ob.bOverwrittenByModule)
					{
						this._bMDPChange = true;
					}
                    this._bReload = false;
                }
            }
			
			this.ShowPDOList();
			this.ShowPDOAssignment();
			this.ShowPDOContent();
			this.SelectPdoContent(ob, liContent);
		}

		/// <summary>
		/// Moves each selected entry one place up, starting with the top one so adjacent selections
		/// shift together. An entry already at index 0 stays in place.
		/// </summary>
		private void menuItemMoveUpPDO_Click(object sender, System.EventArgs e)
		{
			PDOITEM ob = this.GetCurrentPDO();
			if (ob == null)
				return;
			if (ob.bFixed == true)
			{
				APEnvironment.MessageService.Error(Strings.PDO_Fixed, "PDO_Fixed");
				return;
			}
			if (this._lvPDOContent.SelectedItems.Count == 0)
				return;
            
            LList<PDOITEMENTRY> liContent = GetSelectedPdoContent(ob, /*reverse*/ false);
            
            foreach (PDOITEMENTRY item in liContent)
            {
                int iIndex = ob.Entry.IndexOf(item);
                if (iIndex > 0)
                {
    				ob.Entry.Remove(item);
    				ob.Entry.Insert(iIndex - 1, item);
    				IConnector connector = this.ConnectorEditorFrame.GetConnector(this.ConnectorId, true);
    				if (connector != null)
    				{
    					this._loadsave.EditPDOItem(this._PDOItems, ob, connector);
    				}
					if (ob.bIsMDPModule || ob.bOverwrittenByModule)
					{
						this._bMDPChange = true;
					}
                    
    				this._bReload = false;
                }
            }
			
			this.ShowPDOList();
			this.ShowPDOAssignment();
			this.ShowPDOContent();
			this.SelectPdoContent(ob, liContent);
		}

		/// <summary>
		/// Removes the selected entries, optionally after a confirmation, and writes the PDO to the
		/// connector after each removal. Cut passes false so it deletes without asking.
		/// </summary>
		private void DeletePDOEntries(bool bShowPrompt)
		{
			PDOITEM ob = this.GetCurrentPDO();
			if (ob == null)
				return;
			if (ob.bFixed == true)
			{
				APEnvironment.MessageService.Error(Strings.PDO_Fixed, "PDO_Fixed");
				return;
			}
			if (this._lvPDOContent.SelectedItems.Count == 0)
				return;
			if (bShowPrompt)
			{
				if (PromptResult.No == APEnvironment.MessageService.Prompt(Strings.Delete_Query, PromptChoice.YesNo, PromptResult.Yes, "Delete_Query"))
				{
					return;
				}
			}
			// SelectedItems keeps its original indexes while entries are removed, so each index is
			// lowered by the number already removed. With rows 1 and 3 selected, entries 1 and
			// then 2 are removed.
			int ixAdj = 0;
			foreach (ListViewItem lvi in this._lvPDOContent.SelectedItems)
			{
				int iIndex = lvi.Index - ixAdj;
				if (iIndex != this._lvPDOContent.Items.Count - 1)
				{
					ob.Entry.RemoveAt(iIndex);
					ob.iPdoEntryCount -= 1;
					IConnector connector = this.ConnectorEditorFrame.GetConnector(this.ConnectorId, true);
					if (connector != null)
					{
						this._loadsave.EditPDOItem(this._PDOItems, ob, connector);
					}
					this._bMDPChange |= (ob.bIsMDPModule || ob.bOverwrittenByModule);
					this._bReload = false;
					++ixAdj;
				}
			}
			
			this.ShowPDOList();
			this.ShowPDOAssignment();
			this.ShowPDOContent();
			this.UpdateSize();
		}

		private void menuItemDeletePDO_Click(object sender, System.EventArgs e)
		{
			this.DeletePDOEntries(true);
		}
		#endregion

		/// <summary>
		/// Writes the checkbox state as TRUE or FALSE, which LoadParams reads back with
		/// bool.TryParse. It only sets _bChange when the host parameter exists, and ignores the
		/// change during a reload.
		/// </summary>
		private void _ckbPDOAssign_CheckedChanged(object sender, System.EventArgs e)
		{
			if (this._bReloadActive)
				return;

			IConnector connector = this.ConnectorEditorFrame.GetConnector(this.ConnectorId, true);
			if (connector != null)
			{
				if(connector.HostParameterSet.Contains((long)ETCConstants.ETC_PDOASSIGN))
				{
					connector.HostParameterSet.GetParameter((long)ETCConstants.ETC_PDOASSIGN).Value = this._ckbPDOAssign.Checked.ToString().ToUpperInvariant();
					this._bChange = true;
				}
			}
		}

		private void _ckbPDOConfig_CheckedChanged(object sender, System.EventArgs e)
		{
			if (this._bReloadActive)
				return;

			IConnector connector = this.ConnectorEditorFrame.GetConnector(this.ConnectorId, true);
			if (connector != null)
			{
				if(connector.HostParameterSet.Contains((long)ETCConstants.ETC_PDOCONFIG))
				{
					connector.HostParameterSet.GetParameter((long)ETCConstants.ETC_PDOCONFIG).Value = this._ckbPDOConfig.Checked.ToString().ToUpperInvariant();
					this._bChange = true;
				}
			}
		}

		public string PageIdentifier
		{
			get { return "EthercatProcessDataEditorPage"; }
		}

		internal List<PDOUpload.UploadData> liUpdData
		{
			get { return this._liUpData; }
		}

		#region IEditorPage3 Members


		/// <summary>
		/// Showing the page with a pending reload rebuilds it. If the editor still needs a modular
		/// device update, the rebuild is deferred to the next idle moment, and the update flag is
		/// cleared so this happens once.
		/// </summary>
		public bool IsHidden
		{
			get
			{
				return this.isHidden;
			}
			set
			{
				this.isHidden = value;
				if (!this.isHidden && this._bReload)
				{
					// need to wait for hidden editors until MDP info are updated.
					if(this.Editor != null && this.Editor.NeedMDPUpdate)
					{
						this.Editor.NeedMDPUpdate = false;
						Application.Idle += this.Application_Idle;
					}
					else
					{
						this._bReload = false;
						this.Reload();
					}
				}
			}
		}
		

		/// <summary>
		/// Detaches itself first so the deferred Reload runs only once.
		/// </summary>
		private void Application_Idle(object sender, EventArgs e)
		{
			Application.Idle -= this.Application_Idle;
			this._bReload = false;
			this.Reload();
		}
		
		#endregion

		/// <summary>
		/// Ten-second timer started with an upload. If no result arrives, its tick re-enables the
		/// controls. UpdateLists stops it.
		/// </summary>
		private readonly System.Windows.Forms.Timer _watchdog = new System.Windows.Forms.Timer();
        
        /// <summary>handler to handle button click or pdo upload menu selection</summary>
		private void _btPDOUpload_Click(object sender, System.EventArgs e)
        {
        	// Starts an abortable progress operation and a 100 ms timer that waits for the slave
        	// state before uploading. _iRetry counts the failed checks.
        	this._iRetry = 0;
			_cb = APEnvironment.Engine.StartLengthyOperation();
			_cb.Abortable = true;
			_cb.NextTask(Strings.PDOUploadTask, 1, String.Empty);
			this._statemachine.Interval = 100;
			this._statemachine.Tick += this._statemachine_Tick;
			this._statemachine.Start();
        }

		private readonly System.Windows.Forms.Timer _statemachine = new System.Windows.Forms.Timer();

		/// <summary>
		/// The handler is detached on each tick and attached again only for a retry, so it is never
		/// attached twice. The upload starts when the always-active setting is on or
		/// CheckPreOperational succeeds.
		/// </summary>
		private void _statemachine_Tick(object sender, EventArgs e)
		{
			this._statemachine.Stop();
			this._statemachine.Tick -= this._statemachine_Tick;
			if (EtherCATAdaption.PdoUploadButtonAlwaysActive || this.CheckPreOperational())
			{
				// Check if PreOperational. If not: Activate PreOperational by service (SetOpmode(PreOperational))
				this.StartPDOUpload();
			}
			else
			{
				this._iRetry ++;
				this._statemachine.Tick += this._statemachine_Tick;
				this._statemachine.Start();
			}
			// Stops after the user aborts or after the 11th failed check, which is roughly 1.1
			// seconds of 100 ms ticks.
			if(this._cb.Aborting || this._iRetry > 10)
			{
				this._statemachine.Stop();
				this._statemachine.Tick -= this._statemachine_Tick;
				this._cb.Finish();
			}
		}
		
  		internal PELTELOR.ElreVia.Core.IProgressCallback _cb;
		private PDOUpload pdoUpload;
		private int _iRetry;

		/// <summary>
		/// Creates the upload helper only once and reuses it. It sets the master object and the
		/// slave address: the computed automatic address when bit 0 of the master's autoconfig
		/// value is set, otherwise the connector's physical address parameter.
		/// </summary>
		private void CreatePDOUpload(IMetaObject moHost, IConnector conMaster)
		{
			if (this.pdoUpload != null)
				return;
            this.pdoUpload = new PDOUpload(this, (Guid)((IEditorView)this.ConnectorEditorFrame).Editor.ObjectGuid, moHost.Object as IDeviceObject);
            IMetaObject moMaster = conMaster.GetDeviceObject().MetaObject;
            if (moMaster != null)
            {
            	this.pdoUpload.Services.MasterGuid = moMaster.ObjectGuid;
            }
			bool bAutoaddressing = false;
			IParameter ipAutoconfig = conMaster.HostParameterSet.GetParameter((long)ETCConstants.ETC_AUTOCONFIG);
			if (!string.IsNullOrEmpty(ipAutoconfig?.Value))
			{
				int iAutoconfig;
				int.TryParse(ipAutoconfig.Value, out iAutoconfig);
				// An autoconfig value of "3" sets auto addressing. A value int.TryParse rejects
				// counts as 0.
				bAutoaddressing = (iAutoconfig & 1) != 0;
			}
            
			if (bAutoaddressing)
			{
				IMetaObject target = this.ConnectorEditorFrame.GetAssociatedDeviceObject(false).MetaObject;
				if (target != null)
				{
					int iAddress;
			        ETCHelper.CalculateAutoAddress(target.ObjectGuid, target.ProjectHandle, out iAddress);
					this.pdoUpload.Services.SlaveAddress = (ushort)iAddress;
				}
			}
			else
			{
				IConnector ic = this.ConnectorEditorFrame.GetConnector(this.ConnectorId, /*readOnly*/ false);
				IParameter par = ic.HostParameterSet.GetParameter((long)ETCConstants.ETC_PHYSADRPARAADR);
				if (!string.IsNullOrEmpty(par?.Value))
				{
					ushort nAddr;
					ushort.TryParse(par.Value, out nAddr);
					this.pdoUpload.Services.SlaveAddress = nAddr;
				}
			}
		}
		
		/// <summary>
		/// Clears the previous results before starting, disables the upload button, and arms the
		/// 10-second watchdog. Without host or master nothing starts.
		/// </summary>
		private void StartPDOUpload()
		{
			IMetaObject moHost = this.GetHost();
			IConnector conMaster = this.Editor.GetConnectorMaster();
			if (moHost != null && conMaster != null)
			{
				this.CreatePDOUpload(moHost, conMaster);
				this._liUpData.Clear();
				this.pdoUpload.StartPDOUpload();
				this._btPDOUpload.Enabled = false;
				//Watchdog
				this._watchdog.Interval = 10000;
				this._watchdog.Tick += this.watchdog_Tick;
				this._watchdog.Start();
			}
		}
        
		/// <summary>
		/// Reads one byte at address 0x0130 of the slave. It returns true when bit 0x10 of that
		/// byte is clear. Otherwise it requests pre-operational mode and returns false, so a later
		/// tick reads again. A failed read returns false without changing the mode.
		/// </summary>
		private bool CheckPreOperational()
		{
			IDeviceObject idoSlave = this.ConnectorEditorFrame.GetAssociatedDeviceObject(false);
			
 			ushort usDataLength;
			byte[] abyData;
        	if (APEnvironment.EthercatService.ReadMemory(null, idoSlave,
				                                   	 false, false, 0x0130, 0x1, out usDataLength, out abyData)
			    && usDataLength > 0 && abyData.Length > 0)
        	{
        		if (0 == (abyData[0] & 0x10))
        			return true;

        		APEnvironment.EthercatService.SetOpMode(null, idoSlave, EtcOpModes.PreOp);
        	}
        	return false;
		}
		
		/// <summary>
		/// Re-enables the controls after an upload that gave no result in time, and detaches
		/// itself.
		/// </summary>
		private void watchdog_Tick(object sender, EventArgs e)
		{
			this.EnableGroups();
			this._watchdog.Stop();
			this._watchdog.Tick -= this.watchdog_Tick;
		}
        
        /// <summary>
        /// Merges the new and the existing pdo items, 
        /// deletes all existing pdos and creates new ones from the new list.
        /// </summary>
		internal void UpdateLists()
		{
			// Turns the uploaded records into a new PDO list, keeps the user mappings of matching
			// entries, replaces all PDOs stored on the connector, and refills _PDOItems in place.
			// An empty result shows an error and changes nothing.
			ArrayList newPDOItems = new ArrayList();
			this._watchdog.Stop();
			this._watchdog.Tick -= this.watchdog_Tick;
			
			if (this.liUpdData.Count <= 0)
			{
				APEnvironment.MessageService.Error(Strings.ErrorPdoUpload, "ErrorPdoUpload");
				this.EnableGroups();
				return;
			}

			LDictionary<uint, LList<SDOITEM>> sdoList = new LDictionary<uint, LList<SDOITEM>>();
			if (this.Editor != null && this.Editor.XmlHelper != null)
				sdoList = this.Editor.XmlHelper.CreateObjectDirectoryFromXML();

			// Each record is first checked as an assignment record and then as a mapping record.
			// Mapping entries attach only to PDOs already created, so a mapping record earlier in
			// _liUpData than the assignment naming its PDO adds nothing.
			foreach (PDOUpload.UploadData data in this._liUpData)
			{
				DoSyncManager(newPDOItems, sdoList, data);
				DoPdoContent(newPDOItems, sdoList, data);
			}
			// Runs before the old list is cleared because it copies data from the entries in
			// _PDOItems.
			PreserveMapping(newPDOItems);

			IConnector connector = this.ConnectorEditorFrame.GetConnector(this.ConnectorId, true);
			LoadSavePDOData savepdo = new LoadSavePDOData(this.Editor?.XmlHelper);
			savepdo.DeleteAllPdos(connector, this._PDOItems);
			foreach (PDOITEM pdoitem in newPDOItems)
			{
				savepdo.AddPDOItem(newPDOItems, pdoitem, connector);
			}
			
			// The existing ArrayList is refilled rather than replaced, so code holding the
			// reference from PDOItems sees the new content.
			this._PDOItems.Clear();
			this._PDOItems.AddRange(newPDOItems);
			this.ShowPDOList();
			this.ShowPDOContent();
			this.ShowPDOAssignment();
			this.UpdateSize();
			
			this.EnableGroups();
		}
        
        /// <summary>
        /// Records with index 0x1C10 to 0x1C1F each create one PDO on sync manager index - 0x1C10.
        /// Records shorter than two bytes are skipped.
        /// </summary>
        private void DoSyncManager(ArrayList newPDOItems, LDictionary<uint, LList<SDOITEM>> sdoList, PDOUpload.UploadData data)
        {
            // sync manager PDO assignment
			if (data.usIndex >= 0x1C10 && data.usIndex < 0x1C20)
			{
                if (data.byData != null && 2 <= data.byData.Length)
                {
				    // Low byte first: bytes 0x01, 0x16 give PDO index 0x1601.
				    uint uiIndex = (uint)(((int)data.byData[1]) * 256 + data.byData[0]);
				    PDOITEM newPDO = new PDOITEM();
				    newPDO.uiIndex = uiIndex;
				    
				    newPDO.iSm = data.usIndex - 0x1C10;
					newPDO.iExpectedSm = newPDO.iSm;
            		this.DoSyncType(data, newPDO);
					
					if (sdoList != null)
					{
    	                // The name comes from subindex 0 of the PDO's index in the device
    	                // description. If several match, the last one wins. Without a match the
    	                // name becomes "PDO_" plus hex, for example PDO_1601.
    	                var query = from LList<SDOITEM> sdoItems in sdoList.Values
    	                            from SDOITEM sdoItem in (IEnumerable)sdoItems
    	                            where sdoItem.uiIndex == newPDO.uiIndex && sdoItem.usSubIndex == 0
    	                            select sdoItem;
    	                foreach (SDOITEM sdoItem in query)
                        {
                            newPDO.sName = sdoItem.sName;
                        }
					}
					
					if (string.IsNullOrEmpty(newPDO.sName))
						newPDO.sName = "PDO_" + newPDO.uiIndex.ToString("X");
					
					newPDOItems.Add(newPDO);
				}
			}
        }

        /// <summary>
        /// The direction comes from the record at 0x1C00 whose subindex is the sync number plus
        /// one. For sync 2 (from 0x1C12) that is subindex 3. A first data byte of 3 gives RX and 4
        /// gives TX, and other values leave the type unchanged.
        /// </summary>
        private void DoSyncType(PDOUpload.UploadData data, PDOITEM pdo)
        {
			foreach (PDOUpload.UploadData syncType in this._liUpData)
			{
				if (syncType.usIndex == 0x1C00 && syncType.bySubIndex - 1 == data.usIndex - 0x1C10)
				{
					if (syncType.byData[0] == 3)
					{
						pdo.Type = PDOTYPE.RX;
					}
					if (syncType.byData[0] == 4)
					{
						pdo.Type = PDOTYPE.TX;
					}
				}
			}
        }

        /// <summary>
        /// Only records in 0x1600 to 0x17FF and 0x1A00 to 0x1BFF are treated as mapping entries.
        /// </summary>
        private void DoPdoContent(ArrayList newPDOItems, LDictionary<uint, LList<SDOITEM>> sdoList, PDOUpload.UploadData data)
        {
			if (data.usIndex >= 0x1600 && data.usIndex < 0x1800 || data.usIndex >= 0x1A00 && data.usIndex < 0x1c00)
			{
				this.DoPdoContentInner(newPDOItems, sdoList, data);
			}
        }
        
        /// <summary>
        /// Adds the entry to the PDO whose index equals the record index. Indexes 0x1A00 and up set
        /// TX and the others RX, which overrides the type from DoSyncType. Records whose data is
        /// not exactly four bytes still set the type but add no entry.
        /// </summary>
        private void DoPdoContentInner(ArrayList newPDOItems, LDictionary<uint, LList<SDOITEM>> sdoList, PDOUpload.UploadData data)
        {
			foreach (PDOITEM newItem in newPDOItems)
			{
				if (newItem.uiIndex == data.usIndex)
				{
					if (data.usIndex >= 0x1A00 && data.usIndex < 0x1C00)
					{
						newItem.Type = PDOTYPE.TX;
					}
					else
					{
				 		newItem.Type = PDOTYPE.RX;
					}
					if (data.byData != null && 4 == data.byData.Length)
					{
						PDOITEMENTRY entry = new PDOITEMENTRY();
						// Byte 0 is the bit size, byte 1 the subindex and bytes 2 to 3 the index,
						// low byte first. Bytes 0x10, 0x01, 0x00, 0x70 give 0x7000:1 with 16 bits,
						// named Index_7000_1 if the description has no match.
						entry.uiIndex = (uint)data.byData[2] | (uint)data.byData[3]<<8;
						entry.usSubIndex = data.byData[1];
						entry.uiSize = data.byData[0];
						
                        FindEntryElements(sdoList, entry);
						
						if (string.IsNullOrEmpty(entry.sName))
						{
							entry.sName = "Index_" + entry.uiIndex.ToString("X") + "_" + entry.usSubIndex.ToString();
						}
							
						SetUnknownDataType(entry);
							
						newItem.Entry.Add(entry);
						newItem.iPdoEntryCount ++;
					}
				}
			}
		}
        /// <summary>
        /// Copies name and data type from the description entry with the same index and subindex.
        /// The last match wins, and without a match the entry is unchanged.
        /// </summary>
        private static void FindEntryElements(LDictionary<uint, LList<SDOITEM>> sdoList, PDOITEMENTRY entry)
        {
			if (sdoList != null)
			{
	         	var query = from LList<SDOITEM> sdoItems in sdoList.Values
	                        from SDOITEM sdoItem in (IEnumerable)sdoItems
	                        where sdoItem.uiIndex == entry.uiIndex && sdoItem.usSubIndex == entry.usSubIndex
	                        select sdoItem;
	            foreach (SDOITEM sdoItem in query)
	            {
	                entry.sName = sdoItem.sName;
	                entry.sDataType = sdoItem.sDataType;
	            }
			}
        }

        private void PreserveMapping(ArrayList newPDOItems)
        {
			var query = from PDOITEM newItem in newPDOItems
                        from PDOITEMENTRY entry in (IEnumerable)newItem.Entry
                        select entry;
			foreach (PDOITEMENTRY entry in query)
			{
				PreserveMappingInner(entry);
			}
        }
        
        /// <summary>
        /// For each old entry with the same index and subindex, copies its manual IEC addresses and
        /// mapping variables with Add, and its comments by key, where a later match overwrites an
        /// earlier one.
        /// </summary>
        private void PreserveMappingInner(PDOITEMENTRY entry)
        {
			var query = from PDOITEM pdoItem in (IEnumerable)_PDOItems
                        from PDOITEMENTRY oldEntry in (IEnumerable)pdoItem.Entry
                        where oldEntry.uiIndex == entry.uiIndex && oldEntry.usSubIndex == entry.usSubIndex
                        select oldEntry;
			foreach (PDOITEMENTRY oldEntry in query)
			{
				foreach(KeyValuePair<string, string> kvp in oldEntry._dictManualIecAddress)
				{
					entry._dictManualIecAddress.Add(kvp.Key, kvp.Value);
				}
				foreach(KeyValuePair<string, string> kvp in oldEntry._dictMappingVariable)
				{
					entry._dictMappingVariable.Add(kvp.Key, kvp.Value);
				}
				foreach(KeyValuePair<string, string> kvp in oldEntry._dictComments)
				{
					entry._dictComments[kvp.Key] = kvp.Value;
				}
			}
        }

		/// <summary>
		/// Only fills an empty data type. With SDO info it first asks the device. If no type is set
		/// when that call returns, the type follows the bit size: 1 to 7 gives BIT, 8/16/32/64 give
		/// BYTE/UINT/UDINT/ULINT, other multiples of 8 give a byte array (24 bits is ARRAY[0..2] OF
		/// BYTE), other sizes give BIT, and 0 leaves it empty.
		/// </summary>
		private void SetUnknownDataType(PDOITEMENTRY entry)
		{
			if (string.IsNullOrEmpty(entry.sDataType))
			{
				if (this.Editor.XmlHelper.HasSdoInfo())
				{
					if (GetDataTypeFromDevice(entry) && !string.IsNullOrEmpty(entry.sDataType))
						return;
				}
							
				switch (entry.uiSize)
				{
					case 0:
						break;
					case 1:
					case 2:
					case 3:
					case 4:
					case 5:
					case 6:
					case 7:
						entry.sDataType = "BIT";
						break;
					case 8:
						entry.sDataType = "BYTE";
						break;
					case 16:
						entry.sDataType = "UINT";
						break;
					case 32:
						entry.sDataType = "UDINT";
						break;
					case 64:
						entry.sDataType = "ULINT";
						break;
					default:
						if (0 == (entry.uiSize%8))
						{
							entry.sDataType = string.Format("ARRAY[0..{0}] OF BYTE", entry.uiSize/8-1); 
						}
						else
						{
							entry.sDataType = "BIT";
						}
						break;
				}
							
			}
		}

		/// <summary>
		/// Stores the entry in _entry and starts an entry-description request. It returns true when
		/// the request was started. The type is set later by MailboxServiceFinished.
		/// </summary>
		private bool GetDataTypeFromDevice(PDOITEMENTRY entry)
		{
			this._entry = entry;
    		if (OnlineServiceHelper.GetOnlineEntry(this.pdoUpload?.Services,
					 								(ushort)entry.Index, entry.SubIndex, 0,
					 								this.MailboxServiceFinished))
            {
                return true; 
            }
            return false; 
		}
		
		/// <summary>
		/// Target of the next mailbox answer. Each call to GetDataTypeFromDevice replaces it, so an
		/// answer fills whichever entry was stored last.
		/// </summary>
		private PDOITEMENTRY _entry;

		/// <summary>
		/// Ignores results that are not completed mailbox services or that got no answer. Only an
		/// SDO-info entry-description response sets the data type of _entry.
		/// </summary>
		private void MailboxServiceFinished(IAsyncResult result)
		{
		    if (!(result.AsyncState is IETCOnlineService res))
		        return;

		    if (!(res.Service is ETCMailboxRequestResponse mailbox))
                return;

            if (mailbox.byMailboxType == (byte)ETCServiceType.Unknown)// haven't got answer from device
                return; // overtime OR aborted !!!

			ETCStructCanOpenHeader coeHeader = new ETCStructCanOpenHeader(mailbox.abyData, 0);
			switch ((EtherCATCANOpenService)coeHeader.Service)
			{
				case EtherCATCANOpenService.SDOINFO_Res:
					ETCStructCanSdoInfoHeader header = new ETCStructCanSdoInfoHeader(mailbox.abyData, 2);
					switch (header.OpCode)
					{
						case ETC_SDO_INFO_REQUESTRESPONSE.SDO_INFO_GET_ENTRY_DESCRIPTION_RESPONSE:
							ETCStructCanSdoInfoEntryDescription desc = new ETCStructCanSdoInfoEntryDescription(mailbox.abyData, 6); 
							this._entry.sDataType = OnlineServiceHelper.GetDatatype(desc);
							break;
					}
					break;
			}
        }

        /// <summary>
        /// Returns null without a frame, or when the connector does not offer IConnector3.
        /// </summary>
        private IMetaObject GetHost()
        {
			if (this.ConnectorEditorFrame == null)
				return null;
			IDeviceObject host = (this.ConnectorEditorFrame.GetConnector(this.ConnectorId, false) as IConnector3)?.GetHost();
			return host?.MetaObject;
		}

		#region Selection and standard commands

		public void Mark(long nPosition, int nLength, object tag)
		{
		}

		public void UnmarkAll(object tag)
		{
		}

		public void Select(long nPosition, int nLength)
		{
		}

		/// <summary>
		/// Delete and cut are available when the delete-entry menu item is enabled, copy when the
		/// edit-entry item is, and paste when the insert item is. DoPDOStrip keeps these items
		/// current.
		/// </summary>
		public bool CanExecuteStandardCommand(Guid commandGuid)
		{
			if (commandGuid == GUID_EDITDELETE)
			{
				if (this.deletePDOPToolStripMenuItem.Enabled)
					return true;
			}
			if (commandGuid == GUID_EDITCOPY)
			{
				if (this.editPDOToolStripMenuItem.Enabled)
					return true;
			}
			if (commandGuid == GUID_EDITCUT)
			{
				if (this.deletePDOPToolStripMenuItem.Enabled)
					return true;
			}
			if (commandGuid == GUID_EDITPASTE)
			{
				if (this.insertPDOToolStripMenuItem.Enabled)
					return true;
			}
			return false;
		}

		public void ExecuteStandardCommand(Guid commandGuid)
		{
			if (commandGuid == GUID_EDITDELETE)
			{
				if (this.deletePDOPToolStripMenuItem.Enabled)
				{
					// With the PDO list focused, delete removes whole PDOs. Otherwise it removes
					// the selected entries of the current PDO.
					if (this._lvPDOList.Focused)
					{
						this.DeletePDO();
					}
					else
					{
						this.DeletePDOEntries(true);
					}
					
				}
			}
			if (commandGuid == GUID_EDITCOPY)
			{
				if (this.editPDOToolStripMenuItem.Enabled)
					copyToolStripMenuItem_Click(this, null);
			}
			if (commandGuid == GUID_EDITCUT)
			{
				if (this.deletePDOPToolStripMenuItem.Enabled)
					cutToolStripMenuItem_Click(this, null);
			}
			if (commandGuid == GUID_EDITPASTE)
			{
				if (this.insertPDOToolStripMenuItem.Enabled)
					pasteToolStripMenuItem_Click(this, null);
			}
		}
		
		public void GetSelection(out long lPosition, out short sOffset, out int nLength)
		{
			lPosition = 0;
			sOffset = 0;
			nLength = 0;
		}
		#endregion
		
		/// <summary>
		/// Puts the selected entries of the current PDO on the clipboard together with the PDO
		/// direction, which paste checks. Subindexes are stored as bytes.
		/// </summary>
		private void CopyToClipboard()
		{
			PDOITEM pdoItem = this.GetCurrentPDO();
			if (pdoItem != null)
			{
				PDOClipboard clipboard = new PDOClipboard(pdoItem.Type);
				LList<PDOITEMENTRY> liContent = GetSelectedPdoContent(pdoItem, /*reverse*/ false);
				foreach (PDOITEMENTRY item in liContent)
				{
					clipboard.AddEntry(item.uiIndex, (byte)item.usSubIndex, item.uiSize, item.sName, item.sDataType);
				}
				clipboard.CopyToClipboard();
			}
		}
		
		/// <summary>
		/// Copies first, then deletes the same entries without a confirmation.
		/// </summary>
		void cutToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			CopyToClipboard();
			this.DeletePDOEntries(false);
		}
		
		void copyToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			CopyToClipboard();
		}
		
		/// <summary>
		/// Inserts clipboard entries into the current PDO at the last selected entry row, keeping
		/// their order. Any exception ends the paste without a message.
		/// </summary>
		void pasteToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			try
			{
				PDOClipboard data = PDOClipboard.GetFromClipboard();
				if (data == null)
					return;
				LList<PDOITEMENTRY> liPdo = new LList<PDOITEMENTRY>();
				foreach (PDOEntryClipboard item in data.liData)
				{
					PDOITEMENTRY pdoItem = new PDOITEMENTRY();
					pdoItem.sDataType = item.stDataType;
					pdoItem.uiIndex = item.uiIndex;
					pdoItem.usSubIndex = item.bySubIndex;
					pdoItem.sName = item.stName;
					pdoItem.uiSize = item.uiBitSize;
					liPdo.Add(pdoItem);
				}
				PDOITEM ob = this.GetCurrentPDO();
				if (ob == null)
					return;
				if (ob.bFixed == true)
				{
					APEnvironment.MessageService.Error(Strings.PDO_Fixed, "PDO_Fixed");
					return;
				}
				// Entries are pasted only into a PDO of the same direction and only when an entry
				// row is selected. Otherwise the paste does nothing.
				if (data.pdoType != ob.Type || this._lvPDOContent.SelectedItems.Count == 0)
					return;
				int iSelected = 0;
				foreach (ListViewItem lvi in this._lvPDOContent.SelectedItems)
				{
					iSelected = lvi.Index;
				}
				for (int i = 0; i < liPdo.Count; i ++)
				{
					ob.iPdoEntryCount += 1;
					ob.Entry.Insert(iSelected + i, liPdo[i]);
				}
				IConnector connector = this.ConnectorEditorFrame.GetConnector(this.ConnectorId, true);
				if (connector != null)
				{
					this._loadsave.EditPDOItem(this._PDOItems, ob, connector);
				}
				this._bReload = false;
				
				this.ShowPDOList();
				this.ShowPDOAssignment();
				this.ShowPDOContent();
				this.UpdateSize();
			}
			catch
			{
			}
		}
	}

    
}
