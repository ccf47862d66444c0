namespace PELTELOR.ElreVia.LibManObject
{
	using System;
	using PELTELOR.ElreVia.Core.Components;
	
	/// <summary>
	/// Method signature for the selective overwrite mode of the Import callback (6.0 SP45) <seealso cref="IManagedLibrary.Import(String, String, Boolean, Boolean, out string, QueryOverwriteDelegate)"/>
	/// </summary>
	[ReleasedDelegate]
	public delegate bool QueryOverwriteDelegate();
}
