/// <summary>
/// Contains interfaces to implement a property view.
/// </summary>
namespace PELTELOR.ElreVia.PropertyView
{
	/// <summary>
	/// Adds help data for the item: a help URL and a keyword for the page within it.
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
	public interface IPropertyViewItem2 : PELTELOR.ElreVia.PropertyView.IPropertyViewItem
	{
        /// <summary>
        /// URL to help file to be opened on F1 key
        /// </summary>
		string OnlineHelpURL
		{
			set;
			get;
		}

        /// <summary>
        /// Select specific page within help file
        /// </summary>
		string OnlineHelpKeyword
		{
			set;
			get;
		}
	}
}
