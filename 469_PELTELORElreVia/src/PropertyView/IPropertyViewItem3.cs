using System.Collections.Generic;

namespace PELTELOR.ElreVia.PropertyView
{
	/// <summary>
	/// Interface for property view item based on item 2 with more hints.
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
	public interface IPropertyViewItem3 : IPropertyViewItem2
	{
        /// <summary>
        /// Tag list of property view item.
        /// </summary>
        IDictionary<string, object> Tags { get;} 
    }
}
