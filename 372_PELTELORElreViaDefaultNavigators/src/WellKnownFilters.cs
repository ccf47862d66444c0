/*
 * Filter name constants, where Devices and POUs equal the strings the two navigator factories pass
 * to their base.
 */
namespace PELTELOR.ElreVia.DefaultNavigators
{
    static class WellKnownFilters
	{
		public const string Devices = "Devices";
		public const string POUs = "POUs";
		public const string All = "All";
	}
}
