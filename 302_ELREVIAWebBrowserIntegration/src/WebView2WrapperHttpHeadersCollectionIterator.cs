/*
 * Adapts a WebView2 header iterator to the wrapper's iterator interface and to non-generic
 * IEnumerator, forwarding each member straight to the held
 * CoreWebView2HttpHeadersCollectionIterator. Disposing the adapter disposes that core iterator, so
 * one adapter owns one core iterator.
 */
using System;
using System.Collections;
using ELREVIA.WebView2Wrapper;
using Microsoft.Web.WebView2.Core;

namespace ELREVIA.WebBrowserIntegration
{
    public class WebView2WrapperHttpHeadersCollectionIterator : IWebView2WrapperHttpHeadersCollectionIterator, IDisposable, IEnumerator
    {
        readonly CoreWebView2HttpHeadersCollectionIterator _iterator;

        public WebView2WrapperHttpHeadersCollectionIterator(CoreWebView2HttpHeadersCollectionIterator iterator)
        {
            _iterator = iterator;
        }

        public bool HasCurrentHeader => _iterator.HasCurrentHeader;

        public object Current => _iterator.Current;

        public bool MoveNext()
        {
            return _iterator.MoveNext();
        }

        public void Reset()
        {
            _iterator.Reset();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The core iterator is released only on the disposing path; a call with false does
        /// nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                _iterator.Dispose();
            }
        }
    }
}
