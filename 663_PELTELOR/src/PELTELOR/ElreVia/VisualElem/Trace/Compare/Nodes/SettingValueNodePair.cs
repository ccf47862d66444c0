/*
 * Pairs the node taken from one side of a comparison with its counterpart from the other side,
 * exposing them as the Left and Right of an IDiffGenericNodePair.
 */
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ProjectCompare;
using System.Diagnostics;

namespace PELTELOR.ElreVia.VisualElem.Trace.Compare.Nodes
{
    #region class SettingValueNodePair
    internal class SettingValueNodePair : IDiffGenericNodePair
    {
        #region construction
        /// <summary>
        /// Either node is stored as given, null included, with no check that the two have the same
        /// type.
        /// </summary>
        internal SettingValueNodePair(IDiffGenericNode leftnode, IDiffGenericNode rightnode)
        {
            _left = leftnode;
            _right = rightnode;
        }
        #endregion construction

        #region fields
        private IDiffGenericNode _left;
        private IDiffGenericNode _right;
        #endregion fields

        #region IDiffGenericNodePair Members

        /// <summary>
        /// part from the first package
        /// </summary>
        public IDiffGenericNode Left
        {
            get { return _left; }
        }

        /// <summary>
        /// part from the second package
        /// </summary>
        public IDiffGenericNode Right
        {
            get { return _right; }
        }

        #endregion

    }
    #endregion class SettingValueNodePair
}
