/*
 * Converts an action whose embedded implementation defaults to the "ld" view. The action is
 * exported through its parent POU, its body is found in the resulting XML, and the first converted
 * model is written back through SetImplementation.
 */
using PELTELOR.ELREVIA.LadderObject;
using PELTELOR.ElreVia.ActionObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.PLCopenXML;
using System;
using System.Xml;

namespace PELTELOR.ELREVIA.LadderObjectAP.LegacyConversion.Converters
{
    internal sealed class LegacyActionConverter : LegacyConverterBase<IActionObject2, IActionObject2>
    {
        public override bool CanConvert(int projectHandle, Guid objectGuid)
        {
            return CanConvert(projectHandle, objectGuid, _ => new[] { objectGuid });
        }

        public override IPLCopenXMLExportObject CreateExportObject(int projectHandle, Guid objectGuid)
        {
            // The parent POU is exported with only this action marked among its children, which is
            // why GetModelElement has to descend through pou/actions/action.
            return CreateExportObject2(projectHandle, objectGuid);
        }

        public override void Inject(int projectHandle, Guid objectGuid, LadderDataModel[] dataModels)
        {
            InjectSingle(projectHandle, objectGuid, dataModels[0], (obj, implObj) =>
                obj.SetImplementation(implObj));
        }

        public override XmlElement GetModelElement(XmlDocument document)
        {
            // Returns null when any step of the path is missing, and the caller then finds no LD
            // elements.
            return document["project"]?["types"]?["pous"]?["pou"]?["actions"]?["action"]?["body"];
        }
    }
}
