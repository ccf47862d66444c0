/*
 * Provides the text editor's options page: a tabbed UserControl that copies the stored
 * OptionsHelper settings into its controls when loaded and writes them back when Save is called.
 * Combo boxes work with item positions, so paired ToIndex/IndexTo methods translate between each
 * enum and the item order that the FOLDING_, WRAP_, AUTOINDENT_ and CLICKACTION_ constants fix.
 * Fonts and the color theme are handled differently: the font buttons write OptionsHelper as soon
 * as the dialog is confirmed, and picking a theme sets ThemeSelectionHelper.CurrentThemeName and
 * rebuilds a read-only preview editor in _previewPanel. UpdateControlStates enables or disables
 * dependent controls to match the wrap mode and the inline monitoring check box, and several
 * change handlers run it again.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Utilities;
using ImageList = System.Windows.Forms.ImageList;

namespace PELTELOR.ElreVia.IECTextEditor
{
    /// <summary>
    /// Links this options page to two online help topics.
    /// </summary>
    [AssociatedOnlineHelpTopic("core.Frame.Preferences.Options.chm::/Options_Text_editor.htm")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_dlg_options_text_editor.htm")]
    public class OptionControl : UserControl
    {
        // Folding
        private const int FOLDING_NONE = 0;
        /// <summary>
        /// Item positions in the folding combo, 0 to 2. FoldingToIndex and IndexToFolding only work
        /// if the resource items appear in this order.
        /// </summary>
        private const int FOLDING_INDENT = (FOLDING_NONE + 1);
        private const int FOLDING_EXPLICIT = (FOLDING_INDENT + 1);

        // Wrapping
        private const int WRAP_NONE = 0;
        /// <summary>
        /// Item positions in the wrap combo, 0 to 2. UpdateControlStates also compares against
        /// WRAP_NONE.
        /// </summary>
        private const int WRAP_SOFT = (WRAP_NONE + 1);
        private const int WRAP_HARD = (WRAP_SOFT + 1);

        // Auto indent
        private const int AUTOINDENT_NONE = 0;
        /// <summary>
        /// Item positions in the four-item auto indent combo, 0 to 3.
        /// </summary>
        private const int AUTOINDENT_BLOCK = (AUTOINDENT_NONE + 1);
        private const int AUTOINDENT_SMART = (AUTOINDENT_BLOCK + 1);
        private const int AUTOINDENT_SMARTWITHCODECOMPLETION = (AUTOINDENT_SMART + 1);

        // Click actions
        private const int CLICKACTION_NONE = 0;
        /// <summary>
        /// Item positions shared by all four margin click combos, each of which lists four items in
        /// this order.
        /// </summary>
        private const int CLICKACTION_SELECTFOLD = (CLICKACTION_NONE + 1);
        private const int CLICKACTION_TOGGLEFOLD = (CLICKACTION_SELECTFOLD + 1);
        private const int CLICKACTION_TOGGLEFOLDFULLY = (CLICKACTION_TOGGLEFOLD + 1);

        private TabControl _tabControl;
        private TabPage _editingTabPage;

        private Label _undoCountLabel;
        private NumericUpDown _undoCountUpDown;
        private Label _foldingLabel;
        private ComboBox _foldingComboBox;
        private Label _wrapLabel;
        private ComboBox _wrapComboBox;
        private Label _maxLineLengthLabel;
        private NumericUpDown _maxLineLengthUpDown;
        private Label _tabSizeLabel;
        private NumericUpDown _tabSizeUpDown;
        private Label _indentSizeLabel;
        private NumericUpDown _indentSizeUpDown;
        private CheckBox _keepTabsCheckBox;

        private TabPage _marginTabPage;
        private CheckBox _marginLineNumbersCheckBox;
        private CheckBox _marginHighlightCurrentLineCheckBox;
        private CheckBox _marginBracketHighlightCheckBox;

        private Label _mouseActionsLabel;
        private Label _marginClickActionLabel;
        private Label _marginShiftClickActionLabel;
        private Label _marginControlClickActionLabel;
        private Label _marginAltClickActionLabel;
        private ComboBox _marginClickActionComboBox;
        private ComboBox _marginShiftClickActionComboBox;
        private ComboBox _marginControlClickActionComboBox;
        private ComboBox _marginAltClickActionComboBox;

        private Label _marginFontLabel;
        private Button _marginFontButton;

        private TabPage _textAreaTabPage;
        private Button _fontButton;
        private Label _fontLabel;

        private CheckBox _lineHighlightCheckBox;
        private CheckBox _bracketHighlightCheckBox;
        private CheckBox _eolMarkersCheckBox;
        private CheckBox _wrapGuideCheckBox;

        /// <summary>
        /// Both font buttons share one dialog, and each click presets its Font before showing it.
        /// </summary>
        private FontDialog _fontDialog;
        private Label _autoIndentLabel;
        private ComboBox _autoIndentComboBox;

        private Label _maxLineLengthExplanationLabel;

        private TabPage _monitoringTabPage;
        private CheckBox _enableInlineMonitoringCheckBox;
        private NumericUpDown _floatPrecisionUpDown;
        private Label _floatPrecisionLabel;
        private Label _floatPrecisionLabel2;
        private Label _stringLengthLabel2;
        private NumericUpDown _stringLengthUpDown;
        private Label _stringLengthLabel;
        private Label _monitoringSampleLabel2;
        private Label _monitoringSampleLabel;
        private Label _flowControlSampleLabel;
        private Label _flowControlSampleLabel2;
        private TabPage _themeTabPage;
        private ComboBox _colorThemeComboBox;
        private Label _selectThemeLabel;
        private Label _previewLabel;
        private Panel _previewPanel;


        private Container components = null;

        public OptionControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Copies every control value into OptionsHelper and always returns true. stMessage and
        /// failedControl are never set, so callers never get a failure from here. Fonts are not
        /// written here because the font buttons store them as soon as the dialog closes.
        /// </summary>
        public bool Save(ref string stMessage, ref Control failedControl)
        {
            // NEW color theme
            ThemeSelectionHelper.CurrentThemeName = _colorThemeComboBox.SelectedItem as string;

            // Saving settings that need NOT to be RESTARTED:
            OptionsHelper.UndoCount = (int)_undoCountUpDown.Value;
            // A SelectedIndex of -1 (nothing chosen) falls into the default branch of each IndexTo
            // method. That gives None for folding, wrap and click actions, but
            // SmartWithCodeCompletion for auto indent.
            OptionsHelper.Folding = IndexToFolding(_foldingComboBox.SelectedIndex);
            OptionsHelper.Wrap = IndexToWrap(_wrapComboBox.SelectedIndex);
            // The decimal values are cast to int. The spin box limits set in InitializeComponent
            // keep them in range, for example 0 to 240 for the line length and 1 to 16 for tab and
            // indent size.
            OptionsHelper.MaxLineLength = (int)_maxLineLengthUpDown.Value;
            OptionsHelper.TabSize = (int)_tabSizeUpDown.Value;
            OptionsHelper.IndentSize = (int)_indentSizeUpDown.Value;
            // The check box means keep tabs, but the stored flag is NoTabs, so the value is
            // inverted here and again in OnLoad.
            OptionsHelper.NoTabs = !_keepTabsCheckBox.Checked;
            OptionsHelper.AutoIndent = IndexToAutoIndent(_autoIndentComboBox.SelectedIndex);
            OptionsHelper.LineHighlight = _lineHighlightCheckBox.Checked;
            OptionsHelper.BracketHighlight = _bracketHighlightCheckBox.Checked;
            OptionsHelper.EolMarkers = _eolMarkersCheckBox.Checked;
            OptionsHelper.WrapGuide = _wrapGuideCheckBox.Checked;
            OptionsHelper.MarginLineNumbers = _marginLineNumbersCheckBox.Checked;
            OptionsHelper.MarginHighlightCurrentLine = _marginHighlightCurrentLineCheckBox.Checked;
            OptionsHelper.MarginBracketHighlight = _marginBracketHighlightCheckBox.Checked;
            // All four modifier combos share the same item order, so the single IndexToClickAction
            // mapping serves each of them.
            OptionsHelper.MarginClickAction = IndexToClickAction(_marginClickActionComboBox.SelectedIndex);
            OptionsHelper.MarginShiftClickAction = IndexToClickAction(_marginShiftClickActionComboBox.SelectedIndex);
            OptionsHelper.MarginControlClickAction = IndexToClickAction(_marginControlClickActionComboBox.SelectedIndex);
            OptionsHelper.MarginAltClickAction = IndexToClickAction(_marginAltClickActionComboBox.SelectedIndex);
            OptionsHelper.EnableInlineMonitoring = _enableInlineMonitoringCheckBox.Checked;
            OptionsHelper.MonitoringFloatPrecision = (int)_floatPrecisionUpDown.Value;
            OptionsHelper.MonitoringStringLength = (int)_stringLengthUpDown.Value;

            return true;
        }

        /// <summary>
        /// Disposes the designer container when disposing, then lets the base class release the
        /// child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Fills every control from the stored options, builds the theme list and the preview, then
        /// sets enablement. Assigning NumericUpDown.Value outside its Minimum to Maximum range
        /// throws ArgumentOutOfRangeException, so a stored undo count of 0 or a tab size of 20, for
        /// example, fails here.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            _undoCountUpDown.Value = OptionsHelper.UndoCount;
            _foldingComboBox.SelectedIndex = FoldingToIndex(OptionsHelper.Folding);
            // Setting the wrap index raises _wrapComboBox_SelectedIndexChanged, which runs
            // UpdateControlStates before the monitoring check box has its stored value. The call
            // near the end of OnLoad settles the final state.
            _wrapComboBox.SelectedIndex = WrapToIndex(OptionsHelper.Wrap);
            _maxLineLengthUpDown.Value = OptionsHelper.MaxLineLength;
            _tabSizeUpDown.Value = OptionsHelper.TabSize;
            _indentSizeUpDown.Value = OptionsHelper.IndentSize;
            _keepTabsCheckBox.Checked = !OptionsHelper.NoTabs;
            _autoIndentComboBox.SelectedIndex = AutoIndentToIndex(OptionsHelper.AutoIndent);
            _lineHighlightCheckBox.Checked = OptionsHelper.LineHighlight;
            _bracketHighlightCheckBox.Checked = OptionsHelper.BracketHighlight;
            _eolMarkersCheckBox.Checked = OptionsHelper.EolMarkers;
            _wrapGuideCheckBox.Checked = OptionsHelper.WrapGuide;
            // The editor font is shown on the button in Regular style only, matching what
            // _fontButton_Click stores. The margin font below keeps its stored style.
            _fontButton.Font = CombineFont(OptionsHelper.Font, OptionsHelper.FontSize, FontStyle.Regular);
            _marginLineNumbersCheckBox.Checked = OptionsHelper.MarginLineNumbers;
            _marginHighlightCurrentLineCheckBox.Checked = OptionsHelper.MarginHighlightCurrentLine;
            _marginBracketHighlightCheckBox.Checked = OptionsHelper.MarginBracketHighlight;
            _marginClickActionComboBox.SelectedIndex = ClickActionToIndex(OptionsHelper.MarginClickAction);
            _marginShiftClickActionComboBox.SelectedIndex = ClickActionToIndex(OptionsHelper.MarginShiftClickAction);
            _marginControlClickActionComboBox.SelectedIndex = ClickActionToIndex(OptionsHelper.MarginControlClickAction);
            _marginAltClickActionComboBox.SelectedIndex = ClickActionToIndex(OptionsHelper.MarginAltClickAction);
            _marginFontButton.Font = CombineFont(OptionsHelper.MarginFont, OptionsHelper.MarginFontSize, OptionsHelper.MarginFontStyle);
            _enableInlineMonitoringCheckBox.Checked = OptionsHelper.EnableInlineMonitoring;
            _floatPrecisionUpDown.Value = OptionsHelper.MonitoringFloatPrecision;
            _stringLengthUpDown.Value = OptionsHelper.MonitoringStringLength;

            // Clearing first means a repeated load does not add the installed theme names twice.
            _colorThemeComboBox.Items.Clear();
            foreach (string themeName in ThemeSelectionHelper.GetInstalledThemeNames()) {
                _colorThemeComboBox.Items.Add(themeName);
            }
            // The lookup is by exact string. A null stored name, or one that is no longer
            // installed, gives -1, and the combo is then left without a selection, so Save would
            // pass null as the theme name.
            int currentThemeIndex = OptionsHelper.ThemeName != null 
                ? _colorThemeComboBox.Items.IndexOf(OptionsHelper.ThemeName) 
                : -1;
            if (currentThemeIndex >= 0) {
                // Selecting here raises OnColorThemeComboBoxSelectedIndexChanged, which applies
                // the theme through ThemeSelectionHelper and rebuilds the preview.
                _colorThemeComboBox.SelectedIndex = currentThemeIndex;
            }
            
            CreatePreviewEditor();

            // Runs after all values are in place, so enablement reflects both the wrap combo and
            // the monitoring check box.
            UpdateControlStates();

            // This switch needs at least two tab pages. The control has five, and index 0 is the
            // theme page.
            _tabControl.SelectedIndex = 1;  // select a random other tab so that the first tab does no longer
            _tabControl.SelectedIndex = 0;  // need to be initialized due to a for us unknown reason, see BUG 133112
        }

        /// <summary>
        /// Maps a stored Folding value to its combo position. Any value not listed falls back to
        /// position 0, None.
        /// </summary>
        private int FoldingToIndex(Folding folding)
        {
            switch (folding)
            {
                default:
                case Folding.None:
                    return FOLDING_NONE;

                case Folding.IndentBased:
                    return FOLDING_INDENT;

                case Folding.Explicit:
                    return FOLDING_EXPLICIT;
            }
        }

        /// <summary>
        /// Inverse of FoldingToIndex. For example, 2 gives Folding.Explicit, while -1 or any index
        /// above 2 gives Folding.None.
        /// </summary>
        private Folding IndexToFolding(int nIndex)
        {
            switch (nIndex)
            {
                default:
                case FOLDING_NONE:
                    return Folding.None;

                case FOLDING_INDENT:
                    return Folding.IndentBased;

                case FOLDING_EXPLICIT:
                    return Folding.Explicit;
            }
        }

        /// <summary>
        /// Uses the same scheme for wrapping: unknown values show as position 0, None.
        /// </summary>
        private int WrapToIndex(Wrap wrap)
        {
            switch (wrap)
            {
                default:
                case Wrap.None:
                    return WRAP_NONE;

                case Wrap.Soft:
                    return WRAP_SOFT;

                case Wrap.Hard:
                    return WRAP_HARD;
            }
        }

        /// <summary>
        /// Position 1 gives Wrap.Soft and 2 gives Wrap.Hard. Anything else, including -1, gives
        /// Wrap.None.
        /// </summary>
        private Wrap IndexToWrap(int nIndex)
        {
            switch (nIndex)
            {
                default:
                case WRAP_NONE:
                    return Wrap.None;

                case WRAP_SOFT:
                    return Wrap.Soft;

                case WRAP_HARD:
                    return Wrap.Hard;
            }
        }

        /// <summary>
        /// Unlike the other mappings, an unknown AutoIndent falls back to the last position, 3
        /// (SmartWithCodeCompletion), rather than to None.
        /// </summary>
        private int AutoIndentToIndex(AutoIndent indent)
        {
            switch (indent)
            {
                case AutoIndent.None:
                    return AUTOINDENT_NONE;

                case AutoIndent.Block:
                    return AUTOINDENT_BLOCK;

                case AutoIndent.Smart:
                    return AUTOINDENT_SMART;

                default:
                case AutoIndent.SmartWithCodeCompletion:
                    return AUTOINDENT_SMARTWITHCODECOMPLETION;
            }
        }

        /// <summary>
        /// Index 0 gives None, 1 gives Block and 2 gives Smart. Index 3, -1 or any larger index
        /// gives SmartWithCodeCompletion.
        /// </summary>
        private AutoIndent IndexToAutoIndent(int nIndex)
        {
            switch (nIndex)
            {
                case AUTOINDENT_NONE:
                    return AutoIndent.None;

                case AUTOINDENT_BLOCK:
                    return AutoIndent.Block;

                case AUTOINDENT_SMART:
                    return AutoIndent.Smart;

                default:
                case AUTOINDENT_SMARTWITHCODECOMPLETION:
                    return AutoIndent.SmartWithCodeCompletion;
            }
        }

        /// <summary>
        /// Shared by all four margin click combos. Unknown actions show as position 0, None.
        /// </summary>
        private int ClickActionToIndex(ClickAction clickAction)
        {
            switch (clickAction)
            {
                default:
                case ClickAction.None:
                    return CLICKACTION_NONE;

                case ClickAction.SelectFold:
                    return CLICKACTION_SELECTFOLD;

                case ClickAction.ToggleFold:
                    return CLICKACTION_TOGGLEFOLD;

                case ClickAction.ToggleFoldFully:
                    return CLICKACTION_TOGGLEFOLDFULLY;
            }
        }

        /// <summary>
        /// Position 3 gives ToggleFoldFully. Positions outside 0 to 3 give ClickAction.None.
        /// </summary>
        private ClickAction IndexToClickAction(int nIndex)
        {
            switch (nIndex)
            {
                default:
                case CLICKACTION_NONE:
                    return ClickAction.None;

                case CLICKACTION_SELECTFOLD:
                    return ClickAction.SelectFold;

                case CLICKACTION_TOGGLEFOLD:
                    return ClickAction.ToggleFold;

                case CLICKACTION_TOGGLEFOLDFULLY:
                    return ClickAction.ToggleFoldFully;
            }
        }

        /// <summary>
        /// Creates a new Font object on every call, from name, size in points and style.
        /// </summary>
        private Font CombineFont(string stFontName, float fFontSize, FontStyle fontStyle)
        {
            return new Font(stFontName, fFontSize, fontStyle);
        }

        /// <summary>
        /// Reverse of CombineFont: reads the name, size and style back out of the Font chosen in
        /// the dialog.
        /// </summary>
        private void SplitFont(Font font, out string stFontName, out float fFontSize, out FontStyle fontStyle)
        {
            stFontName = font.Name;
            fFontSize = font.Size;
            fontStyle = font.Style;
        }

        /// <summary>
        /// Changes only the sample label fonts. Both labels use the generic sans-serif family at
        /// three quarters of the editor font size, so a 12 pt editor font gives 9 pt samples.
        /// Colors are not touched here.
        /// </summary>
        private void UpdateMonitoringSample()
        {
            _monitoringSampleLabel2.Font = CombineFont(FontFamily.GenericSansSerif.Name, 0.75f * OptionsHelper.FontSize, 
                                                       FontStyle.Regular);
            _flowControlSampleLabel2.Font = CombineFont(FontFamily.GenericSansSerif.Name, 0.75f * OptionsHelper.FontSize, 
                                                        FontStyle.Regular);
        }

        /// <summary>
        /// Recomputes enablement from two inputs only. The max line length controls need a wrap
        /// mode other than None, and the precision, string length and sample controls follow the
        /// inline monitoring check box.
        /// </summary>
        private void UpdateControlStates()
        {
            _maxLineLengthLabel.Enabled = _wrapComboBox.SelectedIndex != WRAP_NONE;
            _maxLineLengthUpDown.Enabled = _wrapComboBox.SelectedIndex != WRAP_NONE;

            _floatPrecisionLabel.Enabled = _enableInlineMonitoringCheckBox.Checked;
            _floatPrecisionLabel2.Enabled = _enableInlineMonitoringCheckBox.Checked;
            _floatPrecisionUpDown.Enabled = _enableInlineMonitoringCheckBox.Checked;

            _stringLengthLabel.Enabled = _enableInlineMonitoringCheckBox.Checked;
            _stringLengthLabel2.Enabled = _enableInlineMonitoringCheckBox.Checked;
            _stringLengthUpDown.Enabled = _enableInlineMonitoringCheckBox.Checked;

            _monitoringSampleLabel.Enabled = _enableInlineMonitoringCheckBox.Checked;
            _monitoringSampleLabel2.Enabled = _enableInlineMonitoringCheckBox.Checked;
            _flowControlSampleLabel.Enabled = _enableInlineMonitoringCheckBox.Checked;
            _flowControlSampleLabel2.Enabled = _enableInlineMonitoringCheckBox.Checked;
        }

        #region Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OptionControl));
            this._tabControl = new System.Windows.Forms.TabControl();
            this._themeTabPage = new System.Windows.Forms.TabPage();
            this._previewPanel = new System.Windows.Forms.Panel();
            this._previewLabel = new System.Windows.Forms.Label();
            this._colorThemeComboBox = new System.Windows.Forms.ComboBox();
            this._selectThemeLabel = new System.Windows.Forms.Label();
            this._editingTabPage = new System.Windows.Forms.TabPage();
            this._maxLineLengthExplanationLabel = new System.Windows.Forms.Label();
            this._autoIndentComboBox = new System.Windows.Forms.ComboBox();
            this._autoIndentLabel = new System.Windows.Forms.Label();
            this._keepTabsCheckBox = new System.Windows.Forms.CheckBox();
            this._indentSizeUpDown = new System.Windows.Forms.NumericUpDown();
            this._indentSizeLabel = new System.Windows.Forms.Label();
            this._tabSizeUpDown = new System.Windows.Forms.NumericUpDown();
            this._tabSizeLabel = new System.Windows.Forms.Label();
            this._maxLineLengthUpDown = new System.Windows.Forms.NumericUpDown();
            this._maxLineLengthLabel = new System.Windows.Forms.Label();
            this._wrapComboBox = new System.Windows.Forms.ComboBox();
            this._wrapLabel = new System.Windows.Forms.Label();
            this._foldingComboBox = new System.Windows.Forms.ComboBox();
            this._foldingLabel = new System.Windows.Forms.Label();
            this._undoCountUpDown = new System.Windows.Forms.NumericUpDown();
            this._undoCountLabel = new System.Windows.Forms.Label();
            this._textAreaTabPage = new System.Windows.Forms.TabPage();
            this._wrapGuideCheckBox = new System.Windows.Forms.CheckBox();
            this._eolMarkersCheckBox = new System.Windows.Forms.CheckBox();
            this._bracketHighlightCheckBox = new System.Windows.Forms.CheckBox();
            this._lineHighlightCheckBox = new System.Windows.Forms.CheckBox();
            this._fontButton = new System.Windows.Forms.Button();
            this._fontLabel = new System.Windows.Forms.Label();
            this._marginTabPage = new System.Windows.Forms.TabPage();
            this._marginFontButton = new System.Windows.Forms.Button();
            this._marginFontLabel = new System.Windows.Forms.Label();
            this._marginAltClickActionComboBox = new System.Windows.Forms.ComboBox();
            this._marginControlClickActionComboBox = new System.Windows.Forms.ComboBox();
            this._marginShiftClickActionComboBox = new System.Windows.Forms.ComboBox();
            this._marginClickActionComboBox = new System.Windows.Forms.ComboBox();
            this._marginAltClickActionLabel = new System.Windows.Forms.Label();
            this._marginControlClickActionLabel = new System.Windows.Forms.Label();
            this._marginShiftClickActionLabel = new System.Windows.Forms.Label();
            this._marginClickActionLabel = new System.Windows.Forms.Label();
            this._mouseActionsLabel = new System.Windows.Forms.Label();
            this._marginBracketHighlightCheckBox = new System.Windows.Forms.CheckBox();
            this._marginHighlightCurrentLineCheckBox = new System.Windows.Forms.CheckBox();
            this._marginLineNumbersCheckBox = new System.Windows.Forms.CheckBox();
            this._monitoringTabPage = new System.Windows.Forms.TabPage();
            this._flowControlSampleLabel2 = new System.Windows.Forms.Label();
            this._monitoringSampleLabel2 = new System.Windows.Forms.Label();
            this._monitoringSampleLabel = new System.Windows.Forms.Label();
            this._stringLengthLabel2 = new System.Windows.Forms.Label();
            this._stringLengthUpDown = new System.Windows.Forms.NumericUpDown();
            this._stringLengthLabel = new System.Windows.Forms.Label();
            this._floatPrecisionLabel2 = new System.Windows.Forms.Label();
            this._floatPrecisionUpDown = new System.Windows.Forms.NumericUpDown();
            this._floatPrecisionLabel = new System.Windows.Forms.Label();
            this._enableInlineMonitoringCheckBox = new System.Windows.Forms.CheckBox();
            this._flowControlSampleLabel = new System.Windows.Forms.Label();
            this._fontDialog = new System.Windows.Forms.FontDialog();
            this._tabControl.SuspendLayout();
            this._themeTabPage.SuspendLayout();
            this._editingTabPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._indentSizeUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._tabSizeUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._maxLineLengthUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._undoCountUpDown)).BeginInit();
            this._textAreaTabPage.SuspendLayout();
            this._marginTabPage.SuspendLayout();
            this._monitoringTabPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._stringLengthUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._floatPrecisionUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // _tabControl
            // 
            this._tabControl.Controls.Add(this._themeTabPage);
            this._tabControl.Controls.Add(this._editingTabPage);
            this._tabControl.Controls.Add(this._textAreaTabPage);
            this._tabControl.Controls.Add(this._marginTabPage);
            this._tabControl.Controls.Add(this._monitoringTabPage);
            resources.ApplyResources(this._tabControl, "_tabControl");
            this._tabControl.Name = "_tabControl";
            this._tabControl.SelectedIndex = 0;
            // 
            // _themeTabPage
            // 
            this._themeTabPage.Controls.Add(this._previewPanel);
            this._themeTabPage.Controls.Add(this._previewLabel);
            this._themeTabPage.Controls.Add(this._colorThemeComboBox);
            this._themeTabPage.Controls.Add(this._selectThemeLabel);
            resources.ApplyResources(this._themeTabPage, "_themeTabPage");
            this._themeTabPage.Name = "_themeTabPage";
            this._themeTabPage.UseVisualStyleBackColor = true;
            // 
            // _previewPanel
            // 
            resources.ApplyResources(this._previewPanel, "_previewPanel");
            this._previewPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._previewPanel.Name = "_previewPanel";
            // 
            // _previewLabel
            // 
            resources.ApplyResources(this._previewLabel, "_previewLabel");
            this._previewLabel.Name = "_previewLabel";
            // 
            // _colorThemeComboBox
            // 
            this._colorThemeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._colorThemeComboBox.FormattingEnabled = true;
            resources.ApplyResources(this._colorThemeComboBox, "_colorThemeComboBox");
            this._colorThemeComboBox.Name = "_colorThemeComboBox";
            this._colorThemeComboBox.SelectedIndexChanged += new System.EventHandler(this.OnColorThemeComboBoxSelectedIndexChanged);
            // 
            // _selectThemeLabel
            // 
            resources.ApplyResources(this._selectThemeLabel, "_selectThemeLabel");
            this._selectThemeLabel.Name = "_selectThemeLabel";
            // 
            // _editingTabPage
            // 
            this._editingTabPage.Controls.Add(this._maxLineLengthExplanationLabel);
            this._editingTabPage.Controls.Add(this._autoIndentComboBox);
            this._editingTabPage.Controls.Add(this._autoIndentLabel);
            this._editingTabPage.Controls.Add(this._keepTabsCheckBox);
            this._editingTabPage.Controls.Add(this._indentSizeUpDown);
            this._editingTabPage.Controls.Add(this._indentSizeLabel);
            this._editingTabPage.Controls.Add(this._tabSizeUpDown);
            this._editingTabPage.Controls.Add(this._tabSizeLabel);
            this._editingTabPage.Controls.Add(this._maxLineLengthUpDown);
            this._editingTabPage.Controls.Add(this._maxLineLengthLabel);
            this._editingTabPage.Controls.Add(this._wrapComboBox);
            this._editingTabPage.Controls.Add(this._wrapLabel);
            this._editingTabPage.Controls.Add(this._foldingComboBox);
            this._editingTabPage.Controls.Add(this._foldingLabel);
            this._editingTabPage.Controls.Add(this._undoCountUpDown);
            this._editingTabPage.Controls.Add(this._undoCountLabel);
            resources.ApplyResources(this._editingTabPage, "_editingTabPage");
            this._editingTabPage.Name = "_editingTabPage";
            this._editingTabPage.UseVisualStyleBackColor = true;
            // 
            // _maxLineLengthExplanationLabel
            // 
            resources.ApplyResources(this._maxLineLengthExplanationLabel, "_maxLineLengthExplanationLabel");
            this._maxLineLengthExplanationLabel.Name = "_maxLineLengthExplanationLabel";
            // 
            // _autoIndentComboBox
            // 
            this._autoIndentComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this._autoIndentComboBox, "_autoIndentComboBox");
            this._autoIndentComboBox.Items.AddRange(new object[] {
            resources.GetString("_autoIndentComboBox.Items"),
            resources.GetString("_autoIndentComboBox.Items1"),
            resources.GetString("_autoIndentComboBox.Items2"),
            resources.GetString("_autoIndentComboBox.Items3")});
            this._autoIndentComboBox.Name = "_autoIndentComboBox";
            // 
            // _autoIndentLabel
            // 
            resources.ApplyResources(this._autoIndentLabel, "_autoIndentLabel");
            this._autoIndentLabel.Name = "_autoIndentLabel";
            // 
            // _keepTabsCheckBox
            // 
            resources.ApplyResources(this._keepTabsCheckBox, "_keepTabsCheckBox");
            this._keepTabsCheckBox.Name = "_keepTabsCheckBox";
            // 
            // _indentSizeUpDown
            // 
            resources.ApplyResources(this._indentSizeUpDown, "_indentSizeUpDown");
            this._indentSizeUpDown.Maximum = new decimal(new int[] {
            16,
            0,
            0,
            0});
            this._indentSizeUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._indentSizeUpDown.Name = "_indentSizeUpDown";
            this._indentSizeUpDown.Value = new decimal(new int[] {
            4,
            0,
            0,
            0});
            // 
            // _indentSizeLabel
            // 
            resources.ApplyResources(this._indentSizeLabel, "_indentSizeLabel");
            this._indentSizeLabel.Name = "_indentSizeLabel";
            // 
            // _tabSizeUpDown
            // 
            resources.ApplyResources(this._tabSizeUpDown, "_tabSizeUpDown");
            this._tabSizeUpDown.Maximum = new decimal(new int[] {
            16,
            0,
            0,
            0});
            this._tabSizeUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._tabSizeUpDown.Name = "_tabSizeUpDown";
            this._tabSizeUpDown.Value = new decimal(new int[] {
            4,
            0,
            0,
            0});
            // 
            // _tabSizeLabel
            // 
            resources.ApplyResources(this._tabSizeLabel, "_tabSizeLabel");
            this._tabSizeLabel.Name = "_tabSizeLabel";
            // 
            // _maxLineLengthUpDown
            // 
            resources.ApplyResources(this._maxLineLengthUpDown, "_maxLineLengthUpDown");
            this._maxLineLengthUpDown.Maximum = new decimal(new int[] {
            240,
            0,
            0,
            0});
            this._maxLineLengthUpDown.Name = "_maxLineLengthUpDown";
            // 
            // _maxLineLengthLabel
            // 
            resources.ApplyResources(this._maxLineLengthLabel, "_maxLineLengthLabel");
            this._maxLineLengthLabel.Name = "_maxLineLengthLabel";
            // 
            // _wrapComboBox
            // 
            this._wrapComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this._wrapComboBox, "_wrapComboBox");
            this._wrapComboBox.Items.AddRange(new object[] {
            resources.GetString("_wrapComboBox.Items"),
            resources.GetString("_wrapComboBox.Items1"),
            resources.GetString("_wrapComboBox.Items2")});
            this._wrapComboBox.Name = "_wrapComboBox";
            this._wrapComboBox.SelectedIndexChanged += new System.EventHandler(this._wrapComboBox_SelectedIndexChanged);
            // 
            // _wrapLabel
            // 
            resources.ApplyResources(this._wrapLabel, "_wrapLabel");
            this._wrapLabel.Name = "_wrapLabel";
            // 
            // _foldingComboBox
            // 
            this._foldingComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this._foldingComboBox, "_foldingComboBox");
            this._foldingComboBox.Items.AddRange(new object[] {
            resources.GetString("_foldingComboBox.Items"),
            resources.GetString("_foldingComboBox.Items1"),
            resources.GetString("_foldingComboBox.Items2")});
            this._foldingComboBox.Name = "_foldingComboBox";
            // 
            // _foldingLabel
            // 
            resources.ApplyResources(this._foldingLabel, "_foldingLabel");
            this._foldingLabel.Name = "_foldingLabel";
            // 
            // _undoCountUpDown
            // 
            resources.ApplyResources(this._undoCountUpDown, "_undoCountUpDown");
            this._undoCountUpDown.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this._undoCountUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._undoCountUpDown.Name = "_undoCountUpDown";
            this._undoCountUpDown.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // _undoCountLabel
            // 
            resources.ApplyResources(this._undoCountLabel, "_undoCountLabel");
            this._undoCountLabel.Name = "_undoCountLabel";
            // 
            // _textAreaTabPage
            // 
            this._textAreaTabPage.Controls.Add(this._wrapGuideCheckBox);
            this._textAreaTabPage.Controls.Add(this._eolMarkersCheckBox);
            this._textAreaTabPage.Controls.Add(this._bracketHighlightCheckBox);
            this._textAreaTabPage.Controls.Add(this._lineHighlightCheckBox);
            this._textAreaTabPage.Controls.Add(this._fontButton);
            this._textAreaTabPage.Controls.Add(this._fontLabel);
            resources.ApplyResources(this._textAreaTabPage, "_textAreaTabPage");
            this._textAreaTabPage.Name = "_textAreaTabPage";
            this._textAreaTabPage.UseVisualStyleBackColor = true;
            // 
            // _wrapGuideCheckBox
            // 
            resources.ApplyResources(this._wrapGuideCheckBox, "_wrapGuideCheckBox");
            this._wrapGuideCheckBox.Name = "_wrapGuideCheckBox";
            this._wrapGuideCheckBox.CheckedChanged += new System.EventHandler(this._wrapGuideCheckBox_CheckedChanged);
            // 
            // _eolMarkersCheckBox
            // 
            resources.ApplyResources(this._eolMarkersCheckBox, "_eolMarkersCheckBox");
            this._eolMarkersCheckBox.Name = "_eolMarkersCheckBox";
            this._eolMarkersCheckBox.CheckedChanged += new System.EventHandler(this._eolMarkersCheckBox_CheckedChanged);
            // 
            // _bracketHighlightCheckBox
            // 
            resources.ApplyResources(this._bracketHighlightCheckBox, "_bracketHighlightCheckBox");
            this._bracketHighlightCheckBox.Name = "_bracketHighlightCheckBox";
            this._bracketHighlightCheckBox.CheckedChanged += new System.EventHandler(this._bracketHighlightCheckBox_CheckedChanged);
            // 
            // _lineHighlightCheckBox
            // 
            resources.ApplyResources(this._lineHighlightCheckBox, "_lineHighlightCheckBox");
            this._lineHighlightCheckBox.Name = "_lineHighlightCheckBox";
            this._lineHighlightCheckBox.CheckedChanged += new System.EventHandler(this._lineHighlightCheckBox_CheckedChanged);
            // 
            // _fontButton
            // 
            this._fontButton.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this._fontButton, "_fontButton");
            this._fontButton.ForeColor = System.Drawing.Color.Black;
            this._fontButton.Name = "_fontButton";
            this._fontButton.UseVisualStyleBackColor = false;
            this._fontButton.Click += new System.EventHandler(this._fontButton_Click);
            // 
            // _fontLabel
            // 
            resources.ApplyResources(this._fontLabel, "_fontLabel");
            this._fontLabel.Name = "_fontLabel";
            // 
            // _marginTabPage
            // 
            this._marginTabPage.Controls.Add(this._marginFontButton);
            this._marginTabPage.Controls.Add(this._marginFontLabel);
            this._marginTabPage.Controls.Add(this._marginAltClickActionComboBox);
            this._marginTabPage.Controls.Add(this._marginControlClickActionComboBox);
            this._marginTabPage.Controls.Add(this._marginShiftClickActionComboBox);
            this._marginTabPage.Controls.Add(this._marginClickActionComboBox);
            this._marginTabPage.Controls.Add(this._marginAltClickActionLabel);
            this._marginTabPage.Controls.Add(this._marginControlClickActionLabel);
            this._marginTabPage.Controls.Add(this._marginShiftClickActionLabel);
            this._marginTabPage.Controls.Add(this._marginClickActionLabel);
            this._marginTabPage.Controls.Add(this._mouseActionsLabel);
            this._marginTabPage.Controls.Add(this._marginBracketHighlightCheckBox);
            this._marginTabPage.Controls.Add(this._marginHighlightCurrentLineCheckBox);
            this._marginTabPage.Controls.Add(this._marginLineNumbersCheckBox);
            resources.ApplyResources(this._marginTabPage, "_marginTabPage");
            this._marginTabPage.Name = "_marginTabPage";
            this._marginTabPage.UseVisualStyleBackColor = true;
            // 
            // _marginFontButton
            // 
            this._marginFontButton.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this._marginFontButton, "_marginFontButton");
            this._marginFontButton.ForeColor = System.Drawing.Color.Black;
            this._marginFontButton.Name = "_marginFontButton";
            this._marginFontButton.UseVisualStyleBackColor = false;
            this._marginFontButton.Click += new System.EventHandler(this._marginFontButton_Click);
            // 
            // _marginFontLabel
            // 
            resources.ApplyResources(this._marginFontLabel, "_marginFontLabel");
            this._marginFontLabel.Name = "_marginFontLabel";
            // 
            // _marginAltClickActionComboBox
            // 
            this._marginAltClickActionComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this._marginAltClickActionComboBox, "_marginAltClickActionComboBox");
            this._marginAltClickActionComboBox.Items.AddRange(new object[] {
            resources.GetString("_marginAltClickActionComboBox.Items"),
            resources.GetString("_marginAltClickActionComboBox.Items1"),
            resources.GetString("_marginAltClickActionComboBox.Items2"),
            resources.GetString("_marginAltClickActionComboBox.Items3")});
            this._marginAltClickActionComboBox.Name = "_marginAltClickActionComboBox";
            // 
            // _marginControlClickActionComboBox
            // 
            this._marginControlClickActionComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this._marginControlClickActionComboBox, "_marginControlClickActionComboBox");
            this._marginControlClickActionComboBox.Items.AddRange(new object[] {
            resources.GetString("_marginControlClickActionComboBox.Items"),
            resources.GetString("_marginControlClickActionComboBox.Items1"),
            resources.GetString("_marginControlClickActionComboBox.Items2"),
            resources.GetString("_marginControlClickActionComboBox.Items3")});
            this._marginControlClickActionComboBox.Name = "_marginControlClickActionComboBox";
            // 
            // _marginShiftClickActionComboBox
            // 
            this._marginShiftClickActionComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this._marginShiftClickActionComboBox, "_marginShiftClickActionComboBox");
            this._marginShiftClickActionComboBox.Items.AddRange(new object[] {
            resources.GetString("_marginShiftClickActionComboBox.Items"),
            resources.GetString("_marginShiftClickActionComboBox.Items1"),
            resources.GetString("_marginShiftClickActionComboBox.Items2"),
            resources.GetString("_marginShiftClickActionComboBox.Items3")});
            this._marginShiftClickActionComboBox.Name = "_marginShiftClickActionComboBox";
            // 
            // _marginClickActionComboBox
            // 
            this._marginClickActionComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this._marginClickActionComboBox, "_marginClickActionComboBox");
            this._marginClickActionComboBox.Items.AddRange(new object[] {
            resources.GetString("_marginClickActionComboBox.Items"),
            resources.GetString("_marginClickActionComboBox.Items1"),
            resources.GetString("_marginClickActionComboBox.Items2"),
            resources.GetString("_marginClickActionComboBox.Items3")});
            this._marginClickActionComboBox.Name = "_marginClickActionComboBox";
            // 
            // _marginAltClickActionLabel
            // 
            resources.ApplyResources(this._marginAltClickActionLabel, "_marginAltClickActionLabel");
            this._marginAltClickActionLabel.Name = "_marginAltClickActionLabel";
            // 
            // _marginControlClickActionLabel
            // 
            resources.ApplyResources(this._marginControlClickActionLabel, "_marginControlClickActionLabel");
            this._marginControlClickActionLabel.Name = "_marginControlClickActionLabel";
            // 
            // _marginShiftClickActionLabel
            // 
            resources.ApplyResources(this._marginShiftClickActionLabel, "_marginShiftClickActionLabel");
            this._marginShiftClickActionLabel.Name = "_marginShiftClickActionLabel";
            // 
            // _marginClickActionLabel
            // 
            resources.ApplyResources(this._marginClickActionLabel, "_marginClickActionLabel");
            this._marginClickActionLabel.Name = "_marginClickActionLabel";
            // 
            // _mouseActionsLabel
            // 
            resources.ApplyResources(this._mouseActionsLabel, "_mouseActionsLabel");
            this._mouseActionsLabel.Name = "_mouseActionsLabel";
            // 
            // _marginBracketHighlightCheckBox
            // 
            resources.ApplyResources(this._marginBracketHighlightCheckBox, "_marginBracketHighlightCheckBox");
            this._marginBracketHighlightCheckBox.Name = "_marginBracketHighlightCheckBox";
            this._marginBracketHighlightCheckBox.CheckedChanged += new System.EventHandler(this._marginBracketHighlightCheckBox_CheckedChanged);
            // 
            // _marginHighlightCurrentLineCheckBox
            // 
            resources.ApplyResources(this._marginHighlightCurrentLineCheckBox, "_marginHighlightCurrentLineCheckBox");
            this._marginHighlightCurrentLineCheckBox.Name = "_marginHighlightCurrentLineCheckBox";
            this._marginHighlightCurrentLineCheckBox.CheckedChanged += new System.EventHandler(this._marginHighlightCurrentLineCheckBox_CheckedChanged);
            // 
            // _marginLineNumbersCheckBox
            // 
            resources.ApplyResources(this._marginLineNumbersCheckBox, "_marginLineNumbersCheckBox");
            this._marginLineNumbersCheckBox.Name = "_marginLineNumbersCheckBox";
            // 
            // _monitoringTabPage
            // 
            this._monitoringTabPage.Controls.Add(this._flowControlSampleLabel2);
            this._monitoringTabPage.Controls.Add(this._monitoringSampleLabel2);
            this._monitoringTabPage.Controls.Add(this._monitoringSampleLabel);
            this._monitoringTabPage.Controls.Add(this._stringLengthLabel2);
            this._monitoringTabPage.Controls.Add(this._stringLengthUpDown);
            this._monitoringTabPage.Controls.Add(this._stringLengthLabel);
            this._monitoringTabPage.Controls.Add(this._floatPrecisionLabel2);
            this._monitoringTabPage.Controls.Add(this._floatPrecisionUpDown);
            this._monitoringTabPage.Controls.Add(this._floatPrecisionLabel);
            this._monitoringTabPage.Controls.Add(this._enableInlineMonitoringCheckBox);
            this._monitoringTabPage.Controls.Add(this._flowControlSampleLabel);
            resources.ApplyResources(this._monitoringTabPage, "_monitoringTabPage");
            this._monitoringTabPage.Name = "_monitoringTabPage";
            this._monitoringTabPage.UseVisualStyleBackColor = true;
            // 
            // _flowControlSampleLabel2
            // 
            this._flowControlSampleLabel2.BackColor = System.Drawing.Color.White;
            this._flowControlSampleLabel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this._flowControlSampleLabel2, "_flowControlSampleLabel2");
            this._flowControlSampleLabel2.ForeColor = System.Drawing.Color.Black;
            this._flowControlSampleLabel2.Name = "_flowControlSampleLabel2";
            // 
            // _monitoringSampleLabel2
            // 
            this._monitoringSampleLabel2.BackColor = System.Drawing.Color.White;
            this._monitoringSampleLabel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this._monitoringSampleLabel2, "_monitoringSampleLabel2");
            this._monitoringSampleLabel2.ForeColor = System.Drawing.Color.Black;
            this._monitoringSampleLabel2.Name = "_monitoringSampleLabel2";
            // 
            // _monitoringSampleLabel
            // 
            resources.ApplyResources(this._monitoringSampleLabel, "_monitoringSampleLabel");
            this._monitoringSampleLabel.Name = "_monitoringSampleLabel";
            // 
            // _stringLengthLabel2
            // 
            resources.ApplyResources(this._stringLengthLabel2, "_stringLengthLabel2");
            this._stringLengthLabel2.Name = "_stringLengthLabel2";
            // 
            // _stringLengthUpDown
            // 
            resources.ApplyResources(this._stringLengthUpDown, "_stringLengthUpDown");
            this._stringLengthUpDown.Maximum = new decimal(new int[] {
            80,
            0,
            0,
            0});
            this._stringLengthUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._stringLengthUpDown.Name = "_stringLengthUpDown";
            this._stringLengthUpDown.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // _stringLengthLabel
            // 
            resources.ApplyResources(this._stringLengthLabel, "_stringLengthLabel");
            this._stringLengthLabel.Name = "_stringLengthLabel";
            // 
            // _floatPrecisionLabel2
            // 
            resources.ApplyResources(this._floatPrecisionLabel2, "_floatPrecisionLabel2");
            this._floatPrecisionLabel2.Name = "_floatPrecisionLabel2";
            // 
            // _floatPrecisionUpDown
            // 
            resources.ApplyResources(this._floatPrecisionUpDown, "_floatPrecisionUpDown");
            this._floatPrecisionUpDown.Maximum = new decimal(new int[] {
            20,
            0,
            0,
            0});
            this._floatPrecisionUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._floatPrecisionUpDown.Name = "_floatPrecisionUpDown";
            this._floatPrecisionUpDown.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // _floatPrecisionLabel
            // 
            resources.ApplyResources(this._floatPrecisionLabel, "_floatPrecisionLabel");
            this._floatPrecisionLabel.Name = "_floatPrecisionLabel";
            // 
            // _enableInlineMonitoringCheckBox
            // 
            resources.ApplyResources(this._enableInlineMonitoringCheckBox, "_enableInlineMonitoringCheckBox");
            this._enableInlineMonitoringCheckBox.Name = "_enableInlineMonitoringCheckBox";
            this._enableInlineMonitoringCheckBox.CheckedChanged += new System.EventHandler(this._enableInlineMonitoringCheckBox_CheckedChanged);
            // 
            // _flowControlSampleLabel
            // 
            resources.ApplyResources(this._flowControlSampleLabel, "_flowControlSampleLabel");
            this._flowControlSampleLabel.Name = "_flowControlSampleLabel";
            // 
            // _fontDialog
            // 
            this._fontDialog.ShowColor = true;
            this._fontDialog.ShowEffects = false;
            // 
            // OptionControl
            // 
            this.Controls.Add(this._tabControl);
            resources.ApplyResources(this, "$this");
            this.Name = "OptionControl";
            this._tabControl.ResumeLayout(false);
            this._themeTabPage.ResumeLayout(false);
            this._themeTabPage.PerformLayout();
            this._editingTabPage.ResumeLayout(false);
            this._editingTabPage.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._indentSizeUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._tabSizeUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._maxLineLengthUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._undoCountUpDown)).EndInit();
            this._textAreaTabPage.ResumeLayout(false);
            this._textAreaTabPage.PerformLayout();
            this._marginTabPage.ResumeLayout(false);
            this._marginTabPage.PerformLayout();
            this._monitoringTabPage.ResumeLayout(false);
            this._monitoringTabPage.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._stringLengthUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._floatPrecisionUpDown)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
        #region Event handlers
        /// <summary>
        /// Changing the wrap mode switches the max line length label and spin box on or off.
        /// </summary>
        private void _wrapComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateControlStates();
        }

        /// <summary>
        /// Runs the shared enablement check. UpdateControlStates reads only the wrap combo and the
        /// monitoring check box.
        /// </summary>
        private void _lineHighlightCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            UpdateControlStates();
        }

        private void _bracketHighlightCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            UpdateControlStates();
        }

        private void _eolMarkersCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            UpdateControlStates();
        }

        private void _wrapGuideCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            UpdateControlStates();
        }

        private void _marginHighlightCurrentLineCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            UpdateControlStates();
        }

        private void _marginBracketHighlightCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            UpdateControlStates();
        }

        /// <summary>
        /// Opens the font dialog preset with the stored editor font in Regular style. On OK, the
        /// name and size go straight to OptionsHelper instead of waiting for Save, and the chosen
        /// style is dropped, so the editor font is always kept as Regular.
        /// </summary>
        private void _fontButton_Click(object sender, EventArgs e)
        {
            string stFontName = OptionsHelper.Font;
            float fFontSize = OptionsHelper.FontSize;
            FontStyle fontStyle = FontStyle.Regular;

            _fontDialog.Font = CombineFont(stFontName, fFontSize, fontStyle);
            if (_fontDialog.ShowDialog(this) == DialogResult.OK)
            {
                SplitFont(_fontDialog.Font, out stFontName, out fFontSize, out fontStyle);
                // A family without a Regular face is rejected with an error and the stored font
                // stays unchanged, because the editor font is always rebuilt in Regular style from
                // this name.
                if (!_fontDialog.Font.FontFamily.IsStyleAvailable(FontStyle.Regular)) {
                    string stMessage = string.Format(Strings.WrongFont, stFontName);
                    APEnvironment.Engine.MessageService.Error(stMessage);
                    return;
                }
                OptionsHelper.Font = stFontName;
                OptionsHelper.FontSize = fFontSize;
                _fontButton.Font = CombineFont(stFontName, fFontSize, FontStyle.Regular);
                // The monitoring samples scale with the editor font size, so they are refreshed
                // after it changes.
                UpdateMonitoringSample();
            }
        }

        /// <summary>
        /// Follows the same flow as the editor font, but keeps the name, size and style, and the
        /// button shows the dialog's font directly.
        /// </summary>
        private void _marginFontButton_Click(object sender, EventArgs e)
        {
            string stFontName = OptionsHelper.MarginFont;
            float fFontSize = OptionsHelper.MarginFontSize;
            FontStyle fontStyle = OptionsHelper.MarginFontStyle;

            _fontDialog.Font = CombineFont(stFontName, fFontSize, fontStyle);
            if (_fontDialog.ShowDialog(this) == DialogResult.OK)
            {
                SplitFont(_fontDialog.Font, out stFontName, out fFontSize, out fontStyle);
                // Even though the margin font keeps its own style, families lacking a Regular face
                // are refused here too.
                if (!_fontDialog.Font.FontFamily.IsStyleAvailable(FontStyle.Regular)) {
                    string stMessage = string.Format(Strings.WrongFont, stFontName);
                    APEnvironment.Engine.MessageService.Error(stMessage);
                    return;
                }
                OptionsHelper.MarginFont = stFontName;
                OptionsHelper.MarginFontSize = fFontSize;
                OptionsHelper.MarginFontStyle = fontStyle;
                _marginFontButton.Font = _fontDialog.Font;
            }
        }

        /// <summary>
        /// Enables or disables the precision, string length and sample controls together.
        /// </summary>
        private void _enableInlineMonitoringCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            UpdateControlStates();
        }

        private void _monitoringForegroundColorPicker_SelectedColorChanged(object sender, EventArgs e)
        {
            UpdateMonitoringSample();
        }

        private void _monitoringBackgroundColorPicker_SelectedColorChanged(object sender, EventArgs e)
        {
            UpdateMonitoringSample();
        }

        private void _flowControlForegroundColorPicker_SelectedColorChanged(object sender, EventArgs e)
        {
            UpdateMonitoringSample();
        }

        private void _flowControlBackgroundColorPicker_SelectedColorChanged(object sender, EventArgs e)
        {
            UpdateMonitoringSample();
        }

        /// <summary>
        /// Applies the theme at once, before Save, and swaps the preview. The panel is emptied
        /// first so that only the newly built editor remains in it.
        /// </summary>
        private void OnColorThemeComboBoxSelectedIndexChanged(object sender, EventArgs e) {
            ThemeSelectionHelper.CurrentThemeName = _colorThemeComboBox.SelectedItem as string;
            _previewPanel.Controls.Clear();
            CreatePreviewEditor();
        }

        /// <summary>
        /// Builds a read-only editor over the theme preview document, with static monitoring
        /// display. Themes are switched on and precompile errors hidden only when the editor
        /// implements IIECTextEditor8; otherwise those settings stay at their defaults.
        /// </summary>
        private void CreatePreviewEditor() {
            IECTextEditor textEditor = new IECTextEditor();
            ThemePreviewEditor objectEditor = new ThemePreviewEditor();
            ITextDocumentProvider documentProvider = new ThemePreviewTextDocumentProvider();
            textEditor.Initialize(
                objectEditor,
                null,
                null, 
                documentProvider, 
                MonitoringMode.ShowStatic,
                false);
            textEditor.ReadOnly = true;
            IIECTextEditor8 t = textEditor as IIECTextEditor8;
            if (t != null) {
                t.ShowPrecompileErrors = false;
                t.EnableThemes = true;
            }

            // With Dock set to Fill, the editor resizes with _previewPanel.
            textEditor.Control.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            textEditor.Control.Dock = DockStyle.Fill;
            textEditor.Reload();

            // This method only adds the editor to the panel, so a caller that rebuilds the preview
            // must clear _previewPanel first.
            _previewPanel.Controls.Add(textEditor.Control);
        }
        #endregion
    }
}
