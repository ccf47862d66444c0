/*
 * Maps file and directory operations onto GCI request/response roundtrips over an IGciTransport.
 * Each public method first uses CheckSupport to confirm that the shared info container is
 * initialized and lists the matching service. It then sends one or more typed requests with the
 * configured queue wait and receive timeouts. A non-Ok roundtrip state or a response error becomes
 * an exception through the CheckResult overloads. The factories give the same info container to
 * the transport, this class and GciProtocol, so initialization, segment size and the
 * supported-service list come from there. Listing a directory and changing the current directory
 * take several roundtrips in a fixed order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts.Files;
using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Contracts;
using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Messages.Entities;
using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Resources;

namespace Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Files
{
    /// <summary>
    ///     Protocol implementation to access Lanrovel controls with GCI protocol for file transfer
    /// </summary>
    public class GciFileProtocol : IFileProtocol
    {
        private readonly IGciConfiguration config;
        private readonly IGciTransport gciTransport;
        /// <summary>
        /// This class only reads IsInitialized, SupportedServices and SegmentSize from it and never
        /// writes it.
        /// </summary>
        private readonly IGciInfoContainer infoContainer;


        /// <summary>
        /// Stores the dependencies without checks, so a null argument only surfaces when a method
        /// first uses it.
        /// </summary>
        public GciFileProtocol(IGciTransport gciTransport, IGciInfoContainer infoContainer, IGciConfiguration config)
        {
            this.gciTransport = gciTransport;
            this.infoContainer = infoContainer;
            this.config = config;
        }


        /// <inheritdoc />
        public int MaxByteCount => infoContainer.SegmentSize - 20 - 8; /* ParameterLength * ParametersInMessage - HeaderSize */


        /// <inheritdoc />
        public async Task DirectoryDeleteAsync(string directory)
        {
            // Support is checked before anything is sent, so an unsupported service or an
            // uninitialized protocol throws without touching the transport.
            CheckSupport(GciServiceId.FileRemoveDir);
            var response = await gciTransport.RoundtripAsync<DirectoryDeleteRequest, DirectoryDeleteResponse>(
                new DirectoryDeleteRequest(directory), config.GciQueueWaitTimeout, config.ReceiveTimeoutGci).ConfigureAwait(false);
            // The directory name is passed as context, so the exception text names it.
            CheckResult(response, directory);
        }

        /// <inheritdoc />
        public async Task<string[]> DirectoryGetContentAsync(string directory)
        {
            CheckSupport(GciServiceId.FileReadDirStart);
            // Listing is a handle-based sequence: the start reply carries the first entry and a
            // handle, and each next request with that handle yields one more entry until the end
            // flag.
            var start = await gciTransport.RoundtripAsync<DirectoryReadStartRequest, DirectoryReadStartResponse>(
                new DirectoryReadStartRequest(directory), config.GciQueueWaitTimeout, config.ReceiveTimeoutGci).ConfigureAwait(false);
            CheckResult(start, directory);
            // For an empty directory no next request is sent and an empty array is returned.
            if (start.Response.IsEmptyDirectory)
            {
                return Array.Empty<string>();
            }

            var contentList = new List<string> { start.Response.ContentLine };
            // Example with three entries: the start reply gives the first, two next replies add
            // the second and third, and a third next reply carrying the end flag breaks the loop,
            // so three names are returned. An error in any next reply throws and discards the
            // partial list.
            while (true)
            {
                var next = await gciTransport.RoundtripAsync<DirectoryReadNextRequest, DirectoryReadNextResponse>(
                    new DirectoryReadNextRequest(start.Response.Handle), config.GciQueueWaitTimeout, config.ReceiveTimeoutGci).ConfigureAwait(false);
                CheckResult(next, directory);
                if (next.Response.IsAtEndOfList)
                {
                    break;
                }

                contentList.Add(next.Response.ContentLine);
            }

            return contentList.ToArray();
        }

        /// <inheritdoc />
        public async Task<DirectorySize> DirectoryGetSizeAsync(string directory)
        {
            CheckSupport(GciServiceId.GetSizeDir);
            var answer = await gciTransport.RoundtripAsync<DirectoryGetSizeRequest, DirectoryGetSizeResponse>(
                new DirectoryGetSizeRequest(directory), config.GciQueueWaitTimeout, config.ReceiveTimeoutGci).ConfigureAwait(false);
            CheckResult(answer, directory);
            // Both figures are taken straight from the reply: the bytes used inside the directory
            // and the total free bytes.
            return new DirectorySize(answer.Response.UsedBytesInDirectory, answer.Response.FreeTotalBytes);
        }

        /// <inheritdoc />
        public async Task DirectorySetCurrentAsync(string directory)
        {
            CheckSupport(GciServiceId.FileChangeDir);
            // A single part name is selected with one request; anything else is treated as a path
            // and walked one folder at a time.
            if (directory.IsDirectoryPartName(out var targetFolder))
            {
                var error = await SetCurrentFolder(targetFolder).ConfigureAwait(false);
                CheckResult(error, directory);
            }
            else
            {
                // For a rooted device path, the current directory is first moved up with at most
                // ten '..' requests. The climb stops early at the first reply that carries an
                // error, and errors here are not thrown.
                if (directory.IsRootedDevicePath())
                {
                    // set to root via cd ..
                    for (var i = 0; i < 10; i++)
                    {
                        var error = await SetCurrentFolder("..").ConfigureAwait(false);
                        if (error != SoltanoError.None)
                        {
                            break;
                        }
                    }
                }

                // Each folder is then selected in order, relative to where the previous step left
                // off. The first failing step throws and leaves the current directory at the last
                // folder that succeeded.
                foreach (var folder in directory.SplitPathIntoFolders())
                {
                    var error = await SetCurrentFolder(folder).ConfigureAwait(false);
                    CheckResult(error, directory);
                }
            }
        }

        /// <inheritdoc />
        public async Task FileCloseAsync(FileHandle handle)
        {
            CheckSupport(GciServiceId.FileClose);
            // An empty handle is rejected before the request is built, so nothing is sent.
            CheckHandle(handle);
            var response = await gciTransport.RoundtripAsync<FileCloseRequest, FileCloseResponse>(
                new FileCloseRequest(handle), config.GciQueueWaitTimeout, config.ReceiveTimeoutGci).ConfigureAwait(false);
            // The text form of the handle identifies the file in the error message.
            CheckResult(response, handle.ToString());
        }

        /// <inheritdoc />
        public async Task FileDeleteAsync(FileIdentification file)
        {
            CheckSupport(GciServiceId.FileDelete);
            var response = await gciTransport.RoundtripAsync<FileDeleteRequest, FileDeleteResponse>(
                new FileDeleteRequest(file.FileName, file.KnownFileId), config.GciQueueWaitTimeout, config.ReceiveTimeoutGci).ConfigureAwait(false);
            CheckResult(response, file.ToString());
        }

        /// <inheritdoc />
        public async Task<uint> FileGetSizeAsync(FileIdentification file)
        {
            CheckSupport(GciServiceId.FileGetSize);
            var answer = await gciTransport.RoundtripAsync<FileGetSizeRequest, FileGetSizeResponse>(
                new FileGetSizeRequest(file.FileName, file.KnownFileId), config.GciQueueWaitTimeout, config.ReceiveTimeoutGci).ConfigureAwait(false);
            CheckResult(answer, file.ToString());
            return answer.Response.Size;
        }

        /// <inheritdoc />
        public async Task<FileHandle> FileOpenAsync(FileAccess mode, FileIdentification file)
        {
            CheckSupport(GciServiceId.FileOpen);
            var answer = await gciTransport.RoundtripAsync<FileOpenRequest, FileOpenResponse>(
                new FileOpenRequest(mode, file.FileName, file.KnownFileId), config.GciQueueWaitTimeout, config.ReceiveTimeoutGci).ConfigureAwait(false);
            CheckResult(answer, file.ToString());
            // The returned handle is the value that the close, prepare-write, read and write
            // methods take.
            return answer.Response.Handle;
        }

        /// <inheritdoc />
        public async Task FilePrepareWriteAsync(FileHandle handle, uint size)
        {
            CheckSupport(GciServiceId.FileStart);
            CheckHandle(handle);
            var response = await gciTransport.RoundtripAsync<FileStartRequest, FileStartResponse>(
                new FileStartRequest(handle, size), config.GciQueueWaitTimeout, config.ReceiveTimeoutGci).ConfigureAwait(false);
            CheckResult(response, handle.ToString());
        }

        /// <inheritdoc />
        public async Task<byte[]> FileReadAsync(FileHandle handle, uint position, uint size)
        {
            CheckSupport(GciServiceId.FileRead);
            CheckHandle(handle);
            var answer = await gciTransport.RoundtripAsync<FileReadRequest, FileReadResponse>(
                new FileReadRequest(handle, position, size), config.GciQueueWaitTimeout, config.ReceiveTimeoutGci).ConfigureAwait(false);
            CheckResult(answer, handle.ToString());
            // Position and size are sent unchanged, and no splitting by MaxByteCount is done here.
            return answer.Response.FileContent;
        }

        /// <inheritdoc />
        public async Task FileWriteAsync(FileHandle handle, uint offset, byte[] data)
        {
            // Writing is checked against the FileStart service, the same one FilePrepareWriteAsync
            // requires.
            CheckSupport(GciServiceId.FileStart);
            CheckHandle(handle);
            // The whole data array goes out as one request at the given offset, with no chunking
            // here.
            var response = await gciTransport.RoundtripAsync<FileWriteRequest, FileWriteResponse>(
                new FileWriteRequest(handle, offset, data), config.GciQueueWaitTimeout, config.ReceiveTimeoutGci).ConfigureAwait(false);
            CheckResult(response, handle.ToString());
        }


        private void CheckHandle(FileHandle handle)
        {
            if (handle.IsEmpty)
            {
                // Throws InvalidParameters in the GCI category with the fixed empty-handle text.
                throw new SoltanoException(SoltanoError.InvalidParameters, SoltanoErrorCategory.Gci, string.Format(TextData.ErrorEmptyFileHandle), null);
            }
        }

        private void CheckResult<T>(RoundtripResult<T> response, string fileInfo) where T : IMessageResponse
        {
            // Only a roundtrip whose state is exactly Ok has its response error inspected.
            if (response.State != ResponseState.Ok)
            {
                // A cancelled roundtrip is reported as a Timeout, with the file info as the
                // message.
                if (response.State.HasFlag(ResponseState.Cancelled))
                {
                    throw new SoltanoException(SoltanoError.Timeout, SoltanoErrorCategory.Gci, fileInfo, null);
                }
                else if (response.State.HasFlag(ResponseState.Cancelled))
                {
                    throw new SoltanoException(SoltanoError.PcSrvTimeout, SoltanoErrorCategory.Gci, fileInfo, null);
                }
            }
            else
            {
                CheckResult(response.Response, fileInfo);
            }
        }

        private void CheckResult(IMessageResponse response, string fileInfo)
            => CheckResult(response.Error, fileInfo);

        /// <summary>
        /// None means success; any other code is carried unchanged into a SoltanoException whose
        /// text embeds the file info.
        /// </summary>
        private void CheckResult(SoltanoError error, string fileInfo)
        {
            if (error != SoltanoError.None)
            {
                throw new SoltanoException(error, SoltanoErrorCategory.Gci, string.Format(TextData.ErrorOnFileOperation, fileInfo), null);
            }
        }

        private void CheckSupport(GciServiceId service)
        {
            // Initialization is checked before support, so an uninitialized container gives
            // InvalidOperationException rather than NotSupportedException.
            if (!infoContainer.IsInitialized)
            {
                throw new InvalidOperationException(TextData.ErrorProtocolNotInitialized);
            }

            if (infoContainer.SupportedServices.Services.Contains(service) == false)
            {
                throw new NotSupportedException(string.Format(TextData.ErrorNotSupported, service));
            }
        }

        /// <summary>
        /// Returns the device error instead of throwing, so each caller decides what to do. The
        /// climb to the root treats a failure as a stop signal, while the path steps pass it to
        /// CheckResult. Only the response error is read, not the roundtrip state.
        /// </summary>
        private async Task<SoltanoError> SetCurrentFolder(string folder)
        {
            var response = await gciTransport.RoundtripAsync<DirectorySelectRequest, DirectorySelectResponse>(
                new DirectorySelectRequest(folder), config.GciQueueWaitTimeout, config.ReceiveTimeoutGci).ConfigureAwait(false);
            return response.Response.Error;
        }
    }
}
