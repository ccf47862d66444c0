/*
 * Creates Element children inside a value type's Default node, either from a literal value or from
 * another value type. Callers can then mark each element with online and offline access
 * attributes. Each factory checks the name, builds the node, names it and appends it to the parent
 * value builder's node.
 */
using System;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	internal class ElementValue : IBuilderElementValue
	{
		private NodeBuilder _xmlElement;

		/// <summary>
		/// Builds the element from the given value type's node through CloneNode("Element"), then
		/// locks that value type so it can no longer change.
		/// </summary>
		public static ElementValue CreateElementValue(ValueTypeBuilder valueBuilder, string stName, IBuilderValueType valueType)
		{
			// The returned object is never null. When the name is empty or the value type is null,
			// no node is built and nothing is appended.
			ElementValue elementValue = new ElementValue();

			// Check parameters
			if (!valueBuilder.Context.IsIdentifierSyntaxOk(stName, false, false, false))
				throw new ArgumentException("stName is not a correct IEC Identifier");

			// Create Element ValueType
			if ((stName != null) && (stName != "") && (valueType != null)) {
				ValueTypeBuilder valueTypeBuilder = (ValueTypeBuilder)valueType;
				elementValue._xmlElement = valueTypeBuilder.Value.CloneNode("Element");
				valueTypeBuilder.SetLock();

				// Set XmlAttribute name
				elementValue._xmlElement.AddStringAttribute("name", stName);

				// Add Xml Element 
				valueBuilder.Value.AppendChild(elementValue._xmlElement);
			}

			return elementValue;
		}

		/// <summary>
		/// Example: name "x" with value "5" appends &lt;Element name="x"&gt;5&lt;/Element&gt; to
		/// the parent node, while an empty value adds nothing.
		/// </summary>
		public static ElementValue CreateElementValue(ValueTypeBuilder valueBuilder, string stName, string stValue)
		{
			ElementValue elementValue = new ElementValue();

			// Check parameters
			if (!valueBuilder.Context.IsIdentifierSyntaxOk(stName, false, false, false))
				throw new ArgumentException("stName is not a correct IEC Identifier");

			// Create Element ValueType
			if ((stName != null) && (stName != "") && (stValue != null) && (stValue != "")) {
				elementValue._xmlElement = new NodeBuilder("Element", stValue);

				// Set XmlAttribute name
				elementValue._xmlElement.AddStringAttribute("name", stName);

				// Add Xml Element 
				valueBuilder.Value.AppendChild(elementValue._xmlElement);
			}

			return elementValue;
		}

		public void SetAttributeOnlineAccess(AccessRight onlineAccess)
		{
			// Unlisted enum values fall back to "readwrite", and a second call for the same
			// attribute throws.
			string stAccess = "readwrite";
			switch (onlineAccess) {
			case AccessRight.ReadWrite:
				stAccess = "readwrite";
				break;
			case AccessRight.Read:
				stAccess = "read";
				break;
			case AccessRight.Write:
				stAccess = "write";
				break;
			case AccessRight.None:
				stAccess = "none";
				break;
			}

			if (_xmlElement.GetAttribute("onlineaccess") == null) {
				_xmlElement.AddStringAttribute("onlineaccess", stAccess);
			}
			else
				throw new ArgumentException("Only one onlineaccess Attribute per Parameter is allowed");
		}

		public void SetAttributeOfflineAccess(AccessRight offlineAccess)
		{
			string stAccess = "readwrite";
			switch (offlineAccess) {
			case AccessRight.ReadWrite:
				stAccess = "readwrite";
				break;
			case AccessRight.Read:
				stAccess = "read";
				break;
			case AccessRight.Write:
				stAccess = "write";
				break;
			case AccessRight.None:
				stAccess = "none";
				break;
			}

			// Only one offlineaccess attribute may be set per element.
			if (_xmlElement.GetAttribute("offlineaccess") == null) {
				_xmlElement.AddStringAttribute("offlineaccess", stAccess);
			}
			else
				throw new ArgumentException("Only one offlineaccess Attribute per Parameter is allowed");
		}
	}
}
