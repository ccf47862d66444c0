/*
 * The import counterpart reads additional PLCopenXML data back into a CFC item, with an import
 * reporter passed in.
 */
using PELTELOR.ElreVia.PLCopenXML;

namespace PELTELOR.ElreVia.CFCObject
{
    [Core.Components.ReleasedInterface]
    public interface IPLCopenXMLAddDataReaderCFC
    {
        void ReadAddDataObjectCFCBody(IData[] addData, ICFCItem item, IPLCopenXMLImportReporter reporter);
    }
}
