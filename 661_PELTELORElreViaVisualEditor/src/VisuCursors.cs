using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// Cursors for pan ... etc.
	/// </summary>
	internal static class VisuCursors
	{
		/// <summary>
		/// PanAdd.cur cursor.
		/// </summary>
		internal static readonly Cursor PanAdd = APEnvironment.Engine.ResourceManager.GetCursor(typeof(Utilities), "PELTELOR.ElreVia.VisualEditor.Resources.PanAdd.cur");

		/// <summary>
		/// PanRemove.cur cursor.
		/// </summary>
		internal static readonly Cursor PanRemove = APEnvironment.Engine.ResourceManager.GetCursor(typeof(Utilities), "PELTELOR.ElreVia.VisualEditor.Resources.PanRemove.cur");

		/// <summary>
		/// Pan.cur cursor.
		/// </summary>
		internal static readonly Cursor Pan = APEnvironment.Engine.ResourceManager.GetCursor(typeof(Utilities), "PELTELOR.ElreVia.VisualEditor.Resources.Pan.cur");
	}
}
