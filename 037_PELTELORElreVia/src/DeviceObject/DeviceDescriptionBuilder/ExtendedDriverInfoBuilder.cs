/*
 * Builds a DriverInfo element that carries needsBusCycle and lets callers append RequiredLib
 * entries. The four overloads differ only in which of client and placeholder library are given.
 * Missing ones are passed as empty strings to RequiredLibBuilder, which then picks the RequiredLib
 * or RequiredLibEx tag and leaves out empty attributes.
 */
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	internal class ExtendedDriverInfoBuilder : BuilderBase, IBuilderExtendedDriverInfo3
	{
		#region IBuilderExtendedDriverInfo
		public ExtendedDriverInfoBuilder(BuilderContext context, bool bNeedsBusCycle)
			: base(context)
		{
			_xmlElement = new NodeBuilder("DriverInfo");
			_xmlElement.AddBoolAttribute("needsBusCycle", bNeedsBusCycle);
		}
		public IBuilderLib AddRequiredLib(string stLibname, string stVendor, string stVersion, string stIdentifier)
		{
			// Each call appends a new entry, and repeated libraries are not checked. An identifier
			// that fails RequiredLibBuilder's syntax check throws before anything is appended.
			RequiredLibBuilder builder = new RequiredLibBuilder(_context, stLibname, stVendor, stVersion, stIdentifier, System.String.Empty, System.String.Empty);
			_xmlElement.AppendChild(builder.Value);
			return builder;
		}
		public IBuilderLib AddRequiredLibEx(string stLibname, string stVendor, string stVersion, string stIdentifier, string stClient)
		{
			// A non-empty client makes RequiredLibBuilder emit a RequiredLibEx element.
			RequiredLibBuilder builder = new RequiredLibBuilder(_context, stLibname, stVendor, stVersion, stIdentifier, stClient, System.String.Empty);
			_xmlElement.AppendChild(builder.Value);
			return builder;
		}

		public IBuilderLib AddRequiredLib(string stLibname, string stVendor, string stVersion, string stIdentifier, string stPlaceHolderLib)
		{
			RequiredLibBuilder builder = new RequiredLibBuilder(_context, stLibname, stVendor, stVersion, stIdentifier, System.String.Empty, stPlaceHolderLib);
			_xmlElement.AppendChild(builder.Value);
			return builder;
		}
		public IBuilderLib AddRequiredLibEx(string stLibname, string stVendor, string stVersion, string stIdentifier, string stClient, string stPlaceHolderLib)
		{
			RequiredLibBuilder builder = new RequiredLibBuilder(_context, stLibname, stVendor, stVersion, stIdentifier, stClient, stPlaceHolderLib);
			_xmlElement.AppendChild(builder.Value);
			return builder;
		}

		#endregion
	}
}
