namespace PELTELOR.ElreVia.VisualEditor.BrowserOnlineMode
{
	using System;
	using System.IO;
	using System.Linq;
	using System.Drawing;
	using System.Text;
	using System.Net;
	using System.Globalization;
	using System.Diagnostics;
	using System.Collections.Generic;
	using System.Threading.Tasks;
	using System.Windows.Forms;
	using PELTELOR.ELREVIA.WebBrowserIntegration;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Core.Online;
	using PELTELOR.ElreVia.Core.TargetSettings;
	using PELTELOR.ElreVia.Core.Options;
	using PELTELOR.ElreVia.Core.Messages;
	using PELTELOR.ElreVia.ApplicationObject;
	using PELTELOR.ElreVia.DeviceObject;
	using PELTELOR.ElreVia.VisualObject;
	using APEnvironment = PELTELOR.ElreVia.VisualEditor.APEnvironment;
	using Utilities = PELTELOR.ElreVia.VisualEditor.Utilities;
	using PELTELOR.ElreVia.VisualEditor;
	using PELTELOR.ElreVia.Utilities;
	using IWBIWebBrowser = PELTELOR.ELREVIA.WebBrowserIntegration.IWBIWebBrowser;
	using Strings = PELTELOR.ElreVia.VisualEditor.Strings;
	using Common = PELTELOR.ElreVia.VisualEditor.Common;
	using LocalTargetSettings = PELTELOR.ElreVia.VisualEditor.LocalTargetSettings;
	using Message = System.Windows.Forms.Message;
	
	internal class BrowserOnlineModeCEF : IBrowserOnlineMode, IDisposable
	{
		private IWBIChromiumWebBrowser _browser;
		private BrowserOnlineContext _context;
		private BoundObjectProgrammingSystemAccess _accessFromJS;

		private const string JSInteropZoomFactor = "WindowZoomFactor";
		private float _zoomFactor = 1.0f;
		
		/// <summary>
		/// Constructor </summary>
		/// <param name="host">
		/// This is the compareditor, where the webbrowser editor sits in</param>
		/// <param name="onlineApplicationGuid">
		/// Guid of online application to connect to</param>
		internal BrowserOnlineModeCEF(CompoundVisualEditor host, Guid onlineApplicationGuid)
		{
			Debug.Assert(host != null, "host != null");
			APEnvironment.WebvisuFileProvider.AssureInformationAvailable(onlineApplicationGuid);

			// create and check browser
			_browser = CreateAndCheckBrowser();

			// create context object for nested handler objects
            _context = new BrowserOnlineContext(host, onlineApplicationGuid, _browser);

			// use self implemented handlers for intercepting http-requests and display
			_browser.ResourceHandlerFactory = new ResourceHandlerFactory(_context);
			_browser.DisplayHandler = new DisplayHandler(_context);
			_browser.KeyboardHandler = new KeyboardHandler(_context);
			_browser.MenuHandler = new ContextMenuHandler();
			// The handlers and the binding resolver are attached before Load, so the very first
			// request and binding are already handled by them.
			_browser.JavascriptObjectRepository.ResolveObject += OnResolveJSObject;
			_browser.LoadingStateChanged += OnLoadingStateChanged;

			// launch webvisu; apart from other parameter also mimic new mode - actually not necessary, but decided to rather be consistent
			_browser.Load(_context.WebvisuUrl);

			// observe changes of keyboard sensitivity
			APEnvironment.OptionStorage.OptionCreated += OptionsRefresh;
			APEnvironment.OptionStorage.OptionDeleted += OptionsRefresh;
			APEnvironment.OptionStorage.OptionChanged += OptionsRefresh;
		}

		/// <summary>
		/// Handler signaling that the webbrowser control has finished loading.
		/// Since this seems to reflect more or less the main window, but not the js content, simply update the zoom factor.</summary>
		/// <param name="sender">(ignored)</param>
		/// <param name="e">(ignored)</param>
		private void OnLoadingStateChanged(object sender, WBILoadingStateChangedEventArgs e)
		{
			UpdateZoomForBrowser();
		}

		/// <summary>
		/// Gets control; never null</summary>
		public System.Windows.Forms.Control Control
		{
			get
			{
				return _browser?.Control;
			}
		}

		/// <summary>
		/// Gets/sets overall zoomfactor.
		/// Setting it immediately updates the system.</summary>
		public float ZoomFactor
		{
			get
			{
				return _zoomFactor;
			}
			set
			{
				_zoomFactor = value;
				UpdateZoomForBrowser();
			}
		}

		/// <summary>
		/// Update zoomfactor in both js context as well as browser itself</summary>
		private void UpdateZoomForBrowser()
		{
			try
			{
				// A fixed en-US culture makes sure the decimal separator in the script is a dot.
				// Example: 1.25f gives "1.25" and never "1,25".
				string zoomAsString = _zoomFactor.ToString(new CultureInfo("en-US"));
				string csZoom = string.Format("if (document && document.body) document.body.style.zoom = {0}", zoomAsString);
				// The zoom is set in two places: on the page body through CSS, and as a window
				// variable that the page scripts can read.
				_browser.ExecuteScriptAsync(csZoom);

				string csInterop = string.Format("window.{0} = {1};", JSInteropZoomFactor, zoomAsString);
				_browser.ExecuteScriptAsync(csInterop);
			}
			catch (Exception)
			{
				/* ignore, since this is merely an additional setting.
				 * Known conditions here are:
				 * 1. deadlock/errorflag in CEF layer, which was resolved a long ticket ago
				 * 2. Situations where document has yet not been loaded, in which case scroll bars would possibly be visible.
				 * No solution yet. */
			}
		}
		
		/// <summary>
		/// Handle notification that the host window has become visible / invisible.
		/// If has become invisible, simply set continuous update rate to 10 seconds to minimize network load.</summary>
		/// <param name="bVisible">true if becomes visible; false if becomes invisible</param>
		public void OnVisibilityChanged(bool bVisible)
		{
			// While the editor is hidden, the page polls only every 10 seconds. When it becomes
			// visible again, the rate derived for the application is restored.
			int updRate = bVisible ? _context.UpdateRateMs : 10*1000;
			try
			{
				// The guard makes the call do nothing if the page has not yet created WebvisuInst.
				string jsExpr = string.Format("if (window && window.WebvisuInst) window.WebvisuInst.changeUpdateRate({0});", updRate);
				_browser.ExecuteScriptAsync(jsExpr); 
			}
			catch (Exception ex)
			{
				Debug.Write("Exception during handling OnVisibilityChanged:\n" + ex.ToString());
			}
		}
				
		/// <summary>
		/// Determines whether the given control is the browser control.</summary>
		/// <param name="control">
		/// Argument control found in EventArgs.OnControlAdded/-Removed of hosting environment</param>
		/// <returns>
		/// true if control is of expected type; false otherwise
		/// </returns>
		public bool IsBrowserControl(Control control)
		{
			Guard.NotNull(control, "control");

			// The type is compared by its full name, so this assembly does not need a reference to
			// the CefSharp types.
			return control.GetType().FullName == "CefSharp.WinForms.ChromiumWebBrowser";
		}

		/// <summary>
		/// Handler method for several objects bound to javascript context
		/// Since CEF expects this method to return a bound object instance immediately,
		/// the binding looks different here as compared to the former webkit variant.
		/// Here, the to-be-bound objects are created and registered as a side effect of this method
		/// and the binding name is communicated via e.ObjectName which must then be returned by CEF.
		/// </summary>
		/// <param name="sender">
		/// Sender of binding requests; ignored since reference to webbrowser is available via e.WebView</param>
		/// <param name="e">
		/// Argument object providing further parameters, notably e.WebView.Name, which contains the name of the requested interface object instance,</param>
		private void OnResolveJSObject(object sender, WBIJavascriptBindingEventArgs e)
		{
			// CEF asks for each object name that the page uses. Only ProgrammingSystemAccess is
			// served. Each request creates a new instance, and the new instance replaces the one
			// kept in _accessFromJS.
			if (e.ObjectName == "ProgrammingSystemAccess")
			{
				_accessFromJS = new BoundObjectProgrammingSystemAccess(_context);
				e.ObjectRepository.Register("ProgrammingSystemAccess", _accessFromJS, true, null);
			}
		}

		/// <summary>
		/// React to changes of options in option storage.
		/// If changed key denotes keyboard usage guint, update internal map of usage flags.</summary>
		/// <param name="sender">not used here</param>
		/// <param name="e">Contains events affected key</param>
		private void OptionsRefresh(object sender, OptionEventArgs e)
		{
			// Only this option key affects the keyboard flag. Creating, deleting or changing it
			// all re-read the current value.
			if (e.OptionKey.Name == "{246001F4-279D-43AC-B241-948EB31120E1}")
			{ // this is the one. This also handles group creation and deletion.
				_context.KeyboardUsageActive = OptionHelper.KeyboardUsageActive;
			}
		}

		/// <summary>
		/// Create the Cef-Browser and do some basic checks
		/// </summary>
		/// <returns>
		/// Newly created and checked chromium browser.</returns>
		private static IWBIChromiumWebBrowser CreateAndCheckBrowser()
		{
			try
			{
				IWBIChromiumWebBrowser browser = APEnvironment.WebBrowserIntegration.LaunchBrowserForWindowsForms(string.Empty, null);
				Debug.Assert(browser != null, "browser != null");
				
				IWBIChromiumWebBrowser chromiumBrowser = browser as IWBIChromiumWebBrowser;
				Debug.Assert(browser != null, "chromiumBrowser != null");
				return chromiumBrowser;
			}
			catch (Exception ex)
			{
				// plugin was not built for CEF
				throw new OverlayOnlineModeNotSupportedException(ex);
			}
		}

        #region IDisposable Support
        private bool disposedValue = false; // To detect redundant calls

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
					APEnvironment.OptionStorage.OptionCreated -= OptionsRefresh;
					APEnvironment.OptionStorage.OptionDeleted -= OptionsRefresh;
					APEnvironment.OptionStorage.OptionChanged -= OptionsRefresh;

					// Closed is set before the browser is closed, so an error reported by the page
					// during shutdown does not add a message or switch the editor offline.
					_context.Closed = true;
					_browser.GetBrowser().CloseBrowser(false);

                    // The client is removed from the device only while the device is still
                    // connected and the page has reported a valid external id. UInt32.MaxValue
                    // means no id has been received.
                    if (_context.OnlineDevice.IsConnected && _accessFromJS != null && _accessFromJS.ExternId != UInt32.MaxValue)
                    {
                        // Unregister client only when it was registered before
                        VisuServiceHandler vh = new VisuServiceHandler(_context.OnlineDevice);
                        vh.RemoveClient(_accessFromJS.ExternId);
                    }
                }

                disposedValue = true;
            }
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
        }
        #endregion
		
		#region CEF3 specific code
		
		/// <summary>
		/// This context object is created on ctor as helper for subordinate subhandler classes
		/// for intercepting HTTP requests to Webvisu (shortcircuited http) and handling error cases. </summary>
		private class BrowserOnlineContext
		{
			private CompoundVisualEditor _hostEd;
			private IOnlineDevice9 _onlineDev;
			private IWBIWebBrowser _browser;
			private int _commBufferSize;
			private bool _pritatroByteOrder;
			private int _sessionId;
			private ConfigFileHelper _config;
			private Guid _appGuid;
			private IWebvisuFileApplicationInformation _fileAppInfo;
			private int _updateRateMs;
			private bool _logBelowWarning;
			
			private bool _keyboardUsageActive;

			private bool _closed;
			
			internal const string BaseUrl = "http://localhost/";
			
			internal const string WebvisuHtm = "fakewebvisu.htm";
			internal const string WebvisuCfg = "fakewebvisu.cfg.json";
			internal const string BinaryMimeType = "application/octet-stream";
			
			internal BrowserOnlineContext(CompoundVisualEditor hostEd, Guid onlineApp, IWBIWebBrowser browser)
			{
				Debug.Assert(hostEd != null, "hostEd != null");
				Debug.Assert(browser != null, "browser != null");
				_hostEd = hostEd;
				_appGuid = onlineApp;
				_browser = browser;

				// retrieve online device from online manager to check connection state
				IOnlineDevice dev = GetOnlineDevice(onlineApp);
				Debug.Assert(dev.IsConnected, "dev.IsConnected");
				Debug.Assert(dev is IOnlineDevice9, "dev is IOnlineDevice9");
				_onlineDev = dev as IOnlineDevice9;
				
				// cache settings independend from actual payload.                         
				// Few elements are obtained from projectmanager instance, others from online device
				_commBufferSize = _onlineDev.CommunicationBufferSize;
				// The session id is read once here. Each service request writes it into its own
				// data again, in RTSServiceResourceHandler.
				_sessionId = dev.SessionId;
				
				_pritatroByteOrder = IsPritatroByteorder(APEnvironment.Engine.Projects.PrimaryProject.Handle, onlineApp);

				VisualEditor visuEd = hostEd.VisualEditor as VisualEditor;
				Debug.Assert(visuEd != null, "ed != null");
				_updateRateMs = visuEd.DeriveUpdateRate(_appGuid);
				
				_logBelowWarning = Utilities.IsCompilerDefineSet("VISU_OVERLAY_EDITOR_LOGALLCATEGORIES", APEnvironment.Engine.Projects.PrimaryProject.Handle, _appGuid);

				_config = new ConfigFileHelper(this);
				_fileAppInfo = APEnvironment.WebvisuFileProvider.GetInformation(onlineApp);

				_keyboardUsageActive = OptionHelper.KeyboardUsageActive;
				_closed = false;
			}
			
			internal string WebvisuUrl
			{
				get
				{
					// Mimic new editor online mode! -> derive from webvisu.htm, replace "index.html" by "webvisu.htm" and
					// per "ProgrammingSystemMode=true&" (per ParseQueryString of PELTELOR.Runtime.TargetVisu.WebVisu3.ts)
					// ProgrammingSystemModeCefSharp=true is used for CEF.					
                
					// Previousl we used to launch "http://localhost/" + uri.ToString(), which would deliver URL towards ApplicationPlugin/index.html.
					// That apparently forces some other ressource like Webvisu.js to be loaded first, which In turn leads to a gray window for rather long time (depending
					// on http timeout settings of the http handling implementation behind the plugi.
					// So we bypass this by going directly to "...visu.htm", which is delivered by the plugi without that overhead.
					string debugPart = _logBelowWarning
						? "&CFG_LogLevel=TRACE"
						: "";
					// The URL is always the same apart from the optional TRACE log level. It does
					// not use the WebvisuHtm constant, so both must be kept in step.
					return "http://localhost/fakewebvisu.htm?ProgrammingSystemMode=true&ProgrammingSystemModeCefSharp=true" + debugPart;
                }
			}
			
			internal int CommBufferSize
			{
				get
				{
					return _commBufferSize;
				}
			}
			
			internal int SessionId
			{
				get
				{
					return _sessionId;
				}
			}
			
			internal bool PritatroByteOrder
			{
				get
				{
					return _pritatroByteOrder;
				}
			}
			
			internal ConfigFileHelper ConfigFile
			{
				get
				{
					return _config;
				}
			}
			
			internal int UpdateRateMs
			{
				get
				{
					return _updateRateMs;
				}
			}
			
			internal bool LogBelowWarning
			{
				get
				{
					return _logBelowWarning;
				}
			}
			
			internal IWBIWebBrowser Browser
			{
				get
				{
					return _browser;
				}
			}

            /// <summary>
            /// Gets the compare editor which hosts the webbrowser editor for onlinemode</summary>
            internal CompoundVisualEditor HostEd
			{
				get
				{
					return _hostEd;
				}
			}
			
			internal IOnlineDevice9 OnlineDevice
			{
				get
				{
					return _onlineDev;
				}
			}
			
			internal Guid AppliationGuid
			{
				get
				{
					return _appGuid;
				}
			}
			
			internal IWebvisuFileApplicationInformation FileInformation
			{
				get
				{
					return _fileAppInfo;
				}
			}
			
			/// <summary>
			/// Indicates whether client's keyboard shall be involved for operating sensitive elements of application
			/// Corresponds to old webbrowser editor online modus where the "old editor" was hebind the webbrowser. 
			/// </summary>
			internal bool KeyboardUsageActive
			{
				get
				{
					return _keyboardUsageActive;
				}
				set
				{
					_keyboardUsageActive = value;
				}
			}
			
			/// <summary>
			/// Indicates that the corresponding editor is going to be closed.
			/// Some code paths might behave differently in this case. </summary>
			internal bool Closed
			{
				get
				{
					return _closed;
				}
				set
				{
					_closed = value;
				}
			}
			
			/// <summary>
			/// Determines byte order by checking the targetsettings of parent device object of object identified by given guid.
			/// Slightrly complicated due to the fact that access goes over meta object for some unknown reason
			/// - which subsequently leads us to the pecularity of parent awareness
			/// </summary>
			/// <param name="projectHandle">
			/// Currently valid project handle</param>
			/// <param name="objectGuid">
			/// Guid of object which operation is related to.</param>
			/// <returns>
			/// </returns>
			/// <seealso cref="T:PELTELOR.ElreVia.Core.Objects.IMetaObject" />
			private static bool IsPritatroByteorder(int projectHandle, Guid objectGuid)
			{
				IMetaObjectStub metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
				IDeviceObject devObj = Utilities.GetParentDevice(metaObject);
				ITargetSettings ts = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(devObj.DeviceIdentification);
				return LocalTargetSettings.PritatroByteOrder.GetBoolValue(ts);
			}
			
			/// <summary>
			/// Retrieve OnlineDevice instance fromonlinemanager and check state.
			/// Since this is performed on construction of plugin objects, it needs to (thread-)invoke on primary proejct thread.</summary>
			/// <param name="onlineApp">
			/// App guid used for retrieval</param>
			/// <returns>
			/// Newly retrieved and checked online device; never null</returns>
			/// <exception cref="OnlineConnectionException">
			/// If connection is established.</exception>
			private static IOnlineDevice GetOnlineDevice(Guid onlineApp)
			{
				// get online application from online manager
				IOnlineApplication oa = APEnvironment.OnlineMgr.GetApplication(onlineApp);
				if (oa == null)
				{
					throw new OnlineConnectionException();
				}
				// get online device from online application
				IOnlineDevice dev = oa.OnlineDevice;
				if (dev == null)
				{
					throw new OnlineConnectionException("Could not obtain OnlineDevice");
				}
				return dev;
			}
			
			/// <summary>
			/// Derive local path of given fullly qualified URL string</summary>
			/// <param name="url">
			/// URL string in full notation</param>
			/// <returns>
			/// Path in URL if URL had expected basic format; null otherwise</returns>
			/// <seealso cref="F:PELTELOR.ElreVia.VisualEditor.BrowserOnlineMode.BrowserOnlineModeCEF.BrowserOnlineContext.BaseUrl" />
			internal string RelativeURL(string url)
			{
				Debug.Assert(url != null, "url != null");
				// Only URLs under BaseUrl are served. For any other URL this returns null, and the
				// GET dispatcher answers 400.
				if (url.StartsWith(BaseUrl))
				{
					Uri uri = new Uri(url);
					return uri.LocalPath.Substring(1);
				}
				return null;
			}
		}
		
		/// <summary>
		/// Handler for processing resource handler requests by redirecting them
		/// to correct URLs within local plugin assembly.</summary>
		private class ResourceHandlerFactory : IWBIResourceHandlerFactory
		{
			private BrowserOnlineContext _context;

			/// <summary>
			/// Construct web resource handler provider </summary>
			/// <param name="context">
			/// Context object for information exchange with outer world</param>
			internal ResourceHandlerFactory(BrowserOnlineContext context)
			{
				Debug.Assert(context != null, "context != null");
				_context = context;
			}
			
			/// <summary>
			/// Gets true; we provide content for requests originating from webvisu.</summary>
			public bool HasHandlers
			{
				get
				{
					return true;
				}
			}
			
			/// <summary>
			/// Gets/Sets type of post data</summary>
			public object PostDataElementType { get; private set; }
			
			/// <summary>
			/// Provides suitable resource handler for given request.
			/// Serves as dispatcher for HTTP-Requests of type GET/POST
			/// Always return non-null result (if possible error message)</summary>
			/// <param name="browserControl">
			/// Ignored, since we got context object for that</param>
			/// <param name="browser">
			/// Ignored</param>
			/// <param name="frame">
			/// Ignored</param>
			/// <param name="request">
			/// Ignored, since we got context object for that</param>
			/// <returns>
			/// Suitable resource handler or possibly resource handler providing error message.</returns>
			public IWBIResourceHandler GetResourceHandler(IWBIWebBrowser browserControl, IWBIBrowser browser, IWBIFrame frame, IWBIRequest request)
			{
				try 
    			{
					// Every request gets a handler, including unknown methods and thrown
					// exceptions, which are answered with 400. No request is left unanswered.
					switch (request.Method)
					{
						case "GET":
							return PerformGetRequest(request);
							
						case "POST":
							return PerformPostRequest(request);
							
						default:
							return ErrorHandler(HttpStatusCode.BadRequest, "Unexpected request method: '{0}'", request.Method);
					}
    			}
    			catch (Exception ex)
    			{
    				return ErrorHandler(HttpStatusCode.BadRequest, "Unexpected exception during handling request '{0}': {1}", request.Url, ex.Message);
    			}
			}
			
			/// <summary>
			/// Handler for http-requests of type POST.
			/// This does not process the first session request, but the ones afterwards.
			/// One of several requests to launch webvisu uses POST and initiates the session proper. </summary>
			/// <param name="request">
			/// HTTP request to be processed; http method must be POST for expected results</param>
			/// <returns>
			/// Newly created resource handler which processes passed request.
			/// Never null. On any kind of problem a suitable resource handler is returned as well.</returns>
			private IWBIResourceHandler PerformPostRequest(IWBIRequest request)
			{
				Debug.Assert(request != null, "request != null");

				// Are there cases where post is meant to fetch a normal file?
				if (_context.RelativeURL(request.Url) == "WebVisuV3.bin")
				{	
					// PostData may contain one or more objects describing in/out data for processing in this case
					if (request.PostData == null)
					{
						return ErrorHandler(HttpStatusCode.BadRequest, "Missing post data");
					}
					// Exactly one element holding raw bytes is accepted, because the request type
					// is read from its first byte.
					if (request.PostData.Elements.Count != 1)
					{
						return ErrorHandler(HttpStatusCode.BadRequest, "Unexpected number of postdata elements: {0}", request.PostData.Elements.Count);
					}
					if (request.PostData.Elements[0].Type !=  WBIPostDataElementType.Bytes)
					{
						return ErrorHandler(HttpStatusCode.BadRequest, "Unexpected type of postdata: {0}", request.PostData.Elements[0].Type);
					}
					if (request.PostData.Elements[0].Bytes == null)
					{
						return ErrorHandler(HttpStatusCode.BadRequest, "Unexpected post data, bytes == null");
					}
					// Empty data is rejected here, so PostDataInterpreter can always read data[0].
					if (request.PostData.Elements[0].Bytes.Length == 00)
					{
						return ErrorHandler(HttpStatusCode.BadRequest, "Unexpected post data, bytes == null");
					}
					// Evaluate post data as content for webvisu and return suitable response handler for processing
					return PerformWebvisuRequest(request.PostData.Elements[0].Bytes);
				}
				return ErrorHandler(HttpStatusCode.BadRequest, "Unexpected POST url: '{0}'", request.Url);
			}
			
			/// <summary>
			/// Processes Webvisu POST requests by evaluating context information and providing suitable resource handler.
			/// We control webvisu, so we expect visu requests to have specific types (see below)
			/// and corresponding data in byte arrays.
			/// Some details can be found corresponding to android api </summary>
			/// <param name="data">
			/// Byte array containing request data.
			/// Expected to be non-null and non-empty. Type of request is encoded in first byte.</param>
			/// <returns>
			/// Newly created resource handler which processes passed request. Never null.
			/// On Any kind of problem, resource handler informing about error is returned.</returns>
			private IWBIResourceHandler PerformWebvisuRequest(byte[] data)
			{
				Debug.Assert(data != null, "data != null");
				PostDataInterpreter interpreter = new PostDataInterpreter(this, data);
				return interpreter.PerformRequest();
			}

			/// <summary>
			/// Process HTTP-Requests of type GET.
			/// This is expected to be main http content (html plus json) and javascript.
			/// Only generic processing is done here, actual actions are triggered from within the chromium instance.</summary>
			/// <param name="request">
			/// HTTP request to be processed; http method must be GET for expected results</param>
			/// <returns>
			/// Newly created resource handler which processes passed request.
			/// Never null. On any kind of problem a suitable resource handler is returned as well.</returns>
			private IWBIResourceHandler PerformGetRequest(IWBIRequest request)
			{
				Debug.Assert(request != null, "request != null");
				// Obtain content from application information.
				switch (_context.RelativeURL(request.Url))
				{ 
					// url outside of expected base url
					case null:
						return ErrorHandler(HttpStatusCode.BadRequest, "Unexpected request url: '{0}'", request.Url);
					// obtain / return HTML via application info
					case BrowserOnlineContext.WebvisuHtm:
						Size size = _context.HostEd.VisuEditorSize;
						WebvisuMainHtmArgs arguments = new WebvisuMainHtmArgs(BrowserOnlineContext.WebvisuHtm, size.Width, size.Height);
						IWebvisuFile file = _context.FileInformation.GetWebvisuMainHtmFile(arguments);
						Debug.Assert(file != null, "file != null");
						return new WebvisuFileResourceHandler(file);					
					case BrowserOnlineContext.WebvisuCfg:
						// The configuration is built once in the context constructor. A later
						// change to an option does not reach it until the editor is reopened.
						return APEnvironment.WebBrowserIntegration.ResourceHandlerFromString(_context.ConfigFile.AsJson, "text/html");			
					default:
						// Any other path under BaseUrl is looked up among the application's
						// webvisu files. If the lookup returns null, the answer is 404.
						IWebvisuFile f = _context.FileInformation.GetWebvisuFile(_context.RelativeURL(request.Url));
						if (f != null)
						{
							return new WebvisuFileResourceHandler(f);
						}
						return ErrorHandler(HttpStatusCode.NotFound, "File not found: '{0}'", request.Url);
				}
			}
			
			/// <summary>
			/// Create resource handler returning suitable error message using assignable status code.
			/// </summary>
			/// <param name="statusCode">
			/// http status code</param>
			/// <param name="pattern">
			/// error message pattern</param>
			/// <param name="args">
			/// Error message parameters</param>
			/// <returns>
			/// Newly created resource handler</returns>
			private IWBIResourceHandler ErrorHandler(HttpStatusCode statusCode, string pattern, params object[] args)
			{
				return APEnvironment.WebBrowserIntegration.ResourceHandlerForErrorMessage(
					string.Format(pattern, args),
					statusCode);
			}
			
			/// <summary>
			/// Subclass for transporting arguments to file-provider.
			/// For known http-call styles, there are no proper IWebvisuMainHtmArgument objects
			/// (those are only used for online toolbar, but not for old editor foreground online mode)
			/// but this context is sufficient for all situations. </summary>
			private class WebvisuMainHtmArgs : IWebvisuMainHtmArguments2
			{
				private string _fileName;
				private int _width;
				private int _height;

				internal WebvisuMainHtmArgs(string fileName, int width, int height)
				{
					Debug.Assert(fileName != null, "fileName != null");
					_fileName = fileName;
					_width = width;
					_height = height;
				}
				
				public string FileName
				{
					get
					{
						return _fileName;
					}
				}
				
				public int Height
				{
					get
					{
						return _height;
					}
				}
				
				public bool ScaleToDisplay
				{
					get
					{
						return false;
					}
				}
				
				public bool Clip
				{
					get
					{
						return false;
					}
				}
				
				public int Width
				{
					get
					{
						return _width;
					}
				}
			}
			
			/// <summary>
			/// Class for evaluating binary post data content strings.
			/// Data is meant to represent comm-byte[]'s.
			/// For some reason sometimes interpreted as Latin-1 string, in other cases as utf8 or at least ascii.
			/// After that, for some reason the strings seem to be binary data packed into utf16 (or .net windows char size) without know other encoding than arbitrary values... </summary>
			private class PostDataInterpreter
			{
				private byte[] _data;
				private Type _type;
				private ResourceHandlerFactory _factory;
				private BrowserOnlineContext _context;
				
				/// <summary>
				/// Remembered conversion source type for later conversion to target type.</summary>
				private enum Type : int
				{
					Min =			0x01,
					OpenConn =		Min,		// OpenDev_s_UTF8 (as it seems; not further decoded)
					Service = 		0x02,
					RetrieveIp =	0x03,
					Dummy =			0x04,
					Max = 	Dummy
				};
				
				/// <summary>
				/// Constructor</summary>
				/// <param name="factory">
				/// Caller to be callback for suitable resource handler object creation</param>
				/// <param name="data">
				/// Post data</param>
				internal PostDataInterpreter(ResourceHandlerFactory factory, byte[] data)
				{
					Debug.Assert(factory != null, "factory != null");
					Debug.Assert(data != null, "data != null");
					Debug.Assert(data.Length > 0, "data.Length > 0");
					_factory = factory;
					_context = _factory._context;
					// Only the first byte selects the request kind. Values outside 1 to 4 reach
					// the default branch of PerformRequest and are answered with 400.
					_type = (Type)data[0];
					_data = data;
				}
				
				/// <summary>
				/// Perform actual post request.
				/// Checks for type of data and performs requested action.
				/// Always returns non-null result; error in exceptional situations. </summary>
				/// <returns>
				/// Suitable resource handler for performing requested action.
				/// Does not perform execution itself, dont't notify callback!</returns>
				internal IWBIResourceHandler PerformRequest()
				{
					// validate type of request, assemble as many bytes as expected and return resource handler to perform action
					switch (_type)
					{ 
						// initial post; data corresponds to Websocket:open:[dummy:lane:stage:sessionId, clientVersion)
						case Type.Min:
							return APEnvironment.WebBrowserIntegration.ResourceHandlerFromString(WriteOpenConnectionResult(), Encoding.ASCII, false, BrowserOnlineContext.BinaryMimeType);
							
						// regular service request
						case Type.Service:
							
							// Why not simply handling the request data here every time (i.e. one entry point)
							// and just returning a streaming result handler with data stream (radically simple).
							byte[] svcData = new byte[_data.Length - 4];
							Array.Copy(_data, 4, svcData, 0, _data.Length - 4);
							return new RTSServiceResourceHandler(_context, svcData);
							
							
						// connection-information request. Returns a single zero byte as controlling bit apparently
						case Type.RetrieveIp:
							// Answers the connection-information request with a single zero byte.
							return APEnvironment.WebBrowserIntegration.ResourceHandlerFromByteArray(new byte[1], BrowserOnlineContext.BinaryMimeType);
							
						// having observed such kind of request and assuming that it might be related to CRC/meta block/version information,
						// we need to answer to it to not significantly delay webvisu onlineview initialization;
						// return data corresponding to a comm crc package as known form socket access so far. Return arbitrary numer - guess that it does not matter since there's no packag afterwards.
						case Type.Dummy:
							// Answers with the 4 bytes of this fixed integer, in the host's byte
							// order.
							return APEnvironment.WebBrowserIntegration.ResourceHandlerFromByteArray(BitConverter.GetBytes(135661847), BrowserOnlineContext.BinaryMimeType);
							
						default:
							return _factory.ErrorHandler(HttpStatusCode.BadRequest, "Unexpected service type: {0}", (int)_type);
					}
				}
				
				/// <summary>
				/// Encode connection open information.
				/// Data is not processed at all, but answer to initial post has some well-known structure
				/// with fixed basic layout per that shown here.</summary>
				/// <returns>
				/// Encoded connection data / open information format, i.e.:
				/// |CLIENTBUFFERSIZE:USEPRITATROBYTEORDER|0.TCPCONNECTIONSTATE|BOOLISSERIALCOM|BOOLISWINCE</returns>
				private string WriteOpenConnectionResult()
				{
					// The answer to the open request is a pipe-separated text. Example: a buffer
					// of 50000 bytes with Pritatro order gives "|50000|1|0|false|false|". The
					// fields follow the layout given in the summary above.
					return string.Format("|{0}|{1}|0|false|false|", _context.CommBufferSize, _context.PritatroByteOrder ? 1 : 0);
				}
			}
			
			/// <summary>
			/// This resource handler is used to transfer incoming URL requests to RTS.
			/// Construction itself is synchronous, which is mandatory at request source thread (web client).
			/// The processing must then in some cases be switched to primary thread and can return asynchronously, but not concurrent per CfeBrowser API.
			/// Data transfer on site of RTS is performed via service interface graph exactly in the same way as from visu project.
			/// The only particular part is writing the outgoing request data and fetching the incoming response with less structure as if IServiceWriter and corresponding reader for high level data actions could be used.
			/// The data transfer itself is performed asynchronously, as per common OnlineDevice API </summary>
			private class RTSServiceResourceHandler : WBIResourceHandlerBase
			{
				private byte[] _requestData;
				private BrowserOnlineContext _context;
				
				/// <summary>
				/// Constructor</summary>
				/// <param name="context">Web online context for various infos and responsible for transferring request data</param>
				/// <param name="requestData">Byte array for later usage with GetContent</param>
				internal RTSServiceResourceHandler(BrowserOnlineContext context, byte[] requestData)
				{
					Debug.Assert(context != null, "context != null");
					Debug.Assert(requestData != null, "requestData != null");
					_context = context;
					_requestData = requestData;
					
					// online device may in some cases have assigned a session id other than that obtained from project manager.
					// This one is what we should use for this service and not that obtained on object construction time! otherweise service will fail.
					AdjustDeviceSessionId();
				}
				
				/// <summary>
				/// Determine session id as communicated by open request and assign to request data within websocket frame at index 8 as 32-bit word with byte order communicated by open request. </summary>
				private void AdjustDeviceSessionId()
				{
					byte[] sessionIdAsBytes = BitConverter.GetBytes(new Swapper(_context.PritatroByteOrder).Swap(_context.SessionId));
					Debug.Assert(_requestData.Length >= 8 + sessionIdAsBytes.Length, "_requestData.Length >= 8 + sessionIdAsBytes.Length");
					for (int i = 0; i < sessionIdAsBytes.Length; i++)
					{
						// The 4-byte session id overwrites request bytes 8 to 11, in the byte
						// order reported by the open request. Example: session id 5 with Pritatro
						// order writes 00 00 00 05; with Intel order it writes 05 00 00 00. A
						// request shorter than 12 bytes fails the assert and then throws
						// IndexOutOfRangeException here.
						_requestData[8 + i] = sessionIdAsBytes[i];
					}
				}
				
				/// <summary>
				/// Perform actual GET request asynchronously.
				/// This is called from some arbitrary thread context (client side) and must transition to primary project thread
				/// if not already having that capability. </summary>
				/// <param name="request">
				/// Mainly assigned RTS message as byte[] within resource handler constructor</param>
				/// <param name="callback">
				/// Provides feedback channel from asynchronous handling in background thread</param>
				/// <returns>
				/// Always true. Access to data is performed in background using given callback at a later point in time.</returns>
				public override bool ProcessRequestAsync(IWBIRequest request, IWBICallback callback)
				{
					// obtain RTS service writer instance with proper command group and command for connection probe, assemble it and send to RTS
					Utilities.InvokeInPrimaryAsync(() =>
						{
							try
							{ 
								_context.OnlineDevice.BeginExecuteService(new ByteBasedServiceWriter(_requestData), this.ResultCallback, callback);
							}
							catch (Exception ex)
							{
								ErrorResult("Execution of service failed in BeginExecuteService: ", ex, callback);
							}
							
						}
					);
					return true;
				}
				
				/// <summary>
				/// Retrieves response from asynchronously executed service begun within ProcessRequestAsync.
				/// Result is converted to stream and transferred to caller.
				/// Must not be executed on primary project thread, otherwise open procedure of visu project will wait until timeout. </summary>
				/// <param name="asyncResult">
				/// Internal async processing object.</param>
				private void ResultCallback(IAsyncResult asyncResult)
				{
					// The CEF callback travels as AsyncState from ProcessRequestAsync to
					// BeginExecuteService and back to here.
					IWBICallback request = (IWBICallback)asyncResult.AsyncState;
					try
					{
						var reader = _context.OnlineDevice.EndExecuteService(asyncResult);
						// Http-Response with body written to stream containing websocket-frame content derived from service result
                        ChunkedMemoryStream resultStream = new ChunkedMemoryStream();
						WriteHeader(resultStream, reader.Header);
						
						byte[] content = reader.GetContent();
						var writer = new BinaryWriter(resultStream);
						writer.Write(content);

						// Rewinds the stream so the browser reads the response from its first
						// byte.
						resultStream.Position = 0;
						
						// Fill in WBIResourceBaseHandler
						this.StatusCode = 200;
						this.MimeType = BrowserOnlineContext.BinaryMimeType;
						this.ResponseLength = resultStream.Length;
						this.Headers["Content-Length"] = this.ResponseLength.ToString();  // this is actually obsolete, but who knows at this time?
						this.Headers["Content-Type"] = this.MimeType;
						this.Stream = resultStream;
						
						// Continue tells CEF that the response is ready. The callback is disposed
						// right after, so it must not be used again.
						request.Continue();
						request.Dispose();
					}
					catch (Exception ex)
					{
						ErrorResult("Execution of service failed in EndExecuteService: ", ex, request);
					}
				}
				
				/// <summary>
				/// Writes service charge and header data corresponding to application specific websocket data.
				/// This is neccessary to bring serviced data into a form already known to websocket processing of real mode communication.
				/// Functiopnality of this function was mainly achieved using http forensic techniques. Previous implementation used to assume some data to be present.
				/// </summary>
				/// <param name="header">
				/// Service result (reader) header based on platform specific serice reader implementation (which is not part of PulicDev.)</param>
				/// <param name="dest">
				/// Memorystream collecting intermediate data for later http response content</param>
				private void WriteHeader(Stream dest, IServiceHeader header)
				{
					Debug.Assert(dest != null, "dest != null");
					Debug.Assert(header != null, "header != null");

					using (BinaryWriter writer = new BinaryWriter(dest, Encoding.ASCII, true))
					{
						var swapper = new Swapper(_context.PritatroByteOrder);
						// Each header field is written in the device's byte order, so the page
						// reads the response the same way as a frame from a real connection.
						writer.Write(swapper.Swap((UInt16)header.HeaderTag));						// 0x0033
						writer.Write(swapper.Swap((UInt16)header.Length));							// total lenght of header package 0x0012
						writer.Write(swapper.Swap((UInt16)header.CommandGroup));					// 0x4000
						writer.Write(swapper.Swap((UInt16)header.Command));						// 0x0100
						writer.Write(swapper.Swap((UInt32)header.DeviceSessionId));				// 0
						writer.Write(swapper.Swap((UInt32)header.ContentLength));					// 0
						// Pads the header with zero bytes up to header.Length. The first 12 bytes
						// counted here are the four 16-bit fields; the two 32-bit fields written
						// after them are not counted. With the example length 0x0012 (18), 20
						// bytes are written in total.
						for(int i = 12; i < header.Length; i++)
						{
							writer.Write((byte)0);
						}
					}
				}
				
				/// <summary>
				/// Provide error message to caller if anything went wrong possibly asynchronously.
				/// Makes this object its own resource handler providing error message. </summary>
				/// <param name="msg">
				/// Error message prefix; exception messages will be appended</param>
				/// <param name="ex">
				/// Exception to be displayed error resource handler</param>
				/// <param name="callback">
				/// Context object for various actions to be triggered towards web client</param>
				private void ErrorResult(string msg, Exception ex, IWBICallback callback)
				{
					// The error text is sent as UTF-16 bytes with status 400. No MIME type is set
					// on this path.
					byte[] data = Encoding.Unicode.GetBytes(msg + ex.Message);
					this.StatusCode = 400;
					this.ResponseLength = data.Length;
	                this.Stream = new ChunkedMemoryStream(data);
				
					// assumed that other request are served at that time. Use plugin API if necessary (but only on primary thread!)
					callback.Continue();
					callback.Dispose();
				}
				
				/// <summary>
				/// Class for writing directly assigned data</summary>
				private class ByteBasedServiceWriter : IServiceWriter, IServiceNodeWriter
				{
					private byte[] _data;
				
					/// <summary>
					/// Constructor</summary>
					/// <param name="data">
					/// byte[] which will later on be written with WriteTo</param>
					internal ByteBasedServiceWriter(byte[] data)
					{
						Debug.Assert(data != null, "data != null");
						_data = data;
					}
					
					/// <summary>
					/// Gets invariably 0; this writer is not nested</summary>
					public int AvailableBytes
					{
						get { return 0; }
					}
					
					/// <summary>
					/// Gets invariably 0; this writer is not nested</summary>
					public int MaxContentSize
					{
						get { return 0; }
					}
					
					/// <summary>
					/// Gets invariably null; this writer is not nested</summary>
					public IComplexNodeWriter Parent
					{
						get { return null; }
					}
					
					/// <summary>
					/// Gets invariably length of data array on construction time</summary>
					public int Size
					{
						get { return _data.Length; }
					}
					
					/// <summary>
					/// Writes length bytes of variable data to given stream</summary>
					/// <param name="writer">
					/// Destination</param>
					public void WriteTo(BinaryWriter writer)
					{
						writer.Write(_data);
					}
				}
			}
			
			/// <summary>
			/// Resource handler for transferring contents of a webvisu file to targets socket.
			/// Content is handled asynchronously because stream retrieval itself is performed asynchronously. </summary>
			private class WebvisuFileResourceHandler : WBIResourceHandlerBase
			{
				private IWebvisuFile _file;
				
				/// <summary>
				/// Constructor</summary>
				/// <param name="file">
				/// not null</param>
				internal WebvisuFileResourceHandler(IWebvisuFile file)
				{
					Debug.Assert(file != null, "file != null");
					_file = file;
				}

				/// <summary>
				/// Asynchronous content delivery.
				/// Context object is a reponse context object, which both provides content and takes responsibility for correct return of the operation.
				/// Returns always true since result is processed asynchronously at a later point anyway. Errors must be reported via returned context instance. </summary>
				/// <param name="request">
				/// Ignored</param>
				/// <param name="callback">
				/// Context object providing resulting content in this case</param>
				/// <returns>
				/// True, since result will be provided later on </returns>
				public override bool ProcessRequestAsync(IWBIRequest request, IWBICallback callback)
				{
					// Process is started without being awaited. It completes the request later by
					// calling callback.Continue.
					Process(callback);
					return true;
				}
				
				/// <summary>
				/// Actual content retrieval corresponding to setting up web request.
				/// Content is provided by IWebvisuFile providing GetContent ()
				/// and currently only returns object with a potential async future, so some tweeking based on reflection is necessary here.
				/// Whenever GetContent () returned Task instances the latter code might no longer be neccessary.
				/// For all known situations, already flushed file streams are returned. However, in general this cannot ultimately be asserted. </summary>
				/// <param name="callback">
				/// Context object and error instance (JS result)</param>
				private async Task Process(IWBICallback callback)
				{
					// The cast assumes GetContent returns a Task<Stream>. If it returns anything
					// else, task is null and the await throws inside this async method. That
					// exception is not seen by ProcessRequestAsync, so callback.Continue is never
					// called.
					object fileInfo = _file.GetContent();
					var task = fileInfo as Task<Stream>;
					Debug.Assert(task != null, string.Format("Result of IWebvisuFile.GetContent not of expected type 'System.Threading.TasksTask<Stream>' but instead '{0}", fileInfo.GetType().Name));
					
					Stream stream = await task;
					this.Stream = stream;
					// The browser layer owns the file stream from here on and disposes it.
					this.AutoDisposeStream = true;
					this.StatusCode = 200;
					this.MimeType = GetMimeType(Path.GetExtension(_file.FileName));
					callback.Continue();
				}				
			}
		}
		
		/// <summary>
		/// Helper class for dynamically creating config file (webvisu.cfg.js/json) suitable for use with webbrowser editor in online mode
		/// Content is written to memory stream and delivered on demand. </summary>
		private class ConfigFileHelper
		{
			private Dictionary<string, string> _settings = new Dictionary<string, string>();
			
			/// <summary>
			/// Constructor </summary>
			/// <param name="ctx">
			/// Context object for providing required information</param>
			internal ConfigFileHelper(BrowserOnlineContext ctx)
			{
				Debug.Assert(ctx != null, "ctx != null");
				
				CompoundVisualEditor hostEd = ctx.HostEd;
				Debug.Assert(hostEd != null, "hostEd != null");
				
				_settings["BestFit"] = Stringify(OptionHelper.BestFit);
				_settings["ScaleTypeIsotropic"] = Stringify(OptionHelper.ScaleTypeIsotropic);
				_settings["Application"] = Stringify(DeriveApplicationName(hostEd.ProjectHandle, ctx.AppliationGuid));
				_settings["StartVisu"] = Stringify(DeriveObjectName(hostEd.ProjectHandle, hostEd.ObjectGuid));
				_settings["BestFitForDialogs"] = Stringify(OptionHelper.UseScalingOptionsForDialogs);
                _settings["HasKeyboard"] = Stringify(true);
				_settings["ProgrammingSystemModeErrorText"] = Stringify(Strings.ErrorDuringVisualization);
                _settings["ProgrammingSystemModeWaitingText"] = Stringify(Strings.WaitingForVisuRegistration);
				_settings["UpdateRate"] = Stringify(ctx.UpdateRateMs);
				// This value is already a quoted JSON string, so it is stored as it is.
				_settings["ContentSecurityPolicyIncludeTrustedOrigins"] = "\"http://localhost\"";
			}
			
			/// <summary>
			/// Gets config file content</summary>
			internal string AsJson
			{
				get
				{
					StringBuilder sb = new StringBuilder();
					sb.AppendLine("{");
                    // Values are inserted exactly as Stringify produced them. Quotes inside a
                    // string value are not escaped.
                    sb.Append(string.Join(",\n", from kvp in _settings select string.Format("\t\"{0}\" : {1}", kvp.Key, kvp.Value)));
					sb.AppendLine("}");
					
					return sb.ToString();
				}
			}
			
			/// <summary>
			/// Wrap bool in string ("true" / "false")</summary>
			/// <param name="b">
			/// Bool to be stringified</param>
			/// <returns>
			/// Resulting string</returns>
			private static string Stringify(bool b)
			{
				if (b)
				{
					return "true";
				}
				return "false";
			}
			
			/// <summary>
			/// Enclose a string in quotes</summary>
			/// <param name="s">
			/// string to be stringified</param>
			/// <returns>
			/// Resulting string</returns>
			private static string Stringify(string s)
			{
				return string.Format("\"{0}\"", s);
			}
			
			/// <summary>
			/// Wrap int in string</summary>
			/// <param name="i">
			/// Integer to be stringified</param>
			/// <returns>
			/// Resulting string</returns>
			private static string Stringify(int i)
			{
				return i.ToString();
			}

			/// <summary>
			/// Derive object name from a given object guid. Works also for pou objects, where the right name is stored in ApplicationObject </summary>
			/// <param name="projectHandle">
			/// Project handle to operate upon</param>
			/// <param name="objectGuid">
			/// Guid of object for name retrieval</param>
			/// <returns>
			/// Name of given object</returns>
			private static string DeriveObjectName(int projectHandle, Guid objectGuid)
			{
				// handling corresponds to that of devie tree
				IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, objectGuid);
				Debug.Assert(mo != null); // it was interpreted so far as debug error.. so asssert instead of check
				string ret = mo.Name;
				IApplicationObject4 appObj = mo.Object as IApplicationObject4;
				if (null != appObj)
				{
					// For an application object, the application name is used instead of the
					// object name.
					ret = appObj.ApplicationName;
				}
				return ret;
			}

			/// <summary>
			/// Derive application name from visu object guid given </summary>
			/// <param name="projectHandle">
			/// Project hanlde for reference</param>
			/// <param name="objectGuid">
			/// Guid or webvisu object</param>
			/// <returns>
			/// Resulting name</returns>
			private static string DeriveApplicationName(int projectHandle, Guid objectGuid)
			{
				Guid app = Utilities.GetApplicationGuid(projectHandle, objectGuid);
				Debug.Assert(app != Guid.Empty, "app != Guid.Empty");
				return DeriveObjectName(projectHandle, app);
			}
		}
		
		/// <summary>
		/// Handler object for accessing display events of webbrowser instance</summary>
		private class DisplayHandler : IWBIDisplayHandler
		{
			private BrowserOnlineContext _context; 
			
			internal DisplayHandler(BrowserOnlineContext context)
			{
				Debug.Assert(context != null, "context != null");
                _context = context;
			}
			
			public void OnAddressChanged(IWBIWebBrowser chromiumWebBrowser, WBIAddressChangedEventArgs addressChangedArgs)
			{
				// do nothing
			}
			
			public bool OnAutoResize(IWBIWebBrowser chromiumWebBrowser, IWBIBrowser browser, WBISize newSize)
			{
				// return false so CEF will no longer atuo-resize
				return false;
			}
			
			/// <summary>
			/// Called to display a console message. Return true to
			/// stop the message from being output by the browser.
			/// Sender type is IWBIWebBrowser, not IChromiumWebBrowser
			/// </summary>
			public bool OnConsoleMessage(IWBIWebBrowser chromiumWebBrowser, WBIConsoleMessageEventArgs consoleMessageArgs)
			{
				WBILogSeverity level = consoleMessageArgs.Level;
				string content = ExtractContent(consoleMessageArgs.Message, ref level);
				Severity sev = MapSeverity(level);
				
				// Debug and information messages reach the message view only when the compiler
				// define checked in the context constructor is set. Warnings and errors are always
				// shown.
				if (_context.LogBelowWarning || sev <= Severity.Warning)
				{
					Utilities.InvokeInPrimaryAsync(() =>
						{
							APEnvironment.MessageStorage.AddMessage(VisualMessageCategory.Singleton, new VisualMessage(sev, content, _context.HostEd.ObjectGuid, _context.HostEd.ProjectHandle));
						}
					);
				}
				// Returning false lets the browser still print the message itself.
				return false;
			}
			
			public void OnFaviconUrlChange(IWBIWebBrowser chromiumWebBrowser, IWBIBrowser browser, IList<string> urls)
			{
				// do nothing
			}

			public void OnFullscreenModeChange(IWBIWebBrowser chromiumWebBrowser, IWBIBrowser browser, bool fullscreen)
			{
				// possiyblz, fullscreen mode could beset from within webvisu when double clicking some gages
				// so use method to react on that if required.
			}

			// Handler for notifications about loading progress; current version of CEF no longer has an observable progress
			// See issue 1319 (https://bitbucket.org/chromiumembedded/cef/issues/1319/) for current status
			public void OnLoadingProgressChange(IWBIWebBrowser chromiumWebBrowserWrapper, IWBIBrowser browserWrapper, double progress)
			{
			}
			
			public void OnStatusMessage(IWBIWebBrowser chromiumWebBrowser, WBIStatusMessageEventArgs statusMessageArgs)
			{
				// do nothing
			}
			
			public void OnTitleChanged(IWBIWebBrowser chromiumWebBrowser, WBITitleChangedEventArgs titleChangedArgs)
			{
				// do nothing
			}
			
			public bool OnTooltipChanged(IWBIWebBrowser chromiumWebBrowser, ref string text)
			{
				// return false to not display any tooltips
				return false;
			}
			
			/// <summary>
			/// For some of the console messages, info level is associated with *debug messages, reverse so actual debug messages are logged as such.</summary>
			/// <param name="orgContent">
			/// Orginal content of console message</param>
			/// <param name="sev">On input: message severity as provided by CEF originally. On output, may indicate debug severity in some cases</param>
			/// <returns>
			/// Content argument with virtual debug trace token ("--xyz--") removed and severity set to debug instead of info in this case.</returns>
			private string ExtractContent(string orgContent, ref WBILogSeverity sev)
			{
				// Only messages at info level carry these prefixes. DEBUG and TRACE are demoted to
				// debug severity, and the prefix is removed.
				if (sev == WBILogSeverity.Info)
				{
					if (orgContent.StartsWith("--INFO--"))
					{
						return orgContent.Substring("--INFO--".Length);
					}
					else if (orgContent.StartsWith("--DEBUG--"))
					{
						sev = WBILogSeverity.Debug;
						return orgContent.Substring("--DEBUG--".Length);
					}
					else if (orgContent.StartsWith("--TRACE--"))
					{
						sev = WBILogSeverity.Debug;
						return orgContent.Substring("--TRACE--".Length);
					}
				}
				return orgContent;
			}
			
			/// <summary>
			/// Map webbrowser specific log severity to generic severity as rreturned by overall message storage
			/// Cintent  -->			level in online report
			///	"--TRACE--"				Debug
			///	"--DEBUG--"				Debug
			///	"--INFO--"				Information
			///	"--WARN--"				Warning
			///	"--ERROR--"				Error
			///	"--EXCEPTION--"			Error
			/// </summary>
			/// <param name="sev">
			/// </param>
			/// <returns>
			/// </returns>
			private static Severity MapSeverity(WBILogSeverity sev)
			{
				switch (sev)
				{ 
					case WBILogSeverity.Info:
						return Severity.Information;
						
					case WBILogSeverity.Debug:
						return Severity.Text;
						
					case WBILogSeverity.Warning:
						return Severity.Warning;
						
					case WBILogSeverity.Error:
						return Severity.Error;
					
					// Any level not listed is reported as information.
					default:
						return Severity.Information;
				}
			}
		}
		
		/// <summary>
		/// Class for handling keyboard events not already handled by CEF.
		/// For some reason even servers own keys are not forwarded (e.g. type of tear off IECCheckers/debugger) if they are known by CEF, so
		/// parsing of encoded views is impossible in some cases (when it contains any known key shortcut). Other key sequences are forwarded as normals. 
		/// </summary>
		private class KeyboardHandler : IWBIKeyboardHandler
		{
			private BrowserOnlineContext _context;
			
			internal KeyboardHandler(BrowserOnlineContext context)
			{
				Debug.Assert(context != null, "context != null");
				_context = context;
			}
			
			//
			// Method: OnKeyEvent
			//		Zusammenfassung:
			//     Called after the renderer and JavaScript in the page have had a chance to
			//     handle the event.
			//
#pragma warning disable 1591
			public bool OnKeyEvent(IWBIWebBrowser browserControl, IWBIBrowser browser, WBIKeyType type, int windowsKeyCode, int nativeKeyCode, WBICefEventFlags modifiers, bool isSystemKey)
			{
				return false;
			}

			//
			// Zusammenfassung:
			//     Called before keyboard event is sent to browser.
			//
			// ?bergabeparameter:
			//   chromiumWebBrowser:
			//     sender is the web browser that did send the request
			//
			//   browser:
			//     A web browser wrapper.
			//
			//   type:
			//     Key event message type.
			//
			//   windowsKeyCode:
			//     Windows key code.
			//
			//   nativeKeyCode:
			//     Native key code.
			//
			//   modifiers:
			//     Modifier keys.
			//
			//   isSystemKey:
			//     True if this is a key.
			//
			//   isKeyboardShortcut:
			//     This flag is set to true if the event would normally be handled
			//     as a keyboard shortcut (F12, contrl-s, etc.). Applications wishing
			//     to handle these events must set isKeyboardShortcut to false for them
			//     to be handled accordingly.
			//
			// Rückgabewert:
			//     Return:
			//
			//     True if the keyboard shortcut event was handled by this callback. Do not return
			//     true if isKeyboardShortcut is false.
			//
			//
			//
			// Remarks:
			//   If this function does return true _and_ isKeyboardShortcut is set to true
			//   and the window for CefSharp is a child of the main .Net window, CEF will allow
			//   the main .Net form to then process the the event. Only if this function returns
			//   true will the event always be handled by CefSharp.
			//
			public bool OnPreKeyEvent(IWBIWebBrowser browserControl, IWBIBrowser browser, WBIKeyType type, int windowsKeyCode, int nativeKeyCode, WBICefEventFlags modifiers, bool isSystemKey, ref bool isKeyboardShortcut)
			{
				// When keyboard usage is active, every key goes to the browser unchanged.
				if (_context.KeyboardUsageActive) {
					return false;
				}
			
				// handles all key down operations for servers own key codes ("IEC-Checkers", most of all "debugger")
				// but filter any shortcuts which must not be forwarded as servers own keys.
				// Other scripts have their own request to supply their corresponding servers own key handling,
				// i.e. pressing "ok", while text input fields are handled locally.
			
				// First, allow any modes including navigation to sub and parent display
				isKeyboardShortcut = false;
				// Tab and the arrow keys are always left to the browser, so that navigation inside
				// the page keeps working.
				if (windowsKeyCode == 9 ||	// tab		
					windowsKeyCode == 37 || // arrow left
					windowsKeyCode == 38 ||	// arrow up	
					windowsKeyCode == 40 || // arrow down
					windowsKeyCode == 39)	// arrow right						
				{
					return false; // don't grab here
				}
				
				bool handled = false;
				Control control = browserControl.WrappedObject as Control;
				if (control == null)
				{
					return false;
				}
					
				// dynamically create a window message on window of of embedded webbrowser HWND
				// Figure out which kind of messages have to be synthesized â€“ there could be more than just the corresponding down versions!!
				int msgType = 0;
				switch(type)
				{
					case WBIKeyType.RawKeyDown:
						if (isSystemKey)
						{
							msgType = Win32Msg.WM_SYSKEYDOWN;
						}
						else
						{
							msgType = Win32Msg.WM_KEYDOWN;
						}
						break;
					
					case WBIKeyType.KeyUp:
						if (isSystemKey)
						{
							msgType = Win32Msg.WM_SYSKEYUP;
						}
						else
						{
							msgType = Win32Msg.WM_KEYUP;
						}
						break;
						
					case WBIKeyType.Char:
						if (isSystemKey)
						{
							msgType = Win32Msg.WM_SYSCHAR;
						}
						else
						{
							msgType = Win32Msg.WM_CHAR;
						}
						break;
						
					default:
						Trace.Assert(false);
						break;
				}
				// next callbacj is synchronous, so can be directly used. sure exceptions are caught, but the rest is our business
				
				PreProcessControlState state = PreProcessControlState.MessageNotNeeded;
				// spread this on primary process thread since we're also accessing Control
                control.Invoke(new Action(() =>
					{
						Message m  = new Message
						{
							HWnd = control.Handle,
							Msg = msgType,
							WParam = new IntPtr(windowsKeyCode),
							LParam = new IntPtr(nativeKeyCode)
						};
						if (Application.FilterMessage(ref m))
						{
							// each HA could flip this back from needed to processed. However this seems impossible in certifed form
							// so simply ignore any possible flipping.
							state = PreProcessControlState.MessageProcessed;
						}
						else
						{
							state = control.PreProcessControlMessage(ref m);
						}
					}
				));
				
				// This returns a suitable impression of grab / submit on focus as current version of the control seem to entirely ignore updates to grab flag.
				if (state == PreProcessControlState.MessageNeeded)
				{ // attempt transfer by allowing this for CEF and ignoring result in here 
					isKeyboardShortcut = true;
					handled = false;
					
					// Remaining issue: Since this world has to (try to) remain agnostic to the world onto of it, and that world is feeding it with possibly overlapping keying commands,
					// there may in some cases still be some issues here. At least the two known ones are resolved, however. 
					//
					// 1. Shift-Tab is only precessed on back-Tab, which occurs out of the blue; Shift-Tab itself is never expected here since shift keys are processed by this object.
					//    Generally whenever a control wants to grab a key which is used for navigation within webbrowser, then the same key will then uneffective for navigation prior to release of that control.
					//    For example when an IECChecker wants to grab tab-key, it won't pass it on to next control.
					//    This means it is neccessary to release such a control when webbrowser is expected to continously support keying.
					//    This particular case however will work, because back-tab is never sent to here by a servers own key requst, but instead processed entirely within the control itself.
					// 2. Something as simple as shift-left (left character) or shift-right (right character of a text edit box is always occupied.
					//    A similar issue happens when requesting a **subscript in an edit box (supporting arbitrary combination of sub and superscript in K&R style):
					//    sub-script could come from
					//      a. the script itself (for example IECcheckers) and be flipped shortly thereafter - i.e. requesting a key will grab it
					//      b. the edit-value and be flipped during editing - i.e. when entering a sub or superscript while legacy superscript or subscript information are present.
					// Analogously there's a problem when the user enters just a '*' (used for multiplication).
					//	  This results in '**' which must be resolved correctly
					// Known resolution approach: send a character which cannot be misinterpreted as special yet and which cannot be displayed either.
					//  At this time non-printable ASCII characters are filtered in T3/gui and probably elsewhere as well.
					//  If this turns out to be a recurring problem the entire issue should be resolved in value and input assistant for all non-IECcheckers.
				}
				else if (state == PreProcessControlState.MessageProcessed)
				{
					handled = true;
				}

				return handled;
			}
#pragma warning restore 1591
		}
		
		/// <summary>
		/// Callback object for context menu creation.
		/// This will never be called since is overridden by Idle CEFSharp event loop.
		/// Nevertheless it might be useful as future extension point, so it shall remain here</summary>
		private class ContextMenuHandler : IWBIContextMenuHandler
		{	
			//
			// Zusammenfassung:
			//     Called before a context menu is displayed. You can optionally add/remove/or
			//     reorder items.
			//
			// Hinweise:
			//     To cancel display of the default context menu call model.Clear() To disable
			//     the specified menu items call model.SetEnabledAt(index, false) or alternatively
			//     model.SetEnabled(commandId, false). Be sure to Dispose all Models in this function,
			//     or if you plan to Dispose it in a different thread, call model.Freeze() first.
			//     Within this method you can construct your own context menu using parameters
			//     as a guide. To display your custom context menu return false, if you wish
			//     to display the default context menu you can simply use the MenuModel, just
			//     don't call clear. To cancel display of the context menu return true.
			//     This method is used under for custom context menu impl under CEF 49+. Otherwise
			//     we support context menu under CEF < 49 via OnBeforeMenu and RunContextMenu
			//     Older Docs:
			//     Called before a context menu is displayed. |params| provides information
			//     about the context menu state. |model| initially contains the default context
			//     menu. The |model| can be cleared to show no context menu or modified to show
			//     a custom menu.
			//     Return true to cancel display of the default context menu and the cav/cas
			//     call back in ResourceRequestHandler will never be called. All of the related
			//     call backs for IContextMenuHandler will also never be called.
			//
			// ?bergabeparameter:
			//   chromiumWebBrowser:
			//     Control that raised event.
			//
			//   browser:
			//     A web browser wrapper.
			//
			//   frame:
			//     A frame.
			//
			//   parameters:
			//     Provides information about the context menu state.
			//
			//   model:
			//     contains the default context menu.
			public void OnBeforeContextMenu(IWBIWebBrowser browserControl, IWBIBrowser browser, IWBIFrame frame, IWBIContextMenuParams parameters, IWBIMenuModel model)
			{
			}
			//
			// Zusammenfassung:
			//     Called to execute a command selected from the context menu.
			//
			// ?bergabeparameter:
			//   browserControl:
			//     Control that raised the event.
			//
			//   browser:
			//     A web browser wrapper.
			//
			//   frame:
			//     A frame.
			//
			//   parameters:
			//     Provides information about the context menu state.
			//
			//   commandId:
			//     Type for context menu commands.
			//
			//   eventFlags:
			//     Cef event flags.
			//
			// Rückgabewert:
			//     Return true to indicate that the menu will be dismissed regardless of whether
			//     OnContextMenuDismissed is subsequently called or will cancel the cav/cas response
			//     in ResourceRequestHandler.
			//     Returns true if the command was handled or false to let the default implementation
			//     handle it.
			public bool OnContextMenuCommand(IWBIWebBrowser browserControl, IWBIBrowser browser, IWBIFrame frame, IWBIContextMenuParams parameters, WBICefMenuCommand commandId, WBICefEventFlags eventFlags)
			{
				return false;
			}
			//
			// Zusammenfassung:
			//     Called when the context menu is dismissed irregardless of whether the menu
			//     was empty or a command was selected.
			//
			// ?bergabeparameter:
			//   browserControl:
			//     Control that raised the event.
			//
			//   browser:
			//     A web browser wrapper.
			//
			//   frame:
			//     A frame.
			public void OnContextMenuDismissed(IWBIWebBrowser browserControl, IWBIBrowser browser, IWBIFrame frame)
			{
			}
			//
			// Zusammenfassung:
			//     Called to allow custom display of the context menu. the user.
			//
			// ?bergabeparameter:
			//   chromiumWebBrowser:
			//     Control that raised the event.
			//
			//   browser:
			//     A web browser wrapper.
			//
			//   frame:
			//     A frame.
			//
			//   parameters:
			//     Provides information about the context menu state.
			//
			//   model:
			//     contains the context menu D.
			//
			//   callback:
			//     Contains the continuation and cancel method calls to run or cancel the request.
			//
			// Rückgabewert:
			//     To cancel display of the default context menu call Cancel If a custom context
			//     menu is displayed return true, return false to use the default implementation.
			public bool RunContextMenu(IWBIWebBrowser browserControl, IWBIBrowser browser, IWBIFrame frame, IWBIContextMenuParams parameters, IWBIMenuModel model, IWBIRunContextMenuCallback callback)
			{
				// Cancelling the menu and returning true means no context menu is ever shown.
				callback.Cancel();
				return true;
			}
			
		}
		
		/// <summary>
		/// Object to be bound to js context for assigned name</summary>
		private class BoundObjectProgrammingSystemAccess
		{
			private BrowserOnlineContext _context;
			// extId for target socket communication 
			private uint _extId = UInt32.MaxValue;
			
			internal BoundObjectProgrammingSystemAccess(BrowserOnlineContext context)
			{
				Debug.Assert(context != null, "context != null");
				_context = context;
			}

			/// <summary>
			/// Gets external ID for visu connection (externId) </summary>
			internal uint ExternId
			{
				get
				{
					return _extId;
				}
			}

			/// <summary>
			/// Called when an error occurred</summary>
			/// <param name="splash">Parameter currently not used.</param>
			/// <param name="error">Contains an error message.</param>
			public void errorOccurred(string splash, string error)
			{
				Utilities.InvokeInPrimaryAsync(() =>
				{
					ApplicationState state = ApplicationState.None;
					Common.IsApplicationOnline(_context.AppliationGuid, ref state);
					// If the application is still running, the error is treated as a temporary
					// break and the page is reloaded. The editor does not switch offline in that
					// case.
					if (state == ApplicationState.Run)
					{
						// App is still running - pressumably an autonomous restart the port
						_context.Browser.Reload();
						return;
					}
	
					if (!_context.Closed)
					{ 
						APEnvironment.MessageStorage.AddMessage(VisualMessageCategory.Singleton, new VisualMessage(Severity.Error, error, _context.HostEd.ObjectGuid, _context.HostEd.ProjectHandle));
						_context.HostEd.SwitchToWebbrowserOfflineMode();
					}
				});
			}
			
			/// <summary>
			/// Called when the external Id in a valid form is received </summary>
			/// <param name="externId"></param>
			public void notifyValidExternId(double externId)
			{
				// The id arrives as a JavaScript number, which is why it is passed as a double. It
				// is truncated to uint.
				_extId = (uint)externId;
			}
			
			/// <summary>
			/// Set visu name taken from url string 
			/// </summary>
			/// <param name="visu">Contains the path and name of the webvisualization.</param>
			public void setVisualizationName(string visu)
			{
				Utilities.InvokeInPrimaryAsync(() =>
				{
					VisualEditor visuEd = _context.HostEd.VisualEditor as VisualEditor;
					Debug.Assert(visuEd != null, "visualEd != null");
					visuEd.SetOnlineVisualizationName(visu, _context.AppliationGuid);
				});
			}
		}
		
		#endregion
	};
}
