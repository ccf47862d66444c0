using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DUTObject;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Xml;
using System.Xml.Schema;
using PELTELOR.ElreVia.PLCopenXML.Properties;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.PLCopenXML
{
    /// <summary>
    /// Implements the import of a elements of object type Union.
    /// </summary>
    internal class UnionPLCopenXMLImportObject : AbstractPLCopenXMLImportObject
    {
        /// <summary>
        /// The name of the imported object.
        /// </summary>
        private string _stName;

        /// <summary>
        /// This is the same factory Guid as for data types, because unions are created as DUT
        /// objects too.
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
        /// Initializes a new instance of the <see cref="UnionPLCopenXMLImportObject"/> class.
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="rootElement">Root element of the XML document to be imported.</param>
        internal UnionPLCopenXMLImportObject(IPLCopenXMLImportObject parent, XmlElement rootElement) : base(parent, rootElement)
        {
            if (!rootElement.HasAttribute("name"))
                throw new XmlSchemaException(Resources.ImportError_Union_NameMissing);

            _stName = rootElement.GetAttribute("name");
        }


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


        public override Guid Import(int nProjectHandle, Guid parentObjectGuid, IPLCopenXMLImportReporter reporter)
        {
            // Plain-text interface data takes precedence; the variable list is only rebuilt when
            // it is absent.
            string text = GetInterfaceAsPlainText(RootElement, true);

            if (text == null)
            {
                IData[] dataInterface = null;
                // The members are wrapped in the UNION and END_TYPE framing. The data interface
                // output is not used further here.
                text = ReadPPXVarListPlain(RootElement, "TYPE " + Name + " :\n\rUNION", "END_UNION\n\rEND_TYPE", out dataInterface, reporter);
            }


            IBuildProperty buildProperty = GetBuildProperty(RootElement, true, reporter);

            IDUTObject dutObject = APEnvironment.CreateDUTObject();
            ((ITextVarDeclObject)dutObject.Interface).TextDocument.Text = text;

            // The object is a DUT object, but it is tagged as Union so that customer readers can
            // tell the two kinds apart.
            ReadCustomerAddData(RootElement["addData"], dutObject, PLCopenXMLObjectType.Union, reporter);

            return base.AddObject(nProjectHandle, parentObjectGuid, Name, dutObject, new IObjectProperty[] { buildProperty }, reporter);
        }
    }
}
