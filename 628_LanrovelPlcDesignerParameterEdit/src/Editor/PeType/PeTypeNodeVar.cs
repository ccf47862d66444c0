using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.Resources;
using Lanrovel.PlcDesigner.ParameterEditor.Plugin.Model;

using System;
using System.Drawing;
using System.Globalization;

namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.PeType
{
    /// <summary>
    /// This class does manage the structure tree nodes for nodes with the LanrovelVarTemplate information.
    /// </summary>
    internal class PeTypeNodeVar : ITreeTableNode, IPeNodeWithErrorHandling
    {
        /// <summary>
        /// The parent data model.
        /// </summary>
        protected PeTypeModel model;

        /// <summary>
        /// The parent node.
        /// </summary>
        protected ITreeTableNode parent;

        /// <summary>
        /// Initializes a new instance of the <see cref="PeTypeNodeVar"/> class.
        /// Constructor for hidden first element.
        /// </summary>
        public PeTypeNodeVar()
        {
            // For first 'hide' element
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PeTypeNodeVar"/> class.
        /// </summary>
        /// <param name="parent">The parent node.</param>
        /// <param name="model">The parent model.</param>
        /// <param name="parTemplExt">The LanrovelParameterTemplate instance.</param>
        public PeTypeNodeVar(ITreeTableNode parent, PeTypeModel model, LanrovelParamTemplateExt parTemplExt)
        {
            // Nodes built with the parameterless constructor have null model and ParTemplExt, so
            // IsEditable, GetValue and SetValue would throw on them.
            this.parent = parent;
            this.model = model;

            ParTemplExt = parTemplExt;
        }

        /// <summary>
        /// Gets or sets the LanrovelParameterTemplate instance.
        /// </summary>
        public LanrovelParamTemplateExt ParTemplExt { get; set; }

        /// <summary>
        /// Returns the <see cref="ITreeTableNode"/> that is the child at a given index.
        /// </summary>
        /// <param name="nIndex">The index of the child to be returned.</param>
        /// <returns>The <see cref="ITreeTableNode"/> instance that is the child at <paramref name="nIndex"/> or
        /// <b>null</b> if <paramref name="nIndex"/> is invalid.</returns>
        public ITreeTableNode GetChild(int nIndex)
        {
            // Variable nodes are always leaves.
            return null;
        }

        /// <summary>
        /// Returns the index of the node below this node. This is necessary to be able to retrieve an index based on a node object.
        /// </summary>
        /// <param name="node">The child node whose index is needed.</param>
        /// <returns>The index of node.</returns>
        public int GetIndex(ITreeTableNode node)
        {
            return -1;
        }

        /// <summary>
        /// Queries whether a given cell (specified by the zero-based row and column index of the cell) may be edited
        /// by the user.
        /// </summary>
        /// <param name="nColumnIndex">The zero-based index of the column containing the cell to test.</param>
        /// <returns><br>True</br> if editing is permitted; otherwise, <br>false</br>.</returns>
        public virtual bool IsEditable(int nColumnIndex)
        {
            // The column is mapped before any check, so the checks below compare with enum
            // positions.
            nColumnIndex = model.GetAdaptedColIndex(nColumnIndex);

            // A variable whose type is unresolved (T_NONE) is locked for every column until it is
            // refreshed.
            if (ParTemplExt != null && ParTemplExt.OriginalType == TypeClass.T_NONE)
            {
                return false;
            }

            if (model.IsOnline)
            {
                // Online, only the name and value columns are editable.
                switch (nColumnIndex)
                {
                    case (int)PeTypeModel.ColTypeIndex.Var:
                        return true;
                    case (int)PeTypeModel.ColTypeIndex.Value:
                        return true;
                    default:
                        return false;
                }
            }

            // Offline, every column except the type is editable.
            return nColumnIndex != (int)PeTypeModel.ColTypeIndex.Type;
        }

        /// <summary>
        /// Gets the value for the cell specified by the given row and column index.
        /// </summary>
        /// <param name="nColumnIndex">The zero-based index of the requested cell's column.</param>
        /// <returns>An object representing the value of the specified cell.</returns>
        public virtual object GetValue(int nColumnIndex)
        {
            nColumnIndex = model.GetAdaptedColIndex(nColumnIndex);
            switch ((PeTypeModel.ColTypeIndex)nColumnIndex)
            {
                case PeTypeModel.ColTypeIndex.Edit:
                    return this;
                case PeTypeModel.ColTypeIndex.Var:
                    return new CellVariableData(
                        ResourcesEditor.Resources_VarSmall,
                        ParTemplExt.VariableName ?? "",
                        SystemColors.ControlText,
                        false);
                case PeTypeModel.ColTypeIndex.Type:
                    if (ParTemplExt != null && ParTemplExt.OriginalType == TypeClass.T_NONE)
                    {
                        // Unresolved types show a hint that a refresh is needed instead of the
                        // enum name.
                        return ResourcesEditor.UnknownDataTypeRefreshNecessary;
                    }

                    return ParTemplExt == null ? "" : ParTemplExt.OriginalType.ToString() ?? "";
                case PeTypeModel.ColTypeIndex.Index:
                    return ParTemplExt == null ? "" : ParTemplExt.IndexOffset ?? "";
                case PeTypeModel.ColTypeIndex.SubIndex:
                    return ParTemplExt == null ? "" : ParTemplExt.SubIndex ?? "";
                case PeTypeModel.ColTypeIndex.Value:
                    return ParTemplExt == null ? "" : ParTemplExt.DefaultValue ?? "";
                case PeTypeModel.ColTypeIndex.Unit:
                    return ParTemplExt == null ? "" : ParTemplExt.Unit ?? "";
                case PeTypeModel.ColTypeIndex.Access:
                    // Without a template, the access column shows "rw", while every other column
                    // shows empty.
                    return ParTemplExt == null ? "rw" : ParTemplExt.Access ?? "";
                case PeTypeModel.ColTypeIndex.DispName:
                    return ParTemplExt == null ? "" : ParTemplExt.DisplayName ?? "";
                case PeTypeModel.ColTypeIndex.DispNameDE:
                    return ParTemplExt == null ? "" : ParTemplExt.DisplayName_DE ?? "";
                case PeTypeModel.ColTypeIndex.Min:
                    return ParTemplExt == null ? "" : ParTemplExt.MinLimit ?? "";
                case PeTypeModel.ColTypeIndex.Max:
                    return ParTemplExt == null ? "" : ParTemplExt.MaxLimit ?? "";
                default:
                    // Any unmapped column shows the literal "missing".
                    return "missing";
            }
        }

        /// <summary>
        /// Sets the value of the cell specified by the given row and column index.
        /// </summary>
        /// <param name="nColumnIndex">The zero-based index of the cell's column.</param>
        /// <param name="value">The new value.</param>
        public void SetValue(int nColumnIndex, object value)
        {
            nColumnIndex = model.GetAdaptedColIndex(nColumnIndex);
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            string textInput;
            string errorMessage = null;
            switch ((PeTypeModel.ColTypeIndex)nColumnIndex)
            {
                case PeTypeModel.ColTypeIndex.Index:
                    textInput = value as string;
                    // The index must parse as a ushort in plain decimal, so for example "65535" is
                    // accepted and "65536" or "16#10" is not. It is stored back normalized, so
                    // "007" becomes "7".
                    if (ushort.TryParse(textInput, out ushort indexNumber))
                    {
                        ParTemplExt.IndexOffset = indexNumber.ToString();

                        // A failed write is reported only when it returns a message; the in-memory
                        // value stays changed either way.
                        if (!ParTemplExt.WriteNewPragmaValue(out errorMessage) && !string.IsNullOrEmpty(errorMessage))
                        {
                            APEnvironment.Engine.MessageService.Error(errorMessage);
                        }
                    }
                    else
                    {
                        ParTemplExt.IndexOffset = ResourcesEditor.ErrorWrongValue;
                    }

                    break;
                case PeTypeModel.ColTypeIndex.SubIndex:
                    textInput = value as string;
                    // The subindex must parse as a byte, 0 to 255. GetLimits suggests 1 as the
                    // minimum, but 0 is accepted here.
                    if (byte.TryParse(textInput, out byte subIndex))
                    {
                        ParTemplExt.SubIndex = subIndex.ToString();

                        if (!ParTemplExt.WriteNewPragmaValue(out errorMessage) && !string.IsNullOrEmpty(errorMessage))
                        {
                            APEnvironment.Engine.MessageService.Error(errorMessage);
                        }
                    }
                    else
                    {
                        ParTemplExt.SubIndex = ResourcesEditor.ErrorWrongValue;
                    }

                    break;
                case PeTypeModel.ColTypeIndex.Value:
                    textInput = value as string;
                    // Free-text columns are stored without validation; checking is left to
                    // WriteNewPragmaValue.
                    ParTemplExt.DefaultValue = textInput;
                    if (!ParTemplExt.WriteNewPragmaValue(out errorMessage) && !string.IsNullOrEmpty(errorMessage))
                    {
                        APEnvironment.Engine.MessageService.Error(errorMessage);
                    }

                    break;
                case PeTypeModel.ColTypeIndex.Min:
                    textInput = value as string;
                    ParTemplExt.MinLimit = textInput;

                    if (!ParTemplExt.WriteNewPragmaValue(out errorMessage) && !string.IsNullOrEmpty(errorMessage))
                    {
                        APEnvironment.Engine.MessageService.Error(errorMessage);
                    }

                    break;
                case PeTypeModel.ColTypeIndex.Max:
                    textInput = value as string;
                    ParTemplExt.MaxLimit = textInput;

                    if (!ParTemplExt.WriteNewPragmaValue(out errorMessage) && !string.IsNullOrEmpty(errorMessage))
                    {
                        APEnvironment.Engine.MessageService.Error(errorMessage);
                    }

                    break;
                case PeTypeModel.ColTypeIndex.DispName:
                    textInput = value as string;
                    ParTemplExt.DisplayName = textInput;

                    if (!ParTemplExt.WriteNewPragmaValue(out errorMessage) && !string.IsNullOrEmpty(errorMessage))
                    {
                        APEnvironment.Engine.MessageService.Error(errorMessage);
                    }

                    break;
                case PeTypeModel.ColTypeIndex.DispNameDE:
                    textInput = value as string;
                    ParTemplExt.DisplayName_DE = textInput;

                    if (!ParTemplExt.WriteNewPragmaValue(out errorMessage) && !string.IsNullOrEmpty(errorMessage))
                    {
                        APEnvironment.Engine.MessageService.Error(errorMessage);
                    }

                    break;
                case PeTypeModel.ColTypeIndex.Unit:
                    textInput = value as string;
                    ParTemplExt.Unit = textInput;

                    if (!ParTemplExt.WriteNewPragmaValue(out errorMessage) && !string.IsNullOrEmpty(errorMessage))
                    {
                        APEnvironment.Engine.MessageService.Error(errorMessage);
                    }

                    break;
                case PeTypeModel.ColTypeIndex.Access:
                    textInput = value as string;
                    ParTemplExt.Access = textInput;

                    if (!ParTemplExt.WriteNewPragmaValue(out errorMessage) && !string.IsNullOrEmpty(errorMessage))
                    {
                        APEnvironment.Engine.MessageService.Error(errorMessage);
                    }

                    break;
            }

            // The change event is raised for every column, including unhandled ones and rejected
            // input.
            model.RaiseValueChanged(new TreeTableModelEventArgs(null, -1, this));
        }

        /// <summary>
        /// Swaps two children of this node.
        /// </summary>
        /// <param name="nIndex1">Index of the to be first swapped child.</param>
        /// <param name="nIndex2">Index of the to be second swapped child.</param>
        public void SwapChildren(int nIndex1, int nIndex2)
        {
            // Nothing to do here
        }

        /// <summary>
        /// Gets a value indicating whether this node has children.
        /// </summary>
        /// <returns><br>True</br> if this node has children; otherwise <br>false</br>.</returns>
        public bool HasChildren => false;

        /// <summary>
        /// Gets the child count.
        /// </summary>
        public int ChildCount => 0;

        /// <summary>
        /// Gets the parent node.
        /// </summary>
        public ITreeTableNode Parent
        {
            get
            {
                return parent;
            }
        }

        /// <summary>
        /// Validates the new input of the table cell.
        /// </summary>
        /// <param name="iColumn">The i column.</param>
        /// <param name="text">The text.</param>
        /// <param name="errorText">The error text.</param>
        /// <returns><br>True</br>, the input is valid, otherwise <br>false</br>.</returns>
        public bool ValidateInput(int iColumn, string text, out string errorText)
        {
            errorText = null;
            return true;
        }

        /// <summary>
        /// Gets the limits of this variable depending on it type.
        /// </summary>
        /// <param name="nColumnIndex">The treetable column.</param>
        /// <param name="dataType">The datatype name.</param>
        /// <param name="min">The minimum value.</param>
        /// <param name="max">The maximum value.</param>
        /// <param name="startValue">The current start value.</param>
        /// <returns><br>True</br> if limits could be determined, otherwise <br>false</br>.</returns>
        public bool GetLimits(int nColumnIndex, out string dataType, out string min, out string max, out string startValue)
        {
            dataType = null;
            min = null;
            max = null;
            startValue = null;

            if (ParTemplExt == null)
            {
                return false;
            }

            // Get type
            dataType = ParTemplExt.OriginalType.ToString().ToUpper();

            // Type specific limits
            if (!Helper.GetLimitsOfVariableType(out double minimum, out double maximum, ParTemplExt.OriginalType))
            {
                return false;
            }

            switch ((PeTypeModel.ColTypeIndex)model.GetAdaptedColIndex(nColumnIndex))
            {
                case PeTypeModel.ColTypeIndex.Index:
                    startValue = ParTemplExt.IndexOffset;
                    // The index range is reported as 0 to 255, although SetValue accepts values up
                    // to 65535.
                    min = byte.MinValue.ToString();
                    max = byte.MaxValue.ToString();

                    break;
                case PeTypeModel.ColTypeIndex.SubIndex:
                    startValue = ParTemplExt.SubIndex;
                    // The comment's byte minimum is 0, but users are offered 1 as the lowest
                    // subindex.
                    min = "1"; // is originally byte min, but for users min = 1
                    max = byte.MaxValue.ToString();

                    break;
                case PeTypeModel.ColTypeIndex.Value:
                    startValue = ParTemplExt.DefaultValue;

                    // For BOOL, the limits are converted to decimal text so the numeric check
                    // below can parse them.
                    min = ParTemplExt.OriginalType == TypeClass.T_BOOL
                        ? Helper.GetDecValueForBoolValue(ParTemplExt.MinLimit)
                        : ParTemplExt.MinLimit;
                    max = ParTemplExt.OriginalType == TypeClass.T_BOOL
                        ? Helper.GetDecValueForBoolValue(ParTemplExt.MaxLimit)
                        : ParTemplExt.MaxLimit;

                    // A missing or non-numeric user limit falls back to the type's limit,
                    // formatted in en-US so a period is the decimal separator.
                    if (!double.TryParse(min, NumberStyles.Any, Helper.CultureInfoEnUs, out double _))
                    {
                        min = minimum.ToString(Helper.CultureInfoEnUs);
                    }

                    if (!double.TryParse(max, NumberStyles.Any, Helper.CultureInfoEnUs, out double _))
                    {
                        max = maximum.ToString(Helper.CultureInfoEnUs);
                    }

                    break;
                case PeTypeModel.ColTypeIndex.Min:
                    startValue = ParTemplExt.MinLimit;
                    // A minimum limit can go no lower than the type minimum, and its upper bound
                    // is the current maximum limit.
                    min = minimum.ToString(Helper.CultureInfoEnUs);

                    max = ParTemplExt.OriginalType == TypeClass.T_BOOL
                        ? Helper.GetDecValueForBoolValue(ParTemplExt.MaxLimit)
                        : ParTemplExt.MaxLimit;

                    if (!double.TryParse(max, NumberStyles.Any, Helper.CultureInfoEnUs, out double _))
                    {
                        max = maximum.ToString(Helper.CultureInfoEnUs);
                    }

                    break;
                case PeTypeModel.ColTypeIndex.Max:
                    startValue = ParTemplExt.MaxLimit;

                    // A maximum limit is bounded below by the current minimum limit and above by
                    // the type maximum.
                    min = ParTemplExt.OriginalType == TypeClass.T_BOOL
                        ? Helper.GetDecValueForBoolValue(ParTemplExt.MinLimit)
                        : ParTemplExt.MinLimit;

                    if (!double.TryParse(min, NumberStyles.Any, Helper.CultureInfoEnUs, out double _))
                    {
                        min = minimum.ToString(Helper.CultureInfoEnUs);
                    }

                    max = maximum.ToString(Helper.CultureInfoEnUs);

                    break;
            }

            // true is also returned for columns without limits, leaving min, max and startValue
            // null.
            return true;
        }
    }
}
