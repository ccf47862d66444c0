/*
 * Turns a user-defined data type object into a DataTypeDecl element and appends it to the caller's
 * element. Export first gets a signature, falling back to one built from the object's metadata
 * when the object is excluded from build. It writes the type spec and any initial value into a
 * detached element. It then fills an empty UserDefinedTypeSpec with a minimal child so the
 * declaration has a definition. The declaration is attached only when a UserDefinedTypeSpec child
 * is found; otherwise a warning is reported instead.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DUTObject;

namespace ELREVIA.IecXchange
{
    internal class DataTypeIecXchangeExportObject : AbstractIecXchangeExportObject
    {
        /// <summary>
        /// Source object whose metadata is used to build a signature when none can be found for the
        /// object's GUID.
        /// </summary>
        private readonly IDUTObject _dutObject;

        internal DataTypeIecXchangeExportObject(IIecXchangeExportObject parent, ExportTTNode node, IDUTObject dutObject)
            : base(parent, node)
        {
            _dutObject = dutObject;
        }

        public override IecXchangeObjectType Type
        {
            get
            {
                return IecXchangeObjectType.DataType;
            }
        }

        [SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "<Pending>")]
        internal override void Export(XElement elem, IIecXchangeExportSettings settings, IIecXchangeReporter reporter)
        {
            // Set before the MarkedForExport check, so an object that is skipped still counts as
            // visited.
            HasBeenExported = true;

            if (!MarkedForExport)
            {
                return;
            }

            // An object excluded from build may have no signature, so one is created from its
            // metadata; for any other object a missing signature is an error and nothing is
            // written.
            ISignature signature = FindSignature(ObjectGuid);
            if (signature == null && IsExcludedFromBuild(_dutObject.MetaObject))
            {
                signature = CreateSignature(_dutObject.MetaObject);
            }
            if (signature == null)
            {
                reporter.ReportError(ProjectHandle, ObjectGuid, Resources.ExportError_SignatureMissing);
                return;
            }

            // Built detached from elem so the type spec can be examined and completed before
            // deciding whether to attach it.
            XElement dataTypeDeclElement = new XElement(IecXchangeNamespaces.NS_DEFAULT + "DataTypeDecl",
                new XAttribute("name", Name));

            IExpression initialValue;
            IList<KeyValuePair<string, string>> projectAttributes;
            // Writes the type spec under the tag name UserDefinedTypeSpec and returns the initial
            // value through the out parameter, or null when there is none.
            ExportPPXDataType(dataTypeDeclElement, "UserDefinedTypeSpec", ProjectHandle, ObjectGuid, signature, reporter, out initialValue, out projectAttributes);

            if (initialValue != null)
            {
                ExportPPXValue(dataTypeDeclElement, "InitialValue", initialValue);
            }

            XElement userDefinedTypeSpecElement = null;
            bool definitionAdded = false;
            // The first child whose local name equals UserDefinedTypeSpec, ignoring case, is the
            // spec to complete.
            foreach (XElement dataTypeDeclElementChild in dataTypeDeclElement.Elements())
            {
                if (dataTypeDeclElementChild.Name.LocalName.ToUpper() == "UserDefinedTypeSpec".ToUpper())
                {
                    userDefinedTypeSpecElement = dataTypeDeclElementChild;
                    break;
                }
            }
            // An empty spec gets a minimal child chosen by its xsi:type, so the declaration is not
            // written without a definition.
            if (userDefinedTypeSpecElement != null && !userDefinedTypeSpecElement.HasElements)
            {
                XAttribute token = userDefinedTypeSpecElement.Attribute(IecXchangeNamespaces.NS_XSI + "type");
                switch (token?.Value)
                {
                    case "EnumTypeWithNamedValueSpec":
                        userDefinedTypeSpecElement.Add(new XElement(
                            IecXchangeNamespaces.NS_DEFAULT + "Enumerator",
                            new XAttribute("name", ""),
                            new XAttribute("value", "")));
                        // An enum with named values also needs a base type, and INT is used when
                        // none was written.
                        userDefinedTypeSpecElement.Add(new XElement(IecXchangeNamespaces.NS_DEFAULT + "BaseType", "INT")); // assume INT as default
                        break;
                    case "StructTypeSpec":
                        userDefinedTypeSpecElement.Add(new XElement(IecXchangeNamespaces.NS_DEFAULT + "Member",
                            new XAttribute("name", ""),
                            new XElement(IecXchangeNamespaces.NS_DEFAULT + "Type", new XElement(IecXchangeNamespaces.NS_DEFAULT + "TypeName")))); // type element is required
                        break;
                    // no specific subtype -> default: elementary (enum)
                    default:
                        // With no xsi:type at all the spec becomes EnumTypeSpec. Any other type
                        // value is kept unchanged, and the spec only gains an unnamed Enumerator.
                        if (token == null)
                        {
                            userDefinedTypeSpecElement.Add(new XAttribute(IecXchangeNamespaces.NS_XSI + "type", "EnumTypeSpec"));
                        }
                        userDefinedTypeSpecElement.Add(new XElement(IecXchangeNamespaces.NS_DEFAULT + "Enumerator",
                            new XAttribute("name", "")));
                        break;
                }
            }
            // After the filling step above, any spec that was found has children, so this is false
            // only when no UserDefinedTypeSpec child exists.
            if (userDefinedTypeSpecElement != null && userDefinedTypeSpecElement.HasElements)
            {
                definitionAdded = true;
            }

            // Adding the detached element attaches this same instance, so the documentation added
            // further down still appears in the output.
            if (definitionAdded)
            {
                elem.Add(dataTypeDeclElement);
            }
            else
            {
                reporter.ReportWarning(ProjectHandle, ObjectGuid, string.Format(Resources.ExportWarning_CannotExportEmptyObject, Name));
            }

            // Comment
            ISignature3 signature2 = signature as ISignature3;
            // Runs whether or not the declaration was attached; when it was not, the documentation
            // goes into an element that is never written.
            if (signature2 != null && !string.IsNullOrEmpty(signature2.Comment))
            {
                ExportDocumentation(dataTypeDeclElement, signature2.Comment);
            }
        }
    }
}
