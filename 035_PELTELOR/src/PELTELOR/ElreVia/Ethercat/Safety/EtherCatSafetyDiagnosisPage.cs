/*
 * Reads FSoE safety diagnosis entries from an EtherCAT device through CoE SDO reads and shows them
 * as a read-only two-column list. UpdateView clears the shared result list and starts a one-second
 * timer. On each tick where the page is visible, online and not already reading, the page collects
 * the FSoE address and then per-connection status and diagnosis entries. When the first connection
 * read fails in one specific way it reads the flat 0xF190/0xF191 arrays instead, and it hands the
 * list to EtherCatSafetyDiagnosisModel as one node per entry. The timer stops after one pass
 * unless auto update is checked.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Ethercat.Safety
{
    /// <summary>
    /// Reload and Save have empty bodies: the page only displays values read from the device and
    /// holds nothing to load or store.
    /// </summary>
    [AssociatedOnlineHelpTopic("core_EtherCAT_Configuration_Editor.chm::/_ecat_edt_slave_safety_diagnosis.htm")]
    public class EtherCatSafetyDiagnosisPage : UserControl, IEditorPage, IEditorPageAppearance3, IEditorPageAppearance2, IEditorPageAppearance, IVisibleEditor
    {
        private readonly EtherCatSafetyDiagnosisModel _model;
        /// <summary>
        /// Results of the latest read. The timer tick fills this list, ShowDiagnosisResult renders
        /// it and UpdateView clears it before a new read.
        /// </summary>
        private readonly LList<SafetyDiagnosisData> _liSafetyDiagnosis = new LList<SafetyDiagnosisData>();
        /// <summary>
        /// Drives both single reads and auto update polling; its interval and Tick handler are set
        /// only once the window handle exists.
        /// </summary>
        private readonly Timer _readTimer = new Timer();
        /// <summary>
        /// Set for the duration of a device read, so an overlapping tick skips the read and only
        /// redraws.
        /// </summary>
        private Boolean _bIsRunning;
        protected Boolean _bIsOnline;
        /// <summary>
        /// Starts as true, so no read runs until the page is marked visible.
        /// </summary>
        private Boolean _bIsHidden;

        private IContainer components;
        private ToolStrip _toolStrip;
        private ToolStripButton _btUpdateHistory;
        private ToolStripButton _btAutoUpdate;
        private TreeTableView _parametersTree;

        #region Constructor
        /// <summary>
        /// The model is built after InitializeComponent because it needs the tree view created
        /// there, and the view then takes that model.
        /// </summary>
        public EtherCatSafetyDiagnosisPage()
        {
            InitializeComponent();
            this._toolStrip.Renderer = new ProfessionalToolStripRenderer();
            _model = new EtherCatSafetyDiagnosisModel(_parametersTree);
            _parametersTree.Model = _model;
            _bIsHidden = true;
        }
        #endregion

        #region Properties
        public IConnectorEditorFrame ConnectorEditorFrame { get; set; }
        public Int32 ConnectorId { get; set; }
        internal EthercatBaseEditor Editor { get; set; }
        public String PageIdentifier { get { return "EthercatSafetyDiagPage"; } }
        public Boolean HasOnlineMode { get { return true; } }
        /// <summary>
        /// Returns a new empty list on each call, so no control is excluded from online mode.
        /// </summary>
        public IList<Control> OnlineModeExcludeList { get { return new List<Control>(); } }
        /// <summary>
        /// Setting the same value again does nothing. Going online while visible starts a read, and
        /// going offline only records the flag.
        /// </summary>
        public Boolean IsOnline
        {
            get { return _bIsOnline; }
            set
            {
                if (_bIsOnline == value)
                    return;
                _bIsOnline = value;
                if (!IsHidden && _bIsOnline)
                    UpdateView();
            }
        }

        #region IEditorPage Members

        public Control Control { get { return this; } }
        public Icon Icon { get { return null; } }
        public String PageName { get { return Strings.SafetyDiagPageName; } }
        /// <summary>
        /// Becoming visible while online starts a read; hiding only records the flag, and ticks
        /// that arrive while hidden skip the device read.
        /// </summary>
        public Boolean IsHidden
        {
            get { return _bIsHidden; }
            set
            {
                if (_bIsHidden == value) return;
                _bIsHidden = value;
                if (!_bIsHidden && _bIsOnline)
                    UpdateView();
            }
        }
        #endregion

        #endregion

        #region Methods
        #region Handler
        /// <summary>
        /// Subscribing here and unsubscribing in OnHandleDestroyed keeps at most one Tick
        /// subscription when the handle is recreated.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            _readTimer.Interval = 1000;
            _readTimer.Tick += _readTimer_Tick;
        }

        /// <summary>
        /// Stops polling and detaches the handler once the handle is gone, so later ticks no longer
        /// reach this page.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            base.OnHandleDestroyed(e);
            _readTimer.Stop();
            _readTimer.Tick -= _readTimer_Tick;
        }
        #endregion
        public void Reload() { }
        public void Save(Boolean bCommit) { }
        /// <summary>
        /// Only clears the old results and starts the timer. The device read itself happens on the
        /// first tick, about one second later.
        /// </summary>
        internal void UpdateView()
        {
            _liSafetyDiagnosis.Clear();
            _readTimer.Start();
        }

        /// <summary>
        /// Rebuilds the table from scratch: all rows are removed, one SafetyDiagnosisNode is added
        /// per entry in collection order, and column widths are then fitted. EndUpdate sits in
        /// finally, so the view is released even if adding nodes throws.
        /// </summary>
        private void ShowDiagnosisResult()
        {
            try
            {
                _parametersTree.BeginUpdate();
                _model.ClearAll();
                foreach (SafetyDiagnosisData safetyDiagnosis in _liSafetyDiagnosis)
                {       // Parameternode für die Anzeige vorbereiten
                    SafetyDiagnosisNode smokelNode = new SafetyDiagnosisNode(safetyDiagnosis);
                    _model.AddNode(smokelNode);
                }   // alles hinzufügen
                _model.AdjustColumnWidths();
            }
            finally
            {
                _parametersTree.EndUpdate();
            }
        }

        /// <summary>
        /// Manual refresh; with auto update off, the tick stops the timer again after one read.
        /// </summary>
        private void _btUpdateHistory_Click(Object sender, EventArgs e)
        {
            UpdateView();
        }
        /// <summary>
        /// CheckOnClick toggles Checked before Click is raised, so Checked already holds the new
        /// state here: checking it starts reading and unchecking it stops the timer.
        /// </summary>
        private void _btAutoUpdate_Click(Object sender, EventArgs e)
        {
            if (_btAutoUpdate.Checked)
            {
                UpdateView();
            }
            else
                _readTimer.Stop();
        }

        /// <summary>
        /// Returns without redrawing when no frame is set, or when the online device exists but
        /// reports not connected. In both cases the timer stays running, so the check repeats on
        /// the next tick. In every other case the list is redrawn, even when no read took place.
        /// </summary>
        private void _readTimer_Tick(Object sender, EventArgs e)
        {
            if (ConnectorEditorFrame == null)
                return;

            if (!_bIsHidden && !_bIsRunning)
            {        // Maske aktiv und Polling nicht noch aktiv
                if (_bIsOnline)
                {         // wenn online 
                    IMetaObject mo = Editor.GetHost();          // zugehörige Classe holen
                    // The connection is checked only when the host object is known. A null device,
                    // or an exception from the lookup (which is traced), does not stop the read
                    // that follows.
                    if (mo != null && mo.ObjectGuid != Guid.Empty)
                    {
                        try
                        {
                            IOnlineDevice od = APEnvironment.OnlineMgr.GetOnlineDevice(mo.ObjectGuid);    // das OnlineObject (der ProcessKommunikator)
                            if (od != null)
                            {
                                Boolean bConnected = od.IsConnected;   // wenn er nicht connected nur anzeigen aber kein Polling
                                if (!bConnected)
                                    return;
                            }
                        }
                        catch (Exception e1)
                        {
                            System.Diagnostics.Trace.TraceError(e1.Message);
                        }
                    }

                    try
                    {
                        // Reset in finally, so a read that throws does not leave later ticks
                        // unable to read.
                        _bIsRunning = true;

                        Boolean bReadError = false;
                        // The list is refilled on every pass, so results never pile up across
                        // polls.
                        _liSafetyDiagnosis.Clear();

                        IDeviceObject device = ConnectorEditorFrame.GetAssociatedDeviceObject(false);

                        //0xF980:01 FSoE Address
                        Byte[] abyData;
                        UInt32 uiHandlerRetVal;
                        // The FSoE address is optional: if it cannot be read or has fewer than two
                        // bytes it is left out, and the connection reads still run.
                        if (APEnvironment.EthercatService.CoE_SdoRead(device, 0xF980, 1, out abyData, out uiHandlerRetVal))
                        {
                            if ((uiHandlerRetVal == 0) && (abyData != null) && (abyData.Length > 1))
                            {
                                SafetyDiagnosisData safetyDiagnosis = new SafetyDiagnosisData
                                {
                                    Index = 0xF980,
                                    SubIndex = 1,
                                    Data = abyData
                                };
                                _liSafetyDiagnosis.Add(safetyDiagnosis);
                            }
                        }

                        // Connection n uses index 0xA000 + n * 0x10, so n = 0 reads 0xA000 and n =
                        // 254, the last pass, reads 0xAFE0. The loop ends at the first connection
                        // whose read fails or returns fewer than two bytes; entries already added
                        // stay in the list.
                        for (Int32 nConCounter = 0; nConCounter < 255; nConCounter++)
                        {
                            //0xA000:01 - 0xAFF0:01 FSoE Connection Status
                            if (APEnvironment.EthercatService.CoE_SdoRead(device, (UInt16)(0xA000 + nConCounter * 0x10), 1, out abyData, out uiHandlerRetVal))
                            {
                                if ((uiHandlerRetVal != 0) || abyData == null || (abyData.Length <= 1))
                                    break;

                                SafetyDiagnosisData safetyDiagnosis = new SafetyDiagnosisData
                                {
                                    Index = (UInt32)(0xA000 + nConCounter * 0x10),
                                    SubIndex = 1,
                                    Data = abyData
                                };
                                _liSafetyDiagnosis.Add(safetyDiagnosis);
                            }
                            else
                            {       // wenn die Arrays nicht vorhanden sind dann sind es die verschachtelten
                                // Only a failure of the very first status read, with this handler
                                // value, selects the 0xF190/0xF191 path. Any other failure just
                                // ends the loop with whatever was collected.
                                if (nConCounter == 0 && uiHandlerRetVal == 100794368) // 100794368 == 0x06020000
                                    bReadError = true;
                                break;
                            }

                            //0xA000:02 - 0xAFF0:02 FSoE Connection Diagnosis
                            if (APEnvironment.EthercatService.CoE_SdoRead(device, (UInt16)(0xA000 + nConCounter * 0x10), 2, out abyData, out uiHandlerRetVal))
                            {
                                // If only the diagnosis read fails, the status row for this
                                // connection has already been added and remains.
                                if ((uiHandlerRetVal != 0) || abyData == null || (abyData.Length <= 1))
                                    break;

                                SafetyDiagnosisData safetyDiagnosis = new SafetyDiagnosisData
                                {
                                    Index = (UInt32)(0xA000 + nConCounter * 0x10),
                                    SubIndex = 2,
                                    Data = abyData
                                };
                                _liSafetyDiagnosis.Add(safetyDiagnosis);
                            }
                            else
                                break;


                        }
                        // Fallback path, entered only when bReadError was set during the first
                        // connection read.
                        if (bReadError)
                        {
                            //0xF190:00 FSoE connection state 
                            if (APEnvironment.EthercatService.CoE_SdoRead(device, 0xF190, 0, out abyData, out uiHandlerRetVal))
                            {
                                if ((uiHandlerRetVal == 0) && (abyData != null) && (abyData.Length > 0))
                                {
                                    // Subindex 0 holds the entry count. It is copied out first
                                    // because the reads below overwrite abyData. A count of 3
                                    // reads subindices 1 to 3.
                                    Int32 nArraySize = abyData[0];
                                    // nArraySize comes from one byte, so at most 255 subindices
                                    // are read and the byte cast below stays in range.
                                    for (Int32 nValCounter = 1; nValCounter <= nArraySize; nValCounter++)
                                    {
                                        //0xF190:0X FSoE connection state X = SubIndex
                                        if (APEnvironment.EthercatService.CoE_SdoRead(device, 0xF190, (Byte)nValCounter, out abyData, out uiHandlerRetVal))
                                        {
                                            if ((uiHandlerRetVal == 0) && (abyData != null) && (abyData.Length > 0))
                                            {
                                                // A state byte of 0 ends the loop before the 0xF191
                                                // entry for that subindex is read.
                                                if (abyData[0] == 0)
                                                    break;

                                                SafetyDiagnosisData safetyDiagnosis = new SafetyDiagnosisData
                                                {
                                                    Index = 0xF190,
                                                    SubIndex = (Byte)nValCounter,
                                                    Data = abyData
                                                };
                                                _liSafetyDiagnosis.Add(safetyDiagnosis);
                                            }


                                        }

                                        //0xF191:0X FSoE connection diagnosis X = SubIndex
                                        if (APEnvironment.EthercatService.CoE_SdoRead(device, 0xF191, (Byte)nValCounter, out abyData, out uiHandlerRetVal))
                                        {
                                            // The diagnosis entry is read even when the state read
                                            // for the same subindex failed, so a diagnosis row can
                                            // appear without its state row.
                                            if ((uiHandlerRetVal == 0) && (abyData != null) && (abyData.Length > 0))
                                            {
                                                SafetyDiagnosisData safetyDiagnosis = new SafetyDiagnosisData
                                                {
                                                    Index = 0xF191,
                                                    SubIndex = (Byte)nValCounter,
                                                    Data = abyData
                                                };
                                                _liSafetyDiagnosis.Add(safetyDiagnosis);
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // With auto update off this makes the read a single pass; with it on, the
                        // timer keeps firing every second.
                        if (!_btAutoUpdate.Checked)
                            _readTimer.Stop();
                    }
                    finally
                    {
                        _bIsRunning = false;
                    }
                }
            }
            ShowDiagnosisResult();
        }
        #endregion

        #region Component Designer generated code
        protected override void Dispose(Boolean disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Texts and layout come from the form's resources. The tree shows grid lines but no lines,
        /// plus/minus or root markers, which suits the flat list the model fills.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(EtherCatSafetyDiagnosisPage));
            this._toolStrip = new ToolStrip();
            this._btUpdateHistory = new ToolStripButton();
            this._btAutoUpdate = new ToolStripButton();
            this._parametersTree = new TreeTableView();
            this._toolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // _toolStrip
            // 
            resources.ApplyResources(this._toolStrip, "_toolStrip");
            this._toolStrip.GripStyle = ToolStripGripStyle.Hidden;
            this._toolStrip.Items.AddRange(new ToolStripItem[] {
                this._btUpdateHistory,
                this._btAutoUpdate});
            this._toolStrip.Name = "_toolStrip";
            this._toolStrip.TabStop = true;
            // 
            // _btUpdateHistory
            // 
            this._btUpdateHistory.Name = "_btUpdateHistory";
            resources.ApplyResources(this._btUpdateHistory, "_btUpdateHistory");
            this._btUpdateHistory.Click += new EventHandler(this._btUpdateHistory_Click);
            // 
            // _btAutoUpdate
            // 
            this._btAutoUpdate.CheckOnClick = true;
            this._btAutoUpdate.DisplayStyle = ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this._btAutoUpdate, "_btAutoUpdate");
            this._btAutoUpdate.Name = "_btAutoUpdate";
            this._btAutoUpdate.Click += new EventHandler(this._btAutoUpdate_Click);
            // 
            // _parametersTree
            // 
            this._parametersTree.AllowColumnReorder = false;
            this._parametersTree.AutoRestoreSelection = true;
            resources.ApplyResources(this._parametersTree, "_parametersTree");
            this._parametersTree.BackColor = SystemColors.Window;
            this._parametersTree.BorderStyle = BorderStyle.Fixed3D;
            this._parametersTree.DoNotShrinkColumnsAutomatically = true;
            this._parametersTree.ForceFocusOnClick = false;
            this._parametersTree.GridLines = true;
            this._parametersTree.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this._parametersTree.HideSelection = false;
            this._parametersTree.ImmediateEdit = true;
            this._parametersTree.Indent = 20;
            this._parametersTree.KeepColumnWidthsAdjusted = false;
            this._parametersTree.Model = null;
            this._parametersTree.MultiSelect = true;
            this._parametersTree.Name = "_parametersTree";
            this._parametersTree.NoSearchStrings = false;
            this._parametersTree.OnlyWhenFocused = false;
            this._parametersTree.OpenEditOnDblClk = true;
            this._parametersTree.ReadOnly = false;
            this._parametersTree.Scrollable = true;
            this._parametersTree.ShowLines = false;
            this._parametersTree.ShowPlusMinus = false;
            this._parametersTree.ShowRootLines = false;
            this._parametersTree.ToggleOnDblClk = false;
            // 
            // EtherCatSafetyDiagnosisPage
            // 
            this.AutoScaleMode = AutoScaleMode.Inherit;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this._parametersTree);
            this.Controls.Add(this._toolStrip);
            this.Name = "EtherCatSafetyDiagnosisPage";
            this._toolStrip.ResumeLayout(false);
            this._toolStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
