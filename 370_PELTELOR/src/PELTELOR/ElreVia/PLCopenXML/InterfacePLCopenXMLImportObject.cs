/*
 * Imports an interface element. The constructor reads the name and an optional ObjectId, and wraps
 * each Method and Property entry as a child import object flagged as belonging to an interface.
 * Import prefers a plain-text declaration taken from the element's add-data; if there is none, it
 * assembles one from the name, an Extends clause, attribute lines and documentation. The text is
 * placed in a new interface object, customer add-data is applied, and the object is added to the
 * project with a build property.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using ELREVIA.PLCopenXMLCommon;

namespace PELTELOR.ElreVia.PLCopenXML
{
	internal class InterfacePLCopenXMLImportObject : AbstractPLCopenXMLImportObject
	{
        #region member variables

            /// <summary>
            /// The name of the interface.
            /// </summary>
		    private string _stName;

            /// <summary>
            /// The children of this object.
            /// </summary>
            private IPLCopenXMLImportObject[] _children;

        #endregion

        #region constructors

            /// <summary>
            /// Initializes a new instance of the <see cref="InterfacePLCopenXMLImportObject"/> class
            /// from the specified element.
            /// </summary>
            /// <param name="parent">The parent import object.</param>
            /// <param name="rootElement">The element describing the interface.</param>
            internal InterfacePLCopenXMLImportObject(IPLCopenXMLImportObject parent, XmlElement rootElement):
                base(parent, rootElement)
            {
                // reads the mandatory Name attribute
                if (!rootElement.HasAttribute("name"))
                    throw new XmlSchemaException(Properties.Resources.ImportError_Interface_NameMissing);
                // Reached only after the attribute check, so the stored name is never null.
                _stName = rootElement.GetAttribute("name");

                //optional ObjectId
                if (rootElement.HasAttribute("ObjectId"))
                    _objectId = rootElement.GetAttribute("ObjectId");
                
                // creates the children
                LList<IPLCopenXMLImportObject> childrenList = new LList<IPLCopenXMLImportObject>();

                // only if "methods" element exists
                XmlElement methodsElement = rootElement["Methods"];
                // Each Method element becomes a method child created with the interface flag set
                // to true, so it is imported as an interface method without a body.
                if (methodsElement != null)
                {
                    foreach (XmlNode subNode in methodsElement.ChildNodes)
                    {
                        if ((subNode is XmlElement) && (subNode.Name == "Method"))
                        {
                            childrenList.Add(new MethodPLCopenXMLImportObject(this, (XmlElement)subNode, true));
                        }
                    }
                }

                // only if "properties" element exists
                XmlElement propertiesElement = rootElement["Properties"];
                // Properties are handled like methods and also passed true for the interface flag.
                if (propertiesElement != null)
                {
                    foreach (XmlNode subNode in propertiesElement.ChildNodes)
                    {
                        if ((subNode is XmlElement) && (subNode.Name == "Property"))
                        {
                            childrenList.Add(new PropertyPLCopenXMLImportObject(this, (XmlElement)subNode, true));
                        }
                    }
                }

                // Methods come before properties in the child array, each group in document order.
                _children = childrenList.ToArray();
            }
        
        #endregion

        #region AbstractPLCopenXMLImportObject Members

            public override IPLCopenXMLImportObject[] Children
            {
                get { return _children; } 
            }

            public override PLCopenXMLObjectType Type
            {
                get { return PLCopenXMLObjectType.Interface; }
            }

            public override string Name
            {
                get { return _stName; }
            }

            /// <summary>
            /// A null result from GetInterfaceAsPlainText is the signal to build the declaration
            /// from the structured XML instead.
            /// </summary>
            public override Guid Import(int nProjectHandle, Guid parentObjectGuid, IPLCopenXMLImportReporter reporter)
            {
                // We try to read the plain text from the addData, because it is the most reliable way to get the interface.
                string stInterface = GetInterfaceAsPlainText(RootElement, false);
                if (stInterface == null) // if we must create the interface from PPX
                {
                    LStringBuilder sbCreatedInterface = new LStringBuilder();
                    // The header starts as "INTERFACE <name>"; later inserts at position 0 push it
                    // down.
                    sbCreatedInterface.Append("INTERFACE" + " " + this.Name);

                    // inheritance
                    XmlElement inheritanceElement = RootElement["Inheritance"];
                    if (inheritanceElement != null)
                    {
                        XmlElement extendsElement = inheritanceElement["Extends"];
                        if (extendsElement != null)
                        {
                            // InnerXml is appended verbatim, so anything inside Extends, including
                            // markup, becomes part of the header text.
                            sbCreatedInterface.Append(" EXTENDS " + extendsElement.InnerXml);
                        }
                    }
                    // The line break ends the header line, so any attribute or documentation text
                    // inserted later stays on lines above it.
                    sbCreatedInterface.AppendLine();

                    // read attributes
                    IEnumerable<string> attributes = GetAttributes(RootElement["Attributes"]);
                    if (attributes != null)
                    {
                        LStringBuilder prependBuilder = new LStringBuilder();
                        foreach (string attribute in attributes)
                            prependBuilder.AppendLine(attribute);
                        // Every attribute becomes its own line, inserted before the header.
                        sbCreatedInterface.Insert(0, prependBuilder);
                    }

                    // read documentation
                    if ((RootElement["documentation"] != null))
                    {
                        // Documentation is inserted at position 0 after the attributes, so the
                        // final order is documentation, attribute lines, then the INTERFACE line.
                        string documentation = TextObjectHelper.ReadPPXFormattedText((XmlElement)RootElement["documentation"]);
                        documentation = GetDocumentation(documentation, false);
                        if (documentation != null)
                            sbCreatedInterface.Insert(0, documentation);
                    }               

                    stInterface = sbCreatedInterface.ToString();
                }

                // build property
                IBuildProperty ambuild = AbstractPLCopenXMLImportObject.GetBuildProperty(RootElement, false, reporter);

                // create the interface
                PELTELOR.ElreVia.InterfaceObject.IInterfaceObject interfaceObject = APEnvironment.CreateInterfaceObject();
                ((PELTELOR.ElreVia.VarDeclObject.ITextVarDeclObject)interfaceObject.Interface).TextDocument.Text = stInterface;

                // reads the custom-specific additional data from the PPX and appends it to the document
                AbstractPLCopenXMLImportObject.ReadCustomerAddData(RootElement["addData"], interfaceObject, PLCopenXMLObjectType.Interface, reporter);

                // Only the build property is passed, unlike actions and transitions, which also
                // collect duplication and reader properties.
                return this.AddObject(nProjectHandle, parentObjectGuid, Name, interfaceObject, new IObjectProperty[] { ambuild }, reporter);
            }

            protected override IObjectFactory ObjectFactory
            {
                get { return s_objectFactory; }
            }


        #endregion

        #region member variables

            /// <summary>
            /// The common object factory.
            /// </summary>
            private static IObjectFactory s_objectFactory = APEnvironment.ObjectMgr.ObjectFactoryManager.GetFactory(new Guid("{BA500454-239A-4e1c-91E7-B63C8126B31B}"));
        #endregion
    }
}
