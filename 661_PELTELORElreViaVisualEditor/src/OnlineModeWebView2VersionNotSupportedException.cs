/*
 * An exception for online mode needing a newer WebView2 runtime. The stored minimal version is
 * inserted into a localized format string whenever Message is read.
 */
using System;

namespace PELTELOR.ElreVia.VisualEditor
{
    [Serializable]
    public class OnlineModeWebView2VersionNotSupportedException : ApplicationException
    {
        private readonly string _minimalVersion;

        public OnlineModeWebView2VersionNotSupportedException(string minimalVersion)
        {
            _minimalVersion = minimalVersion;
        }

        public override string Message
        {
            get { return string.Format(Strings.WebView2VersionNotSupportedException, _minimalVersion); }
        }
    }
}
