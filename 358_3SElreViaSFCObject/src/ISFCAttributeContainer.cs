using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace _3S.ElreVia.SFCObject
{
	#region Delegates

	/// <summary>
	/// Event handler for Attribute added and removed events
	/// </summary>
	[ReleasedDelegate()]
	public delegate void SFCAttributeEventHandler(Object sender, SFCAttributeEventArgs e);

	#endregion	
    

	/// <summary>
	/// Container interface for SFC Attributes
	/// </summary>
	[ReleasedInterface()]
	public interface ISFCAttributeContainer
	{
		/// <summary>
		/// Array of SFC Attributes
		/// </summary>
		ISFCAttribute[] Attributes{get;}

		/// <summary>
		/// Returns the SFC Attribute found by the attribute attribute with id attribute
		/// </summary>
		/// <param name="attribute">the attribute id</param>
		ISFCAttribute GetAttribute(Guid attribute);

		#region Notifications
		/// <summary>
		/// Notifier when a Attribute was added to any object
		/// </summary>
		event SFCAttributeEventHandler AttributeAdded;
		#endregion
	}	//ISFCAttributeContainer
}	//namespace
