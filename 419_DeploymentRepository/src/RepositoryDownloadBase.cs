/*
 * Buffers a downloaded payload in a TemporaryStream and hands it, with its ETag, to a subclass
 * constructor passed in as a delegate. The stream is filled in one of three ways: by copying an
 * arbitrary Stream, by reading an HttpResponseMessage, or by writing a small JSON record of a
 * direct URI. An HTTP response whose media type is application/json is treated as such a record.
 * Its RequestUri is fetched with a second request, and that body is stored instead. Progress in
 * bytes goes to the AsyncContext's reporter. Readers open streams over the buffer through
 * OpenStream until Dispose releases it.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.IO.Abstractions;
using System.Threading.Tasks;
using System.Net.Http;
using Deployment.Repository.Internal;
using Deployment.Common;
using Newtonsoft.Json;

namespace Deployment.Repository
{
    /// <summary>
    /// Abstract base class for all downloads.
    /// </summary>
    public abstract class RepositoryDownloadBase : IDisposable
    {
        /// <summary>
        /// The buffered download. OpenStream reads from it and Dispose releases it.
        /// </summary>
        private readonly TemporaryStream _stream;
        /// <summary>
        /// Set by Dispose(bool), so OpenStream throws ObjectDisposedException afterwards.
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// Constructor.
        /// </summary>
        protected RepositoryDownloadBase(TemporaryStream stream, string etag, string contentType, bool wasCreatedFromDirectUri)
        {
            // Only the stream is required. The ETag may be null, for example when an HTTP response
            // has no ETag header.
            _stream = stream ?? throw new ArgumentNullException(nameof(stream));

            ETag = etag;
            ContentType = contentType;
            WasCreatedFromDirectUri = wasCreatedFromDirectUri;
        }

        /// <summary>
        /// Opens a new stream that reads from the underlying download.
        /// </summary>
        /// <returns>The stream.</returns>
        public Stream OpenStream()
        {
            if (_disposed)
                throw new ObjectDisposedException(GetType().Name);

            // Asks the temporary stream for another read stream instead of handing out _stream
            // itself, so the buffer stays owned by this instance.
            return _stream.CreateMultipleReadStream();
        }

        /// <summary>
        /// The ETag of the download.
        /// </summary>
        public string ETag { get; }

        /// <summary>
        /// The content type of the download.
        /// </summary>
        public string ContentType { get; }

        /// <summary>
        /// <c>true</c> if this instance was created from a direct URI response, <c>false</c> otherwise.
        /// </summary>
        internal bool WasCreatedFromDirectUri { get; }

        /// <summary>
        /// Disposes this instance.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Lets a derived type that adds a finalizer skip it after explicit disposal.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// When overridden in a base class, performs additional disposal of managed and unmanaged resources.
        /// </summary>
        /// <param name="disposing">Specifies whether this instance is actually being disposed.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Releases the buffer, after which OpenStream throws.
            _stream.Dispose();
            _disposed = true;
        }

        /// <summary>
        /// Creates a new download from a given input stream.
        /// </summary>
        protected static Task<T> CreateFromStreamAsync<T>(Stream stream, string etag, IFileSystem fileSystem,
            Func<TemporaryStream, string, T> ctor, AsyncContext ctx)
        {
            if (stream == null) throw new ArgumentNullException(nameof(stream));
            if (fileSystem == null) throw new ArgumentNullException(nameof(fileSystem));
            if (ctx == null) throw new ArgumentNullException(nameof(ctx));

            // Optimization for the uninteresting case:
            if (stream is TemporaryStream ts)
                return Task.FromResult(ctor(ts, etag));

            // Any other stream is copied into a new temporary stream. Because the helper is async,
            // a failed copy faults the returned task instead of throwing here.
            return DoCreateFromStreamAsync(stream, etag, fileSystem, ctor, ctx);
        }
        private static async Task<T> DoCreateFromStreamAsync<T>(Stream stream, string etag, IFileSystem fileSystem,
            Func<TemporaryStream, string, T> ctor, AsyncContext ctx)
        {
            var destination = new TemporaryStream(fileSystem, 1048576, true);

            // The total is known only for seekable streams. A non-seekable network stream gives
            // null, so progress shows received bytes without a total.
            long? totalBytes = stream.CanSeek ? stream.Length : (long?)null;
            var receivedBytes = 0L;
            ctx.Progress.Report(new RepositoryProgressInfo(0, totalBytes, RepositoryProgressUnit.Bytes));

            var buffer = new byte[81920];
            // Cancellation is checked before the first read and after each chunk, but not inside a
            // read, since ReadAsync gets no token.
            ctx.CancellationToken.ThrowIfCancellationRequested();

            int readBytes;
            // Stops when a read returns 0. With a 200000-byte seekable stream whose reads fill the
            // buffer, the reports are 0, 81920, 163840 and 200000, each of 200000.
            while ((readBytes = await stream.ReadAsync(buffer, 0, buffer.Length)) > 0)
            {
                destination.Write(buffer, 0, readBytes);
                receivedBytes += readBytes;
                ctx.Progress.Report(new RepositoryProgressInfo(receivedBytes, totalBytes, RepositoryProgressUnit.Bytes));
                ctx.CancellationToken.ThrowIfCancellationRequested();
            }

            stream.Close(); // NOTE: Don't dispose, as this would cause an exception when the user disposes the original stream.

            return ctor(destination, etag);
        }

        /// <summary>
        /// Creates a new download from a given <see cref="HttpResponseMessage"/>.
        /// </summary>
        protected static Task<T> CreateFromHttpResponseAsync<T>(HttpResponseMessage responseMessage, IFileSystem fileSystem,
            Func<TemporaryStream, string, bool, T> ctor, AsyncContext ctx)
        {
            if (responseMessage == null) throw new ArgumentNullException(nameof(responseMessage));
            if (fileSystem == null) throw new ArgumentNullException(nameof(fileSystem));
            if (ctx == null) throw new ArgumentNullException(nameof(ctx));

            return DoCreateFromHttpResponseMessageAsync(responseMessage, fileSystem, ctor, ctx);
        }
        private static async Task<T> DoCreateFromHttpResponseMessageAsync<T>(HttpResponseMessage responseMessage, IFileSystem fileSystem, 
            Func<TemporaryStream, string, bool, T> ctor, AsyncContext ctx)
        {
            // A non-success status throws before any buffer is created.
            if (!responseMessage.IsSuccessStatusCode)
            {
                await ThrowHttpError(responseMessage);
            }

            var destination = new TemporaryStream(fileSystem, 1048576, true);

            string etag;
            bool wasCreatedFromDirectUri;
            // A JSON body is a DirectUriResponse record, the same shape CreateFromUri writes, so
            // the real content is fetched from its RequestUri. Any other media type is copied as
            // the content itself.
            if (responseMessage.Content.Headers.ContentType.MediaType == "application/json")
            {
                etag = await FillFromRedirectedHttpResponseMessageAsync(responseMessage, destination, ctx);
                wasCreatedFromDirectUri = true;
            }
            else
            {
                etag = await FillFromFullHttpReponseMessageAsync(responseMessage, destination, ctx);
                wasCreatedFromDirectUri = false;
            }

            return ctor(destination, etag, wasCreatedFromDirectUri);
        }

        /// <summary>
        /// CopyToAsync offers no per-chunk hook, so progress comes from polling the destination
        /// length.
        /// </summary>
        private static async Task<string> FillFromFullHttpReponseMessageAsync(HttpResponseMessage responseMessage, TemporaryStream destination, AsyncContext ctx)
        {
            // Shared with the polling task. Setting it ends that loop after at most one more poll.
            var completed = false;
            var receivedBytes = 0L;
            // Null when the response has no Content-Length header.
            var totalBytes = responseMessage.Content.Headers.ContentLength;
            ctx.Progress.Report(new RepositoryProgressInfo(0, totalBytes, RepositoryProgressUnit.Bytes));

            // Report progress in background task:
            var _ = Task.Run(async () =>
            {
                // Polls every 500 ms and reports only when the length changed since the last poll.
                // For example, polls seeing 0, 0 and 40000 produce one report.
                while (!completed)
                {
                    await Task.Delay(500);
                    var streamLength = destination.Length;
                    if (streamLength != receivedBytes)
                    {
                        receivedBytes = streamLength;
                        ctx.Progress.Report(new RepositoryProgressInfo(receivedBytes, totalBytes, RepositoryProgressUnit.Bytes));
                    }
                }
            });

            try
            {
                await responseMessage.Content.CopyToAsync(destination);
                completed = true;
                // The final exact report is needed because the poller may have last seen a smaller
                // length, or may not have run at all.
                ctx.Progress.Report(new RepositoryProgressInfo(destination.Length, totalBytes, RepositoryProgressUnit.Bytes));
            }
            catch
            {
                // Set on failure too, so the polling loop exits, and the rethrow keeps the
                // original exception.
                completed = true;
                throw;
            }

            // The first ETag header value, or null when the header is absent.
            var etag = responseMessage.Headers.TryGetValues("ETag", out var etagValues)
                ? etagValues?.FirstOrDefault()
                : null;

            return etag;
        }

        private static async Task<string> FillFromRedirectedHttpResponseMessageAsync(HttpResponseMessage responseMessage, Stream destination, AsyncContext ctx)
        {
            var responseString = await responseMessage.Content.ReadAsStringAsync();
            var firstResponse = JsonConvert.DeserializeObject<DirectUriResponse>(responseString);

            // NOTE: We do not use our _client here, because it's configured for the specific repository URL only.
            var client = new HttpClient();
            // A fresh HttpClient fetches the absolute URI from the record. ResponseHeadersRead
            // returns once the headers arrive, so the body is streamed chunk by chunk below.
            var secondResponseMsg = await client.GetAsync(firstResponse.RequestUri, HttpCompletionOption.ResponseHeadersRead);
            if (!secondResponseMsg.IsSuccessStatusCode)
            {
                await ThrowHttpError(secondResponseMsg);
            }

            var totalBytes = secondResponseMsg.Content.Headers.ContentLength;
            // A zero length becomes unknown instead of a total of 0. A null length stays null,
            // because a lifted comparison with null is false.
            if (totalBytes <= 0)
                totalBytes = null;

            long receivedBytes = 0L;
            ctx.Progress.Report(new RepositoryProgressInfo(receivedBytes, totalBytes, RepositoryProgressUnit.Bytes));

            // The response stream is disposed after the loop, including when cancellation throws.
            using (var responseStream = await secondResponseMsg.Content.ReadAsStreamAsync())
            {
                var buffer = new byte[81920];
                ctx.CancellationToken.ThrowIfCancellationRequested();

                int readBytes;
                while ((readBytes = await responseStream.ReadAsync(buffer, 0, buffer.Length)) > 0)
                {
                    destination.Write(buffer, 0, readBytes);
                    receivedBytes += readBytes;
                    ctx.Progress.Report(new RepositoryProgressInfo(receivedBytes, totalBytes, RepositoryProgressUnit.Bytes));
                    ctx.CancellationToken.ThrowIfCancellationRequested();
                }
            }

            // The ETag comes from the JSON record, not from the second response's headers.
            return firstResponse.ETag;
        }

        /// <summary>
        /// Called only for non-success responses. The thrown message is the status error followed
        /// by " (Reason: &lt;body&gt;)", and RepositoryException.Wrap later maps it to
        /// RepositoryRemoteException.
        /// </summary>
        private static async Task ThrowHttpError(HttpResponseMessage message)
        {
            var error = await message.Content.ReadAsStringAsync(); // so we get the full error rather than only the status code
            try
            {
                message.EnsureSuccessStatusCode();
            }
            catch (Exception ex)
            {
                throw new HttpRequestException(ex.Message + " (Reason: " + error + ")"); // downcast call stack does not show "real" error
            }
        }

        /// <summary>
        /// Creates a new download from a direct download URI.
        /// </summary>
        protected static T CreateFromUri<T>(Uri requestUri, string etag, IFileSystem fileSystem,
            Func<TemporaryStream, string, T> ctor)
        {
            if (requestUri == null) throw new ArgumentNullException(nameof(requestUri));
            if (fileSystem == null) throw new ArgumentNullException(nameof(fileSystem));
            if (ctor == null) throw new ArgumentNullException(nameof(ctor));

            // Unlike the other paths, this one builds the buffer synchronously and makes no
            // network request.
            var result = new TemporaryStream(fileSystem, 1048576, true);
            // The same shape that FillFromRedirectedHttpResponseMessageAsync parses back.
            var response = new DirectUriResponse
            {
                RequestUri = requestUri.AbsoluteUri,
                ETag = etag
            };
            // Produces a JSON object with RequestUri and ETag properties. A null etag is written
            // as a JSON null.
            var content = JsonConvert.SerializeObject(response);
            var buffer = Encoding.UTF8.GetBytes(content);
            result.Write(buffer, 0, buffer.Length);

            // Only this small UTF-8 record is stored, so readers of the download get the JSON, not
            // the artifact.
            return ctor(result, etag);
        }
    }
}
