/*
 * Names used in the driver library namespace: the driver and connection setup types, and the
 * driver config type with its members for INI content, credentials at runtime and the connection
 * setup.
 */
namespace PELTELOR.ElreVia.DataSourcesProviderSymbolic
{
        static class LMC
    {
        internal const string DriverLibNamespace = "DatasourceSym";
        internal const string DriverType = "Driver";
        internal const string DriverConnectionSetupType = "ConnectionSetup";

        internal const string DriverCfgType = "DriverCfg";
        internal const string DriverCfgIniPtrMember = "pstIniContent";
        internal const string DriverCfgCredentialsAtRuntimeMember = "xCredentialsAtRuntime";

        internal const string DriverCfgConnSetupPtrMember = "pConnectionSetup";
    }
}
