using PELTELOR.ElreVia.Ethercat.Controls;
using PELTELOR.ElreVia.Core.OnlineHelp;
namespace PELTELOR.ElreVia.Ethercat
{
    using System;
    using System.Windows.Forms;
    [AssociatedOnlineHelpTopic("core_EtherCAT_Configuration_Editor.chm::/_ecat_edt_slave_fmmu_sync.htm")]
    [AssociatedOnlineHelpTopic("core_EtherCAT_Configuration_Editor.chm::/fmmu_sync.htm")]
    public class FormFMMU : System.Windows.Forms.Form 
    {
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label7;
        private NumericalHexControl _tbGlobStartAddr;
        private NumericUpDownWarning _tbLength;
        private NumericUpDownWarning _tbStartBit;
        private NumericUpDownWarning _tbEndBit;
        private NumericalHexControl _tbPhysStartAddr;
        private NumericUpDownWarning _tbLogStartBit;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.ErrorProvider errorProvider;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.CheckBox _ckbEnable;
        private System.Windows.Forms.CheckBox _ckbRead;
        private System.Windows.Forms.CheckBox _ckbWrite;
        private System.ComponentModel.IContainer components;


        //-----------------------------------------------------------------------------
        #region constructor, destructor, Init

        //--------------------------------------------------------------------------------
        /// <summary>
        /// Initializes a new instance of the <see cref="FormFMMU"/> class.
        /// </summary>
        public FormFMMU()
        {
            //
            // Required for Windows Form Designer support.
            //
            InitializeComponent();
            _tbGlobStartAddr.Minimum = 0;
            _tbGlobStartAddr.Maximum = UInt32.MaxValue;
            _tbPhysStartAddr.Minimum = 0;
            _tbPhysStartAddr.Maximum = 0x2FFF;
            _tbLength.Minimum = 0;
            _tbLength.Maximum = 1024 * 4;
            _tbLogStartBit.Minimum = 0;
            _tbLogStartBit.Maximum = 7;
            _tbStartBit.Minimum = 0;
            _tbStartBit.Maximum = 7;
            _tbEndBit.Minimum = 0;
            _tbEndBit.Maximum = 7;
        }

        //--------------------------------------------------------------------------------
        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="T:System.Windows.Forms.Form"/> and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion //constructor, destructor, Init


        #region Windows Form Designer generated code
        //--------------------------------------------------------------------------------
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormFMMU));
            this._tbGlobStartAddr = new NumericalHexControl();
            this._tbLength = new NumericUpDownWarning();
            this._tbStartBit = new NumericUpDownWarning();
            this._tbEndBit = new NumericUpDownWarning();
            this._tbPhysStartAddr = new NumericalHexControl();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this._tbLogStartBit = new NumericUpDownWarning();
            this.button2 = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this._ckbEnable = new System.Windows.Forms.CheckBox();
            this._ckbRead = new System.Windows.Forms.CheckBox();
            this._ckbWrite = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this._tbGlobStartAddr)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._tbLength)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._tbStartBit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._tbEndBit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._tbPhysStartAddr)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._tbLogStartBit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // _tbGlobStartAddr
            // 
            resources.ApplyResources(this._tbGlobStartAddr, "_tbGlobStartAddr");
            this._tbGlobStartAddr.Hexadecimal = true;
            this.errorProvider.SetIconAlignment(this._tbGlobStartAddr, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_tbGlobStartAddr.IconAlignment"))));
            this._tbGlobStartAddr.Name = "_tbGlobStartAddr";
            // 
            // _tbLength
            // 
            resources.ApplyResources(this._tbLength, "_tbLength");
            this.errorProvider.SetIconAlignment(this._tbLength, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_tbLength.IconAlignment"))));
            this._tbLength.Name = "_tbLength";
            // 
            // _tbStartBit
            // 
            resources.ApplyResources(this._tbStartBit, "_tbStartBit");
            this.errorProvider.SetIconAlignment(this._tbStartBit, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_tbStartBit.IconAlignment"))));
            this._tbStartBit.Name = "_tbStartBit";
            // 
            // _tbEndBit
            // 
            resources.ApplyResources(this._tbEndBit, "_tbEndBit");
            this.errorProvider.SetIconAlignment(this._tbEndBit, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_tbEndBit.IconAlignment"))));
            this._tbEndBit.Name = "_tbEndBit";
            // 
            // _tbPhysStartAddr
            // 
            resources.ApplyResources(this._tbPhysStartAddr, "_tbPhysStartAddr");
            this._tbPhysStartAddr.Hexadecimal = true;
            this.errorProvider.SetIconAlignment(this._tbPhysStartAddr, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_tbPhysStartAddr.IconAlignment"))));
            this._tbPhysStartAddr.Name = "_tbPhysStartAddr";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // _tbLogStartBit
            // 
            resources.ApplyResources(this._tbLogStartBit, "_tbLogStartBit");
            this.errorProvider.SetIconAlignment(this._tbLogStartBit, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_tbLogStartBit.IconAlignment"))));
            this._tbLogStartBit.Name = "_tbLogStartBit";
            // 
            // button2
            // 
            resources.ApplyResources(this.button2, "button2");
            this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button2.Name = "button2";
            // 
            // button1
            // 
            resources.ApplyResources(this.button1, "button1");
            this.button1.Name = "button1";
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            resources.ApplyResources(this.errorProvider, "errorProvider");
            // 
            // _ckbEnable
            // 
            resources.ApplyResources(this._ckbEnable, "_ckbEnable");
            this._ckbEnable.Name = "_ckbEnable";
            // 
            // _ckbRead
            // 
            resources.ApplyResources(this._ckbRead, "_ckbRead");
            this._ckbRead.Name = "_ckbRead";
            // 
            // _ckbWrite
            // 
            resources.ApplyResources(this._ckbWrite, "_ckbWrite");
            this._ckbWrite.Name = "_ckbWrite";
            // 
            // FormFMMU
            // 
            this.AcceptButton = this.button1;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this.button2;
            this.Controls.Add(this._ckbWrite);
            this.Controls.Add(this._ckbRead);
            this.Controls.Add(this._ckbEnable);
            this.Controls.Add(this._tbGlobStartAddr);
            this.Controls.Add(this._tbLength);
            this.Controls.Add(this._tbStartBit);
            this.Controls.Add(this._tbEndBit);
            this.Controls.Add(this._tbPhysStartAddr);
            this.Controls.Add(this._tbLogStartBit);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label8);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormFMMU";
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this._tbGlobStartAddr)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._tbLength)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._tbStartBit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._tbEndBit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._tbPhysStartAddr)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._tbLogStartBit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion Windows Form Designer generated code
        
        #region functions
        //--------------------------------------------------------------------------------
        /// <summary>
        /// Sets the FM ms.
        /// </summary>
        /// <param name="mmu">The mmu.</param>
        internal void SetFMMU(ETCStructMMUChannel mmu)
        {
            //each could be out of bounds, no matter
            try { _tbGlobStartAddr.Value = mmu.dwGlobStartAdr; } catch { }
            try { _tbPhysStartAddr.Value = mmu.uiPhysStartAdr; } catch { }
            try { _tbLength.Value = mmu.uiLength; } catch { }
            try { _tbStartBit.Value = mmu.byStartBit; } catch { }
            try { _tbEndBit.Value = mmu.byEndBit; } catch { }
            try { _tbLogStartBit.Value = mmu.byLogicalStartBit; } catch { }
            //access
            if ((mmu.byAccess & 1) != 0) _ckbRead.Checked = true;
            if ((mmu.byAccess & 2) != 0) _ckbWrite.Checked = true;
            if (mmu.dwFlags == 1u) _ckbEnable.Checked = true;
        }

        //--------------------------------------------------------------------------------
        /// <summary>
        /// Gets the FM ms.
        /// </summary>
        /// <returns>The FMMU entered in the dialog</returns>
        internal ETCStructMMUChannel GetFMMU()
        {
            ETCStructMMUChannel mmu = new ETCStructMMUChannel();
            try
            {
                mmu.dwGlobStartAdr = (uint)_tbGlobStartAddr.Value;
                mmu.uiLength = (uint)_tbLength.Value;
                mmu.byStartBit = (byte)_tbStartBit.Value;
                mmu.byEndBit = (byte)_tbEndBit.Value;
                mmu.uiPhysStartAdr = (uint)_tbPhysStartAddr.Value;
                mmu.byLogicalStartBit = (byte)_tbLogStartBit.Value;
                mmu.byAccess = 0;
                mmu.dwFlags = (uint)0;
                if (_ckbRead.Checked)
                {
                    mmu.byAccess |= 1;
                }
                if (_ckbWrite.Checked)
                {
                    mmu.byAccess |= 2;
                }
                if (_ckbEnable.Checked)
                {
                    mmu.dwFlags = 1u;
                }
            }
            catch { }//somethings out of bounds

            return mmu;

        }
        #endregion

        #region event handler
        //--------------------------------------------------------------------------------
        /// <summary>
        /// Handles the Click event of the button1 control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void button1_Click(object sender, System.EventArgs e)
        {
            Control[] controls = new Control[] {_tbGlobStartAddr,_tbLength,_tbStartBit,_tbEndBit,_tbPhysStartAddr,_tbLogStartBit};
            //make sure the user doesnt click ok before after entering a wrong value, which he might not have seen yet
            bool hadErrors = false;
            for (int i = 0; i < controls.Length; i++)
            {
                String strError = errorProvider.GetError(controls[i]);
                if (strError != "")
                {
                    hadErrors = true;
                    errorProvider.SetError(controls[i], null);
                    errorProvider.SetError(controls[i], strError);
                }
            }
            //------
            if (!hadErrors)
            {
                Close();
                DialogResult = DialogResult.OK;
            }
        }//end func

        #endregion event handler


    }//end class
}
