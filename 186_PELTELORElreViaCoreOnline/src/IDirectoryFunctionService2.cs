using System;

using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Online
{
	/// <summary>
	/// This enhances the <see cref="IDirectoryFunctionService"/> interface with the renaming of files or directories.
	/// </summary>
	/// <seealso cref="IDirectoryFunctionService"/>	
	[ReleasedInterface()]
	public interface IDirectoryFunctionService2 : IDirectoryFunctionService
	{
		/// <summary>
		/// Starts an asynchronous rename of a file on the device.
		/// </summary>
		/// <param name="callback">Callback function, which is called, when the asynchronous rename operation completes</param>
		/// <param name="state">Application-defined object, which can be used by the callback function to keep track of different
		/// asynchronous calls.</param>
		/// <param name="fileNameNew">Full path of the file's new name</param>
		/// <param name="fileNameOld">Full path of the existing file to rename on the device</param>
		/// <returns>Handle for the operation</returns>
		IAsyncResult BeginRenameFile(AsyncCallback callback, object state, string fileNameNew, string fileNameOld);

		/// <summary>
		/// Waits for an asynchronous Rename operation to complete. This method may block if the asynchronous
		/// operation has not yet completed.
		/// </summary>
		/// <param name="result">The result of the asynchronous operation.</param>		
		void EndRenameFile(IAsyncResult result);

		/// <summary>
		/// Starts an asynchronous rename of a directory on the device.
		/// </summary>
		/// <param name="callback">Callback function, which is called, when the asynchronous rename operation completes</param>
		/// <param name="state">Application-defined object, which can be used by the callback function to keep track of different
		/// asynchronous calls.</param>
		/// <param name="fileNameNew">Full path of the new directory name</param>
		/// <param name="fileNameOld">Full path of the existing directory to rename on the device</param>
		/// <returns>Handle for the operation</returns>
		IAsyncResult BeginRenameDir(AsyncCallback callback, object state, string fileNameNew, string fileNameOld);

		/// <summary>
		/// Waits for an asynchronous rename operation to complete. This method may block if the asynchronous
		/// operation has not yet completed.
		/// </summary>
		/// <param name="result">The result of the asynchronous operation.</param>		
		void EndRenameDir(IAsyncResult result);		
	}
}
