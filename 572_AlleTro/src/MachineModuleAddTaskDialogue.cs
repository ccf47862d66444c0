/*
 * Presents a dialog for assigning machine-module function blocks to programs. The left tree lists
 * blocks from the application and its libraries that have at least one instance. The right tree
 * lists network-based programs found beneath the A11_MODULE_APP_CALLS node of the selected
 * object's application. Insert moves the selected block from the left model into the chosen
 * program, and Remove returns it to its machine-module instance and takes it out of every program.
 * Both models are built in the constructor and edited only through wrapper objects. UpdateTasks
 * then writes each program wrapper's state back to its program object.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;


namespace AlleTro
{
    /// <summary>
    /// Dialogue for adding functionblocks as (best practice) program call
    /// </summary>
    public class MachineModuleAddTaskDialogue : System.Windows.Forms.Form
    {
        /// <summary>
        /// Backing models for the two tree views; the insert, remove and update handlers edit these
        /// models and never the views directly.
        /// </summary>
        private POUModel _pouModel = null;
        private TaskPRGModel _prgModel = null;

        #region Constructor/Destructor

        public MachineModuleAddTaskDialogue()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // Set the models
            _pouModel = new POUModel();
            _prgModel = new TaskPRGModel();
            _treeTableViewPOUList.Model = _pouModel;
            _treeTableViewPRG.Model     = _prgModel;

            // The application may be null, for example when nothing is selected;
            // InitializeTaskList then throws InvalidOperationException, so the dialog cannot be
            // constructed.
            IMetaObjectStub mos = AlleTroHelper.GetApplication(AlleTroHelper.GetSelectedObject());

            
            // Passing false starts a search that has not yet reached the A11_MODULE_APP_CALLS
            // node.
            InitializeTaskList(mos, false);
            InitializePouList( mos);
        }


        //---------------------------------------
        private void InitializePouList(IMetaObjectStub mosApplicaton)
        {
            List<IMetaObjectStub> machineModulList = new List<IMetaObjectStub>();
            

            // Get all MM from app and appends to machineModulList
            AlleTroHelper.GetAllMachineModulesFromApp(mosApplicaton, false, ref machineModulList);


            // Get all MM from lib and appends to machineModulList
            AlleTroHelper.GetAllMachineModulesFromLibs(ref machineModulList);


            // Machine modules with an InstanceCount of zero are skipped, so only blocks that can
            // actually be placed appear in the left tree.
            foreach (IMetaObjectStub mMobject in machineModulList)
            {
                MMObjectWrapper mmWrapper = new MMObjectWrapper(mMobject);

                // First set POU models
                if (mmWrapper.InstanceCount > 0)
                {
                    _pouModel.AddNode(mmWrapper);
                }
            }
        }


        protected override void OnHandleCreated(EventArgs e)
        {
            // Each view has one visible column, so it is stretched to the full control width once
            // the handle exists, before base raises HandleCreated.
            _treeTableViewPRG.Columns[0].Width     = _treeTableViewPRG.Width;
            _treeTableViewPOUList.Columns[0].Width = _treeTableViewPOUList.Width;
            base.OnHandleCreated(e);
        }


        //---------------------------------------
        private void InitializeTaskList(IMetaObjectStub mos, bool bFound)
        {
            if (mos == null)
                throw new InvalidOperationException("No application found!");

            ISVNode node = AlleTroHelper.GetSVNode(mos.ObjectGuid, mos.ProjectHandle);

            // Leaf nodes end the recursion.
            if (node.Children.Length == 0)
                return;

            //SVNode PLC_Refactoring
            // --> SVNode A11_MODULE_APP_CALLS
            //     --> PRG_Cyclic
            //         --> fbDrivecontrol : M_DriveControl_TYP
            //         --> fbMotionControl :  M_MotionControl_TYP
            //         --> fbExample : M_TemplateNameExample_TYP

            foreach (ISVNode tmpNode in node.Children)
            {
                // Until the calls node is found, the search descends depth first into every child.
                // When a child's name matches, the recursive call with true lists that child's
                // programs and the loop stops. bFound is a value parameter, so a match found
                // deeper does not stop the scan of siblings at this level. Example:
                // PLC_Refactoring, child A11_MODULE_APP_CALLS matches; the nested call sees
                // PRG_Cyclic as an IPOUObject and adds it.
                if (bFound == false)
                {
                    bFound = (tmpNode.Name == RefactoringConstants.A11_MODULE_APP_CALLS);

                    InitializeTaskList(tmpNode.GetMetaObjectStub(), bFound);
                    if (bFound == true)
                    {
                        break;
                    }

                }
                else if (typeof(IPOUObject).IsAssignableFrom(tmpNode.ObjectType))
                {
                    // This branch runs only inside the calls node, where POU children are the
                    // candidate programs.
                    IPOUObject iPou = tmpNode.GetObjectToRead().Object as IPOUObject;
                    // Only network-based programs can take the calls; other programs are not listed.
                    if (!(iPou.Implementation is PELTELOR.ElreVia.NWLObject.INWLImplementationObject))
                        continue;
                    // Resolves the application that owns this program, so the wrapper can refer
                    // back to it.
                    IMetaObjectStub mosTask = AlleTroHelper.GetApplication(tmpNode.GetMetaObjectStub());

                    
                    // Create Wrapper class
                    TaskObjectWrapper prgObject = new TaskObjectWrapper(iPou, mosTask);

                    // Add POU to PRG_Model
                    _prgModel.AddNode(prgObject);

                }
            }
            return;
        }


        private void OnButtonInsertPouClick(object sender, System.EventArgs e)
        {
            // Only InvalidOperationException is reported to the user; any other exception from the
            // insert propagates.
            try
            {
                InsertPOUNode();
            }
            catch (InvalidOperationException ex)
            {
                APEnvironment.Engine.MessageService.Error(ex.Message);
            }
        }

        /// <summary>
        /// Inserts a functionblock into the selected pou table
        /// </summary>
        private void InsertPOUNode()
        {
            POUTreeNode pouTreeNode = this.GetSelectedNode(_treeTableViewPOUList) as POUTreeNode;
            if (pouTreeNode != null)
            {
                int nIdx;
                // nIdx is -1 when the program node itself is selected, or the position of the
                // selected function block otherwise. The wrapper receives it as the insert
                // position.
                TaskPRGTreeNode prgObject = GetAccordingPRGObjectTreeNode(out nIdx);
                prgObject.PRGWrapper.AddFunctionBlock(pouTreeNode.PouObjectWrapper, nIdx);

                // The block is moved, not copied: removing it from the left list stops it from
                // being inserted a second time until Remove returns it.
                _pouModel.RemoveNode(pouTreeNode);
            }
            else
            {
                // Raised when no function block is selected; OnButtonInsertPouClick turns it into
                // an error message.
                throw new InvalidOperationException(Properties.Resources.Error_NoPOUNodeSelected);
            }
        }


        /// <summary>
        /// Returns the currently selected TaskPRGObject
        /// (Either the currently selected TaskPRGObject in the list control or the 
        /// one that owns the seleceted FunctionBlock entry)
        /// </summary>
        /// <returns>The TaskPRGObject</returns>
        private TaskPRGTreeNode GetAccordingPRGObjectTreeNode(out int nIdx)
        {
            // Stays -1 unless a function block entry is selected, and null is returned when the
            // task view has no selection.
            nIdx = -1;
            ITreeTableNode child = this.GetSelectedNode(_treeTableViewPRG);
            if (child is TaskPRGTreeNode)
            {
                // The selected Node is the TaskPRGTreeNode
                return (TaskPRGTreeNode)child;
            }
            else if (child is FunctionBlockTreeNode)
            {
                // A child of a TaskPRGTreeNode is selected
                FunctionBlockTreeNode fbNode = child as FunctionBlockTreeNode;
                TaskPRGTreeNode prg = fbNode.Parent as TaskPRGTreeNode;
                // Position of the selected block among its program's children, used as the insert
                // position.
                nIdx = prg.GetIndex(fbNode);
                return prg;
            }
            return null;
        }

        //There is no generic way of getting the selected node inside a TreeTableView control.
        //But since we enable just one mode of the selction modes the following will work:
        private ITreeTableNode GetSelectedNode(TreeTableView treeView)
        {
            ITreeTableNode selectedNode = null;
            // MultiSelect is false on both views, so at most one node is selected and the first
            // entry is that node; null means no selection.
            if (treeView.SelectedNodes.Count > 0)
            {
                TreeTableViewNode n = treeView.SelectedNodes[0];
                selectedNode = treeView.GetModelNode(n);
            }
            return selectedNode;
        }

        private void OnTableViewPOUList_SelectionChanged(object sender, System.EventArgs e)
        {
            UpdateButtonState();
        }

        //Here we control the state of the buttons depending from their context
        private void UpdateButtonState()
        {
            POUTreeNode pouTreeNode = GetSelectedNode(_treeTableViewPOUList) as POUTreeNode;
            ITreeTableNode node     = this.GetSelectedNode(this._treeTableViewPRG);

            // Remove button is only available when a function block entry is selected
            _buttonRemove.Enabled = (node != null) && (node is FunctionBlockTreeNode);

            // Add Button is only available when a Pou and a task entry are selected
            _buttonPaste.Enabled = ((pouTreeNode != null) && (node != null));
        }

        private void OnTableViewPRG_SelectionChanged(object sender, System.EventArgs e)
        {
            UpdateButtonState();
        }


        private void OnButtonRemoveClick(object sender, System.EventArgs e)
        {
            try
            {
                RemoveFunctionblock();
            }
            catch (MachineModuleTemplateNotFoundExceptions msg)
            {
                // A missing template is reported together with its name; any other failure gets
                // only the generic message.
                APEnvironment.Engine.MessageService.Error(Properties.Resources.Error_CouldNotMoveTaskEntry + " " + msg.Message);
            }
            catch (Exception)
            {
                APEnvironment.Engine.MessageService.Error(Properties.Resources.Error_CouldNotMoveTaskEntry);
            }
        }


        private void RemoveFunctionblock()
        {
            FunctionBlockTreeNode node = GetSelectedNode(_treeTableViewPRG) as FunctionBlockTreeNode;
            if (node != null)
            {
                
                // PoutName and pouInstance name
                string templateName         = AlleTroHelper.GetMachineModuleName(node.InstanceName);
                string masterInstanceName   = AlleTroHelper.GetMachineModuleInstanceName(node.InstanceName);
                string fbName               = AlleTroHelper.GetFBNameFromInstanceName(node.InstanceName);

                // Is add Pou to different POU_List possible
                MM_InstanceTreeNode instance = _pouModel.GetInstanceName(templateName, masterInstanceName);
                // Null means the left model has no instance for this template and master pair. The
                // exception is thrown before any state changes, so the block stays in its
                // programs.
                if (instance == null)
                {
                    throw new MachineModuleTemplateNotFoundExceptions(String.Format(Properties.Resources.Error_MachineModulTemplateNotFound, templateName));
                }

                // The block is handed back to its machine-module instance first, so it can be
                // inserted again.
                instance.Instance.AddPouObjectWrapper(node.FunctionBlockWrapper);

                
                // Remove FB frm all tasks
                int nCount = _prgModel.Sentinel.ChildCount;
                for (int i = 0; i < nCount; i++)
                {
                    TaskPRGTreeNode taskPRGObject = _prgModel.Sentinel.GetChild(i) as TaskPRGTreeNode;

                    if (taskPRGObject.PRGWrapper.Contains(node.FunctionBlockWrapper))
                        taskPRGObject.PRGWrapper.Remove(node.FunctionBlockWrapper);
                }
            }
        }

        internal void UpdateTasks()
        {
            // Walks every program node under the model's sentinel root and lets its wrapper apply
            // the block assignments made in this dialog to the program object.
            int nCount = _prgModel.Sentinel.ChildCount;
            for (int i = 0; i < nCount; i++)
            {
                TaskPRGTreeNode taskPRGObject = _prgModel.Sentinel.GetChild(i) as TaskPRGTreeNode;
                taskPRGObject.PRGWrapper.UpdatePRGObject();
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Designer components are released only on explicit disposal, not during finalization.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MachineModuleAddTaskDialogue));
            System.Windows.Forms.Panel panel1;
            this._descriptionLabel = new System.Windows.Forms.Label();
            this._divider = new System.Windows.Forms.Label();
            this._groupBoxPOU = new System.Windows.Forms.GroupBox();
            this._treeTableViewPOUList = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._groupBoxTasks = new System.Windows.Forms.GroupBox();
            this._treeTableViewPRG = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._buttonPaste = new System.Windows.Forms.Button();
            this._buttonRemove = new System.Windows.Forms.Button();
            this._buttonOK = new System.Windows.Forms.Button();
            this._buttonCancel = new System.Windows.Forms.Button();
            panel1 = new System.Windows.Forms.Panel();
            panel1.SuspendLayout();
            this._groupBoxPOU.SuspendLayout();
            this._groupBoxTasks.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            panel1.BackColor = System.Drawing.Color.White;
            panel1.Controls.Add(this._descriptionLabel);
            panel1.Controls.Add(this._divider);
            resources.ApplyResources(panel1, "panel1");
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
            this._divider.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this._divider, "_divider");
            this._divider.Name = "_divider";
            // 
            // _groupBoxPOU
            // 
            this._groupBoxPOU.Controls.Add(this._treeTableViewPOUList);
            resources.ApplyResources(this._groupBoxPOU, "_groupBoxPOU");
            this._groupBoxPOU.Name = "_groupBoxPOU";
            this._groupBoxPOU.TabStop = false;
            // 
            // _treeTableViewPOUList
            // 
            this._treeTableViewPOUList.AllowColumnReorder = false;
            this._treeTableViewPOUList.AutoRestoreSelection = false;
            this._treeTableViewPOUList.BackColor = System.Drawing.SystemColors.Window;
            this._treeTableViewPOUList.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this._treeTableViewPOUList, "_treeTableViewPOUList");
            this._treeTableViewPOUList.DoNotShrinkColumnsAutomatically = false;
            this._treeTableViewPOUList.ForceFocusOnClick = false;
            this._treeTableViewPOUList.GridLines = false;
            this._treeTableViewPOUList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
            this._treeTableViewPOUList.ImmediateEdit = false;
            this._treeTableViewPOUList.Indent = 20;
            this._treeTableViewPOUList.KeepColumnWidthsAdjusted = false;
            this._treeTableViewPOUList.Model = null;
            this._treeTableViewPOUList.MultiSelect = false;
            this._treeTableViewPOUList.Name = "_treeTableViewPOUList";
            this._treeTableViewPOUList.NoSearchStrings = false;
            this._treeTableViewPOUList.OnlyWhenFocused = false;
            this._treeTableViewPOUList.OpenEditOnDblClk = false;
            this._treeTableViewPOUList.ReadOnly = false;
            this._treeTableViewPOUList.Scrollable = true;
            this._treeTableViewPOUList.ShowLines = true;
            this._treeTableViewPOUList.ShowPlusMinus = true;
            this._treeTableViewPOUList.ShowRootLines = true;
            this._treeTableViewPOUList.ToggleOnDblClk = false;
            this._treeTableViewPOUList.SelectionChanged += new System.EventHandler(this.OnTableViewPOUList_SelectionChanged);
            // 
            // _groupBoxTasks
            // 
            this._groupBoxTasks.Controls.Add(this._treeTableViewPRG);
            resources.ApplyResources(this._groupBoxTasks, "_groupBoxTasks");
            this._groupBoxTasks.Name = "_groupBoxTasks";
            this._groupBoxTasks.TabStop = false;
            // 
            // _treeTableViewPRG
            // 
            this._treeTableViewPRG.AllowColumnReorder = false;
            this._treeTableViewPRG.AutoRestoreSelection = false;
            this._treeTableViewPRG.BackColor = System.Drawing.SystemColors.Window;
            this._treeTableViewPRG.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this._treeTableViewPRG, "_treeTableViewPRG");
            this._treeTableViewPRG.DoNotShrinkColumnsAutomatically = false;
            this._treeTableViewPRG.ForceFocusOnClick = false;
            this._treeTableViewPRG.GridLines = false;
            this._treeTableViewPRG.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
            this._treeTableViewPRG.ImmediateEdit = false;
            this._treeTableViewPRG.Indent = 20;
            this._treeTableViewPRG.KeepColumnWidthsAdjusted = false;
            this._treeTableViewPRG.Model = null;
            this._treeTableViewPRG.MultiSelect = false;
            this._treeTableViewPRG.Name = "_treeTableViewPRG";
            this._treeTableViewPRG.NoSearchStrings = false;
            this._treeTableViewPRG.OnlyWhenFocused = false;
            this._treeTableViewPRG.OpenEditOnDblClk = false;
            this._treeTableViewPRG.ReadOnly = false;
            this._treeTableViewPRG.Scrollable = true;
            this._treeTableViewPRG.ShowLines = true;
            this._treeTableViewPRG.ShowPlusMinus = true;
            this._treeTableViewPRG.ShowRootLines = true;
            this._treeTableViewPRG.ToggleOnDblClk = false;
            this._treeTableViewPRG.SelectionChanged += new System.EventHandler(this.OnTableViewPRG_SelectionChanged);
            // 
            // _buttonPaste
            // 
            resources.ApplyResources(this._buttonPaste, "_buttonPaste");
            this._buttonPaste.Name = "_buttonPaste";
            this._buttonPaste.UseVisualStyleBackColor = true;
            this._buttonPaste.Click += new System.EventHandler(this.OnButtonInsertPouClick);
            // 
            // _buttonRemove
            // 
            resources.ApplyResources(this._buttonRemove, "_buttonRemove");
            this._buttonRemove.Name = "_buttonRemove";
            this._buttonRemove.UseVisualStyleBackColor = true;
            this._buttonRemove.Click += new System.EventHandler(this.OnButtonRemoveClick);
            // 
            // _buttonOK
            // 
            this._buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this._buttonOK, "_buttonOK");
            this._buttonOK.Name = "_buttonOK";
            this._buttonOK.UseVisualStyleBackColor = true;
            // 
            // _buttonCancel
            // 
            this._buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this._buttonCancel, "_buttonCancel");
            this._buttonCancel.Name = "_buttonCancel";
            this._buttonCancel.UseVisualStyleBackColor = true;
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(panel1);
            this.Controls.Add(this._buttonCancel);
            this.Controls.Add(this._buttonOK);
            this.Controls.Add(this._buttonRemove);
            this.Controls.Add(this._buttonPaste);
            this.Controls.Add(this._groupBoxTasks);
            this.Controls.Add(this._groupBoxPOU);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MachineModuleAddTaskDialogue";
            panel1.ResumeLayout(false);
            this._groupBoxPOU.ResumeLayout(false);
            this._groupBoxTasks.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
        
        /// <summary>
        /// Designer-created controls; _buttonOK and _buttonCancel close the dialog through their
        /// DialogResult values.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private GroupBox _groupBoxPOU;
        private TreeTableView _treeTableViewPOUList;
        private GroupBox _groupBoxTasks;
        private TreeTableView _treeTableViewPRG;
        private Button _buttonPaste;
        private Button _buttonRemove;
        private Button _buttonOK;
        private Button _buttonCancel;
        private Label _descriptionLabel;
        private Label _divider;
    }
}
