/*
 * Turns the paged keys and versions endpoints into cold observables. Each subscription starts its
 * own background task that requests a page, emits its items and repeats with the returned
 * ContinuationToken until the token is null or the subscription is disposed. Responses are
 * deserialized with the supplied JSON converters, and any failure ends the sequence with OnError
 * carrying the wrapped exception. Clients come either from a pinned test client or from the
 * environment per request, depending on which constructor was used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Disposables;
using System.Threading;
using System.Threading.Tasks;

using Newtonsoft.Json;

using Deployment.Common;
using Microsoft.Extensions.Logging;

namespace Deployment.Repository.Source
{
    internal class RemoteRepositoryEnumerator<TKey, TVersion>
    {
        public delegate string GetRequestUrlDelegate(string resource, string? continuationToken, Dictionary<string, string>? parameters);

        private readonly IEnvironment _environment;
        private readonly Uri? _baseAddress;
        private readonly GetRequestUrlDelegate _getRequestUrl;
        private readonly HttpClient? _testClient;
        private readonly IArtifactHandler<TKey, TVersion> _artifactHandler;
        private readonly JsonConverter[] _jsonConverters;

        public RemoteRepositoryEnumerator(Uri baseAddress, GetRequestUrlDelegate getRequestUrl, IArtifactHandler<TKey, TVersion> artifactHandler, IEnumerable<JsonConverter> jsonConverters, IEnvironment environment)
        {
            _getRequestUrl = getRequestUrl;
            _artifactHandler = artifactHandler;
            // The converters are copied into an array; a null sequence throws immediately.
            _jsonConverters = jsonConverters?.ToArray() ?? throw new ArgumentNullException(nameof(jsonConverters));

            _baseAddress = baseAddress;
            _environment = environment;
        }

        public RemoteRepositoryEnumerator(HttpClient httpClient, GetRequestUrlDelegate getRequestUrl, IArtifactHandler<TKey, TVersion> artifactHandler, IEnumerable<JsonConverter> jsonConverters, IEnvironment environment)
        {
            _getRequestUrl = getRequestUrl;
            _artifactHandler = artifactHandler;
            _jsonConverters = jsonConverters?.ToArray() ?? throw new ArgumentNullException(nameof(jsonConverters));
            _testClient = httpClient;
            _environment = environment;
        }

        public IObservable<TKey> EnumerateKeys()
        {
            return Observable.Create<TKey>(o =>
            {
                // One token source per subscription; disposing the subscription cancels it.
                var cts = new CancellationTokenSource();
                // Task.Run receives the token, so a subscription disposed before the task starts
                // never runs the loop.
                Task.Run(async () =>
                {
                    try
                    {
                        string? continuationToken = null;
                        do
                        {
                            var requestUrl = _getRequestUrl("keys", continuationToken, null);
                            var requestUri = new Uri(requestUrl, UriKind.Relative);

                            // GetStringAsync throws for a non-success status, and the catch below
                            // reports that through OnError.
                            var responseString = await (_testClient ?? _environment.GetHttpClient(_baseAddress)).GetStringAsync(requestUri);
                            var response = JsonConvert.DeserializeObject<KeysResponse<TKey>>(responseString, _jsonConverters);

                            // Items from one page are emitted in the order the server lists them.
                            foreach (var item in response.Items)
                            {
                                o.OnNext(item.Key);
                            }

                            continuationToken = response.ContinuationToken;
                        } while (continuationToken != null && !cts.IsCancellationRequested);

                        // Also reached after a cancellation between pages, not only after the
                        // final page.
                        o.OnCompleted();
                    }
                    catch (Exception ex)
                    {
                        o.OnError(RepositoryException.Wrap(ex));
                    }
                }, cts.Token);
                return Disposable.Create(cts.Cancel);
            });
        }

        public IObservable<ArtifactId<TKey, TVersion>> EnumerateVersions(TKey key)
        {
            var parameters = new Dictionary<string, string>();
            // Built once per call and shared by every subscription. From the second page on,
            // GetRequestUrl adds continuationToken to this same dictionary, replacing the previous
            // value.
            _artifactHandler.PutKeyIntoDictionary(key, parameters);

            return Observable.Create<ArtifactId<TKey, TVersion>>(o =>
            {
                var cts = new CancellationTokenSource();
                Task.Run(async () =>
                {
                    try
                    {
                        string? continuationToken = null;
                        do
                        {
                            var requestUrl = _getRequestUrl("versions", continuationToken, parameters);
                            var requestUri = new Uri(requestUrl, UriKind.Relative);

                            var responseString = await (_testClient ?? _environment.GetHttpClient(_baseAddress)).GetStringAsync(requestUri);
                            var response = JsonConvert.DeserializeObject<VersionsResponse<TVersion>>(responseString, _jsonConverters);

                            foreach (var version in response.Versions)
                            {
                                // Each version is paired with the requested key.
                                o.OnNext(new ArtifactId<TKey, TVersion>(key, version));
                            }

                            continuationToken = response.ContinuationToken;
                        } while (continuationToken != null && !cts.IsCancellationRequested);

                        o.OnCompleted();
                    }
                    catch (Exception ex)
                    {
                        o.OnError(RepositoryException.Wrap(ex));
                    }
                }, cts.Token);
                return Disposable.Create(cts.Cancel);
            });
        }
    }
}
