using System;
using System.Xml;
using System.Globalization;

namespace Iodd
{
	/// <summary>
	/// Root of a text document; cloning carries the file name along, which the base clone does not
	/// copy.
	/// </summary>
	public class ExternalTextDocumentT : RootElementBase
	{
		public const string ConstExternalTextDocument = "ExternalTextDocument";

		protected override bool IsAllowedChildType (Type typeOfChild)
		{
			if (typeOfChild == typeof(DocumentInfoT)
			 || typeOfChild == typeof(LanguageT)
			 || typeOfChild == typeof(StampT))
			{
				return true;
			}
			return false;
		}

		public string FileName { get; internal set; }

		public ExternalTextDocumentT ()
		{
		}

		public override ElementT CloneTo (
			ElementT parentOfClone)
		{
			// The base clone builds the object through the parameterized constructor with a null
			// parent; a null here means the created type was not this class.
			var eClone = base.CloneTo(parentOfClone) as ExternalTextDocumentT;
			if (eClone == null)
			{
				throw new ApplicationException("Error while creating clone for type ExternalTextDocument");
			}
			eClone.FileName = FileName;
			return eClone;
		}

		internal override ElementT CreateChild (string childElementName)
		{
			// Create the element wrapper. The name implies the class to
			// use.
			switch (childElementName)
			{
				// Narrow down by the element name (for known elements).
				// ==> This is the preferred way to determine the wrapper type.
				case "DocumentInfo":
					return new DocumentInfoT(this);

				case "Language":
					return new LanguageT(this);
					
				case "Stamp":
					return new StampT(this);

					// Invalid case: use the default.
				default:
					return base.CreateChild(childElementName);
			}
		}

		internal override void Write (XmlWriter xmlWriter,
			System.Globalization.CultureInfo culture)
		{
			// Unlike the base writer, this one opens the document itself, so it has to be the
			// outermost element written.
			xmlWriter.WriteStartDocument();

			// Uses the name read from the file; a document built in code without reading falls
			// back to ElementName.
			xmlWriter.WriteStartElement(_elementName ?? ElementName);

			// AttributeNames is null when no attribute was ever added.
			if (AttributeNames != null)
			foreach (var sAttribName in AttributeNames)
			{
				// The schema location attribute is written with the xsi prefix.
				if (sAttribName.Equals("noNamespaceSchemaLocation"))
				{
					xmlWriter.WriteAttributeString("xsi", sAttribName,
						"http://www.w3.org/2001/XMLSchema-instance", GetAttributeValue(sAttribName));
				}
				else
				{
					xmlWriter.WriteAttributeString(sAttribName, GetAttributeValue(sAttribName));
				}
			}

			if (_text != null)
			{
				xmlWriter.WriteString(_text);
			}

			if (_cdata != null)
			{
				xmlWriter.WriteCData(_cdata);
			}

			if (Children != null)
			{
				foreach (var child in Children)
				{
					child.Write(xmlWriter, culture);
				}
			}

			xmlWriter.WriteEndElement();
		}

		public override string ElementName
		{
			get { return ConstExternalTextDocument; }
		}

		public LanguageT Language
		{
			get { return GetFirstChildWith("Language") as LanguageT; }
		}

	}     // end: class ExternalTextDocumentT
}
