using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualEditor
{
	// The cell value replacement for constant-or-expression values of the editor's Utilities (moved unchanged from
	// Utilities.cs, which is out for now with the editor view): the property view extension's wrappers use it.
	public abstract partial class Utilities
	{
		internal static List<object> GetReplacementValues(TreeTableViewNode node,
			ConstantWithOptionalExpressionType type)
		{
			return GetReplacementValues(node.CellValues, type);
		}

		internal static List<object> GetReplacementValues(PELTELOR.ElreVia.PropertyView2.ITreeTableViewNode node,
			ConstantWithOptionalExpressionType type)
		{
			return GetReplacementValues(node.CellValues, type);
		}

		private static List<object> GetReplacementValues(IList cellValues, ConstantWithOptionalExpressionType type)
		{
			List<object> unwrappedCellValues = new List<object>();
			foreach (object obj in cellValues)
			{
				// Wrapped values are unwrapped to the requested part. A wrapped value is dropped
				// when the type is neither Constant nor Expression. Unwrapped values pass through
				// unchanged.
				if (obj is IConstantWithOptionalExpression)
				{
					if (type == ConstantWithOptionalExpressionType.Constant &&
						obj is IConstantWithOptionalExpression)
					{
						unwrappedCellValues.Add(((IConstantWithOptionalExpression)obj).Constant);
					}
					else if (type == ConstantWithOptionalExpressionType.Expression &&
						obj is IConstantWithOptionalExpression)
					{
						unwrappedCellValues.Add(((IConstantWithOptionalExpression)obj).Expression);
					}
				}
				else
				{
					unwrappedCellValues.Add(obj);
				}
			}
			return unwrappedCellValues;
		}
	}
}
