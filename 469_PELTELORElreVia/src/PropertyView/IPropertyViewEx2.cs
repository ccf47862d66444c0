using System.Windows.Forms;

namespace PELTELOR.ElreVia.PropertyView
{
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
	public interface IPropertyViewEx2 : IPropertyViewEx, IPropertyView
	{
		/// <summary>
		/// Typed replacement for the obsolete object[] ChangeSelection.
		/// </summary>
		void ChangeSelection(IPropertyViewNode[] nodes);
		/// <summary>
		/// Is invoked, when a view properties has changed dynamically.
		/// </summary>
		event PropertyViewModelEventHandler ChangedViewProperties;
	}
}
