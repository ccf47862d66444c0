/*
 * Empty class whose type is the key for the localized resource strings.
 */
using System.Resources;

namespace PELTELOR.ElreVia.PlcLogicObject
{
	class Strings
	{
	}
}
