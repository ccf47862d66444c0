/*
 * A modal dialog for choosing a machine module from one of two tabbed trees (project modules or
 * library modules) and typing a base name, with the accept button enabled only while both inputs
 * pass validation. The caller must call SetMMSources before LoadMachineModules, which fills one
 * model per tree. Edits to the name box and selection changes in either tree both run
 * ValidatingTextBoxName, which shares _stCurrentInstanceName with the selection handler.
 * Afterwards the caller reads MachineModuleInstanceBaseName and GetInstanceName.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia;

namespace AlleTro
{
    public partial class InsertMMInstanceDialogue : Form
    {
        #region Member

        /// <summary>
        /// Stays null until SetMMSources runs; LoadMachineModules collects the project modules from
        /// it.
        /// </summary>
        private IMetaObjectStub _mosMMSources;

        /// <summary>
        /// Backs the library tree; the constructor binds it, and LoadMachineModules fills it.
        /// </summary>
        private MMInstanceModel _modelLibs = new MMInstanceModel();

        private MMInstanceModel _modelProject = new MMInstanceModel();

        #endregion Member

        public InsertMMInstanceDialogue()
        {
            InitializeComponent();
            // The models are attached after InitializeComponent, because the designer code creates
            // the tree views and sets their Model to null.
            this._treeViewMMLibrary.Model = this._modelLibs;
            this._treeViewMMProject.Model = this._modelProject;
        }

        public void SetMMSources(IMetaObjectStub mos)
        {
            if (mos == null)
            {
                throw new ArgumentNullException("mos == null");
            }
            this._mosMMSources = mos;
        }

        /// <summary>
        /// Precondition: SetMMSources must have run, or this throws InvalidOperationException. The
        /// project modules are loaded first, then the library modules, through one reused list.
        /// </summary>
        internal void LoadMachineModules()
        {
            if (_mosMMSources == null)
            {
                throw new InvalidOperationException("_mosMMSources != null");
            }

            List<IMetaObjectStub> list = new List<IMetaObjectStub>();
            AlleTroHelper.GetAllMachineModulesFromApp(_mosMMSources, true, ref list);
            this.AddMachineModulesToTreeView(list, this._modelProject);
            // Emptying the list here keeps the project modules out of the list that the library
            // query fills.
            list.Clear();
            AlleTroHelper.GetAllMachineModulesFromLibs(ref list);
            this.AddMachineModulesToTreeView(list, this._modelLibs);
        }

        /// <summary>
        /// Adds one node per stub, in list order; an empty list leaves the model unchanged.
        /// </summary>
        private void AddMachineModulesToTreeView(List<IMetaObjectStub> mmList, MMInstanceModel modelProject)
        {
            if (mmList == null)
            {
                throw new ArgumentNullException("mmList == null");
            }
            if (modelProject == null)
            {
                throw new ArgumentNullException("modelProject== null");
            }

            foreach (IMetaObjectStub machineModule in mmList)
            {
                modelProject.AddNode(machineModule);
            }
        }

        #region Properties

        public String MachineModuleInstanceBaseName { get { return this._tbName.Text; } }

        #endregion Properties

        override protected void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // The column widths are set only once the handle exists and the trees have their
            // laid-out widths: a tree 300 pixels wide gets a first column of 290.
            this._treeViewMMLibrary.Columns[0].Width = this._treeViewMMLibrary.Width - 10;
            this._treeViewMMProject.Columns[0].Width = this._treeViewMMProject.Width - 10;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            Text = Properties.Resources.CreateMMInstanceName;
            _descriptionLabel.Text = Properties.Resources.CreateMMInstanceDescription;
        }

        private bool IsInstanceExisting(String stBaseName)
        {
            // An empty name throws here, so the caller must reject empty input before calling
            // this.
            if (String.IsNullOrEmpty(stBaseName))
            {
                throw new ArgumentNullException("stBaseName");
            }
            return AlleTroHelper.IsInstanceExisting(stBaseName);
        }

        private bool IsValidIdentifier(String stBaseName)
        {
            IToken token;
            // The text counts as valid when the scanner's Match for an identifier token returns a
            // positive value.
            return ((ILanguageModelManager)APEnvironment.LanguageModelMgr).CreateScanner(stBaseName, false, false, false, false).Match(TokenType.Ident, true, out token) > 0;
        }

        /// <summary>
        /// The checks run in this order: identifier syntax, then whether the name already exists,
        /// then whether a module is selected. The first check that fails sets the message and
        /// disables accept. For example, text that fails the identifier scan never reaches the
        /// existence check. An empty error string clears the provider's mark.
        /// </summary>
        private void ValidatingTextBoxName(String stTextBoxValue)
        {
            string errorValue;
            if (!IsValidIdentifier(stTextBoxValue))
            {
                errorValue = String.Format(AlleTro.Properties.Resources.Error_Not_Valid_IEC, stTextBoxValue);
                this._addMachineModuleInstance.Enabled = false;
            }
            else if (IsInstanceExisting(stTextBoxValue))
            {
                errorValue = String.Format(AlleTro.Properties.Resources.Error_Name_Already_Exists, "");
                this._addMachineModuleInstance.Enabled = false;
            }
            else if (this._stCurrentInstanceName == null || this._stCurrentInstanceName.Equals(String.Empty))
            {
                errorValue = "No MM selected.";
                this._addMachineModuleInstance.Enabled = false;
            }
            else
            {
                errorValue = String.Empty;
                this._addMachineModuleInstance.Enabled = true;
            }

            this._errorProvider.SetError(this._tbName, errorValue);
        }

        private void OnNameTextChanged(object sender, EventArgs e)
        {
            String TemplateString = RefactoringConstants.EMPTY_MODULE_TEMPLATE.Replace(RefactoringConstants.TEMPLATE_SUB_STRING, this._tbName.Text);
            this.ValidatingTextBoxName(this._tbName.Text);
        }

        #region Tree/Root

        /// <summary>
        /// An empty string means no module is selected.
        /// </summary>
        private String _stCurrentInstanceName = String.Empty;

        internal String GetInstanceName()
        {
            return _stCurrentInstanceName;
        }

        /// <summary>
        /// One handler serves both trees. The active tab is found through the project tree's
        /// Visible flag, since only the controls on the selected tab page are visible. The
        /// selection is copied into the read-only root box, and the name is revalidated so that the
        /// accept button follows the selection.
        /// </summary>
        private void OnTreeViewSelectionChanged(object sender, EventArgs e)
        {
            TreeTableView treeView = null;
            if (this._treeViewMMProject.Visible)
            {
                treeView = this._treeViewMMProject;
            }
            else
            {
                treeView = this._treeViewMMLibrary;
            }

            MMInstanceNode machineModuleNode = GetSelectedNode(treeView);

            if (null == machineModuleNode)
            {
                this._stCurrentInstanceName = String.Empty;
            }
            else
            {
                this._stCurrentInstanceName = machineModuleNode.Name;
            }

            this._tbRootName.Text = this._stCurrentInstanceName;

            this.ValidatingTextBoxName(this._tbName.Text);
        }

        /// <summary>
        /// Only the first selected node is read (MultiSelect is off). Returns null when nothing is
        /// selected or when the model node is not an MMInstanceNode.
        /// </summary>
        private MMInstanceNode GetSelectedNode(TreeTableView treeView)
        {
            MMInstanceNode machineModuleNode = null;
            if (treeView.SelectedNodes.Count > 0)
            {
                TreeTableViewNode treeTableViewNode = treeView.SelectedNodes[0];
                machineModuleNode = treeView.GetModelNode(treeTableViewNode) as MMInstanceNode;
            }
            return machineModuleNode;
        }

        #endregion
    }
}
