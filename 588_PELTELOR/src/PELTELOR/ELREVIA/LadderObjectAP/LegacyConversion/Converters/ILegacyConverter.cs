/*
 * Contract for legacy conversion: CanConvert tests an object by project handle and GUID,
 * CreateExportObject builds its PLCopen XML export, Inject writes ladder data models into it, and
 * GetModelElement supplies an XML element.
 */
using PELTELOR.ELREVIA.LadderObject;
using PELTELOR.ElreVia.PLCopenXML;
using System;
using System.Xml;

namespace PELTELOR.ELREVIA.LadderObjectAP.LegacyConversion.Converters
{
    internal interface ILegacyConverter
    {
        bool CanConvert(int projectHandle, Guid objectGuid);
        IPLCopenXMLExportObject CreateExportObject(int projectHandle, Guid objectGuid);
        void Inject(int projectHandle, Guid objectGuid, LadderDataModel[] dataModels);
        XmlElement GetModelElement(XmlDocument document);
    }
}
