/*
 * Supplies additional PLCopenXML data for the body of a CFC item during export, with an export
 * reporter passed in.
 */
using System;
using PELTELOR.ElreVia.PLCopenXML;

namespace PELTELOR.ElreVia.CFCObject
{
    [Core.Components.ReleasedInterface]
    public interface IPLCopenXMLAddDataProviderCFC
    {
        IData[] GetAddDataObjectCFCBody(string stElement, int nProjectHandle, Guid objGuid, ICFCItem item,
            IPLCopenXMLExportReporter reporter);
    }
}
