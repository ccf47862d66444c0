/*
 * Export writes to a path and reports success; GetErrorText yields three ids through out
 * parameters.
 */
using System.Xml;

namespace PELTELOR.ElreVia.VisualElemRepository.Localization
{
    interface ILanguageExporter
    {
        string GetExportFileName();
        bool Export(string stPath);
        bool AppendTextlistRows(XmlTextWriter xmlwriter);
        void GetErrorText(out string stLibraryId, out string stTextlistId, out string stTextId);
    }
}
