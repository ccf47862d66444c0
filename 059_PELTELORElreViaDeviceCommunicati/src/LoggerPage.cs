using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Online;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Xml;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    /// <summary>
    /// Implementation of IEditorPage for LoggerPage.
    /// This class is a user control and is responsible for establishing its view (Graphical user interface). The user control is subdevided into the
    /// toolstrip and the treetableview. The toolstrip, with its widgets, holds the featured functionalities of the logger. These are represented by certain widgets.
    /// The treetableview serves two important mechanisms. First of all it holds the logger entries and displays them. Secondly it is an essential instrument for the parent
    /// treetabelmodel to create a tree item structure from the logger entries, which in itself tranlates the entries to be displayed in the treetableview in order to obtain 
    /// an appeareance like in the past (pre3.5 SP18).
    /// </summary>
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_edt_device_log.htm")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/Log_device.htm")]
    public partial class LoggerPage : UserControl, IEditorPage, IEditorPageAppearance3, IVisibleEditor
    {
        // The maximum value of log entries, that can be received by the logger page in a single request.
        private const int MAX_ENTRIES = 10000;
        //the text of the tool tip, providing the current number of error log entries. 
        private static readonly string ERROR_COUNT_PATTERN = PELTELOR.ElreVia.DeviceCommunicationEditor.Strings.ErrorCount;
        //the text of the tool tip, providing the current number of warning log entries. 
        private static readonly string WARNING_COUNT_PATTERN = Strings.WarningCount;
        //the text of the tool tip, providing the current number of information log entries. 
        private static readonly string INFORMATION_COUNT_PATTERN = Strings.InformationCount;
        //the text of the tool tip, providing the current number of exception log entries. 
        private static readonly string EXCEPTION_COUNT_PATTERN = Strings.ExceptionCount;
        //the text of the tool tip, providing the current number of debug log entries. 
        private static readonly string DEBUG_COUNT_PATTERN = Strings.DebugCount;

        //Holds the guid of the PLC device
        private Guid _PLCGuid = Guid.Empty;
        //The current communication editor
        private DeviceCommunicationEditor _comEditor;
        //The object instance of type LoggerModelOptimized. This class contains the necassary frame to implement an treetableview displaymodel.
        private LoggerModelOptimized _loggerModel;
        //True, as long as the logger name combobox instance _loggerComboBox is getting content from a logger triggered by the widget _LoggerUpdateButton.
        private bool _bInUpdateLoggers;
        //true, if this tab is currently the actively selected one, otherwise false
        private bool _bTabIsVisible = false;
        //true, if the _LoggerUpdateButton is checked by OnAfterDeviceLogin.
        private bool _bIsActivatedImplicitly = false;
        //Protects the LoggerUpdateButton OnDropDown event from being called recursively
        private bool _InLoggerUpdateButtonActivate = false;
        //true, if automatic online logging is disabled by the OEM customization.
        private bool _bDisableAutomaticOnlineLogging;
        //secures LoggerTabpage to be properly initialize navigator infor even it is not visible
        private bool _doDelayedLogging = false;
        //The current online device
        private IOnlineDevice _curOnlineDevice;
        //the instance providing the enhancements of the loggerpage. This might or might not be the loggerpage itself.
        ILoggerPageFilter _loggerFilterInstance = null;
        //holds the implementation, which enables navigating to source location, if logging entries report exceptions.
        ExceptionLogEntryCommonEventHandlers _exceptionLogentryEventHandler;
        //refers to the entry with the smallest system index. If log updates for more recent entries occur,
        // this old value (AC), while it is a fact for the PLC, the editor no longer holds these entries in its collection. (See: MC 55509)
        private long _oldestLogID = 0;
        //refers to the entry with the biggest system index.
        private long _newestLogID = 0;

        // The list of selected componets. UInt32.MaxValue means 'all'.
        private IList<uint> ComponentFilter { get; set; } = new List<uint>();

        //holds the object
        private readonly LogPageService _svc = new LogPageService();

        private bool _isStartingLogging = false;

        private string _storageLocation;

        private bool _isAutoScrolling = true;

        private bool _bIsOnline = false;

        /// <summary>
        /// Constructor 
        /// </summary>
        public LoggerPage()
        {
            InitializeComponent();
        }

        #region Handling loggernames            
        //This function is necessary because the framework function m_comboBoxLoggerName.SelectedItemChanged should work, but does not
        void OnLoggerNameComboBoxSelectedItemChanged(object sender, EventArgs e)
        {
            // Selections made while ReadLoggerNames fills the list are ignored, so only a user's
            // choice switches the logger.
            if (!_bInUpdateLoggers)
            {
                //take the selected item
                LoggerInfo sel = (LoggerInfo)_loggerComboBox.ComboBox.SelectedItem;

                // The component list depends on the logger. It is emptied here, and
                // UpdateComponents rebuilds it with its "all" item when the next content arrives.
                _selectComponents.DropDownItems.Clear();

                // on logger change, update the model with backup log entries
                _loggerModel.SetLogger(sel);

                var list = new List<LoggerInfo>() { sel };

                _isAutoScrolling = true;
                // The service is given only the newly selected logger, and automatic scrolling is
                // switched back on for its entries.
                _svc.ChangeActiveLogger(list);
            }
        }
        #endregion

        #region IEditorPage Members
        /// <summary>
        /// Initializes the Logger.
        /// </summary>
        /// <param name="comEditor">The communication editor.</param>
        public void Initialize(DeviceCommunicationEditor comEditor)
        {
            _comEditor = comEditor;
            // Before any component list arrives, the filter holds only UInt32.MaxValue, which
            // means all components.
            ComponentFilter.Add(UInt32.MaxValue);
        }

        /// <summary>
        /// Gets or sets the <see cref="ILoggerPageFilter"/> instance of the logger page. If an instance is set,
        /// the controls for selecting loggers and components are hidden.
        /// </summary>
        /// <value>The logger filter.</value>
        /// <remarks>(See: MC 99594).</remarks>
        public ILoggerPageFilter LoggerFilter
        {
            get { return _loggerFilterInstance; }
            set
            {
                _loggerFilterInstance = value;

                // With an external filter instance, the logger, component and update controls are
                // hidden. The page then depends on IsOnline to start and stop logging.
                _selectComponents.Visible = _loggerFilterInstance == null;
                _loggerComboBox.Visible = _loggerFilterInstance == null;
                _LoggerUpdateButton.Visible = _loggerFilterInstance == null;
                //always show search field
                toolStripSeparator0.Visible = _loggerFilterInstance == null;
            }
        }

        /// <summary>
        /// Handles the <see cref="ActivePathChangedEventHandler"/> event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        void OnActivePathChanged(object sender, EventArgs e)
        {
            // When the active path changes, logging is stopped, the view is emptied and device
            // events are detached, so nothing from the previous device remains.
            StopLogging();
            _loggerModel?.Clear();
            ClearView();
            UpdateShowButtons();

            if (_curOnlineDevice != null)
            {
                _curOnlineDevice.AfterDeviceLogin -= OnlineDevice_AfterDeviceLogin;
                _curOnlineDevice.AfterDeviceLogout -= OnlineDevice_AfterDeviceLogout;
                _curOnlineDevice = null;
            }
        }


        protected override void OnHandleCreated(EventArgs e)
        {
            //market condition, if handle is recreated, but the instance of the page is kept DisableAutomaticOnlineLogging
            //should be reinitialized, bcause it now relies on the value of the OEM customization file, which might have changed
            //condition is also met if visual studio is disabled/enabled
            if (APEnvironment.Engine.OEMCustomization.HasValue("DeviceCommunicationEditor", "DisableAutomaticOnlineLogging"))
            {
                _bDisableAutomaticOnlineLogging = APEnvironment.Engine.OEMCustomization.GetBoolValue("DeviceCommunicationEditor", "DisableAutomaticOnlineLogging");
            }

            //increase the width of the search text box
            Size s = _searchInMessagesTextBox.Size;
            s.Width = 160;
            _searchInMessagesTextBox.Size = s;

            base.OnHandleCreated(e);
            _toolBar.Renderer = new ProfessionalToolStripRenderer();

            _exceptionLogentryEventHandler = new ExceptionLogEntryCommonEventHandlers();

            // All of these subscriptions are removed again in OnHandleDestroyed. Any handler added
            // here needs its counterpart there.
            _loggerComboBox.ComboBox.SelectedValueChanged += this.OnLoggerNameComboBoxSelectedItemChanged;

            _loggerTreeTableView.MouseUp += LoggerTreeTableView_MouseUp;
            _loggerTreeTableView.DoubleClick += _exceptionLogentryEventHandler.OnOpenSourcePositionForException;
            
            _selectComponents.DropDown.Closing += new ToolStripDropDownClosingEventHandler(DropDown_Closing);
            if (_comEditor.ClassicComPage != null)
            {
                _comEditor.ClassicComPage.ActivePathChanged += new ActivePathChangedEventHandler(this.OnActivePathChanged);
            }
            APEnvironment.OnlineMgr.AfterApplicationLogout += OnlineMgr_AfterApplicationLogout;

            _LoggerUpdateButton.CheckedChanged += OnLoggerUpdateButtonActivate;

            SetResources();

            ReInitialize();

            // The handler is removed before it is added, so that a handle recreated on the same
            // page instance does not subscribe a second time.
            _svc.ContentUpdated -= Svc_ContentUpdated;
            _svc.ContentUpdated += Svc_ContentUpdated;


            // This logging start was postponed by OnVisbilityChangedReinit because the handle did
            // not exist then. It is done once here and only if automatic online logging is not
            // disabled.
            if (_doDelayedLogging == true)
            {
                _doDelayedLogging = false;
                if (_bDisableAutomaticOnlineLogging == false)
                {
                    _LoggerUpdateButton.PerformClick();
                }
            }
        }

        private void LoggerTreeTableView_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                //if a selection is made, automatic scrolling is disabled
                //to avoid irritation when new entries appear
                if (_loggerTreeTableView.SelectedNodes != null && _loggerTreeTableView.SelectedNodes.Count > 0)
                {
                    // Selecting a row with the left button turns automatic scrolling off and does
                    // not pass the click on. Clicks without a selection go to the exception
                    // handler.
                    _isAutoScrolling = false;
                    UpdateStatusBar(Strings.Logger_StatusInfo_AutoScrollOff, null);
                    return;
                }
            }

            //if the click is performed with no seleciton on the loggerview, proceed with the original handover
            _exceptionLogentryEventHandler.OnTreeTableViewMouseUp(sender, e);
        }

        /// <summary>
        /// Reinitializing the data for the selected device
        /// </summary>
        private void ReInitialize()
        {
            try
            {
                if (APEnvironment.Engine.OEMCustomization.HasValue("DeviceCommunicationEditor", "DisableAutomaticOnlineLogging"))
                {
                    _bDisableAutomaticOnlineLogging = APEnvironment.Engine.OEMCustomization.GetBoolValue("DeviceCommunicationEditor", "DisableAutomaticOnlineLogging");
                }
            }
            catch
            {
            }

            IDeviceObject device = _comEditor.GetDeviceObject(false);

            if (device != null && device.MetaObject != null)
            {
                _PLCGuid = LoggerModelHelper.GetDeviceForCommunication(device);

                IOnlineDevice onlineDevice = null;
                try
                {
                    // The cast yields null for devices that are not IOnlineDevice3. Lookup
                    // failures are swallowed, and the service is then initialized with null.
                    onlineDevice = APEnvironment.OnlineMgr.GetOnlineDevice(_PLCGuid) as IOnlineDevice3;
                }
                catch
                {
                }

                _svc.Initialize(onlineDevice as IOnlineDevice3, MAX_ENTRIES);
            }

            if (_loggerModel == null)
            {
               _loggerModel = new LoggerModelOptimized(_comEditor, _loggerTreeTableView, _loggerFilterInstance);
            }
            else
            {
                _loggerModel.Clear();
            }

            // The model is rebuilt in the time format that the UTC button currently shows.
            _loggerModel.SwitchTimeFormat(_toolStripUtcTime.Checked);
            _isAutoScrolling = true;
            _loggerComboBox.Enabled = true;

            UpdateShowButtons();
            UpdateScrollButtons(LogServiceEntryUpdates.None);

            LogServiceUpdateInformation info;
            // The first block is read with handle 0 going forward. This fills the view from
            // whatever the service holds before logging starts.
            var entries = _svc.GetLoggerEntries(0, false, out info);
            _loggerModel.UpdateEntries(entries, _svc.Components, ComponentFilter);

            if(_exceptionLogentryEventHandler != null)
                _exceptionLogentryEventHandler.PLCGuid = _PLCGuid;

            _loggerTreeTableView.Model = _loggerModel;

            SetTreeTableColums();
        }

        private void SetTreeTableColums()
        {
            if (_loggerTreeTableView.Columns.Count != 0)
            {
                // Five columns mean the instance name path column is present. The widths are
                // fractions of the view width that always add up to the whole width. With five
                // columns: 1/12 + 2/12 + 5/12 + 3/12 + 1/12. With four: 1/12 + 2/12 + 6/12 + 3/12.
                var hasInstancenamePath = _loggerTreeTableView.Columns.Count == 5;

                _loggerTreeTableView.Columns[0].Width = _loggerTreeTableView.Width / 12;
                _loggerTreeTableView.Columns[1].Width = _loggerTreeTableView.Width / 6;
                _loggerTreeTableView.Columns[2].Width = hasInstancenamePath ? 5 * _loggerTreeTableView.Width / 12 : _loggerTreeTableView.Width / 2;
                // Column 2 holds the message text. The search code later reads this renderer back
                // and sets its Filter, so it has to stay a
                // HighlightableLabelTreeTableViewRenderer.
                _loggerTreeTableView.SetColumnRenderer(2, new HighlightableLabelTreeTableViewRenderer());

                if (_loggerTreeTableView.Columns.Count > 3)
                    _loggerTreeTableView.Columns[3].Width = _loggerTreeTableView.Width / 4;

                if (hasInstancenamePath)
                    _loggerTreeTableView.Columns[4].Width = _loggerTreeTableView.Width / 12;
            }
        }


        protected override void OnSizeChanged(EventArgs e)
        {
            // Before the handle exists, size changes are not passed to the base class either, and
            // no column widths are computed.
            if (IsHandleCreated)
            {
                base.OnSizeChanged(e);
                SetTreeTableColums();
            }
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            // The component items get their Click handlers in UpdateComponents, so they are
            // unsubscribed here one by one before the handle goes away.
            foreach (ToolStripItem item in _selectComponents.DropDownItems)
            {
                item.Click -= new EventHandler(ComponentItem_Click);
            }
            _LoggerUpdateButton.CheckedChanged -= OnLoggerUpdateButtonActivate;

            _loggerComboBox.ComboBox.SelectedValueChanged -= this.OnLoggerNameComboBoxSelectedItemChanged;
            _loggerTreeTableView.MouseUp -= LoggerTreeTableView_MouseUp;
            _loggerTreeTableView.DoubleClick -= _exceptionLogentryEventHandler.OnOpenSourcePositionForException;
            _selectComponents.DropDown.Closing -= new ToolStripDropDownClosingEventHandler(DropDown_Closing);
            if (_comEditor.ClassicComPage != null)
            {
                _comEditor.ClassicComPage.ActivePathChanged -= new ActivePathChangedEventHandler(this.OnActivePathChanged);
            }
            APEnvironment.OnlineMgr.AfterApplicationLogout -= OnlineMgr_AfterApplicationLogout;
            _svc.ContentUpdated -= Svc_ContentUpdated;
            // Logging is stopped when the handle is destroyed, so that the service does not keep
            // raising ContentUpdated for a page without a handle.
            _svc.StopLogging();

            if (_curOnlineDevice != null)
            {
                _curOnlineDevice.AfterDeviceLogin -= OnlineDevice_AfterDeviceLogin;
                _curOnlineDevice.AfterDeviceLogout -= OnlineDevice_AfterDeviceLogout;
                _curOnlineDevice = null;
            }

            base.OnHandleDestroyed(e);
        }

        /// <summary>
        /// Sets the internal resources of the controls on the logger tool strip. It also Sets the tooltip retrieved from resources.
        /// </summary>
        void SetResources()
        {
            _btnTop.Image = Icons.MOVE_TOP;
            _btnTop.ToolTipText = Strings.Logger_MoveTop_Tooltip;
            _btnUp.Image = Icons.MOVE_UP;
            _btnUp.ToolTipText = Strings.Logger_MoveUp_Tooltip;
            _btnDown.Image = Icons.MOVE_DOWN;
            _btnDown.ToolTipText = Strings.Logger_MoveDown_Tooltip;
            _btnBottom.Image = Icons.MOVE_BOTTOM;
            _btnBottom.ToolTipText = Strings.Logger_MoveBottom_Tooltip;

            _showWarningsButton.Image = Icons.WARNING;
            _showErrorsButton.Image = Icons.ERROR;
            _showExceptionButton.Image = Icons.EXECPTION;
            _showMessagesButton.Image = Icons.INFORMATION;
            _showDebugButton.Image = Icons.DEBUG;

            _findNextButton.Image = Icons.GOTO_NEXT;
            _findPreviousButton.Image = Icons.GOTO_PREVIOUS;

            _toolStripUtcTime.Image = Icons.UNCHECKED;

            _importLogEntries.Image = Icons.IMPORTXML;
            _importLogEntries.ToolTipText = global::PELTELOR.ElreVia.DeviceCommunicationEditor.Strings.ToolTipImportButton;

            _exportLogEntries.Image = Icons.EXPORTXML;
            _exportLogEntries.ToolTipText = global::PELTELOR.ElreVia.DeviceCommunicationEditor.Strings.ToolTipExportButton;

            _statusAutoScroll.BackColor = Color.Transparent;
            _statusInfo.BackColor = Color.Transparent;

            UpdateStatusBar(string.Empty, string.Empty);
        }

        private void UpdateStatusBar(string autoScrollText, string info)
        {
            // A null argument leaves that label unchanged, while an empty string clears it.
            if (autoScrollText != null)
                _statusAutoScroll.Text = autoScrollText;

            if (info != null)
                _statusInfo.Text = "  " + info;
        }

        /// <summary>
        /// Updates the number of displayed severities in the tool bar.
        /// </summary>
        void UpdateShowButtons()
        {
            int nErrors = _loggerModel.GetMessageCount(LogSeverity.Errors);
            int nWarnings = _loggerModel.GetMessageCount(LogSeverity.Warnings);
            int nInfos = _loggerModel.GetMessageCount(LogSeverity.Informations);
            int nCriticals = _loggerModel.GetMessageCount(LogSeverity.Exceptions);
            int nDebugs = _loggerModel.GetMessageCount(LogSeverity.DebugMessages);

            _showErrorsButton.Text = nErrors.ToString();
            _showWarningsButton.Text = nWarnings.ToString();
            _showMessagesButton.Text = nInfos.ToString();
            _showExceptionButton.Text = nCriticals.ToString();
            _showDebugButton.Text = nDebugs.ToString();

            _showErrorsButton.ToolTipText = string.Format(ERROR_COUNT_PATTERN, nErrors);
            _showWarningsButton.ToolTipText = string.Format(WARNING_COUNT_PATTERN, nWarnings);
            _showMessagesButton.ToolTipText = string.Format(INFORMATION_COUNT_PATTERN, nInfos);
            _showExceptionButton.ToolTipText = string.Format(EXCEPTION_COUNT_PATTERN, nCriticals);
            _showDebugButton.ToolTipText = string.Format(DEBUG_COUNT_PATTERN, nDebugs);

            // Export is possible only when the view holds at least one node.
            _exportLogEntries.Enabled = _loggerTreeTableView.Nodes.Count > 0;
        }
        #endregion

        #region Callbacks of controls

        /// <summary>
        /// Callback for exporting entries into an XML file
        /// </summary>
        private void OnExportLoggerButtonActivate(object sender, EventArgs e)
        {
            Export();
        }

        /// <summary>
        /// Clears the list view and supplementary information
        /// </summary>
        private void ClearView()
        {
            _LoggerUpdateButton.Checked = false;
            DisableLogger();

            _loggerModel.Clear();
            _loggerComboBox.Enabled = false;

            UpdateShowButtons();

            _selectComponents.DropDownItems.Clear();
        }

        /// <summary>
        /// Disable the logger, e.g. set the _LoggerUpdateButton.Checked = false; 
        /// </summary>
        void DisableLogger()
        {
            _LoggerUpdateButton.Checked = false;
        }

        #region Export/Import XML functions
        /// <summary>
        /// Importing of exported log entries. Imports all entries to the modell and updates the modells scrollview.
        /// </summary>
        private void OnImportLoggerButtonActivate(object sender, EventArgs e)
        {
            Import();
        }

        private void Import()
        {
            OpenFileDialog dlgOpenImportLogEntries = new OpenFileDialog();
            dlgOpenImportLogEntries.Filter = "xml files (*.xml) | *.xml";

            if (DialogResult.OK == dlgOpenImportLogEntries.ShowDialog(this))
            {
                try
                {
                    Cursor = Cursors.WaitCursor;

                    FileInfo fileInfo = new FileInfo(dlgOpenImportLogEntries.FileName);
                    IImportedLoggerEntries[] entries;
                    string loggerName;

                    entries = ImportLoggerEntriesFromXml(fileInfo, out loggerName);
                    // The imported entries are shown in a separate non-modal dialog. They never
                    // enter _loggerModel, so the live view is not changed by an import.
                    ImportedLoggerEntriesDialog dlgImportedLoggerEntries = new ImportedLoggerEntriesDialog(loggerName, entries, _PLCGuid);
                    dlgImportedLoggerEntries.Show(this);
                }
                catch (Exception ex)
                {
                    APEnvironment.MessageService.Information(global::PELTELOR.ElreVia.DeviceCommunicationEditor.Strings.ImportFailed + " "
                        + ex.Message, "Error_ImportFailed ");
                }
                finally
                {
                    this.Cursor = Cursors.Default;
                }
            }
        }

        /// <summary>
        /// Reads an xml-logger file and deserializes the file. The serialized file is based on the LoggerEntries structure.
        /// </summary>
        /// <param name="fileInfo">The logger xml file, that has to be deserialized.</param>
        /// <returns></returns>
        private LoggerEntries DeserializeXml(FileInfo fileInfo)
        {
            Stream fileStream = null;
            XmlTextReader xmlReader = null;
            try
            {
                fileStream = fileInfo.Open(FileMode.Open, FileAccess.Read);
                if (fileStream != null)
                {
                    xmlReader = new XmlTextReader(fileStream);
                    // DTDs are rejected and no external resources are resolved while reading the
                    // imported file.
                    xmlReader.DtdProcessing = DtdProcessing.Prohibit;
                    xmlReader.XmlResolver = null;

                    XmlSerializer serializer = new XmlSerializer(typeof(LoggerEntries));         //  raw generated class
                    // When the root element does not match LoggerEntries, the method falls through
                    // and returns null instead of throwing.
                    if (serializer.CanDeserialize(xmlReader) == true)                           // if file can be deserialized with this class
                    {
                        return (LoggerEntries)serializer.Deserialize(xmlReader);                // deserialize file and return it 
                    }
                }
            }
            finally
            {
                // The file stream is closed first and the reader afterwards. Both paths run on the
                // normal return path as well as on an exception.
                if (fileStream != null)
                    fileStream.Close();

                if (xmlReader != null)
                    xmlReader.Close();
            }

            return null;
        }


        /// <summary>
        /// Reads the specified file and returns the deserialized logenentries
        /// </summary>
        /// <param name="fileInfo"></param>
        /// <param name="loggerName">returns the name of logger wihin the XML file</param>
        /// <returns></returns>
        IImportedLoggerEntries[] ImportLoggerEntriesFromXml(FileInfo fileInfo, out string loggerName)
        {
            // Each XML entry becomes one ImportedLoggerEntries object. The severity is converted
            // by SetSeverity instead of being assigned directly.
            var entries = new LList<IImportedLoggerEntries>();

            LoggerEntries loggerEntries = DeserializeXml(fileInfo);
            // This line relies on DeserializeXml having returned an object. Any exception raised
            // here is caught in Import and reported as a failed import.
            loggerName = loggerEntries.Logger.name;

            foreach (LoggerEntriesLoggerEntry entry in loggerEntries.Logger.Entry)
            {
                ImportedLoggerEntries imported = new ImportedLoggerEntries();
                imported.Component = entry.component;
                imported.Info = entry.Value;
                imported.SetSeverity(entry.severity);
                imported.TimeStamp = entry.timestamp;
                entries.Add(imported);
            }

            return entries.ToArray();
        }

        private void Export()
        {
            // The memory estimate uses integer arithmetic, and the multiplication is done before
            // the division. For 10000 child nodes this gives 10000 * 256 = 2560000, and 2560000 /
            // 1000000 = 2, so 66 is checked. Below 3907 nodes the added part is 0.
            if (LoggerServiceHelper.MemoryIsExhausting(64 + _loggerModel.Sentinel.ChildCount * 256 / 1000000))
            {
                APEnvironment.MessageService.Error(Strings.Error_OutOfMemory, "Error_OutOfMemory");
                return;
            }

            SaveFileDialog dlgSaveExportLogEntries = new SaveFileDialog();
            dlgSaveExportLogEntries.Filter = "xml files (*.xml) | *.xml";


            if (DialogResult.OK != dlgSaveExportLogEntries.ShowDialog(this))
            {
                return;
            }

            try
            {
                LoggerEntries loggerEntries = _loggerModel.GetLoggerEntries();

                Cursor = Cursors.WaitCursor;

                // The XML declaration and the written bytes use ISO-8859-1. Characters outside
                // that set cannot be kept as they are.
                Encoding _encoding = Encoding.GetEncoding("ISO8859-1");
                // The writer is created before the inner try. The inner finally closes it even
                // when serialization fails. Failures while opening the file are caught by the
                // outer catch, which shows no message.
                XmlTextWriter writer = new XmlTextWriter(AuthFile.Create(dlgSaveExportLogEntries.FileName), _encoding);

                writer.Formatting = Formatting.Indented;

                try
                {
                    // XML-Serialize classCopmiler object
                    XmlSerializer serializer = new XmlSerializer(typeof(LoggerEntries));
                    serializer.Serialize(writer, loggerEntries);
                }
                catch (Exception ex)
                {
                    APEnvironment.MessageService.Error(PELTELOR.ElreVia.DeviceCommunicationEditor.Strings.ErrorExportXml + " " + Strings.Error + ": "
                        + ex.Message, "Error_ExportXml");
                }
                finally
                {
                    writer.Close();
                }
            }
            catch
            {
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }
        #endregion


        /// <summary>
        /// OnButtonActivate event for LoggerUpdateButton in tollstrip
        /// It performs a logging start/stop action in response to a _LoggerUpdateButton.checked toggle
        /// </summary>
        private void OnLoggerUpdateButtonActivate(object sender, EventArgs e)
        {
            // Without a device editor frame, the toggle is ignored, although the button stays in
            // whatever checked state the click gave it.
            if (_comEditor.DeviceEditorFrame == null)
            {
                return;
            }

            // The start and stop paths call code that can change _LoggerUpdateButton.Checked
            // again. This flag stops those nested CheckedChanged events from re-entering.
            if (!_InLoggerUpdateButtonActivate)
            {
                try
                {
                    _InLoggerUpdateButtonActivate = true;
                    if (_LoggerUpdateButton.Checked)
                    {
                        // ReInitialize rebinds the service to the current online device and clears
                        // the model before every start.
                        ReInitialize();
                        StartLogging();
                    }
                    else
                    {
                        _loggerComboBox.Enabled = false;
                        UpdateShowButtons();
                        StopLogging();
                    }
                    this.UpdateDefaultButton();
                }
                finally
                {
                    _InLoggerUpdateButtonActivate = false;
                }
            }
        }

        /// <summary>
        /// Lists all logger  that are included in the PLC and updates this._LoggerComboBox.
        /// It returns the loggers configured on the PLC. The first of them is selected. If none could be read, null will be the result. 
        /// </summary>
        /// <returns></returns>
        private IList<LoggerInfo> ReadLoggerNames()
        {
            IList<LoggerInfo> configuredLoggers = null;
            // While the combo box is refilled, its selection events must not switch the logger.
            // OnLoggerNameComboBoxSelectedItemChanged checks this flag.
            _bInUpdateLoggers = true;

            try
            {
                _loggerComboBox.Items.Clear();
                _loggerComboBox.ComboBox.SelectedIndex = -1;

                configuredLoggers = _svc.ReadLoggerNames();
                if (configuredLoggers != null && configuredLoggers.Count > 0)
                {
                    foreach (var item in configuredLoggers)
                    {
                        _loggerComboBox.Items.Add(item);
                    }

                    // select the first logger
                    _loggerComboBox.SelectedIndex = 0;
                    _loggerComboBox.Enabled = true;
                    // The first logger is set on the model directly, because the selection-changed
                    // handler is suppressed here.
                    _loggerModel.SetLogger(configuredLoggers[0]);
                }
            }
            finally
            {
                _bInUpdateLoggers = false;
            }

            // The result is null or empty when the device reports no loggers. StartLogging passes
            // it on to the service without checking.
            return configuredLoggers;
        }

        #region Start/Stop Logging
        /// <summary>
        /// switch logging on
        /// </summary>
        void StartLogging()
        {
            IList<LoggerInfo> configuredLoggers = null;
            try
            {
                _isStartingLogging = true;

                _isAutoScrolling = true;

                _btnTop.Enabled = true;
                _btnTop.Image = Icons.MOVE_TOP;

                UpdateStatusBar(Strings.Logger_StatusInfo_AutoScrollOn, Strings.TryToConnect);

                configuredLoggers = ReadLoggerNames();

                // Each start gets a unique temporary storage file. StopLogging deletes it again.
                this._storageLocation = APEnvironment.Engine.TemporaryFileService.GetTempFile("Logs_" + Guid.NewGuid().ToString());

                _svc.StartLogging(configuredLoggers, _storageLocation);
            }
            catch (Exception exc)
            {
                // The error is classified by how far the start got. If configuredLoggers is still
                // null, the failure happened during or before reading the logger names.
                if (exc is DeviceNotConnectedException)
                {
                    _loggerModel.ReportError(LoggerError.CONNECTION_FAILED, exc.Message);
                }
                else if (configuredLoggers == null)
                {
                    _loggerModel.ReportError(LoggerError.GETTING_LOGGERNAMES_FAILED, exc.Message);
                }
                else
                {
                    _loggerModel.ReportError(LoggerError.GETTING_LOG_ENTRIES_FAILED, exc.Message);
                }

                UpdateStatusBar(string.Empty, string.Empty);
            }
            finally
            {
                _isStartingLogging = false;
            }
        }

        void StopLogging()
        {
            try
            {
                // The page range is reset so that the filter buttons do not page relative to a
                // session that has ended.
                _oldestLogID = 0;
                _newestLogID = 0;

                UpdateScrollButtons(LogServiceEntryUpdates.None);
                UpdateStatusBar(string.Empty, string.Empty);
                
                _btnTop.Image = Icons.MOVE_TOP;
                _btnTop.Enabled = false;
                
                _svc.StopLogging();

                // _storageLocation is null until the first start. Any exception from this check or
                // the delete is swallowed along with the rest of the stop path.
                if (AuthFile.Exists(_storageLocation))
                {
                    AuthFile.Delete(_storageLocation);
                }
            }
            catch
            {
            }
        }
        #endregion

        /// <summary>
        /// Callback for the ContentUpdated event of the log page service. New components are added to the component selection and new entries are shown, if automatic scrolling is on.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Svc_ContentUpdated(object sender, EventArgs e)
        {
            try
            {
                _btnTop.Image = Icons.MOVE_TOP;
                _btnTop.ToolTipText = Strings.Logger_MoveTop_Tooltip;

                Debug.Assert(e is LogServiceEventArgs);

                // The cast relies on the service always raising this event with
                // LogServiceEventArgs. The assert only checks this in debug builds.
                if ((((LogServiceEventArgs)e).UpdateInformation.EntryUpdates).HasFlag(LogServiceEntryUpdates.NewComponents))
                {
                    UpdateComponents(_svc.Components);
                }

                if ((((LogServiceEventArgs)e).UpdateInformation.EntryUpdates).HasFlag(LogServiceEntryUpdates.BrandNewEntries))
                {
                    // With automatic scrolling off, new entries are not loaded, so the view the
                    // user chose stays put. The top button and the status bar only show that newer
                    // entries exist.
                    if (_isAutoScrolling)
                    {
                        UpdateLogEntries(long.MaxValue, false);
                    }
                    else
                    {
                        _btnTop.Image = Icons.MOVE_TOP_REFRESH;
                        _btnTop.ToolTipText = Strings.Logger_BrandNewEntries_Tooltip + " " + Strings.Logger_MoveTop_Tooltip;
                        UpdateStatusBar(null, Strings.Logger_BrandNewEntries_Tooltip);
                    }
                }
            }
            catch (Exception exc)
            {
                _loggerModel.ReportError(LoggerError.GETTING_LOG_ENTRIES_FAILED, exc.Message);
            }
        }

        private void UpdateComponents(IDictionary<uint, ComponentInfo> components)
        {
            try
            {
                // An empty drop-down means a new logger or session. Item 0 becomes "all"
                // (UInt32.MaxValue) and item 1 a separator, and the filter is reset to "all".
                if (_selectComponents.DropDownItems.Count == 0)
                {
                    ComponentInfo ci = new ComponentInfo(UInt32.MaxValue);
                    ci.Active = true;
                    ToolStripItem item = _selectComponents.DropDownItems.Add(ci.Name);
                    item.Click += new EventHandler(ComponentItem_Click);
                    item.Image = Icons.CHECKED;
                    item.Tag = ci;

                    ToolStripSeparator toolStripSep = new ToolStripSeparator();
                    _selectComponents.DropDownItems.Add(toolStripSep);

                    ComponentFilter.Clear();
                    ComponentFilter.Add(UInt32.MaxValue);
                }

                foreach (KeyValuePair<uint, ComponentInfo> kvPair in components)
                {
                    if (!CheckComponentAlreadyAdded(kvPair.Value))
                    {
                        // Newly found components start unchecked, so the "all" item stays the only
                        // active filter until the user picks one.
                        kvPair.Value.Active = false;
                        ToolStripItem item;
                        item = _selectComponents.DropDownItems.Add(kvPair.Value.Name);
                        item.Click += new EventHandler(ComponentItem_Click);
                        item.Image = Icons.UNCHECKED;
                        item.Tag = kvPair.Value;
                    }
                }
            }
            catch
            {
            }
        }

        private void DropDown_Closing(object sender, ToolStripDropDownClosingEventArgs e)
        {
            // A click on any item except the first keeps the drop-down open, so that several
            // components can be toggled in one go. A click on "all" closes it.
            if (e.CloseReason == ToolStripDropDownCloseReason.ItemClicked &&
                _selectComponents.DropDownItems != null && _selectComponents.DropDownItems.Count > 0
                && !_selectComponents.DropDownItems[0].Selected)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Handles the click on one of the components
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ComponentItem_Click(object sender, EventArgs e)
        {
            // The filter is rebuilt from the item states on every click instead of being edited in
            // place.
            ComponentFilter = new List<uint>();

            if (((sender as ToolStripItem).Tag as ComponentInfo).CmpId == UInt32.MaxValue)
            {
                ((ComponentInfo)(sender as ToolStripItem).Tag).Active = true;
                (sender as ToolStripItem).Image = Icons.CHECKED;
                ComponentFilter.Add(UInt32.MaxValue);

                // Index 2 is where the real components start: item 0 is "all" and item 1 is the
                // separator.
                for (int i = 2; i < _selectComponents.DropDownItems.Count; i++)
                {
                    ((ComponentInfo)_selectComponents.DropDownItems[i].Tag).Active = false;
                    (_selectComponents.DropDownItems[i]).Image = Icons.UNCHECKED;
                }
            }
            else
            {
                ((ComponentInfo)(sender as ToolStripItem).Tag).Active = !((ComponentInfo)(sender as ToolStripItem).Tag).Active;
                (sender as ToolStripItem).Image = ((ComponentInfo)(sender as ToolStripItem).Tag).Active ? Icons.CHECKED : Icons.UNCHECKED;

                bool atleastOneEntry = false;
                for (int i = 2; i < _selectComponents.DropDownItems.Count; i++)
                {
                    if (((ComponentInfo)_selectComponents.DropDownItems[i].Tag).Active)
                    {
                        atleastOneEntry = true;
                        ComponentFilter.Add(((ComponentInfo)_selectComponents.DropDownItems[i].Tag).CmpId);
                    }
                }

                // Selecting any component clears "all". Deselecting the last component falls back
                // to "all", so the filter is never empty.
                if (atleastOneEntry)
                {
                    ((ComponentInfo)(_selectComponents.DropDownItems[0].Tag)).Active = false;
                    _selectComponents.DropDownItems[0].Image = Icons.UNCHECKED;
                }
                else
                {
                    ((ComponentInfo)(_selectComponents.DropDownItems[0].Tag)).Active = true;
                    _selectComponents.DropDownItems[0].Image = Icons.CHECKED;
                    ComponentFilter.Add(UInt32.MaxValue);
                }
            }

            // Passing one less than the oldest ID reloads the current page going forward, so the
            // new component filter applies to the same range. When no entries were loaded,
            // _oldestLogID is 0 and the handle passed is -1.
            UpdateLogEntries(_oldestLogID - 1, false);
        }

        /// <summary>
        /// Checks, whether the component drop down already contains ciNew and returns true.
        /// </summary>
        /// <param name="ciNew"></param>
        /// <returns>return='false' means not added to the component drop down</returns>
        private bool CheckComponentAlreadyAdded(ComponentInfo ciNew)
        {
            // A null component counts as not added. UpdateComponents would then try to add it.
            if (ciNew == null)
            {
                return false;
            }

            // The search starts at index 2 to skip the "all" item and the separator. Components
            // are matched by CmpId, not by reference.
            for (int i = 2; i < _selectComponents.DropDownItems.Count; i++)
            {
                if (((ComponentInfo)_selectComponents.DropDownItems[i].Tag).CmpId == ciNew.CmpId)
                {
                    return true;
                }
            }

            return false;
        }
              
        /// <summary>
        /// updates ncessary messages at the status bar and enables / disables browse buttons.
        /// </summary>
        /// <param name="infos"></param>
        void UpdateScrollButtons(LogServiceEntryUpdates infos)
        {
            // None disables all four navigation buttons. Otherwise the top button is always
            // enabled, and the others follow the availability flags.
            if (infos == LogServiceEntryUpdates.None)
            {
                _btnTop.Enabled = false;
                _btnUp.Enabled = false;
                _btnDown.Enabled = false;
                _btnBottom.Enabled = false;

                UpdateStatusBar(string.Empty, string.Empty);
            }
            else
            {
                _btnTop.Enabled = true;

                if (infos.HasFlag(LogServiceEntryUpdates.BrandNewEntries))
                {
                    _btnTop.Image = Icons.MOVE_TOP_REFRESH;
                    _btnTop.ToolTipText = Strings.Logger_BrandNewEntries_Tooltip + " " + Strings.Logger_MoveTop_Tooltip;
                }
                else
                {
                    _btnTop.Image = Icons.MOVE_TOP;
                    _btnTop.ToolTipText = Strings.Logger_MoveTop_Tooltip;
                }

                _btnUp.Enabled = infos.HasFlag(LogServiceEntryUpdates.NewerEntriesAvailable);
                // Down and bottom both depend only on older entries being available.
                _btnDown.Enabled = infos.HasFlag(LogServiceEntryUpdates.OlderEntriesAvailable);
                _btnBottom.Enabled = infos.HasFlag(LogServiceEntryUpdates.OlderEntriesAvailable);

                if (_isAutoScrolling)
                {
                    UpdateStatusBar(Strings.Logger_StatusInfo_AutoScrollOn, null);
                }
                else
                {
                    UpdateStatusBar(Strings.Logger_StatusInfo_AutoScrollOff, null);
                }
            }
        }

        void OnWarningButtonClick(Object sender, EventArgs e)
        {
            if (_loggerModel != null)
            {
                _loggerModel.SetVisibility(LogSeverity.Warnings, _showWarningsButton.Checked);
            }

            // Like every severity button, this reloads the page that is currently shown, starting
            // just before its oldest entry, so that the visibility change is applied to the same
            // range.
            UpdateLogEntries(_oldestLogID - 1, false);
        }

        void OnExceptionsButtonClick(Object sender, EventArgs e)
        {
            if (_loggerModel != null)
            {
                _loggerModel.SetVisibility(LogSeverity.Exceptions, _showExceptionButton.Checked);
            }

            UpdateLogEntries(_oldestLogID - 1, false);
        }

        void OnErrorsButtonClick(Object sender, EventArgs e)
        {
            if (_loggerModel != null)
            {
                _loggerModel.SetVisibility(LogSeverity.Errors, _showErrorsButton.Checked);
            }

            UpdateLogEntries(_oldestLogID - 1, false);
        }

        void OnInformationsButtonClick(Object sender, EventArgs e)
        {
            if (_loggerModel != null)
            {
                _loggerModel.SetVisibility(LogSeverity.Informations, _showMessagesButton.Checked);
            }

            UpdateLogEntries(_oldestLogID - 1, false);
        }

        void OnDebugButtonClick(object sender, EventArgs e)
        {
            if (_loggerModel != null)
            {
                _loggerModel.SetVisibility(LogSeverity.DebugMessages, _showDebugButton.Checked);
            }

            UpdateLogEntries(_oldestLogID - 1, false);
        }

        /// <summary>
        /// Evaluates possible textmatches for the text of the search box in the message column of the logger view.
        /// </summary>
        /// <param name="prevNode">Out: the matching node before the selected node</param>
        /// <param name="currNode">Out: the selected node, if it matches</param>
        /// <param name="nextNode">Out: the matching node after the selected node</param>
        void FindTextInLoggerView(out TreeTableViewNode prevNode, out TreeTableViewNode currNode, out TreeTableViewNode nextNode)
        {
            prevNode = null;
            currNode = null;
            nextNode = null;

            Debug.Assert(_loggerTreeTableView != null);

            var renderer = (_loggerTreeTableView.GetColumnRenderer(2) as HighlightableLabelTreeTableViewRenderer);

            // The highlight filter is updated even for empty text or an empty view, so stale
            // highlighting is removed.
            if (renderer != null)
                renderer.Filter = _searchInMessagesTextBox.Text;

            if (_loggerTreeTableView.Nodes == null ||
                _loggerTreeTableView.Nodes.Count == 0 ||
                string.IsNullOrEmpty(_searchInMessagesTextBox.Text))
            {
                return;
            }

            int firstMatch = -1;
            int lastMatch = -1;
            int latestMatch = -1;
            // Matching is relative to the first selected row. Without a selection, row 0 counts as
            // the cursor.
            int iCursorPos = _loggerTreeTableView.SelectedNodes.Count > 0 ? _loggerTreeTableView.SelectedNodes[0].Index : 0;
            TreeTableViewNode node = null;

            for (int iRun = 0; iRun < _loggerTreeTableView.Nodes.Count; ++iRun)
            {
                node = _loggerTreeTableView.Nodes[iRun];

                // Only the message column (cell 2) is searched, as a case-insensitive substring
                // match.
                if (node.CellValues[2].ToString().IndexOf(_searchInMessagesTextBox.Text, StringComparison.InvariantCultureIgnoreCase) >= 0)
                {
                    if (firstMatch == -1)
                    {
                        firstMatch = iRun;
                    }

                    lastMatch = iRun;

                    // latestMatch still holds the match before this row here, so a match at the
                    // cursor takes it as its previous node. The assignment below only updates it
                    // afterwards.
                    if (iRun == iCursorPos)
                    {
                        currNode = FindTextInLoggerViewMatchAtCursorPosition(ref prevNode, latestMatch, node);
                    }
                    else if (FindTextInLoggerViewMatchAfterCursorPosition(ref prevNode, ref nextNode, node, iCursorPos, latestMatch))
                    {
                        return;
                    }
                    latestMatch = iRun;
                }
            }

            if (firstMatch != -1)
            {
                FindTextInLoggerViewAfterLoop(ref prevNode, currNode, ref nextNode, firstMatch, lastMatch, latestMatch);
            }
        }

        /// <summary>
        /// For a match after the cursor, the search stops as soon as both neighbours are known.
        /// That is either a match from before the cursor paired with this one, or this one as the
        /// next node once a previous node is set.
        /// </summary>
        private bool FindTextInLoggerViewMatchAfterCursorPosition(ref TreeTableViewNode prevNode, ref TreeTableViewNode nextNode, TreeTableViewNode node, int iCursorPos, int latestMatch)
        {
            if (node.Index > iCursorPos)
            {
                if (prevNode == null && latestMatch != -1 && latestMatch < iCursorPos)
                {
                    prevNode = _loggerTreeTableView.Nodes[latestMatch];
                    nextNode = node;
                    return true;
                }
                else if (nextNode == null)
                {
                    nextNode = node;
                    if (prevNode != null)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private TreeTableViewNode FindTextInLoggerViewMatchAtCursorPosition(ref TreeTableViewNode prevNode, int latestMatch, TreeTableViewNode node)
        {
            TreeTableViewNode currNode = node;
            if (prevNode == null && latestMatch != -1)
            {
                prevNode = _loggerTreeTableView.Nodes[latestMatch];
            }
            return currNode;
        }

        private void FindTextInLoggerViewAfterLoop(ref TreeTableViewNode prevNode, TreeTableViewNode currNode, ref TreeTableViewNode nextNode, int firstMatch, int lastMatch, int latestMatch)
        {
            if (prevNode == null)
            {
                // No match lies before the cursor, so "previous" wraps around to the last match in
                // the view.
                prevNode = _loggerTreeTableView.Nodes[lastMatch];
            }
            else
            {
                // Always go back to the end, if wrapping.
                prevNode = latestMatch == firstMatch && prevNode == currNode ? _loggerTreeTableView.Nodes[lastMatch] : prevNode;
            }

            // If nothing matches after the cursor, "next" wraps to the first match.
            nextNode = nextNode ?? _loggerTreeTableView.Nodes[firstMatch];
        }

        /// <summary>
        /// OnButton-Callback. Callback for editing the search text box. If the text has at least three characters, the logentries are evaluated
        /// and the current or next match is selected and focused. Otherwise only the highlighting filter is updated.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnSearchStringChanged(object sender, EventArgs e)
        {
            // Below three characters only the highlighting changes. Selection and scrolling start
            // from the third character on.
            if (_searchInMessagesTextBox.Text.Length >= 3)
            {
                TreeTableViewNode prevNode;
                TreeTableViewNode currNode;
                TreeTableViewNode nextNode;

                FindTextInLoggerView(out prevNode, out currNode, out nextNode);

                if (currNode != null)
                {
                    currNode.Selected = true;
                    currNode.Focus(2, true);
                }
                else if (nextNode != null)
                {
                    nextNode.Selected = true;
                    nextNode.Focus(2, true);
                }
            }
            else
            {
                var renderer = (_loggerTreeTableView.GetColumnRenderer(2) as HighlightableLabelTreeTableViewRenderer);

                if (renderer != null)
                    renderer.Filter = _searchInMessagesTextBox.Text;
            }

            _loggerTreeTableView.Refresh();
        }

        private void OnSearchStringPressedEnter(object sender, KeyEventArgs e)
        {
            // This runs on KeyUp from the text box, so Enter is handled after the text change has
            // already run the search once.
            if (this.ActiveControl.Name == this._searchInMessagesTextBox.Name && e.KeyCode == Keys.Enter)
            {
                TreeTableViewNode prevNode;
                TreeTableViewNode currNode;
                TreeTableViewNode nextNode;
                FindTextInLoggerView(out prevNode, out currNode, out nextNode);
                foreach (TreeTableViewNode node in _loggerTreeTableView.SelectedNodes)
                {
                    node.Selected = false;
                }
                if (currNode == null && nextNode != null)
                {
                    nextNode.Focus(2, true);
                    nextNode.Selected = true;
                    _loggerTreeTableView.Refresh();
                    _loggerTreeTableView.Focus();
                }
                else if (currNode != null)
                {
                    currNode.Focus(2, true);
                    currNode.Selected = true;
                    _loggerTreeTableView.Refresh();
                    _loggerTreeTableView.Focus();
                }
                else
                {
                    _loggerTreeTableView.Refresh();
                }
                e.Handled = true;
            }
        }

        private void OnFindButtonChecked(object sender, EventArgs e)
        {
            // The find buttons use CheckOnClick but are cleared again right away, so they work as
            // plain push buttons. Clearing raises CheckedChanged once more, but nothing changes
            // then.
            _findNextButton.Checked = false;
            _findPreviousButton.Checked = false;
        }

        private void OnFindNextButtonClick(object sender, EventArgs e)
        {
            TreeTableViewNode prevNode;
            TreeTableViewNode currNode;
            TreeTableViewNode nextNode;

            FindTextInLoggerView(out prevNode, out nextNode, out currNode);

            foreach (TreeTableViewNode node in _loggerTreeTableView.SelectedNodes)
            {
                node.Selected = false;
            }

            if (currNode != null)
            {
                currNode.Focus(2, true);
                currNode.Selected = true;
                _loggerTreeTableView.Focus();
            }

            _loggerTreeTableView.Refresh();
        }

        private void OnFindPreviousButtonClick(object sender, EventArgs e)
        {
            TreeTableViewNode prevNode;
            TreeTableViewNode currNode;
            TreeTableViewNode nextNode;

            FindTextInLoggerView(out prevNode, out currNode, out nextNode);

            foreach (TreeTableViewNode node in _loggerTreeTableView.SelectedNodes)
            {
                node.Selected = false;
            }

            if (prevNode != null)
            {
                prevNode.Focus(2, true);
                prevNode.Selected = true;
                _loggerTreeTableView.Focus();
            }

            _loggerTreeTableView.Refresh();
        }

        #endregion

        #region IVisibleEditor Members

        /// <summary>
        /// Disables logging when the tab selection changes to other editor tab
        /// </summary>
        public void OnVisibilityChanged()
        {
            try
            {
                // Device events are unsubscribed only when the tab becomes hidden. The reference
                // is then cleared in both cases, and OnVisbilityChangedReinit looks the device up
                // again.
                if (_bTabIsVisible == false)  // disabled
                {
                    if (_curOnlineDevice != null)
                    {
                        _curOnlineDevice.AfterDeviceLogin -= OnlineDevice_AfterDeviceLogin;
                        _curOnlineDevice.AfterDeviceLogout -= OnlineDevice_AfterDeviceLogout;
                    }
                }
                _curOnlineDevice = null;

                OnVisbilityChangedReinit();
            }
            catch
            {
            }
        }

        /// <summary>
        /// part of OnVisibilityChanged preventing Problem Handle not created (see defect 7177)
        /// </summary>
        private void OnVisbilityChangedReinit()
        {
            try
            {
                IDeviceObject device = _comEditor.GetDeviceObject(false);

                if (device != null && device.MetaObject != null)
                {
                    _PLCGuid = LoggerModelHelper.GetDeviceForCommunication(device);

                    _curOnlineDevice = APEnvironment.OnlineMgr.GetOnlineDevice(_PLCGuid);
                    _svc.Initialize(_curOnlineDevice as IOnlineDevice3, MAX_ENTRIES);
                }

                if (_curOnlineDevice != null)
                {
                    // Login and logout handlers are attached only while the tab is visible. If the
                    // device is already connected, logging is started and marked as implicit.
                    if (_bTabIsVisible == true)
                    {
                        _curOnlineDevice.AfterDeviceLogin += OnlineDevice_AfterDeviceLogin;
                        _curOnlineDevice.AfterDeviceLogout += OnlineDevice_AfterDeviceLogout;

                        if (!_bDisableAutomaticOnlineLogging && !_LoggerUpdateButton.Checked && _curOnlineDevice.IsConnected)     // if we logged in, but logger is not updating, start update
                        {
                            _bIsActivatedImplicitly = true;
                            // PerformClick needs a created handle. Without one, the start is
                            // recorded in _doDelayedLogging and done in OnHandleCreated.
                            if (this.IsHandleCreated)
                            {
                                _LoggerUpdateButton.PerformClick();
                            }
                            else
                            {
                                //see defect 7177
                                _doDelayedLogging = true;
                            }
                        }
                    }
                    else        // disabled
                    {
                        // When the tab is hidden, logging is stopped only if this page started it
                        // implicitly, or if automatic logging is disabled. Logging the user
                        // switched on by hand keeps running.
                        if (_bIsActivatedImplicitly || _bDisableAutomaticOnlineLogging)                             // stop logging, only if we started it ourselves
                        {
                            if (_LoggerUpdateButton.Checked && _curOnlineDevice.IsConnected)     // if we are logged in and logger is updating, stop update
                            {
                                _bIsActivatedImplicitly = false;
                                _LoggerUpdateButton.PerformClick();
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }
        #endregion

        #region online device event handlers
        /// <summary>
        /// When device logs out we have to stop the logging
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The <see cref="PELTELOR.ElreVia.Core.Online.OnlineEventArgs"/> instance containing the event data.</param>
        void OnlineDevice_AfterDeviceLogout(object sender, OnlineEventArgs e)
        {
            // A logout that arrives while StartLogging is still running is ignored. Without this
            // check, the half-started session would be torn down and the error text would
            // overwrite the one StartLogging reports.
            if(_isStartingLogging)
            {
                return;
            }

            if (_LoggerUpdateButton.Checked)                     // if the log is removed due to user logout, uncheck logging
            {
                // The model is cleared and the disconnect error is set before the button is
                // unchecked. Unchecking then raises CheckedChanged, which runs the stop branch of
                // OnLoggerUpdateButtonActivate.
                StopLogging();

                _loggerModel?.Clear();
                _loggerModel?.ReportError(LoggerError.DEVICE_DISCONNECTED, Strings.LoggerErr_DeviceDisconnected);
                _LoggerUpdateButton.Checked = false;
            }
        }

        /// <summary>
        /// When device logs in we start the logging of the device, unless automatic online logging is disabled
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The <see cref="PELTELOR.ElreVia.Core.Online.OnlineEventArgs"/> instance containing the event data.</param>
        void OnlineDevice_AfterDeviceLogin(object sender, OnlineEventArgs e)
        {
            // An automatic start only happens if it is allowed and logging is not already running.
            // Marking it implicit lets hiding the tab or an application logout stop it again.
            if (((_bDisableAutomaticOnlineLogging == false) && (_LoggerUpdateButton.Checked == false)))
            {
                // Marks the logging as started implicitly.
                _bIsActivatedImplicitly = true;

                // Starts the logging.
                _LoggerUpdateButton.PerformClick();
            }
        }

        /// <summary>
        /// Handles the AfterApplicationLogout event of the online manager.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OnlineMgr_AfterApplicationLogout(object sender, OnlineEventArgs e)
        {
            if (_bIsActivatedImplicitly || _bDisableAutomaticOnlineLogging)                             // stop logging, only if we started it ourselves
            {
                // Only a logout of an application whose parent device is this page's device stops
                // logging. That device is known only through IOnlineDevice10.
                if (_curOnlineDevice is IOnlineDevice10
                    && _LoggerUpdateButton.Checked
                    && ((IOnlineDevice10)_curOnlineDevice).DeviceObjectGuid == DeviceCommunicationHelper.GetParentDeviceForApplication(e.GuidObject))
                {
                    _bIsActivatedImplicitly = false;
                    // With CheckOnClick, PerformClick unchecks the button and runs the stop path.
                    // The explicit assignment afterwards leaves it unchecked in any case.
                    _LoggerUpdateButton.PerformClick();
                    _LoggerUpdateButton.Checked = false;
                }
            }
        }
        #endregion

        #region IEditorPageAppearance2 Members
        /// <summary>
        /// Gets the control of the workspace for this interface <see cref="PELTELOR.ElreVia.DeviceEditor.IEditorPageAppearance"/> is implemented 
        /// by this class and its <see cref="Control"/>-property delivers a reference to the current workspace instance.
        /// </summary>
        public Control Control
        {
            get { return this; }
        }
        #endregion

        #region IEditorPageAppearance Members
        /// <summary>
        /// Gets the icon. (For implmentation of IEditorPageAppearance interface)
        /// </summary>
        /// <value>The icon.</value>
        public Icon Icon
        {
            get { return null; }
        }

        ///<summary>
        ///Returns the display name of the page
        ///</summary>
        public string PageName
        {
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(PELTELOR.ElreVia.DeviceCommunicationEditor.Strings), "LoggerPageName"); }
        }

        ///<summary>
        ///Returns the Identifier of the editor page
        ///</summary>
        public string PageIdentifier
        {
            get { return "LoggerPage"; }
        }

        /// <summary>
        /// Returns true, if the editor has showState enabled
        /// </summary>
        public bool HasOnlineMode
        {
            get { return true; }
        }

        /// <summary>
        /// List of controls that are excluded from showState enabled setting.
        /// </summary>
        public IList<Control> OnlineModeExcludeList
        {
            get { return new LList<Control>(); }
        }
        #endregion

        #region IEditorPageAppearance3 Members
        /// <summary>
        /// Sets/Gets the show device state 
        /// </summary>
        public bool IsOnline
        {
            get
            {
                return _bIsOnline;
            }
            set
            {
                // Setting the online state starts or stops logging only when an ILoggerPageFilter
                // is set and the model exists. Otherwise the value is not even stored.
                if (_loggerFilterInstance != null && _loggerModel != null)
                {
                    if (_bIsOnline != value)
                    {
                        _bIsOnline = value;
                        if (_bIsOnline)
                        {
                            StartLogging();
                        }
                        else
                        {
                            StopLogging();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets/Gets the IsHidden 
        /// </summary>
        public bool IsHidden
        {
            get { return (!_bTabIsVisible); }
            set
            {
                // The property is the inverse of _bTabIsVisible. The equality check means that
                // visibility handling runs only when the hidden state actually changes.
                if (_bTabIsVisible == value)
                {
                    _bTabIsVisible = !value;
                    OnVisibilityChanged();
                }
            }
        }
        #endregion

        private void _loggerTreeTableView_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            if (_loggerModel == null)
                return;

            try
            {
                _loggerTreeTableView.BeginUpdate();

                // Repeated clicks on the same column cycle through ascending, descending and
                // unsorted. A click on a different column clears the old header icon and starts
                // with ascending.
                if (e.Column == _loggerModel.SortColumn)
                {
                    if (_loggerModel.SortOrder == SortOrder.Ascending)
                        _loggerModel.Sort(e.Column, SortOrder.Descending);
                    else if (_loggerModel.SortOrder == SortOrder.Descending)
                        _loggerModel.Sort(e.Column, SortOrder.None);
                    else
                        _loggerModel.Sort(e.Column, SortOrder.Ascending);

                    _loggerTreeTableView.SetColumnHeaderSortOrderIcon(e.Column, _loggerModel.SortOrder);
                }
                else
                {
                    _loggerTreeTableView.SetColumnHeaderSortOrderIcon(_loggerModel.SortColumn, SortOrder.None);
                    _loggerModel.Sort(e.Column, SortOrder.Ascending);
                    _loggerTreeTableView.SetColumnHeaderSortOrderIcon(e.Column, _loggerModel.SortOrder);
                }
            }
            catch
            {
            }
            finally
            {
                _loggerTreeTableView.EndUpdate();
            }
        }

        private void _btnTop_Click(object sender, EventArgs e)
        {
            _isAutoScrolling = true;
            UpdateStatusBar(Strings.Logger_StatusInfo_AutoScrollOn, Strings.Logger_MoveTop_Tooltip);
            // long.MaxValue is used as the handle for "the newest entries", with no travel into
            // the past. Automatic scrolling is switched back on before the reload.
            UpdateLogEntries(long.MaxValue, false);
        }

        private void _btnUp_Click(object sender, EventArgs e)
        {
            _isAutoScrolling = false;
            UpdateStatusBar(Strings.Logger_StatusInfo_AutoScrollOff, null);
            // Going up pages forward from the newest ID of the current block and turns automatic
            // scrolling off, so that arriving entries do not move the view.
            UpdateLogEntries(_newestLogID, false);
        }

        private void _btnDown_Click(object sender, EventArgs e)
        {
            _isAutoScrolling = false;
            UpdateStatusBar(Strings.Logger_StatusInfo_AutoScrollOff, null);
            // Going down travels into the past from the oldest ID of the current block.
            UpdateLogEntries(_oldestLogID, true);
        }

        private void _btnBottom_Click(object sender, EventArgs e)
        {
            _isAutoScrolling = false;
            UpdateStatusBar(Strings.Logger_StatusInfo_AutoScrollOff, null);
            // Handle 0 with travel into the past requests the oldest block.
            UpdateLogEntries(0, true);
        }


        void UpdateLogEntries(Int64 lastHandle, bool travelIntoPast)
        {
            try
            {
                LogServiceUpdateInformation infos;
                IList<ILoggerEntryInternal> entries = null;

                // The service is queried only while live updating is checked, or while the update
                // button is hidden because an ILoggerPageFilter is set. In every other case, the
                // entries already held by the model are just refiltered, with no call to the
                // device.
                if (this._LoggerUpdateButton.Checked || !this._LoggerUpdateButton.Visible)
                {
                    var renderer = (_loggerTreeTableView.GetColumnRenderer(2) as HighlightableLabelTreeTableViewRenderer);

                    if (renderer != null)
                        renderer.Filter = _searchInMessagesTextBox.Text;

                    // The service fills infos with the ID range and the update flags of the
                    // returned block. Both the stored range and the scroll button states below are
                    // taken from it.
                    entries = _svc.GetLoggerEntries(lastHandle, travelIntoPast, out infos);

                    // These two IDs are the only record of the current page. The severity filters,
                    // the component filter and the up and down buttons all page relative to them.
                    _newestLogID = infos.NewestID;
                    _oldestLogID = infos.OldestID;

                    _loggerModel.UpdateEntries(entries, _svc.Components, ComponentFilter);

                    _loggerComboBox.Enabled = true;
                    UpdateComponents(_svc.Components);
                    UpdateShowButtons();
                    UpdateScrollButtons(infos.EntryUpdates);

                    // The status text is shown only once the newest ID passes MAX_ENTRIES. Below
                    // that, every entry fits into a single request and the "display all" text is
                    // used instead.
                    if(_svc.NewestEntry.ID > MAX_ENTRIES)
                    {
                        // This is a rounded-up count of MAX_ENTRIES-sized pages. For example, a
                        // newest ID of 25000 gives 25000 / 10000 = 2 with a remainder of 5000, so
                        // the count becomes 3. A newest ID of 20000 gives exactly 2 with no
                        // remainder, so it stays at 2.
                        var part = _svc.NewestEntry.ID % MAX_ENTRIES;
                        var cnt = _svc.NewestEntry.ID / MAX_ENTRIES;
                        if (part != 0)
                            cnt++;
                        // The IDs are shown with 1 added to each. With oldest 15000, newest 24999
                        // and newest entry 25000, the text receives 15001, 25000, 25001 and a page
                        // count of 3.
                        UpdateStatusBar(null, string.Format(Strings.Logger_StatusInfo_DisplayRange, _oldestLogID + 1, _newestLogID + 1, _svc.NewestEntry.ID + 1, cnt));
                    }
                    else
                    {
                        UpdateStatusBar(null, Strings.Logger_StatusInfo_DisplayAll);
                    }
                }
                else
                {
                    _loggerModel.FilterEntries(_svc.Components, ComponentFilter);
                }
            }
            catch (Exception exc)
            {
                _loggerModel.Clear();
                _loggerModel.ReportError(LoggerError.GETTING_LOG_ENTRIES_FAILED, exc.Message);
            }
        }

        private void _toolStripUtcTime_Click(object sender, EventArgs e)
        {
            // The UTC button has no CheckOnClick, so it is toggled here. The model only switches
            // its time format, and a refresh redraws the rows.
            _toolStripUtcTime.Checked = !_toolStripUtcTime.Checked;
            if (_toolStripUtcTime.Checked)
            {
                _toolStripUtcTime.Image = Icons.CHECKED;
            }
            else
            {
                _toolStripUtcTime.Image = Icons.UNCHECKED;
            }

            if (_loggerModel != null)
            {
                _loggerModel.SwitchTimeFormat(_toolStripUtcTime.Checked);
            }

            _loggerTreeTableView.Refresh();
        }

    }
}
