/*
 * Converts a transition as a single object: CanConvert offers only its own guid, export goes
 * through CreateExportObject2, and Inject sets dataModels[0] as its implementation through
 * SetImplementation. GetModelElement takes the body of the first transition in the first pou of
 * the exported PLCopen XML, and the null-conditional chain yields null if any level is missing.
 */
using System;
using System.Xml;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.PLCopenXML;
using PELTELOR.ElreVia.TransitionObject;
using PELTELOR.ELREVIA.LadderObject;

namespace _3S.ELREVIA.LadderObjectAP.LegacyConversion.Converters
{
    internal sealed class LegacyTransitionConverter : LegacyConverterBase<ITransitionObject2, ITransitionObject2>
    {
        #region Methods

        public override Boolean CanConvert(Int32 projectHandle, Guid objectGuid)
        {
            return this.CanConvert(projectHandle, objectGuid, _ => new[] {objectGuid});
        }

        public override IPLCopenXMLExportObject CreateExportObject(Int32 projectHandle, Guid objectGuid)
        {
            return CreateExportObject2(projectHandle, objectGuid);
        }

        public override void Inject(Int32 projectHandle, Guid objectGuid, LadderDataModel[] dataModels)
        {
            // An empty dataModels array throws here, and models after the first are ignored.
            this.InjectSingle(projectHandle, objectGuid, dataModels[0],
                (obj, implObj) => obj.SetImplementation((IImplementationObject) implObj));
        }

        public override XmlElement GetModelElement(XmlDocument document)
        {
            return document["project"]?["types"]?["pous"]?["pou"]?["transitions"]?["transition"]?["body"];
        }

        #endregion
    }
}
