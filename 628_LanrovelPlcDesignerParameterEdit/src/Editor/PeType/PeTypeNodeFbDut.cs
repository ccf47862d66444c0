using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.ObjectManagement;
using PELTELOR.ElreVia.Utilities;
using Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.Resources;
using Lanrovel.PlcDesigner.ParameterEditor.Plugin.Model;

using System;
using System.Collections.Generic;
using System.Drawing;

namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.PeType
{
    /// <summary>
    /// This class does manage the structure tree nodes for Fb / Dut.
    /// </summary>
    internal class PeTypeNodeFbDut : ITreeTableNode, IPeNode
    {
        /// <summary>
        /// The parent data model.
        /// </summary>
        private PeTypeModel model;

        /// <summary>
        /// Initializes a new instance of the <see cref="PeTypeNodeFbDut"/> class.
        /// </summary>
        /// <param name="model">The parent data model.</param>
        /// <param name="entryType">The entry type.</param>
        /// <param name="paraExist">The existing parameter instance.</param>
        public PeTypeNodeFbDut(PeTypeModel model, NodeType entryType, LanrovelParamExist paraExist)
        {
            // The node keeps no parent reference of its own; Parent and Index always go through
            // the model's sentinel.
            this.model = model;
            EntryType = entryType;
            ParaExist = paraExist;
        }

        /// <summary>
        /// Enum with the types of the structure tree nodes.
        /// </summary>
        public enum NodeType
        {
            /// <summary> A POU. </summary>
            Fb,

            /// <summary> A Structure. </summary>
            Dut
        }

        /// <summary>
        /// Gets the type of the entry.
        /// Depends from the paraExist ver or struct.
        /// </summary>
        public NodeType EntryType { get; }

        /// <summary>
        /// Gets the existing parameter instance.
        /// </summary>
        public LanrovelParamExist ParaExist { get; }

        /// <summary>
        /// Gets the child nodes.
        /// </summary>
        public List<ITreeTableNode> Children { get; } = new List<ITreeTableNode>();

        /// <summary>
        /// Gets the node index compared to the parent.
        /// </summary>
        private int Index
        {
            get
            {
                // The position is looked up in the sentinel on each access; -1 results if this
                // node is not registered there.
                return model.Sentinel.GetIndex(this);
            }
        }

        /// <summary>
        /// Returns the <see cref="ITreeTableNode"/> that is the child at a given index.
        /// </summary>
        /// <param name="nIndex">The index of the child to be returned.</param>
        /// <returns>
        /// The <see cref="ITreeTableNode"/> instance that is the child at <paramref name="nIndex"/> or
        /// <b>null</b> if <paramref name="nIndex"/> is invalid.
        /// </returns>
        public ITreeTableNode GetChild(int nIndex) => Children[nIndex];

        /// <summary>
        /// Returns the index of the node below this node. This is necessary to be able to retrieve an index based on a node object.
        /// </summary>
        /// <param name="node">The child node whose index is needed.</param>
        /// <returns>The index of node.</returns>
        public int GetIndex(ITreeTableNode node)
        {
            // Reference-equality search over mixed child node types; -1 if the node is not found.
            int nIndex = 0;
            foreach (ITreeTableNode child in Children)
            {
                if (child == node)
                {
                    return nIndex;
                }

                nIndex++;
            }

            return -1;
        }

        /// <summary>
        /// Queries whether a given cell (specified by the zero-based row and column index of the cell) may be edited
        /// by the user.
        /// </summary>
        /// <param name="nColumnIndex">The zero-based index of the column containing the cell to test.</param>
        /// <returns>
        /// <b>true</b> if editing is permitted; otherwise, <b>false</b>.
        /// </returns>
        public bool IsEditable(int nColumnIndex)
        {
            // Editability is decided on the mapped column index.
            nColumnIndex = model.GetAdaptedColIndex(nColumnIndex);

            // Every column whose enum value is below Value is editable, so reordering the
            // ColTypeIndex members changes which columns can be edited here. Unlike the other
            // nodes, this does not check for online mode.
            return nColumnIndex < (int)PeTypeModel.ColTypeIndex.Value;
        }

        /// <summary>
        /// Gets the value for the cell specified by the given row and column index.
        /// </summary>
        /// <param name="nColumnIndex">The zero-based index of the requested cell's column.</param>
        /// <returns>
        /// An object representing the value of the specified cell.
        /// </returns>
        public object GetValue(int nColumnIndex)
        {
            nColumnIndex = model.GetAdaptedColIndex(nColumnIndex);
            switch ((PeTypeModel.ColTypeIndex)nColumnIndex)
            {
                case PeTypeModel.ColTypeIndex.Var:
                    // The result stays null if EntryType is neither Fb nor Dut.
                    CellVariableData cellVariableData = null;
                    switch (EntryType)
                    {
                        case NodeType.Fb:
                            // FB rows use the structured text icon, and a null name is shown as
                            // empty.
                            cellVariableData = new CellVariableData(
                                ResourcesEditor.Resources_STSmall,
                                ParaExist.FbOrStructName ?? "",
                                SystemColors.ControlText,
                                true);
                            break;
                        case NodeType.Dut:
                            // Unlike the FB branch, a null name is passed through unchanged here.
                            cellVariableData = new CellVariableData(
                                ResourcesEditor.Resources_DataTypesSmall,
                                ParaExist.FbOrStructName,
                                SystemColors.ControlText,
                                true);
                            break;
                    }

                    return cellVariableData;
                case PeTypeModel.ColTypeIndex.Type:
                    return "";
                case PeTypeModel.ColTypeIndex.Edit:
                    return this;
                default:
                    return "";
            }
        }

        /// <summary>
        /// Sets the value of the cell specified by the given row and column index.
        /// </summary>
        /// <param name="nColumnIndex">The zero-based index of the cell's column.</param>
        /// <param name="value">The new value.</param>
        public void SetValue(int nColumnIndex, object value)
        {
            // The column index is mapped before the null check, unlike
            // PeTypeNodeBaseIndexOffset.SetValue.
            nColumnIndex = model.GetAdaptedColIndex(nColumnIndex);

            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            if (nColumnIndex == (int)PeTypeModel.ColTypeIndex.Var)
            {
                // Only the name column is written, and nothing is written back to the source here.
                // A non-string value sets the name to null.
                ParaExist.FbOrStructName = value as string;
            }

            // The event carries this row's index in the sentinel, while the other node types pass
            // -1.
            model.RaiseValueChanged(new TreeTableModelEventArgs(null, Index, this));
        }

        /// <summary>
        /// Swaps two children of this node.
        /// </summary>
        /// <param name="nIndex1">Index of the first child to be swapped.</param>
        /// <param name="nIndex2">Index of the second child to be swapped.</param>
        public void SwapChildren(int nIndex1, int nIndex2)
        {
            // Both indices must be valid, and children may be of any node type.
            ITreeTableNode temp = Children[nIndex1];
            Children[nIndex1] = Children[nIndex2];
            Children[nIndex2] = temp;
        }

        /// <summary>
        /// Gets a value indicating whether this node has children.
        /// </summary>
        /// <returns>
        /// <b>true</b> if this node has children; otherwise <b>false</b>.
        /// </returns>
        public bool HasChildren => Children.Count > 0;

        /// <summary>
        /// Gets the child count.
        /// </summary>
        public int ChildCount => Children.Count;

        /// <summary>
        /// Gets the parent node.
        /// </summary>
        public ITreeTableNode Parent
        {
            get
            {
                return model.Sentinel;
            }
        }

        /// <summary>
        /// Gets the Identifier of the node (the variable name or export name).
        /// </summary>
        public string Id
        {
            get
            {
                // Nodes are identified by object GUID, not by name, so renaming a row does not
                // change its Id.
                return ParaExist?.ObjectGuid.ToString() ?? string.Empty;
            }
        }
    }
}
