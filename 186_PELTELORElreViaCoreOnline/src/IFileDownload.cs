using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Online
{
	/// <summary>
	/// The interface <see cref="IFileDownload"/> provides a mechanism for downloading individual files from the host to the controller.
	/// </summary>
	[ReleasedInterface()]
	public interface IFileDownload
	{
		/// <summary>
		/// Performs downloads of files from the host to the device.
		/// </summary>
		/// <param name="bForceOverwrite">Determines whether the destination file should be overwritten, if a file with the same name already exists on the device</param>
		/// <param name="callback">Callback, which is called, when the asynchronous operation completes.</param>
		/// <param name="state">Application-defined object, which can be used by the callback function to keep track of different
		/// asynchronous calls.</param>
		/// <returns>Handle for the operation</returns>
		IAsyncResult BeginDownload(bool bForceOverwrite, AsyncCallback callback, object state);

		/// <summary>
		/// Cancels an asynchronous download operation
		/// </summary>
		/// <param name="result">Handle for the download operation</param>
		void CancelDownload(IAsyncResult result);

		/// <summary>
		/// Waits for an asynchronous download operation to complete. This method may block if the download
		/// operation has not yet completed.
		/// </summary>
		/// <param name="result">The result of the asynchronous operation.</param>
		void EndDownload(IAsyncResult result);
	}
}
