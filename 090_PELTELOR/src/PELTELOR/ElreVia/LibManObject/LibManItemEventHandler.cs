namespace PELTELOR.ElreVia.LibManObject
{
	using System;
	using PELTELOR.ElreVia.Core.Components;
	
	/// <summary>
	/// Delegate for events relating to LibManItems.
	/// </summary>
	[ReleasedDelegate]
	public delegate void LibManItemEventHandler(object sender, LibManItemEventArgs e);	
}
