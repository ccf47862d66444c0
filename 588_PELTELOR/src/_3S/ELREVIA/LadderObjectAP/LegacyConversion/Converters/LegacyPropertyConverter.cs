/*
 * Converts a property whose ladder code lives in its accessor sub-objects rather than in the
 * property itself. CanConvert and Inject both list the sub-objects whose type implements
 * IPropertyAccessorObject, in SubObjectGuids order, so the i-th data model goes to the i-th
 * accessor. Export goes through CreateExportObject1, and the model element is the addData node of
 * the first pou in the exported XML.
 */
using System;
using System.Linq;
using System.Xml;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.PLCopenXML;
using PELTELOR.ElreVia.PropertyObject;
using PELTELOR.ELREVIA.LadderObject;

namespace _3S.ELREVIA.LadderObjectAP.LegacyConversion.Converters
{
    internal sealed class LegacyPropertyConverter
        : LegacyConverterBase<IPropertyObject, IPropertyAccessorObject>
    {
        #region Methods

        public override Boolean CanConvert(Int32 projectHandle, Guid objectGuid)
        {
            return this.CanConvert(projectHandle, objectGuid,
                mos => mos.SubObjectGuids.Select(subObjectGuid => APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, subObjectGuid))
                    .Where(subMos => typeof(IPropertyAccessorObject).IsAssignableFrom(subMos.ObjectType))
                    .Select(subMos => subMos.ObjectGuid));
        }

        public override IPLCopenXMLExportObject CreateExportObject(Int32 projectHandle, Guid objectGuid)
        {
            return CreateExportObject1(projectHandle, objectGuid);
        }

        public override void Inject(Int32 projectHandle, Guid objectGuid, LadderDataModel[] dataModels)
        {
            // Built with the same filter and order as the candidate list in CanConvert.
            var subObjectGuids = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid).SubObjectGuids
                .Select(subObjectGuid => APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, subObjectGuid))
                .Where(subMos => typeof(IPropertyAccessorObject).IsAssignableFrom(subMos.ObjectType))
                .Select(subMos => subMos.ObjectGuid).ToArray();

            // A count mismatch aborts the whole injection before any accessor is written, because
            // pairing by index would otherwise be off; for example, two accessors and one model
            // inject nothing.
            if (subObjectGuids.Length != dataModels.Length)
            {
                return;
            }

            for (var i = 0; i < subObjectGuids.Length; i++)
            {
                InjectSingle(projectHandle, subObjectGuids[i], dataModels[i],
                    (obj, implObj) => obj.Implementation = (IImplementationObject) implObj);
            }
        }

        public override XmlElement GetModelElement(XmlDocument document)
        {
            return document["project"]?["types"]?["pous"]?["pou"]?["addData"];
        }

        #endregion
    }
}
