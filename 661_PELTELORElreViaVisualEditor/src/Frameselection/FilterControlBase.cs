/*
 * Shows either the host's visualization navigator or a list of find results in one content panel,
 * and switches between them depending on whether the filter text is empty. SetContext must be
 * called before the control loads. OnLoad then creates the navigator, builds a FindVisuModel over
 * all navigator nodes, routes selection and double-click events from both views into this
 * control's own events, and attaches the filter text handler. Subclasses supply the filter input,
 * panel, find view, delete button and search flags through virtual members; the base versions
 * return null. SelectedNodes and FocusedNodeInfo turn whichever view is active into NodeInfo
 * values.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using PELTELOR.ElreVia.VisualEditor.VisuNavigator;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualEditor.Frameselection
{
    public partial class FilterControlBase : UserControl
    {
        /// <summary>
        /// Set by SetContext; OnLoad and the subclasses read it.
        /// </summary>
        protected IVisuSelectionHost _host;
        /// <summary>
        /// Created in OnLoad. Its Control is one of the two views that ContentPanel can hold.
        /// </summary>
        private IVisuNavigator _navigatorAvailable;
        /// <summary>
        /// Serves as FindView's model and is re-searched on every non-empty filter change.
        /// </summary>
        private FindVisuModel _findModel;

        protected FilterControlBase()
        {
        }

        /// <summary>
        /// Must be called before the control loads, because OnLoad reads the host without checking
        /// it.
        /// </summary>
        public void SetContext(IVisuSelectionHost host)
        {
            Debug.Assert(host != null, "host != null");
            _host = host;
        }


        /// <summary>
        /// Evaluated lazily, so the view that counts is the one active when the sequence is
        /// enumerated, not when the property is read.
        /// </summary>
        [Browsable(false)]
        internal IEnumerable<NodeInfo> SelectedNodes
        {
            get
            {
                if (VisuNavigatorActive)
                {
                    // Navigator nodes that are not IVisuNavigatorVisuNode are skipped.
                    foreach (IVisuNavigatorNode nodeSrc in _navigatorAvailable.SelectedNodes)
                    {
                        IVisuNavigatorVisuNode node = nodeSrc as IVisuNavigatorVisuNode;
                        if (node != null)
                        {
                            yield return NodeInfoFromNavigatorNode(node);
                        }
                    }
                }
                else
                {
                    foreach (TreeTableViewNode node in FindView.SelectedNodes)
                    {
                        // For find results, assignment info is derived from the current filter
                        // text each time this sequence is enumerated.
                        yield return NodeInfoFromFindNode(FindView.GetModelNode(node) as FrameSelVisuNodeMetaObjectStub);
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when there is no focused node or when the focused navigator node is not a
        /// visualization node.
        /// </summary>
        [Browsable(false)]
        internal NodeInfo FocusedNodeInfo
        {
            get
            {
                if (VisuNavigatorActive)
                {
                    IVisuNavigatorVisuNode node = _navigatorAvailable.FocusedNode as IVisuNavigatorVisuNode;
                    if (node != null)
                    {
                        return NodeInfoFromNavigatorNode(node);
                    }
                }
                else
                {
                    if (FindView.FocusedNode != null)
                    {
                        return NodeInfoFromFindNode(FindView.GetModelNode(FindView.FocusedNode) as FrameSelVisuNodeMetaObjectStub);
                    }
                }
                return null;
            }
        }

        private NodeInfo NodeInfoFromNavigatorNode(IVisuNavigatorVisuNode node)
        {
            Debug.Assert(node != null, "node != null");
            // Navigator nodes never carry an assignment, because only find results are matched
            // against the filter text.
            var de = FrameSelectionUtils.DeriveNamespace(node);
            return new NodeInfo(node.ProjectHandle, node.ObjectGuid, de, null);
        }

        private NodeInfo NodeInfoFromFindNode(FrameSelVisuNodeMetaObjectStub node)
        {
            Debug.Assert(node != null, "node != null");
            // DeriveAssignmentInfo is virtual; the base returns null and the type-or-instance
            // filter overrides it.
            return new NodeInfo(node.MetaObjectStub, node.Namespace, DeriveAssignmentInfo(node));
        }

        public event EventHandler<EventArgs> ContentSelectionChanged;
        public event EventHandler<EventArgs> ContentDoubleClick;

        /// <summary>
        /// Empty text brings the navigator back. Any other text shows the find view and reruns the
        /// search, so each keystroke triggers a new search.
        /// </summary>
        protected void FilterTextChanged(object sender, EventArgs e)
        {
            if (FilterControl.Text.Length == 0)
            {
                DisplayVisuNavigator();
            }
            else
            {
                DisplayFindResult();
                UpdateFindResult(FilterControl.Text);
            }
            UpdateControlStates();
        }

        /// <summary>
        /// Relies on ContentPanel holding at least one control at index 0. The designer puts the
        /// find view there and AssureControlDisplayed keeps exactly one view in the panel.
        /// </summary>
        bool VisuNavigatorActive { get { return ContentPanel.Controls[0] == _navigatorAvailable.Control; } }

        private void UpdateFindResult(string searchString)
        {
            Debug.Assert(!string.IsNullOrEmpty(searchString), "!string.IsNullOrEmpty(searchString)");
            try
            {
                // The finally block restores the cursor and ends the update even if Find throws.
                FindView.BeginUpdate();
                Cursor = Cursors.WaitCursor;
                _findModel.Find(searchString);
                // Selects and focuses the first result so that a result is preselected after each
                // search.
                if (FindView.Nodes.Count > 0)
                {
                    FindView.Nodes[0].Selected = true;
                    FindView.Nodes[0].Focus(0);
                }
            }
            finally
            {
                Cursor = Cursors.Default;
                FindView.EndUpdate();
            }
        }

        void DeleteFilterClicked(object sender, EventArgs e)
        {
            // Clearing the text raises TextChanged, which returns the panel to the navigator
            // through the attached handler.
            FilterControl.Text = string.Empty;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
	        // In design mode the navigator, the model and the event wiring are all skipped, so no
	        // host is needed.
	        if (VisuUtilities.GUIUtils.IsInDesignMode(this))
            {
                return;
            }

            Debug.Assert(_host != null, "_host != null");
            _navigatorAvailable = _host.CreateNavigator();
            Debug.Assert(_navigatorAvailable != null, "_navigatorAvailable != null");
            _navigatorAvailable.Control.Dock = DockStyle.Fill;
            _navigatorAvailable.SelectionChanged += OnContentSelectionChanged;
            _navigatorAvailable.DoubleClick += OnContentDoubleClick;

            // The model searches over the navigator's nodes with the subclass's flags, so the
            // navigator has to be created first.
            _findModel = new FindVisuModel(_navigatorAvailable.AllNodes, FindFlags, _host.Precom);
            FindView.Model = _findModel;
            FindView.DoubleClick += OnContentDoubleClick;
            FindView.SelectionChanged += OnContentSelectionChanged;

            // Called after FindView has been set up; the type-or-instance filter overrides this to
            // use its editor's own event.
            AttachToFilterControl();

            DeleteFilter.Click += DeleteFilterClicked;

            // Replaces the find view that the designer placed in the panel, and disables the
            // delete button while the text is empty.
            DisplayVisuNavigator();
            UpdateControlStates();
        }

        /// <summary>
        /// Re-raises the event with this control as the sender, whichever view it came from.
        /// </summary>
        private void OnContentDoubleClick(object sender, EventArgs e)
        {
            if (ContentDoubleClick != null)
            {
                ContentDoubleClick(this, e);
            }
        }

        void OnContentSelectionChanged(object sender, EventArgs e)
        {
            UpdateControlStates();
            if(ContentSelectionChanged != null)
            {
                ContentSelectionChanged(this, e);
            }
        }

        private void DisplayVisuNavigator()
        {
            AssureControlDisplayed(_navigatorAvailable.Control);
        }

        private void DisplayFindResult()
        {
            AssureControlDisplayed(FindView);
        }

        /// <summary>
        /// Swaps the panel's content only when a different view is requested. Controls.Clear does
        /// not dispose the removed view, so both views survive and can be swapped back.
        /// </summary>
        void AssureControlDisplayed(Control control)
        {
            Debug.Assert(control != null, "control != null");

            if (ContentPanel.Controls[0] != control)
            {
                try
                {
                    SuspendLayout();
                    ContentPanel.Controls.Clear();
                    ContentPanel.Controls.Add(control);
                }
                finally
                {
                    ResumeLayout();
                }
            }
        }

        void UpdateControlStates()
        {
            // Enables the delete button only while there is filter text to clear.
            DeleteFilter.Enabled = FilterControl.Text != string.Empty;
        }

        /// <summary>
        /// The default listens to the filter control's TextChanged event.
        /// </summary>
        protected virtual void AttachToFilterControl()
        {
            FilterControl.TextChanged += FilterTextChanged;
        }

        #region Abstract members
        protected virtual FrameParameterAssignmentInfo DeriveAssignmentInfo(FrameSelVisuNodeMetaObjectStub nodeSrc)
        {
            Debug.Assert(nodeSrc != null, "nodeSrc != null");
            return null;
        }

        /// <summary>
        /// These defaults are null, so a subclass must override every member here, because OnLoad
        /// and the handlers use them directly.
        /// </summary>
        protected virtual Control DeleteFilter
        {
            get { return null; }
        }

        [Browsable(false)]
        public virtual Control FilterControl
        {
            get { return null; }
        }

        protected virtual Panel ContentPanel
        {
            get { return null; }
        }

        protected virtual TreeTableView FindView
        {
            get { return null; }
        }

        /// <summary>
        /// The default is the enum's zero value.
        /// </summary>
        protected virtual FindVisuFlags FindFlags
        {
            get { return default(FindVisuFlags); }
        }
        #endregion
    }
}
