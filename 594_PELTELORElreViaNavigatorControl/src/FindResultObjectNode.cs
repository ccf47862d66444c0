/*
 * Presents an ObjectNode as a flat, read-only row in a two-column tree table. Column 0 shows the
 * wrapped node's own first value, and column 1 shows a path built from the names of its ancestors.
 * The row reports no children and no parent, and it rejects edits. It also exposes the wrapped
 * node and its guid so callers can act on a selected row.
 */
using System;
using System.Diagnostics;

namespace PELTELOR.ElreVia.NavigatorControl
{
    class FindResultObjectNode : PELTELOR.ElreVia.Controls.Controls.ITreeTableNode
    {
        private ObjectNode _objectNode;

        private const int COLUMNINDEX_NAME = 0;
        private const int COLUMNINDEX_PATH = 1;

        public FindResultObjectNode(ObjectNode objectNode)
        {
            // A row without a wrapped node could not answer GetValue or ObjectGuid, so
            // construction fails at once instead of later.
            if (objectNode == null)
            {
                throw new ArgumentNullException("objectNode");
            }
            _objectNode = objectNode;
        }

        #region ITreeTableNode Members

        public bool HasChildren
        {
            get { return false; }
        }

        public int ChildCount
        {
            get { return 0; }
        }

        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case COLUMNINDEX_NAME:
                    // The name column is delegated to column 0 of the wrapped node rather than
                    // read from a named property.
                    return _objectNode.GetValue(0);

                case COLUMNINDEX_PATH:
                    return GetPath(_objectNode);

                default:
                    // Only indexes 0 and 1 exist, so any other column index throws instead of
                    // returning null.
                    throw new ArgumentOutOfRangeException("nColumnIndex");
            }
        }

        public void SetValue(int nColumnIndex, object value)
        {
            // Matches IsEditable returning false for every column, so this setter can only throw.
            throw new InvalidOperationException("The node is read-only.");
        }

        public int GetIndex(PELTELOR.ElreVia.Controls.Controls.ITreeTableNode node)
        {
            // The row has no children, so no node can be found among them and -1 is returned.
            return -1;
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
        }

        public PELTELOR.ElreVia.Controls.Controls.ITreeTableNode GetChild(int nIndex)
        {
            return null;
        }

        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        public PELTELOR.ElreVia.Controls.Controls.ITreeTableNode Parent
        {
            get { return null; }
        }
        
        #endregion

        #region Properties

        public Guid ObjectGuid
        {
            get { return _objectNode.ObjectGuid; }
        }

        public ObjectNode ObjectNode
        {
            get { return _objectNode; }
        }

        #endregion

        #region Private Members

        /// <summary>
        /// Walks ObjectNodeParent links upward, putting each ancestor's OrgName in front of the
        /// path built so far, separated by ": ". For C under B under root A, the path is "B" first
        /// and then "A: B". The node's own name is never included. A node without a parent yields
        /// an empty string.
        /// </summary>
        private static string GetPath(ObjectNode node)
        {
            Debug.Assert(node != null);

            string sPath = string.Empty;
            while (node.ObjectNodeParent != null)
            {
                if (sPath.Length == 0)
                {
                    sPath = node.ObjectNodeParent.OrgName;
                }
                else
                {
                    sPath = string.Format("{0}: {1}", node.ObjectNodeParent.OrgName, sPath);
                }

                node = node.ObjectNodeParent;
            }

            return sPath;
        }

        #endregion
    }
}
