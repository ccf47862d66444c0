/*
 * Declares an enumeration type in the context's Types node and collects its members. Type names
 * stay unique across the context, and member identifiers stay unique within this enum.
 */
using System;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	internal class EnumTypeBuilder : BuilderBase, IBuilderEnumType
	{
		/// <summary>
		/// Used as a set of member identifiers; the values are null.
		/// </summary>
		private readonly LSortedList<string, object> _memberNames;
		public EnumTypeBuilder(BuilderContext context, string stName, string stBaseType)
			: base(context)
		{
			// A missing base type defaults to "std:INT", so EnumTypeBuilder(context, "Mode", null)
			// yields <EnumType name="Mode" basetype="std:INT">.
			if ((stBaseType == null) || (stBaseType == ""))
				stBaseType = "std:INT";

			if ((stName == null) || (stName == ""))
				throw new ArgumentNullException("stName");

			if (!_context.IsIdentifierSyntaxOk(stName, false, false, false))
				throw new ArgumentException("stName is not a correct IEC Identifier");

			if (_context.TypeNames.ContainsKey(stName))
				throw new ArgumentException("stName has to be unique according stTypeNamespace");

			stBaseType = _context.MakeTypeName(stBaseType);
			if (!_context.IsTypeSyntaxOk(stBaseType))
				throw new ArgumentException("stBaseType is not a correct Type");

			_xmlElement = new NodeBuilder("EnumType");
			_xmlElement.AddStringAttribute("name", stName);
			_xmlElement.AddStringAttribute("basetype", stBaseType);
			// The node is added to Types and the name registered as soon as construction succeeds,
			// before any member exists.
			_context.Types.AppendChild(_xmlElement);
			_context.TypeNames.Add(stName, null);
			_memberNames = new LSortedList<string, object>();
		}

		public IBuilderEnum AddEnum(string stIdentifier, IBuilderValueType valueType, IBuilderStringRef visibleName)
		{
			if (!_context.IsIdentifierSyntaxOk(stIdentifier, false, false, false))
				throw new ArgumentException("stIdentifier is not a correct IEC Identifier");

			// The duplicate check runs before EnumBuilder is constructed, so a rejected member
			// leaves no node behind.
			if (_memberNames.ContainsKey(stIdentifier))
				throw new ArgumentException("stIdentifier has to be unique according te EnumType");

			EnumBuilder xml = new EnumBuilder(_context, stIdentifier, valueType, visibleName);
			_xmlElement.AppendChild(xml.Value);
			_memberNames.Add(stIdentifier, null);
			return xml;
		}

	}
}
