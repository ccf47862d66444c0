using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Controls;
using System;
using System.Collections.Generic;

namespace ELREVIA.OpcUaInformationModelRepository
{
    /// <summary>
    /// Control for repository dialog that shows published information models, version history and required models
    /// </summary>
    public partial class InformationModelBrowserControl : System.Windows.Forms.UserControl
    {
        #region Fields

        /// <summary>
        /// Null until Initialize runs. The event handlers and OnHandleDestroyed call it without a
        /// null check, so Initialize must precede any user interaction or handle teardown.
        /// </summary>
        private IRepositoryDialogViewListener _repositoryDialogViewListener = null;
        /// <summary>
        /// True while this control changes its own widgets on the listener's behalf, so the combo
        /// box and checkbox handlers stay silent and programmatic updates are not reported back as
        /// user changes. Every setter resets it in a finally block.
        /// </summary>
        private bool _bFromController;

        #endregion Fields

        #region Methods

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="InformationModelBrowserControl"/> class.
        /// </summary>
        public InformationModelBrowserControl()
        {
            InitializeComponent();
        }

        #endregion Constructor

        #region Internal Methods

        /// <summary>
        /// Initializes the specified repository dialog view listener.
        /// </summary>
        /// <param name="repositoryDialogViewListener">The repository dialog view listener.</param>
        /// <param name="repository">The repository.</param>
        internal void Initialize(IRepositoryDialogViewListener repositoryDialogViewListener, IOpcUaInformationModelRepository repository)
        {
            _repositoryDialogViewListener = repositoryDialogViewListener;

            // always show the lines and the [+]
            _ttvInformationModels.ShowLines = true;
            _ttvInformationModels.ShowPlusMinus = true;
            _ttvInformationModels.ShowRootLines = true;
        }

        /// <summary>
        /// Gets the information model details for the currently selected objects.
        /// </summary>
        /// <param name="informationModels">The information models.</param>
        /// <param name="repositories">The repositories.</param>
        private void GetSelectedInformationModels(out IOpcUaInformationModelIdentification[] informationModels, out IRepositorySource[] repositories)
        {
            // The two lists stay index-aligned: repository i belongs to model i. Nodes of any
            // other kind are skipped, so an empty or unrelated selection yields two empty arrays.
            List<IOpcUaInformationModelIdentification> informationModelList = new List<IOpcUaInformationModelIdentification>();
            List<IRepositorySource> repositoryList = new List<IRepositorySource>();
            foreach (TreeTableViewNode ttvNode in _ttvInformationModels.SelectedNodes)
            {
                InformationModelVersionNode versionNode = _ttvInformationModels.GetModelNode(ttvNode) as InformationModelVersionNode;
                if (versionNode != null)
                {
                    informationModelList.Add(versionNode.InformationModel);
                    repositoryList.Add(versionNode.Repository);
                }
                else
                {
                    // A node is tried as a version node first and only then as a publisher-grouped
                    // version node, so each selected node adds at most one pair.
                    InformationModelVersionPublisherNode versionPublisherNode = _ttvInformationModels.GetModelNode(ttvNode) as InformationModelVersionPublisherNode;
                    if (versionPublisherNode != null)
                    {
                        informationModelList.Add(versionPublisherNode.InformationModel);
                        repositoryList.Add(versionPublisherNode.Repository);
                    }
                }
            }

            informationModels = informationModelList.ToArray();
            repositories = repositoryList.ToArray();
        }

        /// <summary>
        /// Runs whenever the window handle is destroyed, and needs the listener set by Initialize.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            base.OnHandleDestroyed(e);
            _repositoryDialogViewListener.PresentationLayeDestroyed();
        }

        /// <summary>
        /// Gets all nodes that show version details.
        /// </summary>
        /// <param name="coll">The collection.</param>
        /// <param name="dictToFill">The dictionary to fill with the nodecollection and the corresponding model nodes.</param>
        private void CollectVersionNodes(IList<TreeTableViewNode> coll, Dictionary<TreeTableViewNode, InformationModelVersionNode> dictToFill)
        {
            // Walks the whole subtree depth-first. Each node is expanded before its children are
            // read and, in finally, collapsed again only if it was collapsed before, so the user's
            // expansion state survives the walk even when a lookup throws.
            foreach (TreeTableViewNode ttvNode in coll)
            {
                bool bExpandedBefore = ttvNode.Expanded;
                try
                {
                    ttvNode.Expand();
                    InformationModelVersionNode vNode = _ttvInformationModels.GetModelNode(ttvNode) as InformationModelVersionNode;
                    if (vNode != null)
                    {
                        dictToFill[ttvNode] = vNode;
                    }
                    CollectVersionNodes(ttvNode.Nodes, dictToFill);
                }
                finally
                {
                    if (!bExpandedBefore)
                    {
                        ttvNode.Collapse();
                    }
                }
            }
        }

        /// <summary>
        /// Gets all nodes that show version details grouped by publishers.
        /// </summary>
        /// <param name="coll">The collection.</param>
        /// <param name="dictToFill">The dictionary to fill with the nodecollection and the corresponding model nodes.</param>
        private void CollectPublisherVersionNodes(IList<TreeTableViewNode> coll, Dictionary<TreeTableViewNode, InformationModelVersionPublisherNode> dictToFill)
        {
            // Same walk as CollectVersionNodes, but for the publisher-grouped node type used while
            // the all-versions checkbox is cleared.
            foreach (TreeTableViewNode ttvNode in coll)
            {
                bool bExpandedBefore = ttvNode.Expanded;
                try
                {
                    ttvNode.Expand();
                    InformationModelVersionPublisherNode vNode = _ttvInformationModels.GetModelNode(ttvNode) as InformationModelVersionPublisherNode;
                    if (vNode != null)
                    {
                        dictToFill[ttvNode] = vNode;
                    }
                    CollectPublisherVersionNodes(ttvNode.Nodes, dictToFill);
                }
                finally
                {
                    if (!bExpandedBefore)
                    {
                        ttvNode.Collapse();
                    }
                }
            }
        }

        #endregion Internal Methods

        #region Event Dispatchers

        /// <summary>
        /// Only user-made selections reach the listener; while ShowPublishers or ShowPublisher run,
        /// the flag suppresses the call.
        /// </summary>
        private void _publisherComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (!_bFromController)
            {
                _repositoryDialogViewListener.PublisherChanged(_publisherComboBox.SelectedItem.ToString());
            }
        }

        private void _ttvInformationModels_SelectionChanged(object sender, System.EventArgs e)
        {
            // Unlike the other handlers this one ignores _bFromController, so selections made by
            // SetSelectedInformationModels are reported to the listener as well.
            GetSelectedInformationModels(out IOpcUaInformationModelIdentification[] informationModels, out IRepositorySource[] repositories);
            _repositoryDialogViewListener.OpcUaInformationModelsSelected(informationModels);
        }

        private void _showAllVersionsCheckBox_CheckedChanged(object sender, System.EventArgs e)
        {
            if (!_bFromController)
            {
                // The listener is told first. Multiselection follows the checkbox here only for
                // user changes; ShowAllVersions sets it for programmatic ones.
                bool bShowAllVersions = _showAllVersionsCheckBox.Checked;
                _repositoryDialogViewListener.ShowAllVersionsChanged(bShowAllVersions);
                _ttvInformationModels.MultiSelect = bShowAllVersions;       // in case of showing all versions multiselection is allowed, otherwise not
            }
        }

        #endregion Event Dispatchers

        #region Show Public Interface Methods

        /// <summary>
        /// Shows the publishers.
        /// </summary>
        /// <param name="publishers">The publishers.</param>
        internal void ShowPublishers(IEnumerable<string> publishers)
        {
            try
            {
                // The flag is set before the items are cleared, so selection changes caused by the
                // rebuild are not forwarded.
                _bFromController = true;
                _publisherComboBox.BeginUpdate();
                _publisherComboBox.Items.Clear();
                foreach (string stPublisher in publishers)
                {
                    _publisherComboBox.Items.Add(stPublisher);
                }
            }
            finally
            {
                _publisherComboBox.EndUpdate();
                _bFromController = false;
            }
        }

        /// <summary>
        /// Shows the publisher that is shown now.
        /// </summary>
        /// <param name="publisher">The publisher.</param>
        internal void ShowPublisher(string publisher)
        {
            try
            {
                _bFromController = true;
                _publisherComboBox.SelectedItem = publisher;
            }
            finally
            {
                _bFromController = false;
            }
        }

        /// <summary>
        /// Shows a table model.
        /// </summary>
        /// <param name="model">The table model to show.</param>
        internal void ShowTableModel(InformationModelTableModel model)
        {
            _ttvInformationModels.Model = model; // set/reset the model
        }

        /// <summary>
        /// Shows the 'ShowAllVersions' checkbox state.
        /// </summary>
        /// <param name="bShowAllVersions"></param>
        internal void ShowAllVersions(bool bShowAllVersions)
        {
            try
            {
                _bFromController = true;
                _showAllVersionsCheckBox.Checked = bShowAllVersions;
                _ttvInformationModels.MultiSelect = bShowAllVersions;       // in case of showing all versions multiselection is allowed, otherwise not
            }
            finally
            {
                _bFromController = false;
            }
        }

        /// <summary>
        /// Sets the currently selected information models.
        /// </summary>
        /// <param name="informationModels">The information models.</param>
        internal void SetSelectedInformationModels(IEnumerable<IOpcUaInformationModelIdentification> informationModels)
        {
            try
            {
                _bFromController = true;
                _ttvInformationModels.BeginUpdate();
                // The existing selection is dropped first, so the result holds only nodes that
                // match the given models; an empty input leaves nothing selected.
                _ttvInformationModels.DeselectAll();

                // collect unique displayNames
                Dictionary<string, object> displayNames = new Dictionary<string, object>();
                foreach (IOpcUaInformationModelIdentification informationModel in informationModels)
                {
                    displayNames[informationModel.DisplayName] = null;      // actual values are not relevant 
                }

                // Matching is by display name only, so every node whose model shares a name with
                // any input model is selected, whatever its publisher or date. The checkbox
                // decides which node type carries the models in the current tree.
                if (_showAllVersionsCheckBox.Checked)
                {
                    // get the nodes to compare with the selection
                    Dictionary<TreeTableViewNode, InformationModelVersionNode> versionNodes = new Dictionary<TreeTableViewNode, InformationModelVersionNode>();
                    CollectVersionNodes(_ttvInformationModels.Nodes, versionNodes);
                    foreach (KeyValuePair<TreeTableViewNode, InformationModelVersionNode> versionNodePair in versionNodes)
                    {
                        // find the nodes and select them and show them
                        if (versionNodePair.Value.InformationModel != null && displayNames.ContainsKey(versionNodePair.Value.InformationModel.DisplayName))    // always compare by displayName
                        {
                            versionNodePair.Key.Selected = true;
                            // Each match is focused and scrolled into view in turn, so with
                            // several matches the last one enumerated keeps the focus.
                            versionNodePair.Key.Focus(0);
                            versionNodePair.Key.EnsureVisible(0);
                        }
                    }
                }
                else
                {
                    // get the nodes to compare with the selection
                    Dictionary<TreeTableViewNode, InformationModelVersionPublisherNode> versionNodes = new Dictionary<TreeTableViewNode, InformationModelVersionPublisherNode>();
                    CollectPublisherVersionNodes(_ttvInformationModels.Nodes, versionNodes);
                    foreach (KeyValuePair<TreeTableViewNode, InformationModelVersionPublisherNode> versionNodePair in versionNodes)
                    {
                        // find the nodes and select them and show them
                        if (versionNodePair.Value.InformationModel != null && displayNames.ContainsKey(versionNodePair.Value.InformationModel.DisplayName))    // always compare by displayName
                        {
                            versionNodePair.Key.Selected = true;
                            versionNodePair.Key.Focus(0);
                            versionNodePair.Key.EnsureVisible(0);
                        }
                    }
                }
            }
            finally
            {
                // EndUpdate sits in finally so drawing is resumed even if a tree walk throws.
                _ttvInformationModels.EndUpdate();
                _bFromController = false;
            }

            // needed at least to get focus on the tree via HelpSystem
            _ttvInformationModels.Focus();
        }

        #endregion Show Public Interface Methods

        #endregion Methods
    }
}
