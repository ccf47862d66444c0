/*
 * Shows the current user modes in an editable tree table inside a modal dialog. The constructor
 * loads the modes through a UserModeHandler into a UserModeTreeTableModel bound to the view. On
 * load, the columns share the view's width equally. Pressing Delete gives the selected mode a
 * default name. OK copies the model's nodes into _userModesEdited, which callers read through
 * UserModesEdited or UserModesToAddOnly.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Controls.Controls;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Collections;
using System.Linq;

namespace AlleTro.UserModes
{
    public class UserModesDialogue : Form
    {
        private UserModeTreeTableModel _model;
        /// <summary>
        /// Stays null until OK is clicked; Cancel leaves it unset.
        /// </summary>
        private List<KeyValuePair<int, string>> _userModesEdited; //store changes made to the model.
        private IMetaObjectStub applicationObject;
        private IContainer components;
        private GroupBox _groupBoxUserModes;
        private TreeTableView _treeViewModes;
        private Button _buttonOk;
        private Button _buttonCancel;
        private ErrorProvider _errorProviderUserModes;
        private Label _descriptionLabel;
        private Label _divider;

        public List<KeyValuePair<int,string>> UserModesEdited
        {
            get => _userModesEdited;
           
        }

        /// <summary>
        /// Gets the edited user modes, leaving out those whose names start with RefactoringConstants.USERDEFINED.
        /// </summary>
        public List<KeyValuePair<int, string>> UserModesToAddOnly
        {
            // Renamed entries from the Delete key carry the USERDEFINED prefix, so this drops them
            // and keeps only the other edited names.
            get => _userModesEdited.Where(x => !x.Value.StartsWith(RefactoringConstants.USERDEFINED)).ToList();
        }
        public UserModesDialogue(IMetaObjectStub applicationObject)
        {


            InitializeComponent();
            _model = new UserModeTreeTableModel();
            _treeViewModes.Model = _model;
            // This overrides the false set in InitializeComponent, so a double-click opens a cell
            // editor.
            _treeViewModes.OpenEditOnDblClk = true;

            var handler = new UserModeHandler(applicationObject);

            var userModes = handler.GetCurrentUserModes();

            // The model gets the view as well as the modes, after the view already holds this
            // model.
            _model.Init(userModes, _treeViewModes);

        }




        protected override void OnLoad(EventArgs e)
        {

            base.OnLoad(e);

            // This runs after base.OnLoad, so any Load handlers have already run before the widths
            // are set.
            SetTreeViewColumnWidth();
        }

        /// <summary>
        /// Sets the column widths of the treemodel view depending on the size of the component. 
        /// </summary>
        public void SetTreeViewColumnWidth()
        {
            if (_treeViewModes == null) return;



            int controlWidth = _treeViewModes.Width;

            if(_treeViewModes.Columns.Count > 0)
            {
                // Integer division, so leftover pixels are dropped: a width of 301 with 3 columns
                // gives each column 100.
                int colw = controlWidth / _treeViewModes.Columns.Count;

                for (int i = 0; i < _treeViewModes.Columns.Count; i++)
                {
                    _treeViewModes.Columns[i].Width = colw;
                }
            }

            // The columns already fill the width, so the horizontal scrollbar is turned off and
            // hidden.
            _treeViewModes.HorizontalScroll.Enabled = false;
            _treeViewModes.HorizontalScroll.Visible = false;
        }



        /// <summary>
        /// Resets the selected mode to its default name upon pressing the Delete key.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _treeViewModes_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
            {
                TreeTableView treeView = sender as TreeTableView;
                if (treeView == null) return;

                if (treeView.SelectedNodes == null || treeView.SelectedNodes.Count == 0) return;

                TreeTableViewNode selected = treeView.SelectedNodes[0];
                UserModeTreeTableNode modeNode = treeView.GetModelNode(selected) as UserModeTreeTableNode;
                // Mode numbers are shifted down by 15 and padded to two digits: ModeNumber 18
                // gives 3, so the name is USERDEFINED followed by "03".
                int mode = modeNode.ModeNumber - 15;
                string name = RefactoringConstants.USERDEFINED + mode.ToString().PadLeft(2,'0');

                modeNode.ModeName = name;

            }
        }

        /// <summary>
        /// _buttonOk has DialogResult.OK, so the form closes after this handler has stored the
        /// nodes.
        /// </summary>
        private void _buttonOk_Click(object sender, EventArgs e)
        {
            _userModesEdited = _model.GetNodes();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(UserModesDialogue));
            this._descriptionLabel = new Label();
            this._divider = new Label();
            this._groupBoxUserModes = new GroupBox();
            this._treeViewModes = new TreeTableView();
            this._buttonOk = new Button();
            this._buttonCancel = new Button();
            this._errorProviderUserModes = new ErrorProvider(this.components);
            Panel panel1 = new Panel();
            panel1.SuspendLayout();
            this._groupBoxUserModes.SuspendLayout();
            ((ISupportInitialize)this._errorProviderUserModes).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            panel1.BackColor = Color.White;
            panel1.Controls.Add(this._descriptionLabel);
            panel1.Controls.Add(this._divider);
            resources.ApplyResources(panel1, "panel1");
            panel1.Name = "panel1";
            // 
            // _descriptionLabel
            // 
            this._descriptionLabel.BackColor = Color.Transparent;
            resources.ApplyResources(this._descriptionLabel, "_descriptionLabel");
            this._descriptionLabel.Name = "_descriptionLabel";
            // 
            // _divider
            // 
            this._divider.BorderStyle = BorderStyle.Fixed3D;
            resources.ApplyResources(this._divider, "_divider");
            this._divider.Name = "_divider";
            // 
            // _groupBoxUserModes
            // 
            this._groupBoxUserModes.Controls.Add(this._treeViewModes);
            resources.ApplyResources(this._groupBoxUserModes, "_groupBoxUserModes");
            this._groupBoxUserModes.Name = "_groupBoxUserModes";
            this._groupBoxUserModes.TabStop = false;
            // 
            // _treeViewModes
            // 
            this._treeViewModes.AllowColumnReorder = false;
            this._treeViewModes.AutoRestoreSelection = false;
            resources.ApplyResources(this._treeViewModes, "_treeViewModes");
            this._treeViewModes.BackColor = SystemColors.Window;
            this._treeViewModes.BorderStyle = BorderStyle.Fixed3D;
            this._treeViewModes.DoNotShrinkColumnsAutomatically = true;
            this._treeViewModes.ForceFocusOnClick = false;
            this._treeViewModes.GridLines = true;
            this._treeViewModes.HeaderStyle = ColumnHeaderStyle.Clickable;
            this._treeViewModes.ImmediateEdit = true;
            this._treeViewModes.Indent = 20;
            this._treeViewModes.KeepColumnWidthsAdjusted = true;
            this._treeViewModes.Model = null;
            this._treeViewModes.MultiSelect = false;
            this._treeViewModes.Name = "_treeViewModes";
            this._treeViewModes.NoSearchStrings = false;
            this._treeViewModes.OnlyWhenFocused = false;
            this._treeViewModes.OpenEditOnDblClk = false;
            this._treeViewModes.ReadOnly = false;
            this._treeViewModes.Scrollable = false;
            this._treeViewModes.ShowLines = false;
            this._treeViewModes.ShowPlusMinus = false;
            this._treeViewModes.ShowRootLines = true;
            this._treeViewModes.ToggleOnDblClk = false;
            this._treeViewModes.KeyDown += new KeyEventHandler(this._treeViewModes_KeyDown);
            // 
            // _buttonOk
            // 
            this._buttonOk.DialogResult = DialogResult.OK;
            resources.ApplyResources(this._buttonOk, "_buttonOk");
            this._buttonOk.Name = "_buttonOk";
            this._buttonOk.UseVisualStyleBackColor = true;
            this._buttonOk.Click += new EventHandler(this._buttonOk_Click);
            // 
            // _buttonCancel
            // 
            this._buttonCancel.DialogResult = DialogResult.Cancel;
            resources.ApplyResources(this._buttonCancel, "_buttonCancel");
            this._buttonCancel.Name = "_buttonCancel";
            this._buttonCancel.UseVisualStyleBackColor = true;
            // 
            // _errorProviderUserModes
            // 
            this._errorProviderUserModes.ContainerControl = this;
            // 
            // UserModesDialogue
            // 
            this.AccessibleRole = AccessibleRole.ScrollBar;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this._buttonCancel;
            this.Controls.Add(panel1);
            this.Controls.Add(this._buttonOk);
            this.Controls.Add(this._buttonCancel);
            this.Controls.Add(this._groupBoxUserModes);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "UserModesDialogue";
            this.ShowIcon = false;
            panel1.ResumeLayout(false);
            this._groupBoxUserModes.ResumeLayout(false);
            this._groupBoxUserModes.PerformLayout();
            ((ISupportInitialize)this._errorProviderUserModes).EndInit();
            this.ResumeLayout(false);
        }
    }
}
