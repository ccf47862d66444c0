/*
 * Empty type whose only use in this code is as the resource lookup key passed to
 * ResourceManager.GetString for the accessor names.
 */
using System.Resources;

namespace PELTELOR.ElreVia.PropertyObject
{
	internal class Strings
	{
		public Strings()
		{
		}
	}
}
