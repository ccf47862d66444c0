/*
 * Windows Forms dialog for adding libraries. On one tab the user picks fixed-version libraries; on
 * a second tab the user names a placeholder and chooses its default library. Every user event is
 * forwarded to the controller created in the constructor, and the controller calls back through
 * the model-listener methods to enable buttons, fill the placeholder list or reset the search
 * text. A search box is created in code above the tab control, which is shifted down to make room.
 * CreateAndShowDialog runs the whole sequence: construct, initialize, restore the position, show
 * modally, read the selection on OK, then store the state.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.LibManEditor.BrowserControl;

namespace PELTELOR.ElreVia.LibManEditor.AddManagedLibrary
{
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_add_library.htm")]
    [AssociatedOnlineHelpTopic("core.LibManEditor.LibraryManager.chm::/Add_Library.htm")]
    public class AddLibraryWithoutPlaceholderDialog : Form, IAddLibraryWithoutPlaceholderModelListener
    {
        #region constructor
        public AddLibraryWithoutPlaceholderDialog()
        {
            InitializeComponent();

            // The search box is added outside the designer code, placed at the tab control's
            // top-left and given its full width.
            _searchTextBox = new TextBox
            {
                AcceptsReturn = false,
                AcceptsTab = false,
                Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right,
                Bounds = new Rectangle(_tabControl.Left, _tabControl.Top, _tabControl.Width, 50),
                Enabled = true,
                HideSelection = true,
                Multiline = false,
                TabIndex = 0,
                TabStop = true,
                TextAlign = HorizontalAlignment.Left,
                Visible = true
            };
            _searchTextBox.TextChanged += OnSearchTextBoxTextChanged;
            Controls.Add(_searchTextBox);

            // Example: with the tab control at Top 12 and a box height of 20, the tab control
            // moves to 44 and shrinks by 32, leaving below the box a gap equal to the original top
            // margin.
            int nTop = _tabControl.Top;
            _tabControl.Top += (_searchTextBox.Height + nTop);
            _tabControl.Height -= (_searchTextBox.Height + nTop);

            // Created last, with this dialog as the model listener; the controller is not usable
            // for browser work until Initialize runs.
            _viewListener = new AddLibraryWithoutPlaceholderController(this);
        }
        #endregion
        #region public methods and properties
        /// <summary>
        /// Creates the Add Managed Library dialog and shows it. Ensures correct disposing of dialog.
        /// </summary>
        /// <param name="owner">The parent window</param>
        /// <param name="stCaption">The optional caption that will be displayed instead of the standard one.</param>
        /// <param name="bShowPlaceholderTab"></param>
        /// <param name="nProjectHandle"></param>
        /// <param name="objectGuid"></param>
        /// <returns>The displayed names of the selected libraries.</returns>
        internal static string[] CreateAndShowDialog(IWin32Window owner, string stCaption, bool bShowPlaceholderTab,
            int nProjectHandle, Guid objectGuid)
        {
            string[] selectedLibraries = null;
            AddLibraryWithoutPlaceholderDialog addMLDialog = new AddLibraryWithoutPlaceholderDialog();
            addMLDialog.Initialize(stCaption, bShowPlaceholderTab, nProjectHandle, objectGuid);
            // The same key is used to restore the position before showing and to store the state
            // after closing.
            Guid guidPersistencyKey = new Guid("{72C8DEAB-487B-4822-91B0-EA054312B0F6}");
            addMLDialog.RestoreStateWithPosition(guidPersistencyKey);
            // SelectedLibraries is read only when the result is OK, so any other result returns
            // null; the state is stored in both cases.
            if (DialogResult.OK == addMLDialog.ShowDialog(owner))
            {
                selectedLibraries = addMLDialog.SelectedLibraries;
            }
            addMLDialog.StoreState(guidPersistencyKey);
            return selectedLibraries;
        }
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Sets the search box's cue text by sending EM_SETCUEBANNER to its window handle.
            SendMessage(_searchTextBox.Handle, EM_SETCUEBANNER, 0U, Strings.SearchCue);
        }
        /// <summary>
        /// Initializes the dialog.
        /// </summary>
        /// <param name="stCaption">The optional caption that will be displayed instead of the standard one.</param>
        /// <param name="bShowPlaceholderTab"></param>
        /// <param name="nProjectHandle"></param>
        /// <param name="objectGuid"></param>
        internal void Initialize(string stCaption,
            bool bShowPlaceholderTab, int nProjectHandle, Guid objectGuid)
        {
            // The controller sets up both browsers before the placeholder tab may be removed, so
            // they are initialized either way.
            _viewListener.Initialize(nProjectHandle, objectGuid, _libraryBrowser, _defaultLibraryBrowser);

            if (stCaption != null)
            {
                Text = stCaption;
            }

            // Without the placeholder tab, the fixed-version browser is moved from its tab page
            // onto the form at the tab control's bounds and the tab control is removed. No tab
            // switch can then occur, so the controller stays in fixed-version mode.
            if (!bShowPlaceholderTab)
            {
                _libraryBrowser.Parent.Controls.Remove(_libraryBrowser);
                Rectangle r = _tabControl.Bounds;
                Controls.Remove(_tabControl);
                Controls.Add(_libraryBrowser);
                _libraryBrowser.Bounds = r;
            }
        }
        /// <summary>
        /// Gets the <see cref="_selectedLibraries"/> member property.
        /// </summary>
        internal string[] SelectedLibraries
        {
            get { return _selectedLibraries; }
        }
        #endregion
        #region private and protected methods and members
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #region Windows Form Designer generated methods

        /// <summary>
        /// Designer layout. Both browsers share the same selection and double-click handlers, and
        /// the OK and Cancel buttons set DialogResult themselves, so their Click handlers only
        /// notify the controller before the form closes.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(AddLibraryWithoutPlaceholderDialog));
            this._defaultLibraryBrowser = new PELTELOR.ElreVia.LibManEditor.BrowserControl.LibraryBrowserControl();
            this._okButton = new System.Windows.Forms.Button();
            this._cancelButton = new System.Windows.Forms.Button();
            this._libraryRepositoryButton = new System.Windows.Forms.Button();
            this._tabControl = new System.Windows.Forms.TabControl();
            this._libraryTabPage = new System.Windows.Forms.TabPage();
            this._libraryBrowser = new PELTELOR.ElreVia.LibManEditor.BrowserControl.LibraryBrowserControl();
            this._placeholderTabPage = new System.Windows.Forms.TabPage();
            this._placeholderNameComboBox = new System.Windows.Forms.ComboBox();
            this._detailsButton = new System.Windows.Forms.Button();
            Label label2 = new System.Windows.Forms.Label();
            GroupBox groupBox1 = new System.Windows.Forms.GroupBox();
            groupBox1.SuspendLayout();
            this._tabControl.SuspendLayout();
            this._libraryTabPage.SuspendLayout();
            this._placeholderTabPage.SuspendLayout();
            this.SuspendLayout();
            // 
            // label2
            // 
            resources.ApplyResources(label2, "label2");
            label2.Name = "label2";
            // 
            // groupBox1
            // 
            resources.ApplyResources(groupBox1, "groupBox1");
            groupBox1.Controls.Add(this._defaultLibraryBrowser);
            groupBox1.Name = "groupBox1";
            groupBox1.TabStop = false;
            // 
            // _defaultLibraryBrowser
            // 
            resources.ApplyResources(this._defaultLibraryBrowser, "_defaultLibraryBrowser");
            this._defaultLibraryBrowser.Name = "_defaultLibraryBrowser";
            this._defaultLibraryBrowser.SelectionChanged += new System.EventHandler(this.OnLibraryBrowser_SelectionChanged);
            this._defaultLibraryBrowser.ListDoubleClick += new System.EventHandler(this.OnLibraryBrowser_ListDoubleClick);
            // 
            // _okButton
            // 
            resources.ApplyResources(this._okButton, "_okButton");
            this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._okButton.Name = "_okButton";
            this._okButton.Click += new System.EventHandler(this.OnOkButtonClick);
            // 
            // _cancelButton
            // 
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.Click += new System.EventHandler(this.OnCancelButtonClick);
            // 
            // _libraryRepositoryButton
            // 
            resources.ApplyResources(this._libraryRepositoryButton, "_libraryRepositoryButton");
            this._libraryRepositoryButton.Name = "_libraryRepositoryButton";
            this._libraryRepositoryButton.Click += new System.EventHandler(this.OnLibraryRepositoryButtonClick);
            // 
            // _tabControl
            // 
            resources.ApplyResources(this._tabControl, "_tabControl");
            this._tabControl.Controls.Add(this._libraryTabPage);
            this._tabControl.Controls.Add(this._placeholderTabPage);
            this._tabControl.Name = "_tabControl";
            this._tabControl.SelectedIndex = 0;
            this._tabControl.SelectedIndexChanged += new System.EventHandler(this.OnTabControl_SelectedIndexChanged);
            // 
            // _libraryTabPage
            // 
            this._libraryTabPage.Controls.Add(this._libraryBrowser);
            resources.ApplyResources(this._libraryTabPage, "_libraryTabPage");
            this._libraryTabPage.Name = "_libraryTabPage";
            this._libraryTabPage.UseVisualStyleBackColor = true;
            // 
            // _libraryBrowser
            // 
            resources.ApplyResources(this._libraryBrowser, "_libraryBrowser");
            this._libraryBrowser.Name = "_libraryBrowser";
            this._libraryBrowser.SelectionChanged += new System.EventHandler(this.OnLibraryBrowser_SelectionChanged);
            this._libraryBrowser.ListDoubleClick += new System.EventHandler(this.OnLibraryBrowser_ListDoubleClick);
            // 
            // _placeholderTabPage
            // 
            this._placeholderTabPage.Controls.Add(this._placeholderNameComboBox);
            this._placeholderTabPage.Controls.Add(groupBox1);
            this._placeholderTabPage.Controls.Add(label2);
            resources.ApplyResources(this._placeholderTabPage, "_placeholderTabPage");
            this._placeholderTabPage.Name = "_placeholderTabPage";
            this._placeholderTabPage.UseVisualStyleBackColor = true;
            // 
            // _placeholderNameComboBox
            // 
            resources.ApplyResources(this._placeholderNameComboBox, "_placeholderNameComboBox");
            this._placeholderNameComboBox.FormattingEnabled = true;
            this._placeholderNameComboBox.Name = "_placeholderNameComboBox";
            this._placeholderNameComboBox.Sorted = true;
            this._placeholderNameComboBox.DropDown += new System.EventHandler(this.OnPlaceholderNameComboBox_DropDown);
            this._placeholderNameComboBox.TextChanged += new System.EventHandler(this.OnPlaceholderNameComboBox_TextChanged);
            // 
            // _detailsButton
            // 
            resources.ApplyResources(this._detailsButton, "_detailsButton");
            this._detailsButton.Name = "_detailsButton";
            this._detailsButton.UseVisualStyleBackColor = true;
            this._detailsButton.Click += new System.EventHandler(this.OnDetailsButtonClick);
            // 
            // AddManagedLibraryDialog
            // 
            this.AcceptButton = this._okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._cancelButton;
            this.Controls.Add(this._detailsButton);
            this.Controls.Add(this._tabControl);
            this.Controls.Add(this._libraryRepositoryButton);
            this.Controls.Add(this._cancelButton);
            this.Controls.Add(this._okButton);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AddManagedLibraryDialog";
            this.ShowInTaskbar = false;
            groupBox1.ResumeLayout(false);
            this._tabControl.ResumeLayout(false);
            this._libraryTabPage.ResumeLayout(false);
            this._placeholderTabPage.ResumeLayout(false);
            this._placeholderTabPage.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
        #region control event handlers
        private void OnOkButtonClick(object sender, System.EventArgs e)
        {
            // The returned validity is not used here, because the controller sets the OK button's
            // enabled state from the same check.
            _viewListener.ApplyChanges(out _selectedLibraries);
        }

        private void OnLibraryRepositoryButtonClick(object sender, System.EventArgs e)
        {
            _viewListener.OpenLibraryRepositoryDialog();
        }

        private void OnLibraryBrowser_SelectionChanged(object sender, System.EventArgs e)
        {
            _viewListener.LibraryBrowserSelectionChanged();
        }

        /// <summary>
        /// A double-click first refreshes button states, then tries to accept. Setting DialogResult
        /// to OK closes the modal dialog, while None keeps it open when the selection is invalid.
        /// </summary>
        private void OnLibraryBrowser_ListDoubleClick(object sender, System.EventArgs e)
        {
            _viewListener.LibraryBrowserSelectionChanged();
            if (_viewListener.ApplyChanges(out _selectedLibraries))
            {
                DialogResult = DialogResult.OK;
            }
            else
            {
                DialogResult = DialogResult.None;
            }
        }

        private void OnPlaceholderNameComboBox_TextChanged(object sender, System.EventArgs e)
        {
            _viewListener.PlaceholderNameChanged(_placeholderNameComboBox.Text);
        }

        /// <summary>
        /// Called on every drop-down, but the controller collects names only on the first call; the
        /// wait cursor is reset even if collection throws.
        /// </summary>
        private void OnPlaceholderNameComboBox_DropDown(object sender, System.EventArgs e)
        {
            try
            {
                Cursor = Cursors.WaitCursor;
                _viewListener.DeterminePlaceholders();
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        private void OnTabControl_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // The library tab maps to fixed-version mode, and any other tab maps to
            // default-version mode.
            EEditorPosition eCurrActiveLibrarySelection = (_tabControl.SelectedTab == _libraryTabPage)
                ? EEditorPosition.LibrarySelectionFixedVersion
                : EEditorPosition.LibrarySelectionDefaultVersion;

            _viewListener.ActiveLibrarySelectionChanged(eCurrActiveLibrarySelection);
        }
        private void OnDetailsButtonClick(object sender, System.EventArgs e)
        {
            _viewListener.ShowDetails();
        }
        private void OnSearchTextBoxTextChanged(object sender, System.EventArgs e)
        {
            // Changes made by ShowSearchText are ignored, so a controller-driven reset does not
            // start a new search.
            if (_bFromController)
            {
                return;
            }
            try
            {
                Cursor = Cursors.WaitCursor;
                _viewListener.SearchTextChanged(_searchTextBox.Text);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }
        private void OnCancelButtonClick(object sender, System.EventArgs e)
        {
            _viewListener.DiscardChanges();
        }
        #endregion
        #region IAddLibraryWithoutPlaceholderModelListener methods
        /// <summary>
        /// See <see cref="IAddLibraryWithoutPlaceholderModelListener.SetVisible"/>.
        /// </summary>
        /// <param name="eEditorPosition"></param>
        /// <param name="bVisible"></param>
        public void SetVisible(EEditorPosition eEditorPosition, bool bVisible)
        {
            // Only the repository button is handled; other positions are ignored.
            if (eEditorPosition == EEditorPosition.LibraryRepository)
            {
                _libraryRepositoryButton.Visible = bVisible;
            }
        }

        /// <summary>
        /// See <see cref="IAddLibraryWithoutPlaceholderModelListener.SetEnabled"/>.
        /// </summary>
        /// <param name="eEditorPosition"></param>
        /// <param name="bEnable"></param>
        public void SetEnabled(EEditorPosition eEditorPosition, bool bEnable)
        {
            // Positions other than Ok and ShowDetails are ignored.
            switch (eEditorPosition)
            {
            case EEditorPosition.Ok:
                _okButton.Enabled = bEnable;
                break;
            case EEditorPosition.ShowDetails:
                _detailsButton.Enabled = bEnable;
                break;
            }
        }

        /// <summary>
        /// See <see cref="IAddLibraryWithoutPlaceholderModelListener.ShowPlaceholderNames"/>.
        /// </summary>
        /// <param name="placeholderNames"></param>
        public void ShowPlaceholderNames(IEnumerable<string> placeholderNames)
        {
            try
            {
                // BeginUpdate and EndUpdate stop the combo box from redrawing for each name, and
                // the finally block resumes drawing if enumeration throws. Items are appended
                // without clearing, which relies on the controller calling this only once.
                _placeholderNameComboBox.BeginUpdate();
                foreach (string stPlaceholderName in placeholderNames)
                {
                    _placeholderNameComboBox.Items.Add(stPlaceholderName);
                }
            }
            finally
            {
                _placeholderNameComboBox.EndUpdate();
            }
        }

        /// <summary>
        /// See <see cref="IAddLibraryWithoutPlaceholderModelListener.ShowSearchText"/>.
        /// </summary>
        /// <param name="stSearchText"></param>
        public void ShowSearchText(string stSearchText)
        {
            // Sets the flag around the assignment so that OnSearchTextBoxTextChanged skips the
            // change; the finally block clears it even if setting the text throws.
            _bFromController = true;
            try
            {
                _searchTextBox.Text = stSearchText;
            }
            finally
            {
                _bFromController = false;
            }
        }
        #endregion

        /// <summary>
        /// Win32 SendMessage overload whose lParam is marshalled as a wide string, as the cue
        /// banner message expects.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Auto)]
        private static extern IntPtr SendMessage(IntPtr hWnd, uint msg, uint wParam, [MarshalAs(UnmanagedType.LPWStr)]string lParam);

        private readonly IAddLibraryWithoutPlaceholderViewListener _viewListener;
        /// <summary>
        /// True only while ShowSearchText is writing the search box.
        /// </summary>
        private bool _bFromController;
        /// <summary>
        /// Filled by ApplyChanges on an OK click or a double-click, and returned through
        /// SelectedLibraries.
        /// </summary>
        private string[] _selectedLibraries;
        private readonly TextBox _searchTextBox;

        /// <summary>
        /// Base of the edit-control message range from which EM_SETCUEBANNER is offset.
        /// </summary>
        private const uint ECM_FIRST = 0x1500;
        // Sets the cue banner (watermark) text. 
        private const uint EM_SETCUEBANNER = ECM_FIRST + 1;
        #endregion

        private System.Windows.Forms.Button _okButton;
        private System.Windows.Forms.Button _cancelButton;
        private System.Windows.Forms.Button _libraryRepositoryButton;
        private System.Windows.Forms.TabControl _tabControl;
        private System.Windows.Forms.TabPage _libraryTabPage;
        private System.Windows.Forms.TabPage _placeholderTabPage;
        private LibraryBrowserControl _libraryBrowser;
        private LibraryBrowserControl _defaultLibraryBrowser;
        private System.Windows.Forms.ComboBox _placeholderNameComboBox;
        private Button _detailsButton;
        private readonly Container components = null;
    }
}
