/*
 * Shows ladder editor display and monitoring options as check boxes, text boxes and numeric
 * spinners, and copies them to and from the static OptionsHelper settings. The constructor reads
 * every setting into its control, and Save writes them back, so edits take effect only when a
 * caller invokes Save. Nothing is written while the user edits.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace PELTELOR.ELREVIA.LadderEditor.Controls
{
    public class OptionControl : UserControl
    {
        #region CTor

        public OptionControl()
        {
            // Must run before the assignments below, because it creates the controls they write
            // to, which are null until then.
            InitializeComponent();

            _checkboxSymAddr.Checked = OptionsHelper.ShowOperandAddresses;
            _checkboxOpComment.Checked = OptionsHelper.ShowOperandComments;
            _checkboxSymComment.Checked = OptionsHelper.ShowOperandSymbolComments;
            _textBoxMaxCharsPerLines.Text = OptionsHelper.OperandMaxAvgCharsPerLine.ToString();
            _textBoxMaxLines.Text = OptionsHelper.OperandMaxLineCount.ToString();
            _checkboxNwTitle.Checked = OptionsHelper.ShowNetworkTitle;
            _checkboxNwComment.Checked = OptionsHelper.ShowNetworkComment;
            _checkboxBlockIcon.Checked = OptionsHelper.ShowIcon;
            // Assigning Value outside Minimum..Maximum (1 to 20 here, 0 to 80 for string length)
            // throws ArgumentOutOfRangeException, so out-of-range stored settings make
            // construction fail.
            _numericUpDownNumDigits.Value = OptionsHelper.MonitoringFloatPrecision;
            _numericUpDownStringLength.Value = OptionsHelper.MonitoringStringLength;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Copies every control back into OptionsHelper in one pass. Check boxes and spinners
        /// always overwrite their setting, while the two text boxes only overwrite when their text
        /// parses.
        /// </summary>
        internal void Save()
        {
            OptionsHelper.ShowOperandAddresses = _checkboxSymAddr.Checked;
            OptionsHelper.ShowOperandComments = _checkboxOpComment.Checked;
            OptionsHelper.ShowOperandSymbolComments = _checkboxSymComment.Checked;

            int nCharsPerLines;
            // Text that does not parse as Int32 leaves the setting unchanged. For example, "12"
            // stores 12, "abc" or "" keeps the old value, and "-3" parses and is stored.
            if (System.Int32.TryParse(_textBoxMaxCharsPerLines.Text, out nCharsPerLines))
                OptionsHelper.OperandMaxAvgCharsPerLine = nCharsPerLines;
            int nLines;
            if (System.Int32.TryParse(_textBoxMaxLines.Text, out nLines))
                OptionsHelper.OperandMaxLineCount = nLines;

            OptionsHelper.ShowNetworkTitle = _checkboxNwTitle.Checked;
            OptionsHelper.ShowNetworkComment = _checkboxNwComment.Checked;
            OptionsHelper.ShowIcon = _checkboxBlockIcon.Checked;
            // The casts cannot overflow, since each spinner's range lies within 0 to 80.
            OptionsHelper.MonitoringFloatPrecision = (int) _numericUpDownNumDigits.Value;
            OptionsHelper.MonitoringStringLength = (int) _numericUpDownStringLength.Value;
        }

        #endregion

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(OptionControl));
            this._tabControl = new TabControl();
            this._tabPageGeneral = new TabPage();
            this._groupBoxView = new GroupBox();
            this._checkboxSymAddr = new CheckBox();
            this._checkboxSymComment = new CheckBox();
            this._checkboxOpComment = new CheckBox();
            this._checkboxBlockIcon = new CheckBox();
            this._checkboxNwComment = new CheckBox();
            this._checkboxNwTitle = new CheckBox();
            this._groupBoxOperand = new GroupBox();
            this._textBoxMaxCharsPerLines = new TextBox();
            this._textBoxMaxLines = new TextBox();
            this._labelMaxCharsPerLines = new Label();
            this._labelMaxLines = new Label();
            this._tabPageMonitoring = new TabPage();
            this._panelMonitoring = new Panel();
            this._labelNumDigits = new Label();
            this._labelStringLength = new Label();
            this._labelUnitStringLength = new Label();
            this._numericUpDownNumDigits = new NumericUpDown();
            this._numericUpDownStringLength = new NumericUpDown();
            this._labelUnitNumDigits = new Label();
            this._tabControl.SuspendLayout();
            this._tabPageGeneral.SuspendLayout();
            this._groupBoxView.SuspendLayout();
            this._groupBoxOperand.SuspendLayout();
            this._tabPageMonitoring.SuspendLayout();
            this._panelMonitoring.SuspendLayout();
            ((ISupportInitialize) (this._numericUpDownNumDigits)).BeginInit();
            ((ISupportInitialize) (this._numericUpDownStringLength)).BeginInit();
            this.SuspendLayout();
            // 
            // _tabControl
            // 
            this._tabControl.Controls.Add(this._tabPageGeneral);
            this._tabControl.Controls.Add(this._tabPageMonitoring);
            resources.ApplyResources(this._tabControl, "_tabControl");
            this._tabControl.Name = "_tabControl";
            this._tabControl.SelectedIndex = 0;
            // 
            // _tabPageGeneral
            // 
            this._tabPageGeneral.Controls.Add(this._groupBoxView);
            this._tabPageGeneral.Controls.Add(this._groupBoxOperand);
            resources.ApplyResources(this._tabPageGeneral, "_tabPageGeneral");
            this._tabPageGeneral.Name = "_tabPageGeneral";
            this._tabPageGeneral.UseVisualStyleBackColor = true;
            // 
            // _groupBoxView
            // 
            this._groupBoxView.Controls.Add(this._checkboxSymAddr);
            this._groupBoxView.Controls.Add(this._checkboxSymComment);
            this._groupBoxView.Controls.Add(this._checkboxOpComment);
            this._groupBoxView.Controls.Add(this._checkboxBlockIcon);
            this._groupBoxView.Controls.Add(this._checkboxNwComment);
            this._groupBoxView.Controls.Add(this._checkboxNwTitle);
            resources.ApplyResources(this._groupBoxView, "_groupBoxView");
            this._groupBoxView.Name = "_groupBoxView";
            this._groupBoxView.TabStop = false;
            // 
            // _checkboxSymAddr
            // 
            resources.ApplyResources(this._checkboxSymAddr, "_checkboxSymAddr");
            this._checkboxSymAddr.Name = "_checkboxSymAddr";
            this._checkboxSymAddr.UseVisualStyleBackColor = true;
            // 
            // _checkboxSymComment
            // 
            resources.ApplyResources(this._checkboxSymComment, "_checkboxSymComment");
            this._checkboxSymComment.Name = "_checkboxSymComment";
            this._checkboxSymComment.UseVisualStyleBackColor = true;
            // 
            // _checkboxOpComment
            // 
            resources.ApplyResources(this._checkboxOpComment, "_checkboxOpComment");
            this._checkboxOpComment.Name = "_checkboxOpComment";
            this._checkboxOpComment.UseVisualStyleBackColor = true;
            // 
            // _checkboxBlockIcon
            // 
            resources.ApplyResources(this._checkboxBlockIcon, "_checkboxBlockIcon");
            this._checkboxBlockIcon.Name = "_checkboxBlockIcon";
            this._checkboxBlockIcon.UseVisualStyleBackColor = true;
            // 
            // _checkboxNwComment
            // 
            resources.ApplyResources(this._checkboxNwComment, "_checkboxNwComment");
            this._checkboxNwComment.Name = "_checkboxNwComment";
            this._checkboxNwComment.UseVisualStyleBackColor = true;
            // 
            // _checkboxNwTitle
            // 
            resources.ApplyResources(this._checkboxNwTitle, "_checkboxNwTitle");
            this._checkboxNwTitle.Name = "_checkboxNwTitle";
            this._checkboxNwTitle.UseVisualStyleBackColor = true;
            // 
            // _groupBoxOperand
            // 
            this._groupBoxOperand.Controls.Add(this._textBoxMaxCharsPerLines);
            this._groupBoxOperand.Controls.Add(this._textBoxMaxLines);
            this._groupBoxOperand.Controls.Add(this._labelMaxCharsPerLines);
            this._groupBoxOperand.Controls.Add(this._labelMaxLines);
            resources.ApplyResources(this._groupBoxOperand, "_groupBoxOperand");
            this._groupBoxOperand.Name = "_groupBoxOperand";
            this._groupBoxOperand.TabStop = false;
            // 
            // _textBoxMaxCharsPerLines
            // 
            resources.ApplyResources(this._textBoxMaxCharsPerLines, "_textBoxMaxCharsPerLines");
            this._textBoxMaxCharsPerLines.Name = "_textBoxMaxCharsPerLines";
            // 
            // _textBoxMaxLines
            // 
            resources.ApplyResources(this._textBoxMaxLines, "_textBoxMaxLines");
            this._textBoxMaxLines.Name = "_textBoxMaxLines";
            // 
            // _labelMaxCharsPerLines
            // 
            resources.ApplyResources(this._labelMaxCharsPerLines, "_labelMaxCharsPerLines");
            this._labelMaxCharsPerLines.Name = "_labelMaxCharsPerLines";
            // 
            // _labelMaxLines
            // 
            resources.ApplyResources(this._labelMaxLines, "_labelMaxLines");
            this._labelMaxLines.Name = "_labelMaxLines";
            // 
            // _tabPageMonitoring
            // 
            this._tabPageMonitoring.Controls.Add(this._panelMonitoring);
            resources.ApplyResources(this._tabPageMonitoring, "_tabPageMonitoring");
            this._tabPageMonitoring.Name = "_tabPageMonitoring";
            this._tabPageMonitoring.UseVisualStyleBackColor = true;
            // 
            // _panelMonitoring
            // 
            this._panelMonitoring.Controls.Add(this._labelNumDigits);
            this._panelMonitoring.Controls.Add(this._labelStringLength);
            this._panelMonitoring.Controls.Add(this._labelUnitStringLength);
            this._panelMonitoring.Controls.Add(this._numericUpDownNumDigits);
            this._panelMonitoring.Controls.Add(this._numericUpDownStringLength);
            this._panelMonitoring.Controls.Add(this._labelUnitNumDigits);
            resources.ApplyResources(this._panelMonitoring, "_panelMonitoring");
            this._panelMonitoring.Name = "_panelMonitoring";
            // 
            // _labelNumDigits
            // 
            resources.ApplyResources(this._labelNumDigits, "_labelNumDigits");
            this._labelNumDigits.Name = "_labelNumDigits";
            // 
            // _labelStringLength
            // 
            resources.ApplyResources(this._labelStringLength, "_labelStringLength");
            this._labelStringLength.Name = "_labelStringLength";
            // 
            // _labelUnitStringLength
            // 
            resources.ApplyResources(this._labelUnitStringLength, "_labelUnitStringLength");
            this._labelUnitStringLength.Name = "_labelUnitStringLength";
            // 
            // _numericUpDownNumDigits
            // 
            resources.ApplyResources(this._numericUpDownNumDigits, "_numericUpDownNumDigits");
            this._numericUpDownNumDigits.Maximum = new decimal(new int[] {
            20,
            0,
            0,
            0});
            this._numericUpDownNumDigits.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._numericUpDownNumDigits.Name = "_numericUpDownNumDigits";
            this._numericUpDownNumDigits.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // _numericUpDownStringLength
            // 
            resources.ApplyResources(this._numericUpDownStringLength, "_numericUpDownStringLength");
            this._numericUpDownStringLength.Maximum = new decimal(new int[] {
            80,
            0,
            0,
            0});
            this._numericUpDownStringLength.Name = "_numericUpDownStringLength";
            // 
            // _labelUnitNumDigits
            // 
            resources.ApplyResources(this._labelUnitNumDigits, "_labelUnitNumDigits");
            this._labelUnitNumDigits.Name = "_labelUnitNumDigits";
            // 
            // OptionControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this._tabControl);
            this.Name = "OptionControl";
            this._tabControl.ResumeLayout(false);
            this._tabPageGeneral.ResumeLayout(false);
            this._groupBoxView.ResumeLayout(false);
            this._groupBoxView.PerformLayout();
            this._groupBoxOperand.ResumeLayout(false);
            this._groupBoxOperand.PerformLayout();
            this._tabPageMonitoring.ResumeLayout(false);
            this._panelMonitoring.ResumeLayout(false);
            this._panelMonitoring.PerformLayout();
            ((ISupportInitialize) (this._numericUpDownNumDigits)).EndInit();
            ((ISupportInitialize) (this._numericUpDownStringLength)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        #region Fields

        private IContainer components;

        private TabControl _tabControl;
        private TabPage _tabPageGeneral;
        private GroupBox _groupBoxView;
        private CheckBox _checkboxSymAddr;
        private CheckBox _checkboxSymComment;
        private CheckBox _checkboxOpComment;
        private CheckBox _checkboxBlockIcon;
        private CheckBox _checkboxNwComment;
        private CheckBox _checkboxNwTitle;
        private GroupBox _groupBoxOperand;
        private TextBox _textBoxMaxCharsPerLines;
        private TextBox _textBoxMaxLines;
        private Label _labelMaxCharsPerLines;
        private Label _labelMaxLines;
        private TabPage _tabPageMonitoring;
        private Label _labelUnitStringLength;
        private Label _labelUnitNumDigits;
        private NumericUpDown _numericUpDownStringLength;
        private NumericUpDown _numericUpDownNumDigits;
        private Label _labelStringLength;
        private Label _labelNumDigits;
        private Panel _panelMonitoring;

        #endregion
    }
}
