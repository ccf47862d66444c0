/*
 * Builds the flat, read-only row model for a signature's inputs/outputs table. The full
 * constructor defines seven columns and then adds one root node per displayable parameter
 * variable, in pin order. The parameterless constructor gives an empty model with no columns, used
 * for properties. GetRootNodes enumerates the rows back out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.LibManEditor.InputsOutputsView
{
    public class InputsOutputsTreeTableModel : AbstractTreeTableModel
    {
        internal InputsOutputsTreeTableModel()
        {
        }

        internal InputsOutputsTreeTableModel(InputsOutputsController controller, ISignature signature, Guid appGuid, ILMPreCompileSet preCompileSet, IPreCompileUtilities11 utils)
        {
            if (signature == null) { throw new ArgumentNullException(nameof(signature)); }

            // Column order must stay in step with the COLIDX constants of
            // InputsOutputsTreeTableNode, which index cell values by position.
            UnderlyingModel.AddColumn(Strings.ColumnKind, HorizontalAlignment.Left, IconLabelTreeTableViewRenderer.NormalString, IconTextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.ColumnName, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.ColumnType, HorizontalAlignment.Left, LinkLabelRenderer.Renderer, TextBoxTreeTableViewEditor.TextBox, true);
            UnderlyingModel.AddColumn(Strings.ColumnInheritedFrom, HorizontalAlignment.Left, LinkLabelRenderer.Renderer, TextBoxTreeTableViewEditor.TextBox, true);
            UnderlyingModel.AddColumn(Strings.ColumnAddress, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.ColumnInitial, HorizontalAlignment.Left, LinkLabelRenderer.Renderer, TextBoxTreeTableViewEditor.TextBox, true);
            UnderlyingModel.AddColumn(Strings.ColumnComment, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);

            GUIHidingFlags visibility = unchecked((GUIHidingFlags)0xFFFF000000070001UL);
            // A hidden signature keeps its columns but gets no rows.
            if (VisibilityUtil.IsHiddenSignature(signature, visibility))
            {
                return;
            }

            IList<VariableInfo> parameterVariables, localVariables, staticVariables, inheritedVariables;
            // Only the parameter list filled in here feeds the rows below.
            Common.GetAllVariables(APEnvironment.LMServiceProvider.PreCompileService.GetPrecompileSetOfSignature(signature), signature, appGuid,
                out localVariables, out staticVariables,
                out inheritedVariables, out parameterVariables);

            // Rows follow graphical pin order rather than declaration order.
            IList<VariableInfo> parameterVariablesOrdered =
                GraphicalLanguagePinOrdering.OrderVariables(signature, parameterVariables).ToList();

            foreach (VariableInfo varInfo in parameterVariablesOrdered)
            {
                // Null entries in the ordered list are skipped instead of producing empty rows.
                if (varInfo == null)
                    continue;

                if (VisibilityUtil.IsHiddenVariable(signature, varInfo.Variable, visibility))
                    continue;

                // In an ordinary POU a variable needs one of these six flags to appear. For global
                // variable lists and enums, every non-hidden parameter variable is kept.
                if (!varInfo.Variable.GetFlag(VarFlag.INPUT) && !varInfo.Variable.GetFlag(VarFlag.INOUT) && !varInfo.Variable.GetFlag(VarFlag.OUTPUT) && !varInfo.Variable.GetFlag(VarFlag.STAT) &&
                    !varInfo.Variable.GetFlag(VarFlag.VAR_GLOBAL) && !varInfo.Variable.GetFlag(VarFlag.GENERIC) && signature.POUType != Operator.VAR_GLOBAL && !signature.GetFlag(SignatureFlag.ENUM))
                    continue;

                InputsOutputsTreeTableNode node = new InputsOutputsTreeTableNode(controller, varInfo, signature, preCompileSet, utils);

                // Each variable becomes a root node, so the model stays a flat list.
                UnderlyingModel.AddRootNode(node);
            }
        }

        /// <summary>
        /// Yields only children that are InputsOutputsTreeTableNode and skips any other node type.
        /// </summary>
        internal IEnumerable<InputsOutputsTreeTableNode> GetRootNodes()
        {
            int iChildCount = Sentinel.ChildCount;
            for (int i = 0; i < iChildCount; i++)
            {
                InputsOutputsTreeTableNode node = Sentinel.GetChild(i) as InputsOutputsTreeTableNode;
                if (node != null)
                    yield return node;
            }
        }
    }
}
