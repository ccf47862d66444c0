/*
 * Wraps a WebView2 deferral so callers can hold a web resource request open and release it with
 * either Complete or Dispose. The _completed flag makes Dispose do nothing after Complete, so a
 * completed deferral is not completed again on disposal, and the null-conditional calls tolerate a
 * missing core deferral.
 */
using System;
using ELREVIA.WebView2Wrapper;
using Microsoft.Web.WebView2.Core;

namespace ELREVIA.WebBrowserIntegration
{
    public class WebView2WrapperWebResourceDeferral : IWebView2WrapperWebResourceDeferral, IDisposable
    {
        private readonly CoreWebView2Deferral _coreWebView2Deferral;
        private bool _completed;

        public WebView2WrapperWebResourceDeferral(CoreWebView2Deferral coreWebView2Deferral)
        {
            _coreWebView2Deferral = coreWebView2Deferral;
        }

        public void Complete()
        {
            _completed = true;
            _coreWebView2Deferral?.Complete();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing && !_completed)
            {
                _completed = true;
                _coreWebView2Deferral?.Complete();
            }
        }
    }
}
