/*
 * Declares hooks that create a renderer or editor for an item and let the caller replace it in
 * place through ref parameters. Everything is typed as object here.
 */
namespace PELTELOR.ElreVia.PropertyView
{
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
	public interface IPropertyViewExtension
	{
		object CreateTreeTableViewRenderer(IPropertyViewItem item);
		void WrapTreeTableViewRenderer(IPropertyViewItem item, ref object renderer);
		bool UseConstantTreeTableViewEditor(IPropertyViewItem item);
		object CreateTreeTableViewEditor(IPropertyViewItem item);
		void WrapTreeTableViewEditor(IPropertyViewItem item, bool constantEditor, ref object editor);
	}
}
