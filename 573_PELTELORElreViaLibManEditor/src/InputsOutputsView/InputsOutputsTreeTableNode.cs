/*
 * Represents one variable row of the inputs/outputs table as a fixed leaf node. Construction
 * precomputes link content for the type, initial value and inherited-from cells, passing the
 * controller so clicks reach LinkLabelClicked. GetValue then serves cell values by column index.
 * The Kind column's icon and label come from the variable's flags in a fixed priority order, using
 * six icons loaded once per type. Every editing and child operation is inert.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.LibManEditor.InputsOutputsView
{
    internal class InputsOutputsTreeTableNode : ITreeTableNode
    {
        private VariableInfo _variableInfo;
        /// <summary>
        /// Link content for the Type, Inherited from and Initial columns, built once in
        /// DetermineTokens.
        /// </summary>
        private LinkLabelControlContentProvider _typeDeclaration;
        private LinkLabelControlContentProvider _inheritedFrom;
        private LinkLabelControlContentProvider _initValue;

        /// <summary>
        /// Indices 0 to 6 match the column order set by the model's constructor; reordering either
        /// side mismatches cells and headers.
        /// </summary>
        private const int COLIDX_KIND = 0;
        private const int COLIDX_NAME = COLIDX_KIND + 1;
        private const int COLIDX_TYPE = COLIDX_NAME + 1;
        private const int COLIDX_INHERITEDFROM = COLIDX_TYPE + 1;
        private const int COLIDX_ADDRESS = COLIDX_INHERITEDFROM + 1;
        private const int COLIDX_INITIAL = COLIDX_ADDRESS + 1;
        private const int COLIDX_COMMENT = COLIDX_INITIAL + 1;

        /// <summary>
        /// Shared by all rows and assigned once by the static constructor.
        /// </summary>
        private static readonly Image s_imageVarGlobal;
        private static readonly Image s_imageVarInOut;
        private static readonly Image s_imageVarInput;
        private static readonly Image s_imageVarOutput;
        private static readonly Image s_imageVar;
        private static readonly Image s_imageVarStat;

        /// <summary>
        /// Runs once before the first node is created and converts each embedded icon to a bitmap
        /// for the Kind cell.
        /// </summary>
        static InputsOutputsTreeTableNode()
        {
            System.Drawing.Icon varGlobalIcon = APEnvironment.Engine.ResourceManager.GetIcon(typeof(InputsOutputsTreeTableNode), "PELTELOR.ElreVia.LibManEditor.Resources.VarGlobalSmall.ico");
            System.Drawing.Icon varInOutIcon = APEnvironment.Engine.ResourceManager.GetIcon(typeof(InputsOutputsTreeTableNode), "PELTELOR.ElreVia.LibManEditor.Resources.VarInOutSmall.ico");
            System.Drawing.Icon varInputIcon = APEnvironment.Engine.ResourceManager.GetIcon(typeof(InputsOutputsTreeTableNode), "PELTELOR.ElreVia.LibManEditor.Resources.VarInputSmall.ico");
            System.Drawing.Icon varOutputIcon = APEnvironment.Engine.ResourceManager.GetIcon(typeof(InputsOutputsTreeTableNode), "PELTELOR.ElreVia.LibManEditor.Resources.VarOutputSmall.ico");
            System.Drawing.Icon varIcon = APEnvironment.Engine.ResourceManager.GetIcon(typeof(InputsOutputsTreeTableNode), "PELTELOR.ElreVia.LibManEditor.Resources.VarSmall.ico");
            System.Drawing.Icon varStatIcon = APEnvironment.Engine.ResourceManager.GetIcon(typeof(InputsOutputsTreeTableNode), "PELTELOR.ElreVia.LibManEditor.Resources.VarStatSmall.ico");

            s_imageVarGlobal = Bitmap.FromHicon(varGlobalIcon.Handle);
            s_imageVarInOut = Bitmap.FromHicon(varInOutIcon.Handle);
            s_imageVarInput = Bitmap.FromHicon(varInputIcon.Handle);
            s_imageVarOutput = Bitmap.FromHicon(varOutputIcon.Handle);
            s_imageVar = Bitmap.FromHicon(varIcon.Handle);
            s_imageVarStat = Bitmap.FromHicon(varStatIcon.Handle);
        }


        public InputsOutputsTreeTableNode(InputsOutputsController controller, VariableInfo variableInfo,
            ISignature signature, ILMPreCompileSet preCompileSet, IPreCompileUtilities11 utils)
        {
            // A row without variable info could not render any column.
            if (variableInfo == null) { throw new ArgumentNullException(nameof(variableInfo)); }

            _variableInfo = variableInfo;

            DetermineTokens(controller, signature, preCompileSet, utils);
        }

        private void DetermineTokens(InputsOutputsController controller, ISignature signature, ILMPreCompileSet preCompileSet, IPreCompileUtilities11 utils)
        {
            IType varType = _variableInfo.DisplayType;
            // An enumeration display type is replaced by its base type in the Type column.
            IEnumType2 enumType = _variableInfo.DisplayType as IEnumType2;
            if (enumType != null)
            {
                varType = enumType.BaseType;
            }

            IEnumerable<IAttributedString> typeTokens = utils.GetTypeDeclarationTokens(varType, preCompileSet, signature);

            _typeDeclaration = new LinkLabelControlContentProvider(controller, typeTokens);

            // Generic variables show no initial value, so a null expression is passed to the token
            // builder.
            IExpression initExpression =
                _variableInfo.Variable.HasFlag(VarFlag.GENERIC) ? null : _variableInfo.Variable.Initial;
            IEnumerable<IAttributedString> initValueTokens = utils.GetExpressionTokens(initExpression, preCompileSet, signature);
            _initValue = new LinkLabelControlContentProvider(controller, initValueTokens);
            // The inherited-from content is built from the variable info itself rather than from
            // precomputed tokens.
            _inheritedFrom = new LinkLabelControlContentProvider(controller, _variableInfo);
        }


        internal VariableInfo VariableInfo { get { return _variableInfo; } }

        #region ITreeTableNode Members

        /// <summary>
        /// Leaf node with no children, so GetChild below always throws.
        /// </summary>
        public bool HasChildren { get { return false; } }

        public int ChildCount { get { return 0; } }

        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case COLIDX_KIND:
                    {
                        Tuple<Image, string> kindData = GetKindData();
                        return new IconLabelTreeTableViewCellData(kindData.Item1, kindData.Item2);
                    }
                case COLIDX_NAME:
                    return _variableInfo.Variable.OrgName;
                case COLIDX_TYPE:
                    return _typeDeclaration;
                case COLIDX_INHERITEDFROM:
                    return _inheritedFrom;
                case COLIDX_ADDRESS:
                    // A missing address or comment is shown as empty text rather than null.
                    return _variableInfo.Variable.Address == null ? string.Empty : _variableInfo.Variable.Address.ToString();
                case COLIDX_INITIAL:
                    return _initValue;
                case COLIDX_COMMENT:
                    return _variableInfo.Variable.Comment == null ? string.Empty : _variableInfo.Variable.Comment;
                default:
                    // Any index outside 0 to 6 throws.
                    throw new ArgumentOutOfRangeException(nameof(nColumnIndex));
            }
        }

        /// <summary>
        /// Checks flags in a fixed order and returns the first match. A variable flagged both INPUT
        /// and OUTPUT therefore shows as INPUT, and a global IN_OUT shows as GLOBAL. Variables with
        /// none of the checked flags get the plain icon and an empty label.
        /// </summary>
        private Tuple<Image, string> GetKindData()
        {
            if (_variableInfo.Variable.GetFlag(VarFlag.VAR_GLOBAL))
            {
                return Tuple.Create(s_imageVarGlobal, "GLOBAL");
            }
            if (_variableInfo.Variable.GetFlag(VarFlag.INOUT))
            {
                return Tuple.Create(s_imageVarInOut, "IN_OUT");
            }
            if (_variableInfo.Variable.GetFlag(VarFlag.INPUT))
            {
                // Variable-length array inputs whose recorded original scope is Inout, compared
                // case-insensitively, get the IN_OUT icon and label.
                if (_variableInfo.Variable.HasAttribute(CompileAttributes.ATTRIBUTE_VARIABLE_LENGTH_ARRAY))
                {
                    string origScope = _variableInfo.Variable.GetAttributeValue("variable_length_array_original_scope");
                    if ("Inout".Equals(origScope, StringComparison.InvariantCultureIgnoreCase))
                    {
                        // VLA simulation is displayed like INOUT
                        return Tuple.Create(s_imageVarInOut, "IN_OUT");
                    }
                }
                return Tuple.Create(s_imageVarInput, "INPUT");
            }
            if (_variableInfo.Variable.GetFlag(VarFlag.OUTPUT))
            {
                return Tuple.Create(s_imageVarOutput, "OUTPUT");
            }
            if (_variableInfo.Variable.GetFlag(VarFlag.STAT))
            {
                return Tuple.Create(s_imageVarStat, "STATIC");
            }
            if (_variableInfo.Variable.GetFlag(VarFlag.GENERIC))
            {
                return Tuple.Create(s_imageVar, "GENERIC");
            }

            return Tuple.Create(s_imageVar, "");
        }

        public void SetValue(int nColumnIndex, object value)
        {
            // We are read-only
        }

        /// <summary>
        /// No node is ever a child of this leaf, so the index is always -1.
        /// </summary>
        public int GetIndex(ITreeTableNode node)
        {
            return -1;
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            // We are read-only
        }

        /// <summary>
        /// There are no children, so every index is out of range.
        /// </summary>
        public ITreeTableNode GetChild(int nIndex)
        {
            throw new ArgumentOutOfRangeException(nameof(nIndex));
        }

        /// <summary>
        /// Every column reports read-only, matching the no-op SetValue.
        /// </summary>
        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        /// <summary>
        /// Rows are root nodes of the model and report no parent.
        /// </summary>
        public ITreeTableNode Parent { get { return null; } }

        #endregion
    }
}
