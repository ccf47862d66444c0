/*
 * Builds one Enum member node with an identifier, a Value child made from a value type through
 * CloneNode("Value"), a visible name and an optional description. The source value type is locked
 * after use.
 */
using System;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	internal class EnumBuilder : BuilderBase, IBuilderEnum
	{
		private readonly SetDescriptionHelper _setDescriptionHelper;

		public EnumBuilder(BuilderContext context, string stIdentifier, IBuilderValueType valueType, IBuilderStringRef visibleName)
			: base(context)
		{
			if (!_context.IsIdentifierSyntaxOk(stIdentifier, false, false, false))
				throw new ArgumentException("stIdentifier is not a correct IEC Identifier");

			_xmlElement = new NodeBuilder("Enum");
			_xmlElement.AddStringAttribute("identifier", stIdentifier);

			ValueTypeBuilder valueTypeBuilder = (ValueTypeBuilder)valueType;
			NodeBuilder xmlValueType = valueTypeBuilder.Value.CloneNode("Value");
			valueTypeBuilder.SetLock();
			_xmlElement.AppendChild(xmlValueType);

			// Passes the Enum node itself as the first argument, unlike ComponentBuilder, which
			// passes null and then calls InsertChild.
			AddStringRef(_xmlElement, "VisibleName", visibleName);
			_setDescriptionHelper = new SetDescriptionHelper(this);
		}

		public void SetDescription(IBuilderStringRef description)
		{
			_setDescriptionHelper.SetDescription(description);
		}

	}
}
