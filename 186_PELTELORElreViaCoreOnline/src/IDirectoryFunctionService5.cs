using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Online
{
	/// <summary>
	/// This interface enhances <see cref="IDirectoryFunctionService4">IDirectoryFunctionService4</see> by the 
	/// possibility to get information about more than one file in one step
	/// </summary>
	[ReleasedInterface()]
	public interface IDirectoryFunctionService5 : IDirectoryFunctionService4
	{
		/// <summary>
		/// Starts an asynchronous get of information about several files on the device
		/// </summary>
		/// <param name="callback">Callback function, which is called, when the asynchronous operation completes</param>
		/// <param name="state">Application-defined object, which can be used by the callback function to keep track of different
		/// asynchronous calls.</param>
		/// <param name="fileNames">Names of the file, which content information is requested</param>
		/// <returns>Handle for the operation</returns>
		IAsyncResult BeginGetMultipleFileContentInfo(AsyncCallback callback, object state, string[] fileNames);

		/// <summary>
		/// Waits for an asynchronous get multiple content information operation to complete. This method may block if the asynchronous
		/// operation has not yet completed.
		/// </summary>
		/// <param name="result">The result of the asynchronous operation.</param>
		IFileContentInfo[] EndGetMultipleFileContentInfo(IAsyncResult result);
	}
}
