using PELTELOR.ElreVia.Controls.Controls;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor.Hotkeys
{
    /// <summary>
    /// Model
    /// </summary>
    public class AccessRightsModel : DefaultTreeTableModel
    {
        #region member variables

        /// <summary>Index of the visible column for operable access rights</summary>
        public const int COLIDX_OPERABLE = 1;

        private bool _bUseLayerModel;
        private AccessRightsNode[] _nodes;

        // List for updating visual object activation states
        private List<IVisuAccessRightHotkeyInfo> _groupsAndRights;
        
        // Events which are fired to update the view
        public event GroupAndRightsEventHandler RightsChanged;

        /// <summary>
        /// -1 until SetChangedNodeIndex is called; AccessRightsNode.SetValue reads it to decide
        /// which direction rights propagate from.
        /// </summary>
        private int _iIndex = -1;
        #endregion

        #region constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        public AccessRightsModel()
        {
            // add columns
            AddColumn(HotkeysStrings.UserGroup, HorizontalAlignment.Left,
                IconLabelTreeTableViewRenderer.NormalString, IconTextBoxTreeTableViewEditor.TextBox, false);
            AddColumn(HotkeysStrings.Operable, HorizontalAlignment.Left,
                CheckBoxTreeTableViewRenderer.CheckBox, CheckBoxTreeTableViewEditor.CheckBox, true);
        }
        #endregion

        #region public methods

        /// <summary>
        /// Initialize Nodes and Rows to draw the TreeTable
        /// </summary>
        /// <param name="groupsAndRights">List offering IVisuAccessRightHotkeyInfo</param>
        /// <param name="bLayerModel">Initiates the way of dependent and independent right settings</param>
        public void Initialize(List<IVisuAccessRightHotkeyInfo> groupsAndRights, bool bLayerModel)
        {
            _bUseLayerModel = bLayerModel;

            // One node per entry, in list order, so _nodes[j] and _groupsAndRights[j] stay paired
            // by index; UpdateGroupsAndRights relies on this.
            _nodes = new AccessRightsNode[groupsAndRights.Count];

            _groupsAndRights = groupsAndRights;

            // Nodes are added as root nodes in the same order, so the tree row index of a node
            // matches its index in _nodes.
            int i = 0;
            foreach (IVisuAccessRightHotkeyInfo visuAccessRight in groupsAndRights)
            {
                AccessRightsNode newNode = new AccessRightsNode(visuAccessRight, this);
                AddRootNode(newNode);
                _nodes[i] = newNode;
                i++;
            }
        }


        /// <summary>
        /// Update node in attached view.
        /// </summary>
        /// <param name="node">Node to update</param>
        public void UpdateNode(AccessRightsNode node)
        {
            // The row index is looked up in the sentinel, so a node not added through Initialize
            // would give no valid row.
            RaiseChanged(new TreeTableModelEventArgs(
                Sentinel,
                Sentinel.GetIndex(node),
                node));
        }

        /// <summary>
        /// Reads private member for LayerModel.
        /// </summary>
        /// <returns>use of LayerModel</returns>
        public bool UseLayerModel()
        {
            return _bUseLayerModel;
        }

        /// <summary>
        /// Returns all current nodes.
        /// </summary>
        /// <returns>all set nodes</returns>
        public AccessRightsNode[] GetAllNodes()
        {
            return _nodes;
        }

        /// <summary>
        /// Set index of changed node.
        /// </summary>
        public void SetChangedNodeIndex(int index)
        {
            _iIndex = index;
        }

        /// <summary>
        /// Return index of changed node.
        /// </summary>
        public int GetChangedNodeIndex()
        {
            return _iIndex;
        }

        /// <summary>
        /// Stores the changed flags in the visual objects activation settings
        /// </summary>
        public void UpdateGroupsAndRights()
        {
            // Writes each node's operable flag back into the matching entry of the list passed to
            // Initialize; both are walked by the same index.
            IVisuAccessRightHotkeyInfo newGroupAndRights = null;
            int i = _nodes.Length;

            for (int j = 0; j < i; j++)
            {
                AccessRightsNode node = _nodes[j];
                newGroupAndRights = _groupsAndRights[j];
                // The cast assumes column 1 always yields a bool, which AccessRightsNode.GetValue
                // guarantees for COLIDX_OPERABLE.
                if ((bool) node.GetValue(COLIDX_OPERABLE) == true)
                {
                    newGroupAndRights.IsOperable = true;
                }
                else
                {
                    newGroupAndRights.IsOperable = false;
                }

                _groupsAndRights[j] = newGroupAndRights;
            }
            // Listeners are told only after every entry has been written, so they never see a
            // half-updated list.
            if (RightsChanged != null)
            {
                RightsChanged();
            }
        }
        #endregion
    }
}
