using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.PropertyView2
{
	/// <summary>
	/// Extension interface for TreeTablePropertyView.
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
	public interface IPropertyView2Extension
	{
		/// <summary>
		/// Creates an <see cref="PELTELOR.ElreVia.PropertyView2.ITreeTableViewRenderer"/> instance for column 1 (value column).
		/// </summary>
		/// <param name="item">The item containing the value to be rendered</param>
		/// <returns>An ITreeTableViewRenderer instance</returns>
		ITreeTableViewRenderer CreateTreeTableViewRenderer(IPropertyViewItem item);
		
		/// <summary>
		/// Wraps the renderer created by CreateTreeTableViewRenderer
		/// </summary>
		/// <param name="item">The item containing the value to be rendered</param>
		/// <param name="renderer">the renderer created by CreateTreeTableViewRenderer</param>
		void WrapTreeTableViewRenderer(IPropertyViewItem item, ref ITreeTableViewRenderer renderer);
		
		/// <summary>
		/// Queries if a property view can use a constant editor, which is a marginal performance improvement over a node specific editor
		/// </summary>
		/// <param name="item">The item containing the value to be edited, may be null</param>
		/// <returns>true if constant editor can be used</returns>
		bool UseConstantTreeTableViewEditor(IPropertyViewItem item);
		
		/// <summary>
		/// Creates an <see cref="PELTELOR.ElreVia.PropertyView2.ITreeTableViewEditor"/> instance for column 1 (value column)
		/// <para>If the editor supports in plug-in API the Assembly does be the same as for the creation of the ITreePropertyViewRenderer.</para>
		/// </summary>
		/// <param name="item">The item containing the value to be edited</param>
		/// <returns>An ITreeTableViewEditor instance</returns>
		ITreeTableViewEditor CreateTreeTableViewEditor(IPropertyViewItem item);
		
		/// <summary>
		/// Wraps the editor created by CreateTreeTableViewEditor
		/// </summary>
		/// <param name="item">The item containing the value to be edited, null if constant editor</param>
		/// <param name="constantEditor">true if a constant editor should be used</param>
		/// <param name="editor">The editor created by CreateTreeTableViewEditor</param>
		void WrapTreeTableViewEditor(IPropertyViewItem item, bool constantEditor, ref ITreeTableViewEditor editor);
	}
}
