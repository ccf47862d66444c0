using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Online
{
	/// <summary>
	/// The interface <see cref="IFileDownload2"/> provides a mechanism for checking the status of a file
	/// download.
	/// </summary>
	[ReleasedInterface()]
	public interface IFileDownload2 : IFileDownload
	{
		/// <summary>
		/// Gets the progress of a current download operation
		/// </summary>
		/// <param name="asRes">Handle for a download operation.</param>
		/// <param name="state">Progress state</param>
		/// <param name="lBytesSent">Number of bytes transferred until now</param>
		/// <param name="lBytesTotal">Size of file</param>
		void GetProgress(IAsyncResult asRes, out DownloadProgress state, out long lBytesSent, out long lBytesTotal);
	}
}
