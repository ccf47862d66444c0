/*
 * Builds the OWIN pipeline of the local web server. A first middleware rejects any request lacking
 * a one-time token that WebUIModule registered for that exact URI, except the SignalR connect
 * call, and encrypts the static text files served. After it come SignalR under /signalr, Web API
 * with EncryptHttpClientHandler, and a static file server over the web folder.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Web.Http;
using Lanrovel.OpcUaMappingEditor.WebUI.UIBackEnd.Security;
using Microsoft.AspNet.SignalR;
using Microsoft.Owin;
using Microsoft.Owin.Cors;
using Microsoft.Owin.FileSystems;
using Microsoft.Owin.StaticFiles;
using Owin;

namespace Lanrovel.OpcUaMappingEditor.WebUI.UIBackEnd
{
    /// <summary>
    /// OWIN .NET Host startup class
    /// </summary>
    public class Startup
    {
        /// <summary>
        /// This code configures Web API. The Startup class is specified as a type
        /// parameter in the WebApp.Start method.
        /// </summary>
        public void Configuration(IAppBuilder app)
        {
            app.Use(async (context, next) =>
            {
                string responseMessage = context.Request.Uri.OriginalString;

                bool isForbidden = false;
                // The SignalR connect request with a query string skips the token check; all other
                // requests need one.
                bool isSignalRConnect = string.Equals(context.Request.Path.Value, "/signalr/connect", StringComparison.Ordinal)
                    && context.Request.QueryString.HasValue;

                if (!isSignalRConnect)
                {
                    string authHeader = context.Request.Headers[WebHost.LanrovelAppTokenHeaderName];

                    // The header must hold "Bearer " followed by the token; a missing header or
                    // another scheme is forbidden.
                    if (authHeader != null && authHeader.StartsWith("Bearer "))
                    {
                        string token = authHeader.Substring("Bearer ".Length);
                        // TryRemove makes each token single use: a replayed token is no longer in
                        // the map and is forbidden.
                        bool exists = WebHost.OtpTokens.TryRemove(token, out var requestUri);
                        bool isMatch = false;
                        if (exists)
                        {
                            Uri originalRequest = new Uri(requestUri);
                            Uri myRequest = new Uri(responseMessage);

                            // The URI stored when the token was issued must equal this request's
                            // absolute URI, compared case-insensitively, so a token cannot be
                            // spent on another resource.
                            isMatch = Uri.Compare(originalRequest, myRequest, UriComponents.AbsoluteUri, UriFormat.SafeUnescaped, StringComparison.OrdinalIgnoreCase) == 0;
                        }

                        isForbidden = !exists || !isMatch;
                    }
                    else
                    {
                        isForbidden = true;
                    }
                }

                if (isForbidden)
                {
                    context.Response.StatusCode = (int)HttpStatusCode.Unauthorized;
                    // Stream.Null discards anything later written to the body, and returning skips
                    // all later middleware.
                    context.Response.Body = Stream.Null;
                    return;
                }

                string currentFile = context.Request.Path.Value;

                // WebUIModule navigates to /{guid}/index.html; any path ending in /index.html is
                // served from the root index.html.
                if (currentFile.EndsWith("/index.html"))
                {
                    //Lets default to index.html
                    context.Request.Path = new PathString("/index.html");
                }

                // The check uses the path from before the rewrite; e.g. /abc/index.html still ends
                // in .html and its body gets encrypted.
                if (currentFile.EndsWith(".js") || currentFile.EndsWith(".css") || currentFile.EndsWith(".html") || currentFile.EndsWith(".svg"))
                {
                    // Buffer the response
                    Stream originalStream = context.Response.Body;

                    using (var memoryStream = new MemoryStream())
                    {
                        context.Response.Body = memoryStream;

                        // Later components write into the memory buffer instead of the network
                        // stream.
                        await next.Invoke();

                        memoryStream.Position = 0;

                        string responseBody = (new StreamReader(memoryStream)).ReadToEnd();

                        string encryptedString = DataCryptor.Encrypt(responseBody);

                        using (MemoryStream stream = new MemoryStream(Encoding.ASCII.GetBytes(encryptedString)))
                        {
                            // Base64 output is pure ASCII, so its ASCII byte count equals the
                            // string length, and the UTF-8 writer below emits the same bytes.
                            context.Response.ContentLength = stream.Length;
                        }

                        context.Response.Body = originalStream;

                        StreamWriter sw = new StreamWriter(context.Response.Body);

                        await sw.WriteAsync(encryptedString);

                        await sw.FlushAsync();
                    }

                    return;
                }

                // Other files and API calls continue unbuffered; API bodies are encrypted by
                // EncryptHttpClientHandler instead.
                await next.Invoke();
            });

            app.Map("/signalr", map =>
            {
                // Cross-origin requests to /signalr are allowed from any origin.
                map.UseCors(CorsOptions.AllowAll);
                var hubConfiguration = new HubConfiguration
                {
                    EnableDetailedErrors = true
                };

                //Signal R start
                app.MapSignalR(hubConfiguration);
                map.RunSignalR(hubConfiguration);
            });

            HttpConfiguration config = new HttpConfiguration();

            // Web API routes
            config.MapHttpAttributeRoutes();

            // A request to api with no controller segment goes to the InformationModel controller.
            config.Routes.MapHttpRoute(
                  name: "DefaultApi",
                  routeTemplate: "api/{controller}",
                  defaults: new { controller = "InformationModel" },
                  constraints: null);

            config.EnableCors();
            
            app.UseWebApi(config);

            // Static files come from the web folder under GetApplicationDirectory.
            var physicalFileSystem = new PhysicalFileSystem(System.IO.Path.Combine(GetApplicationDirectory(), "web"));

            // Unknown file types are served too, and a directory request falls back to index.html.
            FileServerOptions options = new FileServerOptions()
            {
                EnableDefaultFiles = true,
                FileSystem = physicalFileSystem,
                StaticFileOptions =
                       {
                           FileSystem = physicalFileSystem,
                           ServeUnknownFileTypes = true
                       },
                DefaultFilesOptions =
                       {
                           DefaultFileNames = new[]
                           {
                               "index.html"
                           }
                       }
            };

            app.UseFileServer(options);

            // Adds body decryption and encryption for API calls to the Web API pipeline.
            config.MessageHandlers.Add(new EncryptHttpClientHandler());

            //Adding SignalR response interceptor module
            GlobalHost.HubPipeline.AddModule(new SignalRResponseInterceptorModule());

            config.EnsureInitialized();
        }

        public static string GetApplicationDirectory()
        {
            // A configured BasePath wins; otherwise the folder of the assembly holding Startup is
            // used.
            if (!string.IsNullOrEmpty(WebUiBackendConfiguration.BasePath))
            {
                return WebUiBackendConfiguration.BasePath;
            }

            return System.IO.Path.GetDirectoryName(new Uri(typeof(Startup).Assembly.CodeBase).LocalPath);
        }
    }
}
