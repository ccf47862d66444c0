using System;
using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.SFCObject
{
	/// <summary>
	/// EventArgs for Element Added and Removed Events
	/// </summary>
	[ReleasedClass()]
	public class SFCElementEventArgs : EventArgs
	{
		/// <summary>
		/// constructor with SFC Element
		/// </summary>
		/// <param name="element">element</param>
		public SFCElementEventArgs(ISFCElement element)
		{	
			// The reference is kept as passed and never checked, so a null element reaches
			// handlers unchanged.
			_element = element;		
		}

		/// <summary>
		/// ISFCElement that raised the event
		/// </summary>
		public ISFCElement Element
		{
			// Returns the reference given to the constructor; the args object holds no copy of the
			// element's state.
			get { return _element; }
		}

		#region private part
		private ISFCElement _element;
		#endregion
	}	//EventArgs

	/// <summary>
	/// EventArgs for ID Change Event
	/// </summary>
	[ReleasedClass()]
	public class SFCItemIdChangedEventArgs : EventArgs
	{
		/// <summary>
		/// constructor with SFC Item and old ID
		/// </summary>
		/// <param name="item">item</param>
		/// <param name="nIdOld">old ID</param>
		public SFCItemIdChangedEventArgs(ISFCItem item, long nIdOld)
		{
			// Item and old ID are fixed at construction and have no setters, so every handler of
			// one event sees the same pair.
			_item = item;
			// The new ID is not stored here; handlers read it from Item.Id, which already holds
			// the changed value.
			_nIdOld = nIdOld;
		}

		/// <summary>
		/// ISFCItem that raised the event
		/// </summary>
		public ISFCItem Item
		{
			get { return _item; }
		}

		/// <summary>
		/// Old ID
		/// </summary>
		public long IdOld
		{
			// Compare with Item.Id to map entries kept under the previous ID to the item's new ID.
			get { return _nIdOld; }
		}

		#region private part
		private ISFCItem _item;
		private long _nIdOld;
		#endregion
	}	//EventArgs

	#region Attribute Events
	/// <summary>
	/// EventArgs for Attribute Added Event
	/// </summary>
	[ReleasedClass()]
	public class SFCAttributeEventArgs : EventArgs
	{
		/// <summary>
		/// constructor with SFC Element and SFC Attribute
		/// </summary>
		/// <param name="element">element</param>
		/// <param name="attribute">attribute</param>
		public SFCAttributeEventArgs(ISFCElement element, ISFCAttribute attribute)
		{	
			// Element and attribute are stored as given; the constructor does not check that the
			// attribute belongs to the element.
			_element = element;		
			_attribute = attribute;		
		}

		/// <summary>
		/// ISFCElement that raised the event
		/// </summary>
		public ISFCElement Element
		{
			get { return _element; }
		}

		/// <summary>
		/// ISFCAttribute that raised the event
		/// </summary>
		public ISFCAttribute Attribute
		{
			get { return _attribute; }
		}

		#region private part
		private ISFCAttribute _attribute;
		private ISFCElement _element;
		#endregion
	}	//EventArgs

	/// <summary>
	/// EventArgs for SFCAttribute.ValueChanged event
	/// </summary>
	[ReleasedClass()]
	public class SFCAttributeValueChangedEventArgs : EventArgs
	{
		/// <summary>
		/// constructor with SFC Attribute
		/// </summary>
		/// <param name="attribute">attribute</param>
		/// <param name="stOldValue">old value</param>
		public SFCAttributeValueChangedEventArgs(ISFCAttribute attribute, String stOldValue)
		{	
			// The old value is passed as a string, while the attribute's current value is read
			// from Attribute.Value as a generic value.
			_attribute = attribute;		
			_stOldValue = stOldValue;		
		}

		/// <summary>
		/// ISFCAttribute that raised the event
		/// </summary>
		public ISFCAttribute Attribute
		{
			get { return _attribute; }
		}

		/// <summary>
		/// value before change
		/// </summary>
		public String OldValue
		{
			// May be null when the attribute had no value before the change; the constructor
			// accepts any string.
			get { return _stOldValue; }
		}

		#region private part
		private ISFCAttribute _attribute;
		private String		  _stOldValue;
		#endregion
	}	//EventArgs
	#endregion
}	//namespace
