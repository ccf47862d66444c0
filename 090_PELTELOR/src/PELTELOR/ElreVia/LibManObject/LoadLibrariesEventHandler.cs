namespace PELTELOR.ElreVia.LibManObject
{
	using System;
	using PELTELOR.ElreVia.Core.Components;
	
	/// <summary>
	/// Delegate for events relating to a repository reload.
	/// </summary>
	[ReleasedDelegate]
	public delegate void LoadLibrariesEventHandler(object sender, LoadLibrariesEventArgs e);
}
