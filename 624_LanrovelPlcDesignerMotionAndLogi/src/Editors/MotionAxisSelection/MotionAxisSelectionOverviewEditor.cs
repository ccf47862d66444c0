/*
 * Lists the motion axes below the edited connector's device and, while the controller is online,
 * asks the controller which drive and module kind each axis is connected to.
 * ConnectorEditorFrameAssigned walks the device tree to build the rows and registers three online
 * parameters. UpdateIndexReference then ties each row to a per-index reference parameter. Reading
 * is a small state machine that writes one request per index, fills a row from each reply and
 * requests the next index. A change of the update counter or the 400 ms timer restarts the cycle,
 * and table selections go to AxisConnectionHelper.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.PropertyView.Controls;
using PELTELOR.ElreVia.PropertyView2;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.Properties;
using Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.MotionNode;
using Lanrovel.PlcDesigner.Utilities.Contracts;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;

namespace Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.Editors.MotionAxisSelection
{
    public class MotionAxisSelectionOverviewEditor : UserControl, IEditorPage, IEditorPageAppearance2,
        IEditorPageAppearance, IParameterHost, IVisibleEditor
    {
        /// <summary>
        /// Editor that owns this page; its ConnectorEditorFrame and ConnectorId are used to look up
        /// the connector again on each reload, read and selection change.
        /// </summary>
        private IConnectorEditor editor;
        /// <summary>
        /// Object GUIDs of the axis devices found by the last ConnectorEditorFrameAssigned run,
        /// used to filter connection change events down to axes shown here.
        /// </summary>
        private List<Guid> AxisGuids = new List<Guid>();
        /// <summary>
        /// Last seen value of the update counter parameter; only a value different from this one
        /// triggers the state machine.
        /// </summary>
        private string UpdateInfo = "";
        /// <summary>
        /// Compared with differences of DateTime.Now.Ticks, which count 100 ns steps, so 20,000,000
        /// ticks is a wait of two seconds for a reply.
        /// </summary>
        private const long TIME_OUT = 20000000L;
        private const long PARAM_ID_AXISSELECTION = 0x80000021;
        private const long PARAM_ID_CONNECTEDDEVICE = 0x80000022;
        private const long PARAM_ID_UPDATECOUNTER = 0x80000023;
        /// <summary>
        /// Holds the number of reference entries; START + i, for i from 1 to that number, holds the
        /// axis name for read index i.
        /// </summary>
        private const long PAR_ID_CONNECTION_INDEX_REFERENCE_START = 0x80000030;
        /// <summary>
        /// Starts true, so the page is treated as hidden until the host sets IsHidden to false.
        /// </summary>
        private bool _bIsHidden = true;
        private ILanrovelOnlineParameterHandler onlineParameterHandler;
        /// <summary>
        /// Read cycle states: None before going online and after going offline, WaitForResponse
        /// while a request is pending, NewStart after a full pass, Error after a failed write.
        /// </summary>
        private enum State
        {
            None = 0,
            NewStart = 1,
            WriteStateRequest = 2,
            WaitForResponse = 3,
            Error = 4
        }

        private State state;
        /// <summary>
        /// Tick count taken when the last request was written, used for the TIME_OUT checks in
        /// OnlineValueReceived and timer_Tick.
        /// </summary>
        private long timeTicksAtNewRequest;
        internal AxisConnectionViewModel Model { get; }
        /// <summary>
        /// Rows returned by Model.Load; OnlineValueReceived, UpdateIndexReference and the offline
        /// handler walk this list.
        /// </summary>
        private List<AxisConnectionViewNode> ViewNodes;
        /// <summary>
        /// Index, counted from 1, of the entry whose reply is awaited; it is written into each
        /// request and matched against the row ParamId.
        /// </summary>
        private int lastReadIndex = 0;
        /// <summary>
        /// Highest index to read; ConnectorEditorFrameAssigned sets it to the last zero-based row
        /// index, and UpdateIndexReference overwrites it with the stored count before reading
        /// starts.
        /// </summary>
        private int MaxReadIndex = 0;
        /// <summary>
        /// Increments before each request and wraps from 255 to 0 as a byte; replies carrying
        /// another id are dropped.
        /// </summary>
        private byte requestId = 0;
        /// <summary>
        /// Guards the VisibleChanged subscription so repeated reloads do not add the handler more
        /// than once.
        /// </summary>
        private bool InitDone = false;
        /// <summary>
        /// Set when the update counter changes while a reply is pending, so a new pass starts as
        /// soon as the current one ends.
        /// </summary>
        private bool dataUpdated = false;
        private TreeTableView treeTableView;
        private IContainer components;
        private Timer timer;

        /// <summary>
        /// The tree table has to exist before the model is assigned to it, so AddTreeTable runs
        /// before the model is created.
        /// </summary>
        public MotionAxisSelectionOverviewEditor(IConnectorEditor editor, IConnector connector)
        {
            InitializeComponent();
            this.editor = editor;

            // The handler receives this control, which implements IParameterHost; Init, monitoring
            // and parameter writes below all go through it.
            onlineParameterHandler =
                APEnvironment.LanrovelUtilities.Online.CreateLanrovelOnlineParameterHandlerInstance(editor, connector, this);
            AddTreeTable();
            Model = new AxisConnectionViewModel();
            treeTableView.Model = Model;
        }

        /// <summary>
        /// The axis connection event is static, so the page subscribes only while it has a window
        /// handle; rows are built at once if a project is already loaded.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            MotionNodeUtilities.OnAxisConnectionChanged +=
                new EventHandler<MotionNodeUtilities.AxisConnectionChangedArgs>(AxisConnectionChangedEvt);
            Model.SelectionUpdated += SelectionUpdated;
            if (AxisConnectionHelper.IsProjectLoaded())
            {
                ConnectorEditorFrameAssigned();
            }
        }
                
        /// <summary>
        /// Removing a new delegate instance works because delegates compare by target and method;
        /// without the removal the static event would keep this control alive.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            MotionNodeUtilities.OnAxisConnectionChanged -=
                new EventHandler<MotionNodeUtilities.AxisConnectionChangedArgs>(AxisConnectionChangedEvt);
            Model.SelectionUpdated -= SelectionUpdated;
            base.OnHandleDestroyed(e);
        }

        /// <summary>
        /// Only selection events raised by this page's model are handled; the event argument's
        /// Child names the row whose connected slave changed.
        /// </summary>
        private void SelectionUpdated(object sender, EventArgs e)
        {
            if (!sender.Equals(Model))
            {
                return;
            }

            AxisConnectionViewNode SelectedItem = ((TreeTableModelEventArgs) e).Child as AxisConnectionViewNode;

            if (SelectedItem == null)
            {
                return;
            }

            treeTableView.BeginUpdate();
            // Looks up the connector again to get its host device GUID, then passes the row's axis
            // and its chosen slave to ChangeSlaveConnection.
            AxisConnectionHelper.Instance.ChangeSlaveConnection(this, ((IObject) ((IConnector3) editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, false))
                .GetHost()).MetaObject.ObjectGuid, SelectedItem.Axis, SelectedItem.ConnectedSlave);

            treeTableView.EndUpdate();
        }

        /// <summary>
        /// Rebuilds all rows from the project tree; it is called when the handle is created and
        /// again when a connection event carries an empty GUID.
        /// </summary>
        public void ConnectorEditorFrameAssigned()
        {
            if (
                !AxisConnectionHelper.IsProjectLoaded()) return;
            if (this.editor.ConnectorEditorFrame != null)
            {
                treeTableView.BeginUpdate();
                List<AxisConnectionViewModel.AxisConnectionEntryNode> enlist =
                    new List<AxisConnectionViewModel.AxisConnectionEntryNode>();
                // The GUID list and MaxReadIndex are reset so a reload does not keep axes from an
                // earlier run.
                AxisGuids.Clear();
                IConnector3 X50 =
                    (IConnector3) this.editor.ConnectorEditorFrame.GetConnector(this.editor.ConnectorId, false);
                MaxReadIndex = 0;
                int iIndex = 0;
                Guid ParentGuid = Guid.Empty;
                if (X50 != null)
                {
                    IDeviceObject host = (IDeviceObject) X50.GetHost();
                    if (host != null)
                    {
                        ParentGuid = host.MetaObject.ObjectGuid;
                    }
                    int handle = host.MetaObject.ProjectHandle;
                    foreach (Guid guid in host.MetaObject.SubObjectGuids)
                    {
                        IMetaObject TestData = SystemInstances.ObjectMgr.GetObjectToRead(handle, guid);
                        // Only connectors with this interface name are searched, compared
                        // case-insensitively by lowering both sides.
                        if ((TestData.Object is IConnector) &&
                            ((IConnector) TestData.Object).Interface.ToLower() ==
                            "lanrovel.LanrovelMotion.general".ToLower())
                        {
                            // GetOrderedSubGuids fixes the row order, which also fixes iIndex for
                            // each axis.
                            foreach (Guid MySubElementGUID in AxisConnectionHelper.GetOrderedSubGuids(TestData))
                            {
                                IMetaObject TestData2 = SystemInstances.ObjectMgr.GetObjectToRead(
                                    handle, MySubElementGUID);
                                if (TestData2.Object is IDeviceObject)
                                {
                                    if (
                                        ((IDeviceObject) TestData2.Object).DeviceIdentification.Type ==
                                            Common.DEVICE_TYPE_AXIS_UNI ||
                                        ((IDeviceObject) TestData2.Object).DeviceIdentification.Type ==
                                            Common.DEVICE_TYPE_AXISENC_UNI)
                                    {
                                        foreach (IConnector connector2 in
                                            ((IDeviceObject) TestData2.Object).Connectors)
                                        {
                                            // Each axis device can carry several connectors; only
                                            // the one with this module type holds the connected
                                            // slave parameters.
                                            if (connector2.ModuleType == Common.CONNECTOR_TYPE_LENZEMOTIONDRIVE_UNIVERSAL_CONNECTION)
                                            {
                                                IParameter TmpParam =
                                                    connector2.HostParameterSet.GetParameter(
                                                        Common.PAR_ID_CONNECTED_SLAVE);
                                                IParameter TmpParam2 =
                                                    connector2.HostParameterSet.GetParameter(
                                                        Common.PAR_ID_CONNECTED_SLAVE_INTERFACE_SLOT);
                                                // Axes without both the slave and the slot parameter
                                                // get no row and use no index.
                                                if ((TmpParam != null) && (TmpParam2 != null))
                                                {
                                                    bool encoder =
                                                        ((IDeviceObject) TestData2.Object).DeviceIdentification.
                                                        Type ==
                                                        Common.DEVICE_TYPE_AXISENC_UNI;
                                                    // Single quotes are stripped from the stored slave
                                                    // name, and the slot text is parsed as UInt16; for
                                                    // example a slave value 'Drive1' with slot "2"
                                                    // becomes SlaveEntry("Drive1", 2).
                                                    enlist.Add(
                                                        new AxisConnectionViewModel.AxisConnectionEntryNode(
                                                            TestData2.Name,
                                                            new AxisConnectionHelper.SlaveEntry(
                                                                TmpParam.Value.Replace("'", ""),
                                                                Convert.ToUInt16(TmpParam2.Value)), iIndex,
                                                            encoder));
                                                    AxisGuids.Add(TestData2.ObjectGuid);
                                                    // With three matching axes the indices are 0, 1 and
                                                    // 2, so MaxReadIndex ends at 2 here.
                                                    MaxReadIndex = iIndex;
                                                    iIndex++;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                ViewNodes = Model.Load(ParentGuid, enlist);
                treeTableView.EndUpdate();

                // Registers the update counter, the selection request and the connected device
                // reply as the parameters to watch online.
                long[] paramsOfInterest = new long[] {PARAM_ID_UPDATECOUNTER, PARAM_ID_AXISSELECTION, PARAM_ID_CONNECTEDDEVICE};
                this.onlineParameterHandler.Init(paramsOfInterest);
                
                if (!InitDone)
                {
                    VisibleChanged += AxisConnectionOverview_VisibleChanged;
                    InitDone = true;
                }
            }
            
        }

        /// <summary>
        /// Reads how many reference entries the connector holds and sets ParamId on each row whose
        /// axis name matches entry i, so replies for index i find their row.
        /// </summary>
        private void UpdateIndexReference()
        {
            // Determine currently max index
            IConnector TmpX50 = this.editor.ConnectorEditorFrame.GetConnector(this.editor.ConnectorId, false);
            if (TmpX50 != null)
            {
                int iMax = 0;
                if (TmpX50.HostParameterSet.Contains(PAR_ID_CONNECTION_INDEX_REFERENCE_START))
                {
                    iMax = Convert.ToInt16(((IDataElement)TmpX50.HostParameterSet.GetParameter(PAR_ID_CONNECTION_INDEX_REFERENCE_START)).Value);
                }
                // MaxReadIndex becomes the stored count, or 0 if the parameter is missing, in
                // which case BeginNewStateReadOperation starts nothing.
                MaxReadIndex = iMax;

                for (int i = 1; i <= iMax; i++)
                {
                    string axisName = ((IDataElement)TmpX50.HostParameterSet.GetParameter(PAR_ID_CONNECTION_INDEX_REFERENCE_START + i)).Value;
                    // Entries wrapped in ADR( ) are unwrapped; "ADR(Axis1)" has length 10, so
                    // Substring(4, 5) gives "Axis1".
                    if (axisName.StartsWith("ADR(") && axisName.EndsWith(")"))
                    {
                        axisName = axisName.Substring(4, axisName.Length - 5);
                    }
                    foreach (AxisConnectionViewNode Node in ViewNodes)
                    {
                        // Every row with a matching axis name gets the parameter id, so duplicate
                        // names would share one index.
                        if (Node.Axis == axisName)
                        {
                            Node.ParamId = PAR_ID_CONNECTION_INDEX_REFERENCE_START + i;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Ends the online handler's work when the editor frame lets go of this page.
        /// </summary>
        public void ConnectorEditorFrameReleased()
        {
            this.onlineParameterHandler.Destroy();            
        }

        public Control Control
        {
            get { return this; }
        }

        public Icon Icon
        {
            get
            {
               return null;
            }
        }

        public string PageName
        {
            get { return Resources.TabNameOverviewConnetcions; }
        }

        public string PageIdentifier
        {
            get { return "HalloHallo123"; }
        }

        public bool HasOnlineMode
        {
            get
            {
                return true;
            }
        }

        private void AddTreeTable()
        {
            this.treeTableView = new PELTELOR.ElreVia.PropertyView.Controls.TreeTableView();
            this.SuspendLayout();

            this.treeTableView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeTableView.AllowDrop = false;
            this.treeTableView.BackColor = System.Drawing.SystemColors.Window;
            this.treeTableView.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.treeTableView.DoNotShrinkColumnsAutomatically = false;
            this.treeTableView.ForceFocusOnClick = true;
            this.treeTableView.GridLines = true;
            this.treeTableView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
            this.treeTableView.HideSelection = true;
            this.treeTableView.ImmediateEdit = true;
            this.treeTableView.Indent = 20;
            this.treeTableView.KeepColumnWidthsAdjusted = true;
            this.treeTableView.Model = null;
            this.treeTableView.MultiSelect = false;
            this.treeTableView.Name = "treeTableView";
            this.treeTableView.NoSearchStrings = false;
            this.treeTableView.OpenEditOnDblClk = true;
            this.treeTableView.ReadOnly = false;
            this.treeTableView.Scrollable = true;
            this.treeTableView.ShowLines = true;
            this.treeTableView.ShowPlusMinus = false;
            this.treeTableView.ShowRootLines = true;
            this.treeTableView.ToggleOnDblClk = false;
            this.treeTableView.ShowRootLines = true;

            this.Controls.Add(this.treeTableView);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// The host sets this when the page is hidden or shown; monitoring is suspended or resumed
        /// to match.
        /// </summary>
        public bool IsHidden
        {
            set
            {
                _bIsHidden = value;
                if (_bIsHidden)
                {
                    (this.onlineParameterHandler as ILanrovelOnlineParameterHandler).SuspendMonitoring();
                }
                else
                {
                    (this.onlineParameterHandler as ILanrovelOnlineParameterHandler).ResumeMonitoring();
                }
            }
            get { return _bIsHidden; }
        }

        /// <summary>
        /// Runs only when the page is visible and online: it maps rows to indices, resumes
        /// monitoring, starts the first request and enables the retry timer.
        /// </summary>
        private void InitNewStartSequence()
        {
            if (this.Visible && this.onlineParameterHandler.IsOnline)
            {
                UpdateIndexReference();
                this.onlineParameterHandler.ResumeMonitoring();
                BeginNewStateReadOperation();
                timer.Enabled = true;
            }
        }

        /// <summary>
        /// Starts a pass at index 1 and clears dataUpdated; returns false when offline or when
        /// there are no entries to read.
        /// </summary>
        private bool BeginNewStateReadOperation()
        {
            if ((this.onlineParameterHandler.IsOnline == false) || (MaxReadIndex == 0))
            {
                return false;
            }
            dataUpdated = false;
            lastReadIndex = 1;
            state = State.WriteStateRequest;
            return WriteStateRequest();
        }

        /// <summary>
        /// Packs the request id into bits 24 to 31 and the read index from bit 4 upward; requestId
        /// 3 and index 2 give 0x03000020.
        /// </summary>
        private bool WriteStateRequest()
        {
            if (this.onlineParameterHandler.IsOnline == false)
            {
                return false;
            }

            requestId++;
            uint value = ((uint)requestId << 24) | (uint)(lastReadIndex << 4);

            // A successful write starts the timeout clock; a failed one leaves the Error state so
            // the timer or the next counter change retries.
            if (this.onlineParameterHandler.WriteParameterValue(PARAM_ID_AXISSELECTION, value))
            {
                this.state = State.WaitForResponse;
                this.timeTicksAtNewRequest = DateTime.Now.Ticks;
            }
            else
            {
                state = State.Error;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Replies arrive as text fields split by '|': request id, connected drive, and an optional
        /// extra info field.
        /// </summary>
        public void OnlineValueReceived(long parameterId, object value, IOnlineVarRef varRef)
        {
            if (parameterId == PARAM_ID_CONNECTEDDEVICE)
            {
                // Replies are only handled while a request is pending; others are ignored.
                if (state == State.WaitForResponse)
                {
                    string Answer = value.ToString();
                    if (Answer.Length < 0)
                        return;

                    string[] AnswerDataPairs = Answer.Split('|');
                    if (AnswerDataPairs.Length < 2) return;
                    
                    // A reply whose first field is not the current requestId belongs to an earlier
                    // request and is dropped; with requestId 5 only "5|..." is accepted.
                    if (AnswerDataPairs[0].ToLower().Trim() != requestId.ToString().ToLower().Trim()) return;

                    foreach (AxisConnectionViewNode Node in ViewNodes)
                    {
                        // The row is found through the ParamId set in UpdateIndexReference; if no
                        // row has that id the reply is still counted and reading moves on.
                        if (Node.ParamId == PAR_ID_CONNECTION_INDEX_REFERENCE_START + lastReadIndex)
                        {
                            string[] Value;
                            if (AnswerDataPairs.Length > 2)
                            {
                                Value = BuildDisplayedInfos(AnswerDataPairs[1], AnswerDataPairs[2]);
                            }
                            else
                            {
                                Value = BuildDisplayedInfos(AnswerDataPairs[1], "");
                            }
                            // Column 2 gets the connected drive text and column 3 the module kind,
                            // both from BuildDisplayedInfos.
                            Node.SetValue(2, Value[0]);
                            Node.SetValue(3, Value[1]);
                        }
                    }

                    lastReadIndex++;
                    // Requests go on up to and including MaxReadIndex; with MaxReadIndex 3 the
                    // indices read are 1, 2 and 3.
                    if (lastReadIndex < (MaxReadIndex + 1))
                    {
                        WriteStateRequest();
                    }
                    else
                    {
                        lastReadIndex = 1;
                        state = State.NewStart;
                        // After a full pass a new one starts at once only if the counter changed
                        // meanwhile; otherwise the next counter change starts it.
                        if (dataUpdated) BeginNewStateReadOperation();
                    }
                }
            }
            else if (parameterId == PARAM_ID_UPDATECOUNTER)
            {
                string tmpUpdateInfo = value.ToString();
                if (tmpUpdateInfo.Length < 0) return;
                if (tmpUpdateInfo != UpdateInfo)
                {
                    // In None or WriteStateRequest nothing is started, but the new counter value
                    // is still stored below.
                    switch (state)
                    {
                        case State.NewStart:
                        case State.Error:
                            {
                                this.BeginNewStateReadOperation();
                            }
                            break;

                        case State.WaitForResponse:
                            {
                                // A pending request older than TIME_OUT is given up and a new pass
                                // begins; a newer one only marks that data changed.
                                if ((DateTime.Now.Ticks - timeTicksAtNewRequest) > TIME_OUT)
                                {
                                    BeginNewStateReadOperation();
                                }
                                else
                                {
                                    dataUpdated = true;
                                }
                            }
                            break;
                    }

                    // Stored in every case so the same counter value does not trigger again.
                    this.UpdateInfo = tmpUpdateInfo;
                }
            }
        }

        /// <summary>
        /// Bad values are ignored, so rows keep their last shown text.
        /// </summary>
        public void OnlineValueIsBad(long parameterId, IOnlineVarRef varRef)
        {
        }

        /// <summary>
        /// Starts reading when visible; the model is switched to online mode in either case.
        /// </summary>
        public void PLCStateChangedToOnline()
        {
            if (this.Visible)
            {
                InitNewStartSequence();
            }
            Model.ChangeToOnline();
        }

        public bool IsOnlineConnectioneToDo()
        {
            return true;
        }

        /// <summary>
        /// Stops the state machine and timer and clears the drive column; column 3 keeps its last
        /// text.
        /// </summary>
        public void PLCStateChangedToOffline()
        {
            
            state = State.None;
            timer.Enabled = false;
            foreach (AxisConnectionViewNode Node in ViewNodes)
            {
                Node.SetValue(2, "");
            }
            Model.ChangeToOffline();
        }

        /// <summary>
        /// Returns the drive text and the module kind; a drive of the form "name;number" is passed
        /// to GenerateShownDeviceName, and the extra info is read as "kind;subkind;mode".
        /// </summary>
        private string[] BuildDisplayedInfos(string ConnectedDrive, string AddInfo)
        {
            string[] RetVal = new string[2];
            RetVal[0] = ConnectedDrive.Trim();

            if (RetVal[0].Contains(";"))
            {
                string[] strArray = RetVal[0].Split(';');
                if (strArray.Length == 2)
                {
                    RetVal[0] = AxisConnectionHelper.GenerateShownDeviceName(strArray[0],
                        Convert.ToInt16(strArray[1]));
                }
            }

            // "Application" stays the kind when the extra info is empty, has fewer than three
            // fields or holds an unknown kind code.
            RetVal[1] = "Application";
            if (AddInfo.Length > 0)
            {
                string[] infos = AddInfo.Split(';');

                // The third field adds a suffix to the drive text; "Drive1" with info "302;5;1"
                // becomes "Drive1 (virtual)" with kind SCARA_3DOF.
                if (infos.Length >= 3)
                {
                    switch (infos[2].ToLower().Trim())
                    {
                        case ("1"):
                            RetVal[0] += " (virtual)";
                            break;
                        case ("2"):
                            RetVal[0] += " (simulated)";
                            break;
                        case ("3"):
                            RetVal[0] += " (diEncoderPosition)";
                            break;
                    }
                    switch (infos[0].ToLower().Trim())
                    {
                        case "102":
                            RetVal[1] = "Application";
                            break;

                        case "302":
                            RetVal[1] = "RobotKinematics";
                            // For kinds 302 and 501 the second field selects a more specific name;
                            // an unknown second field leaves the general name set just above.
                            switch (infos[1].ToLower().Trim())
                            {
                                case "2":
                                    RetVal[1] = "DELTA3_3DOF";
                                    break;
                                case "3":
                                    RetVal[1] = "PORTAL_3DOF";
                                    break;
                                case "5":
                                    RetVal[1] = "SCARA_3DOF";
                                    break;
                                case "6":
                                    RetVal[1] = "SCARA_4DOF";
                                    break;
                                case "7":
                                    RetVal[1] = "DELTA2_2DOF";
                                    break;
                                case "8":
                                    RetVal[1] = "BELTKINEMATIC_2DOF";
                                    break;
                                case "9":
                                    RetVal[1] = "ARTICULATEDP_4DOF";
                                    break;
                                case "10":
                                    RetVal[1] = "PORTAL_6DOF";
                                    break;
                                case "11":
                                    RetVal[1] = "ARTICULATEDROBOT_6DOF";
                                    break;
                                case "12":
                                    RetVal[1] = "LINEARDELTA3_3DOF";
                                    break;
                                case "13":
                                    RetVal[1] = "DELTA3_5DOF";
                                    break;
                                case "14":
                                    RetVal[1] = "PORTAL_4DOF";
                                    break;
                                case "15":
                                    RetVal[1] = "GENERIC_4DOF";
                                    break;
                                case "16":
                                    RetVal[1] = "LINEARDELTA3_4DOF";
                                    break;
                                case "17":
                                    RetVal[1] = "DELTA3_4DOF";
                                    break;
                                case "18":
                                    RetVal[1] = "TDELTA3_3DOF";
                                    break;
                                case "19":
                                    RetVal[1] = "TDELTA3_4DOF";
                                    break;
                                case "20":
                                    RetVal[1] = "TDELTA3_5DOF";
                                    break;
                                case "21":
                                    RetVal[1] = "PORTAL_AB_5DOF";
                                    break;
                                case "22":
                                    RetVal[1] = "PORTAL_AC_5DOF";
                                    break;
                                case "23":
                                    RetVal[1] = "PORTAL_BC_5DOF";
                                    break;
                            }
                            break;
                        case "402":
                            RetVal[1] = "MotionAxis";
                            break;
                        case "501":
                            RetVal[1] = "TechnologyModule";
                            switch (infos[1].ToLower().Trim())
                            {
                                case "1":
                                    RetVal[1] = "VirtualMaster";
                                    break;
                                case "2":
                                    RetVal[1] = "SyncPos";
                                    break;
                                case "3":
                                    RetVal[1] = "ElectronicGearbox";
                                    break;
                                case "4":
                                    RetVal[1] = "FlexCam";
                                    break;
                                case "5":
                                    RetVal[1] = "TablePositioning";
                                    break;
                                case "6":
                                    RetVal[1] = "WinderDancer";
                                    break;
                                case "7":
                                    RetVal[1] = "WinderTension";
                                    break;
                                case "8":
                                    RetVal[1] = "SyncAndCorrection";
                                    break;
                                case "9":
                                    RetVal[1] = "CrossCutter";
                                    break;
                                case "10":
                                    RetVal[1] = "FlyingSaw";
                                    break;
                                case "11":
                                    RetVal[1] = "PickAndPlace";
                                    break;
                                case "12":
                                    RetVal[1] = "SmartTrack";
                                    break;
                                case "13":
                                    RetVal[1] = "MagicTrack";
                                    break;
                                case "14":
                                    RetVal[1] = "Traverser";
                                    break;
                                case "15":
                                    RetVal[1] = "TemperatureControl";
                                    break;
                                case "16":
                                    RetVal[1] = "BasicMotion";
                                    break;
                                case "17":
                                    RetVal[1] = "TrackPickAndPlace";
                                    break;
                                case "18":
                                    RetVal[1] = "StackerCrane";
                                    break;
                                case "19":
                                    RetVal[1] = "StackerCraneAxisControl";
                                    break;
                                case "21":
                                    RetVal[1] = "SpeedControl";
                                    break;
                                case "22":
                                    RetVal[1] = "FollowSetValues";
                                    break;
                            }
                            break;
                        case "500":
                            RetVal[1] = "TechnologyFunctions";
                            break;
                        case "503":
                            RetVal[1] = "TechnologyApplication";
                            break;
                        case "504":
                            RetVal[1] = "MachineModule";
                            break;
                        case "551":
                            RetVal[1] = "GeneralMachineModule";
                            break;
                        case "502":
                            RetVal[1] = "GeneralApplicationModule";
                            break;
                    }
                }
            }

            return RetVal;
        }

        /// <summary>
        /// Each time the page becomes visible while online, a fresh read sequence is started.
        /// </summary>
        private void AxisConnectionOverview_VisibleChanged(object sender, EventArgs e)
        {
            if (this.Visible && this.onlineParameterHandler.IsOnline)
            {
                InitNewStartSequence();
            }
        }

        /// <summary>
        /// An empty GUID means the whole axis setup must be rebuilt; otherwise only events for axes
        /// listed here are handled.
        /// </summary>
        private void AxisConnectionChangedEvt(object sender, MotionNodeUtilities.AxisConnectionChangedArgs e)
        {
            // GUID is empty if Axissetup has to be reloaded (new project loaded)
            if (e.ObjectGuid == Guid.Empty)
            {
                if (AxisConnectionHelper.IsProjectLoaded()) ConnectorEditorFrameAssigned();
            }
            else if (AxisGuids.Contains(e.ObjectGuid))
            {
                foreach (AxisConnectionViewNode Node in ViewNodes)
                {
                    if (Node.Axis == e.AxisName)
                    {
                        // Only the first row with the event's axis name gets the new default
                        // connection.
                        Node.ChangeDefaultConnection(e.Connection);
                        break;
                    }
                }

                // Every row rebuilds its selection list after one axis changed.
                foreach (AxisConnectionViewNode Node in ViewNodes)
                {
                    Node.RefreshSelectionList();
                }
            }
        }

        /// <summary>
        /// Runs every 400 ms; hiding the page stops the timer until InitNewStartSequence enables it
        /// again.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            if (!this.Visible)
            {
                timer.Enabled = false;
                return;
            }

            // Retries a timed-out request or a failed write; other states wait for the update
            // counter instead.
            switch (state)
            {
                case State.WaitForResponse:
                    {
                        if ((DateTime.Now.Ticks - timeTicksAtNewRequest) > TIME_OUT)
                        {
                            BeginNewStateReadOperation();
                        }
                        break;
                    }
                case State.Error:
                    {
                        BeginNewStateReadOperation();
                        break;
                    }
            }
        }

        /// <summary>
        /// The components container holds the timer, so disposing it stops and releases the timer.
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
        /// Creates the retry timer with a 400 ms interval and wires it to timer_Tick; it stays
        /// disabled until a read sequence starts.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MotionAxisSelectionOverviewEditor));
            this.timer = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();

            this.timer.Interval = 400;
            this.timer.Tick += new System.EventHandler(this.timer_Tick);

            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "MotionAxisSelectionOverviewEditor";
            this.ResumeLayout(false);
        }
    }
}
