// The web browser integration's contracts of its Chromium-based browser (IWBI*/WBI*; no part held them): written from
// their one caller, the visual editor's browser online mode (661's BrowserOnlineModeCEF). The integration no longer
// launches such a browser (WebBrowserIntegration.LaunchBrowserForWindowsForms throws; the WebView2 wrapper replaced
// it), so the online mode reports that it is not supported. Called members only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace PELTELOR.ELREVIA.WebBrowserIntegration
{
   /// <summary>The integration's Chromium-based browser and its resource handlers.</summary>
   public interface IWebBrowserIntegration2 : PELTELOR.ElreVia.Core.IWebBrowserIntegration
   {
      IWBIChromiumWebBrowser LaunchBrowserForWindowsForms(string stAddress, object context);
      IWBIResourceHandler ResourceHandlerFromString(string text, string mimeType);
      IWBIResourceHandler ResourceHandlerFromString(string text, Encoding encoding, bool includePreamble, string mimeType);
      IWBIResourceHandler ResourceHandlerFromByteArray(byte[] data, string mimeType);
      IWBIResourceHandler ResourceHandlerForErrorMessage(string message, HttpStatusCode statusCode);
   }

   /// <summary>A browser control: what handlers are handed.</summary>
   public interface IWBIWebBrowser
   {
      void Reload();

      /// <summary>The browser's own control (the keyboard handler sends it the window messages of the keys).</summary>
      object WrappedObject { get; }
   }

   public interface IWBIChromiumWebBrowser : IWBIWebBrowser
   {
      /// <summary>The control the browser shows in (the online mode docks it in the editor).</summary>
      System.Windows.Forms.Control Control { get; }
      IWBIResourceHandlerFactory ResourceHandlerFactory { get; set; }
      IWBIDisplayHandler DisplayHandler { get; set; }
      IWBIKeyboardHandler KeyboardHandler { get; set; }
      IWBIContextMenuHandler MenuHandler { get; set; }
      IWBIJavascriptObjectRepository JavascriptObjectRepository { get; }
      event EventHandler<WBILoadingStateChangedEventArgs> LoadingStateChanged;
      void Load(string url);
      void ExecuteScriptAsync(string script);
      IWBIBrowser GetBrowser();
   }

   /// <summary>The browser behind a control.</summary>
   public interface IWBIBrowser
   {
      void CloseBrowser(bool forceClose);
   }

   public interface IWBIFrame { }

   public interface IWBIJavascriptObjectRepository
   {
      event EventHandler<WBIJavascriptBindingEventArgs> ResolveObject;
      void Register(string name, object objectToBind, bool isAsync, object options);
   }

   public interface IWBIRequest
   {
      string Method { get; }
      string Url { get; }
      IWBIPostData PostData { get; }
   }

   public interface IWBIPostData
   {
      IList<IWBIPostDataElement> Elements { get; }
   }

   public interface IWBIPostDataElement
   {
      WBIPostDataElementType Type { get; }
      byte[] Bytes { get; }
   }

   public enum WBIPostDataElementType
   {
      Bytes
   }

   /// <summary>Tells the browser that an asynchronous request's response is ready (or not coming).</summary>
   public interface IWBICallback : IDisposable
   {
      void Continue();
      void Cancel();
   }

   public interface IWBIResourceHandler { }

   public interface IWBIResourceHandlerFactory
   {
      bool HasHandlers { get; }
      IWBIResourceHandler GetResourceHandler(IWBIWebBrowser browserControl, IWBIBrowser browser, IWBIFrame frame, IWBIRequest request);
   }

   /// <summary>A response the handler fills in when it processes a request.</summary>
   public abstract class WBIResourceHandlerBase : IWBIResourceHandler
   {
      protected WBIResourceHandlerBase()
      {
         Headers = new Dictionary<string, string>();
      }

      public int StatusCode { get; set; }
      public string MimeType { get; set; }
      public long ResponseLength { get; set; }
      public IDictionary<string, string> Headers { get; private set; }
      public Stream Stream { get; set; }
      public bool AutoDisposeStream { get; set; }

      /// <summary>The MIME type of a file extension (".png", "js"); application/octet-stream where none is known.</summary>
      public static string GetMimeType(string extension)
      {
         if (string.IsNullOrEmpty(extension))
            return "application/octet-stream";
         return System.Web.MimeMapping.GetMimeMapping("file." + extension.TrimStart('.'));
      }

      /// <summary>True when the handler takes the request; it calls the callback once the response is filled in.</summary>
      public abstract bool ProcessRequestAsync(IWBIRequest request, IWBICallback callback);
   }

   public interface IWBIDisplayHandler
   {
      void OnAddressChanged(IWBIWebBrowser chromiumWebBrowser, WBIAddressChangedEventArgs addressChangedArgs);
      bool OnAutoResize(IWBIWebBrowser chromiumWebBrowser, IWBIBrowser browser, WBISize newSize);
      bool OnConsoleMessage(IWBIWebBrowser chromiumWebBrowser, WBIConsoleMessageEventArgs consoleMessageArgs);
      void OnFaviconUrlChange(IWBIWebBrowser chromiumWebBrowser, IWBIBrowser browser, IList<string> urls);
      void OnFullscreenModeChange(IWBIWebBrowser chromiumWebBrowser, IWBIBrowser browser, bool fullscreen);
      void OnLoadingProgressChange(IWBIWebBrowser chromiumWebBrowser, IWBIBrowser browser, double progress);
      void OnStatusMessage(IWBIWebBrowser chromiumWebBrowser, WBIStatusMessageEventArgs statusMessageArgs);
      void OnTitleChanged(IWBIWebBrowser chromiumWebBrowser, WBITitleChangedEventArgs titleChangedArgs);
      bool OnTooltipChanged(IWBIWebBrowser chromiumWebBrowser, ref string text);
   }

   public interface IWBIKeyboardHandler
   {
      bool OnKeyEvent(IWBIWebBrowser browserControl, IWBIBrowser browser, WBIKeyType type, int windowsKeyCode, int nativeKeyCode, WBICefEventFlags modifiers, bool isSystemKey);
      bool OnPreKeyEvent(IWBIWebBrowser browserControl, IWBIBrowser browser, WBIKeyType type, int windowsKeyCode, int nativeKeyCode, WBICefEventFlags modifiers, bool isSystemKey, ref bool isKeyboardShortcut);
   }

   public interface IWBIContextMenuHandler
   {
      void OnBeforeContextMenu(IWBIWebBrowser browserControl, IWBIBrowser browser, IWBIFrame frame, IWBIContextMenuParams parameters, IWBIMenuModel model);
      bool OnContextMenuCommand(IWBIWebBrowser browserControl, IWBIBrowser browser, IWBIFrame frame, IWBIContextMenuParams parameters, WBICefMenuCommand commandId, WBICefEventFlags eventFlags);
      void OnContextMenuDismissed(IWBIWebBrowser browserControl, IWBIBrowser browser, IWBIFrame frame);
      bool RunContextMenu(IWBIWebBrowser browserControl, IWBIBrowser browser, IWBIFrame frame, IWBIContextMenuParams parameters, IWBIMenuModel model, IWBIRunContextMenuCallback callback);
   }

   public interface IWBIContextMenuParams { }

   public interface IWBIMenuModel { }

   public interface IWBIRunContextMenuCallback
   {
      void Cancel();
   }

   public enum WBIKeyType
   {
      RawKeyDown,
      KeyUp,
      Char
   }

   /// <summary>The modifier keys of a key or menu event.</summary>
   [Flags]
   public enum WBICefEventFlags
   {
      None = 0
   }

   /// <summary>The command chosen in a context menu.</summary>
   public enum WBICefMenuCommand
   {
   }

   public enum WBILogSeverity
   {
      Debug,
      Info,
      Warning,
      Error
   }

   public struct WBISize
   {
   }

   public class WBILoadingStateChangedEventArgs : EventArgs
   {
   }

   public class WBIJavascriptBindingEventArgs : EventArgs
   {
      public WBIJavascriptBindingEventArgs(IWBIJavascriptObjectRepository objectRepository, string objectName)
      {
         ObjectRepository = objectRepository;
         ObjectName = objectName;
      }

      public IWBIJavascriptObjectRepository ObjectRepository { get; private set; }
      public string ObjectName { get; private set; }
   }

   public class WBIAddressChangedEventArgs : EventArgs
   {
   }

   public class WBIConsoleMessageEventArgs : EventArgs
   {
      public WBILogSeverity Level { get; set; }
      public string Message { get; set; }
   }

   public class WBIStatusMessageEventArgs : EventArgs
   {
   }

   public class WBITitleChangedEventArgs : EventArgs
   {
   }
}
