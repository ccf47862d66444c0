/*
 * Keeps four internal string constants whose names say Dataserver while their values say
 * DataSource, so callers using these names get the DataSource strings.
 */
namespace PELTELOR.ElreVia.TrendRecordingObjects.CodeGeneration
{
    static class CompatibilityCodeGen
    {
        internal const string DataserverLanguageModelProvider = "DataSourceLanguageModelProvider";
                
        internal const string DataserverIgnore = "DataSourceIgnore";

        internal const string DataserverExtensionProvider = "DataSourceExtensionProvider";

        internal const string DataserverForceSignature = "DataSourceForceSignature";
    }
}
