using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Online
{

	/// <summary>
	/// The interface <see cref="IFileUpload"/> provides a mechanism for uploading individual files from the controller to the host.
	/// </summary>
	[ReleasedInterface()]
	public interface IFileUpload
	{
		/// <summary>
		/// Uploads a single file from the device to the host.
		/// </summary>
		/// <param name="callback">Callback function, which is called, when the asynchronous operation completes.</param>
		/// <param name="state">Application-defined object, which can be used by the callback function to keep track of different
		/// asynchronous calls.</param>
		/// <param name="bForceOverwrite">Determines whether the destination file should be overwritten, if a file with the same name already exists on the host</param>
		/// <returns>Handle for the operation</returns>
		IAsyncResult BeginUpload(bool bForceOverwrite, AsyncCallback callback, object state);

		/// <summary>
		/// Cancels an asynchronous upload operation
		/// </summary>
		/// <param name="result">Handle for the upload operation</param>
		void CancelUpload(IAsyncResult result);

		/// <summary>
		/// Waits for an asynchronous upload operation to complete. This method may block if the upload
		/// operation has not yet completed.
		/// </summary>
		/// <param name="result">The result of the asynchronous operation.</param>
		/// <remarks>Every call to BeginUpload must be ended with a call to EndUpload to release ressources.</remarks>
		void EndUpload(IAsyncResult result);

	}
}
