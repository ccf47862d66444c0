/*
 * Process-wide state of the local web server: the lazily started OWIN host, the chosen port, the
 * rotating encryption keys and the map of issued one-time tokens shared by WebUIModule and
 * Startup.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using Lanrovel.OpcUaMappingEditor.WebUI.UIBackEnd.Security;
using Microsoft.Owin.Hosting;

namespace Lanrovel.OpcUaMappingEditor.WebUI.UIBackEnd
{
    public static class WebHost
    {
        private static IDisposable _instance;

        public static int Port { get; private set; } = 58243;

        public static readonly KeyCredentials Keys;

        private static IPEndPoint[] GetActiveTcpListeners()
        {
            return IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpListeners();
        }

        /// <summary>
        /// Maps each issued token to the request URI it was issued for; WebUIModule adds entries,
        /// Startup removes them on use.
        /// </summary>
        public static readonly ConcurrentDictionary<string, string> OtpTokens = new ConcurrentDictionary<string, string>();

        public static readonly string LanrovelAppTokenHeaderName = "LanrovelAppToken";

        static WebHost()
        {
            Keys = new KeyCredentials(10);
        }

        public static IDisposable Instance
        {
            get
            {
                IPEndPoint[] activeTcpListeners = GetActiveTcpListeners();

                // Port is incremented before each try, so ports 58244 to 58743 are tried; ports in
                // the listener snapshot are skipped and start failures move on. Once Port reaches
                // 58743 without success, later calls return null without trying again.
                while (_instance == null && Port < 58743) // Choose within the available port fields
                {
                    Port++;

                    if (activeTcpListeners.Any(endpoint => endpoint.Port == Port))
                        continue; // Corresponding Port is already in use

                    try
                    {
                        if (_instance == null)
                        {
                            _instance = WebApp.Start<Startup>($"http://localhost:{Port}");
                        }
                    }
                    catch (Exception)
                    {
                        _instance = null;
                    }
                }

                return _instance;
            }
        }

        public static readonly string BackendQueryId = "ServerId";

        public static void Clear()
        {
            // Port is not reset, so after Clear the next start tries one above the last port, e.g.
            // 58245 after 58244.
            _instance?.Dispose();
            _instance = null;
        }
    }
}
