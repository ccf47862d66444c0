namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Nodes
{
    using PELTELOR.ElreVia.ProjectCompare;
    using System.Drawing;

    /// <summary>
    /// This node has no children and its child node 
    /// does not differ between between by the specific values
    /// of the node itself, but by the continuous index. (This node
    /// is added as a child more than once). This node is never editable,
    /// by the user.
    /// </summary>
    /// <seealso cref="PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Nodes.AlarmConfigDiffNodeBase" />
    /// <seealso cref="PELTELOR.ElreVia.ProjectCompare.IDiffGenericListMemberNode" />
    /// <seealso cref="PELTELOR.ElreVia.ProjectCompare.IDiffGenericNodeOpposeDespiteChanges" />
    internal sealed class AlarmConfigMainStaticDiffNode : AlarmConfigDiffNodeBase, IDiffGenericListMemberNode, IDiffGenericNodeOpposeDespiteChanges
    {
        /// <summary>
        /// Text shown for this node. It is also the only value GetString returns.
        /// </summary>
        private readonly string _stDisplayValue;

        private readonly Icon _Icon;

        /// <summary>
        /// Starts at -1, meaning no position has been assigned yet. The diff framework sets it
        /// later.
        /// </summary>
        public int VirtualIndex { get; set; } = -1;

        internal AlarmConfigMainStaticDiffNode(string stDisplayValue, Icon Icon)
        {
            this._stDisplayValue = stDisplayValue;
            _Icon = Icon;
        }

        #region IDiffGenericNode Members

        /// <summary>
        /// see <see cref="PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Nodes.AlarmConfigDiffNodeBase.EqualsFlat(PELTELOR.ElreVia.ProjectCompare.IDiffGenericNode)"/>
        /// </summary>
        /// <param name="other">Here is provided the object this node is checked against.
        /// This node checks it downcasts as it wants,
        /// because idiff algorithm assures that only nodes of the
        /// same sort  come along together.</param>
        public override bool EqualsFlat(IDiffGenericNode other)
        {
            // Always reports flat equality, whatever the other node is. Matching therefore depends
            // only on list position and never on the displayed text.
            return true;
        }

        /// <summary>
        /// <see cref="PELTELOR.ElreVia.ProjectCompare.IDiffGenericNode.GetString"/>
        /// </summary>
        public override string GetString()
        {
            return _stDisplayValue;
        }

        #endregion

        #region IDiffGenericNodeWithIcon Members
        /// <summary>
        /// <see cref="PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Nodes.AlarmConfigDiffNodeBase.Icon"/>
        /// </summary>
        public override Icon Icon => _Icon;

        #endregion
    }
}
