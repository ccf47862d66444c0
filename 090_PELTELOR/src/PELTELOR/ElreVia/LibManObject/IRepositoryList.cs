namespace PELTELOR.ElreVia.LibManObject
{
	#region Using Directives
	using System.Collections.Generic;
	using PELTELOR.ElreVia.Core.Components;
	#endregion

	/// <summary>
	/// A List with RepositoryInformation. This List is used inside the project information to
	/// handle repositories.
	/// </summary>
	[ReleasedInterface]
	public interface IRepositoryList : IList<IManagedLibraryRepository6>
	{
		/// <summary>
		/// Inserts a new repository at the specified position.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <param name="stRootFolder">The root folder of the new repository.</param>
		/// <param name="stName">The name of the new repository.</param>
		/// <returns>new repository object</returns>
		IManagedLibraryRepository6 Insert(int index, string stRootFolder, string stName);

		/// <summary>
		/// Removes the repository at the specified position.
		/// </summary>
		/// <param name="index">The index.</param>
		void RemoveAndDestroy(int index);
		/// <summary>
		/// Moves the repository from one position to another.
		/// </summary>
		/// <param name="fromIndex">From index.</param>
		/// <param name="toIndex">To index.</param>
		void Move(int fromIndex, int toIndex);
	}
}
