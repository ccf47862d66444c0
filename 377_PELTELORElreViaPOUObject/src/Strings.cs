/*
 * Serves as the type key for looking up this module's resource strings.
 */
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Resources;

namespace PELTELOR.ElreVia.POUObject
{
	internal class Strings
	{
		public Strings() { }
	}
}
