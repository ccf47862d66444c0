using System;
using System.IO;
using System.Threading;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.OnlineManager
{
	#region class FileUpload

	/// <summary>
	/// Uploadclass implementing the IFileUpload interface
	/// </summary>
	public class FileUpload : IFileUpload4, ICheckedFileTransfer
	{
		#region private members
		/// <summary>Local filehandle, including pathname</summary>
		private readonly Stream _file;

		/// <summary>Remote filepath and name</summary>
		private readonly string _stRuntimeFileName;

		/// <summary>Actual instance to use within this class</summary>
		private readonly IOnlineDevice2 _device;

		/// <summary>Storage for filecontent information</summary>
		private readonly FileInfo _dfi;

		/// <summary>Complete path of the host file - used for auth file handling</summary>
		private string _sHostPath;

		/// <summary>Storage for aleardyUpToDate status</summary>
		private bool _alreadyUpToDate;

		#region Checked file transfer

		/// <summary>If set to true, the <c>FileTransferHelper</c> will be used to check if the target 
		/// supports file transfer before downloading the file.</summary>
		private bool _bCheckedFileTransfer = true;

		#endregion
		#endregion

		#region constructor
		/// <summary>
		/// Public constructor of the upload class, initialises the member variables
		/// </summary>
		/// <param name="file">Stream to receive the file to upload. Must be readable</param>
		/// <param name="stRuntimeFileName">Fullpath of the file to be uploaded</param>
		/// <param name="onlineDevice">Device to upload file to</param>
		public FileUpload(Stream file, string stRuntimeFileName, IOnlineDevice2 onlineDevice)
		{
			_device = onlineDevice;
			_file = file;
			_stRuntimeFileName = stRuntimeFileName;
			_dfi = new FileInfo();
		}
		#endregion

		#region public methods
		/// <summary>
		/// Sets the path of the host file
		/// </summary>
		/// <param name="sHostPath">Path of the host file</param>
		public void SetHostPath(string sHostPath)
		{
			_sHostPath = sHostPath;
		}

		/// <summary>
		/// Get the Actual status of an asynchronous upload call
		/// </summary>
		/// <param name="asRes">Status of the asynchronos call</param>
		/// <param name="state">Upload status of the file upload object</param>
		/// <param name="lBytesSent">Bytes already uploaded to the device</param>
		/// <param name="lBytesTotal">Bytes to upload to the device</param>
		public void GetProgress(IAsyncResult asRes, out UploadProgress state, out Int64 lBytesSent, out Int64 lBytesTotal)
		{
			// The cast assumes the handle came from BeginUpload on this class; any other
			// IAsyncResult throws InvalidCastException here.
			UploadAsyncHandler asyncResult = (UploadAsyncHandler)asRes;

			// Defaults cover any progress value not listed below, so callers always get a defined
			// state and zero bytes sent.
			state = UploadProgress.UploadDisconnected;
			lBytesSent = 0;
			lBytesTotal = (Int64)asyncResult.Size;
			
			switch (asyncResult.Progress)
			{
				case UploadProgress.UploadDisconnected:
				case UploadProgress.UploadCancelled:
					state = UploadProgress.UploadCancelled;
					lBytesSent = 0;
					break;

				case UploadProgress.UploadActive:
					state = UploadProgress.UploadActive;
					int iState, iPackage, iActualPackage;
					byte ASpriority;
					// The service status splits the current chunk into packages; iPackage and
					// iActualPackage are used to estimate how much of the chunk has arrived.
					_device.GetServiceStatus(asyncResult.UploadAsyncResult, out iState, out ASpriority, out iPackage, out iActualPackage);
					switch (iState)
					{
						case (Int32)crmErrorCodes.ERR_RETRY:
							// On retry only bytes already written to the stream are counted, so
							// the in-flight chunk is not reported twice.
							lBytesSent = (Int64)asyncResult.Position;
							break;

						case (Int32)crmErrorCodes.ERR_OFFLINE:
							// Partial chunk estimate: with Position 4096, Bytes 1024, iPackage 1
							// and iActualPackage 4 this gives 4096 + 256 = 4352. A zero
							// iActualPackage would throw DivideByZeroException.
							lBytesSent = (Int64)asyncResult.Position + (Int64)asyncResult.Bytes * iPackage / iActualPackage;
							break;

						case (Int32)crmErrorCodes.ERR_OK:
						case (Int32)crmErrorCodes.ERR_WAITING:
						case (Int32)crmErrorCodes.ERR_RETRY_WAIT:
						case (Int32)crmErrorCodes.ERR_CANCELED:
						case (Int32)crmErrorCodes.ERR_SERVICE_NOT_KNOWN:
							// In these states the whole current chunk is treated as delivered.
							lBytesSent = (Int64)(asyncResult.Position + asyncResult.Bytes);
							break;
					}
					break;

				case UploadProgress.UploadComplete:
					state = UploadProgress.UploadComplete;
					// Completion reports the full size so a progress bar ends at 100 percent.
					lBytesSent = (Int64)asyncResult.Size;
					break;

				default:
					lBytesSent = 0;
					break;
			}
		}


		/// <summary>
		/// Starts the transfer by asking the device for name, size and checksum of the remote file;
		/// the chunk transfer itself is chained through CBBeginUpload, CBExcecuteStart,
		/// CBExecuteUpload and CBExecuteEnd.
		/// </summary>
		public IAsyncResult BeginUpload(bool bForceOverwrite, AsyncCallback callback, object state)
		{
			#region Checked file transfer
			// Check here, and not in the constructor, because the constructor may be called when the user template cannot be parsed,
			// but the device has not been updated yet (INSTALL-Dialog opened), thus, the call will throw an exception, often leading 
			// to drastic errors in the system.
			if (_bCheckedFileTransfer && !FileTransferHelper.CheckFileTransferSupport(_device))
				throw new InvalidOperationException(PELTELOR.ElreVia.OnlineManager.Strings.FileTransferError_NotSupported);
			#endregion

			UploadAsyncHandler asyncResult = new UploadAsyncHandler(callback, state);
			ITaggedServiceWriter service;
			IAsyncResult asResult = null;

			try
			{
				service = _device.CreateService(ServiceID.SID_GET_FILE_INFO, (Int32)TCP_GetFileInfo_Constants.eGetFileInfoFunctions_GetFileInfo);

				IDataNodeWriter node = service.AddDataTag((Int32)TCP_FileTransferService.eFileTransferService_OpenForWrite, ContentAlignment.Align40);
				node.Write(_stRuntimeFileName, FileTransferHelper.GetFileEncoding(_device));
				node.AlignWithFillByte(0x00);

				// The local checksum and size are sent only when the stream already holds data, so
				// the device can compare them with its copy.
				if (_file.Length > 0)
				{
					IDataNodeWriter fileInfo = service.AddDataTag((Int32)TCP_FileTransferService.eFileTransferService_Crc32, ContentAlignment.Align40);
					// BuildCRCSum rewinds and reads the stream, so its position is changed after
					// this call.
					fileInfo.Write(BuildCRCSum((UInt64)_file.Length));
					fileInfo.Write((UInt32)_file.Length);
				}

				service.AddDataTag((Int32)TCP_FileTransferService.eFileTransferService_Flags, ContentAlignment.Align40).Write((UInt32)TCP_FileTransferService_FlagsFileTransfer.eFileTransferService_Flags_FileTransfer_CRC);

				// Progress stays Disconnected until the first chunk request is sent, so
				// GetProgress reports a cancelled state before that.
				asyncResult.Progress = UploadProgress.UploadDisconnected;
				if (!asyncResult.Cancel)
				{
					asResult = _device.BeginExecuteService(service, CBBeginUpload, asyncResult);
				}
				else
				{
					asyncResult.Exception = new Exception(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "UploadCancel"));
					asyncResult.Complete();
				}

				if (asResult.CompletedSynchronously)
					CBBeginUpload(asResult);
			}
			catch (Exception ex)
			{
				// Failures before the first request are reported through the handle;
				// SetCompletedSynchronously also signals the wait handle so EndUpload does not
				// block.
				bool bAlreadyCompleted = asyncResult.IsCompleted;
				asyncResult.Exception = new Exception(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "GetFileInfoFailed " + ex.Message));
				asyncResult.SetCompletedSynchronously = true;
				if (!bAlreadyCompleted)
					asyncResult.Complete();
			}

			return asyncResult;
		}


		/// <summary>
		/// Finish an asynchronous upload process
		/// </summary>
		/// <param name="result">State and state data of the uploaded file returned from the method BeginUpload</param>
		public void EndUpload(IAsyncResult result)
		{
			try
			{
				// Any exception here also falls into the catch below, which removes the stored
				// authentication before rethrowing.
				if (result == null)
					throw new ArgumentNullException(string.Format("AsyncResult == null", Array.Empty<object>()));

				UploadAsyncHandler ar = result as UploadAsyncHandler;
				if (ar == null)
					throw new ArgumentException(string.Format("IAsyncResult == null)", Array.Empty<object>()));

				// Errors recorded by the callbacks surface to the caller here and after the wait.
				if (ar.Exception != null)
					throw ar.Exception;

				ar.Validate();
				// Blocks until Complete or SetCompletedSynchronously has signalled the handle;
				// Dispose must come after this wait.
				ar.AsyncWaitHandle.WaitOne();
				ar.Dispose();
				if (ar.Exception != null)
					throw ar.Exception;
			} 
			catch (Exception)
			{// Remove existing authentification to make the authentification prompt on next try
				// Deleting the auth file forces a new login prompt on the next attempt after any
				// failure.
				AuthFile.Delete(_sHostPath);
				throw;
			}
		}


		/// <summary>
		/// Handles the file-info reply: decides between already up to date, resume, or fresh
		/// transfer, and asks before overwriting non-empty local data.
		/// </summary>
		private void CBBeginUpload(IAsyncResult writeFileResult)
		{
			UploadAsyncHandler asyncResult = writeFileResult.AsyncState as UploadAsyncHandler;
			IDataNodeWriter node;
			ITaggedServiceWriter service;
			int error = 0;
			try
			{
				// Any top-level tag other than the open reply marks a communication error, but the
				// loop keeps reading remaining tags.
				foreach (IServiceTagReader aTag in _device.EndExecuteService(writeFileResult))
				{
					if (aTag.TagId == (Int64)TCP_FileTransferService.eFileTransferService_OpenForWriteReply)
					{
						foreach (IServiceTagReader tag in aTag)
						{
							switch ((Int64)tag.TagId)
							{
								case (Int64)TCP_FileTransferService.eFileTransferService_FileName:
									_dfi.Name = tag.ReadString(FileTransferHelper.GetFileEncoding(_device));
									break;
								case (Int64)TCP_FileTransferService.eFileTransferService_Crc32:
									_dfi.CRCCheckSum = tag.ReadUInt();
									_dfi.Size = tag.ReadUInt();
									asyncResult.Size = (UInt64)_dfi.Size;
									break;
								case (Int64)TCP_FileTransferService.eFileTransferService_Error:
									error = (Int32)tag.ReadUShort();
									break;
								default:
									// Unknown sub-tags are read and discarded so the reader stays
									// positioned on the next tag.
									tag.ReadBytes();
									break;
							}
						}
					}
					else
					{
						asyncResult.Exception = new Exception(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CommunicationError"));
						asyncResult.Complete();
						error = (Int32)eNetOSServerError.ER_INVALID_RESULT;
					}
				}

				if (asyncResult.Cancel)
				{
					asyncResult.Exception = new Exception("Upload has been canceled");
					asyncResult.Complete();
				}
				else
				{
					// A size of zero with checksum 1 is accepted as a valid empty remote file;
					// otherwise both size and checksum must be non-zero.
					bool emptyfile = _dfi.Size == 0 && _dfi.CRCCheckSum == 1;
					if ((error == 0) && (_dfi.Name.Length > 0) && (emptyfile || ((_dfi.Size > 0) && (_dfi.CRCCheckSum > 0))))
					{
						// Identical means the local stream already matches the remote file in size
						// and checksum, so nothing is transferred.
						asyncResult.Identical = ((Int64)_dfi.Size == _file.Length) && _dfi.CRCCheckSum == BuildCRCSum((UInt64)_file.Length);
						if (!asyncResult.Identical)
						{
							UInt32 uiCRCCheckSum = BuildCRCSum((UInt64)_file.Length);
							// Resuming is chosen only when the local stream is non-empty and its
							// checksum matches the one reported by the device.
							asyncResult.Continue = (_file.Length > 0) && (uiCRCCheckSum == _dfi.CRCCheckSum);
							if (asyncResult.Continue)
								service = _device.CreateService(ServiceID.SID_GET_FILE_INFO, (Int32)TCP_GetFileInfo_Constants.eGetFileInfoFunctions_ChunkWriteAppend);
							else
								service = _device.CreateService(ServiceID.SID_GET_FILE_INFO, (Int32)TCP_GetFileInfo_Constants.eGetFileInfoFunctions_ChunkWrite);

							node = service.AddDataTag((Int32)TCP_FileTransferService.eFileTransferService_OpenForWrite, ContentAlignment.Align40);
							node.Write(_stRuntimeFileName, FileTransferHelper.GetFileEncoding(_device));
							node.AlignWithFillByte(0x00);


							node = service.AddDataTag((Int32)TCP_FileTransferService.eFileTransferService_Crc32, ContentAlignment.Align40);
							PromptResult yesNoCancelResult = PromptResult.YES;

							if (asyncResult.Continue)
							{
								// In append mode the local checksum and length tell the device
								// where the existing data ends.
								node.Write(BuildCRCSum((UInt64)_file.Length));
								node.Write((UInt32)_file.Length);
							}
							else
							{
								if (_file.Length > 0)
								{
									string sMessageOverrideFile = string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "OverrideFile"), _dfi.Name);
									// Only a non-empty local stream triggers the overwrite prompt;
									// an empty one is overwritten without asking.
									yesNoCancelResult = APEnvironment.MessageService.Prompt(sMessageOverrideFile, PromptChoice.YESNO, PromptResult.YES, "PromptOverrideFile");
								}

								if (yesNoCancelResult == PromptResult.YES)
								{
									try
									{
										// Truncation is attempted only on writable, seekable
										// streams; failures are ignored and the transfer proceeds
										// with zero size and checksum.
										if ((_file.Length > 0) && _file.CanWrite && _file.CanSeek)
											_file.SetLength(0);
									}
									catch
									{
									}
									// Zero size and checksum request the whole file from the
									// start.
									node.Write((UInt32)0);
									node.Write((UInt32)0);
								}
							}

							if (yesNoCancelResult == PromptResult.YES)
							{
								IAsyncResult asyncResults = _device.BeginExecuteService(service, CBExcecuteStart, asyncResult);
								if (!asyncResults.CompletedSynchronously)
									return;

								CBExcecuteStart(asyncResults);
								return;
							}
							else
							{
								// Declining the prompt completes without an exception, so
								// EndUpload returns normally.
								asyncResult.Complete();
							}
							return;
						}
						else
						{
							// Marks the identical case so callers can see through AlreadyUpToDate
							// that no data was copied.
							_alreadyUpToDate = true;
							asyncResult.Complete();
							return;
						}
					}
					else
					{
						asyncResult.Exception = new Exception(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "FileNotValid"));
						asyncResult.Complete();
					}
				}
			}
			catch (Exception ex)
			{
				asyncResult.Exception = ex;
				asyncResult.Complete();
			}
		}


		/// <summary>
		/// Handles the reply that opens the chunk session; stores the session id and requests the
		/// first chunk at offset zero.
		/// </summary>
		private void CBExcecuteStart(IAsyncResult result)
		{
			Int32 error = 0;
			UploadAsyncHandler asyncResult = result.AsyncState as UploadAsyncHandler;
			try
			{
				foreach (IServiceTagReader aTag in _device.EndExecuteService(result))
				{
					if (aTag.TagId == (Int64)TCP_FileTransferService.eFileTransferService_ChunkWriteReply)
					{
						foreach (IServiceTagReader tag in aTag)
						{
							switch ((Int64)tag.TagId)
							{
								case (Int64)TCP_FileTransferService.eFileTransferService_FileName:
									_dfi.Name = tag.ReadString(FileTransferHelper.GetFileEncoding(_device));
									break;
								case (Int64)TCP_FileTransferService.eFileTransferService_Crc32:
									UInt32 uiTCrc = tag.ReadUInt();
									// A checksum already known from the file-info reply is kept;
									// the chunk reply only fills it when none was set.
									if (_dfi.CRCCheckSum == 0)
										_dfi.CRCCheckSum = uiTCrc;
									_dfi.Size = tag.ReadUInt();
									break;
								case 3:
									_dfi.SessionID = tag.ReadUInt();
									break;
								case (Int64)TCP_FileTransferService.eFileTransferService_Error:
									error = (Int32)tag.ReadUShort();
									break;
								default:
									tag.ReadBytes();
									break;
							}
						}
					}
					else
					{
						asyncResult.Exception = new Exception(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CommunicationError"));
						asyncResult.Complete();
						error = (Int32)eNetOSServerError.ER_INVALID_RESULT;
					}
				}

				if (asyncResult.Cancel)
				{
					asyncResult.Exception = new Exception("Upload has been canceled");
					asyncResult.Complete();
				}
				else
				{
					if (error == 0)
					{
						IAsyncResult asyncResults = null;

						UInt32 uiOffset = 0;
						try
						{
							// Start upload, write first package
							ITaggedServiceWriter service = _device.CreateService(ServiceID.SID_GET_FILE_INFO, (Int32)TCP_GetFileInfo_Constants.eGetFileInfoFunctions_Chunk);
							IDataNodeWriter node = service.AddDataTag((Int32)TCP_FileTransferService.eFileTransferService_ChunkWriteSessionId, ContentAlignment.Align40);
							node.Write(_dfi.SessionID);
							node.Write(uiOffset);

							asyncResult.Progress = UploadProgress.UploadActive;
							asyncResults = _device.BeginExecuteService(service, CBExecuteUpload, asyncResult);
							// Stored so GetProgress can query the device's service status for the
							// chunk in flight.
							asyncResult.UploadAsyncResult = asyncResults;
							if (asyncResults.CompletedSynchronously)
								CBExecuteUpload(asyncResults);
						}
						catch (Exception ex)
						{
							asyncResult.Exception = ex;
							asyncResult.Complete();
						}
					}
					else
					{
						// Device error codes map to localized messages; unknown codes fall back to
						// a generic transfer error.
						string sErrorString = "";
						switch (error)
						{
							case (Int32)eNetOSServerError.FILETRANSFER_FILE_INVALID:
								sErrorString = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "InvalidFile");
								break;
							case (Int32)eNetOSServerError.ER_INVALID_RESULT:
								sErrorString = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CommunicationError");
								break;
							case (Int32)eNetOSServerError.FILETRANSFER_BAD_SIZE:
								sErrorString = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "FileSizeError");
								break;
							case (Int32)eNetOSServerError.FILETRANSFER_BAD_CRC32:
								sErrorString = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "FileCRCError");
								break;
							case (Int32)eNetOSServerError.FILETRANSFER_FILE_DUPLICATES:
								sErrorString = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ErrFileTransferDuplicate");
								break;
							case (Int32)eNetOSServerError.ER_BAD_OBJECT_BUFFER_SIZE:
								sErrorString = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ErrInvalidResultPackage");
								break;
							default:
								sErrorString = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "FileTransferError");
								break;
						}
						asyncResult.Exception = new Exception(sErrorString);
						asyncResult.Complete();
					}
				}
			}
			catch (Exception ex)
			{
				asyncResult.Exception = ex;
				asyncResult.Complete();
			}
		}

		/// <summary>
		/// Handles the close reply; a nonzero close error or a mismatch between the final size or
		/// checksum and the local stream fails the transfer.
		/// </summary>
		private void CBExecuteEnd(IAsyncResult result)
		{
			UploadAsyncHandler asyncResult = result.AsyncState as UploadAsyncHandler;

			try
			{
				foreach (IServiceTagReader aTag in _device.EndExecuteService(result))
				{
					if (aTag.TagId == (Int64)TCP_FileTransferService.eFileTransferService_ChunkCloseError)
					{
						UInt16 error = aTag.ReadUShort();
						if (error != (UInt16)eNetOSServerError.ER_OK)
						{
							string sErrorString = "";
							switch (error)
							{
								case (Int32)eNetOSServerError.FILETRANSFER_BAD_SIZE:
									sErrorString = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "FileSizeError");
									break;
								case (Int32)eNetOSServerError.FILETRANSFER_BAD_CRC32:
									sErrorString = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "FileCRCError");
									break;
								default:
									sErrorString = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "FileTransferError");
									break;
							}
							asyncResult.Exception = new Exception(sErrorString);
						}
					}
					else if (aTag.TagId == (Int64)TCP_FileTransferService.eFileTransferService_Crc32)
					{
						_dfi.CRCCheckSum = aTag.ReadUInt();
						_dfi.Size = aTag.ReadUInt();
					}

					// Cancellation is checked per tag, so Complete may run more than once if
					// several tags follow.
					if (asyncResult.Cancel)
					{
						asyncResult.Exception = new Exception("Upload has been canceled");
						asyncResult.Complete();
					}
				}

				// The final check recomputes the checksum over the whole local stream, which
				// rewinds and rereads it.
				if (((UInt64)_dfi.Size != (UInt64)_file.Length) || (_dfi.CRCCheckSum != BuildCRCSum((UInt64)_file.Length)))
					asyncResult.Exception = new Exception(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "FileCRCError"));
				asyncResult.Complete();
			}
			catch (Exception ex)
			{
				asyncResult.Exception = ex;
				asyncResult.Complete();
			}
		}

		/// <summary>
		/// Receives one chunk, appends it to the local stream and either requests the next chunk or
		/// closes the session when the close reply arrives.
		/// </summary>
		private void CBExecuteUpload(IAsyncResult result)
		{
			UInt32 uiBytesWritten = 0;
			bool finished = false;
			byte[] bTBuffer = new byte[1];
			UInt32 uiBytesRead = 0;
			UploadAsyncHandler asyncResult = result.AsyncState as UploadAsyncHandler;
			ITaggedServiceWriter service;
			IAsyncResult asyncResults = null;

			try
			{
				// Size comes from the device's reply, so progress totals follow the remote file
				// rather than the local stream.
				asyncResult.Size = (UInt64)_dfi.Size;
				foreach (IServiceTagReader aTag in _device.EndExecuteService(result))
				{
					if ((aTag.TagId == 5)
						|| (aTag.TagId == (Int64)TCP_FileTransferService.eFileTransferService_ChunkCloseReply))
					{
						bTBuffer = aTag.ReadBytes();
						if (aTag.TagId == (Int64)TCP_FileTransferService.eFileTransferService_ChunkCloseReply)
							finished = true;
					}
					else if (aTag.TagId == (Int64)TCP_FileTransferService.eFileTransferService_ChunkWriteSize)
						uiBytesRead = aTag.ReadUInt();
					else
					{
						// Any unexpected tag ends the loop of requests and records an error; the
						// close request is still sent below.
						finished = true;
						if (aTag.TagId == (Int64)TCP_FileTransferService.eFileTransferService_Error)
							asyncResult.Exception = new Exception(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "FileTransferError"));
						else
							asyncResult.Exception = new Exception(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "WrongAnswer"));
					}
				}

				if (asyncResult.Cancel)
				{
					asyncResult.Exception = new Exception("Upload has been canceled");
					asyncResult.Complete();
				}
				else
				{
					asyncResult.Bytes = uiBytesRead;
					// Writes at the stream's current position; data from a resumed transfer
					// follows the bytes already present.
					_file.Write(bTBuffer, 0, (Int32)uiBytesRead);
					
					asyncResult.Position = (UInt64)_file.Position;

					if (!finished)
					{
						service = _device.CreateService(ServiceID.SID_GET_FILE_INFO, (Int32)TCP_GetFileInfo_Constants.eGetFileInfoFunctions_Chunk);
						IDataNodeWriter node = service.AddDataTag((Int32)TCP_FileTransferService.eFileTransferService_ChunkWriteSessionId, ContentAlignment.Align40);
						node.Write(_dfi.SessionID);
						// The offset written stays zero for every chunk request; the session on
						// the device advances the position.
						node.Write(uiBytesWritten);
						
						asyncResults = _device.BeginExecuteService(service, CBExecuteUpload, asyncResult);
						// Synchronous completion recurses, so long transfers that complete
						// synchronously deepen the call stack per chunk.
						if (asyncResults.CompletedSynchronously)
							CBExecuteUpload(asyncResults);
					}
					else
					{
						service = _device.CreateService(ServiceID.SID_GET_FILE_INFO, (Int32)TCP_GetFileInfo_Constants.eGetFileInfoFunctions_ChunkClose);
						IDataNodeWriter node = service.AddDataTag((Int32)TCP_FileTransferService.eFileTransferService_ChunkCloseSessionId, ContentAlignment.Align40);
						node.Write(_dfi.SessionID);
						node.Write(_stRuntimeFileName, FileTransferHelper.GetFileEncoding(_device));
						node.AlignWithFillByte(0x00);
						node = service.AddDataTag((Int32)TCP_FileTransferService.eFileTransferService_Crc32, ContentAlignment.Align40);
						node.Write(_dfi.CRCCheckSum);
						node.Write(_dfi.Size);

						IAsyncResult asyncResultTemp = _device.BeginExecuteService(service, CBExecuteEnd, asyncResult);
						if (asyncResultTemp.CompletedSynchronously)
							CBExecuteEnd(asyncResultTemp);
					}
				}
			}
			catch
			{
				// Every failure here is reported with the same message; the original exception is
				// discarded.
				asyncResult.Exception = new Exception(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "DownloadFailed"));
				asyncResult.Complete();
			}
		}

		/// <summary>
		/// Checksums the first ulSize bytes of the local stream from position zero; the stream
		/// position afterwards lies at the end of the read data.
		/// </summary>
		private UInt32 BuildCRCSum(UInt64 ulSize)
		{
			FileUpload.FileContentService fileContentSevice = new FileUpload.FileContentService();
			return fileContentSevice.CalculateChecksum(_file, ulSize);
		}

		/// <summary>
		/// Cancel an active upload synchronously
		/// </summary>
		/// <param name="result">Status of an active uplaod</param>
		public void CancelUpload(IAsyncResult result)
		{
			try
			{
				UploadAsyncHandler uploadResult = result as UploadAsyncHandler;
				ITaggedServiceWriter service;
				// Cancel is set before sending the abort, so running callbacks see it on their
				// next check and stop.
				service = _device.CreateService(ServiceID.SID_GET_FILE_INFO, (Int32)TCP_GetFileInfo_Constants.eGetFileInfoFunctions_ChunkAbort);
				(result as UploadAsyncHandler).Cancel = true;

				IDataNodeWriter node = service.AddDataTag((Int32)TCP_FileTransferService.eFileTransferService_ChunkCloseSessionId, ContentAlignment.Align40);
				node.Write(_dfi.SessionID);
				node.Write(_stRuntimeFileName, FileTransferHelper.GetFileEncoding(_device));
				node.AlignWithFillByte(0x00);
				_device.ExecuteService(service);

				// If upload callback hasn't been called then simultate callback here
				if (!uploadResult.IsCompleted)
					uploadResult.Complete();
			}
			catch
			{
			}
		}

		/// <summary>
		/// Getter-/Setter-Function for member variable _alreadyUpToDate
		/// </summary>
		public Boolean AlreadyUpToDate { get { return _alreadyUpToDate; } }

		#region Checked file transfer
		/// <summary>
		/// Must be called before BeginUpload to skip the device support check.
		/// </summary>
		public void DisableCheckedFileTransfer()
		{
			_bCheckedFileTransfer = false;
		}
		#endregion

		#endregion

		#region class FileContentService

		/// <summary>
		/// Takes an object implementing the <c>IFileContentService</c> interface and calls  methods to calculate the CRC-Checksum
		/// via the CRC32 Helperclass
		/// </summary>
		[TypeGuid("{BEFEA1A9-0EA3-46BC-A9D3-AB4D602378E6}")]
		public class FileContentService : IFileContentService
		{
			/// <summary>
			/// This function calculates the CRC Checksum of a given Stream
			/// </summary>
			/// <param name="content">The Stream that the CRC is calculated for</param>
			/// <returns>CRC checksum as unsigned int</returns>
			public uint CalculateChecksum(System.IO.Stream content)
			{
				// Figure out how long the current stream happens to be.
				content.Seek(0, System.IO.SeekOrigin.End);
				// Size is measured by seeking to the end; the stream must be seekable.
				long lCurSize = content.Position;
				// Go back to the beginning of the stream
				content.Seek(0, System.IO.SeekOrigin.Begin);
				return CalculateChecksum(content, (ulong)lCurSize);
			}

			/// <summary>
			/// Calculates the checksum of the stream
			/// </summary>
			/// <param name="content">The stream that the checksum is calculated from</param>
			/// <param name="ulSize">The /size in bytes of the stream that the checksum is calculated from</param>
			/// <returns></returns>
			public uint CalculateChecksum(Stream content, UInt64 ulSize)
			{
				CRC32 crcHelper = new CRC32();
				int iBinSize = 256;
				// Create a buffer where we are going to read the data
				byte[] bDataBuffer = new byte[iBinSize];

				// Whole 256-byte blocks; e.g. ulSize 600 gives 2 blocks and a final 88-byte
				// remainder.
				int iTimes = (int)(ulSize / (UInt64)iBinSize);
				// Reset current position (might be useless but can't hurt)
				content.Position = 0;
				for (int i = 0; i < iTimes; i++)
				{
					// Read data into the buffer and advance the position at the same time
					content.Read(bDataBuffer, 0, iBinSize);
					// We need to update the checksum for that data
					crcHelper.Update(bDataBuffer, iBinSize);
				}
				// Tell the checksum our final dataframe
				Int32 iBufLength = (int)ulSize % iBinSize;
				// The remainder, possibly zero bytes, goes to Finish, which produces the checksum;
				// Read return values are not checked, so a short read is not detected.
				content.Read(bDataBuffer, 0, iBufLength);
				return crcHelper.Finish(bDataBuffer, iBufLength);
			}
		}

		#endregion

		#region class UploadAsyncHandler

		/// <summary>
		/// Implementing a specialzed <c>IAsyncResult</c> for our Upload class
		/// </summary>
		private class UploadAsyncHandler : IAsyncResult, IDisposable
		{
			#region private members
			/// <summary>Keeping a handle to our Callback method within here</summary>
			private AsyncCallback _callback;

			/// <summary>State of the <c>IAsyncResult</c> of Upload</summary>
			private object _state;

			/// <summary>Helper member to indicate an error</summary>
			private bool _bCompletedSynchronously;

			/// <summary>Extern handle to reach an Exception if one occures</summary>
			private Exception _ex;

			/// <summary>Status flag to indicate if the file to upload is the same as the remote one</summary>
			private bool _bIdentical;

			/// <summary>Status flag to indicate if Upload should countinue</summary>
			private bool _bContinue;

			/// <summary>Helper variable to match our WaitHandle</summary>
			private ManualResetEvent _waitHandle;

			/// <summary>Flag to cancel transfer</summary>
			private bool _bCancel;

			/// <summary>Helper variable - index of the last byte written while upload</summary>
			private UInt64 _ulPosition;

			/// <summary>Helper variable - bytes to write within a package</summary>
			private UInt32 _uiBytes;

			/// <summary>Helper variable - byteSize of the current uploading file</summary>
			private UInt64 _ulSize;

			/// <summary>Helper - asyncResult for Upload</summary>
			private IAsyncResult _asResultUpload;

			/// <summary>Handle to reach state of the file upload</summary>
			private UploadProgress _progress;

			/// <see cref="Dispose()"/>
			private bool _disposedValue;
			#endregion

			#region public members
			/// <summary>
			/// Initializing the <c>IAsyncResult</c> used within the Upload method
			/// </summary>
			/// <param name="callback">Callback to call when the upload step completes</param>
			/// <param name="state">State of the <c>IAsyncResult</c> / <c>UploadAsyncHandler</c> class</param>
			public UploadAsyncHandler(AsyncCallback callback, object state)
			{
				_callback = callback;
				_state = state;
				_waitHandle = new ManualResetEvent(false);
			}
			#endregion

			#region public properties
			/// <summary>
			/// Getter-/Setter-Method for member variable _bCancel - > Flag to cancel an upload
			/// </summary>
			public bool Cancel
			{
				get { return _bCancel; }
				set { _bCancel = value; }
			}

			/// <summary>
			/// Getter-/Settermethod for member variable _ulPosition -> The actual index within our binary file
			/// </summary>
			public UInt64 Position
			{
				get { return _ulPosition; }
				set { _ulPosition = value; }
			}

			/// <summary>
			/// Getter-/Setter-Method for member variable _progress -> difference betweeen real read/sent bytes
			/// </summary>
			public UploadProgress Progress
			{
				get { return _progress; }
				set { _progress = value; }
			}

			/// <summary>
			/// Getter-/Setter-Method for member variable _asResultUpload -> signal to a running upload
			/// </summary>
			public IAsyncResult UploadAsyncResult
			{
				get { return _asResultUpload; }
				set { _asResultUpload = value; }
			}

			/// <summary>
			/// Getter-/Setter-Method for member variable _ulSize -> overall byte count to upload
			/// </summary>
			public UInt64 Size
			{
				get { return _ulSize; }
				set { _ulSize = value; }
			}

			/// <summary>
			/// Getter-/Setter-Method for _uiBytes -> the current amount of sent packages
			/// </summary>
			public UInt32 Bytes
			{
				get { return _uiBytes; }
				set { _uiBytes = value; }
			}

			/// <summary>
			/// Getter-/Setter-Methods for member variable _bIdentical-> Indicates if upload src/target file are the same
			/// </summary>
			public bool Identical
			{
				get { return _bIdentical; }
				set { _bIdentical = value; }
			}

			/// <summary>
			/// Getter-/Setter-Method for member variable _bContinue -> Indicates if upload should continue with.
			/// Usually used when an upload process was broken
			/// </summary>
			public bool Continue
			{
				get { return _bContinue; }
				set { _bContinue = value; }
			}

			/// <summary>
			/// Getter-/Setter-Method for member variable _ex -> contains evtl. Exception many by the Upload methods
			/// </summary>
			public Exception Exception
			{
				get { return _ex; }
				set { _ex = value; }
			}

			/// <summary>
			/// Method-only-Setter for member variable _bCompletedSynchronously - 
			/// indicates that operation completed Synchronously; also used to set evtl errors
			/// </summary>
			public bool SetCompletedSynchronously
			{
				set
				{
					// The handle is signalled before the flag is stored, so a waiter woken here
					// may briefly see the old flag value.
					_waitHandle.Set();
					_bCompletedSynchronously = value;
				}
			}
			#endregion

			#region public methods
			/// <summary>
			/// Signals completion and calls the callback (if defined)
			/// </summary>
			public void Complete()
			{
				try
				{
					// Signalled before the callback runs, so a callback calling EndUpload does not
					// deadlock; exceptions thrown by the callback are swallowed.
					_waitHandle.Set();
					if (_callback != null)
						_callback(this);
				}
				catch
				{
				}
			}
			#endregion

			#region IDisposable Members
			/// <summary>
			/// Dispose function to dealloc resources
			/// </summary>
			public void Dispose()
			{
				Dispose(true);
				GC.SuppressFinalize(this);
			}
			#endregion

			#region protected members
			/// <summary>
			/// Clean-up on dispose
			/// </summary>
			/// <param name="disposing">Indicates that we are in clean-up and dispose method / destructor</param>
			protected virtual void Dispose(bool disposing)
			{
				if (!_disposedValue)
				{
					if (disposing)
					{
						if (_waitHandle != null)
						{
							// Closing the handle makes IsCompleted and further waits throw;
							// Validate reports this state as InvalidOperationException.
							_waitHandle.Close();
							_waitHandle = null;
							_state = null;
							_callback = null;
						}
					}
					_disposedValue = true;
				}
			}

			/// <summary>
			/// Validate private members wheater implementing a handle to the upload process within
			/// </summary>
			public void Validate()
			{
				if (_waitHandle == null)
				{
					throw new InvalidOperationException();
				}
			}
			#endregion

			#region IAsyncResult Members
			/// <summary>
			/// Object state of <c>UploadAsyncHandler</c> class
			/// </summary>
			public object AsyncState
			{
				get { return _state; }
			}

			/// <summary>
			/// Asynchroneos call indicator property
			/// </summary>
			public bool CompletedSynchronously
			{
				get { return _bCompletedSynchronously; }
			}

			/// <summary>
			/// Wait-Handle property handle for TimeOut
			/// </summary>
			public ManualResetEvent AsyncWaitHandle
			{
				get { return _waitHandle; }
			}
			System.Threading.WaitHandle IAsyncResult.AsyncWaitHandle
			{
				get { return this.AsyncWaitHandle; }
			}

			/// <summary>
			/// Indicates that the upload process is complete
			/// </summary>
			public bool IsCompleted
			{
				// Non-blocking poll of the wait handle.
				get { return _waitHandle.WaitOne(0, false); }
			}
			#endregion
		}
		#endregion
	}
	#endregion
}
