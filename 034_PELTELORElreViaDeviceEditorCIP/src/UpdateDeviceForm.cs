/*
 * Dialog listing update entries in a tree-table view. Assigning UpdateInfo stores the list and
 * gives the view a new UpdateDeviceModel built over it. The Update and Cancel buttons close the
 * form with OK and Cancel through their DialogResult, and as Accept and Cancel buttons they also
 * answer Enter and Escape.
 */
using PELTELOR.ElreVia.PropertyView.Controls;
using PELTELOR.ElreVia.PropertyView2;
using PELTELOR.ElreVia.DeviceEditorCIP.UpdateDevice;
using PELTELOR.ElreVia.Utilities;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
    public class UpdateDeviceForm : Form
    {
        LList<UpdateInformation> _UpdateInfo;

        public UpdateDeviceForm()
        {
            this.InitializeComponent();
        }

        public PELTELOR.ElreVia.Utilities.LList<PELTELOR.ElreVia.DeviceEditorCIP.UpdateDevice.UpdateInformation> UpdateInfo
        {
            get
            {
                return _UpdateInfo;
            }

            set
            {
                // The getter returns this same list, which stays null until it is first set.
                _UpdateInfo = value;
                // Each assignment replaces the view's model instead of updating it.
                _UpdateDeviceView.Model = new UpdateDeviceModel(_UpdateInfo);
            }
        }

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components = null;
        private PELTELOR.ElreVia.PropertyView.Controls.TreeTableView _UpdateDeviceView;
        private Button _btUpdate;
        private Button _btCancel;
        private Label label1;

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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UpdateDeviceForm));
            this._btUpdate = new System.Windows.Forms.Button();
            this._btCancel = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this._UpdateDeviceView = new PELTELOR.ElreVia.PropertyView.Controls.TreeTableView();
            this.SuspendLayout();
            // 
            // _btUpdate
            // 
            resources.ApplyResources(this._btUpdate, "_btUpdate");
            this._btUpdate.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._btUpdate.Name = "_btUpdate";
            this._btUpdate.UseVisualStyleBackColor = true;
            // 
            // _btCancel
            // 
            resources.ApplyResources(this._btCancel, "_btCancel");
            this._btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._btCancel.Name = "_btCancel";
            this._btCancel.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _UpdateDeviceView
            // 
            this._UpdateDeviceView.AllowColumnReorder = false;
            resources.ApplyResources(this._UpdateDeviceView, "_UpdateDeviceView");
            this._UpdateDeviceView.AutoRestoreSelection = true;
            this._UpdateDeviceView.BackColor = System.Drawing.SystemColors.Window;
            this._UpdateDeviceView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._UpdateDeviceView.DoNotShrinkColumnsAutomatically = false;
            this._UpdateDeviceView.ForceFocusOnClick = false;
            this._UpdateDeviceView.GridLines = false;
            this._UpdateDeviceView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._UpdateDeviceView.ImmediateEdit = false;
            this._UpdateDeviceView.Indent = 20;
            this._UpdateDeviceView.KeepColumnWidthsAdjusted = true;
            this._UpdateDeviceView.Model = null;
            this._UpdateDeviceView.MultiSelect = true;
            this._UpdateDeviceView.Name = "_UpdateDeviceView";
            this._UpdateDeviceView.NoSearchStrings = false;
            this._UpdateDeviceView.OnlyWhenFocused = false;
            this._UpdateDeviceView.OpenEditOnDblClk = false;
            this._UpdateDeviceView.ReadOnly = false;
            this._UpdateDeviceView.Scrollable = true;
            this._UpdateDeviceView.ShowLines = true;
            this._UpdateDeviceView.ShowPlusMinus = true;
            this._UpdateDeviceView.ShowRootLines = false;
            this._UpdateDeviceView.ToggleOnDblClk = false;
            // 
            // UpdateDeviceForm
            // 
            this.AcceptButton = this._btUpdate;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._btCancel;
            this.Controls.Add(this.label1);
            this.Controls.Add(this._btCancel);
            this.Controls.Add(this._btUpdate);
            this.Controls.Add(this._UpdateDeviceView);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "UpdateDeviceForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #endregion
    }
}
