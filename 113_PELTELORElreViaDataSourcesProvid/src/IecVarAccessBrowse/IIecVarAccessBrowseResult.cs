/*
 * A disposable browse result holding the symbol descriptions found and the applications as
 * strings.
 */
using System;
namespace PELTELOR.ElreVia.DataSourcesProviderSymbolic.IecVarAccessBrowse
{
    interface IIecVarAccessBrowseResult : IDisposable
    {
                IecVarAccessBrowsingSymbolInfo[] VariableInfos { get; }

        string[] GetApplications();
    }
}
