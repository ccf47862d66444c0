/*
 * Offers seven check boxes for the kinds of project objects to create, and exposes each one's
 * checked state as a read-only property. The properties read the boxes live, so callers get the
 * state at the moment they ask; nothing here sets or reacts to the boxes.
 */
using System.Windows.Forms;

namespace PELTELOR.ElreVia.HMIProjectWizard.HMIWizardControls
{
    public class SelectProjectObjects : UserControl
    {
        #region Declaration

        private System.ComponentModel.IContainer components = null;
        private CheckBox _checkBoxAlarms;
        private CheckBox _checkBoxImagePool;
        private CheckBox _checkBoxRecipes;
        private CheckBox _checkBoxTextlist;
        private CheckBox _checkBoxUnitConversion;
        private CheckBox _checkBoxTrendRecording;
        private CheckBox _checkBoxProgram;

        #endregion Declaration

        #region Constructor

        public SelectProjectObjects()
        {
            InitializeComponent();
        }

        #endregion Constructor

        #region Methods

        /// <summary>
        /// Each property mirrors the Checked value of its box at the time of the call.
        /// </summary>
        internal bool AddAlarmConfig
        {
            get { return _checkBoxAlarms.Checked; }
        }

        internal bool AddImagePool
        {
            get { return _checkBoxImagePool.Checked; }
        }

        internal bool AddRecipeManager
        {
            get { return _checkBoxRecipes.Checked; }
        }

        internal bool AddTextlist
        {
            get { return _checkBoxTextlist.Checked; }
        }

        internal bool AddUnitConversion
        {
            get { return _checkBoxUnitConversion.Checked; }
        }

        internal bool AddTrendRecordingManager
        {
            get { return _checkBoxTrendRecording.Checked; }
        }

        internal bool AddProgram
        {
            get { return _checkBoxProgram.Checked; }
        }

        #endregion Methods

        #region Designer

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Only layout and texts are set here, through the resource file. No event handlers are
        /// attached, so the checked states are only read through the properties.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectProjectObjects));
            _checkBoxAlarms = new CheckBox();
            _checkBoxImagePool = new CheckBox();
            _checkBoxRecipes = new CheckBox();
            _checkBoxTextlist = new CheckBox();
            _checkBoxUnitConversion = new CheckBox();
            _checkBoxTrendRecording = new CheckBox();
            _checkBoxProgram = new CheckBox();
            SuspendLayout();
            // 
            // _checkBoxAlarms
            // 
            resources.ApplyResources(_checkBoxAlarms, "_checkBoxAlarms");
            _checkBoxAlarms.Name = "_checkBoxAlarms";
            _checkBoxAlarms.UseVisualStyleBackColor = true;
            // 
            // _checkBoxImagePool
            // 
            resources.ApplyResources(_checkBoxImagePool, "_checkBoxImagePool");
            _checkBoxImagePool.Name = "_checkBoxImagePool";
            _checkBoxImagePool.UseVisualStyleBackColor = true;
            // 
            // _checkBoxRecipes
            // 
            resources.ApplyResources(_checkBoxRecipes, "_checkBoxRecipes");
            _checkBoxRecipes.Name = "_checkBoxRecipes";
            _checkBoxRecipes.UseVisualStyleBackColor = true;
            // 
            // _checkBoxTextlist
            // 
            resources.ApplyResources(_checkBoxTextlist, "_checkBoxTextlist");
            _checkBoxTextlist.Name = "_checkBoxTextlist";
            _checkBoxTextlist.UseVisualStyleBackColor = true;
            // 
            // _checkBoxUnitConversion
            // 
            resources.ApplyResources(_checkBoxUnitConversion, "_checkBoxUnitConversion");
            _checkBoxUnitConversion.Name = "_checkBoxUnitConversion";
            _checkBoxUnitConversion.UseVisualStyleBackColor = true;
            // 
            // _checkBoxTrendRecording
            // 
            resources.ApplyResources(_checkBoxTrendRecording, "_checkBoxTrendRecording");
            _checkBoxTrendRecording.Name = "_checkBoxTrendRecording";
            _checkBoxTrendRecording.UseVisualStyleBackColor = true;
            // 
            // _checkBoxProgram
            // 
            resources.ApplyResources(_checkBoxProgram, "_checkBoxProgram");
            _checkBoxProgram.Name = "_checkBoxProgram";
            _checkBoxProgram.UseVisualStyleBackColor = true;
            // 
            // SelectProjectObjects
            // 
            AutoScaleMode = AutoScaleMode.Inherit;
            Controls.Add(_checkBoxProgram);
            Controls.Add(_checkBoxTrendRecording);
            Controls.Add(_checkBoxUnitConversion);
            Controls.Add(_checkBoxTextlist);
            Controls.Add(_checkBoxRecipes);
            Controls.Add(_checkBoxImagePool);
            Controls.Add(_checkBoxAlarms);
            Name = "SelectProjectObjects";
            resources.ApplyResources(this, "$this");
            ResumeLayout(false);
        }

        #endregion Designer
    }
}
