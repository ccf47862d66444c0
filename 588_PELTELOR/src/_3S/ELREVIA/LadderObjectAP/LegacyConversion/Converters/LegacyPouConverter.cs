/*
 * Converts a POU as a single object: CanConvert offers only the object's own guid, export goes
 * through CreateExportObject1, and Inject writes the first data model into the POU's
 * Implementation. GetModelElement takes the body of the first pou in the exported PLCopen XML, and
 * the null-conditional chain yields null if any level is missing.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.PLCopenXML;
using PELTELOR.ELREVIA.LadderObject;
using System;
using System.Xml;

namespace _3S.ELREVIA.LadderObjectAP.LegacyConversion.Converters
{
    internal sealed class LegacyPouConverter : LegacyConverterBase<IPOUObject, IPOUObject>
    {
        #region Methods

        public override Boolean CanConvert(Int32 projectHandle, Guid objectGuid)
        {
            return this.CanConvert(projectHandle, objectGuid, _ => new[] {objectGuid});
        }

        public override IPLCopenXMLExportObject CreateExportObject(Int32 projectHandle, Guid objectGuid)
        {
            return CreateExportObject1(projectHandle, objectGuid);
        }

        public override void Inject(Int32 projectHandle, Guid objectGuid, LadderDataModel[] dataModels)
        {
            // Only dataModels[0] is used; an empty array throws IndexOutOfRangeException, and any
            // extra models are ignored.
            this.InjectSingle(projectHandle, objectGuid, dataModels[0],
                (obj, implObj) => obj.Implementation = (IImplementationObject) implObj);
        }

        public override XmlElement GetModelElement(XmlDocument document)
        {
            return document["project"]?["types"]?["pous"]?["pou"]?["body"];
        }

        #endregion
    }
}
