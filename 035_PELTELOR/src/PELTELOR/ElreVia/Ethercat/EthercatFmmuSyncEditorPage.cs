/*
 * Shows and edits the FMMU and sync manager entries of one EtherCAT device connector in two list
 * views, each with add, edit and delete buttons plus Return and Delete key shortcuts. The editor
 * frame and ConnectorId select the connector, and Reload fills both lists in device order, so a
 * row's index is also the entry's position on the device. FMMU changes go through the FMMU helper
 * class. Sync managers are written here as numbered host parameters, with a count kept in the
 * parameter at the base id. A parameter change in the frame sets a flag, and the lists are rebuilt
 * the next time the page is shown.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Drawing;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using DisplayMode = PELTELOR.ElreVia.Core.LanguageModel.DisplayMode;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.ObjectsWin;
using PELTELOR.ElreVia.Core.Undo;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceIdentification;
using PELTELOR.ElreVia.MessageService;
using PELTELOR.ElreVia.Core.OnlineHelp;


namespace PELTELOR.ElreVia.Ethercat
{
	/// <summary>
	/// Editor page holding the two lists. Every change is applied to the connector first, and the
	/// list row is added, replaced or removed only after that succeeds, which keeps row indexes
	/// matching device positions.
	/// </summary>
	[AssociatedOnlineHelpTopicAttribute("core_EtherCAT_Configuration_Editor.chm::/_ecat_edt_slave_fmmu_sync.htm")]
	[AssociatedOnlineHelpTopicAttribute("core_EtherCAT_Configuration_Editor.chm::/FMMU_Sync.htm")]
	[AssociatedOnlineHelpTopicAttribute("ELREVIA.chm::/FMMU_Sync.htm")]
	[AssociatedOnlineHelpTopicAttribute("core.DeviceEditorEtherCat.Editor.chm::/FMMU_Sync.htm")]
	public class EthercatFmmuSyncEditorPage : UserControl, IEditorPage, IEditorPageAppearance3, IEditorPageAppearance2, IEditorPageAppearance, IVisibleEditor
	{
		/// <summary>
		/// Backing value for IsHidden; the setter also uses it to decide when a pending reload
		/// runs.
		/// </summary>
		bool    _isHidden;
		/// <summary>
		/// True while the page is in online mode; IsOnline makes both lists read-only while it is
		/// set.
		/// </summary>
		protected bool _bIsOnline;
		/// <summary>
		/// Starts true so the first time the page is shown it loads from the device; it is set
		/// again whenever the frame reports a parameter change.
		/// </summary>
		bool _bReload = true;

		/// <summary>
		/// Frame that supplies the connector; it is also cast to IParameterSetEditorFrame to
		/// subscribe to parameter changes.
		/// </summary>
		IConnectorEditorFrame _ParentFrame;
		 
		#region designer stuff
		private PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox groupBox1;
		private PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox groupBox2;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.ColumnHeader columnHeader3;
		private System.Windows.Forms.ColumnHeader columnHeader6;
		private System.Windows.Forms.ColumnHeader columnHeader7;
		private System.Windows.Forms.ColumnHeader columnHeader8;
		private System.Windows.Forms.ColumnHeader columnHeader9;
		private System.Windows.Forms.ColumnHeader columnHeader10;
		private System.Windows.Forms.ColumnHeader columnHeader12;
		private System.Windows.Forms.ColumnHeader columnHeader14;
		private EthercatProcessDataSimplePage.MultiCheckedListView _listFMMU;
		private System.Windows.Forms.ColumnHeader columnHeader11;
		private SplitContainer splitContainer1;
		private ToolStrip _toolStripFMMU;
		private ToolStripButton _btnAddFMMU;
		private ToolStripButton _btnEditFMMU;
		private ToolStripButton _btnDeleteFMMU;
		private ToolStrip _toolStripSync;
		private ToolStripButton _btnAddSync;
		private ToolStripButton _btnEditSync;
		private ToolStripButton _btnDeleteSync;
		private EthercatProcessDataSimplePage.MultiCheckedListView _listSync;


        
        #endregion designer stuff

        /// <summary> 
        /// Constructor of the page
        /// </summary>
        public EthercatFmmuSyncEditorPage()
        {
             
			// The renderers are assigned after InitializeComponent because the two tool strips are
			// created there.
			InitializeComponent();
            _toolStripFMMU.Renderer = new ProfessionalToolStripRenderer();
            _toolStripSync.Renderer = new ProfessionalToolStripRenderer();
         }

        #region IEditorPage Members

		public System.Windows.Forms.Control Control
		{
			// The page is its own control, so the frame hosts this instance directly.
			get { return this; }
		}

		#region Windows Form Designer generated code
		/// <summary> 
		/// Design unterstützt das Design unterstützungsmethode. Der Inhalt dieser Methode darf nicht 
		/// mit dem Code-Editor ändern.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EthercatFmmuSyncEditorPage));
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.groupBox1 = new ElreVia.Controls.Controls.ExpandableGroupBox();
            this._toolStripFMMU = new System.Windows.Forms.ToolStrip();
            this._btnAddFMMU = new System.Windows.Forms.ToolStripButton();
            this._btnEditFMMU = new System.Windows.Forms.ToolStripButton();
            this._btnDeleteFMMU = new System.Windows.Forms.ToolStripButton();
            this._listFMMU = new EthercatProcessDataSimplePage.MultiCheckedListView();
            this.columnHeader6 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader7 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader8 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader9 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader10 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader12 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader14 = new System.Windows.Forms.ColumnHeader();
            this.groupBox2 = new ElreVia.Controls.Controls.ExpandableGroupBox();
            this._toolStripSync = new System.Windows.Forms.ToolStrip();
            this._btnAddSync = new System.Windows.Forms.ToolStripButton();
            this._btnEditSync = new System.Windows.Forms.ToolStripButton();
            this._btnDeleteSync = new System.Windows.Forms.ToolStripButton();
            this._listSync = new EthercatProcessDataSimplePage.MultiCheckedListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader11 = new System.Windows.Forms.ColumnHeader();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this._toolStripFMMU.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this._toolStripSync.SuspendLayout();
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
            this.splitContainer1.Panel1.Controls.Add(this.groupBox1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.groupBox2);
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.BackColor = System.Drawing.Color.Transparent;
            this.groupBox1.Controls.Add(this._toolStripFMMU);
            this.groupBox1.Controls.Add(this._listFMMU);
            this.groupBox1.ExpandedHeight = 230;
            this.groupBox1.HeaderTooltip = null;
            this.groupBox1.Name = "groupBox1";
            // 
            // _toolStripFMMU
            // 
            resources.ApplyResources(this._toolStripFMMU, "_toolStripFMMU");
            this._toolStripFMMU.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this._toolStripFMMU.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._btnAddFMMU,
            this._btnEditFMMU,
            this._btnDeleteFMMU});
            this._toolStripFMMU.Name = "_toolStripFMMU";
            this._toolStripFMMU.TabStop = true;
            // 
            // _btnAddFMMU
            // 
            this._btnAddFMMU.Image = global::PELTELOR.ElreVia.Ethercat.Strings.Add;
            this._btnAddFMMU.Name = "_btnAddFMMU";
            resources.ApplyResources(this._btnAddFMMU, "_btnAddFMMU");
            this._btnAddFMMU.Click += new System.EventHandler(this._btnAddFMMU_Click);
            // 
            // _btnEditFMMU
            // 
            resources.ApplyResources(this._btnEditFMMU, "_btnEditFMMU");
            this._btnEditFMMU.Name = "_btnEditFMMU";
            this._btnEditFMMU.Click += new System.EventHandler(this._btnEditFMMU_Click);
            // 
            // _btnDeleteFMMU
            // 
            resources.ApplyResources(this._btnDeleteFMMU, "_btnDeleteFMMU");
            this._btnDeleteFMMU.Name = "_btnDeleteFMMU";
            this._btnDeleteFMMU.Click += new System.EventHandler(this._btnDeleteFMMU_Click);
            // 
            // _listFMMU
            // 
            resources.ApplyResources(this._listFMMU, "_listFMMU");
            this._listFMMU.CheckOnClick = false;
            this._listFMMU.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader6,
            this.columnHeader7,
            this.columnHeader8,
            this.columnHeader9,
            this.columnHeader10,
            this.columnHeader12,
            this.columnHeader14});
            this._listFMMU.FullRowSelect = true;
            this._listFMMU.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._listFMMU.MultiSelect = false;
            this._listFMMU.Name = "_listFMMU";
            this._listFMMU.ReadOnly = false;
            this._listFMMU.UseCompatibleStateImageBehavior = false;
            this._listFMMU.View = System.Windows.Forms.View.Details;
            this._listFMMU.SelectedIndexChanged += new System.EventHandler(this._listFMMU_SelectedIndexChanged);
            this._listFMMU.DoubleClick += new System.EventHandler(this._btnEditFMMU_Click);
            this._listFMMU.KeyDown += new System.Windows.Forms.KeyEventHandler(this._listFMMU_KeyDown);
            // 
            // columnHeader6
            // 
            resources.ApplyResources(this.columnHeader6, "columnHeader6");
            // 
            // columnHeader7
            // 
            resources.ApplyResources(this.columnHeader7, "columnHeader7");
            // 
            // columnHeader8
            // 
            resources.ApplyResources(this.columnHeader8, "columnHeader8");
            // 
            // columnHeader9
            // 
            resources.ApplyResources(this.columnHeader9, "columnHeader9");
            // 
            // columnHeader10
            // 
            resources.ApplyResources(this.columnHeader10, "columnHeader10");
            // 
            // columnHeader12
            // 
            resources.ApplyResources(this.columnHeader12, "columnHeader12");
            // 
            // columnHeader14
            // 
            resources.ApplyResources(this.columnHeader14, "columnHeader14");
            // 
            // groupBox2
            // 
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.BackColor = System.Drawing.Color.Transparent;
            this.groupBox2.Controls.Add(this._toolStripSync);
            this.groupBox2.Controls.Add(this._listSync);
            this.groupBox2.ExpandedHeight = 190;
            this.groupBox2.HeaderTooltip = null;
            this.groupBox2.Name = "groupBox2";
            // 
            // _toolStripSync
            // 
            resources.ApplyResources(this._toolStripSync, "_toolStripSync");
            this._toolStripSync.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this._toolStripSync.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._btnAddSync,
            this._btnEditSync,
            this._btnDeleteSync});
            this._toolStripSync.Name = "_toolStripSync";
            this._toolStripSync.TabStop = true;
            // 
            // _btnAddSync
            // 
            this._btnAddSync.Image = global::PELTELOR.ElreVia.Ethercat.Strings.Add;
            this._btnAddSync.Name = "_btnAddSync";
            resources.ApplyResources(this._btnAddSync, "_btnAddSync");
            this._btnAddSync.Click += new System.EventHandler(this._btnAddSync_Click);
            // 
            // _btnEditSync
            // 
            resources.ApplyResources(this._btnEditSync, "_btnEditSync");
            this._btnEditSync.Name = "_btnEditSync";
            this._btnEditSync.Click += new System.EventHandler(this._btnEditSync_Click);
            // 
            // _btnDeleteSync
            // 
            resources.ApplyResources(this._btnDeleteSync, "_btnDeleteSync");
            this._btnDeleteSync.Name = "_btnDeleteSync";
            this._btnDeleteSync.Click += new System.EventHandler(this._btnDeleteSync_Click);
            // 
            // _listSync
            // 
            resources.ApplyResources(this._listSync, "_listSync");
            this._listSync.CheckOnClick = false;
            this._listSync.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3,
            this.columnHeader11});
            this._listSync.FullRowSelect = true;
            this._listSync.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._listSync.MultiSelect = false;
            this._listSync.Name = "_listSync";
            this._listSync.ReadOnly = false;
            this._listSync.UseCompatibleStateImageBehavior = false;
            this._listSync.View = System.Windows.Forms.View.Details;
            this._listSync.SelectedIndexChanged += new System.EventHandler(this._listSync_SelectedIndexChanged);
            this._listSync.DoubleClick += new System.EventHandler(this._btnEditSync_Click);
            this._listSync.KeyDown += new System.Windows.Forms.KeyEventHandler(this._listSync_KeyDown);
            // 
            // columnHeader1
            // 
            resources.ApplyResources(this.columnHeader1, "columnHeader1");
            // 
            // columnHeader2
            // 
            resources.ApplyResources(this.columnHeader2, "columnHeader2");
            // 
            // columnHeader3
            // 
            resources.ApplyResources(this.columnHeader3, "columnHeader3");
            // 
            // columnHeader11
            // 
            resources.ApplyResources(this.columnHeader11, "columnHeader11");
            // 
            // EthercatFmmuSyncEditorPage
            // 
            this.Controls.Add(this.splitContainer1);
            this.Name = "EthercatFmmuSyncEditorPage";
            resources.ApplyResources(this, "$this");
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this._toolStripFMMU.ResumeLayout(false);
            this._toolStripFMMU.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this._toolStripSync.ResumeLayout(false);
            this._toolStripSync.PerformLayout();
            this.ResumeLayout(false);

		}
		#endregion

		public System.Drawing.Icon Icon
		{
			// No icon is supplied for this page.
			get { return null; }
		}

		public string PageName
		{
			// The tab caption comes from the localized string resources.
			get { return Strings.EtherCATFMMUSyncPageName; }
		}

        /// <summary>
        /// Rebuilds both lists from the connector. Sync managers are loaded first, then FMMUs, and
        /// each list is cleared first so rows are never duplicated.
        /// </summary>
        public void Reload()
        {
            _listSync.Items.Clear();
            _listFMMU.Items.Clear();
           
            // Every call that only reads passes false as the second GetConnector argument, and
            // every call that changes the device passes true.
            foreach (ETCStructSyncChannel sync in SyncManager.GetSyncManagersFromDevice(ConnectorEditorFrame.GetConnector(ConnectorId, false)))
            {
                AddSynctoList(sync);
            }

            foreach (ETCStructMMUChannel mmu in FMMU.GetFMMUsFromDevice(ConnectorEditorFrame.GetConnector(ConnectorId, false)))
            {
                AddFMMUtoList(mmu);
            }
            
        }
        #endregion

        
        #region Commands

        /// <summary>
        /// Deletes the single selected FMMU at its row index on the device, then removes the row.
        /// Nothing happens when no row is selected or when no connector is returned.
        /// </summary>
        private void _btnDeleteFMMU_Click(object sender, EventArgs e)
        {
            if (_listFMMU.SelectedItems.Count == 1)
            {
                int pos = _listFMMU.SelectedItems[0].Index;

                IConnector con = ConnectorEditorFrame.GetConnector(ConnectorId, true);
                if (con != null)
                {
                    FMMU.DeleteFMMUFromDevice(pos, con);
                    // The row is removed only after the device call, so the remaining rows keep
                    // their device positions.
                    _listFMMU.Items.Remove(_listFMMU.SelectedItems[0]);
                }
            }
        }

        /// <summary>
        /// Deletes the single selected sync manager by its row index and then removes the row.
        /// DeleteSyncManagerFromDevice may renumber the remaining parameters, but their order is
        /// kept, so the list needs no reload.
        /// </summary>
        private void _btnDeleteSync_Click(object sender, EventArgs e)
        {
            if (_listSync.SelectedItems.Count == 1)
            {
                int pos = _listSync.SelectedItems[0].Index;

                IConnector con = ConnectorEditorFrame.GetConnector(ConnectorId, true);
                if (con != null)
                {
                    //modify parameters
                    DeleteSyncManagerFromDevice(pos, con);
                    _listSync.Items.Remove(_listSync.SelectedItems[0]);
                }
            }
        }

        /// <summary>
        /// Selection changes need no handling; the button handlers check the selection themselves.
        /// </summary>
        private void _listFMMU_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        private void _listSync_SelectedIndexChanged(object sender, EventArgs e)
        {

        }
        #endregion

		/// <summary>
		/// Frame through which the connector is looked up. Assigning a non-null frame stores it and
		/// subscribes to its ParameterChanged event. Assigning null while a frame is set removes
		/// the handler but leaves _ParentFrame unchanged.
		/// </summary>
		public IConnectorEditorFrame ConnectorEditorFrame
		{
			get
			{
				return _ParentFrame;
			}
			set
			{
				if (value == null && _ParentFrame != null)
				{
                    ((IParameterSetEditorFrame)_ParentFrame).ParameterChanged -= new ParameterChangedEventHandler(_ehParameterChanged);
				}
                else
                {
                    _ParentFrame = value;
                    if (_ParentFrame != null)
                    {
                        ((IParameterSetEditorFrame)_ParentFrame).ParameterChanged += new ParameterChangedEventHandler(_ehParameterChanged);
                    }
                }
			}
		}

        /// <summary>
        /// Only marks the lists as out of date; the actual Reload waits until IsHidden is next set
        /// to false.
        /// </summary>
        void _ehParameterChanged(object sender, ParameterChangedEventArgs e)
        {
            _bReload = true;            
        }

		/// <summary>
		/// Id passed to the frame's GetConnector to find the edited connector.
		/// </summary>
		public int ConnectorId { get; set; }

        #region FMMU Handling

        /// <summary>
        /// Turns one FMMU into the seven column texts in column order. Addresses are shown in hex
        /// and lengths and bit numbers in decimal. The last column holds access letters: bit 1 of
        /// byAccess adds R, bit 2 adds W, and any nonzero dwFlags adds E. For example, byAccess 3
        /// with dwFlags 1 gives "RWE", and byAccess 0 with dwFlags 0 gives an empty cell.
        /// </summary>
        private string[] BuildFMMUString(ETCStructMMUChannel mmu)
        {
                      
            IConverterToIEC hexConverter = (IConverterToIEC)APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Hexadecimal);
            IConverterToIEC decConverter = (IConverterToIEC)APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Decimal);

            string access = "";
            if ((mmu.byAccess & 1) != 0) access += "R";
            if ((mmu.byAccess & 2) != 0) access += "W";
            if (mmu.dwFlags > 0) access += "E";
            
            return new string[] {
                hexConverter.GetInteger(mmu.dwGlobStartAdr, TypeClass.DWord),
                decConverter.GetInteger(mmu.uiLength, TypeClass.UInt),
                decConverter.GetInteger(mmu.byStartBit, TypeClass.Byte),
                decConverter.GetInteger(mmu.byEndBit, TypeClass.Byte),
                hexConverter.GetInteger(mmu.uiPhysStartAdr, TypeClass.UInt),
                decConverter.GetInteger(mmu.byLogicalStartBit, TypeClass.Byte),
                access
            };
        }

        private void AddFMMUtoList(ETCStructMMUChannel mmu)
        {
            _listFMMU.Items.Add(new ListViewItem(BuildFMMUString(mmu)));
        }

        /// <summary>
        /// Replaces the row at pos with freshly built texts, keeping it at the same index so it
        /// still lines up with the device.
        /// </summary>
        private void EditFMMUinList(ETCStructMMUChannel mmu, int pos)
        {
            _listFMMU.Items[pos].Remove();
            _listFMMU.Items.Insert(pos, new ListViewItem(BuildFMMUString(mmu)));
        }

        /// <summary>
        /// Reads the FMMU at pos straight from the device rather than from the row texts. A default
        /// struct is returned only when pos exceeds the row count.
        /// </summary>
        private ETCStructMMUChannel GetFMMU(int pos)
        {
            if (_listFMMU.Items.Count >= pos)
            {
                return FMMU.GetFMMUsFromDevice(ConnectorEditorFrame.GetConnector(ConnectorId, false))[pos];  
            }
            return new ETCStructMMUChannel();
        }

        /// <summary>
        /// Opens the FMMU dialog on an empty struct. On OK it adds the result to the device, and
        /// the row is appended only if FMMU.AddFMMUToDevice reports success, so a refused entry
        /// leaves the list unchanged.
        /// </summary>
        private void _btnAddFMMU_Click(object sender, EventArgs e)
        {
            ETCStructMMUChannel mmu = new ETCStructMMUChannel();

            FormFMMU frmFMMU = new FormFMMU();
            frmFMMU.SetFMMU(mmu);

            if (frmFMMU.ShowDialog(this) == DialogResult.OK)
            {
                mmu = frmFMMU.GetFMMU();
                IConnector con = ConnectorEditorFrame.GetConnector(ConnectorId, true);
                if ((con != null) && FMMU.AddFMMUToDevice(mmu, con))
                {
                    AddFMMUtoList(mmu);
                }
            }
        }

        /// <summary>
        /// Also handles a double-click on the FMMU list. It loads the selected FMMU from the
        /// device, lets the dialog edit it, and on OK writes it back at the same index and replaces
        /// only that row.
        /// </summary>
        private void _btnEditFMMU_Click(object sender, EventArgs e)
        {
            if (_listFMMU.SelectedItems.Count == 1)
            {
                ETCStructMMUChannel mmu = GetFMMU(_listFMMU.SelectedItems[0].Index);

                FormFMMU frmFMMU = new FormFMMU();
                frmFMMU.SetFMMU(mmu);
                if (frmFMMU.ShowDialog(this) == DialogResult.OK)
                {
                    mmu = frmFMMU.GetFMMU();
                    // The index is read again after the modal dialog closes, and that value is
                    // used both for the device and for the row.
                    int pos = _listFMMU.SelectedItems[0].Index;
                    IConnector con = ConnectorEditorFrame.GetConnector(ConnectorId, true);
                    if (con != null && FMMU.EditFMMUInDevice(mmu, pos, con))
                    {
                        EditFMMUinList(mmu, pos);
                    }
                }
            }
        }
        
        /// <summary>
        /// Return edits and Delete removes the single selected FMMU, matching the toolbar buttons;
        /// other keys are ignored.
        /// </summary>
        private void _listFMMU_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Return:
                    {
                        if (_listFMMU.SelectedItems.Count == 1)
                            _btnEditFMMU_Click(sender, e);
                        break;
                    }
                case Keys.Delete:
                    {
                        if (_listFMMU.SelectedItems.Count == 1)
                            _btnDeleteFMMU_Click(sender, e);
                        break;
                    }
                default:
                    break;
             }            
        }

        #endregion

        #region Syncmanager Handling

        /// <summary>
        /// Appends a sync manager as a new host parameter of type localTypes:TSyncMgr in the
        /// "SyncManager" section. The count read from the device decides the new id, base plus
        /// count plus one. For example, with 2 existing entries the new one gets base + 3 and the
        /// count becomes 3. At 16 (0x10) entries or with no connector it returns false and nothing
        /// is added.
        /// </summary>
        private bool AddSyncManagerToDevice(ETCStructSyncChannel sync, IConnector con)
        {
            if (con == null) return false;

            int nSyncNumber = SyncManager.GetNumberofSyncManagers(con);
            if (nSyncNumber >= 0x10) return false;

            IConverterToIEC hexConverter = (IConverterToIEC)APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Hexadecimal);
            IConverterToIEC decConverter = (IConverterToIEC)APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Decimal);

            IParameterSection2 pS = null;
            IParameterSet2 ps = null;
            IStringTable table = null;
            try
            {
                // Any exception while reading the parameter set or its string table is only
                // traced, and the method carries on.
                ps = (IParameterSet2)con.HostParameterSet;
                table = ps.StringTable;
            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.Message);
            }
            pS = SectionHelper.GetOrCreateSection(ps, null, "SyncManager");

            if (pS != null)
            {
                // The parameter gets an empty display name and the fixed name "Sync", both created
                // in the set's string table.
                IStringRef dispName = table.CreateStringRef("", "", "");
                IStringRef sendName = table.CreateStringRef("", "", "Sync");

                uint param = ETCConstants.ETC_SYNCMANPARAADR + (uint)nSyncNumber + 1;
                IParameter syncpara = ps.AddParameter(param, sendName, dispName, AccessRight.Read, AccessRight.Read, 
                    ChannelType.None, "localTypes:TSyncMgr", pS);
                if (syncpara != null)
                {
                    // Sub-element values are stored as text from the IEC converters: the physical
                    // address and type flags in hex, the rest in decimal.
                    syncpara.SubElements[ETCConstants.ETC_PARAMETER_SYNC_PHYSADDR].Value = hexConverter.GetInteger(sync.uiPhysStartAdr, TypeClass.UInt);
                    syncpara.SubElements[ETCConstants.ETC_PARAMETER_SYNC_LENGTH].Value = decConverter.GetInteger(sync.uiLength, TypeClass.UInt);
                    syncpara.SubElements[ETCConstants.ETC_PARAMETER_SYNC_FLAGTYPE].Value = hexConverter.GetInteger(sync.byFlagTypeDir, TypeClass.Byte);
                    syncpara.SubElements[ETCConstants.ETC_PARAMETER_SYNC_FLAGEVENT].Value = decConverter.GetInteger(sync.byFlagEvent, TypeClass.Byte);
                    syncpara.SubElements[ETCConstants.ETC_PARAMETER_SYNC_FLAGCTRL].Value = decConverter.GetInteger(sync.byFlagCtrl, TypeClass.Byte);
                    syncpara.SubElements[ETCConstants.ETC_PARAMETER_SYNC_TYPE].Value = decConverter.GetInteger(sync.byType, TypeClass.Byte);
                    // The virtual and OP-only fields are written only when the parameter type has
                    // those sub-elements.
                    if (syncpara.SubElements.Contains(ETCConstants.ETC_PARAMETER_SYNC_VIRTUAL))
                        syncpara.SubElements[ETCConstants.ETC_PARAMETER_SYNC_VIRTUAL].Value = decConverter.GetInteger(sync.byVirtual, TypeClass.Byte);
                    if (syncpara.SubElements.Contains(ETCConstants.ETC_PARAMETER_SYNC_OPONLY))
                       syncpara.SubElements[ETCConstants.ETC_PARAMETER_SYNC_OPONLY].Value = decConverter.GetInteger(sync.byOpOnly, TypeClass.Byte);
                }
            }

            // The base parameter holds the number of sync managers, and it is raised only after
            // the new entry has been written.
            con.HostParameterSet.GetParameter(ETCConstants.ETC_SYNCMANPARAADR).Value = (nSyncNumber + 1).ToString();

            return true;
        }

        /// <summary>
        /// Overwrites the sub-elements of the existing parameter at base + nPos + 1 with the values
        /// from the dialog. It returns false, after a debug assertion, if nPos is beyond the device
        /// count or that parameter does not exist. An exception while writing is only traced, and
        /// the method still returns true, so the row is still redrawn.
        /// </summary>
        private bool EditSyncManagerInDevice(ETCStructSyncChannel sync, int nPos, IConnector con)
        {
            if (con == null) return false;
            if (SyncManager.GetNumberofSyncManagers(con) < nPos)
            {
                Debug.Assert(false);
                return false;
            }

            if (!con.HostParameterSet.Contains(ETCConstants.ETC_SYNCMANPARAADR + (uint)nPos + 1))
            {
                Debug.Assert(false);
                return false;
            }
            IConverterToIEC hexConverter = (IConverterToIEC)APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Hexadecimal);
            IConverterToIEC decConverter = (IConverterToIEC)APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Decimal);

            IParameter syncpara = con.HostParameterSet.GetParameter(ETCConstants.ETC_SYNCMANPARAADR + (uint)nPos + 1);

            try
            {
                syncpara.SubElements[ETCConstants.ETC_PARAMETER_SYNC_PHYSADDR].Value = hexConverter.GetInteger(sync.uiPhysStartAdr, TypeClass.UInt);
                syncpara.SubElements[ETCConstants.ETC_PARAMETER_SYNC_LENGTH].Value = decConverter.GetInteger(sync.uiLength, TypeClass.UInt);
                syncpara.SubElements[ETCConstants.ETC_PARAMETER_SYNC_FLAGTYPE].Value = hexConverter.GetInteger(sync.byFlagTypeDir, TypeClass.Byte);
                syncpara.SubElements[ETCConstants.ETC_PARAMETER_SYNC_FLAGEVENT].Value = decConverter.GetInteger(sync.byFlagEvent, TypeClass.Byte);
                syncpara.SubElements[ETCConstants.ETC_PARAMETER_SYNC_FLAGCTRL].Value = decConverter.GetInteger(sync.byFlagCtrl, TypeClass.Byte);
                syncpara.SubElements[ETCConstants.ETC_PARAMETER_SYNC_TYPE].Value = decConverter.GetInteger(sync.byType, TypeClass.Byte);
                if (syncpara.SubElements.Contains(ETCConstants.ETC_PARAMETER_SYNC_VIRTUAL))
                    syncpara.SubElements[ETCConstants.ETC_PARAMETER_SYNC_VIRTUAL].Value = decConverter.GetInteger(sync.byVirtual, TypeClass.Byte);
                if (syncpara.SubElements.Contains(ETCConstants.ETC_PARAMETER_SYNC_OPONLY))
                    syncpara.SubElements[ETCConstants.ETC_PARAMETER_SYNC_OPONLY].Value = decConverter.GetInteger(sync.byOpOnly, TypeClass.Byte);
            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.Message);
            }
            return true;
        }

        /// <summary>
        /// Removes the sync manager at nPos and keeps the remaining ids contiguous. If it is the
        /// last entry, only its parameter is removed and the count in the base parameter goes down
        /// by one. Otherwise all entries are copied, every parameter is removed, the count is reset
        /// to 0, and all entries except nPos are added back in order.
        /// </summary>
        private void DeleteSyncManagerFromDevice(int nPos, IConnector con)
        {
            if (con == null) return;

            int nSyncNumber = SyncManager.GetNumberofSyncManagers(con);

            if (nSyncNumber == (nPos + 1))
            {
                con.HostParameterSet.RemoveParameter(ETCConstants.ETC_SYNCMANPARAADR + (uint)nPos + 1);

                int currPosition; 
                // If the count text does not parse, TryParse leaves 0, and the count is then set
                // to -1.
                int.TryParse(con.HostParameterSet.GetParameter(ETCConstants.ETC_SYNCMANPARAADR).Value, out currPosition);

                con.HostParameterSet.GetParameter(ETCConstants.ETC_SYNCMANPARAADR).Value = (currPosition -1).ToString();
            }
            else
            {
                // The copy must be taken before any removal, because the loop below deletes every
                // entry the re-adds depend on.
                ETCStructSyncChannel[] syncmans = SyncManager.GetSyncManagersFromDevice(con);

                for (uint i = 0; i < nSyncNumber; i++)
                {
                    con.HostParameterSet.RemoveParameter(ETCConstants.ETC_SYNCMANPARAADR + i + 1);
                }

                con.HostParameterSet.GetParameter(ETCConstants.ETC_SYNCMANPARAADR).Value = 0.ToString();

                // Each AddSyncManagerToDevice call assigns the next id and raises the count. For
                // example, deleting position 0 of 3 re-adds the old entries 1 and 2 as base + 1
                // and base + 2 and leaves the count at 2.
                for (int i = 0; i < nSyncNumber; i++)
                {
                    if (i != nPos)
                        AddSyncManagerToDevice(syncmans[i], con);
                }

            }
        }

        /// <summary>
        /// Builds the four sync list columns: address in hex, length in decimal, a flags column,
        /// and a usage name chosen from byType. Type values other than 0 to 3, 10 and 11 show the
        /// unknown name.
        /// </summary>
        private string[] BuildSyncString(ETCStructSyncChannel sync)
        {
            IConverterToIEC hexConverter = (IConverterToIEC)APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Hexadecimal);
            IConverterToIEC decConverter = (IConverterToIEC)APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Decimal);

            string use = "";
            switch (sync.byType)
            {
                case 10:
                    use = Strings.DynamicInput_Name;
                    break;
                case 11:
                    use = Strings.DynamicOutput_Name;
                    break;
                case 3:
                    use = Strings.MbxOut_Name;
                    break;
                case 2:
                    use = Strings.MbxIn_Name;
                    break;
                case 1:
                    use = Strings.Output_Name;
                    break;
                case 0:
                    use = Strings.Input_Name;
                    break;
                default:
                    use = Strings.Unknown_Name;
                    break;
            }

            // The flags cell is the hex form of byFlagTypeDir, with 0x10000 added when byFlagCtrl
            // is nonzero, followed by letters in parentheses. Bit 0x02 gives 1, otherwise 3. Bit
            // 0x04 gives W, otherwise R. Bit 0x10 adds F, bit 0x20 adds P, and a nonzero
            // byFlagCtrl adds E. For example, byFlagTypeDir 0x26 with byFlagCtrl 1 shows the hex
            // of 0x10026 followed by "(1WPE)".
            string size;
            ulong erg;
            erg = sync.byFlagTypeDir;
            if (sync.byFlagCtrl != 0) erg |= 0x10000;
            size = hexConverter.GetInteger(erg, TypeClass.UDInt);
            size += " (";
            if ((sync.byFlagTypeDir & 0x02) != 0)
            {
                size += "1";
            }
            else
            {
                size += "3";
            }
            if ((sync.byFlagTypeDir & 0x04) != 0)
            {
                size += "W";
            }
            else
            {
                size += "R";
            }
            if ((sync.byFlagTypeDir & 0x10) != 0)
            {
                size += "F";
            }
            if ((sync.byFlagTypeDir & 0x20) != 0)
                size += "P";
            if (sync.byFlagCtrl != 0)
            {
                size += "E";
            }
            size += ")";

            return new string[] {
                hexConverter.GetInteger(sync.uiPhysStartAdr, TypeClass.UInt),
                decConverter.GetInteger(sync.uiLength, TypeClass.UInt),
                size,
                use
            };
        }

        private void AddSynctoList(ETCStructSyncChannel sync)
        {
            _listSync.Items.Add(new ListViewItem(BuildSyncString(sync)));
        }

        /// <summary>
        /// Replaces the row at pos in place so that its index still equals the device position.
        /// </summary>
        private void EditSyncinList(ETCStructSyncChannel sync, int pos)
        {
            _listSync.Items[pos].Remove();
            _listSync.Items.Insert(pos, new ListViewItem(BuildSyncString(sync)));
        }

        /// <summary>
        /// Reads the sync manager at pos from the device, not from the row texts. A default struct
        /// is returned only when pos exceeds the row count.
        /// </summary>
        private ETCStructSyncChannel GetSync(int pos)
        {
            if (_listSync.Items.Count >= pos)
            {
                return SyncManager.GetSyncManagersFromDevice(ConnectorEditorFrame.GetConnector(ConnectorId, false))[pos];
            }
            return new ETCStructSyncChannel();
        }

        /// <summary>
        /// Opens the sync manager dialog on an empty struct, and on OK appends it to the device.
        /// The row is appended only if AddSyncManagerToDevice succeeds, so the 16-entry limit also
        /// keeps the list unchanged.
        /// </summary>
        private void _btnAddSync_Click(object sender, EventArgs e)
        {
            ETCStructSyncChannel sync = new ETCStructSyncChannel();

            FormSyncman frmSync = new FormSyncman();
            frmSync.SetSync(sync);

            if (frmSync.ShowDialog(this) == DialogResult.OK)
            {
                sync = frmSync.GetSync();
                IConnector con = ConnectorEditorFrame.GetConnector(ConnectorId, true);
                if ((con != null) && AddSyncManagerToDevice(sync, con))
                {
                    AddSynctoList(sync);
                }
            }
        }

        /// <summary>
        /// Also handles a double-click on the sync list. It loads the selected entry from the
        /// device, edits it in the dialog, and on OK writes it back at the same index and redraws
        /// that row.
        /// </summary>
        private void _btnEditSync_Click(object sender, EventArgs e)
        {
            if (_listSync.SelectedItems.Count == 1)
            {
                ETCStructSyncChannel sync = GetSync(_listSync.SelectedItems[0].Index);

                FormSyncman frmSync = new FormSyncman();
                frmSync.SetSync(sync);

                if (frmSync.ShowDialog(this) == DialogResult.OK)
                {
                    sync = frmSync.GetSync();
                    int pos = _listSync.SelectedItems[0].Index;
                    IConnector con = ConnectorEditorFrame.GetConnector(ConnectorId, true);
                    if (con != null && EditSyncManagerInDevice(sync, pos, con))
                    {
                        EditSyncinList(sync, pos);
                    }
                }
            }
        }

        /// <summary>
        /// Return edits and Delete removes the single selected sync manager; other keys are
        /// ignored.
        /// </summary>
        private void _listSync_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Return:
                    {
                        if (_listSync.SelectedItems.Count == 1)
                            _btnEditSync_Click(sender, e);
                        break;
                    }
                case Keys.Delete:
                    {
                        if (_listSync.SelectedItems.Count == 1)
                            _btnDeleteSync_Click(sender, e);
                        break;
                    }
                default:
                    break;
            }
        }

        #endregion

        #region IEditorPage Members


        /// <summary>
        /// Showing the page triggers Reload only while a reload is pending, and then clears the
        /// flag, so an unchanged device is not read again each time the page is shown.
        /// </summary>
        public bool IsHidden
        {
            get
            {
                return _isHidden;
            }
            set
            {
                _isHidden = value;
                if (!_isHidden && _bReload)
                {
                    Reload();
                    _bReload = false;
                }
            }
        }

        /// <summary>
        /// Fixed identifier string for this page.
        /// </summary>
        public string PageIdentifier
        {
            get { return "EthercatFMMMUSyncEditorPage"; }
        }

        #endregion

        #region Online Mode

        /// <summary>
        /// Returns a new list with both list views on each call.
        /// </summary>
        public IList<Control> OnlineModeExcludeList
        {
            get
            {
                return new List<Control>() { _listFMMU, _listSync };
            }
        }

	    /// <summary>
	    /// Switching the mode sets both lists read-only or editable. The lists are touched only
	    /// when the value actually changes.
	    /// </summary>
	    public bool IsOnline
	    {
	        get { return _bIsOnline; }
            set 
            {
                if (_bIsOnline != value)
                {
                    _listFMMU.ReadOnly = value;
                    _listSync.ReadOnly = value;
                    _bIsOnline = value;
                }
            }
	    }

	    public bool HasOnlineMode
	    {
            // Always false, whatever IsOnline is set to.
            get { return false; }
        }

        #endregion

	}
}
