/*
 * Shows a structure component's type as text and marks a problem when the cell holds no TypeClass
 * or holds a type that APEnvironment.CallNotifiable does not support. The static IsSupportedType
 * is also used by the structure node's IsEditable and by the rvalue renderer. Because of that, the
 * type column, editing, and the rvalue hint all apply the same support rule.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common.Renderer;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.TableModels.Renderer
{
    /// <summary>
    /// A ProblemIndicatingTreeTableViewRenderer to visualize a structure component's type
    /// </summary>
    internal sealed class StructureComponentTypeTreeTableViewRenderer : ProblemIndicatingTreeTableViewRenderer
    {
        #region Internals
        /// <param name="type">the type to be checked</param>
        /// <returns>true identifies supported types</returns>
        internal static bool IsSupportedType(TypeClass type)
        {
            // Every support check for structure component types in these tables goes through this
            // single call.
            return AlarmConfigurationEditors.APEnvironment.CallNotifiable.IsSupportedType(type);
        }
        #endregion

        #region Construction
        /// <summary>
        /// Creates a new instance of this class.
        /// </summary>
        /// <param name="iMinWidth">the minimum preferred width of the column</param>
        internal StructureComponentTypeTreeTableViewRenderer(int iMinWidth) : base(iMinWidth, false)
        {
        }
        #endregion

        #region Overrides of ProblemIndicatingTreeTableViewRenderer
        protected override bool ExistsProblem(TreeTableViewNode node, int nColumnIndex)
        {

            // A null cell or a value of any other type also counts as a problem.
            return !(node.CellValues[nColumnIndex] is TypeClass) || !IsSupportedType((TypeClass)node.CellValues[nColumnIndex]);
        }
        #endregion

        #region ITreeTableViewRenderer Members
        public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if (null != node && null != g)
            {
                TreeTableView view = node.View;
                if (null != view)
                {
                    string valString = null;
                    Brush foreColorBrush = GetForeColorBrush(node, nColumnIndex);
                    // Only TypeClass values are drawn; other cells stay blank and get no problem
                    // indication.
                    if (node.CellValues[nColumnIndex] is TypeClass)
                    {
                        valString = ((TypeClass)node.CellValues[nColumnIndex]).ToString();
                    }
                
                    if (null != valString)
                    {
                        Rectangle cellBounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Content);
                        // The type text is cut to the width of the cell's content area.
                        string strDisplayString = ProblemIndicatingTreeTableViewRenderer.GetTruncatedText(valString, cellBounds.Width, view.Font);
                    
                        g.DrawString(strDisplayString, view.Font, foreColorBrush, cellBounds.Left, cellBounds.Top);

                        //Call this method in order to draw a fake problem string. 
                        base.DrawCellProblemIndicating(node, nColumnIndex, g);
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Any value that is not a TypeClass, including null, becomes an empty string.
        /// </summary>
        protected override string ConvertToString(object value)
        {
            if (value is TypeClass)
			{
                return ((TypeClass)value).ToString();
			}
			return String.Empty;
        }
    }
}
