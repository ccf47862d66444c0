/*
 * Hosts one LES adapter tab page inside a connector editor and fills it with one of several views:
 * a compile header, a startup-parameter transfer list, an add-in control taken from the device
 * description, or a placeholder saying the dialogs are only available online. SetTabPageContent
 * does nothing until tabPageCreated is true. Once it runs, it resolves the current connector,
 * switches to the parent LES connector for device modules, updates the active-parameter-set strip
 * and calls InsertControl to fill the panel. ReplaceAddInControl tears this down and rebuilds it.
 * Login, logout and parameter events move the page between online and offline by creating or
 * dropping a LES connection and by swapping the placeholder and the add-in control. These handlers
 * share addInControl, lesControlIsActive, lastParSetDlMode and lesConnection, and
 * OnHandleDestroyed unhooks the events and releases the add-in control and the connection.
 */
namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.Editors
{
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Online;
    using PELTELOR.ElreVia.Core.OnlineHelp;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.DeviceEditor;
    using Lanrovel.Engineering;
    using Lanrovel.Engineering.AddInManagement.Contracts.Model;
    using Lanrovel.Engineering.Communication.Contracts.Model;
    using Lanrovel.Engineering.Device.Contracts;
    using Lanrovel.Gui.ParameterToolbox;
    using Lanrovel.Model.Device;
    using Lanrovel.PlcDesigner.Common;
    using Lanrovel.PlcDesigner.LESAdapter.Contracts;
    using Lanrovel.PlcDesigner.LESAdapter.Contracts.DevDescCustomItems;
    using Lanrovel.PlcDesigner.LESAdapter.Contracts.SortedLesTabPages;
    using Lanrovel.PlcDesigner.LESAdapter.Plugin.CommunicationAdapter;
    using Lanrovel.PlcDesigner.LESAdapter.Plugin.LESAdapter;
    using Lanrovel.PlcDesigner.LESAdapter.Plugin.Properties;
    using Lanrovel.PlcDesigner.LESAdapter.Plugin.SelectableParameterSets;
    using Lanrovel.PlcDesigner.Parameter.Contracts;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using ApplicationObject = PELTELOR.ElreVia.ApplicationObject;
    using DeviceObject = PELTELOR.ElreVia.DeviceObject;

    public class LES_AdapterTabPageControlBase : UserControl, IEditorPage, ILesEditorPage, ISortedLesTabPages, IEditorPageAppearance2, IEditorPageAppearance, IVisibleEditor, IHasAssociatedOnlineHelpTopic
    {
        /// <summary>
        /// Most methods find the current connector through
        /// editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, false), so they depend on
        /// the frame being assigned.
        /// </summary>
        protected IConnectorEditor editor;
        /// <summary>
        /// Set by LES_Adapter.AddConnection while online. It is set back to null after
        /// RemoveClient(this) on application logout, device logout and handle destruction.
        /// </summary>
        private IConnection lesConnection;
        /// <summary>
        /// On each 500 ms tick, timer_Tick brings IsHidden into line with Visible.
        /// </summary>
        private Timer timer;
        private IContainer components;
        private IAddInControlDescription addInControlDesc;
        private IAddInControl addInControl;
        private object lesDeviceContextObject;
        /// <summary>
        /// True once an add-in control has been placed in the panel and false when the startup
        /// transfer list is placed there. RemoveAddInControl and ObjectMgr_ObjectModified both
        /// check it, and IsHidden uses it to decide whether to rebuild the page.
        /// </summary>
        private bool lesControlIsActive;
        /// <summary>
        /// Holds the last mode reported by RefreshParameterList and stays -1 until the first event
        /// arrives. InsertControl compares it with ModeSelectionValue.Never to keep the add-in
        /// control hidden.
        /// </summary>
        private int lastParSetDlMode = -1;
        private int indexAddInToolControlDescription;
        private LES_AdapterTabPageCompileHeaderCtrl leS_AdapterTabPageCompileHeaderCtrl;
        private LES_AdapterTabPageActiveParameterSet lesAdapterTabPageActiveParameterSetCtrl;
        private Panel panel;
        /// <summary>
        /// Shown in place of the add-in control when offline editing is disabled or the download
        /// mode is Never.
        /// </summary>
        private LesDialogsOnlyOnlineAvaiableCtrl lesDialogsOnlyOnlineAvaiableCtrl;
        /// <summary>
        /// SetTabPageContent, ReplaceAddInControl and the login and logout handlers compare this
        /// with the application's online device. While it is null, none of them treats the page as
        /// online.
        /// </summary>
        private PELTELOR.ElreVia.Core.Online.IOnlineDevice onlineDevice;
        /// <summary>
        /// Guards SetTabPageContent: while this is false, no content is built.
        /// </summary>
        private bool tabPageCreated = false;
        /// <summary>
        /// Starts as true, so the first VisibleChanged with Visible true flips it to false and
        /// shows the add-in control.
        /// </summary>
        private bool _bIsHidden = true;

        private readonly long ParIdModeParSetSelection                 = 0x82000000L; //2181038080
        /// <summary>
        /// These byte values are compared with lastParSetDlMode after a cast to int; the shown code
        /// only tests for Never.
        /// </summary>
        private enum ModeSelectionValue : byte { None = 0, Parameter = 1, Change = 2, Always = 3, Never = 4 };


        /// <summary>
        /// Only stores the editor, the add-in description and the device context. The tab content
        /// is built later through SetTabPageContent or ReplaceAddInControl.
        /// </summary>
        internal LES_AdapterTabPageControlBase(
            IConnectorEditor editor,
            IAddInControlDescription addInControlDesc,
            int indexAddInToolControlDescription,
            object lesDeviceContextObject)
        {
            InitializeComponent();

            this.editor = editor;
            this.indexAddInToolControlDescription = indexAddInToolControlDescription;
            this.addInControlDesc = addInControlDesc;
            this.lesDeviceContextObject = lesDeviceContextObject;

            if (LanrovelHelper.Is_DisplayBorders_On())
                ControlBorderVisibilityHelper.Instance.Initialize(this);
        }

        /// <summary>
        /// Ignores refreshes for other devices and records the new mode. Unless the mode is Never,
        /// it disposes the online-only placeholders, and then it rebuilds the page with the current
        /// add-in description and context.
        /// </summary>
        private void Parameter_RefreshParameterList(object sender, RefreshParameterListEventArgs e)
        {
            if (LesDevice?.DeviceObjectGuid != e.DeviceGuid) return;
            lastParSetDlMode = (int)e.NewStatus;
            if (lastParSetDlMode != (int)ModeSelectionValue.Never)
            {
                for (int i = 0; i < panel.Controls.Count; i++)
                {
                    if (panel.Controls[i] is LesDialogsOnlyOnlineAvaiableCtrl)
                    {
                        // Disposing a placeholder drops it from the panel, so the rebuilt page
                        // does not show the online-only text when the mode allows offline editing.
                        panel.Controls[i].Dispose();
                    }
                }
            }
            DeviceObject.IConnector con = this.editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, false);
            ReplaceAddInControl(this.addInControlDesc, con, lesDeviceContextObject);
        }

        /// <summary>
        /// Occurs when a parameter set have been selected in the PLC Designer.
        /// </summary>
        private void LES_AdapterTabPageControlBase_SelectableParameterSetChanged(object sender, SelectableParameterSetChangedEventArgs e)
        {
            // Updates the strip only for this page's own device. Any exception is swallowed, which
            // leaves the strip as it was.
            try
            {
                DeviceObject.IConnector con = this.editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, false);
                if (con == null) return;
                if (con.GetDeviceObject().MetaObject.ObjectGuid != e.LesDevice.DeviceObjectGuid) return;
                // The display text from the event takes precedence over the text derived from the
                // device's active set index.
                SetSelectableParameterSet(e.LesDevice, e.DisplayText);
            }
            catch { }
        }

        /// <summary>
        /// Occurs when a parameter set have been selected in the PLC Designer.
        /// </summary>
        private void LES_AdapterTabPageControlBase_SelectableParameterSetChangedOnline(object sender, SelectableParameterSetChangedEventArgs e)
        {
            // Same as the offline handler, except that it uses the online label and the online
            // active set index.
            try
            {
                DeviceObject.IConnector con = this.editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, false);
                if (con == null) return;
                if (con.GetDeviceObject().MetaObject.ObjectGuid != e.LesDevice.DeviceObjectGuid) return;
                SetSelectableParameterSetOnline(e.LesDevice, e.DisplayText);
            }
            catch { }
        }

        /// <summary>
        /// Occurs when the parameter description is not valid, e.g. due AddNewDrive{8400 StateLine}. We need to call build to get a valid parameter list.
        /// </summary>
        private void LesControllerDevice_SoftPlcParameterDescriptiomIsUnvalid(object sender, LesControllerDevice.EventArgsPlcParameterDescriptiomStateIsUnvalid e)
        {
            // Returns quietly when no frame is assigned, because the connector cannot be resolved
            // without one.
            if (editor.ConnectorEditorFrame is null) return;
            DeviceObject.IConnector con = this.editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, false);
            if (con == null) return;
            Guid lesDevGuid = con.GetDeviceObject().MetaObject.ObjectGuid;

            // If this page's device is listed, the page shows only the compile header and removes
            // the add-in control, so parameters from the invalid description stay hidden until the
            // page is rebuilt.
            foreach (Guid item in e.DeviceGuids)
            {
                if (item == lesDevGuid)
                {
                    this.leS_AdapterTabPageCompileHeaderCtrl.Visible = true;
                    this.lesAdapterTabPageActiveParameterSetCtrl.Visible = false;
                    this.panel.Visible = false;
                    RemoveAddInControl();
                    return;
                }
            }
        }

        /// <summary>
        /// Creates the content of the tab page, if the tab page has been created.
        /// </summary>
        private void SetTabPageContent()
        {
            if (!tabPageCreated) return;
            try
            {
                DeviceObject.IConnector con = this.editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, false);
                if (con == null) return;

                // Only controller devices carry the dirty-description flag. A dirty description
                // shows the compile header instead of the panel.
                LesControllerDevice lesDev = APEnvironment.LanrovelLesAdapter.GetLesDevice(con.GetDeviceObject().MetaObject.ObjectGuid) as LesControllerDevice;
                if (lesDev != null)
                {
                    bool dirtyDesc = lesDev.IsDirtySoftPlcParamDescriptionForDisplayTabPages;
                    leS_AdapterTabPageCompileHeaderCtrl.Visible = dirtyDesc;
                    panel.Visible = !dirtyDesc;
                }

                DeviceObject.IConnector parentCon = con;

                // The custom items come from the device description. IsDeviceModule false takes
                // the main-device path, which also refreshes the parameter set strip.
                IDevDescCustomItemsLesDevice parentDevCustomItems = APEnvironment.LanrovelLesAdapter.ReadDevDescCustomItemsLesDevice(con);
                if (parentDevCustomItems.IsDeviceModule == false)
                {
                    Lanrovel.PlcDesigner.LESAdapter.Plugin.LESAdapter.LesDevice lesDevice = LES_Adapter.Instance.OpenDeviceWithDeviceModules(con);

                    IOnlineApplication14 application = SystemInstances.OnlineMgr.GetApplication(SystemInstances.Engine.Projects.PrimaryProject.ActiveApplication) as IOnlineApplication14;
                    // The online label and index are used only when the active application is
                    // logged in and its online device is the one this page tracks.
                    if (application != null && application.IsLoggedIn && onlineDevice == application.OnlineDevice)
                        SetSelectableParameterSetOnline(lesDevice, null);
                    else
                        SetSelectableParameterSet(lesDevice, null);
                }
                else
                {
                    // A device module builds its content against the parent LES connector, and the
                    // strip is left untouched.
                    parentCon = LES_Adapter.Instance.GetParentLesConnectorFromDeviceModule(con);
                }
                // The LES device passed in always comes from the editor's GuidMainDevice, even
                // when the connector is a device module.
                InsertControl(parentCon, APEnvironment.LanrovelLesAdapter.GetLesDevice(((LES_AdapterConnectorEditor)editor).GuidMainDevice), lesDeviceContextObject, parentDevCustomItems);

                if (this.addInControl != null)
                    this.addInControl.OnShowAddInControl();
            }
            catch { }
        }

        /// <summary>
        /// UnHook all events and unload all created users controls.
        /// This message is called, if the user change the target or if the projects will be closed.
        /// It is called on the main tread.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            // Cleared first so that later calls to SetTabPageContent cannot rebuild content on a
            // destroyed control.
            tabPageCreated = false;
            SystemInstances.OnlineMgr.AfterApplicationLogin -= new AfterApplicationLoginEventHandler(LES_AdapterTabPageControlBase_AfterApplicationLogin);
            ((IOnlineManager6)SystemInstances.OnlineMgr).BeforeApplicationLogout -= new BeforeApplicationLogoutEventHandler(LES_AdapterTabPageControlBase_BeforeApplicationLogout);
            SystemInstances.OnlineMgr.AfterDeviceLogout -= new AfterDeviceLogoutEventHandler(OnlineMgr_AfterDeviceLogout);
            ((PlugInMain)APEnvironment.LanrovelLesAdapter).SelectableParameterSetChanged -= new EventHandler<SelectableParameterSetChangedEventArgs>(LES_AdapterTabPageControlBase_SelectableParameterSetChanged);
            ((PlugInMain)APEnvironment.LanrovelLesAdapter).SelectableParameterSetChangedOnline -= new EventHandler<SelectableParameterSetChangedEventArgs>(LES_AdapterTabPageControlBase_SelectableParameterSetChangedOnline);
            APEnvironment.LanrovelParameter.OnRefreshParameterList -= new EventHandler<RefreshParameterListEventArgs>(Parameter_RefreshParameterList);

            SystemInstances.ObjectMgr.ObjectModified -= new PELTELOR.ElreVia.Core.Objects.ObjectModifiedEventHandler(ObjectMgr_ObjectModified);

            // The controller event is static, so it is unhooked only for controller devices, which
            // are the ones this page handled it for.
            DeviceObject.IConnector con = this.editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, false);
            //Unhook LesControllerDevice specific events
            if (APEnvironment.LanrovelLesAdapter.GetLesDevice(con.GetDeviceObject().MetaObject.ObjectGuid) is LesControllerDevice)
            {
                LesControllerDevice.SoftPlcParameterDescriptiomIsUnvalid -= LesControllerDevice_SoftPlcParameterDescriptiomIsUnvalid;
            }

            // Detaching from the connection stops it from addressing this page after destruction.
            if (this.lesConnection != null)
            {
                ((Lanrovel.PlcDesigner.LESAdapter.Plugin.CommunicationAdapter.Connection)lesConnection).RemoveClient(this);
                this.lesConnection = null;
            }

            // Removing the page from the cache drops the adapter's reference to this page.
            LES_Adapter.Instance.AddInControlCache.Remove(this);

            // The add-in control is hidden, released, shut down and then disposed. Any exception
            // is ignored so that base.OnHandleDestroyed still runs.
            if (this.addInControl != null)
            {
                try
                {
                    this.addInControl.OnHideAddInControl();
                    if (this.addInControl.AddInControlDescription != null)
                    {
                        this.addInControl.AddInControlDescription.AddIn.ReleaseAddInControl(addInControl);
                        this.addInControl.AddInControlDescription.AddIn.ShutDownAddIn();
                    }
                    this.addInControl.AddInControl.Dispose();
                }
                catch (Exception)
                {
                    // Ignore disposing exception
                }
            }
            this.addInControl = null;

            base.OnHandleDestroyed(e);
        }

        /// <summary>
        /// Removes any current add-in control, stores the new description and context, and rebuilds
        /// the page. If the page exists and its application is logged in, it reconnects online.
        /// </summary>
        public void ReplaceAddInControl(IAddInControlDescription addInControlDesc, DeviceObject.IConnector conMainDevice, object lesDeviceContextObject)
        {
            if (this.addInControl != null)
            {
                RemoveAddInControl();
                // InsertControl adds this page to the cache again when a new add-in control is
                // created, so removing it here keeps a single entry.
                LES_Adapter.Instance.AddInControlCache.Remove(this);
            }

            this.lesDeviceContextObject = lesDeviceContextObject;
            this.addInControlDesc = addInControlDesc;
            SetTabPageContent();

            if (tabPageCreated)
            {
                IOnlineApplication14 application = SystemInstances.OnlineMgr.GetApplication(SystemInstances.Engine.Projects.PrimaryProject.ActiveApplication) as IOnlineApplication14;
                if (application != null && application.IsLoggedIn && onlineDevice == application.OnlineDevice)
                {
                    SetLesDeviceOnline();
                }
            }
        }

        /// <summary>
        /// Shows the wait cursor while it works and restores it in finally, even on failure. The
        /// control it adds to the panel is either the startup transfer list or the add-in control
        /// plus an optional placeholder.
        /// </summary>
        private void InsertControl(DeviceObject.IConnector conMainDevice, ILesDevice mainLesDevice, object lesDeviceContextObject, IDevDescCustomItemsLesDevice customItems)
        {
            Cursor backupCurser = Helper.PlcDesignerForm.Cursor;
            Helper.PlcDesignerForm.Cursor = System.Windows.Forms.Cursors.WaitCursor;

            try
            {
                DeviceObject.IDeviceObject iDeviceObject = conMainDevice.GetDeviceObject();

                LesFieldDevice lesFieldDevice = mainLesDevice as LesFieldDevice;
                LesFieldDevice.HideStartUpParListState loadAddInState = LesFieldDevice.HideStartUpParListState.none;
                if (lesFieldDevice != null)
                {
                    loadAddInState = lesFieldDevice.HideStartUpParameterList;
                    OEMCustomizationProvider.SDOTransferList transferList = null;
                    // For a field device with state none, the state comes from the transfer check.
                    // If both the invalid and the valid lists are empty, the state becomes hide;
                    // otherwise it becomes show. Example: 0 invalid and 2 valid gives show, so the
                    // transfer list control is added and lesControlIsActive becomes false.
                    if (loadAddInState == LesFieldDevice.HideStartUpParListState.none)
                    {
                        transferList = OEMCustomizationProvider.CheckTransferStartUpParameterListIntoLesParameter(iDeviceObject, lesFieldDevice);
                        if (transferList.invalidParameters.Count == 0 && transferList.validParameters.Count == 0)
                        {
                            loadAddInState = LesFieldDevice.HideStartUpParListState.hide;
                        }
                        else
                        {
                            loadAddInState = LesFieldDevice.HideStartUpParListState.show;
                        }
                    }

                    if (loadAddInState == LesFieldDevice.HideStartUpParListState.show)
                    {
                        // The transfer list is still null when the device itself already reports
                        // show, so it is computed here.
                        if (transferList == null)
                        {
                            transferList = OEMCustomizationProvider.CheckTransferStartUpParameterListIntoLesParameter(conMainDevice.GetDeviceObject(), mainLesDevice as LesFieldDevice);
                        }

                        StartupParTransferListCtrl startupParTransferListCtrl = new StartupParTransferListCtrl();
                        startupParTransferListCtrl.Init(this.editor, conMainDevice.GetDeviceObject().MetaObject.ObjectGuid, transferList);
                        startupParTransferListCtrl.Dock = DockStyle.Fill;
                        this.panel.Controls.Add(startupParTransferListCtrl);
                        this.lesControlIsActive = false;
                    }
                }

                // Load tab page from DevDesc.lxd (if configured)
                if (loadAddInState != LesFieldDevice.HideStartUpParListState.show && addInControlDesc != null)
                {
                    addInControl = this.addInControlDesc.AddIn.GetControl(this.addInControlDesc, lesDeviceContextObject);
                    if (addInControl != null)
                    {
                        addInControl.AddInControl.Dock = DockStyle.Fill;
                        // Check if the attribute 'DisableOfflineEdit' is enabled. If so, the parameter list should only be visible in online mode.
                        if (customItems.LxdFile.LxdFileDisableOfflineEdit || lastParSetDlMode == (int)ModeSelectionValue.Never)
                        {
                            addInControl.AddInControl.Visible = false;

                            this.lesDialogsOnlyOnlineAvaiableCtrl = new LesDialogsOnlyOnlineAvaiableCtrl();

                            // The Never mode switches the placeholder to its offline text and
                            // hides the parameter set strip.
                            if (lastParSetDlMode == (int)ModeSelectionValue.Never)
                                this.lesDialogsOnlyOnlineAvaiableCtrl.ActivateOfflineAvaiableText();

                            this.panel.Controls.Add(this.lesDialogsOnlyOnlineAvaiableCtrl);
                            lesAdapterTabPageActiveParameterSetCtrl.Visible = !(lastParSetDlMode == (int)ModeSelectionValue.Never);
                        }
                        this.panel.BackColor = SystemColors.Control;
                        this.panel.Font = Helper.FontLesDialogs;
                        this.panel.Controls.Add(addInControl.AddInControl);
                        // The cache entry is added only when an add-in control was actually
                        // created.
                        LES_Adapter.Instance.AddInControlCache.Add(this);
                        this.lesControlIsActive = true;
                    }
                }
            }

            finally
            {
                Helper.PlcDesignerForm.Cursor = backupCurser;
            }
        }

        /// <summary>
        /// The strip is visible only when there is more than one selectable set and, for
        /// controllers, the description is not dirty. Example: with 3 sets and
        /// ActiveSelectableParameterSet 1, the text is set[1].ToString() unless displayText is
        /// given.
        /// </summary>
        private void SetSelectableParameterSet(ILesDevice lesDevice, string displayText)
        {
            SelectableParSetData[] silectableParSetDatas = APEnvironment.LanrovelParameter.GetSelectableParameterSets(lesDevice.DeviceObjectGuid);

            LesControllerDevice lesControllerDevice = lesDevice as LesControllerDevice;
            if (lesControllerDevice != null)
            {
                lesAdapterTabPageActiveParameterSetCtrl.Visible = !(silectableParSetDatas == null || silectableParSetDatas.Length <= 1 || lesControllerDevice.IsDirtySoftPlcParamDescriptionForDisplayTabPages);
            }
            else
            {
                lesAdapterTabPageActiveParameterSetCtrl.Visible = !(silectableParSetDatas == null || silectableParSetDatas.Length <= 1);
            }
            if (lesAdapterTabPageActiveParameterSetCtrl.Visible)
                lesAdapterTabPageActiveParameterSetCtrl.ActiveParameterSetLabelText = Resources.SelParActiveParSetCtrlLabel;

            // The bounds check lets the text update even while the strip is hidden, but never
            // indexes past the array.
            if (silectableParSetDatas != null && lesDevice.ActiveSelectableParameterSet < silectableParSetDatas.Length)
                this.lesAdapterTabPageActiveParameterSetCtrl.ActiveParameterSetText = displayText ?? silectableParSetDatas[lesDevice.ActiveSelectableParameterSet].ToString();
        }

        /// <summary>
        /// The online label is used here, and the text comes from
        /// ActiveSelectableParameterSetOnline, with negative values mapped to 0. The range check
        /// still tests ActiveSelectableParameterSet; for example, an online index of -1 shows set
        /// 0.
        /// </summary>
        private void SetSelectableParameterSetOnline(ILesDevice lesDevice, string displayText)
        {
            SelectableParSetData[] silectableParSetDatas = APEnvironment.LanrovelParameter.GetSelectableParameterSets(lesDevice.DeviceObjectGuid);

            LesControllerDevice lesControllerDevice = lesDevice as LesControllerDevice;
            if (lesControllerDevice != null)
            {
                lesAdapterTabPageActiveParameterSetCtrl.Visible = !(silectableParSetDatas == null || silectableParSetDatas.Length <= 1 || lesControllerDevice.IsDirtySoftPlcParamDescriptionForDisplayTabPages);
            }
            else
            {
                lesAdapterTabPageActiveParameterSetCtrl.Visible = !(silectableParSetDatas == null || silectableParSetDatas.Length <= 1);
            }
            if (lesAdapterTabPageActiveParameterSetCtrl.Visible)
                lesAdapterTabPageActiveParameterSetCtrl.ActiveParameterSetLabelText = Resources.SelParActiveParSetCtrlLabelOnline;

            if (silectableParSetDatas != null && lesDevice.ActiveSelectableParameterSet < silectableParSetDatas.Length)
                this.lesAdapterTabPageActiveParameterSetCtrl.ActiveParameterSetText = displayText ?? silectableParSetDatas[lesDevice.ActiveSelectableParameterSetOnline >= 0 ? lesDevice.ActiveSelectableParameterSetOnline : 0].ToString();

        }

        /// <summary>
        /// The setter only replaces the reference. It does not hide, release or dispose the
        /// previous control.
        /// </summary>
        public IAddInControl AddInControl
        {
            get { return this.addInControl; }
            set { this.addInControl = value; }
        }

        /// <summary>
        /// The device is looked up again on each access. The result is null when the registered
        /// device is not of this LesDevice type.
        /// </summary>
        public Lanrovel.PlcDesigner.LESAdapter.Plugin.LESAdapter.LesDevice LesDevice
        {
            get
            {
                DeviceObject.IConnector con = this.editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, false);
                return APEnvironment.LanrovelLesAdapter.GetLesDevice(con.GetDeviceObject().MetaObject.ObjectGuid) as Lanrovel.PlcDesigner.LESAdapter.Plugin.LESAdapter.LesDevice;
            }
        }

        /// <summary>
        /// Only clears IsHidden. Setting it back to true is left to the timer or to the host.
        /// </summary>
        private void LES_AdapterTabPageControlBase_VisibleChanged(object sender, EventArgs e)
        {
            if (this.Visible && this.IsHidden)
                this.IsHidden = false;
        }

        /// <summary>
        /// Reacts only when the logged-in application belongs to the device held in onlineDevice.
        /// </summary>
        private void LES_AdapterTabPageControlBase_AfterApplicationLogin(object sender, OnlineEventArgs e)
        {
            ApplicationObject.IApplicationObject appObject = SystemInstances.ObjectMgr.GetObjectToRead(SystemInstances.Engine.Projects.PrimaryProject.Handle, e.GuidObject).Object as ApplicationObject.IApplicationObject;
            if (appObject == null) return;

            if (onlineDevice != null && appObject.DeviceGuid == ((IOnlineDevice10)onlineDevice).DeviceObjectGuid)
            {
                this.SetLesDeviceOnline();
            }
        }

        /// <summary>
        /// For this page's device with an open connection, it detaches, removes all channels for
        /// the controller and puts the online-only placeholder back over the add-in control.
        /// </summary>
        private void LES_AdapterTabPageControlBase_BeforeApplicationLogout(object sender, OnlineCancelEventArgs e)
        {
            ApplicationObject.IApplicationObject appObject = SystemInstances.ObjectMgr.GetObjectToRead(SystemInstances.Engine.Projects.PrimaryProject.Handle, e.ObjectGuid).Object as ApplicationObject.IApplicationObject;
            if (onlineDevice != null && this.lesConnection != null && appObject.DeviceGuid == ((IOnlineDevice10)this.onlineDevice).DeviceObjectGuid)
            {
                ((Lanrovel.PlcDesigner.LESAdapter.Plugin.CommunicationAdapter.Connection)this.lesConnection).RemoveClient(this);
                this.lesConnection = null;

                LES_Adapter.Instance.lesComAdaptOnline.RemoveAllChannelsFromController(this.onlineDevice);

                if (this.lesDialogsOnlyOnlineAvaiableCtrl != null)
                {
                    this.lesDialogsOnlyOnlineAvaiableCtrl.Visible = true;
                    if (this.addInControl != null && this.addInControl.AddInControl != null)
                        this.addInControl.AddInControl.Visible = false;
                }
            }
        }

        /// <summary>
        /// SetOffline receives the device GUID, and only the matching page drops its connection.
        /// </summary>
        private void OnlineMgr_AfterDeviceLogout(object sender, OnlineEventArgs e)
        {
            this.SetOffline(e.GuidObject);
        }

        /// <summary>
        /// Looks up the LES device directly, or through a device module, in which case the parent
        /// connector is used. A connection is added only when the device can be obtained from LES.
        /// The add-in control then replaces the placeholder.
        /// </summary>
        private void SetLesDeviceOnline()
        {
            DeviceObject.IConnector conMainDevice = this.editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, false);
            DeviceObject.IConnector parentCon = conMainDevice;
            Guid deviceObjectGuid = conMainDevice.GetDeviceObject().MetaObject.ObjectGuid;
            ILesDevice lesDevice = APEnvironment.LanrovelLesAdapter.GetLesDevice(deviceObjectGuid);
            if (lesDevice == null)
            {
                //check if we have a device module
                lesDevice = LES_Adapter.Instance.GetLesDeviceFromDeviceModule(deviceObjectGuid);
                if (lesDevice != null)
                {
                    parentCon = LES_Adapter.Instance.GetParentLesConnectorFromDeviceModule(conMainDevice);
                }
            }
            IDevice device = lesDevice?.GetDeviceFromLes();
            if (device != null)
            {
                this.lesConnection = LES_Adapter.Instance.AddConnection(this, parentCon, device);
            }

            if (this.lesDialogsOnlyOnlineAvaiableCtrl != null)
            {
                this.lesDialogsOnlyOnlineAvaiableCtrl.Visible = false;
                if (this.addInControl is not null && this.addInControl.AddInControl != null)
                    this.addInControl.AddInControl.Visible = true;
            }
        }

        /// <summary>
        /// The connection is dropped only for a matching GUID and an open connection. The
        /// placeholder swap runs whenever a placeholder exists, and exceptions are swallowed.
        /// </summary>
        public void SetOffline(Guid guidDevice)
        {
            try
            {
                if (this.onlineDevice != null && guidDevice == ((IOnlineDevice10)this.onlineDevice).DeviceObjectGuid &&
                    this.lesConnection != null)
                {
                    ((Lanrovel.PlcDesigner.LESAdapter.Plugin.CommunicationAdapter.Connection)this.lesConnection).RemoveClient(this);
                    this.lesConnection = null;
                }

                if (this.lesDialogsOnlyOnlineAvaiableCtrl != null)
                {
                    this.lesDialogsOnlyOnlineAvaiableCtrl.Visible = true;
                    if (this.addInControl.AddInControl != null)
                        this.addInControl.AddInControl.Visible = false;
                }
            }
            catch
            {}
        }

        /// <summary>
        /// Acts only while lesControlIsActive is set, and it leaves that flag set. As a result,
        /// IsHidden later rebuilds the page through SetTabPageContent once addInControl is null.
        /// </summary>
        public void RemoveAddInControl()
        {
            if (this.lesControlIsActive && this.addInControl != null)
            {
                this.panel.Controls.Remove(this.addInControl.AddInControl);
                this.addInControl.AddInControlDescription.AddIn.ShutDownAddIn();
                this.addInControl.OnHideAddInControl();
                this.addInControl.AddInControlDescription.AddIn.ReleaseAddInControl(addInControl);
                this.addInControl.AddInControl.Dispose();
                this.addInControl = null;
            }
        }

        /// <summary>
        /// The order of adding matters for docking. The header, added last, docks at the very top,
        /// the parameter set strip docks below it, and the Fill panel takes the remaining space.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.timer = new System.Windows.Forms.Timer(this.components);
            this.panel = new System.Windows.Forms.Panel();
            this.leS_AdapterTabPageCompileHeaderCtrl = new Lanrovel.PlcDesigner.LESAdapter.Plugin.Editors.LES_AdapterTabPageCompileHeaderCtrl();
            this.lesAdapterTabPageActiveParameterSetCtrl = new Lanrovel.PlcDesigner.LESAdapter.Plugin.Editors.LES_AdapterTabPageActiveParameterSet();
            this.SuspendLayout();
            //
            // timer
            //
            this.timer.Interval = 500;
            this.timer.Tick += new System.EventHandler(this.timer_Tick);
            //
            // panel
            //
            this.panel.Dock = DockStyle.Fill;
            this.panel.Location = new System.Drawing.Point(0, 74);
            this.panel.Name = "panel";
            this.panel.Size = new Size(674, 397);
            this.panel.TabIndex = 2;
            //
            // leS_AdapterTabPageCompileHeaderCtrl
            //
            this.leS_AdapterTabPageCompileHeaderCtrl.Dock = DockStyle.Top;
            this.leS_AdapterTabPageCompileHeaderCtrl.Location = new System.Drawing.Point(0, 0);
            this.leS_AdapterTabPageCompileHeaderCtrl.Name = "leS_AdapterTabPageCompileHeaderCtrl";
            this.leS_AdapterTabPageCompileHeaderCtrl.Size = new Size(674, 74);
            this.leS_AdapterTabPageCompileHeaderCtrl.TabIndex = 0;
            this.leS_AdapterTabPageCompileHeaderCtrl.Visible = false;
            //
            // LES_AdapterTabPageActiveParameterSet
            //
            this.lesAdapterTabPageActiveParameterSetCtrl.Dock = DockStyle.Top;
            this.lesAdapterTabPageActiveParameterSetCtrl.Location = new System.Drawing.Point(0, 0);
            this.lesAdapterTabPageActiveParameterSetCtrl.Name = "LES_AdapterTabPageActiveParameterSet";
            this.lesAdapterTabPageActiveParameterSetCtrl.Size = new Size(674, 30);
            this.lesAdapterTabPageActiveParameterSetCtrl.TabIndex = 1;
            this.lesAdapterTabPageActiveParameterSetCtrl.Visible = false;
            //
            // LES_AdapterTabPageControlBase
            //
            this.Controls.Add(this.panel);
            this.Controls.Add(this.lesAdapterTabPageActiveParameterSetCtrl);
            this.Controls.Add(this.leS_AdapterTabPageCompileHeaderCtrl);
            this.Name = "LES_AdapterTabPageControlBase";
            this.Size = new Size(674, 471);
            this.ResumeLayout(false);
        }

        #region IEditorPage Members

        /// <summary>
        /// VisibleChanged is hooked only when a frame has been assigned, because the handlers
        /// resolve the connector through that frame.
        /// </summary>
        public void ConnectorEditorFrameAssigned()
        {
            if (this.editor.ConnectorEditorFrame != null)
            {
                this.VisibleChanged += new EventHandler(LES_AdapterTabPageControlBase_VisibleChanged);
            }
        }

        public void ConnectorEditorFrameReleased()
        {}

        public Control Control
        {
            get { return this; }
        }

        public Icon Icon
        {
            get { return null; }
        }

        public bool HasOnlineMode
        {
            get { return true; }
        }

        public string PageIdentifier
        {
            get { return "LanrovelLESAdapterPage"; }
        }

        /// <summary>
        /// Returns the description's text, except that "Motor commissioning" is returned with a
        /// doubled space. Without a description or text, it returns an empty string.
        /// </summary>
        public string PageName
        {
            get
            {
                if (this.addInControlDesc != null && this.addInControlDesc.Text != null)
                {
                    if (addInControlDesc.Text == "Motor commissioning")
                        return "Motor  commissioning";
                    return this.addInControlDesc.Text;
                }
                return "";
            }
        }

        /// <summary>
        /// With an add-in control present, hiding calls OnHideAddInControl only while the page is
        /// not visible, and showing calls OnShowAddInControl and sets focus only while it is
        /// visible. Without an add-in control, showing an active page rebuilds its content.
        /// </summary>
        public bool IsHidden
        {
            get { return _bIsHidden; }
            set
            {
                _bIsHidden = value;
                if (this.addInControl != null)
                {
                    if (_bIsHidden)
                    {
                        if (!this.Visible)
                            (this.addInControl as IAddInControl)?.OnHideAddInControl();

                    }
                    else
                    {
                        if (this.Visible)
                        {
                            addInControl.OnShowAddInControl();
                            addInControl.AddInControl.Focus();
                            addInControl.AddInControl.Select();
                        }
                    }
                }
                else if (lesControlIsActive && !_bIsHidden)
                {
                    SetTabPageContent();
                }
            }
        }

        public void Reload()
        {}

        public void Save(bool bCommit)
        {}

        /// <summary>
        /// Brings IsHidden into line with Visible, so the add-in control receives show and hide
        /// calls even when no VisibleChanged event fires.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            if (!this.Visible)
            {
                if (!this.IsHidden)
                    this.IsHidden = true;
            }
            else if (this.IsHidden)
                this.IsHidden = false;
        }

        /// <summary>
        /// Runs only while the startup transfer list is shown (lesControlIsActive false) and only
        /// for changes to the main device. It redraws every transfer list control with a freshly
        /// computed transfer list.
        /// </summary>
        private void ObjectMgr_ObjectModified(object sender, ObjectModifiedEventArgs e)
        {
            if (lesControlIsActive || e.ObjectGuid != ((LES_AdapterConnectorEditor)this.editor).GuidMainDevice)
                return;
            //check if this is the dev des guid...
            ILesDevice lesDevice = APEnvironment.LanrovelLesAdapter.GetLesDevice(((LES_AdapterConnectorEditor)this.editor).GuidMainDevice);

            if (lesDevice == null)
                return;
            IMetaObject devDescObject = SystemInstances.ObjectMgr.GetObjectToRead(e.ProjectHandle, lesDevice.DeviceObjectGuid);

            if (devDescObject == null)
                return;
            //ok, dev root changed... check start up parms

            foreach (var item in this.panel.Controls)
            {
                if (item is StartupParTransferListCtrl)
                {
                    ((StartupParTransferListCtrl)item).Draw(OEMCustomizationProvider.CheckTransferStartUpParameterListIntoLesParameter(devDescObject.Object as DeviceObject.IDeviceObject, lesDevice));
                }
            }
        }

        #endregion

        /// <summary>
        /// Scans the device's EtherCAT and CAN slave connectors and returns the first one whose
        /// host parameter set contains parId, with that parameter as the out value. It returns
        /// null, with a null parameter, when none matches.
        /// </summary>
        private static DeviceObject.IConnector GetConnectorAndParameter(IConnectorEditor editor, long parId, out DeviceObject.IParameter parameter)
        {
            parameter = null;

            DeviceObject.IDeviceObject deviceObject = editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, false).GetDeviceObject();
            foreach (DeviceObject.IConnector connector in deviceObject.Connectors)
            {
                if (connector.ModuleType == APEnvironment.LanrovelUtilities.DeviceTypeNumbers.EtherCatSlave ||
                    connector.ModuleType == APEnvironment.LanrovelUtilities.DeviceTypeNumbers.CanSlave)
                {
                    parameter = connector.HostParameterSet.GetParameter(parId);
                    if (parameter != null)
                        return connector;
                }
            }

            return null;
        }

        public string GetOnlineHelpKeyword()
        {
            return null;
        }

        public string GetOnlineHelpUrl()
        {
            // A URL is built from the description's SystemName only when the main device resolves
            // to an ILesDevice; otherwise the method returns null.
            if (APEnvironment.LanrovelLesAdapter.GetLesDevice(((LES_AdapterConnectorEditor)this.editor).GuidMainDevice) is ILesDevice lesDevice)
            {
                return LES_Adapter.Instance.GetOnlineHelpUrl(this.addInControlDesc.SystemName);
            }

            return null;
        }

        /// <summary>
        /// Asks for this page to be placed at the start of the device's tab pages.
        /// </summary>
        public SortedLesTabPages.SortedLesTabPagesSetPosition SortedLesTabPagesSetPosition
        {
            get { return SortedLesTabPages.SortedLesTabPagesSetPosition.setAtDeviceStart; }
        }

    }

}
