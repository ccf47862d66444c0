using System;

namespace Iodd
{
	/// <summary>
	/// Event description with a numeric code, a type, and name and description text references.
	/// </summary>
	public class EventDescT : ElementT
	{
		public const string ConstEvent = "Event";
		public const string ConstCode = "code";
		public const string ConstType = "type";
		public const string ConstName = "Name";
		public const string ConstDescription = "Description";

		protected override bool IsAllowedChildType (Type typeOfChild)
		{
			if (typeOfChild == typeof(TextRefT))
			{
				return true;
			}
			return false;
		}

		public EventDescT (ElementT parentElement)
			: base (parentElement)
		{
		}

		/// <summary>
		/// Name and Description share the TextRefT wrapper, so the name passed here is what keeps
		/// them apart in lookups.
		/// </summary>
		internal override ElementT CreateChild (string childElementName)
		{
			// Create the element wrapper. The name implies the class to
			// use.
			switch (childElementName)
			{
				// Narrow down by the element name (for known elements).
				// ==> This is the preferred way to determine the wrapper type.
				case ConstName:
					return new TextRefT(this, ConstName);

				case ConstDescription:
					return new TextRefT(this, ConstDescription);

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

				return ConstEvent;
			}
		}

		public ushort Code
		{
			get
			{
				// A missing code reads as 0; a value outside 0 to 65535 or not a plain integer
				// makes Parse throw.
				var s = GetAttributeValue(ConstCode);
				if (s == null)
				{
					return 0;
				}
				// Parse uses the current culture.
				return ushort.Parse(s);
			}
			set
			{
				// Written in decimal with the current culture, e.g. 16912 is stored as "16912".
				AddAttribute(ConstCode, value.ToString());
			}
		}

		public string Type
		{
			get
			{
				return GetAttributeValue(ConstType);
			}
			set
			{
				AddAttribute(ConstType, value);
			}
		}

		public TextRefT Name
		{
			get
			{
				return GetFirstChildWith(ConstName) as TextRefT;
			}
		}

		public TextRefT Description
		{
			get
			{
				return GetFirstChildWith(ConstDescription) as TextRefT;
			}
		}
	}       // EventDescT
}
