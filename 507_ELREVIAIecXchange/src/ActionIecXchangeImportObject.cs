/*
 * Turns one action element of an exchange document into a project action object. Import creates
 * the action, gives it an empty structured-text implementation, then replaces that with whatever
 * ReadPPXBody builds from the Body element. The object is added under the given parent before any
 * warning is raised, so both warnings can point at the new object's Guid. An action never has
 * child objects.
 */
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.ActionObject;
using System;
using System.Xml.Linq;
using PELTELOR.ElreVia.Core.Objects;

namespace ELREVIA.IecXchange
{
    internal class ActionIecXchangeImportObject : AbstractIecXchangeImportObject
    {
        /// <summary>
        /// Looked up once for the type and shared by all action import objects; the base class
        /// reads it through ObjectFactory.
        /// </summary>
        private static readonly IObjectFactory s_objectFactory = APEnvironment.ObjectMgr.ObjectFactoryManager.GetFactory(new Guid("{00393DE5-D8B3-4ff3-845F-37AAB59A22C5}"));

        internal ActionIecXchangeImportObject(IIecXchangeImportObject parent, XElement rootElement) : base(parent, rootElement)
        {
            Name = GetName(rootElement, true);
        }

        public override IIecXchangeImportObject[] Children => new IIecXchangeImportObject[0];
        public override IecXchangeObjectType Type => IecXchangeObjectType.ActionObject;
        public override string Name
        {
            get;
            protected set;
        }

        public override Guid Import(int nProjectHandle, Guid parentObjectGuid, IIecXchangeReporter reporter)
        {
            XNamespace ns = RootElement.GetDefaultNamespace();

            var actionObject = (APEnvironment.CreateActionObject() as IActionObject2);

            // We set an empty ST module:
            var dummyImpl = APEnvironment.CreateSTImplementationObject();
            // Set first so the action still has an implementation when the Body element is missing
            // or ReadPPXBody returns null.
            actionObject.SetImplementation(dummyImpl);

            var body = RootElement.Element(ns + "Body");
            bool unknownBody = false;
            string badBodyContent = string.Empty;
            bool multipleBodyData = false;

            if (body != null)
            {
                var impl = ReadPPXBody(body, actionObject, reporter, out badBodyContent, out multipleBodyData);
                // A null result means the body could not be turned into an implementation; this
                // flag and the out values feed the warnings raised after the object exists.
                unknownBody = impl == null;

                if (impl != null)
                    actionObject.SetImplementation(impl);
            }

            var newObjectGuid = AddObject(nProjectHandle, parentObjectGuid, Name, actionObject, reporter);

            if (unknownBody)
            {
                reporter.ReportWarning(nProjectHandle, newObjectGuid, string.Format(Resources.ImportWarning_UnsupportedImplType, Name, badBodyContent));
            }
            if (multipleBodyData)
            {
                reporter.ReportWarning(nProjectHandle, newObjectGuid, Resources.ImportWarning_MultipleBodyContent);
            }

            return newObjectGuid;
        }
        protected override IObjectFactory ObjectFactory => s_objectFactory;
    }
}
