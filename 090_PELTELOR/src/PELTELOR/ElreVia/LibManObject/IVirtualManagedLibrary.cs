namespace PELTELOR.ElreVia.LibManObject
{
	#region Using Directives
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Components;
	#endregion
	
	/// <summary>
	/// Virtual library capability, that uses compile items and routes them to be visible as managed library.
	/// Useful for external projects, that are producing hexfiles or other outputs as managed libraries
	/// </summary>
	[ReleasedInterface]
	public interface IVirtualManagedLibrary
	{
		/// <summary>
		/// Gets the project.
		/// </summary>
		/// <returns></returns>
		IProject GetProject();

	}
}
