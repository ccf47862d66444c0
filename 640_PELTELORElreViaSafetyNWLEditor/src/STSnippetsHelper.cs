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
		}

		#endregion

	}
	#endregion

}
