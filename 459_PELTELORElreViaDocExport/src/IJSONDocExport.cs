/*
 * Declares one export call that returns a string for a project handle, externals path and
 * Formatting.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DocExport
{
    [ReleasedInterface]
    public interface IJSONDocExport
    {
        string Export(int nProjectHandle, string stExternalsPath, Formatting formatting);
    }
}
