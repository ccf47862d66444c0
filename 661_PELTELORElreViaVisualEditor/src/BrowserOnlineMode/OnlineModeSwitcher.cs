using Microsoft.Web.WebView2.Core;
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualEditor.BrowserOnlineMode
{

    /// <summary>
    /// Class for switching between CEF or webview2-based OnlineMode 
    /// </summary>
    internal class OnlineModeSwitcher : IDisposable
    {
        /// <summary>Already disposed</summary>
        private bool disposedValue;

        /// <summary>
        /// <see cref="IBrowserOnlineMode"/> object 
        /// by default webview2 = <see cref="BrowserOnlineModeWebview2"/>,
        /// by failure CEF = <see cref="BrowserOnlineModeCEF"/>
        /// </summary>
        private readonly IBrowserOnlineMode _bom;

        #region construction
        /// <summary>
        /// Instantiate appropriate online mode(Browser: webvieiew2 or CEF)
        /// </summary>
        /// <param name="parent">parent object <see cref="CompoundVisualEditor"/></param>
        /// <param name="onlineAppGuid">Configuration for online interface</param>
        internal OnlineModeSwitcher(CompoundVisualEditor parent, Guid onlineAppGuid)
        {
            // _bom is assigned once here and is never null afterwards: TryCreateBestBrowser either
            // returns a new browser or throws.
            _bom = TryCreateBestBrowser(parent, onlineAppGuid);
        }

        /// <summary>
        /// Trying creation for <see cref="IBrowserOnlineMode"/> object
        /// default webview2 = <see cref="BrowserOnlineModeWebview2"/>,
        /// by failure CEF = <see cref="BrowserOnlineModeCEF"/>
        /// </summary>
        /// <param name="parent">parent object <see cref="CompoundVisualEditor"/></param>
        /// <param name="onlineAppGuid">Configuration for online interface</param>
        /// <returns>Representation of controlling browser</returns>
        private static IBrowserOnlineMode TryCreateBestBrowser(CompoundVisualEditor parent, Guid onlineAppGuid)
        {
            // Only a missing WebView2 runtime falls back to CEF. Any other exception from the
            // WebView2 constructor, or any exception from the CEF constructor, propagates out of
            // the OnlineModeSwitcher constructor.
            try
            {
                return new BrowserOnlineModeWebview2(parent, onlineAppGuid);
            }
            catch (WebView2RuntimeNotFoundException)
            {
                return new BrowserOnlineModeCEF(parent, onlineAppGuid);
            }
        }
        #endregion

        /// <summary>
        /// Forwarded to IBrowserOnlineMode
        /// OnVisibilityChanged for special reasons
        /// </summary>
        /// <param name="bVisible">Whether browser is visible</param>
        internal void OnVisibilityChanged(bool bVisible)
        {
            _bom.OnVisibilityChanged(bVisible);
        }

        /// <summary>
        ///Forwarded from IBrowserOnlineMode control = Browser
        /// </summary>
        internal Control Control => _bom.Control;

        /// <summary>
        /// IBrowserOnlineMode.ZoomFactor
        /// </summary>
        internal float ZoomFactor
        {
            get => _bom.ZoomFactor;
            set => _bom.ZoomFactor = value;
        }

        /// <summary>Forwarded to IBrowserOnlineMode</summary>
        internal bool IsBrowserControl(Control control) 
        {
            return _bom.IsBrowserControl(control);
        }
        #region IDisposable implementation

        /// <summary>Not Public, help for IDisposable</summary>
        /// <param name="disposing">Whether to dispose management objects </param>
        protected virtual void Dispose(bool disposing)
        {
            // Guard makes repeated Dispose calls harmless, so _bom is disposed at most once.
            if (!disposedValue)
            {
                // With disposing false, _bom is not touched.
                if (disposing)
                {
                    _bom.Dispose();
                }

                // Set even when disposing is false, so a later Dispose(true) will no longer
                // dispose _bom.
                disposedValue = true;
            }
        }
        /// <summary>
        /// IDisposable.Dispose
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Called after _bom is released so no finalizer runs for an already disposed object.
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
