/*
 * Hosts the WebView2 browser control for the editor and acts as its proxy to the local web server.
 * Every request the control makes to localhost at WebHost.Port is intercepted, given a one-time
 * token and sent through HttpClient with any body encrypted, and encrypted responses are decrypted
 * before being handed back. Both ends run in this process and share WebHost.Keys, so no keys are
 * exchanged. Register ties this module's GUID to an IBackEndQueries instance in WebUIFactory; the
 * same GUID is the first segment of the start URL.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Security;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Lanrovel.OpcUaMappingEditor.WebUI.Contracts.Services;
using Lanrovel.OpcUaMappingEditor.WebUI.Contracts.Winforms;
using Microsoft.Web.WebView2.Core;

namespace Lanrovel.OpcUaMappingEditor.WebUI.UIBackEnd
{
    public class WebUIModule : IWebUiModule
    {
        /// <summary>
        /// Process-wide: the loader path is set at most once, even when that attempt failed.
        /// </summary>
        private static bool _isWebview2LoaderPathConfigured = false;

        private Microsoft.Web.WebView2.WinForms.WebView2 webViewControl;
        /// <summary>
        /// Fixed per module; used as the WebUIFactory key and as the first path segment of the
        /// start URL.
        /// </summary>
        private readonly Guid backendQueriesId;

        private IBackEndQueries backEndQueries;

        /// <summary>
        /// Per-instance hasher for the one-time tokens.
        /// </summary>
        private readonly SHA512 sha512 = new SHA512Managed();

        public WebUIModule()
        {
            this.backendQueriesId = Guid.NewGuid();
        }

        public bool Close()
        {
            // After Close, the next WebControl access builds and configures a fresh control.
            webViewControl?.Dispose();
            webViewControl = null;
            return true;
        }

        public System.Windows.Forms.Control WebControl
        {
            get
            {
                if (webViewControl == null)
                {
                    this.ConfigureWebView2LoaderPath();

                    webViewControl = new Microsoft.Web.WebView2.WinForms.WebView2();
                    // Initialization starts here on the calling thread, whose dispatcher is
                    // captured so setup can return to it.
                    var webView2EnsureInitialized = webViewControl.EnsureCoreWebView2Async();
                    var uiDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
                    Task.Run(() =>
                    {
                        // The background task only waits; every CoreWebView2 call happens back on
                        // the captured UI dispatcher.
                        webView2EnsureInitialized.Wait();
                        uiDispatcher.Invoke(() =>
                        {
                            webViewControl.CoreWebView2.AddHostObjectToScript(
                                "SignalRPayloadDecryptor",
                                new SignalRPayloadDecryptor());
                            // Reading Instance starts the server if needed, which fixes
                            // WebHost.Port before the filter and URL use it.
                            var startWeb = WebHost.Instance;
                            // The filter and handler are attached before Source is set, so the
                            // first navigation is intercepted too.
                            webViewControl
                            .CoreWebView2
                            .AddWebResourceRequestedFilter(
                                $"http://localhost:{WebHost.Port}/*",
                                CoreWebView2WebResourceContext.All);

                            webViewControl.CoreWebView2.WebResourceRequested += CoreWebView2OnWebResourceRequested;
                            webViewControl.CoreWebView2.ProcessFailed += CoreWebView2_ProcessFailed;
                            webViewControl.CoreWebView2.ServerCertificateErrorDetected += this.CoreWebView2_ServerCertificateErrorDetected;

                            // These three settings follow AreWebControlDevToolsEnabled as read at
                            // setup; changing it later does not affect this control.
                            webViewControl.CoreWebView2.Settings.AreDevToolsEnabled = this.AreWebControlDevToolsEnabled;
                            webViewControl.CoreWebView2.Settings.AreDefaultContextMenusEnabled = this.AreWebControlDevToolsEnabled;
                            webViewControl.CoreWebView2.Settings.AreBrowserAcceleratorKeysEnabled = this.AreWebControlDevToolsEnabled;
                            webViewControl.CoreWebView2.Settings.IsPinchZoomEnabled = false;
                            webViewControl.CoreWebView2.Settings.IsZoomControlEnabled = false;
                            webViewControl.CoreWebView2.Settings.IsStatusBarEnabled = false;
                            webViewControl.CoreWebView2.Settings.IsSwipeNavigationEnabled = false;
                            webViewControl.CoreWebView2.Settings.IsPasswordAutosaveEnabled = false;
                            webViewControl.CoreWebView2.Settings.IsGeneralAutofillEnabled = false;

                            // Startup rewrites this path to /index.html; the GUID segment stays in
                            // the document URL.
                            webViewControl.Source = new Uri($"http://localhost:{WebHost.Port}/{backendQueriesId}/index.html");
                        });
                    });
                }

                // Returned before the asynchronous setup finishes, so callers get a control that
                // may not yet show content.
                return webViewControl;
            }
        }

        private void ConfigureWebView2LoaderPath()
        {
            if (_isWebview2LoaderPathConfigured)
            {
                return;
            }

            try
            {
                // Configure WebView2Loader.dll path.
                if (!string.IsNullOrEmpty(WebUiBackendConfiguration.BasePath))
                {
                    // Without a BasePath the loader location is left unchanged.
                    CoreWebView2Environment.SetLoaderDllFolderPath(System.IO.Path.Combine(WebUiBackendConfiguration.BasePath, "runtimes", "win-x64", "native"));
                }

            }
            catch (Exception ex)
            {
                // Errors are reported through WebControlErrorOccured; the finally block still
                // marks the path as configured, so no retry follows.
                this.WebControlErrorOccured?.Invoke(this, new Contracts.Winforms.ErrorEventArgs("An internal error occured while configuring WebView2Loader assembly path", ex));
            }
            finally
            {
                _isWebview2LoaderPathConfigured = true;
            }
        }

        /// <summary>
        /// Certificate errors, like process failures below, are reported through
        /// WebControlErrorOccured with the WebView as sender.
        /// </summary>
        private void CoreWebView2_ServerCertificateErrorDetected(object sender, CoreWebView2ServerCertificateErrorDetectedEventArgs e)
        {
            this.WebControlErrorOccured?.Invoke(sender, new Contracts.Winforms.ErrorEventArgs("An internal web control process failed.", new InvalidOperationException($"Server certificate error: {e.ErrorStatus.ToString()}")));
        }

        private void CoreWebView2_ProcessFailed(object sender, CoreWebView2ProcessFailedEventArgs e)
        {
            this.WebControlErrorOccured?.Invoke(sender, new Contracts.Winforms.ErrorEventArgs("An internal web control process failed.", new InvalidOperationException($"Process failed error: {e.ProcessFailedKind.ToString()}, Process exit code: {e.ExitCode}")));
        }

        private void CoreWebView2OnWebResourceRequested(object sender, CoreWebView2WebResourceRequestedEventArgs e)
        {
            // Runs for each request matched by the filter and answers it by setting e.Response, so
            // the control uses this HttpClient result instead of its own request.
            var client = new HttpClient();

            string token;
            // attempts is decremented before each TryAdd, so at most 999 tokens are tried before
            // SecurityException; a collision with an outstanding token just draws again.
            int attempts = 1000;

            do
            {
                token = this.CreateOtpAuthorizationToken();

                if (--attempts <= 0)
                    throw new SecurityException("OTP token creation failed.");

            } while (!WebHost.OtpTokens.TryAdd(token, e.Request.Uri));

            // Startup removes this token and compares its stored URI with the request URI.
            client.DefaultRequestHeaders.Add(WebHost.LanrovelAppTokenHeaderName, "Bearer " + token);

            // The backend GUID header is passed on only when the page's request carries a
            // non-empty value; Helper reads it on the server side.
            if (e.Request.Headers.Contains(WebHost.BackendQueryId))
            {
                var guid = e.Request.Headers.GetHeader(WebHost.BackendQueryId);
                if (!string.IsNullOrEmpty(guid))
                {
                    client.DefaultRequestHeaders.Add(WebHost.BackendQueryId, guid);
                }
            }

            StringContent postRequest = null;
            if (e.Request.Content != null)
            {
                // The whole body is read into a buffer of the reported length, taken as UTF-8 and
                // encrypted; EncryptHttpClientHandler decrypts it again for the controller.
                Byte[] buffer = new Byte[e.Request.Content.Length];
                e.Request.Content.Read(buffer, 0, buffer.Length);
                postRequest = new StringContent(Security.DataCryptor.Encrypt(System.Text.Encoding.UTF8.GetString(buffer, 0, buffer.Length)), System.Text.Encoding.ASCII, "application/json");
            }

            HttpResponseMessage responseMessage;
            // Only GET, POST, DELETE and PUT are forwarded; any other method removes its token so
            // it cannot be spent, then throws.
            if (e.Request.Method == "GET")
            {
                responseMessage = client.GetAsync(e.Request.Uri).Result;
            }
            else if (e.Request.Method == "POST")
            {
                responseMessage = client.PostAsync(e.Request.Uri, postRequest).Result;
            }
            else if (e.Request.Method == "DELETE")
            {
                responseMessage = client.DeleteAsync(e.Request.Uri).Result;
            }
            else if (e.Request.Method == "PUT")
            {
                responseMessage = client.PutAsync(e.Request.Uri, postRequest).Result;
            }
            else
            {
                WebHost.OtpTokens.TryRemove(token, out _);
                throw new Microsoft.AspNet.SignalR.Client.HttpClientException("Unknown HTTP method " + e.Request.Method + " found. Operation cancelled.");
            }

            var MimeType = "";
            var requestedFile = e.Request.Uri;
            if (e.Request.Headers.Contains("Content-Type"))
            {
                // A Content-Type header on the request takes precedence over the extension.
                MimeType = e.Request.Headers.GetHeader("Content-Type");
            }
            else
            {
                // The last argument of CreateWebResourceResponse is a header block, so these
                // values are full "Content-Type: ..." lines. Extensions match case-insensitively,
                // e.g. app.JS gives application/javascript, and unknown ones fall back to JSON.
                if (requestedFile.ToLowerInvariant().EndsWith(".html"))
                {
                    MimeType = "Content-Type: text/html";
                }
                else if (requestedFile.ToLowerInvariant().EndsWith(".txt"))
                {
                    MimeType = "Content-Type: text/plain";
                }
                else if (requestedFile.ToLowerInvariant().EndsWith(".gif"))
                {
                    MimeType = "Content-Type: image/gif";
                }
                else if (requestedFile.ToLowerInvariant().EndsWith(".ico"))
                {
                    MimeType = "Content-Type: image/vnd.microsoft.icon";
                }
                else if (requestedFile.ToLowerInvariant().EndsWith(".jpg"))
                {
                    MimeType = "Content-Type: image/jpeg";
                }
                else if (requestedFile.ToLowerInvariant().EndsWith(".jpeg"))
                {
                    MimeType = "Content-Type: image/jpeg";
                }
                else if (requestedFile.ToLowerInvariant().EndsWith(".png"))
                {
                    MimeType = "Content-Type: image/png";
                }
                else if (requestedFile.ToLowerInvariant().EndsWith(".svg"))
                {
                    MimeType = "Content-Type: image/svg+xml";
                }
                else if (requestedFile.ToLowerInvariant().EndsWith(".css"))
                {
                    MimeType = "Content-Type: text/css";
                }
                else if (requestedFile.ToLowerInvariant().EndsWith(".js"))
                {
                    MimeType = @"Content-Type: application/javascript";
                }
                else if (requestedFile.ToLowerInvariant().EndsWith(".json"))
                {
                    MimeType = "Content-Type: application/json";
                }
                else if (requestedFile.ToLowerInvariant().EndsWith(".jar"))
                {
                    MimeType = @"Content-Type: application/java-archive";
                }
                else
                {
                    MimeType = "Content-Type: application/json";
                }
            }

            var stream = new System.IO.MemoryStream();

            var uri = e.Request.Uri;

            // API bodies were encrypted by EncryptHttpClientHandler and are decrypted here as
            // UTF-8 JSON.
            if (e.Request.Uri.Contains("/api/"))
            {
                var contentTemp = new StringContent(Security.DataCryptor.Decrypt(responseMessage.Content.ReadAsStringAsync().Result), System.Text.Encoding.UTF8, "application/json");

                contentTemp.ReadAsStreamAsync().Result.CopyTo(stream);
                stream.Seek(0, System.IO.SeekOrigin.Begin);
            }
            else if (uri.EndsWith(".js") || uri.EndsWith(".css") || uri.EndsWith(".html") || uri.EndsWith(".svg"))
            {
                var contentTemp = new StringContent(Security.DataCryptor.Decrypt(responseMessage.Content.ReadAsStringAsync().Result), System.Text.Encoding.UTF8);

                contentTemp.ReadAsStreamAsync().Result.CopyTo(stream);
                stream.Seek(0, System.IO.SeekOrigin.Begin);
            }
            else
            {
                // Any other response, such as an image, is passed on as raw bytes.
                var bytes = responseMessage.Content.ReadAsByteArrayAsync().Result;
                stream.Write(bytes, 0, bytes.Length);
                stream.Seek(0, System.IO.SeekOrigin.Begin);
            }

            // The server's status code and reason phrase are passed through unchanged.
            var response = webViewControl.CoreWebView2.Environment.CreateWebResourceResponse(stream, (int)responseMessage.StatusCode, responseMessage.ReasonPhrase, MimeType);

            e.Response = response;
        }

        private string CreateOtpAuthorizationToken()
        {
            // Input is 256 bytes: a 16-byte GUID, an 8-byte counter and 232 random bytes. Its
            // 64-byte SHA-512 hash becomes an 88-character Base64 token.
            byte[] guid = Guid.NewGuid().ToByteArray();
            byte[] index = BitConverter.GetBytes(this.eternalIndex++);
            byte[] random = new byte[256 - guid.Length - index.Length];
            RandomGenerator.GetBytes(random);

            var bytes = guid.Concat(index).Concat(random).ToArray();
            return Convert.ToBase64String(sha512.ComputeHash(bytes).ToArray());
        }

        /// <summary>
        /// Counter mixed into each token input and incremented per token of this module.
        /// </summary>
        private ulong eternalIndex = 1;

        public event ErrorEventHandler WebControlErrorOccured;

        /// <summary>
        /// Read only when the control is set up; see the settings in WebControl.
        /// </summary>
        public bool AreWebControlDevToolsEnabled { get; set; }

        /// <summary>
        /// The first call stores the instance and registers it in WebUIFactory under this module's
        /// GUID; later calls with an equal instance do nothing, others throw.
        /// </summary>
        public void Register(IBackEndQueries queries)
        {
            if (null == backEndQueries)
            {
                backEndQueries = queries;
                WebUIFactory.Register(backendQueriesId, backEndQueries);
            }
            else
            {
                if (!backEndQueries.Equals(queries))
                {
                    throw new Exception("An IBackendQueries instance is already registered.");
                }
            }
        }

        public void Initialize()
        {

        }

        /// <summary>
        /// Shared by all modules for the random part of the tokens.
        /// </summary>
        private static RandomNumberGenerator RandomGenerator = RandomNumberGenerator.Create();
    }
}
