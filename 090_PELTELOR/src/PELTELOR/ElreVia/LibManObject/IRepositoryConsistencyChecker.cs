namespace PELTELOR.ElreVia.LibManObject
{
	#region Using Directives
	using System.Collections.Generic;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Messages;
	#endregion

	/// <summary>
	/// Check and Error resolution capability for repository consistencies
	/// </summary>
	[ReleasedInterface]
	public interface IRepositoryConsistencyChecker
	{
		/// <summary>
		/// Checks whether all repositories are consistent.
		/// </summary>
		/// <returns>probable messages which have to be applied to the output window.</returns>
		IEnumerable<IMessage3> CheckConsistencyOfAllRepositories();

		/// <summary>
		///  Deletes corrupt libraries in case an IntegrityException was fired during installation.
		/// </summary>
		void DeleteCorruptedLibraries();
	}
}
