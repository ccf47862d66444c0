/*
 * Empty class whose type is passed as the key for resource string lookups.
 */
namespace PELTELOR.ElreVia.InterfaceEditor
{
	/// <summary>
	/// Strings
	/// </summary>
	class Strings
	{
		#region Constructors

		public Strings()
		{
		}

		#endregion // Constructors
	}
}
