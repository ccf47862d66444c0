/*
 * A Windows Forms dialog that reads and writes CoE SDO entries of one slave through the
 * EcWrapperDotNet master wrapper. The index constructor looks up the slave's info, and every later
 * request uses the configured physical address from it. The Write and Read buttons take index,
 * subindex, size, the complete-access flag and the timeout from the controls, then queue
 * SDODownload or SDOUpload on the form's message loop with BeginInvoke. Write text is parsed into
 * bytes by GetTextboxTextAsHexByteArray, and both results and error texts end up in the read-only
 * result box.
 */
using EcWrapperDotNet;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace EcSlaveTestApplication
{
    public class csa_RegisterAccessForm : Form
    {
        /// <summary>
        /// Set only by the index constructor; a form built with the parameterless constructor keeps
        /// this null and oSlaveInfo at its default.
        /// </summary>
        private CEcMasterDotNet m_oEcMasterDotNet = null;

        /// <summary>
        /// Filled by GetSlaveInfo; wCfgPhyAddress addresses each SDO request and abyDeviceName is
        /// appended to the name label.
        /// </summary>
        private DN_EC_T_GET_SLAVE_INFO oSlaveInfo;

        //
        // CoE Upload and Download function
        //
        public delegate void SDODownloadDelegate(ushort wSlaveAddress, ushort wIndex, byte bySubIndex, byte[] arrbyData, uint dwSize, bool bCompleteAccess, uint dwTimeout);
        /// <summary>
        /// The signatures match SDODownload and SDOUpload so BeginInvoke can pass the arguments as
        /// an object array; the target runs later on the UI thread, not on a worker thread.
        /// </summary>
        public delegate void SDOUploadDelegate(ushort wSlaveAddress, ushort wIndex, byte bySubIndex, uint dwSize, bool bCompleteAccess, uint dwTimeout);

        //*/////////////////////////////////////////////////////////////////////////////////////////
        /// Constructor
        public csa_RegisterAccessForm()
        {
            InitializeComponent();
        }

        //*/////////////////////////////////////////////////////////////////////////////////////////
        /// Constructor
        public csa_RegisterAccessForm(int index)
        {
            InitializeComponent();

            m_oEcMasterDotNet = new CEcMasterDotNet();
            ECError eErr = 0;
            eErr = m_oEcMasterDotNet.GetSlaveInfo(true, (ushort)index, out oSlaveInfo);
            if (eErr != 0)
            {
                ;
            }
            // Appends to the designer text "Slave Name:", so the label reads "Slave Name: "
            // followed by the device name.
            label_SlaveName.Text += " " + oSlaveInfo.abyDeviceName;
        }


        //*/////////////////////////////////////////////////////////////////////////////////////////
        /// Write CoE data
        private void btn_write_Click(object sender, EventArgs e)
        {
            // An empty box returns silently, while parse errors from below are written to the
            // result box.
            if (tb_CoE_WriteData.Text.Length == 0) return;

            ushort wSlaveAddress = oSlaveInfo.wCfgPhyAddress;
            ushort wIndex = (ushort)nud_CoE_Index.Value;
            byte bySubIndex = (byte)nud_CoE_SubIndex.Value;
            uint dwSize = (uint)nud_CoE_Size.Value;
            bool bCompleteAccess = cb_coe_CompleteAccess.Checked;
            // All values are captured at click time, so edits made before the queued call runs do
            // not change the request.
            uint dwTimeout = (uint)nud_coe_mailboxtimeout.Value;

            string strErrMsg;
            // Returns exactly dwSize bytes or null with a message; for example, size 4 and text
            // "01 0A" give {0x01, 0x0A, 0x00, 0x00}.
            byte[] aData = GetTextboxTextAsHexByteArray(tb_CoE_WriteData, dwSize, out strErrMsg);
            if (aData != null)
            {
                // Cleared only after a successful parse; on failure the text stays so it can be
                // corrected.
                tb_CoE_WriteData.Text = string.Empty;
                this.BeginInvoke(new SDODownloadDelegate(SDODownload), wSlaveAddress, wIndex, bySubIndex, aData, dwSize, bCompleteAccess, dwTimeout);
            }
            else
            {
                tb_CoE_ReadData.Text = strErrMsg;
            }
        }

        //*/////////////////////////////////////////////////////////////////////////////////////////
        /// Read CoE data
        private void btn_read_Click(object sender, EventArgs e)
        {
            ushort wSlaveAddress = oSlaveInfo.wCfgPhyAddress;
            ushort wIndex = (ushort)nud_CoE_Index.Value;
            byte bySubIndex = (byte)nud_CoE_SubIndex.Value;
            uint dwSize = (uint)nud_CoE_Size.Value;
            bool bCompleteAccess = cb_coe_CompleteAccess.Checked;
            uint dwTimeout = (uint)nud_coe_mailboxtimeout.Value;

            // Cleared first because SDOUpload appends to this box instead of replacing its text.
            tb_CoE_ReadData.Text = string.Empty;
            this.BeginInvoke(new SDOUploadDelegate(SDOUpload), wSlaveAddress, wIndex, bySubIndex, dwSize, bCompleteAccess, dwTimeout);
        }


        //*/////////////////////////////////////////////////////////////////////////////////////////
        /// Get byte array from hexadecimal integer values textbox text.
        private byte[] GetTextboxTextAsHexByteArray(TextBox oTextBox, uint dwSize, out string strErrMsg)
        {
            strErrMsg = "";
            // Bytes that no token fills stay zero, so shorter input is padded with zeros up to
            // dwSize.
            byte[] oResult = new byte[dwSize];

            String strDataComplete = oTextBox.Text;
            UInt32 dwResultIndex = 0;

            // split text by blank into byte values
            foreach (string strValue in strDataComplete.Trim().Split(' '))
            {
                if (dwResultIndex >= dwSize)
                {
                    break;
                }

                if (strValue.Length <= 0)
                {
                    continue;
                }

                int iDataValue = 0;
                try
                {
                    // convert current byte value string into int value
                    iDataValue = Convert.ToInt32(strValue, 16);
                }
                catch (Exception)
                {
                    strErrMsg = "ERROR: Invalid data format! (e.g. 01 02)";
                    return null;
                }

                // test byte value range
                if (iDataValue < 0 || iDataValue > 0xFF)
                {
                    strErrMsg = "ERROR: Invalid data format!";
                    return null;
                }

                // set byte value in result byte array
                oResult[dwResultIndex++] = byte.Parse(iDataValue.ToString());
            }


            // Reached when no token was stored, e.g. input of only spaces, or a size of 0 that
            // breaks at once.
            if (dwResultIndex == 0)
            {
                strErrMsg = "ERROR: Invalid data format!";
                return null;
            }
            return oResult;
        }

        //*/////////////////////////////////////////////////////////////////////////////////////////
        /// CoE Sdo download
        private void SDODownload(ushort wSlaveAddress, ushort wIndex, byte bySubIndex, byte[] arrbyData, uint dwSize, bool bCompleteAccess, uint dwTimeout)
        {
            ECError eErr = 0;
            uint iSlaveId = 0;

            // The CoE calls take the slave id, so the station address is mapped to it first.
            iSlaveId = m_oEcMasterDotNet.GetSlaveId(wSlaveAddress);
            // The complete-access flag is passed as 1 or 0.
            eErr = m_oEcMasterDotNet.CoeSdoDownload(iSlaveId, wIndex, bySubIndex, arrbyData, dwSize, dwTimeout, (uint)(bCompleteAccess ? 1 : 0));

            if (eErr != ECError.EC_E_NOERROR)
            {
                tb_CoE_ReadData.Text = m_oEcMasterDotNet.GetErrorText(eErr);
            }
            else
            {
                // On success the sent bytes are echoed in hex with a trailing space, e.g. {0x01,
                // 0x0A} becomes "01 0A ".
                tb_CoE_ReadData.Text = "";

                foreach (byte oByte in arrbyData)
                {
                    tb_CoE_ReadData.Text += oByte.ToString("X02") + " ";
                }
            }
        }

        //*/////////////////////////////////////////////////////////////////////////////////////////
        /// CoE Sdo upload
        private void SDOUpload(ushort wSlaveAddress, ushort wIndex, byte bySubIndex, uint dwSize, bool bCompleteAccess, uint dwTimeout)
        {
            ECError eErr = 0;
            // The display loop below walks arrbyData.Length, not dwOutSize, so it shows all dwSize
            // bytes.
            byte[] arrbyData = new byte[dwSize];
            uint iSlaveId = 0;
            uint dwOutSize = 0;

            iSlaveId = m_oEcMasterDotNet.GetSlaveId(wSlaveAddress);
            eErr = m_oEcMasterDotNet.CoeSdoUpload(iSlaveId, wIndex, bySubIndex, arrbyData, dwSize, out dwOutSize, dwTimeout, (uint)(bCompleteAccess ? 1 : 0));

            if (eErr != ECError.EC_E_NOERROR)
            {
                tb_CoE_ReadData.Text = m_oEcMasterDotNet.GetErrorText(eErr);
            }
            else
            {
                for (int dwResultIndex = 0; dwResultIndex < arrbyData.Length; dwResultIndex++)
                {
                    tb_CoE_ReadData.Text += arrbyData[dwResultIndex].ToString("X02") + " ";

                    // The test comes after the append, so at most 102 bytes (indices 0 to 101) are
                    // shown.
                    if (dwResultIndex > 100)
                    {
                        break;
                    } 
                }
            }
        }



        //*/////////////////////////////////////////////////////////////////////////////////////////
        /// Clean up any resources being used.
        protected override void Dispose(bool disposing)
        {
            // Releases the designer container when it exists, then lets the base form release its
            // controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(csa_RegisterAccessForm));
            this.gb_coe_operations = new System.Windows.Forms.GroupBox();
            this.label18 = new System.Windows.Forms.Label();
            this.label34 = new System.Windows.Forms.Label();
            this.nud_coe_mailboxtimeout = new System.Windows.Forms.NumericUpDown();
            this.nud_CoE_Size = new System.Windows.Forms.NumericUpDown();
            this.btn_write = new System.Windows.Forms.Button();
            this.btn_read = new System.Windows.Forms.Button();
            this.cb_coe_CompleteAccess = new System.Windows.Forms.CheckBox();
            this.tb_CoE_ReadData = new System.Windows.Forms.TextBox();
            this.tb_CoE_WriteData = new System.Windows.Forms.TextBox();
            this.nud_CoE_SubIndex = new System.Windows.Forms.NumericUpDown();
            this.nud_CoE_Index = new System.Windows.Forms.NumericUpDown();
            this.label41 = new System.Windows.Forms.Label();
            this.label40 = new System.Windows.Forms.Label();
            this.label_SlaveName = new System.Windows.Forms.Label();
            this.gb_coe_operations.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nud_coe_mailboxtimeout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nud_CoE_Size)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nud_CoE_SubIndex)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nud_CoE_Index)).BeginInit();
            this.SuspendLayout();
            // 
            // gb_coe_operations
            // 
            this.gb_coe_operations.Controls.Add(this.label18);
            this.gb_coe_operations.Controls.Add(this.label34);
            this.gb_coe_operations.Controls.Add(this.nud_coe_mailboxtimeout);
            this.gb_coe_operations.Controls.Add(this.nud_CoE_Size);
            this.gb_coe_operations.Controls.Add(this.btn_write);
            this.gb_coe_operations.Controls.Add(this.btn_read);
            this.gb_coe_operations.Controls.Add(this.cb_coe_CompleteAccess);
            this.gb_coe_operations.Controls.Add(this.tb_CoE_ReadData);
            this.gb_coe_operations.Controls.Add(this.tb_CoE_WriteData);
            this.gb_coe_operations.Controls.Add(this.nud_CoE_SubIndex);
            this.gb_coe_operations.Controls.Add(this.nud_CoE_Index);
            this.gb_coe_operations.Controls.Add(this.label41);
            this.gb_coe_operations.Controls.Add(this.label40);
            this.gb_coe_operations.Location = new System.Drawing.Point(11, 35);
            this.gb_coe_operations.Name = "gb_coe_operations";
            this.gb_coe_operations.Size = new System.Drawing.Size(366, 148);
            this.gb_coe_operations.TabIndex = 17;
            this.gb_coe_operations.TabStop = false;
            this.gb_coe_operations.Text = "CoE Operations";
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label18.Location = new System.Drawing.Point(169, 16);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(59, 13);
            this.label18.TabIndex = 12;
            this.label18.Text = "Data Size :";
            // 
            // label34
            // 
            this.label34.AutoSize = true;
            this.label34.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label34.Location = new System.Drawing.Point(177, 44);
            this.label34.Name = "label34";
            this.label34.Size = new System.Drawing.Size(51, 13);
            this.label34.TabIndex = 15;
            this.label34.Text = "Timeout :";
            // 
            // nud_coe_mailboxtimeout
            // 
            this.nud_coe_mailboxtimeout.Increment = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.nud_coe_mailboxtimeout.Location = new System.Drawing.Point(234, 39);
            this.nud_coe_mailboxtimeout.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.nud_coe_mailboxtimeout.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nud_coe_mailboxtimeout.Name = "nud_coe_mailboxtimeout";
            this.nud_coe_mailboxtimeout.Size = new System.Drawing.Size(76, 20);
            this.nud_coe_mailboxtimeout.TabIndex = 5;
            this.nud_coe_mailboxtimeout.Value = new decimal(new int[] {
            3000,
            0,
            0,
            0});
            // 
            // nud_CoE_Size
            // 
            this.nud_CoE_Size.Location = new System.Drawing.Point(234, 14);
            this.nud_CoE_Size.Maximum = new decimal(new int[] {
            -1,
            0,
            0,
            0});
            this.nud_CoE_Size.Name = "nud_CoE_Size";
            this.nud_CoE_Size.Size = new System.Drawing.Size(76, 20);
            this.nud_CoE_Size.TabIndex = 3;
            this.nud_CoE_Size.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
            // 
            // btn_write
            // 
            this.btn_write.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btn_write.Location = new System.Drawing.Point(6, 86);
            this.btn_write.Name = "btn_write";
            this.btn_write.Size = new System.Drawing.Size(78, 23);
            this.btn_write.TabIndex = 7;
            this.btn_write.Text = "Write (hex)";
            this.btn_write.UseVisualStyleBackColor = true;
            this.btn_write.Click += new System.EventHandler(this.btn_write_Click);
            // 
            // btn_read
            // 
            this.btn_read.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btn_read.Location = new System.Drawing.Point(6, 109);
            this.btn_read.Name = "btn_read";
            this.btn_read.Size = new System.Drawing.Size(78, 23);
            this.btn_read.TabIndex = 9;
            this.btn_read.Text = "Read (hex)";
            this.btn_read.UseVisualStyleBackColor = true;
            this.btn_read.Click += new System.EventHandler(this.btn_read_Click);
            // 
            // cb_coe_CompleteAccess
            // 
            this.cb_coe_CompleteAccess.AutoSize = true;
            this.cb_coe_CompleteAccess.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.cb_coe_CompleteAccess.Location = new System.Drawing.Point(42, 66);
            this.cb_coe_CompleteAccess.Name = "cb_coe_CompleteAccess";
            this.cb_coe_CompleteAccess.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.cb_coe_CompleteAccess.Size = new System.Drawing.Size(114, 17);
            this.cb_coe_CompleteAccess.TabIndex = 6;
            this.cb_coe_CompleteAccess.Text = "Complete Access :";
            this.cb_coe_CompleteAccess.UseVisualStyleBackColor = true;
            //
            // tb_CoE_ReadData
            // 
            this.tb_CoE_ReadData.Location = new System.Drawing.Point(90, 112);
            this.tb_CoE_ReadData.Multiline = true;
            this.tb_CoE_ReadData.Name = "tb_CoE_ReadData";
            this.tb_CoE_ReadData.ReadOnly = true;
            this.tb_CoE_ReadData.Size = new System.Drawing.Size(270, 20);
            this.tb_CoE_ReadData.TabIndex = 10;
            this.tb_CoE_ReadData.TabStop = false;
            // 
            // tb_CoE_WriteData
            // 
            this.tb_CoE_WriteData.Location = new System.Drawing.Point(90, 89);
            this.tb_CoE_WriteData.Name = "tb_CoE_WriteData";
            this.tb_CoE_WriteData.Size = new System.Drawing.Size(270, 20);
            this.tb_CoE_WriteData.TabIndex = 8;
            // 
            // nud_CoE_SubIndex
            // 
            this.nud_CoE_SubIndex.Hexadecimal = true;
            this.nud_CoE_SubIndex.Location = new System.Drawing.Point(90, 37);
            this.nud_CoE_SubIndex.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.nud_CoE_SubIndex.Name = "nud_CoE_SubIndex";
            this.nud_CoE_SubIndex.Size = new System.Drawing.Size(66, 20);
            this.nud_CoE_SubIndex.TabIndex = 4;
            // 
            // nud_CoE_Index
            // 
            this.nud_CoE_Index.Hexadecimal = true;
            this.nud_CoE_Index.Location = new System.Drawing.Point(90, 14);
            this.nud_CoE_Index.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.nud_CoE_Index.Name = "nud_CoE_Index";
            this.nud_CoE_Index.Size = new System.Drawing.Size(66, 20);
            this.nud_CoE_Index.TabIndex = 2;
            this.nud_CoE_Index.Value = new decimal(new int[] {
            4120,
            0,
            0,
            0});
            //
            // label41
            // 
            this.label41.AutoSize = true;
            this.label41.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label41.Location = new System.Drawing.Point(3, 39);
            this.label41.Name = "label41";
            this.label41.Size = new System.Drawing.Size(84, 13);
            this.label41.TabIndex = 1;
            this.label41.Text = "SubIndex (hex) :";
            // 
            // label40
            // 
            this.label40.AutoSize = true;
            this.label40.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label40.Location = new System.Drawing.Point(22, 16);
            this.label40.Name = "label40";
            this.label40.Size = new System.Drawing.Size(65, 13);
            this.label40.TabIndex = 0;
            this.label40.Text = "Index (hex) :";
            // 
            // label_SlaveName
            // 
            this.label_SlaveName.AutoSize = true;
            this.label_SlaveName.Location = new System.Drawing.Point(8, 9);
            this.label_SlaveName.Name = "label_SlaveName";
            this.label_SlaveName.Size = new System.Drawing.Size(68, 13);
            this.label_SlaveName.TabIndex = 18;
            this.label_SlaveName.Text = "Slave Name:";
            // 
            // csa_RegisterAccessForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(388, 195);
            this.Controls.Add(this.label_SlaveName);
            this.Controls.Add(this.gb_coe_operations);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "csa_RegisterAccessForm";
            this.Text = "SDO Register Access";
            this.gb_coe_operations.ResumeLayout(false);
            this.gb_coe_operations.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nud_coe_mailboxtimeout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nud_CoE_Size)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nud_CoE_SubIndex)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nud_CoE_Index)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.Windows.Forms.GroupBox gb_coe_operations;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.Label label34;
        /// <summary>
        /// Accepts 1 to 100000 in steps of 1000, starts at 3000, and is passed unchanged as
        /// dwTimeout.
        /// </summary>
        private System.Windows.Forms.NumericUpDown nud_coe_mailboxtimeout;
        /// <summary>
        /// The designer maximum {-1,0,0,0} is 4294967295, the uint maximum, so the cast to uint in
        /// the handlers cannot overflow; it defaults to 2.
        /// </summary>
        private System.Windows.Forms.NumericUpDown nud_CoE_Size;
        private System.Windows.Forms.Button btn_write;
        private System.Windows.Forms.Button btn_read;
        private System.Windows.Forms.CheckBox cb_coe_CompleteAccess;
        private System.Windows.Forms.TextBox tb_CoE_ReadData;
        private System.Windows.Forms.TextBox tb_CoE_WriteData;
        private System.Windows.Forms.NumericUpDown nud_CoE_SubIndex;
        /// <summary>
        /// Shown in hex with range 0 to 65535, matching the ushort cast; the default 4120 displays
        /// as 1018.
        /// </summary>
        private System.Windows.Forms.NumericUpDown nud_CoE_Index;
        private System.Windows.Forms.Label label41;
        private System.Windows.Forms.Label label40;
        private System.Windows.Forms.Label label_SlaveName;

        /// <summary>
        /// InitializeComponent never assigns this, so Dispose skips it and only calls the base.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
    }
    
}
