#region Using

using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using EcWrapperDotNet;
using System.IO;
using System.Net.NetworkInformation;

using EcSlaveTestApplication_Tools;

#endregion //Using

namespace EcSlaveTestApplication
{
    public partial class EcSlaveTestApplication : Form
    {
        #region Main
        public EcSlaveTestApplication(string[] args)
        {
            m_arrCmdLine = args;
            this.InitializeComponent();

            if (IsCmdLineParamSet("TESTCASE1")) { this.Text += " (TESTCASE1)"; }
            if (IsCmdLineParamSet("TESTCASE2")) { this.Text += " (TESTCASE2)"; }

            m_arrPDItems = new List<PDItem>();
            m_oNotCntrItem = new List<NotCntrItem>();
            ToolTip oToolTip = new ToolTip();
            oToolTip.SetToolTip(btn_UploadDeviceIdent, "Read DeviceIdentity performs a SDO complete access.");

            //init binding source
            notCntrItemBindingSource.DataSource = m_oNotCntrItem;

            // The master object must exist before the timer starts, since the tick handler runs
            // from then on.
            InitMasterObject();

            //timer
            m_oTimer = new Timer();
            // The Windows Forms timer raises Tick on the UI thread every 300 ms, so the handler
            // may touch controls directly.
            m_oTimer.Interval = 300;
            m_oTimer.Tick += new EventHandler(UpdateOnTimer);
            m_oTimer.Start();
        }

        private void InitMasterObject()
        {
            m_oEcMasterDotNet = new CEcMasterDotNet();
            m_oEcMasterDotNet.OnEcNotification += new EcNotification(EcNotificationHandler);
            m_oEcMasterDotNet.OnAppNotification += new AppNotification(AppNotificationHandler);
            m_oEcMasterDotNet.OnRasNotification += new RasNotification(RasNotificationHandler);
        }
        #endregion // Main

        #region Middleware

        //Tools to load and store application parameter
        private void StoreApplicationParameter()
        {
            //the dll scope must be the same as the binary scope
            Settings1.Default.szRemoteIPAddress = tb_RemoteIPAddress.Text;
            // The decimal value of the numeric control is cast to int for storage.
            Settings1.Default.dwRemotePort = (int)nup_RemotePort.Value;            
            Settings1.Default.Save();
        }
        private void LoadApplicationParameter()
        {
            // Reload discards any unsaved changes before the values are read.
            Settings1.Default.Reload();
            tb_RemoteIPAddress.Text = Settings1.Default.szRemoteIPAddress;
            nup_RemotePort.Value = Settings1.Default.dwRemotePort;           
        }
        #endregion //Middleware

        #region Form events

        #region CmdLine
        private bool IsCmdLineParamSet(string param)
        {
            // With no arguments, no flag is ever set.
            if (m_arrCmdLine == null || m_arrCmdLine.Length == 0)
                return false;

            string szParamUpper;

            foreach (string szParam in m_arrCmdLine)
            {
                szParamUpper = szParam.ToUpper();
                // A parameter only matches with a leading slash. Upper-casing the argument makes
                // "/testcase1" match, provided callers pass the name in upper case.
                if (szParamUpper.Equals("/" + param))
                {
                    return true;
                }
            }

            return false;
        }
        #endregion // CmdLine

        private void SlaveTestApplication_Load(object sender, EventArgs e)
        {
            tss_MasterState.Image = ms_unknown.Image;
            tss_MasterState.Text = ms_unknown.Text;
            tb_CurMasterState.Text = "Uninitialized";
            tb_ReqMasterState.Text = "Uninitialized";

            // The Tag of each button holds the state it requests, so one handler can serve every
            // state button.
            btn_MS_Init.Tag = DN_EC_T_STATE.INIT;
            btn_MS_Preop.Tag = DN_EC_T_STATE.PREOP;
            btn_MS_SafeOp.Tag = DN_EC_T_STATE.SAFEOP;
            btn_MS_Op.Tag = DN_EC_T_STATE.OP;
            btn_SS_Init.Tag = EcDeviceState.INIT;
            btn_SS_Preop.Tag = EcDeviceState.PREOP;
            btn_SS_SafeOp.Tag = EcDeviceState.SAFEOP;
            btn_SS_OP.Tag = EcDeviceState.OP;
            btn_SS_BootStrap.Tag = EcDeviceState.BOOTSTRAP;

            cb_PDOut1.Tag = null;
            cb_PDOut2.Tag = null;

            // Scan controls stay disabled until a connection succeeds. Stored parameters are
            // loaded last, overwriting the designer defaults.
            UpdateScanBusState(false);
            LoadApplicationParameter();
        }
        #endregion // Form events       

        #region DbgMsgHook Function
        private bool DbgMsgHookCallback(string lpszDbgMsg)
        {
            // The hook can be called from a thread other than the UI thread, so the call is
            // marshalled onto the control's thread. Invoke blocks until it has run, and true is
            // returned either way.
            if (tb_LogOutput.InvokeRequired)
            {
                tb_LogOutput.Invoke(new DbgMsgHookCallBack(DbgMsgHookCallback), lpszDbgMsg);
            }
            else
            {
                // The caret is at the end only when the user has not clicked elsewhere in the log.
                // In that case AppendText scrolls to the new line. Otherwise the caret is saved
                // and put back after appending, so the user's reading position is kept.
                if (tb_LogOutput.SelectionStart == tb_LogOutput.Text.Length)
                {
                    //Nothing selected
                    tb_LogOutput.AppendText(lpszDbgMsg + Environment.NewLine);
                }
                else
                {
                    int nCaret = tb_LogOutput.SelectionStart;
                    tb_LogOutput.AppendText(lpszDbgMsg + Environment.NewLine);
                    tb_LogOutput.SelectionStart = nCaret;
                    tb_LogOutput.ScrollToCaret();
                }
            }

            return true;
        }
        #endregion // DbgMsgHook Function

        #region EC-Master Functions      

        #region Initialize / Shutdown the EC-Master
        private void InitializeMaster()
        {
            DN_EC_T_INIT_MASTER_PARMS pParms = new DN_EC_T_INIT_MASTER_PARMS();
            ECError eRetVal = ECError.EC_E_ERROR;

            tb_LogOutput.Clear();

            // A repeated connect first deinitialises the running master, so only one session is
            // ever open.
            if (m_bMasterInitialized)
            {
                m_oEcMasterDotNet.Deinit();
            }

            // set master initialization parameter
            pParms.dwSignature = c_ATECAT_SIGNATURE;
            pParms.dwMaxBusSlaves = c_MASTER_CFG_ECAT_MAX_BUS_SLAVES;
            pParms.dwMaxAcycFramesQueued = c_MASTER_CFG_MAX_QUEUED_ETH_FRAMES;
            pParms.dwMaxAcycCmdsPerCycle = c_MASTER_CFG_MAX_SLAVECMD_PER_FRAME;
            pParms.dwMaxAcycBytesPerCycle = c_MASTER_CFG_MAX_SENT_QUFRM_PER_CYC;
            pParms.dwEcatCmdMaxRetries = c_MASTER_CFG_ECAT_CMD_MAX_RETRIES;
            pParms.dwEcatCmdTimeout = 0;
            pParms.dwEoETimeout = c_MASTER_CFG_EOE_TIMEOUT;
            pParms.dwFoEBusyTimeout = c_MASTER_CFG_FOE_BUSY_TIMEOUT;
            pParms.dwAdditionalEoEEndpoints = 1;

            // TESTCASE2 implies the same per-cycle limit as TESTCASE1, plus a different log level.
            if (IsCmdLineParamSet("TESTCASE1") || IsCmdLineParamSet("TESTCASE2"))
            {
                pParms.dwMaxSlavesProcessedPerCycle = 1; //Note that this may slow down the network start-up
            }

            if (IsCmdLineParamSet("TESTCASE2"))
            {
                // default() gives the enum's zero value.
                pParms.dwLogLevel = default(DN_EC_LOG_LEVEL);
            }

            DN_EC_T_INITRASPARAMS tRasParms = new DN_EC_T_INITRASPARAMS();
            tRasParms.abyIpAddr = new byte[4];
            tRasParms.abyIpAddr[0] = 127;
            tRasParms.abyIpAddr[1] = 0;
            tRasParms.abyIpAddr[2] = 0;
            tRasParms.abyIpAddr[3] = 1;
            string[] ipV4Parts = tb_RemoteIPAddress.Text.Split(".".ToCharArray());
            if ((null != ipV4Parts) && (4 == ipV4Parts.Length))
            {
                for (int i = 0; i < 4; i++)
                {
                    tRasParms.abyIpAddr[i] = byte.Parse(ipV4Parts[i]);
                }
            }

            DN_EC_T_INIT_MBXGATEWAY_PARMS mbxParms = null; // disable mailbox gateway by default

            // set port
            tRasParms.wPort = UInt16.Parse(nup_RemotePort.Text);

            // perform initialization 
            eRetVal = m_oEcMasterDotNet.Init(0, null, tRasParms, mbxParms, false);

            if (eRetVal == ECError.EC_E_NOERROR)
            {
                // set current state
                DN_EC_T_STATE eState = m_oEcMasterDotNet.GetMasterState();
                // The same state is passed as old and new so the state display is refreshed
                // without a transition.
                MasterStateChangedHandler(eState, eState);
            }

            // This shows the state even when Init failed. The registration below then decides
            // whether the fields are reset to "Uninitialized".
            tb_CurMasterState.Text = EcStateToString(m_oEcMasterDotNet.GetMasterState());
            tb_ReqMasterState.Text = EcStateToString(m_oEcMasterDotNet.GetMasterState());


            //Register this app
            DN_EC_T_REGISTERRESULTS oRegisterResults = new DN_EC_T_REGISTERRESULTS();
            // This first registration is released again at once. The results that are kept come
            // from the second registration further down. m_bMasterInitialized is set only after
            // the first registration succeeds, so a failure here leaves the flag as it was.
            eRetVal = m_oEcMasterDotNet.RegisterClient(out oRegisterResults);
            if (eRetVal != ECError.EC_E_NOERROR)
            {
                MessageBox.Show("Could not register client! Error text: " + m_oEcMasterDotNet.GetErrorText(eRetVal));
                tb_CurMasterState.Text = "Uninitialized";
                tb_ReqMasterState.Text = "Uninitialized";
                UpdateScanBusState(false);
                return;
            }
            else
            {
                UpdateScanBusState(true);
                m_oEcMasterDotNet.UnregisterClient();
            }

            m_bMasterInitialized = true;

            //Register this app again
            eRetVal = m_oEcMasterDotNet.RegisterClient(out oRegisterResults);
            if (eRetVal != ECError.EC_E_NOERROR)
            {
                MessageBox.Show("Could not register client! Error text: " + m_oEcMasterDotNet.GetErrorText(eRetVal));
                tb_CurMasterState.Text = "Uninitialized";
                tb_ReqMasterState.Text = "Uninitialized";
                UpdateScanBusState(false);
                return;
            }

            //Init Variables
            m_pProcessDataIn = oRegisterResults.pbyPDIn;
            m_pProcessDataOut = oRegisterResults.pbyPDOut;
            m_dwProcDataInSize = oRegisterResults.dwPDInSize;
            m_dwProcDataOutSize = oRegisterResults.dwPDOutSize;

            UpdateScanBusState(true);

            StoreApplicationParameter();

            tb_CurMasterState.Text = EcStateToString(m_oEcMasterDotNet.GetMasterState());
            tb_ReqMasterState.Text = EcStateToString(m_oEcMasterDotNet.GetMasterState());

            //If no topology is available do a Scanbus
            if (m_oEcMasterDotNet.GetNumConfiguredSlaves() == 0)
            {
                m_oEcMasterDotNet.RestartScanBus(0, false, false/* m_bOnlyBusSlaves - no gateway */);
            }
            else
            {
                UpdateSlaveTree();
                return;
            }

            tb_CurMasterState.Text = "Uninitialized";
            tb_ReqMasterState.Text = "Uninitialized";
            UpdateScanBusState(false);
        }

        private void MasterStateChangeWorker(uint dwTimeout, DN_EC_T_STATE eReqState)
        {
            ECError eRetVal = ECError.EC_E_ERROR;
            eRetVal = m_oEcMasterDotNet.SetMasterState(dwTimeout, eReqState);
            if (eRetVal != ECError.EC_E_NOERROR)
            {
                DbgMsgHookCallback("### Could not set master state operational: " + m_oEcMasterDotNet.GetErrorText(eRetVal));
            }
        }
        #endregion // Initialize / Shutdown the EC-Master       

        #region Tools for converting EC values
        private string EcStateToString(DN_EC_T_STATE eState)
        {
            string szState = eState.ToString();
            int nState;
            // Enum.ToString returns digits when the value has no named member. Those digits are
            // shown as hex instead, e.g. 3 becomes "0x03".
            if (Int32.TryParse(szState, out nState))
            {
                szState = String.Format("0x{0:X2}", nState);
            }
            return szState;
        }

        private string EcStatusCodeToString(UInt16 wAlStatusCode)
        {
            // see ETG1000.6
            string szStatusCode;

            switch (wAlStatusCode)
            {
                case 0x0000: szStatusCode = "No error"; break;
                case 0x0001: szStatusCode = "Unspecified error"; break;
                case 0x0011: szStatusCode = "Invalid requested state change"; break;
                case 0x0012: szStatusCode = "Unknown requested state"; break;
                case 0x0013: szStatusCode = "Bootstrap not supported"; break;
                case 0x0014: szStatusCode = "No valid firmware"; break;
                case 0x0015: szStatusCode = "Invalid mailbox configuration 1"; break;
                case 0x0016: szStatusCode = "Invalid mailbox configuration 2"; break;
                case 0x0017: szStatusCode = "Invalid sync manager configuration"; break;
                case 0x0018: szStatusCode = "No valid inputs available"; break;
                case 0x0019: szStatusCode = "No valid outputs available"; break;
                case 0x001A: szStatusCode = "Synchronization error"; break;
                case 0x001B: szStatusCode = "Sync manager watchdog"; break;
                case 0x001C: szStatusCode = "Invalid Sync Manager Types"; break;
                case 0x001D: szStatusCode = "Invalid Output Configuration"; break;
                case 0x001E: szStatusCode = "Invalid Input Configuration"; break;
                case 0x001F: szStatusCode = "Invalid Watchdog Configuration"; break;
                case 0x0020: szStatusCode = "Slave needs cold restart"; break;
                case 0x0021: szStatusCode = "Slave needs INIT"; break;
                case 0x0022: szStatusCode = "Slave needs PREOP"; break;
                case 0x0023: szStatusCode = "Slave needs SAFEOP"; break;
                case 0x002D: szStatusCode = "Invalid Output FMMU Configuration"; break;
                case 0x002E: szStatusCode = "Invalid Input FMMU Configuration"; break;
                case 0x0030: szStatusCode = "Invalid DC SYNCH Configuration"; break;
                case 0x0031: szStatusCode = "Invalid DC Latch Configuration"; break;
                case 0x0032: szStatusCode = "PLL Error"; break;
                case 0x0033: szStatusCode = "Invalid DC IO Error"; break;
                case 0x0034: szStatusCode = "Invalid DC Timeout Error"; break;
                case 0x0042: szStatusCode = "MBX_EOE"; break;
                case 0x0043: szStatusCode = "MBX_COE"; break;
                case 0x0044: szStatusCode = "MBX_FOE"; break;
                case 0x0045: szStatusCode = "MBX_SOE"; break;
                case 0x004F: szStatusCode = "MBX_VOE"; break;
                // Codes not in the table are shown as four hex digits, e.g. 0x0050 becomes
                // "0x0050".
                default: szStatusCode = String.Format("0x{0:X4}", wAlStatusCode); break;
            }
            return szStatusCode;
        }

        private string EcDeviceStateToString(EcDeviceState eState)
        {
            string szState = eState.ToString();
            int nState;
            if (Int32.TryParse(szState, out nState))
            {
                szState = String.Format("0x{0:X2}", nState);
            }
            return szState;
        }
        #endregion //Tools for converting EC values

        #region Master Configuration
        private void PerformScanbus(uint dwTimeout)
        {
            ECError eRetVal = ECError.EC_E_ERROR;
            eRetVal = m_oEcMasterDotNet.RestartScanBus(dwTimeout, false, false);
            if (eRetVal != ECError.EC_E_NOERROR)
            {
                DbgMsgHookCallback("### Could not start BusTopology Scan: " + m_oEcMasterDotNet.GetErrorText(eRetVal));
            }
        }
        #endregion // Master Configuration
        #endregion // EC-Master Functions
        #region CEcDevice Functions
        private void SlaveStateChangeWorker(uint dwSlaveId, EcDeviceState eReqState, uint dwTimeout)
        {
            ECError eRetVal = ECError.EC_E_ERROR;
            eRetVal = m_oEcMasterDotNet.SetSlaveState(dwSlaveId, (UInt16)eReqState, dwTimeout);
            if (eRetVal != ECError.EC_E_NOERROR)
            {
                DbgMsgHookCallback("### Could not set slave state: " + m_oEcMasterDotNet.GetErrorText(eRetVal));
            }
            // The displayed state is refreshed even when the request failed, so it shows the
            // device's actual state.
            UpdateSlaveStateInfo(dwSlaveId);
        }
        #endregion // CEcDevice Functions

        #region EC-SDK Functions
        #region Read/Write Registers
        private void WriteSlaveRegister(UInt16 wSlaveAddress, UInt16 wRegisterOffset, byte[] arrbyData, UInt16 wLen, uint dwTimeout)
        {
            ECError eRetVal = ECError.EC_E_ERROR;

            eRetVal = m_oEcMasterDotNet.WriteSlaveRegister(true, wSlaveAddress, wRegisterOffset, arrbyData, wLen, dwTimeout);
            if (eRetVal != ECError.EC_E_NOERROR)
            {
                tb_Reg_ReadData.Text = m_oEcMasterDotNet.GetErrorText(eRetVal);
            }
            else
            {
                // Each byte becomes two hex digits and a space, appended to the existing text. For
                // example, {0x0A, 0xFF} adds "0A FF ".
                foreach (byte by in arrbyData)
                {
                    tb_Reg_ReadData.Text += by.ToString("X02") + " ";
                }
            }
        }
        private void ReadSlaveRegister(UInt16 wSlaveAddress, UInt16 wRegisterOffset, UInt16 wLen, uint dwTimeout)
        {
            ECError eRetVal = ECError.EC_E_ERROR;
            // The buffer length is wLen. A length of 0 gives an empty buffer and no output bytes.
            byte[] arrData = new byte[wLen];

            eRetVal = m_oEcMasterDotNet.ReadSlaveRegister(true, wSlaveAddress, wRegisterOffset, arrData, wLen, dwTimeout);
            if (eRetVal != ECError.EC_E_NOERROR)
            {
                tb_Reg_ReadData.Text = m_oEcMasterDotNet.GetErrorText(eRetVal);
            }
            else
            {
                foreach (byte by in arrData)
                {
                    tb_Reg_ReadData.Text += by.ToString("X02") + " ";
                }
            }
        }
        #endregion // Read/Write Registers

        #region Read DeviceName, DeviceType
        private void UploadDeviceName(UInt16 wSlaveAddress, uint dwTimeout)
        {
            String strDeviceName = String.Empty;
            ECError eRetVal = ECError.EC_E_ERROR;
            uint dwSlaveID = CEcWrapperDotNet.s_INVALID_SLAVE_ID;
            uint dwOutBufSize = 0;

            byte[] byData = new byte[1000];

            // The upload is addressed by slave ID, so the station address is translated first.
            dwSlaveID = m_oEcMasterDotNet.GetSlaveId(wSlaveAddress);

            eRetVal = m_oEcMasterDotNet.CoeSdoUpload(dwSlaveID, 0x1008, 0, byData, 1000, out dwOutBufSize, dwTimeout, 0);
            if (eRetVal != ECError.EC_E_NOERROR)
            {
                tb_dn_DeviceName.Text = m_oEcMasterDotNet.GetErrorText(eRetVal);
            }
            else
            {
                strDeviceName = System.Text.ASCIIEncoding.ASCII.GetString(byData);
                tb_dn_DeviceName.Text = strDeviceName;
            }
        }

        private void UploadDeviceIdentity(UInt16 wSlaveAddress, uint dwTimeout)
        {
            COE_OBJ1018 oCoeObj1018 = new COE_OBJ1018();
            ECError eRetVal = ECError.EC_E_ERROR;
            uint dwOutBufSize = 0;
            uint dwSlaveID = CEcWrapperDotNet.s_INVALID_SLAVE_ID;
            // 18 = 2 bytes for subindex 0, padded to 16 bits under complete access, plus four
            // 4-byte entries for subindexes 1 to 4.
            byte[] arrbySdo = new byte[18]; //Max 1018 Size
            bool bCompleteAccess = cb_CoE_DeviceCompleteAccess.Checked;

            dwSlaveID = m_oEcMasterDotNet.GetSlaveId(wSlaveAddress);

            if (bCompleteAccess)
            {
                // The last argument is the complete access flag, 1 for on, matching the mapping in
                // SDOUpload.
                eRetVal = m_oEcMasterDotNet.CoeSdoUpload(dwSlaveID, 0x1018, 0, arrbySdo, 18, out dwOutBufSize, dwTimeout, 1);
                if (eRetVal == ECError.EC_E_NOERROR)
                {
                    oCoeObj1018 = COE_OBJ1018.Create(arrbySdo);
                }
            }
            else
            {
                // The loop runs at most once and serves as a block that breaks on the first failed
                // upload. eRetVal then holds that error, and the subindexes after it are not read.
                while (true)
                {
                    oCoeObj1018 = new COE_OBJ1018();

                    eRetVal = m_oEcMasterDotNet.CoeSdoUpload(dwSlaveID, 0x1018, 0, arrbySdo, 1, out dwOutBufSize, dwTimeout, 0);
                    if (eRetVal != ECError.EC_E_NOERROR) break;

                    oCoeObj1018.wSubIndex0 = arrbySdo[0];

                    eRetVal = m_oEcMasterDotNet.CoeSdoUpload(dwSlaveID, 0x1018, 1, arrbySdo, 4, out dwOutBufSize, dwTimeout, 0);
                    if (eRetVal != ECError.EC_E_NOERROR) break;

                    // The same buffer is reused for each subindex. Only its first 4 bytes are
                    // meaningful after each upload, and BitConverter reads them in machine byte
                    // order.
                    oCoeObj1018.dwVendorID = BitConverter.ToUInt32(arrbySdo, 0);

                    eRetVal = m_oEcMasterDotNet.CoeSdoUpload(dwSlaveID, 0x1018, 2, arrbySdo, 4, out dwOutBufSize, dwTimeout, 0);
                    if (eRetVal != ECError.EC_E_NOERROR) break;

                    oCoeObj1018.dwProductcode = BitConverter.ToUInt32(arrbySdo, 0);

                    eRetVal = m_oEcMasterDotNet.CoeSdoUpload(dwSlaveID, 0x1018, 3, arrbySdo, 4, out dwOutBufSize, dwTimeout, 0);
                    if (eRetVal != ECError.EC_E_NOERROR) break;

                    oCoeObj1018.dwRevision = BitConverter.ToUInt32(arrbySdo, 0);

                    eRetVal = m_oEcMasterDotNet.CoeSdoUpload(dwSlaveID, 0x1018, 4, arrbySdo, 4, out dwOutBufSize, dwTimeout, 0);
                    if (eRetVal != ECError.EC_E_NOERROR) break;

                    oCoeObj1018.dwSerialnumber = BitConverter.ToUInt32(arrbySdo, 0);

                    break;
                }
            }
            // One failed subindex puts the error text in all four boxes, including fields that
            // were read successfully.
            if (eRetVal != ECError.EC_E_NOERROR)
            {
                tb_di_VendorId.Text = m_oEcMasterDotNet.GetErrorText(eRetVal);
                tb_di_ProductCode.Text = m_oEcMasterDotNet.GetErrorText(eRetVal);
                tb_di_Revision.Text = m_oEcMasterDotNet.GetErrorText(eRetVal);
                tb_di_Serial.Text = m_oEcMasterDotNet.GetErrorText(eRetVal);
            }
            else
            {
                tb_di_VendorId.Text = "0x" + oCoeObj1018.dwVendorID.ToString("X");
                tb_di_ProductCode.Text = "0x" + oCoeObj1018.dwProductcode.ToString("X");
                tb_di_Revision.Text = "0x" + oCoeObj1018.dwRevision.ToString("X");
                tb_di_Serial.Text = "0x" + oCoeObj1018.dwSerialnumber.ToString("X");
            }
        }
        #endregion // Read DeviceName, DeviceType

        #region CoE functions
        private void SDOUpload(UInt16 wSlaveAddress, UInt16 wIndex, byte bySubIndex, UInt32 dwSize, bool bCompleteAccess, uint dwTimeout)
        {
            ECError eRetVal = ECError.EC_E_ERROR;
            byte[] pbyData = new byte[dwSize];
            uint dwOutBufSize = 0;

            uint dwSlaveID = m_oEcMasterDotNet.GetSlaveId(wSlaveAddress);

            eRetVal = m_oEcMasterDotNet.CoeSdoUpload(dwSlaveID, wIndex, bySubIndex, pbyData, dwSize, out dwOutBufSize, dwTimeout, bCompleteAccess ? (uint)1 : (uint)0);

            if (eRetVal != ECError.EC_E_NOERROR)
            {
                tb_CoE_ReadData.Text = m_oEcMasterDotNet.GetErrorText(eRetVal);
            }
            else
            {
                // Bytes are appended to whatever the box already holds.
                for (int n = 0; n < pbyData.Length; n++)
                {
                    tb_CoE_ReadData.Text += pbyData[n].ToString("X02") + " ";
                    // The loop stops after index 101, so at most 102 bytes are shown, e.g. "00 01
                    // ... 65 ".
                    if (n > 100) { break; }
                }
            }
        }

        private void SDODownload(UInt16 wSlaveAddress, UInt16 wIndex, byte bySubIndex, byte[] arrbyData, uint dwSize, bool bCompleteAccess, uint dwTimeout)
        {
            ECError eRetVal = ECError.EC_E_NOERROR;
            uint dwSlaveID = CEcWrapperDotNet.s_INVALID_SLAVE_ID;

            dwSlaveID = m_oEcMasterDotNet.GetSlaveId(wSlaveAddress);

            eRetVal = m_oEcMasterDotNet.CoeSdoDownload(dwSlaveID, wIndex, bySubIndex, arrbyData, dwSize, dwTimeout, bCompleteAccess ? (uint)1 : (uint)0);
            
            if (eRetVal != ECError.EC_E_NOERROR)
            {
                tb_CoE_ReadData.Text = m_oEcMasterDotNet.GetErrorText(eRetVal);
            }
            else
            {
                // The box is cleared first, so only the echo of the bytes just written is shown.
                tb_CoE_ReadData.Text = "";
                foreach (byte byTemp in arrbyData)
                {
                    tb_CoE_ReadData.Text += byTemp.ToString("X02") + " ";
                }
            }
        }

        private void ReadObjectDictionaryWorker(UInt16 wSlaveAddress, uint dwTimeout)
        {
            Cursor.Current = Cursors.WaitCursor;
            uint dwSlaveID = m_oEcMasterDotNet.GetSlaveId(wSlaveAddress);
            IntPtr hMbxTferObject = IntPtr.Zero;
            if (ECError.EC_E_NOERROR == m_oEcMasterDotNet.MbxTferCreate(0, 256, out hMbxTferObject))
            {
                UInt16[] oODList;
                UInt32 dwListSize = 2248;
                UInt32 dwUsedSize = 0;
                ECError eRetVal = ECError.EC_E_ERROR;
                tv_coe_dictionary.BeginUpdate();

                eRetVal = m_oEcMasterDotNet.CoeGetODList(dwSlaveID, DN_EC_T_COE_ODLIST_TYPE.ALL_OBJECTS, out oODList, dwListSize, out dwUsedSize, dwTimeout);
                if (eRetVal != ECError.EC_E_NOERROR)
                {
                    tv_coe_dictionary.Nodes.Add(m_oEcMasterDotNet.GetErrorText(eRetVal));
                }
                else
                {
                    foreach (UInt16 ushIndex in oODList)
                    {
                        // The object list is treated as zero-terminated. Entries after the first 0
                        // are ignored.
                        if (ushIndex == 0) { break; }

                        TreeNode oCoeNode;
                        DN_EC_T_COE_OBDESC oCoeObDesc;

                        eRetVal = m_oEcMasterDotNet.CoeGetObjectDesc(dwSlaveID, ushIndex, out oCoeObDesc, dwTimeout);
                        if (eRetVal == ECError.EC_E_NOERROR)
                        {
                            oCoeNode = tv_coe_dictionary.Nodes.Add("0x" + ushIndex.ToString("X") + " : " + oCoeObDesc.pchObName);

                            //Actual Subindex
                            eRetVal = UpdateSubIndexListOfObjectDictionary(hMbxTferObject, dwSlaveID, dwTimeout, oCoeNode, ushIndex, oCoeObDesc, 1);
                            // Any failed description or subindex read ends the walk. Objects after
                            // that point are not listed.
                            if (eRetVal != ECError.EC_E_NOERROR) { break; }
                        }
                        else
                        {
                            break;
                        }
                    }
                }
            }

            tv_coe_dictionary.EndUpdate();

            // The transfer object is deleted only when MbxTferCreate produced a handle.
            if (hMbxTferObject != IntPtr.Zero) { m_oEcMasterDotNet.MbxTferDelete(hMbxTferObject); }
            Cursor.Current = Cursors.Default;
        }
        #endregion // CoE functions

        #region FoE

        private void FOEUpload(UInt16 wSlaveAddress, String strFileNameMaster, String strFileNameSlave, uint dwFileNameLen, uint dwSize, uint dwPassWd, uint dwTimeout)
        {
            ECError eRetVal = ECError.EC_E_ERROR;
            uint dwOutBufSize = 0;
            FileStream fsFile;
            uint dwSlaveID = 0;

            System.Byte[] byData = new byte[dwSize];

            dwSlaveID = m_oEcMasterDotNet.GetSlaveId(wSlaveAddress);

            eRetVal = m_oEcMasterDotNet.FoeFileUpload(dwSlaveID, strFileNameSlave, dwFileNameLen, byData, dwSize, out dwOutBufSize, dwPassWd, dwTimeout);

            if (eRetVal != ECError.EC_E_NOERROR)
            {
                tb_FoeFile.Text = String.Empty;
                tb_FoeResult.Text = m_oEcMasterDotNet.GetErrorText(eRetVal);
            }
            else
            {
                // The whole buffer is decoded as ASCII for display. The file on disk gets only the
                // received length.
                tb_FoeFile.Text = System.Text.ASCIIEncoding.ASCII.GetString(byData);

                // The handler is called directly with null arguments to re-render the file box in
                // binary form. It runs only when binary view is selected.
                if (rb_Binary.Checked) rb_Binary_CheckedChanged(null, null);

                //RECEIVE FILE
                try
                {
                    fsFile = File.Create(strFileNameMaster);
                }
                catch (Exception e)
                {
                    tb_FoeResult.Text = e.Message;
                    return;
                }
                try
                {
                    // Only the bytes actually received are written. For example, dwSize 1000 with
                    // 300 bytes received gives a 300-byte file.
                    fsFile.Write(byData, 0, Math.Min(byData.Length, (int)dwOutBufSize));
                }
                catch (Exception e)
                {
                    tb_FoeResult.Text = e.Message;
                    // The stream is closed on the error path too, so the file is not left locked.
                    fsFile.Close();
                    return;
                }
                fsFile.Close();
                tb_FoeResult.Text = "File upload success ";
            }
        }

        private void FOEDownload(UInt16 wSlaveAddress, String strFileNameMaster, String strFileNameSlave, uint dwFileNameLen, uint dwPassWd, uint dwTimeout)
        {
            ECError eRetVal = ECError.EC_E_ERROR;
            uint dwSlaveID = 0;

            dwSlaveID = m_oEcMasterDotNet.GetSlaveId(wSlaveAddress);

            //SEND FILE
            FileStream fsFile;
            try
            {
                fsFile = File.OpenRead(strFileNameMaster);
            }
            catch (Exception e)
            {
                tb_FoeResult.Text = e.Message;
                return;
            }
            // The buffer is one byte longer than the file. dwOutBufSize is the exact file length,
            // so the extra byte is not sent.
            byte[] pbyBuffer = new byte[fsFile.Length + 1];
            uint dwOutBufSize = Convert.ToUInt32(fsFile.Length);
            try
            {
                fsFile.Read(pbyBuffer, 0, Convert.ToInt32(fsFile.Length));
                fsFile.Close();
            }
            catch (Exception e)
            {
                tb_FoeResult.Text = e.Message;
                fsFile.Close();
                return;
            }
            eRetVal = m_oEcMasterDotNet.FoeFileDownload(dwSlaveID, strFileNameSlave, dwFileNameLen, pbyBuffer, dwOutBufSize, dwPassWd, dwTimeout);

            if (eRetVal != ECError.EC_E_NOERROR)
            {
                tb_FoeFile.Text = String.Empty;
                tb_FoeResult.Text = m_oEcMasterDotNet.GetErrorText(eRetVal);
            }
            else
            {
                tb_FoeFile.Text = System.Text.ASCIIEncoding.ASCII.GetString(pbyBuffer);
                tb_FoeResult.Text = "File download success ";

                if (rb_Binary.Checked) rb_Binary_CheckedChanged(null, null);
            }
        }
        #endregion // FoE
        #endregion // EC-SDK Functions
        #region Error Destroy(Form closing)
        private void SlaveTestApplication_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The timer is stopped first so no tick runs while the master is being torn down.
            m_oTimer.Stop();
            m_oTimer = null;

            // Closing always proceeds, even if deinitialisation reports a problem.
            e.Cancel = false;

            //This may happen if Object has created before Master
            if (m_oEcMasterDotNet != null)
            {
                DeInitializeMaster();
            }

            // Parameters are stored after deinitialisation, so closing saves them even if connect
            // never succeeded.
            StoreApplicationParameter();
        }
        #endregion // Error Destroy(Form closing)
        #region Declarations
        private bool m_bMasterInitialized = false;
        private CEcMasterDotNet m_oEcMasterDotNet = null;

        private Timer m_oTimer = null;

        private List<NetworkInterface> m_oIpInterfaceList = new List<NetworkInterface>();
        private List<NetworkInterface> m_oIpInterfaceListRed = new List<NetworkInterface>();

        private byte m_byWorkProcessData = 0;


        // PROCESS DATA
        private IntPtr m_pProcessDataIn = IntPtr.Zero;                    // pointer to process data input memory provided by the master
        private IntPtr m_pProcessDataOut = IntPtr.Zero;                   // pointer to process data output memory provided by the master
        private uint m_dwProcDataInSize = 0;                    // size of process data input memory
        private uint m_dwProcDataOutSize = 0;                   // size of process data output memory
        private uint m_dwNotCountCWKC = 0;
        private uint m_dwNotCountNotAllDevOp = 0;
        private uint m_dwFrameLossCount = 0;

        #endregion // Declarations

        #region Code Created by Designer
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

       #endregion
    }
}
