/*
 * Imports a method element either as an interface method or as a method with a body. The
 * constructor flag chooses between them and also picks one of two object factories. Import takes
 * the declaration text from add-data when present. Otherwise it builds a header from attribute
 * lines, access-modifier keywords, the name, the return type and one block per variable section,
 * prefixes documentation, and lets every registered add-data reader rewrite the text. A body is
 * read only for non-interface methods; interface methods report a warning when a body is present.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.MethodObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VarDeclObject;
using ELREVIA.PLCopenXMLCommon;

namespace PELTELOR.ElreVia.PLCopenXML
{
	internal class MethodPLCopenXMLImportObject : AbstractPLCopenXMLImportObject
	{

        #region member variables

            /// <summary>
            /// The name of the method.
            /// </summary>
		    private string _stName;

            /// <summary>
            /// Set once in the constructor; it decides both the kind of object Import creates and
            /// the factory ObjectFactory returns, and the two must agree.
            /// </summary>
            private bool _bInterfaceMethod;
        #endregion

        #region constructors

            /// <summary>
            /// Initializes a new instance of the <see cref="MethodPLCopenXMLImportObject"/> class
            /// from the specified element.
            /// </summary>
            /// <param name="parent">The parent import object.</param>
            /// <param name="rootElement">The element describing the method.</param>
            /// <param name="bInterfaceMethod">Whether the method belongs to an interface.</param>
		    internal  MethodPLCopenXMLImportObject(IPLCopenXMLImportObject parent, XmlElement rootElement, bool bInterfaceMethod) :
                base (parent, rootElement)
            {
                // reads the mandatory Name attribute
                if (!rootElement.HasAttribute("name"))
                    throw new XmlSchemaException(Properties.Resources.ImportError_Method_NameMissing);
                // Reached only after the attribute check, so the stored name is never null.
                _stName = rootElement.GetAttribute("name");

                //optional ObjectId
                if (rootElement.HasAttribute("ObjectId"))
                    this._objectId = rootElement.GetAttribute("ObjectId");

                // Interface children pass true here; other callers choose the method-with-body
                // path.
                _bInterfaceMethod = bInterfaceMethod;


            }
                
        #endregion

        #region PLCopenXMLImportObject Members

            /// <summary>
            /// Methods are leaves of the import tree, shown by null rather than an empty array.
            /// </summary>
            public override IPLCopenXMLImportObject[] Children
            {
                get { return null; } 
            }

            public override PLCopenXMLObjectType Type
            {
                get { return PLCopenXMLObjectType.Method; }
            }

            public override string Name
            {
                get { return _stName; }
            }

            /// <summary>
            /// A null result from GetInterfaceAsPlainText means no textual declaration was stored,
            /// so the header is assembled from the XML.
            /// </summary>
            public override Guid Import(int nProjectHandle, Guid parentObjectGuid, IPLCopenXMLImportReporter reporter)
            {
                // We try to read the textual declaration from the addData, because it is the most reliable way to get the declaration.
                string stMethodDecl = GetInterfaceAsPlainText(RootElement, false);
                if (stMethodDecl == null) // if we must create the method header from PPX
                {
                    // build the method header
                    LStringBuilder declaration = new LStringBuilder();

                    // attributes
                    XmlElement interfaceElement = (XmlElement)RootElement["interface"];
                    // Attribute lines from the interface element's add-data go first, each on its
                    // own line, above the METHOD keyword.
                    IEnumerable<string> attributes = AbstractPLCopenXMLImportObject.GetAttributesFromAddData(interfaceElement);
                    if (attributes != null)
                    {
                        foreach (string attribute in attributes)
                            declaration.AppendLine(attribute);
                    }


                    declaration.Append("METHOD");

                    // read access modifiers
                    if (interfaceElement != null)
                    {
                        // Modifier keywords are appended in a fixed order (FINAL, INTERNAL,
                        // PROTECTED, PRIVATE, ABSTRACT) no matter how the XML attributes are
                        // ordered. Private="true" together with Final="1" gives "METHOD FINAL
                        // PRIVATE". Any value XmlConvert.ToBoolean rejects, for example "yes",
                        // throws, and the catch turns it into an XmlSchemaException naming that
                        // modifier.
                        IEnumerable<XmlElement> accessModifierList = TextObjectHelper.GetPPXDataElements(interfaceElement, "/accessmodifiers");
                        foreach (XmlElement accessModifier in accessModifierList)
                        {
                            try
                            {
                                if ((accessModifier.HasAttribute("Final") == true) &&
                                    (XmlConvert.ToBoolean(accessModifier.GetAttribute("Final")) == true))
                                    declaration.Append(" FINAL");
                            }
                            catch
                            {
                                throw new XmlSchemaException(Properties.Resources.ImportError_AccessModifiers_FinalMalformed);
                            }
                            try
                            {
                                if ((accessModifier.HasAttribute("Internal") == true) &&
                                    (XmlConvert.ToBoolean(accessModifier.GetAttribute("Internal")) == true))
                                    declaration.Append(" INTERNAL");
                            }
                            catch
                            {
                                throw new XmlSchemaException(Properties.Resources.ImportError_AccessModifiers_InternalMalformed);
                            }
                            try
                            {
                                if ((accessModifier.HasAttribute("Protected") == true) &&
                                    (XmlConvert.ToBoolean(accessModifier.GetAttribute("Protected")) == true))
                                    declaration.Append(" PROTECTED");
                            }
                            catch
                            {
                                throw new XmlSchemaException(Properties.Resources.ImportError_AccessModifiers_ProtectedMalformed);
                            }
                            try
                            {
                                if ((accessModifier.HasAttribute("Private") == true) &&
                                    (XmlConvert.ToBoolean(accessModifier.GetAttribute("Private")) == true))
                                    declaration.Append(" PRIVATE");
                            }
                            catch
                            {
                                throw new XmlSchemaException(Properties.Resources.ImportError_AccessModifiers_PrivateMalformed);
                            }
                            try
                            {
                                if ((accessModifier.HasAttribute("Abstract") == true) &&
                                    (XmlConvert.ToBoolean(accessModifier.GetAttribute("Abstract")) == true))
                                    declaration.Append(" ABSTRACT");
                            }
                            catch
                            {
                                throw new XmlSchemaException(Properties.Resources.ImportError_AccessModifiers_AbstractMalformed);
                            }
                        }
                    }



                    // The name follows the modifiers on the same header line.
                    declaration.Append(" " + Name);

                    if (interfaceElement != null)
                    {
                        // reads the return type
                        XmlElement returnTypeElement = (XmlElement)interfaceElement["returnType"];
                        // With a return type the header ends in " : <type>"; without one the line
                        // just ends.
                        if (returnTypeElement != null)
                        {
                            string stReturnType = ReadPPXDataType(returnTypeElement, null, reporter);
                            declaration.AppendLine(" : " + stReturnType);
                        }
                        else
                        {
                            declaration.AppendLine();
                        }



                        // reads the variables
                        foreach (XmlNode node in interfaceElement.ChildNodes)
                        {
                            if (node is XmlElement)
                            {
                                string varDeclaration = null;
                                bool blockSkipped;
                                IData[] localAddData = null;
                                switch (node.Name)
                                {
                                    case "localVars":
                                        varDeclaration = ReadPPXVarList((XmlElement)node, "VAR", "END_VAR", true, out blockSkipped, out localAddData, reporter);
                                        break;
                                    case "inputVars":
                                        varDeclaration = ReadPPXVarList((XmlElement)node, "VAR_INPUT", "END_VAR", true, out blockSkipped, out localAddData, reporter);
                                        break;
                                    case "outputVars":
                                        varDeclaration = ReadPPXVarList((XmlElement)node, "VAR_OUTPUT", "END_VAR", true, out blockSkipped, out localAddData, reporter);
                                        break;
                                    case "inOutVars":
                                        varDeclaration = ReadPPXVarList((XmlElement)node, "VAR_IN_OUT", "END_VAR", true, out blockSkipped, out localAddData, reporter);
                                        break;
                                    case "externalVars":
                                        varDeclaration = ReadPPXVarList((XmlElement)node, "VAR_EXTERNAL", "END_VAR", true, out blockSkipped, out localAddData, reporter);
                                        break;
                                    case "globalVars":
                                        varDeclaration = ReadPPXVarList((XmlElement)node, "VAR_STAT", "END_VAR", true, out blockSkipped, out localAddData, reporter);
                                        break;
                                    default:
                                        break;
                                }
                                // Empty sections are dropped. Add-data readers get the section's
                                // text by reference only when the section carried add-data
                                // entries, and each reader sees the result of the one before it.
                                if (string.IsNullOrEmpty(varDeclaration) == false)
                                {
                                    if (localAddData != null)
                                    {
                                        if (localAddData.Length != 0)
                                        {
                                            foreach (IPLCopenXMLAddDataReaderCommon addDataReader in APEnvironment.AddDataReaders)
                                            {
                                                addDataReader.ReadAddDataVarList(localAddData, node.Name, ref varDeclaration, reporter);
                                            }
                                        }
                                    }
                                    declaration.AppendLine(varDeclaration);
                                }
                            }
                        }

                        // reads the documentation
                        if ((interfaceElement["documentation"] != null))
                        {
                            string documentation = TextObjectHelper.ReadPPXFormattedText((XmlElement)interfaceElement["documentation"]);
                            documentation = GetDocumentation(documentation, false);
                            if (documentation != null)
                                declaration.Insert(0, documentation);
                        }
                    }

                    stMethodDecl = declaration.ToString();

                    // Interface-level add-data is applied after the whole declaration is built,
                    // letting each reader rewrite the full text. This step does not run when the
                    // declaration came from plain text.
                    IData[] addData = (interfaceElement != null) ? GetAddData(interfaceElement["addData"], reporter) : null;
                    if ((addData != null) && (addData.Length != 0))
                    {
                        foreach (IPLCopenXMLAddDataReaderCommon addDataReader in APEnvironment.AddDataReaders)
                        {
                            addDataReader.ReadAddDataInterface(addData, ref stMethodDecl, reporter);
                        }
                    }
                }

                IObject methodObject;
                ITextVarDeclObject varDeclObject;

                // creates the object
                if (_bInterfaceMethod)
                {
                    IInterfaceMethodObject interfaceMethodObject = APEnvironment.CreateInterfaceMethodObject();

                    // Interface methods cannot hold an implementation, so a body is reported as
                    // ignored rather than imported.
                    if (RootElement["body"] != null)
                    {
                        reporter.ReportWarning(Properties.Resources.ImportWarning_Method_BodyIgnored);
                    }

                    methodObject = interfaceMethodObject;
                    // The as casts yield null when the interface part is not a text declaration
                    // object; the declaration text is then not set.
                    varDeclObject = interfaceMethodObject.Interface as ITextVarDeclObject;
                }
                else
                {
                    IPOUMethodObject pouMethodObject = APEnvironment.CreatePOUMethodObject();

                    // reads the implementation
                    XmlElement bodyElement = (XmlElement)RootElement["body"];
                    if (bodyElement != null)
                    {
                        // The implementation is read against the new method object and kept only
                        // when ReadPPXBody returns one.
                        IImplementationObject implementation = ReadPPXBody(bodyElement, pouMethodObject, reporter);
                        if (implementation != null)
                        {
                            pouMethodObject.Implementation = implementation;
                        }
                    }

                    methodObject = pouMethodObject;
                    varDeclObject = pouMethodObject.Interface as ITextVarDeclObject;
                }

                // reads the documentation
                // not supported by PPX
                if (RootElement["documentation"] != null)
                    reporter.ReportWarning(Properties.Resources.ImportWarning_Method_DocumentationIgnored);

                // builds the property
                IBuildProperty abuild = AbstractPLCopenXMLImportObject.GetBuildProperty(RootElement, false, reporter);

                // sets the declaration text
                if (varDeclObject != null)
                {
                    // The declaration text is set after the implementation has been read.
                    varDeclObject.TextDocument.Text = stMethodDecl;
                }

                // reads the custom-specific additional data from the PPX and appends it to the document
                AbstractPLCopenXMLImportObject.ReadCustomerAddData(RootElement["addData"], methodObject, PLCopenXMLObjectType.Method, reporter);

                // Only the build property accompanies the method; the parent Guid decides where it
                // is placed.
                return AddObject(nProjectHandle, parentObjectGuid, Name, methodObject, new IObjectProperty[] { abuild }, reporter);
                
            }

            /// <summary>
            /// The factory must match the object created in Import, which is why both depend on the
            /// same flag.
            /// </summary>
            protected override IObjectFactory ObjectFactory
            {
                get
                {
                    if (_bInterfaceMethod)
                        return s_interfaceMethodObjectFactory;
                    else
                        return s_pouMethodObjectFactory;
                }
            }

        #endregion

        #region member variables

            /// <summary>
            /// The common object factory for InterfaceMethod.
            /// </summary>
            private static IObjectFactory s_interfaceMethodObjectFactory = APEnvironment.ObjectMgr.ObjectFactoryManager.GetFactory(new Guid("{B97EC42F-F6F6-4807-B0D7-23504B1C801A}"));
            /// <summary>
            /// The common object factory for POUMethod.
            /// </summary>
            private static IObjectFactory s_pouMethodObjectFactory = APEnvironment.ObjectMgr.ObjectFactoryManager.GetFactory(new Guid("{FE026DD4-7A8C-4957-8914-469AC267B966}"));
        #endregion
    }
}
