using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Online
{
	/// <summary>
	/// This interface provides the function to get additional information about a specific file on the device.
	/// </summary>
	[ReleasedInterface()]
	public interface IDirectoryFunctionService4 : IDirectoryFunctionService3
	{
		/// <summary>
		/// Starts an asynchronous get of information about the specific file.
		/// </summary>
		/// <param name="callback">Callback function, which is called, when the asynchronous operation completes</param>
		/// <param name="state">Application-defined object, which can be used by the callback function to keep track of different
		/// asynchronous calls.</param>
		/// <param name="fileName">Name of the file, which content information is requested</param>
		/// <returns>Handle for the operation</returns>		
		IAsyncResult BeginGetFileContentInfo(AsyncCallback callback, object state, string fileName);

		/// <summary>
		/// Waits for an asynchronous get content information operation to complete. This method may block if the asynchronous
		/// operation has not yet completed.
		/// </summary>
		/// <param name="result">The result of the asynchronous operation.</param>
		IFileContentInfo EndGetFileContentInfo(IAsyncResult result);
	}
}
