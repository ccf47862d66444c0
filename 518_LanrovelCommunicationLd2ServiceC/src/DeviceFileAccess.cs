/*
 * Exposes device file operations on top of an IFileProtocol driver: directory queries, deletes,
 * size queries, and chunked reads and writes addressed by handles. Reads and writes follow a
 * start, part, end order. StartReadFileAsync or StartWriteFileAsync opens a driver handle and
 * registers an OpenFileState in openFile. ReadFilePartAsync or WriteFilePartAsync looks that state
 * up and advances its Position, and the last read part or EndWriteFileAsync closes the handle and
 * drops the entry. An optional IncrementalHash on the state accumulates the transferred bytes,
 * most driver calls raise BusyPulse until Dispose cancels, and Dispose closes any handles still
 * registered.
 */
using Lanrovel.Communication.Ld2.Service.Contracts.Devices;
using Lanrovel.Communication.Ld2.Service.Contracts.Devices.FileAccess;
using Lanrovel.Communication.Ld2.Service.Contracts.Handles;
//using Lanrovel.Communication.Ld2.Service.Contracts.OnlineStates;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts.Files;
using Lanrovel.Logging.Contracts;
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using FileHandle = Lanrovel.Communication.Ld2.Service.Contracts.Handles.FileHandle;
using DriverFileHandle = Lanrovel.Communication.Ld2.Service.Driver.Contracts.Files.FileHandle;

namespace Lanrovel.Communication.Ld2.Service.Core.Driver
{
    public class DeviceFileAccess:IDeviceFileAccess, IDisposable
    {
        /// <summary>
        /// Keyed by driver handle. An entry exists from a successful start call until the handle is
        /// closed by the final read part, EndWriteFileAsync, an emergency close or Dispose.
        /// </summary>
        private readonly ConcurrentDictionary<DriverFileHandle,OpenFileState> openFile = new ConcurrentDictionary<DriverFileHandle,OpenFileState>();
		/// <summary>
		/// Cancelled only in Dispose. It is never passed to driver calls; it only silences
		/// FireBusyPulse.
		/// </summary>
		private readonly CancellationTokenSource cancellation;
		private readonly IFileProtocol handling;
        private readonly ILog log;

        public DeviceFileAccess(IFileProtocol handling,ILog log)
        {
			cancellation = new CancellationTokenSource();
			this.handling = handling;
            this.log = log;
        }
		/// <summary>
		/// Can be used to be informed, that the device is active.
		/// </summary>
		public event EventHandler BusyPulse;
		public async Task<string> ChangeCurrentDirectoryAsync(string directory)
		{
			// StartSpan opens a log row that is emitted only by Write, so if the driver call
			// throws, the row is not written and the exception propagates.
			var row = log.Create().Level(LogLevel.Debug).Text(ToString).Text(TextData.DeviceFileAccessChangeDir, directory).StartSpan();
			await handling.DirectorySetCurrentAsync(directory).ConfigureAwait(false);
			FireBusyPulse();
			row.Write();
			// Returns the argument unchanged, not a directory read back from the device.
			return directory;
		}

		public async Task<bool> DeleteDirectoryAsync(string path)
		{
			var row = log.Create().Level(LogLevel.Debug).Text(ToString).Text(TextData.DeviceFileAccessDeleteDir, path).StartSpan();
			await handling.DirectoryDeleteAsync(path).ConfigureAwait(false);
			FireBusyPulse();
			row.Write();
			// Returns true whenever the driver call completes; failures surface as exceptions,
			// never as false.
			return true;
		}

		public async Task<bool> DeleteFileAsync(string filePath)
		{
			var row = log.Create().Level(LogLevel.Debug).Text(ToString).Text(TextData.DeviceFileAccessDeleteFile, filePath).StartSpan();
			// Files are identified by path with 0 as the second argument, as in every
			// FileIdentification built here.
			await handling.FileDeleteAsync(new FileIdentification(filePath,0)).ConfigureAwait(false);
			FireBusyPulse();
			row.Write();
			return true;
		}

		public void Dispose()
		{
			var row = log.Create().Level(LogLevel.Debug).Text(ToString).Text(TextData.DeviceFileAccessDispose).StartSpan();
			// Keys are copied with ToArray first, so the removals inside the loop work on a fixed
			// list.
			foreach(var key in openFile.Keys.ToArray())
			{
				if(openFile.TryRemove(key,out var entry))
				{
					var done=false;
					try
					{
						// Dispose is synchronous, so each close waits at most 1000 ms. done stays
						// false on timeout, and a faulted task makes Wait throw, which is logged
						// rather than rethrown.
						done=handling.FileCloseAsync(entry.Handle).Wait(1000);
					}
					catch(Exception ex)
					{
						row.Error(ex);
					}
					row.Set(string.Format(TextData.DeviceFileAccessCloseOnDispose,entry),done);
				}
			}
			row.Write();
			// Cancelled after the closes, so pulses from operations still in flight are suppressed
			// from here on.
			cancellation.Cancel();
		}

		public async Task<bool> EndWriteFileAsync(FileHandle file,byte[] hash)
		{
			var handle=Convert(file);
			// Removing first means a repeated or unknown handle returns false without closing
			// anything.
			if(openFile.TryRemove(handle,out var entry))
			{
                var row = log.Create().Level(LogLevel.Debug).Text(ToString).Text(TextData.DeviceFileAccessEndWriteFile, entry).StartSpan();
				var ok=false;
				// hash must not be null, because Any() on null throws.
				var hasHash=hash.Any();
                // ok becomes true only if the caller passed a non-empty hash, an algorithm was set
                // up at start, and both hashes match byte for byte. For example, a 20-byte hash
                // against a 32-byte SHA256 result fails the length check.
                if(hasHash && entry.FileHash != null)
				{
					var fileHash=entry.FileHash.GetHashAndReset();
					ok=fileHash.Length==hash.Length;
					if(ok && fileHash.Where((t1,i) => t1!=hash[i]).Any())
					{
						ok=false;
					}
				}
			
				// The entry is already removed, so if this close throws, the row is not written
				// and the exception reaches the caller.
				await handling.FileCloseAsync(entry.Handle).ConfigureAwait(false);
				FireBusyPulse();
				row.Text(TextData.DeviceFileAccessWriteFilePartHash,hasHash,ok).Write();
				return ok;
			}
			return false;
		}

		public async Task<bool> FileExistsAsync(string filePath)
		{
			try
			{
				// Any SoltanoException from the size query counts as "does not exist", whatever its
				// cause.
				var time=await handling.FileGetSizeAsync(new FileIdentification(filePath,0));
				// Completion of the size query alone counts as existence; the size is discarded.
				// Exceptions of other types propagate.
				return true;
			}
			catch(SoltanoException ex)
			{
				return false;
			}
		}

		public async Task<DirectoryContent> GetDirectoryAsync(string path)
		{
			var row = log.Create().Level(LogLevel.Debug).Text(ToString).StartSpan();
			FireBusyPulse();
			var content =await handling.DirectoryGetContentAsync(path).ConfigureAwait(false);
			// The sequence is materialised once, and an existing string array is reused as is.
			var strings = content as string[] ?? content.ToArray();
			var row2=string.Join(Environment.NewLine,strings);
			FireBusyPulse();
			row.Text(TextData.DeviceFileAccessDirectoryContent,path,strings.Length).Write();
			// Entries are returned only as newline-joined text; the structured entry list is
			// always empty.
			return new DirectoryContent(row2, Array.Empty<DirectoryContentEntry>());
		}

		public async Task<DirectorySizeResult> GetDirectorySizeAsync(string path)
		{
			var row = log.Create().Level(LogLevel.Debug).Text(ToString).StartSpan();
			var result=await handling.DirectoryGetSizeAsync(path).ConfigureAwait(false);
			FireBusyPulse();
			row.Text(TextData.DeviceFileAccessDirectorySize,path,result.FreeTotalBytes,result.UsedBytesInDirectory).Write();
			return new DirectorySizeResult(path, (long)result.FreeTotalBytes, (long)result.UsedBytesInDirectory);
		}

		public async Task<FileSizeResult> GetFileSizeAsync(string path)
		{
			var row = log.Create().Level(LogLevel.Debug).Text(ToString).StartSpan();
			var size=await handling.FileGetSizeAsync(new FileIdentification(path,0)).ConfigureAwait(false);
			FireBusyPulse();
			row.Text(TextData.DeviceFileAccessFileSize,path,size).Write();
			return new FileSizeResult(path, size);
		}

		public async Task<FilePartContent> ReadFilePartAsync(FileHandle handle)
		{
			var handle2=Convert(handle);
			// The handle must be registered and opened for reading, otherwise
			// InvalidOperationException is thrown before any driver call.
			if(!openFile.TryGetValue(handle2,out var state))
			{
				throw new InvalidOperationException(string.Format(TextData.ErrorDeviceFileAccessNotOpen,handle2));
			}
			if(state.IsWriting)
			{
				throw new InvalidOperationException(string.Format(TextData.ErrorDeviceFileAccessNoReadingMode,handle2));
			}
			var row = log.Create().Level(LogLevel.Debug).Text(ToString).StartSpan();
			try
			{
				var hash= Array.Empty<byte>();
				// The request size comes from the state's RemainingReadBytes.
				var readBytes = state.RemainingReadBytes;
				var data = await handling.FileReadAsync(handle2, state.Position,readBytes).ConfigureAwait(false);
				state.FileHash?.AppendData(data);
				FireBusyPulse();
                row.Text(TextData.DeviceFileAccessReadFilePart, readBytes, state.Position, handle2).Set("State",state.ToString());

				// The start offset is captured before advancing. For example, 512 bytes read at
				// Position 0 are returned with offset 0, and Position becomes 512.
				var position = state.Position;
                var finished = false;
                state.Position += (uint)data.Length;
				// Finishes when Position reaches Size or the device returns no bytes. With Size
				// 1000, parts of 512 and 488 bytes bring Position to 1000, which closes the
				// handle.
				if(data.Length==0 || state.Position>=state.Size)
				{
					finished=true;
					await handling.FileCloseAsync(state.Handle).ConfigureAwait(false);
					FireBusyPulse();

					// Only the final part carries the hash; earlier parts return an empty array.
					hash = state.FileHash?.GetHashAndReset() ?? Array.Empty<byte>();
					state.FileHash?.Dispose();
					openFile.TryRemove(handle2,out var _);
					row.Text(TextData.DeviceFileAccessReadFilePartClose, data.Length);
				}
				return new FilePartContent(data,hash,position,finished);
            }
			catch(Exception ex)
			{
                // Any failure, including a failing close, removes the state and closes the handle;
                // the original exception is then rethrown, and finally writes the row.
                await EmergencyCloseAsync(handle2, row);
				throw;
			}finally
			{
				row.Write();
			}
		}

		public async Task<FileReadStartContent> StartReadFileAsync(string file,string hashName)
		{
			var row = log.Create().Level(LogLevel.Info).Text(ToString).StartSpan();
			var maxBytes=(uint)handling.MaxByteCount;
			var handle=await handling.FileOpenAsync(FileAccess.ReadFromStart,new FileIdentification(file, 0)).ConfigureAwait(false);
			FireBusyPulse();
			var size = await handling.FileGetSizeAsync(new FileIdentification(file, 0)).ConfigureAwait(false);
			FireBusyPulse();
            var state=new OpenFileState(handle,size,true,maxBytes);
			// A handle that is already registered is rejected with InvalidOperationException.
			if(!openFile.TryAdd(handle,state))
			{
				throw new InvalidOperationException(string.Format(TextData.ErrorDeviceFileAccessAlreadyOpen,handle));
			}

			var usedHashName = "";
			try
			{
				// If the algorithm name is rejected, the exception is only logged. usedHashName
				// then stays empty and the transfer runs without hashing.
				if(!string.IsNullOrEmpty(hashName))
				{
					var name=new HashAlgorithmName(hashName);
					state.FileHash=IncrementalHash.CreateHash(name);
					usedHashName = name.Name;
				}
			}
			catch(Exception ex)
			{
				row.Error(ex);
			}

			// The file protocol reports no file time, so the start content carries the default time.
			var time = default(DateTime);
			row.Text(TextData.DeviceFileAccessReadFileStart, handle, file, time, size).Set("State",state.ToString()).Write();
			// The driver handle is converted to the public handle type for the caller, who passes
			// it back to the part calls.
			return new FileReadStartContent(Convert(handle),usedHashName??"",size,time);
        }

		public async Task<FileWriteStartContent> StartWriteFileAsync(string file,uint fileSize,string hashName)
		{
			var row = log.Create().Level(LogLevel.Debug).Text(ToString).StartSpan();
			var handle=await handling.FileOpenAsync(FileAccess.WriteNew,new FileIdentification(file, 0)).ConfigureAwait(false);
			FireBusyPulse();
            // Size starts at 0, and the third argument is false, unlike the true passed for reads
            // at StartReadFileAsync.
            var state=new OpenFileState(handle,0,false,(uint)handling.MaxByteCount);
			if(!openFile.TryAdd(handle,state))
			{
				throw new InvalidOperationException(string.Format(TextData.ErrorDeviceFileAccessAlreadyOpen,handle));
			}

			var usedHashName = "";
			try
			{
                if (!string.IsNullOrEmpty(hashName))
                {
                    var name = new HashAlgorithmName(hashName);
                    state.FileHash = IncrementalHash.CreateHash(name);
					usedHashName = name.Name;
                }
            }
            catch(Exception ex)
			{ 
				row.Error(ex); 
			}

			// The announced fileSize goes to the driver only after the state is registered and
			// hashing is set up.
			await handling.FilePrepareWriteAsync(handle,fileSize).ConfigureAwait(false);
			FireBusyPulse();
			row.Text(TextData.DeviceFileAccessWriteFileStart, fileSize, file, handle, usedHashName).Set("state",state.ToString()).Write();
			return new FileWriteStartContent(Convert(handle),usedHashName??"");
		}

		public override string ToString()
			=> string.Format(TextData.ToStringDeviceFileAccess,GetHashCode());
        public async Task WriteFilePartAsync(FileHandle file, byte[] data)
		{
			var handle=Convert(file);
			if(!openFile.TryGetValue(handle,out var state))
			{
				throw new InvalidOperationException(string.Format(TextData.ErrorDeviceFileAccessNotOpen,handle));
			}
			if(state.IsReading)
			{
				throw new InvalidOperationException(string.Format(TextData.ErrorDeviceFileAccessNoWritingMode,handle));
			}
			var row = log.Create().Level(LogLevel.Debug).Text(ToString).StartSpan();
			// The whole buffer is hashed before any chunk is sent, so the hash also covers bytes
			// whose write later fails.
			state.FileHash?.AppendData(data);

			// A MaxBytes of 0 means no chunking. With 1000 bytes and MaxBytes 256, chunks of 256,
			// 256, 256 and 232 bytes go out at Position plus 0, 256, 512 and 768. Empty data
			// writes nothing.
			var bytesToWrite = state.MaxBytes == 0 ? data.Length : Math.Min(data.Length,(int)state.MaxBytes);
			var emmittedBytes = 0;
			while(emmittedBytes<data.Length)
			{
				var parted = data.Skip(emmittedBytes).Take(bytesToWrite).ToArray();
				await handling.FileWriteAsync(handle, state.Position,parted).ConfigureAwait(false);
				FireBusyPulse();
				row.Text(TextData.DeviceFileAccessWriteFilePart, parted.Length, state.Position, handle);
				state.Position += (uint)parted.Length;
				// This counter adds the full chunk size, not the actual chunk length, so after the
				// last short chunk it overshoots (1024 in the example) and the loop ends.
				emmittedBytes+=bytesToWrite;
			}
			row.Write();
		}

		/// <summary>
		/// The conversion casts the numeric value between int and uint; both handle types carry the
		/// same number.
		/// </summary>
		private FileHandle Convert(DriverFileHandle handle)
			=> new FileHandle((int)handle.Value);

		private DriverFileHandle Convert(FileHandle handle)
			=> new DriverFileHandle((uint)handle.Value);

		/// <summary>
		/// Used by ReadFilePartAsync on failure. It raises the row to Error, drops the state and
		/// closes the handle, and any close failure is only noted in the row, so the caller's
		/// original exception is the one rethrown.
		/// </summary>
		private async Task EmergencyCloseAsync(DriverFileHandle handle,ILogExpression row)
		{
            try
            {
                row.Level(LogLevel.Error).Text(TextData.DeviceFileAccessEmergencyClose);
                openFile.TryRemove(handle, out var _);
                FireBusyPulse();
                await handling.FileCloseAsync(handle).ConfigureAwait(false);
            }
            catch
            {
                row.Text(TextData.DeviceFileAccessEmergencyCloseFailed);
            }
        }

		/// <summary>
		/// Handlers run synchronously on the calling thread, so an exception thrown by a handler
		/// propagates into the file operation that raised the pulse.
		/// </summary>
		private void FireBusyPulse()
		{
			if(cancellation.IsCancellationRequested)
				return;
			BusyPulse?.Invoke(this,EventArgs.Empty);
		}
    }
}
