/*
 * Carries out device file and directory operations as GCI request/reply exchanges. Each public
 * call wraps the shared communication object in a new GciConnection. It builds GciService requests
 * whose parameter slots carry handles, offsets, lengths and flags, and whose data carries
 * null-terminated ASCII paths, then reads the answers from the same slots of the reply. Whole-file
 * transfers open a handle (reading queries the size first), split the content into segments sized
 * to the package size minus the 28-byte request header, retry each segment a bounded number of
 * times and close the handle in a finally block. Directory listing runs a start, next and close
 * sequence keyed by a handle, and failures come back as results with error text, not as
 * exceptions, except missing required arguments, which throw ArgumentNullException.
 */
using Lanrovel.Engineering;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Communication.Contracts.Services;
using Lanrovel.Engineering.GciManager.Contracts.Model;
using Lanrovel.Engineering.Infrastructure.ProgressNotification;
using System;

namespace Lanrovel.Implementations.Communication.Gci
{
	/// <summary>
	/// Provides access to the device file system using gci default protocol
	/// </summary>
	internal class GciProtocol : IDeviceFileServicesAdapter
	{
		/// <summary>
		/// Sent in P1 next to a path in the open, size and delete requests; the directory requests
		/// do not set it.
		/// </summary>
		internal const uint LongFileName = 128;
		/// <summary>
		/// Counts retries after the first attempt: the check runs before each try with the counter
		/// starting at 0, so a segment gets up to four attempts before the transfer is aborted.
		/// </summary>
		internal const int MaxFileReadRetries = 3;
		/// <summary>
		/// Counted the same way as the read limit, so each segment gets up to four write attempts.
		/// </summary>
		internal const int MaxFileWriteRetries = 3;

		/// <summary>
		/// Shared transport; each public operation wraps it in its own GciConnection, which is
		/// disposed when the operation ends.
		/// </summary>
		private readonly ICommunication communication;
		private readonly ITracing tracing;

		public GciProtocol(ICommunication communication)
		{
			this.communication = communication;
			this.tracing = SystemManager.GetTracing(this);
		}

		/// <summary>
		/// Reads a file from particular device
		/// </summary>
		/// <param name="connection">ConnectionInfo for communication</param>
		/// <param name="path">Path of the file in the device file system</param>
		/// <returns>Returns file content</returns>
		public IResult<byte[]> ReadFile(
			IConnection connection,
			string path,
			IProgress<Percentage> progress)
		{
			this.tracing.EnterMethod(new object[] { connection, path, progress });
			// Updates are suspended on this connection for the whole transfer, and the finally
			// block resumes them on every path.
			using (var connectionSingle = new GciConnection(this.communication, connection))
			{
				// enable communication buffer
				connectionSingle.SuspendUpdates();

				// do the work
				IResult<uint> openResult = null;
				IResult<byte[]> result;
                // Declared outside the try so the finally block can close the handle; it is only
                // used there when the open succeeded.
                uint fileHandle = 0;
				try
				{
					// Get file size -> need this information to decalre the correct array size
					IResult<uint> fileSizeResult = this.GetFileSize(connection, path);
					// GetFileSize opens its own GciConnection on the same communication object
					// instead of using connectionSingle; the size bounds the loop and sets the
					// expected segment count.
					if (fileSizeResult.HasError)
					{
						throw new GciServiceFailedException("Could not open get file size.");
					}

					uint fileSize = fileSizeResult.ResultObject;

					// open file and started reading from it
					openResult = this.OpenFile(connectionSingle, path, "rb");
					if (openResult.HasError)
					{
						throw new GciServiceFailedException("Could not open file.");
					}

					uint currentByteOffset = 0;
					fileHandle = openResult.ResultObject;
					// Payload per segment is the package size minus the 28 bytes that GciService
					// reserves for the header and five parameters before its data.
					uint packageByteSize = connectionSingle.PackageSize - 28;
					uint currentPackageNumber = 0;
					// Ceiling division: a fileSize of 1000 with a packageByteSize of 236 gives 4
					// whole segments and a remainder of 56, so 5.
					uint numberOfSegments = fileSize / packageByteSize;
					if (fileSize % packageByteSize != 0)
					{
						numberOfSegments++;
					}

                    System.Collections.Generic.List<byte> stagingArea = new System.Collections.Generic.List<byte>();
					while (currentByteOffset < fileSize)
					{
						IResult<byte[]> readSegmentResult = null;
						int retries = 0;
						bool isSuccessful = false;
						// Repeats the same offset until a reply succeeds; the exception below ends
						// the whole transfer once the retries are used up.
						while (!isSuccessful)
						{
							if (retries > GciProtocol.MaxFileReadRetries)
							{
								throw new GciServiceFailedException("ReadFile: Segment error!");
							}

							// Asks for at most one package and shrinks for the tail: with 1000
							// bytes and 236 per package, the fifth request asks for 1000 - 944 =
							// 56.
							uint tmpSegmentSize = Math.Min(packageByteSize, fileSize - currentByteOffset);
							readSegmentResult = this.ReadFile(connectionSingle, fileHandle, currentByteOffset, tmpSegmentSize);
							isSuccessful = !readSegmentResult.HasError;
							retries++;
						}

						if (readSegmentResult.HasError)
						{
							throw new GciServiceFailedException("ReadFile: Data error!");
						}

						byte[] data = readSegmentResult.ResultObject;
                        if (data == null)
						{
							throw new GciServiceFailedException("ReadFile: Data error!");
						}

						stagingArea.AddRange(data);

						// Advances by the number of bytes the device returned, not by the number
						// requested, so after a short reply the next request starts where that
						// reply ended.
						currentByteOffset += Convert.ToUInt32(data.Length);
						currentPackageNumber++;
						// Bounds the loop when replies come back short or empty: an empty reply
						// leaves the offset unchanged, so the counter soon passes the expected
						// count (5 in the example above) and the transfer aborts instead of
						// looping forever.
						if (currentPackageNumber > numberOfSegments)
						{
							throw new GciServiceFailedException("ReadFile: Segment sequence error!");
						}

						if (progress != null)
						{
							// Percentage of the bytes received so far; fileSize is nonzero here
							// because the loop only runs while the offset is below it.
							progress.Report(new Percentage(currentByteOffset * 100d / fileSize));
						}
					}

					// A zero-length file skips the loop and returns an empty array.
					result = new Result<byte[]>(stagingArea.ToArray(), null);
				}
				catch (Exception e)
				{
					this.tracing.Exception("Error in ReadFile.", e);
					// The exception message becomes the result's error text, and the byte array is
					// null.
					result = new Result<byte[]>(null, e.Message);
				}
				finally
				{
					// The close has its own try so that a failing close cannot skip the
					// ResumeUpdates call that pairs with SuspendUpdates.
					try
					{
						// The close is attempted only when the open succeeded; errors while
						// closing are traced and leave the result unchanged.
						if (openResult != null && !openResult.HasError)
						{
							this.CloseFile(connectionSingle, fileHandle);
						}
					}
					catch (Exception ex)
					{
						this.tracing.Exception("Error while closing file.", ex);
					}

					// disable communication buffer
					connectionSingle.ResumeUpdates();
				}

				this.tracing.LeaveMethod(new object[] { result });
				return result;
			}
		}

		/// <summary>
		/// Returns file size of a file in the device file system
		/// </summary>
		/// <param name="connection">ConnectionInfo for communication</param>
		/// <param name="path">Path of the file in the device file system</param>
		/// <returns>Size in bytes of the needed file</returns>
		public IResult<uint> GetFileSize(
			IConnection connection,
			string path)
		{
            tracing.EnterMethod(connection, path);
			// create file request
			using (var connectionSingle = new GciConnection(this.communication, connection))
			{
				IResult<uint> result;
				try
				{
					// Create new GCI service
					GciService fileGetSizeRequest = new GciService(GciService.FileGetSize, GetDataFromString(path))
					{ P1 = GciProtocol.LongFileName };

					// do the work
					GciService fileGetSizeReply;
					// The reply's P2 is read as the size in bytes; a rejected exchange yields 0
					// with an error message.
					result = connectionSingle.SendGciMessage(fileGetSizeRequest, out fileGetSizeReply) ? new Result<uint>(fileGetSizeReply.P2, null) : new Result<uint>(0, "Error when getting the size of a file at the device");
				}
				catch (Exception e)
				{
					tracing.Exception("Error in GetFileSize.", e);
					result = new Result<uint>(0, e.Message);
				}

				tracing.LeaveMethod(new object[] { result });
				return result;
			}
		}

		/// <summary>
		/// Writes a content to a file in the device file system
		/// </summary>
		/// <param name="connection">ConnectionInfo for communication</param>
		/// <param name="path">Used file path for writing file content</param>
		/// <param name="content">Way of the file in the device file system</param>
		/// <returns>IResult with success information</returns>
		public IResult WriteFile(
			IConnection connection,
			string path,
			byte[] content,
			IProgress<Percentage> progress)
		{
			this.tracing.EnterMethod(new object[] { connection, path, content, progress });

			// Open, size announcement, segment writes and close all go through this one connection
			// while updates are suspended.
			using (var connectionSingle = new GciConnection(this.communication, connection))
			{
				// enable communication buffer
				connectionSingle.SuspendUpdates();
				bool result;
                IResult<uint> openResult = null;
				try
				{
					// OpenFile packs "wb+" into P2 as the bytes 'w', 'b', '+', 0; the handle from
					// the reply is used for every later request on this file.
					openResult = this.OpenFile(connectionSingle, path, "wb+");
					if (openResult == null || openResult.HasError)
					{
						throw new GciServiceFailedException("Could not open file.");
					}

					uint fileSize = Convert.ToUInt32(content.Length);
					// Announces the total size under the handle before any segment is sent; empty
					// content still opens the file and announces size 0, then skips the loop and
					// reports success.
					if (!this.StartWriteFile(connectionSingle, openResult.ResultObject, fileSize))
					{
						throw new GciServiceFailedException("Could not start writing file.");
					}

					uint currentByteOffset = 0;
					uint packageByteSize = connectionSingle.PackageSize - 28;
					while (currentByteOffset < fileSize)
					{
						long tmpSegmentSize;
						// The last segment is the remainder: 500 bytes at 236 per package are sent
						// as 236, 236 and 28.
						if (currentByteOffset + packageByteSize > content.Length)
						{
							tmpSegmentSize = content.Length - currentByteOffset;
						}
						else
						{
							tmpSegmentSize = packageByteSize;
						}

						byte[] data = new byte[tmpSegmentSize];
						Array.Copy(content, currentByteOffset, data, 0, tmpSegmentSize);

						int retries = 0;
						bool isSuccessful = false;
						while (!isSuccessful)
						{
							if (retries > MaxFileWriteRetries)
							{
								throw new GciServiceFailedException("WriteFile: Segment error!");
							}

							// Each attempt resends the same segment at the same offset; the
							// private overload reports failure as false and does not throw.
							isSuccessful = this.WriteFile(connectionSingle, openResult.ResultObject, currentByteOffset, Convert.ToUInt32(data.Length), data);
							retries++;
						}

						currentByteOffset += Convert.ToUInt32(data.Length);
                        if (progress != null)
						{
                            progress.Report(new Percentage(currentByteOffset * 100d / fileSize));
						}
					}

					result = true;
				}
				catch (Exception e)
				{
					this.tracing.Exception("Error in WriteFile.", e);
					result = false;
				}
				finally
				{
					try
					{
						if (openResult != null && !openResult.HasError)
						{
							this.CloseFile(connectionSingle, openResult.ResultObject);
						}
					}
					catch (Exception ex)
					{
						this.tracing.Exception("Error while closing file.", ex);
					}

					// disable communication buffer
					connectionSingle.ResumeUpdates();
				}

				this.tracing.LeaveMethod(new object[] { result });
				// The caller gets only a generic message; the exception text reaches the trace
				// alone.
				return new Result(result ? null : "Error when writing file to device");
			}
		}

		/// <summary>
		/// Removes a file from the device file system
		/// </summary>
		/// <param name="connection">ConnectionInfo for communication</param>
		/// <param name="path">Path of the file to be removed in the device file system</param>
		/// <returns>IResult with success information</returns>
		public IResult DeleteFile(
			IConnection connection,
			string path)
		{
			this.tracing.EnterMethod(new object[] { connection, path });

			// Create new GCI service
			using (var connectionSingle = new GciConnection(this.communication, connection))
			{
				IResult result;
				try
				{
					// Same request shape as the size query: the null-terminated ASCII path in the
					// data and the long-name flag in P1.
					GciService deleteFileRequest = new GciService(GciService.FileDelete, GetDataFromString(path))
					{ P1 = GciProtocol.LongFileName };

					// do the work
					GciService deleteFileReply;
					result = connectionSingle.SendGciMessage(deleteFileRequest, out deleteFileReply) ? new Result(null) : new Result("Error when deleting file at device");
				}
				catch (Exception e)
				{
					this.tracing.Exception("Error in DeleteFile.", e);
					result = new Result(e.Message);
				}

				this.tracing.LeaveMethod(new object[] { result });
				return result;
			}
		}

		/// <summary>
		/// Changes the current directory.
		/// </summary>
		/// <param name="connection">ConnectionInfo for communication</param>
		/// <param name="directoryName">Name of the directory.</param>
		/// <returns>IResult with success information</returns>
		/// <exception cref="System.ArgumentNullException">
		/// connection
		/// or
		/// directoryName
		/// </exception>
		public IResult ChangeCurrentDirectory(IConnection connection, System.String directoryName)
		{
			this.tracing.EnterMethod(connection, directoryName);
			if (connection == null)
			{
				throw new System.ArgumentNullException(nameof(connection));
			}
			if (directoryName == null)
			{
				throw new System.ArgumentNullException(nameof(directoryName));
			}

			using (var connectionSingle = new GciConnection(this.communication, connection))
			{
				bool success;
				try
				{
					// No long-name flag is set here; only the path bytes are sent, and the reply
					// content is discarded.
					var changeDirectoryRequest = new GciService(GciService.DirectoryChange, GetDataFromString(directoryName));
					success = connectionSingle.SendGciMessage(changeDirectoryRequest, out _);
				}
				catch (Exception e)
				{
					this.tracing.Exception("Error in ChangeDir.", e);
					success = false;
				}


				this.tracing.LeaveMethod(new object[] { success });
				return success ? new Result(null) : new Result("Cannot change directory at device");
			}
		}

		/// <summary>
		/// Returns a directory listing as concatenated string.
		/// </summary>
		/// <param name="connection">ConnectionInfo for communication</param>
		/// <returns>Directory listing as string</returns>
		/// <exception cref="System.ArgumentNullException">connection</exception>
		public IResult<System.String> ReadDirectory(IConnection connection)
		{
			this.tracing.EnterMethod(connection);
			if (connection == null)
			{
				throw new System.ArgumentNullException(nameof(connection));
			}

			using (var connectionSingle = new GciConnection(this.communication, connection))
			{
				IResult<string> result;
				try
				{
					// The start request always names "FFS1:"; its reply supplies both the
					// directory handle and the first entry.
					var readDirectoryResult = this.ReadDirStart(connectionSingle, "FFS1:");
					// ReadDirStart returns null both when the device rejects the request and when
					// an exception occurs inside it.
					if (readDirectoryResult == null)
					{
						throw new GciServiceFailedException("Could not open directory.");
					}

					var directoryLine = readDirectoryResult.DirectoryLine;
					// The reply data is decoded whole, so NUL padding is stripped before the
					// emptiness test that ends the listing.
					directoryLine = directoryLine?.Replace("\x00", "");
					var directoryListing = "";
					// Stops at the first empty line or when a next-request fails; each entry is
					// followed by Environment.NewLine.
					while (!string.IsNullOrEmpty(directoryLine))
					{
						directoryListing += directoryLine + Environment.NewLine;
						// Next-requests use the handle from the start reply, because the
						// ReadDirectoryResult they return carries only the line.
						var readNextResult = this.ReadDirNext(connectionSingle, readDirectoryResult.DirectoryHandle);
						if (readNextResult == null)
						{
							break;
						}

						directoryLine = readNextResult.DirectoryLine;
						directoryLine = directoryLine?.Replace("\x00", "");
					}

					// Sends the handle in P3 once the listing ends; the outcome of the close is
					// not checked and does not affect the result.
					connectionSingle.SendGciMessage(new GciService(GciService.DirectoryClose) { P3 = readDirectoryResult.DirectoryHandle }, out _);
					result = new Result<string>(directoryListing, null);
				}
				catch (Exception e)
				{
					this.tracing.Exception("Error in ReadDir.", e);
					result = new Result<string>(null, e.Message);
				}

				this.tracing.LeaveMethod(new object[] { result });
				return result;
			}
		}

		/// <summary>
		/// Removes a directory from the device file system
		/// </summary>
		/// <param name="connection">ConnectionInfo for communication</param>
		/// <param name="path">Path of the directory to remove</param>
		/// <returns>IResult with success information</returns>
		/// <exception cref="ArgumentNullException">
		/// connection
		/// or
		/// path
		/// </exception>
		public IResult DeleteDirectory(IConnection connection, string path)
		{
			this.tracing.EnterMethod(connection, path);
			if (connection == null)
			{
				throw new System.ArgumentNullException(nameof(connection));
			}
			if (path == null)
			{
				throw new System.ArgumentNullException(nameof(path));
			}

			using (var connectionSingle = new GciConnection(this.communication, connection))
			{
				bool success;
				try
				{
					// Sends only the null-terminated path; success reflects solely whether the
					// exchange succeeded.
					var removeDirRequest = new GciService(GciService.DirectoryRemove, GetDataFromString(path));
					success = connectionSingle.SendGciMessage(removeDirRequest, out _);
				}
				catch (Exception e)
				{
					this.tracing.Exception("Error in RemoveDir.", e);
					success = false;
				}

				this.tracing.LeaveMethod(new object[] { success });
				return success ? new Result(null) : new Result("Error when deleting directory");
			}
		}

		/// <summary>
		/// Provides disk and file size information for the given directory.
		/// </summary>
		/// <param name="connection">The connection.</param>
		/// <param name="path">The path.</param>
		/// <returns>IResult with information about the size of the directory</returns>
		/// <exception cref="ArgumentNullException">
		/// connection
		/// or
		/// path
		/// </exception>
		public DirectorySizeInfoResult GetDirectorySize(IConnection connection, string path)
		{
			this.tracing.EnterMethod(connection, path);
			if (connection == null)
			{
				throw new System.ArgumentNullException(nameof(connection));
			}
			if (path == null)
			{
				throw new System.ArgumentNullException(nameof(path));
			}

			using (var connectionSingle = new GciConnection(this.communication, connection))
			{
				DirectorySizeInfoResult result;
				try
				{
					var removeDirRequest = new GciService(GciService.DirectoryGetSize, GetDataFromString(path));

					GciService reply;
					// The reply's P3 and P4 are passed to DirectorySizeInfoResult in that order;
					// on failure both are 0.
					result = connectionSingle.SendGciMessage(removeDirRequest, out reply) ? new DirectorySizeInfoResult(reply.P3, reply.P4, null) : new DirectorySizeInfoResult(0, 0, "Error when getting directory size at device.");
				}
				catch (Exception e)
				{
					this.tracing.Exception("Error in RemoveDir.", e);
					result = new DirectorySizeInfoResult(0, 0, e.Message);
				}

				this.tracing.LeaveMethod(new object[] { result });
				return result;
			}
		}

		/// <summary>
		/// Checks if a file exists on the device.
		/// </summary>
		/// <param name="connection">The connection.</param>
		/// <param name="path">The path of the file.</param>
		/// <returns>Information regarding the existance of the file.</returns>
		public IResult<bool> FileExists(IConnection connection, string path)
		{
			this.tracing.EnterMethod(connection, path);

			// do the work
			IResult<bool> result = null;
			try
			{
				// Existence is inferred from the size query, so a file that exists with size 0 is
				// reported as absent, without an error.
				var fileSizeResult = this.GetFileSize(connection, path);
				// A failed size query gives false with an error message, unlike the plain false
				// returned for a zero size.
				if (fileSizeResult != null && fileSizeResult.HasError)
				{
					result = new Result<bool>(false, "Error when getting the size of a file at the device");
				}
				else if (fileSizeResult != null && fileSizeResult.ResultObject > 0)
				{
					result = new Result<bool>(true, null);
				}
				else
				{
					result = new Result<bool>(false, null);
				}
			}
			catch (Exception e)
			{
				this.tracing.Exception("Error in FileExists.", e);
				result = new Result<bool>(false, e.Message);
			}

			this.tracing.LeaveMethod(new object[] { result });

			return result;
		}

		/// <summary>
		/// Encodes the string as ASCII and relies on the zero-filled array for one trailing zero
		/// byte, so "ab" becomes 0x61 0x62 0x00; Encoding.ASCII turns non-ASCII characters into
		/// '?'.
		/// </summary>
		private static byte[] GetDataFromString(string s)
		{
			var bytes = System.Text.Encoding.ASCII.GetBytes(s);
			var requestData = new byte[bytes.Length + 1];
			bytes.CopyTo(requestData, 0);
			return requestData;
		}

		private IResult<uint> OpenFile(GciConnection gciConnection, string path, string mode)
		{
			this.tracing.EnterMethod(gciConnection, path, mode);
			if (gciConnection == null)
			{
				throw new System.ArgumentNullException(nameof(gciConnection));
			}
			if (path == null)
			{
				throw new System.ArgumentNullException(nameof(path));
			}
			if (mode == null)
			{
				throw new System.ArgumentNullException(nameof(mode));
			}

			IResult<uint> result;
			try
			{
				GciService fileOpenRequest = new GciService(GciService.FileOpen, GetDataFromString(path))
				{ P1 = GciProtocol.LongFileName };

				// The mode, with its terminator, is cut to at most four bytes and placed byte by
				// byte into P2: "rb" gives 'r', 'b', 0, 0, while a mode of four or more characters
				// loses its terminator.
				byte[] modeBytes = GetDataFromString(mode);
				byte[] openMode = new byte[4];
				for (int i = 0; i < Math.Min(modeBytes.Length, 4); i++)
				{
					openMode[i] = modeBytes[i];
				}

				fileOpenRequest.SetParameter(2, openMode[0], openMode[1], openMode[2], openMode[3]);

				// do the work
				GciService fileOpenReply;
				// The handle comes from the reply's P3; on failure it is 0 with an error, so
				// callers check HasError before using it.
				result = gciConnection.SendGciMessage(fileOpenRequest, out fileOpenReply) ? new Result<uint>(fileOpenReply.P3, null) : new Result<uint>(0, "Error in OpenFile.");
			}
			catch (Exception e)
			{
				this.tracing.Exception("Error in OpenFile.", e);
				result = new Result<uint>(0, e.Message);
			}

			this.tracing.LeaveMethod(new object[] { result });
			return result;
		}

		/// <summary>
		/// Per-segment read used by the path-based ReadFile: P1 holds the handle, P2 the byte
		/// offset and P3 the requested length.
		/// </summary>
		public IResult<byte[]> ReadFile(GciConnection gciConnection, uint fileHandle, uint offset, uint length)
		{
			this.tracing.EnterMethod(new object[] { gciConnection, fileHandle, offset, length });
			if (gciConnection == null)
			{
				throw new System.ArgumentNullException(nameof(gciConnection));
			}

			IResult<byte[]> result;
			try
			{
				// Create new GCI service
				GciService readFileRequest = new GciService(GciService.FileRead)
				{ P1 = fileHandle, P2 = offset, P3 = length };

				// do the work
				GciService readFileReply;
				// The returned bytes are the reply's data area, whose length is the reply's Size
				// field minus 20, so it can be shorter than requested.
				result = gciConnection.SendGciMessage(readFileRequest, out readFileReply) ? new Result<byte[]>(readFileReply.GetData(), null) : new Result<byte[]>(null, "Error in ReadFile");
			}
			catch (Exception e)
			{
				this.tracing.Exception("Error in ReadFile.", e);
				result = new Result<byte[]>(null, e.Message);
			}

			this.tracing.LeaveMethod(new object[] { result });
			return result;
		}

		/// <summary>
		/// The outcome of the close is only traced; callers get no indication of failure.
		/// </summary>
		private void CloseFile(GciConnection gciConnection, uint fileHandle)
		{
			this.tracing.EnterMethod(new object[] { gciConnection, fileHandle });
			if (gciConnection == null)
			{
				throw new System.ArgumentNullException(nameof(gciConnection));
			}

			// do the work
			bool result;
			try
			{
				GciService fileCloseRequest = new GciService(GciService.FileClose)
				{ P1 = fileHandle };

				result = gciConnection.SendGciMessage(fileCloseRequest, out _);
			}
			catch (Exception e)
			{
				this.tracing.Exception("Error in CloseFile.", e);
				result = false;
			}

			this.tracing.LeaveMethod(new object[] { result });
		}

		/// <summary>
		/// Sends the handle in P1 and the total size in P3; returns false both on a rejected
		/// exchange and on an exception.
		/// </summary>
		private bool StartWriteFile(GciConnection gciConnection, uint fileHandle, uint size)
		{
			this.tracing.EnterMethod(new object[] { gciConnection, fileHandle, size });
			if (gciConnection == null)
			{
				throw new System.ArgumentNullException(nameof(gciConnection));
			}

			// do the work
			bool result;
			try
			{
				// Create new GCI service
				GciService fileWriteStartRequest = new GciService(GciService.FileStart)
				{ P1 = fileHandle, P3 = size };

				result = gciConnection.SendGciMessage(fileWriteStartRequest, out _);
			}
			catch (Exception e)
			{
				this.tracing.Exception("Error in StartWriteFile.", e);
				result = false;
			}

			this.tracing.LeaveMethod(new object[] { result });
			return result;
		}

		/// <summary>
		/// The segment bytes go into the request's data area after the 28-byte header, which also
		/// sets Size to 20 plus their length; P3 repeats that length.
		/// </summary>
		private bool WriteFile(GciConnection gciConnection, uint fileHandle, uint offset, uint length, byte[] data)
		{
			this.tracing.EnterMethod(new object[] { gciConnection, fileHandle, offset, length, data });
			if (gciConnection == null)
			{
				throw new System.ArgumentNullException(nameof(gciConnection));
			}
			if (data == null)
			{
				throw new System.ArgumentNullException(nameof(data));
			}

			// do the work
			bool result;
			try
			{
				// Create new GCI service
				GciService fileWriteRequest = new GciService(GciService.FileWrite, data)
				{ P1 = fileHandle, P2 = offset, P3 = length };

				// do the work
				result = gciConnection.SendGciMessage(fileWriteRequest, out _);
			}
			catch (Exception e)
			{
				this.tracing.Exception("Error in WriteFile.", e);
				result = false;
			}

			this.tracing.LeaveMethod(new object[] { result });
			return result;
		}

		/// <summary>
		/// Returns null on a rejected exchange or an exception; otherwise it returns the handle
		/// from the reply's P3 and the first entry decoded from the reply data.
		/// </summary>
		private ReadDirectoryResult ReadDirStart(GciConnection gciConnection, string path)
		{
			this.tracing.EnterMethod(new object[] { gciConnection, path });
			if (gciConnection == null)
			{
				throw new System.ArgumentNullException(nameof(gciConnection));
			}

			if (path == null)
			{
				throw new System.ArgumentNullException(nameof(path));
			}

			ReadDirectoryResult result = null;
			try
			{
				var readDirStartRequest = new GciService(GciService.DirectoryReadStart, GetDataFromString(path));
				GciService reply;
				if (gciConnection.SendGciMessage(readDirStartRequest, out reply))
				{
					result = new ReadDirectoryResult(reply.P3, GetStringFromData(reply.GetData()));
				}
			}
			catch (Exception e)
			{
				this.tracing.Exception("Error in ReadDirStart.", e);
			}

			this.tracing.LeaveMethod(new object[] { result });
			return result;
		}

		private ReadDirectoryResult ReadDirNext(GciConnection gciConnection, uint directoryHandle)
		{
			this.tracing.EnterMethod(new object[] { gciConnection, directoryHandle });
			if (gciConnection == null)
			{
				throw new System.ArgumentNullException(nameof(gciConnection));
			}

			ReadDirectoryResult result = null;
			try
			{
				// The handle travels in P3, as in the close request; the result's DirectoryHandle
				// stays 0 because the single-argument constructor leaves it unset.
				var readDirStartRequest = new GciService(GciService.DirectoryReadNext) { P3 = directoryHandle };
				GciService reply;
				if (gciConnection.SendGciMessage(readDirStartRequest, out reply))
				{
					result = new ReadDirectoryResult(GetStringFromData(reply.GetData()));
				}
			}
			catch (Exception e)
			{
				this.tracing.Exception("Error in ReadDirNext.", e);
			}

			this.tracing.LeaveMethod(new object[] { result });
			return result;
		}

		private static string GetStringFromData(byte[] data)
		{
			// Bytes are decoded as UTF-7, which leaves ASCII letters and digits unchanged; zero
			// bytes come out as NUL characters, which ReadDirectory removes.
			var directoryLine = System.Text.Encoding.UTF7.GetString(data);
			return directoryLine;
		}
	}
}
