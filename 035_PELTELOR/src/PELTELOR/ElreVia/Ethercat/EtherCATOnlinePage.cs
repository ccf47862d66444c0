/*
 * Shows the online view of one EtherCAT slave inside a connector editor. The view has
 * state-machine buttons, FoE firmware transfer, EEPROM read and write, and a port status readout
 * that is polled once a second. UpdateView runs when the page is unhidden, or on the next paint
 * after a parameter change. It rebuilds the watches on the slave's current and requested state
 * variables, then calls EnableGroups, which enables the groups only while the online application
 * is Running and starts or stops the status timer through DoDLLStatus. Every transfer calls
 * APEnvironment.EthercatService with ProgressTimerCallback, is bracketed by OnOffButtons, and
 * posts any returned error text to the message storage. Online-manager events, hooked in
 * OnHandleCreated and unhooked in OnHandleDestroyed, rebuild the watches or re-run EnableGroups.
 */
using System.Runtime.InteropServices;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditorEthercat;
namespace PELTELOR.ElreVia.Ethercat
{
    using System;
    using System.Diagnostics;
    using System.Windows.Forms;
    using System.Collections.Generic;

    [AssociatedOnlineHelpTopic("core_EtherCAT_Configuration_Editor.chm::/_ecat_edt_slave_online.htm")]
    [AssociatedOnlineHelpTopic("core_EtherCAT_Configuration_Editor.chm::/Ethercat_Online.htm")]    
    public partial class EtherCATOnlinePage : UserControl, IEditorPage, IEditorPageAppearance2
    {
        /// <summary>
        /// Owning editor. It supplies the master connector, the host object, the online state and
        /// the device-description helper that gives the port count, FoE support, EEPROM size and
        /// config data.
        /// </summary>
        internal EthercatSlaveConnectorEditor Editor { get; set; }
        /// <summary>
        /// Variable names appended to the slave instance path. Index 0 is empty and is never
        /// watched, because the loops in PrepareWatchParameter and OnOvrChanged start at 1. Index 1
        /// feeds _tbCurrentState and index 2 feeds _tbRequestedState. A new entry here would get a
        /// watch, but OnOvrChanged only routes indices 1 and 2 to a textbox.
        /// </summary>
        private readonly string[] _varname = { "",        
                                               "m_wSlaveStateAct",
                                               "m_wSlaveStateRequest" };

        public EtherCATOnlinePage()
        {
            InitializeComponent();
        }

        #region IEditorPage Members

        /// <summary>
        /// The page hosts itself, so the frame embeds this UserControl directly.
        /// </summary>
        public Control Control
        {
            get { return this; }
        }

        public System.Drawing.Icon Icon
        {
            get { return null; }
        }

        public string PageName
        {
            get { return Strings.EtherCATOnlinePageName; }
        }

        public string PageIdentifier
        {
            get { return "EthercatOnlinePage"; }
        }

        private bool _bIsHidden;

        /// <summary>
        /// Becoming visible rebuilds the whole view. Becoming hidden stops the port status timer.
        /// </summary>
        public bool IsHidden
        {
            get { return _bIsHidden; }
            set
            {
                // The value is stored before acting because DoDLLStatus, reached through
                // UpdateView and EnableGroups, checks IsHidden. Setting it later would let a
                // visible-again page leave the timer stopped, or a hidden page start it.
                _bIsHidden = value;
                if (!IsHidden)
                {
                    // refresh page when no longer hidden
                    UpdateView();
                }
                else
                {
                    DoDLLStatus(false);
                }                
            }
        }

        private IConnectorEditorFrame _ParentFrame;

        /// <summary>
        /// A non-null frame gets _ehParameterChanged hooked to its ParameterChanged event. Setting
        /// null unhooks the handler from the frame currently held.
        /// </summary>
        public IConnectorEditorFrame ConnectorEditorFrame
        {
            set
            {
                if (value == null && _ParentFrame != null)
                {
                    _ParentFrame.ParameterChanged -= new ParameterChangedEventHandler(this._ehParameterChanged);
                }
                else
                {
                    _ParentFrame = value;
                    if (_ParentFrame != null)
                    {
                        _ParentFrame.ParameterChanged += new ParameterChangedEventHandler(this._ehParameterChanged);
                    }
                }
            }
            get { return _ParentFrame; }
        }

        public int ConnectorId
        {
            get;
            set;
        }
        /// <summary>
        /// Set by _ehParameterChanged and consumed in EtherCATOnlinePage_Paint. Several parameter
        /// changes before one repaint therefore cause a single UpdateView; for example, three
        /// changes lead to one rebuild.
        /// </summary>
        bool _bReload;

        void _ehParameterChanged(object sender, ParameterChangedEventArgs e)
        {
            _bReload = true;
        }
        
        public void Reload()
        {
        }

        /// <summary>
        /// Rebuilds the watches first. Any failure there is only traced, so the port status group,
        /// the port fields and the group enabling below are still refreshed.
        /// </summary>
        public void UpdateView()
        {
            try
            {
                PrepareWatchParameter();
            }
            catch(Exception e)
            {
                Trace.TraceError(e.Message);
            }
            // The port status group stays hidden unless the master exists, its support-memory
            // parameter is non-empty, and bool.TryParse accepts it as true. For example, "True" or
            // "true" show the group; "1" or "yes" fail to parse and keep it hidden.
            _grpDLLStatus.Visible = false;
            IConnector mastercon = Editor.GetConnectorMaster();
            if (mastercon != null)
            {
                IParameter supportmemory = mastercon.HostParameterSet.GetParameter((long)ETCConstants.ETC_MASTER_SUPPORTMEMORYSERVICE);
                if ((supportmemory != null) && (!String.IsNullOrEmpty(supportmemory.Value)))
                {
                    bool value;
                    if (bool.TryParse(supportmemory.Value, out value))
                    {
                        _grpDLLStatus.Visible = value;
                    }
                }
            }
            if(Editor != null && Editor.XmlHelper != null)
            {
                // The number of DevicePhysics entries decides which port fields stay usable. For
                // example, a length of 2 disables the C and D label/textbox pairs and leaves A and
                // B as they were.
                int iPorts = Editor.XmlHelper.DevicePhysics.Length;
                if (iPorts < 2)
                {
                    _lblPortB.Enabled = false;
                    _tbPortB.Enabled = false;
                }
                if (iPorts < 3)
                {
                    _lblPortC.Enabled = false;
                    _tbPortC.Enabled = false;
                }
                if (iPorts < 4)
                {
                    _lblPortD.Enabled = false;
                    _tbPortD.Enabled = false;
                }
            }
            EnableGroups();
        }

        public void Save(bool bCommit)
        {
        }

        #endregion

        /// <summary>
        /// Computes bOnline. It becomes true only when the editor reports a non-empty online
        /// application id and that application's state is Running. Any exception while checking
        /// leaves it false. The EEPROM and state-machine groups follow bOnline, and FoE also needs
        /// HasFoE. The polling timer is switched at the end.
        /// </summary>
        private void EnableGroups()
        {
            bool bOnline = false;
            Guid onlineApplicationId = Guid.Empty;
            try
            {
                if (Editor != null)
                {
                    onlineApplicationId = Editor.OnlineState.OnlineApplication;
                }
                if (onlineApplicationId != Guid.Empty)
                {
                    IOnlineApplication onlineApplication = APEnvironment.OnlineMgr.GetApplication(onlineApplicationId);
                    if (onlineApplication.ApplicationState == ApplicationState.Running)
                        bOnline = true;
                }
            }
            catch (Exception e)
            {
                Trace.TraceError(e.Message);
            }
            _grpEeprom.Enabled = bOnline;
            if (Editor != null)
            {
                if (Editor.XmlHelper != null)
                {
                    _grpFoE.Enabled = Editor.XmlHelper.HasFoE() & bOnline;
                    // This flag ignores bOnline. The button is still unusable offline because its
                    // parent group _grpEeprom is disabled then.
                    _btWriteEEpromXML.Enabled = Editor.XmlHelper.ConfigData.Length != 0;                    
                }
            }
            _grpStateMachine.Enabled = bOnline;
            DoDLLStatus(bOnline);
        }

        /// <summary>
        /// Called with false before a transfer: it resets the bar to 0, shows it and disables the
        /// transfer buttons. Called with true afterwards: it hides the bar and re-enables them. The
        /// XML write button is enabled only if there is config data to write, or if no helper is
        /// available to check.
        /// </summary>
        private void OnOffButtons(bool bOn)
        {
            if (!bOn)
            {
                _progress.Value = 0;
            }
            _progress.Visible = !bOn;
            _btDownload.Enabled = bOn;
            _btUpload.Enabled = bOn;
            _btWriteEeprom.Enabled = bOn;
            _btReadEeprom.Enabled = bOn;
            _btWriteEEpromXML.Enabled = bOn && (Editor == null || Editor.XmlHelper == null || Editor.XmlHelper.ConfigData.Length != 0);
        }

        /// <summary>
        /// Only requests the state. Failures are traced and not shown. The state textboxes change
        /// later, when the watched state variables report new values.
        /// </summary>
        private void SetOpMode(EtcOpModes opMode)
        {
            IDeviceObject slave = ConnectorEditorFrame.GetAssociatedDeviceObject(false);
            try
            {
                APEnvironment.EthercatService.SetOpMode(null, slave, opMode);
            }
            catch (Exception e)
            {
                Trace.TraceError(e.Message);
                return;
            }
        }
        /// <summary>
        /// Each state button toggles the EEPROM group. Bootstrap disables it and every other state
        /// enables it. OnOvrChanged also disables it whenever a watched state reads Bootstrap.
        /// </summary>
        private void _btInit_Click(object sender, EventArgs e)
        {
            _grpEeprom.Enabled = true;
            SetOpMode(EtcOpModes.Init);
        }

        private void _btBootstrap_Click(object sender, EventArgs e)
        {
            _grpEeprom.Enabled = false;
            SetOpMode(EtcOpModes.Bootstrap);
        }

        private void _btSaveOp_Click(object sender, EventArgs e)
        {
            _grpEeprom.Enabled = true;

            SetOpMode(EtcOpModes.SafeOperational);
        }

        private void _btPreOp_Click(object sender, EventArgs e)
        {
            _grpEeprom.Enabled = true;
            SetOpMode(EtcOpModes.PreOperational);
        }

        private void _btOp_Click(object sender, EventArgs e)
        {
            _grpEeprom.Enabled = true;
            SetOpMode(EtcOpModes.Operational);
        }

        /// <summary>
        /// The firmware download runs in this order: pick a file, confirm the name and password in
        /// FileUpDownloadForm, read the whole file into memory, then call FoEDownload with
        /// percentage-based progress. A cancel in either dialog ends the handler before any device
        /// access.
        /// </summary>
        private void _btDownload_Click(object sender, EventArgs e)
        {
            // show Open File dialog
            this.openFileDialog1.Filter = Strings.EtherCATFirmwareFiles_Filter;
            this.openFileDialog1.DefaultExt = "*.efw";
            if (this.openFileDialog1.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            // get password            
            FileUpDownloadForm fileUpDownloadForm = new FileUpDownloadForm();
            // The form is prefilled with the file name without its extension. The user may change
            // it, and the value returned by the form is what is sent with the data.
            fileUpDownloadForm.FileName = System.IO.Path.GetFileNameWithoutExtension(this.openFileDialog1.FileName);
            if (fileUpDownloadForm.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            System.IO.Stream sdFile = null;
            // open the file
            if (AuthFile.Exists(this.openFileDialog1.FileName))
            {
                sdFile = AuthFile.Open(this.openFileDialog1.FileName, System.IO.FileMode.Open);
                if (sdFile != null)
                {
                    try
                    {
                        // open the sdo-file
                        byte[] stDonwloadSdoFile = new byte[sdFile.Length];
                        sdFile.Read(stDonwloadSdoFile, 0, (int)sdFile.Length);
                        // The stream is closed before the transfer, so the file is not held open
                        // while the device is being written.
                        sdFile.Close();
                        OnOffButtons(false);           
                        // Percentage mode scales by this maximum. For example, a report of 50 sets
                        // the bar to 1024*50/100 = 512.
                        _progress.Maximum = 1024;
                        IDeviceObject slave = ConnectorEditorFrame.GetAssociatedDeviceObject(false);
                        string error;
                        // _bIsEEpromUpDownload is false here, so the callback treats its argument
                        // as a percentage.
                        APEnvironment.EthercatService.FoEDownload(null, slave, fileUpDownloadForm.Password, fileUpDownloadForm.FileName, stDonwloadSdoFile, out error, new EtherCATProgressCallback(ProgressTimerCallback));
                        if (!String.IsNullOrEmpty(error))
                        {
                            EtherCATMessage _message = new EtherCATMessage(error, Severity.Error, Guid.Empty, 0);
                            APEnvironment.MessageStorage.AddMessage(EtherCATMessageCategory.Instance, _message);
                        }

                    }
                    catch (Exception e1)
                    {
                        Trace.TraceError(e1.Message);
                        return;
                    }
                    finally
                    {
                        // The finally block also runs after the return in the catch, so the
                        // buttons are restored even when the transfer throws.
                        OnOffButtons(true);
                    }
                }
            }
        }

        /// <summary>
        /// The firmware upload picks a target path and the device-side name and password first. The
        /// file is written only when FoEUpload returns true. The error text is reported whatever
        /// the return value.
        /// </summary>
        private void _btUpload_Click(object sender, EventArgs e)
        {
            // show Save As File dialog
            this.saveFileDialog1.Filter = Strings.EtherCATFirmwareFiles_Filter;
            this.saveFileDialog1.DefaultExt = "*.efw";
            if (this.saveFileDialog1.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            // get password            
            FileUpDownloadForm fileUpDownloadForm = new FileUpDownloadForm();
            fileUpDownloadForm.FileName = System.IO.Path.GetFileNameWithoutExtension(this.saveFileDialog1.FileName);
            if (fileUpDownloadForm.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            try
            {
                OnOffButtons(false);
                _progress.Maximum = 1024;
                IDeviceObject slave = ConnectorEditorFrame.GetAssociatedDeviceObject(false);
                byte[] data;
                string error;                
                if (APEnvironment.EthercatService.FoEUpload(null, slave, fileUpDownloadForm.Password, fileUpDownloadForm.FileName, out data, out error, new EtherCATProgressCallback(ProgressTimerCallback)))
                {
                    try
                    {
                        // A failure to create or write the file is only traced. Any device error
                        // text is still posted afterwards.
                        System.IO.Stream sdFile = AuthFile.Create(this.saveFileDialog1.FileName);
                        sdFile.Write(data, 0, data.Length);
                        sdFile.Close();
                    }
                    catch (Exception e1)
                    {
                        Trace.TraceError(e1.Message);
                    }
                }
                if (!String.IsNullOrEmpty(error))
                {
                    EtherCATMessage _message = new EtherCATMessage(error, Severity.Error, Guid.Empty, 0);
                    APEnvironment.MessageStorage.AddMessage(EtherCATMessageCategory.Instance, _message);
                }
            }
            catch (Exception e1)
            {
                Trace.TraceError(e1.Message);
                return;
            }
            finally
            {
                OnOffButtons(true);
            }
        }

        /// <summary>
        /// Like the firmware download, but there is no password step. Progress runs in
        /// fragment-counting mode, because the flag is set around the EEpromDownload call.
        /// </summary>
        private void _btWriteEeprom_Click(object sender, EventArgs e)
        {
            // show Open File dialog
            this.openFileDialog1.Filter = Strings.EtherCATTerminalConfiguration_Filter;
            this.openFileDialog1.DefaultExt = "*.bin";
            if (this.openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                System.IO.Stream sdFile = null;
                // open the file
                if (AuthFile.Exists(this.openFileDialog1.FileName))
                {
                    sdFile = AuthFile.Open(this.openFileDialog1.FileName, System.IO.FileMode.Open);
                    if (sdFile != null)
                    {
                        try
                        {
                            // open the sdo-file
                            byte[] stDonwloadSdoFile = new byte[sdFile.Length];
                            sdFile.Read(stDonwloadSdoFile, 0, (int)sdFile.Length);
                            sdFile.Close();
                            OnOffButtons(false);
                            // In fragment mode each callback advances the bar by one and wraps to
                            // the minimum after reaching this maximum.
                            _progress.Maximum = 1536;
                            // Must be set before the transfer starts so the callback counts
                            // fragments instead of reading percentages. It is reset afterwards.
                            _bIsEEpromUpDownload = true;
                            IDeviceObject slave = ConnectorEditorFrame.GetAssociatedDeviceObject(false);
                            string error;
                            APEnvironment.EthercatService.EEpromDownload(null, slave, stDonwloadSdoFile, out error, new EtherCATProgressCallback(ProgressTimerCallback));
                            if (!String.IsNullOrEmpty(error))
                            {
                                EtherCATMessage _message = new EtherCATMessage(error, Severity.Error, Guid.Empty, 0);
                                APEnvironment.MessageStorage.AddMessage(EtherCATMessageCategory.Instance, _message);
                            }
                        }
                        catch (Exception e1)
                        {
                            Trace.TraceError(e1.Message);
                        }
                        finally
                        {
                            _bIsEEpromUpDownload = false;
                            OnOffButtons(true);
                        }
                    }
                }
            }        
        }

        /// <summary>
        /// Selects the callback mode. It is true only around EEPROM transfers and is cleared again
        /// after each of them.
        /// </summary>
        private bool _bIsEEpromUpDownload;

        /// <summary>
        /// Runs in one of two modes. In EEPROM mode the argument is ignored and each call adds one,
        /// wrapping at the maximum. For example, with Maximum 512 the 512th call reaches 512 and
        /// the 513th resets to 0. In the other mode the bar is set to Maximum*percent/100 in
        /// integer arithmetic. For example, 1024 and 37 give 37888/100 = 378. A report of 0 leaves
        /// the bar unchanged.
        /// </summary>
        private void ProgressTimerCallback(uint uiPercentage)
        {
            if (_bIsEEpromUpDownload)
            {
                // eeprom fragments
                if (_progress.Value < _progress.Maximum)
                {
                    _progress.Value = _progress.Value + 1;
                }
                else
                {
                    _progress.Value = _progress.Minimum;
                }
            }
            else
            {
                // fragments
                if (uiPercentage > 0)
                {
                    int value = (_progress.Maximum * (int)uiPercentage) / 100;
                    _progress.Value = value;
                }
            }
        }

        /// <summary>
        /// Reads the slave EEPROM into a file. The EEPROM size comes from the device description,
        /// with 2048 used when no editor is attached. The file is written only when EEpromUpload
        /// succeeds. Progress counts fragments against a maximum of 512.
        /// </summary>
        private void _btReadEeprom_Click(object sender, EventArgs e)
        {
            IDeviceObject slave = ConnectorEditorFrame.GetAssociatedDeviceObject(false);
            // modify default filename
            if (slave.MetaObject != null && this.saveFileDialog1.FileName == string.Empty)
            {
                this.saveFileDialog1.FileName = slave.MetaObject.Name;
            }
            // show Save As File dialog
            this.saveFileDialog1.Filter = Strings.EtherCATTerminalConfiguration_Filter;
            this.saveFileDialog1.DefaultExt = "*.bin";
            if (this.saveFileDialog1.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    uint eepromSize;
                    if (Editor != null)
                    {
                        eepromSize = Editor.XmlHelper.EEpromSize;
                    }
                    else
                    {
                        eepromSize = 2048;
                    }
                    OnOffButtons(false);                    
                    _progress.Maximum = 512;
                    _bIsEEpromUpDownload = true;
                    byte[] data;
                    string error;
                    if (APEnvironment.EthercatService.EEpromUpload(null, slave, eepromSize, out data, out error, new EtherCATProgressCallback(ProgressTimerCallback)))
                    {
                        try
                        {
                            System.IO.Stream sdFile = AuthFile.Create(this.saveFileDialog1.FileName);
                            sdFile.Write(data, 0, data.Length);
                            sdFile.Close();

                        }
                        catch (Exception e1)
                        {
                            Trace.TraceError(e1.Message);
                        }
                    }

                    if (!String.IsNullOrEmpty(error))
                    {
                        EtherCATMessage _message = new EtherCATMessage(error, Severity.Error, Guid.Empty, 0);
                        APEnvironment.MessageStorage.AddMessage(EtherCATMessageCategory.Instance, _message);
                    }

                }
                catch (Exception e1)
                {
                    Trace.TraceError(e1.Message);
                }
                finally
                {
                    // The fragment-mode flag is cleared and the buttons restored on every exit
                    // path, including exceptions.
                    _bIsEEpromUpDownload = false;
                    OnOffButtons(true);
                }
            }
        }

        /// <summary>
        /// Indexed like _varname. Slot 0 is never filled, and a slot stays null when its watch
        /// could not be created.
        /// </summary>
        IOnlineVarRef[] _ovr;  // online variable references
        int _numVars;

        /// <summary>
        /// Each Changed handler is unhooked before Release, so a released watch cannot call
        /// OnOvrChanged again. Slots are nulled, so a second call does nothing.
        /// </summary>
        private void ReleaseWatches()
        {
            if (_ovr != null)
            {
                for (int i = 0; i < _ovr.Length; i++)
                {
                    if (_ovr[i] != null)
                    {
                        _ovr[i].Changed -= new OnlineVarRefEventHandler(this.OnOvrChanged);
                        _ovr[i].Release();
                        _ovr[i] = null;
                    }
                }
            }
        }

        /// <summary>
        /// Finds the slave's function-block instance path. It scans every connector's required
        /// libraries for an instance whose FbName starts with "etcslave" in any letter case, and
        /// falls back to the slave object's name. It then creates the watches for indices 1 and 2.
        /// For example, an instance variable "S1" gives "S1.m_wSlaveStateAct" and
        /// "S1.m_wSlaveStateRequest".
        /// </summary>
        public void PrepareWatchParameter()
        {
            string path = String.Empty;
            _numVars = _varname.Length;
            // The previous watches are released and their Changed handlers unhooked before
            // reallocating.
            ReleaseWatches();
            // A fresh array is allocated before the null-slave check. _ovr therefore always has
            // _numVars slots, and OnOvrChanged's index loop stays in bounds even when no watch
            // exists.
            _ovr = new IOnlineVarRef[_numVars];

            IDeviceObject slave = ConnectorEditorFrame.GetAssociatedDeviceObject(false);
            if (slave == null)
            {
                return;
            }
            foreach (IConnector2 iConnector in slave.Connectors)
            {
                foreach (IRequiredLib cLibrary in iConnector.DriverInfo.RequiredLibs)
                {
                    foreach (IFbInstance instance in cLibrary.FbInstances)
                    {
                        if (instance.FbName.ToLowerInvariant().StartsWith("etcslave"))
                        {
                            // There is no break, so when several instances match, the last one
                            // visited supplies the path.
                            path = instance.Instance.Variable + ".";
                        }
                    }
                }
            }
            if (String.IsNullOrEmpty(path))
            {
                path = slave.MetaObject.Name + ".";
            }
            for (int i = 1; i < _numVars; i++)
            {
                CreateWatchParameter(path, i);
            }


        }

        /// <summary>
        /// Takes the IO application from the host device's driver info. With no host device or an
        /// empty id, the slot stays null and its textbox keeps its old text. A watch is created
        /// only when that application has a compile context. OnOvrChanged is then called at once,
        /// so the textbox shows the current value instead of waiting for the first change.
        /// </summary>
        private void CreateWatchParameter(string stFBName, int nIndex)
        {
            Guid ioApplication = Guid.Empty;


            IMetaObject iModuleManager = this.Editor.GetHost();
            if (iModuleManager != null)
            {
                IDeviceObject2 iDeviceMaster = iModuleManager.Object as IDeviceObject2;
                if (iDeviceMaster != null)
                {
                    ioApplication = ((iDeviceMaster.DriverInfo as IDriverInfo2)).IoApplication;
                }
            }

            if (ioApplication != Guid.Empty)
            {
                if (_ovr[nIndex] != null)
                {
                    _ovr[nIndex].Changed -= new OnlineVarRefEventHandler(this.OnOvrChanged);
                    _ovr[nIndex].Release();
                    _ovr[nIndex] = null;
                }
                IVarRef iVarRef = null;
                try
                {
                    if (APEnvironment.LanguageModelMgr.GetCompileContext(ioApplication) != null)
                    {
                        // Combines the instance path and the variable name. For example, "S1." and
                        // _varname[2] give "S1.m_wSlaveStateRequest".
                        iVarRef = APEnvironment.LanguageModelMgr.GetVarReference(ioApplication, stFBName + _varname[nIndex]);
                        _ovr[nIndex] = APEnvironment.OnlineMgr.CreateWatch(iVarRef);
                        _ovr[nIndex].Changed += new OnlineVarRefEventHandler(this.OnOvrChanged);
                        this.OnOvrChanged(_ovr[nIndex]);
                    }
                }
                catch
                {
                    if (_ovr[nIndex] != null)
                    {
                        _ovr[nIndex].Changed -= new OnlineVarRefEventHandler(this.OnOvrChanged);
                        _ovr[nIndex].Release();
                        _ovr[nIndex] = null;
                    }
                }
            }
        }

        /// <summary>
        /// Finds which slot changed by comparing references. A non-Ok watch state is shown as "&lt;
        /// State &gt;". Otherwise the value must be a UInt16; any other type is treated as 0. Its
        /// low four bits are matched against the EtcOpModes values, and an unmatched code shows as
        /// an empty string.
        /// </summary>
        private void OnOvrChanged(IOnlineVarRef varRef)
        {
            for (int i = 1; i < _numVars; i++)
            {
                if ((varRef == _ovr[i]))
                {
                    string svalue;
                    if (varRef.State != VarRefState.Ok)
                    {
                        svalue = "< " + varRef.State.ToString() + " >";
                    }
                    else
                    {
                        int iSlaveState = 0;
                        ushort usSlaveState;
                        object varValue = varRef.Value;
                        if (varValue is System.UInt16)
                        {
                            usSlaveState = ((System.UInt16)varValue);
                            iSlaveState = usSlaveState;
                        }
                        // Only the low nibble decides the state. For example, a raw 0x0018 becomes
                        // 0x8 and the upper bits are dropped.
                        iSlaveState &= 0x0F;
                        switch (iSlaveState)
                        {
                            case (int)EtcOpModes.Init:
                                svalue = Strings.OperationMode_Init;
                                break;
                            case (int)EtcOpModes.PreOperational:
                                svalue = Strings.OperationMode_Preoperational;
                                break;
                            case (int)EtcOpModes.Bootstrap:
                                svalue = Strings.OperationMode_BootStrap;
                                // A Bootstrap reading disables the EEPROM group, matching
                                // _btBootstrap_Click. The other states do not re-enable it here.
                                _grpEeprom.Enabled = false;
                                break;
                            case (int)EtcOpModes.SafeOperational:
                                svalue = Strings.OperationMode_SafeOperational;
                                break;
                            case (int)EtcOpModes.Operational:
                                svalue = Strings.OperationMode_Operational;
                                break;
                            default:
                                svalue = "";
                                break;
                        }
                    }

                    switch (i)
                    {
                        case 1:
                            _tbCurrentState.Text = svalue;
                            break;
                        case 2:
                            _tbRequestedState.Text = svalue;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Hooks the online-manager events for as long as the window handle exists.
        /// OnHandleDestroyed removes the same handlers, so a recreated handle does not add
        /// duplicate subscriptions.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            APEnvironment.OnlineMgr.ApplicationStateChanged += new ApplicationStateChangedEventHandler(this.OnApplicationStateChanged);
            ((PELTELOR.ElreVia.Core.Online.IOnlineManager13)APEnvironment.OnlineMgr).OperatingStateChanged += new OperatingStateChangedEventHandler(this.OnOperatingChange);
            APEnvironment.OnlineMgr.AfterApplicationLogin += new AfterApplicationLoginEventHandler(this.OnlineMgr_AfterApplicationLogin);
            APEnvironment.OnlineMgr.AfterApplicationLogout += new AfterApplicationLogoutEventHandler(this.OnlineMgr_AfterApplicationLogout);
            ((PELTELOR.ElreVia.Core.Online.IOnlineManager6)APEnvironment.OnlineMgr).AfterApplicationDownload += new AfterApplicationDownloadEventHandler(this.OnlineMgr_AfterApplicationDownload);
            base.OnHandleCreated(e);
        }

        /// <summary>
        /// A new download can change the compiled variables, so the state watches are recreated.
        /// </summary>
        void OnlineMgr_AfterApplicationDownload(object sender, Core.Online.OnlineEventArgs e)
        {
            this.PrepareWatchParameter();
        }

        /// <summary>
        /// Unhooks the same five handlers, releases the watches and stops the port status timer.
        /// After this, no online callback reaches the destroyed handle.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            base.OnHandleDestroyed(e);

            APEnvironment.OnlineMgr.ApplicationStateChanged -= new ApplicationStateChangedEventHandler(this.OnApplicationStateChanged);
            ((PELTELOR.ElreVia.Core.Online.IOnlineManager13)APEnvironment.OnlineMgr).OperatingStateChanged -= new OperatingStateChangedEventHandler(this.OnOperatingChange);
            APEnvironment.OnlineMgr.AfterApplicationLogin -= new AfterApplicationLoginEventHandler(this.OnlineMgr_AfterApplicationLogin);
            APEnvironment.OnlineMgr.AfterApplicationLogout -= new AfterApplicationLogoutEventHandler(this.OnlineMgr_AfterApplicationLogout);
            ((PELTELOR.ElreVia.Core.Online.IOnlineManager6)APEnvironment.OnlineMgr).AfterApplicationDownload -= new AfterApplicationDownloadEventHandler(this.OnlineMgr_AfterApplicationDownload);
            ReleaseWatches();
            this.DoDLLStatus(false);
        }

        private void OnOperatingChange(object sender, OnlineEventArgs e)
        {
            PrepareWatchParameter();
        }

        /// <summary>
        /// Applications the manager cannot resolve are ignored. When the state becomes Unknown,
        /// both state textboxes are cleared because the watches no longer deliver values.
        /// </summary>
        private void OnApplicationStateChanged(object sender, OnlineEventArgs e)
        {
            IOnlineApplication onlineApplication = APEnvironment.OnlineMgr.GetApplication(e.GuidObject);
            if (onlineApplication == null)
            {
                return;
            }

            if (onlineApplication.ApplicationState == ApplicationState.Unknown)
            {
                _tbCurrentState.Text = string.Empty;
                _tbRequestedState.Text = string.Empty;
            }
            EnableGroups();
        }

        void OnlineMgr_AfterApplicationLogin(object sender, OnlineEventArgs e)
        {
            EnableGroups();
        }

        void OnlineMgr_AfterApplicationLogout(object sender, OnlineEventArgs e)
        {
            EnableGroups();
        }

        /// <summary>
        /// Consumes the flag set by _ehParameterChanged before calling UpdateView, so the next
        /// paint does not run the rebuild again.
        /// </summary>
        private void EtherCATOnlinePage_Paint(object sender, PaintEventArgs e)
        {
            if (_bReload)
            {
                _bReload = false;
                UpdateView();
            }
        }

        #region IEditorPageAppearance2 Members

        /// <summary>
        /// Tells the frame this page has an online mode.
        /// </summary>
        public bool HasOnlineMode
        {
            get { return true; }
        }

        #endregion

        /// <summary>
        /// An MSB-first CRC-8 with polynomial 0x07, initial value 0xFF and no final XOR, computed
        /// over the first uiSize bytes. uiSize must not exceed the array length. For example, a
        /// single byte 0xFF gives 0xFF^0xFF = 0, and eight shifts of 0 leave 0.
        /// </summary>
        private byte CalcEEpromCRC(byte[] byData, uint uiSize)
        {
            byte crc = 0xFF;

            for (uint i = 0; i < uiSize; ++i)
            {
                crc = (byte)(crc ^ byData[i]);
                for (uint n = 0; n < 8; ++n)
                {
                    if ((crc & 0x80) != 0)
                        crc = (byte)((crc << 1) ^ 0x07);
                    else
                        crc = (byte)(crc << 1);
                }
            }

            return crc;
        }

        /// <summary>
        /// Builds a 28-byte image and writes it through EEpromDownload in fragment mode. ConfigData
        /// is copied from offset 0 and must fit in 28 bytes. The CRC of bytes 0–13 goes to byte 14.
        /// The vendor id, product code and revision parameters go to offsets 16, 20 and 24 as
        /// 4-byte values in machine byte order. Missing parameters leave zeros.
        /// </summary>
        private void _btWriteEEpromXML_Click(object sender, EventArgs e)
        {
            byte[] bytedata = new byte[28]; //initialize with 0
            Editor.XmlHelper.ConfigData.CopyTo(bytedata, 0);
            // The CRC is computed before the parameters are copied, and it covers only bytes 0–13.
            // Zero bytes not supplied by ConfigData are included in it. Bytes 15 onward never
            // affect it.
            bytedata[14] = CalcEEpromCRC(bytedata, 14);

            IConverterFromIEC _converter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
            string value;
            IConnector iConnector = this.ConnectorEditorFrame.GetConnector(this.ConnectorId, false);
            if (iConnector.HostParameterSet.Contains((long)ETCConstants.ETC_VENDORIDSLAVE))
            {
                value = iConnector.HostParameterSet.GetParameter((long)ETCConstants.ETC_VENDORIDSLAVE).Value;
                uint uivalue;
                // The vendor id goes through the IEC converter, while the product code and
                // revision below use plain UInt32.TryParse.
                ConvertHelper.ConvertToUInt32(_converter, value, out uivalue);
                BitConverter.GetBytes(uivalue).CopyTo(bytedata, 16);
            }
            
            if (iConnector.HostParameterSet.Contains((long)ETCConstants.ETC_PRODUCTCODESLAVE))
            {
                value = iConnector.HostParameterSet.GetParameter((long)ETCConstants.ETC_PRODUCTCODESLAVE).Value;
                uint uivalue;
                // A failed TryParse leaves uivalue at 0, so four zero bytes are written. For
                // example, a non-numeric text at this parameter zeroes bytes 20–23.
                UInt32.TryParse(value, out uivalue);
                BitConverter.GetBytes(uivalue).CopyTo(bytedata, 20);
            }

            if (iConnector.HostParameterSet.Contains((long)ETCConstants.ETC_REVNUMBEROFSLAVE))
            {
                value = iConnector.HostParameterSet.GetParameter((long)ETCConstants.ETC_REVNUMBEROFSLAVE).Value;
                uint uivalue;
                UInt32.TryParse(value, out uivalue);
                BitConverter.GetBytes(uivalue).CopyTo(bytedata, 24);
            }
            
            try
            {
                OnOffButtons(false);
                // The maximum equals the image length, 28, so the fragment counter wraps after 28
                // callbacks.
                _progress.Maximum = bytedata.Length;
                _bIsEEpromUpDownload = true;
                
                IDeviceObject slave = ConnectorEditorFrame.GetAssociatedDeviceObject(false);
                string error;
                APEnvironment.EthercatService.EEpromDownload(null, slave, bytedata, out error, new EtherCATProgressCallback(ProgressTimerCallback));
                if (!String.IsNullOrEmpty(error))
                {
                    EtherCATMessage _message = new EtherCATMessage(error, Severity.Error, Guid.Empty, 0);
                    APEnvironment.MessageStorage.AddMessage(EtherCATMessageCategory.Instance, _message);
                }
                _bIsEEpromUpDownload = false;
                OnOffButtons(true);
            }
            catch (Exception e1)
            {
                Trace.TraceError(e1.Message);
            }
        }

        /// <summary>
        /// A Windows Forms timer that ticks on the UI thread, so the tick handler can set the
        /// textboxes directly.
        /// </summary>
        private readonly Timer _DLLStatusTimer = new Timer();

        /// <summary>
        /// Polls only while the page is online and visible. It reads once at once, then every 1000
        /// ms. EnableGroups calls this on many events, so unhooking before hooking keeps exactly
        /// one Tick subscription however often it is enabled. Disabling stops the timer and removes
        /// the handler.
        /// </summary>
        private void DoDLLStatus(bool bEnable)
        {
            if (bEnable && !IsHidden)
            {
                // init timer
                DLLStatusTimer_Tick(null, null);
                _DLLStatusTimer.Interval = 1000;
                _DLLStatusTimer.Tick -= new EventHandler(this.DLLStatusTimer_Tick);
                _DLLStatusTimer.Tick += new EventHandler(this.DLLStatusTimer_Tick);
                _DLLStatusTimer.Start();
            }
            else
            {
                _DLLStatusTimer.Stop();
                _DLLStatusTimer.Tick -= new EventHandler(this.DLLStatusTimer_Tick);
            }        
        }

        /// <summary>
        /// Re-entry guard for DLLStatusTimer_Tick. A nested call that arrives while a read is still
        /// running returns at once instead of starting a second read.
        /// </summary>
        private bool _bIsActive;
        
        private void DLLStatusTimer_Tick(object sender, EventArgs e)
        {
            if (_bIsActive)
            {
                return;
            }
            try
            {
                _bIsActive = true;
                IDeviceObject slave = ConnectorEditorFrame.GetAssociatedDeviceObject(false);
                UInt16 size;
                byte[] data;
                // A read counts as valid only when it returns true, has a positive size and
                // non-null data. Otherwise all four port fields are cleared.
                if (APEnvironment.EthercatService.ReadMemory(null, slave, false, false, 0x0110, 2, out size, out data) && (size > 0) && (data != null))
                {
                    // Each port takes one bit of byte 0 for carrier and one bit of byte 1 for
                    // closed/open. The pairs are A 0x10/0x01, B 0x20/0x04, C 0x40/0x10 and D
                    // 0x80/0x40.
                    _tbPortA.Text = DLLStatusText(data, 0x10, 0x01);
                    _tbPortB.Text = DLLStatusText(data, 0x20, 0x04);
                    _tbPortC.Text = DLLStatusText(data, 0x40, 0x10);
                    _tbPortD.Text = DLLStatusText(data, 0x80, 0x40);
                }
                else
                {
                    _tbPortA.Text = String.Empty;
                    _tbPortB.Text = String.Empty;
                    _tbPortC.Text = String.Empty;
                    _tbPortD.Text = String.Empty;
                }
            }
            finally
            {
                _bIsActive = false;
            }
        }
        /// <summary>
        /// Combines the two bit tests into "carrier-text / closed-or-open-text". For example, with
        /// data {0x30, 0x04}, port B (0x20, 0x04) gives Carrier / Closed and port A (0x10, 0x01)
        /// gives Carrier / Open.
        /// </summary>
        internal string DLLStatusText(byte[] byData, int iCarrierMask, int iPortMask)
        {
            string text;
            if ((byData[0] & iCarrierMask) != 0)
            {
                text = Strings.DLLStatusCarrier;
            }
            else
            {
                text = Strings.DLLStatusNoCarrier;
            }
            if ((byData[1] & iPortMask) != 0)
            {
                text += " / " + Strings.DLLStatusClosed;
            }
            else
            {
                text += " / " + Strings.DLLStatusOpen;
            }

            return text;        
        }
    }
}
