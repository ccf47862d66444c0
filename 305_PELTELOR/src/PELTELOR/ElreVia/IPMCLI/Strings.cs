namespace PELTELOR.ElreVia.IPMCLI
{
	/// <summary>
	/// A class that stores the resource of the CLI application
	/// </summary>
	internal class Strings
	{
		/// <summary>
		/// The class declares no members, so an instance holds no data.
		/// </summary>
		public Strings()
		{
		}
	}
}
