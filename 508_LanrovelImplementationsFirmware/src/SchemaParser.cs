using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using Lanrovel.Engineering;

namespace Lanrovel.Implementations.Firmware
{
	/// <summary>
	/// Parser for Lxm customer schema
	/// </summary>
	internal class SchemaParser
	{
		#region Data members

		private static ITracing _tracing;

		#endregion

		#region Methods

		/// <summary>
		/// Parses customer schema for datatype of code elements
		/// </summary>
		/// <param name="customerSchema">Customer schema</param>
		/// <returns>List of key value pairs where the key is the element name and the value is the value type of the element</returns>
		public Dictionary<string, XmlNodeType> Parse(XmlSchema customerSchema)
		{
			// Tracing is kept in a static field, so each call to Parse replaces it for all
			// instances.
			_tracing = SystemManager.GetTracing(this);
		  var schemaList = new Dictionary<string, XmlNodeType>();

			// The schema must already be compiled, otherwise ElementSchemaType is not filled in
			// and no element is added.
			foreach (XmlSchemaElement element in customerSchema.Elements.Values)
			{
				XmlSchemaSimpleType simpleType = element.ElementSchemaType as XmlSchemaSimpleType;
				if (simpleType != null)
				{
					// Add throws if two elements share a name.
					schemaList.Add(element.Name, SchemaTypeToNodeType(simpleType.TypeCode));
					_tracing.Debug("Element: {0}; XmlSchemaSimpleType Datatype: {1}", new object[]{element.Name, simpleType.TypeCode});
				}
				XmlSchemaComplexType complexType = element.ElementSchemaType as XmlSchemaComplexType;
				if (complexType != null)
				{
					schemaList.Add(element.Name, SchemaTypeToNodeType(complexType.TypeCode));
					_tracing.Debug("Element: {0}; XmlSchemaComplexType Datatype: {1}", new object[] { element.Name, complexType.TypeCode });
				}
			}

			return schemaList;
		}

		/// <summary>
		/// Converts XmlSchema type code to an XML node type
		/// </summary>
		/// <param name="datatype">Schema type</param>
		/// <returns>XML node type</returns>
		static private XmlNodeType SchemaTypeToNodeType(XmlTypeCode datatype)
		{
			// String elements map to CDATA so their values are written as character data; every
			// other type maps to plain text.
			if (datatype == XmlTypeCode.String)
			{
				return XmlNodeType.CDATA;
			}
			else
			{
				return XmlNodeType.Text;
			}
		}

		#endregion
	}
}
