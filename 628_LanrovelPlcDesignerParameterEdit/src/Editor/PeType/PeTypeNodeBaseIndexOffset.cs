using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.Resources;
using Lanrovel.PlcDesigner.ParameterEditor.Plugin.Model;

using System;
using System.Collections.Generic;
using System.Drawing;

namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.PeType
{
    /// <summary>
    /// This class does manage the structure tree nodes for BaseIndexOffset.
    /// </summary>
    internal class PeTypeNodeBaseIndexOffset : ITreeTableNode, IPeNode
    {
        /// <summary>
        /// The parent data model.
        /// </summary>
        private PeTypeModel model;

        /// <summary>
        /// Initializes a new instance of the <see cref="PeTypeNodeBaseIndexOffset"/> class.
        /// </summary>
        /// <param name="parent">The parent node.</param>
        /// <param name="model">The parent data model.</param>
        /// <param name="paramInst">The parameter list of the corresponding struct/fb.</param>
        public PeTypeNodeBaseIndexOffset(ITreeTableNode parent, PeTypeModel model, LanrovelParamInst paramInst)
        {
            // Parent is fixed at construction and never changes afterwards, unlike
            // PeTypeNodeFbDut, which always reports the model's sentinel as its parent.
            Parent = parent;
            this.model = model;

            // ParamInst may later be replaced through the setter, and Id already allows for it
            // being null, but GetValue and SetValue dereference it without checks.
            ParamInst = paramInst;
        }

        /// <summary>
        /// Gets or sets the parameter instance of the struct/fb.
        /// </summary>
        public LanrovelParamInst ParamInst { get; set; }

        /// <summary>
        /// Gets the child nodes.
        /// </summary>
        public List<PeTypeNodeVar> Children { get; } = new List<PeTypeNodeVar>();

        /// <summary>
        /// Returns the <see cref="ITreeTableNode" /> that is the child at a given index.
        /// </summary>
        /// <param name="nIndex">The index of the child to be returned.</param>
        /// <returns>
        /// The <see cref="ITreeTableNode" /> instance that is the child at <paramref name="nIndex" />.
        /// If <paramref name="nIndex" /> is invalid, <b>null</b> is returned.
        /// </returns>
        public ITreeTableNode GetChild(int nIndex) => Children[nIndex];

        /// <summary>
        /// Returns the index of the node below this node.
        /// This is necessary to be able to retrieve an index based on a node object.
        /// </summary>
        /// <param name="node">The child node whose index is needed.</param>
        /// <returns>
        /// The index of <paramref name="node" />.
        /// </returns>
        public int GetIndex(ITreeTableNode node)
        {
            // Linear search compares references, so only the exact child instance is found; an
            // equal but separate node yields -1.
            int nIndex = 0;
            foreach (PeTypeNodeVar child in Children)
            {
                if (child == node)
                {
                    return nIndex;
                }

                nIndex++;
            }

            // -1 signals that the node is not a direct child of this node.
            return -1;
        }

        /// <summary>
        /// Queries whether a given cell (specified by the zero-based row and column index of the cell)
        /// may be edited by the user.
        /// </summary>
        /// <param name="nColumnIndex">The zero-based index of the column containing the cell to test.</param>
        /// <returns>
        /// <b>true</b> if editing is permitted; otherwise, <b>false</b>.
        /// </returns>
        public bool IsEditable(int nColumnIndex)
        {
            // In online mode the base index offset row is read-only, so no column can be edited.
            if (model.IsOnline)
            {
                return false;
            }

            // The raw column index is mapped through the model first so the enum comparison works
            // when columns are hidden or reordered.
            nColumnIndex = model.GetAdaptedColIndex(nColumnIndex);

            switch ((PeTypeModel.ColTypeIndex)nColumnIndex)
            {
                // The Edit column returns true so the node itself can be offered to the cell
                // editor, matching GetValue, which returns this for that column.
                case PeTypeModel.ColTypeIndex.Edit:
                    return true;
                case PeTypeModel.ColTypeIndex.Index:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Gets the value for the cell specified by the row and column index.
        /// </summary>
        /// <param name="nColumnIndex">The zero-based index of the requested cell’s column.</param>
        /// <returns>
        /// An object representing the value of the specified cell.
        /// </returns>
        public object GetValue(int nColumnIndex)
        {
            // As in IsEditable, the column index is mapped first; SetValue below maps it as well.
            nColumnIndex = model.GetAdaptedColIndex(nColumnIndex);
            switch ((PeTypeModel.ColTypeIndex)nColumnIndex)
            {
                case PeTypeModel.ColTypeIndex.Edit:
                    // The Edit column carries the node itself rather than text.
                    return this;
                case PeTypeModel.ColTypeIndex.Var:
                    return new CellVariableData(
                        ResourcesEditor.Resources_VarSmall,
                        ParamInst.VariableName ?? "",
                        SystemColors.ControlText,
                        false);
                case PeTypeModel.ColTypeIndex.Index:
                    // The offset is shown exactly as stored, in decimal or as 16#XXXX text,
                    // depending on how it was last written.
                    return ParamInst.BaseIndexOffset ?? "";
                case PeTypeModel.ColTypeIndex.Type:
                    return ParamInst.OriginalTypeName ?? "";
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
            // A null value is rejected before anything is changed, so no partial edit or change
            // event occurs.
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            // A non-string value becomes null here and is then handled by ConvertStringValue.
            string textInputValue = value as string;

            // Check if base index offset
            if (model.GetAdaptedColIndex(nColumnIndex) == (int)PeTypeModel.ColTypeIndex.Index && Helper.ConvertStringValue(
                    TypeClass.T_WORD,
                    textInputValue,
                    out object newBaseIndexOffsetConvert,
                    out string newBaseIndexOffsetText))
            {
                try
                {
                    // The converted value is a word-sized value; Convert.ToInt32 makes it
                    // comparable with the stored offset and with the used-offset list.
                    int newBaseIndexOffset = Convert.ToInt32(newBaseIndexOffsetConvert);

                    // If no change has happened, break and do nothing
                    if (ParamInst.BaseIndexOffset != null && Helper.ConvertStringValue(
                            TypeClass.T_WORD,
                            ParamInst.BaseIndexOffset,
                            out object oldBaseIndexOffsetConvert,
                            out string oldBaseIndexOffsetText) && Convert.ToInt32(oldBaseIndexOffsetConvert) == newBaseIndexOffset)
                    {
                        return;
                    }

                    // Out of range check
                    if (newBaseIndexOffset < 0)
                    {
                        // This message is formatted with the user's raw text, not the converted
                        // number.
                        APEnvironment.Engine.MessageService.Error(string.Format(ResourcesEditor.ErrNewBaseIndexOffsetOutOfRange, textInputValue));
                        return;
                    }

                    // The new offset must not collide with any offset the model reports as used; a
                    // duplicate is refused with a message and nothing is stored.
                    if (this.ExistAlreadyIndexOffset(newBaseIndexOffset))
                    {
                        // Like the other rejections, this one returns before RaiseValueChanged.
                        APEnvironment.Engine.MessageService.Error(string.Format(ResourcesEditor.ErrNewIndexOffsetAlreadyUsed, textInputValue));
                        return;
                    }

                    // and store value
                    ParamInst.BaseIndexOffset = ParamInst.OriginalIndexWasHex ? $"16#{newBaseIndexOffset:X4}" : newBaseIndexOffset.ToString();

                    ParamInst.WriteNewPragma();
                }
                catch
                {
                    // The message names the user index limits from Helper, whichever check
                    // actually failed.
                    APEnvironment.Engine.MessageService.Error(string.Format(ResourcesEditor.ErrNewBaseIndexOutOfLimits, textInputValue, Helper.MinUserIndex, Helper.MaxUserIndex));
                    return;
                }
            }

            // This event is also raised when the column is not Index or the text did not convert, even
            // though nothing changed in that case.
            model.RaiseValueChanged(new TreeTableModelEventArgs(null, -1, this));
        }

        /// <summary>
        /// Swaps two children of this node.
        /// </summary>
        /// <param name="nIndex1">Index of the first child to be swapped.</param>
        /// <param name="nIndex2">Index of the second child to be swapped.</param>
        public void SwapChildren(int nIndex1, int nIndex2)
        {
            // Both indices must be valid; the list indexer throws otherwise.
            PeTypeNodeVar temp = Children[nIndex1];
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
        public ITreeTableNode Parent { get; }

        /// <summary>
        /// Gets the Identifier of the node (the variable name or export name).
        /// </summary>
        public string Id
        {
            get
            {
                // A missing parameter instance yields an empty Id rather than null, but a null
                // VariableName is still passed through.
                return ParamInst == null ? "" : ParamInst.VariableName;
            }
        }

        /// <summary>
        /// Checks if index offset already used.
        /// </summary>
        /// <param name="newIndexOffset">The new index.</param>
        /// <returns><br>True</br> if index offset already used, otherwise <br>false</br>.</returns>
        public bool ExistAlreadyIndexOffset(int newIndexOffset)
        {
            // The used offsets come from the model on each call. Whether they include this block's
            // own current offset depends on the model, but an unchanged value has already returned
            // earlier.
            int[] usedIndexOffsetList = model.GetIndexOffsetList();
            foreach (int usedIndexOffset in usedIndexOffsetList)
            {
                if (newIndexOffset == usedIndexOffset)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
