using System;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.LibManEditor.Placeholder.UnboundPlaceholder
{
    /// <summary>
    /// The rows of the undefined-placeholder list: flat rows under the model's root, with no children; the rows give
    /// their own cells. Declared by no part; written from PromptResolveNode and PromptResolveDummyNode, as the
    /// update list's dummy row (PromptUpdateDummyNode) is such a row.
    /// </summary>
    internal abstract class AbstractPromptResolveNode
    {
        public int ChildCount
        {
            get { return 0; }
        }

        public bool HasChildren
        {
            get { return false; }
        }

        public ITreeTableNode Parent
        {
            get { return null; }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            throw new ArgumentOutOfRangeException("nIndex");
        }

        public int GetIndex(ITreeTableNode node)
        {
            return -1;
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            throw new InvalidOperationException("The rows have no children.");
        }
    }
}
