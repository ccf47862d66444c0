namespace AlleTro
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Forms;

    using PELTELOR.ElreVia.Controls.Controls;
    using PELTELOR.ElreVia.LibManObject;
    using PELTELOR.ElreVia.CFCObject;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.GVLObject;
    using PELTELOR.ElreVia.POUObject;
    using PELTELOR.ElreVia.TextDocument;
    using PELTELOR.ElreVia.Utilities;

public partial class InsertMachineModuleInstanceDialogue : Form
{
    MachineModuleInstancesModel _mmtModel; //Model of the existing POU list
    MachineModuleInstancesModel _mmiModel; // Model of the POU list, used for the visGen
    

    public InsertMachineModuleInstanceDialogue()
	{
		this.InitializeComponent();

        _mmtModel = new MachineModuleInstancesModel(true);
        _mmiModel = new MachineModuleInstancesModel(false);

        this._treeTableViewMMInstances.Model= _mmiModel;
        this._treeTableViewMMT.Model = _mmtModel;

        var mos = AlleTroHelper.GetApplication(AlleTroHelper.GetSelectedObject());
        this.InitializeMMT(mos, false);
        this.InitializeMMInstancesInGVL(mos, false);
	}

    /// <summary>
    /// Initialize the MMT model with the existing calls from the MMT CFC
    /// 
    /// </summary>
    /// <param name="mos"></param>
    /// <param name="bFound"></param>
    private void InitializeMMT(IMetaObjectStub mos, bool bFound)
    {
        if (mos == null)
        {
            throw new InvalidOperationException("No application found!");
        }

        // Find the POU object with the MMT
        var cfc = AlleTroHelper.GetMMTObject(AlleTroHelper.GetApplication(mos));
        if (cfc == null)
        {
            throw new TemplateObjectNotExistingException("POU 'MMT' not existing");
        }
        
        // traverse its children to find the MMT node
        var slaveObserver = new SlaveObserver(true);
        cfc.Accept(slaveObserver);

        _mmtModel.Initialize(slaveObserver);
    }

    protected override void OnAutoValidateChanged(EventArgs e)
    {
        base.OnAutoValidateChanged(e);
    }

    protected override void OnAutoSizeChanged(EventArgs e)
    {
        base.OnAutoSizeChanged(e);
    }

    protected override void OnHandleCreated(EventArgs e)
    {
        this._treeTableViewMMT.Columns[0].Width = this._treeTableViewMMT.Width / 3;
        this._treeTableViewMMT.Columns[1].Width = this._treeTableViewMMT.Width / 3;
        this._treeTableViewMMT.Columns[2].Width = this._treeTableViewMMT.Width / 4;
        this._treeTableViewMMInstances.Columns[0].Width = this._treeTableViewMMInstances.Width / 2;
        this._treeTableViewMMInstances.Columns[1].Width = this._treeTableViewMMInstances.Width / 2;
        base.OnHandleCreated(e);
    }

    /// <summary>
    /// Searches the application tree for the A55 variable list folder and initializes the
    /// instance model from the MachineModule declaration GVL inside it
    /// </summary>
    /// <param name="mos"></param>
    /// <param name="bFound"></param>
    private void InitializeMMInstancesInGVL(IMetaObjectStub mos, bool bFound)
    {
        if (mos == null)
        {
            throw new InvalidOperationException("No application found!");
        }
        ISVNode Node = AlleTroHelper.GetSVNode(mos.ObjectGuid, mos.ProjectHandle);
        if (Node.Children.Length > 0)
        {
            bool a55Folder = false;
            foreach (ISVNode child in Node.Children)
            {
               
                if (!bFound)
                {
                    a55Folder = (child.Name == RefactoringConstants.A55_VARLIST);
                    InitializeMMInstancesInGVL(child.GetMetaObjectStub(), a55Folder);
                    if (a55Folder)
                    {
                        break;
                    }
                }
                else
                {
                    if(typeof(IGVLObject).IsAssignableFrom(child.ObjectType) && (child.Name.ToUpper() == RefactoringConstants.VARLIST_MM_Dcl.ToUpper()))
                    {
                        var gvlObject = child.GetObjectToRead().Object as IGVLObject;
                        _mmiModel.Initialize(gvlObject, _mmtModel.Sentinel);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Moves the selected instance into the MMT model
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    void OnButtonInsertPouClick(object sender, EventArgs e)
    {
        try
        {
            InsertMMTNode();
        }
        catch (InvalidOperationException ex)
        {
            APEnvironment.Engine.MessageService.Error(ex.Message);
        }
    }

    /// <summary>
    /// Inserts the new node into the MMT model
    /// </summary>
    void InsertMMTNode()
    {
        // find out which instance node is selected.
        var node = GetSelectedNode(_treeTableViewMMInstances) as MachineModuleInstanceTreeNode;
        if (node != null)
        {
            // COPY the selected node and pass it to the MMT model
            var slaveItem = new SlaveItem(node.Type, node.Name, String.Empty);
            _mmtModel.AddNode(slaveItem);
            node.Model = _mmtModel;
            // ... remove it from the instance model
            _mmiModel.Remove(node);
        }
        else
        {
            throw new InvalidOperationException(Properties.Resources.Error_NoPOUNodeSelected);
        }
    }

    /// <summary>
    /// Method to get the according TaskPRGTreeNode. Mind that it could be that the selected node is that one; 
    /// if a FBnode is selected, then the parent is the according one
    /// </summary>
    /// <remarks>Mind that nIdx is only needed for the undo Action.</remarks>
    TaskPRGTreeNode GetAccordingPRGObjectTreeNode(out int nIdx)
    {
        nIdx = -1;
        ITreeTableNode node = GetSelectedNode(_treeTableViewMMT);
        if (node is TaskPRGTreeNode)
        {
            return node as TaskPRGTreeNode;
        }
        if (node is FunctionBlockTreeNode)
        {
            FunctionBlockTreeNode fbtn = node as FunctionBlockTreeNode;
            TaskPRGTreeNode tn = fbtn.Parent as TaskPRGTreeNode;
            nIdx = tn.GetIndex(fbtn);
            return tn;
        }
        return null;
    }


    ITreeTableNode GetSelectedNode(TreeTableView treeView)
    {
        ITreeTableNode Tn = null;
        if (treeView.SelectedNodes.Count > 0)
        {
            TreeTableViewNode ViewNode = treeView.SelectedNodes[0];
            Tn = treeView.GetModelNode(ViewNode);
        }
        return Tn;
    }

    void OnTableViewPOUList_SelectionChanged(object sender, EventArgs e)
    {
        UpdateButtonState();
    }

    void UpdateButtonState()
    {
        var inode = GetSelectedNode(_treeTableViewMMInstances) as MachineModuleInstanceTreeNode;
        var mmtNode = GetSelectedNode(_treeTableViewMMT);

        _buttonRemove.Enabled = (mmtNode != null);
        _buttonPaste.Enabled = (inode != null );
    }

 
    void OnTableViewPRG_SelectionChanged(object sender, EventArgs e)
    {
        UpdateButtonState();
    }

    /// <summary>
    /// Remove the node from the MMT model
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    void OnButtonRemoveClick(object sender, EventArgs e)
    {
        try
        {
            RemoveMMT();
        }
        catch (MachineModuleTemplateNotFoundExceptions ex)
        {
            APEnvironment.Engine.MessageService.Error(Properties.Resources.Error_CouldNotMoveTaskEntry + " " + ex.Message);
        }
        catch (Exception)
        {
            APEnvironment.Engine.MessageService.Error(Properties.Resources.Error_CouldNotMoveTaskEntry);
        }
    }

    void RemoveMMT()
    {
        // find out which MMT node is selected
        var node = GetSelectedNode(_treeTableViewMMT) as MachineModuleInstanceTreeNode;
        if (node != null)
        {
            // Move the child to the instance list
            node.Model = _mmiModel;
            // ... and remove it from the MMT model
            _mmiModel.AddNode(node);
            _mmtModel.Remove(node);
        }
        else
        {
            throw new InvalidOperationException(Properties.Resources.Error_NoPOUNodeSelected);
        }

    }

    #region Private Static Methods

    /// <summary>
    /// Get the visu name
    /// </summary>
    /// <param name="stVisuBaseName"></param>
    /// <param name="application"></param>
    /// <returns></returns>
    internal static string GetVisuName(string stVisuBaseName, IMetaObjectStub application)
    {
        Guid[] guids = null;
        int applicationHandle = application.ProjectHandle;

        // in primary project?
        IProject project = APEnvironment.Engine.Projects.PrimaryProject;

        // local visu
        guids = AlleTroHelper.GetObjectManager2().GetAllObjects(applicationHandle, stVisuBaseName);
        if (guids.Length == 1)
        {
            return stVisuBaseName;
        }

        // in library?
        foreach (IProject projectItem in APEnvironment.Engine.Projects.Projects)
        {
            bool isLibrary = projectItem.Library;
            if(!isLibrary)
            {
                continue;
            }

            // Check if its from the template library
            if (!AlleTroHelper.IsMMTemplateObjectFromLib(projectItem.Handle))
            {
                // Not from the template library
                continue;
            }
            
            // look for the visu in the library
            guids = AlleTroHelper.GetObjectManager2().GetAllObjects(projectItem.Handle, stVisuBaseName);
            if (guids.Length == 1)
            {
                IMetaObjectStub job = AlleTroHelper.GetObjectManager2().GetMetaObjectStub(projectItem.Handle, guids[0]);

                // if the visu has been found determine the path of namespaces in the primary project
                stVisuBaseName = GetNamespaceFromProjectRecursive(project, application.ObjectGuid, projectItem) + "." + stVisuBaseName;
                break;
            }
        }

        return stVisuBaseName;
    }

    /// <summary>
    /// Get the project ID from the library manager item
    /// </summary>
    /// <param name="lmi">Library manager item</param>
    /// <returns>Project ID</returns>
    static string GetProjectIdFromLibManItem(ILibManItem lmi)
    {
        IPlaceholderLibManItem placeholderItem = lmi as IPlaceholderLibManItem;
        IManagedLibManItem managedItem = lmi as IManagedLibManItem;
        if (placeholderItem != null && placeholderItem.EffectiveResolution != null)
        {
            return placeholderItem.EffectiveResolution.DisplayName;
        }

        if (managedItem != null && managedItem.ManagedLibrary != null)
        {
            return managedItem.ManagedLibrary.DisplayName;
        }

        return lmi.Name;
    }
    #endregion

    #region Methods to check if the POU with the same variable name is already there
    /// <summary>
    /// Delete those elements from the CFC, which are no longer there. 
    /// </summary>
    /// <param name="mmtModel">Model with all nodes that are left</param>
    /// <param name="cfcImpl">CFC to be purged</param>
    private void DeleteNoLongerExistingElements(MachineModuleInstancesModel mmtModel, ICFCImplementationObject cfcImpl)
    {
        if (_mmtModel == null)
        {
            throw new ArgumentNullException("mmtModel == null");
        }
        if (cfcImpl == null)
        {
            throw new ArgumentNullException("cfcImpl == null");
        }

        // Find all elements, that are no longer there
        ICFCItem[] toDelete = new ICFCItem[cfcImpl.Items.Count];
        cfcImpl.Items.CopyTo(toDelete, 0);

        int i = 0;
        foreach (ICFCItem item in cfcImpl.Items)
        {
            if (item is ICFCElement)
            {
                ICFCElement element = item as ICFCElement;
                if (element.KindOfCall == KindOfCall.POUorActionCall)
                {
                    int len = _mmtModel.Sentinel.ChildCount;
                    for (int j = 0; j < len; j++)
                    {
                        MachineModuleInstanceTreeNode node = mmtModel.Sentinel.GetChild(j) as MachineModuleInstanceTreeNode;

                        if (element.KindOfCall == KindOfCall.POUorActionCall)
                        {
                            int nTexts = element.Texts.Count;

                            ICFCText nameText = element.Texts[nTexts - 1] as ICFCText;
                            ICFCText typeText = element.Texts[nTexts - 2] as ICFCText;

                            if (nameText.Text == node.Name && typeText.Text == node.Type)
                            {
                                // found -> don't delete
                                toDelete[i] = null;
                            }
                        }
                    }
                }
            }
            i++;
        }

        // Delete the par elements and the functionblocks that are no longer there
        foreach (ICFCItem item in toDelete)
        {
            if (item != null && item is ICFCElement)
            {
                ICFCElement element = item as ICFCElement;
                if (element.KindOfCall == KindOfCall.POUorActionCall)
                {
                    // Delete connections related with element and remove element.
                    AlleTroHelper.DeleteAllConnections(element, cfcImpl);
                    cfcImpl.Items.Remove(element);
                }
            }
        }
    }

    /// <summary>
    /// Get all associated Connections from the element
    /// </summary>
    /// <param name="implObj">Implementationobject</param>
    /// <param name="element">Cfc element to be checked</param>
    /// <returns>List of the still associated connections</returns>
    internal static IList<ICFCConnection> GetAssociatedConnections(ICFCImplementationObject implObj, ICFCElement element)
    {
        if (implObj == null)
        {
            throw new ArgumentNullException("implObj");
        }
        if (element == null)
        {
            throw new ArgumentNullException("element");
        }
        LList<ICFCConnection> associatedConnectionList = new LList<ICFCConnection>();
        var connections = implObj.Items.OfType<ICFCConnection>().ToArray();

        foreach (ICFCConnection conn in implObj.Items.OfType<ICFCConnection>())
        {
            ICFCConnection con = conn as ICFCConnection;
            // Only possible candidates are accepted
            if (con != null)
            {
                if (con.SourcePin != null && con.SourcePin.OwningList == element.Outputs ||
                    con.SourcePin != null && con.SourcePin.OwningList == element.Inputs ||
                    con.DestinationPin != null && con.DestinationPin.OwningList == element.Outputs ||
                    con.DestinationPin != null && con.DestinationPin.OwningList == element.Inputs)
                {
                    associatedConnectionList.Add(con);
                }
            }
        }
        return associatedConnectionList;
    }

    /// <summary>
    /// Get the existing element from the CFC
    /// </summary>
    /// <param name="orgName">Name</param>
    /// <param name="type">Type</param>
    /// <param name="implObject">CFC</param>
    /// <returns>Found CFC Element or null, if element wasn't found.</returns>
    ICFCElement GetExistingCFCElemet(string orgName, string type, ICFCImplementationObject implObject)
    {
        if (String.IsNullOrEmpty(orgName))
        {
            throw new ArgumentNullException("orgName == null");
        }
        if (String.IsNullOrEmpty(type))
        {
            throw new ArgumentNullException("type == null");
        }
        if (implObject == null)
        {
            throw new ArgumentNullException("implObject == null");
        }

        foreach (ICFCItem item in implObject.Items)
        {
            if (item is ICFCElement)
            {
                ICFCElement element = item as ICFCElement;
                if (element.KindOfCall == KindOfCall.POUorActionCall)
                {
                    int nTexts = element.Texts.Count;

                    ICFCText nameText = element.Texts[nTexts - 1] as ICFCText;
                    ICFCText typeText = element.Texts[nTexts - 2] as ICFCText;

                    if (nameText.Text == orgName && typeText.Text == type)
                    {
                        return element;
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Checks if the element name is already used
    /// </summary>
    /// <param name="orgName">name</param>
    /// <param name="type">type</param>
    /// <param name="implObject">Task list</param>
    /// <param name="nYPosition">Vertical Position</param>
    /// <returns>True if the CFC element was found, otherwise false</returns>
    private bool CFCBoxAlreadyExists(string orgName, string type, ICFCImplementationObject implObject, out int nYPosition)
    {
        if (String.IsNullOrEmpty(orgName))
        {
            throw new ArgumentNullException("orgName == null");
        }
        if (String.IsNullOrEmpty(type))
        {
            throw new ArgumentNullException("type == null");
        }
        if (implObject == null)
        {
            throw new ArgumentNullException("implObject == null");
        }

        foreach (ICFCItem item in implObject.Items)
        {
            if (item is ICFCElement)
            {
                ICFCElement element = item as ICFCElement;
                if (element.KindOfCall == KindOfCall.POUorActionCall)
                {
                    int nTexts = element.Texts.Count;

                    ICFCText nameText = element.Texts[nTexts - 1] as ICFCText;
                    ICFCText typeText = element.Texts[nTexts - 2] as ICFCText;

                    if (nameText.Text == orgName && typeText.Text == type)
                    {
                        nYPosition = element.Bounds.Y;
                        return true;
                    }
                }
            }
        }

        nYPosition = 0;
        return false;
    }
    #endregion

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        this.components = new Container();
        ComponentResourceManager resources = new ComponentResourceManager(typeof(InsertMachineModuleInstanceDialogue));
        this._descriptionLabel = new Label();
        this._divider = new Label();
        this._groupBoxMMInstances = new GroupBox();
        this._treeTableViewMMInstances = new TreeTableView();
        this._groupBoxMMT = new GroupBox();
        this._treeTableViewMMT = new TreeTableView();
        this._buttonPaste = new Button();
        this._buttonRemove = new Button();
        this._buttonOK = new Button();
        this._buttonCancel = new Button();
        Panel panel1 = new Panel();
        panel1.SuspendLayout();
        this._groupBoxMMInstances.SuspendLayout();
        this._groupBoxMMT.SuspendLayout();
        this.SuspendLayout();
        // 
        // panel1
        // 
        resources.ApplyResources(panel1, "panel1");
        panel1.BackColor = System.Drawing.Color.White;
        panel1.Controls.Add(this._descriptionLabel);
        panel1.Controls.Add(this._divider);
        panel1.Name = "panel1";
        // 
        // _descriptionLabel
        // 
        this._descriptionLabel.BackColor = System.Drawing.Color.White;
        resources.ApplyResources(this._descriptionLabel, "_descriptionLabel");
        this._descriptionLabel.Name = "_descriptionLabel";
        // 
        // _divider
        // 
        this._divider.BorderStyle = BorderStyle.Fixed3D;
        resources.ApplyResources(this._divider, "_divider");
        this._divider.Name = "_divider";
        // 
        // _groupBoxMMInstances
        // 
        this._groupBoxMMInstances.Controls.Add(this._treeTableViewMMInstances);
        resources.ApplyResources(this._groupBoxMMInstances, "_groupBoxMMInstances");
        this._groupBoxMMInstances.Name = "_groupBoxMMInstances";
        this._groupBoxMMInstances.TabStop = false;
        // 
        // _treeTableViewMMInstances
        // 
        this._treeTableViewMMInstances.AllowColumnReorder = false;
        this._treeTableViewMMInstances.AutoRestoreSelection = false;
        this._treeTableViewMMInstances.BackColor = System.Drawing.SystemColors.Window;
        this._treeTableViewMMInstances.BorderStyle = BorderStyle.Fixed3D;
        resources.ApplyResources(this._treeTableViewMMInstances, "_treeTableViewMMInstances");
        this._treeTableViewMMInstances.DoNotShrinkColumnsAutomatically = false;
        this._treeTableViewMMInstances.ForceFocusOnClick = false;
        this._treeTableViewMMInstances.GridLines = false;
        this._treeTableViewMMInstances.HeaderStyle = ColumnHeaderStyle.Clickable;
        this._treeTableViewMMInstances.ImmediateEdit = false;
        this._treeTableViewMMInstances.Indent = 20;
        this._treeTableViewMMInstances.KeepColumnWidthsAdjusted = false;
        this._treeTableViewMMInstances.Model = null;
        this._treeTableViewMMInstances.MultiSelect = false;
        this._treeTableViewMMInstances.Name = "_treeTableViewMMInstances";
        this._treeTableViewMMInstances.NoSearchStrings = false;
        this._treeTableViewMMInstances.OnlyWhenFocused = false;
        this._treeTableViewMMInstances.OpenEditOnDblClk = false;
        this._treeTableViewMMInstances.ReadOnly = false;
        this._treeTableViewMMInstances.Scrollable = true;
        this._treeTableViewMMInstances.ShowLines = true;
        this._treeTableViewMMInstances.ShowPlusMinus = false;
        this._treeTableViewMMInstances.ShowRootLines = false;
        this._treeTableViewMMInstances.ToggleOnDblClk = false;
        this._treeTableViewMMInstances.SelectionChanged += new EventHandler(this.OnTableViewPOUList_SelectionChanged);
        // 
        // _groupBoxMMT
        // 
        this._groupBoxMMT.Controls.Add(this._treeTableViewMMT);
        resources.ApplyResources(this._groupBoxMMT, "_groupBoxMMT");
        this._groupBoxMMT.Name = "_groupBoxMMT";
        this._groupBoxMMT.TabStop = false;
        // 
        // _treeTableViewMMT
        // 
        this._treeTableViewMMT.AllowColumnReorder = false;
        this._treeTableViewMMT.AutoRestoreSelection = false;
        this._treeTableViewMMT.BackColor = System.Drawing.SystemColors.Window;
        this._treeTableViewMMT.BorderStyle = BorderStyle.Fixed3D;
        resources.ApplyResources(this._treeTableViewMMT, "_treeTableViewMMT");
        this._treeTableViewMMT.DoNotShrinkColumnsAutomatically = false;
        this._treeTableViewMMT.ForceFocusOnClick = false;
        this._treeTableViewMMT.GridLines = false;
        this._treeTableViewMMT.HeaderStyle = ColumnHeaderStyle.Clickable;
        this._treeTableViewMMT.ImmediateEdit = false;
        this._treeTableViewMMT.Indent = 20;
        this._treeTableViewMMT.KeepColumnWidthsAdjusted = false;
        this._treeTableViewMMT.Model = null;
        this._treeTableViewMMT.MultiSelect = false;
        this._treeTableViewMMT.Name = "_treeTableViewMMT";
        this._treeTableViewMMT.NoSearchStrings = false;
        this._treeTableViewMMT.OnlyWhenFocused = false;
        this._treeTableViewMMT.OpenEditOnDblClk = false;
        this._treeTableViewMMT.ReadOnly = false;
        this._treeTableViewMMT.Scrollable = true;
        this._treeTableViewMMT.ShowLines = true;
        this._treeTableViewMMT.ShowPlusMinus = false;
        this._treeTableViewMMT.ShowRootLines = false;
        this._treeTableViewMMT.ToggleOnDblClk = false;
        this._treeTableViewMMT.SelectionChanged += new EventHandler(this.OnTableViewPRG_SelectionChanged);
        // 
        // _buttonPaste
        // 
        resources.ApplyResources(this._buttonPaste, "_buttonPaste");
        this._buttonPaste.Name = "_buttonPaste";
        this._buttonPaste.UseVisualStyleBackColor = true;
        this._buttonPaste.Click += new EventHandler(this.OnButtonInsertPouClick);
        // 
        // _buttonRemove
        // 
        resources.ApplyResources(this._buttonRemove, "_buttonRemove");
        this._buttonRemove.Name = "_buttonRemove";
        this._buttonRemove.UseVisualStyleBackColor = true;
        this._buttonRemove.Click += new EventHandler(this.OnButtonRemoveClick);
        // 
        // _buttonOK
        // 
        this._buttonOK.DialogResult = DialogResult.OK;
        resources.ApplyResources(this._buttonOK, "_buttonOK");
        this._buttonOK.Name = "_buttonOK";
        this._buttonOK.UseVisualStyleBackColor = true;
        // 
        // _buttonCancel
        // 
        this._buttonCancel.DialogResult = DialogResult.Cancel;
        resources.ApplyResources(this._buttonCancel, "_buttonCancel");
        this._buttonCancel.Name = "_buttonCancel";
        this._buttonCancel.UseVisualStyleBackColor = true;
        // 
        // InsertMachineModuleInstanceDialogue
        // 
        resources.ApplyResources(this, "$this");
        this.AutoScaleMode = AutoScaleMode.Font;
        this.Controls.Add(panel1);
        this.Controls.Add(this._buttonCancel);
        this.Controls.Add(this._buttonOK);
        this.Controls.Add(this._buttonRemove);
        this.Controls.Add(this._buttonPaste);
        this.Controls.Add(this._groupBoxMMT);
        this.Controls.Add(this._groupBoxMMInstances);
        this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "InsertMachineModuleInstanceDialogue";
        panel1.ResumeLayout(false);
        this._groupBoxMMInstances.ResumeLayout(false);
        this._groupBoxMMT.ResumeLayout(false);
        this.ResumeLayout(false);
    }

    private TreeTableView _treeTableViewMMInstances;
    private TreeTableView _treeTableViewMMT;
    private IContainer components;
    private GroupBox _groupBoxMMInstances;
    private GroupBox _groupBoxMMT;
    private Button _buttonPaste;
    private Button _buttonRemove;
    private Button _buttonOK;
    private Button _buttonCancel;
    private Label _descriptionLabel;
    private Label _divider;
}
}
