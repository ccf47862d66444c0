/*
 * Exposes a WebView2 request's headers through the wrapper interface. Contains, GetHeader,
 * SetHeader and RemoveHeader go straight to the held CoreWebView2HttpRequestHeaders. Each
 * enumerating method wraps the core iterator in a new
 * WebView2WrapperHttpHeadersCollectionIterator, which callers should dispose because that also
 * disposes the core iterator.
 */
using ELREVIA.WebView2Wrapper;
using Microsoft.Web.WebView2.Core;

namespace ELREVIA.WebBrowserIntegration
{
    public class WebView2WrapperHttpRequestHeaders : IWebView2WrapperHttpRequestHeaders
    {
        readonly CoreWebView2HttpRequestHeaders _headers;

        public WebView2WrapperHttpRequestHeaders(CoreWebView2HttpRequestHeaders headers)
        {
            _headers = headers;
        }

        public bool Contains(string name)
        {
            return _headers.Contains(name);
        }

        public IWebView2WrapperHttpHeadersCollectionIterator GetEnumerator()
        {
            return new WebView2WrapperHttpHeadersCollectionIterator(_headers.GetEnumerator());
        }

        public string GetHeader(string name)
        {
            return _headers.GetHeader(name);
        }

        /// <summary>
        /// Returns an iterator over every value sent under this name, where GetHeader returns a
        /// single string.
        /// </summary>
        public IWebView2WrapperHttpHeadersCollectionIterator GetHeaders(string name)
        {
            return new WebView2WrapperHttpHeadersCollectionIterator(_headers.GetHeaders(name));
        }

        public IWebView2WrapperHttpHeadersCollectionIterator GetIterator()
        {
            return new WebView2WrapperHttpHeadersCollectionIterator(_headers.GetIterator());
        }

        public void RemoveHeader(string name)
        {
            _headers.RemoveHeader(name);
        }

        public void SetHeader(string name, string value)
        {
            _headers.SetHeader(name, value);
        }
    }
}
