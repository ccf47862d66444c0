/*
 * Declares an empty internal Strings class with only a parameterless constructor.
 */
namespace _3S.ElreVia.STEditor
{
	#region Classname "Strings"
	internal class Strings
	{
		public Strings()
		{
		}
	}
	#endregion
}
