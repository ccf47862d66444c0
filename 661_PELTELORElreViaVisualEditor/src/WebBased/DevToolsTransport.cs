/*
 * Forwards browser console output from a WebView2 control to the debug logger through the DevTools
 * protocol. Attach needs an initialized CoreWebView2 and then waits for the first source change.
 * That handler unsubscribes itself, then subscribes to Runtime.consoleAPICalled before it enables
 * the Runtime domain. Each event's JSON is read into LogData and RemoteObject, and only the first
 * argument's value is logged.
 */
using System;
using System.Threading.Tasks;

using Newtonsoft.Json;

using Microsoft.Web.WebView2.WinForms;
using Microsoft.Web.WebView2.Core;

namespace PELTELOR.ElreVia.VisualEditor.WebBased
{
	public class RemoteObject
	{
		public string type { get; set; }
		public object value { get; set; }
	}

	public class LogData
	{
		public string type { get; set; }
		public RemoteObject[] args { get; set; }
	}

	internal class LogHandler
	{
		private WebView2 _browser;

		internal void Attach(WebView2 browser)
		{
			Guard.NotNull(browser, nameof(browser));
			Guard.NotNull(browser.CoreWebView2, "CoreWebView2");

			this._browser = browser;
            this._browser.SourceChanged += this.OnSourceChanged;
        }

		private async void OnSourceChanged(object sender, CoreWebView2SourceChangedEventArgs e)
		{
			// Unsubscribing first makes the DevTools setup run once, on the first source change
			// only.
			_browser.SourceChanged -= this.OnSourceChanged;
			await this.Init();
		}

		private async Task Init()
		{
			// The receiver is attached before Runtime.enable, so no console event sent once the
			// domain is enabled can arrive without a handler.
			_browser.CoreWebView2.GetDevToolsProtocolEventReceiver("Runtime.consoleAPICalled").DevToolsProtocolEventReceived +=
				this.OnDevToolsProtocolEventReceived;
			await _browser.CoreWebView2.CallDevToolsProtocolMethodAsync("Runtime.enable", "{}");
		}

		private void OnDevToolsProtocolEventReceived(object sender, CoreWebView2DevToolsProtocolEventReceivedEventArgs e)
		{
			JsonSerializerSettings jsonSettings = new JsonSerializerSettings() { MissingMemberHandling = MissingMemberHandling.Ignore };
			LogData log = JsonConvert.DeserializeObject<LogData>(e.ParameterObjectAsJson, jsonSettings);
			if (log != null && log.args != null && log.args.Length > 0 && log.args[0] != null)
			{
				// Only args[0] is logged and any further console arguments are dropped; a null
				// value becomes an empty string through Convert.ToString.
				TimeBasedDebugLogger.LogFromWebBased(Convert.ToString(log.args[0].value));
			}
		}

	}
}
