/*
 * Hosts the multicore settings editor: a table of multicore tasks and a tree that groups device
 * functions under the task each one runs in. It also offers a collapsible instruction text and
 * buttons that reset functions to the bus cycle task or reset online timing values. SetObject must
 * run before the window handle exists, because OnHandleCreated uses ObjectGuid to find the task
 * configuration and its application, builds the task model and the function tree, and wires all
 * event handlers. After that, project changes, model changes and the reset button rebuild the tree
 * while keeping top-level expansion. Login and logout toggle isOnline, which blocks drag moves,
 * offline rebuilds and the axis reset, and enables the timing reset.
 */
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.PropertyView.Controls;
using PELTELOR.ElreVia.PropertyView2;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.TaskConfig;
using Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.Multicore;
using Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.TargetSettings;

namespace Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.Multicore
{
    public class MulticoreSettingsObjectEditor : UserControl, IEditor, IEditorView, IView
    {
        /// <summary>
        /// Fixed view identifier returned by Caption and Description, so it must stay the same
        /// whatever the UI language.
        /// </summary>
        internal const string MULTICORE_SETTINGS_OBJ_EDITOR_NAME = "FAST_Multicore_Settings";

        /// <summary>
        /// Width given to the instruction panel whenever it is resized on collapse or expand.
        /// </summary>
        private const int USERCONTROL_WIDTH = 1030;
        /// <summary>
        /// Collapsed instruction panel height, which leaves room for the toggle button only.
        /// </summary>
        private const int INSTRUCTION_HEIGHT_WITHOUT_INSTRUCTIONS = 29;
        /// <summary>
        /// Expanded instruction panel height, which also shows the rich text box.
        /// </summary>
        private const int INSTRUCTION_HEIGHT_WITH_INSTRUCTIONS = 340;
        private const int INITIAL_INDENT = 15;
        private const int RIGHT_INDENT = 15;
        /// <summary>
        /// The four offsets below are the vertical gaps InstructionPanelResize uses to stack each
        /// heading and panel under the element above it.
        /// </summary>
        private const int SYNC_TASK_LABEL_TOP_OFFSET = 40;
        private const int SYNC_TASK_PANEL_OFFSET = 20;
        private const int FUNCTION_LABEL_TOP_OFFSET = 40;
        private const int FUNCTION_PANEL_TOP_OFFSET = 20;
        /// <summary>
        /// Divisor for the drag-over scroll zones: with 2, the lower half of the tree scrolls down
        /// and the upper half scrolls up.
        /// </summary>
        private const int SCROLL_DISTANCE = 2;

        /// <summary>
        /// Texts of the top-level tree nodes that were expanded before the last rebuild;
        /// SaveExpandedNodes fills it and ApplyExpandedNodes reads it.
        /// </summary>
        private List<string> expandedNodes = new List<string>();

        /// <summary>
        /// Table control created in the constructor; its model is attached and it is placed in
        /// taskPanel only when the handle is created.
        /// </summary>
        private TreeTableView taskOverview;
        private MulticoreTaskOverviewModel taskOverviewModel;
        /// <summary>
        /// Application that owns the task configuration, resolved by SetApplicationGuid; the tree,
        /// the drag-drop writes and both reset buttons rely on it.
        /// </summary>
        private Guid ApplicationGuid;
        /// <summary>
        /// Parent of the edited object, set only when that parent is a task configuration object;
        /// otherwise it keeps its earlier value.
        /// </summary>
        private Guid TaskConfigGuid;
        /// <summary>
        /// True while an application is logged in; it disables editing actions and enables the
        /// timing reset.
        /// </summary>
        private bool isOnline;
        /// <summary>
        /// Set only while functions are bulk-reset, so FillFunctionOverview returns at once instead
        /// of rebuilding in the middle of the change.
        /// </summary>
        private bool preventRedrawTable;
        /// <summary>
        /// Kept so the TransactionCompleted handler can be detached from the same instance when the
        /// handle is destroyed.
        /// </summary>
        private IProjectStructure9 projectStructure;

        /// <summary>
        /// The title of the editor tab (or similar)
        /// </summary>
        public string PageName
        {
            // Fixed tab title text; unlike the headings it is not taken from the resources.
            get { return "Multicore Settings Page Name"; }
        }

        /// <summary>
        /// An icon to display for the editor.
        /// </summary>
        public System.Drawing.Icon Icon
        {
            // Builds a new 16x16 icon from the resource on every access; SmallIcon and LargeIcon
            // both return this property.
            get { return new Icon(Resources.MulticoreSettings, new Size(16, 16)); }
        }

        /// <summary>
        /// The .Net control of the editor
        /// </summary>
        public Control Control
        {
            get { return this; }
        }

        /// <summary>
        /// The handle of the project containing the object
        /// </summary>
        /// <value><see cref="IProject.Handle"/></value>
        public int ProjectHandle { get; private set; }

        /// <summary>
        /// The unique identifier of the object
        /// </summary>
        /// <value><see cref="IObject.ObjectGuid"/></value>
        public Guid ObjectGuid { get; private set; }

        /// <summary>
        /// Returns the Editor
        /// </summary>
        public IEditor Editor
        {
            get { return this; }
        }

        /// <summary>
        /// Gets a array of all panes
        /// </summary>
        public Control[] Panes
        {
            // The editor has no extra panes; the whole UI lives in this control.
            get { return new Control[]{}; }
        }

        /// <summary>
        /// Gets the caption of the View.
        /// <para>
        /// This is a unique identifier of the view. It must never change that means it must be independent of the language.
        /// </para>
        /// </summary>
        public string Caption
        {
            get { return MULTICORE_SETTINGS_OBJ_EDITOR_NAME; }
        }

        /// <summary>
        /// Gets the description of the View.
        /// </summary>
        public string Description
        {
            get { return Caption; }
        }

        /// <summary>
        /// Gets the icon of the view.
        /// </summary>
        public System.Drawing.Icon SmallIcon
        {
            get { return Icon; }
        }

        /// <summary>
        /// Gets the large icon of the view.
        /// </summary>
        public System.Drawing.Icon LargeIcon
        {
            get { return Icon; }
        }

        /// <summary>
        /// Gets the initial docking position.
        /// </summary>
        public DockingPosition DefaultDockingPosition
        {
            get { return DockingPosition.Floating; }
        }

        /// <summary>
        /// Gets the allowed docking position(s).
        /// </summary>
        public DockingPosition PossibleDockingPositions
        {
            get { return DockingPosition.Floating | DockingPosition.Left | DockingPosition.Right | DockingPosition.Bottom; }
        }

        /// <summary>
        /// Builds the designer controls first, then replaces their placeholder texts, then creates
        /// the still unbound task table. No project data is read here; that waits for
        /// OnHandleCreated.
        /// </summary>
        public MulticoreSettingsObjectEditor()
        {
            InitializeComponent();
            ChangeControlSettings();
            AddMulticoreSettingsTable();
        }

        /// <summary>
        /// Applies localized texts and tooltips and sizes the scrolling outer panel to fill the
        /// control, so the stacked sections can scroll when the window is smaller than them.
        /// </summary>
        private void ChangeControlSettings()
        {
            Dock = DockStyle.Fill;
            Anchor = AnchorStyles.Top;

            functionResetButton.Text = Resources.MulticoreButtonResetAxis;
            toolTipResetAxis.SetToolTip(functionResetButton, Resources.MulticoreButtonResetAxisToolTip);

            onlineValueResetButton.Text = Resources.MulticoreButtonResetTime;
            toolTipResetTime.SetToolTip(onlineValueResetButton, Resources.MulticoreButtonResetTimeToolTip);

            functionHelpText.Text = Resources.FunctionTreeViewDescription;

            showInstructionTextButton.Text = "+ " + Resources.MulticoreManual;
            headingSyncTaskSettings.Text = Resources.MulticoreHeadingSyncTask;
            headingFunctions.Text = Resources.MulticoreHeadingMotion;

            instructionTextBox.Text = Resources.MulticoreInstructionText;
            // Formatting runs here once and again each time the instructions are shown, because
            // the box is hidden and its text may be reformatted.
            ChangeInstructionTextAppearance();

            if (fullWindowPanel != null)
            {
                fullWindowPanel.Location = Point.Empty;
                // Matches the outer panel to the current client area; the SizeChanged handler
                // repeats this on every resize.
                fullWindowPanel.Size = ClientSize;
                fullWindowPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                fullWindowPanel.AutoScroll = true;
            }
        }

        /// <summary>
        /// Formats the instruction text line by line by selecting each line's character range and
        /// setting font, indent and bullet on that selection. Lines at indexes 0, 4, 10 and 14
        /// become bold unbulleted headings, and every other non-empty line becomes an indented
        /// bullet. The indexes are fixed, so they must move if the line layout of the resource text
        /// changes.
        /// </summary>
        private void ChangeInstructionTextAppearance()
        {
            for (int i = 0; i < instructionTextBox.Lines.Length; i++)
            {
                int start = instructionTextBox.GetFirstCharIndexFromLine(i);
                // A negative start index means the line has no character position in the control,
                // so it is skipped.
                if (start < 0)
                    continue;
                int length = instructionTextBox.Lines[i].Length;
                // Selecting exactly the line's characters limits the formatting below to that
                // line.
                instructionTextBox.Select(start, length);

                //make headlines bold and without indents
                if (i == 0 || i == 4 || i == 10 || i == 14)
                {
                    instructionTextBox.SelectionFont = new Font(instructionTextBox.Font, FontStyle.Bold);
                    instructionTextBox.SelectionIndent = 15;
                    instructionTextBox.SelectionBullet = false;
                }
                //normal text should be regular and indented
                else if (instructionTextBox.SelectedText != "")
                {
                    // Empty lines fail the check above and keep their formatting, so blank
                    // separators get no bullet.
                    instructionTextBox.SelectionFont = new Font(instructionTextBox.Font, FontStyle.Regular);
                    instructionTextBox.SelectionIndent = 40;
                    instructionTextBox.SelectionBullet = true;
                }
                // Clears the selection so no highlighted range is left once formatting is done.
                instructionTextBox.Select(0, 0);
            }
        }

        /// <summary>
        /// Finds the task configuration from the edited object's parent (read through ObjectGuid),
        /// then resolves the application from it. SetApplicationGuid runs even when the parent is
        /// not a task configuration, and then works with whatever TaskConfigGuid already holds.
        /// </summary>
        internal void SetTaskConfigGuid(Guid objectGuid)
        {
            Guid taskConfigGuid = APEnvironment.ObjectMgr.GetMetaObjectStub(APEnvironment.Engine.Projects.PrimaryProject.Handle, ObjectGuid).ParentObjectGuid;
            // Reads the parent object and accepts it only when it implements ITaskConfigObject.
            if (APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, taskConfigGuid).Object is ITaskConfigObject)
            {
                TaskConfigGuid = taskConfigGuid;
            }
            SetApplicationGuid();
        }

        /// <summary>
        /// Container constructor: registers the control with the container and builds only the
        /// designer controls; the localized texts and the task table from the parameterless
        /// constructor are not set up here.
        /// </summary>
        public MulticoreSettingsObjectEditor(IContainer container)
        {
            container.Add(this);

            InitializeComponent();
        }

        /// <summary>
        /// Does all data loading and event wiring once the window exists. The order matters: the
        /// GUIDs must be resolved before the model is created, and the model must exist before its
        /// Changed event is hooked and before FillFunctionOverview reads the application. The
        /// finally block makes sure the base handler runs even if any step throws.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            try
            {
                SetTaskConfigGuid(ObjectGuid);

                taskOverviewModel = new MulticoreTaskOverviewModel(ApplicationGuid, TaskConfigGuid);
                taskOverview.Model = taskOverviewModel;
                // The table joins taskPanel next to the online reset button placed there by the
                // designer.
                taskPanel.Controls.Add(taskOverview);

                functionTreeView.ItemDrag += functionTreeView_ItemDrag;
                functionTreeView.DragEnter += functionTreeView_DragEnter;
                functionTreeView.DragOver += functionTreeView_DragOver;
                functionTreeView.DragDrop += functionTreeView_DragDrop;
                functionTreeView.NodeMouseClick += FunctionTreeView_NodeMouseClick;

                taskOverviewModel.Changed += TaskOverviewModel_Changed;
                APEnvironment.ObjectMgr.ObjectRemoved += ObjectMgr_ObjectRemoved;
                SizeChanged += MulticoreSettingsObjectEditorNew_SizeChanged;

                APEnvironment.OnlineMgr.AfterApplicationLogin += MulticoreSettingsObjectEditor_AfterApplicationLogin;
                APEnvironment.OnlineMgr.AfterApplicationLogout += MulticoreSettingsObjectEditor_AfterApplicationLogout;
                onlineValueResetButton.Click += onlineValueResetButton_Click;

                // Online means at least one application of any kind is logged in, not only the one
                // shown here.
                isOnline = ((IOnlineManager3)APEnvironment.OnlineMgr).GetLoggedInApplications(false).Any();

                // Transaction events exist only on IProjectStructure9; if the cast fails, moves
                // and deletions are not tracked and projectStructure stays null.
                IProjectStructure9 ps = APEnvironment.ObjectMgr.GetProjectStructure(APEnvironment.Engine.Projects.PrimaryProject.Handle) as IProjectStructure9;
                if (ps != null)
                {
                    ps.TransactionCompleted += Ps_TransactionCompleted;
                    projectStructure = ps;
                }

                instructionPanel.SizeChanged += InstructionPanelResize;
                functionResetButton.Click += functionResetButton_Click;

                //Set instruction text settings
                instructionTextBox.Visible = false;
                // Starts with the instructions collapsed; resizing the panel raises
                // InstructionPanelResize, which restacks the sections below.
                instructionPanel.Size = new Size(USERCONTROL_WIDTH, INSTRUCTION_HEIGHT_WITHOUT_INSTRUCTIONS);
                instructionTextBox.BackColor = Color.White;
                // Selecting all text before changing the indents applies the margins to every
                // paragraph, and SelectionLength 0 then drops the selection.
                instructionTextBox.SelectAll();
                instructionTextBox.SelectionIndent += INITIAL_INDENT;
                instructionTextBox.SelectionRightIndent += RIGHT_INDENT;
                instructionTextBox.SelectionLength = 0;
                instructionTextBox.SelectionBackColor = instructionTextBox.BackColor;

                //Set heading text settings
                headingFunctions.Font = new Font(FontFamily.GenericSansSerif, 9, FontStyle.Bold);
                headingSyncTaskSettings.Font = new Font(FontFamily.GenericSansSerif, 9, FontStyle.Bold);

                
                // While online, the model stops listening to entry changes and subscribes to the
                // application's online variables instead.
                if (isOnline)
                {
                    taskOverviewModel.UnsubscribeEntryChangedEvents();
                    taskOverviewModel.SetupOnlineVarEvents(ApplicationGuid);
                    onlineValueResetButton.Enabled = true;
                }
                else
                {
                    onlineValueResetButton.Enabled = false;
                }

                FillFunctionOverview();
            }
            finally
            {
                base.OnHandleCreated(e);
            }
        }

        /// <summary>
        /// Rebuilds the function tree when a deletion or move in the project affects a displayed
        /// device type, a SoftPlcLogic device, or a task object. Each matching change triggers its
        /// own rebuild, so one transaction with several such changes rebuilds several times.
        /// </summary>
        private void Ps_TransactionCompleted(object sender, PSChangedEventArgs e)
        {
            foreach(IPSChange change in e.Changes)
            {
                if (change.Action == PSChangeAction.Deletion || change.Action == PSChangeAction.Moved)
                {
                    // The device check reads the type from the object's meta stub, while the task
                    // check below reads it from the changed node.
                    IMetaObjectStub obj =
                    APEnvironment.ObjectMgr.GetMetaObjectStub(APEnvironment.Engine.Projects.PrimaryProject.Handle, change.AffectedNode.ObjectGuid);
                    if (typeof(IDeviceObject).IsAssignableFrom(obj.ObjectType))
                    {
                        IDeviceObject deviceObject = (IDeviceObject)APEnvironment.ObjectMgr.GetObjectToRead(change.AffectedNode.ProjectHandle, change.AffectedNode.ObjectGuid).Object;
                        // Device types are compared as strings against
                        // MultiCoreTaskUtilities.DeviceIdsToDisplay, and the SoftPlcLogic type
                        // number is compared directly.
                        if (MultiCoreTaskUtilities.DeviceIdsToDisplay.Contains(deviceObject.DeviceIdentification.Type.ToString()) || 
                            deviceObject.DeviceIdentification.Type == APEnvironment.LanrovelUtilities.DeviceTypeNumbers.SoftPlcLogic)
                        {
                            SaveExpandedNodes();
                            functionTreeView.Nodes.Clear();
                            FillFunctionOverview();
                            ApplyExpandedNodes();
                        }
                    }
                    else if (typeof(ITaskObject5).IsAssignableFrom(change.AffectedNode.ObjectType))
                    {
                        SaveExpandedNodes();
                        functionTreeView.Nodes.Clear();
                        FillFunctionOverview();
                        ApplyExpandedNodes();
                    }
                }
            }
        }

        /// <summary>
        /// Any object removal rebuilds the tree, whatever the object type.
        /// </summary>
        private void ObjectMgr_ObjectRemoved(object sender, ObjectRemovedEventArgs e)
        {
            SaveExpandedNodes();
            functionTreeView.Nodes.Clear();
            FillFunctionOverview();
            ApplyExpandedNodes();
        }

        /// <summary>
        /// Keeps the outer scrolling panel at the size of the client area, then repaints.
        /// </summary>
        private void MulticoreSettingsObjectEditorNew_SizeChanged(object sender, EventArgs e)
        {
            if (fullWindowPanel != null)
            {
                fullWindowPanel.Location = Point.Empty;
                fullWindowPanel.Size = ClientSize;
            }

            Refresh();
        }

        private void FunctionTreeView_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // Selects the clicked node for any mouse button, so the node under a right-click also
            // becomes the selected node.
            functionTreeView.SelectedNode = e.Node;
        }

        private void MulticoreSettingsObjectEditor_AfterApplicationLogout(object sender, OnlineEventArgs e)
        {
            isOnline = false;
            onlineValueResetButton.Enabled = false;
        }

        private void MulticoreSettingsObjectEditor_AfterApplicationLogin(object sender, OnlineEventArgs e)
        {
            isOnline = true;
            onlineValueResetButton.Enabled = true;
        }

        /// <summary>
        /// Offline only: while online the model reports value updates, and rebuilding the tree on
        /// each of them is skipped.
        /// </summary>
        private void TaskOverviewModel_Changed(object sender, TreeTableModelEventArgs e)
        {
            if (isOnline)
                return;

            // Same rebuild sequence as everywhere else: remember which task nodes were expanded,
            // clear, refill, then re-expand the nodes whose text still matches.
            SaveExpandedNodes();
            functionTreeView.Nodes.Clear();
            FillFunctionOverview();
            ApplyExpandedNodes();
        }

        /// <summary>
        /// Detaches the handlers added in OnHandleCreated plus several model and online-manager
        /// handlers, stops task time monitoring and releases the project structure. Each
        /// unsubscribe matches a subscription by delegate, so the same handler instances must be
        /// used.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            taskOverviewModel.UnsubscribeEntryChangedEvents();
            MultiCoreOnlineValueManager.UnregisterTaskTimeMonitoring();
            APEnvironment.OnlineMgr.AfterApplicationLogin -= taskOverviewModel.MulticoreSettings_AfterApplicationLogin;
            APEnvironment.OnlineMgr.AfterApplicationLogout -= taskOverviewModel.MulticoreSettings_AfterApplicationLogout;
            ((IOnlineManager9)APEnvironment.OnlineMgr).AfterApplicationDownload2 -= taskOverviewModel.MulticoreSettings_AfterApplicationLogin;

            functionTreeView.ItemDrag -= functionTreeView_ItemDrag;
            functionTreeView.DragEnter -= functionTreeView_DragEnter;
            functionTreeView.DragOver -= functionTreeView_DragOver;
            functionTreeView.DragDrop -= functionTreeView_DragDrop;
            showInstructionTextButton.Click -= showInstructionTextButton_Click;

            taskOverviewModel.Changed -= TaskOverviewModel_Changed;
            APEnvironment.ObjectMgr.ObjectRemoved -= ObjectMgr_ObjectRemoved;

            APEnvironment.OnlineMgr.AfterApplicationLogin -= MulticoreSettingsObjectEditor_AfterApplicationLogin;
            APEnvironment.OnlineMgr.AfterApplicationLogout -= MulticoreSettingsObjectEditor_AfterApplicationLogout;

            instructionPanel.SizeChanged -= InstructionPanelResize;
            functionResetButton.Click -= functionResetButton_Click;
            onlineValueResetButton.Click -= onlineValueResetButton_Click;

            if (projectStructure != null)
            {
                projectStructure.TransactionCompleted -= Ps_TransactionCompleted;
                projectStructure = null;
            }

            base.OnHandleDestroyed(e);
        }

        /// <summary>
        /// Offline only: moves every function back to the bus cycle task through
        /// MultiCoreFunctionUtilities, then redraws the tree once. While the flag is set, any call
        /// to FillFunctionOverview made during that update returns without drawing.
        /// </summary>
        private void functionResetButton_Click(object sender, EventArgs e)
        {
            if (isOnline)
                return;

            preventRedrawTable = true;
            MultiCoreFunctionUtilities.SetFunctionsToBusCycleTask(ApplicationGuid);
            preventRedrawTable = false;

            SaveExpandedNodes();
            functionTreeView.Nodes.Clear();
            FillFunctionOverview();
            ApplyExpandedNodes();
        }

        /// <summary>
        /// Stacks the sections under the instruction panel. Example: with the panel at Top 12 and
        /// collapsed to 29, its Bottom is 41, so the sync-task heading moves to 81 and the motion
        /// panel to 20 below that heading.
        /// </summary>
        private void InstructionPanelResize(object sender, EventArgs e)
        {
            headingSyncTaskSettings.Top = instructionPanel.Bottom + SYNC_TASK_LABEL_TOP_OFFSET;
            motionPanel.Top = headingSyncTaskSettings.Bottom + SYNC_TASK_PANEL_OFFSET;
            headingFunctions.Top = motionPanel.Bottom + FUNCTION_LABEL_TOP_OFFSET;
            functionPanel.Top = headingFunctions.Bottom + FUNCTION_PANEL_TOP_OFFSET;
        }

        private void onlineValueResetButton_Click(object sender, EventArgs e)
        {
            // Checks both the button state and isOnline, so a click that arrives after logout does
            // nothing.
            if(onlineValueResetButton.Enabled && isOnline)
                MultiCoreOnlineValueManager.TriggerResetOnlineValues(ApplicationGuid);
        }

        private void functionTreeView_ItemDrag(object sender, ItemDragEventArgs e)
        {
            // Move the dragged node when the left mouse button is used.
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                // Starts a move-only drag carrying the node itself; DragDrop reads it back as a
                // TreeNode when nothing is multi-selected.
                DoDragDrop(e.Item, DragDropEffects.Move);
            }
        }

        /// <summary>
        /// Moves function nodes onto task nodes and saves each assignment. Nodes come from the
        /// tree's multi-selection; when it is empty, the dragged item is used instead. Only level-1
        /// nodes dropped onto a level-0 node are moved, and the destination is expanded even when
        /// the effect is not Move. The selection list is cleared afterwards.
        /// </summary>
        private void functionTreeView_DragDrop(object sender, DragEventArgs e)
        {
            // This is the tree's own selection list, so the fallback node added below also lands
            // in it until the Clear at the end.
            List<TreeNode> draggedNodes = functionTreeView.selectedNodes;
            Point point = functionTreeView.PointToClient(new Point(e.X, e.Y));
            TreeNode dstNode = functionTreeView.GetNodeAt(point);
            if (draggedNodes.Count == 0)
            {
                draggedNodes.Add((TreeNode)e.Data.GetData(typeof(TreeNode)));
            }
            // Selection events are suppressed while nodes are removed and re-added, so the moves
            // do not change the multi-selection that is being iterated.
            functionTreeView.deactivateSelectEvents = true;
            foreach (TreeNode draggedNode in draggedNodes)
            {
                if (dstNode != null && draggedNode != null && draggedNode.Level == 1 && dstNode.Level == 0)
                {
                    if (e.Effect == DragDropEffects.Move)
                    {
                        draggedNode.Remove();
                        dstNode.Nodes.Add(draggedNode);
                        // Stores the new task by node texts: the function name and the destination
                        // node's full text.
                        MultiCoreFunctionUtilities.SetTaskForFunction(ApplicationGuid, draggedNode.Text, dstNode.Text);
                    }
                    dstNode.Expand();
                }
            }
            functionTreeView.deactivateSelectEvents = false;
            functionTreeView.selectedNodes.Clear();
        }

        /// <summary>
        /// Auto-scrolls while dragging by revealing the next or previous visible node. Example:
        /// tree height 400, pointer at Y 350 gives 50 from the bottom, under 200, so it reveals the
        /// next node. At Y 100 the distance is 300, between 200 and 400, so it reveals the previous
        /// node; exactly 200 does neither.
        /// </summary>
        private void functionTreeView_DragOver(object sender, DragEventArgs e)
        {
            TreeView senderTreeView = sender as TreeView;
            Point senderPoint = senderTreeView.PointToClient(new Point(e.X, e.Y));

            //Scroll down
            int distanceToBottom = senderTreeView.Height - senderPoint.Y;
            if (distanceToBottom < senderTreeView.Height / SCROLL_DISTANCE && distanceToBottom > 0)
            {
                TreeNode node = senderTreeView.GetNodeAt(senderPoint.X, senderPoint.Y);
                if (node != null && node.NextVisibleNode != null)
                {
                    node.NextVisibleNode.EnsureVisible();
                }
            }
            //Scroll up
            if (distanceToBottom > senderTreeView.Height / SCROLL_DISTANCE && distanceToBottom < senderTreeView.Height)
            {
                TreeNode node = senderTreeView.GetNodeAt(senderPoint.X, senderPoint.Y);
                if (node != null && node.PrevVisibleNode != null)
                {
                    node.PrevVisibleNode.EnsureVisible();
                }
            }

            // Setting the effect to None while online makes DragDrop skip the move and the saved
            // assignment.
            if (isOnline)
                e.Effect = DragDropEffects.None;
        }

        private void functionTreeView_DragEnter(object sender, DragEventArgs e)
        {
            // Accepts whatever effects the source allows; DragOver then narrows this when online.
            e.Effect = e.AllowedEffect;
        }

        /// <summary>
        /// Walks every object in the primary project and takes the first application object that
        /// IsApplicationParent links to the task configuration. If none matches, ApplicationGuid
        /// keeps its previous value.
        /// </summary>
        private void SetApplicationGuid()
        {
            IProject prj = APEnvironment.Engine.Projects.PrimaryProject;
            Guid[] allGuids = APEnvironment.ObjectMgr.GetAllObjects(prj.Handle);
            IMetaObject taskConfig =
                APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, TaskConfigGuid);
            foreach (Guid tmpGuid in allGuids)
            {
                IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(prj.Handle, tmpGuid);
                if (APEnvironment.LanrovelUtilities.Application.IsApplicationParent(metaObject.ObjectGuid, taskConfig) &&
                    metaObject.Object is IApplicationObject)
                {
                    ApplicationGuid = metaObject.ObjectGuid;
                    return;
                }
            }
        }

        /// <summary>
        /// Builds the function tree from the application: one top-level node per task from
        /// GetMultiCoreTasks(appObject, true), with the bus cycle task's name suffixed by a
        /// localized marker, plus an extra node when the unfiltered list is longer. Each function
        /// then goes under the task node whose name matches its bus cycle task. When none matches,
        /// it goes under the last top-level node.
        /// </summary>
        private void FillFunctionOverview()
        {
            if (preventRedrawTable)
                return;

            // ApplicationGuid must already refer to an application object, otherwise this cast
            // fails.
            IApplicationObject appObject = (IApplicationObject)APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, ApplicationGuid).Object;
            List<ITaskObject> tasks = MultiCoreTaskUtilities.GetMultiCoreTasks(appObject, true);
            List<ITaskObject> allTasks = MultiCoreTaskUtilities.GetMultiCoreTasks(appObject, false);
            List<IDeviceObject> functions = MultiCoreFunctionUtilities.GetFunctions(appObject);

            foreach (ITaskObject task in tasks)
            {
                string headline = task.Name;
                if (APEnvironment.LanrovelUtilities.Tasks.IsTaskBusCycleTask(appObject.ApplicationGuid, task.Name))
                {
                    headline += " (" + Resources.MulticoreBuscycletask + ")";
                }
                TreeNode module = new TreeNode(headline);

                functionTreeView.Nodes.Add(module);
            }

            // The extra node is added last, so whenever it exists it is also where unmatched
            // functions are grouped below.
            if (allTasks.Count > tasks.Count)
            {
                functionTreeView.Nodes.Add(new TreeNode(Resources.MulticoreInvalidAssignment));
            }

            foreach (IDeviceObject function in functions)
            {
                // Icons are cached in the shared image list by device id plus type, so each
                // distinct device kind is added only once.
                string iconKey = function.DeviceIdentification.Id.ToString() + function.DeviceIdentification.Type.ToString();
                if (!imageList.Images.ContainsKey(iconKey))
                {
                    imageList.Images.Add(iconKey, function.DeviceInfo.Icon);
                }

                // Each function is expected to have at least one connector; the first one decides
                // its bus cycle task.
                IConnector connector = function.Connectors[0];
                ITaskObject2 busCycleTask;
                // For these two type numbers, the bus cycle task is taken from the parent device's
                // first connector instead.
                if (function.DeviceIdentification.Type == 33020 || function.DeviceIdentification.Type == 33022)
                {
                    //FunctionUnit may be below FSoE Master, but Task is valid for both
                    IDeviceObject parentDevice = (IDeviceObject)APEnvironment.ObjectMgr.GetObjectToRead(function.MetaObject.ProjectHandle, function.MetaObject.ParentObjectGuid).Object;
                    busCycleTask = APEnvironment.LanrovelUtilities.Tasks.GetBusCycleTask((IConnector9)parentDevice.Connectors[0]);
                }
                else
                {
                    busCycleTask = APEnvironment.LanrovelUtilities.Tasks.GetBusCycleTask((IConnector9)connector);
                }

                bool cyclicFunction = true;
                System.Windows.Forms.TreeNode functionNode = null;
                if (busCycleTask != null)
                {
                    foreach (System.Windows.Forms.TreeNode taskNode in functionTreeView.Nodes)
                    {
                        // A fresh node is built for every task node compared, but it is attached
                        // only where the name matches, so a function could appear under more than
                        // one task only if several nodes share that name.
                        functionNode = new System.Windows.Forms.TreeNode(function.MetaObject.Name);
                        functionNode.ImageIndex = imageList.Images.IndexOfKey(iconKey);
                        functionNode.SelectedImageIndex = imageList.Images.IndexOfKey(iconKey);
                        string taskText = taskNode.Text;
                        if (taskText.EndsWith("(" + Resources.MulticoreBuscycletask + ")"))
                        {
                            // Strips the bus cycle suffix before comparing. Example: "Task1
                            // (<marker>)" has its '(' at index 6, and Remove(5) also drops the
                            // space, leaving "Task1".
                            int pos = taskText.LastIndexOf('(');
                            taskText = taskText.Remove(pos - 1);
                        }
                        if (taskText == busCycleTask.Name)
                        {
                            taskNode.Nodes.Add(functionNode);
                            cyclicFunction = false;
                        }
                    }
                }

                // A function with no bus cycle task, or one whose task has no node, is grouped
                // under the last top-level node; with no nodes at all it is not shown.
                if (cyclicFunction && functionTreeView.Nodes.Count > 0)
                {
                    //Group acyclic functions in last task
                    TreeNode acyclicFunctions = functionTreeView.Nodes[functionTreeView.Nodes.Count - 1];
                    functionNode = new System.Windows.Forms.TreeNode(function.MetaObject.Name);
                    functionNode.ImageIndex = imageList.Images.IndexOfKey(iconKey);
                    functionNode.SelectedImageIndex = imageList.Images.IndexOfKey(iconKey);
                    acyclicFunctions.Nodes.Add(functionNode);
                }
            }
        }

        /// <summary>
        /// Only top-level (task) nodes are tracked, and only by their text, so a renamed task or a
        /// changed suffix loses its expanded state.
        /// </summary>
        private void SaveExpandedNodes()
        {
            expandedNodes.Clear();
            foreach (System.Windows.Forms.TreeNode node in functionTreeView.Nodes)
            {
                if (node.IsExpanded)
                {
                    expandedNodes.Add(node.Text);
                }
            }
        }

        /// <summary>
        /// Re-expands top-level nodes whose text was recorded before the rebuild; nodes that are
        /// new or renamed stay collapsed.
        /// </summary>
        private void ApplyExpandedNodes()
        {
            foreach (System.Windows.Forms.TreeNode node in functionTreeView.Nodes)
            {
                if (expandedNodes.Contains(node.Text))
                {
                    node.Expand();
                }
            }
        }

        /// <summary>
        /// Creates and configures the task table without a model; OnHandleCreated attaches
        /// MulticoreTaskOverviewModel and adds it to taskPanel.
        /// </summary>
        private void AddMulticoreSettingsTable()
        {
            taskOverview = new TreeTableView();
            this.SuspendLayout();

            // Fill the whole control with the tree
            taskOverview.Dock = System.Windows.Forms.DockStyle.Fill;
            taskOverview.AllowDrop = true;
            taskOverview.BackColor = System.Drawing.SystemColors.Window;
            taskOverview.BorderStyle = System.Windows.Forms.BorderStyle.None;
            taskOverview.DoNotShrinkColumnsAutomatically = false;
            taskOverview.ForceFocusOnClick = false;
            taskOverview.GridLines = true;
            taskOverview.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            taskOverview.HideSelection = true;
            taskOverview.ImmediateEdit = true;
            taskOverview.Indent = 20;
            taskOverview.KeepColumnWidthsAdjusted = true;
            taskOverview.Model = null;
            taskOverview.MultiSelect = false;
            taskOverview.Name = "taskOverview";
            taskOverview.NoSearchStrings = false;
            taskOverview.OpenEditOnDblClk = true;
            taskOverview.ReadOnly = false;
            taskOverview.Scrollable = true;
            taskOverview.ShowLines = true;
            taskOverview.ShowPlusMinus = false;
            taskOverview.ShowRootLines = false;
            taskOverview.ToggleOnDblClk = false;
        }

        /// <summary><see cref="IEditor.SetObject"/></summary>
        public void SetObject(int nProjectHandle, Guid objectGuid)
        {
            this.ProjectHandle = nProjectHandle;
            this.ObjectGuid = objectGuid;
        }
        /// <summary>
        /// Reloads the object - this might be necessary if setting an option changes the content of the editor. If this method is not called the editor
        /// can ignore the options being set.
        /// </summary>
        public void Reload() { }
        /// <summary><see cref="IEditor.Save"/></summary>
        public void Save(bool bCommit) { }
        /// <summary><see cref="IEditor.GetObjectToRead"/></summary>
        public IMetaObject GetObjectToRead()
        {
            // Reads the edited settings object itself, not the task configuration or application
            // shown in the tables.
            return APEnvironment.ObjectMgr.GetObjectToRead(this.ProjectHandle, this.ObjectGuid);
        }
        /// <summary><see cref="IEditor.GetObjectToModify"/></summary>
        public IMetaObject GetObjectToModify()
        {
            // Returns null instead of opening the object for change; assignments are written
            // through MultiCoreFunctionUtilities calls.
            return null;
        }
        /// <summary><see cref="IEditor.Mark"/></summary>
        public void Mark(long nPosition, int nLength, object tag) { }
        /// <summary><see cref="IEditor.UnmarkAll"/></summary>
        public void UnmarkAll(object tag) { }
        /// <summary><see cref="IEditor.Select"/></summary>
        public void Select(long nPosition, int nLength) { }
        /// <summary><see cref="IEditor.GetSelection"/></summary>
        public void GetSelection(out long nPosition, out int nLength)
        {
            nPosition = (long) 0;
            nLength = 0;
        }
        /// <summary><see cref="IEditor.ComparePositions"/></summary>
        public int ComparePositions(long nPosition1, long nPosition2) { return 0; }
        /// <summary><see cref="IEditor.CanExecuteStandardCommand"/></summary>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return false;
        }
        /// <summary><see cref="IEditor.ExecuteStandardCommand"/></summary>
        public void ExecuteStandardCommand(Guid commandGuid) { }

        public override int GetHashCode()
        {
            // Identity follows the edited object, matching Equals below, so two editors for the
            // same object compare and hash as equal.
            return this.ObjectGuid.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            return obj is MulticoreSettingsObjectEditor && ((MulticoreSettingsObjectEditor)obj).ObjectGuid == this.ObjectGuid;
        }
        /// <summary>
        /// Toggles the instruction text: flips the +/- prefix, shows or hides the box and resizes
        /// the panel, which restacks the sections through InstructionPanelResize. On expand, the
        /// line formatting is applied again.
        /// </summary>
        private void showInstructionTextButton_Click(object sender, EventArgs e)
        {
            if (instructionTextBox.Visible)
            {
                showInstructionTextButton.Text = "+ " + Resources.MulticoreManual;
                instructionTextBox.Visible = false;
                instructionPanel.Size = new Size(USERCONTROL_WIDTH, INSTRUCTION_HEIGHT_WITHOUT_INSTRUCTIONS);
            }
            else if (!instructionTextBox.Visible)
            {
                showInstructionTextButton.Text = "- " + Resources.MulticoreManual;
                instructionTextBox.Visible = true;
                instructionPanel.Size = new Size(USERCONTROL_WIDTH, INSTRUCTION_HEIGHT_WITH_INSTRUCTIONS);
                ChangeInstructionTextAppearance();
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel taskPanel;
        private System.Windows.Forms.Panel functionPanel;
        /// <summary>
        /// Tree control exposing selectedNodes and deactivateSelectEvents, which DragDrop uses to
        /// move several function nodes at once.
        /// </summary>
        private MultiSelectTreeView functionTreeView;
        private System.Windows.Forms.ImageList imageList;
        private ScrollablePanel fullWindowPanel;
        private System.Windows.Forms.TextBox functionHelpText;
        private System.Windows.Forms.Button functionResetButton;
        private System.Windows.Forms.Button onlineValueResetButton;
        private System.Windows.Forms.Panel instructionPanel;
        private System.Windows.Forms.Button showInstructionTextButton;
        private System.Windows.Forms.RichTextBox instructionTextBox;
        private System.Windows.Forms.Label headingFunctions;
        private System.Windows.Forms.Label headingSyncTaskSettings;
        private System.Windows.Forms.Panel motionPanel;
        private System.Windows.Forms.ToolTip toolTipResetTime;
        private System.Windows.Forms.ToolTip toolTipResetAxis;

        /// <summary>
        /// Builds the fixed layout: the outer panel holds the instruction panel, both headings, the
        /// motion panel (the task area plus the online reset button) and the function panel (tree,
        /// help text, reset button). The placeholder texts set here are replaced in
        /// ChangeControlSettings, and only the instruction toggle click is wired here; the other
        /// handlers are attached in OnHandleCreated.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MulticoreSettingsObjectEditor));
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.toolTipResetTime = new System.Windows.Forms.ToolTip(this.components);
            this.toolTipResetAxis = new System.Windows.Forms.ToolTip(this.components);
            this.fullWindowPanel = new ScrollablePanel();
            this.functionPanel = new System.Windows.Forms.Panel();
            this.functionResetButton = new System.Windows.Forms.Button();
            this.functionHelpText = new System.Windows.Forms.TextBox();
            this.functionTreeView = new MultiSelectTreeView();
            this.motionPanel = new System.Windows.Forms.Panel();
            this.taskPanel = new System.Windows.Forms.Panel();
            this.onlineValueResetButton = new System.Windows.Forms.Button();
            this.headingFunctions = new System.Windows.Forms.Label();
            this.headingSyncTaskSettings = new System.Windows.Forms.Label();
            this.instructionPanel = new System.Windows.Forms.Panel();
            this.instructionTextBox = new System.Windows.Forms.RichTextBox();
            this.showInstructionTextButton = new System.Windows.Forms.Button();
            this.fullWindowPanel.SuspendLayout();
            this.functionPanel.SuspendLayout();
            this.motionPanel.SuspendLayout();
            this.taskPanel.SuspendLayout();
            this.instructionPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList.Images.SetKeyName(0, "TaskIcon");
            // 
            // fullWindowPanel
            // 
            this.fullWindowPanel.AutoScroll = true;
            this.fullWindowPanel.BackColor = System.Drawing.SystemColors.Control;
            this.fullWindowPanel.Controls.Add(this.functionPanel);
            this.fullWindowPanel.Controls.Add(this.motionPanel);
            this.fullWindowPanel.Controls.Add(this.headingFunctions);
            this.fullWindowPanel.Controls.Add(this.headingSyncTaskSettings);
            this.fullWindowPanel.Controls.Add(this.instructionPanel);
            this.fullWindowPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.fullWindowPanel.Location = new System.Drawing.Point(0, 0);
            this.fullWindowPanel.Name = "fullWindowPanel";
            this.fullWindowPanel.Size = new System.Drawing.Size(2090, 945);
            this.fullWindowPanel.TabIndex = 2;
            // 
            // functionPanel
            // 
            this.functionPanel.BackColor = System.Drawing.SystemColors.Control;
            this.functionPanel.Controls.Add(this.functionResetButton);
            this.functionPanel.Controls.Add(this.functionHelpText);
            this.functionPanel.Controls.Add(this.functionTreeView);
            this.functionPanel.Location = new System.Drawing.Point(12, 600);
            this.functionPanel.Name = "functionPanel";
            this.functionPanel.Size = new System.Drawing.Size(918, 500);
            this.functionPanel.TabIndex = 1;
            // 
            // functionResetButton
            // 
            this.functionResetButton.Location = new System.Drawing.Point(346, 79);
            this.functionResetButton.Name = "functionResetButton";
            this.functionResetButton.Size = new System.Drawing.Size(152, 24);
            this.functionResetButton.TabIndex = 2;
            this.functionResetButton.Text = "Properties.Resources.ButtonReset";
            this.functionResetButton.UseVisualStyleBackColor = true;
            // 
            // functionHelpText
            // 
            this.functionHelpText.BackColor = System.Drawing.SystemColors.Control;
            this.functionHelpText.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.functionHelpText.Location = new System.Drawing.Point(346, 13);
            this.functionHelpText.Multiline = true;
            this.functionHelpText.Name = "functionHelpText";
            this.functionHelpText.ReadOnly = true;
            this.functionHelpText.Size = new System.Drawing.Size(261, 60);
            this.functionHelpText.TabIndex = 1;
            this.functionHelpText.Text = "Properties.Resources.FunctionTreeViewDescription";
            // 
            // functionTreeView
            // 
            this.functionTreeView.AllowDrop = true;
            this.functionTreeView.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
            this.functionTreeView.DrawMode = System.Windows.Forms.TreeViewDrawMode.OwnerDrawText;
            this.functionTreeView.HideSelection = false;
            this.functionTreeView.ImageIndex = 0;
            this.functionTreeView.ImageList = this.imageList;
            this.functionTreeView.ItemHeight = 18;
            this.functionTreeView.Location = new System.Drawing.Point(3, 3);
            this.functionTreeView.Name = "functionTreeView";
            this.functionTreeView.SelectedImageIndex = 0;
            this.functionTreeView.Size = new System.Drawing.Size(326, 494);
            this.functionTreeView.TabIndex = 0;
            // 
            // motionPanel
            // 
            this.motionPanel.BackColor = System.Drawing.SystemColors.Control;
            this.motionPanel.Controls.Add(this.taskPanel);
            this.motionPanel.Location = new System.Drawing.Point(12, 398);
            this.motionPanel.Name = "motionPanel";
            this.motionPanel.Size = new System.Drawing.Size(918, 174);
            this.motionPanel.TabIndex = 6;
            // 
            // taskPanel
            // 
            this.taskPanel.AutoScroll = true;
            this.taskPanel.BackColor = System.Drawing.SystemColors.Control;
            this.taskPanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.taskPanel.Controls.Add(this.onlineValueResetButton);
            this.taskPanel.Location = new System.Drawing.Point(0, 17);
            this.taskPanel.Name = "taskPanel";
            this.taskPanel.Size = new System.Drawing.Size(915, 147);
            this.taskPanel.TabIndex = 0;
            // 
            // onlineValueResetButton
            // 
            this.onlineValueResetButton.Location = new System.Drawing.Point(808, 3);
            this.onlineValueResetButton.Name = "onlineValueResetButton";
            this.onlineValueResetButton.Size = new System.Drawing.Size(100, 24);
            this.onlineValueResetButton.TabIndex = 2;
            this.onlineValueResetButton.Text = "Properties.Resources.ButtonReset";
            this.onlineValueResetButton.UseVisualStyleBackColor = true;
            // 
            // headingFunctions
            // 
            this.headingFunctions.AutoSize = true;
            this.headingFunctions.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.32F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.headingFunctions.Location = new System.Drawing.Point(9, 628);
            this.headingFunctions.Name = "headingFunctions";
            this.headingFunctions.Size = new System.Drawing.Size(46, 17);
            this.headingFunctions.TabIndex = 5;
            this.headingFunctions.Text = "label1";
            // 
            // headingSyncTaskSettings
            // 
            this.headingSyncTaskSettings.AutoSize = true;
            this.headingSyncTaskSettings.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.32F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.headingSyncTaskSettings.Location = new System.Drawing.Point(13, 371);
            this.headingSyncTaskSettings.Name = "headingSyncTaskSettings";
            this.headingSyncTaskSettings.Size = new System.Drawing.Size(46, 17);
            this.headingSyncTaskSettings.TabIndex = 4;
            this.headingSyncTaskSettings.Text = "label1";
            // 
            // instructionPanel
            // 
            this.instructionPanel.Controls.Add(this.instructionTextBox);
            this.instructionPanel.Controls.Add(this.showInstructionTextButton);
            this.instructionPanel.Location = new System.Drawing.Point(12, 12);
            this.instructionPanel.Name = "instructionPanel";
            this.instructionPanel.Size = new System.Drawing.Size(918, 348);
            this.instructionPanel.TabIndex = 3;
            // 
            // instructionTextBox
            // 
            this.instructionTextBox.AcceptsTab = true;
            this.instructionTextBox.Location = new System.Drawing.Point(3, 45);
            this.instructionTextBox.Name = "instructionTextBox";
            this.instructionTextBox.Size = new System.Drawing.Size(907, 288);
            this.instructionTextBox.TabIndex = 1;
            this.instructionTextBox.Text = "";
            // 
            // showInstructionTextButton
            // 
            this.showInstructionTextButton.Location = new System.Drawing.Point(4, 4);
            this.showInstructionTextButton.Name = "showInstructionTextButton";
            this.showInstructionTextButton.Size = new System.Drawing.Size(168, 23);
            this.showInstructionTextButton.TabIndex = 0;
            this.showInstructionTextButton.Text = "button1";
            this.showInstructionTextButton.UseVisualStyleBackColor = true;
            this.showInstructionTextButton.Click += new System.EventHandler(this.showInstructionTextButton_Click);
            // 
            // MulticoreSettingsObjectEditor
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.Controls.Add(this.fullWindowPanel);
            this.Name = "MulticoreSettingsObjectEditor";
            this.Size = new System.Drawing.Size(2090, 945);
            this.fullWindowPanel.ResumeLayout(false);
            this.fullWindowPanel.PerformLayout();
            this.functionPanel.ResumeLayout(false);
            this.functionPanel.PerformLayout();
            this.motionPanel.ResumeLayout(false);
            this.taskPanel.ResumeLayout(false);
            this.instructionPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
