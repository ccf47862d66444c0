/*
 * Shared logic for the legacy LD converters. TConvertObject limits which object types CanConvert
 * accepts, and TInjectObject is the type the modifiable object is cast to during injection.
 * CanConvert checks the type, then checks whether any relevant object embeds an implementation
 * whose default view is "ld". CreateExportObject1 builds a PLCopen export object for the object
 * itself, and CreateExportObject2 builds one for its parent with only that child marked.
 * InjectSingle wraps a data model in a new LadderImplementationObject, sets it on the object and
 * commits the change.
 */
using PELTELOR.ELREVIA.LadderObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.NWLObject;
using PELTELOR.ElreVia.PLCopenXML;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace PELTELOR.ELREVIA.LadderObjectAP.LegacyConversion.Converters
{
    internal abstract class LegacyConverterBase<TConvertObject, TInjectObject> : ILegacyConverter
    {
        public abstract Boolean CanConvert(Int32 projectHandle, Guid objectGuid);

        public abstract IPLCopenXMLExportObject CreateExportObject(Int32 projectHandle, Guid objectGuid);

        public abstract void Inject(Int32 projectHandle, Guid objectGuid, LadderDataModel[] dataModels);

        public abstract XmlElement GetModelElement(XmlDocument document);

        protected Boolean CanConvert(Int32 projectHandle, Guid objectGuid, Func<IMetaObjectStub, IEnumerable<Guid>> getRelevantObjectGuids)
        {
            IMetaObjectStub moStub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
            // The type is checked from the stub first, so objects of the wrong type are rejected
            // before any full object is read.
            if (!(typeof(TConvertObject).IsAssignableFrom(moStub.ObjectType))) return false;

            // The delegate lets a converter choose which objects to inspect; each returned guid is
            // read and the embedded objects of all of them are flattened into one sequence.
            IEnumerable<IEmbeddedObject> allEmbeddedObjects = getRelevantObjectGuids(moStub)
                .SelectMany(rog => APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, rog).Object.EmbeddedObjects);

            return allEmbeddedObjects.
                OfType<INWLImplementationObject>().
                Any(implObj => String.Equals(implObj.DefaultViewMode, "ld", StringComparison.OrdinalIgnoreCase));
        }

        protected IPLCopenXMLExportObject CreateExportObject1(Int32 projectHandle, Guid objectGuid)
        {
            IPLCopenXMLExportObject xob = APEnvironment.PlcOpenXmlExportService.CreateExportObject(projectHandle, objectGuid);
            xob.MarkedForExport = true;

            return xob;
        }

        protected IPLCopenXMLExportObject CreateExportObject2(Int32 projectHandle, Guid objectGuid)
        {
            Guid parentObjectGuid = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid).ParentObjectGuid;
            IPLCopenXMLExportObject xob = APEnvironment.PlcOpenXmlExportService.CreateExportObject(projectHandle, parentObjectGuid);
            xob.MarkedForExport = true;
            // First throws if the parent's export object has no child with this guid.
            xob.Children.First(c => c.ObjectGuid == objectGuid).MarkedForExport = true;

            return xob;
        }

        protected void InjectSingle(int projectHandle, Guid objectGuid, LadderDataModel dataModel, Action<TInjectObject, ILadderImplementationObject> setImplementationObject)
        {
            LadderImplementationObject impl = new LadderImplementationObject();
            impl.SetModels(dataModel, null);

            IMetaObject moModify = APEnvironment.ObjectMgr.GetObjectToModify(projectHandle, objectGuid);
            // The cast throws if the object is not a TInjectObject.
            TInjectObject pou = (TInjectObject)moModify.Object;
            setImplementationObject(pou, impl);
            // The delegate only changes the object obtained from GetObjectToModify; SetObject
            // commits that change to the object manager.
            APEnvironment.ObjectMgr.SetObject(moModify, true, null);
        }
    }
}
