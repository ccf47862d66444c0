/*
 * Wraps a custom object stored in additional data and imports it through whichever registered
 * custom importer accepts its ObjectData element. The constructor checks for CustomObject,
 * ObjectInfo, ObjectData and a name in that order and stops at the first one missing, leaving
 * CanBeImported false. Data that no importer or factory accepts is recorded as unhandled. Import
 * hands ObjectData to the chosen importer and adds the result under the parent with the object
 * Guid fixed at construction.
 */
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Objects;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace ELREVIA.IecXchange
{
    internal class CustomIecXchangeImportObject : AbstractIecXchangeImportObject
    {
        /// <summary>
        /// True only after a name, an importer and a factory were all found.
        /// </summary>
        public bool CanBeImported { get; private set; }
        private readonly IObjectFactory _factory;
        private readonly IIecXchangeCustomObjectImporter _importer;
        private readonly List<IIecXchangeImportObject> _children = new List<IIecXchangeImportObject>();
        private readonly XElement _objectDataElement;
        /// <summary>
        /// Taken from the objectGuid attribute, or newly generated when that attribute is missing,
        /// does not parse, or parses to Guid.Empty.
        /// </summary>
        private Guid _objectGuid = Guid.Empty;

        public CustomIecXchangeImportObject(IIecXchangeImportObject parent, IIecXchangeData dataElement, IIecXchangeReporter reporter) : base(parent, dataElement.Content)
        {
            var ns = dataElement.Content.Document.Root.GetDefaultNamespace();

            var customElement = RootElement.Element(ns + "CustomObject");
            // Without a CustomObject element nothing is reported and the object stays
            // unimportable.
            if (customElement == null)
                return;

            var objectInfoElement = customElement.Element(ns + "ObjectInfo");
            _objectDataElement = customElement.Element(ns + "ObjectData");

            if (objectInfoElement == null)
            {
                var reason = string.Format(Resources.ImportError_ElementMissingInElement, "ObjectInfo", RootElement.Name.LocalName);
                var msg = String.Format(Resources.ImportError_ObjectCreationFailed, AbstractIecXchangeImportObject.GetElementPos(RootElement), reason);
                reporter.ReportWarning(msg);
                return;
            }
            if (_objectDataElement == null)
            {
                var reason = string.Format(Resources.ImportError_ElementMissingInElement, "ObjectData", RootElement.Name.LocalName);
                var msg = String.Format(Resources.ImportError_ObjectCreationFailed, AbstractIecXchangeImportObject.GetElementPos(RootElement), reason);
                reporter.ReportWarning(msg);
                return;
            }

            Name = objectInfoElement.Attribute("name")?.Value;
            if (string.IsNullOrEmpty(Name))
            {
                var reason = string.Format(Resources.ImportError_AttributeMissingInElement, "Name", objectInfoElement.Name.LocalName);
                var msg = String.Format(Resources.ImportError_ObjectCreationFailed, AbstractIecXchangeImportObject.GetElementPos(objectInfoElement), reason);
                reporter.ReportWarning(msg);
                return;
            }

            Guid objectFactoryGuid = Guid.Empty;
            // The first importer that accepts the data also supplies, through its out parameter,
            // the factory Guid used on the next line.
            var importer = APEnvironment.CustomObjectImporters.FirstOrDefault(x => x.CanImportObject(_objectDataElement, dataElement.Name, out objectFactoryGuid));
            var factory = APEnvironment.ObjectMgr.ObjectFactoryManager.GetFactory(objectFactoryGuid);

            if (importer == null || factory == null)
            {
                // The data element is recorded in UnhandledDataElements instead of being imported.
                UnhandledDataElements.Add(dataElement);
                return;
            }

            CanBeImported = true;
            _importer = importer;
            _factory = factory;
            var objectGuidStr = objectInfoElement.Attribute("objectGuid")?.Value;
            Guid objectGuid;
            if (objectGuidStr != null && Guid.TryParse(objectGuidStr, out objectGuid))
            {
                _objectGuid = objectGuid;
            }
            if(_objectGuid == Guid.Empty)
            {
                _objectGuid = Guid.NewGuid();
            }

            var childrenElem = customElement.Element(ns + "Children");
            if (childrenElem != null)
            {
                List<IIecXchangeData> unhandled;
                // Children are read with this object as their parent, and their unhandled data is
                // passed up into this object's list.
                _children.AddRange(GetObjectsFromAddData(this, childrenElem, reporter, out unhandled));
                UnhandledDataElements.AddRange(unhandled);
            }

        }


        public override IIecXchangeImportObject[] Children => _children.ToArray();
        public override IecXchangeObjectType Type => IecXchangeObjectType.CustomObject;
        public override string Name
        {
            get;
            protected set;
        }

        protected override IObjectFactory ObjectFactory => _factory;

        /// <summary>
        /// An importer exception becomes a warning and Guid.Empty, and a null object returns
        /// Guid.Empty without a message; either way the import service then skips this object's
        /// children.
        /// </summary>
        public override Guid Import(int nProjectHandle, Guid parentObjectGuid, IIecXchangeReporter reporter)
        {
            IObject importedObject;
            try
            {
                importedObject = _importer.ImportObject(_objectDataElement, reporter);
            }
            catch (Exception e)
            {
                reporter.ReportWarning(nProjectHandle, parentObjectGuid, string.Format(Resources.ImportError_ObjectCreationFailed, Name, e.Message));
                return Guid.Empty;
            }

            if (importedObject == null)
                return Guid.Empty;

            // The Guid fixed in the constructor is handed to AddObject as the new object's Guid.
            var guid = AddObject(nProjectHandle, parentObjectGuid: parentObjectGuid, objectGuid: _objectGuid, stName: Name, importedObject, reporter);
            return guid;
        }
    }
}
