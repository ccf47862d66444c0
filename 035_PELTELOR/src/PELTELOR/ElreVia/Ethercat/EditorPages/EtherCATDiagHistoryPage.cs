/*
 * Shows an EtherCAT slave's diagnosis history in a table and can acknowledge its entries over the
 * online connection. UpdateHistory reads the header sub-indexes and each message sub-index of CoE
 * object 0x10F3 through GetSubIndex and AddMessage, keyed by age in _liNodes, then ShowHistory
 * copies them into EthercatDiagHistoryModel. DiagHistoryNode formats each 16-byte message into the
 * type, flags, timestamp and message columns. Reload must run before any display, because
 * ShowHistory uses the model that Reload creates. A one-second timer repeats the read while the
 * page is visible and auto update is checked.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.ConstConversionHelper;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Declaration;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.MessageStorage;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.StructuredView;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceUtilities;
using PELTELOR.ElreVia.DeviceUtilities.Commands;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.OnlineCommands;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.IEC61131Utilities;
using PELTELOR.ElreVia.FieldbusConstConversionHelper;


namespace PELTELOR.ElreVia.Ethercat.EditorPages
{
    #region ----- EtherCATDiagHistoryPage -----

    [AssociatedOnlineHelpTopic("core_EtherCAT_Configuration_Editor.chm::/_ecat_edt_slave_diagnosis_history.htm")]
    public class EtherCATDiagHistoryPage : UserControl, IEditorPage, IVisibleEditor, IEditorPageAppearance2
    {
        #region ----- Constructor and Destructor -----

        /// <summary>
        /// Starts hidden so the refresh timer stays stopped until the host makes the page visible;
        /// the timer interval and Tick handler are wired in AttachEventHandlers.
        /// </summary>
        public EtherCATDiagHistoryPage()
        {
            _bIsHidden = true;
            InitializeComponent();
            _toolStrip.Renderer = new ProfessionalToolStripRenderer();
            AttachEventHandlers();
        }

        #endregion

        #region ----- Public methods and properties -----

        #region ----- IEditorPage -----
        #region ----- ConnectorEditorFrame (IEditorPage) -----

        /// <summary>
        /// Once a frame is set, a null assignment is ignored and the existing frame stays in place.
        /// </summary>
        public IConnectorEditorFrame ConnectorEditorFrame
        {
            get { return _parentFrame; }
            set
            {
                if (value == null && _parentFrame != null)
                    // GlobalObjektEditor calls SetFrame(null) at the end when closing the main frame
                    // the EthercatSlaveConnectorEditor does not expect such a call
                    return;
                _parentFrame = value;
            }
        }

        #endregion

        #region ----- Editor (EthercatDiagHistoryPage) -----
        /// <summary>
        /// Supplies the host object for the online lookup and the XML helper that DiagHistoryNode
        /// uses to build message text.
        /// </summary>
        internal EthercatSlaveConnectorEditor Editor { get; set; }

        #endregion

        #region ----- ConnectorId (IEditorPage) -----
        public int ConnectorId { get; set; }

        #endregion

        #region ----- Control (IEditorPage) -----
        public Control Control
        {
            get
            {
                return this;
            }
        }
        #endregion

        #region ----- Icon (IEditorPage) -----
        public Icon Icon
        {
            get
            {
                return null;
            }
        }

        #endregion

        #region ----- PageName (EtherCATDiagHistoryPage) -----
        public string PageName
        {
            get
            {
                return Strings.EtherCATDiagHistoryPageName;
            }
        }
        #endregion

        #region ----- PageIdentifier (EtherCATDiagHistoryPage) -----
        public string PageIdentifier
        {
            get
            {
                return "EthercatDiagHistoryPage";
            }
        }

        #endregion

        #region ----- HasOnlineMode (EtherCATDiagHistoryPage) -----
        public bool HasOnlineMode
        {
            get
            {
                return true;
            }
        }

        #endregion
        #endregion

        #region ----- IVisibleEditor -----
        #region ----- IsHidden (EtherCATDiagHistoryPage) -----
        /// <summary>
        /// Setting this also starts or stops the refresh timer, so polling runs only while the page
        /// is visible and auto update is checked.
        /// </summary>
        public bool IsHidden
        {
            get
            {
                return _bIsHidden;
            }
            set
            {
                _bIsHidden = value;
                if (!_bIsHidden && _btAutoUpdate.Checked)
                {
                    _readTimer.Start();
                }
                else
                {
                    _readTimer.Stop();
                }
            }
        }
        #endregion
        #endregion
        #endregion

        #region ----- Private methods and properties -----
        /// <summary>
        /// The hidden check guards against a tick that is still queued after the page was hidden.
        /// </summary>
        private void _readTimer_Tick(Object sender, EventArgs e)
        {
            if (!_bIsHidden)
            {
                UpdateHistory();
            }
        }

        /// <summary>
        /// Drops the cached online device and unsubscribes from the shared option storage, so the
        /// global event no longer holds a reference to a destroyed page.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            base.OnHandleDestroyed(e);
            _onlineDevice = null;
            DetachEventHandlers();
        }

        /// <summary>
        /// Paired with DetachEventHandlers; the timer gets its one-second interval here, but it
        /// only starts from IsHidden or the auto update button.
        /// </summary>
        public void AttachEventHandlers()
        {
            APEnvironment.OptionStorage.OptionChanged += OnOptionChanged;
            _readTimer.Interval = 1000;
            _readTimer.Tick += _readTimer_Tick;
        }

        public void DetachEventHandlers()
        {
            APEnvironment.OptionStorage.OptionChanged -= OnOptionChanged;
            _readTimer.Stop();
            _readTimer.Tick -= _readTimer_Tick;
        }

        /// <summary>
        /// Reacts only to the option whose key is compared below, and redraws only when a different
        /// converter instance is returned, so repeated notifications with the same converter do
        /// nothing.
        /// </summary>
        private void OnOptionChanged(object sender, OptionEventArgs e)
        {
            if (e.OptionKey != null && e.OptionKey.Name == "{EFD5A0D8-B437-41b2-87B6-1D745A74AD55}")
            {
                // Converter has changed.
                IConverterToIEC converter = GlobalOptionsHelper.GetCurrentConverterToIEC();
                //check, if something is wrong with the found converter, that reacts on this event.
                Debug.Assert(converter != null);
                if (_converter != converter)
                {
                    // Converter has really changed.
                    _converter = converter;
                    // A hidden page only stores the new converter; the next ShowHistory applies it
                    // to every node.
                    if (!_bIsHidden)
                    {
                        ShowHistory();
                    }
                }
            }
        }

        /// <summary>
        /// Creates a new empty model on each call, which replaces the table contents; ShowHistory
        /// and OnOptionChanged depend on the _model built here.
        /// </summary>
        public void Reload()
        {
            _converter = GlobalOptionsHelper.GetCurrentConverterToIEC();
            _model = new EthercatDiagHistoryModel(_parametersTree);
            _parametersTree.Model = _model;
        }

        public void Save(bool bCommit)
        {
            // nothing here
        }

        /// <summary>
        /// Caches the online device across calls and clears it again when it is disconnected, so
        /// the next call looks it up anew; a host with an empty GUID reports an error and leaves
        /// the cache null.
        /// </summary>
        void GetOnlineService()
        {
            if (_onlineDevice == null)
            {
                IMetaObject host = Editor.GetHost();
                if (host != null && host.ObjectGuid != Guid.Empty)
                    try
                    {
                        _onlineDevice = APEnvironment.OnlineMgr.GetOnlineDevice(host.ObjectGuid);
                    }
                    catch (Exception e)
                    {
                        Trace.TraceError(e.Message);
                    }
                else
                    APEnvironment.MessageService.Error(Strings.No_Gateway, "No_Gateway");
            }
            if (_onlineDevice != null && !_onlineDevice.IsConnected)
            {
                _onlineDevice = null;
            }
        }

        private void _btUpdateHistory_Click(object sender, EventArgs e)
        {
            UpdateHistory();
        }

        /// <summary>
        /// Rebuilds the history from scratch: _liNodes is emptied first, so a failed read still
        /// ends in ShowHistory with an empty table rather than stale entries.
        /// </summary>
        private void UpdateHistory()
        {
            // Keeps a nested call from clearing or filling _liNodes while a run is still in
            // progress; the finally block always releases the flag.
            if (_bReentrance)
            {
                return;
            }

            try
            {
                _bReentrance = true;
                _liNodes.Clear();

                GetOnlineService();
                IDeviceObject device = ConnectorEditorFrame.GetAssociatedDeviceObject(false);
                byte[] byCoeData;
                uint uiErrorCode;
                // determine count of sub indexes
                if (APEnvironment.EthercatService.CoESdoRead(_onlineDevice, device, (ushort)0x10F3, (byte)0, out byCoeData, out uiErrorCode))
                {
                    if (byCoeData != null && byCoeData.Length > 0 && uiErrorCode == 0)
                    {
                        // Sub-index 0 holds the highest sub-index; the loop is an int, so a count
                        // of 255 ends normally instead of overflowing a byte counter.
                        byte bySubIndexCount = byCoeData[0];
                        byte byMaxMessage = 0;
                        byte byNewestMessage = 0;
                        byte byNewestAcknowledgedMessage = 0;
                        // Ascending order matters: sub-indexes 1 to 3 fill the max, newest and
                        // newest-acknowledged values through the ref parameters before any message
                        // sub-index passes them to AddMessage.
                        for (int iSubIndex = 1; iSubIndex <= bySubIndexCount; iSubIndex++)
                        {
                            GetSubIndex(device, ref byMaxMessage, ref byNewestMessage, ref byNewestAcknowledgedMessage, iSubIndex);
                        }
                    }
                }

                ShowHistory();
            }
            finally
            {
                _bReentrance = false;
            }
        }

        /// <summary>
        /// Any failed read, empty reply or nonzero error code skips only this sub-index, leaving
        /// the ref values unchanged for later ones.
        /// </summary>
        private void GetSubIndex(IDeviceObject device, ref byte byMaxMessage, ref byte byNewestMessage, ref byte byNewestAcknowledgedMessage, int iSubIndex)
        {
            byte[] byCoeData;
            uint uiErrorCode;
            if (!APEnvironment.EthercatService.CoESdoRead(_onlineDevice, device, (ushort)0x10F3, (byte)iSubIndex, out byCoeData, out uiErrorCode)
                || byCoeData == null || byCoeData.Length == 0 || uiErrorCode != 0)
            {
                return;
            }

            switch (iSubIndex)
            {
                case 1:
                    byMaxMessage = byCoeData[0];
                    break;

                case 2:
                    byNewestMessage = byCoeData[0];
                    break;

                case 3:
                    byNewestAcknowledgedMessage = byCoeData[0];
                    break;

                // Sub-indexes 4 and 5 are read but not used.
                case 4:
                    break;

                case 5:
                    break;

                default:
                    // AddMessage reads up to byte 15, so shorter replies are dropped here.
                    if (byCoeData.Length >= 16)
                    {
                        AddMessage(device, byMaxMessage, byNewestMessage, byNewestAcknowledgedMessage, iSubIndex, byCoeData);
                    }
                    break;
            }
        }

        /// <summary>
        /// Decodes a message laid out as a 4-byte code at offset 0, 2-byte flags at offset 4 and an
        /// 8-byte timestamp at offset 8, all read in the machine's byte order by BitConverter.
        /// </summary>
        private void AddMessage(IDeviceObject device, byte byMaxMessage, byte byNewestMessage,
            byte byNewestAcknowledgedMessage, int iSubIndex, byte[] byCoEData)
        {
            uint uiCoeMessageCode = BitConverter.ToUInt32(byCoEData, 0);
            ushort uiMessageFlags = BitConverter.ToUInt16(byCoEData, 4);
            ulong uiTimeStamp = BitConverter.ToUInt64(byCoEData, 8);

            // A zero code marks an empty slot; a type in the low four flag bits above 3 is
            // skipped, while types 0 to 3 are kept.
            if (uiCoeMessageCode == 0 || (uiMessageFlags & 15) > 3)
                return;

            bool bAcknowledged = false;
            // Without wraparound, e.g. newest 8 and newest acknowledged 6, sub-indexes up to 6 and
            // above 8 count as acknowledged and only 7 and 8 are open; a newest acknowledged value
            // of 0 always takes the else branch.
            if (byNewestMessage >= byNewestAcknowledgedMessage && byNewestAcknowledgedMessage != 0)
            {
                if (iSubIndex <= byNewestAcknowledgedMessage || iSubIndex > byNewestMessage)
                {
                    bAcknowledged = true;
                }
            }
            else
            {
                // With wraparound, e.g. newest 7 and newest acknowledged 10, only sub-indexes 8 to
                // 10 are acknowledged.
                if (iSubIndex <= byNewestAcknowledgedMessage && iSubIndex > byNewestMessage)
                {
                    bAcknowledged = true;
                }
            }

            // The key counts back from the newest message, which gets 0; e.g. newest 8 with
            // sub-index 6 gives 2, and sub-index 10 gives -2, which wraps with max 20 to 18.
            int iMessageIndex = byNewestMessage - iSubIndex;
            if (iMessageIndex < 0)
            {
                iMessageIndex = byMaxMessage + iMessageIndex;
            }

            string stTimeStamp = GetTimeStamp(device, uiMessageFlags, uiTimeStamp);

            // The indexer assignment replaces any entry that already has the same key.
            _liNodes[iMessageIndex] = new DiagHistoryNode(Editor, bAcknowledged, stTimeStamp, byCoEData);
        }

        /// <summary>
        /// Timestamps are in nanoseconds: division by 100 turns them into DateTime ticks, and
        /// division by 1,000,000 turns them into milliseconds.
        /// </summary>
        private string GetTimeStamp(IDeviceObject device, ushort uiMessageFlags, ulong uiTimeStamp)
        {
            string stTimeStamp;
            // A zero timestamp is shown as the number 0 formatted by the current converter instead
            // of as a date.
            if (uiTimeStamp == 0)
            {
                stTimeStamp = _converter.GetInteger(uiTimeStamp, TypeClass.LWord);
            }
            else
            {
                // Flag bit 0x10 selects a relative timestamp, which is measured against the device
                // clock rather than from a fixed epoch.
                if ((uiMessageFlags & 0x10) == 0x10)
                {
                    // Relative timestamp
                    byte[] byCoEData;
                    uint uiErrorCode;
                    // The local base is read and computed only while _uiLocalTimeStamp is 0; after
                    // that it is reused for every later message and refresh.
                    if ((_uiLocalTimeStamp == 0) && (APEnvironment.EthercatService.CoESdoRead(_onlineDevice, device, (ushort)0x10F8, 0, out byCoEData, out uiErrorCode)) && byCoEData != null && byCoEData.Length >= 8)
                    {
                        _uiLocalTimeStamp = BitConverter.ToUInt64(byCoEData, 0);
                        // Base = now minus device time; e.g. a device time of 5,000,000,000 ns
                        // gives now minus 50,000,000 ticks, that is, 5 seconds earlier.
                        _uiLocalTimeStamp = (ulong)DateTime.Now.Ticks - (_uiLocalTimeStamp / 100);
                    }

                    // Adds the message time to the base; continuing the example, a message stamp
                    // of 3,000,000,000 ns gives a moment 2 seconds before now.
                    DateTime dtEvent = new DateTime((long)(_uiLocalTimeStamp + (uiTimeStamp / 100)), DateTimeKind.Local);
                    stTimeStamp = dtEvent.ToString() + " " + dtEvent.Millisecond + "ms"; ;
                }
                else
                {
                    try
                    {
                        // Absolute timestamp
                        DateTime dtEvent = new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Local);
                        dtEvent = dtEvent.AddMilliseconds(uiTimeStamp / 1000000.0);
                        stTimeStamp = dtEvent.ToString() + " " + dtEvent.Millisecond + "ms";
                    }
                    catch (Exception)
                    {
                        // AddMilliseconds throws when the result leaves the DateTime range, and
                        // such a stamp is shown as an empty string.
                        stTimeStamp = String.Empty;
                    }
                }
            }
            return stTimeStamp;
        }

        /// <summary>
        /// Rebuilds the table from _liNodes in the list's enumeration order and gives every node
        /// the current converter, including nodes hidden by the filter, so switching the filter
        /// needs no new read.
        /// </summary>
        private void ShowHistory()
        {
            _model.ClearAll();

            foreach (DiagHistoryNode node in _liNodes.Values)
            {
                node.Converter = _converter;
                // With the only-new filter checked, acknowledged nodes are left out.
                if (!_btOnlyNewMessages.Checked || !node.Acknowledged)
                {
                    _model.AddNode(node);
                }
            }

            _model.AdjustColumnWidths();
        }

        /// <summary>
        /// CheckOnClick has already flipped Checked before this handler runs, so the state read
        /// here is the new one.
        /// </summary>
        private void _btAutoUpdate_Click(object sender, EventArgs e)
        {
            if (_btAutoUpdate.Checked)
            {
                _readTimer.Start();
            }
            else
            {
                _readTimer.Stop();
            }
        }

        private void _btOnlyNewMessages_Click(object sender, EventArgs e)
        {
            ShowHistory();
        }

        /// <summary>
        /// Reads the newest-message value from sub-index 2 and writes it to sub-index 3; only when
        /// both calls succeed are all cached nodes marked acknowledged and redrawn without a new
        /// read.
        /// </summary>
        private void _btAckMessages_Click(object sender, EventArgs e)
        {
            GetOnlineService();
            IDeviceObject device = ConnectorEditorFrame.GetAssociatedDeviceObject(false);
            byte[] byCoEData;
            uint uiErrorCode;
            if (APEnvironment.EthercatService.CoESdoRead(_onlineDevice, device, (ushort)0x10F3, (byte)2, out byCoEData, out uiErrorCode) && APEnvironment.EthercatService.CoESdoWrite(_onlineDevice, device, (ushort)0x10F3, (byte)3, byCoEData, out uiErrorCode))
            {
                // All messages are acknowledged, so update relevant nodes
                foreach (DiagHistoryNode node in _liNodes.Values)
                {
                    node.Acknowledged = true;
                }

                ShowHistory();
            }
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region ----- Component Designer generated code -----

        /// <summary>
        /// Builds the tree table and the four toolbar buttons; the auto update and only-new buttons
        /// toggle their own Checked state on click.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EtherCATDiagHistoryPage));
            this._parametersTree = new TreeTableView();
            this._toolStrip = new System.Windows.Forms.ToolStrip();
            this._btUpdateHistory = new System.Windows.Forms.ToolStripButton();
            this._btAutoUpdate = new System.Windows.Forms.ToolStripButton();
            this._btOnlyNewMessages = new System.Windows.Forms.ToolStripButton();
            this._btAckMessages = new System.Windows.Forms.ToolStripButton();
            this._toolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // _parametersTree
            // 
            this._parametersTree.AllowColumnReorder = false;
            resources.ApplyResources(this._parametersTree, "_parametersTree");
            this._parametersTree.AutoRestoreSelection = false;
            this._parametersTree.BackColor = System.Drawing.SystemColors.Window;
            this._parametersTree.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._parametersTree.DoNotShrinkColumnsAutomatically = true;
            this._parametersTree.ForceFocusOnClick = false;
            this._parametersTree.GridLines = true;
            this._parametersTree.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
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
            // _toolStrip
            // 
            resources.ApplyResources(this._toolStrip, "_toolStrip");
            this._toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this._toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._btUpdateHistory,
            this._btAutoUpdate,
            this._btOnlyNewMessages,
            this._btAckMessages});
            this._toolStrip.Name = "_toolStrip";
            this._toolStrip.TabStop = true;
            // 
            // _btUpdateHistory
            // 
            this._btUpdateHistory.Name = "_btUpdateHistory";
            resources.ApplyResources(this._btUpdateHistory, "_btUpdateHistory");
            this._btUpdateHistory.Click += new System.EventHandler(this._btUpdateHistory_Click);
            // 
            // _btAutoUpdate
            // 
            this._btAutoUpdate.CheckOnClick = true;
            this._btAutoUpdate.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this._btAutoUpdate, "_btAutoUpdate");
            this._btAutoUpdate.Name = "_btAutoUpdate";
            this._btAutoUpdate.Click += new System.EventHandler(this._btAutoUpdate_Click);
            // 
            // _btOnlyNewMessages
            // 
            this._btOnlyNewMessages.CheckOnClick = true;
            this._btOnlyNewMessages.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this._btOnlyNewMessages, "_btOnlyNewMessages");
            this._btOnlyNewMessages.Name = "_btOnlyNewMessages";
            this._btOnlyNewMessages.Click += new System.EventHandler(this._btOnlyNewMessages_Click);
            // 
            // _btAckMessages
            // 
            resources.ApplyResources(this._btAckMessages, "_btAckMessages");
            this._btAckMessages.Name = "_btAckMessages";
            this._btAckMessages.Click += new System.EventHandler(this._btAckMessages_Click);
            // 
            // EtherCATDiagHistoryPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._toolStrip);
            this.Controls.Add(this._parametersTree);
            this.Name = "EtherCATDiagHistoryPage";
            this._toolStrip.ResumeLayout(false);
            this._toolStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #region ----- Private fields -----
        /// <summary>
        /// Starts true in the constructor; IsHidden sets it, and it gates both the timer ticks and
        /// the converter redraw.
        /// </summary>
        private bool _bIsHidden;
        private readonly Timer _readTimer = new Timer();
        /// <summary>
        /// Set only while UpdateHistory runs, so a call made during that run returns at once.
        /// </summary>
        private bool _bReentrance;
        /// <summary>
        /// Local-clock base for relative timestamps in ticks; 0 means it is not computed yet.
        /// </summary>
        private ulong _uiLocalTimeStamp;
        private IConverterToIEC _converter;
        private IConnectorEditorFrame _parentFrame;
        private EthercatDiagHistoryModel _model;
        /// <summary>
        /// Cached by GetOnlineService and cleared when disconnected or when the handle is
        /// destroyed.
        /// </summary>
        private IOnlineDevice _onlineDevice;
        /// <summary>
        /// Keyed by message age, where 0 is the newest; refilled on each UpdateHistory and read by
        /// ShowHistory and the acknowledge button.
        /// </summary>
        private readonly LSortedList<int, DiagHistoryNode> _liNodes = new LSortedList<int, DiagHistoryNode>();

        private IContainer components;
        private TreeTableView _parametersTree;
        private ToolStrip _toolStrip;
        private ToolStripButton _btUpdateHistory;
        private ToolStripButton _btAckMessages;
        private ToolStripButton _btAutoUpdate;
        private ToolStripButton _btOnlyNewMessages;
        #endregion
    }
    #endregion

    #region ----- EthercatDiagHistoryModel -----
    /// <summary>
    /// Model for the TreeTableView in the EtherCATDiagHistoryPage.
    /// </summary>
    internal class EthercatDiagHistoryModel : AbstractTreeTableModel
    {
        /// <summary>
        /// The column order here must match the column constants in DiagHistoryNode, from 0 for
        /// type to 3 for message.
        /// </summary>
        public EthercatDiagHistoryModel(TreeTableView view)
        {
            View = view;
            UnderlyingModel.AddColumn(Strings.TreetableColumnType, HorizontalAlignment.Left, IconLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.TreetableColumnFlags, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.TreetableColumnTimeStamp, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.TreetableColumnMessage, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
        }

        public TreeTableView View
        { get; private set; }

        /// <summary>
        /// Each node becomes a root node, and the Begin/EndUpdate pair is closed even when adding
        /// throws.
        /// </summary>
        public DiagHistoryNode AddNode(DiagHistoryNode node)
        {
            try
            {
                View.BeginUpdate();
                UnderlyingModel.AddRootNode(node);
            }
            finally
            {
                View.EndUpdate();
            }
            return node;
        }

        public void RaiseChanged(DiagHistoryNode node)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }
            // Root nodes have no parent, so their position is taken from the model's sentinel;
            // DiagHistoryNode always returns a null Parent, so it always takes that path.
            int index = node.Parent != null ? node.Parent.GetIndex(node) : UnderlyingModel.Sentinel.GetIndex(node);
            base.RaiseChanged(new TreeTableModelEventArgs(node.Parent, index, node));
        }

        /// <summary>
        /// Sizes every column of the view; ShowHistory calls this after each rebuild.
        /// </summary>
        internal void AdjustColumnWidths()
        {
            for (int i = 0; i < View.Columns.Count; i++)
            {
                View.AdjustColumnWidth(i, true);
            }
        }

        public void ClearAll()
        {
            UnderlyingModel.ClearRootNodes();
        }
    }
    #endregion

    #region ----- DiagHistoryNode -----
    /// <summary>
    /// A read-only leaf row that keeps the raw message bytes and formats them only when a column
    /// value is requested.
    /// </summary>
    class DiagHistoryNode : ITreeTableNode
    {
        #region ----- Constructors and destructor -----

        public DiagHistoryNode(EthercatSlaveConnectorEditor editor, bool bAcknowledged, string stTimeStamp, byte[] byCoeData)
        {
            _editor = editor;
            Acknowledged = bAcknowledged;
            _stTimeStamp = stTimeStamp;
            _byCoeData = byCoeData;
        }

        #endregion
        #region ----- Public methods and properties -----

        internal bool Acknowledged
        {
            get;
            set;
        }

        /// <summary>
        /// Set by ShowHistory before display; the message column passes it to the XML helper.
        /// </summary>
        internal IConverterToIEC Converter
        {
            get;
            set;
        }

        #region ----- GetValue (DiagHistoryNode) -----
        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case ColumnType:
                    Image image = null;
                    string stMessageType = String.Empty;
                    // The low four bits of the flags at offset 4 give the type; type 3 passes
                    // AddMessage but matches no case, so it shows no icon and an empty label.
                    switch (BitConverter.ToUInt16(_byCoeData, 4) & 15)
                    {
                        case 0:
                            stMessageType = Strings.DiagTypeInfo;
                            image = Strings.Info.ToBitmap();
                            break;

                        case 1:
                            stMessageType = Strings.DiagTypeWarning;
                            image = Strings.Warning.ToBitmap();
                            break;

                        case 2:
                            stMessageType = Strings.DiagTypeError;
                            image = Strings.Error1.ToBitmap();
                            break;
                    }
                    return new IconLabelTreeTableViewCellData(image, stMessageType);

                case ColumnFlags:
                    if (Acknowledged)
                    {
                        return Strings.FlagAcknowledged;
                    }
                    return Strings.FlagNotAcknowledged;

                case ColumnTimestamp:
                    return _stTimeStamp;

                case ColumnMessage:
                    // Built fresh on every request from the raw bytes, so a changed converter
                    // takes effect on the next redraw.
                    return _editor.XmlHelper.CreateDiagMessage(_byCoeData, Converter);

                default:
                    throw new ArgumentOutOfRangeException("nColumnIndex");
            }
        }
        #endregion

        #region ----- HasChildren (DiagHistoryNode) -----
        public bool HasChildren
        {
            get
            {
                return ChildCount > 0;
            }
        }
        #endregion

        #region ----- ChildCount (DiagHistoryNode) -----
        public int ChildCount
        {
            get
            {
                return 0;
            }
        }
        #endregion

        #region ----- SetValue (DiagHistoryNode) -----
        /// <summary>
        /// Every column is read-only through IsEditable, so incoming values are ignored.
        /// </summary>
        public void SetValue(int nColumnIndex, object value)
        {
            // nothing to do here
        }
        #endregion

        #region ----- GetIndex (DiagHistoryNode) -----
        public int GetIndex(ITreeTableNode node)
        {
            return 0;
        }
        #endregion

        #region ----- SwapChildren (DiagHistoryNode) -----
        public void SwapChildren(int nIndex1, int nIndex2)
        {
            // not implemented for this class
        }
        #endregion

        #region ----- GetChild (DiagHistoryNode) -----
        public ITreeTableNode GetChild(int nIndex)
        {
            return null;
        }
        #endregion

        #region ----- IsEditable (DiagHistoryNode) -----
        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }
        #endregion

        #region ----- Parent (DiagHistoryNode) -----
        public ITreeTableNode Parent
        {
            get
            {
                return null;
            }
        }
        #endregion

        #endregion

        #region ----- Private fields -----
        private const int ColumnType = 0;
        private const int ColumnFlags = 1;
        private const int ColumnTimestamp = 2;
        private const int ColumnMessage = 3;
        private readonly byte[] _byCoeData;
        private readonly EthercatSlaveConnectorEditor _editor;
        private readonly string _stTimeStamp;
        #endregion
    }

    #endregion
}
