// Members of the element model's contracts moved unchanged out of ElreVia.VisualElem.cs: they name the visual
// styles (668, IVisualizationStyleEntry) or the online expression interpreter (598, IOnlineVarRefCreateArguments).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.OnlineExpressionInterpreter;
using PELTELOR.ElreVia.VisualStyles;
using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.OnlineExpressionInterpreter;

namespace PELTELOR.ElreVia.VisualElem
{
	public partial interface INamedFontDescription2
	{
		/// <summary>
		/// Initializes the font using a font entry from the visualization manager font / color table.
		/// </summary>
		/// <param name="fontEntry"></param>
		/// <param name="color"></param>
		void Initialize(IVisualizationStyleEntry fontEntry, object color = null);

	}

	public partial interface IStyleColorSelectionControl
	{
		/// <summary>
		/// Sets the style colors to be listed.
		/// </summary>
		/// <param name="styleColors">The style colors.</param>
		void SetStyleColors(ICollection<IVisualizationStyleEntry> styleColors);

	}

	public partial interface ITableComplexElementDelegate2
	{
		/// <summary>
		/// Resolves the index expression for the row given as text in stCurrRowIndex and returns
		/// the result as a string.
		/// </summary>
		string GetResolvedIndexExpression(IOnlineVarRefCreateArguments expression, string stCurrRowIndex, Object visualObject);
		/// <summary>
		/// This overload can be told apart from the string overload above only by its extra factory
		/// and out parameters. bReplacementPerformed lets the caller see whether the row index was
		/// substituted or the expression came back unchanged.
		/// </summary>
		IOnlineVarRefCreateArguments GetResolvedIndexExpression(IOnlineVarRefCreateArguments expression, string stCurrRowIndex, IOnlineVarRefCreateArgumentsFactory onlineVarRefCreateArgumentsFactory, Object visualObject, out bool bReplacementPerformed);
	}

}
