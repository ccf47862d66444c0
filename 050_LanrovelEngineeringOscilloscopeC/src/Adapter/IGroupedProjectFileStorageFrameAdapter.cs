using System.ComponentModel;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.Adapter
{
	/// <summary>
	/// Interface IGroupedProjectFileStorageFrameAdapter
	/// </summary>
	public interface IGroupedProjectFileStorageFrameAdapter : IFrameEnvironmentAdapter
	{
		/// <summary>
		/// Occurs when Project is on Saving
		/// </summary>
		event CancelEventHandler SavingProject;

		/// <summary>
		/// Sets the project as dirty.
		/// </summary>
		/// <param name="toolBase">To</param>
		void SetProjectDirty( IToolBase toolBase );

		/// <summary>
		/// Gets the file info from project.
		/// </summary>
		/// <param name="toolBase">To</param>
		/// <param name="groupName">Name of the group.</param>
		/// <returns></returns>
		IGroupedFileInfo[] GetFileInfoFromProject( IToolBase toolBase, string groupName );

		/// <summary>
		/// Gets the file from project.
		/// </summary>
		/// <param name="toolBase">To</param>
		/// <param name="fileInfo">The file info.</param>
		/// <returns></returns>
		byte[] GetFileFromProject( IToolBase toolBase, IGroupedFileInfo fileInfo );

		/// <summary>
		/// Saves the file to project.
		/// </summary>
		/// <param name="toolBase">To</param>
		/// <param name="groupName">Name of the group.</param>
		/// <param name="fileName">Name of the file.</param>
		/// <param name="content">The content.</param>
		void SaveFileToProject( IToolBase toolBase, string groupName, string fileName, byte[] content );

		/// <summary>
		/// Deletes the file from project.
		/// </summary>
		/// <param name="toolBase">To</param>
		/// <param name="fileInfo">The file info.</param>
		void DeleteFileFromProject( IToolBase toolBase, IGroupedFileInfo fileInfo );

		/// <summary>
		/// Deletes the group from project.
		/// </summary>
		/// <param name="toolBase">To</param>
		/// <param name="groupName">Name of the group.</param>
		void DeleteGroupFromProject( IToolBase toolBase, string groupName );
	}
}
