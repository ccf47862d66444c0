using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Online
{
	/// <summary>
	/// The interface <see cref="IFileUpload2"/> provides a mechanism for checking the status of a file
	/// upload.
	/// </summary>
	[ReleasedInterface()]
	public interface IFileUpload2 : IFileUpload
	{
		/// <summary>
		/// Gets the progress of a current upload operation
		/// </summary>
		/// <param name="asRes">Handle for an upload operation.</param>
		/// <param name="state">Progress state</param>
		/// <param name="lBytesSent">Number of bytes transferred until now</param>
		/// <param name="lBytesTotal">Size of file</param>
		void GetProgress(IAsyncResult asRes, out UploadProgress state, out long lBytesSent, out long lBytesTotal);
	}
}
