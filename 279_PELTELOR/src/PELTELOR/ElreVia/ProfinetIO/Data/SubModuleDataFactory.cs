/*
 * Picks the submodule data implementation for a connector from the result of its configuration
 * check.
 */
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.ProfinetIO.Data
{
	internal static class SubModuleDataFactory
	{
		internal static SubModuleData CreateInstance(IConnector con)
		{
			// A connector that fails this check gets LegacySubModuleData instead.
			if (ConfigManager.CheckPNIO2Config(con))
			{
				return new SubModuleData2();
			}
			else
				return new LegacySubModuleData();
		}
	}
}
