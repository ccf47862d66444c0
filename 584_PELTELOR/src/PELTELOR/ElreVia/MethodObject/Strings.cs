/*
 * Declares an empty internal class that has no members or behavior.
 */
namespace PELTELOR.ElreVia.MethodObject
{
	class Strings
	{
	}
}
