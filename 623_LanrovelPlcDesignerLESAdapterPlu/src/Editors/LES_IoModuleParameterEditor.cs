/*
 * Hosts a shared tab page control inside its panel and forwards most editor-page members to it,
 * adding a task selector and a diagnostic error-state box above it. When the window handle is
 * created, it fills the task combo box from the primary project and registers parameter 400200
 * with an OnlineParameterHandler that calls back into the IParameterHost members. It also
 * subscribes to login/logout and object add/remove/rename events, and OnHandleDestroyed undoes
 * each of these. Save writes the chosen task guid, wrapped in single quotes, into parameter 400105
 * before the inner control saves. Each timer tick suspends monitoring of a hidden page and
 * reconnects a visible one.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.TaskConfig;
using Lanrovel.PlcDesigner.Common;
using Lanrovel.PlcDesigner.Common.IoModules;
using Lanrovel.PlcDesigner.LESAdapter.Contracts;
using Lanrovel.PlcDesigner.LESAdapter.Plugin;
using Lanrovel.PlcDesigner.LESAdapter.Plugin.Properties;
using Lanrovel.Engineering.AddInManagement.Contracts.Model;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.Editors
{
    public partial class LES_IoModuleParameterEditor : UserControl, IParameterHost, PELTELOR.ElreVia.DeviceEditor.IEditorPage, ILesEditorPage, PELTELOR.ElreVia.DeviceEditor.IEditorPageAppearance2, PELTELOR.ElreVia.DeviceEditor.IEditorPageAppearance, PELTELOR.ElreVia.DeviceEditor.IVisibleEditor, PELTELOR.ElreVia.Core.OnlineHelp.IHasAssociatedOnlineHelpTopic
    {
        /// <summary>
        /// Inner page control that does the generic editing work; IsHidden, help, reload, save and
        /// frame members cast it to the matching interface and forward to it.
        /// </summary>
        private LES_AdapterTabPageControlBase lesAdpaterTabPageControl;

        /// <summary>
        /// Holds a <see cref="Hashtable"/> with all task on the plc <c>(Key: GUID, Value: Name)</c>
        /// </summary>
        private Hashtable taskList = new Hashtable();
        /// <summary>
        /// Supplies the connector editor frame and connector id that every connector lookup in this
        /// class goes through.
        /// </summary>
        private PELTELOR.ElreVia.DeviceEditor.IConnectorEditor editor;
        /// <summary>
        /// Looked up by the host device's object guid in OnHandleCreated; only IsConnected is read
        /// from it there.
        /// </summary>
        private PELTELOR.ElreVia.Core.Online.IOnlineDevice onlineDevice;
        private bool ignoreSelectionInComboBox;

        /// <summary>
        /// Holds the reference to the <see cref="OnlineParameterHandler"/> which handles all online values for the
        /// Parameters of the IO module.
        /// </summary>
        private OnlineParameterHandler onlineParameterHandler;

        /// <summary>
        /// Ids handed to the online handler; OnHandleCreated refills it with the single diagnostic
        /// id 400200.
        /// </summary>
        private readonly List<long> parameterIds = new List<long>();
        /// <summary>
        /// Var ref on parameter 400103, created when switching online; DisableMonitoringOnTarget
        /// writes through it, and it is released on going offline and on handle destruction.
        /// </summary>
        private IOnlineVarRef onlineRefCommand;
        /// <summary>
        /// Set when the page becomes visible or monitoring is enabled; DisableMonitoringOnTarget
        /// clears it, so a hidden page has the deactivation sent only once by the timer.
        /// </summary>
        private bool monitoringActive = false;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TextBox tbErrorState;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cbTaskList;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Panel panel;
        private System.Windows.Forms.Timer timer;

        /// <summary>
        /// The designer controls are built first so that panel exists before the inner tab control
        /// is docked into it; the remaining arguments pass to the inner control unchanged.
        /// </summary>
        public LES_IoModuleParameterEditor(PELTELOR.ElreVia.DeviceEditor.IConnectorEditor editor, IAddInControlDescription addInControlDesc, int indexAddInToolControlDescription, object lesDeviceContextObject)
        {
            InitializeComponent();

            this.editor = editor;

            lesAdpaterTabPageControl = new LES_AdapterTabPageControlBase(editor, addInControlDesc, indexAddInToolControlDescription, lesDeviceContextObject);
            lesAdpaterTabPageControl.Dock = DockStyle.Fill;
            panel.Controls.Add(lesAdpaterTabPageControl);
        }

        /// <summary>
        /// Each subscription made here is paired with an unsubscribe in OnHandleDestroyed, so a
        /// recreated handle does not leave duplicate handlers.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {

            IConnector connector = this.GetSliceConnector();
            // The combo box is filled before the online handler exists, so its selection reflects
            // the stored parameter 400105 from the start.
            this.UpdateTaskList(connector);

            // The IConnector5 cast reaches the host device, whose object guid identifies the
            // online device.
            this.onlineDevice = PELTELOR.ElreVia.Core.SystemInstances.OnlineMgr.GetOnlineDevice(((IConnector5)this.GetSliceConnector()).GetHost().MetaObject.ObjectGuid);

            // The task can only be picked while offline; the logout handler enables the combo
            // again.
            if (this.onlineDevice.IsConnected)
            {
                this.cbTaskList.Enabled = false;
            }

            // Cleared first so a recreated handle does not register 400200 twice.
            parameterIds.Clear();      

            parameterIds.Add(400200);

            // The editor passes itself as the IParameterHost, so the handler reports values
            // through OnlineValueReceived and OnlineValueIsBad.
            this.onlineParameterHandler = new OnlineParameterHandler(editor, connector, this);
            this.onlineParameterHandler.Init(parameterIds.ToArray());

            this.VisibleChanged += this.IoSliceParameterEditor_VisibleChanged;

            // A disabled device is treated as offline: the combo stays usable and monitoring is
            // not flagged.
            if (this.onlineParameterHandler.IsOnline && !connector.GetDeviceObject().Disable)
            {
                this.cbTaskList.Enabled = false;
                EnableMonitoringOnTarget();
            }

            PELTELOR.ElreVia.Core.SystemInstances.OnlineMgr.AfterApplicationLogin += LES_IoModuleParameterEditor_AfterApplicationLogin;
            ((PELTELOR.ElreVia.Core.Online.IOnlineManager6)PELTELOR.ElreVia.Core.SystemInstances.OnlineMgr).BeforeApplicationLogout += LES_IoModuleParameterEditor_BeforeApplicationLogout;
            PELTELOR.ElreVia.Core.SystemInstances.ObjectMgr.ObjectAdded += ObjectMgr_ObjectAdded;
            PELTELOR.ElreVia.Core.SystemInstances.ObjectMgr.ObjectRemoved += ObjectMgr_ObjectRemoved;
            PELTELOR.ElreVia.Core.SystemInstances.ObjectMgr.ObjectRenamed += ObjectMgr_ObjectRenamed;

            base.OnHandleCreated(e);

        }

        /// <summary>
        /// The handler is destroyed before the command var ref is released, and all event handlers
        /// are then detached.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            onlineParameterHandler.Destroy();

            //Release OnlineRefCommand
            if (onlineRefCommand != null)
            {
                onlineRefCommand.Release();
                onlineRefCommand = null;
            }

            PELTELOR.ElreVia.Core.SystemInstances.OnlineMgr.AfterApplicationLogin -= LES_IoModuleParameterEditor_AfterApplicationLogin;
            ((PELTELOR.ElreVia.Core.Online.IOnlineManager6)PELTELOR.ElreVia.Core.SystemInstances.OnlineMgr).BeforeApplicationLogout -= LES_IoModuleParameterEditor_BeforeApplicationLogout;
            PELTELOR.ElreVia.Core.SystemInstances.ObjectMgr.ObjectAdded -= ObjectMgr_ObjectAdded;
            PELTELOR.ElreVia.Core.SystemInstances.ObjectMgr.ObjectRemoved -= ObjectMgr_ObjectRemoved;
            PELTELOR.ElreVia.Core.SystemInstances.ObjectMgr.ObjectRenamed -= ObjectMgr_ObjectRenamed;
            this.VisibleChanged -= this.IoSliceParameterEditor_VisibleChanged;

            base.OnHandleDestroyed(e);
        }

        /// <summary>
        /// Called if a Online-Connection to a Device has been closed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void LES_IoModuleParameterEditor_BeforeApplicationLogout(object sender, OnlineCancelEventArgs e)
        {
            // Unlike PLCStateChangedToOffline, this enables the combo without checking whether the
            // device is disabled.
            this.cbTaskList.Enabled = true;
        }

        /// <summary>
        /// Called if a Online-Connection to a Device has been opened.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void LES_IoModuleParameterEditor_AfterApplicationLogin(object sender, OnlineEventArgs e)
        {
            this.cbTaskList.Enabled = false;
        }

        /// <summary>
        /// Requests the connector with false, whereas Save and the combo handler pass true.
        /// </summary>
        private IConnector GetSliceConnector()
        {
            return this.editor.ConnectorEditorFrame.GetConnector(this.editor.ConnectorId, false);
        }

        #region Static Methods
        /// <summary>
        /// Searches two levels: the device's children for a PLC logic object, then that object's
        /// children for an application object. For a device with children [X, PLC logic] and PLC
        /// logic children [A], it returns A. It returns null when there is no match.
        /// </summary>
        public static PELTELOR.ElreVia.ApplicationObject.IApplicationObject GetIOUpdateApplication(int nProjectHandle, PELTELOR.ElreVia.DeviceObject.IDeviceObject plc)
        {
            // Takes the applicaiton
            foreach (System.Guid appGUID in plc.MetaObject.SubObjectGuids)
            {
                PELTELOR.ElreVia.Core.Objects.IMetaObject plcLogicMetaObject = PELTELOR.ElreVia.Core.SystemInstances.ObjectMgr.GetObjectToRead(nProjectHandle, appGUID);

                if (plcLogicMetaObject.Object is PELTELOR.ElreVia.PlcLogicObject.IPlcLogicObject)
                {
                    // Takes the Plc Logic Object
                    foreach (System.Guid appObjectGUID in plcLogicMetaObject.SubObjectGuids)
                    {
                        PELTELOR.ElreVia.Core.Objects.IMetaObject applicationMetaObject = PELTELOR.ElreVia.Core.SystemInstances.ObjectMgr.GetObjectToRead(nProjectHandle, appObjectGUID);

                        if (applicationMetaObject.Object is PELTELOR.ElreVia.ApplicationObject.IApplicationObject)
                        {
                            // The first application found wins; any further ones are ignored.
                            return (PELTELOR.ElreVia.ApplicationObject.IApplicationObject)applicationMetaObject.Object;
                        }
                    }
                }
            }

            return null;
        }
        #endregion Static Methods

        #region IEditorPage Members

        public System.Windows.Forms.Control Control
        {
            // The page is its own hosted control.
            get { return this; }
        }
        #endregion

        #region IEditorPageAppearance2 Members

        public System.Drawing.Icon Icon
        {
            get { return null; }
        }

        public string PageName
        {
            get { return Resources.IoModuleEditorTabName; }
        }
        #endregion

        #region ILesEditorPage Members

        public string PageIdentifier
        {
            // Fixed identifier string for this page.
            get { return "LesIoSliceParameterEditor"; }
        }

        #endregion

        #region IVisibleEditor Members

        public bool HasOnlineMode
        {
            get { return true; }
        }

        /// <summary>
        /// The hidden flag lives in the inner control; this page only relays it.
        /// </summary>
        public bool IsHidden
        {
            get { return ((PELTELOR.ElreVia.DeviceEditor.IVisibleEditor)this.lesAdpaterTabPageControl).IsHidden; }
            set { ((PELTELOR.ElreVia.DeviceEditor.IVisibleEditor)this.lesAdpaterTabPageControl).IsHidden = value; }
        }

        #endregion

        public void ConnectorEditorFrameAssigned()
        {
            ((ILesEditorPage)lesAdpaterTabPageControl).ConnectorEditorFrameAssigned();
        }

        public void ConnectorEditorFrameReleased()
        {
            ((ILesEditorPage)lesAdpaterTabPageControl).ConnectorEditorFrameReleased();
        }

        #region IHasAssociatedOnlineHelpTopic Members

        public string GetOnlineHelpKeyword()
        {
            return ((PELTELOR.ElreVia.Core.OnlineHelp.IHasAssociatedOnlineHelpTopic)this.lesAdpaterTabPageControl).GetOnlineHelpKeyword();
        }

        public string GetOnlineHelpUrl()
        {
            return ((PELTELOR.ElreVia.Core.OnlineHelp.IHasAssociatedOnlineHelpTopic)this.lesAdpaterTabPageControl).GetOnlineHelpUrl();
        }

        #endregion

        public void Reload()
        {
            ((ILesEditorPage)lesAdpaterTabPageControl).Reload();
        }

        public void RemoveAddInControl()
        {
            ((ILesEditorPage)lesAdpaterTabPageControl).RemoveAddInControl();
        }

        /// <summary>
        /// Only the task parameter is written here; every other parameter is saved by the inner
        /// control afterwards.
        /// </summary>
        public void Save(bool bCommit)
        {
            if (this.cbTaskList.SelectedItem != null)
            {
                Guid selectedGuid = ((ComboBoxTaskEntry)this.cbTaskList.SelectedItem).guidTask;
                // Requests the connector with true here, and its parameter 400105 receives the new
                // value.
                PELTELOR.ElreVia.DeviceObject.IParameter objTask = this.editor.ConnectorEditorFrame.GetConnector(this.editor.ConnectorId, true).HostParameterSet.GetParameter(400105);
                int projectHandle = PELTELOR.ElreVia.Core.SystemInstances.Engine.Projects.PrimaryProject.Handle;
                if (objTask != null)
                {
                    // The empty guid is kept as is. A guid whose task was deleted fails
                    // ExistsObject and is stored as the empty guid.
                    if (selectedGuid != Guid.Empty && PELTELOR.ElreVia.Core.SystemInstances.ObjectMgr.ExistsObject(projectHandle, selectedGuid))
                    {
                        // Written as the guid wrapped in single quotes; UpdateTaskList strips the
                        // first and last character to parse it back.
                        objTask.Value = string.Format("'{0}'", selectedGuid.ToString());
                    }
                    else
                    {
                        // Any other INVALID task should be removed
                        objTask.Value = string.Format("'{0}'", System.Guid.Empty.ToString());
                    }
                }
            }

            ((ILesEditorPage)lesAdpaterTabPageControl).Save(bCommit);
        }

        #region Internal
        #region Online change handling methods

        /// <summary>
        /// Handles only the page becoming visible; the timer and OnlineValueReceived suspend
        /// monitoring when it is hidden.
        /// </summary>
        private void IoSliceParameterEditor_VisibleChanged(object sender, EventArgs e)
        {
            try
            {
                if (this.Visible)
                {
                    // Monitoring resumes before the combo's enabled state is decided from the
                    // online state and device.
                    this.onlineParameterHandler.ResumeMonitoring();
                    if (this.onlineParameterHandler.IsOnline && !this.GetSliceConnector().GetDeviceObject().Disable)
                    {
                        this.cbTaskList.Enabled = false;
                    }
                    else
                    {
                        this.cbTaskList.Enabled = true;
                    }
                    //if dialog needs to monitor, we have to activate monitoring on target!
                    this.monitoringActive = true;
                }
            }
            catch (Exception ex)
            {
                // Errors are reported through the message service with the device name instead of
                // being rethrown.
                var device = this.GetSliceConnector().GetDeviceObject();
                ((PELTELOR.ElreVia.Core.IMessageService3)PELTELOR.ElreVia.Core.SystemInstances.Engine.MessageService).Error("Error in PlugIn CPC200Slice in\nEvent: VisibleChanged.\nSlice name: " + device.MetaObject.Name + "\n\n" + ex.Message, "Lanrovel.PLCDesigner3.CPC200Slice.IoSliceParameterEditor_VisibleChanged");
            }
        }

        /// <summary>
        /// Does not store the selection; Save reads the selected item when the page is saved.
        /// </summary>
        private void cbTaskList_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (this.ignoreSelectionInComboBox)
            {
                return;
            }

            // The returned connector is discarded.
            this.editor.ConnectorEditorFrame.GetConnector(this.editor.ConnectorId, true);
        }

        /// <summary>
        /// Called when a object in the project has been renamed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ObjectMgr_ObjectRenamed(object sender, PELTELOR.ElreVia.Core.Objects.ObjectRenamedEventArgs e)
        {
            //if a object has been renamed, then check if it is a task
            if (this.taskList.ContainsKey(e.ObjectGuid))
            {
                // Only guids already in taskList cause a rebuild, so renaming non-task objects is
                // ignored.
                this.UpdateTaskList(this.GetSliceConnector());
            }
        }

        /// <summary>
        /// Called when a object in the project is about to be removed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ObjectMgr_ObjectRemoved(object sender, PELTELOR.ElreVia.Core.Objects.ObjectRemovedEventArgs e)
        {
            //if a object has been removed, then check if it is a task
            if (this.taskList.ContainsKey(e.MetaObject.ObjectGuid))
            {
                // The rebuild also resets the selection from stored parameter 400105, dropping any
                // unsaved pick.
                this.UpdateTaskList(this.GetSliceConnector());
            }
        }

        /// <summary>
        /// Called when a object in the project has been added.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ObjectMgr_ObjectAdded(object sender, PELTELOR.ElreVia.Core.Objects.ObjectEventArgs e)
        {
            //if a object has been added, then check if it is a task
            if (PELTELOR.ElreVia.Core.SystemInstances.ObjectMgr.GetObjectToRead(e.ProjectHandle, e.ObjectGuid).Object is ITaskObject)
            {
                // The object is read to test its type; a new task object causes a full rebuild.
                this.UpdateTaskList(this.GetSliceConnector());
            }
        }

        #endregion

        #region IParameterHost Members

        /// <summary>
        /// If any OnlineValue was received this method will be called
        /// </summary>
        public void OnlineValueReceived(long parameterId, object value, PELTELOR.ElreVia.Core.Online.IOnlineVarRef varRef)
        {
            try
            {
                // 400200 is the only id registered with the handler in OnHandleCreated.
                if (parameterId == 400200) // Diagnostic parameter
                {
                    string strErrorText = "";
                    Color messageColor = SystemColors.Control;

                    // The value is converted to int, and the helper fills in both the text and the
                    // colour by reference.
                    HelperIoModules.WriteErrorMessage(Convert.ToInt32(value), ref strErrorText, ref messageColor);

                    tbErrorState.Text = strErrorText;

                    // The OK colour is shown as the default control colour, so only problem states
                    // are tinted.
                    if (messageColor == HelperIoModules.MessageColorOk)
                        tbErrorState.BackColor = SystemColors.Control;
                    else
                        tbErrorState.BackColor = messageColor;

                }

                // A hidden page accepts this one value and then suspends monitoring.
                if (this.Visible) { }
                else
                {
                    this.onlineParameterHandler.SuspendMonitoring();
                }
            }
            catch (Exception ex)
            {
                var device = this.GetSliceConnector().GetDeviceObject();
                ((PELTELOR.ElreVia.Core.IMessageService3)PELTELOR.ElreVia.Core.SystemInstances.Engine.MessageService).Error("Error in PlugIn CPC200Slice in\nEvent: VisibleChanged.\nSlice name: " + device.MetaObject.Name + "\n\n" + ex.Message, "Lanrovel.PLCDesigner3.CPC200Slice.OnlineValueReceived");
            }
        }

        /// <summary>
        /// If any OnlineValue was received but the data was invalid this method will be called
        /// </summary>
        public void OnlineValueIsBad(long parameterId, IOnlineVarRef varRef)
        {

        }

        /// <summary>
        /// Polled by the timer: a connection is requested only for a visible page of an enabled
        /// device.
        /// </summary>
        public bool IsOnlineConnectioneToDo()
        {
            IConnector connector = this.GetSliceConnector();

            return (this.Visible && !connector.GetDeviceObject().Disable);
        }

        /// <summary>
        /// Switches the slice to online state.
        /// </summary>
        public void PLCStateChangedToOnline()
        {
            // Disabled devices return at once, leaving the combo box and the command ref
            // unchanged.
            IConnector connector = this.GetSliceConnector();

            if (connector.GetDeviceObject().Disable)
            {
                return;
            }

            this.cbTaskList.Enabled = false;

            // Without parameter 400103 no command ref is made, and DisableMonitoringOnTarget then
            // writes nothing.
            IParameter parCode = connector.HostParameterSet.GetParameter(400103);
            if (parCode != null)
            {
                this.onlineRefCommand = OnlineParameterHandler.CreateOnlineRef(parCode);
            }

            EnableMonitoringOnTarget();
        }

        public void PLCStateChangedToOffline()
        {
            // Disabled devices are skipped here too, mirroring PLCStateChangedToOnline.
            if (this.GetSliceConnector().GetDeviceObject().Disable)
            {
                return;
            }

            this.cbTaskList.Enabled = true;

            //Release OnlineRefCommand
            if (onlineRefCommand != null)
            {
                onlineRefCommand.Release();
                onlineRefCommand = null;
            }
            // The error box is reset to "---" with the neutral colour until new online values
            // arrive.
            tbErrorState.Text = "---";
            tbErrorState.BackColor = SystemColors.Control;
            monitoringActive = false;
        }

        /// <summary>
        /// Only sets the flag; nothing is written to the target here.
        /// </summary>
        private void EnableMonitoringOnTarget()
        {
            monitoringActive = true;
        }

        /// <summary>
        /// Writes the value 2 through the command ref when the device is connected and the ref
        /// state is Normal. Exceptions are swallowed so the timer tick that calls this carries on.
        /// </summary>
        private void DisableMonitoringOnTarget()
        {
            try
            {
                monitoringActive = false;
                IOnlineDevice onlineDev = this.onlineParameterHandler.OnlineDevice;
                if (this.onlineRefCommand != null && onlineDev != null && onlineDev.IsConnected)
                {
                    IOnlineDevice2 onlineDev2 = onlineDev as IOnlineDevice2;
                    if (onlineDev2.IsConnected && onlineRefCommand.State == VarRefState.Normal)
                    {
                        //send deactivation command
                        this.onlineRefCommand.PreparedValue = (byte)2;
                        ((IOnlineDevice2)onlineDev).WriteVariables(onlineDev2.PreparedVarRefs);
                    }
                }
            }
            catch
            {
            }
        }
        #endregion

        #endregion

        /// <summary>
        /// Runs every 500 ms once the timer runs. It first deactivates monitoring on a hidden page,
        /// then asks for a connection if the page is visible and the device enabled.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            //if Editor is not visible but monitoring is active, then deactivate monitoring on target!
            if (!this.Visible && monitoringActive)
            {
                this.DisableMonitoringOnTarget();
                this.onlineParameterHandler.SuspendMonitoring();
            }
            //Online connection establishing
            if (IsOnlineConnectioneToDo())
            {
                this.onlineParameterHandler.ConnectToOnlineParameter();
            }
        }

        /// <summary>
        /// Only the designer container is disposed here; the event handlers are detached in
        /// OnHandleDestroyed.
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
        /// The task combo and error box sit at the top, and the panel at y 74 is anchored on all
        /// sides so the inner page fills the rest; the timer belongs to components.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tbErrorState = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.cbTaskList = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.panel = new System.Windows.Forms.Panel();
            this.timer = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // tbErrorState
            // 
            this.tbErrorState.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.tbErrorState.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbErrorState.Location = new System.Drawing.Point(144, 36);
            this.tbErrorState.Name = "tbErrorState";
            this.tbErrorState.ReadOnly = true;
            this.tbErrorState.Size = new System.Drawing.Size(500, 20);
            this.tbErrorState.TabIndex = 18;
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.SystemColors.Control;
            this.label1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label1.Location = new System.Drawing.Point(6, 33);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(76, 23);
            this.label1.TabIndex = 17;
            this.label1.Text = "Error state";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cbTaskList
            // 
            this.cbTaskList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbTaskList.FormattingEnabled = true;
            this.cbTaskList.Location = new System.Drawing.Point(144, 5);
            this.cbTaskList.Name = "cbTaskList";
            this.cbTaskList.Size = new System.Drawing.Size(295, 21);
            this.cbTaskList.TabIndex = 16;
            this.cbTaskList.SelectedIndexChanged += new System.EventHandler(this.cbTaskList_SelectedIndexChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label2.Location = new System.Drawing.Point(6, 8);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(132, 13);
            this.label2.TabIndex = 15;
            this.label2.Text = "Update I/O module in task";
            // 
            // panel
            // 
            this.panel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.panel.Location = new System.Drawing.Point(0, 74);
            this.panel.Name = "panel";
            this.panel.Size = new System.Drawing.Size(647, 353);
            this.panel.TabIndex = 19;
            // 
            // timer
            // 
            this.timer.Interval = 500;
            this.timer.Tick += new System.EventHandler(this.timer_Tick);
            // 
            // LES_IoModuleParameterEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel);
            this.Controls.Add(this.tbErrorState);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cbTaskList);
            this.Controls.Add(this.label2);
            this.Name = "LES_IoModuleParameterEditor";
            this.Size = new System.Drawing.Size(647, 427);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Combo box item. ToString supplies the displayed task name.
        /// </summary>
        /// <summary>
        /// Lists the tasks of the primary project for the module: first the bus cycle task (the
        /// empty guid), then each task object, and selects the one that parameter 400105 names.
        /// </summary>
        private void UpdateTaskList(IConnector connector)
        {
            // taskList is rebuilt in step with the combo so the rename and remove handlers test
            // against the tasks currently listed.
            this.taskList.Clear();
            this.cbTaskList.Items.Clear();
            // The first entry uses the empty guid and is also the fallback selection.
            this.cbTaskList.Items.Add(new ComboBoxTaskEntry(Resources.UseIOCouplerTask, Guid.Empty));
            int projectHandle = PELTELOR.ElreVia.Core.SystemInstances.Engine.Projects.PrimaryProject.Handle;
            // Every object of the primary project is checked, using only its stub's type and name.
            foreach (Guid objectGuid in PELTELOR.ElreVia.Core.SystemInstances.ObjectMgr.GetAllObjects(projectHandle))
            {
                IMetaObjectStub stub = PELTELOR.ElreVia.Core.SystemInstances.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
                if (stub != null && typeof(ITaskObject).IsAssignableFrom(stub.ObjectType))
                {
                    this.taskList[objectGuid] = stub.Name;
                    this.cbTaskList.Items.Add(new ComboBoxTaskEntry(stub.Name, objectGuid));
                }
            }
            // A missing connector or parameter leaves stored as null, so entry 0 stays selected.
            string stored = connector?.HostParameterSet.GetParameter(400105)?.Value;
            Guid selected = Guid.Empty;
            // Example: "'G'" has length > 2, and the substring from index 1 of length 1 yields G
            // to parse. A failed parse sets selected to the empty guid.
            if (stored != null && stored.Length > 2)
                Guid.TryParse(stored.Substring(1, stored.Length - 2), out selected);
            // Index 0 is the default; the loop then picks the matching entry. A guid that is no
            // longer a task leaves entry 0 selected, and these assignments raise
            // SelectedIndexChanged.
            this.cbTaskList.SelectedIndex = 0;
            foreach (ComboBoxTaskEntry entry in this.cbTaskList.Items)
            {
                if (entry.guidTask == selected)
                    this.cbTaskList.SelectedItem = entry;
            }
        }

        /// <summary>
        /// Combo box item pairing a display name with a task guid; the combo shows ToString.
        /// </summary>
        private class ComboBoxTaskEntry
        {
            public string taskName;
            public Guid guidTask;
            public ComboBoxTaskEntry(string taskName, Guid guidTask) { this.taskName = taskName; this.guidTask = guidTask; }
            public override string ToString() { return taskName; }
        }
    }
}
