/*
 * A disposable browsing session. It takes INI-text configuration and a log path, connects and
 * disconnects, browses symbols into a result, and uploads a PLC-side file to the host, reporting
 * success.
 */
using System;

namespace PELTELOR.ElreVia.DataSourcesProviderSymbolic.IecVarAccessBrowse
{
        interface IIecVarAccessBrowsing : IDisposable
    {
        void Configure( string iniContent );
        void SetLogFile( string path );
        void Connect();
        void Disconnect();
        IIecVarAccessBrowseResult Browse();
        bool UploadFile( string sFileNamePlc, string sFileNameHost );
    }
}
