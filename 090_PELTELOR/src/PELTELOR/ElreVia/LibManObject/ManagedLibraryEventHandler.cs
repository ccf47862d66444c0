namespace PELTELOR.ElreVia.LibManObject
{	
	#region Using Directives
	
	using PELTELOR.ElreVia.Core.Components;
	
	#endregion
	
	/// <summary>
	/// Represents the callback method for the <see cref="PELTELOR.ElreVia.LibManObject.IRepositorySettings.AfterRemove"/>
	/// and <see cref="PELTELOR.ElreVia.LibManObject.IRepositorySettings.AfterUpdate"/> event.
	/// </summary>
	[ReleasedDelegate]
	public delegate void ManagedLibraryEventHandler(object sender, ManagedLibraryEventArgs e);
}
