namespace PELTELOR.ElreVia.LibManObject
{
	#region Using Directives
	using PELTELOR.ElreVia.Core.Components;
	#endregion
	
	/// <summary>
	/// Definition of minimal functionality for requirements needed for objectsearch by <see cref="IRequiredInterfaceLibrary"/>
	/// </summary>
	[ReleasedInterface]
	public interface IRequiredInterfaceLibrary: IRequiredLibrary
	{
		/// <summary>
		/// Gets or sets the name of the interface that should be provided of a library.
		/// </summary>
		/// <value>The name of the interface.</value>
		string DisplayName { get; set; }
	}
}
