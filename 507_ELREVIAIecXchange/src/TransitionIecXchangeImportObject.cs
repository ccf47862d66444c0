/*
 * Imports a transition element as a transition object whose body is taken from its Condition
 * child. An empty ST implementation is attached first, so a transition without a Condition, or
 * whose body cannot be read, still has an ST body. ReadPPXBody returns the implementation to use,
 * the logic name, and whether more body content was present; a null result marks an unsupported
 * type. The object is added under the parent before any warnings, so the warnings can refer to the
 * new object's GUID.
 */
using System;
using System.Xml.Linq;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.TransitionObject;

namespace ELREVIA.IecXchange
{
    /// <summary>
    /// Implementation of a ELREVIA transition object
    /// Wraps a ELREVIA transition import object
    /// </summary>
    internal class TransitionIecXchangeImportObject : AbstractIecXchangeImportObject
    {
        internal TransitionIecXchangeImportObject(IIecXchangeImportObject parent, XElement rootElement)
            : base(parent, rootElement)
        {
            Name = GetName(rootElement, true);
        }

         #region IIecXchangeImportObject implementation

        public override IIecXchangeImportObject[] Children => new IIecXchangeImportObject[0];

        public override IecXchangeObjectType Type => IecXchangeObjectType.TransitionObject;

        public override string Name { get; protected set; }

        public override Guid Import(int nProjectHandle, Guid parentObjectGuid, IIecXchangeReporter reporter)
        {
            XNamespace xmlNs = RootElement.GetDefaultNamespace();

            ITransitionObject2 transitionObject = APEnvironment.CreateTransitionObject() as ITransitionObject2;
            IImplementationObject implObject = APEnvironment.CreateSTImplementationObject();

            transitionObject.SetImplementation(implObject);

            XElement conElement = RootElement.Element(xmlNs + "Condition");

            bool isUnknown = false;
            string logicName = string.Empty;
            bool moreBodyContent = false;
            if (conElement != null)
            {
                // implObject is overwritten here; if this returns null, the ST implementation set
                // above stays on the transition.
                implObject = ReadPPXBody(conElement, transitionObject, reporter,
                                                        out logicName, out moreBodyContent);

                isUnknown = implObject == null;

                if (implObject != null)
                    transitionObject.SetImplementation(implObject);
            }

            Guid transitionGuid = AddObject(nProjectHandle, parentObjectGuid, Name, transitionObject, reporter);
            
            // For example, a body with an unsupported logic name still imports, but it keeps the
            // empty ST body and gets this warning.
            if (isUnknown)
                reporter.ReportWarning(nProjectHandle, transitionGuid,
                                       string.Format(Resources.ImportWarning_UnsupportedImplType, Name,
                                                     logicName));

            if (moreBodyContent)
                reporter.ReportWarning(nProjectHandle, transitionGuid, Resources.ImportWarning_MultipleBodyContent);

            return transitionGuid;
        }

        protected override IObjectFactory ObjectFactory => s_objectFactory;

        #endregion IIecXchangeImportObject implementation

        #region private implementation

        private static readonly IObjectFactory s_objectFactory = APEnvironment.ObjectMgr.ObjectFactoryManager.GetFactory(new Guid("{49F5A79E-8F4C-4bb7-9D1E-B78C0AA7A4F8}"));

        #endregion private implementation
    }
}
