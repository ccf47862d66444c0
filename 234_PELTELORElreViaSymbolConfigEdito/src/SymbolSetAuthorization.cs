/*
 * Hosts a device-editor page that lists the symbol sets held on a connected device and the user
 * groups allowed on each one, and lets the user read them from the device, write them back, or
 * save and load them as an XML file. Initialize only arms _initTimer, whose ticks call
 * InitializeRightsManagement until an online device and its rights management exist for the
 * primary project; that step calls Reload, which reads the symbol sets over a tagged service and
 * rebuilds the two tree-table models. The refresh button opens or closes a shared connection and
 * can either reload from the device or overwrite it through Download(true). While connected,
 * permission edits are written at once; offline they only set _bChanged, which drives the prompts
 * on view and project close.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;

using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceCommunicationEditor;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using ContentAlignment = PELTELOR.ElreVia.Core.Online.ContentAlignment;

namespace PELTELOR.ElreVia.SymbolConfigEditor
{
    [AssociatedOnlineHelpTopicAttribute("elrevia.chm::/_fenvavel_edt_device_users_and_groups.htm")]
    [AssociatedOnlineHelpTopicAttribute("elrevia.chm::/ _fenvavel_edt_device_symbol_rights.htm")]
    [Core.Components.TypeGuid("{EE27CA7A-E172-46B6-BE7C-52780EC5448B}")]
    [SuppressMessage("Major Code Smell", "S1200:Classes should not be coupled to too many other classes (Single Responsibility Principle)", Justification = "No refactoring will be done in the old symbol configuration, because it will be replaced by the new IECSymbolPublishingEditor")]
    public class SymbolSetAuthorization : UserControl, IEditorPageAppearance2, Core.Printing.IPrintable, IOptionalEditorPage, ISymbolConfigObjectObserverConsumer
    {
        #region Constants
        /// <summary>
        /// Service numbers inside the CmdGroupIecVarAccess command group: ReadSymbolRights creates
        /// its request with 12 and WriteSymbolRights with 13.
        /// </summary>
        private const UInt16 CmdReadSymbolset  = 12;
        private const UInt16 CmdWriteSymbolset = 13;
        
        public const UInt16 CmdGroupIecVarAccess = 9;
        /// <summary>
        /// Id of the complex tag that wraps one symbol-set entry; 80, 81 and 82 are its data
        /// children for the set name, the application and one group.
        /// </summary>
        private const Int32 MainTagIdSymbolSet = 129;
        public const Int32 TagIdSymbolSet = 80;
        private const Int32 TagIdApplication = 81;
        private const Int32 TagIdGroup = 82;
        /// <summary>
        /// Used both as the tag id and as the 16-bit payload of the marker that WriteSymbolRights
        /// adds to a follow-up request after the previous one ran out of buffer space.
        /// </summary>
        private const UInt16 TagIDextend = 83;

        /// <summary>
        /// Tag id under which a response carries its result code, which is read with ReadShort.
        /// </summary>
        private const UInt16 TagIdError = 0xff7f;
        #endregion
        #region Variables
        /// <summary>
        /// Set when permissions change while offline. Loading, connecting, Clear and an accepted
        /// close prompt reset it. The close handlers read it to decide whether to warn.
        /// </summary>
        private bool _bChanged;
        /// <summary>
        /// True only after a successful SharedConnect from the refresh button. It decides whether
        /// permission edits are downloaded immediately and which branch the refresh toggle takes.
        /// </summary>
        private bool _bConnectionEstablished;
        private IDeviceEditorFrame _deviceEditorFrame;
        /// <summary>
        /// Both models are replaced as a pair by Reload and by loading from disk; only the rights
        /// model's PermissionsChangedEvent is subscribed.
        /// </summary>
        private SymbolsTreeTableModel _objectsModel;
        /// <summary>
        /// Resolved in InitializeRightsManagement and fetched again when SharedConnect throws
        /// ObjectDisposedException.
        /// </summary>
        private IOnlineDevice5 _onlineDevice;
        /// <summary>
        /// Once non-null, InitializeRightsManagement returns at once, so this doubles as the flag
        /// that initialization is done.
        /// </summary>
        private IDeviceRightsManagement _rightsMgmt;
        private SymbolRightsTreeTableModel _rightsModel;
        private IDeviceUserManagementConfigurator _userMgmtConfigurator;
        /// <summary>
        /// Backing cache for the DeviceUserManagement property.
        /// </summary>
        private IDeviceUserManagement _deviceUserManagement;
        private System.ComponentModel.IContainer components;
        #endregion

        /// <summary>
        /// Registers with the symbol configuration observer so that
        /// NumberOfSymbolConfigObjectsChanged can enable or disable the page; OnHandleDestroyed
        /// unregisters it.
        /// </summary>
        public SymbolSetAuthorization()
        {
            InitializeComponent();

            _loadFromDiskButton.Image = Icons.LoadFromDisk.ToBitmap();
            _saveToDiskButton.Image   = Icons.SaveToDisk.ToBitmap();
            _toolStrip.Renderer       = new PELTELOR.ElreVia.Controls.Common.ProfessionalToolStripRenderer();

            // Every column resize is stored in OptionsHelper, and UpdateRightsColumns reads the
            // stored widths back for later pages.
            _rightsView.ColumnWidthChanged += OnRightsViewColumnWidthChanged;
            APEnvironment.SymbolConfigObjectObserver.RegisterConsumer(this);
        }

        public string PageName => Strings.SymbolSetAuthorizationPageName;

        public Icon Icon { get; }

        public Control Control => this;

        public bool HasOnlineMode => true;

        public string PageIdentifier => "SymbolAuthorizationPage";

        /// <summary>
        /// The page supplies no print painter; callers always receive null.
        /// </summary>
        public Core.Printing.IPrintPainter CreatePrintPainter(long nPosition, int nLength)
        {
            return null;
        }

        private void OnRightsViewColumnWidthChanged(object sender, EventArgs e)
        {
            // Only the first two columns are stored: group and add/remove, matching what
            // UpdateRightsColumns restores.
            OptionsHelper.SymbolGroupColumnWidth = _rightsView.Columns2[0].Width;
            OptionsHelper.SymbolAddRemoveColumnWidth = _rightsView.Columns2[1].Width;
        }

        /// <summary>
        /// Runs repeatedly because the timer is stopped only inside InitializeRightsManagement
        /// after it succeeds. Ticks before the editor exists, or while the device belongs to a
        /// non-primary project, just return and wait for the next tick.
        /// </summary>
        private void _initTimer_Tick(object sender, EventArgs e)
        {
            if (_deviceEditorFrame?.Editor == null)
            {
                return;
            }
            // only perform when it is the primary project
            if (APEnvironment.Engine.Projects.PrimaryProject == null
                || APEnvironment.Engine.Projects.PrimaryProject.Handle != _deviceEditorFrame.Editor.ProjectHandle)
            {
                return;
            }
            InitializeRightsManagement();
        }

        /// <summary>
        /// Connects the page to the device's rights management, once. If no IOnlineDevice5 or no
        /// rights management can be obtained, the page is disabled and the timer keeps running, so
        /// the next tick tries again.
        /// </summary>
        private void InitializeRightsManagement()
        {
            if (_rightsMgmt != null)
            {
                return;
            }
            // Checking the frame first matters: DeviceUserManagement dereferences
            // _userMgmtConfigurator, which Initialize sets together with the frame.
            if (_deviceEditorFrame == null || DeviceUserManagement == null)
            {
                return;
            }

            IDeviceObject deviceObject = _deviceEditorFrame.GetDeviceObject(false);
            Debug.Assert(deviceObject != null);

            _onlineDevice = APEnvironment.OnlineMgr.GetOnlineDevice(deviceObject.MetaObject.ObjectGuid) as IOnlineDevice5;
            if (_onlineDevice == null)
            {
                this.Enabled = false;
                return;
            }
            // Lets a device logout drop the page back to its disconnected state.
            _onlineDevice.AfterDeviceLogout += _onlineDevice_AfterDeviceLogout;

            _rightsMgmt = _onlineDevice.CreateRightsManagement();
            if (_rightsMgmt == null)
            {
                this.Enabled = false;
                return;
            }

            // Reload needs _rightsMgmt, so it can only run after the null check above.
            Reload();

            // Stopping the timer here ends the retry loop; every earlier return leaves it running.
            _initTimer.Enabled = false;
            this.Enabled = true;

            // This can immediately undo the Enabled = true above: with a count of zero,
            // NumberOfSymbolConfigObjectsChanged disables the page again and shows the hint label.
            var numberOfSymbolConfigObjects = APEnvironment.SymbolConfigObjectObserver.GetCountNumberOfSymbolConfigObjectsOfDevice(_deviceEditorFrame.Editor.ProjectHandle, _deviceEditorFrame.Editor.ObjectGuid);
            NumberOfSymbolConfigObjectsChanged(_deviceEditorFrame.Editor.ObjectGuid, numberOfSymbolConfigObjects);
        }

        /// <summary>
        /// Throws ArgumentNullException for either argument. The page starts disabled, and the real
        /// setup is left to _initTimer_Tick, which waits for the editor and the online device.
        /// </summary>
        public void Initialize(IDeviceEditorFrame deviceEditorFrame, IDeviceUserManagementConfigurator userMgmtConfigurator)
        {
            if (deviceEditorFrame == null)
            {
                throw new ArgumentNullException("deviceEditorFrame");
            }
            if (userMgmtConfigurator == null)
            {
                throw new ArgumentNullException("userMgmtConfigurator");
            }

            _deviceEditorFrame   = deviceEditorFrame;
            _userMgmtConfigurator = userMgmtConfigurator;

            Enabled              = false;

            _initTimer.Enabled = true;

            _labelMode.Text      = Strings.ModeGetStarted;
            Name= "symbolRightsPage";
        }

        /// <summary>
        /// Writes symbol-set permissions to the device. With fullDownload every set in the objects
        /// model is written; otherwise only the nodes selected in the rights model whose object is
        /// an IDeviceRightsObject3. Each set is sent with its complete current group list. The
        /// toolstrip is disabled for the duration and re-enabled in finally.
        /// </summary>
        [SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "No refactoring will be done in the old symbol configuration, because it will be replaced by the new IECSymbolPublishingEditor")]
        private void Download(bool fullDownload)
        {
            try
            {
                Cursor = Cursors.WaitCursor;
                _toolStrip.Enabled = false;

                if (fullDownload)
                {
                    foreach (SymbolDeviceRightsObject obj in _objectsModel.GetDeviceRightsObject3s)
                    {                       
                        WriteSymbolRights(obj.Name, obj.ApplicationName, obj.Groups.ToList());
                    }
                }
                else
                {                 
                    var rights = _rightsModel.GetSelectedObjectNodes();
                    foreach (SymbolTreeTableNode node in rights)
                    {
                        // Selected nodes whose object is of any other type are skipped and not
                        // written.
                        if (node.Object is IDeviceRightsObject3)  
                        {
                            var rightObj = node.Object as IDeviceRightsObject3;
                            WriteSymbolRights(rightObj.Name, rightObj.ApplicationName, rightObj.Groups.ToList());
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // User cancellations and login failures flagged to be handled silently produce no
                // message; every other exception is shown as an error and not rethrown.
                if (exception is OperationCanceledException == false && exception is CancelledByUserException == false)
                {
                    if (false == exception is InteractiveLoginFailedException || false == ((InteractiveLoginFailedException)exception).ShouldBeHandledSilently)
                    {
                        APEnvironment.MessageService.Error(exception.Message, "Error_RightsDownloadFailed");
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
        /// Connected: the selected sets are written straight to the device. Offline: the change is
        /// only remembered so the close handlers can warn about it.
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
        /// Load from disk is possible only while disconnected. With at least one symbol set loaded,
        /// the mode label shows synchronized or offline and saving is enabled; with none, saving is
        /// disabled and the get-started text is shown.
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
                _splitContainer.Enabled = true;
            }
            else
            {
                _saveToDiskButton.Enabled = false;
                _labelMode.Text = Strings.ModeGetStarted;
            }
        }

        /// <summary>
        /// Methode returns the current login status.
        /// </summary>
        /// <returns>Current login status</returns>
        private bool IsLoggedIn()
        {
            // The login state is read by reflection from the runtime type's IsLoggedIn property.
            // The result is true only when the device is connected, the property exists, and its
            // value is a boxed true; a missing property or any other value gives false.
            if ((_onlineDevice != null) && _onlineDevice.IsConnected)
            {
                PropertyInfo info=_onlineDevice.GetType().GetProperty("IsLoggedIn");
                if (info != null)
                {
                    return (Boolean)true.Equals(info.GetValue(_onlineDevice));                
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Reads all symbol sets and their groups in rounds. Each round sends a fresh read request;
        /// from the second round on it carries the last set name, application and group seen, so
        /// the device continues after them. A result code of 10 or 27 asks for another round, and 0
        /// or any other code stops. Example: round one returns set A, application X, groups G1 and
        /// G2, then 10; round two sends A/X/G2, and further A entries are merged into the same
        /// object. Returns an empty list when not logged in. Communication errors end reading and
        /// return whatever was collected.
        /// </summary>
        [SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "No refactoring will be done in the old symbol configuration, because it will be replaced by the new IECSymbolPublishingEditor")]
        private List<SymbolDeviceRightsObject> ReadSymbolRights()
        {
            var result = new List<SymbolDeviceRightsObject>();
            if (IsLoggedIn())
            {
                try
                {
                    SymbolDeviceRightsObject symbolObject = null;

                    String symbolSetName = "";
                    String applicationName = "";
                    String groupName = "";
                    var finished = false;
                    while (!finished)
                    {
                        ITaggedServiceWriter writeSymbolSetService =
                            _onlineDevice.CreateService(
                                CmdGroupIecVarAccess,
                                CmdReadSymbolset);

                        // The first round has no keys, so it is sent as an empty request.
                        if (!String.IsNullOrEmpty(symbolSetName) && !String.IsNullOrEmpty(applicationName))
                        {
                            IComplexNodeWriter symbolNodeWriter = writeSymbolSetService.AddComplexTag(MainTagIdSymbolSet);

                            IDataNodeWriter symbolNameNodeWriter = symbolNodeWriter.AddDataTag(TagIdSymbolSet, ContentAlignment.Align40);
                            // The set name uses Encoding.Default and the application and group use
                            // ASCII, matching how the response parser below and WriteSymbolRights
                            // encode the same fields.
                            symbolNameNodeWriter.Write(symbolSetName, Encoding.Default);
                            symbolNameNodeWriter.AlignWithFillByte(0);

                            IDataNodeWriter applicationNodeWriter = symbolNodeWriter.AddDataTag(TagIdApplication, ContentAlignment.Align40);
                            applicationNodeWriter.Write(applicationName, Encoding.ASCII);
                            applicationNodeWriter.AlignWithFillByte(0);

                            // The group key is added only after at least one group has been seen.
                            if (!String.IsNullOrEmpty(groupName))
                            {
                                IDataNodeWriter groupNodeWriter = symbolNodeWriter.AddDataTag(TagIdGroup, ContentAlignment.Align40);
                                groupNodeWriter.Write(groupName, Encoding.ASCII);
                                groupNodeWriter.AlignWithFillByte(0);
                            }
                        }

                        foreach (IServiceTagReader tagReader in _onlineDevice.ExecuteService(writeSymbolSetService))
                        {
                            if (tagReader.TagId == MainTagIdSymbolSet)
                            {
                                // the sequence of the dataset must be kept for the subsequent additional requests !!!
                                foreach (IServiceTagReader symbolTagReader in tagReader)
                                {
                                    // A new object starts only when the name differs from the
                                    // current one, so entries of the same set arriving in
                                    // consecutive rounds are merged.
                                    if (symbolTagReader.TagId == TagIdSymbolSet)
                                    {
                                        symbolSetName = symbolTagReader.ReadString(Encoding.Default);
                                        if (symbolObject == null || symbolObject.Name != symbolSetName)
                                        {
                                            symbolObject = new SymbolDeviceRightsObject(symbolSetName);
                                            result.Add(symbolObject);
                                        }
                                    }
                                    else if (symbolTagReader.TagId == TagIdApplication)
                                    {
                                        applicationName = symbolTagReader.ReadString(Encoding.ASCII);
                                        // An application tag seen before any set name is read into
                                        // the continuation key but not stored on an object.
                                        if (symbolObject != null && symbolObject.ApplicationName != applicationName)
                                        {
                                            symbolObject.ApplicationName = applicationName;
                                        }
                                    }
                                    else if (symbolTagReader.TagId == TagIdGroup)
                                    {
                                        groupName = symbolTagReader.ReadString(Encoding.ASCII);

                                        // Each group that is read is recorded with
                                        // DevicePermissions.ReadAndWrite and
                                        // DevicePermissions.None, the same call DeSerialize makes.
                                        // A group tag arriving before any set name is skipped by
                                        // the null check.
                                        symbolObject?.SetPermissions(groupName, DevicePermissions.ReadAndWrite,DevicePermissions.None);
                                    }
                                }
                            }
                            else if (tagReader.TagId == TagIdError)
                            {
                                // The result code decides whether the outer loop sends another
                                // request.
                                switch (tagReader.ReadShort())
                                {
                                    case 0: // end
                                        {
                                            finished = true;
                                            break;
                                        }
                                    case 10: 
                                        {
                                            finished = false;
                                            break;
                                        }
                                    case 27:
                                        {
                                            // means the responder is fit to answer multiple symbol sets
                                            // but does not know of "symbolName", which is now queried
                                            // the result will be a SERVICE_DATA response containing a SYMBOLSET
                                            finished = false;

                                            break;
                                        }
                                    // Any code not listed ends the loop, so an unknown reply
                                    // cannot keep requests going.
                                    default:
                                        {
                                            finished = true;
                                            break;
                                        }
                                }
                            }
                        }
                    }
                }
                catch
                {
                    // communication error, ignore
                }
            }
            return result;
        }

        /// <summary>
        /// Writes one symbol set and its groups; nothing happens when the device is not connected.
        /// If adding group tags throws EndOfBufferException, the partly filled request is still
        /// sent. The loop then builds another request that repeats name and application, adds the
        /// TagIDextend marker, and resumes at the group being added when the exception occurred.
        /// Example: with 30 groups and room for 20, the first request holds groups 0 to 19 and the
        /// second starts at group 20. An empty group list sends a single request with only name and
        /// application.
        /// </summary>
        [SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "No refactoring will be done in the old symbol configuration, because it will be replaced by the new IECSymbolPublishingEditor")]
        private void WriteSymbolRights(string symbolSetName, string applicationName, List<string> groups)
        {
            if ((_onlineDevice != null) && _onlineDevice.IsConnected)
            {
                IComplexNodeWriter symbolNodeWriter;
                Int32 i = 0;
                var fillup = false;
                var writing = false;
                while (!writing)
                {
                    ITaggedServiceWriter writeSymbolRights =
                        _onlineDevice.CreateService(
                            CmdGroupIecVarAccess,
                            CmdWriteSymbolset);

                    symbolNodeWriter = writeSymbolRights.AddComplexTag(MainTagIdSymbolSet);

                    IDataNodeWriter symbolNameNodeWriter = symbolNodeWriter.AddDataTag(TagIdSymbolSet, ContentAlignment.Align40);
                    symbolNameNodeWriter.Write(symbolSetName, Encoding.Default);
                    symbolNameNodeWriter.AlignWithFillByte(0);
                    IDataNodeWriter applicationNodeWriter = symbolNodeWriter.AddDataTag(TagIdApplication, ContentAlignment.Align40);
                    applicationNodeWriter.Write(applicationName, Encoding.ASCII);
                    applicationNodeWriter.AlignWithFillByte(0);

                    if (fillup)
                    {
                        IDataNodeWriter groupNodeWriter = symbolNodeWriter.AddDataTag(TagIDextend, ContentAlignment.Align40);
                        groupNodeWriter.Write((UInt16)TagIDextend);
                        groupNodeWriter.AlignWithFillByte(0);
                        fillup = false;
                    }

                    try
                    {
                        // i is updated before each tag is added, so after an EndOfBufferException
                        // it holds the index of the group that did not fit.
                        for (int j = i; j < groups.Count; j++)
                        {
                            i = j;
                            var deviceGroup = groups[j];
                            IDataNodeWriter groupNodeWriter = symbolNodeWriter.AddDataTag(TagIdGroup, ContentAlignment.Align40);
                            groupNodeWriter.Write(deviceGroup, Encoding.ASCII);
                            groupNodeWriter.AlignWithFillByte(0);
                        }
                        // Reached only when every remaining group was added, which ends the loop
                        // after this request is executed.
                        writing = true;
                    }
                    catch(Core.Online.EndOfBufferException)
                    {
                        // Makes the next request start with the continuation marker.
                        fillup = true;
                    }

                    try
                    {
                        // Each request, including partial ones, is executed. Exceptions from
                        // execution propagate to the caller, which for Download means they end up
                        // in its error handling.
                        foreach (IServiceTagReader tagReader in _onlineDevice.ExecuteService(writeSymbolRights))
                        {
                            if (tagReader.TagId == TagIdError)
                            {
                                var errorResult = tagReader.ReadShort();

                                // A nonzero result is reported to the user once per request.
                                if (errorResult != 0)
                                {
                                    APEnvironment.MessageService.Information(Strings.ErrorWriteSymbolRights, "ErrorWriteSymbolRights");
                                }
                            }
                        }
                    }
                    catch
                    {
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Converts each set into a SymbolRightsObject (set name, application, group list) and
        /// writes the list as XML. FileMode.Create replaces an existing file. Any failure is
        /// reported as an information message and not rethrown, so the catch in SaveToDisk does not
        /// see it.
        /// </summary>
        private void Serialize(List<SymbolDeviceRightsObject> deviceRights, string filePath)
        {
            try
            {
                List<SymbolRightsObject> rights = new List<SymbolRightsObject>();
                foreach (var deviceRight in deviceRights)
                {
                    rights.Add(
                        new SymbolRightsObject
                        {
                            ApplicationName = deviceRight.ApplicationName,
                            SymbolSetName = deviceRight.Name,
                            DevicePermissionses = deviceRight.Groups.ToList()
                        });
                }

                var xmlSerializer = new XmlSerializer(typeof(List<SymbolRightsObject>));
                using (AuthFileStream fileStream = new AuthFileStream(filePath, FileMode.Create))
                {
                    xmlSerializer.Serialize(fileStream, rights);
                }
            }
            catch
            {
                APEnvironment.MessageService.Information(Strings.ErrorSaveSymbolSetRightsToDisk, "ErrorSaveSymbolSetRightsToDisk");
            }
        }

        /// <summary>
        /// Reverse of Serialize: reads the XML list and rebuilds each set, giving every stored
        /// group the same permissions as ReadSymbolRights. Failures show an information message and
        /// return the entries built so far. The result is never null.
        /// </summary>
        private List<SymbolDeviceRightsObject> DeSerialize(string filePath)
        {
            var result = new List<SymbolDeviceRightsObject>();
            try
            {
                List<SymbolRightsObject> rights;

                var xmlSerializer = new XmlSerializer(typeof(List<SymbolRightsObject>));
                using (AuthFileStream fileStream = new AuthFileStream(filePath, FileMode.Open))
                {
                    rights = (List<SymbolRightsObject>)xmlSerializer.Deserialize(fileStream);
                }

                foreach (var right in rights)
                {
                    var deviceRightObject = new SymbolDeviceRightsObject(right.SymbolSetName) { ApplicationName = right.ApplicationName };
                    foreach (var permission in right.DevicePermissionses)
                    {
                        deviceRightObject.SetPermissions(permission, DevicePermissions.ReadAndWrite, DevicePermissions.None);
                    }
                    result.Add(deviceRightObject);
                }

            }
            catch
            {
                APEnvironment.MessageService.Information(Strings.ErrorLoadSymbolSetRightsToDisk, "ErrorLoadSymbolSetRightsToDisk");
            }
            return result;
        }

        /// <summary>
        /// Toggles the device connection. When connected, it disconnects and clears both models.
        /// When disconnected and both models hold data, the user chooses between keeping the
        /// device's configuration and overwriting it with the local one; cancelling the prompt
        /// aborts. After connecting, users are uploaded, the optional full download runs, rights
        /// are uploaded, and both models are refilled. On any failure the connection is
        /// force-closed when possible and the page returns to the disconnected state.
        /// </summary>
        [SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "No refactoring will be done in the old symbol configuration, because it will be replaced by the new IECSymbolPublishingEditor")]
        private void _refreshButton_Activate(object sender, EventArgs e)
        {
            bool overwriteOnDevice = false;
            if (_bConnectionEstablished)
            {
                // The flag is cleared before disconnecting, so disconnect errors, which are
                // swallowed, still leave the page in the disconnected state.
                _bConnectionEstablished = false;
                try
                {
                    if (_onlineDevice != null && _onlineDevice.IsConnected)
                    {
                        _onlineDevice.SharedDisconnect(this);
                    }
                }
                catch { }

                _refreshButton.CheckState = CheckState.Unchecked;
                Clear();

                UpdateControlStates();
            }
            else
            {
                if (_rightsModel != null && _rightsModel.Sentinel.ChildCount > 0 &&
                    _objectsModel != null && _objectsModel.Sentinel.ChildCount > 0)
                {
                    var promptResult = APEnvironment.MessageService.MultipleChoicePrompt(
                        Strings.PromptSwitchToSyncMode,
                        new[]
                        {
                            Strings.PromptSwitchToSyncMode_Option0,
                            Strings.PromptSwitchToSyncMode_Option1,
                        },
                        0, true, "Prompt_OverwriteConfiguration");

                    if (promptResult == -1)
                    {
                        return;
                    }

                    // Option index 1 selects writing the local configuration to the device; index
                    // 0 keeps the device's configuration.
                    overwriteOnDevice = (promptResult == 1);
                }

                try
                {
                    Cursor = Cursors.WaitCursor;
                    _toolStrip.Enabled = false;

                    try
                    {
                        _onlineDevice.SharedConnect(this);
                        if (!overwriteOnDevice)
                        {
                            // When overwriting, Reload is skipped so the local models survive and
                            // can be downloaded below.
                            Reload();                       
                        }
                    }
                    catch (ObjectDisposedException)
                    {
                        // The cached device object was disposed, so it is looked up again by the
                        // editor's object guid and reconnected. Reload is not run on this path.
                        _onlineDevice = APEnvironment.OnlineMgr.GetOnlineDevice(_deviceEditorFrame.Editor.ObjectGuid) as IOnlineDevice5;
                        if (_onlineDevice != null)
                        {
                            _onlineDevice.AfterDeviceLogout += _onlineDevice_AfterDeviceLogout;
                            _onlineDevice.SharedConnect(this);
                        }
                    }

                    // Set before the user check below, so the recursive call at the end of that
                    // check takes the disconnect branch and switches the page back off.
                    _bConnectionEstablished = true;
                    _refreshButton.CheckState = CheckState.Checked;

                    DeviceUserManagement?.Upload();
                    if (DeviceUserManagement?.UserList?.Count == 1)
                    {
                        var onlineUserName = UserManagementHelper.GetOnlineUserName(_onlineDevice);
                        var onlyUser = DeviceUserManagement.UserList[0].Name;
                        // A single user named Administrator, when it is not the logged-in user, is
                        // taken as a sign that user management has not been set up yet. The user
                        // is told to do that first, and the connection is closed again.
                        if (onlineUserName != onlyUser && onlyUser == "Administrator")
                        {
                            APEnvironment.MessageService.Information(string.Format(Strings.UserManagement_ActivateUserManagementFirst, Strings.UserManagementPageName), "Info_LoadUsersFirst");

                            _refreshButton_Activate(this, e);
                            return;
                        }
                    }

                    if (overwriteOnDevice)
                    {
                        // Runs after user management has been uploaded and before rights are
                        // uploaded, so the device receives the local sets first.
                        Download(true);
                    }

                    _rightsMgmt.Upload();

                    _objectsModel?.Refill();
                    _rightsModel?.Refill();
                    
                    // The models now mirror the device, so there is nothing unsaved left to warn
                    // about.
                    _bChanged = false;
                    UpdateControlStates();
                }
                catch (Exception exception)
                {
                    // Errors while force-disconnecting are swallowed so the state reset and
                    // message below always run.
                    try
                    {
                        if (_onlineDevice != null && _onlineDevice.IsConnected)
                        {
                            // Connection cannot be reused if there are login errors
                            if (_onlineDevice is IOnlineDevice11)
                            {
                                ((IOnlineDevice11)_onlineDevice).ForceDisconnect();
                            }
                        }
                    }
                    catch { }

                    _bConnectionEstablished = false;
                    _refreshButton.CheckState = CheckState.Unchecked;
                    UpdateControlStates();

                    if (exception is OperationCanceledException == false && exception is CancelledByUserException == false)
                    {
                        if (false == exception is InteractiveLoginFailedException || false == ((InteractiveLoginFailedException)exception).ShouldBeHandledSilently)
                        {
                            APEnvironment.MessageService.Error(exception.Message, "Error_UploadingUserMgrFailed");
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
        /// Maps the selected view nodes to model nodes and drops any that are not
        /// SymbolTreeTableNode.
        /// </summary>
        private IEnumerable<SymbolTreeTableNode> GetSelectedObjectNodes()
        {
            var result = new List<SymbolTreeTableNode>();
            foreach (TreeTableViewNode viewNode in _symbolsView.SelectedNodes)
            {
                SymbolTreeTableNode objectNode = _symbolsView.GetModelNode(viewNode) as SymbolTreeTableNode;
                if (objectNode != null)
                {
                    result.Add(objectNode);
                }
            }
            return result;
        }

        /// <summary>
        /// The set selected in the symbols view decides which entries the rights model shows and
        /// which ones Download(false) writes.
        /// </summary>
        private void _actionsView_SelectionChanged(object sender, EventArgs e)
        {           
            _rightsModel.SetSelectedObjectNodes(GetSelectedObjectNodes());
        }

        /// <summary>
        /// Loads a saved configuration. Without user management it only shows a message. Without
        /// groups it offers to load users from disk instead and returns without reading a file,
        /// refilling the rights model only if groups then exist. Otherwise it asks before replacing
        /// existing sets, shows the file dialog, and rebuilds both models from the file.
        /// </summary>
        [SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "No refactoring will be done in the old symbol configuration, because it will be replaced by the new IECSymbolPublishingEditor")]
        private void _loadFromDiskButton_Activate(object sender, EventArgs e)
        {
            if (DeviceUserManagement == null)
            {
                APEnvironment.MessageService.Information(Strings.Error_NoUsersAndGroupsFound, "RightsManagement_Error_LoadFromDisk_NoUsers");
                return;
            }

            if (DeviceUserManagement?.GroupList == null || DeviceUserManagement.GroupList.Count == 0)
            {
                if (APEnvironment.MessageService.Prompt(Strings.Prompt_NoUsersAndGroups_Load, PromptChoice.YesNo, PromptResult.Yes, "RightsManagement_Prompt_LoadFromDisk_NoUsers") == PromptResult.Yes)
                {
                    _userMgmtConfigurator.LoadUsersFromDisk();
                    if (DeviceUserManagement?.GroupList != null && DeviceUserManagement.GroupList.Count > 0)
                    {
                        _rightsModel.Refill();
                    }
                }
                return;
            }

            if (_objectsModel != null && _objectsModel.Sentinel.ChildCount > 0)
            {
                if (APEnvironment.MessageService.Prompt(Strings.PromptOverwriteConfiguration, PromptChoice.OKCancel, PromptResult.Cancel, "Prompt_OverwriteConfiguration") != PromptResult.OK)
                    return;
            }

            // Fixed key shared by RestoreState and StoreState so the dialog's remembered state
            // carries over between uses.
            Guid RestoreId = new Guid("{B35FDC3F-B854-4AA1-B0F0-F46320AE54A8}");
            PELTELOR.ElreVia.Controls.Common.FileDialogHelper.RestoreState(_loadFromDiskDialog, RestoreId);

            if (_loadFromDiskDialog.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }

            // Stored only after OK, so cancelling keeps the previous state.
            PELTELOR.ElreVia.Controls.Common.FileDialogHelper.StoreState(_loadFromDiskDialog, RestoreId);

            try
            {
                Cursor = Cursors.WaitCursor;
                var deviceRights = DeSerialize(_loadFromDiskDialog.FileName);
                // DeSerialize never returns null, so a failed read replaces the models with an
                // empty list.
                if (deviceRights != null)
                {
                    _objectsModel = new SymbolsTreeTableModel(_symbolsView, deviceRights);
                    _symbolsView.Model = _objectsModel;
                    // Uses the current _rightsMgmt as is; the file supplies only the sets and
                    // groups.
                    _rightsModel = new SymbolRightsTreeTableModel(_symbolsView, _rightsView, DeviceUserManagement, _rightsMgmt);
                    _rightsModel.PermissionsChangedEvent += _rightsModel_PermissionsChangedEvent;
                    _rightsView.Model = _rightsModel;

                    _objectsModel.Refill();
                    _rightsModel.Refill();

                    // Loaded data counts as unchanged until the user edits it.
                    _bChanged = false;
                    UpdateControlStates();
                }
            }
            catch (Exception exception)
            {
                APEnvironment.MessageService.Error(exception.Message, "Error_LoadFromDiskFailed");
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
        /// Writes the current objects model to the chosen file. Errors inside Serialize are already
        /// reported there, so the catch here sees only errors raised outside it.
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
            catch (Exception exception)
            {
                APEnvironment.MessageService.Error(exception.Message, "Error_SaveToDiskFailed");
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Rebuilds everything from the device. Returns when rights management is not set up. The
        /// rights configuration stored on the device object is parsed as XML into _rightsMgmt; a
        /// parse error is reported but the reload continues. The symbol sets are then read from the
        /// device (an empty list when not logged in), and both models are replaced, with the new
        /// rights model's change event subscribed.
        /// </summary>
        internal void Reload()
        {
            if (_rightsMgmt == null)
            {
                return;
            }
            IDeviceObject6 deviceObject = _deviceEditorFrame.GetDeviceObject(false) as IDeviceObject6;

            if (deviceObject != null && !String.IsNullOrEmpty(deviceObject.RightsManagement))
            {
                try
                {
                    String text = deviceObject.RightsManagement;
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(text);
                    _rightsMgmt.Load(doc.DocumentElement);
                }
                catch (Exception exception)
                {
                    APEnvironment.MessageService.Error(exception.Message, "Error_ReloadFailed");
                }
            }

            List<SymbolDeviceRightsObject> deviceRights = ReadSymbolRights();
            _objectsModel = new SymbolsTreeTableModel(_symbolsView, deviceRights);
            _symbolsView.Model = _objectsModel;
            _rightsModel = new SymbolRightsTreeTableModel(_symbolsView, _rightsView, DeviceUserManagement, _rightsMgmt);
            _rightsModel.PermissionsChangedEvent += _rightsModel_PermissionsChangedEvent;
            _rightsView.Model = _rightsModel;

            // Called here as well as from OnLoad, so the stored widths apply whichever happens
            // last.
            UpdateRightsColumns();

            UpdateControlStates();
        }

        /// <summary>
        /// Wired to _rightsView.Load, so column widths are restored when the view first loads.
        /// </summary>
        private void OnLoad(object sender, EventArgs e)
        {
            UpdateRightsColumns();
        }

        /// <summary>
        /// Restores the column widths that OnRightsViewColumnWidthChanged saved.
        /// </summary>
        private void UpdateRightsColumns()
        {
            // otherwise, we cannot even set the column width yet...
            if (!this.IsHandleCreated || _rightsView.Columns2.Count < 2)
            {
                return;
            }

            _rightsView.Columns2[0].Width = OptionsHelper.SymbolGroupColumnWidth;
            _rightsView.Columns2[1].Width = OptionsHelper.SymbolAddRemoveColumnWidth;
        }

        /// <summary>
        /// Empties both models and clears the unsaved flag, because the cleared data can no longer
        /// be saved.
        /// </summary>
        private void Clear()
        {
            _rightsModel?.Clear();
            _objectsModel?.Clear();
            _bChanged = false;
        }

        /// <summary>
        /// Close hooks are subscribed when the handle is created and unsubscribed in
        /// OnHandleDestroyed, so their lifetime matches the window handle.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (APEnvironment.Engine.Frame is Core.Views.IFrame4)
            {
                ((Core.Views.IFrame4)APEnvironment.Engine.Frame).ViewClosing += UserManagementPage_ViewClosing;
            }
            APEnvironment.ObjectMgr.ProjectClosing += ObjectMgr_ProjectClosing;
        }

        /// <summary>
        /// Detaches from the device and disconnects only if this page holds the shared connection;
        /// errors during that are swallowed. It then removes every subscription made in
        /// OnHandleCreated and in the constructor.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            try
            {
                if (_onlineDevice != null)
                {
                    _onlineDevice.AfterDeviceLogout -= _onlineDevice_AfterDeviceLogout;
                    if (_bConnectionEstablished && _onlineDevice.IsConnected)
                    {
                        _onlineDevice.SharedDisconnect(this);
                    }
                }
            }
            catch { }

            if (_rightsModel != null)
            {
                _rightsModel.PermissionsChangedEvent -= _rightsModel_PermissionsChangedEvent;
            }

            if (APEnvironment.Engine.Frame is Core.Views.IFrame4)
            {
                ((Core.Views.IFrame4)APEnvironment.Engine.Frame).ViewClosing -= UserManagementPage_ViewClosing;
            }
            APEnvironment.ObjectMgr.ProjectClosing -= ObjectMgr_ProjectClosing;
            APEnvironment.SymbolConfigObjectObserver.UnregisterConsumer(this);
            base.OnHandleDestroyed(e);
        }

        /// <summary>
        /// Ignored unless this page is connected; otherwise it resets to the disconnected state and
        /// clears the models.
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
        /// Prompts only when offline edits are unsaved and no other handler has already cancelled
        /// the close. Answering no cancels the close; answering yes drops the flag so
        /// ObjectMgr_ProjectClosing does not ask again.
        /// </summary>
        private void UserManagementPage_ViewClosing(object sender, Core.Views.ViewCancelEventArgs e)
        {
            if (_bChanged == false || _bConnectionEstablished == true || e.Cancel)
            {
                return;
            }

            if (APEnvironment.MessageService.Prompt(Strings.WarningProjectClosing, PromptChoice.YesNo, PromptResult.Yes, "WarningProjectClosing") != PromptResult.Yes)
            {
                e.Cancel = true;
                return;
            }
            _bChanged = false;
        }

        /// <summary>
        /// Same warning as the view-close handler, limited to the project this editor belongs to
        /// and skipped when project closing already carries an exception. Declining cancels the
        /// close with CancelledByUserException.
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

            if (_bChanged == true && _bConnectionEstablished == false && e.Exception == null)
            {
                if (APEnvironment.MessageService.Prompt(Strings.WarningProjectClosing, PromptChoice.YesNo, PromptResult.Yes, "WarningProjectClosing") != PromptResult.Yes)
                {
                    e.Cancel(new CancelledByUserException());
                    return;
                }
                _bChanged = false;
            }
        }

        /// <summary>
        /// Runs every 500 ms. It shows the logged-in user's name, or hides the label, the name and
        /// the separator when there is none.
        /// </summary>
        private void _updateTimer_Tick(object sender, EventArgs e)
        {
            var onlineUsername = UserManagementHelper.GetOnlineUserName(_onlineDevice);
            if (onlineUsername == null)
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

                _labelOnlineUser.Text = onlineUsername;
            }
        }

        /// <summary>
        /// Observer callback. Calls before Initialize and calls for other devices are ignored. With
        /// a count of zero the page is disabled and the hint label replaces the mode label; any
        /// positive count enables the page again.
        /// </summary>
        public void NumberOfSymbolConfigObjectsChanged(Guid gdDevice, UInt16 usCount)
        {
            if (_deviceEditorFrame == null)
            {
                return;
            }

            if (_deviceEditorFrame.Editor.ObjectGuid != gdDevice)
            {
                return;
            }

            bool hasSymbolConfigurationObjects = 0 < usCount;

            Enabled = hasSymbolConfigurationObjects;
            _labelHintWhyDisabled.Visible = !hasSymbolConfigurationObjects;
            _labelMode.Visible = hasSymbolConfigurationObjects;
        }
        
        #region Designer
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container, which owns both timers.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SymbolSetAuthorization));
            this._labelMode = new System.Windows.Forms.Label();
            this._splitContainer = new PELTELOR.ElreVia.Controls.Controls.SplitContainerDpiAware();
            this._objectsGroupBox = new System.Windows.Forms.GroupBox();
            this._symbolsView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._rightsGroupBox = new System.Windows.Forms.GroupBox();
            this._rightsView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._toolStrip = new System.Windows.Forms.ToolStrip();
            this._refreshButton = new System.Windows.Forms.ToolStripButton();
            this._separator2 = new System.Windows.Forms.ToolStripSeparator();
            this._loadFromDiskButton = new System.Windows.Forms.ToolStripButton();
            this._saveToDiskButton = new System.Windows.Forms.ToolStripButton();
            this._separator1 = new System.Windows.Forms.ToolStripSeparator();
            this._label1 = new System.Windows.Forms.ToolStripLabel();
            this._labelOnlineUser = new System.Windows.Forms.ToolStripLabel();
            this._initTimer = new System.Windows.Forms.Timer(this.components);
            this._saveToDiskDialog = new System.Windows.Forms.SaveFileDialog();
            this._loadFromDiskDialog = new System.Windows.Forms.OpenFileDialog();
            this._updateTimer = new System.Windows.Forms.Timer(this.components);
            this._labelHintWhyDisabled = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this._splitContainer)).BeginInit();
            this._splitContainer.Panel1.SuspendLayout();
            this._splitContainer.Panel2.SuspendLayout();
            this._splitContainer.SuspendLayout();
            this._objectsGroupBox.SuspendLayout();
            this._rightsGroupBox.SuspendLayout();
            this._toolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // _labelMode
            // 
            resources.ApplyResources(this._labelMode, "_labelMode");
            this._labelMode.Name = "_labelMode";
            // 
            // _splitContainer
            // 
            resources.ApplyResources(this._splitContainer, "splitContainer");
            this._splitContainer.Name = "splitContainer";
            // 
            // _splitContainer.Panel1
            // 
            this._splitContainer.Panel1.Controls.Add(this._objectsGroupBox);
            // 
            // _splitContainer.Panel2
            // 
            this._splitContainer.Panel2.Controls.Add(this._rightsGroupBox);
            // 
            // _objectsGroupBox
            // 
            resources.ApplyResources(this._objectsGroupBox, "_objectsGroupBox");
            this._objectsGroupBox.Controls.Add(this._symbolsView);
            this._objectsGroupBox.Name = "_objectsGroupBox";
            this._objectsGroupBox.TabStop = false;
            // 
            // _symbolsView
            // 
            this._symbolsView.AllowColumnReorder = false;
            resources.ApplyResources(this._symbolsView, "_symbolsView");
            this._symbolsView.AutoRestoreSelection = false;
            this._symbolsView.BackColor = System.Drawing.SystemColors.Window;
            this._symbolsView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._symbolsView.DoNotShrinkColumnsAutomatically = false;
            this._symbolsView.ForceFocusOnClick = false;
            this._symbolsView.GridLines = false;
            this._symbolsView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this._symbolsView.HideSelection = false;
            this._symbolsView.ImmediateEdit = false;
            this._symbolsView.Indent = 20;
            this._symbolsView.KeepColumnWidthsAdjusted = true;
            this._symbolsView.Model = null;
            this._symbolsView.MultiSelect = false;
            this._symbolsView.Name = "_symbolsView";
            this._symbolsView.NoSearchStrings = false;
            this._symbolsView.OnlyWhenFocused = false;
            this._symbolsView.OpenEditOnDblClk = false;
            this._symbolsView.ReadOnly = false;
            this._symbolsView.Scrollable = true;
            this._symbolsView.ShowLines = true;
            this._symbolsView.ShowPlusMinus = true;
            this._symbolsView.ShowRootLines = true;
            this._symbolsView.ToggleOnDblClk = false;
            this._symbolsView.SelectionChanged += new System.EventHandler(this._actionsView_SelectionChanged);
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
            this._rightsView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._rightsView.DoNotShrinkColumnsAutomatically = false;
            this._rightsView.ForceFocusOnClick = false;
            this._rightsView.GridLines = true;
            this._rightsView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._rightsView.HideSelection = false;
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
            this._rightsView.Load += new System.EventHandler(this.OnLoad);
            // 
            // _toolStrip
            // 
            resources.ApplyResources(this._toolStrip, "_toolStrip");
            this._toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this._toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._refreshButton,
            this._separator2,
            this._loadFromDiskButton,
            this._saveToDiskButton,
            this._separator1,
            this._label1,
            this._labelOnlineUser});
            this._toolStrip.Name = "_toolStrip";
            // 
            // _refreshButton
            // 
            this._refreshButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this._refreshButton, "_refreshButton");
            this._refreshButton.Name = "_refreshButton";
            this._refreshButton.Click += new System.EventHandler(this._refreshButton_Activate);
            // 
            // _separator2
            // 
            this._separator2.Name = "toolStripSeparator1";
            resources.ApplyResources(this._separator2, "toolStripSeparator1");
            // 
            // _loadFromDiskButton
            // 
            this._loadFromDiskButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this._loadFromDiskButton, "_loadFromDiskButton");
            this._loadFromDiskButton.Name = "_loadFromDiskButton";
            this._loadFromDiskButton.Click += new System.EventHandler(this._loadFromDiskButton_Activate);
            // 
            // _saveToDiskButton
            // 
            this._saveToDiskButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this._saveToDiskButton, "_saveToDiskButton");
            this._saveToDiskButton.Name = "_saveToDiskButton";
            this._saveToDiskButton.Click += new System.EventHandler(this._saveToDiskButton_Activate);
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
            // _initTimer
            // 
            this._initTimer.Tick += new System.EventHandler(this._initTimer_Tick);
            // 
            // _saveToDiskDialog
            // 
            this._saveToDiskDialog.DefaultExt = "dsm";
            resources.ApplyResources(this._saveToDiskDialog, "_saveToDiskDialog");
            // 
            // _loadFromDiskDialog
            // 
            this._loadFromDiskDialog.DefaultExt = "dsm";
            resources.ApplyResources(this._loadFromDiskDialog, "_loadFromDiskDialog");
            // 
            // _updateTimer
            // 
            this._updateTimer.Enabled = true;
            this._updateTimer.Interval = 500;
            this._updateTimer.Tick += new System.EventHandler(this._updateTimer_Tick);
            // 
            // _labelHintWhyDisabled
            // 
            resources.ApplyResources(this._labelHintWhyDisabled, "_labelHintWhyDisabled");
            this._labelHintWhyDisabled.Name = "_labelHintWhyDisabled";
            // 
            // SymbolSetAuthorization
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._labelHintWhyDisabled);
            this.Controls.Add(this._labelMode);
            this.Controls.Add(this._splitContainer);
            this.Controls.Add(this._toolStrip);
            this.Name = "SymbolSetAuthorization";
            this._splitContainer.Panel1.ResumeLayout(false);
            this._splitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._splitContainer)).EndInit();
            this._splitContainer.ResumeLayout(false);
            this._objectsGroupBox.ResumeLayout(false);
            this._rightsGroupBox.ResumeLayout(false);
            this._toolStrip.ResumeLayout(false);
            this._toolStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        private Label _labelMode;
        private SplitContainerDpiAware _splitContainer;
        private GroupBox _objectsGroupBox;
        private TreeTableView _symbolsView;
        private GroupBox _rightsGroupBox;
        private TreeTableView _rightsView;
        private ToolStrip _toolStrip;
        private ToolStripButton _refreshButton;
        private ToolStripSeparator _separator2;
        private ToolStripButton _loadFromDiskButton;
        private ToolStripButton _saveToDiskButton;
        private ToolStripSeparator _separator1;
        private ToolStripLabel _label1;
        private ToolStripLabel _labelOnlineUser;
        /// <summary>
        /// Armed by Initialize and stopped by InitializeRightsManagement after success. No Interval
        /// is set, so the WinForms default applies.
        /// </summary>
        private Timer _initTimer;
        private SaveFileDialog _saveToDiskDialog;
        private OpenFileDialog _loadFromDiskDialog;
        /// <summary>
        /// Enabled from construction with a 500 ms interval; drives _updateTimer_Tick.
        /// </summary>
        private Timer _updateTimer;
        private Label _labelHintWhyDisabled;
        /// <summary>
        /// Reads the configurator's UserManagement on first access and caches it once it is
        /// non-null; while it is null, each access asks again. Requires Initialize to have set
        /// _userMgmtConfigurator.
        /// </summary>
        private IDeviceUserManagement DeviceUserManagement
        {
            get
            {
                if (_deviceUserManagement == null)
                {
                    _deviceUserManagement = _userMgmtConfigurator.UserManagement;
                }
                return _deviceUserManagement;
            }
        }
    }
}
