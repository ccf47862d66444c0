using System.IO;
using System.IO.Abstractions;
using System.Net.Http;
using System.Threading.Tasks;
using Deployment.Common;
using Deployment.Repository.Internal;

namespace Deployment.Repository
{
    /// <summary>
    /// A downloaded artifact content.
    /// </summary>
    public class RepositoryContentDownload : RepositoryDownloadBase
    {
        /// <summary>
        /// Private, so instances come only from the factory methods, and each factory fixes the
        /// content type. The stream and HTTP factories label the content application/octet-stream,
        /// even when the HTTP response was a JSON redirect. CreateFromUri labels it
        /// application/json and marks it as direct-URI, because its stream holds the serialized
        /// DirectUriResponse.
        /// </summary>
        private RepositoryContentDownload(TemporaryStream stream, string etag, 
            string contentType, bool wasCreatedFromDirectUri)
            : base(stream, etag, contentType, wasCreatedFromDirectUri)
        {
        }

        /// <summary>
        /// Creates a new download by reading from a stream.
        /// </summary>
        public static Task<RepositoryContentDownload> CreateFromStreamAsync(Stream stream, string etag, IFileSystem fileSystem, AsyncContext ctx)
            => CreateFromStreamAsync(stream, etag, fileSystem, 
                (s, e) => new RepositoryContentDownload(s, e, "application/octet-stream", false), ctx);

        /// <summary>
        /// Creates a new download by reading from an HTTP response.
        /// </summary>
        public static Task<RepositoryContentDownload> CreateFromHttpResponseAsync(HttpResponseMessage responseMessage, IFileSystem fileSystem, AsyncContext ctx) 
            => CreateFromHttpResponseAsync(responseMessage, fileSystem,
                (s, e, w) => new RepositoryContentDownload(s, e, "application/octet-stream", w), ctx);

        /// <summary>
        /// Creates a new download from a direct download URI.
        /// </summary>
        public static RepositoryContentDownload CreateFromUri(System.Uri requestUri, string etag, IFileSystem fileSystem) 
            => CreateFromUri(requestUri, etag, fileSystem,
                (s, e) => new RepositoryContentDownload(s, e, "application/json", true));
    }
}
