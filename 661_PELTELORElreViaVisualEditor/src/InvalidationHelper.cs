using DrawingRectangle = System.Drawing.Rectangle;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// Helper class to store invalidations and perform them collective.
	/// </summary>
	internal class InvalidationHelper
	{
		/// <summary>
		/// Only the number of added rectangles is kept, not their bounds.
		/// </summary>
		private int _iCount;

		/// <summary>
		/// Adds a rectangle.
		/// </summary>
		/// <param name="r">the rectangle to add</param>
		public void AddInvalidRectangle(DrawingRectangle r)
		{
			// The rectangle itself is not stored; any number of additions leads to one repaint of
			// the whole editor.
			_iCount++;
		}

		/// <summary>
		/// Perform the invalidations.
		/// </summary>
		/// <param name="ed">the editor to invalidate</param>
		public void DoEditorInvalidation(VisualEditor ed)
		{
			// Nothing is repainted when nothing was added since the last Reset.
			if (_iCount > 0)
			{
				ed.Invalidate();
				// Cleared after invalidating so the next batch starts empty.
				Reset();
			}
		}

		/// <summary>
		/// Clears the invalidation queue.
		/// </summary>
		public void Reset()
		{
			_iCount = 0;
		}

		/// <summary>
		/// Notifies this instance, that a WM_PAINT is processed.
		/// </summary>
		public void NotifyAfterRealPaint()
		{
		}
	}
}
