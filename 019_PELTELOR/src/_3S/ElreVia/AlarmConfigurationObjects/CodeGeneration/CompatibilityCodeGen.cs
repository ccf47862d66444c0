/*
 * Collects the data source attribute names used by alarm code generation, plus the
 * AlarmConfiguration data source name.
 */
namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
    /// <summary>
    /// Contains code generation constants that must have unique values for version compatibility
    /// </summary>
    internal static class CompatibilityCodeGen
    {
        /// <summary>
        /// Member names start with Dataserver but each value except AlarmConfiguration starts with
        /// DataSource; the string value, not the member name, is what must stay unique.
        /// </summary>
        internal const string DataserverOriginalType = "OriginalDataSourceType";
        internal const string DataserverHiddenItem = "DataSourceHiddenItem";
        internal const string DataserverLanguageModelProvider = "DataSourceLanguageModelProvider";
        internal const string DataserverIgnoreParent = "DataSourceIgnoreParent";
        internal const string DataserverIgnore = "DataSourceIgnore";
        internal const string DataserverExtensionProvider = "DataSourceExtensionProvider";
        internal const string DataserverAlarmConfig = "AlarmConfiguration";
        internal const string DataserverForceSignature = "DataSourceForceSignature";
    }
}
