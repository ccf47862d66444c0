/*
 * Represents one leaf row in a three-column tree table that sets a kind label next to a project
 * value and an installation value. The node has no parent and no children, so the child-navigation
 * members throw NotSupportedException instead of returning data.
 */
using System;
using PELTELOR.ElreVia.Controls.Controls;

namespace ELREVIA.InstallerIntegration
{
    public class DifferenceNode : ITreeTableNode
    {
        private readonly string _kind;
        private readonly string _project;
        private readonly string _installation;

        public DifferenceNode(string kind, string project, string installation)
        {
            _kind = kind;
            _project = project;
            _installation = installation;
        }

        #region ITreeTableNode

        public ITreeTableNode GetChild(int nIndex)
        {
            throw new NotSupportedException();
        }

        public int GetIndex(ITreeTableNode node)
        {
            throw new NotSupportedException();
        }

        public bool IsEditable(int nColumnIndex)
        {
            return (nColumnIndex == 0 || nColumnIndex == 2);
        }

        /// <summary>
        /// Column 0 is the kind, 1 the project value and 2 the installation value;
        /// HighlightLabelTreeTableViewRenderer compares columns 1 and 2. Any other index throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case 0:
                    return _kind;
                case 1:
                    return _project;
                case 2:
                    return _installation;
                default:
                    throw new ArgumentOutOfRangeException(nameof(nColumnIndex));
            }
        }

        public void SetValue(int nColumnIndex, object value)
        {
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            throw new NotSupportedException();
        }

        public bool HasChildren => false;
        public int ChildCount => 0;
        public ITreeTableNode Parent => null;

        #endregion
    }
}
