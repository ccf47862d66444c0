/*
 * Option page for the insert-axis preferences. The user control loads the stored values into its
 * controls when it is built, and Validate writes them back and saves the project options. The
 * combo box chooses HAL use, with index 0 meaning use HAL. The group holding the insert radio
 * buttons and the remember check box is shown only while index 0 is selected. The editor class
 * lists the page under the project option root, creates the control and routes Save to Validate.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;

using Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.Properties;


namespace Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.Options
{
    public partial class InsertMotionAxisSettings : UserControl
    {
        public InsertMotionAxisSettings()
        {
            InitializeComponent();

            InsertMotionAxisOptions.InsertAxisOption defOption = InsertMotionAxisOptions.GetDefaultInsertOption();
            bool showDialog = InsertMotionAxisOptions.GetOptionShowDialog();
            bool useHal = InsertMotionAxisOptions.GetOptionUseHal();

            this.cbHalMode.Enabled = true;
            // Index 1 (no HAL) is the starting choice and switches to index 0 only when the stored
            // or derived UseHal is true; each change of index also runs
            // cbHalMode_SelectedIndexChanged.
            this.cbHalMode.SelectedIndex = 1;
            if (useHal)
            {
                this.cbHalMode.SelectedIndex = 0;
            }
            
            this.gB_InsertBehaviour.Visible = (this.cbHalMode.SelectedIndex == 0);

            // Only AxisUnderFunction checks the function radio button; any other value, including
            // reserved, checks the no-axis button.
            if (defOption == InsertMotionAxisOptions.InsertAxisOption.AxisUnderFunction)
                rbtInsertAxisFun.Checked = true;
            else
                rBtInsertNoAxis.Checked = true;

            cbRemember.Checked = showDialog;

        }

        /// <summary>
        /// Always returns true and leaves stMessage and failedControl untouched. An unchecked
        /// function radio button maps to EmptyConnection. All three values are set before Save, so
        /// a single serialisation stores them together.
        /// </summary>
        internal bool Validate(ref string stMessage, ref Control failedControl)
        {
            InsertMotionAxisOptions.InsertAxisOption defOption = InsertMotionAxisOptions.InsertAxisOption.EmptyConnection;
            if (rbtInsertAxisFun.Checked)
                defOption = InsertMotionAxisOptions.InsertAxisOption.AxisUnderFunction;

            InsertMotionAxisOptions.SetOptionShowDialog(cbRemember.Checked);
            InsertMotionAxisOptions.SetDefaultInsertOption(defOption);
            InsertMotionAxisOptions.SetOptionUseHal(this.cbHalMode.SelectedIndex == 0);

            InsertMotionAxisOptions.Save();

            return true;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InsertMotionAxisSettings));
            this.gB_InsertBehaviour = new System.Windows.Forms.GroupBox();
            this.rBtInsertNoAxis = new System.Windows.Forms.RadioButton();
            this.cbRemember = new System.Windows.Forms.CheckBox();
            this.rbtInsertAxisFun = new System.Windows.Forms.RadioButton();
            this.cbHalMode = new System.Windows.Forms.ComboBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.gB_InsertBehaviour.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // gB_InsertBehaviour
            // 
            resources.ApplyResources(this.gB_InsertBehaviour, "gB_InsertBehaviour");
            this.gB_InsertBehaviour.Controls.Add(this.rBtInsertNoAxis);
            this.gB_InsertBehaviour.Controls.Add(this.cbRemember);
            this.gB_InsertBehaviour.Controls.Add(this.rbtInsertAxisFun);
            this.gB_InsertBehaviour.Name = "gB_InsertBehaviour";
            this.gB_InsertBehaviour.TabStop = false;
            // 
            // rBtInsertNoAxis
            // 
            resources.ApplyResources(this.rBtInsertNoAxis, "rBtInsertNoAxis");
            this.rBtInsertNoAxis.Name = "rBtInsertNoAxis";
            this.rBtInsertNoAxis.TabStop = true;
            this.rBtInsertNoAxis.UseVisualStyleBackColor = true;
            // 
            // cbRemember
            // 
            resources.ApplyResources(this.cbRemember, "cbRemember");
            this.cbRemember.Name = "cbRemember";
            this.cbRemember.UseVisualStyleBackColor = true;
            // 
            // rbtInsertAxisFun
            // 
            resources.ApplyResources(this.rbtInsertAxisFun, "rbtInsertAxisFun");
            this.rbtInsertAxisFun.Name = "rbtInsertAxisFun";
            this.rbtInsertAxisFun.TabStop = true;
            this.rbtInsertAxisFun.UseVisualStyleBackColor = true;
            // 
            // cbHalMode
            // 
            resources.ApplyResources(this.cbHalMode, "cbHalMode");
            this.cbHalMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbHalMode.FormattingEnabled = true;
            this.cbHalMode.Items.AddRange(new object[] {
            resources.GetString("cbHalMode.Items"),
            resources.GetString("cbHalMode.Items1")});
            this.cbHalMode.Name = "cbHalMode";
            this.cbHalMode.SelectedIndexChanged += new System.EventHandler(this.cbHalMode_SelectedIndexChanged);
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.cbHalMode);
            this.groupBox1.Controls.Add(this.gB_InsertBehaviour);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // InsertMotionAxisSettings
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.groupBox1);
            this.Name = "InsertMotionAxisSettings";
            this.gB_InsertBehaviour.ResumeLayout(false);
            this.gB_InsertBehaviour.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.GroupBox gB_InsertBehaviour;
        private System.Windows.Forms.RadioButton rBtInsertNoAxis;
        private System.Windows.Forms.RadioButton rbtInsertAxisFun;
        private System.Windows.Forms.ComboBox cbHalMode;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.CheckBox cbRemember;

        private void cbHalMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.gB_InsertBehaviour.Visible = (this.cbHalMode.SelectedIndex == 0);
        }
    }

    [TypeGuid("{7A4A238F-84F9-4B6D-9D7F-55BF3365D0AB}")]
    public class InsertMotionAxisSettingsEditor : IOptionEditor
    {
        //Interface IOptionEditor
        public OptionRoot OptionRoot
        {
            get
            {
                return OptionRoot.Project;
            }
        }

        //Interface IOptionEditor
        public string Name
        {
            get
            {
                return "Functions Settings";
            }
        }

        //Interface IOptionEditor
        public string Description
        {
            get
            {
                return "Insert Behaviour of Functíon-node";
            }
        }

        //Interface IOptionEditor
        public Icon SmallIcon
        {
            get
            {
                return Resources.RealAxis_16x16;
            }
        }

        //Interface IOptionEditor
        public Icon LargeIcon
        {
            get
            {
                return this.SmallIcon;
            }
        }

        //Interface IOptionEditor
        public Control CreateControl()
        {
            return new InsertMotionAxisSettings();
        }

        //Interface IOptionEditor
        public bool Save(Control control, ref string stMessage, ref Control failedControl)
        {
            // The cast requires the control passed in to be one made by CreateControl.
            return ((InsertMotionAxisSettings)control).Validate(ref stMessage, ref failedControl);
        }
    }
}
