/*
 * A Windows Forms user control for the general tab of an HTML 5 visualization item editor, which
 * turns the user's edits into events and takes values back from outside through a
 * GeneralEditorPosition key. Text boxes report each text and caret change, the category is
 * reported when the combo box loses focus, and additional-file add, remove and move requests go
 * out as events without the control changing its own list. Callers push values back through
 * SetValue, SetEnabled, SetError, SetFocus and SetSelectionStart, all of which find their target
 * control with GetEditor. The _bDuringAdditionalFileEvents flag links the move, click and leave
 * handlers of the file list and its up and down buttons, so that selection events raised during
 * one of them are not followed by a nested leave report.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.VisualElemRepository.Html5Controls;

namespace PELTELOR.Html5ControlEditor.Editor
{
    /// <summary>
    /// editor for general Tab in editor for HTML 5 visualization items
    /// </summary>
    [AssociatedOnlineHelpTopic("elrevia.chm::/_visu_html5_tab.html")]
    public class Html5ControlEditorGeneral : UserControl, IHtml5ControlGeneralView
    {
        /// <summary>
        /// True while an additional-files selection or order event is being raised;
        /// HelpAdditionalFilesLeave returns at once while it is set, so a focus change caused by an
        /// event subscriber does not trigger a second selection report.
        /// </summary>
        private bool _bDuringAdditionalFileEvents;
        private IContainer components;
        private Label label1;
        private Label label2;
        private Label label3;
        private Label label4;
        private ErrorProvider _errorProvider;
        private GroupBox _gbIdentification;
        private Label label5;
        private RichTextBox _rtbVersion;
        private RichTextBox _rtbDescription;
        private RichTextBox _rtbDisplayName;
        private RichTextBox _rtbCompany;
        private GroupBox _gbFiles;
        private Button _btAdditonalFilesDelete;
        private Button _btAdditionalFilesAdd;
        private ListView _lvAdditionalFiles;
        private Label label6;
        private Button _btImage;
        private RichTextBox _rtbImage;
        private Label Image;
        private Button _btAdditionalFilesDown;
        private Button _btAdditionalFilesUp;
        private Label label7;
        private ComboBox _cbToolboxCategory;
        private ToolTip toolTip1;
        private Label label8;
        private RichTextBox _rtbName;
        private GroupBox _gbPresentation;

        /// <summary>
        /// editor name/ID/type 
        /// </summary>
        public event EventHandler<EditorGeneralEventArgs> NameChanged;

        /// <summary>
        /// editor displayname
        /// </summary>
        public event EventHandler<EditorGeneralEventArgs> DisplayNameChanged;

        /// <summary>
        /// editor company
        /// </summary>
        public event EventHandler<EditorGeneralEventArgs> CompanyChanged;

        /// <summary>
        /// editor description
        /// </summary>
        public event EventHandler<EditorGeneralEventArgs> DescriptionChanged;

        /// <summary>
        /// editor version
        /// </summary>
        public event EventHandler<EditorGeneralEventArgs> VersionChanged;

        /// <summary>
        /// editor image
        /// </summary>
        public event EventHandler<EditorGeneralEventArgs> ImageChanged;

        /// <summary>
        /// editor toolboxCategory
        /// </summary>
        public event EventHandler<EditorGeneralEventArgs> CategoryChanged;

        /// <summary>
        /// editor additional file added
        /// </summary>
        public event EventHandler<EditorGeneralAdditionalFileEventArgs> AdditionalFileAdded;

        /// <summary>
        /// editor additional file removed
        /// </summary>
        public event EventHandler<EditorGeneralAdditionalFileEventArgs> AdditionalFileRemoved;

        /// <summary>
        /// editor selection changed
        /// </summary>
        public event EventHandler<EditorGeneralSelectionEventArgs> SelectionChanged;

        /// <summary>
        /// editor event additional files order changed via move
        /// </summary>
        public event EventHandler<EditorGeneralAdditionalFilesOrderChangedEventArgs> AdditionalFilesOrderChanged;

        /// <summary>
        /// editor additional file selection changed
        /// </summary>
        public event EventHandler<EditorGeneralAdditionalFilesSelectionChangedEventArgs> AdditionalFilesSelectionChanged;

        /// <summary>
        /// Constructor 
        /// </summary>
        public Html5ControlEditorGeneral()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Fires on every text change, including changes made through SetValue, so subscribers also
        /// see values the control was given from outside.
        /// </summary>
        private void _rtbCompany_TextChanged(object sender, EventArgs e)
        {
            CompanyChanged?.Invoke(this, GetEditorGeneralEventArgs(_rtbCompany));
        }

        private void _rtbDisplayName_TextChanged(object sender, EventArgs e)
        {
            DisplayNameChanged?.Invoke(this, GetEditorGeneralEventArgs(_rtbDisplayName));
        }

        private void _rtbVersion_TextChanged(object sender, EventArgs e)
        {
            VersionChanged?.Invoke(this, GetEditorGeneralEventArgs(_rtbVersion));
        }

        /// <summary>
        /// Wraps the box's current full text, not only the edited part, so every text event carries
        /// the complete value.
        /// </summary>
        private EditorGeneralEventArgs GetEditorGeneralEventArgs(RichTextBox textbox)
        {
            return new EditorGeneralEventArgs(textbox.Text);
        }

        private void _rtbDescription_TextChanged(object sender, EventArgs e)
        {
            DescriptionChanged?.Invoke(this, GetEditorGeneralEventArgs(_rtbDescription));
        }

        /// <summary>
        /// Shared by the name, company, display name, description and version boxes; it reports
        /// only the caret index, not which box it came from.
        /// </summary>
        void _rtb_SelectionChanged(object sender, EventArgs e)
        {
            RichTextBox rtb = sender as RichTextBox;
            if (rtb != null)
            {
                SelectionChanged?.Invoke(this, new EditorGeneralSelectionEventArgs(rtb.SelectionStart));
            }
        }

        /// <summary>
        /// The image box is read-only, so this fires only when the text is set in code, for example
        /// after _btImage_Click passes the chosen path through SetValue.
        /// </summary>
        private void _rtbImage_TextChanged(object sender, EventArgs e)
        {
            ImageChanged?.Invoke(this, GetEditorGeneralEventArgs(_rtbImage));
        }

        /// <summary>
        /// Maps each position to the control that edits it; the category maps to the combo box, the
        /// additional files to the list view, and the move positions to the two buttons. Any other
        /// position gives null, which the public setters check only with Debug.Assert, so in a
        /// release build they would fail on a null reference.
        /// </summary>
        private Control GetEditor(GeneralEditorPosition generalEditorPosition)
        {
            switch (generalEditorPosition)
            {
                case GeneralEditorPosition.Company:
                    return _rtbCompany;
                case GeneralEditorPosition.Name:
                    return _rtbName;
                case GeneralEditorPosition.DisplayName:
                    return _rtbDisplayName;
                case GeneralEditorPosition.Description:
                    return _rtbDescription;
                case GeneralEditorPosition.Version:
                    return _rtbVersion;
                case GeneralEditorPosition.Image:
                    return _rtbImage;
                case GeneralEditorPosition.Category:
                    return _cbToolboxCategory;
                case GeneralEditorPosition.AdditionalFiles:
                    return _lvAdditionalFiles;
                case GeneralEditorPosition.MoveFileUp:
                    return _btAdditionalFilesUp;
                case GeneralEditorPosition.MoveFileDown:
                    return _btAdditionalFilesDown;
                default:
                    return null;
            }
        }

        /// <summary>
        /// changes editor setting to enable/disable editor
        /// </summary>
        /// <param name="generalEditorPosition"></param>
        /// <param name="bEnabled"></param>
        public void SetEnabled(GeneralEditorPosition generalEditorPosition, Boolean bEnabled)
        {
            // Also accepts the move button positions, so the caller can disable moving up or down,
            // for example at the ends of the list.
            Control editor = GetEditor(generalEditorPosition);
            Debug.Assert(editor != null);
            editor.Enabled = bEnabled;
        }

        /// <summary>
        /// set focus to editor
        /// </summary>
        /// <param name="generalEditorPosition"></param>
        public void SetFocus(GeneralEditorPosition generalEditorPosition)
        {
            Control editor = GetEditor(generalEditorPosition);
            Debug.Assert(editor != null);
            editor.Focus();
        }

        /// <summary>
        /// sets value to editor
        /// </summary>
        /// <param name="generalEditorPosition"></param>
        /// <param name="value"></param>
        public void SetValue(GeneralEditorPosition generalEditorPosition, object value)
        {
            // Dispatches on the runtime type of value: a string sets text, a sequence of strings
            // fills the file list, and category items fill the combo box. A null or any other type
            // is ignored without error.
            string stValue = value as string;
            if (stValue != null)
            {
                SetValue(generalEditorPosition, stValue);
                return;
            }

            IEnumerable<string> stValues = value as IEnumerable<string>;
            if (stValues != null)
            {
                SetValue(generalEditorPosition, stValues);
                return;
            }

            IToolboxCategoryItems toolboxCategoryItems = value as IToolboxCategoryItems;
            if (toolboxCategoryItems != null)
            {
                SetValue(generalEditorPosition, toolboxCategoryItems);
            }
        }

        /// <summary>
        /// Only valid for the category position. Replaces all combo box items and then selects the
        /// given item; if that item is not among the new ones the combo box leaves its selection
        /// unchanged.
        /// </summary>
        private void SetValue(GeneralEditorPosition generalEditorPosition, IToolboxCategoryItems comboboxItems)
        {
            if (generalEditorPosition != GeneralEditorPosition.Category)
            {
                throw new ArgumentException("generalEditorPosition");
            }

            ComboBox comboBox = GetEditor(generalEditorPosition) as ComboBox;
            if (comboBox != null)
            {
                comboBox.Items.Clear();
                comboBox.Items.AddRange(comboboxItems.GetAllItems().ToArray());
                comboBox.SelectedItem = comboboxItems.SelectedItem;
            }
        }

        /// <summary>
        /// Only valid for the additional-files position. Rebuilds the list from scratch, one item
        /// per path in the given order, so the current selection is lost.
        /// </summary>
        private void SetValue(GeneralEditorPosition generalEditorPosition, IEnumerable<string> stValues)
        {
            if (generalEditorPosition != GeneralEditorPosition.AdditionalFiles)
            {
                throw new ArgumentException("generalEditorPosition");
            }

            ListView listView = GetEditor(generalEditorPosition) as ListView;
            if (listView != null)
            {
                listView.Items.Clear();
                foreach (string stValue in stValues)
                {
                    listView.Items.Add(new ListViewItem(stValue));
                }
            }
        }

        /// <summary>
        /// Accepts every position except the additional files, including the combo box, whose Text
        /// is set directly. On a rich text box this raises TextChanged and thus the matching
        /// Changed event.
        /// </summary>
        private void SetValue(GeneralEditorPosition generalEditorPosition, string stValue)
        {
            if (generalEditorPosition == GeneralEditorPosition.AdditionalFiles)
            {
                throw new ArgumentException("generalEditorPosition");
            }

            Control editor = GetEditor(generalEditorPosition);
            Debug.Assert(editor != null);
            editor.Text = stValue;
        }
        /// <summary>
        /// sets error text on editor
        /// </summary>
        /// <param name="generalEditorPosition"></param>
        /// <param name="stError"></param>
        public void SetError(GeneralEditorPosition generalEditorPosition, string stError)
        {
            // ErrorProvider shows an icon with the text next to the editor; passing an empty
            // string removes it again.
            Control editor = GetEditor(generalEditorPosition);
            Debug.Assert(editor != null);
            _errorProvider.SetError(editor, stError);
        }

        /// <summary>
        /// sets selection start (cursor) position into editor. Used in navigation in cross-references
        /// </summary>
        /// <param name="editorPositon"></param>
        /// <param name="iSelectionStart"></param>
        public void SetSelectionStart(GeneralEditorPosition editorPositon, int iSelectionStart)
        {
            // For a rich text box, the caret is placed at the given index with nothing selected,
            // after giving the box focus. For the list view, the index is treated as an item index
            // and selected, but only when the list is not empty; other controls are ignored.
            Control control = GetEditor(editorPositon);
            RichTextBox richTextBox = control as RichTextBox;
            if (richTextBox != null)
            {
                richTextBox.Focus();
                richTextBox.SelectionStart = iSelectionStart;
                richTextBox.SelectionLength = 0;
                return;
            }

            ListView listView = control as ListView;
            if (listView != null && listView.Items.Count > 0)
            {
                listView.SelectedIndices.Add(iSelectionStart);
            }
        }

        /// <summary>
        /// A chosen path goes through SetValue, so it lands in the read-only image box and raises
        /// ImageChanged; a cancelled dialog changes nothing.
        /// </summary>
        private void _btImage_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.SupportMultiDottedExtensions = true;
                dlg.Filter = Properties.Resources.ImageDlgFilter;
                dlg.Title = Properties.Resources.ImageDlg_Title;
                dlg.Multiselect = false;
                dlg.CheckFileExists = true;
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    SetValue(GeneralEditorPosition.Image, dlg.FileName);
                }
            }
        }

        /// <summary>
        /// The list is not changed here: only AdditionalFileAdded is raised with the chosen path,
        /// so the list shows the file only after a subscriber pushes the new list back through
        /// SetValue.
        /// </summary>
        private void _btAdditionalFilesAdd_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.SupportMultiDottedExtensions = true;
                dlg.Title = Properties.Resources.FileAdditionalDlg_Title;
                dlg.Multiselect = false;
                dlg.CheckFileExists = true;
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    AdditionalFileAdded?.Invoke(this, new EditorGeneralAdditionalFileEventArgs(dlg.FileName));
                }
            }
        }

        /// <summary>
        /// Removal is only requested, with the selected item's text; nothing happens unless exactly
        /// one item is selected.
        /// </summary>
        private void _btAdditonalFilesDelete_Click(object sender, EventArgs e)
        {
            if (_lvAdditionalFiles.SelectedItems.Count == 1)
            {
                AdditionalFileRemoved?.Invoke(this, new EditorGeneralAdditionalFileEventArgs(_lvAdditionalFiles.SelectedItems[0].Text));
            }
        }

        /// <summary>
        /// With exactly one item selected, this first raises the order event with its index and
        /// direction, and then a selection event. The selection event reads the selected index
        /// again, so it reports whatever selection the order subscribers left behind. The flag
        /// stays set for both events and is cleared in finally even if a subscriber throws.
        /// </summary>
        private void HelpMoveAdditionalFiles(bool up)
        {
            if (_lvAdditionalFiles.SelectedItems.Count == 1)
            {
                try
                {
                    _bDuringAdditionalFileEvents = true;
                    AdditionalFilesOrderChanged?.Invoke(this, new EditorGeneralAdditionalFilesOrderChangedEventArgs(_lvAdditionalFiles.SelectedIndices[0], up));
                    AdditionalFilesSelectionChanged?.Invoke(this, new EditorGeneralAdditionalFilesSelectionChangedEventArgs(_lvAdditionalFiles.SelectedIndices[0]));
                }
                finally
                {
                    _bDuringAdditionalFileEvents = false;
                }
            }
        }

        private void _btAdditionalFilesUp_Click(object sender, EventArgs e)
        {
            HelpMoveAdditionalFiles(true);
        }

        private void _btAdditionalFilesDown_Click(object sender, EventArgs e)
        {
            HelpMoveAdditionalFiles(false);
        }

        /// <summary>
        /// Called when the file list or one of its move buttons loses focus, with the other two
        /// controls of that group. If focus is in one of those two, the single selected index is
        /// reported again; if focus has left the group, -1 is reported to mean no selection.
        /// Skipped while another file event is being raised.
        /// </summary>
        void HelpAdditionalFilesLeave(Control checkForFocus1, Control checkForFocus2)
        {
            if (_bDuringAdditionalFileEvents)
            {
                return;
            }


            Debug.Assert(checkForFocus1 != null, "checkForFocus1 != null");
            Debug.Assert(checkForFocus2 != null, "checkForFocus2 != null");
            try
            {
                _bDuringAdditionalFileEvents = true;
                // Example: when focus moves from the list to the up button, the up button contains
                // focus, so with item 2 selected the index 2 is reported; when it moves to the
                // company box instead, -1 is reported.
                if (checkForFocus1.ContainsFocus || checkForFocus2.ContainsFocus)
                {
                    if (_lvAdditionalFiles.SelectedItems.Count == 1)
                    {
                        AdditionalFilesSelectionChanged?.Invoke(this, new EditorGeneralAdditionalFilesSelectionChangedEventArgs(_lvAdditionalFiles.SelectedIndices[0]));
                    }
                }
                else
                {
                    AdditionalFilesSelectionChanged?.Invoke(this, new EditorGeneralAdditionalFilesSelectionChangedEventArgs(-1));
                }
            }
            finally
            {
                _bDuringAdditionalFileEvents = false;
            }
        }
        private void _lvAdditionalFiles_Leave(object sender, EventArgs e)
        {
            HelpAdditionalFilesLeave(_btAdditionalFilesDown, _btAdditionalFilesUp);
        }

        private void _btAdditionalFilesUp_Leave(object sender, EventArgs e)
        {
            HelpAdditionalFilesLeave(_btAdditionalFilesDown, _lvAdditionalFiles);
        }

        private void _btAdditionalFilesDown_Leave(object sender, EventArgs e)
        {
            HelpAdditionalFilesLeave(_btAdditionalFilesUp, _lvAdditionalFiles);
        }

        /// <summary>
        /// Reports the index of the single selected item, or -1 when nothing is selected; because
        /// MultiSelect is off, no other count occurs.
        /// </summary>
        private void _lvAdditionalFiles_Click(object sender, EventArgs e)
        {
            try
            {
                _bDuringAdditionalFileEvents = true;
                if (_lvAdditionalFiles.SelectedItems.Count == 1)
                {
                    AdditionalFilesSelectionChanged?.Invoke(this, new EditorGeneralAdditionalFilesSelectionChangedEventArgs(_lvAdditionalFiles.SelectedIndices[0]));
                }
                else if (_lvAdditionalFiles.SelectedItems.Count == 0)
                {
                    AdditionalFilesSelectionChanged?.Invoke(this, new EditorGeneralAdditionalFilesSelectionChangedEventArgs(-1));
                }
            }
            finally
            {
                _bDuringAdditionalFileEvents = false;
            }
        }

        /// <summary>
        /// ListView raises this both when an item is selected and when one is deselected. Only the
        /// deselect case is passed on here, as the -1 report from the click handler; selecting an
        /// item is reported by the Click event.
        /// </summary>
        private void _lvAdditionalFiles_SelectedIndexChanged(object sender, EventArgs e)
        {
            // fix to ensure that when this event is fired, we also get an event if no item is selected
            if (_lvAdditionalFiles.SelectedItems.Count == 0)
            {
                _lvAdditionalFiles_Click(sender, e);
            }
        }

        /// <summary>
        /// The category is reported only when the combo box loses focus, not on each selection or
        /// keystroke, and it carries the typed or selected text.
        /// </summary>
        private void _cbToolboxCategory_Leave(object sender, EventArgs e)
        {
            CategoryChanged?.Invoke(this, new EditorGeneralEventArgs(_cbToolboxCategory.Text));
        }

        /// <summary>
        /// The reset is queued with BeginInvoke so that it runs after the combo box has finished
        /// closing and selected its text; if it ran at once, that text would stay highlighted.
        /// </summary>
        private void _cbToolboxCategory_DropDownClosed(object sender, EventArgs e)
        {
            // deselect the text after the combobox is closed
            BeginInvoke((Action)(() =>
            {
                _cbToolboxCategory.Select(0, 0);
            }));
        }

        /// <summary>
        /// The name box is read-only, so this fires only when its text is set in code.
        /// </summary>
        void _rtbName_TextChanged(object sender, EventArgs e)
        {
            NameChanged?.Invoke(this, GetEditorGeneralEventArgs(_rtbName));
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The error provider and tooltip were created with components, so they are disposed
            // here together with it.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout from the resource file and subscribes the handlers above. All rich
        /// text boxes except the image box report caret moves; the list allows a single selection
        /// and keeps it visible when focus leaves, which the move and leave handlers rely on.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(Html5ControlEditorGeneral));
            this.label1 = new Label();
            this.label2 = new Label();
            this.label3 = new Label();
            this.label4 = new Label();
            this._errorProvider = new ErrorProvider(this.components);
            this._rtbVersion = new RichTextBox();
            this._rtbDescription = new RichTextBox();
            this._rtbDisplayName = new RichTextBox();
            this._rtbCompany = new RichTextBox();
            this._btAdditonalFilesDelete = new Button();
            this._lvAdditionalFiles = new ListView();
            this._rtbImage = new RichTextBox();
            this._rtbName = new RichTextBox();
            this._gbIdentification = new GroupBox();
            this.label5 = new Label();
            this.label8 = new Label();
            this.label7 = new Label();
            this._cbToolboxCategory = new ComboBox();
            this._gbFiles = new GroupBox();
            this._btAdditionalFilesDown = new Button();
            this._btAdditionalFilesUp = new Button();
            this._btAdditionalFilesAdd = new Button();
            this.label6 = new Label();
            this._btImage = new Button();
            this.Image = new Label();
            this.toolTip1 = new ToolTip(this.components);
            this._gbPresentation = new GroupBox();
            ((ISupportInitialize)(this._errorProvider)).BeginInit();
            this._gbIdentification.SuspendLayout();
            this._gbFiles.SuspendLayout();
            this._gbPresentation.SuspendLayout();
            this.SuspendLayout();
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
            // _errorProvider
            // 
            this._errorProvider.ContainerControl = this;
            // 
            // _rtbVersion
            // 
            resources.ApplyResources(this._rtbVersion, "_rtbVersion");
            this._errorProvider.SetIconAlignment(this._rtbVersion, ((ErrorIconAlignment)(resources.GetObject("_rtbVersion.IconAlignment"))));
            this._rtbVersion.Name = "_rtbVersion";
            this._rtbVersion.SelectionChanged += new EventHandler(this._rtb_SelectionChanged);
            this._rtbVersion.TextChanged += new EventHandler(this._rtbVersion_TextChanged);
            // 
            // _rtbDescription
            // 
            resources.ApplyResources(this._rtbDescription, "_rtbDescription");
            this._errorProvider.SetIconAlignment(this._rtbDescription, ((ErrorIconAlignment)(resources.GetObject("_rtbDescription.IconAlignment"))));
            this._rtbDescription.Name = "_rtbDescription";
            this._rtbDescription.SelectionChanged += new EventHandler(this._rtb_SelectionChanged);
            this._rtbDescription.TextChanged += new EventHandler(this._rtbDescription_TextChanged);
            // 
            // _rtbDisplayName
            // 
            resources.ApplyResources(this._rtbDisplayName, "_rtbDisplayName");
            this._errorProvider.SetIconAlignment(this._rtbDisplayName, ((ErrorIconAlignment)(resources.GetObject("_rtbDisplayName.IconAlignment"))));
            this._rtbDisplayName.Name = "_rtbDisplayName";
            this._rtbDisplayName.SelectionChanged += new EventHandler(this._rtb_SelectionChanged);
            this._rtbDisplayName.TextChanged += new EventHandler(this._rtbDisplayName_TextChanged);
            // 
            // _rtbCompany
            // 
            resources.ApplyResources(this._rtbCompany, "_rtbCompany");
            this._errorProvider.SetIconAlignment(this._rtbCompany, ((ErrorIconAlignment)(resources.GetObject("_rtbCompany.IconAlignment"))));
            this._rtbCompany.Name = "_rtbCompany";
            this._rtbCompany.SelectionChanged += new EventHandler(this._rtb_SelectionChanged);
            this._rtbCompany.TextChanged += new EventHandler(this._rtbCompany_TextChanged);
            // 
            // _btAdditonalFilesDelete
            // 
            resources.ApplyResources(this._btAdditonalFilesDelete, "_btAdditonalFilesDelete");
            this._errorProvider.SetIconAlignment(this._btAdditonalFilesDelete, ((ErrorIconAlignment)(resources.GetObject("_btAdditonalFilesDelete.IconAlignment"))));
            this._btAdditonalFilesDelete.Name = "_btAdditonalFilesDelete";
            this._btAdditonalFilesDelete.UseVisualStyleBackColor = true;
            this._btAdditonalFilesDelete.Click += new EventHandler(this._btAdditonalFilesDelete_Click);
            // 
            // _lvAdditionalFiles
            // 
            resources.ApplyResources(this._lvAdditionalFiles, "_lvAdditionalFiles");
            this._lvAdditionalFiles.FullRowSelect = true;
            this._lvAdditionalFiles.HeaderStyle = ColumnHeaderStyle.None;
            this._lvAdditionalFiles.HideSelection = false;
            this._errorProvider.SetIconAlignment(this._lvAdditionalFiles, ((ErrorIconAlignment)(resources.GetObject("_lvAdditionalFiles.IconAlignment"))));
            this._lvAdditionalFiles.MultiSelect = false;
            this._lvAdditionalFiles.Name = "_lvAdditionalFiles";
            this._lvAdditionalFiles.UseCompatibleStateImageBehavior = false;
            this._lvAdditionalFiles.View = View.List;
            this._lvAdditionalFiles.SelectedIndexChanged += new EventHandler(this._lvAdditionalFiles_SelectedIndexChanged);
            this._lvAdditionalFiles.Click += new EventHandler(this._lvAdditionalFiles_Click);
            this._lvAdditionalFiles.Leave += new EventHandler(this._lvAdditionalFiles_Leave);
            // 
            // _rtbImage
            // 
            resources.ApplyResources(this._rtbImage, "_rtbImage");
            this._errorProvider.SetIconAlignment(this._rtbImage, ((ErrorIconAlignment)(resources.GetObject("_rtbImage.IconAlignment"))));
            this._rtbImage.Name = "_rtbImage";
            this._rtbImage.ReadOnly = true;
            this._rtbImage.TextChanged += new EventHandler(this._rtbImage_TextChanged);
            // 
            // _rtbName
            // 
            resources.ApplyResources(this._rtbName, "_rtbName");
            this._errorProvider.SetIconAlignment(this._rtbName, ((ErrorIconAlignment)(resources.GetObject("_rtbName.IconAlignment"))));
            this._rtbName.Name = "_rtbName";
            this._rtbName.ReadOnly = true;
            this._rtbName.SelectionChanged += new EventHandler(this._rtb_SelectionChanged);
            this._rtbName.TextChanged += new EventHandler(this._rtbName_TextChanged);
            // 
            // _gbIdentification
            // 
            resources.ApplyResources(this._gbIdentification, "_gbIdentification");
            this._gbIdentification.Controls.Add(this._rtbName);
            this._gbIdentification.Controls.Add(this._rtbVersion);
            this._gbIdentification.Controls.Add(this._rtbDescription);
            this._gbIdentification.Controls.Add(this._rtbCompany);
            this._gbIdentification.Controls.Add(this.label5);
            this._gbIdentification.Controls.Add(this.label1);
            this._gbIdentification.Controls.Add(this.label4);
            this._gbIdentification.Controls.Add(this.label3);
            this._gbIdentification.Controls.Add(this.label2);
            this._gbIdentification.Name = "_gbIdentification";
            this._gbIdentification.TabStop = false;
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            this.toolTip1.SetToolTip(this.label7, resources.GetString("label7.ToolTip"));
            // 
            // _cbToolboxCategory
            // 
            this._cbToolboxCategory.FormattingEnabled = true;
            resources.ApplyResources(this._cbToolboxCategory, "_cbToolboxCategory");
            this._cbToolboxCategory.Name = "_cbToolboxCategory";
            this._cbToolboxCategory.DropDownClosed += new EventHandler(this._cbToolboxCategory_DropDownClosed);
            this._cbToolboxCategory.Leave += new EventHandler(this._cbToolboxCategory_Leave);
            // 
            // _gbFiles
            // 
            resources.ApplyResources(this._gbFiles, "_gbFiles");
            this._gbFiles.Controls.Add(this._btAdditionalFilesDown);
            this._gbFiles.Controls.Add(this._btAdditionalFilesUp);
            this._gbFiles.Controls.Add(this._btAdditonalFilesDelete);
            this._gbFiles.Controls.Add(this._btAdditionalFilesAdd);
            this._gbFiles.Controls.Add(this._lvAdditionalFiles);
            this._gbFiles.Controls.Add(this.label6);
            this._gbFiles.Controls.Add(this._btImage);
            this._gbFiles.Controls.Add(this._rtbImage);
            this._gbFiles.Controls.Add(this.Image);
            this._gbFiles.Name = "_gbFiles";
            this._gbFiles.TabStop = false;
            // 
            // _btAdditionalFilesDown
            // 
            resources.ApplyResources(this._btAdditionalFilesDown, "_btAdditionalFilesDown");
            this._btAdditionalFilesDown.Name = "_btAdditionalFilesDown";
            this._btAdditionalFilesDown.UseVisualStyleBackColor = true;
            this._btAdditionalFilesDown.Click += new EventHandler(this._btAdditionalFilesDown_Click);
            this._btAdditionalFilesDown.Leave += new EventHandler(this._btAdditionalFilesDown_Leave);
            // 
            // _btAdditionalFilesUp
            // 
            resources.ApplyResources(this._btAdditionalFilesUp, "_btAdditionalFilesUp");
            this._btAdditionalFilesUp.Name = "_btAdditionalFilesUp";
            this._btAdditionalFilesUp.UseVisualStyleBackColor = true;
            this._btAdditionalFilesUp.Click += new EventHandler(this._btAdditionalFilesUp_Click);
            this._btAdditionalFilesUp.Leave += new EventHandler(this._btAdditionalFilesUp_Leave);
            // 
            // _btAdditionalFilesAdd
            // 
            resources.ApplyResources(this._btAdditionalFilesAdd, "_btAdditionalFilesAdd");
            this._btAdditionalFilesAdd.Name = "_btAdditionalFilesAdd";
            this._btAdditionalFilesAdd.UseVisualStyleBackColor = true;
            this._btAdditionalFilesAdd.Click += new EventHandler(this._btAdditionalFilesAdd_Click);
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // _btImage
            // 
            resources.ApplyResources(this._btImage, "_btImage");
            this._btImage.Name = "_btImage";
            this._btImage.UseVisualStyleBackColor = true;
            this._btImage.Click += new EventHandler(this._btImage_Click);
            // 
            // Image
            // 
            resources.ApplyResources(this.Image, "Image");
            this.Image.Name = "Image";
            // 
            // _gbPresentation
            // 
            resources.ApplyResources(this._gbPresentation, "_gbPresentation");
            this._gbPresentation.Controls.Add(this.label8);
            this._gbPresentation.Controls.Add(this.label7);
            this._gbPresentation.Controls.Add(this._rtbDisplayName);
            this._gbPresentation.Controls.Add(this._cbToolboxCategory);
            this._gbPresentation.Name = "_gbPresentation";
            this._gbPresentation.TabStop = false;
            // 
            // Html5ControlEditorGeneral
            // 
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.Controls.Add(this._gbPresentation);
            this.Controls.Add(this._gbFiles);
            this.Controls.Add(this._gbIdentification);
            resources.ApplyResources(this, "$this");
            this.Name = "Html5ControlEditorGeneral";
            ((ISupportInitialize)(this._errorProvider)).EndInit();
            this._gbIdentification.ResumeLayout(false);
            this._gbIdentification.PerformLayout();
            this._gbFiles.ResumeLayout(false);
            this._gbFiles.PerformLayout();
            this._gbPresentation.ResumeLayout(false);
            this._gbPresentation.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
