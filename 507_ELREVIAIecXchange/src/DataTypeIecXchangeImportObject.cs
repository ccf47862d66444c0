/*
 * Imports a user-defined data type by writing its declaration as structured text and putting that
 * text into a new data unit type object. Import reads the xsi:type of UserDefinedTypeSpec and
 * hands enumerations to GetEnumObject and structures to GetStructObject. Array, directly derived,
 * subrange and reference types are skipped with a warning, and any other type value is skipped
 * silently. Only a built object is added to the project; otherwise Guid.Empty is returned.
 */
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.DUTObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VarDeclObject;
using System;
using System.Linq;
using System.Xml.Linq;
using PELTELOR.ElreVia.Core.Objects;

namespace ELREVIA.IecXchange
{
    internal class DataTypeIecXchangeImportObject : AbstractIecXchangeImportObject
    {
        /// <summary>
        /// Shared by all data type import objects and returned through ObjectFactory.
        /// </summary>
        private static readonly IObjectFactory s_objectFactory = APEnvironment.ObjectMgr.ObjectFactoryManager.GetFactory(new Guid("{661FEE33-9787-4975-9672-A21A5E4D3FB2}"));

        internal DataTypeIecXchangeImportObject(IIecXchangeImportObject parent, XElement rootElement) : base(parent, rootElement)
        {
            Name = GetName(rootElement, true);
        }

        public override IIecXchangeImportObject[] Children => new IIecXchangeImportObject[0];
        public override IecXchangeObjectType Type => IecXchangeObjectType.DataType;
        public override string Name
        {
            get;
            protected set;
        }

        public override Guid Import(int nProjectHandle, Guid parentObjectGuid, IIecXchangeReporter reporter)
        {
            XNamespace ns = RootElement.GetDefaultNamespace();
            XElement dataTypeElem = RootElement.Element(ns + "UserDefinedTypeSpec");
            string dataTypeType = dataTypeElem.Attribute(IecXchangeNamespaces.NS_XSI + "type")?.Value;
            // The error is reported but Import goes on; a null type falls to the default case and
            // nothing is created.
            if (string.IsNullOrEmpty(dataTypeType))
            {
                reporter.ReportError(string.Format(Resources.ImportError_AttributeMissingInElement, "type", GetElementPos(RootElement)));
            }
            IObject newObject = null;
            switch (dataTypeType)
            {
                case "EnumTypeSpec":
                case "EnumTypeWithNamedValueSpec":
                    newObject = GetEnumObject(dataTypeElem, dataTypeType, reporter);
                    break;
                case "StructTypeSpec":
                    newObject = GetStructObject(dataTypeElem, reporter);
                    break;
                case "ArrayTypeSpec":
                case "DirectlyDerivedTypeSpec":
                case "SubrangeTypeSpec":
                case "ReferenceTypeSpec":
                    reporter.ReportWarning(Resources.ImportInfoSkippedObject + " " + Name + ": " + string.Format(Resources.ImportWarning_ElementNotSupported, dataTypeType));
                    break;
                default:
                    break;
            }

            if(newObject != null)
            {
                return AddObject(nProjectHandle, parentObjectGuid, Name, newObject, new IObjectProperty[0], reporter);
            }
            return Guid.Empty;
        }

        protected override IObjectFactory ObjectFactory => s_objectFactory;

        /// <summary>
        /// Produces TYPE Name :, then the member list wrapped in STRUCT and END_STRUCT by
        /// VarListReader, then END_TYPE. A spec without Member elements is reported as an error,
        /// yet the text is still built and returned.
        /// </summary>
        private IObject GetStructObject(XElement typeSpecElement, IIecXchangeReporter reporter)
        {
            XNamespace ns = RootElement.GetDefaultNamespace();
            var objData = new LStringBuilder();
            objData.Append("TYPE ");
            objData.Append(Name);
            objData.Append(" :" + Environment.NewLine);
            var members = typeSpecElement.Elements(ns + "Member").ToList();
            if(members.Count == 0)
            {
                reporter.ReportError(string.Format(Resources.ImportError_ElementMissingInElement, "Member", GetElementPos(typeSpecElement)));
            }
            objData.Append(VarListReader.ReadVarListPlain(typeSpecElement, "STRUCT", "END_STRUCT", reporter, Guid.Empty, -1));
            objData.Append(Environment.NewLine + "END_TYPE");

            IDUTObject dutObj = APEnvironment.CreateDUTObject();
            (dutObj.Interface as ITextVarDeclObject).TextDocument.Text = objData.ToString();
            return dutObj;
        }

        /// <summary>
        /// Example: Color with enumerators Red and Green gives the lines TYPE Color :, then (, then
        /// one tab-indented line per enumerator with a comma after every one but the last, then );
        /// and END_TYPE. With EnumTypeWithNamedValueSpec a value attribute adds := value after the
        /// name, and a BaseType element puts the type between ) and the semicolon.
        /// </summary>
        private IObject GetEnumObject(XElement typeSpecElement, string specType, IIecXchangeReporter reporter)
        {
            XNamespace ns = RootElement.GetDefaultNamespace();
            bool namedVal = specType == "EnumTypeWithNamedValueSpec";
            var objData = new LStringBuilder();
            objData.Append("TYPE ");
            objData.Append(Name);
            objData.Append(" :" + Environment.NewLine + "(" + Environment.NewLine);
            var enumerators = typeSpecElement.Elements(ns + "Enumerator").ToList();
            for (int i = 0; i < enumerators.Count;  i++)
            {
                XElement elem = enumerators[i];
                string enumName = elem.Attribute("name")?.Value;
                if(string.IsNullOrEmpty(enumName))
                {
                    reporter.ReportError(string.Format(Resources.ImportError_AttributeMissingInElement, "name", GetElementPos(elem)));
                }
                objData.Append("\t" + enumName);
                string enumValue = elem.Attribute("value")?.Value;

                // For a plain enumeration a value is warned about but still written into the text.
                if(!string.IsNullOrEmpty(enumValue) && !namedVal)
                {
                    reporter.ReportWarning(string.Format(Resources.ImportWarning_UnexpectedAttributeInElement, "value", GetElementPos(elem)));
                }

                if (!string.IsNullOrEmpty(enumValue))
                {
                    objData.Append(" := " + enumValue);
                }
                if(i < enumerators.Count - 1)
                {
                    objData.Append(",");
                }
                objData.Append(Environment.NewLine);
            }
            objData.Append(")");

            var baseType = typeSpecElement.Element(ns + "BaseType");
            if(baseType != null)
            {
                // Same for BaseType: a plain enumeration gets a warning, but the type is still
                // appended.
                if(!namedVal)
                {
                    reporter.ReportWarning(string.Format(Resources.ImportWarning_UnexpectedElementInElement, "BaseType", GetElementPos(typeSpecElement)));
                }
                string initVal;
                // Only the type text is used; the initial value read along with it is discarded.
                string baseTypeType = TypeReader.ReadDataType(baseType, reporter, out initVal);
                objData.Append(" " + baseTypeType);
            }

            var initialValue = typeSpecElement.Element(ns + "InitialValue");
            if(initialValue != null)
            {
                // The default value follows the base type, giving for example ) INT := Red; on the
                // closing line.
                objData.Append(" := " + initialValue.Value);
            }

            objData.Append(";" + Environment.NewLine + "END_TYPE");

            IDUTObject dutObj = APEnvironment.CreateDUTObject();
            (dutObj.Interface as ITextVarDeclObject).TextDocument.Text = objData.ToString();
            return dutObj;
        }
    }
}
