/*
 * Builds a BitfieldType element in the shared type section and adds components through a helper.
 * The constructor checks the name and the base type first, then appends the element to the
 * context's Types node and records the name in TypeNames. Because the checks come first, a
 * rejected call leaves the context unchanged, and a later type with the same name is refused.
 */
using System;
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	internal class BitfieldTypeBuilder : BuilderBase,
		IBuilderBitfieldType
	{
		readonly AddComponentHelper _addComponentHelper;

		#region IBuilderBitfieldType
		public BitfieldTypeBuilder(BuilderContext context, string stName, string stBaseType)
			: base(context)
		{
			if (!_context.IsIdentifierSyntaxOk(stName, false, false, false))
				throw new ArgumentException("stName is not a correct IEC Identifier");
			if (_context.TypeNames.ContainsKey(stName))
				throw new ArgumentException("stName has to be unique according stTypeNamespace");
			// The base type goes through MakeTypeName before its syntax is checked, and the result
			// is what gets written to the basetype attribute.
			stBaseType = _context.MakeTypeName(stBaseType);
			if (!_context.IsTypeSyntaxOk(stBaseType))
				throw new ArgumentException("stBaseType is not a correct Type");

			_xmlElement = new NodeBuilder("BitfieldType");
			_xmlElement.AddStringAttribute("name", stName);
			_xmlElement.AddStringAttribute("basetype", stBaseType);
			_context.Types.AppendChild(_xmlElement);

			_context.TypeNames.Add(stName, null);

			_addComponentHelper = new AddComponentHelper(this);
		}

		#endregion

		#region IBuilderBitfieldType Members

		public IBuilderComponent AddComponent(string stIdentifier, string stType, IBuilderValueType defaultValue, IBuilderStringRef visibleName)
		{
			return _addComponentHelper.AddComponent(stIdentifier, stType, defaultValue, visibleName);
		}

		#endregion
	}
}
