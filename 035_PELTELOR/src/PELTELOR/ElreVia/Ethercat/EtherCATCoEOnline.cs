/*
 * Shows an EtherCAT slave's CoE object dictionary as an editable tree and reads and writes its
 * entries on the running device. The offline dictionary comes from the device description (XML
 * first, EDS as fallback). The online dictionary is built by a chain of SDO-information mailbox
 * requests: object list, then each object's description, then each subindex's entry description.
 * Each reply arrives in MailboxServiceFinished, which sends the next request until PrepareSdoItem
 * turns the gathered descriptions into SDOITEM lists. Value traffic runs through readWriteQueue:
 * tree events enqueue nodes, and a 10 ms timer sends one SDO read or write at a time, with
 * _currentNode marking the request in flight until CoEServiceFinished clears it. Segmented
 * transfers continue inside CoeReader, enumeration texts are read in a chain driven by
 * _liEnumsRead, and the timers and model handlers exist only while the page is visible.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using Buffer = System.Buffer;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceEditorEthercat;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceEditorEthercatResources;

namespace PELTELOR.ElreVia.Ethercat
{
    /// <summary>
    /// Implementing IEditorPage, IVisibleEditor, IEditorPageAppearance and IEditorPageAppearance2 interfaces
    /// </summary>
    [AssociatedOnlineHelpTopic("core_EtherCAT_Configuration_Editor.chm::/_ecat_edt_slave_coe_online.htm")]
    public class EtherCATCoEOnline : UserControl, IEditorPage, IVisibleEditor, IEditorPageAppearance2, IEditorPageAppearance
    {
        /// <summary>
        /// Offline dictionary keyed by object index; each list holds that object's entries in
        /// order, and the first entry becomes the tree root. It is replaced on the first
        /// UpdateView.
        /// </summary>
        LDictionary<uint, LList<SDOITEM>> _sdoOffline = new LDictionary<uint, LList<SDOITEM>>();
        /// <summary>
        /// Online dictionary filled by PrepareSdoItem from SDO-information replies; once it has
        /// entries, switching to online reuses it instead of reading the slave again.
        /// </summary>
        readonly LDictionary<uint, LList<SDOITEM>> _sdoOnline = new LDictionary<uint, LList<SDOITEM>>();
        /// <summary>
        /// Pending enumeration reads as packed keys, the index shifted left by 8 plus the subindex,
        /// e.g. index 0x0801 subindex 3 gives 0x080103. Element 0 is the read in flight; each reply
        /// or error removes it and the next element is read.
        /// </summary>
        readonly LList<uint> _liEnumsRead = new LList<uint>();
        /// <summary>
        /// Descriptions gathered during the online walk; its Count also serves as the position of
        /// the next object to request in _AllObjects.IndexList.
        /// </summary>
        readonly LDictionary<ETCStructCanSdoInfoObjectDescription, LList<ETCStructCanSdoInfoEntryDescription>> _dictDescriptions = new LDictionary<ETCStructCanSdoInfoObjectDescription, LList<ETCStructCanSdoInfoEntryDescription>>();
        /// <summary>
        /// Collects the fragments of an SDO-information reply while the slave reports that more
        /// follow; null when no fragmented reply is pending.
        /// </summary>
        byte[] _responseData;
        ETCStructCanSdoInfoODList _AllObjects;
        /// <summary>
        /// Object whose subindex entries are currently being requested during the walk.
        /// </summary>
        ETCStructCanSdoInfoObjectDescription _currentDescription;
        readonly LList<SDOSelectNode> _liAllNodes = new LList<SDOSelectNode>();
        /// <summary>
        /// Progress callback of the running dictionary read; FinishCallBack nulls it before calling
        /// Finish, so a second finish does nothing.
        /// </summary>
        IProgressCallback _cb;
        /// <summary>
        /// Guard that makes _readTimer_Tick skip a tick arriving while a previous tick is still
        /// running.
        /// </summary>
        bool _bRecursion = false;
        /// <summary>
        /// Queue item whose SDO request is in flight; while it is set, the read timer sends nothing
        /// new.
        /// </summary>
        StackSdoObject _currentNode;
        EthercatSDOSelectModel _model;
        /// <summary>
        /// Set by the first UpdateView; later calls only refresh the slave address and the queued
        /// values.
        /// </summary>
        bool _bFirstCreate = false;
        readonly Queue<StackSdoObject> readWriteQueue = new Queue<StackSdoObject>();
        /// <summary>
        /// Single request object reused by every SDO read and write sent from this page.
        /// </summary>
        readonly ETCCoERequestResponse coeCommand = new ETCCoERequestResponse();
        IETCServices _services = null;
        bool _bIsHidden = false;
        /// <summary>
        /// True while the timers exist and the model handlers are attached.
        /// </summary>
        bool _bEventSet = false;
        Timer _readTimer=null;
        /// <summary>
        /// Started when a mailbox request is sent and stopped when its reply arrives; firing means
        /// no answer came within 10 seconds.
        /// </summary>
        Timer _watchdog = null;
        private System.ComponentModel.IContainer components = null;
        private TreeTableView _parametersTree;
        public Button btnRead;
        private CheckBox _ckbAutoUpdate;
        private RadioButton _rbOffline;
        private RadioButton _rbOnline;

        /// <summary>
        /// Defaul ct.
        /// </summary>
        public EtherCATCoEOnline()
        {
            InitializeComponent();
        }

        /// <summary>
        /// See Microsoft Documentation
        /// </summary>
        /// <param name="e"></param>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            // Same teardown as hiding the page, so no timer tick or model event reaches a control
            // whose handle is gone; resetting _bEventSet lets a later show create fresh timers.
            if (_readTimer != null)
            {
                _readTimer.Stop();
                _readTimer.Tick -= _readTimer_Tick;
            }
            if (_watchdog != null)
            {
                _watchdog.Stop();
                _watchdog.Tick -= _watchdog_Tick;
            }
            if (_model != null)
            {
                _model.DetachEventHandlers();
            }
            _bEventSet = false;
            base.OnHandleDestroyed(e);
        }
        #region IEditorPage Members

        /// <summary>
        /// See Editor description
        /// </summary>
        public string PageName
        {
            get { return Strings.EtherCATCoEOnlinePageName; }
        }

        /// <summary>
        /// See Editor description
        /// <seealso cref="ElreVia.DeviceEditor.IEditorPageAppearance"/>
        /// </summary>
        public System.Drawing.Icon Icon
        {
            get { return null; }
        }

        /// <summary>
        /// See Editor description
        /// </summary>
        public Control Control
        {
            get { return this; }
        }

        /// <summary>
        /// See Editor description
        /// <seealso cref="ElreVia.DeviceEditor.IEditorPageAppearance2"/>
        /// </summary>
        public bool HasOnlineMode
        {
            get { return true; }
        }

        /// <summary>
        /// See Editor description
        /// </summary>
        public string PageIdentifier
        {
            get
            {
                return "EthercatCoEOnlinePage";
            }

        }
        #endregion IEditorPage Members
        /// <summary>
        /// Owning slave editor; it supplies the description helper, the master connector and the
        /// online application state used throughout this page.
        /// </summary>
        internal EthercatSlaveConnectorEditor Editor
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the IConnectorEditorFrame this editor page is a part of.
        /// </summary>
        public IConnectorEditorFrame ConnectorEditorFrame
        {
            get;
            set;
        }
        /// <summary>
        /// Gets the ID of the connector this editor page is associated with, or 0 if it is associated with a device and does not have a connector at all.
        /// </summary>
        public int ConnectorId
        {
            get;
            set;
        }
        /// <summary>
        /// called when editor page must reload
        /// </summary>
        public void Reload()
        {
        }
        /// <summary>
        /// Rebuilds the tree from the online or offline dictionary. For each object the first
        /// SDOITEM becomes a root node and the rest its children, each getting the current IEC
        /// converter; objects with no entries are skipped. After sorting, the columns are fitted
        /// and the visible rows are queued for reading.
        /// </summary>
        internal void FillNodes(bool bOnline)
        {
            LDictionary<uint, LList<SDOITEM>> sdoList;
            if (bOnline)
            {
                sdoList = _sdoOnline;
            }
            else
            {
                sdoList = _sdoOffline;
            }
            if (sdoList == null)
                return;
            _liAllNodes.Clear();
            // _liAllNodes and the model are cleared together so the list keeps mirroring the tree.
            _model.ClearAll();
            try
            {
                // BeginUpdate and EndUpdate sit in try/finally so the view is not left frozen if
                // adding a node throws.
                _model.View.BeginUpdate();
                foreach (var items in sdoList.Values)
                {
                    if (items.Count == 0)
                        continue;
                    SDOSelectNode oRoot = null;
                    for (int i = 0; i < items.Count; i++)
                    {
                        var item = items[i];
                        if (i == 0)
                        {
                            oRoot = _model.AddSDORootNode(items[0]);
                            oRoot.ConverterToIec = GlobalOptionsHelper.GetCurrentConverterToIEC();
                            _liAllNodes.Add(oRoot);
                        }
                        else
                        {
                            var oNode = _model.AddSDOChild(item, oRoot);
                            oNode.ConverterToIec = GlobalOptionsHelper.GetCurrentConverterToIEC();
                            _liAllNodes.Add(oNode);
                        }
                    }
                }
                if (sdoList.Count > 0)
                    _model.Sort(null, true, new SDOSourceComparer());
            }
            finally
            {
                _model.View.EndUpdate();
            }
            AdjustColumnWidths();
            // The new nodes have no value yet, so passing false still queues every visible
            // readable row.
            CollectMissingOnlineValues(false);
        }
        /// <summary>
        /// Called when the view needs to be updated.
        /// </summary>
        public void UpdateView()
        {
            // On later calls the master's addressing may have changed, so the slave address is
            // recomputed before missing values are queued.
            if (_bFirstCreate == true)
            {
                IConnector conMaster = Editor?.GetConnectorMaster();
                GetSlaveAddress(conMaster);
                CollectMissingOnlineValues(false);
                return;
            }
            // Set before loading, so a description without any dictionary is not loaded again on
            // later calls.
            _bFirstCreate = true;
			// Without SDO info in the description, neither source can be switched, so both radio
			// buttons are disabled.
			bool bHasSdoInfo = Editor.XmlHelper.HasSdoInfo();
            _rbOffline.Enabled = bHasSdoInfo;
            _rbOnline.Enabled = bHasSdoInfo;
            _model = new EthercatSDOSelectModel(_parametersTree, true);
            _parametersTree.Model = _model;
            // A null result stops here and leaves the tree empty; an empty result falls back to
            // the EDS.
            if ((_sdoOffline = Editor.XmlHelper.CreateObjectDirectoryFromXML()) == null)
                return;
            if (_sdoOffline.Count == 0)
            {
                _sdoOffline = Editor.XmlHelper.CreateObjectDirectoryFromEDS();
                if (_sdoOffline == null)
                    return;
            }
            PrepareNodes();
        }
        /// <summary>
        /// Creates the services and starts the read timer only when the master connector has a
        /// device object; the address lookup and the tree fill run either way. Every request method
        /// also calls this when _services is still null.
        /// </summary>
        internal void PrepareNodes()
        {
            IDeviceObject hostDevice = Editor.GetHost().Object as IDeviceObject;
            IDeviceObject slaveDevice = ConnectorEditorFrame.GetAssociatedDeviceObject(false);
            IConnector conMaster = Editor.GetConnectorMaster();
            var metaMaster = conMaster?.GetDeviceObject().MetaObject;
            if (metaMaster != null)
            {
                PrepareService(slaveDevice.MetaObject.ObjectGuid, metaMaster.ObjectGuid, hostDevice);
                // The timer exists here because IsHidden creates it before calling UpdateView.
                _readTimer.Start();
            }
            GetSlaveAddress(conMaster);
            FillNodes(_rbOnline.Checked);
        }
        /// <summary>
        /// Bit 0 of the master's auto-config parameter selects an address computed by ETCHelper
        /// from the slave object. Otherwise the slave connector's physical-address parameter is
        /// parsed. Without the master parameter the address is left unchanged.
        /// </summary>
        void GetSlaveAddress(IConnector conMaster)
        {
            IParameter paraAutoIncrementAddress = conMaster?.HostParameterSet.GetParameter(ETCConstants.ETC_AUTOCONFIG);
            if (paraAutoIncrementAddress != null)
            {
                // An unparsable value leaves 0, which takes the physical-address branch; e.g. "3"
                // gives 3 & 1 = 1 and the computed address.
                int.TryParse(paraAutoIncrementAddress.Value, out int iAutoConfigType);
                if ((iAutoConfigType & 0x1) == 1)
                {
                    var meta = ConnectorEditorFrame.GetAssociatedDeviceObject(false).MetaObject;
                    if (meta != null)
                    {
                        ETCHelper.CalculateAutoAddress(meta.ObjectGuid, meta.ProjectHandle, out int slaveAddress);
                        _services.SlaveAddress = (ushort)slaveAddress;
                    }
                }
                else
                {
                    IParameter addressParameter = ConnectorEditorFrame.GetConnector(ConnectorId, false).HostParameterSet.GetParameter(ETCConstants.ETC_PHYSADRPARAADR);
                    string sPhysAddr = addressParameter?.Value;
                    if (!string.IsNullOrEmpty(sPhysAddr))
                    {
                        // Unparsable text sets address 0.
                        ushort.TryParse(sPhysAddr, out ushort physAddr);
                        _services.SlaveAddress = physAddr;
                    }
                }
            }
        }
        /// <summary>
        /// Save the current editor state.
        /// </summary>
        /// <param name="bCommit">Query for commit</param>
        public void Save(bool bCommit)
        {
        }
        #region Implementation of IVisibleEditor
        /// <summary>
        /// Sets whether the current editor is hidden.
        /// </summary>
        public bool IsHidden
        {
            // On the first show after creation or after hiding, this creates a 10 ms read timer
            // and a 10 s watchdog, builds or refreshes the view and then attaches the model
            // handlers. The watchdog is not started here; MailboxWriter starts it. Showing again
            // while already set up only refreshes the view.
            set
            {
                _bIsHidden = value;
                if (_bIsHidden == false)
                {
                    if (_bEventSet == false)
                    {
                        _bEventSet = true;
                        _readTimer = new Timer();
                        _readTimer.Tick += _readTimer_Tick;
                        _readTimer.Interval = 10;
                        _readTimer.Start();

                        _watchdog = new Timer();
                        _watchdog.Tick += _watchdog_Tick;
                        _watchdog.Interval = 10000;
                        UpdateView();
                        // UpdateView creates the model on its first call, so the handlers are
                        // attached after it.
                        if (_model != null)
                        {
                            _model.AttachEventHandlers();
                        }
                    }
                    else
                        UpdateView();
                }
                else
                {
                    // Hiding stops and unhooks both timers, detaches the model handlers and drops
                    // all queued requests.
                    _bEventSet = false;
                    if (_readTimer != null)
                    {
                        _readTimer.Stop();
                        _readTimer.Tick -= _readTimer_Tick;
                    }
                    if (_watchdog != null)
                    {
                        _watchdog.Stop();
                        _watchdog.Tick -= _watchdog_Tick;
                    }
                    if (_model != null)
                    {
                        _model.DetachEventHandlers();
                    }
                    readWriteQueue.Clear();
                }
            }
            get
            {
                return _bIsHidden;
            }
        }
        #endregion
        /// <summary>
        /// Fits every column to its content; this is called after a fill and when the last queued
        /// value has arrived.
        /// </summary>
        private void AdjustColumnWidths()
        {
            for (int iCol = 0; iCol < _parametersTree.Columns.Count; iCol++)
            {
                _parametersTree.AdjustColumnWidth(iCol, true);
            }
        }

        /// <summary>
        /// Prepare SDO service for slave access.
        /// </summary>
        /// <param name="guidSlave">Slave which communicate with the device.</param>
        /// <param name="hostDevice">Device which hosts the editor.</param>
        /// <param name="GuidMaster"></param>
        public void PrepareService(Guid guidSlave, Guid GuidMaster, IDeviceObject hostDevice)
        {
            // A device description may name a custom services class under
            // "customized-etcservices". If that yields nothing, the standard ETCServices is used.
            // If it throws OnlineSettingsException, the standard class is also used, after an
            // error message.
            try
            {
                object obj = OnlineSettings.CreateCustomClassInstance("customized-etcservices", hostDevice);
                if (obj != null)
                    _services = obj as IETCServices;
                else
                    _services = new ETCServices();
            }
            catch (OnlineSettingsException ose)
            {
                APEnvironment.MessageService.Error(string.Format("Created standard etc service because of error in device description '{0}':\n{1}", ose.m_dev.DeviceInfo.Name, ose.Message), "SafetyParameterOnlineException");
                _services = new ETCServices();
            }
            // Master and slave GUIDs address all later requests; the slave address is set
            // separately by GetSlaveAddress.
            _services.SlaveGuid = guidSlave;
            _services.MasterGuid = GuidMaster;
        }
        /// <summary>
        /// Serialises a CoE request in this order: command, a zero byte, index, subindex, a zero
        /// byte, total size and offset. For a write, the packet size follows, then that slice of
        /// byData; for any other command a single zero byte follows. CoeReader reads replies in the
        /// same field order.
        /// </summary>
        private void CoeWriter(IDataNodeWriter writer, IETCOnlineService etcService)
        {
            ETCCoERequestResponse coeservice = etcService.Service as ETCCoERequestResponse;
            if (coeservice != null && writer != null)
            {
                writer.Write((byte)coeservice.bySDOCommand);
                writer.Write((byte)0);
                writer.Write(coeservice.uiIndex);
                writer.Write(coeservice.bySubIndex);
                writer.Write((byte)0);
                writer.Write(coeservice.uiCompleteDataSize);
                writer.Write(coeservice.uiPacketOffset);
                if (coeservice.bySDOCommand == ETCCoERequestResponse.ETCCoESDOCommands.SDOWRITE)
                {
                    writer.Write(coeservice.byPacketSize);
                    if (coeservice.byPacketSize > 0)
                    {
                        byte[] abyData = new byte[coeservice.byPacketSize];
                        // Copies only the current segment; with 300 bytes total, the second call
                        // copies 45 bytes starting at offset 255.
                        Buffer.BlockCopy(coeservice.byData, (int)coeservice.uiPacketOffset, abyData, 0, coeservice.byPacketSize);
                        writer.Write(abyData);
                    }
                }
                else
                    writer.Write((byte)0);
            }
        }
        /// <summary>
        /// Parses one reply into the shared request object. It returns false after re-sending the
        /// request when more segments are due, so the transfer waits for the next reply. It returns
        /// true once the transfer is complete or has failed. Any read exception turns the result
        /// into an SDO error with size 0.
        /// </summary>
        private bool CoeReader(IServiceTagReader reader, IETCOnlineService etcService)
        {
            bool bFinished = true;
            ETCCoERequestResponse coeservice = etcService?.Service as ETCCoERequestResponse;
            if (coeservice == null)
                return false;
            try
            {
                ETCCoERequestResponse.ETCCoESDOCommands bySdoCommand = (ETCCoERequestResponse.ETCCoESDOCommands)reader.ReadByte();
                reader.ReadByte();
                coeservice.uiIndex = reader.ReadUShort();
                coeservice.bySubIndex = reader.ReadByte();
                reader.ReadByte();
                ushort uiCompleteDataSize = (ushort)reader.ReadUShort();
                ushort uiPacketOffset = reader.ReadUShort();
                byte byPacketSize = reader.ReadByte();
                byte[] byData = reader.ReadBytes();
                if (bySdoCommand == ETCCoERequestResponse.ETCCoESDOCommands.SDOREADRESPONSE)
                {
                    // Offset 0 starts a new transfer, so a buffer of the full size is allocated.
                    // Later segments fill it in place, and a segment that would overflow it is
                    // dropped.
                    if (uiPacketOffset == 0)
                        coeservice.byData = new byte[uiCompleteDataSize];
                    if (coeservice.byData.Length >= uiPacketOffset + byPacketSize)
                    {
                        Buffer.BlockCopy(byData, 0, coeservice.byData, uiPacketOffset, byPacketSize);
                    }
                    // Read continuation: with total 300 and a first segment of 255 at offset 0,
                    // 300 > 255, so the offset becomes 255 and the request goes out again. The
                    // next 45-byte segment reaches 300 and completes the read.
                    if (uiCompleteDataSize > uiPacketOffset + byPacketSize)
                    {
                        coeservice.uiPacketOffset += byPacketSize;
                        _services.SendAsyncService(etcService);
                        return false;
                    }
                }
                if (bySdoCommand == ETCCoERequestResponse.ETCCoESDOCommands.SDOWRITERESPONSE)
                {
                    // Write continuation: with total 300 and a first packet of 255, the offset
                    // becomes 255 and the rest, 45, becomes the next packet. After it, 255 + 45 =
                    // 300 is no longer below the total and the write is done; Math.Min caps each
                    // packet at 255.
                    if (coeservice.uiPacketOffset + coeservice.byPacketSize < coeservice.uiCompleteDataSize)
                    {
                        coeservice.uiPacketOffset += coeservice.byPacketSize;
                        ushort uiRest = (ushort)(coeservice.uiCompleteDataSize - coeservice.uiPacketOffset);
                        uiRest = Math.Min(uiRest, byte.MaxValue);
                        coeservice.byPacketSize = (byte)uiRest;
                        _services.SendAsyncService(etcService);
                        return false;
                    }
                }
                // An error reply's payload is copied so SdoErrorResponse can show its first four
                // bytes as the abort code.
                if (bySdoCommand == ETCCoERequestResponse.ETCCoESDOCommands.SDOERROR)
                {
                    coeservice.byData = new byte[uiCompleteDataSize];
                    if (coeservice.byData.Length >= uiPacketOffset + byPacketSize)
                    {
                        Buffer.BlockCopy(byData, 0, coeservice.byData, uiPacketOffset, byPacketSize);
                    }
                }
                // Only the final reply of a transfer reaches here, so CoEServiceFinished sees the
                // last command and the total size.
                coeservice.uiCompleteDataSize = uiCompleteDataSize;
                coeservice.bySDOCommand = bySdoCommand;
            }
            catch
            {
                coeservice.uiCompleteDataSize = 0;
                coeservice.bySDOCommand = ETCCoERequestResponse.ETCCoESDOCommands.SDOERROR;
            }
            return bFinished;
        }
        /// <summary>
        /// Runs once per finished SDO transfer. Errors are logged first, which also advances an
        /// enum chain. A read response either feeds the enum chain or is converted into the node's
        /// value, and an error marks a readable node with "---". Afterwards the node is redrawn and
        /// _currentNode is cleared so the read timer can send the next queued item.
        /// </summary>
        private void CoEServiceFinished(IAsyncResult result)
        {
            if (result == null)
                return;
            IETCOnlineService etcService = result.AsyncState as IETCOnlineService;
            ETCCoERequestResponse coeservice = etcService?.Service as ETCCoERequestResponse;

            if (coeservice != null)
            {
                SdoErrorResponse(coeservice);
                if (coeservice.bySDOCommand == ETCCoERequestResponse.ETCCoESDOCommands.SDOREADRESPONSE)
                {
                    // Enum replies return here without redrawing or clearing _currentNode;
                    // SdoEnumResponse has already sent the next enum read or refilled the tree.
                    if (SdoEnumResponse(coeservice))
                        return;
                    SetResultInNode(coeservice);
                }
                if (coeservice.bySDOCommand == ETCCoERequestResponse.ETCCoESDOCommands.SDOERROR)
                {
                    if (_currentNode != null)
                    {
                        if (!_currentNode.Node.WriteOnly)
                            _currentNode.Node.ItemData.sValue = "---";
                    }
                }
            }
            if (_currentNode != null)
            {
                _model.RaiseChanged(_currentNode.Node);
                _currentNode = null;
                // Column widths are fitted only once the queue has drained, not after every value.
                if (readWriteQueue.Count == 0)
                {
                    AdjustColumnWidths();
                }
            }
        }
        /// <summary>
        /// Converts the raw reply into a value of the node's declared IEC type by parsing the type
        /// name with the language model. It stores the compiled type, which _readTimer_Tick needs
        /// to convert edits back to raw bytes, and the value. Conversion failures are only traced
        /// and leave the old value.
        /// </summary>
        private void SetResultInNode(ETCCoERequestResponse coeservice)
        {
            if (_currentNode == null)
                return;
            try
            {
                string sDatatype = _currentNode.Node.ItemData.sDataType.ToUpperInvariant();
                if (!string.IsNullOrEmpty(sDatatype))
                {
                    // Bit types are read into a whole BYTE.
                    if (sDatatype.StartsWith("BIT"))
                        sDatatype = "BYTE";
                    var scanner = APEnvironment.LanguageModelMgr.CreateScanner(sDatatype, false, false, false, false);
                    ICompiledType iType = APEnvironment.LanguageModelMgr.CreateParser(scanner).ParseTypeDeclaration();
                    byte[] rawData = coeservice.byData;
                    if (iType != null)
                    {
                        if (iType.Class == TypeClass.T_STRING)
                        {
                            // A string gets a terminating zero if the slave sent none; e.g. 5 text
                            // bytes become 6.
                            if (rawData[rawData.Length - 1] != 0)
                            {
                                byte[] newBuffer = new byte[rawData.Length + 1];
                                rawData.CopyTo(newBuffer, 0);
                                rawData = newBuffer;
                            }
                        }
                        // Check against type...
                        int size = iType.Size(null);
                        // Raw data is fitted to the type size: a 2-byte reply for a 4-byte UDINT
                        // is zero-padded, and an 8-byte reply is cut to its first 4 bytes.
                        if (rawData.Length != size)
                        {
                            byte[] newBuffer = new byte[size];
                            size = Math.Min(rawData.Length, size);
                            Buffer.BlockCopy(rawData, 0, newBuffer, 0, size);
                            rawData = newBuffer;
                        }
                    }
                    object value = APEnvironment.LanguageModelMgr.ConvertRaw(rawData, iType, Guid.Empty, ByteOrder.LittleEndian);
                    _currentNode.Node.CompiledType = iType;
                    _currentNode.Node.CurrentValue = value;
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.Message);
            }
        }
        /// <summary>
        /// Handles replies for indexes 0x0800–0x0FFF, which are read to collect enumeration texts,
        /// and returns true so the caller does not treat them as node values. Subindex 0 yields the
        /// number of entries and queues a read of each. Every other subindex yields a 4-byte value
        /// followed by ASCII text, which is added to the enum table of each online item whose data
        /// type equals this index.
        /// </summary>
        private bool SdoEnumResponse(ETCCoERequestResponse coeservice)
        {
            if (coeservice.uiIndex >= 0x0800 && coeservice.uiIndex <= 0x0FFF)
            {
                // Removes the request just answered, element 0 of the chain.
                _liEnumsRead.RemoveAt(0);
                if (coeservice.bySubIndex == 0)
                {
                    if (coeservice.byData.Length > 0)
                    {
                        byte byItems = coeservice.byData[0];
                        // E.g. index 0x0801 with 3 entries queues keys 0x080101, 0x080102 and
                        // 0x080103, skipping any key already queued.
                        for (int i = 1; i <= byItems; i++)
                        {
                            uint uiIndex = coeservice.uiIndex;
                            uiIndex <<= 8;
                            uiIndex += (uint)i;
                            if (!_liEnumsRead.Contains(uiIndex))
                                _liEnumsRead.Add(uiIndex);
                        }
                    }
                }
                if (coeservice.bySubIndex > 0)
                {
                    // More than 4 bytes are required so that at least one text byte follows the
                    // value.
                    if (coeservice.byData.Length > 4)
                    {
                        int iValue = BitConverter.ToInt32(coeservice.byData, 0);
                        string sText = System.Text.Encoding.ASCII.GetString(coeservice.byData, 4, coeservice.byData.Length - 4);
                        foreach (SDOITEM sdoitem in _sdoOnline.Values.SelectMany(sdoList => sdoList.Cast<SDOITEM>()).Where(b => b.wDataType == coeservice.uiIndex).Select(b => b))
                        {
                            sdoitem.htEnumTexts.Add(iValue, sText);
                        }
                    }
                }
                // When the chain is empty, the online dictionary is complete: the tree is filled
                // from it and the progress operation is closed.
                if (_liEnumsRead.Count > 0)
                {
                    ulong uiKey = _liEnumsRead[0];
                    ReadOnlineValue((ushort)(uiKey >> 8), (byte)(uiKey & 0x00FF));
                }
                else
                {
                    FillNodes(true);
                    FinishCallBack();
                }
                return true;
            }
            return false;
        }
        /// <summary>
        /// On an SDO error, posts a warning with index, subindex and abort code in hex and shows
        /// "---" for a readable node. For an enum index it also advances the enum chain as a
        /// successful reply would, so one failing enum entry does not stop the dictionary read.
        /// </summary>
        private void SdoErrorResponse(ETCCoERequestResponse coeservice)
        {
            if (coeservice.bySDOCommand == ETCCoERequestResponse.ETCCoESDOCommands.SDOERROR)
            {
                // "---" is used when fewer than four payload bytes are available.
                string sAbortCode = (coeservice.byData != null && coeservice.byData.Length >= 4) ? BitConverter.ToUInt32(coeservice.byData, 0).ToString("X") : "---";
                string sMessage = string.Format(Strings.ErrorSdoService, coeservice.uiIndex.ToString("X"), coeservice.bySubIndex.ToString("X"), sAbortCode);
                IDeviceObject slaveDevice = ConnectorEditorFrame.GetAssociatedDeviceObject(false);
                EtherCATMessage emsg = new EtherCATMessage(sMessage, Severity.Warning, slaveDevice.MetaObject.ObjectGuid, 0);
                APEnvironment.MessageStorage.AddMessage(EtherCATMessageCategory.Instance, emsg);
                if (_currentNode != null)
                {
                    if (!_currentNode.Node.WriteOnly)
                        _currentNode.Node.CurrentValue = "---";
                }
                if (coeservice.uiIndex >= 0x0800 && coeservice.uiIndex <= 0x0FFF)
                {
                    _liEnumsRead.RemoveAt(0);
                    if (_liEnumsRead.Count > 0)
                    {
                        ulong uiKey = _liEnumsRead[0];
                        ReadOnlineValue((ushort)(uiKey >> 8), (byte)(uiKey & 0x00FF));
                    }
                    else
                    {
                        FillNodes(true);
                        FinishCallBack();
                    }
                }
            }
        }
        /// <summary>
        /// Reuses coeCommand for a read from offset 0; CoeReader continues segmented replies and
        /// CoEServiceFinished handles the result.
        /// </summary>
        private void ReadOnlineValue(ushort uiIndex, byte bySubIndex)
        {
            if (_services == null)
                PrepareNodes();
            coeCommand.bySDOCommand = ETCCoERequestResponse.ETCCoESDOCommands.SDOREAD;
            coeCommand.uiIndex = uiIndex;
            coeCommand.bySubIndex = bySubIndex;
            coeCommand.uiPacketOffset = 0;
            _services.SendETCService(ETCOnlineServiceType.CoE, coeCommand, new EtcWriterCallback(CoeWriter), new EtcReaderCallback(CoeReader), CoEServiceFinished);
        }
        private void WriteOnlineValue(ushort uiIndex, byte bySubIndex, byte[] byData)
        {
            if (_services == null)
                PrepareNodes();
            coeCommand.bySDOCommand = ETCCoERequestResponse.ETCCoESDOCommands.SDOWRITE;
            coeCommand.uiIndex = uiIndex;
            coeCommand.bySubIndex = bySubIndex;
            // The total size is cast to 16 bits, and the first packet is at most 255 bytes; the
            // remaining packets follow through CoeReader's write continuation.
            coeCommand.uiCompleteDataSize = (ushort)byData.Length;
            coeCommand.byPacketSize = byData.Length > byte.MaxValue ? byte.MaxValue : (byte)byData.Length;
            coeCommand.uiPacketOffset = 0;
            coeCommand.byData = byData;
            _services.SendETCService(ETCOnlineServiceType.CoE, coeCommand, CoeWriter, CoeReader, CoEServiceFinished);
        }
        /// <summary>
        /// Starts the watchdog when a mailbox request is sent; MailboxServiceFinished stops it on
        /// each reply, so the 10 second limit applies per round trip.
        /// </summary>
        private void MailboxWriter(IDataNodeWriter writer, IETCOnlineService etcService)
        {
            _watchdog.Start();
            OnlineServiceHelper.MailboxWriter(writer, etcService);
        }
        private bool MailboxReader(IServiceTagReader reader, IETCOnlineService etcService)
        {
            return OnlineServiceHelper.MailboxReader(reader, etcService);
        }
        /// <summary>
        /// _cb is cleared before Finish is called, so a reentrant call finds no callback.
        /// </summary>
        private void FinishCallBack()
        {
            if (_cb != null)
            {
                IProgressCallback cb = _cb;
                _cb = null;
                cb.Finish();
            }
        }
        /// <summary>
        /// Handles every SDO-information mailbox reply. A pending user abort, or a reply whose
        /// mailbox type is 0xFF, ends the walk through Timeout. Otherwise AbortCode and DoSdoInfo
        /// may each send the next request or set bFinished. Only when the walk is finished are the
        /// descriptions turned into SDOITEMs; then enum texts are read, or the tree is filled
        /// directly if no enum type was queued.
        /// </summary>
        private void MailboxServiceFinished(IAsyncResult result)
        {
            if (_cb != null)
            {
                if (_cb.Aborting)
                {
                    Timeout();
                    return;
                }
            }
            _watchdog.Stop();
            IETCOnlineService etcService = result.AsyncState as IETCOnlineService;
            if (etcService == null)
                return;
            ETCMailboxRequestResponse mailboxservice = etcService.Service as ETCMailboxRequestResponse;
            if (mailboxservice.byMailboxType == 0xFF)
            {
                Timeout();
                return;
            }
            // The CoE header is parsed from offset 0, the SDO-information header from offset 2,
            // and the handlers read their data from offset 6.
            ETCStructCanOpenHeader canheader = new ETCStructCanOpenHeader(mailboxservice.abyData, 0);
            bool bFinished = false;
            AbortCode(mailboxservice, canheader, ref bFinished);
            DoSdoInfo(mailboxservice, canheader, ref bFinished);
            if (bFinished)
            {
                PrepareSdoItem();

                if (_liEnumsRead.Count > 0)
                {
                    ulong uiKey = _liEnumsRead[0];
                    ReadOnlineValue((ushort)(uiKey >> 8), (byte)(uiKey & 0x00FF));
                }
                else
                {
                    FillNodes(true);
                    FinishCallBack();
                }
            }
        }
        /// <summary>
        /// Only replies whose CoE header service is 0x80 are decoded here. While the slave flags
        /// further fragments, payloads collect in _responseData and an empty read-only mailbox
        /// request fetches the next fragment. The last fragment is appended, and the merged buffer
        /// replaces abyData before decoding.
        /// </summary>
        private void DoSdoInfo(ETCMailboxRequestResponse mailboxservice, ETCStructCanOpenHeader canheader, ref bool bFinished)
        {
            if (canheader.Service != 0x80)
                return;          
            ETCStructCanSdoInfoHeader sdoInfo = new ETCStructCanSdoInfoHeader(mailboxservice.abyData, 2);
            if (sdoInfo.FragmentsFollow)
            {
                if (_responseData == null)
                {
                    _responseData = new byte[mailboxservice.abyData.Length];
                    mailboxservice.abyData.CopyTo(_responseData, 0);
                }
                else
                {
                    // Fragments after the first contribute only their bytes past offset 6; e.g.
                    // 100 bytes followed by 50 bytes give 100 + 44 = 144.
                    byte[] tempData = new byte[_responseData.Length + mailboxservice.abyData.Length - 6];
                    Buffer.BlockCopy(_responseData, 0, tempData, 0, _responseData.Length);
                    Buffer.BlockCopy(mailboxservice.abyData, 6, tempData, _responseData.Length, mailboxservice.abyData.Length - 6);
                    _responseData = tempData;
                }
                var resp = new ETCMailboxRequestResponse
                {
                    byMailboxType = mailboxservice.byMailboxType,
                    xReadOnlyMailbox = true,
                    uiPacketSize = 0,
                    abyData = new byte[0]
                };
                // Returns without decoding; bFinished stays false, so the walk waits for the next
                // fragment.
                _services.SendETCService(ETCOnlineServiceType.Mailbox, resp, MailboxWriter, MailboxReader, MailboxServiceFinished);
                return;
            }
            if(_responseData != null)
            {
                try
                {
                    byte[] tempData = new byte[_responseData.Length + mailboxservice.abyData.Length - 6];
                    Buffer.BlockCopy(_responseData, 0, tempData, 0, _responseData.Length);
                    Buffer.BlockCopy(mailboxservice.abyData, 6, tempData, _responseData.Length, mailboxservice.abyData.Length - 6);
                    mailboxservice.abyData = tempData;
                    _responseData = null;
                }
                catch (Exception ex)
                {
                    Trace.TraceError(ex.Message);
                }
            }
            DoSdoInfoResult(mailboxservice, ref bFinished, sdoInfo);
        }

        /// <summary>
        /// Dispatches on the reply opcode and sends the next request of the walk. The object-count
        /// list leads to a request for all objects, the full list to the first object description,
        /// a description to its subindex-0 entry, and an entry reply to the next subindex or
        /// object.
        /// </summary>
        private void DoSdoInfoResult(ETCMailboxRequestResponse mailboxservice, ref bool bFinished, ETCStructCanSdoInfoHeader sdoInfo)
        {
            switch (sdoInfo.OpCode)
            {
                case ETC_SDO_INFO_REQUESTRESPONSE.SDO_INFO_GET_ERROR_REQUEST:
                    SdoInfoErrorRequest(ref bFinished);
                    break;
                case ETC_SDO_INFO_REQUESTRESPONSE.SDO_INFO_GET_OD_LIST_RESPONSE:
                    // The index list counts 16-bit entries after the 6 header bytes and 2 further
                    // bytes; a 20-byte payload holds (20 - 6 - 2) / 2 = 6 indexes.
                    var sodList = new ETCStructCanSdoInfoODList(mailboxservice.abyData, 6, (mailboxservice.abyData.Length - 6 - 2) / 2);
                    switch (sodList.ListType)
                    {
                        case ETC_SDO_INFO_LIST_TYPE.GetNumberOfObjects:
                            GetOnlineDictionary(ETC_SDO_INFO_LIST_TYPE.AllObjects);
                            break;
                        case ETC_SDO_INFO_LIST_TYPE.AllObjects:
                            _AllObjects = sodList;
                            // Progress restarts with one step per object.
                            if (_cb != null)
                                _cb.NextTask(Strings.ReadDictionary, _AllObjects.IndexList.Count);
                            if (sodList.IndexList.Count > 0)
                                GetOnlineDescription(sodList.IndexList[0]);
                            break;
                    }
                    break;
                case ETC_SDO_INFO_REQUESTRESPONSE.SDO_INFO_GET_OBJECT_DESCRIPTION_RESPONSE:
                    ETCStructCanSdoInfoObjectDescription sodDescr = new ETCStructCanSdoInfoObjectDescription(mailboxservice.abyData, 6);
                    LList<ETCStructCanSdoInfoEntryDescription> liEntryDesc = new LList<ETCStructCanSdoInfoEntryDescription>();
                    _currentDescription = sodDescr;
                    // A description is added as soon as it arrives, so _dictDescriptions.Count
                    // becomes the position of the next object to request.
                    _dictDescriptions.Add(_currentDescription, liEntryDesc);
                    GetOnlineEntry(sodDescr.Index, 0, 0);
                    if (_cb != null)
                        _cb.TaskProgress();
                    break;
                case ETC_SDO_INFO_REQUESTRESPONSE.SDO_INFO_GET_ENTRY_DESCRIPTION_RESPONSE:
                    SdoInfoDescriptionResponse(mailboxservice, ref bFinished);
                    break;
            }
        }

        /// <summary>
        /// Records the entry, then asks for the next subindex up to MaxSubIndex. After the last
        /// subindex it requests the next object in _AllObjects, or sets bFinished when every object
        /// is described. E.g. with MaxSubIndex 2, entries 0, 1 and 2 are read, then the next
        /// object.
        /// </summary>
        private void SdoInfoDescriptionResponse(ETCMailboxRequestResponse mailboxservice, ref bool bFinished)
        {
            ETCStructCanSdoInfoEntryDescription sodEntryDescr = new ETCStructCanSdoInfoEntryDescription(mailboxservice.abyData, 6);
            if (_currentDescription == null)
                return;
            _dictDescriptions[_currentDescription].Add(sodEntryDescr);
            if (sodEntryDescr.SubIndex < _currentDescription.MaxSubIndex)
            {
                _currentDescription.CurrentSubIndex = (byte)(sodEntryDescr.SubIndex + 1);
                GetOnlineEntry(_currentDescription.Index, _currentDescription.CurrentSubIndex, 0);
            }
            else
            {
                if (_dictDescriptions.Count < _AllObjects.IndexList.Count)
                    GetOnlineDescription(_AllObjects.IndexList[_dictDescriptions.Count]);
                else
                    bFinished = true;
            }
        }

        /// <summary>
        /// On an error reply the failing subindex is skipped. After the last subindex, the list
        /// element at position _dictDescriptions.Count is removed and the element that moves into
        /// that position is requested.
        /// </summary>
        private void SdoInfoErrorRequest(ref bool bFinished)
        {
            if (_currentDescription.CurrentSubIndex < _currentDescription.MaxSubIndex)
            {
                _currentDescription.CurrentSubIndex = (byte)(_currentDescription.CurrentSubIndex + 1);
                GetOnlineEntry(_currentDescription.Index, _currentDescription.CurrentSubIndex, 0);
            }
            else
            {
                if (_dictDescriptions.Count < _AllObjects.IndexList.Count - 1)
                {
                    _AllObjects.IndexList.RemoveAt(_dictDescriptions.Count);
                    GetOnlineDescription(_AllObjects.IndexList[_dictDescriptions.Count]);
                }
                else
                    bFinished = true;
            }
        }

        /// <summary>
        /// Turns every collected description into SDOITEMs, appending to the list for that object
        /// index in _sdoOnline and creating the list when it is absent.
        /// </summary>
        private void PrepareSdoItem()
        {
            foreach (var item in _dictDescriptions)
            {
                LList<SDOITEM> sdoitems;
                if (!_sdoOnline.TryGetValue(item.Key.Index, out sdoitems))
                {
                    sdoitems = new LList<SDOITEM>();
                    _sdoOnline.Add(item.Key.Index, sdoitems);
                }
                foreach (var subitem in item.Value)
                {
                    PrepareSdoItem(item.Key.Name, sdoitems, subitem);
                }
            }
        }

        /// <summary>
        /// Builds one SDOITEM for an entry. The access value is masked with 47 (bits 0–3 and 5);
        /// bits 0–2 count as readable and bits 3 or 5 as writeable, giving RW, RO or WO. Entries
        /// with none of these bits, data type 0 or bit length 0 are skipped. A named entry with a
        /// nonzero subindex uses its own name; otherwise the object name is used.
        /// </summary>
        private void PrepareSdoItem(string stName, LList<SDOITEM> sdoitems, ETCStructCanSdoInfoEntryDescription subitem)
        {
            int iObjectAccess = subitem.ObjectAccess & 47;
            bool bIsReadable = ((iObjectAccess & 7) != 0);
            bool bIsWriteable = ((iObjectAccess & 40) != 0);
            if (!bIsWriteable && !bIsReadable)
                return;
            if (subitem.DataType == 0 || subitem.BitLength == 0)
                return;
            string sFlags;
            if (bIsReadable & bIsWriteable)
            {
                sFlags = "RW";
            }
            else if (bIsReadable)
            {
                sFlags = "RO";
            }
            else
            {
                sFlags = "WO"; //Do not know if such objects exists, but anyway...
            }
            // An unknown type name falls back to a size-based unsigned type, which may also queue
            // an enum read.
            string stDataType = OnlineServiceHelper.GetDatatype(subitem);
            if (string.IsNullOrEmpty(stDataType))
            {
                stDataType = GetDefaultDataType(subitem);
            }
            SDOITEM sdoitem = new SDOITEM();
            if (!string.IsNullOrEmpty(subitem.Name) && subitem.SubIndex > 0)
            {
                sdoitem.sName = subitem.Name;
            }
            else
            {
                sdoitem.sName = stName;
            }
            sdoitem.uiIndex = subitem.Index;
            sdoitem.sDataType = stDataType;
            sdoitem.sFlags = sFlags;
            sdoitem.usSubIndex = subitem.SubIndex;
            sdoitem.wDataType = subitem.DataType;
            sdoitems.Add(sdoitem);
        }

        /// <summary>
        /// Handles replies with service 0x20 and 0x80 in byte 2. If the code at offset 6 equals
        /// 0x06090011, the subindex is skipped or the walk moves to the next object, as after an
        /// entry reply. Any other code ends the walk with the descriptions gathered so far.
        /// </summary>
        private void AbortCode(ETCMailboxRequestResponse mailboxservice, ETCStructCanOpenHeader canheader, ref bool bFinished)
        {
            if (canheader.Service == 0x20 && mailboxservice.abyData[2] == 0x80)
            {
                if (BitConverter.ToUInt32(mailboxservice.abyData, 6) == 0x06090011)
                {
                    if (_currentDescription.CurrentSubIndex < _currentDescription.MaxSubIndex)
                    {
                        _currentDescription.CurrentSubIndex = (byte)(_currentDescription.CurrentSubIndex + 1);
                        GetOnlineEntry(_currentDescription.Index, _currentDescription.CurrentSubIndex, 0);
                    }
                    else
                    {
                        if (_dictDescriptions.Count < _AllObjects.IndexList.Count)
                        {
                            GetOnlineDescription(_AllObjects.IndexList[_dictDescriptions.Count]);
                        }
                        else
                            bFinished = true;
                    }
                }
                else
                    bFinished = true;
            }
        }

        /// <summary>
        /// When no type name is known, the bit length picks an unsigned type: up to 8 gives USINT,
        /// up to 16 UINT, up to 32 UDINT, and anything longer ULINT. Enum data types also queue a
        /// read of their subindex 0.
        /// </summary>
        private string GetDefaultDataType(ETCStructCanSdoInfoEntryDescription subitem)
        {
            // E.g. data type 0x0801 queues key 0x080100; a key already in the list is not added
            // again.
            string sDataType;
            if (subitem.DataType >= 0x0800 && subitem.DataType <= 0x0FFF)
            {
                uint uiKey = (uint)subitem.DataType;
                uiKey <<= 8;
                if (!_liEnumsRead.Contains(uiKey))
                    _liEnumsRead.Add(uiKey);
            }
            // E.g. 12 bits give UINT and 33 bits give ULINT.
            if (subitem.BitLength <= 8)
                sDataType = "USINT";
            else if (subitem.BitLength <= 16)
                sDataType = "UINT";
            else if (subitem.BitLength <= 32)
                sDataType = "UDINT";
            else
                sDataType = "ULINT";
            return sDataType;
        }

        /// <summary>
        /// Starts the online walk. It opens an abortable progress operation if none is running,
        /// forgets earlier descriptions and sends a mailbox-type-3 request: a CoE header (0, 0x80),
        /// an OD-list request header and the given list type.
        /// </summary>
        private void GetOnlineDictionary(ETC_SDO_INFO_LIST_TYPE odType)
        {
            if (_services == null)
                PrepareNodes();
            if (_cb == null)
            {
                _cb = APEnvironment.Engine.StartLengthyOperation();
                _cb.Abortable = true;
                _cb.NextTask(Strings.ReadDictionary, 2);
            }
            _dictDescriptions.Clear();
            _AllObjects = null;
            ETCMailboxRequestResponse mailboxCommand = new ETCMailboxRequestResponse
            {
                byMailboxType = 3,
                xReadOnlyMailbox = false
            };
            LList<byte> liData = new LList<byte>();
            ETCStructCanOpenHeader canheader = new ETCStructCanOpenHeader(0, 0x80);
            liData.AddRange(canheader.ToByteList);
            ETCStructCanSdoInfoHeader sdoheader = new ETCStructCanSdoInfoHeader(ETC_SDO_INFO_REQUESTRESPONSE.SDO_INFO_GET_OD_LIST_REQUEST, 0);
            liData.AddRange(sdoheader.ToByteList);
            ETCStructCanSdoInfoODList sdolist = new ETCStructCanSdoInfoODList(odType);
            liData.AddRange(sdolist.ToByteList);
            // uiPacketSize is set to the length of the assembled payload.
            mailboxCommand.uiPacketSize = (ushort)liData.Count;
            byte[] aby = new byte[liData.Count];
            liData.CopyTo(aby);
            mailboxCommand.abyData = aby;
            _services.SendETCService(ETCOnlineServiceType.Mailbox, mailboxCommand, MailboxWriter, MailboxReader, MailboxServiceFinished);
        }
        /// <summary>
        /// Requests one object's description; the reply is handled as
        /// SDO_INFO_GET_OBJECT_DESCRIPTION_RESPONSE in DoSdoInfoResult.
        /// </summary>
        private void GetOnlineDescription(ushort wIndex)
        {
            if (_services == null)
                PrepareNodes();
            ETCMailboxRequestResponse mailboxCommand = new ETCMailboxRequestResponse
            {
                byMailboxType = 3,
                xReadOnlyMailbox = false
            };
            LList<byte> liData = new LList<byte>();
            ETCStructCanOpenHeader canheader = new ETCStructCanOpenHeader(0, 0x80);
            liData.AddRange(canheader.ToByteList);
            ETCStructCanSdoInfoHeader sdoheader = new ETCStructCanSdoInfoHeader(ETC_SDO_INFO_REQUESTRESPONSE.SDO_INFO_GET_OBJECT_DESCRIPTION_REQUEST, 0);
            liData.AddRange(sdoheader.ToByteList);
            ETCStructCanSdoInfoObjectDescription sodDescr = new ETCStructCanSdoInfoObjectDescription(wIndex);
            liData.AddRange(sodDescr.ToByteList);
            mailboxCommand.uiPacketSize = (ushort)liData.Count;
            byte[] aby = new byte[liData.Count];
            liData.CopyTo(aby);
            mailboxCommand.abyData = aby;
            _services.SendETCService(ETCOnlineServiceType.Mailbox, mailboxCommand, MailboxWriter, MailboxReader, MailboxServiceFinished);
        }
        /// <summary>
        /// Entry requests are built and sent by OnlineServiceHelper; every caller here passes
        /// byValueInfo 0.
        /// </summary>
        private void GetOnlineEntry(ushort wIndex, byte bySubIndex, byte byValueInfo)
        {
            if (_services == null)
                PrepareNodes();
 
            OnlineServiceHelper.GetOnlineEntry(_services, wIndex, bySubIndex, byValueInfo, MailboxServiceFinished);
        }
  
        /// <summary>
        /// Ends a dictionary read running under _cb. It stops the watchdog, posts an error unless
        /// the user aborted, closes the progress operation and drops the in-flight node. It then
        /// switches back to offline, whose CheckedChanged handler refills the tree from the
        /// description. Without _cb it does nothing.
        /// </summary>
        private void Timeout()
        {
            if (_cb != null)
            {
                _watchdog.Stop();
                if (_cb.Aborting == false)
                {
                    IDeviceObject slaveDevice = ConnectorEditorFrame.GetAssociatedDeviceObject(false);
                    EtherCATMessage emsg = new EtherCATMessage(Strings.ErrorECATFoE_201, Severity.Error, slaveDevice.MetaObject.ObjectGuid, 0);
                    APEnvironment.MessageStorage.AddMessage(EtherCATMessageCategory.Instance, emsg);
                }
                FinishCallBack();
                _currentNode = null;
                _rbOffline.Checked = true;
            }
        }
        private void _watchdog_Tick(object sender, EventArgs e)
        {
            Timeout();
        }
        /// <summary>
        /// Every 10 ms, sends at most one queued request, and only while no request is in flight
        /// and the online application is in the run state. A pending user abort is handled first
        /// through Timeout.
        /// </summary>
        private void _readTimer_Tick(object sender, EventArgs e)
        {
            if (_bRecursion)
                return;
            try
            {
                _bRecursion = true;
                if (_cb != null)
                {
                    if (_cb.Aborting)
                    {
                        Timeout();
                        return;
                    }
                }
                if (readWriteQueue.Count == 0)
                    return;
                if (_currentNode != null)
                    return;
                bool bOnline = false;
                Guid appID = Guid.Empty;
                if (Editor != null)
                {
                    appID = Editor.OnlineState.OnlineApplication;
                }
                if (appID != Guid.Empty)
                    bOnline = APEnvironment.OnlineMgr.GetApplication(appID).ApplicationState == ApplicationState.run;
                if (bOnline == false)
                    return;
                StackSdoObject item = readWriteQueue.Dequeue();
                if (item == null)
                    return;
                _currentNode = item;
                // A read uses the node's index and subindex; a write first converts WriteValue to
                // little-endian raw bytes using the type stored by SetResultInNode.
                if (!item.Write)
                {
                    ReadOnlineValue((ushort)item.Node.ItemData.uiIndex, (byte)item.Node.ItemData.usSubIndex);
                }
                else
                {
                    try
                    {
                        byte[] converted = APEnvironment.LanguageModelMgr.ConvertToRaw(item.Node.WriteValue, item.Node.CompiledType, Guid.Empty, ByteOrder.LittleEndian);
                        WriteOnlineValue((ushort)item.Node.ItemData.uiIndex, (byte)item.Node.ItemData.usSubIndex, converted);
                    }
                    catch
                    {
                        // A failed conversion drops the write, so _currentNode is free and the
                        // queue keeps moving.
                        _currentNode = null;
                    }
                }

            }
            finally
            {
                // With auto update on, once the queue is empty and nothing is in flight, all
                // visible readable rows are queued again, which keeps polling continuously.
                if (readWriteQueue.Count == 0)
                {
                    if (_currentNode == null)
                    {
                        if (_ckbAutoUpdate.Checked)
                        {
                            CollectMissingOnlineValues(true);
                        }
                    }
                }
                _bRecursion = false;
            }
        }
        /// <summary>
        /// Queues a read for each displayed row that has no value yet, or for every displayed row
        /// when bRefresh is set. Write-only rows and nodes already in the queue are skipped. Does
        /// nothing unless the online application is running.
        /// </summary>
        internal void CollectMissingOnlineValues(bool bRefresh)
        {
            bool bOnline = false;
            Guid appID = Guid.Empty;
            if (Editor != null)
            {
                appID = Editor.OnlineState.OnlineApplication;
            }
            if (appID != Guid.Empty)
                bOnline = APEnvironment.OnlineMgr.GetApplication(appID).ApplicationState == ApplicationState.run;
            if (bOnline == false)
                return;
            // Walks visible rows from TopNode until a row is not displayed, so only on-screen rows
            // are read; scrolling, resizing and expanding call this again for newly shown rows.
            for (TreeTableViewNode viewNode = _parametersTree.TopNode; viewNode != null && viewNode.Displayed; viewNode = viewNode.NextVisibleNode)
            {
                SDOSelectNode sdoNode = _parametersTree.GetModelNode(viewNode) as SDOSelectNode;
                if (sdoNode != null)
                {
                    if ((sdoNode.CurrentValue == null) || bRefresh)
                    {
                        if (sdoNode.ItemData.sFlags.ToLowerInvariant() != "wo") //Not write only => it must be readable...
                        {
                            //Check if node collected already
                            StackSdoObject exists = readWriteQueue.ToLList().Find((StackSdoObject x) => (x.Node == sdoNode));
                            if (exists == null)
                            {
                                //Not already in queue, so add it...
                                readWriteQueue.Enqueue(new StackSdoObject(sdoNode, false));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Expanding shows new child rows, which are then queued if they have no value.
        /// </summary>
        private void _parametersTree_AfterExpand(object sender, TreeTableViewEventArgs e)
        {
            CollectMissingOnlineValues(false);
        }

        private void _parametersTree_Scroll(object sender, EventArgs e)
        {
            CollectMissingOnlineValues(false);
        }

        /// <summary>
        /// A manual read refreshes every visible readable row, not only the empty ones.
        /// </summary>
        private void btnRead_Click(object sender, EventArgs e)
        {
            CollectMissingOnlineValues(true);
        }

        /// <summary>
        /// Turning auto update on starts the polling with a full refresh; the timer keeps it going
        /// afterwards.
        /// </summary>
        private void _ckbAutoUpdate_CheckedChanged(object sender, EventArgs e)
        {
            if (_ckbAutoUpdate.Checked)
                CollectMissingOnlineValues(true);
        }

        /// <summary>
        /// _rbOnline is unchecked at this point, so this always shows the description's dictionary.
        /// </summary>
        private void _rbOffline_CheckedChanged(object sender, EventArgs e)
        {
            if (_rbOffline.Checked)
                FillNodes(_rbOnline.Checked);
        }

        /// <summary>
        /// The online dictionary is read from the slave only once; later switches reuse _sdoOnline.
        /// </summary>
        private void _rbOnline_CheckedChanged(object sender, EventArgs e)
        {
            if (_rbOnline.Checked)
            {
                if (_sdoOnline.Count == 0)
                    GetOnlineDictionary(ETC_SDO_INFO_LIST_TYPE.GetNumberOfObjects);
                else
                    FillNodes(_rbOnline.Checked);
            }          
        }
        /// <summary>
        /// An accepted edit queues a write followed by a read-back, except for write-only nodes, so
        /// the tree then shows the value read back from the slave.
        /// </summary>
        private void _parametersTree_AfterEditAccepted(object sender, TreeTableViewEditEventArgs e)
        {
            SDOSelectNode selectedNode = _parametersTree.GetModelNode(e.Node) as SDOSelectNode;
            if (selectedNode != null)
            {
                try
                {
                    readWriteQueue.Enqueue(new StackSdoObject(selectedNode, true));
                    if (!selectedNode.WriteOnly)
                    {
                        readWriteQueue.Enqueue(new StackSdoObject(selectedNode, false));
                    }
                }
                catch (Exception ex)
                {
                    Trace.TraceError(ex.Message);
                }
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// SizeChanged is wired to the scroll handler as well, so resizing queues the rows that
        /// become visible.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EtherCATCoEOnline));
            this._parametersTree = new TreeTableView();
            this.btnRead = new Button();
            this._ckbAutoUpdate = new CheckBox();
            this._rbOffline = new RadioButton();
            this._rbOnline = new RadioButton();
            this.SuspendLayout();
            // 
            // _parametersTree
            // 
            this._parametersTree.AllowColumnReorder = false;
            resources.ApplyResources(this._parametersTree, "_parametersTree");
            this._parametersTree.AutoRestoreSelection = false;
            this._parametersTree.BackColor = System.Drawing.SystemColors.Window;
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
            this._parametersTree.ShowLines = true;
            this._parametersTree.ShowPlusMinus = true;
            this._parametersTree.ShowRootLines = true;
            this._parametersTree.ToggleOnDblClk = false;
            this._parametersTree.AfterEditAccepted += new TreeTableViewEditEventHandler(this._parametersTree_AfterEditAccepted);
            this._parametersTree.AfterExpand += new TreeTableViewEventHandler(this._parametersTree_AfterExpand);
            this._parametersTree.Scroll += new EventHandler(this._parametersTree_Scroll);
            this._parametersTree.SizeChanged += new EventHandler(this._parametersTree_Scroll);
            // 
            // btnRead
            // 
            this.btnRead.BackColor = System.Drawing.Color.FromArgb(128, 255, 255, 255);
            this.btnRead.FlatAppearance.BorderColor = System.Drawing.SystemColors.ControlDark;
            this.btnRead.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(120, 185, 255);
            this.btnRead.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(120, 185, 255);
            resources.ApplyResources(this.btnRead, "btnRead");
            this.btnRead.Name = "btnRead";
            this.btnRead.UseVisualStyleBackColor = false;
            this.btnRead.Click += new EventHandler(this.btnRead_Click);
            // 
            // _ckbAutoUpdate
            // 
            resources.ApplyResources(this._ckbAutoUpdate, "_ckbAutoUpdate");
            this._ckbAutoUpdate.Name = "_ckbAutoUpdate";
            this._ckbAutoUpdate.UseVisualStyleBackColor = true;
            this._ckbAutoUpdate.CheckedChanged += new EventHandler(this._ckbAutoUpdate_CheckedChanged);
            // 
            // _rbOffline
            // 
            resources.ApplyResources(this._rbOffline, "_rbOffline");
            this._rbOffline.Checked = true;
            this._rbOffline.Name = "_rbOffline";
            this._rbOffline.TabStop = true;
            this._rbOffline.UseVisualStyleBackColor = true;
            this._rbOffline.CheckedChanged += new EventHandler(this._rbOffline_CheckedChanged);
            // 
            // _rbOnline
            // 
            resources.ApplyResources(this._rbOnline, "_rbOnline");
            this._rbOnline.Name = "_rbOnline";
            this._rbOnline.UseVisualStyleBackColor = true;
            this._rbOnline.CheckedChanged += new EventHandler(this._rbOnline_CheckedChanged);
            // 
            // EtherCATCoEOnline
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this._rbOnline);
            this.Controls.Add(this._rbOffline);
            this.Controls.Add(this._ckbAutoUpdate);
            this.Controls.Add(this.btnRead);
            this.Controls.Add(this._parametersTree);
            this.Name = "EtherCATCoEOnline";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
