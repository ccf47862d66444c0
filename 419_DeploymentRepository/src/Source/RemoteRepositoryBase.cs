/*
 * Repository reached over HTTP. It builds request paths of the form
 * api/1/repositories/{UrlPart}/{RemoteName}/{resource} and hands that builder, as a delegate, to
 * an enumerator for keys and versions and to a downloader for archives. The explicit constructor
 * pins one HttpClient that both helpers use for every request. The configuration constructor
 * stores only a base address and lets the environment supply a client per request. Each download
 * call wraps its progress and cancellation into an AsyncContext.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO.Abstractions;
using System.Linq;
using System.Net.Http;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Disposables;
using System.Text;
using System.Threading.Tasks;
using System.Threading;

using Newtonsoft.Json;

using Deployment.Repository.Internal;
using Deployment.Common;
using Deployment.Storage;

namespace Deployment.Repository.Source
{
    /// <summary>
    /// Repository that resides on a remote filesystem in 'native' format, and that is accessible through http(s) requests.
    /// </summary>
    public abstract class RemoteRepositoryBase<TKey, TVersion> : RepositoryBase<TKey, TVersion>
    {
        /// <summary>
        /// Both helpers are created once in the constructor and share the same URL builder and
        /// client source.
        /// </summary>
        private readonly RemoteRepositoryEnumerator<TKey, TVersion> _enumerator;
        private readonly RemoteRepositoryDownloader<TKey, TVersion> _downloader;
        private readonly IEnvironment _environment;

        protected RemoteRepositoryBase(string localName, bool isPublic, HttpClient httpClient, string remoteName, IEnvironment environment, params JsonConverter[] jsonConverters)
            : base(environment, isInitializedSelf: false)
        {
            Name = localName ?? throw new ArgumentNullException(nameof(localName));
            IsPublic = isPublic;
            RemoteName = remoteName ?? throw new ArgumentNullException(nameof(remoteName));
            _environment = environment;
            // Only this constructor sets TestHttpClient, which then takes precedence over the
            // environment both in HttpClient and in the two helpers.
            TestHttpClient = httpClient ?? throw new ArgumentNullException(nameof(httpClient));

            BaseAddress = httpClient.BaseAddress;

            // GetRequestUrl reads RemoteName and ArtifactHandler.UrlPart on every call, so both
            // only need to be in place by the time a request is made.
            _enumerator = new RemoteRepositoryEnumerator<TKey, TVersion>(TestHttpClient, GetRequestUrl, ArtifactHandler, jsonConverters, environment);
            _downloader = new RemoteRepositoryDownloader<TKey, TVersion>(TestHttpClient, GetRequestUrl, ArtifactHandler, environment.FileSystem, environment);
        }

        protected RemoteRepositoryBase(RemoteRepositoryConfiguration<TKey, TVersion> configuration, IEnvironment environment, params JsonConverter[] jsonConverters)
            : base(environment, isInitializedSelf: true)
        {
            if (configuration == null) throw new ArgumentNullException(nameof(configuration));

            Name = configuration.Name ?? throw new ConfigurationErrorsException("Name is missing.");
            IsPublic = configuration.IsPublic;
            _environment = environment;

            if (configuration.BaseAddress == null) throw new ConfigurationErrorsException("BaseAddress is missing.");
            // Only absolute URIs are accepted: TryCreate leaves baseAddress null for input such as
            // "repo/api", which is then reported as invalid.
            Uri.TryCreate(configuration.BaseAddress, UriKind.Absolute, out var baseAddress);
            if (baseAddress == null) throw new ConfigurationErrorsException("BaseAddress '" + configuration.BaseAddress + "' is invalid.");
            BaseAddress = baseAddress;

            RemoteName = configuration.RemoteName ?? throw new ConfigurationErrorsException("RemoteName is missing.");

            // Here the helpers receive the base address instead of a client and ask the
            // environment for a client on each request.
            _enumerator = new RemoteRepositoryEnumerator<TKey, TVersion>(BaseAddress, GetRequestUrl, ArtifactHandler, jsonConverters, environment);
            _downloader = new RemoteRepositoryDownloader<TKey, TVersion>(BaseAddress, GetRequestUrl, ArtifactHandler, environment.FileSystem, environment);
        }

        public override string Name { get; }
        public override bool IsPublic { get; }

        private Uri BaseAddress { get; }
        public string RemoteName { get; }

        /// <summary>
        /// The pinned client if one was given, otherwise the environment's client for BaseAddress.
        /// </summary>
        public HttpClient HttpClient => TestHttpClient ?? _environment.GetHttpClient(BaseAddress);

        private HttpClient? TestHttpClient { get; set; }

        public override IObservable<TKey> EnumerateKeys()
        {
            return _enumerator.EnumerateKeys();
        }

        public override IObservable<ArtifactId<TKey, TVersion>> EnumerateVersions(TKey key)
        {
            return _enumerator.EnumerateVersions(key);
        }

        public override Task<RepositoryContentDownload> GetContentAsync(TKey key, TVersion version, string? etag = null, IProgress<RepositoryProgressInfo>? progress = null, CancellationToken cancellationToken = default, bool allowRedirection = false)
        {
            // Progress and cancellation reach the downloader as one AsyncContext. The etag is
            // forwarded, so an unchanged artifact comes back as null.
            return _downloader.GetContentAsync(key, version, etag, new AsyncContext(progress, cancellationToken));
        }

        public override Task<RepositoryMetadataDownload> GetMetadataAsync(TKey key, TVersion version, string? etag = null, IProgress<RepositoryProgressInfo>? progress = null, CancellationToken cancellationToken = default, bool allowRedirection = false)
        {
            return _downloader.GetMetadataAsync(key, version, etag, new AsyncContext(progress, cancellationToken));
        }

        public override Task<RepositoryBrowseDataDownload> GetBrowseDataAsync(string? etag = null, IProgress<RepositoryProgressInfo>? progress = null, CancellationToken cancellationToken = default, bool allowRedirection = false)
        {
            return _downloader.GetBrowseDataAsync(etag, new AsyncContext(progress, cancellationToken));
        }

        /// <summary>
        /// A remote repository reports no local storages and no nested repositories.
        /// </summary>
        public override IEnumerable<IStorage> GetAssociatedStorages()
        {
            yield break;
        }

        public override IEnumerable<IRepository<TKey, TVersion>> GetAssociatedRepositories()
        {
            yield break;
        }

        protected override bool IsInitializedSelf => true;

        /// <summary>
        /// Example: UrlPart "pkg", RemoteName "main", resource "keys", token "a b" and no
        /// parameters give "api/1/repositories/pkg/main/keys?continuationToken=a%20b". The path has
        /// no leading slash, so it resolves relative to the base address's path.
        /// </summary>
        private string GetRequestUrl(string resource, string? continuationToken, Dictionary<string, string>? parameters = null)
        {
            var sb = new StringBuilder($"api/1/repositories/{ArtifactHandler.UrlPart}/{RemoteName}/{resource}");

            parameters = parameters ?? new Dictionary<string, string>();
            // This writes into the caller's dictionary, not a copy, so a reused dictionary keeps
            // the latest token between calls.
            if (continuationToken != null) parameters["continuationToken"] = continuationToken;

            var first = true;
            foreach (var pair in parameters)
            {
                // The first pair opens the query with '?' and later ones join with '&'; keys and
                // values are percent-escaped.
                sb.Append(first ? "?" : "&");
                sb.Append(Uri.EscapeDataString(pair.Key));
                sb.Append("=");
                sb.Append(Uri.EscapeDataString(pair.Value));
                first = false;
            }

            return sb.ToString();
        }
    }
}
