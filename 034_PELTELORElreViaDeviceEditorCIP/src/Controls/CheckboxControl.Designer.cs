using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.PropertyView.Controls;
using PELTELOR.ElreVia.PropertyView2;

namespace PELTELOR.ElreVia.DeviceEditorCIP.Controls
{
    partial class CheckboxControl
    {
        private IContainer components = null;
        private TreeTableView _ttVCheckbox;
        private Panel _pnlttv;
        private Panel _pnlUsrCntl;
        private TextBox _tbValue;
        private Label _lblminValue;
        private Label _lblmaxValue;
        private Label _lblminInput;
        private Label _lblmaxInput;
        private Label _lblUserInput;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(CheckboxControl));
            this._ttVCheckbox = new TreeTableView();
            this._pnlttv = new Panel();
            this._pnlUsrCntl = new Panel();
            this._tbValue = new TextBox();
            this._lblminValue = new Label();
            this._lblmaxValue = new Label();
            this._lblminInput = new Label();
            this._lblmaxInput = new Label();
            this._lblUserInput = new Label();
            this._pnlttv.SuspendLayout();
            this._pnlUsrCntl.SuspendLayout();
            this.SuspendLayout();
            // 
            // _ttVCheckbox
            // 
            this._ttVCheckbox.AllowColumnReorder = false;
            this._ttVCheckbox.AutoRestoreSelection = true;
            resources.ApplyResources(this._ttVCheckbox, "_ttVCheckbox");
            this._ttVCheckbox.BackColor = SystemColors.Window;
            this._ttVCheckbox.BorderStyle = BorderStyle.Fixed3D;
            this._ttVCheckbox.DoNotShrinkColumnsAutomatically = false;
            this._ttVCheckbox.ForceFocusOnClick = false;
            this._ttVCheckbox.GridLines = false;
            this._ttVCheckbox.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this._ttVCheckbox.HideSelection = false;
            this._ttVCheckbox.ImmediateEdit = true;
            this._ttVCheckbox.Indent = 20;
            this._ttVCheckbox.KeepColumnWidthsAdjusted = true;
            this._ttVCheckbox.Model = null;
            this._ttVCheckbox.MultiSelect = true;
            this._ttVCheckbox.Name = "_ttVCheckbox";
            this._ttVCheckbox.NoSearchStrings = false;
            this._ttVCheckbox.OnlyWhenFocused = false;
            this._ttVCheckbox.OpenEditOnDblClk = true;
            this._ttVCheckbox.ReadOnly = false;
            this._ttVCheckbox.Scrollable = true;
            this._ttVCheckbox.ShowLines = true;
            this._ttVCheckbox.ShowPlusMinus = true;
            this._ttVCheckbox.ShowRootLines = true;
            this._ttVCheckbox.ToggleOnDblClk = false;
            this._ttVCheckbox.AfterEditAccepted += new TreeTableViewEditEventHandler(this._ttVCheckbox_AfterEditAccepted);
            // 
            // _pnlttv
            // 
            this._pnlttv.Controls.Add(this._ttVCheckbox);
            resources.ApplyResources(this._pnlttv, "_pnlttv");
            this._pnlttv.Name = "_pnlttv";
            // 
            // _pnlUsrCntl
            // 
            this._pnlUsrCntl.BorderStyle = BorderStyle.FixedSingle;
            this._pnlUsrCntl.Controls.Add(this._tbValue);
            this._pnlUsrCntl.Controls.Add(this._lblminValue);
            this._pnlUsrCntl.Controls.Add(this._lblmaxValue);
            this._pnlUsrCntl.Controls.Add(this._lblminInput);
            this._pnlUsrCntl.Controls.Add(this._lblmaxInput);
            this._pnlUsrCntl.Controls.Add(this._lblUserInput);
            resources.ApplyResources(this._pnlUsrCntl, "_pnlUsrCntl");
            this._pnlUsrCntl.Name = "_pnlUsrCntl";
            // 
            // _tbValue
            // 
            this._tbValue.AcceptsReturn = true;
            this._tbValue.AcceptsTab = true;
            resources.ApplyResources(this._tbValue, "_tbValue");
            this._tbValue.Name = "_tbValue";
            this._tbValue.TextChanged += new System.EventHandler(this._tbValue_TextChanged);
            this._tbValue.KeyDown += new KeyEventHandler(this._tbValue_KeyDown);
            this._tbValue.Validated += new System.EventHandler(this._tbValue_Validated);
            // 
            // _lblminValue
            // 
            resources.ApplyResources(this._lblminValue, "_lblminValue");
            this._lblminValue.Name = "_lblminValue";
            // 
            // _lblmaxValue
            // 
            resources.ApplyResources(this._lblmaxValue, "_lblmaxValue");
            this._lblmaxValue.Name = "_lblmaxValue";
            // 
            // _lblminInput
            // 
            resources.ApplyResources(this._lblminInput, "_lblminInput");
            this._lblminInput.Name = "_lblminInput";
            // 
            // _lblmaxInput
            // 
            resources.ApplyResources(this._lblmaxInput, "_lblmaxInput");
            this._lblmaxInput.Name = "_lblmaxInput";
            // 
            // _lblUserInput
            // 
            resources.ApplyResources(this._lblUserInput, "_lblUserInput");
            this._lblUserInput.Name = "_lblUserInput";
            // 
            // CheckboxControl
            // 
            this.AllowDrop = true;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.Window;
            this.Controls.Add(this._pnlUsrCntl);
            this.Controls.Add(this._pnlttv);
            this.FormBorderStyle = FormBorderStyle.None;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CheckboxControl";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.FormClosing += new FormClosingEventHandler(this.CheckboxControl_FormClosing);
            this.KeyDown += new KeyEventHandler(this.CheckboxControl_KeyDown);
            this._pnlttv.ResumeLayout(false);
            this._pnlUsrCntl.ResumeLayout(false);
            this._pnlUsrCntl.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
