/*
 * Fetches metadata, content or browse-data archives with one GET each. The artifact handler turns
 * key and version into query parameters, the URL builder delegate forms the path, and a per-type
 * factory turns the response into a download object. Requests go through the pinned test client
 * when one was given, otherwise through the environment's client for the base address. An etag
 * makes the request conditional: a 304 yields null, and a 404 raises
 * RepositoryNoSuchArtifactException.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Net;
using System.Net.Http;
using System.IO.Abstractions;

using Newtonsoft.Json;

using Deployment.Repository.Internal;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Disposables;
using Deployment.Common;
using Microsoft.Extensions.Logging;

namespace Deployment.Repository.Source
{
    internal class RemoteRepositoryDownloader<TKey, TVersion>
    {
        public delegate string GetRequestUrlDelegate(string resource, string? continuationToken, Dictionary<string, string>? parameters);

        private readonly IEnvironment _environment;
        /// <summary>
        /// Each constructor sets exactly one of _baseAddress and _testClient; the other stays null.
        /// </summary>
        private readonly Uri? _baseAddress;
        private readonly HttpClient? _testClient;
        private readonly GetRequestUrlDelegate _getRequestUrl;
        private readonly IArtifactHandler<TKey, TVersion> _artifactHandler;
        private readonly IFileSystem _fileSystem;

        public RemoteRepositoryDownloader(Uri baseAddress, GetRequestUrlDelegate getRequestUrl, IArtifactHandler<TKey, TVersion> artifactHandler, IFileSystem fileSystem, IEnvironment environment)
        {
            _getRequestUrl = getRequestUrl;
            _artifactHandler = artifactHandler;
            _fileSystem = fileSystem;
            _environment = environment;

            _baseAddress = baseAddress;
        }

        public RemoteRepositoryDownloader(HttpClient client, GetRequestUrlDelegate getRequestUrl, IArtifactHandler<TKey, TVersion> artifactHandler, IFileSystem fileSystem, IEnvironment environment)
        {
            _getRequestUrl = getRequestUrl;
            _artifactHandler = artifactHandler;
            _fileSystem = fileSystem;
            _environment = environment;

            _testClient = client;
        }


        public Task<RepositoryMetadataDownload> GetMetadataAsync(TKey key, TVersion version, string? etag, AsyncContext ctx)
        {
            var parameters = new Dictionary<string, string>();
            // Key parameters go in first, then version parameters, all into the same dictionary
            // that the URL builder appends to the query.
            _artifactHandler.PutKeyIntoDictionary(key, parameters);
            _artifactHandler.PutVersionIntoDictionary(version, parameters);

            return GetMetadataAsyncInternal(etag, ctx, parameters);
        }

        private async Task<RepositoryMetadataDownload> GetMetadataAsyncInternal(string? etag, AsyncContext ctx, Dictionary<string, string> parameters)
        {
            var requestUrl = _getRequestUrl("metadata", null, parameters);
            return await DownloadArchiveAsync(requestUrl, etag, RepositoryMetadataDownload.CreateFromHttpResponseAsync, ctx);
        }

        public Task<RepositoryContentDownload> GetContentAsync(TKey key, TVersion version, string? etag, AsyncContext ctx)
        {
            var parameters = new Dictionary<string, string>();
            _artifactHandler.PutKeyIntoDictionary(key, parameters);
            _artifactHandler.PutVersionIntoDictionary(version, parameters);

            var requestUrl = _getRequestUrl("content", null, parameters);
            return DownloadArchiveAsync(requestUrl, etag, RepositoryContentDownload.CreateFromHttpResponseAsync, ctx);
        }

        public async Task<RepositoryBrowseDataDownload> GetBrowseDataAsync(string? etag, AsyncContext ctx)
        {
            var requestUrl = _getRequestUrl("browsedata", null, null);
            return await DownloadArchiveAsync(requestUrl, etag, RepositoryBrowseDataDownload.CreateFromHttpResponseAsync, ctx);
        }

        private async Task<TDownload> DownloadArchiveAsync<TDownload>(string requestUrl, string? etag, Func<HttpResponseMessage, IFileSystem, AsyncContext, Task<TDownload>> downloadCtor, AsyncContext ctx)
            where TDownload : RepositoryDownloadBase
        {
            var requestUri = new Uri(requestUrl, UriKind.Relative);

            var requestMessage = new HttpRequestMessage(HttpMethod.Get, requestUri);
            // The etag is sent as a quoted entity tag, so abc becomes If-None-Match: "abc" and the
            // server can answer 304 when nothing changed.
            if (etag != null) requestMessage.Headers.Add("If-None-Match", "\"" + etag + "\"");

            try
            {
                // ResponseHeadersRead returns as soon as the headers arrive, leaving the body
                // unread for the factory to consume.
                var responseMessage = await (_testClient ?? _environment.GetHttpClient(_baseAddress)).SendAsync(requestMessage, HttpCompletionOption.ResponseHeadersRead);

                if (responseMessage.StatusCode == HttpStatusCode.NotFound)
                {
                    var reason = await responseMessage.Content.ReadAsStringAsync();
                    // The response body becomes the exception message; because this is inside the
                    // try, it also passes through RepositoryException.Wrap below.
                    throw new RepositoryNoSuchArtifactException(reason);
                }
                else if (responseMessage.StatusCode == HttpStatusCode.NotModified)
                {
                    // Callers receive null, despite the non-nullable type, when the server reports
                    // that the etag still matches.
                    return default!;
                }

                // Status codes other than 404 and 304 are not inspected here; the factory receives
                // the response as is.
                var result = await downloadCtor(responseMessage, _fileSystem, ctx);
                return result;
            }
            catch (Exception ex)
            {
                // Every failure, including network errors and the not-found exception above,
                // leaves this method through RepositoryException.Wrap.
                throw RepositoryException.Wrap(ex);
            }
        }
    }
}
