/*
 * Read-only, single-column tree node holding a text and an ordered list of children. A node adds
 * itself to its parent's list when it is constructed, so children appear in creation order and
 * GetIndex and GetChild resolve against that list. The model argument is not stored. All edits are
 * refused: SetValue throws, IsEditable is false and SwapChildren does nothing.
 */
using System;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.Ethercat
{
    class DiagnosisNode : ITreeTableNode
    {
        private readonly string _stText;
        private readonly DiagnosisNode _parent;

        public string Text
        {
            get { return _stText; }
        }

        private readonly System.Collections.ArrayList _children = new System.Collections.ArrayList();
        public DiagnosisNode(string stText, DiagnosisModel model, DiagnosisNode parent)
        {
            // Registering here makes the node visible to the parent's ChildCount and GetIndex
            // before DiagnosisModel raises its insert event.
            if (parent != null)
                parent._children.Add(this);
            this._stText = stText;
            this._parent = parent;
        }

        #region TreeTableNode Members

        public object GetValue(int nColumnIndex)
        {
            if (nColumnIndex == 0)
                return _stText;
            // Only column 0 exists; any other index throws.
            throw new ArgumentOutOfRangeException("nColumnIndex");
        }
        public bool HasChildren
        {
            get { return ChildCount > 0; }
        }

        public int ChildCount
        {
            get { return _children.Count; }
        }

        public void SetValue(int nColumnIndex, object value)
        {
            throw new InvalidOperationException("This cell is read-only.");
        }

        public int GetIndex(ITreeTableNode node)
        {
            // ArrayList.IndexOf returns -1 when the node is not a child of this node.
            return _children.IndexOf(node);
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
        }
        public ITreeTableNode GetChild(int nIndex)
        {
            // An index at or past the child count returns null instead of throwing.
            if (nIndex < _children.Count)
                return (ITreeTableNode)_children[nIndex];
            return null;

        }

        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        public ITreeTableNode Parent
        {
            get { return _parent; }
        }

        #endregion
    }
}
