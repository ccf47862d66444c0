/*
 * Shows the symbol sets read from a connected device, together with the user groups allowed to
 * access each one, and lets the user sync them with the device or save and load them as a file.
 * Initialize stores the frame and configurator and starts _initTimer. Each tick waits until the
 * editor belongs to the primary project, then InitializeRightsManagement gets the online device
 * and its rights management and calls Reload, which reads the device table and rebuilds both
 * tree-table models. The refresh button toggles a shared connection. Connecting either merges by
 * reloading from the device or overwrites by downloading the local models. Edits go to the device
 * at once while connected; offline they only set _bChanged, which drives the closing prompts.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using System.Xml;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Utilities.Winforms;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.OnlineHelp;
using System.Linq;
using System.Diagnostics.CodeAnalysis;

#endregion

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    /// <summary>
    /// This page is used to administrate IEC-symbols
    /// </summary>
    [AssociatedOnlineHelpTopic(@"elrevia.chm::/_fenvavel_edt_device_users_and_groups.htm")]
    [AssociatedOnlineHelpTopic(@"elrevia.chm::/ _fenvavel_edt_device_symbol_rights.htm")]
    [SuppressMessage("Major Code Smell", "S1200:Classes should not be coupled to too many other classes (Single Responsibility Principle)", 
        Justification = "No refactoring will be done in the old symbol configuration, because it will be replaced by the new IECSymbolPublishingEditor")]
    public class SymbolSetAuthorization : UserControl, IEditorPage, IEditorPageAppearance2, IPrintable
    {
        /// <summary>
        /// Builds the designer controls, sets the toolbar icons and renderer, and hooks
        /// column-width changes so that widths the user drags in the rights view are written to the
        /// options and restored by UpdateRightsColumns.
        /// </summary>
        public SymbolSetAuthorization()
        {
            InitializeComponent();
            _loadFromDiskButton.Image = Strings.IconLoadFromDisk.ToBitmap();
            _saveToDiskButton.Image = Strings.IconSaveToDisk.ToBitmap();
            _toolStrip.Renderer = new ProfessionalToolStripRenderer();
            _rightsView.ColumnWidthChanged += new EventHandler(OnRightsViewColumnWidthChanged);
        }

        /// <summary>
        /// Commands passed to CreateService together with the service group CMDGROUPIECVARACCESS.
        /// ReadSymbolRights uses the read command and WriteSymbolRights uses the write command.
        /// </summary>
        private const ushort CMDREADSYMBOLSET = 12;
        private const ushort CMDWRITESYMBOLSET = 13;
        public const ushort CMDGROUPIECVARACCESS = 9;

        // Service tags
        private const int MAINTAGIDSYMBOLSET = 0x81;
        /// <summary>
        /// Data tags nested inside the MAINTAGIDSYMBOLSET complex tag: the symbol set name, the
        /// application name, and one tag per group. TAGIDEXTEND marks a follow-up write request
        /// that continues a group list which did not fit in one buffer.
        /// </summary>
        public const int TAGIDSYMBOLSET = 0x50;
        private const int TAGIDAPPLICATION = 0x51;
        private const int TAGIDGROUP = 0x52;
        private const ushort TAGIDEXTEND = 0x53;
        /// <summary>
        /// Top-level response tag that carries a short status. ReadSymbolRights treats 0 and
        /// unknown values as done, and 10 and 27 as "send another request".
        /// </summary>
        private const ushort TAGIDERROR = 0xFF7F;

        /// <summary>
        /// Set when permissions change while no connection is held. Clear, a load from disk and a
        /// successful sync reset it. It is checked by the view-closing and project-closing
        /// handlers.
        /// </summary>
        private bool _bChanged;
        /// <summary>
        /// True only while this page holds a shared connection to the device. It decides whether
        /// edits are downloaded at once and which branch the refresh button takes.
        /// </summary>
        private bool _bConnectionEstablished;

        /// <summary>
        /// Assigned once by Initialize. It supplies the device object and the editor's project
        /// handle and guid.
        /// </summary>
        private IDeviceEditorFrame _deviceEditorFrame;

        /// <summary>
        /// Left-hand model built from the list of device rights. Reload and load-from-disk replace
        /// it with a new instance instead of updating it.
        /// </summary>
        private SymbolsTreeTableModel _objectsModel;

        /// <summary>
        /// Obtained by InitializeRightsManagement. It is fetched again when a connect attempt
        /// throws ObjectDisposedException. While it is null, most device operations are skipped.
        /// </summary>
        private IOnlineDevice5 _onlineDevice;

        /// <summary>
        /// Non-null only after InitializeRightsManagement succeeds. It also serves as the guard
        /// that makes initialization run once and lets Reload do anything at all.
        /// </summary>
        private IDeviceRightsManagement _rightsMgmt;

        /// <summary>
        /// Right-hand model showing the groups for the symbol set selected in _symbolsView. Its
        /// PermissionsChangedEvent feeds _rightsModel_PermissionsChangedEvent.
        /// </summary>
        private SymbolRightsTreeTableModel _rightsModel;

        private IDeviceUserManagementConfigurator _userMgmtConfigurator;
        private IDeviceUserManagement _deviceUserManagement;

        private IContainer components;
        private Label _labelMode;
        private SplitContainerDpiAware splitContainer;
        private GroupBox _objectsGroupBox;
        private TreeTableView _symbolsView;
        private GroupBox _rightsGroupBox;
        private TreeTableView _rightsView;
        private ToolStrip _toolStrip;
        private ToolStripButton _refreshButton;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripButton _loadFromDiskButton;
        private ToolStripButton _saveToDiskButton;
        private ToolStripSeparator _separator1;
        private ToolStripLabel _label1;
        private ToolStripLabel _labelOnlineUser;
        private Timer _initTimer;
        private SaveFileDialog _saveToDiskDialog;
        private OpenFileDialog _loadFromDiskDialog;
        private Timer _updateTimer;

        /// <summary>
        /// Reads the configurator's user management on first access and caches it. While the
        /// configurator returns null, every access asks again. Initialize must have run first,
        /// because the configurator is dereferenced here.
        /// </summary>
        private IDeviceUserManagement DeviceUserManagement => _deviceUserManagement ?? (_deviceUserManagement = _userMgmtConfigurator.UserManagement);
    

        #region Implementation of IEditorPage

        public string PageName => Strings.SymbolSetAuthorizationPageName;
      
        public System.Drawing.Icon Icon => null;

        public Control Control => this;

        public bool HasOnlineMode => true;

        public string PageIdentifier => "SymbolAuthorizationPage";

        /// <summary>
        /// Printing supplies no painter for this page, for any position or length.
        /// </summary>
        public IPrintPainter CreatePrintPainter(long nPosition, int nLength)
        {
            return null;
        }
        #endregion

        /// <summary>
        /// Any column resize saves the widths of the first two columns (group and add/remove) into
        /// the options, so the next Reload or load restores them.
        /// </summary>
        private void OnRightsViewColumnWidthChanged(object sender, EventArgs e)
        {
            OptionsHelper.SymbolGroupColumnWidth = _rightsView.Columns2[0].Width;
            OptionsHelper.SymbolAddRemoveColumnWidth = _rightsView.Columns2[1].Width;
        }

        /// <summary>
        /// Polled by _initTimer until InitializeRightsManagement succeeds and disables it. Every
        /// early return here leaves the timer running, so the check repeats on the next tick.
        /// </summary>
        private void _initTimer_Tick(object sender, EventArgs e)
        {
            if (_deviceEditorFrame?.Editor == null)
            {
                // Editor is not yet (or no longer) valid -> wait for next timer Tick
                return;
            }

            // Initialization proceeds only when the primary project is the one that owns this
            // editor's device.
            if ((APEnvironment.Engine.Projects.PrimaryProject == null) ||
                (APEnvironment.Engine.Projects.PrimaryProject.Handle != _deviceEditorFrame.Editor.ProjectHandle))
            {
                // Device doesn't belong to the primary project -> wait for next timer Tick
                return;
            }

            InitializeRightsManagement();
        }

        /// <summary>
        /// Runs at most once successfully. When rights management already exists, the call returns
        /// immediately.
        /// </summary>
        private void InitializeRightsManagement()
        {
            if (_rightsMgmt != null)
            {
                return;
            }

            // Without a frame or user management, the method returns while the timer is still
            // enabled, so the attempt is retried on the next tick.
            if ((_deviceEditorFrame == null) || (DeviceUserManagement == null))
            {
                return;
            }

            // The online device is looked up by the device object's guid. Only an IOnlineDevice5
            // is accepted; otherwise the page is disabled and the timer keeps retrying.
            IDeviceObject device = _deviceEditorFrame.GetDeviceObject(false);
            Debug.Assert(device != null);
            // ReSharper disable once PossibleNullReferenceException
            _onlineDevice = APEnvironment.OnlineMgr.GetOnlineDevice(device.MetaObject.ObjectGuid) as IOnlineDevice5;

            if (_onlineDevice == null)
            {
                Enabled = false;
                return;
            }

            // The logout handler is removed again in OnHandleDestroyed.
            _onlineDevice.AfterDeviceLogout += _onlineDevice_AfterDeviceLogout;

            _rightsMgmt = _onlineDevice.CreateRightsManagement();

            if (_rightsMgmt == null)
            {
                Enabled = false;
                return;
            }

            // The models are filled first. Only then is the timer stopped and the page enabled, so
            // a failed attempt above leaves the page disabled and still polling.
            Reload();

            _initTimer.Enabled = false;
            Enabled = true;
        }

        /// <summary>
        /// Must be called before the page does anything else. It rejects null arguments, stores
        /// them, and puts the page into a disabled "get started" state until the init timer
        /// completes setup.
        /// </summary>
        public void Initialize(IDeviceEditorFrame deviceEditorFrame, IDeviceUserManagementConfigurator userMgmtConfigurator)
        {
            if (deviceEditorFrame == null)
            {
                throw new ArgumentNullException(nameof(deviceEditorFrame));
            }

            if (userMgmtConfigurator == null)
            {
                throw new ArgumentNullException(nameof(userMgmtConfigurator));
            }

            _deviceEditorFrame = deviceEditorFrame;
            _userMgmtConfigurator = userMgmtConfigurator;

            // Init mode
            Enabled = false;
            _initTimer.Enabled = true;
            _labelMode.Text = Strings.ModeGetStarted;
            Name = @"symbolRightsPage";
        }

        [SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", 
            Justification = "No refactoring will be done in the old symbol configuration, because it will be replaced by the new IECSymbolPublishingEditor")]
        private void Download(bool fullDownload)
        {
            try
            {
                Cursor = Cursors.WaitCursor;
                _toolStrip.Enabled = false;

                if (fullDownload)
                {
                    foreach (SymbolDeviceRightsObject deviceRights in _objectsModel.GetDeviceRightsObject3s)
                    {
                        WriteSymbolRights(deviceRights.Name, deviceRights.ApplicationName, deviceRights.Groups.ToList());
                    }
                }
                else
                {
                    foreach (SymbolTreeTableNode node in _rightsModel.GetSelectedObjectNodes())
                    {
                        if (node.Object is IDeviceRightsObject3)
                        {
                            var deviceRightsObject3 = node.Object as IDeviceRightsObject3;
                            // ReSharper disable once PossibleNullReferenceException
                            WriteSymbolRights(deviceRightsObject3.Name, deviceRightsObject3.ApplicationName, deviceRightsObject3.Groups.ToList());
                        }
                    }
                }
            }
            catch (Exception e)
            {
                if (!(e is OperationCanceledException || e is CancelledByUserException))
                {
                    if (!(e is InteractiveLoginFailedException) || ! (e as InteractiveLoginFailedException).ShouldBeHandledSilently)
                    {
                        APEnvironment.MessageService.Error(e.Message, "Error_RightsDownloadFailed");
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
        /// Fired for edits in the rights view. When connected, the selected symbol sets are written
        /// to the device at once. When offline, the change is only recorded, which arms the closing
        /// prompts.
        /// </summary>
        private void _rightsModel_PermissionsChangedEvent(object sender, EventArgs e)
        {
            if (_bConnectionEstablished)
            {
                Download(false);
            }
            else
            {
                _bChanged = true;
            }
        }

        /// <summary>
        /// Derives the toolbar and mode label from the connection flag and from whether the objects
        /// model has any symbol sets. Load is disabled while connected. Save is enabled only when
        /// symbol sets exist, which keeps SaveToDisk from running without a model.
        /// </summary>
        private void UpdateControlStates()
        {
            _loadFromDiskButton.Enabled = !_bConnectionEstablished;
            if ((_objectsModel != null) && (_objectsModel.Sentinel.ChildCount > 0))
            {
                if (_bConnectionEstablished)
                {
                    _labelMode.Text = Strings.ModeSynchronized;
                }
                else
                {
                    _labelMode.Text = Strings.ModeOffline;
                }
                _saveToDiskButton.Enabled = true;
                splitContainer.Enabled = true;
            }
            else
            {
                _saveToDiskButton.Enabled = false;
                _labelMode.Text = Strings.ModeGetStarted;
            }
        }

        [SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", 
            Justification = "No refactoring will be done in the old symbol configuration, because it will be replaced by the new IECSymbolPublishingEditor")]
        private List<SymbolDeviceRightsObject> ReadSymbolRights()
        {
            var deviceRights = new List<SymbolDeviceRightsObject>();
            var onlineDevice = _onlineDevice as IOnlineDevice24;
            if (onlineDevice != null && !onlineDevice.IsLoggedIn)
            {
                return deviceRights;
            }

            if ((_onlineDevice != null) && _onlineDevice.IsConnected)
            {
                try
                {
                    // read complete symbol authorization table from device
                    SymbolDeviceRightsObject currentDeviceRights = null;
                    var bDataComplete = false;
                    var symbolset = "";
                    var application = "";
                    var group = "";

                    // The read service is repeated until a status tag ends the loop. A response
                    // without a status tag leaves the flag false and causes another request.
                    while (!bDataComplete)
                    {
                        // create command buffer for service ReadSymbolSetGroupMapping
                        var request = _onlineDevice.CreateService(CMDGROUPIECVARACCESS, CMDREADSYMBOLSET);

                        // add additional symbolset to get the rest of the data buffer
                        if (!string.IsNullOrEmpty(symbolset) && !string.IsNullOrEmpty(application))
                        {
                            var mainTag = request.AddComplexTag(MAINTAGIDSYMBOLSET);

                            var symbolsetTag = mainTag.AddDataTag(TAGIDSYMBOLSET, ContentAlignment.Align40);
                            symbolsetTag.Write(symbolset, System.Text.Encoding.Default);
                            symbolsetTag.AlignWithFillByte(0x00);

                            var applicationTag = mainTag.AddDataTag(TAGIDAPPLICATION, ContentAlignment.Align40);
                            applicationTag.Write(application, System.Text.Encoding.ASCII);
                            applicationTag.AlignWithFillByte(0x00);

                            if (!string.IsNullOrEmpty(group))
                            {
                                var groupTag = mainTag.AddDataTag(TAGIDGROUP, ContentAlignment.Align40);
                                groupTag.Write(group, System.Text.Encoding.ASCII);
                                groupTag.AlignWithFillByte(0x00);
                            }
                        }

                        // response will be split into multiple tags
                        var response = _onlineDevice.ExecuteService(request);

                        // Tags are processed in arrival order, and each applies to the current
                        // object. Example: a response gives set A, app X and groups G1 and G2,
                        // then status 10. The next request sends A/X/G2. If that response starts
                        // with A again, no new object is created and G3 is added to the same A.
                        foreach (IServiceTagReader mainTag in response)
                        {
                            if (mainTag.TagId == MAINTAGIDSYMBOLSET)
                            {
                                // read device authorization data
                                foreach (IServiceTagReader t in mainTag)
                                {
                                    // Symbolset name
                                    if (t.TagId == TAGIDSYMBOLSET)
                                    {
                                        symbolset = t.ReadString(System.Text.Encoding.Default);

                                        // check if another symbolset is processed
                                        if (currentDeviceRights == null || currentDeviceRights.Name != symbolset)
                                        {
                                            currentDeviceRights = new SymbolDeviceRightsObject(symbolset);
                                            deviceRights.Add(currentDeviceRights);
                                        }
                                    }
                                    // Application name
                                    else if (t.TagId == TAGIDAPPLICATION)
                                    {
                                        application = t.ReadString(System.Text.Encoding.ASCII);
                                        // check if another application is processed
                                        if (currentDeviceRights != null && currentDeviceRights.ApplicationName != application)
                                        {
                                            currentDeviceRights.ApplicationName = application;
                                        }
                                    }
                                    // Group
                                    else if (t.TagId == TAGIDGROUP)
                                    {
                                        group = t.ReadString(System.Text.Encoding.ASCII);
                                        if (currentDeviceRights != null)
                                        {
                                            // Every group read from the device gets View, with
                                            // None as the second permission argument.
                                            currentDeviceRights.SetPermissions(group, DevicePermissions.View, DevicePermissions.None);
                                        }
                                    }
                                }
                            }
                            else if (mainTag.TagId == TAGIDERROR)
                            {
                                // Status 0 and any unlisted value finish the read; 10 and 27
                                // request more data.
                                switch (mainTag.ReadShort())
                                {
                                    case 0:
                                        {
                                            bDataComplete = true;
                                            break;
                                        }
                                    case 10:
                                        {
                                            bDataComplete = false;
                                            break;
                                        }
                                    case 27:
                                        {
                                            bDataComplete = false;
                                            break;
                                        }
                                    default:
                                        {
                                            bDataComplete = true;
                                            break;
                                        }
                                }
                            }
                        }
                    }
                }
                catch
                {
                }
            }

            return deviceRights;
        }

        [SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", 
            Justification = "No refactoring will be done in the old symbol configuration, because it will be replaced by the new IECSymbolPublishingEditor")]
        private void WriteSymbolRights(string symbolSetName, string applicationName, List<string> groups)
        {
            // A missing or disconnected device makes this method send nothing, without any
            // message.
            if ((_onlineDevice != null) && _onlineDevice.IsConnected)
            {
                var index = 0;
                var groupExtend = false;
                var bDataComplete = false;

                while (!bDataComplete)
                {
                    var request = _onlineDevice.CreateService(CMDGROUPIECVARACCESS, CMDWRITESYMBOLSET);

                    var mainTag = request.AddComplexTag(MAINTAGIDSYMBOLSET);

                    var symbolsetTag = mainTag.AddDataTag(TAGIDSYMBOLSET, ContentAlignment.Align40);
                    symbolsetTag.Write(symbolSetName, System.Text.Encoding.Default);
                    symbolsetTag.AlignWithFillByte(0x00);

                    var applicationTag = mainTag.AddDataTag(TAGIDAPPLICATION, ContentAlignment.Align40);
                    applicationTag.Write(applicationName, System.Text.Encoding.ASCII);
                    applicationTag.AlignWithFillByte(0x00);

                    // set groups too big for one tag into multiple tags
                    if (groupExtend)
                    {
                        var extendTag = mainTag.AddDataTag(TAGIDEXTEND, ContentAlignment.Align40);
                        extendTag.Write(TAGIDEXTEND);
                        extendTag.AlignWithFillByte(0x00);

                        groupExtend = false;
                    }

                    // Resumes at the group that did not fit in the previous buffer.
                    var i = index;
                    try
                    {
                        for (; i < groups.Count; i++)
                        {
                            // The index is saved before the tag is added, so an overflow on this
                            // group makes it the first group of the next request.
                            index = i; //save index to access tag which is too big for current buffer

                            var group = groups[i];

                            var tag = mainTag.AddDataTag(TAGIDGROUP, ContentAlignment.Align40);
                            tag.Write(group, System.Text.Encoding.ASCII);
                            tag.AlignWithFillByte(0x00);
                        }

                        // Reached only when all remaining groups fit. This makes the current
                        // request the last one.
                        bDataComplete = true;
                    }
                        // Communication buffer is too small -> split the transmission
                    catch (EndOfBufferException)
                    {
                        // The partly filled request is still sent below, and the loop builds
                        // another.
                        groupExtend = true;
                    }

                    // response will be split into multiple tags
                    try
                    {
                        // A nonzero status shows an information message for that request, but the
                        // remaining requests are still sent.
                        var response = _onlineDevice.ExecuteService(request);
                        foreach (IServiceTagReader tag in response)
                        {
                            if (tag.TagId == TAGIDERROR)
                            {
                                var error = tag.ReadShort();
                                if (error != 0)
                                {
                                    APEnvironment.MessageService.Information(Strings.ErrorWriteSymbolRights,
                                        "ErrorWriteSymbolRights");
                                }
                            }
                        }
                    }
                    catch
                    {
                        // Service failures propagate to Download, which decides whether to report
                        // them.
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Maps each symbol set to a SymbolRightsObject holding its name, application and group
        /// names, then writes them as XML through AuthFileStream with FileMode.Create. Any failure
        /// shows an information message here instead of throwing, so the catch in SaveToDisk does
        /// not see it.
        /// </summary>
        private void Serialize(List<SymbolDeviceRightsObject> deviceRights, string filePath)
        {
            try
            {
                var rights = new List<SymbolRightsObject>();
                foreach (var device in deviceRights)
                {
                    rights.Add(new SymbolRightsObject { ApplicationName = device.ApplicationName, SymbolSetName = device.Name, DevicePermissionses = device.Groups.ToList() });
                }

                var xmlSerializer = new System.Xml.Serialization.XmlSerializer(typeof(List<SymbolRightsObject>));
                using (var fileStream = new AuthFileStream(filePath, System.IO.FileMode.Create))
                {
                    xmlSerializer.Serialize(fileStream, rights);
                }
            }
            catch
            {
                APEnvironment.MessageService.Information(Strings.ErrorSaveSymbolSetRightsToDisk,
                    "ErrorSaveSymbolSetRightsToDisk");
            }
        }

        /// <summary>
        /// Reads the XML list back, and grants each listed group View on a new
        /// SymbolDeviceRightsObject. On any failure a message is shown and the list built so far is
        /// returned, so the result is empty or partial but not null.
        /// </summary>
        private List<SymbolDeviceRightsObject> DeSerialize(string filePath)
        {
            var deviceRights = new List<SymbolDeviceRightsObject>();
            try
            {
                List<SymbolRightsObject> rightsList;

                var xmlSerializer = new System.Xml.Serialization.XmlSerializer(typeof(List<SymbolRightsObject>));
                using (var fileStream = new AuthFileStream(filePath, System.IO.FileMode.Open))
                {
                    rightsList = (List<SymbolRightsObject>)xmlSerializer.Deserialize(fileStream);
                }

                foreach (var rights in rightsList)
                {
                    var device = new SymbolDeviceRightsObject(rights.SymbolSetName) { ApplicationName = rights.ApplicationName };
                    foreach (var deviceUserGroup in rights.DevicePermissionses)
                    {
                        device.SetPermissions(deviceUserGroup, DevicePermissions.View, DevicePermissions.None);
                    }
                    deviceRights.Add(device);
                }
            }
            catch
            {
                APEnvironment.MessageService.Information(Strings.ErrorLoadSymbolSetRightsToDisk,
                    "ErrorLoadSymbolSetRightsToDisk");
            }

            return deviceRights;
        }

        /// <summary>
        /// Synchronize with Device
        /// </summary>
        [SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", 
            Justification = "No refactoring will be done in the old symbol configuration, because it will be replaced by the new IECSymbolPublishingEditor")]
        private void _refreshButton_Activate(object sender, EventArgs e)
        {
            var overwrite = false;

            // The flag is cleared before disconnecting, so the logout handler does nothing if it
            // fires during SharedDisconnect.
            if (_bConnectionEstablished)
            {
                _bConnectionEstablished = false;
                try
                {
                    if (_onlineDevice != null && _onlineDevice.IsConnected)
                    {
                        _onlineDevice.SharedDisconnect(this);
                    }
                }
                catch
                {
                }

                _refreshButton.CheckState = CheckState.Unchecked;
                Clear();
                UpdateControlStates();
            }
            else
            {
                // ask user for synchronisation option ("OVERWRITE" or "MERGE")
                if ((_rightsModel != null) && (_rightsModel.Sentinel.ChildCount > 0) && (_objectsModel != null) &&
                    (_objectsModel.Sentinel.ChildCount > 0))
                {
                    var result = APEnvironment.MessageService.MultipleChoicePrompt(Strings.PromptSwitchToSyncMode,
                        new[] { Strings.PromptSwitchToSyncMode_Option0, Strings.PromptSwitchToSyncMode_Option1},
                        defaultChoiceIndex: 0, withCancel: true, key: "Prompt_OverwriteConfiguration");

                    if (result == -1)
                    {
                        // "Cancel"
                        return;
                    }
                    overwrite = result == 1; // Index of second option is 1
                }

                try
                {
                    Cursor = Cursors.WaitCursor;

                    _toolStrip.Enabled = false;
                    try
                    {
                        // Merge reloads from the device after connecting. Overwrite skips the
                        // reload so the local models survive until Download(true) writes them.
                        _onlineDevice.SharedConnect(this);
                        if (!overwrite)
                        {
                            Reload();
                        }
                    }
                    catch (ObjectDisposedException)
                    {
                        _onlineDevice = APEnvironment.OnlineMgr.GetOnlineDevice(_deviceEditorFrame.Editor.ObjectGuid) as IOnlineDevice5;
                        if (_onlineDevice != null)
                        {
                            _onlineDevice.AfterDeviceLogout += _onlineDevice_AfterDeviceLogout;
                            _onlineDevice.SharedConnect(this);
                        }
                    }

                    _bConnectionEstablished = true;
                    _refreshButton.CheckState = CheckState.Checked;
             
                    // When the only user is "Administrator" and is not the online user, a message
                    // is shown. The method then calls itself, and because the connection flag is
                    // now set, that call takes the disconnect branch and clears the page.
                    DeviceUserManagement?.Upload();
                    if (DeviceUserManagement?.UserList?.Count == 1)
                    {
                        var onlineUser = UserManagementHelper.GetOnlineUserName(_onlineDevice);
                        var user = DeviceUserManagement.UserList[0].Name;
                        if (onlineUser != user && user == "Administrator")
                        {
                            APEnvironment.MessageService.Information(
                                string.Format(Strings.UserManagement_ActivateUserManagementFirst, Strings.UserManagementPageName),
                                "Info_LoadUsersFirst");
                            _refreshButton_Activate(this, e);
                            return;
                        }
                    }

                    // Overwrite writes every local symbol set before rights management is uploaded
                    // and the models are refilled from the device state.
                    if (overwrite)
                    {
                        Download(true);
                    }
                    
                    _rightsMgmt.Upload();
                    _objectsModel?.Refill();
                    _rightsModel?.Refill();
                    _bChanged = false;
                    UpdateControlStates();
                }
                catch (Exception ex)
                {
                    try
                    {
                        if (_onlineDevice != null && _onlineDevice.IsConnected && _onlineDevice is IOnlineDevice11)
                        {
                            ((IOnlineDevice11) _onlineDevice).ForceDisconnect();
                        }
                    }
                    catch
                    {
                    }
                    _bConnectionEstablished = false;
                    _refreshButton.CheckState = CheckState.Unchecked;
                    UpdateControlStates();
                    if (!(ex is OperationCanceledException || ex is CancelledByUserException))
                    {
                        if (!(ex is InteractiveLoginFailedException) || !(ex as InteractiveLoginFailedException).ShouldBeHandledSilently)
                        {
                            APEnvironment.MessageService.Error(ex.Message, "Error_UploadingUserMgrFailed");
                        }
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
        /// Converts the selected view nodes into their model nodes, skipping any that are not
        /// SymbolTreeTableNode.
        /// </summary>
        private IEnumerable<SymbolTreeTableNode> GetSelectedObjectNodes()
        {
            var nodes = new List<SymbolTreeTableNode>();
            foreach (TreeTableViewNode node in (TreeTableViewNodeCollection)_symbolsView.SelectedNodes)
            {
                if (_symbolsView.GetModelNode(node) is SymbolTreeTableNode actionTreeTableNode)
                {
                    nodes.Add(actionTreeTableNode);
                }
            }
            return nodes;
        }

        /// <summary>
        /// Keeps the rights view showing the groups of whatever symbol set is selected on the left.
        /// </summary>
        private void _actionsView_SelectionChanged(object sender, EventArgs e)
        {
            _rightsModel.SetSelectedObjectNodes(GetSelectedObjectNodes());
        }

        [SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", 
            Justification = "No refactoring will be done in the old symbol configuration, because it will be replaced by the new IECSymbolPublishingEditor")]
        private void _loadFromDiskButton_Activate(object sender, EventArgs e)
        {
            if (DeviceUserManagement == null)
            {
                APEnvironment.MessageService.Information(Strings.Error_NoUsersAndGroupsFound, "RightsManagement_Error_LoadFromDisk_NoUsers");
                return;
            }
            if (DeviceUserManagement?.GroupList == null || DeviceUserManagement.GroupList.Count == 0)
            {
                if (APEnvironment.MessageService.Prompt(Strings.Prompt_NoUsersAndGroups_Load,
                        PromptChoice.OKCancel, PromptResult.OK, "RightsManagement_Prompt_LoadFromDisk_NoUsers") ==
                    PromptResult.OK)
                {
                    _userMgmtConfigurator.LoadUsersFromDisk();
                    if (DeviceUserManagement?.GroupList != null && DeviceUserManagement.GroupList.Count > 0)
                    {
                        _rightsModel.Refill();
                    }
                }
                return;
            }

            // ask user for synchronisation options
            if ((_objectsModel != null) && (_objectsModel.Sentinel.ChildCount > 0))
            {
                var result = APEnvironment.MessageService.Prompt(Strings.PromptOverwriteConfiguration,
                    PromptChoice.YesNo, PromptResult.No, "Prompt_OverwriteConfiguration");

                if (result != PromptResult.Yes)
                {
                    return;
                }
            }

            // This fixed guid is the key under which FileDialogHelper restores and stores the
            // dialog's state. The state is stored only after the user confirms with OK.
            var guid = new Guid("{B35FDC3F-B854-4AA1-B0F0-F46320AE54A8}");

            FileDialogHelper.RestoreState(_loadFromDiskDialog, guid);
            if (_loadFromDiskDialog.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }
            FileDialogHelper.StoreState(_loadFromDiskDialog, guid);

            try
            {
                Cursor = Cursors.WaitCursor;

                var deviceRights = DeSerialize(_loadFromDiskDialog.FileName);
                if (deviceRights != null)
                {
                    // Both models are rebuilt from the file, reusing the current user and rights
                    // management. Loaded data counts as unchanged, so _bChanged is cleared.
                    _objectsModel = new SymbolsTreeTableModel(_symbolsView, deviceRights);
                    _symbolsView.Model = _objectsModel;

                    _rightsModel = new SymbolRightsTreeTableModel(_symbolsView, _rightsView, DeviceUserManagement, _rightsMgmt);
                    _rightsModel.PermissionsChangedEvent += _rightsModel_PermissionsChangedEvent;
                    _rightsView.Model = _rightsModel;

                    _objectsModel.Refill();
                    _rightsModel.Refill();

                    _bChanged = false;
                    UpdateControlStates();
                }
            }
            catch (Exception ex)
            {
                APEnvironment.MessageService.Error(ex.Message, "Error_LoadFromDiskFailed");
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
        /// Writes the current objects model to the chosen file. UpdateControlStates enables this
        /// button only when the model has symbol sets.
        /// </summary>
        private void SaveToDisk()
        {
            if (_saveToDiskDialog.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }

            try
            {
                Cursor = Cursors.WaitCursor;
                Serialize(_objectsModel.GetDeviceRightsObject3s, _saveToDiskDialog.FileName);
            }
            catch (Exception ex)
            {
                APEnvironment.MessageService.Error(ex.Message, "Error_SaveToDiskFailed");
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Does nothing until rights management exists. It loads the device object's rights XML
        /// into rights management when present (errors are reported and the reload continues), then
        /// reads the device table and rebuilds both models and the column widths.
        /// </summary>
        internal void Reload()
        {
            if (_rightsMgmt == null)
            {
                return;
            }

            if (_deviceEditorFrame.GetDeviceObject(false) is IDeviceObject6 device && !string.IsNullOrEmpty(device.RightsManagement))
            {
                try
                {
                    // clone device description into read-only object
                    string xml = device.RightsManagement;
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(xml);

                    _rightsMgmt.Load(doc.DocumentElement);
                }
                catch (Exception ex)
                {
                    APEnvironment.MessageService.Error(ex.Message, "Error_ReloadFailed");
                }
            }

            var deviceRights = ReadSymbolRights();

            _objectsModel = new SymbolsTreeTableModel(_symbolsView, deviceRights);
            _symbolsView.Model = _objectsModel;

            _rightsModel = new SymbolRightsTreeTableModel(_symbolsView, _rightsView, DeviceUserManagement, _rightsMgmt);
            _rightsModel.PermissionsChangedEvent += _rightsModel_PermissionsChangedEvent;
            _rightsView.Model = _rightsModel;

            UpdateRightsColumns();
            UpdateControlStates();
        }

        private void OnLoad(object sender, EventArgs e)
        {
            UpdateRightsColumns();
        }

        /// <summary>
        /// Widths can be applied only after the handle exists and the view has at least two
        /// columns. Reload and the view's Load event both call this.
        /// </summary>
        private void UpdateRightsColumns()
        {
            if (!IsHandleCreated || _rightsView.Columns2.Count < 2)
            {
                return;
            }
            _rightsView.Columns2[0].Width = OptionsHelper.SymbolGroupColumnWidth;
            _rightsView.Columns2[1].Width = OptionsHelper.SymbolAddRemoveColumnWidth;
        }

        /// <summary>
        /// Empties both models and drops the unsaved-change flag. It is used after disconnect and
        /// logout.
        /// </summary>
        private void Clear()
        {
            _rightsModel?.Clear();
            _objectsModel?.Clear();
            _bChanged = false;
        }

        /// <summary>
        /// Frame and project subscriptions follow the handle's lifetime and are removed in
        /// OnHandleDestroyed.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (APEnvironment.Engine.Frame is IFrame4)
            {
                ((IFrame4)APEnvironment.Engine.Frame).ViewClosing += UserManagementPage_ViewClosing;
            }
            APEnvironment.ObjectMgr.ProjectClosing += ObjectMgr_ProjectClosing;
        }

        /// <summary>
        /// Removes the handlers and releases the shared connection if this page holds it.
        /// Connection errors are ignored so that teardown always completes.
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
                        {
                            _onlineDevice.SharedDisconnect(this);
                        }
                    }
                }
            }
            catch
            {
            }
            if (_rightsModel != null)
            {
                _rightsModel.PermissionsChangedEvent -= _rightsModel_PermissionsChangedEvent;
            }
            if (APEnvironment.Engine.Frame is IFrame4)
            {
                ((IFrame4)APEnvironment.Engine.Frame).ViewClosing -= UserManagementPage_ViewClosing;
            }
            APEnvironment.ObjectMgr.ProjectClosing -= ObjectMgr_ProjectClosing;
            base.OnHandleDestroyed(e);
        }

        /// <summary>
        /// A device logout during a held connection is handled like a manual disconnect: the state
        /// is reset and both models are cleared.
        /// </summary>
        private void _onlineDevice_AfterDeviceLogout(object sender, OnlineEventArgs e)
        {
            if (!_bConnectionEstablished)
            {
                return;
            }

            _bConnectionEstablished = false;
            _refreshButton.CheckState = CheckState.Unchecked;
            Clear();
            UpdateControlStates();
        }

        /// <summary>
        /// Prompts only when offline edits are unsaved and no other handler has already cancelled.
        /// Choosing Cancel keeps the view open; OK discards the changes by clearing the flag.
        /// </summary>
        private void UserManagementPage_ViewClosing(object sender, ViewCancelEventArgs e)
        {
            if (!_bChanged || _bConnectionEstablished || e.Cancel)
            {
                return;
            }
            if (APEnvironment.MessageService.Prompt(Strings.WarningProjectClosing,
                PromptChoice.OKCancel, PromptResult.OK, "WarningProjectClosing") !=
                PromptResult.OK)
            {
                e.Cancel = true;
                return;
            }
            _bChanged = false;
        }

        /// <summary>
        /// Same check as on view closing, but only for the project that owns this editor and only
        /// when closing was not triggered by an exception. Cancelling passes a
        /// CancelledByUserException.
        /// </summary>
        private void ObjectMgr_ProjectClosing(object sender, ProjectClosingEventArgs e)
        {
            if (_deviceEditorFrame.Editor == null)
            {
                return;
            }

            if (_deviceEditorFrame.Editor.ProjectHandle != e.ProjectHandle)
            {
                return;
            }

            if (_bChanged && !_bConnectionEstablished && e.Exception == null)
            {
                if (APEnvironment.MessageService.Prompt(Strings.WarningProjectClosing,
                    PromptChoice.OKCancel, PromptResult.OK, "WarningProjectClosing") !=
                    PromptResult.OK)
                {
                    e.Cancel(new CancelledByUserException());
                    return;
                }
                _bChanged = false;
            }
        }

        /// <summary>
        /// Timer method for updating online user display.
        /// No events from OnlineDevice are used, because the online user may change
        /// without these events, e.g. someone else kicks the user.
        /// </summary>
        private void _updateTimer_Tick(object sender, EventArgs e)
        {
            // With no online user, the user label, its caption and the separator are hidden.
            var user = UserManagementHelper.GetOnlineUserName(_onlineDevice);
            if (user == null)
            {
                _label1.Visible = false;
                _labelOnlineUser.Visible = false;
                _separator1.Visible = false;
                return;
            }
           
            _label1.Visible = true;
            _labelOnlineUser.Visible = true;
            _separator1.Visible = true;
            _labelOnlineUser.Text = user;
        }

        /// <summary>
        /// Disposes the designer container, which owns both timers.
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
        /// Designer layout. _initTimer stays disabled until Initialize starts it. _updateTimer
        /// starts enabled with a 500 ms interval. Both file dialogs default to the dsm extension.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            var resources = new ComponentResourceManager(typeof(SymbolSetAuthorization));
            _labelMode = new Label();
            splitContainer = new SplitContainerDpiAware();
            _objectsGroupBox = new GroupBox();
            _symbolsView = new TreeTableView();
            _rightsGroupBox = new GroupBox();
            _rightsView = new TreeTableView();
            _toolStrip = new ToolStrip();
            _refreshButton = new ToolStripButton();
            toolStripSeparator1 = new ToolStripSeparator();
            _loadFromDiskButton = new ToolStripButton();
            _saveToDiskButton = new ToolStripButton();
            _separator1 = new ToolStripSeparator();
            _label1 = new ToolStripLabel();
            _labelOnlineUser = new ToolStripLabel();
            _initTimer = new Timer(components);
            _saveToDiskDialog = new SaveFileDialog();
            _loadFromDiskDialog = new OpenFileDialog();
            _updateTimer = new Timer(components);
            ((ISupportInitialize)splitContainer).BeginInit();
            splitContainer.Panel1.SuspendLayout();
            splitContainer.Panel2.SuspendLayout();
            splitContainer.SuspendLayout();
            _objectsGroupBox.SuspendLayout();
            _rightsGroupBox.SuspendLayout();
            _toolStrip.SuspendLayout();
            SuspendLayout();
            // 
            // _labelMode
            // 
            resources.ApplyResources(_labelMode, "_labelMode");
            _labelMode.Name = "_labelMode";
            // 
            // splitContainer
            // 
            resources.ApplyResources(splitContainer, "splitContainer");
            splitContainer.Name = "splitContainer";
            splitContainer.Panel1.Controls.Add(_objectsGroupBox);
            splitContainer.Panel2.Controls.Add(_rightsGroupBox);
            // 
            // _objectsGroupBox
            // 
            resources.ApplyResources(_objectsGroupBox, "_objectsGroupBox");
            _objectsGroupBox.Controls.Add(_symbolsView);
            _objectsGroupBox.Name = "_objectsGroupBox";
            _objectsGroupBox.TabStop = false;
            // 
            // _symbolsView
            // 
            _symbolsView.AllowColumnReorder = false;
            resources.ApplyResources(_symbolsView, "_symbolsView");
            _symbolsView.AutoRestoreSelection = false;
            _symbolsView.BackColor = System.Drawing.SystemColors.Window;
            _symbolsView.BorderStyle = BorderStyle.Fixed3D;
            _symbolsView.DoNotShrinkColumnsAutomatically = false;
            _symbolsView.ForceFocusOnClick = false;
            _symbolsView.GridLines = false;
            _symbolsView.HeaderStyle = ColumnHeaderStyle.None;
            _symbolsView.HideSelection = false;
            _symbolsView.ImmediateEdit = false;
            _symbolsView.Indent = 20;
            _symbolsView.KeepColumnWidthsAdjusted = true;
            _symbolsView.Model = null;
            _symbolsView.MultiSelect = false;
            _symbolsView.Name = "_symbolsView";
            _symbolsView.NoSearchStrings = false;
            _symbolsView.OnlyWhenFocused = false;
            _symbolsView.OpenEditOnDblClk = false;
            _symbolsView.ReadOnly = false;
            _symbolsView.Scrollable = true;
            _symbolsView.ShowLines = true;
            _symbolsView.ShowPlusMinus = true;
            _symbolsView.ShowRootLines = true;
            _symbolsView.ToggleOnDblClk = false;
            _symbolsView.SelectionChanged += new EventHandler(_actionsView_SelectionChanged);
            // 
            // _rightsGroupBox
            // 
            resources.ApplyResources(_rightsGroupBox, "_rightsGroupBox");
            _rightsGroupBox.Controls.Add(_rightsView);
            _rightsGroupBox.Name = "_rightsGroupBox";
            _rightsGroupBox.TabStop = false;
            // 
            // _rightsView
            // 
            _rightsView.AllowColumnReorder = false;
            resources.ApplyResources(_rightsView, "_rightsView");
            _rightsView.AutoRestoreSelection = false;
            _rightsView.BackColor = System.Drawing.SystemColors.Window;
            _rightsView.BorderStyle = BorderStyle.Fixed3D;
            _rightsView.DoNotShrinkColumnsAutomatically = false;
            _rightsView.ForceFocusOnClick = false;
            _rightsView.GridLines = true;
            _rightsView.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            _rightsView.ImmediateEdit = false;
            _rightsView.Indent = 20;
            _rightsView.KeepColumnWidthsAdjusted = false;
            _rightsView.Model = null;
            _rightsView.MultiSelect = false;
            _rightsView.Name = "_rightsView";
            _rightsView.NoSearchStrings = false;
            _rightsView.OnlyWhenFocused = false;
            _rightsView.OpenEditOnDblClk = true;
            _rightsView.ReadOnly = false;
            _rightsView.Scrollable = true;
            _rightsView.ShowLines = true;
            _rightsView.ShowPlusMinus = false;
            _rightsView.ShowRootLines = false;
            _rightsView.ToggleOnDblClk = false;
            _rightsView.Load += new EventHandler(OnLoad);
            // 
            // _toolStrip
            // 
            resources.ApplyResources(_toolStrip, "_toolStrip");
            _toolStrip.GripStyle = ToolStripGripStyle.Hidden;
            _toolStrip.Items.AddRange(new ToolStripItem[] {
                _refreshButton,
                toolStripSeparator1,
                _loadFromDiskButton,
                _saveToDiskButton,
                _separator1,
                _label1,
                _labelOnlineUser});
            _toolStrip.Name = "_toolStrip";
            // 
            // _refreshButton
            // 
            _refreshButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(_refreshButton, "_refreshButton");
            _refreshButton.Name = "_refreshButton";
            _refreshButton.Click += new EventHandler(_refreshButton_Activate);
            // 
            // toolStripSeparator1
            // 
            toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(toolStripSeparator1, "toolStripSeparator1");
            // 
            // _loadFromDiskButton
            // 
            _loadFromDiskButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(_loadFromDiskButton, "_loadFromDiskButton");
            _loadFromDiskButton.Name = "_loadFromDiskButton";
            _loadFromDiskButton.Click += new EventHandler(_loadFromDiskButton_Activate);
            // 
            // _saveToDiskButton
            // 
            _saveToDiskButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(_saveToDiskButton, "_saveToDiskButton");
            _saveToDiskButton.Name = "_saveToDiskButton";
            _saveToDiskButton.Click += new EventHandler(_saveToDiskButton_Activate);
            // 
            // _separator1
            // 
            _separator1.Name = "_separator1";
            resources.ApplyResources(_separator1, "_separator1");
            // 
            // _label1
            // 
            resources.ApplyResources(_label1, "_label1");
            _label1.Name = "_label1";
            // 
            // _labelOnlineUser
            // 
            resources.ApplyResources(_labelOnlineUser, "_labelOnlineUser");
            _labelOnlineUser.Name = "_labelOnlineUser";
            // 
            // _initTimer
            // 
            _initTimer.Tick += new EventHandler(_initTimer_Tick);
            // 
            // _saveToDiskDialog
            // 
            _saveToDiskDialog.DefaultExt = "dsm";
            resources.ApplyResources(_saveToDiskDialog, "_saveToDiskDialog");
            // 
            // _loadFromDiskDialog
            // 
            _loadFromDiskDialog.DefaultExt = "dsm";
            resources.ApplyResources(_loadFromDiskDialog, "_loadFromDiskDialog");
            // 
            // _updateTimer
            // 
            _updateTimer.Enabled = true;
            _updateTimer.Interval = 500;
            _updateTimer.Tick += new EventHandler(_updateTimer_Tick);
            // 
            // SymbolSetAuthorization
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(_labelMode);
            Controls.Add(splitContainer);
            Controls.Add(_toolStrip);
            Name = "SymbolSetAuthorization";
            splitContainer.Panel1.ResumeLayout(false);
            splitContainer.Panel2.ResumeLayout(false);
            ((ISupportInitialize)splitContainer).EndInit();
            splitContainer.ResumeLayout(false);
            _objectsGroupBox.ResumeLayout(false);
            _rightsGroupBox.ResumeLayout(false);
            _toolStrip.ResumeLayout(false);
            _toolStrip.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
