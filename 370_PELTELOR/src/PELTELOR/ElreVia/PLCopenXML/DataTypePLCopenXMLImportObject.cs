/*
 * Turns a PLCopen XML data type element into a DUT object and adds it to the project. The
 * constructor requires and stores the name. When GetInterfaceAsPlainText yields no ready-made
 * text, Import assembles a TYPE ... END_TYPE declaration from several sources: the base type,
 * documentation for enum values, an optional initial value, documentation, an EXTENDS clause and
 * attributes. Either text becomes the DUT interface text. It is then stored through the base
 * AddObject together with the build property.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DUTObject;
using PELTELOR.ElreVia.Utilities;
using ELREVIA.PLCopenXMLCommon;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using PELTELOR.ElreVia.PLCopenXML.Properties;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.PLCopenXML
{
    /// <summary>
    /// Implements the import of a elements of object type DataType.
    /// </summary>
    internal class DataTypePLCopenXMLImportObject : AbstractPLCopenXMLImportObject
    {
        /// <summary>
        /// The name of the imported object.
        /// </summary>
        private string _stName;

        /// <summary>
        /// Looked up once, when the class is first used, and shared by every instance;
        /// ObjectFactory returns it.
        /// </summary>
        private static IObjectFactory s_objectFactory = APEnvironment.ObjectMgr.ObjectFactoryManager.GetFactory(new Guid("{661FEE33-9787-4975-9672-A21A5E4D3FB2}"));


        /// <summary>
        /// Must be overridden by derived classes. Returns the used object factory.
        /// </summary>
        protected override IObjectFactory ObjectFactory
        {
            get { return s_objectFactory; }
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="DataTypePLCopenXMLImportObject"/> class.
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="rootElement">Root element of the XML document to be imported.</param>
        internal DataTypePLCopenXMLImportObject(IPLCopenXMLImportObject parent, XmlElement rootElement) : base(parent, rootElement)
        {
            // A missing name attribute stops construction, so Name is set on every instance that
            // exists, though it may still be an empty string.
            if (!rootElement.HasAttribute("name"))
                throw new XmlSchemaException(Resources.ImportError_DataType_NameMissing);

            _stName = rootElement.GetAttribute("name");
        }


        /// <summary>
        /// Data types have no nested import objects, so null is returned rather than an empty
        /// array.
        /// </summary>
        public override IPLCopenXMLImportObject[] Children
        {
            get { return null; }
        }


        public override PLCopenXMLObjectType Type
        {
            get { return PLCopenXMLObjectType.DUT; }
        }


        public override string Name
        {
            get { return _stName; }
        }

        
        /// <summary>
        /// Returns the Guid that AddObject gives back, or Guid.Empty when the base type is missing
        /// and nothing is created.
        /// </summary>
        public override Guid Import(int nProjectHandle, Guid parentObjectGuid, IPLCopenXMLImportReporter reporter)
        {
            // A non-null result is used verbatim, and the whole build-up inside the following
            // block is skipped.
            string text = GetInterfaceAsPlainText(RootElement, true);

            if (text == null)
            {
                XmlElement baseTypeElement = RootElement["baseType"];
                // Nothing can be declared without a base type, so the error is reported and no
                // object is added.
                if (baseTypeElement == null)
                {
                    reporter.ReportError(Resources.ImportError_DataType_BaseTypeMissing);
                    return Guid.Empty;
                }

                // Read documentation for enum values
                LDictionary<string, string> documentation = new LDictionary<string, string>(StringComparer.OrdinalIgnoreCase);

                // Enum value names map case-insensitively to their documentation, and a later
                // duplicate name overwrites an earlier one. An entry lacking either Name or
                // Documentation is skipped.
                foreach (XmlElement enumValueElement in RootElement.GetPPXDataElements("/enumvaluedocumentation"))
                    foreach (var child in enumValueElement.ChildNodes.OfType<XmlElement>().Where(x => x.Name == "EnumValue"))
                    {
                        var nameElement = child["Name"];
                        var docElement = child["Documentation"];
                        if (nameElement != null && docElement != null)
                            documentation[nameElement.InnerXml] = docElement.ReadPPXFormattedText();
                    }

                // The dictionary lets ReadPPXDataType attach the documentation to matching enum
                // values in the generated type body.
                string strText = ReadPPXDataType(baseTypeElement, documentation, reporter);


                XmlElement initialValueElement = RootElement["initialValue"];
                // A structure body ends in END_STRUCT and takes neither an initial value nor a
                // trailing semicolon. Any other body is terminated here, for example "INT" with an
                // initial value read as "5" becomes "INT := 5;".
                if (strText.TrimEnd().EndsWith("END_STRUCT"))
                {
                    if (initialValueElement != null)
                        reporter.ReportWarning(Resources.ImportWarning_DataType_InitialValueIgnored);
                }
                else
                {
                    if (initialValueElement != null)
                        strText += " := " + ReadPPXValue(initialValueElement, reporter) + ";";
                    else
                        strText += ";";
                }


                // Documentation
                LStringBuilder strbldrInterface = new LStringBuilder();
                if (RootElement["documentation"] != null)
                {
                    // The documentation is appended before the attributes and the TYPE line, so it
                    // ends up at the very top of the text. It is left out when GetDocumentation
                    // returns null.
                    string strDocumentation = RootElement["documentation"].ReadPPXFormattedText();
                    strDocumentation = GetDocumentation(strDocumentation, false);
                    if (strDocumentation != null)
                        strbldrInterface.Append(strDocumentation);
                }


                string strInheritance = string.Empty;
                // Each datatypeinheritance element gives only its first Extends child. With
                // several such elements the last one wins, because the break leaves only the inner
                // loop.
                foreach (XmlElement inheritanceElement in RootElement.GetPPXDataElements("/datatypeinheritance"))
                    foreach (var child in inheritanceElement.ChildNodes.OfType<XmlElement>().Where(x => x.Name == "Extends"))
                    {
                        strInheritance = " EXTENDS " + child.InnerXml;
                        break;
                    }


                var attributes = GetAttributesFromAddData(RootElement);
                if (attributes != null)
                {
                    foreach (var attribute in attributes)
                        strbldrInterface.AppendLine(attribute);
                }

                // For example, Name "MyStruct" with Extends "BaseStruct" gives the line "TYPE
                // MyStruct EXTENDS BaseStruct :".
                strbldrInterface.AppendLine("TYPE " + Name + strInheritance + " :");
                strbldrInterface.AppendLine(strText);
                strbldrInterface.AppendLine("END_TYPE");


                text = strbldrInterface.ToString();
            }


            // Unlike the POU import, the build property is the only object property passed to
            // AddObject.
            IBuildProperty buildProperty = GetBuildProperty(RootElement, true, reporter);

            // The generated or plain text is the only content written into the new DUT interface.
            IDUTObject dutObject = APEnvironment.CreateDUTObject();
            ((ITextVarDeclObject)dutObject.Interface).TextDocument.Text = text;
            
            ReadCustomerAddData(RootElement["addData"], dutObject, PLCopenXMLObjectType.DUT, reporter);

            return base.AddObject(nProjectHandle, parentObjectGuid, Name, dutObject, new IObjectProperty[] { buildProperty }, reporter);
        }
    }
}
