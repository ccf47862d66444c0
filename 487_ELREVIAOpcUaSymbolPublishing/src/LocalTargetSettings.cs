/*
 * Reads OPC UA server feature flags from target settings: each flag is first read through a
 * registered setting obtained from the target settings provider, and if that lookup raises
 * KeyNotFoundException the same path is read directly from the given ITargetSettings with false as
 * the default.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace ELREVIA.OpcUaSymbolPublishing
{
    [TypeGuid("{AFB70211-84EA-4BF4-AF94-976AD3341CB9}")]
    public class LocalTargetSettings : ITargetSettingsUser
    {
        public static IRegisteredTargetSetting OpcUaServerSupported => APEnvironment.TargetSettingsProvider.GetSetting("runtime_features\\opcua_server_supported");

        private const string c_BuiltInTypesSupportedPath = "opcuaserver\\features\\builtintypes";
        public static IRegisteredTargetSetting BuiltInTypes => APEnvironment.TargetSettingsProvider.GetSetting(c_BuiltInTypesSupportedPath);
        private const string c_ArrayWithPropertiesSupportedPath = "opcuaserver\\features\\arraywithproperties";
        public static IRegisteredTargetSetting ArrayWithProperties => APEnvironment.TargetSettingsProvider.GetSetting(c_ArrayWithPropertiesSupportedPath);


        /// <summary>
        /// When the setting is not registered, the result is the raw value at the same path, or
        /// false when that path is absent too; exception types other than KeyNotFoundException
        /// still propagate to the caller.
        /// </summary>
        internal static bool BuiltInTypesSupported(ITargetSettings ts)
        {
            try
            {
                return BuiltInTypes.GetBoolValue(ts);
            }
            catch (System.Collections.Generic.KeyNotFoundException)
            {
                return ts.GetBoolValue(c_BuiltInTypesSupportedPath, false);
            }
        }    
        
        internal static bool ArrayWithPropertiesSupported(ITargetSettings ts)
        {
            try
            {
                return ArrayWithProperties.GetBoolValue(ts);
            }
            catch (System.Collections.Generic.KeyNotFoundException)
            {
                return ts.GetBoolValue(c_ArrayWithPropertiesSupportedPath, false);
            }
        }
    }
}
