/*
 * Starts the editor's web host once for this test class, on a temporary folder that holds a single
 * index page, and talks to it over HTTP and over SignalR long polling. Each request carries a
 * newly added one-time token in WebHost.OtpTokens, bound to the exact URL of that request. Pages
 * and hub payloads are read back through DataCryptor.Decrypt. Back ends are registered with
 * WebUIFactory under a new server id, which requests name in the BackendQueryId header or in the
 * hub connection's query string.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Lanrovel.OpcUaMappingEditor.BackEndQueries.Implementation.BackEndWebQueries;
using Lanrovel.OpcUaMappingEditor.WebUI.Contracts;
using Lanrovel.OpcUaMappingEditor.WebUI.Contracts.Services;
using Lanrovel.OpcUaMappingEditor.WebUI.Contracts.ViewDataModel;
using Lanrovel.OpcUaMappingEditor.WebUI.UIBackEnd;
using Lanrovel.OpcUaMappingEditor.WebUI.UIBackEnd.Security;
using Microsoft.AspNet.SignalR.Client;
using Microsoft.AspNet.SignalR.Client.Http;
using Microsoft.AspNet.SignalR.Client.Transports;
using Newtonsoft.Json;
using Xunit;

namespace OpcUaMapping.Tests
{
    /// <summary>
    /// The mapping editor's web server (551) on OWIN's HttpListener host, started once on the free
    /// localhost port it picks, with a web folder made for the test.
    /// </summary>
    public class WebUIServerFixture : IDisposable
    {
        /// <summary>
        /// The random GUID gives each run its own folder.
        /// </summary>
        private readonly string basePath = Path.Combine(Path.GetTempPath(), "WebUIServerTests-" + Guid.NewGuid());

        public WebUIServerFixture()
        {
            Directory.CreateDirectory(Path.Combine(basePath, "web"));
            File.WriteAllText(Path.Combine(basePath, "web", "index.html"), "<html><body>mapping editor</body></html>");
            // This is set before WebHost.Instance is first read on the next line, the read the
            // fixture uses to bring the host up.
            WebUiBackendConfiguration.BasePath = basePath;
            Assert.NotNull(WebHost.Instance);
        }

        public void Dispose()
        {
            // Clear releases the host before the folder it serves from is deleted. Passing true to
            // Directory.Delete removes the web folder and its contents.
            WebHost.Clear();
            WebUiBackendConfiguration.BasePath = null;
            Directory.Delete(basePath, true);
        }
    }

    /// <summary>
    /// The server as its web view calls it: each request carries a one-time token for its own
    /// address, pages, answers and hub messages come back encrypted with the server's keys.
    /// </summary>
    public class WebUIServerTests : IClassFixture<WebUIServerFixture>
    {
        /// <summary>
        /// Adds a random token bound to one URI. If TryAdd returns false because of a duplicate
        /// key, the assertion fails the test.
        /// </summary>
        private static string NewToken(string uri)
        {
            string token = Guid.NewGuid().ToString("N");
            Assert.True(WebHost.OtpTokens.TryAdd(token, uri));
            return token;
        }

        private static HttpResponseMessage Get(string path, bool withToken, Guid? serverId = null)
        {
            // The token is bound to this full URL, including the port and the path.
            string uri = $"http://localhost:{WebHost.Port}/{path}";
            using (var client = new HttpClient())
            {
                if (withToken)
                {
                    client.DefaultRequestHeaders.Add(WebHost.LanrovelAppTokenHeaderName, "Bearer " + NewToken(uri));
                }

                if (serverId != null)
                {
                    // The server id names the registered back end that should answer the request.
                    client.DefaultRequestHeaders.Add(WebHost.BackendQueryId, serverId.ToString());
                }

                // Blocks on .Result. GetAsync buffers the whole body by default, so callers can
                // still read the content after the client is disposed.
                return client.GetAsync(uri).Result;
            }
        }

        /// <summary>The SignalR client's requests, each with a token as the web view adds it.</summary>
        private class TokenHttpClient : IHttpClient
        {
            /// <summary>
            /// All transport goes through SignalR's DefaultHttpClient. This class only adds the
            /// token header.
            /// </summary>
            private readonly DefaultHttpClient inner = new DefaultHttpClient();

            public void Initialize(IConnection connection) => inner.Initialize(connection);

            /// <summary>
            /// The caller's preparation runs first and the token header is set after it. A token is
            /// made for the URL of each request, so every long-polling request gets its own token.
            /// </summary>
            private static Action<IRequest> WithToken(string url, Action<IRequest> prepareRequest) => request =>
            {
                prepareRequest(request);
                request.SetRequestHeaders(new Dictionary<string, string> { { WebHost.LanrovelAppTokenHeaderName, "Bearer " + NewToken(url) } });
            };

            public Task<IResponse> Get(string url, Action<IRequest> prepareRequest, bool isLongRunning) => inner.Get(url, WithToken(url, prepareRequest), isLongRunning);

            public Task<IResponse> Post(string url, Action<IRequest> prepareRequest, IDictionary<string, string> postData, bool isLongRunning) => inner.Post(url, WithToken(url, prepareRequest), postData, isLongRunning);
        }

        /// <summary>The tool side of the back end, as the plug-in gives it.</summary>
        private class ToolQueries : IToolQueries
        {
            public CssStyleType StyleType => default(CssStyleType);

            public string GetToolLanguage() => "en";

            /// <summary>
            /// No operations are enabled. The change event is never raised, because only this class
            /// could raise it.
            /// </summary>
            public string[] GetListOfEnabledOperations() => new string[0];

            public event EventHandler<EventArgs> ListOfEnabledOperationsChanged;
        }

        [Fact]
        public void PageIsServedEncryptedOnlyForItsOneTimeToken()
        {
            // A random GUID segment comes before index.html, and the page is still served with
            // status OK.
            var response = Get($"{Guid.NewGuid()}/index.html", true);
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Equal("<html><body>mapping editor</body></html>", DataCryptor.Decrypt(response.Content.ReadAsStringAsync().Result));
            // The request consumed its token, so the token cannot be used a second time.
            Assert.Empty(WebHost.OtpTokens);

            // A request without a token header gets 401.
            Assert.Equal(HttpStatusCode.Unauthorized, Get("index.html", false).StatusCode);
            using (var client = new HttpClient())
            {
                // A token made for other.html is refused for index.html, so a token only counts
                // for the URL it was issued for.
                client.DefaultRequestHeaders.Add(WebHost.LanrovelAppTokenHeaderName, "Bearer " + NewToken($"http://localhost:{WebHost.Port}/other.html"));
                Assert.Equal(HttpStatusCode.Unauthorized, client.GetAsync($"http://localhost:{WebHost.Port}/index.html").Result.StatusCode);
            }
        }

        [Fact]
        public void DataSourceTreeIsAskedFromTheRegisteredBackEnd()
        {
            var serverId = Guid.NewGuid();
            // The new id ties the request below to this back end through the BackendQueryId
            // header.
            WebUIFactory.Register(serverId, BackEndQueriesTests.OpenBackEnd().BackEndQueries);

            var response = Get("api/DataSource", true, serverId);
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            // The body decrypts to a JSON array of DataSourceNodeInfo. Assert.Single requires
            // exactly one node, and the test then checks that node's children.
            var tree = JsonConvert.DeserializeObject<DataSourceNodeInfo[]>(DataCryptor.Decrypt(response.Content.ReadAsStringAsync().Result));
            Assert.Equal(new[] { "Main.fb" }, Assert.Single(tree).ChildrenIds);
        }

        [Fact]
        public void BackEndEventReachesTheConnectedPageThroughTheHub()
        {
            // This back end gets the ToolQueries class above as its tool side.
            var backendData = BackEndQueriesTests.OpenBackEnd(new ToolQueries());
            var serverId = Guid.NewGuid();
            WebUIFactory.Register(serverId, backendData.BackEndQueries);

            // Here the server id travels in the hub connection's query string instead of a request
            // header.
            using (var connection = new HubConnection($"http://localhost:{WebHost.Port}", new Dictionary<string, string> { { WebHost.BackendQueryId, serverId.ToString() } }))
            using (var received = new ManualResetEventSlim())
            {
                string payload = null;
                // The handler is registered before Start, as SignalR needs for hub subscriptions.
                // It keeps the encrypted string as received and signals the wait handle.
                connection.CreateHubProxy("MappingEditor2SignalRServerHub").On<string>("DataSourceChanged", p => { payload = p; received.Set(); });
                // Start may take up to 30 seconds. Long polling is forced, so every request passes
                // through TokenHttpClient and carries a token.
                Assert.True(connection.Start(new LongPollingTransport(new TokenHttpClient())).Wait(TimeSpan.FromSeconds(30)));

                ((HostQueries)backendData.HostQueries).InformWebViewSymbolConfigurationChanged();

                // Waits up to 30 seconds for the server push that
                // InformWebViewSymbolConfigurationChanged sets off.
                Assert.True(received.Wait(TimeSpan.FromSeconds(30)));
                // Once decrypted, the pushed payload is an empty JSON object.
                Assert.Equal("{}", DataCryptor.Decrypt(payload));
            }
        }

        [Fact]
        public void EqualTextsAreEncryptedToDifferentMessages()
        {
            string first = DataCryptor.Encrypt("{}");
            // Encrypting the same text twice gives different messages, so encryption is not
            // deterministic, yet each message still decrypts to the original text.
            Assert.NotEqual(first, DataCryptor.Encrypt("{}"));
            Assert.Equal("{}", DataCryptor.Decrypt(first));
        }

        [Fact]
        public void PageCannotSendTheBackEndsNotificationsThroughTheHub()
        {
            var serverId = Guid.NewGuid();
            using (var connection = new HubConnection($"http://localhost:{WebHost.Port}", new Dictionary<string, string> { { WebHost.BackendQueryId, serverId.ToString() } }))
            {
                var hub = connection.CreateHubProxy("MappingEditor2SignalRServerHub");
                Assert.True(connection.Start(new LongPollingTransport(new TokenHttpClient())).Wait(TimeSpan.FromSeconds(30)));

                // The client's call to the server method OnPublishMessage must fail. ThrowsAny
                // accepts any exception type, which includes the AggregateException thrown by
                // Wait.
                Assert.ThrowsAny<Exception>(() => hub.Invoke("OnPublishMessage", serverId.ToString(), null).Wait(TimeSpan.FromSeconds(30)));
            }
        }
    }
}
