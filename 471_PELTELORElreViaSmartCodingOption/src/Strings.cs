/*
 * An empty type passed as typeof(Strings) for resource string lookups.
 */
namespace PELTELOR.ElreVia.SmartCodingOptions
{
	internal class Strings
	{
		public Strings()
		{
		}
	}
}
