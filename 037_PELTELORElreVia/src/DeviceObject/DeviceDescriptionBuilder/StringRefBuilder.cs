/*
 * Returns a StringRef node for a localized text. Unless CheckUniqueStringRef reports the entry as
 * existing, it also records a String entry under the language's node in the context's Strings
 * section.
 */
using System;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	// 'StringRef' does not use a Template. StringRefs will be added by 'Strings Saving'
	internal class StringRefBuilder : BuilderBase, IBuilderStringRef
	{
		private readonly string _name;

		public StringRefBuilder(BuilderContext context, string stLanguage, string stIdentifier, string stValue)
			: base(context)
		{
			if ((stLanguage == null) || (stLanguage == ""))
				stLanguage = "en";

			if ((stIdentifier == null) || (stIdentifier == ""))
				throw new ArgumentNullException("stIdentifier");

			if ((stValue == null) || (stValue == ""))
				throw new ArgumentNullException("stValue");

			bool bExists = CheckUniqueStringRef(stLanguage, stIdentifier, stValue);

			string stResult;
			// English text becomes the default for the identifier, and the first registration
			// wins. Other languages show that English text in their StringRef, while their own
			// text goes into their String entry. Example: en "Speed" then de "Drehzahl" gives a
			// StringRef text "Speed" and a de String "Drehzahl".
			if (stLanguage == "en") {
				stResult = stValue;

				if (!_context.StringDefaults.ContainsKey(stIdentifier))
					_context.StringDefaults.Add(stIdentifier, stValue);
			}
			else {
				_context.StringDefaults.TryGetValue(stIdentifier, out stResult);
				if (stResult == null)
					stResult = stValue;
			}

			_xmlElement = new NodeBuilder("StringRef", stResult);
			_xmlElement.AddStringAttribute("name", _context.StringNamespace + ":" + stIdentifier);
			// Name keeps the identifier without the namespace prefix.
			_name = stIdentifier;

			if (bExists)
				return;

			// Build String
			NodeBuilder xmlString = new NodeBuilder("String", stValue);
			xmlString.AddStringAttribute("identifier", stIdentifier);

			// AddString
			NodeBuilder xmlLanguage = null;
			_context.StringLanguages.TryGetValue(stLanguage, out xmlLanguage);
			// Each language node is created once and then reused from StringLanguages.
			if (xmlLanguage == null) {
				xmlLanguage = new NodeBuilder("Language");
				xmlLanguage.AddStringAttribute("lang", stLanguage);
				_context.Strings.AppendChild(xmlLanguage);
				_context.StringLanguages.Add(stLanguage, xmlLanguage);
			}

			xmlLanguage.AppendChild(xmlString);
		}

		public string Name
		{
			get { return _name; }
		}
	}
}
