/*
 * Sorts PositionData items through the non-generic IComparer interface by handing their positions
 * to the editor view captured at construction, so ordering follows whatever the view's position
 * comparison decides.
 */
namespace _3S.ElreVia.Breakpoints
{
	using System;
	using System.Collections;
	using PELTELOR.ElreVia.Core.Views;
	using PELTELOR.ElreVia.Breakpoints;

	internal class PositionDataComparer : IComparer
	{
		private readonly IEditorView _editorView;

		internal PositionDataComparer(IEditorView editorView)
		{
			if (editorView == null) {
				throw new ArgumentNullException("editorView");
			}
			this._editorView = editorView;
		}

		public int Compare(object x, object y)
		{
			// Both arguments must be PositionData; any other type makes the cast throw
			// InvalidCastException.
			PositionData positionData = (PositionData)x;
			PositionData positionData2 = (PositionData)y;
			return this._editorView.ComparePositions(positionData.Position, positionData2.Position);
		}
	}
}
