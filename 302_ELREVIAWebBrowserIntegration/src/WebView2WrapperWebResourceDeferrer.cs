/*
 * Hands out deferrals for one WebResourceRequested event. Each GetDeferral call takes a new core
 * deferral from the stored args and wraps it, and the caller must complete or dispose that
 * deferral.
 */
using ELREVIA.WebView2Wrapper;
using Microsoft.Web.WebView2.Core;

namespace ELREVIA.WebBrowserIntegration
{
    public class WebView2WrapperWebResourceDeferrer : IWebView2WrapperWebResourceDeferrer
    {
        private readonly CoreWebView2WebResourceRequestedEventArgs _coreArgs;

        public WebView2WrapperWebResourceDeferrer(CoreWebView2WebResourceRequestedEventArgs coreArgs)
        {
            _coreArgs = coreArgs;
        }

        public IWebView2WrapperWebResourceDeferral GetDeferral()
        {
            return new WebView2WrapperWebResourceDeferral(_coreArgs.GetDeferral());
        }
    }
}
