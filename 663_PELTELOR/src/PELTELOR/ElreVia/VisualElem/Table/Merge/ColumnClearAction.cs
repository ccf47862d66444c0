using System;
using System.Collections;
using VisualElemRuntime = PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.VisualElem.Table.VisualEditActions;

namespace PELTELOR.ElreVia.VisualElem.Table.Merge
{
    /// <summary>
    /// Clears the specified column configuration.
    /// </summary>
    internal sealed class ColumnClearAction : AbstractColumnAction
    {
        /// <summary>
        /// The column to clear, together with its root node. The root node is resolved once, when
        /// the action is constructed.
        /// </summary>
        private int _iColumnIndex;
        private ITypeNode _rootNode;

        internal ColumnClearAction(int iColumnIndex, ITypeNode tableColumnsNode)
        {
            _iColumnIndex = iColumnIndex;
            // The root node is taken from the columns node passed in at construction time. If that
            // node changes later, this action is not updated.
            _rootNode = GetColumnRootNode(tableColumnsNode, _iColumnIndex);
        }

        /// <summary>
        /// Clears the stored column configuration at the specified index.
        /// </summary>
        /// <param name="owner">Contains the owner of the visual element.</param>
        /// <param name="columnConfiguration">Is not used in this action.</param>
        /// <param name="newSubelements">Is not used in this action.</param>
        /// <returns>Alwayes returns null.</returns>
        public override ColumnConfiguration Execute(GenericVisualElem owner, ColumnConfiguration columnConfiguration
            , Hashtable newSubelements)
        {
            // Only the stored configuration of this single column index is deleted.
            DeleteExistingConfiguration(owner, _iColumnIndex, _rootNode);
            return null;
        }

        /// <summary>
        /// Gets a string that represents the current <see cref="ColumnClearAction"/> object.
        /// </summary>
        /// <returns>Gets the current <see cref="ColumnClearAction"/> object as <see cref="String"/>.</returns>
        public override string ToString()
        {
            return string.Format("ColumnClearAction: Clear column {0}", _iColumnIndex);
        }
    }
}
