using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common.Renderer;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.TableModels.Renderer
{
    /// <summary>
    /// Draws and edits the value assigned to a structure component, showing a hint if the component's type is unsupported or a mandatory value is missing.
    /// </summary>
    internal sealed class StructureComponentRValueTreeTableViewRendererEditor : SingleLineIECTextEditorControlTreeTableViewEditor
    {
        #region Construction
        /// <summary>
        /// Creates a new instance of this class.
        /// </summary>
        /// <param name="iProjectHandle">the project handle to be used to retrieve the input variables</param>
        /// <param name="applObjectGuid">the guid of the project object to be used to retrieve the input variables</param>
        /// <param name="inputAssistantCategories">the categories to be used with the RValue*Tip and RValueInputAssistant</param>
        /// <param name="iMinWidth">the minimum width of the column</param>
        internal StructureComponentRValueTreeTableViewRendererEditor(int iProjectHandle, Guid applObjectGuid,
            IInputAssistantCategory[] inputAssistantCategories, IInputAssistantCategory[] intelliSenseCategories, int iMinWidth, IsRowActive isRowActive,
            IAlarmObjectEditorModelListener alarmObjectEditorModelListener, AbstractTreeTableModel treeTableModel) :
            base(iProjectHandle, applObjectGuid, inputAssistantCategories, intelliSenseCategories, iMinWidth, isRowActive, alarmObjectEditorModelListener, treeTableModel)
        {
        }

        #endregion

        #region ITreeTableViewRenderer Members

        public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            // A problem from an unsupported type or a missing mandatory value replaces the
            // editable text with a hint.
            if (ExistsProblem(node, AdditionalParameterStructureTreeTableModel.COLIDX_TYPE))
            {
                if (null != node && null != g)
                {
                    TreeTableView view = node.View;
                    if (null != view)
                    {
                        Brush foreColorBrush = GetForeColorBrush(node, nColumnIndex);
                        Rectangle cellBounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Content);
                        string problem = null;
                        // An unsupported type takes priority over a missing mandatory value, so
                        // only one hint is drawn.
                        if (HasUnsupportedType(node))
                        {
                            problem = ProblemIndicatingTreeTableViewRenderer.GetTruncatedText(Strings.UnsupportedType_Error, cellBounds.Width, view.Font);
                        }
                        else if (IsEmptyMandatoryParameter(node))
                        {
                            problem = ProblemIndicatingTreeTableViewRenderer.GetTruncatedText(Strings.PleaseEnterExpressionToAssign_Text, cellBounds.Width, view.Font);
                        }

                        if (null != problem)
                        {
                            g.DrawString(problem, view.Font, foreColorBrush, cellBounds.Left, cellBounds.Top);
                        }

                        //Call this method in order to draw a fake problem string. 
                        base.DrawCellProblemIndicating(node, nColumnIndex, g);
                    }
                }
            }
            else
            {
                //Do not set the "problem indication string"
                base.DrawCell(node, nColumnIndex, g);
            }
        }

        #endregion

        

        #region Overrides of SingleLineIECTextEditorControlTreeTableViewEditor
        protected override bool ExistsProblem(TreeTableViewNode node, int nColumnIndex)
        {
            return HasUnsupportedType(node) || IsEmptyMandatoryParameter(node);
        }
        #endregion

        private bool HasUnsupportedType(TreeTableViewNode node)
        {
            return !(node.CellValues[AdditionalParameterStructureTreeTableModel.COLIDX_TYPE] is TypeClass)
                   || !AlarmConfigurationEditors.AlarmClass.TableModels.Renderer.StructureComponentTypeTreeTableViewRenderer.IsSupportedType((TypeClass)node.CellValues[AdditionalParameterStructureTreeTableModel.COLIDX_TYPE]);
        }

        /// <summary>
        /// A missing or non-bool mandatory value counts as a problem; a mandatory value counts as
        /// empty when the rvalue is null, empty or not a string.
        /// </summary>
        private bool IsEmptyMandatoryParameter(TreeTableViewNode node)
        {
            if(node.CellValues[AdditionalParameterStructureTreeTableModel.COLIDX_MANDATORY] is bool)
            {
                if((bool)node.CellValues[AdditionalParameterStructureTreeTableModel.COLIDX_MANDATORY])
                {
                    return String.IsNullOrEmpty(node.CellValues[AdditionalParameterStructureTreeTableModel.COLIDX_RVALUE] as string);
                }
            }
            else
            {
                return true;
            }
            return false;
        }
    }
}
