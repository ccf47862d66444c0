using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.TaskConfigEditor.VariableUsage
{
    public partial class VariableUsageWindow
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        #region Component Designer generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof (VariableUsageWindow));
            _ttv = new TreeTableView();
            _incompleteLabel = new Label();
            _toolStrip = new ToolStrip();
            _buttonShowCrossReferences = new ToolStripButton();
            _buttonCopy = new ToolStripButton();
            _textBoxFilter = new TextBoxCue();
            _cbFilterVarMultipleTasks = new CheckBox();
            _cbFilterVarMultipleTasksWrite = new CheckBox();
            _toolStrip.SuspendLayout();
            SuspendLayout();
            // 
            // _ttv
            // 
            _ttv.AllowColumnReorder = false;
            resources.ApplyResources(_ttv, "_ttv");
            _ttv.AutoRestoreSelection = false;
            _ttv.BackColor = SystemColors.Window;
            _ttv.BorderStyle = BorderStyle.FixedSingle;
            _ttv.DoNotShrinkColumnsAutomatically = false;
            _ttv.ForceFocusOnClick = true;
            _ttv.GridLines = true;
            _ttv.HeaderStyle = ColumnHeaderStyle.Clickable;
            _ttv.HideSelection = false;
            _ttv.ImmediateEdit = true;
            _ttv.Indent = 30;
            _ttv.KeepColumnWidthsAdjusted = false;
            _ttv.Model = null;
            _ttv.MultiSelect = true;
            _ttv.Name = "_ttv";
            _ttv.NoSearchStrings = false;
            _ttv.OnlyWhenFocused = false;
            _ttv.OpenEditOnDblClk = true;
            _ttv.ReadOnly = false;
            _ttv.Scrollable = true;
            _ttv.ShowLines = true;
            _ttv.ShowPlusMinus = false;
            _ttv.ShowRootLines = false;
            _ttv.SmallImageList = null;
            _ttv.ToggleOnDblClk = false;
            _ttv.ColumnClick += OnColumnClick;
            _ttv.SelectionChanged += OnSelectionChanged;
            _ttv.KeyDown += OnTreeTableViewKeyDown;
            // 
            // _incompleteLabel
            // 
            _incompleteLabel.BackColor = SystemColors.Window;
            resources.ApplyResources(_incompleteLabel, "_incompleteLabel");
            _incompleteLabel.Name = "_incompleteLabel";
            // 
            // _toolStrip
            // 
            resources.ApplyResources(_toolStrip, "_toolStrip");
            _toolStrip.GripStyle = ToolStripGripStyle.Hidden;
            _toolStrip.Items.AddRange(new ToolStripItem[] {
            _buttonShowCrossReferences,
            _buttonCopy});
            _toolStrip.Name = "_toolStrip";
            // 
            // _buttonShowCrossReferences
            // 
            _buttonShowCrossReferences.Image = Resources.CrossRefSmall;
            _buttonShowCrossReferences.Name = "_buttonShowCrossReferences";
            resources.ApplyResources(_buttonShowCrossReferences, "_buttonShowCrossReferences");
            _buttonShowCrossReferences.Click += OnButtonShowCrossReferences_Click;
            // 
            // _buttonCopy
            // 
            _buttonCopy.Image = Resources.Copy;
            _buttonCopy.Name = "_buttonCopy";
            resources.ApplyResources(_buttonCopy, "_buttonCopy");
            _buttonCopy.Click += OnButtonCopy_Click;
            // 
            // _textBoxFilter
            // 
            _textBoxFilter.CueText = "Filter on variable name";
            resources.ApplyResources(_textBoxFilter, "_textBoxFilter");
            _textBoxFilter.Name = "_textBoxFilter";
            _textBoxFilter.ShowEvenIfFocused = true;
            _textBoxFilter.TextChanged += OnTextBoxFilter_TextChanged;
            // 
            // _cbFilterVarMultipleTasks
            // 
            resources.ApplyResources(_cbFilterVarMultipleTasks, "_cbFilterVarMultipleTasks");
            _cbFilterVarMultipleTasks.Name = "_cbFilterVarMultipleTasks";
            _cbFilterVarMultipleTasks.UseVisualStyleBackColor = true;
            _cbFilterVarMultipleTasks.CheckedChanged += OnCheckboxFilterVarMultipleTasks_CheckedChanged;
            // 
            // _cbFilterVarMultipleTasksWrite
            // 
            resources.ApplyResources(_cbFilterVarMultipleTasksWrite, "_cbFilterVarMultipleTasksWrite");
            _cbFilterVarMultipleTasksWrite.Name = "_cbFilterVarMultipleTasksWrite";
            _cbFilterVarMultipleTasksWrite.UseVisualStyleBackColor = true;
            _cbFilterVarMultipleTasksWrite.CheckedChanged += OnCheckboxFilterVarMultipleTasksWrite_CheckedChanged;
            // 
            // VariableUsageWindow
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(_cbFilterVarMultipleTasksWrite);
            Controls.Add(_cbFilterVarMultipleTasks);
            Controls.Add(_textBoxFilter);
            Controls.Add(_toolStrip);
            Controls.Add(_incompleteLabel);
            Controls.Add(_ttv);
            Name = "VariableUsageWindow";
            _toolStrip.ResumeLayout(false);
            _toolStrip.PerformLayout();
            ResumeLayout(false);
            PerformLayout();

        }
        #endregion
        private TreeTableView _ttv;
        private Label _incompleteLabel;
        private ToolStrip _toolStrip;
        private ToolStripButton _buttonShowCrossReferences;
        private ToolStripButton _buttonCopy;
        private TextBoxCue _textBoxFilter;
        private CheckBox _cbFilterVarMultipleTasks;
        private CheckBox _cbFilterVarMultipleTasksWrite;
    }
}
