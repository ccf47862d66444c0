/*
 * Hosts one embedded diff viewer at a time: either a tree comparing two whole projects or a
 * comparison of two single objects. Around it sit a toolbar and two status bars. The display
 * methods build a viewer and pass it to SetEmbeddedDiffViewer, which first settles any pending
 * changes in the old viewer and then swaps the hosted control. While the window handle exists,
 * object-manager events are watched, and edits that would alter the compared projects or objects
 * are vetoed unless an accept is running or the view is read-only. A 250 ms timer copies the
 * viewer's state into button enablement, labels and counters, while the DiffViewManager singleton
 * decides which view may modify and tracks object views and previews. Three-way merge buttons are
 * only built when the installed viewer offers a conflict viewer that supports a three-way display
 * mode.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using TD.SandBar;
using System.Linq;
using System.Drawing;

namespace PELTELOR.ElreVia.ProjectCompare
{

    [AssociatedOnlineHelpTopicAttribute("elrevia.chm::/_fenvavel_cmd_project_compare.htm")]
    [AssociatedOnlineHelpTopicAttribute("core.FileCommands.File.chm::/project_compare.htm")]
    [TypeGuidAttribute("{77906A48-DDC8-490b-98D5-E1401D86BC2E}")]
    public partial class DiffView : UserControl, IDiffView5, IDiffView4, IDiffView3, IDiffView2, IDiffView, IView, ICloseViewOnClose, IHasCommittableChanges, INotifyOnVisibilityChanged
    {
        // Properties:

        internal static bool ObjectCompareMode { get; set; }

        /// <summary>
        /// Handed to ProjectDiffView.Initialize when a project comparison is built. Nothing in this
        /// class raises it directly, so any listener depends on the project viewer forwarding it.
        /// </summary>
        public event ObjectChangesSavedEventHandler ObjectChangesSaved;
        /// <summary>
        /// Raised after every Finish call. In the accept paths it is raised from a finally block,
        /// so listeners hear of it even when Finish throws. The discard path in MaybeCommitChanges
        /// raises it only after Finish has returned.
        /// </summary>
        public event AllChangesSavedEventHandler AllChangesSaved;

        /// <summary>
        /// Compare-project descriptors, set only by DisplayTwoProjects and null in views that only
        /// ever showed objects. Their ProjectHandle is what MaybeCancelStructuralChange,
        /// OnProjectClosed and CommitChanges match against. Their CloseProject and DeleteProject
        /// flags decide what Unload does to them.
        /// </summary>
        private ICompareProject _leftProject = null;
        private ICompareProject _rightProject = null;

        /// <summary>
        /// Project handles of the object pair, stored by DisplayTwoObjects after the viewer swap
        /// and zero until then. MaybeCancelObjectChange matches them together with the object
        /// guids. OnProjectClosed also checks the left handle when no compare project matches.
        /// </summary>
        private int _leftProjectHandle = 0;
        private int _rightProjectHandle = 0;

        /// <summary>
        /// Guids of the compared objects. DisplayTwoProjects resets both to Guid.Empty, so a
        /// project comparison does not keep vetoing edits on the objects of an earlier object
        /// comparison.
        /// </summary>
        private Guid _leftObjectGuid = Guid.Empty;
        private Guid _rightObjectGuid = Guid.Empty;

        /// <summary>
        /// Ignore options copied from the most recent display call. They feed the status-bar texts
        /// in Timer1_Tick and are passed on when an object comparison is opened from the tree or
        /// the project comparison is recomputed in OnVisibilityChanged.
        /// </summary>
        private bool _bIgnoreWhitespace = false;
        private bool _bIgnoreComments = false;
        private bool _bIgnoreProperties = false;

        /// <summary>
        /// The viewer whose control currently fills _hostPanel; it is null before the first display
        /// and briefly during a swap. Most toolbar and key handlers call into it without a null
        /// check, so they assume a viewer is installed.
        /// </summary>
        private IEmbeddedDiffViewer _currentEmbeddedDiffViewer = null;
        /// <summary>
        /// Set when SetEmbeddedDiffViewer_UpdateGlobalInstance finds a conflict viewer with
        /// three-way support, and reloaded from the current viewer on every
        /// UpdateThreeWayMergeControls call. While it is null, InitializeThreeWayControls returns
        /// without building any buttons.
        /// </summary>
        private IEmbeddedDiffViewerWithConflictResolution _conflictDiffViewer = null;

        /// <summary>
        /// Built once per view. These selectors are handed to Common.SanitizeMatchList to narrow
        /// the factory candidates in DisplayTwoObjects when the helper could not create a viewer.
        /// </summary>
        private readonly IEnumerable<ICustomizedEmbeddedDiffViewerFactorySelector> _customizedEmbeddedDiffViewerFactorySelectors
            = APEnvironment.CreateCustomizedEmbeddedDiffViewerFactorySelectors();

        /// <summary>
        /// Updated by tree clicks and forward navigation. Whenever a ProjectDiffView is installed
        /// again, SelectDiffNode is called with this guid, so returning to the project tree
        /// restores the last selection.
        /// </summary>
        private Guid _selectedObjectGuid = Guid.Empty; // memory in case of select in btn

        /// <summary>
        /// True only while Unload runs. OnProjectClosed checks it so that the project close Unload
        /// itself triggers does not start a second CloseView on this view.
        /// </summary>
        private bool _bDuringUnload = false;
        /// <summary>
        /// Set while Finish(true) runs after a Yes in the commit prompt or in
        /// ApplyAcceptionsSilently. Both veto guards then let all edits through, and
        /// UpdateThreeWayMergeControls leaves button states alone until the flag clears.
        /// </summary>
        private bool _bDuringAccept = false;
        /// <summary>
        /// Set only by ApplyAcceptions. Unlike _bDuringAccept it lets edits through only in
        /// MaybeCancelObjectChange; MaybeCancelStructuralChange does not look at it, so structural
        /// vetoes still apply on the project tree.
        /// </summary>
        private bool _bDuringAcceptNoisy = false;
        private bool _bReadOnly = false;
        /// <summary>
        /// Set by CommitChanges just before it closes the view during a project close. The later
        /// MaybeCommitChanges call from OnViewClosing then skips the prompt and discards instead of
        /// asking the user a second time.
        /// </summary>
        private bool _duringClose = false;

        /// <summary>
        /// Banner docked at the top of _hostPanel while the view is read-only and another view
        /// holds modification rights; it is null whenever no banner is shown.
        /// </summary>
        private LinkLabel _lbReadOnly = null;
        /// <summary>
        /// Created in OnHandleCreated and disposed in OnHandleDestroyed. MaybeCommitChanges stops
        /// and restarts it around every commit.
        /// </summary>
        private Timer _timer = null;

        /// <summary>
        /// The seven three-way buttons stay null until InitializeThreeWayControls creates them.
        /// UpdateThreeWayMergeControls tests _useLeftLineButton alone as the sign that all of them
        /// exist.
        /// </summary>
        private ButtonItem _threeWayMergeToggleViewButton = null;
        private ButtonItem _useLeftLineButton = null;
        private ButtonItem _useLeftBlockButton = null;
        private ButtonItem _useRightLineButton = null;
        private ButtonItem _useRightBlockButton = null;
        private ButtonItem _useLeftBeforeRightButton = null;
        private ButtonItem _useRightBeforeLeftButton = null;

        /// <summary>
        /// True while the manager reports any view as the modifiable one. When it is false, the
        /// ReadOnly setter only stores the flag and does not touch the banner.
        /// </summary>
        private bool ShowReadOnlyLabel { get { return DiffViewManager.Instance.ModifiableDiffView != null; } }

        // if true project structure events must be subscribed and TransactionCompleted must be called at least once before further unsubscribing
        private bool _bProjectStructureSubscribed = false;
        // in case of further resubscription
        private bool _bHadCancelledActionDuringTransaction = false;

        /// <summary>
        /// Set by both display methods. The view is editable only if the left side belongs to the
        /// primary project and the manager does not mark this view read-only. The flag gates every
        /// accept and three-way button and lets the veto guards pass all edits.
        /// </summary>
        internal bool ReadOnly
        {
            get
            {
                return _bReadOnly;
            }
            set
            {
                // The field is stored before the banner check, so the getter reports the new value
                // even when no banner change follows.
                _bReadOnly = value;

                // add read-only label
                if (ShowReadOnlyLabel)
                {
                    if (_bReadOnly)
                    {
                        AddReadOnlyLabel();
                    }
                    else
                    {
                        RemoveReadOnlyLabel();
                    }
                    // Repaints the host panel straight away, so adding or removing the banner
                    // shows without waiting for another paint.
                    _hostPanel.Refresh();
                }
            }
        }

        private string _stLeftObject = null;
        
        /// <summary>
        /// Runs the designer setup, then replaces the two accept icons loaded from resources with
        /// shared icons from Common. Event subscriptions and the timer wait for OnHandleCreated, so
        /// a control without a handle reacts to nothing.
        /// </summary>
        public DiffView()
        {
            InitializeComponent();
            this._acceptSingleDiffButton.Icon = Common.ICON_ACCEPT_SINGLE;
            this._acceptDiffBlockButton.Icon = Common.ICON_ACCEPT_BLOCK;                      
        }

        #region Initialization and deinitialization for three way merge

        /// <summary>
        /// Create our own controls in order to decide whether we'd like to use the basic DiffView controls or the three way merge ones.
        /// </summary>
        private void InitializeThreeWayControls() 
        {
            // Three-way buttons are built only for a viewer whose conflict viewer has already been
            // stored; the view is registered with the manager before they are added.
            if (_conflictDiffViewer == null)
            {
                return;
            }
            DiffViewManager.Instance.RegisterDiffView(this);

            this._threeWayMergeToggleViewButton = new ButtonItem();
            this._useLeftLineButton = new ButtonItem();
            this._useLeftBlockButton = new ButtonItem();
            this._useRightLineButton = new ButtonItem();
            this._useRightBlockButton = new ButtonItem();

            this._useLeftBeforeRightButton = new ButtonItem();
            this._useRightBeforeLeftButton = new ButtonItem();

            // BeginGroup separates the toggle and the six Use buttons that follow it from the
            // designer's buttons.
            this._threeWayMergeToggleViewButton.BeginGroup = true;
            this._threeWayMergeToggleViewButton.Icon = Common.ICON_TOGGLE_DIFF_VIEW;
            this._threeWayMergeToggleViewButton.Activate += new System.EventHandler(this.ThreeWayMergeToggleView_Clicked);
            // These tags are what ThreeWayMergeButtons_Clicked switches on. A tag changed here
            // must be changed in the matching case label too, or the click silently does nothing.
            // The toggle's tag has no case, because the toggle uses its own handler.
            this._threeWayMergeToggleViewButton.Tag = "ThreeWay";

            this._threeWayMergeToggleViewButton.ToolTipText = PELTELOR.ElreVia.ProjectCompare.Properties.Resources.ThreeWayMerge_Toggle_ToolTipText;

            this._useLeftLineButton.Icon = Common.ICON_USE_LEFT;
            this._useLeftLineButton.Activate += new System.EventHandler(this.ThreeWayMergeButtons_Clicked);
            this._useLeftLineButton.Tag = "UseLeft";
            this._useLeftLineButton.ToolTipText = PELTELOR.ElreVia.ProjectCompare.Properties.Resources.ThreeWayMerge_UseLeft;

            this._useLeftBlockButton.Icon = Common.ICON_USE_LEFT_BLOCK;
            this._useLeftBlockButton.Activate += new System.EventHandler(this.ThreeWayMergeButtons_Clicked);
            this._useLeftBlockButton.Tag = "UseLeftBlock";
            this._useLeftBlockButton.ToolTipText = PELTELOR.ElreVia.ProjectCompare.Properties.Resources.ThreeWayMerge_UseLeftBlock;

            this._useRightLineButton.Icon = Common.ICON_USE_RIGHT;
            this._useRightLineButton.Activate += new System.EventHandler(this.ThreeWayMergeButtons_Clicked);
            this._useRightLineButton.Tag = "UseRight";
            this._useRightLineButton.ToolTipText = PELTELOR.ElreVia.ProjectCompare.Properties.Resources.ThreeWayMerge_UseRight;

            this._useRightBlockButton.Icon = Common.ICON_USE_RIGHT_BLOCK;
            this._useRightBlockButton.Activate += new System.EventHandler(this.ThreeWayMergeButtons_Clicked);
            this._useRightBlockButton.Tag = "UseRightBlock";
            this._useRightBlockButton.ToolTipText = PELTELOR.ElreVia.ProjectCompare.Properties.Resources.ThreeWayMerge_UseRightBlock;

            this._useLeftBeforeRightButton.Icon = Common.ICON_USE_LEFT_BEFORE_RIGHT;
            this._useLeftBeforeRightButton.Activate += new System.EventHandler(this.ThreeWayMergeButtons_Clicked);
            this._useLeftBeforeRightButton.Tag = "UseLeftBeforeRight";
            this._useLeftBeforeRightButton.ToolTipText = PELTELOR.ElreVia.ProjectCompare.Properties.Resources.ThreeWayMerge_UseLeftBeforeRight;

            this._useRightBeforeLeftButton.Icon = Common.ICON_USE_RIGHT_BEFORE_LEFT;
            this._useRightBeforeLeftButton.Activate += new System.EventHandler(this.ThreeWayMergeButtons_Clicked);
            this._useRightBeforeLeftButton.Tag = "UseRightBeforeLeft";
            this._useRightBeforeLeftButton.ToolTipText = PELTELOR.ElreVia.ProjectCompare.Properties.Resources.ThreeWayMerge_UseRightBeforeLeft;

            // Added after the designer items, so the three-way group appears at the right end of
            // the toolbar.
            this._toolBar.Items.Add(this._threeWayMergeToggleViewButton);
            this._toolBar.Items.Add(this._useLeftLineButton);
            this._toolBar.Items.Add(this._useLeftBlockButton);
            this._toolBar.Items.Add(this._useRightLineButton);
            this._toolBar.Items.Add(this._useRightBlockButton);
            this._toolBar.Items.Add(this._useLeftBeforeRightButton);
            this._toolBar.Items.Add(this._useRightBeforeLeftButton);

            // Sets visibility and enablement at once instead of leaving the new buttons in their
            // default state until the next timer tick.
            UpdateThreeWayMergeControls();
        }

        /// <summary>
        /// Enables/disables the three way merge controls according to whether we are in the three way view mode.
        /// </summary>
        private void UpdateThreeWayMergeControls()
        { // should only be called when the conflict diffviewer can be retrieved
            
            // The conflict viewer is reloaded before any early return, so _conflictDiffViewer
            // follows the installed viewer even during an accept. A null result disables all Use
            // buttons below.
            _conflictDiffViewer = Common.FindConflictViewer(_currentEmbeddedDiffViewer, false);

            // While an accept runs, button states are left unchanged; the first tick after the
            // flag clears brings them up to date.
            if (this._bDuringAccept)
            {
                return;
            }

            if (this._useLeftLineButton == null)
            {
                // Timer1_Tick calls this on every tick even for viewers that never built the
                // three-way buttons, so this check keeps the property accesses below from running
                // on null buttons.
                return; // at the beginning of the Timer callback the programme should not crash
            }

            // The six Use buttons are visible only while the toggle is checked, so the normal
            // display shows none of them.
            this._threeWayMergeToggleViewButton.Enabled = !this.ReadOnly;

            this._useLeftLineButton.Visible = this._threeWayMergeToggleViewButton.Checked;
            this._useLeftBlockButton.Visible = this._threeWayMergeToggleViewButton.Checked;
            this._useRightLineButton.Visible = this._threeWayMergeToggleViewButton.Checked;
            this._useRightBlockButton.Visible = this._threeWayMergeToggleViewButton.Checked;
            this._useLeftBeforeRightButton.Visible = this._threeWayMergeToggleViewButton.Checked;
            this._useRightBeforeLeftButton.Visible = this._threeWayMergeToggleViewButton.Checked;

            // Timer1_Tick sets these two buttons first and then calls this method, so this
            // stricter rule wins. Example: not read-only, CanAcceptSingle true, toggle checked and
            // a conflict viewer present gives a disabled accept-single button. Accept and Use
            // actions are thus never offered together.
            this._acceptSingleDiffButton.Enabled = !this.ReadOnly && _currentEmbeddedDiffViewer.CanAcceptSingle
                && (!this._threeWayMergeToggleViewButton.Checked || this._conflictDiffViewer == null); // only visible in other view mode
            this._acceptDiffBlockButton.Enabled = !this.ReadOnly && _currentEmbeddedDiffViewer.CanAcceptBlock
                && (!this._threeWayMergeToggleViewButton.Checked || this._conflictDiffViewer == null); // only visible in other view mode
            this._useLeftLineButton.Enabled = !this.ReadOnly && this._conflictDiffViewer != null && this._conflictDiffViewer.CanUseLeft;
            this._useLeftBlockButton.Enabled = !this.ReadOnly && this._conflictDiffViewer != null && this._conflictDiffViewer.CanUseLeftBlock;
            this._useRightLineButton.Enabled = !this.ReadOnly && this._conflictDiffViewer != null && this._conflictDiffViewer.CanUseRight;
            this._useRightBlockButton.Enabled = !this.ReadOnly && this._conflictDiffViewer != null && this._conflictDiffViewer.CanUseRightBlock;

            // The two combining actions also need oppose-changes to be off. With it on they stay
            // disabled, and the tooltips set below switch to the text explaining why.
            this._useLeftBeforeRightButton.Enabled = !this.ReadOnly && this._conflictDiffViewer != null
                && this._conflictDiffViewer.CanUseLeftBeforeRightBlock && !this._opposeChangesButton.Checked;
            this._useRightBeforeLeftButton.Enabled = !this.ReadOnly && this._conflictDiffViewer != null
                && this._conflictDiffViewer.CanUseRightBeforeLeftBlock && !this._opposeChangesButton.Checked;
                        
            this._useLeftBeforeRightButton.ToolTipText = this._opposeChangesButton.Checked ? Properties.Resources.ThreeWayMerge_UseXBeforeY_Tooltip_Disabled : Properties.Resources.ThreeWayMerge_UseLeftBeforeRight;
            this._useRightBeforeLeftButton.ToolTipText = this._opposeChangesButton.Checked ? Properties.Resources.ThreeWayMerge_UseXBeforeY_Tooltip_Disabled : Properties.Resources.ThreeWayMerge_UseRightBeforeLeft;
        }

        /// <summary>
        /// Called on every tick. With nothing pending, the view gives up its modification claim.
        /// With pending changes it renews the claim only when the conflict viewer asks for it; a
        /// dirty view without a conflict viewer keeps whatever claim it already holds.
        /// </summary>
        private void MaybeRequestReleaseModification()
        {
            if (!IsDirty())
            {
                DiffViewManager.Instance.ReleaseModification(this);
            }
            else
            {
                if (_conflictDiffViewer != null && _conflictDiffViewer.RequestsModification)
                {
                    DiffViewManager.Instance.RequestModification(this);
                }
            }
        }

        #endregion

        #region IDiffView Members

        public Control Control { get { return this; } }
        /// <summary>
        /// Null before the first display; otherwise the installed viewer's panes.
        /// </summary>
        public Control[] Panes
        {
            get
            {
                if (_currentEmbeddedDiffViewer == null)
                    return null;
                return _currentEmbeddedDiffViewer.Panes;
            }
        }
        /// <summary>
        /// Uses the generic resource caption until DisplayTwoObjects stores the left object's name.
        /// Example: an object named Main gives "Project Compare - Main Differences". The format
        /// text is a literal, not a resource.
        /// </summary>
        public string Caption
        {
            get
            {
                if (string.IsNullOrEmpty(_stLeftObject))
                    return Properties.Resources.DiffViewCaption;
                return String.Format("Project Compare - {0} Differences", _stLeftObject);
            }
        }
        public string Description { get { return Properties.Resources.DiffViewDescription; } }
        public Icon SmallIcon
        {
            get
            {
                return Properties.Resources.DiffViewSmallIcon;
            }
        }
        /// <summary>
        /// The same icon serves both sizes.
        /// </summary>
        public Icon LargeIcon
        {
            get
            {
                return this.SmallIcon;
            }
        }
        /// <summary>
        /// No standard commands are offered, so ExecuteStandardCommand below is never reached with
        /// work to do.
        /// </summary>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return false;
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
        }

        /// <summary>
        /// The view can only be docked as a document, both by default and as its one allowed
        /// position.
        /// </summary>
        public DockingPosition DefaultDockingPosition
        {
            get
            {
                return DockingPosition.Document;
            }
        }

        public DockingPosition PossibleDockingPositions
        {
            get
            {
                return DockingPosition.Document;
            }
        }

        /// <summary>
        /// Subscriptions are tied to the handle's lifetime, and OnHandleDestroyed removes each one
        /// again. A frame without IFrame4 throws before any object-manager handler is added, so a
        /// failed creation leaves no such handlers behind.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (APEnvironment.Engine.Frame is IFrame4)
            {
                ((IFrame4)APEnvironment.Engine.Frame).ViewClosing += new ViewCancelEventHandler(this.OnViewClosing);
            }
            else
            {
                throw new InvalidOperationException("DiffView requires at least IFrame4");
            }
            APEnvironment.ObjectMgr.ObjectAdding += new ObjectAddingEventHandler(OnObjectAdding);
            APEnvironment.ObjectMgr.ObjectModificationRequested += new ObjectCancelEventHandler(OnObjectModificationRequested);
            APEnvironment.ObjectMgr.ObjectMoving += new ObjectMovingEventHandler(OnObjectMoving);
            APEnvironment.ObjectMgr.ObjectPropertyModifying += new ObjectPropertyModifyingEventHandler(OnObjectPropertyModifying);
            APEnvironment.ObjectMgr.ObjectRemoving += new ObjectCancelEventHandler(OnObjectRemoving);
            APEnvironment.ObjectMgr.ObjectRenaming += new ObjectRenamingEventHandler(OnObjectRenaming);
            APEnvironment.ObjectMgr.ProjectClosed += new ProjectClosedEventHandler(OnProjectClosed);
            // When projects are not set yet, this only sets the subscribed flag;
            // DisplayTwoProjects subscribes again once projects exist.
            this.SubscribeToProjectStructures();

            // The persisted option sets the initial state. DisplayTwoObjects later overrides it
            // from its own options.
            this._opposeChangesButton.Checked = OptionsHelper.OpposeChanges;

            // Stays hidden until the timer sees the project tree in object-compare mode with two
            // picks ready.
            this._compareObjectsPerformButton.Visible = false;

            // At 250 ms the state is polled about four times a second. Key handling, navigation
            // and modifications also call Timer1_Tick directly, so their effect shows at once.
            this._timer = new Timer();
            this._timer.Interval = 250;
            this._timer.Tick += new EventHandler(this.Timer1_Tick);
            this._timer.Start();
        }

        /// <summary>
        /// Returns an exception to veto and null to allow. Vetoes happen only while the project
        /// tree is shown and only for the handles of the two compare projects. Example: left handle
        /// 3, right handle 5; an event for 5 is vetoed, one for 7 is allowed. During an accept or
        /// in read-only mode everything is allowed.
        /// </summary>
        private Exception MaybeCancelStructuralChange(int nProjectHandle)
        {
            if (_bDuringAccept || this.ReadOnly)
            {
                return null;
            }

            if (_currentEmbeddedDiffViewer is ProjectDiffView)
            {
                if ( // structural change only allowed if both projects are closed
                    _leftProject != null && _leftProject.ProjectHandle == nProjectHandle ||
                    _rightProject != null && _rightProject.ProjectHandle == nProjectHandle)
                {
                    return new CannotModifyWhileComparingException(Properties.Resources.ActionCannotTakePlace);
                }
            }
            return null;
        }

        /// <summary>
        /// Counterpart for object comparisons: it vetoes only the two compared objects, matched by
        /// handle and guid together. Example: left pair (3, G1); an event for (3, G2) is allowed,
        /// (3, G1) is vetoed, and (5, G1) is allowed unless the right pair is (5, G1).
        /// </summary>
        private Exception MaybeCancelObjectChange(int nProjectHandle, Guid objectGuid)
        {
            // only allow changing the embedded object if inside of accept is made or user activated worksheet in readonly mode
            if (_bDuringAccept || _bDuringAcceptNoisy || this.ReadOnly)
            {
                return null;
            }

            if (!(_currentEmbeddedDiffViewer is ProjectDiffView))
            {
                if ( // if there is a matching object pair then cancel
                    (_leftProjectHandle == nProjectHandle && _leftObjectGuid == objectGuid) ||
                    (_rightProjectHandle == nProjectHandle && _rightObjectGuid == objectGuid))
                {
                    return new CannotModifyWhileComparingException(Properties.Resources.ActionCannotTakePlace);
                }
            }
            return null;
        }

        /// <summary>
        /// Skipped during Unload, because Unload closes projects itself while the view is being
        /// torn down.
        /// </summary>
        private void OnProjectClosed(object sender, ProjectClosedEventArgs e)
        {
            if (_bDuringUnload)
            {
                return;
            }

            if ((_leftProject != null && _leftProject.ProjectHandle == e.ProjectHandle)
                || (_rightProject != null && _rightProject.ProjectHandle == e.ProjectHandle))
            {
                APEnvironment.Engine.Frame.CloseView(this);
            }
            else
            {
                // In object comparisons _leftProject is null, so the stored left handle is checked
                // instead. Only the left handle is checked, so a closing right-side project does
                // not reach CloseView through this branch.
                if (e.ProjectHandle == _leftProjectHandle)
                {
                    APEnvironment.Engine.Frame.CloseView(this);
                }
            }
        }

        private void OnObjectRenaming(object sender, ObjectRenamingEventArgs e)
        {
            // Renames are vetoed only as structural changes of a compared project while the tree
            // is shown.
            Exception ex = MaybeCancelStructuralChange(e.ProjectHandle);
            if (ex != null)
            {
                e.Cancel(ex);
            }
        }

        private void OnObjectRemoving(object sender, ObjectCancelEventArgs e)
        {
            // Both guards run, but at most one can return an exception: the structural guard needs
            // the project viewer installed, while the object guard needs any other viewer.
            Exception ex = MaybeCancelStructuralChange(e.ProjectHandle);
            if (ex != null)
            {
                e.Cancel(ex);
            }
            ex = MaybeCancelObjectChange(e.ProjectHandle, e.ObjectGuid);
            if (ex != null)
            {
                e.Cancel(ex);
            }
        }

        private void OnObjectPropertyModifying(object sender, ObjectPropertyModifyingEventArgs e)
        {
            // Property edits are checked only by the structural guard, so in an object comparison
            // a property change on a compared object is not vetoed here.
            Exception ex = MaybeCancelStructuralChange(e.ProjectHandle);
            if (ex != null)
            {
                e.Cancel(ex);
            }
        }

        private void OnObjectMoving(object sender, ObjectMovingEventArgs e)
        {
            // Moves are vetoed only as structural changes of a compared project while the tree is
            // shown.
            Exception ex = MaybeCancelStructuralChange(e.ProjectHandle);
            if (ex != null)
            {
                e.Cancel(ex);
            }
        }

        private void OnObjectModificationRequested(object sender, ObjectCancelEventArgs e)
        {
            // An earlier subscriber's veto is left as it is, and this handler then shows no
            // message of its own.
            if (e.Exception != null)
            {
                return; // some one already has cancelled this event
            }

            Exception ex = MaybeCancelStructuralChange(e.ProjectHandle);
            if (ex != null)
            {
                e.Cancel(ex);
            }

            Exception embeddedEx = MaybeCancelObjectChange(e.ProjectHandle, e.ObjectGuid);
            if (embeddedEx != null)
            {
                e.Cancel(embeddedEx);
            }

            // Vetoes still happen every time; only the error message is limited to one per
            // transaction. The latch set below is cleared by the transaction completed and aborted
            // handlers. When structures are not subscribed, every veto shows its message.
            if (embeddedEx != null || ex != null)
            {
                // one response to each fail
                // each uppercoming event within the same transaction will not cause another unsubscription
                if (this._bProjectStructureSubscribed && this._bHadCancelledActionDuringTransaction)
                {
                    return;
                }

                // Reads the exception back from the event args instead of using the local ex or
                // embeddedEx.
                this.OnObjectModificationRequested_ExceptionHandling(e.Exception);
                this._bHadCancelledActionDuringTransaction = true;
            }
        }

        private void OnObjectModificationRequested_ExceptionHandling(Exception ex)
        {
            // The presentation depends on the text of the current stack trace. When the auto-save
            // method name appears in it, a prompt with a do-not-warn-again option is shown instead
            // of a plain error box. Renaming that method changes which branch runs.
            if (Environment.StackTrace.Contains("AutoSaveProject()"))
            {
                // suppress popup message; info about this functionality:
                string stMessage = Properties.Resources.Error_AutoSave_DuringProjectCompare + Environment.NewLine + Environment.NewLine + ex.Message;
                APEnvironment.MessageService.Prompt(
                    stMessage, PromptChoice.OK, PromptResult.OK, Properties.Resources.DoNotWarnMeAgain,
                    "DiffView_OnObjectModificationRequested", "Error_DiffView_OnObjectModificationRequested");
            }
            else
            {
                // show error message
                APEnvironment.Engine.MessageService.Error(ex.Message);
            }
        }

        private void OnObjectAdding(object sender, ObjectAddingEventArgs e)
        {
            // Adding objects is vetoed only as a structural change of a compared project while the
            // tree is shown.
            Exception ex = MaybeCancelStructuralChange(e.ProjectHandle);
            if (ex != null)
            {
                e.Cancel(ex);
            }
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            // The timer is stopped and disposed first, so no tick runs against handlers and
            // projects that are being torn down below.
            this._timer?.Stop();
            this._timer?.Dispose();
            
            base.OnHandleDestroyed(e);
            // Removal with a new delegate works because delegate equality compares the target and
            // the method, not the delegate instance.
            if (APEnvironment.Engine.Frame is IFrame4)
            {
                ((IFrame4)APEnvironment.Engine.Frame).ViewClosing -= new ViewCancelEventHandler(this.OnViewClosing);
            }
            APEnvironment.ObjectMgr.ObjectAdding -= new ObjectAddingEventHandler(OnObjectAdding);
            APEnvironment.ObjectMgr.ObjectModificationRequested -= new ObjectCancelEventHandler(OnObjectModificationRequested);
            APEnvironment.ObjectMgr.ObjectMoving -= new ObjectMovingEventHandler(OnObjectMoving);
            APEnvironment.ObjectMgr.ObjectPropertyModifying -= new ObjectPropertyModifyingEventHandler(OnObjectPropertyModifying);
            APEnvironment.ObjectMgr.ObjectRemoving -= new ObjectCancelEventHandler(OnObjectRemoving);
            APEnvironment.ObjectMgr.ObjectRenaming -= new ObjectRenamingEventHandler(OnObjectRenaming);
            APEnvironment.ObjectMgr.ProjectClosed -= new ProjectClosedEventHandler(OnProjectClosed);

            // Unregistering takes this view out of the manager's lists, so a project tree closing
            // later does not try to close it again.
            DiffViewManager.Instance.UnregisterDiffView(this);

            // Structure handlers are removed before Unload may close the projects, while
            // ExistsProject can still find them.
            this.UnsubscribeFromProjectStructures();

            // The compare projects are unloaded last, which may close or delete them depending on
            // the flags given to CreateCompareProject.
            if (_leftProject != null)
            {
                this.Unload(_leftProject);
            }
            if (_rightProject != null)
            {
                this.Unload(_rightProject);
            }
        }

        #endregion

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // The labels share the width with equal margins, where the margin m is
            // _leftLabel.Left. Example: Width 800 and m 4 give each label (800 − 12) / 2 = 394.
            // The left label spans 4–398, and the right label starts at 398 + 4 = 402 and ends at
            // 796, leaving a 4-pixel margin.
            _leftLabel.Width = (Width - 3 * _leftLabel.Left)/2;
            _rightLabel.Width = (Width - 3 * _leftLabel.Left)/2;
            _rightLabel.Left = _leftLabel.Right + _leftLabel.Left;
        }

        #region keyboard event attaching

        /// <summary>
        /// Hooks KeyDown on the control and, recursively, on every child present at call time;
        /// children added later are not hooked. DetachKeyboardEvents must run on the same tree
        /// before the control is disposed so no handler stays on it.
        /// </summary>
        private void AttachKeyboardEvents(Control control)
        {
            Debug.Assert(control != null);
            control.KeyDown += new KeyEventHandler(OnKeyDown);
            foreach (Control subControl in control.Controls)
            {
                AttachKeyboardEvents(subControl);
            }
        }

        private void DetachKeyboardEvents(Control control)
        {
            Debug.Assert(control != null);
            control.KeyDown -= new KeyEventHandler(OnKeyDown);
            foreach (Control subControl in control.Controls)
            {
                DetachKeyboardEvents(subControl);
            }
        }

        #endregion

        private void OnViewClosing(object sender, ViewCancelEventArgs e)
        {
            // ViewClosing is raised for every view in the frame, so only events for this instance
            // are handled.
            if (e.View != null && (object)e.View == this)
            { // depending on option:
              // - apply changes
              // - do not apply changes
              // - cancel
                e.Cancel = !this.MaybeCommitChanges(true);

                // Closing the project tree also closes every object view and preview the manager
                // tracks. The lists are copied first, because closing a view unregisters it and
                // would otherwise change the sequence being walked.
                if (!e.Cancel && this.IsProjectDiffView)
                {
                    foreach (DiffView objectDiffView in DiffViewManager.Instance.GetObjectDiffViews().ToList())
                    { // close all object compare views that belongs to this project compare view
                        APEnvironment.Engine.Frame.CloseView(objectDiffView);
                    }
                    // close previews
                    foreach (IEditorView preview in DiffViewManager.Instance.GetObjectPreviews().ToList())
                    {
                        APEnvironment.Engine.Frame.CloseView(preview);
                    }
                    // clean up
                    DiffViewManager.Instance.Clear();
                }
            }
        }

        void OnKeyDown(object sender, KeyEventArgs e)
        {
            // Forces a tick first, so the Enabled checks below see the current state instead of
            // state up to 250 ms old.
            this.Timer1_Tick(this, EventArgs.Empty);

            if (!(sender is Control) || !((Control)sender).Focused)
            {
                return;
            }

            // Backspace goes back to the project tree, except in the three-way display, where it
            // is left to the viewer.
            if (e.KeyData == (Keys.Back))
            {
                if (this._backToProjectDiffButton.Enabled)
                {
                    if (this._threeWayMergeToggleViewButton != null && this._threeWayMergeToggleViewButton.Checked)
                    {
                        return;
                    }
                    BackToProjectDiffButton_Activate(this, EventArgs.Empty);
                }
            }
            else if (e.KeyData == (Keys.Return))
            {
                if (this._forwardToObjectButton.Enabled)
                {
                    ForwardToObjectButton_Activate(this, EventArgs.Empty);
                }
            }
            else
            {
                // All other keys go to the second handler, so the two handlers together cover
                // every key.
                this.OnKeyDown_HandleKeyData(e);
            }
        }

        private void OnKeyDown_HandleKeyData(KeyEventArgs e)
        {
            // KeyData comparisons are exact, so modifiers must match too; Space with Shift, for
            // example, matches no branch. Each branch acts only when its button is enabled,
            // exactly as a click would.
            if (e.KeyData == (Keys.Space))
            {
                if (this._acceptDiffBlockButton.Enabled)
                {
                    AcceptDiffBlockButton_Activate(this, EventArgs.Empty);
                }
            }
            else if (e.KeyData == (Keys.Space | Keys.Control))
            {
                if (this._acceptSingleDiffButton.Enabled)
                {
                    AcceptSingleDiffButton_Activate(this, EventArgs.Empty);
                }
            }
            else if (e.KeyData == (Keys.Back | Keys.Space | Keys.Control))
            {
                if (this._nextDiffButton.Enabled)
                {
                    NextDiffButton_Activate(this, EventArgs.Empty);
                }
            }
            else if (e.KeyData == (Keys.RButton | Keys.MButton | Keys.Space | Keys.Control))
            {
                if (this._previousDiffButton.Enabled)
                {
                    PreviousDiffButton_Activate(this, EventArgs.Empty);
                }
            }
        }

        #region IDiffView Members

        /// <summary>
        /// Builds the descriptor DisplayTwoProjects expects. The close and delete flags are used
        /// later by Unload.
        /// </summary>
        public ICompareProject CreateCompareProject(int nProjectHandle, string stLabel, bool bCloseProject, bool bDeleteProject)
        {
            return new CompareProjectImpl(nProjectHandle, stLabel, bCloseProject, bDeleteProject);
        }

        public void DisplayTwoProjects(ICompareProject leftProject, ICompareProject rightProject, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
        {
            // The boolean overload always turns OpposeChanges off.
            this.DisplayTwoProjects(leftProject, rightProject, new ProjectDiffOptions
            {
                IgnoreWhitespace = bIgnoreWhitespace,
                IgnoreComments = bIgnoreComments,
                IgnoreProperties = bIgnoreProperties,
                OpposeChanges = false
            });
        }

        public void DisplayTwoProjects(ICompareProject leftProject, ICompareProject rightProject, ProjectDiffOptions options)
        {
            // Both sides are required; nothing is changed if either is null.
            if (leftProject == null)
                throw new ArgumentNullException("leftProject");
            if (rightProject == null)
                throw new ArgumentNullException("rightProject");

            // Handlers are removed from the old projects' structures before the fields are
            // replaced, since unsubscribing finds the structures through those fields.
            this.UnsubscribeFromProjectStructures();

            // Only a project that is actually being replaced is unloaded. Example: old left handle
            // 3 and new left handle 3 keeps the project open; a new left handle 4 unloads the old
            // one according to its close and delete flags.
            if (_leftProject != null && _leftProject.ProjectHandle != leftProject.ProjectHandle)
            {
                Unload(_leftProject);
            }
            if (_rightProject != null && _rightProject.ProjectHandle != rightProject.ProjectHandle)
            {
                Unload(_rightProject);
            }

            _leftProject = leftProject;
            _rightProject = rightProject;

            this.SubscribeToProjectStructures();

            // Clearing the object guids stops the object guard from matching the objects of a
            // previous object comparison.
            _leftObjectGuid = Guid.Empty;
            _rightObjectGuid = Guid.Empty;

            _bIgnoreWhitespace = options.IgnoreWhitespace;
            _bIgnoreComments = options.IgnoreComments;
            _bIgnoreProperties = options.IgnoreProperties;
            // The manager knows this view from here on, so the IsReadOnly call below can answer
            // for it.
            DiffViewManager.Instance.RegisterDiffView(this);

            ProjectDiffView projectDiffView = new ProjectDiffView();
            // Set before Initialize, which builds the tree contents.
            projectDiffView.ExplicitNodeExpand = true;
            projectDiffView.Initialize(_leftProject, _rightProject, options, ObjectChangesSaved);

            // Returns false only if the prompt about the old viewer's pending changes was
            // cancelled or failed. In that case the old viewer stays and the read-only rule and
            // the empty-comparison message are skipped.
            bool bEquipped = SetEmbeddedDiffViewer(projectDiffView);
            if (!bEquipped)
            {
                return; // User canceled
            }

            // Editable only when a primary project exists, it is the left project and the manager
            // allows. Example: primary handle 3 with left handle 3 is editable if the manager
            // agrees; a left handle of 5 is read-only.
            this.ReadOnly = (APEnvironment.Engine.Projects.PrimaryProject == null)
                || (APEnvironment.Engine.Projects.PrimaryProject.Handle != _leftProject.ProjectHandle)
                || DiffViewManager.Instance.IsReadOnly(this);

            // message box if no differences
            if (projectDiffView.AdditionsCount == 0 && projectDiffView.DeletionsCount == 0 && projectDiffView.ChangesCount == 0)
            {
                // The extended message service gets a message key and both compare projects along
                // with the text. Without it a plain information box is shown.
                var messageService_3 = APEnvironment.Engine.MessageService as IMessageService3;
                if (messageService_3 != null)
                {
                    messageService_3.Information(
                        Properties.Resources.TwoProjectsAreEqual,
                        "TwoProjectsAreEqual", this._leftProject, rightProject
                    );
                }
                else
                {
                    APEnvironment.Engine.MessageService.Information(
                        Properties.Resources.TwoProjectsAreEqual);
                }
            }
        }

        /// <summary>
        /// Negative handles are skipped, and only structures implementing IProjectStructure4 get
        /// handlers. The flag is set even if none were found.
        /// </summary>
        private void SubscribeToProjectStructures()
        {
            if (this._leftProject != null && this._leftProject.ProjectHandle >= 0)
            {
                // subscribe to decide whether we can cancel project structure events
                if (APEnvironment.ObjectMgr.GetProjectStructure(this._leftProject.ProjectHandle) is IProjectStructure4 leftPS)
                {
                    leftPS.TransactionCompleted += ProjectStructure_TransactionCompleted;
                    leftPS.TransactionAborted += ProjectStructure_TransactionAborted;
                }
            }

            if (this._rightProject != null && this._rightProject.ProjectHandle >= 0)
            {
                // subscribe to decide whether we can cancel project structure events
                if (APEnvironment.ObjectMgr.GetProjectStructure(this._rightProject.ProjectHandle) is IProjectStructure4 rightPS)
                {
                    rightPS.TransactionCompleted += ProjectStructure_TransactionCompleted;
                    rightPS.TransactionAborted += ProjectStructure_TransactionAborted;
                }
            }
            _bProjectStructureSubscribed = true;
        }

        private void ProjectStructure_TransactionAborted(object sender, PSAbortEventArgs e)
        {
            // Either end of a transaction clears the latch, so the next veto in a new transaction
            // shows its message again.
            _bHadCancelledActionDuringTransaction = false;
        }

        private void ProjectStructure_TransactionCompleted(object sender, PSChangedEventArgs e)
        {
            _bHadCancelledActionDuringTransaction = false;
        }

        private void UnsubscribeFromProjectStructures()
        {
            // Cleared first, so from now on the message latch no longer suppresses repeats.
            _bProjectStructureSubscribed = false;

            if (this._leftProject != null && this._leftProject.ProjectHandle >= 0)
            {
                // GetProjectStructure is only asked for projects the object manager still has
                // open.
                if (APEnvironment.ObjectMgr.ExistsProject(this._leftProject.ProjectHandle))
                {
                    if (APEnvironment.ObjectMgr.GetProjectStructure(this._leftProject.ProjectHandle) is IProjectStructure4 leftPS)
                    {
                        leftPS.TransactionCompleted -= ProjectStructure_TransactionCompleted;
                        leftPS.TransactionAborted -= ProjectStructure_TransactionAborted;
                    }
                }
            }

            if (this._rightProject != null && this._rightProject.ProjectHandle >= 0)
            {
                if (APEnvironment.ObjectMgr.ExistsProject(this._rightProject.ProjectHandle))
                {
                    if (APEnvironment.ObjectMgr.GetProjectStructure(this._rightProject.ProjectHandle) is IProjectStructure4 rightPS)
                    {
                        rightPS.TransactionCompleted -= ProjectStructure_TransactionCompleted;
                        rightPS.TransactionAborted -= ProjectStructure_TransactionAborted;
                    }
                }
            }
        }

        public void DisplayTwoObjects(int nLeftProjectHandle, Guid leftObjectGuid, int nRightProjectHandle, Guid rightObjectGuid,
            bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties, bool bOpposeChanges, string stLeftLabel, string stRightLabel)
        {
            // The boolean overload, passing every flag, including oppose-changes, through the
            // options object.
            this.DisplayTwoObjects(nLeftProjectHandle, leftObjectGuid, nRightProjectHandle, rightObjectGuid,
                new ProjectDiffOptions { IgnoreWhitespace = bIgnoreWhitespace, IgnoreComments = bIgnoreComments, IgnoreProperties = bIgnoreProperties, OpposeChanges = bOpposeChanges },
                stLeftLabel, stRightLabel);
        }

        public void DisplayTwoObjects(int nLeftProjectHandle, Guid leftObjectGuid, int nRightProjectHandle, Guid rightObjectGuid,
            ProjectDiffOptions options, string stLeftLabel, string stRightLabel)
        {
            // The ignore flags are stored before the access and type checks, so they change even
            // when those checks end the call early.
            _bIgnoreWhitespace = options.IgnoreWhitespace;
            _bIgnoreComments = options.IgnoreComments;
            _bIgnoreProperties = options.IgnoreProperties;

            // Each failed check shows its own message and returns; in that case the viewer,
            // handles and guids are left unchanged.
            if (!DisplayTwoObjects_CheckObjectAccess(nLeftProjectHandle, leftObjectGuid, nRightProjectHandle, rightObjectGuid))
            {
                return;
            }

            IMetaObjectStub mosLeft = APEnvironment.ObjectMgr.GetMetaObjectStub(nLeftProjectHandle, leftObjectGuid);
            IMetaObjectStub mosRight = APEnvironment.ObjectMgr.GetMetaObjectStub(nRightProjectHandle, rightObjectGuid);

            
            if (!DisplayTwoObjects_CheckTypeEquality(mosLeft, mosRight))
            {
                return;
            }

            // Feeds Caption. Only the left object's name is used.
            _stLeftObject = mosLeft.Name;

            IEmbeddedDiffViewer embeddedDiffViewer = null;
            // The helper is tried first. An exception is only traced and counts as no viewer, so
            // the factory search below still runs.
            try
            {
                embeddedDiffViewer = DiffViewerFactoryHelper.INSTANCE.CreateIncludingProperties(mosLeft, mosRight, options, stLeftLabel, stRightLabel, false);
            }
            catch (Exception e3)
            {
                Trace.WriteLine(e3);
            }
            // Candidates are the factories, other than the generic one, that accept the left
            // object's type. The selectors then narrow the list, and the first remaining guid
            // wins; an empty list falls back to the generic factory. Example: two specific
            // factories accept the type and both survive, so the first in enumeration order is
            // used.
            if (embeddedDiffViewer == null)
            {
                // construct selection algorithm
                var candidateGuids = APEnvironment.CreateEmbeddedDiffViewerFactories()
                    .Where(f => f is GenericDiffViewFactory == false) // not deterministically e.g. (with SVN sub-projects)
                    .Where(f => f.AcceptsObjectType(mosLeft.ObjectType, mosLeft.EmbeddedObjectTypes))
                    .Select(f => TypeGuidAttribute.FromObject(f).Guid).ToList();
                Common.SanitizeMatchList(candidateGuids, _customizedEmbeddedDiffViewerFactorySelectors, mosLeft);

                // instantiate corresponding factory
                IEmbeddedDiffViewerFactory factory = null;
                if (candidateGuids.Count == 0)
                {
                    factory = new GenericDiffViewFactory();
                }
                else
                {
                    factory = APEnvironment.CreateEmbeddedDiffViewerFactory(candidateGuids[0]);
                }
                // The factory gets the ignore flags but not OpposeChanges; that state reaches the
                // viewer through UpdateContents when it is installed.
                embeddedDiffViewer = factory.Create(nLeftProjectHandle, leftObjectGuid, nRightProjectHandle, rightObjectGuid, this._bIgnoreWhitespace, this._bIgnoreComments, this._bIgnoreProperties, stLeftLabel, stRightLabel);
            }

            // Set before the viewer is installed, because installing calls UpdateContents with
            // this button's Checked state.
            this._opposeChangesButton.Checked = options.OpposeChanges;

            SetEmbeddedDiffViewer(embeddedDiffViewer);
            // Handles and guids are recorded only after the swap, so the object guard checks the
            // new pair.
            _leftProjectHandle = nLeftProjectHandle;
            _rightProjectHandle = nRightProjectHandle;
            _leftObjectGuid = leftObjectGuid;
            _rightObjectGuid = rightObjectGuid;

            // Same rule as for projects, but based on the left object's project handle.
            this.ReadOnly = (APEnvironment.Engine.Projects.PrimaryProject == null)
                || (APEnvironment.Engine.Projects.PrimaryProject.Handle != nLeftProjectHandle)
                || DiffViewManager.Instance.IsReadOnly(this);

            // message box if no differences
            if (embeddedDiffViewer.AdditionsCount + embeddedDiffViewer.DeletionsCount + embeddedDiffViewer.ChangesCount == 0)
            {
                // An OEM setting can hide the equal-objects message; when the key is absent the
                // message is shown.
                bool bOmitMessage = false;
                if (APEnvironment.Engine.OEMCustomization.HasValue("ProjectCompare", "OmitMessage_TwoObjectsAreEqual"))
                {
                    bOmitMessage = APEnvironment.Engine.OEMCustomization.GetBoolValue("ProjectCompare", "OmitMessage_TwoObjectsAreEqual");
                }
                if (!bOmitMessage)
                {
                    APEnvironment.Engine.MessageService.Information(
                        PELTELOR.ElreVia.ProjectCompare.Properties.Resources.TwoObjectsAreEqual);
                }
            }
        }

        private static bool DisplayTwoObjects_CheckObjectAccess(int nLeftProjectHandle, Guid leftObjectGuid, int nRightProjectHandle, Guid rightObjectGuid)
        {
            // The left object is checked first, and its failure stops the call before the right
            // one is checked, so only one error appears.
            Exception ex = APEnvironment.Engine.CheckObjectAccess(nLeftProjectHandle, leftObjectGuid, ObjectPermissionKind.Compare);
            if (ex != null)
            {
                APEnvironment.Engine.MessageService.Error(ex.Message);
                return false;
            }
            ex = APEnvironment.Engine.CheckObjectAccess(nRightProjectHandle, rightObjectGuid, ObjectPermissionKind.Compare);
            if (ex != null)
            {
                APEnvironment.Engine.MessageService.Error(ex.Message);
                return false;
            }
            return true;
        }

        private static bool DisplayTwoObjects_CheckTypeEquality(IMetaObjectStub mosLeft, IMetaObjectStub mosRight)
        {
            // A direct match needs the same object type and embedded-type arrays that are both
            // null, or both present with the same length and the same elements in order. Example:
            // [A, B] against [B, A] is not a direct match and falls through to the comparer check.
            bool bCanCompare =
                (mosLeft.ObjectType == mosRight.ObjectType)
                && ((mosLeft.EmbeddedObjectTypes != null) == (mosRight.EmbeddedObjectTypes != null))
                && (mosLeft.EmbeddedObjectTypes == null || mosLeft.EmbeddedObjectTypes.Length == mosRight.EmbeddedObjectTypes.Length);
            if (bCanCompare)
            {
                if (mosLeft.EmbeddedObjectTypes != null)
                {
                    for (int i = 0; i < mosLeft.EmbeddedObjectTypes.Length; ++i)
                    {
                        if (mosLeft.EmbeddedObjectTypes[i] != mosRight.EmbeddedObjectTypes[i])
                        {
                            bCanCompare = false;
                            break;
                        }
                    }
                }
            }

            if (!bCanCompare)
            {
                // If no direct match exists, the pair can still be compared when at least one
                // registered comparer accepts both sides.
                bCanCompare =
                    APEnvironment.CreateObjectComparers().Where(f => f.AcceptsObjectType(mosLeft.ObjectType, mosLeft.EmbeddedObjectTypes)).Where(f => f.AcceptsObjectType(mosRight.ObjectType, mosRight.EmbeddedObjectTypes)).Count() > 0;
            }

            if (!bCanCompare)
            {
                // As with the equal message, an OEM setting can hide the error; false is returned
                // either way.
                bool bOmitMessage = false;
                if (APEnvironment.Engine.OEMCustomization.HasValue("ProjectCompare", "OmitMessage_CannotCompareDifferentObjectTypes"))
                {
                    bOmitMessage = APEnvironment.Engine.OEMCustomization.GetBoolValue("ProjectCompare", "OmitMessage_CannotCompareDifferentObjectTypes");
                }
                if (!bOmitMessage)
                {
                    APEnvironment.Engine.MessageService.Error(
                        PELTELOR.ElreVia.ProjectCompare.Properties.Resources.CannotCompareDifferentObjectTypes);
                }
            }
            return bCanCompare;
        }

        public bool IsDirty()
        {
            // Without a viewer there is nothing pending, so the view reports false.
            if (_currentEmbeddedDiffViewer != null)
                return _currentEmbeddedDiffViewer.IsDirty();
            return false;
        }

        #endregion

        public void ApplyAcceptions()
        {
            if (_currentEmbeddedDiffViewer != null)
            {
                try
                {
                    // The noisy flag lets edits on the compared objects through while Finish
                    // writes them, but structural vetoes still apply. No modification claim is
                    // released here.
                    _bDuringAcceptNoisy = true;
                    _currentEmbeddedDiffViewer.Finish(true);
                }
                finally
                {
                    _bDuringAcceptNoisy = false;
                    AllChangesSaved?.Invoke(this);
                }
            }
        }

        private void Unload(ICompareProject compareProject)
        {
            if (compareProject == null)
            {
                return;
            }
            try
            {
                // Set before anything is closed, so OnProjectClosed ignores the close triggered
                // below. The finally block clears it even after the early return.
                _bDuringUnload = true;
                IProject project = APEnvironment.Engine.Projects.GetProjectByHandle(compareProject.ProjectHandle);
                // A project that is no longer open is left alone; neither close nor delete runs.
                if (project == null)
                {
                    return;
                }
                // The project is closed before its file is deleted.
                if (compareProject.CloseProject)
                {
                    project.Close();
                }
                if (compareProject.DeleteProject)
                {
                    AuthFile.Delete(project.Path);
                }
            }
            catch
            {
            }
            finally
            {
                _bDuringUnload = false;
            }
        }

        /// <summary>
        /// Returns false only when the old viewer's pending changes could not be settled; the old
        /// viewer then stays. The old viewer is taken down in reverse of its setup: events
        /// unhooked, keys detached, panel cleared, control disposed. A null argument just empties
        /// the host.
        /// </summary>
        private bool SetEmbeddedDiffViewer(IEmbeddedDiffViewer embeddedDiffViewer)
        {
            try
            {
                // The wait cursor covers the commit prompt and the new viewer's setup. The finally
                // block restores it on every path, including the cancel return.
                this.Cursor = Cursors.WaitCursor;
                if (_currentEmbeddedDiffViewer != null)
                {
                    if (!this.MaybeCommitChanges(true))
                    {
                        return false; // Cancel
                    }
                    if (_currentEmbeddedDiffViewer is ProjectDiffView)
                    {
                        ((ProjectDiffView)_currentEmbeddedDiffViewer).TreeDoubleClick -= new EventHandler(OnProjectDiffViewTreeDoubleClick);
                        ((ProjectDiffView)_currentEmbeddedDiffViewer).TreeClick -= new EventHandler(OnProjectDiffViewTreeClick);
                        ((ProjectDiffView)_currentEmbeddedDiffViewer).Click -= new EventHandler(OnProjectDiffViewClick);
                    }
                    // Key handlers are detached before the control is disposed, mirroring
                    // AttachKeyboardEvents on the same tree.
                    this.DetachKeyboardEvents(_currentEmbeddedDiffViewer.EmbeddedControl);
                    _hostPanel.Controls.Clear();
                    _currentEmbeddedDiffViewer.EmbeddedControl?.Dispose();
                    _currentEmbeddedDiffViewer = null;
                }

                if (embeddedDiffViewer != null)
                {
                    this.SetEmbeddedDiffViewer_UpdateGlobalInstance(embeddedDiffViewer);                    
                }
                
                return true;
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }        

        private void SetEmbeddedDiffViewer_UpdateGlobalInstance(IEmbeddedDiffViewer embeddedDiffViewer)
        {
                    // The control fills the host panel. It goes in after Controls.Clear, so it is
                    // the only child until a read-only banner is added.
                    embeddedDiffViewer.EmbeddedControl.Dock = DockStyle.Fill;
                    _hostPanel.Controls.Add(embeddedDiffViewer.EmbeddedControl);

                    _currentEmbeddedDiffViewer = embeddedDiffViewer;
                    // The new viewer is filled using the oppose-changes button's current state,
                    // which is why callers set that button before installing.
                    this._currentEmbeddedDiffViewer.UpdateContents(this._opposeChangesButton.Checked);

                    // Keys are hooked on the viewer's control tree and focus moves there, so the
                    // shortcuts in OnKeyDown work at once.
                    this.AttachKeyboardEvents(_currentEmbeddedDiffViewer.EmbeddedControl);
                    _currentEmbeddedDiffViewer.EmbeddedControl.Focus();

                    if (_currentEmbeddedDiffViewer is ProjectDiffView)
                    {
                        ProjectDiffView projectDiffView = (ProjectDiffView)_currentEmbeddedDiffViewer;
                        // Restores the last selection remembered from clicks or forward
                        // navigation.
                        projectDiffView.SelectDiffNode(_selectedObjectGuid, true);
                        projectDiffView.TreeDoubleClick += new EventHandler(OnProjectDiffViewTreeDoubleClick);
                        projectDiffView.TreeClick += new EventHandler(OnProjectDiffViewTreeClick);
                        projectDiffView.Click += new EventHandler(OnProjectDiffViewClick);
                        this._compareObjectsModeButton.Enabled = true;
                        this._compareObjectsPerformButton.Visible = false;

                        // Outside object-compare mode, the static left and right picks shared by
                        // all project trees are cleared.
                        if (!ObjectCompareMode)
                        {
                            ProjectDiffView.ProjectDiffViewNodeLeft = null;
                            ProjectDiffView.ProjectDiffViewNodeRight = null;
                        }
                    }
                    else
                    {
                        // Object-compare mode applies only to the project tree, so it is switched
                        // off for any other viewer.
                        this._compareObjectsModeButton.Enabled = false;
                        this._compareObjectsModeButton.Checked = false;
                        this._compareObjectsPerformButton.Visible = false;

                        IEmbeddedDiffViewerWithConflictResolution replacement = Common.FindConflictViewer(_currentEmbeddedDiffViewer, true);
                        // A bit test. Example: modes LeftToRight | ThreeWay pass because the
                        // ThreeWay bit is set; LeftToRight alone does not, and no three-way
                        // buttons are built.
                        if (replacement is IEmbeddedDiffViewer2 && (((IEmbeddedDiffViewer2)replacement).SupportedDisplayModes & DiffDisplayMode.ThreeWay) == DiffDisplayMode.ThreeWay)
                        { // three way merge is supported, so we build our own control
                            
                            this._conflictDiffViewer = replacement;
                            this.InitializeThreeWayControls();                            
                        }
                    }            
        }

        private void OnProjectDiffViewTreeDoubleClick(object sender, EventArgs e)
        {
            // Uses the forward button's enablement as last set by the timer, so a double-click
            // does nothing when forwarding is not possible.
            if (this._forwardToObjectButton.Enabled)
            {
                ForwardToObjectButton_Activate(sender, e);
            }
        }

        private void OnProjectDiffViewTreeClick(object sender, EventArgs e)
        {
            if (_currentEmbeddedDiffViewer is ProjectDiffView)
            {
                _selectedObjectGuid = ((ProjectDiffView)_currentEmbeddedDiffViewer).SelectedObjectGuid;
            }
            // In object-compare mode the click also goes to the tree's own handling. The cast
            // assumes the project tree is installed, which holds whenever this handler is
            // attached.
            if (ObjectCompareMode)
                ((ProjectDiffView)_currentEmbeddedDiffViewer).HandleClick();
        }

        private void OnProjectDiffViewClick(object sender, EventArgs e)
        {
            if (_currentEmbeddedDiffViewer is ProjectDiffView)
            {
                _selectedObjectGuid = ((ProjectDiffView)_currentEmbeddedDiffViewer).SelectedObjectGuid;
            }
        }

        /// <summary>
        /// Returns true when the viewer was settled, whether accepted, discarded or not dirty, and
        /// false on cancel or error; callers treat false as "stop". The prompt appears only when
        /// the viewer is dirty and the view is not closing. The timer restarts in the finally block
        /// on every path.
        /// </summary>
        private bool MaybeCommitChanges(bool allowCancel)
        {
            try
            {
                this._timer?.Stop(); // avoid commit during commit

                if (_currentEmbeddedDiffViewer != null
                    && _currentEmbeddedDiffViewer.IsDirty()
                    && !_duringClose)
                {
                    // Without cancel only Yes or No can be answered; Yes is the default.
                    PromptChoice choices = allowCancel ? PromptChoice.YesNoCancel : PromptChoice.YesNo;
                    switch (APEnvironment.Engine.MessageService.Prompt(
                        Properties.Resources.PromptCommitChanges, choices, PromptResult.Yes))
                    {
                        case PromptResult.Yes:  // Accept
                            try
                            {
                                _bDuringAccept = true;
                                _currentEmbeddedDiffViewer.Finish(true);
                                // After a successful accept nothing is pending, so the
                                // modification claim is given up.
                                DiffViewManager.Instance.ReleaseModification(this);
                            }
                            finally
                            {
                                _bDuringAccept = false;
                                AllChangesSaved?.Invoke(this);
                            }
                            return true;
                        case PromptResult.No:  // Do not accept
                            // No discards the pending edits, and the view then carries on as if
                            // saved.
                            _currentEmbeddedDiffViewer.Finish(false);
                            AllChangesSaved?.Invoke(this);
                            return true;
                        case PromptResult.Cancel:
                        default:
                            // Cancel and any other prompt result keep the viewer and its edits as
                            // they are.
                            return false;
                    }
                }
                // Also reached when closing: pending edits are then discarded without a prompt,
                // because CommitChanges already settled them before setting _duringClose.
                _currentEmbeddedDiffViewer?.Finish(false);
                AllChangesSaved?.Invoke(this);
                return true;
            }
            catch (Exception e)
            {
                // Errors from Finish or the prompt are shown and returned as false, which the
                // callers handle like a cancel.
                APEnvironment.Engine.MessageService.Error(e.Message);
                return false;
            }
            finally
            {
                this._timer?.Start();
            }
        }

        internal bool IsProjectDiffView
        {
            get
            {
                return CurrentEmbeddedDiffViewer is ProjectDiffView;
            }
        }

        private void Timer1_Tick(object sender, EventArgs e)
        {
            if (_currentEmbeddedDiffViewer == null)
            {
                return;
            }

            // The back button is enabled on any object comparison, but visible only while the
            // manager has a project tree to return to.
            this._backToProjectDiffButton.Enabled = !IsProjectDiffView;
            this._backToProjectDiffButton.Visible = !IsProjectDiffView && DiffViewManager.Instance.ProjectDiffView != null;
            // !back.Enabled equals IsProjectDiffView, so forwarding needs the project tree and the
            // tree's own CanForwardToObject. The cast is evaluated only after that check.
            this._forwardToObjectButton.Enabled = !this._backToProjectDiffButton.Enabled && IsProjectDiffView &&
                ((ProjectDiffView)_currentEmbeddedDiffViewer).CanForwardToObject;
            this._forwardToObjectButton.Visible = IsProjectDiffView;
            this._nextDiffButton.Enabled = _currentEmbeddedDiffViewer.CanNextDiff;
            this._previousDiffButton.Enabled = _currentEmbeddedDiffViewer.CanPreviousDiff;
            // The accept buttons also need the view to be writable. UpdateThreeWayMergeControls
            // below may then narrow two of them further.
            this._acceptDiffBlockButton.Enabled = !this.ReadOnly && _currentEmbeddedDiffViewer.CanAcceptBlock;
            this._acceptSingleDiffButton.Enabled = !this.ReadOnly && _currentEmbeddedDiffViewer.CanAcceptSingle;
            this._acceptPropDiffButton.Enabled = !this.ReadOnly && _currentEmbeddedDiffViewer.CanAcceptProperties;
            this._opposeChangesButton.Enabled = _currentEmbeddedDiffViewer.CanOpposeChanges;
            this._compareObjectsModeButton.Enabled = IsProjectDiffView;
            // The mode button's state is driven from the static flag on each tick, so every
            // DiffView instance shows the same mode.
            this._compareObjectsModeButton.Checked = IsProjectDiffView && ObjectCompareMode;
            this._compareObjectsPerformButton.Visible =
                IsProjectDiffView && ObjectCompareMode && ((ProjectDiffView)_currentEmbeddedDiffViewer).ReadyToObjectCompare;
            _leftLabel.Text = _currentEmbeddedDiffViewer.LeftLabel;
            _rightLabel.Text = _currentEmbeddedDiffViewer.RightLabel;
            // Example: with the resource texts, the result reads like "Ignore whitespace: On".
            _ignoreWhitespaceItem.Text = string.Format("{0}: {1}", Properties.Resources.IgnoreWhitespace, _bIgnoreWhitespace ? Properties.Resources.On : Properties.Resources.Off);
            _ignoreCommentsItem.Text = string.Format("{0}: {1}", Properties.Resources.IgnoreComments, _bIgnoreComments ? Properties.Resources.On : Properties.Resources.Off);
            _ignorePropertiesItem.Text = string.Format("{0}: {1}", Properties.Resources.IgnoreProperties, _bIgnoreProperties ? Properties.Resources.On : Properties.Resources.Off);
            // Grey text marks an option the current viewer cannot apply, even when it is switched
            // on.
            _ignoreWhitespaceItem.ForeColor = _currentEmbeddedDiffViewer.CanHandleIgnoreWhitespace ? SystemColors.WindowText : SystemColors.GrayText;
            _ignoreCommentsItem.ForeColor = _currentEmbeddedDiffViewer.CanHandleIgnoreComments ? SystemColors.WindowText : SystemColors.GrayText;
            _ignorePropertiesItem.ForeColor = _currentEmbeddedDiffViewer.CanHandleIgnoreProperties ? SystemColors.WindowText : SystemColors.GrayText;
            // Each counter uses a resource format string with the viewer's count as its argument.
            _additionsItem.Text = String.Format(Properties.Resources.AdditionsCount, _currentEmbeddedDiffViewer.AdditionsCount);
            _deletionsItem.Text = String.Format(Properties.Resources.DeletionsCount, _currentEmbeddedDiffViewer.DeletionsCount);
            _changesItem.Text = String.Format(Properties.Resources.ChangesCount, _currentEmbeddedDiffViewer.ChangesCount);

            this.UpdateThreeWayMergeControls();
            // Runs last, so the modification claim reflects the dirty state after this tick's
            // updates.
            this.MaybeRequestReleaseModification();
        }

        private void NextDiffButton_Activate(object sender, EventArgs e)
        {
            // Navigation is followed by a direct tick, so the button states match the new position
            // at once.
            _currentEmbeddedDiffViewer.NextDiff();
            Timer1_Tick(this, EventArgs.Empty);
        }

        private void PreviousDiffButton_Activate(object sender, EventArgs e)
        {
            _currentEmbeddedDiffViewer.PreviousDiff();
            Timer1_Tick(this, EventArgs.Empty);
        }

        private void AcceptPropDiffButton_Activate(object sender, EventArgs e)
        {
            // Goes through HandleModification like every accept, so it runs only once modification
            // rights are granted.
            HandleModification(_currentEmbeddedDiffViewer.AcceptProperties);
        }

        internal void ThreeWayMergeToggleView_Clicked(object sender, EventArgs e)
        {
            // Pending edits must be settled before the display mode changes; cancelling leaves the
            // mode as it was.
            if (!this.MaybeCommitChanges(true))
            {
                return;
            }

            this._currentEmbeddedDiffViewer.UpdateContents(this._opposeChangesButton.Checked);

            // Only viewers with IEmbeddedDiffViewer2 can switch modes, and for others the toggle's
            // Checked state is not flipped. Both modes carry the NoChangesOnLeft flag.
            IEmbeddedDiffViewer2 draw = this._currentEmbeddedDiffViewer as IEmbeddedDiffViewer2;
            if (draw != null)
            {
                this._threeWayMergeToggleViewButton.Checked = !this._threeWayMergeToggleViewButton.Checked;
                if (this._threeWayMergeToggleViewButton.Checked)
                {
                    draw.SetDisplayMode(DiffDisplayMode.ThreeWay | DiffDisplayMode.NoChangesOnLeft); // bit mask
                }
                else
                {
                    draw.SetDisplayMode(DiffDisplayMode.LeftToRight | DiffDisplayMode.NoChangesOnLeft); // bit mask
                }
            }

            this.UpdateThreeWayMergeControls();
        }

        private void ThreeWayMergeButtons_Clicked(object sender, EventArgs e)
        {
            // The conflict viewer is looked up fresh instead of using the stored field, so the
            // action goes to the viewer installed now.
            IEmbeddedDiffViewerWithConflictResolution draw = Common.FindConflictViewer(_currentEmbeddedDiffViewer, false);

            if (draw == null)
            {
                return;
            }

            ButtonItem bi = sender as ButtonItem; // we know the item so we can pick out a tag to figure out which button was clicked
            if (bi == null)
            {
                return;
            }

            string tag = bi.Tag as string; // we've set a tag for each of the buttons
            if (tag == null)
            {
                return;
            }

            // An unknown tag matches no case and nothing happens. Each action is passed as a
            // method group, so it runs only if HandleModification obtains rights.
            switch (tag)
            {
                case "UseLeft":
                    this.HandleModification(draw.UseLeft);
                    break;
                case "UseLeftBlock":
                    this.HandleModification(draw.UseLeftBlock);
                    break;
                case "UseRight":
                    this.HandleModification(draw.UseRight);
                    break;
                case "UseRightBlock":
                    this.HandleModification(draw.UseRightBlock);
                    break;
                case "UseLeftBeforeRight":
                    this.HandleModification(draw.UseLeftBeforeRightBlock);
                    break;
                case "UseRightBeforeLeft":
                    this.HandleModification(draw.UseRightBeforeLeftBlock);
                    break;
            }
        }

        private void AcceptDiffBlockButton_Activate(object sender, EventArgs e)
        {
            // Block acceptance, guarded by the same modification rule as every other edit.
            HandleModification(_currentEmbeddedDiffViewer.AcceptBlock);
        }

        private void AcceptSingleDiffButton_Activate(object sender, EventArgs e)
        {
            // Single-difference acceptance, guarded by the same modification rule as every other
            // edit.
            HandleModification(_currentEmbeddedDiffViewer.AcceptSingle);
        }

        private void HandleModification(Action action)
        {
            // If the manager refuses, nothing happens and no message is shown here. When granted,
            // the action runs and the view refreshes at once.
            if (DiffViewManager.Instance.RequestModification(this))
            {
                action();
                Timer1_Tick(this, EventArgs.Empty);

                // If the action left nothing pending, the rights are released immediately so
                // another view can claim them.
                if (!IsDirty())
                {
                    DiffViewManager.Instance.ReleaseModification(this);
                }
            }
        }

        internal void ToggleOpposeChanges()
        {
            // Flips the button, then runs the handler as a click would, where AutoToggle has
            // already flipped the state.
            this._opposeChangesButton.Checked = !this._opposeChangesButton.Checked;
            OpposeChangesButton_Activate(null, null);
        }

        private void OpposeChangesButton_Activate(object sender, EventArgs e)
        {
            if (this.MaybeCommitChanges(true))
            {
                _currentEmbeddedDiffViewer.UpdateContents(this._opposeChangesButton.Checked);
            }
            else
            {
                // A cancelled commit undoes the flip. Example: unchecked, click makes it checked,
                // cancel makes it unchecked again, and the option saved below is false.
                this._opposeChangesButton.Checked = !this._opposeChangesButton.Checked;
            }

            // Saved after the possible rollback, so the stored option always matches the button.
            OptionsHelper.OpposeChanges = this._opposeChangesButton.Checked;
        }

        private void CompareObjectsModeButton_Activate(object sender, EventArgs e)
        {
            // A static flag shared by every DiffView. The timer's next tick restores the button
            // from it if anything else changed the button.
            ObjectCompareMode = !ObjectCompareMode;
            this._compareObjectsModeButton.Checked = ObjectCompareMode;

            if (_currentEmbeddedDiffViewer is ProjectDiffView)
            {
                if (this._compareObjectsModeButton.Checked)
                { // in on mode the diff tree must not have any nodes selected by default
                    ((ProjectDiffView)_currentEmbeddedDiffViewer).SelectedObjectGuid = Guid.Empty;
                    this._compareObjectsPerformButton.Visible = false;
                }
                else
                {
                    // empty button and box states correctly
                    ((ProjectDiffView)_currentEmbeddedDiffViewer).UnselectNodes();
                }
            }
        }

        private void ForwardToObjectButton_Activate(object sender, EventArgs e)
        {
            // Both the forward button and the perform button call this handler. Key presses and
            // tree double-clicks arrive with other senders and take the forward branch.
            if (_currentEmbeddedDiffViewer is ProjectDiffView)
            {
                ProjectDiffView projectDiffView = (ProjectDiffView)_currentEmbeddedDiffViewer;
                if (_currentEmbeddedDiffViewer is ProjectDiffView)
                {
                    _selectedObjectGuid = ((ProjectDiffView)_currentEmbeddedDiffViewer).SelectedObjectGuid; // [TPA-17309-210210] this is an immediate change
                }
                int nLeftProjectHandleNew;
                int nRightProjectHandleNew;
                Guid leftObjectGuidNew;
                Guid rightObjectGuidNew;
                AcceptState acceptState;
                bool bFind;

                // The perform button compares the two objects picked in object-compare mode; every
                // other sender uses the tree's forward target.
                if (sender != null && sender.Equals(_compareObjectsPerformButton))
                {
                    bFind = projectDiffView.GetSelectedObjects(out nLeftProjectHandleNew, out leftObjectGuidNew,
                        out nRightProjectHandleNew, out rightObjectGuidNew, out acceptState);
                }
                else
                {
                    // find enclosing IEmbeddedDiffViewer
                    bFind = projectDiffView.GetForwardToObjectTarget(out nLeftProjectHandleNew, out leftObjectGuidNew,
                        out nRightProjectHandleNew, out rightObjectGuidNew, out acceptState);
                }
                // When no target is found, nothing opens and the view stays on the tree.
                if (bFind)
                {
                    ForwardToObjectButton_Activate_DoIt(projectDiffView, nLeftProjectHandleNew, leftObjectGuidNew,
                        nRightProjectHandleNew, rightObjectGuidNew);
                }
            }
        }

        private void ForwardToObjectButton_Activate_DoIt(ProjectDiffView projectDiffView, int nLeftProjectHandleNew, Guid leftObjectGuidNew,
            int nRightProjectHandleNew, Guid rightObjectGuidNew)
        {
            // A side whose guid is empty has no counterpart, so the existing object opens as a
            // plain editor preview instead of a comparison.
            if (leftObjectGuidNew != Guid.Empty && rightObjectGuidNew == Guid.Empty)
            { // there is no object on right hand side
                ActivateExistingOrCreateNewPreview(nLeftProjectHandleNew, leftObjectGuidNew);
            }
            else if (leftObjectGuidNew == Guid.Empty && rightObjectGuidNew != Guid.Empty)
            { // there is no object on left hand side
                ActivateExistingOrCreateNewPreview(nRightProjectHandleNew, rightObjectGuidNew);
            }
            else
            {
                var frame = APEnvironment.Engine.Frame as IFrame5;
                // Without IFrame5 the search yields null and a new comparison is opened. The
                // instance data is built the same way as in OpenEmbeddedDiffView, so a match means
                // the same pair.
                IView diffViewInstance = frame?.GetViews().Where(p => p is IDiffView).FirstOrDefault(q => frame.GetViewInfo(q).InstanceData ==
                    Common.GetInstanceDataString(nLeftProjectHandleNew, leftObjectGuidNew, nRightProjectHandleNew, rightObjectGuidNew));
                if (diffViewInstance != null)
                {
                    APEnvironment.Engine.Frame.ActiveView = diffViewInstance;
                }
                else
                {
                    // open new one according to option and keep track of this new one
                    string leftLabel = string.Format("{0} @ {1}",
                        APEnvironment.ObjectMgr.GetMetaObjectStub(nLeftProjectHandleNew, leftObjectGuidNew).Name,
                        projectDiffView.LeftLabel);
                    string rightLabel = string.Format("{0} @ {1}",
                        APEnvironment.ObjectMgr.GetMetaObjectStub(nRightProjectHandleNew, rightObjectGuidNew).Name,
                        projectDiffView.RightLabel);
                    // Opens a separate view and leaves this tree in place. It uses the stored
                    // oppose option, which the toggle handler keeps equal to the button.
                    this.DisplayTwoObjectsNonExclusive(nLeftProjectHandleNew, leftObjectGuidNew,
                        nRightProjectHandleNew, rightObjectGuidNew, _bIgnoreWhitespace, _bIgnoreComments, _bIgnoreProperties,
                        OptionsHelper.OpposeChanges, leftLabel, rightLabel);
                }
            }
        }

        /// <summary>
        /// Activate existing preview or Create new one if it is not on the frame.
        /// </summary>
        /// <param name="nProjectHandle">The project handle of the object for which the preview should be activated.</param>
        /// <param name="objectGuid">The guid of the object for which the preview should be activated.</param>
        private void ActivateExistingOrCreateNewPreview(int nProjectHandle, Guid objectGuid)
        {
            // Any frame view whose instance data matches the handle and guid is reused.
            string instanceData = Common.GetInstanceDataString(nProjectHandle, objectGuid);
            // preview existing?
            var frame = APEnvironment.Engine.Frame as IFrame5;
            IView existingPreview = frame?.GetViews().Where(q => frame.GetViewInfo(q).InstanceData == instanceData).FirstOrDefault();
            if (existingPreview != null)
            {
                APEnvironment.Engine.Frame.ActiveView = existingPreview;
            }
            else
            {
                // new one otherwise
                IMetaObjectStub metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
                var frameInner = APEnvironment.Engine.Frame;
                Guid factoryGuid = frameInner.ViewFactoryManager.GetDefaultEditorViewFactory(
                    metaObject.ObjectType, metaObject.EmbeddedObjectTypes);
                // The object type's default editor opens the preview. Registering it lets
                // OnViewClosing close it together with the project tree.
                IEditorView newPreview = frameInner.OpenEditorView(metaObject, factoryGuid, instanceData);
                if (newPreview != null)
                {
                    newPreview.Control.Focus();
                    APEnvironment.Engine.Frame.UpdateCaption(newPreview);
                    DiffViewManager.Instance.RegisterPreview(newPreview);
                }
            }
        }

        private void BackToProjectDiffButton_Activate(object sender, EventArgs e)
        {
            if (DiffViewManager.Instance.ProjectDiffView != null)
            {
                // Only activates the registered tree; this object comparison stays open.
                APEnvironment.Engine.Frame.ActiveView = DiffViewManager.Instance.ProjectDiffView;
            }
        }

        #region ICommitChanges Members

        public bool CommitChanges(int projectHandle, bool duringProjectClose, bool allowCancel)
        {
            // Only the left project counts, since only the left side can be editable. Example:
            // left handle 3 and a call for handle 5 returns true and does nothing.
            if (this._leftProject != null && this._leftProject.ProjectHandle == projectHandle)
            {
                bool bOk = this.MaybeCommitChanges(allowCancel);
                if (bOk && duringProjectClose)
                {
                    // Set before CloseView, so the MaybeCommitChanges triggered by OnViewClosing
                    // does not prompt again.
                    _duringClose = true;
                    APEnvironment.Engine.Frame.CloseView(this);
                }
                return bOk;
            }
            return true;
        }

        #endregion 
        private void OpenEmbeddedDiffView(int nLeftProjectHandle, Guid leftObjectGuid, int nRightProjectHandle, Guid rightObjectGuid,
                bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties, bool bOpposeChanges, string stLeftLabel, string stRightLabel)
        {
            // The frame opens a view for this instance data or returns an existing one. A result
            // that is not an IDiffView gets nothing displayed.
            var diffView = APEnvironment.Engine.Frame.OpenView(Common.GUID_DIFFVIEWFACTORY, Common.GetInstanceDataString(nLeftProjectHandle, leftObjectGuid, nRightProjectHandle, rightObjectGuid)) as IDiffView;
            if (diffView != null)
            {
                diffView.DisplayTwoObjects(nLeftProjectHandle, leftObjectGuid, nRightProjectHandle, rightObjectGuid,
                    bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties, bOpposeChanges, stLeftLabel, stRightLabel);
                diffView.Control.Focus();
                APEnvironment.Engine.Frame.UpdateCaption(diffView);
            }
        }

        // externally called method
        public void DisplayTwoObjectsNonExclusive(int nLeftProjectHandle, Guid leftObjectGuid, int nRightProjectHandle, Guid rightObjectGuid,
            bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties, bool bOpposeChanges, string stLeftLabel, string stRightLabel)
        {
            // Also overwrites this view's ignore flags, although the comparison itself opens in
            // another view and this view's viewer stays as it is.
            _bIgnoreWhitespace = bIgnoreWhitespace;
            _bIgnoreComments = bIgnoreComments;
            _bIgnoreProperties = bIgnoreProperties;

            Exception ex = APEnvironment.Engine.CheckObjectAccess(nLeftProjectHandle, leftObjectGuid, ObjectPermissionKind.Compare);
            if (ex != null)
            {
                APEnvironment.Engine.MessageService.Error(ex.Message);
                return;
            }
            ex = APEnvironment.Engine.CheckObjectAccess(nRightProjectHandle, rightObjectGuid, ObjectPermissionKind.Compare);
            if (ex != null)
            {
                APEnvironment.Engine.MessageService.Error(ex.Message);
                return;
            }

            // Same type rule as DisplayTwoObjects, but the error text comes from this caller.
            if (!DisplayTwoObjectsNonExclusive_CheckEqualType(nLeftProjectHandle, leftObjectGuid, nRightProjectHandle, rightObjectGuid))
            {
                bool bOmitMessage = false;
                if (APEnvironment.Engine.OEMCustomization.HasValue("ProjectCompare", "OmitMessage_CannotCompareDifferentObjectTypes"))
                {
                    bOmitMessage = APEnvironment.Engine.OEMCustomization.GetBoolValue("ProjectCompare", "OmitMessage_CannotCompareDifferentObjectTypes");
                }
                if (!bOmitMessage)
                {
                    APEnvironment.Engine.MessageService.Error(
                        PELTELOR.ElreVia.ProjectCompare.Properties.Resources.CannotCompareDifferentObjectTypes);
                }
                return;
            }

            this.OpenEmbeddedDiffView(nLeftProjectHandle, leftObjectGuid, nRightProjectHandle, rightObjectGuid,
                bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties, bOpposeChanges, stLeftLabel, stRightLabel);
        }

        /// <summary>
        /// Repeats the rule of DisplayTwoObjects_CheckTypeEquality with stubs it loads itself, and
        /// shows no message.
        /// </summary>
        private static bool DisplayTwoObjectsNonExclusive_CheckEqualType(int nLeftProjectHandle, Guid leftObjectGuid, int nRightProjectHandle, Guid rightObjectGuid)
        {
            IMetaObjectStub mosLeft = APEnvironment.ObjectMgr.GetMetaObjectStub(nLeftProjectHandle, leftObjectGuid);
            IMetaObjectStub mosRight = APEnvironment.ObjectMgr.GetMetaObjectStub(nRightProjectHandle, rightObjectGuid);
            bool bCanCompare =
                (mosLeft.ObjectType == mosRight.ObjectType)
                && ((mosLeft.EmbeddedObjectTypes != null) == (mosRight.EmbeddedObjectTypes != null))
                && (mosLeft.EmbeddedObjectTypes == null || mosLeft.EmbeddedObjectTypes.Length == mosRight.EmbeddedObjectTypes.Length);
            if (bCanCompare)
            {
                if (mosLeft.EmbeddedObjectTypes != null)
                {
                    for (int i = 0; i < mosLeft.EmbeddedObjectTypes.Length; ++i)
                    {
                        if (mosLeft.EmbeddedObjectTypes[i] != mosRight.EmbeddedObjectTypes[i])
                        {
                            bCanCompare = false;
                            break;
                        }
                    }
                }
            }

            if (!bCanCompare)
            {
                bCanCompare =
                    APEnvironment.CreateObjectComparers().Where(f => f.AcceptsObjectType(mosLeft.ObjectType, mosLeft.EmbeddedObjectTypes)).Where(f => f.AcceptsObjectType(mosRight.ObjectType, mosRight.EmbeddedObjectTypes)).Count() > 0;
            }
            return bCanCompare;
        }

        public IEmbeddedDiffViewer CurrentEmbeddedDiffViewer { get { return _currentEmbeddedDiffViewer; } }

        private void AddReadOnlyLabel()
        {
            // Any existing banner is removed first, so at most one is present.
            if (_lbReadOnly != null)
            { RemoveReadOnlyLabel(); }

            this._lbReadOnly = new LinkLabel
            {
                Text = Properties.Resources.ReadOnlyText,
                BorderStyle = BorderStyle.FixedSingle,
                AutoEllipsis = true,
                TextAlign = ContentAlignment.MiddleLeft,
                Height = 32,
                Dock = DockStyle.Top,
                ForeColor = Color.FromArgb(159, 96, 0),
                BackColor = Color.FromArgb(254, 239, 179)
            };

            // The link reacts only if a modifiable view exists when the banner is created;
            // otherwise clicks do nothing.
            if (DiffViewManager.Instance.ModifiableDiffView != null)
            {
                _lbReadOnly.LinkClicked += OnReadOnlyLinkClicked;
            }

            _hostPanel.Controls.Add(_lbReadOnly);
        }

        private void OnReadOnlyLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The modifiable view is checked again, because it may have gone away since the banner
            // was built.
            if (DiffViewManager.Instance.ModifiableDiffView != null)
            {
                APEnvironment.Engine.Frame.ActiveView = DiffViewManager.Instance.ModifiableDiffView;
            }
        }

        private void RemoveReadOnlyLabel()
        {
            // With no banner present this only clears the field.
            if (_lbReadOnly != null)
            {
                _hostPanel.Controls.Remove(_lbReadOnly);
                _lbReadOnly.LinkClicked -= OnReadOnlyLinkClicked;
            }
            _lbReadOnly = null;
        }

        #region INotifyOnVisibilityChanged Members
        /// <summary>
        /// Latch against re-entry: a visibility notification raised during the recomputation below
        /// is ignored.
        /// </summary>
        bool _bDuringVisibleChanged = false;

        public void OnVisibilityChanged(bool bVisible)
        {         
            IEmbeddedDiffViewer2 tmp = CurrentEmbeddedDiffViewer as IEmbeddedDiffViewer2;
            // Only a project tree that becomes visible is recomputed, and only when its accept
            // state is null or All. The code expects ProjectDiffView to implement
            // IEmbeddedDiffViewer2, since tmp is used without a null check.
            if (CurrentEmbeddedDiffViewer is ProjectDiffView && bVisible)
            {
                if (tmp.CurrentAcceptState == null || tmp.CurrentAcceptState == AcceptState.All)
                {
                    if (!_bDuringVisibleChanged)  // during Compute (DisplayTwo(Projects, Objects))
                    {
                        _bDuringVisibleChanged = true;
                        // Recomputes from the stored projects and flags through the boolean
                        // overload, so the options object here has OpposeChanges off.
                        this.DisplayTwoProjects(_leftProject, _rightProject, _bIgnoreWhitespace, _bIgnoreComments, _bIgnoreProperties);
                        _bDuringVisibleChanged = false;
                    }
                }
            }
        }

        public void EnableVisibilityChangeNotification()
        {
        }

        #endregion

        public void ApplyAcceptionsSilently()
        {
            if (_currentEmbeddedDiffViewer != null)
            {
                try
                {
                    // Unlike ApplyAcceptions, this uses _bDuringAccept, so both veto guards allow
                    // Finish's edits. The modification claim is released, and the event is raised
                    // even if Finish throws.
                    _bDuringAccept = true;
                    _currentEmbeddedDiffViewer.Finish(true);
                    DiffViewManager.Instance.ReleaseModification(this);
                }
                finally
                {
                    _bDuringAccept = false;
                    AllChangesSaved?.Invoke(this);
                }
            }
        }
    }
}
