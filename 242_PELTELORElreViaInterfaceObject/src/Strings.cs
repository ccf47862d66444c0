/*
 * Empty class whose type is passed to GetString to select string resources.
 */
namespace PELTELOR.ElreVia.InterfaceObject
{
	internal class Strings
	{ 
		#region Construction

		public Strings ()
		{}

		#endregion
	}
}
