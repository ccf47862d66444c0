using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.SafetyNWLEditor
{
	#region helper class
	/// <summary>
	/// Represents a helper for the ST snippets within the GfxEdControl of an NWLEditor.
	/// </summary>
	public class STSnippetsHelper
	{

		#region constructor

		/// <summary>
		/// Constructor. 
		/// </summary>
		/// <param name="gfxEdControl">GfxEdControl of an NWLEditor.</param>
		public STSnippetsHelper(GfxEdControl gfxEdControl)
		{
			_gfxEdControl = gfxEdControl;
		}

		#endregion

		private readonly GfxEdControl _gfxEdControl;

		/// <summary>
		/// The selection in the ST editor of the snippet cell that has the focus; false where no snippet is edited.
		/// </summary>
		public bool GetSelection(out long nPosition, out int nLength)
		{
			nPosition = 0;
			nLength = 0;
			NWLSTSnippetCell cell = _gfxEdControl.FocusedCell as NWLSTSnippetCell;
			if (cell == null || cell.STSnippetControl == null || cell.STSnippetControl.Editor == null)
				return false;
			cell.STSnippetControl.Editor.GetSelection(out nPosition, out nLength);
			return true;
		}

	}
	#endregion

}
