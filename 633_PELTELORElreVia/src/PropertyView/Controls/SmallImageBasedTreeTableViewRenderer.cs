namespace PELTELOR.ElreVia.PropertyView.Controls
{
	using System;
	using System.Drawing;

	using PELTELOR.ElreVia.PropertyView2;

	/// <summary>
	///  A very small and simple renderer that just renders a
	///  <c>System.Drawing.Image</c> into a table cell.
	/// </summary>
	public abstract class SmallImageBasedTreeTableViewRenderer : ITreeTableViewRenderer
	{

		#region ITreeTableViewRenderer Members (4x)

		/************************************************************************/
		/// <summary>
		///  Renders an item by drawing a small bitmap using GDI+.
		/// </summary>
		/************************************************************************/
		public virtual void DrawCell(ITreeTableViewNode node, int nColumnIndex,
				Graphics g)
		{
			if (node == null)
			{
				throw new ArgumentNullException("node");
			}

			object value = node.CellValues[nColumnIndex];
			// The bounds considering the text alignment for the column.
			Rectangle boundsRect = node.GetBounds(nColumnIndex, CellBoundsPortion.CellLabel);
			// Values that are not valid draw nothing. The subclass decides which values are valid.
			if (IsValidValue(value))
			{
				Image image = this.GetImageByValue(value);
				// The image is drawn centred at its own size. If it is larger than the cell, the
				// offsets go negative and it overflows the bounds.
				g.DrawImageUnscaled(
						image,
						boundsRect.Left + (boundsRect.Width - image.Width) / 2,
						boundsRect.Top + (boundsRect.Height - image.Height) / 2,
						image.Width,
						image.Height);
			}
		} // public virtual void DrawCell(ITreeTableViewNode, int, Graphics)

		/************************************************************************/
		/// <summary>
		///  Returns the portion of the specified column within the specified
		///  <c>TreeTableViewNode</c> which can be interacted with via the
		///  <see cref="KeyboardFocusManager" />.
		/// </summary>
		/// <param name="node">
		///  The object that represents the row containing the column.
		/// </param>
		/// <param name="nColumnIndex">
		///  The column to return the
		///  <see cref="KeyboardFocusManager" /> area for.
		/// </param>
		/// <param name="g">
		///  Graphics to use when drawing in the area.
		/// </param>
		/// <returns>
		///  Area which can be interacted with via the
		///  <see cref="KeyboardFocusManager" />.
		/// </returns>
		/************************************************************************/
		public virtual Rectangle GetEditableArea(ITreeTableViewNode node,
			int nColumnIndex, Graphics g)
		{
			if (node == null)
			{
				throw new ArgumentNullException("node");
			}

			return node.GetBounds(nColumnIndex, CellBoundsPortion.CellLabel);
		} // public virtual Rectangle GetEditableArea(ITreeTableViewNode, int, Graphics)

		/************************************************************************/
		/// <summary>
		///  Calculates the amount of space needed to draw the image within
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
		public abstract int GetPreferredWidth(ITreeTableViewNode node,
			int nColumnIndex, Graphics g);

		/************************************************************************/
		/// <summary>
		///  Returns the string value of the specified model node in its current
		///  GUI state. This is typically done for the purpose of copying the
		///  data to system clipboard, saving the data into file or printing
		///  etc. This should at least return the same value which is drawn in
		///  the node cell.
		/// </summary>
		/// <param name="node">
		///  The model node.
		/// </param>
		/// <param name="nColumnIndex">
		///  The represented column in the model node.
		/// </param>
		/// <returns>
		///  The string representation of the model node or
		///  <c>String.Empty</c> if it's not applicable.
		/// </returns>
		/************************************************************************/
		public virtual string GetStringRepresentation(
				ITreeTableViewNode node, int nColumnIndex)
		{
			// By default an image cell has no text. Subclasses override this when the value has a
			// meaningful string.
			return String.Empty;
		} // public virtual string GetStringRepresentation(ITreeTableViewNode, int)
		#endregion // ITreeTableViewRenderer Members (4x)

		#region Protected Methods (2x)
		/************************************************************************/
		/// <summary>
		/// Determines if the geiven value obejct is valid for drawing.
		/// </summary>
		/// <param name="value">The object to check for validity.</param>
		/// <returns>true is the object is a valid value for the renderer; false otherwise.</returns>
		/************************************************************************/
		protected abstract bool IsValidValue(object value);
		/************************************************************************/
		/// <summary>
		/// Returns a <c>Bitmap</c> to perform drawing with according to the
		/// given value.
		/// </summary>
		/// <param name="value">owner value for the image</param>
		/// <returns><c>Bitmap</c> to use for drawing.</returns>
		/************************************************************************/
		protected abstract Image GetImageByValue(object value);
		#endregion
	} // public abstract class SmallImageBasedTreeTableViewRenderer : ITreeTableViewRenderer
} // namespace PELTELOR.ElreVia.PropertyView.Controls
