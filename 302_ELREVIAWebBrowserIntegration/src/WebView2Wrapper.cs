/*
 * Hosts a WebView2 browser control inside a WinForms panel and exposes it through the wrapper's
 * own settings, event and argument types. LoadHtml and OpenUrl store the start content and call
 * LoadBrowserAsync, which creates the control and one shared environment on demand, applies
 * settings, subscribes to core events on a new control and then navigates. Core events are copied
 * into wrapper argument objects and forwarded, and Cancel, Handled or Response values set by the
 * host are copied back. NavigationStarting and NavigationCompleted share the loading flags and the
 * redirection id, and a failed navigation loads an error page. ResetBrowser unsubscribes and
 * disposes the control but keeps the environment.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using ELREVIA.WebView2Wrapper;
using Microsoft.Web.WebView2.WinForms;
using Microsoft.Web.WebView2.Core;

namespace ELREVIA.WebBrowserIntegration
{
	// =============================================================
	/// <summary>
	/// Component interface
	/// </summary>
	[TypeGuid("{40F797E6-7C26-4C30-B0B4-3AD538FBEDD8}")]
	public class WebView2Wrapper : IWebView2Wrapper
	{
		// --------------------------------------------------------------
		#region private constants

		internal WebView2 _webview2 = null;
		/// <summary>
		/// Created once by LoadBrowserAsync and reused for every later control. ResetBrowser does
		/// not clear it, so a control created after a reset gets the language and browser arguments
		/// from the first creation.
		/// </summary>
		internal CoreWebView2Environment _webview2Environment = null;

		/// <summary>
		/// Stable host surface returned by Control; WebView2 instances are added to and removed
		/// from it, so the host keeps the same reference across resets.
		/// </summary>
		readonly Control _containerPanel = new Panel();

		readonly string _userBrowserDataFolder;
		/// <summary>
		/// Read once per instance, so later option changes are not seen here; also used to match
		/// the host in basic authentication challenges.
		/// </summary>
		readonly string _stProxyServer = OptionsHelper.ProxyUri;
		readonly bool _bUseProxy;

		string _startHtml = string.Empty;
		string _startUrl = string.Empty;
		string _pageLoadErrorHtml = string.Empty;
		internal bool _pageLoadSuccess = false;
		internal bool _pageLoading = false;
		internal bool _loadingErrorHtml = false;
		/// <summary>
		/// NavigationId of the last navigation that started as a redirect, or 0 after a normal
		/// start or a completed navigation; NavigationCompleted treats a matching id as a
		/// redirected, successful navigation.
		/// </summary>
		ulong _currentRedirectionId = 0;

		bool _acceleratorKeysEnabled = true;
		bool _builtInErrorPageEnabled = false;
		bool _defaultScriptDialogsEnabled = true;
		bool _contextMenusEnabled = true;
		bool _devToolsEnabled = false;
		bool _generalAutofillEnabled = true;
		/// <summary>
		/// Cast by value to CoreWebView2PdfToolbarItems when applied, so each wrapper flag must
		/// have the same numeric value as its core counterpart.
		/// </summary>
		WebView2WrapperPdfToolbarItems _hiddenPdfToolbarItems = WebView2WrapperPdfToolbarItems.Save | WebView2WrapperPdfToolbarItems.Print | WebView2WrapperPdfToolbarItems.EmbeddedPdfViewerFindBar | WebView2WrapperPdfToolbarItems.ZoomControl | WebView2WrapperPdfToolbarItems.BookmarksViewButton | WebView2WrapperPdfToolbarItems.PageSelectorText | WebView2WrapperPdfToolbarItems.MoreSettingsMenu | WebView2WrapperPdfToolbarItems.RotatePagesButton;
		bool _hostObjectsAllowed = true;
		bool _passwordAutosaveEnabled = true;
		bool _pinchZoomEnabled = true;
		bool _scriptEnabled = true;
		bool _statusBarEnabled = true;
		bool _swipeNavigationEnabled = true;
		string _userAgent = string.Empty;
		bool _webMessageEnabled = true;
		bool _zoomControlEnabled = true;

		#endregion
		// --------------------------------------------------------------
		#region constructor

		/// <summary>
		/// Constructor
		/// </summary>
		public WebView2Wrapper()
		{
			// A proxy is used only when the option is on and a proxy URI is set; the choice also
			// selects the browser data folder.
			_bUseProxy = OptionsHelper.UseProxySettings && !string.IsNullOrEmpty(_stProxyServer);
			_userBrowserDataFolder = WebBrowserHelper.GetBrowserOptionsFolder(_bUseProxy);
			if (!Directory.Exists(_userBrowserDataFolder))
			{
				// create folder
				Directory.CreateDirectory(_userBrowserDataFolder);
			}
		}

		#endregion
		// --------------------------------------------------------------
		#region Public methods

		/// <summary>
		/// WebBrowser Control-Object
		/// </summary>
		public Control Control => _containerPanel;

		/// <summary>
		/// The getter builds a new snapshot on each call, so changing the returned object has no
		/// effect until it is assigned back.
		/// </summary>
		public WebView2WrapperSettings Settings
		{
			get
			{
				return new WebView2WrapperSettings()
				{
					AcceleratorKeysEnabled = _acceleratorKeysEnabled,
					BuiltInErrorPageEnabled = _builtInErrorPageEnabled,
					ContextMenusEnabled = _contextMenusEnabled,
					DefaultScriptDialogsEnabled = _defaultScriptDialogsEnabled,
					DevToolsEnabled = _devToolsEnabled,
					GeneralAutofillEnabled = _generalAutofillEnabled,
					HiddenPdfToolbarItems = _hiddenPdfToolbarItems,
					HostObjectsAllowed = _hostObjectsAllowed,
					PasswordAutosaveEnabled = _passwordAutosaveEnabled,
					PinchZoomEnabled = _pinchZoomEnabled,
					ScriptEnabled = _scriptEnabled,
					StatusBarEnabled = _statusBarEnabled,
					SwipeNavigationEnabled = _swipeNavigationEnabled,
					UserAgent = _userAgent,
					WebMessageEnabled = _webMessageEnabled,
					ZoomControlEnabled = _zoomControlEnabled
				};
			}

			// Values are always stored, so LoadBrowserAsync can apply them to a control that does
			// not exist yet.
			set
			{
				_acceleratorKeysEnabled = value.AcceleratorKeysEnabled;
				_builtInErrorPageEnabled = value.BuiltInErrorPageEnabled;
				_contextMenusEnabled = value.ContextMenusEnabled;
				_defaultScriptDialogsEnabled = value.DefaultScriptDialogsEnabled;
				_devToolsEnabled = value.DevToolsEnabled;
				_generalAutofillEnabled = value.GeneralAutofillEnabled;
				_hiddenPdfToolbarItems = value.HiddenPdfToolbarItems;
				_hostObjectsAllowed = value.HostObjectsAllowed;
				_passwordAutosaveEnabled = value.PasswordAutosaveEnabled;
				_pinchZoomEnabled = value.PinchZoomEnabled;
				_scriptEnabled = value.ScriptEnabled;
				_statusBarEnabled = value.StatusBarEnabled;
				_swipeNavigationEnabled = value.SwipeNavigationEnabled;
				_userAgent = value.UserAgent;
				_webMessageEnabled = value.WebMessageEnabled;
				_zoomControlEnabled = value.ZoomControlEnabled;

				// Pushed to the live browser only once its core is initialized; before that,
				// LoadBrowserAsync applies the stored values when it creates a new control.
				if (_webview2?.CoreWebView2?.Settings != null)
				{
					_webview2.CoreWebView2.Settings.AreBrowserAcceleratorKeysEnabled = _acceleratorKeysEnabled;
					_webview2.CoreWebView2.Settings.IsBuiltInErrorPageEnabled = _builtInErrorPageEnabled;
					_webview2.CoreWebView2.Settings.AreDefaultContextMenusEnabled = _contextMenusEnabled;
					_webview2.CoreWebView2.Settings.AreDefaultScriptDialogsEnabled = _defaultScriptDialogsEnabled;
					_webview2.CoreWebView2.Settings.AreDevToolsEnabled = _devToolsEnabled;
					_webview2.CoreWebView2.Settings.IsGeneralAutofillEnabled = _generalAutofillEnabled;
					_webview2.CoreWebView2.Settings.HiddenPdfToolbarItems = (CoreWebView2PdfToolbarItems)_hiddenPdfToolbarItems;
					_webview2.CoreWebView2.Settings.AreHostObjectsAllowed = _hostObjectsAllowed;
					_webview2.CoreWebView2.Settings.IsPasswordAutosaveEnabled = _passwordAutosaveEnabled;
					_webview2.CoreWebView2.Settings.IsPinchZoomEnabled = _pinchZoomEnabled;
					_webview2.CoreWebView2.Settings.IsScriptEnabled = _scriptEnabled;
					_webview2.CoreWebView2.Settings.IsStatusBarEnabled = _statusBarEnabled;
					_webview2.CoreWebView2.Settings.IsSwipeNavigationEnabled = _swipeNavigationEnabled;
					_webview2.CoreWebView2.Settings.UserAgent = _userAgent;
					_webview2.CoreWebView2.Settings.IsWebMessageEnabled = _webMessageEnabled;
					_webview2.CoreWebView2.Settings.IsZoomControlEnabled = _zoomControlEnabled;
				}
			}
		}

		/// <summary>
		/// Check, if the browser has at least the given version and print its current version otherwise
		/// </summary>
		/// <param name="minimalVersion"></param>
		/// <returns></returns>
		public bool HasBrowserRequiredVersion(string minimalVersion)
		{
			// An empty requirement is met without querying the installed runtime.
			if (string.IsNullOrEmpty(minimalVersion))
				return true;

			string v = CoreWebView2Environment.GetAvailableBrowserVersionString();

			// A negative result means the installed runtime is older than the requirement.
			int comparisonResult = CoreWebView2Environment.CompareBrowserVersions(v, minimalVersion);
			if (comparisonResult < 0)
			{
				Console.WriteLine($"CoreWebView2Environment has version '{v}' and not expected '{minimalVersion}'.");
				return false;
			}
			else
				return true;
		}

		/// <summary>
		/// Opens HTML-File
		/// </summary>
		public void LoadHtml(string htmlContent)
		{
			try
			{
				// The URL is cleared so a stale one is not used; LoadBrowserAsync prefers HTML
				// over a URL anyway.
				_startHtml = htmlContent;
				_startUrl = string.Empty;
				// Not awaited, so this returns before the browser is ready; LoadBrowserAsync
				// catches and logs its own exceptions.
				LoadBrowserAsync();
			}
			catch
			{
				_pageLoading = false;
				_pageLoadSuccess = false;
			}
		}

		/// <summary>
		/// Opens a Given Url
		/// </summary>
		public void OpenUrl(string url)
		{
			try
			{
				_startHtml = string.Empty;
				// The HTML is cleared because LoadBrowserAsync would otherwise navigate to it
				// instead of the URL.
				_startUrl = url;
				LoadBrowserAsync();
			}
			catch
			{
				_pageLoading = false;
				_pageLoadSuccess = false;
			}
		}

		/// <summary>
		/// Resets the WebBrowser-Object
		/// </summary>
		public void ResetBrowser()
		{
			// Does nothing when no control exists; the shared environment is kept for the next
			// LoadBrowserAsync.
			if (_webview2 != null)
			{
				try
				{
					if (_webview2.CoreWebView2 != null)
					{
						// The authentication handler is removed even though it is only added with
						// a proxy; removing an unsubscribed handler does nothing.
						_webview2.CoreWebView2.HistoryChanged -= WebBrowser_HistoryChanged;
						_webview2.CoreWebView2.SourceChanged -= WebBrowser_SourceChanged;
						_webview2.CoreWebView2.NavigationStarting -= WebBrowser_NavigationStarting;
						_webview2.CoreWebView2.NavigationCompleted -= WebBrowser_NavigationCompleted;
						_webview2.CoreWebView2.DownloadStarting -= WebBrowser_DownloadStarting;
						_webview2.CoreWebView2.WebResourceRequested -= WebBrowser_WebResourceRequested;
						_webview2.CoreWebView2.BasicAuthenticationRequested -= CoreWebView2_BasicAuthenticationRequested;
					}

					// The control is detached from the panel before it is disposed.
					foreach (Control ctrl in _containerPanel.Controls)
						_containerPanel.Controls.Remove(ctrl);

					_webview2.Dispose();
				}
				catch (Exception ex)
				{
					Console.WriteLine($"ResetBrowser: Exception '{ex.Message}' occurred when resetting browser: {ex.StackTrace}");
				}
				finally
				{
					// Cleared even when disposal throws, so the next LoadBrowserAsync builds a
					// fresh control.
					_webview2 = null;
				}
			}
		}

		/// <summary>
		/// Map local folder to website name
		/// </summary>
		/// <param name="folderPath">Local folder with the files</param>
		/// <param name="hostName">name of the website</param>
		public void MapFolderToVirtualHostName(string folderPath, string hostName)
		{
			// Ignored for empty arguments, and a no-op until LoadBrowserAsync has initialized the
			// core; a control created after a reset does not carry over earlier mappings.
			if (string.IsNullOrEmpty(folderPath) || string.IsNullOrEmpty(hostName))
				return;

			_webview2?.CoreWebView2?.SetVirtualHostNameToFolderMapping(hostName, folderPath, CoreWebView2HostResourceAccessKind.Allow);
		}

		/// <summary>
		/// Adds a C# object or a COM object to the script of the WebBrowser.
		/// </summary>
		/// <param name="name">Name to be added to the WebBrowser's script.</param>
		/// <param name="rawObject">C# object or a COM object to be added to the WebBrowser's script.</param>
		public void AddHostObjectToScript(string name, object rawObject)
		{
			if (string.IsNullOrEmpty(name) || rawObject == null)
				return;

			// A no-op before the core is initialized; scripts can reach the object only while
			// AreHostObjectsAllowed is on.
			_webview2?.CoreWebView2?.AddHostObjectToScript(name, rawObject);
		}

		/// <summary>
		/// Executes the given JavaScript in the webbrowser
		/// </summary>
		public async void ExecuteScript(string script)
		{
			// Fire-and-forget: callers poll ScriptRunning and ScriptResult. The result is cleared
			// first, so it stays empty when no control exists, scripts are disabled or execution
			// throws.
			ScriptResult = string.Empty;
			if (_webview2 == null)
			{
				ScriptRunning = false;
				return;
			}

			if (_scriptEnabled)
			{
				ScriptRunning = true;
				object o = null;
				try
				{
					// WebView2 returns the script's result as JSON text, e.g. "1+1" gives 2 and a
					// string result comes back with quotes.
					o = await _webview2.ExecuteScriptAsync(script);
				}
				catch (Exception ex)
				{
					Console.WriteLine($"ExecuteScript: Exception '{ex.Message}' occurred: {ex.StackTrace}");
				}

				if (o != null)
				{
					ScriptResult = o.ToString();
				}

				ScriptRunning = false;
			}
			else
				ScriptRunning = false;
		}

		/// <summary>
		/// Executes the given JavaScript in the webbrowser asynchronously
		/// </summary>
		public Task<string> ExecuteScriptAsync(string script)
		{
			// Unlike ExecuteScript, a disabled script setting is reported by throwing instead of
			// returning silently.
			if (!_scriptEnabled)
				throw new InvalidOperationException("Scripts are not enabled");

			return _webview2?.ExecuteScriptAsync(script);
		}

		/// <summary>
		/// Indicates a running script
		/// </summary>
		public bool ScriptRunning
		{
			get;
			private set;
		}

		/// <summary>
		/// Result of the last script-execution
		/// </summary>
		public string ScriptResult
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets a value indicating whether the WebBrower can go back to the previous url.
		/// </summary>
		/// <returns>true if the WebBrower can go back to the previous url</returns>
		public bool CanGoBack => _webview2?.CanGoBack ?? false;

		/// <summary>
		/// Go the previous url.
		/// </summary>
		public void Back()
		{
			_webview2?.GoBack();
		}

		/// <summary>
		/// Gets a value indicating whether the WebBrowser can go forward to the next url.
		/// </summary>
		/// <returns>true if the WebBrowser can go forward to the next url</returns>
		public bool CanGoForward => _webview2?.CanGoForward ?? false;

		/// <summary>
		/// Go the next url.
		/// </summary>
		public void Forward()
		{
			_webview2?.GoForward();
		}

		/// <summary>
		/// Refresh the current url.
		/// </summary>
		public void Reload()
		{
			_webview2?.Reload();
		}

		/// <summary>
		/// Page to show if the target page isn't available
		/// </summary>
		public string PageLoadErrorHtml
		{
			get
			{
				// Loaded once from the embedded resource and cached; assigning null or empty makes
				// the next read reload the resource.
				if (string.IsNullOrEmpty(_pageLoadErrorHtml))
				{
					var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("ELREVIA.WebBrowserIntegration.Resources.UrlNotAccessible.htm");
					stream.Position = 0;
					var sr = new StreamReader(stream);
					// Used as a composite format string, with {0} the web error status and {1} the
					// HTTP status code, so custom HTML needs literal braces doubled.
					_pageLoadErrorHtml = sr.ReadToEnd();
				}

				return _pageLoadErrorHtml;
			}
			set
			{
				_pageLoadErrorHtml = value;
			}
		}
		#endregion
		// --------------------------------------------------------------
		#region Public Events

		event EventHandler<EventArgs> OnHistoryChanged;
		/// <summary>
		/// Explicit accessors wrap private delegates so the internal core handlers can raise them.
		/// </summary>
		public event EventHandler<EventArgs> HistoryChanged
		{
			add
			{
				OnHistoryChanged += value;
			}

			remove
			{
				OnHistoryChanged -= value;
			}
		}

		event EventHandler<WebView2WrapperSourceChangedEventArgs> OnSourceChanged;
		public event EventHandler<WebView2WrapperSourceChangedEventArgs> SourceChanged
		{
			add
			{
				OnSourceChanged += value;
			}

			remove
			{
				OnSourceChanged -= value;
			}
		}

		event EventHandler<WebView2WrapperNavigationStartingEventArgs> OnNavigationStarting;
		public event EventHandler<WebView2WrapperNavigationStartingEventArgs> NavigationStarting
		{
			add
			{
				OnNavigationStarting += value;
			}

			remove
			{
				OnNavigationStarting -= value;
			}
		}

		event EventHandler<WebView2WrapperNavigationCompletedEventArgs> OnNavigationCompleted;
		public event EventHandler<WebView2WrapperNavigationCompletedEventArgs> NavigationCompleted
		{
			add
			{
				OnNavigationCompleted += value;
			}

			remove
			{
				OnNavigationCompleted -= value;
			}
		}

		event EventHandler<WebView2WrapperDownloadStartingEventArgs> OnDownloadStarting;
		public event EventHandler<WebView2WrapperDownloadStartingEventArgs> DownloadStarting
		{
			add
			{
				OnDownloadStarting += value;
			}

			remove
			{
				OnDownloadStarting -= value;
			}
		}

		event EventHandler<WebView2WrapperWebResourceRequestedEventArgs> OnWebResourceRequested;
		public event EventHandler<WebView2WrapperWebResourceRequestedEventArgs> WebResourceRequested
		{
			add
			{
				OnWebResourceRequested += value;
			}

			remove
			{
				OnWebResourceRequested -= value;
			}
		}

		#endregion
		// --------------------------------------------------------------
		#region Public methods

		public void OpenDevToolsWindow()
		{
			_webview2?.CoreWebView2?.OpenDevToolsWindow();
		}

		/// <summary>
		/// Control is created only when none exists or its core is not initialized; settings and
		/// handlers are applied only to such a new control, so reused controls are not subscribed
		/// twice.
		/// </summary>
		public async Task LoadBrowserAsync()
		{
			string type = "nothing";
			string value = "--";

			try
			{
				string arguments = string.Empty;
				if (_bUseProxy)
				{
					arguments += " --proxy-server=\"" + _stProxyServer.TrimEnd('/') + "\"";
				}

				arguments += " --disable-features=msSmartScreenProtection";


				if (_webview2 != null)
				{
					// Cancels any navigation still running on a reused control before the next one
					// starts.
					_webview2.Stop();
				}

				// Built on every call but used only when the environment is first created.
				var environmentOptions = new CoreWebView2EnvironmentOptions(null, null, null, false, null)
				{
					ExclusiveUserDataFolderAccess = false,
					Language = GetLanguageCode(),
					AdditionalBrowserArguments = arguments
				};

			    bool bNewControl = false;
				if (_webview2?.CoreWebView2 == null)
				{
					// remove anything which may have been added from previous navigations
					foreach (Control ctrl in _containerPanel.Controls)
						_containerPanel.Controls.Remove(ctrl);

					// Data folder and arguments match those given to the environment.
					var properties = new CoreWebView2CreationProperties()
					{
						AdditionalBrowserArguments = arguments,
						BrowserExecutableFolder = null,
						Language = null,
						UserDataFolder = _userBrowserDataFolder
					};

					_webview2 = new WebView2();
					_containerPanel.Controls.Add(_webview2);
					_containerPanel.BackColor = Color.White;
					_webview2.Size = _containerPanel.Size;
					_webview2.Dock = DockStyle.Fill;
					_webview2.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right;
					_webview2.DefaultBackgroundColor = Color.White;
					_webview2.CreationProperties = properties;
					_webview2.Name = "_webBrowser";
					_webview2.TabIndex = 1;
					_webview2.ZoomFactor = 1;
					bNewControl = true;
				}

				// The environment is created once per wrapper and shared by every control it
				// creates.
				if (_webview2Environment == null)
				{
					var creationTask = CoreWebView2Environment.CreateAsync(null, _userBrowserDataFolder, environmentOptions);
					_webview2Environment = await creationTask;
				}

				// Attaches the control to the shared environment; for a control already
				// initialized with it, this completes without creating a new core.
				await _webview2?.EnsureCoreWebView2Async(_webview2Environment);
				if (bNewControl)
				{
					if (_webview2?.CoreWebView2?.Settings != null)
					{
						_webview2.CoreWebView2.Settings.AreBrowserAcceleratorKeysEnabled = _acceleratorKeysEnabled;
						_webview2.CoreWebView2.Settings.IsBuiltInErrorPageEnabled = _builtInErrorPageEnabled;
						_webview2.CoreWebView2.Settings.AreDefaultContextMenusEnabled = _contextMenusEnabled;
						_webview2.CoreWebView2.Settings.AreDefaultScriptDialogsEnabled = _defaultScriptDialogsEnabled;
						_webview2.CoreWebView2.Settings.AreDevToolsEnabled = _devToolsEnabled;
						_webview2.CoreWebView2.Settings.IsGeneralAutofillEnabled = _generalAutofillEnabled;
						_webview2.CoreWebView2.Settings.HiddenPdfToolbarItems = (CoreWebView2PdfToolbarItems)_hiddenPdfToolbarItems;
						_webview2.CoreWebView2.Settings.AreHostObjectsAllowed = _hostObjectsAllowed;
						_webview2.CoreWebView2.Settings.IsPasswordAutosaveEnabled = _passwordAutosaveEnabled;
						_webview2.CoreWebView2.Settings.IsPinchZoomEnabled = _pinchZoomEnabled;
						_webview2.CoreWebView2.Settings.IsScriptEnabled = _scriptEnabled;
						_webview2.CoreWebView2.Settings.IsStatusBarEnabled = _statusBarEnabled;
						_webview2.CoreWebView2.Settings.IsSwipeNavigationEnabled = _swipeNavigationEnabled;
						_webview2.CoreWebView2.Settings.UserAgent = _userAgent;
						_webview2.CoreWebView2.Settings.IsWebMessageEnabled = _webMessageEnabled;
						_webview2.CoreWebView2.Settings.IsZoomControlEnabled = _zoomControlEnabled;

						//Monitor the various events.
						_webview2.CoreWebView2.HistoryChanged += WebBrowser_HistoryChanged;
						_webview2.CoreWebView2.SourceChanged += WebBrowser_SourceChanged;
						_webview2.CoreWebView2.NavigationStarting += WebBrowser_NavigationStarting;
						_webview2.CoreWebView2.NavigationCompleted += WebBrowser_NavigationCompleted;
						_webview2.CoreWebView2.DownloadStarting += WebBrowser_DownloadStarting;
						_webview2.CoreWebView2.WebResourceRequested += WebBrowser_WebResourceRequested;
						// Basic authentication is answered only when a proxy is used, and only for
						// the proxy's challenge. Missing credentials are sent as empty strings.
						if (_bUseProxy)
						{
							_webview2.CoreWebView2.BasicAuthenticationRequested += CoreWebView2_BasicAuthenticationRequested;
						}
					}
				}

				// HTML takes precedence; the log preview is at most 120 characters with line
				// breaks turned into spaces, e.g. a 300-character document logs its first 120.
				if (!string.IsNullOrEmpty(_startHtml))
				{
					type = "code";
					value = _startHtml.Substring(0, Math.Min(120, _startHtml.Length)).Replace("\n", " ").Replace("\r", " ");
					_webview2?.CoreWebView2?.NavigateToString(_startHtml);
				}
				else if (!string.IsNullOrEmpty(_startUrl))
				{
					type = "url";
					value = _startUrl; 
					_webview2?.CoreWebView2?.Navigate(_startUrl);
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine($"LoadBrowserAsync: Exception '{ex.Message}' occurred when opening {type}: '{value}'\n{ex.StackTrace}");
				Console.WriteLine($"LoadBrowserAsync: Stacktrace => {ex.StackTrace}");

				// remove anything which may have been added
				foreach (Control ctrl in _containerPanel.Controls)
					_containerPanel.Controls.Remove(ctrl);

				_webview2 = null;
			}
		}

		/// <summary>
		/// Get the two-letter language code of the effective culture for the browser,
		/// "en" if no culture is set.
		/// </summary>
		private string GetLanguageCode()
		{
			// For example, a de-DE culture gives "de".
			CultureInfo culture = ComponentManager.Singleton.EffectiveCulture;
			if (culture != null)
				return culture.TwoLetterISOLanguageName;

			return "en";
		}

		private void CoreWebView2_BasicAuthenticationRequested(object sender, CoreWebView2BasicAuthenticationRequestedEventArgs e)
		{
			// Only the proxy's own challenge gets the proxy credentials; any other server's
			// challenge is left to the default login prompt.
			Uri challenger, proxy;
			if (!Uri.TryCreate(e.Uri, UriKind.Absolute, out challenger)
				|| !Uri.TryCreate(_stProxyServer.Contains("://") ? _stProxyServer : "http://" + _stProxyServer, UriKind.Absolute, out proxy)
				|| !string.Equals(challenger.Host, proxy.Host, StringComparison.OrdinalIgnoreCase))
				return;
			e.Response.UserName = OptionsHelper.ProxyUsername ?? string.Empty;
			e.Response.Password = OptionsHelper.ProxyPassword ?? string.Empty;
		}

		public WebView2WrapperWebResourceResponse CreateWebResourceResponse(Stream stream, System.Net.HttpStatusCode statusCode, string reasonPhrase, string headers)
		{
			// Needs an initialized core; the headers string is passed through raw and the core
			// response is copied into wrapper types.
			var webResource = _webview2.CoreWebView2.Environment.CreateWebResourceResponse(stream, (int)statusCode, reasonPhrase, headers);
			var result = new WebView2WrapperWebResourceResponse()
			{
				Content = webResource.Content,
				StatusCode = (System.Net.HttpStatusCode)webResource.StatusCode,
				ReasonPhrase = webResource.ReasonPhrase,
				Headers = new WebView2WrapperHttpResponseHeaders(webResource.Headers)
			};
			return result;
		}

		public void AddWebResourceRequestedFilter(string uri, WebView2WrapperWebResourceContext context)
		{
			// Needs an initialized core; WebResourceRequested is raised only for requests matching
			// a filter added here.
			_webview2.CoreWebView2.AddWebResourceRequestedFilter(uri, (CoreWebView2WebResourceContext)context);
		}
		#endregion
		// --------------------------------------------------------------
		#region internal events

		void WebBrowser_WebResourceRequested(object sender, CoreWebView2WebResourceRequestedEventArgs e)
		{
			try
			{
				// The deferrer gets the core arguments so the host can complete the response
				// later.
				WebView2WrapperWebResourceRequestedEventArgs eventArgs = new WebView2WrapperWebResourceRequestedEventArgs()
				{
					ResourceContext = (WebView2WrapperWebResourceContext)e.ResourceContext,
					Request = new WebView2WrapperWebResourceRequest()
					{
						Content = e.Request.Content,
						Headers = new WebView2WrapperHttpRequestHeaders(e.Request.Headers),
						Method = e.Request.Method,
						Uri = e.Request.Uri
					},
					Deferrer = new WebView2WrapperWebResourceDeferrer(e)
				};
				// let the host app provide the response
				OnWebResourceRequested?.Invoke(sender, eventArgs);
				if (eventArgs.Response != null)
				{
					// The response is created with no headers and then given each header from the
					// host's collection.
					var webViewResponse = _webview2.CoreWebView2.Environment.CreateWebResourceResponse(eventArgs.Response.Content,
						(int)eventArgs.Response.StatusCode,
						eventArgs.Response.ReasonPhrase,
						string.Empty);
					IWebView2WrapperHttpHeadersCollectionIterator iterator = eventArgs.Response.Headers.GetIterator();
					while (iterator.MoveNext())
					{
						if (iterator.HasCurrentHeader)
						{
							var keyValuePair = (KeyValuePair<string, string>)iterator.Current;
							webViewResponse.Headers.AppendHeader(keyValuePair.Key, keyValuePair.Value);
						}
					}

					e.Response = webViewResponse;
				}
				else
				{
					// Without a host response, an empty 200 response is returned, so a filtered
					// request is answered here and never goes to the network.
					var webViewResponse = _webview2.CoreWebView2.Environment.CreateWebResourceResponse(null, 200, "200", string.Empty);
					e.Response = webViewResponse;
				}
			}
			catch (Exception ex)
			{
				// If this throws, no response is set and WebView2 handles the request normally.
				Console.WriteLine($"WebBrowser_WebResourceRequested: Exception '{ex.Message}' occurred: {ex.StackTrace}");
			}
		}

		void WebBrowser_HistoryChanged(object sender, object e)
		{
			try
			{
				// The core arguments are not passed on; subscribers get an empty EventArgs.
				EventArgs args = new EventArgs();
				OnHistoryChanged?.Invoke(sender, args);
			}
			catch (Exception ex)
			{
				Console.WriteLine($"WebBrowser_HistoryChanged: Exception '{ex.Message}' occurred: {ex.StackTrace}");
			}
		}

		void WebBrowser_SourceChanged(object sender, CoreWebView2SourceChangedEventArgs args)
		{
			try
			{
				if (OnSourceChanged != null)
				{
					WebView2WrapperSourceChangedEventArgs eventArgs = new WebView2WrapperSourceChangedEventArgs()
					{
						IsNewDocument = args.IsNewDocument
					};
					OnSourceChanged.Invoke(sender, eventArgs);
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine($"WebBrowser_SourceChanged: Exception '{ex.Message}' occurred: {ex.StackTrace}");
			}
		}

		void WebBrowser_NavigationStarting(object sender, CoreWebView2NavigationStartingEventArgs args)
		{
			if (args == null)
				return;

			// Cancel is copied in so a navigation already cancelled stays cancelled unless the
			// handling code changes it.
			WebView2WrapperNavigationStartingEventArgs eventArgs = new WebView2WrapperNavigationStartingEventArgs()
			{
				Uri = args.Uri,
				IsUserInitiated = args.IsUserInitiated,
				IsRedirected = args.IsRedirected,
				NavigationId = args.NavigationId,
				Cancel = args.Cancel
			};

			Internal_NavigationStarting(sender, eventArgs);

			// A cancel set by the URL check or by a host handler is applied to the real
			// navigation.
			args.Cancel = eventArgs.Cancel;
		}

		internal void Internal_NavigationStarting(object sender, WebView2WrapperNavigationStartingEventArgs args)
		{
			// Marks a load in progress even when the navigation is cancelled just below.
			_pageLoading = true;
			try
			{
				// URLs failing IsKosherUrl are cancelled without raising the host event and leave
				// the redirection id unchanged.
				if (!WebBrowserHelper.IsKosherUrl(args.Uri))
				{
					args.Cancel = true;
					return;
				}

				// A redirect records its id and a fresh navigation clears it, so only the latest
				// redirect can be matched on completion.
				_currentRedirectionId = args.IsRedirected ? args.NavigationId : 0;

				if (OnNavigationStarting != null)
				{
					// The host sees only Uri and the two flags, and its Cancel value overwrites
					// the one already set.
					WebView2WrapperNavigationStartingEventArgs eventArgs = new WebView2WrapperNavigationStartingEventArgs()
					{
						Uri = args.Uri,
						IsUserInitiated = args.IsUserInitiated,
						IsRedirected = args.IsRedirected
					};

					OnNavigationStarting.Invoke(sender, eventArgs);
					args.Cancel = eventArgs.Cancel;
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine($"WebBrowser_NavigationStarting: Exception '{ex.Message}' occurred: {ex.StackTrace}");
			}
		}

		void WebBrowser_NavigationCompleted(object sender, CoreWebView2NavigationCompletedEventArgs args)
		{
			if (args == null)
				return;

			// A completion counts as redirected when its id matches the recorded redirect start.
			WebView2WrapperNavigationCompletedEventArgs eventArgs = new WebView2WrapperNavigationCompletedEventArgs()
			{
				IsSuccess = args.IsSuccess,                    
				WebErrorStatus = (WebView2WrapperWebErrorStatus)args.WebErrorStatus,
				NavigationId = args.NavigationId,
				HttpStatusCode = args.HttpStatusCode,
				IsRedirected = (args.NavigationId == _currentRedirectionId)
			};

			Internal_NavigationCompleted(sender, eventArgs);
		}

		internal void Internal_NavigationCompleted(object sender, WebView2WrapperNavigationCompletedEventArgs args)
		{
			// A cancelled navigation counts as success, clears the error-page state and passes the
			// original arguments to the host.
			if (args.WebErrorStatus == WebView2WrapperWebErrorStatus.OperationCanceled)
			{
				_pageLoading = false;
				_pageLoadSuccess = true;
				_loadingErrorHtml = false;

				if (OnNavigationCompleted != null)
				{
					OnNavigationCompleted.Invoke(sender, args);
				}

				_currentRedirectionId = 0;
				return;
			}

			// State handling runs only for the first completion after a start; otherwise the host
			// is just notified.
			if (_pageLoading == true)
			{
				_pageLoading = false;

				if (_loadingErrorHtml == true)
				{
					// If the error page itself fails with one of these statuses, loading stops
					// without another attempt and without notifying the host.
					if (args.WebErrorStatus == WebView2WrapperWebErrorStatus.InvalidServerResponse ||
					    args.WebErrorStatus == WebView2WrapperWebErrorStatus.ConnectionAborted ||
					    args.WebErrorStatus == WebView2WrapperWebErrorStatus.TooManyRedirects)
					{
						_pageLoadSuccess = false;
						_loadingErrorHtml = false;
						return;
					}
				}

				// A matching redirect id counts as success even when IsSuccess is false.
				if (args.IsSuccess || (args.NavigationId == _currentRedirectionId))
				{
					_pageLoadSuccess = true;
				}
				else
				{
					_pageLoadSuccess = false;
				}

				if (_pageLoadSuccess == false)
				{
					try
					{
						// If the error page itself failed, it is not reloaded, so an error page
						// cannot keep loading itself.
						if (_loadingErrorHtml)
						{
							return;
						}
						
						_loadingErrorHtml = true;
						// For example, a ConnectionAborted failure with HTTP status 0 loads the
						// error template filled with those two values; the host is not told of the
						// failure, only of the error page's own completion.
						LoadHtml(string.Format(PageLoadErrorHtml, args.WebErrorStatus, args.HttpStatusCode));
					}
					catch (Exception ex)
					{
						Console.WriteLine($"WebBrowser_NavigationCompleted: Exception '{ex.Message}' occurred when trying to open error-page: {ex.StackTrace}");
					}

					// The error page's own navigation events update these flags again.
					_pageLoading = false;
					_pageLoadSuccess = false;
					return;
				}

				// A successful page ends error-page mode.
				_loadingErrorHtml = false;
			}


			try
			{
				if (OnNavigationCompleted != null)
				{
					// The forwarded arguments omit NavigationId and HttpStatusCode.
					WebView2WrapperNavigationCompletedEventArgs eventArgs = new WebView2WrapperNavigationCompletedEventArgs()
					{
						IsSuccess = args.IsSuccess,                    
						WebErrorStatus =  args.WebErrorStatus,         
						IsRedirected = (args.NavigationId == _currentRedirectionId)
					};

					OnNavigationCompleted.Invoke(sender, eventArgs);
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine($"WebBrowser_NavigationCompleted: Exception '{ex.Message}' occurred: {ex.StackTrace}");
			}

			// Cleared so a later navigation with another id is not taken as a redirect.
			_currentRedirectionId = 0;
		}

		private void WebBrowser_DownloadStarting(object sender, CoreWebView2DownloadStartingEventArgs args)
		{
			try
			{
				if (OnDownloadStarting != null)
				{
					// A snapshot of the download, or null when the core has none; changes to it do
					// not flow back.
					WebView2WrapperDownloadOperation operation = null;
					if (args.DownloadOperation != null)
					{
						operation = new WebView2WrapperDownloadOperation()
						{
							EstimatedEndTime = args.DownloadOperation.EstimatedEndTime  ,
							TotalBytesToReceive = args.DownloadOperation.TotalBytesToReceive,
							Uri = args.DownloadOperation.Uri,
							ContentDisposition = args.DownloadOperation.ContentDisposition,
							MimeType = args.DownloadOperation.MimeType,
							BytesReceived = args.DownloadOperation.BytesReceived,
							ResultFilePath = args.DownloadOperation.ResultFilePath,
							State = (WebView2WrapperDownloadState)args.DownloadOperation.State,
							InterruptReason = (WebView2WrapperDownloadInterruptReason)args.DownloadOperation.InterruptReason,
							CanResume = args.DownloadOperation.CanResume
						};
					}

					WebView2WrapperDownloadStartingEventArgs eventArgs = new WebView2WrapperDownloadStartingEventArgs()
					{
						DownloadOperation = operation,
						Cancel = args.Cancel,
						Handled = args.Handled,
						ResultFilePath = args.ResultFilePath                        
					};

					OnDownloadStarting.Invoke(sender, eventArgs);

					// Only Cancel, Handled and ResultFilePath set by the host are copied back to
					// the core download.
					args.Cancel = eventArgs.Cancel;
					args.Handled = eventArgs.Handled;
					args.ResultFilePath = eventArgs.ResultFilePath;                       
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine($"WebBrowser_DownloadStarting: Exception '{ex.Message}' occurred: {ex.StackTrace}");
			}   
		}
		#endregion
	}
}
