using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using EcWrapperDotNet;

namespace EcSlaveTestApplication
{
    /// <summary>
    /// Test Application Form.
    /// </summary>
    /// With this test application one can perform different basic EtherCAT operations.
    public partial class EcSlaveTestApplication : System.Windows.Forms.Form
    {
        private void tss_MasterState_DropDownItemClicked(object sender, System.Windows.Forms.ToolStripItemClickedEventArgs e)
        {
            // INIT is kept if the clicked item matches none of the entries below.
            DN_EC_T_STATE eMasterReqState = DN_EC_T_STATE.EC_E_STATE_INIT;

            // State changes are ignored when there is no master or no configured device.
            if((null==m_oEcMasterDotNet) || (0==m_oEcMasterDotNet.GetNumConfiguredSlaves()) )
            {
                return;
            }

            if (e.ClickedItem == set_ms_init)
                eMasterReqState = DN_EC_T_STATE.EC_E_STATE_INIT;
            if (e.ClickedItem == set_ms_preop)
                eMasterReqState = DN_EC_T_STATE.EC_E_STATE_PREOP;
            if (e.ClickedItem == set_ms_safeOp)
                eMasterReqState = DN_EC_T_STATE.EC_E_STATE_SAFEOP;
            if (e.ClickedItem == set_ms_operational)
                eMasterReqState = DN_EC_T_STATE.EC_E_STATE_OPERATIONAL;
            tb_ReqMasterState.Text = EcStateToString(eMasterReqState);
            MasterStateChangeDelegate s = new MasterStateChangeDelegate(MasterStateChangeWorker);
            // Delegate.BeginInvoke runs the worker on a thread-pool thread, so the UI stays
            // responsive during the state change. The worker must marshal any control access
            // itself.
            s.BeginInvoke((uint)nud_StateChangeTimeout.Value, eMasterReqState, null, null);
        }

        private void tc_navigation_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            UpdateTabbedViewContentsOnSelection();
        }

        private void tv_Topology_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            UpdateTabbedViewContentsOnSelection();
        }

        private void logoPanel_DoubleClick(object sender, System.EventArgs e)
        {
            System.Diagnostics.Process.Start("http://www.manufacturer.example");
        }

        private void exitToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }

        private void aboutToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            About a = new About();
            a.ShowDialog();
        }

        private void saveToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            dlgSaveFileDialog.Filter = "Log Files (*.log)|*.log";
            DialogResult oRes = dlgSaveFileDialog.ShowDialog();
            if (oRes != DialogResult.OK)
                return;
            try
            {
                FileStream fs = System.IO.File.Create(dlgSaveFileDialog.FileName);
                try
                {
                    ASCIIEncoding oASCII = new ASCIIEncoding();
                    // ASCII gives one byte per character, so the byte count equals Text.Length.
                    // Characters outside ASCII are written as '?'.
                    fs.Write (oASCII.GetBytes(tb_LogOutput.Text), 0, tb_LogOutput.Text.Length);
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Creating file failed: " + ex.Message);
                }
                // The inner catch handles write errors, so the stream is closed after both success
                // and failure.
                fs.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Creating file failed: " + ex.Message);
            }
        }

        private void copyToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            System.Windows.Forms.Clipboard.SetText(tb_LogOutput.Text);
        }

        private void clearToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            tb_LogOutput.Clear();
        }

        private void btn_InitializeMaster_Click(object sender, System.EventArgs e)
        {
            StoreApplicationParameter();
            InitializeMaster();
            
            // The bus scan starts only after a successful initialization. Master state control is
            // enabled only when configured devices exist.
            if (m_bMasterInitialized) {
                if(0!=m_oEcMasterDotNet.GetNumConfiguredSlaves())
                {
                    gb_MasterState.Enabled = true;
                }
                gb_Bustopology.Enabled = true;
                BusTopologyDelegate oDel = new BusTopologyDelegate (PerformScanbus);
                oDel.BeginInvoke((uint)nud_ScanBusTimeout.Value, null, null);
                btn_DeInitializeMaster.Enabled = true;
                btn_InitializeMaster.Enabled = false;
            }
        }

        private void btn_DeInitializeMaster_Click(object sender, System.EventArgs e)
        {
            // The master is shut down first, then the UI is reset, and InitMasterObject runs last.
            DeInitializeMaster();
            gb_Bustopology.Enabled = false;
            gb_MasterState.Enabled = false;
            btn_DeInitializeMaster.Enabled = false;
            btn_InitializeMaster.Enabled = true;
            tb_CurMasterState.Text = "Uninitialized";
            tb_ReqMasterState.Text = "Uninitialized";
            UpdateScanBusState(false);
            tv_Topology.Nodes.Clear();
            InitMasterObject();
        }

        private void btn_MS_StateChange_Click(object sender, System.EventArgs e)
        {
            DN_EC_T_STATE eMasterReqState = DN_EC_T_STATE.EC_E_STATE_UNKNOWN;

            eMasterReqState = (DN_EC_T_STATE) ((Button) sender).Tag;
            tb_ReqMasterState.Text = EcStateToString(eMasterReqState);
            MasterStateChangeDelegate s = new MasterStateChangeDelegate(MasterStateChangeWorker);
            s.BeginInvoke((uint)nud_StateChangeTimeout.Value, eMasterReqState, null, null);
        }

        private void btn_PerformScanBus_Click(object sender, System.EventArgs e)
        {
            BusTopologyDelegate oDel = new BusTopologyDelegate (PerformScanbus);
            oDel.BeginInvoke((uint)nud_ScanBusTimeout.Value, null, null);
        }

        private void btn_SS_StateChange_Click(object sender, System.EventArgs e)
        {
            EcDeviceState eSlaveReqState = EcDeviceState.Unknown;

            eSlaveReqState = (EcDeviceState) ((Button) sender).Tag;
            tb_SS_ReqState.Text = EcDeviceStateToString(eSlaveReqState);
            uint dwSlavId = 0;
            dwSlavId = m_oEcMasterDotNet.GetSlaveId(ushort.Parse(tb_slave_slavefaddr.Text));
            // Control.BeginInvoke queues the worker on the UI thread, so unlike the master state
            // change it blocks the form while it runs.
            BeginInvoke(new SlaveStateChangeDelegate(SlaveStateChangeWorker), 
                        dwSlavId, eSlaveReqState, (uint)nud_StateChangeTimeout.Value);
        }

        private void tb_slave_slavefaddr_TextChanged(object sender, System.EventArgs e)
        {
            ushort fixedAddr = 0;
            uint dwSlaveId = 0;
            bool bMasterSelected = false;
            bool bUnmanagedSlaveSelected = false;

            if ("" == tb_slave_slavefaddr.Text) {
                // empty textbox in unloaded dialog
                UpdateSlaveMetaData(fixedAddr);
                return;
            }

            fixedAddr = UInt16.Parse(tb_slave_slavefaddr.Text);
            // With no configured devices every address counts as unmanaged, and address 1 also
            // marks the master. With configured devices, address 0 is the master.
            if (0 == m_oEcMasterDotNet.GetNumConfiguredSlaves())
            {
                // if master is initialized but no slaves are configured, we allow address 1 which represents the master
                if (1 == fixedAddr)
                {
                    bMasterSelected = true;
                }
                bUnmanagedSlaveSelected = true;
            }
            else
            {
                bUnmanagedSlaveSelected = false;

                if (0 == fixedAddr)
                {
                    bMasterSelected = true;
                }
                
                dwSlaveId = m_oEcMasterDotNet.GetSlaveId(fixedAddr);
                
                // An id of 0xFFFFFFFF means the address has no configured device.
                if (0xFFFFFFFF == dwSlaveId)
                {
                    // slave was added without config
                    bUnmanagedSlaveSelected = true;
                }
            }

            // The master case takes precedence over the unmanaged case.
            if (bMasterSelected)
            {
                tb_SS_CurState.Text = "Master Node";
                tb_SS_ReqState.Text = "Master Node";
                gb_SlaveStateCtrl.Enabled = false;
                gb_SlaveRegister.Enabled = false;
            }
            else if (bUnmanagedSlaveSelected)
            {
                tb_SS_CurState.Text = "Unmanaged Slave";
                tb_SS_ReqState.Text = "Unmanaged Slave";
                tb_SS_Status.Text = "Unmanaged Slave";
                gb_SlaveStateCtrl.Enabled = false;
                gb_SlaveRegister.Enabled = false;
            }
            else
            {
                gb_SlaveStateCtrl.Enabled = true;
                gb_SlaveRegister.Enabled = true;
                UpdateSlaveStateInfo(dwSlaveId);
            }

            UpdateSlaveMetaData(fixedAddr);
        }

        private void cb_PD_CheckedChanged(object sender, System.EventArgs e)
        {
            CheckBox oCB = (CheckBox) sender;
            // Checkboxes without a PDItem tag are not tracked.
            if (oCB.Tag == null)
                return;

            if (oCB.Checked)
            {
                m_arrPDItems.Add ((PDItem)oCB.Tag);
            }
            else
            {
                m_arrPDItems.Remove((PDItem)oCB.Tag);
            }            
        }

        private void btn_UploadDeviceName_Click(object sender, System.EventArgs e)
        {
            if ("" == tb_coe_slavefaddr.Text)
                return;	// empty textbox in unloaded dialog

            ushort wStationAddress = UInt16.Parse(tb_coe_slavefaddr.Text);
            uint dwTimeout = (uint) nud_coe_mailboxtimeout.Value;
            BeginInvoke(new UploadDeviceNameDelegate (UploadDeviceName), 
                        wStationAddress, dwTimeout);
        }

        private void btn_UploadDeviceIdent_Click(object sender, System.EventArgs e)
        {
            if ("" == tb_coe_slavefaddr.Text)
                return;	// empty textbox in unloaded dialog

            ushort wStationAddress = UInt16.Parse(tb_coe_slavefaddr.Text);    
            uint dwTimeout = (uint) nud_coe_mailboxtimeout.Value;
            BeginInvoke(new UploadDeviceIdentityDelegate (UploadDeviceIdentity), 
                        wStationAddress, dwTimeout);
        }

        private void btn_ReadObjectDictionary_Click(object sender, System.EventArgs e)
        {
            // The dictionary tree is cleared even when no address is entered.
            tv_coe_dictionary.Nodes.Clear();
            if ("" == tb_coe_slavefaddr.Text)
                return;	// empty textbox in unloaded dialog
                    
            ushort wStationAddress = UInt16.Parse(tb_coe_slavefaddr.Text);   
            uint dwTimeout = (uint) nud_coe_mailboxtimeout.Value;
            BeginInvoke(new ObjectDictionaryReadDelegate (ReadObjectDictionaryWorker), 
                        wStationAddress, dwTimeout);
        }

        private void tb_coe_slavefaddr_TextChanged(object sender, System.EventArgs e)
        {
            if ("" == tb_coe_slavefaddr.Text)
                return;	// empty textbox in unloaded dialog
            tv_coe_dictionary.Nodes.Clear();
            tb_dn_DeviceName.Text = String.Empty;
            tb_di_VendorId.Text = String.Empty;
            tb_di_ProductCode.Text = String.Empty;
            tb_di_Revision.Text = String.Empty;
            tb_di_Serial.Text = String.Empty;
        }

        private void btn_coe_sdoupload_Click(object sender, System.EventArgs e)
        {
            if ("" == tb_coe_slavefaddr.Text)
                return;	// empty textbox in unloaded dialog

            ushort wStationAddress = UInt16.Parse(tb_coe_slavefaddr.Text);   
            ushort wIndex = (ushort) nud_CoE_Index.Value;
            byte bySubIndex = (byte) nud_CoE_SubIndex.Value;
            uint dwSize = (uint) nud_CoE_Size.Value;
            bool bCA = cb_coe_CompleteAccess.Checked;
            uint dwTimeout = (uint) nud_coe_mailboxtimeout.Value;
            
            tb_CoE_ReadData.Text = String.Empty;
            BeginInvoke(new SDOUploadDelegate (SDOUpload), 
                        wStationAddress, wIndex, bySubIndex, dwSize, bCA, dwTimeout);           

        }

        private void btn_coe_sdodownload_Click(object sender, System.EventArgs e)
        {
            if (("" == tb_coe_slavefaddr.Text)
                || ("" == tb_CoE_WriteData.Text))
                return;	// empty textbox in unloaded dialog

            ushort wStationAddress = UInt16.Parse(tb_coe_slavefaddr.Text);   
            ushort wIndex = (ushort) nud_CoE_Index.Value;
            byte bySubIndex = (byte) nud_CoE_SubIndex.Value;
            uint dwSize = (uint) nud_CoE_Size.Value;
            bool bCA = cb_coe_CompleteAccess.Checked;
            uint dwTimeout = (uint) nud_coe_mailboxtimeout.Value;
            String strErrMsg;
            byte[] oMbxData;

            oMbxData = GetTextboxTextAsHexByteArray (tb_CoE_WriteData, dwSize, out strErrMsg);
            // The write field is cleared only when its text parsed. Otherwise the error message
            // appears in the read field.
            if (null != oMbxData)
            {
                tb_CoE_WriteData.Text = String.Empty;
                BeginInvoke(new SDODownloadDelegate(SDODownload), 
                            wStationAddress, wIndex, bySubIndex, oMbxData, dwSize, bCA, dwTimeout);
            }
            else
                tb_CoE_ReadData.Text = strErrMsg;

        }

        private void tv_coe_dictionary_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            //Set selected Odx fields
            if (null == tv_coe_dictionary.SelectedNode)
                return;

            CoEItem selectedODEntry = (CoEItem) tv_coe_dictionary.SelectedNode.Tag;
            tb_CoE_ReadData.Text = String.Empty;
            nud_CoE_Index.Value = selectedODEntry.Index;
            nud_CoE_SubIndex.Value = selectedODEntry.SubIndex;
            // Bits are rounded up to whole bytes: BitLen 1 gives 1, 12 gives 2, 16 gives 2.
            nud_CoE_Size.Value = (selectedODEntry.BitLen+7)/8;
        }

        private void tv_coe_dictionary_BeforeExpand(object sender, System.Windows.Forms.TreeViewCancelEventArgs e)
        {
            if ("" == tb_coe_slavefaddr.Text)
                return;	// empty textbox in unloaded dialog
                    
            ushort wStationAddress = UInt16.Parse(tb_coe_slavefaddr.Text);   
            uint   dwTimeout = (uint) nud_coe_mailboxtimeout.Value;
            CoEItem rootNode = (CoEItem) e.Node.Nodes[0].Tag;
            uint dwSlaveId = m_oEcMasterDotNet.GetSlaveId(wStationAddress);

            // Expansion only loads children while exactly the one placeholder child is attached.
            if(1!=e.Node.Nodes.Count)
                return; //do not expand if not only the root element is attached as a child
            IntPtr pMbxGetEntryDescTfer = IntPtr.Zero;

            // The transfer object must be deleted on every later exit path, which is why each
            // early return below deletes it.
            if (m_oEcMasterDotNet.MbxTferCreate(0,256, out pMbxGetEntryDescTfer)!=ECError.eEcatError_SUCCESS)
            {
                return;
            }
            //get the number of array elements
            DN_EC_T_COE_OBDESC pObDesc;
            if (m_oEcMasterDotNet.CoeGetObjectDesc(dwSlaveId, rootNode.Index, out pObDesc,dwTimeout) !=ECError.eEcatError_SUCCESS)
            {
                m_oEcMasterDotNet.MbxTferDelete(pMbxGetEntryDescTfer);
                return;
            }
            // This compares against byMaxNumSubIndex-1 to detect that the children were already
            // loaded.
            if (e.Node.Nodes.Count == (pObDesc.byMaxNumSubIndex-1))
            {
                //the related children are already expanded
                m_oEcMasterDotNet.MbxTferDelete(pMbxGetEntryDescTfer);
                return;
            }

            // Redrawing is held back while many nodes are added.
            Cursor.Current = Cursors.WaitCursor;
            tv_coe_dictionary.BeginUpdate();
            // -1 places no limit on the number of subindex entries.
            UpdateSubIndexListOfObjectDictionary(pMbxGetEntryDescTfer, dwSlaveId, dwTimeout,
                e.Node, rootNode.Index, pObDesc, -1);
            tv_coe_dictionary.EndUpdate();
            Cursor.Current = Cursors.Default;
    
            m_oEcMasterDotNet.MbxTferDelete(pMbxGetEntryDescTfer);
            return;
        }

        ECError UpdateSubIndexListOfObjectDictionary(IntPtr pMbxGetEntryDescTfer, uint dwSlaveId, uint dwTimeout,
            TreeNode pCurNode, ushort wIndex, DN_EC_T_COE_OBDESC oObjDesc, int maxEntries)
        {
            ECError dwRetVal = ECError.eEcatError_SUCCESS;
	 
            //remove all subindex node
            while (pCurNode.Nodes.Count > 0)
            {
                pCurNode.Nodes.RemoveAt(0);
            }
    
            byte bEntryDescAccess = (byte)15;

            DN_EC_T_COE_ENTRYDESC pEntryDesc; 
            pEntryDesc = new DN_EC_T_COE_ENTRYDESC();
            // The ushort counter can reach 255 without wrapping. The break keeps the byte cast
            // below in range.
            for (ushort nSubIndex=0; nSubIndex <= oObjDesc.byMaxNumSubIndex; nSubIndex++)
            {
                if (nSubIndex > 255) {
                    break;
                }
                if((maxEntries!=-1) && (pCurNode.Nodes.Count>=maxEntries))
                    break;
                dwRetVal = m_oEcMasterDotNet.CoeGetEntryDesc(dwSlaveId, wIndex, (byte)nSubIndex, 
                    bEntryDescAccess, out pEntryDesc, dwTimeout);
                
                TreeNode pNewSubNode;
                if (0 == nSubIndex)
                {
                    // Subindex 0 is described on the object's own node rather than on a new child.
                    pNewSubNode = pCurNode;
                }
                else
                {
                    // Index 0x6000 with subindex 3 gives the label "0x6000:03".
                    pNewSubNode = pCurNode.Nodes.Add("0x" + wIndex.ToString("X") + ":" + nSubIndex.ToString("00"));
                }
                // On a timeout the node is removed and the rebuild stops. For subindex 0 that node
                // is the expanded node itself.
                if ((Int32)dwRetVal == (Int32)ECError.eEcatError_TIMEOUT)
                {
                    pNewSubNode.Remove();
                    return dwRetVal;
                }
                else if ((UInt32)dwRetVal != (UInt32)ECError.eEcatError_SUCCESS)
                {
                    pNewSubNode.Text = pNewSubNode.Text + " -> " + m_oEcMasterDotNet.GetErrorText(dwRetVal);
                    pNewSubNode.Tag = new CoEItem (wIndex, (byte) nSubIndex, 0, 0, 0);
                    return dwRetVal;
                }

                pNewSubNode.Tag = new CoEItem(wIndex, (byte) nSubIndex, pEntryDesc.byObAccess, pEntryDesc.wDataType, pEntryDesc.wBitLen);
                
                if((0==nSubIndex) &&  ((8==oObjDesc.byObjCode) || (9==oObjDesc.byObjCode)))
                {	// Note: SubIndex 0
                    // no explicit data type information available        
                    if (-1==pNewSubNode.Text.IndexOf('(')) 
                    {
                        pNewSubNode.Text += " " + EntryDescAccessString(pEntryDesc.byObAccess);
                    }
                }
                else
                {
                    // regard special case: data type unknown (e.g. Graycode8)
                    if (0 == pEntryDesc.wDataType)
                    {
                        pNewSubNode.Remove();
                    }
                    else
                    {
                        // normal case
                        pNewSubNode.Text += " : " + pEntryDesc.szObName + " " + EntryDescAccessString(pEntryDesc.byObAccess);
                    }
                }

            }

            return ECError.eEcatError_SUCCESS;
        }
        
        private void btn_pd_Refresh_Click(object sender, System.EventArgs e)
        {
            ProcessDataUpdateDelegate s = new ProcessDataUpdateDelegate(UpdateProcessDataFields);
            s.BeginInvoke(null, null);
        }
        
        private void cb_pd_AutoRefresh_CheckedChanged(object sender, System.EventArgs e)
        {
            if (cb_pd_AutoRefresh.Checked)
            {
                btn_pd_Refresh.Enabled = false;
                nud_pd_RefreshRate.Enabled = false;
                tim_procData.Stop();
                // The interval is set while the timer is stopped. The rate field is disabled
                // during auto refresh, so it cannot change while the timer runs.
                tim_procData.Interval = (int)nud_pd_RefreshRate.Value;
                tim_procData.Enabled = true;
                tim_procData.Start();

            }
            else
            {
                tim_procData.Stop();
                tim_procData.Enabled = false;
                btn_pd_Refresh.Enabled = true;
                nud_pd_RefreshRate.Enabled = true;
            }
        }
        
        private void tim_procData_Tick(object sender, System.EventArgs e)
        {
            ProcessDataUpdateDelegate s = new ProcessDataUpdateDelegate(UpdateProcessDataFields);
            s.BeginInvoke(null, null);
        }
        
        private void SetTextboxTextAsync (TextBox oTextBox, String strText)
        {
            // Calls from worker threads are re-posted to the control's UI thread.
            if(oTextBox.InvokeRequired)
            {
                oTextBox.BeginInvoke(
                    new SetTextboxTextAsyncDelegate(SetTextboxTextAsync), oTextBox, strText);
            }
            else
            {
                if(oTextBox.SelectionStart == oTextBox.Text.Length)
                {
                    oTextBox.Text = strText;
                }
                else
                {
                    int curPos = oTextBox.SelectionStart;
                    oTextBox.Text = strText;
                    oTextBox.SelectionStart = curPos;
                    oTextBox.ScrollToCaret();
                } 
            }
        }

        /// <summary>
        /// Fills a buffer of exactly dwSize bytes from space-separated hex tokens. Extra tokens are
        /// ignored, missing ones leave zeros, and runs of spaces are skipped. "01 ff" with size 4
        /// gives {0x01, 0xFF, 0x00, 0x00}. Returns null with a message on a bad token or when no
        /// byte was read, which includes dwSize 0.
        /// </summary>
        private byte[] GetTextboxTextAsHexByteArray (TextBox oTextBox, uint dwSize,
                                                    out String strErrMsg)
        {
            strErrMsg = "";
            byte[] data = new byte[dwSize];
            String strTextValue = oTextBox.Text;
            uint byteIdx = 0;
    
            foreach(String strByte in strTextValue.Trim().Split(' '))
            {
                if(byteIdx >= dwSize)
                    break;

                if (strByte.Length <= 0)
                    continue;

                int convertedLongValue = 0;

                try 
                {
                    // Parsing in base 16 can yield negative values, for example "FFFFFFFF" gives
                    // -1, so the range check below covers both ends.
                    convertedLongValue = System.Convert.ToInt32(strByte, 16);
                }
                catch (Exception) 
                {
                    strErrMsg = "ERROR: Invalid data format! (e.g. 01 02)";
                    return null;
                }

                if (convertedLongValue < 0 || convertedLongValue > 0xFF)
                {
                    strErrMsg = "ERROR: Invalid data format!";
                    return null;
                }

                data[byteIdx++] = byte.Parse(convertedLongValue.ToString());
            } 

            if (0 == byteIdx)
            {
                strErrMsg = "ERROR: Invalid data format!";
                return null;
            }

            return data;
        }


        public void WriteTextBoxInHexView (TextBox oTextBox, byte[] data, uint len)
        {
            // HexView is to represent a pattern close to the usual hexdump format
            String strTextViewOut = "";
            String strTextPartOut = "";
            uint handled = 0;
    
            // Reads never go past the array, even when len exceeds data.Length.
            for (int i = 0; i < Math.Min(data.Length, len); i++)
            {
                byte oByte = data[i];
                // At the start of each new 16-byte row, the text column of the previous row is
                // appended before the line break.
                if (0 == (handled%16) && handled>0)
                {
                    strTextViewOut += strTextPartOut;
                    strTextPartOut = "";
                    strTextViewOut += Environment.NewLine;
                }
                //index
                if (0 == (handled%16))
                {
                    strTextViewOut += handled.ToString("X04")+":";
                }
                //separator
                if (0 == (handled%8))
                {
                    strTextViewOut += " ";
                    strTextPartOut += " ";
                }
                //hex view
                strTextViewOut += oByte.ToString("X2");
                // print iff it's printable, not representing a control character
                if(oByte < (byte)'!' || oByte > (byte)'~')
                    strTextPartOut += ".";
                else
                    strTextPartOut += ((char) oByte).ToString();
                strTextViewOut += " ";
                handled++;
            }
    
            if (strTextPartOut.Length>0)
            {
                // Pads the last, partial row so its text column lines up with full rows. Each byte
                // takes three characters and there is one extra space at byte 8. For 5 bytes that
                // gives (16-5)*3+1 = 34 spaces; for 10 bytes it gives (16-10)*3 = 18, because the
                // middle space was already written. A full row gives 0.
                int nOffset = (int)(Math.Min(data.Length, len)%16);
                if(nOffset > 0)
                {
                    if(nOffset>8) 
                        nOffset=(16-nOffset)*3;
                    else
                        nOffset=(16-nOffset)*3+1;
                }
                for(int i=0;i<nOffset;i++){
                    strTextViewOut += " ";
                }
                strTextViewOut += strTextPartOut;
            }
            oTextBox.Text = strTextViewOut;

        }

        /// <summary>
        /// Only tokens exactly two characters long are parsed as hex bytes, so offset labels such
        /// as "0000:" are skipped. The temporary buffer is sized to the text length, which bounds
        /// the token count.
        /// </summary>
        public byte[] ReadTextBoxInHexView(TextBox oTextBox)
        {
            if (oTextBox.Text.Length == 0)
                return null;
            String[] vals = oTextBox.Text.Split(' ');
            int i = 0;
            byte[] bTemp = new byte[oTextBox.Text.Length];
            foreach(String str1 in vals){
                if(str1.Trim() != "" && str1.Length==2){
                    bTemp[i++] = Byte.Parse(str1, System.Globalization.NumberStyles.AllowHexSpecifier);
                }
            }
            byte[] bVal = new byte[i];
            for (int j = 0; j < i; j++)
                bVal[j] = bTemp[j];
            return bVal;
        }

        private void UpdateSlaveTree()
        {
            DN_EC_T_SB_STATUS_NTFY_DESC oScanBusResult = new DN_EC_T_SB_STATUS_NTFY_DESC();
            m_oEcMasterDotNet.GetScanBusStatus(out oScanBusResult);

            // For this result code the existing tree is left as it is and not rebuilt.
            if(oScanBusResult.dwResultCode == 0x98110008)
                return;

            tv_Topology.Nodes.Clear();

            TreeNode newSNode;
            TreeNode newMNode = tv_Topology.Nodes.Add("Master");
            DN_EC_T_SLAVE_PROP oSlaveProp = new DN_EC_T_SLAVE_PROP();
            // The master node uses station address 0, matching the address that marks the master
            // when devices are configured.
            oSlaveProp.wStationAddress = 0;
            oSlaveProp.wAutoIncAddr = 1;
            oSlaveProp.achName = "Master";
            newMNode.Tag = new SlaveItem(oSlaveProp, m_oEcMasterDotNet.GetSlaveId(oSlaveProp.wStationAddress));

            // Image indices 0 to 4 follow the state order, and unknown states use 0.
            switch (m_oEcMasterDotNet.GetMasterState())
            {
                case DN_EC_T_STATE.EC_E_STATE_UNKNOWN:
                    newMNode.ImageIndex = 0;
                    break;
                case DN_EC_T_STATE.EC_E_STATE_INIT:
                    newMNode.ImageIndex = 1;
                    break;
                case DN_EC_T_STATE.EC_E_STATE_PREOP:
                    newMNode.ImageIndex = 2;
                    break;
                case DN_EC_T_STATE.EC_E_STATE_SAFEOP:
                    newMNode.ImageIndex = 3;
                    break;
                case DN_EC_T_STATE.EC_E_STATE_OPERATIONAL:
                    newMNode.ImageIndex = 4;
                    break;
                default:
                    newMNode.ImageIndex = 0;
                    break;
            }

            ECError dwRetVal;

            switch ((ECScanBus)oScanBusResult.dwResultCode)
            {
                case ECScanBus.BUSCONFIG_MISMATCH:
                    newMNode.ForeColor = Color.Red;
                    break;
                case ECScanBus.SUCCESS:
                    newMNode.ForeColor = Color.Green;
                    break;
                default:
                    newMNode.ForeColor = Color.LightGray;
                    break;
            }
            
            // Without scanned devices the tree holds only the master node.
            if (0 == oScanBusResult.dwSlaveCount)
            {
                return;
            }

            dwRetVal = ECError.eEcatError_SUCCESS;
            ushort nSlave = 0;
            while (nSlave < oScanBusResult.dwSlaveCount)
            {
                DN_EC_T_GET_SLAVE_INFO oSlaveInfo;
                // Auto-increment addresses count down from 0 as ushort: the first device is 0, the
                // second 0xFFFF, the third 0xFFFE. A failed lookup is logged and skipped, so the
                // tree can have fewer devices than dwSlaveCount.
                dwRetVal = m_oEcMasterDotNet.GetSlaveInfo(false, (ushort)(0-nSlave),out oSlaveInfo);
                if (dwRetVal != ECError.eEcatError_SUCCESS)
                {
                    DbgMsgHookCallback("### Could not GetSlaveInfo! Error Text: " + m_oEcMasterDotNet.GetErrorText(dwRetVal));
                    nSlave++;
                    continue;
                }

                String sName = String.Empty;
                sName = oSlaveInfo.abyDeviceName;
                // Without a device name, the label is built from vendor id and product code, for
                // example "0x2 / 0x1A3".
                if (oSlaveInfo.abyDeviceName.Equals(""))
                {
                    sName +="0x" + oSlaveInfo.dwVendorId.ToString("X");
                    sName += " / 0x" + oSlaveInfo.dwProductCode.ToString("X");                    
                }

                newSNode = newMNode.Nodes.Add(sName);

                oSlaveProp = new DN_EC_T_SLAVE_PROP();
                oSlaveProp.wStationAddress = oSlaveInfo.wPhysAddress;
                oSlaveProp.wAutoIncAddr = (ushort)(0-nSlave);
                oSlaveProp.achName = oSlaveInfo.abyDeviceName;
                newSNode.Tag = new SlaveItem(oSlaveProp, m_oEcMasterDotNet.GetSlaveId(oSlaveProp.wStationAddress));

                switch ((ECScanBus)oSlaveInfo.dwScanBusStatus)
                {
                    case ECScanBus.BUSCONFIG_MISMATCH:
                        newSNode.ForeColor = Color.Red;
                        break;
                    case ECScanBus.SUCCESS:
                        newSNode.ForeColor = Color.Green;
                        break;
                    default:
                        newSNode.ForeColor = Color.LightGray;
                        break;
                }

                // Devices whose scan status is not SUCCESS get no state query, so they keep the
                // default image.
                if ((ECScanBus)oSlaveInfo.dwScanBusStatus != ECScanBus.SUCCESS)
                {
                    nSlave++;
                    continue;
                }

                UInt16 wState = 0;
                UInt16 wConfiguredAddr = 0;
                // The state is read through the configured address, while the node's SlaveItem is
                // keyed by wPhysAddress.
                dwRetVal = m_oEcMasterDotNet.GetSlaveState(m_oEcMasterDotNet.GetSlaveId(oSlaveInfo.wCfgPhyAddress),
                                                    out wState, out wConfiguredAddr);
	            if (dwRetVal == ECError.eEcatError_SUCCESS) 
	            {
		            switch ((EcDeviceState)wState) 
		            {
		            case EcDeviceState.BOOTSTRAP:
			            newSNode.ImageIndex = 0;
			            break;
                    case EcDeviceState.INIT:
			            newSNode.ImageIndex = 1;
			            break;
                    case EcDeviceState.PREOP:
			            newSNode.ImageIndex = 2;
			            break;
                    case EcDeviceState.SAFEOP:
			            newSNode.ImageIndex = 3;
			            break;
                    case EcDeviceState.OP:
			            newSNode.ImageIndex = 4;
			            break;
		            default:
			            newSNode.ImageIndex = 0;
			            break;
		            }
	            }
                nSlave++;
            }
            tv_Topology.ExpandAll();
        }
    }
}
