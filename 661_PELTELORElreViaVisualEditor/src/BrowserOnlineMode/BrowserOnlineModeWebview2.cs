using PELTELOR.ElreVia.Core;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Threading;

using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;

using Newtonsoft.Json;

using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualObject;

using Severity = PELTELOR.ElreVia.Core.Messages.Severity;

namespace PELTELOR.ElreVia.VisualEditor.BrowserOnlineMode
{
    /// <summary>
    /// Singleton helper class for encapsulation of all things browser related
    /// </summary>
    internal class BrowserOnlineModeWebview2 : IBrowserOnlineMode, IDisposable
    {
        /// <summary>
        /// The WinForms WebView2 control, returned fully initialized by
        /// BrowserFactory.CreateAndCheckBrowser, exposed to the host through Control and disposed
        /// in Dispose.
        /// </summary>
        private readonly WebView2 _browser;
        /// <summary>
        /// Shared state for all helper objects; its Closed flag is set in Dispose so that device
        /// answers arriving afterwards are no longer written into requests.
        /// </summary>
        private readonly BrowserOnlineContext _context;
        /// <summary>
        /// Host object handed to page script as ProgrammingSystemAccess; its ExternId decides in
        /// Dispose whether a visualization client must be removed from the device.
        /// </summary>
        private readonly BoundObjectProgrammingSystemAccessWebView2 _accessFromJS;
        [SuppressMessage("Critical Code Smell", "S4487:Unread \"private\" fields should be removed", Justification = "Object becomes active by assigning itself to callbacks. Therefore no further read access necessary")]
        private readonly LogHandler _logHandler;
        /// <summary>
        /// Evaluated once per process on first access, so the command-line switch decides for every
        /// instance created afterwards whether the DevTools window opens.
        /// </summary>
        private static Lazy<bool> s_showDevTools =
            new Lazy<bool>(() =>
                {
                    return APEnvironment.Engine.CommandLineManager.HasSwitch("visuonlinemodeopendevtools");
                });

        // Constants
        private const string JSInterobAccessObjectName = "ProgrammingSystemAccess";
        private const string JSInteropZoomFactor = "WindowZoomFactor";
        /// <summary>
        /// Guards Dispose so the unhooking and device cleanup run at most once.
        /// </summary>
        private bool disposedValue;

        /// <summary>
        /// Current zoom, starting at 1 (no scaling); pushed into the page by UpdateZoomForBrowser
        /// whenever it changes and after every completed navigation.
        /// </summary>
        private float _zoomFactor = 1f;

        internal BrowserOnlineModeWebview2(CompoundVisualEditor host, Guid onlineApplicationGuid)
        {
            Debug.Assert(host != null, "host != null");

            // Makes the file provider prepare its data for this application before
            // BrowserOnlineContext calls GetInformation for it.
            APEnvironment.WebvisuFileProvider.AssureInformationAvailable(onlineApplicationGuid);

            // Lazy but intended explicit install of browser component
            _browser = BrowserFactory.CreateAndCheckBrowser();

            // CoreWebView2 is already usable here because CreateAndCheckBrowser blocks until the
            // core initialization has finished.
            if (s_showDevTools.Value)
                _browser.CoreWebView2.OpenDevToolsWindow();

            _context = new BrowserOnlineContext(host, onlineApplicationGuid, _browser);
            _accessFromJS = new BoundObjectProgrammingSystemAccessWebView2(_context);
            // Registered before navigation starts so the object exists when page script first
            // runs; OnNavigationCompleted then exposes it under a plain global name.
            _browser.CoreWebView2.AddHostObjectToScript(JSInterobAccessObjectName, _accessFromJS);
            // The "*" filter over all resource contexts routes every request, including scripts,
            // images and posts, to ResourceHandler, so the whole page content comes from this
            // process.
            _browser.CoreWebView2.AddWebResourceRequestedFilter("*", CoreWebView2WebResourceContext.All);
            var reshandler = new ResourceHandler(_context);
            _browser.CoreWebView2.WebResourceRequested += reshandler.OnWebResourceRequested;
            _browser.NavigationCompleted += OnNavigationCompleted;
            _logHandler = new LogHandler(_browser, _context);
            // Setting Source last starts navigation only after the host object, request handler,
            // navigation handler and log handler are in place; the first request is the generated
            // main HTML page.
            _browser.Source = new Uri(_context.WebvisuUrl);

            // listen to changes of VE options
            APEnvironment.OptionStorage.OptionCreated += OptionsRefresh;
            // The same handler serves all three option events; it filters for the one option key
            // it cares about.
            APEnvironment.OptionStorage.OptionDeleted += OptionsRefresh;
            APEnvironment.OptionStorage.OptionChanged += OptionsRefresh;
        }

        /// <summary>
        /// Runs after each completed navigation, including reloads, because a new document has
        /// neither the global alias nor the zoom applied to the previous document. It is async void
        /// as an event handler must be, and the script result is ignored.
        /// </summary>
        private async void OnNavigationCompleted(object sender, CoreWebView2NavigationCompletedEventArgs e)
        {
            // Assign handler class to global property ...
            var initScript = "window.ProgrammingSystemAccess = window.chrome.webview.hostObjects.sync.ProgrammingSystemAccess;";
            // The sync proxy lets page script call the host object synchronously through
            // window.ProgrammingSystemAccess.
            await _browser.CoreWebView2.ExecuteScriptAsync(initScript);

            // ... and zoom factor
            UpdateZoomForBrowser();
        }

        #region IBrowserOnlineMode
        /// <inheritdoc />
        public Control Control => _browser;

        /// <inheritdoc />
        public float ZoomFactor { get => _zoomFactor; set { _zoomFactor = value; UpdateZoomForBrowser(); } }

        /// <summary>
        /// Applies the zoom in two ways: as CSS zoom on the body when a body exists, and as the
        /// global WindowZoomFactor for page script to read. Both scripts go through the deferred
        /// helper so neither blocks the caller nor throws into it.
        /// </summary>
        private void UpdateZoomForBrowser()
        {
            // Fixed en-US formatting keeps a dot as decimal separator, e.g. 1.25 becomes "1.25"; a
            // culture with a decimal comma would give "1,25", which JavaScript reads as a comma
            // expression rather than a number.
            var floatAsstring = _zoomFactor.ToString(new CultureInfo("en-US"));
            TriggerExecuteScriptAndSwallowResult($"if (document && document.body) document.body.style.zoom = {floatAsstring}");
            TriggerExecuteScriptAndSwallowResult($"window.WindowZoomFactor = {floatAsstring};");
        }

        /// <summary>
        /// Proxy method for ExecuteScriptAsync() in order to circumvent
        /// TargetInvocationException (0x80010108) crashes at completion time
        /// of already started request.
        /// This typically is an issue in process which already previously experienced an
        /// access violation exception.
        /// <remarks>
        /// original remark from Mirosoft:
        /// "ExecuteScriptAsync peforms a runtime.evaluate operation on the JS object's context.
        /// ExecuteScriptAsync returns task that completes after evaluated script completes
        /// or on error (will complete with null result).
        /// Returned object is serialized to JSON to get a string representation of its value.
        /// If the operation or the JSON serialization and deserialization throws an exception,
        /// then a null string value is returned. Additionally, returns null string for a void result."
        /// </remarks>
        ///
        /// At least with WebView2 with version 1.0.992.28 this can still happen the first time
        /// a resource is requested on reloading browser component with focus.
        ///
        /// </summary>
        /// <param name="script"></param>
        private void TriggerExecuteScriptAndSwallowResult(string script)
        {
            Guard.NotNull(script, nameof(script));

            // A WinForms timer ticks on the UI thread's message loop, so the script starts in a
            // later loop iteration instead of inside the current call stack.
            var t = new System.Windows.Forms.Timer();
            t.Tick += async (s, e) =>
            {
                try
                {
                    // Stopping on the first tick makes each call run its script only once.
                    t.Stop();

                    // The browser may have been disposed between scheduling and the tick; the
                    // script is then dropped silently.
                    if (_browser?.CoreWebView2 != null)
                        await _browser.ExecuteScriptAsync(script);
                }
                catch(Exception ex)
                {
                    // Any failure, including one raised when the awaited script completes, is only
                    // traced and never reaches the message loop.
                    Trace.WriteLine($"Unexpected Exception during {nameof(TriggerExecuteScriptAndSwallowResult)} ({script}): {ex.ToString()}");
                }
            };
            // One millisecond is the shortest interval; the tick still has to wait for the message
            // loop to process it.
            t.Interval = 1;
            t.Start();
        }

        // <inheritdoc /> Is in fact called by our host editor, which knows visibility better then we do
        public void OnVisibilityChanged(bool bVisible)
        {
            // While hidden the page polls every 10000 ms instead of at the rate derived for the
            // application; the script only acts once the page has created WebvisuInst.
            var updateRate = bVisible ? _context.UpdateRateMs : 10000;
            TriggerExecuteScriptAndSwallowResult($"if (window && window.WebvisuInst) window.WebvisuInst.changeUpdateRate({updateRate});");
        }

        // <inheritdoc />
        public bool IsBrowserControl(Control control)
        {
            Guard.NotNull(control, nameof(control));

            // Any WebView2 control counts, not only the one owned by this instance.
            return control is WebView2;
        }
        #endregion

        private void OptionsRefresh(object sender, OptionEventArgs e)
        {
            // Only the option with this fixed key refreshes the cached keyboard flag, which
            // KeyboardHandling.HandleKey reads on every key event.
            if (e.OptionKey.Name == "{246001F4-279D-43AC-B241-948EB31120E1}")
                _context.KeyboardUsageActive = OptionHelper.KeyboardUsageActive;
        }

        #region IDisposable
        /// <summary>
        /// Standard dispose pattern; with disposing false only the flag is set, since all cleanup
        /// work touches managed objects and event subscriptions.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Unsubscribing first keeps the static option storage from calling into this
                    // instance and from keeping it alive after disposal.
                    APEnvironment.OptionStorage.OptionCreated -= OptionsRefresh;
                    APEnvironment.OptionStorage.OptionDeleted -= OptionsRefresh;
                    APEnvironment.OptionStorage.OptionChanged -= OptionsRefresh;

                    // Set before the browser is disposed so a device answer still in flight is
                    // discarded in EvaluateServiceAndSendResponse instead of being written into a
                    // request of a disposed browser.
                    _context.Closed = true;
                    _browser.Dispose();

                    // The device is told to drop the visualization client only while still
                    // connected and only when ExternId is not uint.MaxValue; a VisuServiceHandler
                    // is created just for this call.
                    if (_context.OnlineDevice.IsConnected && _accessFromJS != null && _accessFromJS.ExternId != uint.MaxValue)
                    {
                        var serviceHandler = new VisuServiceHandler(_context.OnlineDevice);
                        serviceHandler.RemoveClient(_accessFromJS.ExternId);
                    }
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        #region browser construction
        /// <summary>
        /// Builds the WebView2 control and blocks until its core is ready, so the caller can use
        /// CoreWebView2 right away.
        /// </summary>
        private static class BrowserFactory
        {
            /// <summary>
            /// Oldest browser runtime accepted; compared against the installed runtime version
            /// through CoreWebView2Environment.CompareBrowserVersions.
            /// </summary>
            private const string MINIMAL_WEBVIEW_VERSION = "95";
            /// <summary>
            /// Locks the page down as an embedded view: script stays on, but context menus,
            /// DevTools, status bar, zoom controls and browser accelerator keys are switched off;
            /// zoom is set only by this class through script.
            /// </summary>
            private static void AssignBrowserSettings(CoreWebView2Settings settings)
            {
                Guard.NotNull(settings, nameof(settings));

                settings.IsScriptEnabled = true;
                settings.AreDefaultContextMenusEnabled = false;
                settings.AreDevToolsEnabled = false;
                settings.IsStatusBarEnabled = false;
                settings.IsZoomControlEnabled = false;
                settings.AreBrowserAcceleratorKeysEnabled = false;
            }

            /// <summary>
            /// Unwraps an AggregateException from a faulted task so the catch clauses in
            /// CreateAndCheckBrowser match the inner type, e.g. a WebView2RuntimeNotFoundException
            /// passes through as itself instead of being wrapped.
            /// </summary>
            private static void ExtractAndRaiseRelevantException(Exception ex)
            {
                if (ex is AggregateException ae)
                    throw ae.InnerException;

                throw ex;
            }

            /// <summary>
            /// A negative comparison result means the installed runtime is older than
            /// MINIMAL_WEBVIEW_VERSION, which is reported with its own exception type before any
            /// browser is created.
            /// </summary>
            private static void WebView2MinimalVersionCheck()
            {
                if (CoreWebView2Environment.CompareBrowserVersions(CoreWebView2Environment.GetAvailableBrowserVersionString(),
                    MINIMAL_WEBVIEW_VERSION) < 0)
                {
                    throw new OnlineModeWebView2VersionNotSupportedException(MINIMAL_WEBVIEW_VERSION);
                }
            }

            /// <summary>
            /// After creating the browser and configuring some properties the
            /// initialization of WebView2 is triggered in an async manner.
            /// This async call is wrapped in a Task.
            /// Because this starts early runtime binding, check in IWebvisuProvider should not
            /// be put in between browser creation and due to technical (blocking) reasons.
            /// Therefore this method blocks "the caller" until:
            ///
            /// - initialization was successful
            /// - failure/task.Exception is not null
            ///
            /// </summary>
            /// <returns></returns>
            internal static WebView2 CreateAndCheckBrowser()
            {
                // Exceptions leave in three shapes: a missing runtime and a too-old runtime pass
                // through unchanged, and every other failure is wrapped in
                // OverlayOnlineModeNotSupportedException.
                try
                {
                    WebView2MinimalVersionCheck();

                    // Null executable folder and language select the defaults; the user data
                    // folder is a new temp folder named by a fresh Guid, so each browser instance
                    // gets its own profile.
                    var creationsOptions = new CoreWebView2CreationProperties
                    {
                        // Use default
                        BrowserExecutableFolder = null,
                        Language = null,

                        UserDataFolder = APEnvironment.Engine.TemporaryFileService.GetTempFolder(Guid.NewGuid().ToString())
                    };

                    var result = new WebView2();

                    var coreWebViewOptions = new CoreWebView2EnvironmentOptions(null, null, null, allowSingleSignOnUsingOSPrimaryAccount: false);
                    // https://docs.microsoft.com/en-us/deployedge/microsoft-edge-security-smartscreen
                    coreWebViewOptions.AdditionalBrowserArguments += " --disable-features=msSmartScreenProtection";

                    result.CreationProperties = creationsOptions;

                    // One frame is pumped twice: each PushFrame runs a nested dispatcher loop on
                    // this thread until a task continuation sets Continue to false, so the thread
                    // keeps processing messages while waiting instead of blocking on tasks that
                    // need the loop.
                    var Frame = new DispatcherFrame();

                    // The environment has to exist first because EnsureCoreWebView2Async takes it
                    // as its argument.
                    var dummyTask = CoreWebView2Environment.CreateAsync(userDataFolder: creationsOptions.UserDataFolder, options: coreWebViewOptions);

                    // whatever way the task succeeds or fails leave the wait method
                    // as well and continue with the rest of construction or exception
                    // handling.
                    dummyTask.ContinueWith(dummy => Frame.Continue = false);
                    // Returns once the environment task has finished, whether it succeeded or
                    // failed.
                    Dispatcher.PushFrame(Frame);
                    // Re-arms the frame; Continue is still false from the first wait, so without
                    // this the second PushFrame would not wait for initialization.
                    Frame.Continue = true;
                    // The environment task has completed at this point, so GetResult does not
                    // block; a failed environment creation throws here and lands in the catch
                    // clauses below.
                    var task = result.EnsureCoreWebView2Async(dummyTask.GetAwaiter().GetResult());
                    task.ContinueWith(dummy => Frame.Continue = false);
                    Dispatcher.PushFrame(Frame);

                    // A failed initialization is read from the task instead of being awaited, and
                    // its AggregateException is unwrapped before rethrowing.
                    if (task.Exception != null)
                        ExtractAndRaiseRelevantException(task.Exception);

                    AssignBrowserSettings(result.CoreWebView2.Settings);
                    result.DefaultBackgroundColor = Color.White;
                    result.Name = "browser";
                    result.TabIndex = 1;
                    // Dummy initial value: Will be overwritten with "correct" value when
                    // javascript body emergend.
                    result.ZoomFactor = 1.0;
                    // Fill docking lets the control take the whole client area of whatever parent
                    // the host places it in.
                    result.Dock = DockStyle.Fill;

                    return result;
                }
                catch (Microsoft.Web.WebView2.Core.WebView2RuntimeNotFoundException)
                {
                    throw;
                }
                catch (OnlineModeWebView2VersionNotSupportedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    throw new OverlayOnlineModeNotSupportedException(ex);
                }
            }
        }
        #endregion

        /// <summary>
        /// Maps a file extension, case-insensitively and without the dot, to a Content-Type for
        /// file responses, e.g. "Logo.PNG" yields "png" and "image/png", while a name with no or an
        /// unlisted extension yields application/octet-stream.
        /// </summary>
        private static class SimpleMimeTypeMapper
        {
            internal const string MimeTypeBinary = "application/octet-stream";
            internal const string MimeTypeHtml = "text/html";
            internal const string MimeTypeJs = "text/javascript";
            internal static string GetMimeType(string fileName)
            {
                Guard.NotNull(fileName, nameof(fileName));

                var normalizedParts = Path.GetExtension(fileName).ToLowerInvariant().TrimStart(new char[] { '.' });
                switch (normalizedParts)
                {
                    case "js": return MimeTypeJs;
                    case "htm":
                    case "html": return MimeTypeHtml;
                    case "png": return "image/png";
                    case "bmp": return "image/bmp";
                    case "gif": return "image/gif";
                    case "ico": return "image/x-icon";
                    case "jpe":
                    case "jpg":
                    case "jpeg": return "image/jpeg";
                    case "tif":
                    case "tiff": return "image/tiff";
                    case "svg": return "image/svg+xml";
                    default: return MimeTypeBinary;
                }
            }
        }

        ///
        /// Model and controller aspects encapsulated into responsable classes in an effort to make
        /// understanding of responsibilities easier.
        ///

        #region BrowserOnlineContext
        /// <summary>
        /// Context aggregating model and controller aspects and deriving convenience
        /// information.
        /// Models:
        /// - host editor, including the engine
        /// - ps/d view, browser control
        /// - online application/device
        /// </summary>
        private class BrowserOnlineContext : IBrowserOnlineContextWebView2
        {
            private readonly CompoundVisualEditor _hostEd;

            /// <summary>
            /// The connected device as IOnlineDevice9; buffer size, session id, connection state
            /// and service execution all come from it.
            /// </summary>
            private readonly IOnlineDevice9 _onlineDev;
            private readonly WebView2 _browser;
            /// <summary>
            /// Captured once at construction and reported to the page in the open-connection
            /// answer.
            /// </summary>
            private readonly int _commBufferSize;
            /// <summary>
            /// True when the target settings of the parent device ask for Pritatro byte order;
            /// drives both the open-connection answer and every Swapper used in service handling.
            /// </summary>
            private readonly bool _pritatroByteOrder;
            /// <summary>
            /// Session id of the device connection, patched into every outgoing service request.
            /// </summary>
            private readonly int _sessionId;

            private readonly ConfigFileHelper _config;
            private readonly Guid _appGuid;
            private readonly IWebvisuFileApplicationInformation _fileAppInfo;
            private readonly int _updateRateMs;
            /// <summary>
            /// Taken from a compiler define; switches the page URL to trace logging and lets
            /// LogHandler forward console messages below warning.
            /// </summary>
            private readonly bool _logBelowWarning;

            private readonly IKeyboardHandling _keyboardHandling;

            /// It's all about https://en.wikipedia.org/wiki/Localhost
            private const string BaseUrl = "http://localhost/";

            /// In fact the default/fallback name of the html file ...
            internal const string WebvisuHtm = "fakewebvisu.htm";
            /// <summary>
            /// Name of the configuration file the page requests, answered from
            /// ConfigFileHelper.AsJson.
            /// </summary>
            internal const string WebvisuCfg = "fakewebvisu.cfg.json";
            internal const string ContentType = "Content-Type";

            /// <summary>
            /// Fields are filled in a fixed order: ConfigFileHelper reads HostEd, ApplicationGuid
            /// and UpdateRateMs from this context, so it is created only after those are set.
            /// </summary>
            internal BrowserOnlineContext(CompoundVisualEditor hostEd, Guid onlineApp, WebView2 browser)
            {
                Debug.Assert(hostEd != null, "hostEd != null");
                Debug.Assert(browser != null, "browser != null");

                _hostEd = hostEd;
                _appGuid = onlineApp;
                _browser = browser;

                var dev = GetOnlineDevice(onlineApp);
                Debug.Assert(dev.IsConnected, "dev.IsConnected");
                Debug.Assert(dev is IOnlineDevice9, "dev is IOnlineDevice9");

                // The asserts only act in debug builds; elsewhere a device of another type makes
                // this cast throw InvalidCastException and construction fails.
                _onlineDev = (IOnlineDevice9)dev;
                _commBufferSize = _onlineDev.CommunicationBufferSize;
                _sessionId = dev.SessionId;

                // The primary project's handle serves the byte-order lookup and the
                // compiler-define check, while ConfigFileHelper uses the host editor's own project
                // handle.
                var prj = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                _pritatroByteOrder = IsPritatroByteorder(prj, onlineApp);

                var ed = hostEd.VisualEditor as VisualEditor;
                Debug.Assert(ed != null, "ed != null");
                // Update rate derived by the visual editor for this application; it feeds the
                // config file and the rate restored when the editor becomes visible.
                _updateRateMs = ed.DeriveUpdateRate(_appGuid);

                _logBelowWarning = Utilities.IsCompilerDefineSet("VISU_OVERLAY_EDITOR_LOGALLCATEGORIES", prj, onlineApp);

                _config = new ConfigFileHelper(this);
                _fileAppInfo = APEnvironment.WebvisuFileProvider.GetInformation(onlineApp);

                // Initial keyboard flag; OptionsRefresh keeps it current while the instance lives.
                KeyboardUsageActive = OptionHelper.KeyboardUsageActive;
                _keyboardHandling = new KeyboardHandling(this);
                Closed = false;
            }

            #region Helpers
            internal string WebvisuUrl
            {
                get => BaseUrl + WebvisuHtm + "?ProgrammingSystemMode=true" + (_logBelowWarning ? "&CFG_LogLevel=TRACE" : "");
            }

            internal int CommBufferSize => _commBufferSize;

            internal int SessionId => _sessionId;

            internal bool PritatroByteOrder => _pritatroByteOrder;

            internal ConfigFileHelper ConfigFile => _config;

            internal int UpdateRateMs => _updateRateMs;

            internal bool LogBelowWarning => _logBelowWarning;
            #endregion

            #region IBrowserOnlineContextWebView2
            /// <inheritdoc />
            public WebView2 Browser => _browser;

            /// <inheritdoc />
            public CompoundVisualEditor HostEd => _hostEd;

            /// <inheritdoc />
            internal IOnlineDevice9 OnlineDevice => _onlineDev;

            /// <inheritdoc />
            public Guid ApplicationGuid => _appGuid;

            /// <inheritdoc />
            internal IWebvisuFileApplicationInformation FileInformation => _fileAppInfo;

            /// <inheritdoc />
            public bool KeyboardUsageActive { get; set; }

            public IKeyboardHandling KeyboardHandling => _keyboardHandling;

            public bool Closed { get; set; }
            #endregion

            #region init helpers
            /// <summary>
            /// Walks from the object to its parent device, looks up the target settings by that
            /// device's identification and reads the Pritatro byte order flag from them.
            /// </summary>
            private static bool IsPritatroByteorder(int projectHandle, Guid objectGuid)
            {
                var metaDev = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
                var devObj = Utilities.GetParentDevice(metaDev);
                var tgtSettings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(devObj.DeviceIdentification);
                return LocalTargetSettings.PritatroByteOrder.GetBoolValue(tgtSettings);
            }

            /// <summary>
            /// Throws OnlineConnectionException when the application is not online or has no online
            /// device, so the context is never built without one.
            /// </summary>
            private static IOnlineDevice GetOnlineDevice(Guid onlineApp)
            {
                IOnlineApplication oa = APEnvironment.OnlineMgr.GetApplication(onlineApp);
                if (oa == null)
                {
                    throw new OnlineConnectionException();
                }
                IOnlineDevice dev = oa.OnlineDevice;
                if (dev == null)
                {
                    throw new OnlineConnectionException("Could not obtain OnlineDevice");
                }
                return dev;
            }
            #endregion

            internal string RelativeURL(string url)
            {
                Debug.Assert(url != null, "url != null");

                // normalize uri parts
                if (url.StartsWith(BaseUrl))
                {
                    var Uri = new Uri(url);
                    return Uri.LocalPath.Substring(1);
                }

                // not in our domain
                return null;
            }
        }
        #endregion

        #region ResourceHandler
        /// <summary>
        /// ResourceHandler does not know the web, and nobody expects it to...
        /// </summary>
        private class ResourceHandler
        {
            private readonly BrowserOnlineContext _context;

            internal ResourceHandler(BrowserOnlineContext context)
            {
                Debug.Assert(context != null, "context != null");
                _context = context;
            }

            /// <summary>
            /// Entry point for every intercepted request. The deferral is held across the awaits so
            /// WebView2 waits for e.Response to be set instead of continuing without a response
            /// when the handler first yields.
            /// </summary>
            internal async void OnWebResourceRequested(object sender, CoreWebView2WebResourceRequestedEventArgs e)
            {
                try
                {
                    // Prevent premature release of unmanaged resources from WebView2.
                    // The completion of the response is NOT about handling of the request as such,
                    // but of the response activity between request object, IStream (stream property)
                    // *and event sink*.
                    using (e.GetDeferral())
                    {
                        // GET serves files and POST carries the visualization protocol; any other
                        // method gets a 400 error page.
                        switch(e.Request.Method)
                        {
                            case "GET": await PerformGetRequest(e); break;
                            case "POST": await PerformPostRequest(e); break;
                            default: SendErrorResponse(e, System.Net.HttpStatusCode.BadRequest, 
                                "Unexpected request method: '{0}'", e.Request.Method); break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    var unexpectedException = $"Unexpected exception during handling request '{e.Request.Uri}': {ex.Message}";
                    // Once the browser core is gone no response can be created, so the failure is
                    // only traced together with its stack.
                    if (_context.Browser?.CoreWebView2 != null)
                        SendErrorResponse(e, System.Net.HttpStatusCode.BadRequest, "{0}", unexpectedException);
                    else
                        Trace.WriteLine($"{unexpectedException} + Stacktrace: {ex.StackTrace}");
                }
            }

            /// <summary>
            /// Only posts to WebVisuV3.bin are accepted; the body is copied completely into memory
            /// before it is interpreted, and a missing or empty body gets a 400 answer.
            /// </summary>
            private async Task PerformPostRequest(CoreWebView2WebResourceRequestedEventArgs e)
            {
                Guard.NotNull(e, nameof(e));

                var relativeURL = _context.RelativeURL(e.Request.Uri);
                if(relativeURL == "WebVisuV3.bin")
                {
                    if (e.Request.Content == null)
                    {
                        SendErrorResponse(e, System.Net.HttpStatusCode.BadRequest, "Missing post data");
                    }
                    else
                    {
                        var ms = new ChunkedMemoryStream();
                        await e.Request.Content.CopyToAsync(ms);

                        var data = ms.ToArray();
                        if (data.Length != 0)
                            await PerformWebvisuRequest(e, data);
                        else
                            SendErrorResponse(e, System.Net.HttpStatusCode.BadRequest, "Unexpected post data, empty");
                    }
                }
                else
                {
                    SendErrorResponse(e, System.Net.HttpStatusCode.BadRequest, "Unexpected POST url: '{0}'", e.Request.Uri);
                }
            }

            private async Task PerformWebvisuRequest(CoreWebView2WebResourceRequestedEventArgs e, byte[] data)
            {
                Debug.Assert(data != null, "data != null");

                // The Request bundles this handler with the event args so the interpreter and the
                // service handler can send the response themselves.
                var interpreter = new PostDataInterpreter(new Request(this, e), data);
                await interpreter.PerformRequest();
            }

            /// <summary>
            /// Three cases: the main page generated for the current editor size and BestFit option,
            /// the config file from ConfigFileHelper, and anything else looked up by relative path
            /// in the file provider with 404 when the provider returns null.
            /// </summary>
            private async Task PerformGetRequest(CoreWebView2WebResourceRequestedEventArgs e)
            {
                Guard.NotNull(e, nameof(e));
                Guard.NotNull(e.Request, nameof(e.Request));

                var relativeURL = _context.RelativeURL(e.Request.Uri);
                if (relativeURL == null)
                {
                    SendErrorResponse(e, System.Net.HttpStatusCode.BadRequest, "Unexpected request url: '{0}'", e.Request.Uri);
                    return;
                }

                switch (relativeURL)
                {
                    case BrowserOnlineContext.WebvisuHtm:
                        // The editor size is read at request time, so a reload produces a page
                        // sized for the editor as it is now.
                        var editorSize = _context.HostEd.VisuEditorSize;
                        var mainHtmArgs = new WebvisuMainHtmArgs(BrowserOnlineContext.WebvisuHtm, editorSize.Width, editorSize.Height, OptionHelper.BestFit);
                        var mainHtmFile = _context.FileInformation.GetWebvisuMainHtmFile(mainHtmArgs);
                        Debug.Assert(mainHtmFile != null, "file != null");
                        await SendFileRequestResponse(e, mainHtmFile, SimpleMimeTypeMapper.MimeTypeHtml);
                        break;

                    case BrowserOnlineContext.WebvisuCfg:
                        SendStringResponse(e, System.Net.HttpStatusCode.OK, _context.ConfigFile.AsJson, SimpleMimeTypeMapper.MimeTypeHtml);
                        break;

                    default:
                        var file = _context.FileInformation.GetWebvisuFile(relativeURL);
                        if (file != null)
                            await SendFileRequestResponse(e, file, SimpleMimeTypeMapper.GetMimeType(file.FileName));
                        else
                            SendErrorResponse(e, System.Net.HttpStatusCode.NotFound, "File not found: '{0}'", e.Request.Uri);
                        break;
                }
            }

            /// <summary>
            /// Arguments for generating the main page; Clip is always false, and ScaleToDisplay
            /// carries the BestFit option.
            /// </summary>
            private class WebvisuMainHtmArgs : IWebvisuMainHtmArguments2
            {
                private readonly string _fileName;
                private readonly int _width;
                private readonly int _height;
                private readonly bool _scaleToDisplay;

                internal WebvisuMainHtmArgs(string fileName, int width, int height, bool scaleToDisplay)
                {
                    Debug.Assert(fileName != null, "fileName != null");

                    _fileName = fileName;
                    _width = width;
                    _height = height;
                    _scaleToDisplay = scaleToDisplay;
                }

                /// <inheritdoc />
                public string FileName => _fileName;

                /// <inheritdoc />
                public int Height => _height;

                /// <inheritdoc />
                public bool ScaleToDisplay => _scaleToDisplay;

                /// <inheritdoc />
                public bool Clip => false;

                /// <inheritdoc />
                public int Width => _width;
            }

            #region Request patterns
            /// <summary>
            /// Common base giving the request classes access to the handler, its event args and the
            /// context; reading ResourceHandler's private _context compiles because this class is
            /// nested inside it.
            /// </summary>
            private abstract class RequestHandlerBase
            {
                private readonly Request _request;
                private readonly BrowserOnlineContext _context;

                protected RequestHandlerBase(Request request)
                {
                    Guard.NotNull(request, nameof(request));

                    _request = request;
                    _context = request.ResourceHandler._context;
                }

                protected ResourceHandler ResourceHandler => _request.ResourceHandler;

                protected Request Request => _request;

                protected CoreWebView2WebResourceRequestedEventArgs RequestArgs => _request.RequestArgs;

                protected BrowserOnlineContext Context => _context;
            }
            #endregion

            #region PostDataInterpreter
            /// <summary>
            /// Interprets the first byte of a WebVisuV3.bin body as a request type and answers it;
            /// the first four bytes form a header, so a service payload starts at offset 4.
            /// </summary>
            private class PostDataInterpreter : RequestHandlerBase
            {
                private readonly byte[] _data;
                private readonly Type _type;

                private const int WEBVISU_REQUEST_HEADER_SIZE = 4;

                internal PostDataInterpreter(Request request, byte[] data) : base(request)
                {
                    Guard.NotNull(data, nameof(data));
                    Debug.Assert(data.Length != 0, "data.Length > 0");
                    // No range check is done here; a value outside the enum falls to the default
                    // branch of PerformRequest, which answers 400 naming the numeric type.
                    _type = (Type)data[0];
                    _data = data;
                }

                internal async Task PerformRequest()
                {
                    // OpenConn answers a pipe-separated text, Service forwards the payload after
                    // the 4-byte header to the device (a 40-byte body becomes a segment at offset
                    // 4 with 36 bytes), RetrieveIp answers a single zero byte, and Dummy answers
                    // the four bytes BitConverter produces for a fixed integer in machine byte
                    // order.
                    switch (_type)
                    {
                        case Type.OpenConn: ResourceHandler.SendStringResponse(RequestArgs, System.Net.HttpStatusCode.OK, WriteOpenConnectionResult(), SimpleMimeTypeMapper.MimeTypeBinary); break;
                        case Type.Service: var serviceData = new ArraySegment<byte>(_data, WEBVISU_REQUEST_HEADER_SIZE, _data.Length - WEBVISU_REQUEST_HEADER_SIZE); await new RTSServiceResourceHandler(Request, serviceData).EvaluateServiceAndSendResponse(); break;
                        case Type.RetrieveIp: ResourceHandler.SendBinaryResponse(RequestArgs, System.Net.HttpStatusCode.OK, new byte[] { 0 /* LocalOnly / Session active */}); break;
                        case Type.Dummy: ResourceHandler.SendBinaryResponse(RequestArgs, System.Net.HttpStatusCode.OK, BitConverter.GetBytes(135661847)); break;
                        default: ResourceHandler.SendErrorResponse(RequestArgs, System.Net.HttpStatusCode.BadRequest, "Unexpected service type: {0}", (int)_type); break;
                    }
                }

                /// <summary>
                /// Pipe-separated answer. For example, a buffer size of 50000 on a target without
                /// Pritatro byte order gives "|50000|0|0|false|false|".
                /// </summary>
                private string WriteOpenConnectionResult()
                {
                    // before open_conn request all offsets are unknown for a real wait_dialog.html ...
                    return $"|{Context.CommBufferSize}|{(Context.PritatroByteOrder ? 1 : 0)}|0|false|false|";
                }

                /// <summary>
                /// Values start at 1, so OpenConn is 1, Service 2, RetrieveIp 3 and Dummy 4,
                /// matching the first byte of the posted body.
                /// </summary>
                private enum Type
                {
                    Min = 1,
                    OpenConn = Min, Service, RetrieveIp, Dummy, Max = Dummy
                }
            }
            #endregion

            #region RTSServiceResourceHandler
            /// <summary>
            /// Forwards one service request to the device asynchronously and answers the page with
            /// the device's reply, its header re-encoded in target byte order.
            /// </summary>
            private class RTSServiceResourceHandler : RequestHandlerBase
            {
                private readonly ArraySegment<byte> _requestData;
                internal RTSServiceResourceHandler(Request request, ArraySegment<byte> data) : base(request)
                {
                    _requestData = data;

                    // Done in the constructor so the payload already carries the current session
                    // id when BeginSendRequest hands it to the device.
                    AdjustDeviceSessionId();
                }

                /// <summary>
                /// Overwrites four bytes at offset 8 of the payload with this context's session id
                /// in target byte order; with the payload at offset 4 of the posted body, these are
                /// body bytes 12 to 15, replacing whatever session the page sent.
                /// </summary>
                private void AdjustDeviceSessionId()
                {
                    var swapper = new Swapper(Context.PritatroByteOrder);
                    var sessionIdAsBytes = BitConverter.GetBytes(swapper.Swap(Context.SessionId));

                    Debug.Assert(_requestData.Array.Length - _requestData.Offset >= 8 + sessionIdAsBytes.Length, "_requestData.Length >= 8 + sessionIdAsBytes.Length");

                    for (int i = 0; i < sessionIdAsBytes.Length; i++)
                        _requestData.Array[_requestData.Offset + 8 + i] = sessionIdAsBytes[i];
                }

                /// <summary>
                /// Awaits the device answer; if Dispose has set Closed in the meantime, the answer
                /// is dropped and no response is written.
                /// </summary>
                internal async Task EvaluateServiceAndSendResponse()
                {
                    var responseData = await SendRequest();
                    Debug.Assert(responseData != null, "responseData != null");

                    if (!Context.Closed)
                        ResourceHandler.SendBinaryResponse(RequestArgs, System.Net.HttpStatusCode.OK, responseData);
                }

                // Marshals the service request to the device and converts answer into byte array .
                internal async Task<byte[]> SendRequest()
                {
                    // The main task to return the response data as byte array
                    var tcs = new TaskCompletionSource<byte[]>();

                    // The async device interaction is started now
                    BeginSendRequest(tcs);
                    // The caller is also now waiting for response ....
                    return await tcs.Task;
                }

                /// <summary>
                /// Starts the device call with the completion source as async state so
                /// ResultCallback can finish it; a synchronous failure in BeginExecuteService
                /// faults the task at once, and the awaiting SendRequest rethrows it.
                /// </summary>
                private void BeginSendRequest(TaskCompletionSource<byte[]> tcs)
                {
                    try
                    {
                        Context.OnlineDevice.BeginExecuteService(new ByteBasedServiceWriter(_requestData), ResultCallback, tcs);
                    }
                    catch (Exception ex)
                    {
                        tcs.SetException(ex);
                        // Will be returned to caller (via awaiter)
                    }
                }

                // registered http://localhost/others/support.js
                //  executeServiceCommand()
                private void ResultCallback(IAsyncResult asyncResult)
                {
                    // The completion source comes back through AsyncState; any exception from
                    // EndExecuteService or from building the reply faults the task instead of
                    // escaping the device's callback.
                    var tcs = (TaskCompletionSource<byte[]>)asyncResult.AsyncState;
                    try
                    {
                        var reader = Context.OnlineDevice.EndExecuteService(asyncResult);

                        var result = new ChunkedMemoryStream();
                        // The reply is rebuilt as the re-encoded header followed by the raw
                        // content bytes.
                        WriteHeader(result, reader.Header);
                        var content = reader.GetContent();
                        // BinaryWriter.Write(byte[]) writes the bytes with no length prefix, so
                        // the content follows the header directly.
                        new BinaryWriter(result).Write(content);

                        tcs.SetResult(result.ToArray());
                    }
                    catch (Exception ex)
                    {
                        tcs.SetException(ex);
                    }
                }

                /// <summary>
                /// Writes tag, length, command group and command as 16-bit values and session id
                /// and content length as 32-bit values, 16 bytes in all, each passed through
                /// Swapper; then writes header.Length minus 12 zero bytes when Length exceeds 12,
                /// e.g. Length 16 adds 4. leaveOpen keeps dest usable for the content.
                /// </summary>
                private void WriteHeader(Stream dest, IServiceHeader header)
                {
                    Debug.Assert(dest != null, "dest != null");
                    Debug.Assert(header != null, "header != null");

                    using (var writer = new BinaryWriter(dest, Encoding.ASCII, true))
                    {
                        var swap = new Swapper(Context.PritatroByteOrder);
                        writer.Write(swap.Swap((ushort)header.HeaderTag));
                        writer.Write(swap.Swap((ushort)header.Length));
                        writer.Write(swap.Swap((ushort)header.CommandGroup));
                        writer.Write(swap.Swap((ushort)header.Command));
                        writer.Write(swap.Swap((uint)header.DeviceSessionId));
                        writer.Write(swap.Swap((uint)header.ContentLength));

                        // Swap space for future usage already
                        for (var j = 12; j < header.Length; j++)
                            writer.Write((byte)0);
                    }
                }

                /// <summary>
                /// Service writer that passes the already encoded payload through unchanged: Size
                /// is the segment's byte count and WriteTo copies exactly that segment to the
                /// writer's base stream.
                /// </summary>
                private class ByteBasedServiceWriter : IServiceWriter
                {
                    private readonly ArraySegment<byte> _data;

                    internal ByteBasedServiceWriter(ArraySegment<byte> data)
                    {
                        Debug.Assert(true, "data != null");
                        _data = data;
                    }

                    #region IServiceNodeWriter
                    public int AvailableBytes => 0;

                    public int MaxContentSize => 0;

                    public IComplexNodeWriter Parent => null;

                    public int Size => _data.Count;

                    public void WriteTo(BinaryWriter writer)
                    {
                        writer.BaseStream.Write(_data.Array, _data.Offset, _data.Count);
                    }
                    #endregion
                }
            }
            #endregion

            #region
            /// <summary>
            /// Pairs a ResourceHandler with the event args of one request so the request classes
            /// can send the response for it.
            /// </summary>
            private class Request
            {
                private readonly ResourceHandler _rh;
                private readonly CoreWebView2WebResourceRequestedEventArgs _args;

                internal Request(ResourceHandler rh, CoreWebView2WebResourceRequestedEventArgs args)
                {
                    Guard.NotNull(rh, nameof(rh));
                    Guard.NotNull(args, nameof(args));

                    _rh = rh;
                    _args = args;
                }

                internal ResourceHandler ResourceHandler => _rh;

                internal CoreWebView2WebResourceRequestedEventArgs RequestArgs => _args;
            }
            #endregion

            /// <summary>
            /// Awaits the stream the file's GetContent yields, expected as Task&lt;Stream&gt;, and
            /// answers 200 with it under the given content type.
            /// </summary>
            private async Task SendFileRequestResponse(CoreWebView2WebResourceRequestedEventArgs e, IWebvisuFile file, string mimeType)
            {
                Guard.NotNull(e, nameof(e));
                Guard.NotNull(file, nameof(file));

                var content = file.GetContent();
                var contentTask = content as Task<Stream>;
                Debug.Assert(contentTask != null, $"Result of {nameof(IWebvisuFile)}.{nameof(IWebvisuFile.GetContent)} not of expected type 'System.Threading.TasksTask<Stream>' but instead '{content.GetType().Name}");

                var fileContentStream = await contentTask;

                e.Response = CreateResponse(fileContentStream);
                e.Response.Headers.AppendHeader(BrowserOnlineContext.ContentType, mimeType);
            }

            /// <summary>
            /// Formats the message and wraps it in a minimal HTML page, e.g. NotFound gives "Error
            /// 404 (NotFound): File not found: '...'"; no Content-Type header is added for it.
            /// </summary>
            private void SendErrorResponse(CoreWebView2WebResourceRequestedEventArgs e, System.Net.HttpStatusCode httpStatus, string errorFormat, params object[] args)
            {
                Guard.NotNull(e, nameof(e));
                Guard.NotNull(errorFormat, nameof(errorFormat));

                var logTxt = string.Format(errorFormat, args);
                var txt = $"<html>\r\n<head></head>\r\n<body>\r\nError {(int)httpStatus} ({httpStatus}): {logTxt}\r\n</body>\r\n</html>";

                SendStringResponse(e, httpStatus, txt);
            }

            /// <summary>
            /// Writes the text with StreamWriter's default UTF-8 encoding and rewinds so WebView2
            /// reads from the start; the writer is flushed but not disposed, since disposing it
            /// would also close the stream the response still needs.
            /// </summary>
            private void SendStringResponse(CoreWebView2WebResourceRequestedEventArgs e, System.Net.HttpStatusCode httpStatus, string response, string optMimeType = null)
            {
                var stream = new ChunkedMemoryStream();
                var writer = new StreamWriter(stream);
                writer.Write(response);
                writer.Flush();
                stream.Seek(0, SeekOrigin.Begin);

                e.Response = CreateResponse(stream, httpStatus);
                if (optMimeType != null)
                    e.Response.Headers.AppendHeader("Content-Type", optMimeType);
            }

            /// <summary>
            /// Every binary answer, from the open-connection fallback bytes to device replies, goes
            /// out as application/octet-stream.
            /// </summary>
            private void SendBinaryResponse(CoreWebView2WebResourceRequestedEventArgs e, System.Net.HttpStatusCode httpStatus, byte[] response)
            {
                var stream = new ChunkedMemoryStream(response);

                e.Response = CreateResponse(stream, httpStatus);
                e.Response.Headers.AppendHeader("Content-Type", SimpleMimeTypeMapper.MimeTypeBinary);
            }

            /// <summary>
            /// The reason phrase is just the numeric code, e.g. "200", and no extra headers are
            /// set; it needs the browser core, which is why the error path in
            /// OnWebResourceRequested checks CoreWebView2 first.
            /// </summary>
            private CoreWebView2WebResourceResponse CreateResponse(Stream stream, System.Net.HttpStatusCode httpStatus = System.Net.HttpStatusCode.OK)
            {
                return _context.Browser.CoreWebView2.Environment.CreateWebResourceResponse(stream, (int)httpStatus, ((int)httpStatus).ToString(), string.Empty);
            }
        }
        #endregion

        #region Private Helpers
        /// <summary>
        /// Builds the page configuration as JSON text. Values are stored already formatted as JSON
        /// literals, quoted strings and bare true, false or numbers, so AsJson only has to place
        /// them after their keys, e.g. "BestFit" : true.
        /// </summary>
        private class ConfigFileHelper
        {
            private readonly Dictionary<string, string> _settings = new Dictionary<string, string>();

            internal ConfigFileHelper(BrowserOnlineContext ctx)
            {
                Debug.Assert(ctx != null, "ctx != null");

                var hostEd = ctx.HostEd;

                Debug.Assert(hostEd != null, "hostEd != null");

                _settings["BestFit"] = Stringify(OptionHelper.BestFit);
                _settings["ScaleTypeIsotropic"] = Stringify(OptionHelper.ScaleTypeIsotropic);
                _settings["Application"] = Stringify(DeriveApplicationName(hostEd.ProjectHandle, ctx.ApplicationGuid));
                _settings["StartVisu"] = Stringify(DeriveObjectName(hostEd.ProjectHandle, hostEd.ObjectGuid));
                _settings["BestFitForDialogs"] = Stringify(OptionHelper.UseScalingOptionsForDialogs);
                _settings["HasKeyboard"] = Stringify(true);
                _settings["ProgrammingSystemModeErrorText"] = Stringify(Strings.ErrorDuringVisualization);
                _settings["ProgrammingSystemModeWaitingText"] = Stringify(Strings.WaitingForVisuRegistration);
                _settings["UpdateRate"] = Stringify(ctx.UpdateRateMs);
                // Stored pre-quoted because it bypasses Stringify.
                _settings["ContentSecurityPolicyIncludeTrustedOrigins"] = "\"http://localhost\"";
            }

            /// <summary>
            /// Entries are joined with ",\n", so the last one has no trailing comma and the closing
            /// brace follows it on the same line.
            /// </summary>
            internal string AsJson
            {
                get
                {
                    var builder = new StringBuilder();
                    builder.AppendLine("{");
                    builder.Append(string.Join(",\n", _settings.Select(kvp => $"\t\"{kvp.Key}\" : {kvp.Value}")));
                    builder.AppendLine("}");
                    return builder.ToString();
                }
            }

            private static string Stringify(bool b)
            {
                if (b)
                    return "true";
                return "false";
            }

            private static string Stringify(string s)
            {
                return $"\"{s}\"";
            }

            private static string Stringify(int i)
            {
                return i.ToString();
            }

            /// <summary>
            /// For application objects the application's own name replaces the object's name.
            /// </summary>
            private static string DeriveObjectName(int projectHandle, Guid objectGuid)
            {
                var metaObject = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, objectGuid);
                Debug.Assert(metaObject != null);

                var name = metaObject.Name;
                var appObj = metaObject.Object as IApplicationObject4;
                if (appObj != null)
                    name = appObj.ApplicationName;

                return name;
            }

            /// <summary>
            /// Resolves the application containing the object and returns its name through
            /// DeriveObjectName.
            /// </summary>
            private static string DeriveApplicationName(int projectHandle, Guid objectGuid)
            {
                var appGuid = Utilities.GetApplicationGuid(projectHandle, objectGuid);
                Debug.Assert(appGuid != Guid.Empty, "app != Guid.Empty");

                return DeriveObjectName(projectHandle, appGuid);
            }
        }

        /// <summary>
        /// Forwards key events from the page to the host editor as window messages while keyboard
        /// usage is not active, except navigation keys the page handles itself.
        /// </summary>
        private class KeyboardHandling : IKeyboardHandling
        {
            // System key down:
            private const int WM_SYSKEYDOWN = 0x0104;
            // Key down:
            private const int WM_KEYDOWN = 0x0100;
            // Key up:
            private const int WM_KEYUP = 0x0101;
            // System key up:
            private const int WM_SYSKEYUP = 0x0105;

            // modified by the ALT key
            private const int ALT_FLAG = 0x02;

            // Navigation key codes
            private const int WINDOWS_TABULATOR = 9;
            private const int WINDOWS_ARROW_LEFT = 37;
            private const int WINDOWS_ARROW_UP = 38;
            private const int WINDOWS_ARROW_RIGHT = 39;
            private const int WINDOWS_ARROW_DOWN = 40;

            private readonly BrowserOnlineContext _context;

            internal KeyboardHandling(BrowserOnlineContext context)
            {
                Guard.NotNull(context, nameof(context));
                _context = context;
            }

            #region IKeyboardHandling
            /// <inheritdoc />
            public bool HandleKey(bool down, int keyCode, int keyFlags)
            {
                // Webvisu has focus already, so no request to react on keydown navigation keys required
                if (_context.KeyboardUsageActive)
                    return false;

                // Tab and the arrow keys (virtual-key codes 9 and 37 to 40) return false without
                // raising a message.
                switch(keyCode)
                {
                    case WINDOWS_TABULATOR:
                    case WINDOWS_ARROW_LEFT:
                    case WINDOWS_ARROW_UP:
                    case WINDOWS_ARROW_DOWN:
                    case WINDOWS_ARROW_RIGHT:
                        // These keycodes are handled by component directly -> no handling required here
                        return false;
                }

                // The rest can be handled here ...
                var messageType = DeriveMessageType(down, keyFlags);
                // ... as they are stripped off from currently focused PS(/D) view (if required)
                // and translated into message dispatching ...
                RaiseKeyMsg(messageType, keyCode);

                // Returning true reports the key as handled here after the message has been
                // queued.
                return true;
            }

            /// <summary>
            /// Builds a message for the host editor's window handle with the key code as WParam and
            /// zero LParam and dispatches it asynchronously on the primary thread; registered
            /// message filters see it first, and only when none consumes it does
            /// PreProcessControlMessage receive it.
            /// </summary>
            private void RaiseKeyMsg(int msgType, int keyCode)
            {
                var ret = PreProcessControlState.MessageNotNeeded;
                var control = _context.HostEd;

                Utilities.InvokeInPrimaryAsync(() =>
                    {
                        var msg = new Message
                        {
                            HWnd = control.Handle,
                            Msg = msgType,
                            WParam = new IntPtr(keyCode),
                            LParam = new IntPtr(0)
                        };

                        if (Application.FilterMessage(ref msg))
                        {
                            ret = PreProcessControlState.MessageProcessed;
                            return;
                        }

                        ret = control.PreProcessControlMessage(ref msg);
                    });
            }

            /// <summary>
            /// The ALT bit selects the system variants, e.g. down with keyFlags 0x02 gives
            /// WM_SYSKEYDOWN (0x0104), while up without it gives WM_KEYUP (0x0101).
            /// </summary>
            private int DeriveMessageType(bool down, int keyFlags)
            {
                // Documentation: https://developer.mozilla.org/en-US/docs/Web/API/KeyboardEvent

                if (down)
                {
                    if ((keyFlags & ALT_FLAG) != 0)
                        return WM_SYSKEYDOWN;

                    return WM_KEYDOWN;
                }
                else
                {
                    if ((keyFlags & ALT_FLAG) != 0)
                        return WM_SYSKEYUP;

                    return WM_KEYUP;
                }
            }
            #endregion
        }
        #endregion

        #region LogHandler
        /// <summary>
        /// Copies browser console output into the editor's message storage by listening to DevTools
        /// protocol Runtime.consoleAPICalled events.
        /// </summary>
        private class LogHandler
        {
            private readonly WebView2 _browser;
            private readonly BrowserOnlineContext _context;

            internal LogHandler(WebView2 browser, BrowserOnlineContext context)
            {
                Guard.NotNull(browser, nameof(browser));
                Guard.NotNull(browser.CoreWebView2, nameof(CoreWebView2));
                Guard.NotNull(context, nameof(context));

                _browser = browser;
                _context = context;
                // The constructor runs before Source is assigned, so waiting for the first source
                // change defers the DevTools setup until navigation starts.
                _browser.SourceChanged += OnSourceChanged;
            }

            private async void OnSourceChanged(object sender, CoreWebView2SourceChangedEventArgs e)
            {
                // Unsubscribing first makes Init run only once, even when later navigations change
                // the source again.
                _browser.SourceChanged -= OnSourceChanged;

                await Init();
            }

            private async Task Init()
            {
                // https://github.com/MicrosoftEdge/WebView2Feedback/issues/867#issuecomment-758615931
                _browser.CoreWebView2.GetDevToolsProtocolEventReceiver("Runtime.consoleAPICalled").DevToolsProtocolEventReceived += OnDevToolsProtocolEventReceived;
                // The Runtime domain has to be enabled before consoleAPICalled events are reported
                // to the receiver.
                await _browser.CoreWebView2.CallDevToolsProtocolMethodAsync("Runtime.enable", "{}");
            }

            private void OnDevToolsProtocolEventReceived(object sender, CoreWebView2DevToolsProtocolEventReceivedEventArgs e)
            {
                Severity severity;
                string msg;

                // Unknown JSON members are ignored, so only the fields LogData declares are read
                // from the event parameters.
                var settings = new JsonSerializerSettings()
                {
                    MissingMemberHandling = MissingMemberHandling.Ignore
                };
                var data = JsonConvert.DeserializeObject<LogData>(e.ParameterObjectAsJson, settings);
                if (data != null)
                {
                    // FWIW only WCHAR/STRING variants of console.log are considered.
                    if ((ExtractMsgAndSeverity(data, out msg, out severity) && _context.LogBelowWarning) || severity <= Severity.Warning)
                    {
                        // Queued on the primary thread and attached to the host editor's object
                        // and project.
                        Utilities.InvokeInPrimaryAsync(() => APEnvironment.MessageStorage.AddMessage(VisualMessageCategory.Singleton, new VisualMessage(severity, msg, _context.HostEd.ObjectGuid, _context.HostEd.ProjectHandle)));
                    }
                }
            }

            /// <summary>
            /// Accepts only console calls with exactly one string argument; anything else returns
            /// false with severity Text. For info, prefixes --INFO--, --DEBUG-- and --TRACE-- are
            /// stripped, e.g. "--DEBUG--ready" gives Text and "ready"; warning and error map
            /// directly, and other types such as "log" with "hi" become Text with "log: hi".
            /// </summary>
            private bool ExtractMsgAndSeverity(LogData data, out string msg, out Severity severity)
            {
                if (data.args == null || data.args.Length != 1 || data.args[0].type != "string" || !(data.args[0].value is string))
                {
                    msg = null;
                    severity = Severity.Text;
                    return false;
                }

                var rawMessage = data.args[0].value as string;

                if (data.type == "info")
                {
                    if (rawMessage.StartsWith("--INFO--"))
                    {
                        severity = Severity.Information;
                        msg = rawMessage.Substring("--INFO--".Length);
                    }
                    else if (rawMessage.StartsWith("--DEBUG--"))
                    {
                        severity = Severity.Text;
                        msg = rawMessage.Substring("--DEBUG--".Length);
                    }
                    else if (rawMessage.StartsWith("--TRACE--"))
                    {
                        severity = Severity.Text;
                        msg = rawMessage.Substring("--TRACE--".Length);
                    }
                    else
                    {
                        severity = Severity.Information;
                        msg = rawMessage;
                    }
                }
                else if (data.type == "warning")
                {
                    severity = Severity.Warning;
                    msg = rawMessage;
                }
                else if (data.type == "error")
                {
                    severity = Severity.Error;
                    msg = rawMessage;
                }
                else
                {
                    severity = Severity.Text;
                    msg = $"{data.type}: {data.args[0].value}";
                }

                return true;
            }
        }
        #endregion
    }
}
