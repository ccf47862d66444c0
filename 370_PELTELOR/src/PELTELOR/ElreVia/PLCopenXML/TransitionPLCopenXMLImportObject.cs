/*
 * Imports a transition element as a transition object. The constructor reads the required name.
 * Import attaches the body's implementation when the object supports it, warns about
 * documentation, collects build and optional deep-duplication properties, applies customer
 * add-data, and adds the object under the given parent with the shared factory.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TransitionObject;
using PELTELOR.ElreVia.ImplementationObject;

namespace PELTELOR.ElreVia.PLCopenXML
{
	internal class TransitionPLCopenXMLImportObject : AbstractPLCopenXMLImportObject
	{

        #region member variables

            /// <summary>
            /// The name of the transition.
            /// </summary>
		    private string _stName;

        #endregion

        #region constructors

            /// <summary>
            /// Initializes a new instance of the <see cref="TransitionPLCopenXMLImportObject"/> class
            /// from the specified element.
            /// </summary>
            /// <param name="parent">The parent import object.</param>
            /// <param name="rootElement">The element describing the transition.</param>
		    internal  TransitionPLCopenXMLImportObject(IPLCopenXMLImportObject parent, XmlElement rootElement) :
                base (parent, rootElement)
            {
                // reads the mandatory Name attribute
                if (!rootElement.HasAttribute("name"))
                    throw new XmlSchemaException(Properties.Resources.ImportError_Transition_NameMissing);
                // Reached only after the attribute check, so the stored name is never null.
                _stName = rootElement.GetAttribute("name");
            }
                
        #endregion

        #region PLCopenXMLImportObject Members

            /// <summary>
            /// Transitions have no nested import objects; callers see null, not an empty array.
            /// </summary>
            public override IPLCopenXMLImportObject[] Children
            {
                get { return null; } 
            }

            public override PLCopenXMLObjectType Type
            {
                get { return PLCopenXMLObjectType.Transition; }
            }

            public override string Name
            {
                get { return _stName; }
            }

            /// <summary>
            /// Each step works on the same transition object, so the body, properties and add-data
            /// all end up on the instance passed to AddObject.
            /// </summary>
            public override Guid Import(int nProjectHandle, Guid parentObjectGuid, IPLCopenXMLImportReporter reporter)
            {
                // reads the body
                XmlElement bodyElement = (XmlElement)RootElement["body"];
                ITransitionObject transition = APEnvironment.CreateTransitionObject();
                // Unlike the action import, the body is not even parsed when the transition does
                // not implement ITransitionObject2.
                if (bodyElement != null && transition is ITransitionObject2)
                {
                    IImplementationObject impl = ReadPPXBody(bodyElement, transition, reporter);
                    if (impl != null)
                    {
                        ((ITransitionObject2)transition).SetImplementation(impl);
                    }
                }

                // reads the documentation
                // not supported by PPX
                if (RootElement["documentation"] != null)
                    reporter.ReportWarning(Properties.Resources.ImportWarning_Transition_DocumentationIgnored);

                // reads additional properties
                List<IObjectProperty> properties = new List<IObjectProperty>();
                // The build property is always the first entry in the property array.
                properties.Add(GetBuildProperty(RootElement, true, reporter));
                // A deep duplication-mode property is added only when the duplication setting
                // reads as true.
                if (GetDuplicationProperty(RootElement, reporter) == true)
                {
                    ITransitionObjectDuplicationModeProperty duplicationModeProperty;
                    duplicationModeProperty = APEnvironment.CreateTransitionObjectDuplicationModeProperty();
                    duplicationModeProperty.Deep = true;
                    properties.Add(duplicationModeProperty);
                }

                // reads the custom-specific additional data from the PPX and appends it to the document
                AbstractPLCopenXMLImportObject.ReadCustomerAddData(RootElement["addData"], transition, PLCopenXMLObjectType.Transition, reporter);

                // Unlike actions, no registered property readers are consulted, so the array holds
                // only these one or two properties.
                return AddObject(nProjectHandle, parentObjectGuid, Name, transition, properties.ToArray(), reporter);
                
            }

            /// <summary>
            /// One factory instance is shared by every transition import.
            /// </summary>
            protected override IObjectFactory ObjectFactory
            {
                get { return s_objectFactory; }
            }

        #endregion

        #region member variables

            /// <summary>
            /// The common object factory.
            /// </summary>
            private static IObjectFactory s_objectFactory = APEnvironment.ObjectMgr.ObjectFactoryManager.GetFactory(new Guid("{49F5A79E-8F4C-4bb7-9D1E-B78C0AA7A4F8}"));
        #endregion
    }
}
