using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.CommonUtility.GenericValue;

namespace _3S.ElreVia.SFCObject
{
	#region Delegates
	/// <summary>
	/// Event handler for Attribute.ValueChanged event
	/// </summary>
	[ReleasedDelegate()]
	public delegate void SFCAttributeValueChangedEventHandler(Object sender, SFCAttributeValueChangedEventArgs e);
	#endregion


	/// <summary>
	/// SFC Attribute Interface for element attributes
	/// </summary>
	/// <remarks>	This interface is used to store the attributes of every SFC element.
	/// <br></br>This attributes are descriped in the interface ISFCAttributeDescription
	/// </remarks>
	[ReleasedInterface()]
	public interface ISFCAttribute: ISFCItem
	{
		/// <summary>
		/// Identifier of this Attribute
		/// <br></br><b>From V2.4</b> has to correspond to an predefined identifier from ISFCAttributeDescription
		/// </summary>
		Guid AttributeId{get;set;}
		/// <summary>
		/// The value of the attribute
		/// </summary>
		IGenericValue Value{get;set;}

		#region Notifications
		/// <summary>
		/// Notifier for Attribute.ValueChanged event
		/// </summary>
		event SFCAttributeValueChangedEventHandler ValueChanged;
		#endregion
	}	//ISFCAttribute
}	//namespace
