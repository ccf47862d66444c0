using Lanrovel.Engineering.PackageDictionaries.Dictionary;
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Threading;
using Lanrovel.Engineering.PackageManagement.Contracts.Services;
using Lanrovel.Implementations.DownloadManagement.Properties;

namespace Lanrovel.Implementations.DownloadManagement
{
	/// <summary>
	/// Class to download packages and tool hints.
	/// </summary>
	internal class Download: IDisposable
	{
		private readonly Uri address;
		private readonly FileInfo downloadedFile;
		private readonly PackageFileInfo packageFileInfo;
		private readonly Engineering.ITracing tracing;
		private readonly string packageName = string.Empty;
		private AutoResetEvent autoResetEvent;

		/// <summary>
		/// Initializes a new instance of the <see cref="Download"/> class.
		/// </summary>
		/// <param name="address">The source.</param>
		/// <param name="downloadedFile">Download file</param>
		public Download(Uri address, FileInfo downloadedFile)
		{
			this.address = address;
			this.downloadedFile = downloadedFile;
			this.tracing = Engineering.SystemManager.GetTracing(this);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Download"/> class.
		/// </summary>
		/// <param name="address">The source.</param>
		/// <param name="downloadedFile">Download file.</param>
		/// <param name="packageName">Package name.</param>
		/// <param name="packageFileInfo">Package file information.</param>
		public Download(Uri address, FileInfo downloadedFile, string packageName, PackageFileInfo packageFileInfo) : this(
			address, downloadedFile)
		{
			this.packageName = packageName;
			this.packageFileInfo = packageFileInfo;
		}


		#region Events

		/// <summary>
		/// Occurs when download starting.
		/// </summary>
		public event EventHandler<DownloadEventArgs> DownloadStarting;

		/// <summary>
		/// Occurs when download progress changed.
		/// </summary>
		public event EventHandler<DownloadEventArgs> DownloadProgressChanged;

		/// <summary>
		/// Occurs when download completed.
		/// </summary>
		public event EventHandler<DownloadEventArgs> DownloadCompleted;

		#endregion

		#region Properties

		/// <summary>
		/// Gets the error.
		/// </summary>
		/// <value>The error.</value>
		public Exception Error { get; private set; }

		#endregion

		/// <summary>
		/// Does the download.
		/// </summary>
		public void DoDownload()
		{
			this.tracing.EnterMethod();
			// A fresh event per call; the completion handler signals it and the finally block
			// clears it, so each download waits only on its own event.
			this.autoResetEvent = new AutoResetEvent(false);
			// Initialises new web client for processing the download
			var webClient = new WebClient();
			// Handlers are attached before the download starts so no progress or completion
			// callback is missed.
			webClient.DownloadProgressChanged += this.client_DownloadProgressChanged;
			webClient.DownloadFileCompleted += this.client_DownloadFileCompleted;
			// Forward the starting event
			if (this.DownloadStarting != null)
			{
				this.DownloadStarting(this,
					new DownloadEventArgs(this.address.ToString(), this.packageName, 0, 0));
			}
			try
			{
				this.tracing.Info("Starting download: {0}", this.address);
				// Starts the download
				webClient.DownloadFileAsync(this.address, this.downloadedFile?.FullName ?? string.Empty);
				this.tracing.Info("Download started");
				// Holds the main thread until the download is completed
				WaitHandle.WaitAll(new WaitHandle[] { this.autoResetEvent });
				this.autoResetEvent.Close();
			}
			finally
			{
				// Cleared before the handlers are detached, so a late completion callback skips
				// the Set call.
				this.autoResetEvent = null;
				webClient.DownloadProgressChanged -= this.client_DownloadProgressChanged;
				webClient.DownloadFileCompleted -= this.client_DownloadFileCompleted;
				this.tracing.LeaveMethod();
			}
		}

		#region Events

		/// <summary>
		/// Handles the DownloadProgressChanged event of the client object.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">The <see cref="DownloadProgressChangedEventArgs"/> instance containing the event data.</param>
		private void client_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
		{
			var handler = this.DownloadProgressChanged;
			if (handler != null && e != null)
			{
				handler(this,
					new DownloadEventArgs(this.address.ToString(), this.packageName, e.ProgressPercentage,
						e.BytesReceived));
			}
		}

		/// <summary>
		/// Handles the DownloadFileCompleted event of the client object.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">The <see cref="AsyncCompletedEventArgs"/> instance containing the event data.</param>
		private void client_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
		{
			// With null arguments no completion event is raised, but the waiting thread is still
			// released below.
			if (e != null)
			{
				this.Error = e.Error;
				// The hash is checked only when package metadata was given and the transfer itself
				// succeeded; otherwise the transfer error is kept as is.
				if (this.packageFileInfo != null && e.Error == null)
				{
					var hashValue = this.packageFileInfo.GetBestHashValue();
					var hash = new HashValue();
					hash.Compute(this.downloadedFile, hashValue.Algorithm);
					if (!hash.Equals(hashValue))
					{
						// A hash mismatch replaces the success state, so subscribers treat a
						// corrupt file like a failed download.
						this.Error = new IOException(Resources.HashInvalid);
					}
				}
				// Forward the completion event
				if (this.DownloadCompleted != null)
				{
					// Progress is reported as 100 even on failure; check Error before using the
					// file. The size is 0 when no package metadata was given.
					this.DownloadCompleted(this,
						new DownloadEventArgs(this.address.ToString(), this.packageName, 100,
							this.packageFileInfo?.Size ?? 0L, this.downloadedFile, this.Error));
				}
			}
			// When autoResetEvent is not null, set it
			if (this.autoResetEvent != null)
			{
				// Must run on every path, otherwise DoDownload waits forever.
				this.autoResetEvent.Set();
			}
		}

		#endregion

		#region IDisposable

		/// <summary>
		/// Public implementation of Dispose pattern callable by consumers.
		/// </summary>
		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		// Protected implementation of Dispose pattern.
		/// <summary>
		/// Releases the resources of this instance.
		/// </summary>
		/// <param name="disposing">A flag if this method is called from Dispose.</param>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				// free managed resources
				if (this.autoResetEvent != null)
				{
					this.autoResetEvent.Dispose();
				}
			}
		}

		#endregion IDisposable
	}
}
