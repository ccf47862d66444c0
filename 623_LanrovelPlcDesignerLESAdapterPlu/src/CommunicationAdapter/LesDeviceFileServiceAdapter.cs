using System;
using System.IO;
using System.Threading;

using PELTELOR.ElreVia.Core.Online;

using Lanrovel.Engineering;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Infrastructure.ProgressNotification;
using Lanrovel.PlcDesigner.LESAdapter.Plugin.LESAdapter;
using Lanrovel.PlcDesigner.LESAdapter.Plugin.Properties;


namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.CommunicationAdapter
{
	/// <summary>
	/// Provides methods for device file management operations.
	/// </summary>
	public class LesDeviceFileServiceAdapter : IDeviceFileServicesAdapter
	{
		/// <summary>
		/// Reads the given file.
		/// </summary>
		/// <param name="connection">The connection.</param>
		/// <param name="path">The path.</param>
		/// <param name="progress"></param>
		/// <returns>Returns the read file as byte array</returns>
		public IResult<byte[]> ReadFile(IConnection connection, string path, IProgress<Percentage> progress)
		{
			// Every failure path returns the same FileNotFound message, so a missing device, a
			// failed upload and a dropped connection look alike to the caller.
			var path1 = path;
			var onlineDevice = ((Channel)connection.Channel).OnlineDevice as IOnlineDevice3;
			if (onlineDevice == null)
			{
				return new Result<byte[]>(null, string.Format(Resources.FileNotFound, path1));
			}

			// The upload writes into this stream; its bytes are only returned after EndUpload
			// succeeds while still connected.
			var memoryStream = new MemoryStream();
			var fileUpload = onlineDevice.CreateFileUpload(memoryStream, path1) as IFileUpload3;
			if (fileUpload != null)
			{
				var asyncResult2 = fileUpload.BeginUpload(true, null, null);
				try
				{
					// Polls every 10 ms until the upload finishes or the device disconnects; there
					// is no timeout here, so a device that stays connected but never completes
					// keeps this loop running.
					while (!asyncResult2.IsCompleted && onlineDevice.IsConnected)
					{
						UploadProgress current;
						long total;
						long done;

						fileUpload.GetProgress(asyncResult2, out current, out done, out total);
						// A zero or negative total means the size is not yet known, so no progress
						// is reported to avoid dividing by zero.
						if (total > 0.0)
						{
							// Example: done 1500 of total 1000 gives 150, which is clamped to 100
							// below.
							var num = (double)done / total * 100.0;
							if (num > 100.0)
							{
								num = 100.0;
							}

							progress?.Report(new Percentage(num));
						}

						Thread.Sleep(10);
					}
				}
				catch
				{
					return new Result<byte[]>(null, string.Format(Resources.FileNotFound, path1));
				}

				try
				{
					// A disconnect during polling ends the loop early, so the upload is cancelled
					// instead of ended and the method falls through to the not-found result.
					if (onlineDevice.IsConnected)
					{
						fileUpload.EndUpload(asyncResult2);
						return new Result<byte[]>(memoryStream.ToArray(), null);
					}
					else
					{
						fileUpload.CancelUpload(asyncResult2);
					}
				}
				catch
				{
					return new Result<byte[]>(null, string.Format(Resources.FileNotFound, path1));
				}
			}

			return new Result<byte[]>(null, string.Format(Resources.FileNotFound, path1));
		}
		/// <summary>
		/// Returns the size of a file by listing its parent directory and matching the last path
		/// segment by exact, case-sensitive name.
		/// </summary>
		public IResult<uint> GetFileSize(IConnection connection, string path)
		{
			// Forward slash wins; the backslash is only tried when no forward slash exists.
			var num = path.LastIndexOf('/');
			if (num < 0)
			{
				num = path.LastIndexOf('\\');
			}

			// A separator at index 0 or none at all yields not found, so a file directly under the
			// root such as "/a.txt" is never looked up.
			if (num > 0)
			{
				// The directory part keeps its trailing separator, e.g. "/dir/a.txt" lists
				// "/dir/".
				var result1 = ReadDirectory(((Channel)connection.Channel).OnlineDevice, path.Substring(0, num + 1));
				if (result1 == null)
				{
					return new Result<uint>(0U, string.Format(Resources.FileNotFound, path));
				}

				if (result1.HasError)
				{
					return new Result<uint>(0u, result1.ErrorObject);
				}

				var str = path.Substring(num + 1);
				foreach (var dirInfo1 in result1.ResultObject)
				{
					if (str == dirInfo1.Name)
					{
						// An entry that matches but is not IDirInfo3 carries no size, so the
						// search stops and reports not found.
						if (dirInfo1 is IDirInfo3 dirInfo3)
						{
							return new Result<uint>(dirInfo3.Size, null);
						}

						break;
					}
				}
			}

			return new Result<uint>(0U, string.Format(Resources.FileNotFound, path));
		}

		/// <summary>
		/// Deletes the given file.
		/// </summary>
		/// <param name="connection">The connection.</param>
		/// <param name="path">The path.</param>
		/// <returns>Returns the result of the delete operation.</returns>
		public IResult DeleteFile(IConnection connection, string path)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Checks the existence of the given file.
		/// </summary>
		/// <param name="connection">The connection.</param>
		/// <param name="path">The path.</param>
		/// <returns>Returns whether the file exists or not.</returns>
		public IResult<bool> FileExists(IConnection connection, string path)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Changes the current directory.
		/// </summary>
		/// <param name="connection">The connection.</param>
		/// <param name="directoryName">Name of the directory.</param>
		/// <returns>Returns the result of the operation.</returns>
		public IResult ChangeCurrentDirectory(IConnection connection, string directoryName)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Reads the content of the current directory.
		/// </summary>
		/// <param name="connection">The connection of the directory to read.</param>
		/// <returns>Returns the XML doc as string.</returns>
		public IResult<string> ReadDirectory(IConnection connection)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Deletes the given directory.
		/// </summary>
		/// <param name="connection">The connection.</param>
		/// <param name="path">The path.</param>
		/// <returns>Returns the result of the delete operation.</returns>
		public IResult DeleteDirectory(IConnection connection, string path)
		{
			throw new NotImplementedException();
		}

		public DirectorySizeInfoResult GetDirectorySize(IConnection connection, string path)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Writes the file.
		/// </summary>
		/// <param name="connection">The connection.</param>
		/// <param name="path">The path.</param>
		/// <param name="content">The content.</param>
		/// <param name="progress"></param>
		/// <returns>Returns the write result.</returns>
		/// <exception cref="NotImplementedException"></exception>
		public IResult WriteFile(IConnection connection, string path, byte[] content, IProgress<Percentage> progress)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Returns null, not an error result, when the device is not IOnlineDevice3; callers that
		/// read HasError on the result must handle that.
		/// </summary>
		private IResult<IDirInfo[]> ReadDirectory(IOnlineDevice onlineDevice, string path)
		{
			var onlineDevice1 = onlineDevice as IOnlineDevice3;
			if (onlineDevice1 == null)
			{
				return null;
			}

			var fileFunctionService = onlineDevice1.CreateDirFunctionService();
			var asyncResult = fileFunctionService.BeginGetDirectoryInfos(null, null, path, true);

			try
			{
				var now = DateTime.Now;
				var timeout = new TimeSpan(0, 0, 30);
				// Waits at most 30 seconds, polling every 10 ms, and stops early if the device
				// disconnects.
				while (!asyncResult.IsCompleted && onlineDevice.IsConnected && DateTime.Now - now < timeout)
				{
					Thread.Sleep(10);
					// A clock moved backwards or past the timeout throws, which the catch below
					// turns into a ReadDirectoryFailed result.
					if (DateTime.Now < now || DateTime.Now - now > timeout)
					{
						throw new Exception();
					}
				}
			}
			catch
			{
				return new Result<IDirInfo[]>(null, string.Format(Resources.ReadDirectoryFailed, path));
			}

			try
			{
				// After a disconnect the pending request is cancelled and the method falls through
				// to the failure result.
				if (onlineDevice.IsConnected)
				{
					return new Result<IDirInfo[]>(fileFunctionService.EndGetDirectoryInfo(asyncResult), null);
				}
				else
				{
					fileFunctionService.CancelGetDirectoryInfo(asyncResult);
				}
			}
			catch
			{
				return new Result<IDirInfo[]>(null, string.Format(Resources.ReadDirectoryFailed, path));
			}

			return new Result<IDirInfo[]>(null, string.Format(Resources.ReadDirectoryFailed, path));
		}
	}
}
