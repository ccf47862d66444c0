/*
 * Draws tree table cells as labels whose text and fill colors come from the CellVariableData
 * stored in each cell, not from the base renderer's defaults. The base LabelTreeTableViewRenderer
 * does the drawing and uses the two overridden brush methods for each cell. Shared instances for
 * plain text and path-ellipsis text are created once in static fields and handed out through
 * properties.
 */
using System.Linq;
using PELTELOR.ElreVia.PropertyView.Controls;
using PELTELOR.ElreVia.PropertyView2;

namespace Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.Multicore
{
	/// <summary>
	/// ElreVia custom column definition.
	/// 
	/// Based on LabelTreeTableViewRenderer from ElreVia with the addition of 
	/// overwriting the forecolor according to the CellVariableData.ForeColor
	/// and the backcolor according to the CellVariableData.BackColor.
	/// </summary>
	class LabelTreeTableViewTextColorRenderer : LabelTreeTableViewRenderer
	{
		public LabelTreeTableViewTextColorRenderer(bool bPathEllipses)
			: base(bPathEllipses)
		{
			//nothing
		}
		public LabelTreeTableViewTextColorRenderer(bool bPathEllipses, bool bConsiderReadOnly)
			: this(bPathEllipses)
		{
			//nothing
		}
		static private ITreeTableViewRenderer s_normalStringWithReadOnly = new LabelTreeTableViewTextColorRenderer(false, true);
		static private ITreeTableViewRenderer s_pathStringWithReadOnly = new LabelTreeTableViewTextColorRenderer(true, true);

		static private ITreeTableViewRenderer s_normalString = new LabelTreeTableViewTextColorRenderer(false);
		static private ITreeTableViewRenderer s_pathString = new LabelTreeTableViewTextColorRenderer(true);

		/// <summary>
		/// Shared renderer with path ellipses off; PathString is the same renderer with them on.
		/// </summary>
		public static ITreeTableViewRenderer NormalString
		{
			get
			{
				return s_normalString;
			}
		}
		public static ITreeTableViewRenderer PathString
		{
			get
			{
				return s_pathString;
			}
		}

		protected override System.Drawing.Brush GetForeColorBrush(ITreeTableViewNode node, int nColumnIndex)
		{
			// Each cell in this column must hold a CellVariableData, or the cast throws; the brush
			// is built anew from ForeColor on every call.
			var cell = (CellVariableData)node.CellValues[nColumnIndex];
			return new System.Drawing.SolidBrush(cell.ForeColor);
		}

		protected override System.Drawing.Brush GetBackColorBrush(ITreeTableViewNode node, int nColumnIndex)
		{
			var cell = (CellVariableData)node.CellValues[nColumnIndex];
			return new System.Drawing.SolidBrush(cell.BackColor);
		}
	}
}
