using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;
using _3S.ElreVia.TraceObject;
namespace PELTELOR.ElreVia.VisualElem.Trace.Advanced
{
    /// <summary>
    /// The advanced settings dialog is used for the manipulation of the trace settings that cannot be 
    /// influenced directly from GUI; <see cref="IAdvancedSettingsDialogViewListener"/> describes interface of the 
    /// logic that is associated with this dialog.
    /// </summary>
    [AssociatedOnlineHelpTopic("core_visualization.chm::/_visu_dlg_trace_advanced_settings.htm")]
    [AssociatedOnlineHelpTopic("core_Visualization.chm::/visu_advanced.htm")]
    internal sealed class AdvancedSettingsDialog : Form, IAdvancedSettingsDialogModelListener
    {
        #region Fields

        /// <summary>Listener for the changes in the view</summary>
        private IAdvancedSettingsDialogViewListener _advancedSettingsDialogViewListener;

        /// <summary>
        /// Shows whether the last value change initialization of a control
        /// was caused by setting a value from the controller.
        /// </summary>
        private bool _bFromController;

        /// <summary>
        /// Shows the text passed to ShowTimeAxisRangeDescription.
        /// </summary>
        private System.Windows.Forms.Label m_lbExplanation;

        /// <summary>Designer variable.</summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>'Cancel' visual button.</summary>
        private Button m_btCancel;

        /// <summary>'OK' visual button.</summary>
        private Button m_btOK;

        /// <summary>Buffer size text box.</summary>
        private TextBox m_tbBufferSize;

        /// <summary>Buffer size label.</summary>
        private Label m_lbBufferSize;

        /// <summary>Tool tip control for 'Personal settings' control group box controls.</summary>
        private ToolTip m_tt;

        /// <summary>Provider for error notification for visual controls in this dialog box.</summary>
        private ErrorProvider m_errorProvider;
        /// <summary>
        /// Label and drop-down for sampling only every nth cycle. The drop-down must hold only
        /// boxed uint entries, because ShowCycleStep and the selection handler cast items back to
        /// uint.
        /// </summary>
        private Label m_lbEveryNth;
        private ComboBox m_cmbEveryNth;
        /// <summary>
        /// Both labels show strings that are formatted elsewhere. This dialog never parses them
        /// back.
        /// </summary>
        private Label m_lbBufferDuration;
        private Label m_lbTimeBetweenSamples;

        /// <summary>
        /// Describes which controls are already causing an exception
        /// message in the error provider (<see cref="m_errorProvider"/>).
        /// </summary>
        private Dictionary<Control, bool> m_errorCtrls;

        #endregion

        #region Dispose code

        /// <summary> Clean up any resources being used. </summary>
        protected override void Dispose(bool disposing)
        {
            // components owns the tool tip and the error provider created in InitializeComponent.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Visual Studio Designer dependent code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AdvancedSettingsDialog));
            this.m_btCancel = new System.Windows.Forms.Button();
            this.m_btOK = new System.Windows.Forms.Button();
            this.m_tbBufferSize = new System.Windows.Forms.TextBox();
            this.m_lbBufferSize = new System.Windows.Forms.Label();
            this.m_tt = new System.Windows.Forms.ToolTip(this.components);
            this.m_errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.m_lbEveryNth = new System.Windows.Forms.Label();
            this.m_cmbEveryNth = new System.Windows.Forms.ComboBox();
            this.m_lbBufferDuration = new System.Windows.Forms.Label();
            this.m_lbTimeBetweenSamples = new System.Windows.Forms.Label();
            this.m_lbExplanation = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.m_errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // m_btCancel
            // 
            resources.ApplyResources(this.m_btCancel, "m_btCancel");
            this.m_btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_btCancel.Name = "m_btCancel";
            // 
            // m_btOK
            // 
            resources.ApplyResources(this.m_btOK, "m_btOK");
            this.m_btOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_btOK.Name = "m_btOK";
            this.m_btOK.Click += new System.EventHandler(this.m_btOK_Click);
            // 
            // m_tbBufferSize
            // 
            resources.ApplyResources(this.m_tbBufferSize, "m_tbBufferSize");
            this.m_tbBufferSize.Name = "m_tbBufferSize";
            this.m_tbBufferSize.ReadOnly = true;
            this.m_tt.SetToolTip(this.m_tbBufferSize, resources.GetString("m_tbBufferSize.ToolTip"));
            // 
            // m_lbBufferSize
            // 
            resources.ApplyResources(this.m_lbBufferSize, "m_lbBufferSize");
            this.m_lbBufferSize.Name = "m_lbBufferSize";
            // 
            // m_errorProvider
            // 
            this.m_errorProvider.ContainerControl = this;
            // 
            // m_lbEveryNth
            // 
            resources.ApplyResources(this.m_lbEveryNth, "m_lbEveryNth");
            this.m_lbEveryNth.Name = "m_lbEveryNth";
            // 
            // m_cmbEveryNth
            // 
            resources.ApplyResources(this.m_cmbEveryNth, "m_cmbEveryNth");
            this.m_cmbEveryNth.DisplayMember = "1";
            this.m_cmbEveryNth.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cmbEveryNth.Name = "m_cmbEveryNth";
            this.m_cmbEveryNth.ValueMember = "1";
            this.m_cmbEveryNth.SelectedIndexChanged += new System.EventHandler(this.m_cmbEveryNth_SelectedIndexChanged);
            // 
            // m_lbBufferDuration
            // 
            resources.ApplyResources(this.m_lbBufferDuration, "m_lbBufferDuration");
            this.m_lbBufferDuration.Name = "m_lbBufferDuration";
            // 
            // m_lbTimeBetweenSamples
            // 
            resources.ApplyResources(this.m_lbTimeBetweenSamples, "m_lbTimeBetweenSamples");
            this.m_lbTimeBetweenSamples.Name = "m_lbTimeBetweenSamples";
            // 
            // m_lbExplanation
            // 
            resources.ApplyResources(this.m_lbExplanation, "m_lbExplanation");
            this.m_lbExplanation.Name = "m_lbExplanation";
            // 
            // AdvancedSettingsDialog
            // 
            this.AcceptButton = this.m_btOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.m_btCancel;
            this.Controls.Add(this.m_lbExplanation);
            this.Controls.Add(this.m_lbTimeBetweenSamples);
            this.Controls.Add(this.m_lbBufferDuration);
            this.Controls.Add(this.m_lbEveryNth);
            this.Controls.Add(this.m_cmbEveryNth);
            this.Controls.Add(this.m_tbBufferSize);
            this.Controls.Add(this.m_lbBufferSize);
            this.Controls.Add(this.m_btCancel);
            this.Controls.Add(this.m_btOK);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AdvancedSettingsDialog";
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this.m_errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        #region Constructors

        /// <summary>
        /// Creates a new instance of the advanced settings dialog.
        /// </summary>
        /// <param name="ulTaskCycleTimeMicros">Task cycle time in microseconds, if known.</param>
        /// <param name="traceMgrPacket">Owning manager packet.</param>
        public AdvancedSettingsDialog(ulong? ulTaskCycleTimeMicros, ITraceMgrPacket traceMgrPacket)
        {
            m_errorCtrls = new Dictionary<Control, bool>();

            // The controls must exist before the controller is built. The controller receives this
            // dialog as its listener and may call the Show methods from Initialize.
            InitializeComponent();
            _advancedSettingsDialogViewListener = 
                new AdvancedSettingsDialogController(this, ulTaskCycleTimeMicros, traceMgrPacket);
            _advancedSettingsDialogViewListener.Initialize();
        }

        #endregion

        #region Interface implementation: IAdvancedSettingsDialogModelListener

        /// <summary>
        /// Shows buffer size in the associate view.
        /// </summary>
        /// <param name="uiBufferSize">Buffer size in bytes.</param>
        public void ShowBufferSize(uint uiBufferSize)
        {
            // The flag marks the next change as coming from the controller, so change handlers do
            // not report it back. The finally block resets the flag even if the assignment throws.
            _bFromController = true;
            try
            {
                m_tbBufferSize.Text = uiBufferSize.ToString(NumberFormatInfo.InvariantInfo);
            }
            finally
            {
                _bFromController = false;
            }
        }

        /// <summary>
        /// Shows buffer duration in the associate view.
        /// </summary>
        /// <param name="stDuration">Buffer duration as a string.</param>
        public void ShowBufferDuration(string stDuration)
        {
            m_lbBufferDuration.Text = stDuration;
        }

        /// <summary>
        /// Shows cycle steps on offer to choose among.
        /// </summary>
        /// <param name="uiCycleSteps">Array of cycle steps to be shown.</param>
        public void ShowCycleSteps(uint[] uiCycleSteps)
        {
            _bFromController = true;
            try
            {
                // Clearing drops any current selection, which can raise SelectedIndexChanged while
                // SelectedItem is null. The flag set above keeps the handler from unboxing that
                // null. An empty array leaves the list empty.
                m_cmbEveryNth.Items.Clear();
                foreach (uint uiCycleStep in uiCycleSteps)
                {
                    // Items are added as boxed uint. Any other item type would make the uint casts
                    // throw InvalidCastException.
                    m_cmbEveryNth.Items.Add(uiCycleStep);
                }
            }
            finally
            {
                _bFromController = false;
            }
        }

        /// <summary>
        /// Shows a single cycle step to choose among.
        /// </summary>
        /// <param name="uiCycleStep">Cycle step to be shown.</param>
        public void ShowCycleStep(uint uiCycleStep)
        {
            _bFromController = true;
            try
            {
                bool bFound = false;
                int iPos = 0;
                // This is a linear search that stops at the first equal entry, so with duplicate
                // steps the first one is selected.
                while (!bFound && iPos < m_cmbEveryNth.Items.Count)
                {
                    if ((uint)m_cmbEveryNth.Items[iPos] == uiCycleStep)
                    {
                        bFound = true;
                    }
                    else
                    {
                        iPos++;
                    }
                }
                // An unknown step falls back to the first entry. The flag is still set, so this
                // substitute is not reported to the controller.
                if (!bFound)
                {
                    iPos = 0;
                }
                // The list needs at least one item. On an empty list, setting index 0 throws
                // ArgumentOutOfRangeException.
                m_cmbEveryNth.SelectedIndex = iPos;
            }
            finally
            {
                _bFromController = false;
            }
        }

        /// <summary>
        /// Shows time between two consecutive samples.
        /// </summary>
        /// <param name="stDuration">Time duration as a string.</param>
        public void ShowTimeBetweenSamples(string stDuration)
        {
            m_lbTimeBetweenSamples.Text = stDuration;
        }

        /// <summary>
        /// Shows the recommended buffer size for the RTS online connection.
        /// </summary>
        /// <param name="stBufferSize">Buffer size in bytes as a number string.</param>
        public void ShowRecommendedRTSBufferSize(string stBufferSize)
        {
            _bFromController = true;
            try
            {
                m_tbBufferSize.Text = stBufferSize;
            }
            finally
            {
                _bFromController = false;
            }
        }

        /// <summary>
        /// Shows the recommended duration in current physical time units for RTS online connection.
        /// </summary>
        /// <param name="stDuration">Recommended buffer size as a string including physical time units.</param>
        public void ShowRecommendedDuration(string stDuration)
        {
            m_lbBufferDuration.Text = stDuration;
        }

        /// <summary>
        /// Shows the description whether time axis refers the whole index set or a part of it.
        /// </summary>
        /// <param name="stDescription">Description of the time axis range.</param>
        public void ShowTimeAxisRangeDescription(string stDescription)
        {
            m_lbExplanation.Text = stDescription;
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// The new value of the every nth cycle step has been selected.
        /// </summary>
        /// <param name="sender">not used</param>
        /// <param name="e">not used</param>
        private void m_cmbEveryNth_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Only user selections are forwarded. Changes made by the Show methods run with the
            // flag set and are ignored here.
            if (!_bFromController)
            {
                _advancedSettingsDialogViewListener.CycleStepChanged((uint)m_cmbEveryNth.SelectedItem);
            }
        }

        /// <summary>
        /// OK event has been pressed on the user interface.
        /// </summary>
        /// <param name="sender">not used</param>
        /// <param name="e">not used</param>
        private void m_btOK_Click(object sender, EventArgs e)
        {
            // This runs on a click or on Enter (the form's AcceptButton) before the dialog closes
            // with DialogResult.OK. Cancel and Escape close the dialog without calling
            // SaveChanges.
            _advancedSettingsDialogViewListener.SaveChanges();
        }

        #endregion
    }
}
