using PELTELOR.ElreVia.Controls.Controls;
using System;

namespace PELTELOR.ElreVia.CodeMeter
{
    /// <summary>
    /// Flat, read-only row for one required licence. It has no parent and no children, so child
    /// access throws or returns -1.
    /// </summary>
    internal class MissingLicenseTreeTableNode : ITreeTableNode
    {
        #region Constructors, Destructors

        // constructors
        internal MissingLicenseTreeTableNode(RequiredLicenseInfo missingLicense)
        {
            // GetValue dereferences _missingLicense unchecked, so null is rejected at
            // construction.
            if (missingLicense == null)
                throw new ArgumentNullException("missingLicense");

            _missingLicense = missingLicense;
        }

        #endregion Constructors, Destructors

        #region Methods

        /// <summary>
        /// Returns the number of children of this node.
        /// </summary>
        public int ChildCount
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Returns the child node at the specified [optional] index.
        /// </summary>
        /// <param name="nIndex">Index of the child</param>
        /// <returns>Child node</returns>
        public ITreeTableNode GetChild(int nIndex)
        {
            throw new ArgumentOutOfRangeException("nIndex");
        }

        /// <summary>
        /// Gets the absolute index of the child from this node or -1 if toFind is not a child.
        /// </summary>
        /// <param name="node">The child to seek.</param>
        /// <returns>Index of node, or -1 if not present.</returns>
        public int GetIndex(ITreeTableNode node)
        {
            return -1;
        }

        /// <summary>
        /// Gets the value at the specified column in this TreeTableNode.
        /// </summary>
        /// <param name="nColumnIndex">The model column index to look up</param>
        /// <returns>
        /// The value of the column.
        /// If the value is an IconLabelTreeTableViewCellData class, an appropriate renderer will render that node's Label and Image.
        /// </returns>
        public object GetValue(int nColumnIndex)
        {
            // Values are returned as they are. Unlike LicenseNode, null fields are not replaced by
            // Resources.NA.
            switch (nColumnIndex)
            {
                case COLIDX_NAME:
                    return _missingLicense.Name;
                case COLIDX_COMPANY:
                    return _missingLicense.Company;
                case COLIDX_DESCRIPTION:
                    return _missingLicense.Description;
                default:
                    // Only indexes 0 to 2 are valid. They are the three columns the model adds.
                    throw new ArgumentOutOfRangeException("nColumnIndex");
            }
        }

        /// <summary>
        /// If true, this node can be expanded somehow. It may not have any children added yet, 
        /// but if a view wants to insert a places holder for this node it should call this method.
        /// </summary>
        public bool HasChildren
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Determines if the model will support editing the given column index.
        /// </summary>
        /// <param name="nColumnIndex">The column index to test.</param>
        /// <returns>True if the model-specific editing method SetValue() can edit the value at nColumnIndex.</returns>
        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        /// <summary>
        /// Returns the parent node.
        /// </summary>
        public ITreeTableNode Parent
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Sets the new value at the given column in this TreeTableNode.
        /// </summary>
        /// <param name="nColumnIndex">The model column index to use.</param>
        /// <param name="value">The new value the caller would like set.</param>
        public void SetValue(int nColumnIndex, object value)
        {
            throw new InvalidOperationException("This node is read-only.");
        }

        /// <summary>
        /// Swap two child nodes in this TreeTableNode (from InsertableTreeTable)
        /// </summary>
        /// <param name="nIndex1">The child index of the node you wish to swap.</param>
        /// <param name="nIndex2">The child index of another node you wish to swap.</param>
        public void SwapChildren(int nIndex1, int nIndex2)
        {
            // There are no children, so every index is out of range.
            throw new ArgumentOutOfRangeException("nIndex1");
        }

        #endregion Methods

        #region Fields

        private RequiredLicenseInfo _missingLicense;

        /// <summary>
        /// These must match the order in which MissingLicenseTreeTableModel adds its columns.
        /// </summary>
        private const int COLIDX_NAME = 0;
        private const int COLIDX_COMPANY = 1;
        private const int COLIDX_DESCRIPTION = 2;

        #endregion Fields
    }
}
