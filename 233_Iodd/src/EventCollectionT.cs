using System;
using System.Collections;
using System.Collections.Generic;

namespace Iodd
{
	/// <summary>
	/// Holds the standard event references and the device's own event descriptions.
	/// </summary>
	public class EventCollectionT : ElementT
	{
		public const string ConstEventCollection = "EventCollection";

		protected override bool IsAllowedChildType (Type typeOfChild)
		{
			if (typeOfChild == typeof(StdEventRefT)
			 || typeOfChild == typeof(EventDescT))
			{
				return true;
			}
			return false;
		}

		public EventCollectionT (ElementT parentElement)
			: base (parentElement)
		{
		}

		internal override ElementT CreateChild (string childElementName)
		{
			// Create the element wrapper. The name implies the class to
			// use.
			switch (childElementName)
			{
				// Narrow down by the element name (for known elements).
				// ==> This is the preferred way to determine the wrapper type.
				case "StdEventRef":
					return new StdEventRefT(this);

				// The XML tag is "Event" even though the wrapper class is EventDescT.
				case "Event":
					return new EventDescT(this);

					// Invalid case: use the default.
				default:
					return base.CreateChild(childElementName);
			}
		}

		public override string ElementName
		{
			get
			{
				if (_elementName != null)
				{
					return _elementName;
				}

				return ConstEventCollection;
			}
		}

		public IEnumerable<EventDescT> EventItems
		{
			get
			{
				// Selects by type only, so the element names are not checked; returns null when
				// the collection has no children.
				return GetChildren<EventDescT>(null);
			}
		}

		public IEnumerable<StdEventRefT> StdEventRefItems
		{
			get
			{
				return GetChildren<StdEventRefT>(null);
			}
		}

	}	// end: class EventCollectionT

}
