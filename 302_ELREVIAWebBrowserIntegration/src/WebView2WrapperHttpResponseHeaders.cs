/*
 * Exposes a WebView2 response's headers through the wrapper interface in the same forwarding style
 * as the request wrapper, but it adds values with AppendHeader and has no set or remove. The core
 * object stays reachable inside this assembly through the internal Headers property. Each iterator
 * method wraps a new core iterator in a disposable adapter.
 */
using ELREVIA.WebView2Wrapper;
using Microsoft.Web.WebView2.Core;

namespace ELREVIA.WebBrowserIntegration
{
    public class WebView2WrapperHttpResponseHeaders : IWebView2WrapperHttpResponseHeaders
    {
        internal CoreWebView2HttpResponseHeaders Headers { get; private set; }

        public WebView2WrapperHttpResponseHeaders(CoreWebView2HttpResponseHeaders headers)
        {
            Headers = headers;
        }

        /// <summary>
        /// Adds this value alongside any existing values of the same name rather than replacing
        /// them.
        /// </summary>
        public void AppendHeader(string name, string value)
        {
            Headers.AppendHeader(name, value);
        }

        public bool Contains(string name)
        {
            return Headers.Contains(name);
        }

        public IWebView2WrapperHttpHeadersCollectionIterator GetEnumerator()
        {
            return new WebView2WrapperHttpHeadersCollectionIterator(Headers.GetEnumerator());
        }

        public string GetHeader(string name)
        {
            return Headers.GetHeader(name);
        }

        public IWebView2WrapperHttpHeadersCollectionIterator GetHeaders(string name)
        {
            return new WebView2WrapperHttpHeadersCollectionIterator(Headers.GetHeaders(name));
        }

        public IWebView2WrapperHttpHeadersCollectionIterator GetIterator()
        {
            return new WebView2WrapperHttpHeadersCollectionIterator(Headers.GetIterator());
        }
    }
}
