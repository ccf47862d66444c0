using System;
using PELTELOR.ElreVia.Controls.Controls;
using System.Windows.Forms;
using PELTELOR.ElreVia.LibManEditor.LibManCtrl;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.LibManEditor;

namespace PELTELOR.ElreVia.LibManEditor.LibraryStateInfo
{
    /// <summary>
    /// A single node of the tree table model of the Library State Info tool window.
    /// </summary>
    /// <remarks>
    /// There are two factory methods to create instances of this class, see 
    /// <see cref="LibraryStateInfoTreeTableNode.CreateInstance(LibraryState, string)"/> and
    /// <see cref="LibraryStateInfoTreeTableNode.CreateInstance(LibraryState, string, LibraryTreeNodeData)" />.
    /// </remarks>
    internal sealed class LibraryStateInfoTreeTableNode : ITreeTableNode
    {

        /// <summary>
        /// The only column; GetValue rejects any other index.
        /// </summary>
        internal const int COLIDX_DESCRIPTION = 0;
        private LibraryTreeNodeData _treeNodeData;

        private LibraryStateInfoTreeTableNode(LibraryTreeNodeData treeNodeData)
        {
            _treeNodeData = treeNodeData;
        }

        /// <summary>
        /// Factory method to create an instances of this class, but without children and parent.
        /// </summary>
        /// <param name="eLibraryState">The state of the library.</param>
        /// <param name="stDescription">The description of the state.</param>
        internal static LibraryStateInfoTreeTableNode CreateInstance(LibraryState eLibraryState, string stDescription)
        {
            // Defaults to no unsigned dependencies and the default verification state, with fresh
            // node data.
            return CreateInstance(eLibraryState, stDescription, false, default(ESignedLibraryVerificationStates), new LibraryTreeNodeData());
        }

        /// <summary>
        /// Factory method to create an instances of this class, but without children and parent.
        /// </summary>
        /// <param name="eLibraryState">The state of the library.</param>
        /// <param name="stDescription">The description of the state.</param>
        internal static LibraryStateInfoTreeTableNode CreateInstance(LibraryState eLibraryState, string stDescription,
            LibraryTreeNodeData ltnd)
        {
            return CreateInstance(eLibraryState, stDescription, false, default(ESignedLibraryVerificationStates), ltnd);
        }

        /// <summary>
        /// Factory method to create an instances of this class, but without children and parent.
        /// </summary>
        /// <param name="eLibraryState">The state of the library.</param>
        /// <param name="stDescription">The description of the state.</param>
        internal static LibraryStateInfoTreeTableNode CreateInstance(LibraryState eLibraryState, string stDescription,
            bool bAtLeastOneUnsignedDependency, ESignedLibraryVerificationStates eSignedLibraryVerificationState, LibraryTreeNodeData ltnd)
        {
            // The description fills both the name and the description text, so the state line
            // shows it as its label.
            LibraryInfo info = new LibraryInfo(stDescription, eLibraryState, stDescription, string.Empty, null, false, false);
            info.AtLeastOneUnsignedDependency = bAtLeastOneUnsignedDependency;
            // The passed node data is modified, so a shared instance would show the last state
            // written to it.
            ltnd.Info = info;
            
            return new LibraryStateInfoTreeTableNode(ltnd);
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
                case COLIDX_DESCRIPTION:
                    // The whole node data is returned rather than text, as the column renderer
                    // draws it.
                    return _treeNodeData;
                default:
                    throw new ArgumentOutOfRangeException("nColumnIndex");
            }
        }

        public void SetValue(int nColumnIndex, object value)
        {
            // Every cell is read-only, matching IsEditable returning false.
            throw new InvalidOperationException("The specified cell is not modifiable.");
        }

        public int GetIndex(ITreeTableNode node)
        {
            // These nodes are leaves and never hold children, so no node is found.
            return -1;
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            return null;
        }

        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        public ITreeTableNode Parent
        {
            get { return null; }
        }

        #endregion
    }

}
