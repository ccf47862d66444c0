// The data source's own message texts (src/Resource.resx), read by DataSourceQueriesSymbolConfig.
using System.Globalization;
using System.Resources;

namespace DataSource.SymbolConfiguration
{
    internal static class Resource
    {
        private static ResourceManager resourceManager;

        internal static ResourceManager ResourceManager =>
            resourceManager ?? (resourceManager = new ResourceManager("DataSource.SymbolConfiguration.Resource", typeof(Resource).Assembly));

        internal static CultureInfo Culture { get; set; }

        internal static string SymbolConfigMethodInputName => ResourceManager.GetString("SymbolConfigMethodInputName", Culture);

        internal static string SymbolConfigMethodOutputName => ResourceManager.GetString("SymbolConfigMethodOutputName", Culture);

        internal static string ErrorMappingSymbolVarIsMissing => ResourceManager.GetString("ErrorMappingSymbolVarIsMissing", Culture);

        internal static string ErrorMappingMethodWrongSymbolConfig => ResourceManager.GetString("ErrorMappingMethodWrongSymbolConfig", Culture);

        internal static string ErrorMethodIsAlreadyMapped => ResourceManager.GetString("ErrorMethodIsAlreadyMapped", Culture);

        internal static string ErrorMappingMethodWrongArguments => ResourceManager.GetString("ErrorMappingMethodWrongArguments", Culture);

        internal static string ErrorMappingEventWrongSymbolConfig => ResourceManager.GetString("ErrorMappingEventWrongSymbolConfig", Culture);

        internal static string ErrorEventIsAlreadyMapped => ResourceManager.GetString("ErrorEventIsAlreadyMapped", Culture);

        internal static string ErrorMappingEventsWrongArguments => ResourceManager.GetString("ErrorMappingEventsWrongArguments", Culture);

        internal static string ErrorMappingStructureVariablesMissing => ResourceManager.GetString("ErrorMappingStructureVariablesMissing", Culture);

        internal static string ErrorMappingSymbolVarWrongType => ResourceManager.GetString("ErrorMappingSymbolVarWrongType", Culture);

        internal static string ErrorMappingSymbolNoEnumerationType => ResourceManager.GetString("ErrorMappingSymbolNoEnumerationType", Culture);

        internal static string ErrorMappingSymbolEnum64BitDatatype => ResourceManager.GetString("ErrorMappingSymbolEnum64BitDatatype", Culture);

        internal static string ErrorMappingEnumMembersAreNotMismatching => ResourceManager.GetString("ErrorMappingEnumMembersAreNotMismatching", Culture);
    }
}
