using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.SafetyEditor;

using PELTELOR.ElreVia.SafetyVersionPlugin;

namespace PELTELOR.ElreVia.Safety.NetVar
{
internal static class NVLCustomizationHooks
{
	// if the oem customization defines a port, use it, otherwise fall back to the default port
	internal static string GetSafetyNetVarCustomPort()
	{
		// When the key is present its integer value is used as is, with no range check.
		bool _bHasValue = APEnvironment.Engine.OEMCustomization.HasValue( "SafetyEditor", "SafetyCustomNetVarsPort" );
		if( _bHasValue )
		{
			int _iPortValue = APEnvironment.Engine.OEMCustomization.GetIntValue( "SafetyEditor", "SafetyCustomNetVarsPort" );
			// Returned as a string so the result can stand in for NVLPropertyDefaultPort in the
			// port property.
			return _iPortValue.ToString();
		}
		else
		{
			return NVLConstants.NVLPropertyDefaultPort;
		}
	}
}
}
