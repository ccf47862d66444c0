// Stand-in for the platform's embedded-browser contract (the interfaces and data types that the
// browser integration plug-in (302) implements and its callers use); written from those callers.
// The enum values are those of the WebView2 package's own enums, which the plug-in casts to.

using System;
using System.IO;
using System.Net;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core
{
   /// <summary>The older browser integration (a browser launched in a Windows Forms control).</summary>
   [ReleasedInterface]
   public interface IWebBrowserIntegration
   {
      object LaunchBrowserForWindowsForms(string stAddress, object context, object requestHandler);
   }
}

namespace ELREVIA.WebView2Wrapper
{
   public class WebView2WrapperSettings
   {
      public bool AcceleratorKeysEnabled { get; set; }
      public bool BuiltInErrorPageEnabled { get; set; }
      public bool ContextMenusEnabled { get; set; }
      public bool DefaultScriptDialogsEnabled { get; set; }
      public bool DevToolsEnabled { get; set; }
      public bool GeneralAutofillEnabled { get; set; }
      public WebView2WrapperPdfToolbarItems HiddenPdfToolbarItems { get; set; }
      public bool HostObjectsAllowed { get; set; }
      public bool PasswordAutosaveEnabled { get; set; }
      public bool PinchZoomEnabled { get; set; }
      public bool ScriptEnabled { get; set; }
      public bool StatusBarEnabled { get; set; }
      public bool SwipeNavigationEnabled { get; set; }
      public string UserAgent { get; set; }
      public bool WebMessageEnabled { get; set; }
      public bool ZoomControlEnabled { get; set; }
   }

   /// <summary>
   /// The WebView2 package's PDF toolbar flags keep ZoomIn (8) and ZoomOut (16) apart, and also
   /// name SaveAs (4), FitPage (64), PageLayout (128) and FullScreen (2048). This stub has no
   /// member for those four bits, and it joins the two zoom bits into ZoomControl (8 | 16 = 24). So
   /// a package value cast here of 8 alone, or of 4, has no member of its own and prints as a
   /// number, while 24 prints as ZoomControl.
   /// </summary>
   [Flags]
   public enum WebView2WrapperPdfToolbarItems
   {
      None = 0,
      Save = 1,
      Print = 2,
      ZoomControl = 8 | 16,
      RotatePagesButton = 32,
      BookmarksViewButton = 256,
      PageSelectorText = 512,
      EmbeddedPdfViewerFindBar = 1024,
      MoreSettingsMenu = 4096,
   }

   public enum WebView2WrapperWebResourceContext
   {
      All = 0, Document, Stylesheet, Image, Media, Font, Script, XmlHttpRequest, Fetch, TextTrack, EventSource, Websocket, Manifest, SignedExchange, Ping, CspViolationReport, Other,
   }

   public enum WebView2WrapperWebErrorStatus
   {
      Unknown = 0, CertificateCommonNameIsIncorrect, CertificateExpired, ClientCertificateContainsErrors, CertificateRevoked, CertificateIsInvalid, ServerUnreachable, Timeout,
      InvalidServerResponse, ConnectionAborted, ConnectionReset, Disconnected, CannotConnect, HostNameNotResolved, OperationCanceled,
      /// <summary>The redirect failed (too many redirects).</summary>
      TooManyRedirects,
      UnexpectedError, ValidAuthenticationCredentialsRequired, ValidProxyAuthenticationRequired,
   }

   public enum WebView2WrapperDownloadState
   {
      InProgress = 0, Interrupted, Completed,
   }

   public enum WebView2WrapperDownloadInterruptReason
   {
      None = 0, FileFailed, FileAccessDenied, FileNoSpace, FileNameTooLong, FileTooLarge, FileMalicious, FileTransientError, FileBlockedByPolicy, FileSecurityCheckFailed, FileTooShort, FileHashMismatch,
      NetworkFailed, NetworkTimeout, NetworkDisconnected, NetworkServerDown, NetworkInvalidRequest, ServerFailed, ServerNoRange, ServerBadContent, ServerUnauthorized, ServerCertificateProblem, ServerForbidden,
      ServerUnexpectedResponse, ServerContentLengthMismatch, ServerCrossOriginRedirect, UserCanceled, UserShutdown, UserPaused, DownloadProcessCrashed,
   }

   public class WebView2WrapperSourceChangedEventArgs : EventArgs
   {
      public bool IsNewDocument { get; set; }
   }

   public class WebView2WrapperNavigationStartingEventArgs : EventArgs
   {
      public string Uri { get; set; }
      public bool IsUserInitiated { get; set; }
      public bool IsRedirected { get; set; }
      public ulong NavigationId { get; set; }
      public bool Cancel { get; set; }
   }

   public class WebView2WrapperNavigationCompletedEventArgs : EventArgs
   {
      public bool IsSuccess { get; set; }
      public WebView2WrapperWebErrorStatus WebErrorStatus { get; set; }
      public ulong NavigationId { get; set; }
      public int HttpStatusCode { get; set; }
      public bool IsRedirected { get; set; }
   }

   public class WebView2WrapperDownloadOperation
   {
      public DateTime EstimatedEndTime { get; set; }
      public ulong? TotalBytesToReceive { get; set; }
      public string Uri { get; set; }
      public string ContentDisposition { get; set; }
      public string MimeType { get; set; }
      public long BytesReceived { get; set; }
      public string ResultFilePath { get; set; }
      public WebView2WrapperDownloadState State { get; set; }
      public WebView2WrapperDownloadInterruptReason InterruptReason { get; set; }
      public bool CanResume { get; set; }
   }

   public class WebView2WrapperDownloadStartingEventArgs : EventArgs
   {
      public WebView2WrapperDownloadOperation DownloadOperation { get; set; }
      public bool Cancel { get; set; }
      public bool Handled { get; set; }
      public string ResultFilePath { get; set; }
   }

   public class WebView2WrapperWebResourceRequest
   {
      public Stream Content { get; set; }
      public IWebView2WrapperHttpRequestHeaders Headers { get; set; }
      public string Method { get; set; }
      public string Uri { get; set; }
   }

   public class WebView2WrapperWebResourceResponse
   {
      public Stream Content { get; set; }
      public HttpStatusCode StatusCode { get; set; }
      public string ReasonPhrase { get; set; }
      public IWebView2WrapperHttpResponseHeaders Headers { get; set; }
   }

   public class WebView2WrapperWebResourceRequestedEventArgs : EventArgs
   {
      public WebView2WrapperWebResourceContext ResourceContext { get; set; }
      public WebView2WrapperWebResourceRequest Request { get; set; }
      /// <summary>The answer a handler sets; none lets the browser answer an empty page.</summary>
      public WebView2WrapperWebResourceResponse Response { get; set; }
      public IWebView2WrapperWebResourceDeferrer Deferrer { get; set; }
   }

   public interface IWebView2WrapperHttpHeadersCollectionIterator
   {
      bool HasCurrentHeader { get; }
      object Current { get; }
      bool MoveNext();
   }

   public interface IWebView2WrapperHttpRequestHeaders
   {
      bool Contains(string name);
      string GetHeader(string name);
      IWebView2WrapperHttpHeadersCollectionIterator GetHeaders(string name);
      IWebView2WrapperHttpHeadersCollectionIterator GetIterator();
      IWebView2WrapperHttpHeadersCollectionIterator GetEnumerator();
      void RemoveHeader(string name);
      void SetHeader(string name, string value);
   }

   public interface IWebView2WrapperHttpResponseHeaders
   {
      void AppendHeader(string name, string value);
      bool Contains(string name);
      string GetHeader(string name);
      IWebView2WrapperHttpHeadersCollectionIterator GetHeaders(string name);
      IWebView2WrapperHttpHeadersCollectionIterator GetIterator();
      IWebView2WrapperHttpHeadersCollectionIterator GetEnumerator();
   }

   public interface IWebView2WrapperWebResourceDeferrer
   {
      IWebView2WrapperWebResourceDeferral GetDeferral();
   }

   public interface IWebView2WrapperWebResourceDeferral
   {
      void Complete();
   }
}

namespace PELTELOR.ElreVia.Core.Options
{
   /// <summary>Where an option file lies: the user's own option files.</summary>
   public enum OptionFileLocation
   {
      User,
   }

   public partial interface IOptionFileHandler
   {
      /// <summary>The path of the option file of the location.</summary>
      string GetNativeOptionFilePath(OptionFileLocation location);
   }
}
