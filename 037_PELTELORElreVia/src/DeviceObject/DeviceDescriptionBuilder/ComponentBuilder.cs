/*
 * Builds one Component element of a struct type. It validates the identifier and type, attaches a
 * default value and adds a visible name. Helpers then add the optional unit, description, filter
 * flags and custom types. The access setters write the onlineaccess and offlineaccess attributes
 * once each.
 */
using System;
using PELTELOR.ElreVia.DeviceObject;


namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	internal class ComponentBuilder : BuilderBase, IBuilderComponent2
	{
		private static string[] s_childNames = new string[] { "VisibleName", "Unit", "Description", "FilterFlags", "Custom" };
		private readonly SetFilterHelper _setFilterHelper;
		private readonly SetUnitHelper _setUnitHelper;
		private readonly SetDescriptionHelper _setDescriptionHelper;
		private readonly CustomTypeHelper _customTypeHelper;

		public ComponentBuilder(BuilderContext context, string stIdentifier, string stType, IBuilderValueType defaultValue, IBuilderStringRef visibleName)
			: base(context, s_childNames)
		{
			if (!_context.IsIdentifierSyntaxOk(stIdentifier, false, false, false))
				throw new ArgumentException("stIdentifier is not a correct IEC Identifier");

			// The type is prefixed before the check, so "MyStruct" is stored as
			// "localTypes:MyStruct" in the type attribute.
			stType = _context.MakeTypeName(stType);
			if (!_context.IsTypeSyntaxOk(stType))
				throw new ArgumentException("stBaseType is not a correct Type");

			// Without a caller value, an empty Default node for the type is used.
			if (defaultValue == null)
				defaultValue = new ValueTypeBuilder(_context, stType);

			_xmlElement = new NodeBuilder("Component");
			_xmlElement.AddStringAttribute("identifier", stIdentifier);
			_xmlElement.AddStringAttribute("type", stType);

			// Requires the concrete ValueTypeBuilder. Its node is appended as is, and the builder
			// is then locked, so later SetDefaultValue or AddElementValue calls on it throw.
			ValueTypeBuilder valueTypeBuilder = (ValueTypeBuilder)defaultValue;
			_xmlElement.AppendChild(valueTypeBuilder.Value);
			valueTypeBuilder.SetLock();

			// add visibleName
			NodeBuilder xml = AddStringRef(null, "VisibleName", visibleName);
			InsertChild(xml);

			// The filter and unit helpers throw on a second call, so each of those children can be
			// set only once.
			_setFilterHelper = new SetFilterHelper(this);
			_setUnitHelper = new SetUnitHelper(this);
			_setDescriptionHelper = new SetDescriptionHelper(this);
			_customTypeHelper = new CustomTypeHelper(this);
		}

		public void SetDescription(IBuilderStringRef description)
		{
			_setDescriptionHelper.SetDescription(description);
		}

		public void SetUnit(IBuilderStringRef unit)
		{
			_setUnitHelper.SetUnit(unit);
		}

		public void SetFilter(string stFilterList)
		{
			_setFilterHelper.SetFilter(stFilterList);
		}

		public void AddCustomType(System.Xml.XmlElement xmlCustomType)
		{
			_customTypeHelper.AddCustomType(xmlCustomType);
		}

		public void AddCustomType(string stCustomType)
		{
			_customTypeHelper.AddCustomType(stCustomType);
		}

		public void SetAttributeOnlineAccess(AccessRight onlineAccess)
		{
			// Values outside the four listed fall back to "readwrite".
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

			// A second call throws instead of overwriting the first attribute.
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

			if (_xmlElement.GetAttribute("offlineaccess") == null) {
				_xmlElement.AddStringAttribute("offlineaccess", stAccess);
			}
			else
				throw new ArgumentException("Only one offlineaccess Attribute per Parameter is allowed");
		}

	}
}
