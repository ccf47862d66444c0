namespace PELTELOR.ElreVia.PropertyView.Controls
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Windows.Forms.VisualStyles;

	using PELTELOR.ElreVia.PropertyView2;
	using PELTELOR.ElreVia.UtilitiesContrib;

	/****************************************************************************/
	/// <summary>
	/// A very small and simple renderer that just renders a checkbox into a
	/// table cell. Boolean values are displayd using check boxes.
	/// </summary>
	/// <see cref="SmallImageBasedTreeTableViewRenderer"/>
	public class CheckBoxTreeTableViewRenderer : SmallImageBasedTreeTableViewRenderer
	{
		#region Constructors (2x)
		/************************************************************************/
		/// <summary>
		/// Inits a new instance of the <c>CheckBoxTreeTableViewRenderer</c> class.
		/// </summary>
		/************************************************************************/
		public CheckBoxTreeTableViewRenderer()
		{
		}

		/************************************************************************/
		/// <summary>
		/// Inits a new instance of the <c>CheckBoxTreeTableViewRenderer</c> class.
		/// </summary>
		/************************************************************************/
		public CheckBoxTreeTableViewRenderer(bool bConsiderReadOnly) : this()
		{
			_bConsiderReadOnly = bConsiderReadOnly;
		}
		#endregion // Constructors (2x)

		#region ITreeTableViewRenderer Members (1x)
		/************************************************************************/
		/// <summary>
		///  Calculates the amount of space needed to draw the check box within
		///  the cell.
		/// </summary>
		/// <param name="node">
		///  The object that represents the row containing the column.
		/// </param>
		/// <param name="nColumnIndex">
		///  The column to measure.
		/// </param>
		/// <param name="g">
		///  Graphics to use when drawing in the area.
		/// </param>
		/// <returns>
		///  The size of the column.
		/// </returns>
		/************************************************************************/
		public override int GetPreferredWidth(ITreeTableViewNode node,
				int nColumnIndex, Graphics g)
		{
			// The width is the same for every row: the bitmap width, independent of the value or
			// of the glyph actually drawn.
			return s_checkedImage.Width;
		} // public override int GetPreferredWidth(ITreeTableViewNode, int, Graphics)
		#endregion // ITreeTableViewRenderer Members (1x)

		#region Protected Methods (2x)
		/************************************************************************/
		/// <summary>
		/// Gives back the right image.
		/// </summary>
		/// <param name="value">is the value, which contains, true or false.</param>
		/// <returns>an image.</returns>
		/************************************************************************/
		protected override Image GetImageByValue(object value)
		{
			// This cast assumes a bool. A CheckBoxState value is handled in DrawCell and never
			// reaches here.
			if (!(bool)value)
			{
				return s_uncheckedImage;
			}
			return s_checkedImage;
		}

		/************************************************************************/
		/// <summary>
		/// Determines if the geiven value obejct is valid for drawing.
		/// </summary>
		/// <param name="value">The object to check for validity.</param>
		/// <returns>true is the object is a valid value for the renderer; false otherwise.</returns>
		/************************************************************************/
		protected override bool IsValidValue(object value)
		{
			return (value is bool) ||
				(value is CheckBoxState);
		}
		#endregion // Protected Methods (2x)

		#region ITreeTableViewRenderer Members (2x)		
		/************************************************************************/
		/// <summary>
		///  Renders a check box by drawing (respecting readonly setting).
		/// </summary>
		/// <param name="node">
		///  The object that represents the row containing the column.
		/// </param>
		/// <param name="nColumnIndex">
		///  The column to draw.
		/// </param>
		/// <param name="g">
		///  Graphics to use when drawing.
		/// </param>
		/************************************************************************/
		public override void DrawCell(ITreeTableViewNode node,
				int nColumnIndex, Graphics g)
		{
			if (node == null)
			{
				throw new ArgumentNullException("node");
			}

			object value = node.CellValues[nColumnIndex];
			// The bounds considering the text alignment for the column.
			Rectangle boundsRect = node.GetBounds(nColumnIndex, CellBoundsPortion.CellLabel);
			// Both bool and CheckBoxState are drawn with the themed CheckBoxRenderer glyph,
			// centred in the cell. Any other value falls back to the base class, which draws
			// nothing for it.
			if (value is bool || value is CheckBoxState)
			{
				// Check if the view or cell is readonly.
				bool isReadOnly = IsColumnReadOnly(node, nColumnIndex);

				CheckBoxState state = GetCheckBoxState(value, isReadOnly);
				// The glyph size depends on the current visual style, so it is asked for on each
				// draw.
				Size size = CheckBoxRenderer.GetGlyphSize(g, state);
				Point loc = new Point(
						boundsRect.Left + (boundsRect.Width - size.Width) / 2,
						boundsRect.Top + (boundsRect.Height - size.Height) / 2);
				CheckBoxRenderer.DrawCheckBox(g, loc, state);
			}
			else
			{
				base.DrawCell(node, nColumnIndex, g);
			}
		} // public override void DrawCell(ITreeTableViewNode, int, Graphics)
		
		/************************************************************************/
		/// <summary>
		///  Used to draw a checkbox.
		/// </summary>
		/************************************************************************/
		public static ITreeTableViewRenderer CheckBox
		{
			get
			{
				return s_checkBox;
			} // get
		} // public static ITreeTableViewRenderer CheckBox

		/************************************************************************/
		/// <summary>
		///  Used to draw a checkbox respecting the readonly setting.
		/// </summary>
		/************************************************************************/
		public static ITreeTableViewRenderer CheckBoxWithReadOnly
		{
			get
			{
				return s_checkBoxWithReadOnly;
			} // get
		} // public static ITreeTableViewRenderer CheckBoxWithReadOnly
		#endregion // Public Properties (2x)


		#region ITreeTableViewRenderer Members (3x)
		/************************************************************************/
		/// <summary>
		///  Returns the string representation of the cell value, NOT the
		///  actual boolean value.  To obtain the actual value use the
		///  <c>CellValue</c> property of the
		///  <see cref="ITreeTableViewNode" />.
		/// </summary>
		/// <param name="node">
		///  The model node.
		/// </param>
		/// <param name="nColumnIndex">
		///  The represented column in the model node.
		/// </param>
		/// <returns>
		///  The string representation of the cell value.  This is not the
		///  actual boolean value of the cell.
		/// </returns>
		/************************************************************************/
		public override string GetStringRepresentation(
				ITreeTableViewNode node, int nColumnIndex)
		{
			object value = node.CellValues[nColumnIndex];
			// The text is the value's own ToString, so a bool gives True or False. Null gives an
			// empty string.
			return value == null
					? base.GetStringRepresentation(node, nColumnIndex)
					: value.ToString();
		} // public override string GetStringRepresentation(ITreeTableViewNode, int)
		#endregion // ITreeTableViewRenderer Members (3x)

		#region Private Methods (2x)
		private static CheckBoxState GetCheckBoxState(object value,
				bool isReadOnly)
		{
			// This start value is kept only if the value is neither bool nor CheckBoxState.
			CheckBoxState state = CheckBoxState.UncheckedDisabled;

			// Determine the correct state
			if (value is bool)
			{
				bool isChecked = (bool)value;
				if (isChecked)
				{
					state = isReadOnly
							? CheckBoxState.CheckedDisabled
							: CheckBoxState.CheckedNormal;
				}
				else
				{
					state = isReadOnly
							? CheckBoxState.UncheckedDisabled
							: CheckBoxState.UncheckedNormal;
				}
			}
			else if (value is CheckBoxState)
			{
				CheckBoxState valueState = (CheckBoxState)value;
				// An explicit CheckBoxState is used as given, so the read-only setting does not
				// grey it.
				state = valueState;
			}

			return state;
		} // private static CheckBoxState GetCheckBoxState(object, bool)

		/************************************************************************/
		/// <summary>
		/// Checks if the cell is readonly at view level or node level.
		/// </summary>
		/// <param name="node">
		///  the tree node whose column is to draw.
		/// </param>
		/// <param name="nColumnIndex">
		///  Tthe column of the model node.
		/// </param>
		/// <returns>
		///  <c>true</c> if the cell is readonly;<c>false</c> otherwisek.
		/// </returns>
		/************************************************************************/
		private bool IsColumnReadOnly(ITreeTableViewNode node, int nColumnIndex)
		{ 
			bool isReadOnly = false;
			if (_bConsiderReadOnly)
			{
				// Throws if View is null when read-only handling is on, because View is read
				// before it is checked.
				isReadOnly = node.View.ReadOnly;
				if (!isReadOnly && node.View != null)
				{
					// Not readonly at view level, check at cell level.
					ITreeTableNode modelNode = node.View.GetModelNode(node);
					if (modelNode != null)
					{
						isReadOnly |= !modelNode.IsEditable(nColumnIndex);
					}
				}
			}

			return isReadOnly;
		} // private bool IsColumnReadOnly(ITreeTableViewNode, int)
		#endregion // Private Methods (2x)

		#region Data Fields (5x)
		/// <summary>
		///  Indicate whether to consider readonly value when painting the column.
		/// </summary>
		private readonly bool _bConsiderReadOnly;

		/******************************************************************/
		/// <summary>
		///  Use to draw a checkbox if it is checked.
		/// </summary>
		/******************************************************************/
		private static readonly Image s_checkedImage
				= ResourceHelper.LoadBitmap(
						typeof(TreeTableView),
						"PELTELOR.ElreVia.PropertyView.Checked.bmp",
						Point.Empty);

		/******************************************************************/
		/// <summary>
		/// used to draw a checkbox if it is unchecked
		/// </summary>
		/******************************************************************/
		private static readonly Image s_uncheckedImage
				= ResourceHelper.LoadBitmap(
						typeof(TreeTableView),
						"PELTELOR.ElreVia.PropertyView.Unchecked.bmp",
						Point.Empty);

		/// <summary>
		/// One instance ignores read-only state and the other respects it. Both are shared between
		/// columns.
		/// </summary>
		private static readonly ITreeTableViewRenderer s_checkBox
				= new CheckBoxTreeTableViewRenderer();

		private static readonly ITreeTableViewRenderer s_checkBoxWithReadOnly
				= new CheckBoxTreeTableViewRenderer(true);
		#endregion // Data Fields (5x)
	} // public class CheckBoxTreeTableViewRenderer : SmallImageBasedTreeTableViewRenderer
} // namespace PELTELOR.ElreVia.PropertyView.Controls
