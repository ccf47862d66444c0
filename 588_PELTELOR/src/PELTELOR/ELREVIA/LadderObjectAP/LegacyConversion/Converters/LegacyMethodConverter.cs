/*
 * Converts a method whose embedded implementation defaults to the "ld" view. The method is
 * exported through its parent POU, the models are searched under the POU's addData element, and
 * the first converted model is written back by assigning Implementation.
 */
using PELTELOR.ELREVIA.LadderObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.MethodObject;
using PELTELOR.ElreVia.PLCopenXML;
using System;
using System.Xml;

namespace PELTELOR.ELREVIA.LadderObjectAP.LegacyConversion.Converters
{
    internal sealed class LegacyMethodConverter : LegacyConverterBase<IPOUMethodObject, IPOUMethodObject>
    {
        public override bool CanConvert(int projectHandle, Guid objectGuid)
        {
            return CanConvert(projectHandle, objectGuid, _ => new[] { objectGuid });
        }

        public override IPLCopenXMLExportObject CreateExportObject(int projectHandle, Guid objectGuid)
        {
            return CreateExportObject2(projectHandle, objectGuid);
        }

        public override void Inject(int projectHandle, Guid objectGuid, LadderDataModel[] dataModels)
        {
            // Only the first model is used; an empty array throws IndexOutOfRangeException.
            InjectSingle(projectHandle, objectGuid, dataModels[0], (obj, implObj) => obj.Implementation = implObj);
        }

        public override XmlElement GetModelElement(XmlDocument document)
        {
            // Unlike the action converter, the search starts at addData. ExtractLdElements then
            // descends from there to the LD elements.
            return document["project"]?["types"]?["pous"]?["pou"]?["addData"];
        }
    }
}
