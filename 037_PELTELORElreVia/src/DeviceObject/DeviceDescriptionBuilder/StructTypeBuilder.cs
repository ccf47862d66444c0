/*
 * Declares a struct type in the context's Types node, registers its name so it stays unique, and
 * adds components through an AddComponentHelper.
 */
using System;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	internal class StructTypeBuilder : BuilderBase, IBuilderStructType
	{
		private readonly AddComponentHelper _addComponentHelper;

		public StructTypeBuilder(BuilderContext context, string stName)
			: base(context)
		{
			if (!_context.IsIdentifierSyntaxOk(stName, false, false, false))
				throw new ArgumentException("stName is not a correct IEC Identifier");

			// Struct and enum types share TypeNames, so a struct cannot reuse an enum type's name.
			if (_context.TypeNames.ContainsKey(stName))
				throw new ArgumentException("stName has to be unique according stTypeNamespace");

			_xmlElement = new NodeBuilder("StructType");
			_xmlElement.AddStringAttribute("name", stName);
			// The type appears in Types as soon as construction succeeds, even before it has
			// components.
			_context.Types.AppendChild(_xmlElement);
			_context.TypeNames.Add(stName, null);

			_addComponentHelper = new AddComponentHelper(this);
		}

		public IBuilderComponent AddComponent(string stIdentifier, string stType, IBuilderValueType defaultValue, IBuilderStringRef visibleName)
		{
			return _addComponentHelper.AddComponent(stIdentifier, stType, defaultValue, visibleName);
		}

	}
}
