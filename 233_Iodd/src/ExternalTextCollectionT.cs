using System;
using System.Collections.Generic;

namespace Iodd
{
	/// <summary>
	/// Wrapper for a text collection element; its children are language blocks, the primary one
	/// told apart from the others only by element name.
	/// </summary>
	public class ExternalTextCollectionT : ElementT
	{
		public const string ConstExternalTextCollection = "ExternalTextCollection";
		public const string ConstPrimaryLanguage = "PrimaryLanguage";
		public const string ConstLanguage = "Language";

		protected override bool IsAllowedChildType (Type typeOfChild)
		{
			if (typeOfChild == typeof(LanguageT)
			 || typeOfChild == typeof(StampT))
			{
				return true;
			}
			return false;
		}

		public ExternalTextCollectionT (ElementT parentElement)
			: base (parentElement)
		{
		}

		/// <summary>
		/// Both names map to LanguageT, so the name is passed on to keep the two kinds
		/// distinguishable when written back and when looked up.
		/// </summary>
		internal override ElementT CreateChild (string childElementName)
		{
			// Create the element wrapper. The name implies the class to
			// use.
			switch (childElementName)
			{
				// Narrow down by the element name (for known elements).
				// ==> This is the preferred way to determine the wrapper type.
				case ConstPrimaryLanguage:
					return new LanguageT(this, ConstPrimaryLanguage);

				case ConstLanguage:
					return new LanguageT(this, ConstLanguage);

					// Invalid case: use the default.
				default:
					return base.CreateChild(childElementName);
			}
		}

		public override string ElementName
		{
			get
			{
				// A name read from the file wins over the default, so an element read under
				// another tag keeps that tag.
				if (_elementName != null)
				{
					return _elementName;
				}

				return ConstExternalTextCollection;
			}
		}

		public LanguageT PrimaryLanguage
		{
			get
			{
				return GetFirstChildWith(ConstPrimaryLanguage) as LanguageT;
			}
		}

		public IEnumerable<LanguageT> LanguageItems
		{
			get
			{
				return GetChildren<LanguageT>(ConstLanguage);
			}
		}

	}	// end: class ExternalTextCollectionT

}
