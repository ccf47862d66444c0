/*
 * Turns one action element of a PLCopen XML document into a project object. The constructor takes
 * the required name. Import builds an action object, fills its implementation from the body
 * element, gathers build, duplication-mode and reader-supplied properties, applies customer
 * add-data, and hands everything to AddObject under the given parent. The element never has nested
 * import objects, and every instance uses the same static object factory.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ActionObject;
using PELTELOR.ElreVia.ImplementationObject;

namespace PELTELOR.ElreVia.PLCopenXML
{
	internal class ActionPLCopenXMLImportObject : AbstractPLCopenXMLImportObject
	{

        #region member variables

            /// <summary>
            /// The name of the action.
            /// </summary>
		    private string _stName;

        #endregion

        #region constructors

            /// <summary>
            /// Initializes a new instance of the <see cref="ActionPLCopenXMLImportObject"/> class
            /// from the specified element.
            /// </summary>
            /// <param name="parent">The parent import object.</param>
            /// <param name="rootElement">The element describing the action.</param>
		    internal  ActionPLCopenXMLImportObject(IPLCopenXMLImportObject parent, XmlElement rootElement) :
                base (parent, rootElement)
            {
                // reads the mandatory Name attribute
                if (!rootElement.HasAttribute("name"))
                    throw new XmlSchemaException(Properties.Resources.ImportError_Action_NameMissing);
                // Reached only after the attribute check, so the name can be an empty string but
                // never null.
                _stName = rootElement.GetAttribute("name");
            }
                
        #endregion

        #region AbstractPLCopenXMLImportObject Members

            /// <summary>
            /// Null rather than an empty array, so callers walking the import tree must treat null
            /// as "no children".
            /// </summary>
            public override IPLCopenXMLImportObject[] Children
            {
                get { return null; } 
            }

            public override PLCopenXMLObjectType Type
            {
                get { return PLCopenXMLObjectType.Action; }
            }

            public override string Name
            {
                get { return _stName; }
            }

            /// <summary>
            /// Each step works on the same action object, so the body, properties and add-data all
            /// end up on the instance passed to AddObject; the returned Guid is whatever AddObject
            /// yields for it.
            /// </summary>
            public override Guid Import(int nProjectHandle, Guid parentObjectGuid, IPLCopenXMLImportReporter reporter)
            {
                // reads the body
                XmlElement bodyElement = (XmlElement)RootElement["body"];
                // The action is created before the body is read because ReadPPXBody receives it as
                // the owner of the implementation.
                IActionObject action = APEnvironment.CreateActionObject();
                if (bodyElement != null)
                {
                    IImplementationObject impl = ReadPPXBody(bodyElement, action, reporter);
                    // The implementation is attached only through IActionObject2; if the created
                    // action does not implement it, the body is still parsed but its result is
                    // dropped.
                    if ((impl != null) && ((action is IActionObject2)))
                    {
                        ((IActionObject2)action).SetImplementation(impl);
                    }
                }

                // reads the documentation
                // not supported by PPX
                if (RootElement["documentation"] != null)
                    reporter.ReportWarning(Properties.Resources.ImportWarning_Action_DocumentationIgnored);

                // reads additional properties
                List<IObjectProperty> properties = new List<IObjectProperty>();
                // The build property is added unconditionally, so the property array always has at
                // least one entry.
                properties.Add(GetBuildProperty(RootElement, true, reporter));
                // A deep duplication-mode property is added only when the element's duplication
                // setting reads as true; any other result adds nothing.
                if (GetDuplicationProperty(RootElement, reporter) == true)
                {
                    IActionObjectDuplicationModeProperty duplicationModeProperty;
                    duplicationModeProperty = APEnvironment.CreateActionObjectDuplicationModeProperty();
                    duplicationModeProperty.Deep = true;
                    properties.Add(duplicationModeProperty);
                }

                // Each registered property reader may add its own properties for this element; a
                // reader returning null contributes nothing.
                foreach (IPLCopenXMLObjectPropertyReader propertyReader in APEnvironment.ObjectPropertyReaders)
                {
                    IEnumerable<IObjectProperty> additionalProperties = propertyReader.CreateAdditionalProperties(this.RootElement, action, reporter);
                    if (additionalProperties != null)
                        properties.AddRange(additionalProperties);
                }

                // reads the custom-specific additional data from the PPX and appends it to the document
                AbstractPLCopenXMLImportObject.ReadCustomerAddData(RootElement["addData"], action, PLCopenXMLObjectType.Action, reporter);

                // The name read in the constructor becomes the object name in the project.
                return AddObject(nProjectHandle, parentObjectGuid, Name, action, properties .ToArray() , reporter);
                
            }

            /// <summary>
            /// Every action import shares one factory, created once when the class is first used.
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
            private static IObjectFactory s_objectFactory = APEnvironment.ObjectMgr.ObjectFactoryManager.GetFactory(new Guid("{00393DE5-D8B3-4ff3-845F-37AAB59A22C5}"));
        #endregion
    }
}
