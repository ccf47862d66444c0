using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.PLCopenXML;
using PELTELOR.ElreVia.InputAssistant;

namespace _3S.ElreVia.SFCObject
{
	#region Delegates

	/// <summary>
	/// Event handler for the SFCImplementation add and remove events
	/// </summary>
	[ReleasedDelegate()]
	public delegate void SFCElementEventHandler	(object sender, SFCElementEventArgs e);

	/// <summary>
	/// Event handler for item ID change events
	/// </summary>
	[ReleasedDelegate()]
	public delegate void SFCItemIdChangedEventHandler(object sender, SFCItemIdChangedEventArgs e);

	#endregion

	/// <summary>
	/// SFC implementation object
	/// </summary>
	[ReleasedInterface()]
	public interface ISFCImplementationObject : IImplementationObject
	{
		/// <summary>
		/// The top-level segment; all steps, transitions, branches and macros of the diagram hang
		/// below it.
		/// </summary>
		ISFCSegment Root{get;}
		
		#region Search
		/// <summary>
		/// Ids are unique only within this implementation object, so an id from another object can
		/// match an unrelated item.
		/// </summary>
		ISFCItem FindItem(long nId);
		ISFCElement GetElement(ISFCItem item);
		/// <summary>
		/// Looks up by id directly, while GetElement(ISFCItem) takes an item such as an attribute.
		/// </summary>
		ISFCElement GetElement(long id);
		/// <summary>
		/// Id value used where no element is referenced; compare item ids with it before lookups.
		/// </summary>
		long	IDVOID{get;}
		
		/// <summary>
		/// GetElementPath Funktion
		/// </summary>
		/// <param name="element">SFC Element</param>
		/// <param name="stPath">actual path</param>
		/// <param name="stDevider">Divides the path: "/" "."</param>
		/// <returns>Path for element in sfc object</returns>
		string GetElementPath(ISFCElement element, string stPath, string stDevider);
		#endregion

		#region Attribute Handling
		/// <summary>
		/// Opportunity to Update all existing descriptions and adds new categories and attributes to the implementation object 
		/// </summary>
		void AddCategoriesAndAttributes();

		/// <summary>
		/// Returns an attribute category from its key
		/// </summary>
		/// <param name="category">guid of the category</param>
		/// <returns>the SFC attribute category</returns>
		ISFCAttributeCategory GetCategory(Guid category);
	
			/// <summary>
		/// Returns an attribute description from its key
		/// </summary>
		/// <param name="attribute">guid of the attribute</param>
		/// <returns>the SFC attribute description</returns>
		ISFCAttributeDescription GetAttributeDescription(Guid attribute); 
		#endregion

		#region Notifications
		/// <summary>
		/// Raised by the implementation object for its whole diagram, so one subscription covers
		/// every element.
		/// </summary>
		event SFCElementEventHandler ElementAdded;
		event SFCElementEventHandler ElementRemoved;
		/// <summary>
		/// Handlers get the old id in the event args and the new one from the item.
		/// </summary>
		event SFCItemIdChangedEventHandler ItemIdChanged;
		event SFCAttributeValueChangedEventHandler AttributeValueChanged;
		#endregion
	}	//ISFCImplementationObject
}	//namespace
