using System.Windows.Forms;


namespace PELTELOR.ElreVia.PropertyView
{
	/// <summary>
	/// Adds a way to read back the provider set through SetPropertyModelProvider.
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
	public interface IPropertyViewEx : IPropertyView
	{
		/// <summary>
		/// Method for returning the modelProvider.
		/// </summary>
		/// <returns>Returns a modelProvider</returns>
		object GetPropertyModelProvider();
	}
}
