namespace PELTELOR.ElreVia.LibManObject
{
	#region Using Directives
	using System;
	using PELTELOR.ElreVia.Core.Components;
	#endregion
	
	/// <summary>
	/// Basic interface for target constraints of libraries, which can be added
	/// to an application via Extension of the companion_lib_extensions CESI extensionpoint.
	/// </summary>
	[ReleasedInterface]
	public interface IManagedLibraryTargetConstraint
	{
		/// <summary>
		/// Checks whether the supplied target combination ist possibly valid. The actual parameter target check
		/// is not real time relevant: So firstly device and targetconfiguration will be solved as
		/// target. Then a solveparam is done, which may lead to a stepdown of ExecutionTarget to a higher
		/// runtime version. Then this callback might be done.
		/// </summary>
		/// <param name="nTargetId">The target id.</param>
		/// <param name="targetVersion">The target version.</param>
		/// <returns></returns>
		bool CheckTarget(long nTargetId, Version targetVersion);
	}
}
