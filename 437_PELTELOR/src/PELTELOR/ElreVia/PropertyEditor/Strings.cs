/*
 * Empty class whose type serves as the key for resource string lookups.
 */
namespace PELTELOR.ElreVia.PropertyEditor
{
	internal class Strings
	{
		public Strings()
		{
		}
	}
}
