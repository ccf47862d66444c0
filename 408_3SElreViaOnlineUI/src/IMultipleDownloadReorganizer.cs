using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.OnlineUI
{
	/// <summary>
	/// Interface for reorganizer of multipole dowload.
	/// </summary>
	[ReleasedInterface]
	public interface IMultipleDownloadReorganizer
	{
		/// <summary>
		/// Check order of the new combained item list
		/// </summary>
		/// <param name="items">are given in the view, orderd as they should be presented</param>
		/// <param name="bIsOnLoad">true if the items are checked when page is loaded</param>
		/// <returns>true if the new order is accepted</returns>
		/// <remarks>If the order is not accepted (false) and items are changed due ot some internal needs, 
		/// <param name="items"/> must contain the modified items and the method must return the irrelemat 
		/// boolean value, <see cref="MultipleDownloadCheckBoxItemArgs.IsOrderAcceptable"/> in 'Changing' 
		/// event handler is no more validity.</remarks>
		bool CheckOrder(IList<IMultipleDownloadCheckBoxItem> items, bool bIsOnLoad);
	}
}
