using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Utilities.Controls.CommonDialogs;

namespace ELREVIA.IecXchange
{
    /// <summary>
    /// Represents base class for all IEC XCHANGE import objects.
    /// </summary>
    [SuppressMessage("Minor Code Smell", "S1210:\"Equals\" and the comparison operators should be overridden when implementing \"IComparable\"", Justification = "Should be fixed in next version")]
    internal abstract class AbstractIecXchangeImportObject : IIecXchangeImportObject, IComparable<IIecXchangeImportObject>
    {
        #region Fields

        /// <summary>
        /// Gets the root element with the data of the object to import.
        /// </summary>
        private readonly XElement _rootElement;

        /// <summary>
        /// Gets or sets the value indicating whether the object is marked for import.
        /// </summary>
        private bool _markedForImport;

        /// <summary>
        /// Gets or sets the conflict resolution setting
        /// </summary>
        public ConflictResolve ConflictResolution { get; set; } = ConflictResolve.AddAsNew;

        /// <summary>
        /// Contains the unknown data elements.
        /// </summary>
        internal List<IIecXchangeData> UnhandledDataElements = new List<IIecXchangeData>();

        #endregion Fields

        #region Constructors

        /// <summary>
        /// The parent is stored as given and never checked here, so a root object is built with a
        /// null parent and its marking then stops at itself.
        /// </summary>
        private protected AbstractIecXchangeImportObject(IIecXchangeImportObject parent, XElement rootElement)
        {
            Parent = parent;
            _rootElement = rootElement;
        }

        #endregion Constructors

        #region Public methods

        /// <summary>
        /// Queries whether the specified object is eligible to be parent of this object.
        /// </summary>
        /// <param name="obj">Object to query.</param>
        /// <returns>True if the object is eligible, false otherwise.</returns>
        public virtual bool AcceptsParentObject(IObject obj)
        {
            // Without a factory the object has no type in the project, so it is offered under no
            // parent at all.
            if (ObjectFactory != null)
            {
                // With a primary project open, the project-wide relationship checker decides; the
                // factory's own rule is used only when no project is open.
                if (APEnvironment.Engine.Projects.PrimaryProject != null)
                {
                    return APEnvironment.ObjectMgr.ObjectRelationshipChecker.AcceptsParentObject(
                                            APEnvironment.Engine.Projects.PrimaryProject.Handle, ObjectFactory, obj);
                }
                return ObjectFactory.AcceptsParentObject(obj);
            }
            return false;
        }

        /// <summary>
        /// Imports the object.
        /// </summary>
        /// <param name="nProjectHandle">Project handle where the object shall be imported.</param>
        /// <param name="parentObjectGuid">Parent object GUID where the object shall be imported under.</param>
        /// <param name="reporter">Execution reporter.</param>
        /// <returns>GUID of imported object. Guid.Empty if the object could not be imported.</returns>
        public abstract Guid Import(int nProjectHandle, Guid parentObjectGuid, IIecXchangeReporter reporter);

        /// <summary>
        /// Gets the object factory for this object class.
        /// </summary>
        protected abstract IObjectFactory ObjectFactory { get; }

        /// <summary>
        /// Gets the parent of the object.
        /// </summary>
        public IIecXchangeImportObject Parent { get; internal set; }

        /// <summary>
        /// Gets or sets the value indicating whether the object is marked to be imported as it is contained
        /// in the IEC XCHANGE file.
        /// </summary>
        public bool MarkedForImport
        {
            get => _markedForImport;
            set
            {
                // Unmarking moves down the tree, so no child stays marked for import once its
                // parent is left out.
                if (value == false && Children != null)
                {
                    foreach (IIecXchangeImportObject childObject in Children)
                    {
                        childObject.MarkedForImport = value;
                    }
                }
                // Marking moves up the tree, because a child can only be imported when every
                // ancestor is imported with it.
                if (value && Parent != null)
                {
                    Parent.MarkedForImport = value;
                }
                // The field is set after both walks, so a parent that marks this object back
                // through its Children gets no guard from it, and each step sees the old value.
                _markedForImport = value;
            }
        }

        /// <summary>
        /// Returns the value of the root element.
        /// </summary>
        public XElement RootElement => _rootElement;

        /// <summary>
        /// Returns the type of object as string.
        /// </summary>
        public string TypeDisplayName => ObjectFactory == null ? string.Empty : ObjectFactory.Name;

        /// <summary>
        /// Returns the icon of the object.
        /// </summary>
        public Icon Icon => ObjectFactory?.SmallIcon ?? Resources.UnknownObjectType;

        /// <summary>
        /// Gets the children of the object.
        /// </summary>
        public abstract IIecXchangeImportObject[] Children { get; }

        /// <summary>
        /// Gets the type of the object.
        /// </summary>
        public abstract IecXchangeObjectType Type { get; }

        /// <summary>
        /// Gets the name of the object.
        /// </summary>
        public abstract string Name { get; protected set; }

        #endregion Public methods

        #region Private methods

        /// <summary>
        /// Tries to get the namespace GUID of the specified object.
        /// </summary>
        /// <param name="guidNamespace">On exit, the namespace of the object.</param>
        /// <returns>True if the namespace GUID was retrieved successfully, false otherwise.</returns>
        internal bool TryToGetNamespace(out Guid guidNamespace)
        {
            // The out value stays Guid.Empty whenever false is returned.
            guidNamespace = Guid.Empty;

            if (ObjectFactory != null)
            {
                guidNamespace = ObjectFactory.Namespace;
                return true;
            }

            return false;
        }

        protected Guid AddObject(int nProjectHandle, Guid parentObjectGuid,
            string stName, IObject obj, IIecXchangeReporter reporter)
        {
            // A fresh GUID is made on every call, so two imports of the same element end up as two
            // objects with different identities.
            return AddObject(nProjectHandle, parentObjectGuid, Guid.NewGuid(), stName, obj, reporter);
        }

        protected Guid AddObject(int nProjectHandle, Guid parentObjectGuid, Guid objectGuid,
            string stName, IObject obj, IIecXchangeReporter reporter)
        {
            return AddObjectBelowObject(nProjectHandle, parentObjectGuid, objectGuid, stName, obj, reporter, ConflictResolution);
        }

        protected Guid AddObject(int nProjectHandle, Guid parentObjectGuid,
            string stName, IObject obj, IObjectProperty[] props, IIecXchangeReporter reporter)
        {
            return AddObject(nProjectHandle, parentObjectGuid, Guid.NewGuid(), stName, obj, props, reporter);
        }

        protected Guid AddObject(int nProjectHandle, Guid parentObjectGuid, Guid objectGuid,
            string stName, IObject obj, IObjectProperty[] props, IIecXchangeReporter reporter)
        {
            Guid guidCreatedObject = AddObject(nProjectHandle, parentObjectGuid, objectGuid, stName, obj, reporter);
            // A skipped or failed add returns here, and no properties are attached to anything.
            if (guidCreatedObject == Guid.Empty)
            {
                return Guid.Empty;
            }

            IMetaObject metaObject = null;
            try
            {
                metaObject = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, guidCreatedObject);
                if (metaObject != null)
                {
                    // Null entries in props are passed over, but a null props array throws.
                    foreach (IObjectProperty prop in props)
                    {
                        if (prop != null)
                        {
                            metaObject.AddProperty(prop);
                        }
                    }
                }
            }
            finally
            {
                // The object is written back only if it was actually opened for change, and this
                // also runs when adding a property throws.
                if (metaObject != null && metaObject.IsToModify)
                {
                    APEnvironment.ObjectMgr.SetObject(metaObject, true);
                }
            }
            return guidCreatedObject;
        }

        /// <summary>
        /// Adds the object below a parent object.
        /// </summary>
        /// <param name="projectHandle">The project handle.</param>
        /// <param name="parentObjectGuid">The parent object unique identifier.</param>
        /// <param name="objectGuid">The object unique identifier.</param>
        /// <param name="name">The name.</param>
        /// <param name="obj">The object.</param>
        /// <param name="reporter">The reporter.</param>
        /// <param name="conflictResolve">The conflict resolution to use or null if still undetermined.</param>
        internal static Guid AddObjectBelowObject(int projectHandle, Guid parentObjectGuid, Guid objectGuid,
            string name, IObject obj, IIecXchangeReporter reporter, ConflictResolve? conflictResolve)
        {
            // GetUniqueName returns the name unchanged when nothing clashes; otherwise it returns
            // a free variant and gives the GUID of the clashing object in existingObjectGuid.
            string uniqueName = APEnvironment.ObjectMgr.GetUniqueName(projectHandle, parentObjectGuid, obj.Namespace, name, out Guid existingObjectGuid);
            if (name != uniqueName)
            {
                // A preset resolution wins; the reporter is asked only when none is set, which can
                // mean a prompt for each clash.
                ConflictResolve conflictResolution = conflictResolve ?? reporter.ResolveConflict(projectHandle, existingObjectGuid);
                if (conflictResolution == ConflictResolve.AddAsNew)
                {
                    objectGuid = APEnvironment.ObjectMgr.AddObject(projectHandle, parentObjectGuid, objectGuid, obj, uniqueName);
                    IMetaObject addedObject = null;
                    try
                    {
                        // The added object is reopened so it can react to the unique name it was
                        // given; any error here is ignored so the add still counts.
                        addedObject = APEnvironment.ObjectMgr.GetObjectToModify(projectHandle, objectGuid);
                        addedObject.Object.HandleRenamed();
                    }
                    catch { } // fix for global enum type (<Pending>)
                    finally
                    {
                        if (addedObject != null)
                        {
                            APEnvironment.ObjectMgr.SetObject(addedObject, true);
                        }
                    }
                    reporter.ReportAdded(projectHandle, objectGuid);
                    return objectGuid;
                }
                if (conflictResolution == ConflictResolve.Replace)
                {
                    // Replace removes the existing object first and then adds the new one under
                    // the old GUID and the original name, so references to that GUID still
                    // resolve.
                    APEnvironment.ObjectMgr.RemoveObject(projectHandle, existingObjectGuid);
                    APEnvironment.ObjectMgr.AddObject(projectHandle, parentObjectGuid, existingObjectGuid, obj, name);
                    reporter.ReportReplaced(projectHandle, existingObjectGuid);
                    return existingObjectGuid;
                }
                // Any other resolution counts as a skip and returns Guid.Empty, which callers
                // treat as "not imported".
                reporter.ReportSkipped(name);
                return Guid.Empty;
            }
            objectGuid = APEnvironment.ObjectMgr.AddObject(projectHandle, parentObjectGuid, objectGuid, obj, name);
            reporter.ReportAdded(projectHandle, objectGuid);
            return objectGuid;
        }

        [SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "<Pending>")]
        internal static string ReadValue(XElement element, IIecXchangeReporter reporter, string type, bool unknownType = false)
        {
            // Child names are matched against the document's default namespace, so a value in
            // another namespace is never found.
            XNamespace ns = element.Document.Root.GetDefaultNamespace();

            // Only the first child element is read; every branch returns, so any later siblings
            // are ignored.
            foreach (XElement child in element.Elements())
            {
                switch (child.Name.LocalName)
                {
                    case "SimpleValue":
                        // A SimpleValue without a value attribute throws a NullReferenceException
                        // here.
                        string constant = child.Attribute("value").Value;
                        if (unknownType)
                        {
                            // for member of struct type is unknown (<Pending>)
                            type = TypeReader.GetType(type, constant);
                        }
                        // Only the prefix that matches the declared type is removed; for example,
                        // with type "string" the value "STRING#'abc'" becomes abc, and is then
                        // quoted again below as 'abc'.
                        constant = RemoveStringConstantPrefix(type, constant, "string");
                        constant = RemoveStringConstantPrefix(type, constant, "wstring");
                        // String and char constants are wrapped in single quotes, and wstring and
                        // wchar in double quotes; any other type is passed through as written.
                        if (type.Equals("string", StringComparison.InvariantCultureIgnoreCase) || type.Equals("char", StringComparison.InvariantCultureIgnoreCase))
                        {
                            return $"'{constant}'";
                        }
                        if (type.Equals("wstring", StringComparison.InvariantCultureIgnoreCase) || type.Equals("wchar", StringComparison.InvariantCultureIgnoreCase))
                        {
                            return $"\"{constant}\"";
                        }
                        return constant;
                    case "ArrayValue":
                        LStringBuilder arrValue = new LStringBuilder();
                        // Array elements are read with the same element type; a repetition count
                        // gives IEC repetition syntax, for example 3 and 0 become 3(0), and the
                        // whole list becomes [3(0), 1].
                        foreach (XElement value in child.Elements().Where(x => x.Name == ns + "Value"))
                        {
                            if (arrValue.Length > 0)
                            {
                                arrValue.Append(", ");
                            }
                            string repetitionValue = value.Attribute("repetitionValue")?.Value;
                            string arrInitVal = ReadValue(value, reporter, type);
                            if (string.IsNullOrEmpty(repetitionValue))
                            {
                                arrValue.Append(arrInitVal);
                            }
                            else
                            {
                                arrValue.Append($"{repetitionValue}({arrInitVal})");
                            }
                        }
                        return $"[{arrValue}]";
                    case "StructValue":
                        LStringBuilder structValue = new LStringBuilder();
                        // For struct members the member type is not known, so unknownType is set
                        // and each member's type is taken from the constant itself.
                        foreach (XElement value in child.Elements().Where(x => x.Name == ns + "Value"))
                        {
                            if (structValue.Length > 0)
                            {
                                structValue.Append(", ");
                            }
                            // A Value without a member attribute throws here.
                            string member = value.Attribute("member").Value;
                            string valStruct = ReadValue(value, reporter, type, true);
                            structValue.Append($"{member} := {valStruct}");
                        }
                        return $"({structValue})";
                    default:
                        reporter.ReportWarning(string.Format(Resources.ImportWarning_UnknownPPXValue, GetElementPos(element)));
                        return string.Empty;
                }
            }
            // Reached only when the element has no children at all; like an unknown value kind, it
            // is reported and an empty string is returned.
            reporter.ReportWarning(string.Format(Resources.ImportWarning_UnknownPPXValue, GetElementPos(element)));
            return string.Empty;
        }

        protected static IImplementationObject ReadPPXBody(XElement element, IObject owningObject,
            IIecXchangeReporter reporter, out string implLanguage, out bool multipleBodyContent)
        {
            // If there is no body element, an empty ST implementation comes back; the result is
            // null only when a body exists but no importer accepts it.
            IImplementationObject implementationObject = APEnvironment.CreateSTImplementationObject();
            XNamespace ns = element.Document.Root.GetDefaultNamespace();
            implLanguage = string.Empty;

            XElement bodyElement = element.Element(ns + "BodyContent");
            // Only the first BodyContent is imported; the flag just tells the caller that more
            // than one was there.
            multipleBodyContent = element.Elements(ns + "BodyContent").ToList().Count > 1;
            if (bodyElement == null)
            {
                // PredicateContent is tried only when no BodyContent exists.
                bodyElement = element.Element(ns + "PredicateContent");
            }
            if (bodyElement == null)
            {
                return implementationObject;
            }
            XElement impl = GetImplementationElement(bodyElement, out implLanguage);

            IIecXchangeBodyImporter bodyImporter =
                APEnvironment.BodyImporters?.FirstOrDefault(imp => imp.CanImportBody(impl, owningObject));

            // The first registered importer that accepts the body wins, so the order of
            // registration decides which one is used.
            implementationObject = bodyImporter?.ImportBody(impl, owningObject, reporter);

            return implementationObject;
        }

        public virtual int CompareTo(IIecXchangeImportObject other)
        {
            // Objects are sorted by name, ignoring case, with ordinal comparison; other must not
            // be null.
            return string.Compare(Name, other.Name, StringComparison.OrdinalIgnoreCase);
        }

        private static XElement GetImplementationElement(XElement elem, out string implLanguage)
        {
            XNamespace ns = elem.Document.Root.GetDefaultNamespace();
            // The xsi:type attribute names the child element that holds the language body; when it
            // is missing or no such child exists, the body element itself is used.
            implLanguage = elem.Attribute(IecXchangeNamespaces.NS_XSI + "type")?.Value;
            XElement impl = (string.IsNullOrEmpty(implLanguage) ? null : elem.Element(ns + implLanguage)) ?? elem;
            return impl;
        }

        private static string RemoveStringConstantPrefix(string type, string value, string prefix)
        {
            if (type.Equals(prefix, StringComparison.InvariantCultureIgnoreCase) && value.StartsWith(prefix + "#", StringComparison.InvariantCultureIgnoreCase))
            {
                // Skips the prefix and the '#'; for "wstring" pos is 8.
                int pos = prefix.Length + 1;
                return value.Substring(pos, value.Length - pos).Trim('\'', '"');
            }
            return value;
        }

        protected static List<string> GetImplements(XElement element, IIecXchangeReporter reporter)
        {
            List<string> retVal = new List<string>();

            XNamespace ns = element.Document.Root.GetDefaultNamespace();
            foreach (XElement impl in element.Elements(ns + "Implements").ToList())
            {
                XElement typenameOfImpl = impl.Element(ns + "TypeName");
                // The error is reported but the loop goes on, and ReadDataType is then given null.
                if (typenameOfImpl == null)
                {
                    reporter.ReportError(string.Format(Resources.ImportError_ElementMissingInElement,
                        "TypeName", GetElementPos(impl)));
                }
                string type = TypeReader.ReadDataType(typenameOfImpl, reporter, out string _);
                retVal.Add(type);
            }
            return retVal;
        }

        protected static List<string> GetExtends(XElement element, IIecXchangeReporter reporter)
        {
            List<string> retVal = new List<string>();

            XNamespace ns = element.Document.Root.GetDefaultNamespace();
            // Same handling as GetImplements, applied to Extends elements.
            foreach (XElement impl in element.Elements(ns + "Extends").ToList())
            {
                XElement typenameOfImpl = impl.Element(ns + "TypeName");
                if (typenameOfImpl == null)
                {
                    reporter.ReportError(string.Format(Resources.ImportError_ElementMissingInElement,
                        "TypeName", GetElementPos(impl)));
                }
                string type = TypeReader.ReadDataType(typenameOfImpl, reporter, out string _);
                retVal.Add(type);
            }
            return retVal;
        }

        protected static string GetReturns(XElement element, IIecXchangeReporter reporter)
        {
            XNamespace ns = element.Document.Root.GetDefaultNamespace();
            XElement resultType = element.Element(ns + "ResultType");
            // A missing ResultType means there is no return type, which is returned as an empty
            // string.
            if (resultType == null)
            {
                return string.Empty;
            }
            XElement typename = resultType.Element(ns + "TypeName");
            if (typename == null)
            {
                reporter.ReportError(string.Format(Resources.ImportError_ElementMissingInElement,
                    "TypeName", GetElementPos(resultType)));
            }
            return TypeReader.ReadDataType(typename, reporter, out string _);
        }

        /// <summary>
        /// Returns true only for an attribute that is present, not empty and a valid boolean; "yes"
        /// makes Convert throw, and false is returned.
        /// </summary>
        protected static bool HasAttribute(XElement element, string attributeName, out bool value)
        {
            value = false;
            try
            {
                string strVal = element.Attribute(attributeName)?.Value;
                if (!string.IsNullOrEmpty(strVal))
                {
                    value = Convert.ToBoolean(strVal);
                    return true;
                }
            }
            catch
            {
                return false;
            }
            return false;
        }

        #endregion Private methods

        #region Extensibility

        private static List<IIecXchangeData> ReadAddData(XElement element)
        {
            List<IIecXchangeData> addData = new List<IIecXchangeData>();

            XNamespace ns = element.Document.Root.GetDefaultNamespace();
            List<XElement> dataElements = element.Elements(ns + "Data").ToList();
            XElement addDataElement = element.Element(ns + "AddData");
            // Data elements placed directly under the element take priority; the AddData wrapper
            // is read only when there are none directly.
            if (dataElements.Count == 0 && addDataElement != null)
            {
                dataElements = addDataElement.Elements(ns + "Data").ToList();
            }
            foreach (XElement dataElement in dataElements)
            {
                string strName = dataElement.Attribute("name")?.Value;
                string strHandleUnknown = dataElement.Attribute("handleUnknown")?.Value;
                // Data elements without a name or a handleUnknown attribute are dropped with no
                // report.
                if (!string.IsNullOrEmpty(strName) && !string.IsNullOrEmpty(strHandleUnknown))
                {
                    IecXchangeData data = new IecXchangeData(strName, strHandleUnknown, dataElement);
                    addData.Add(data);
                }
            }
            return addData;
        }

        /// <summary>
        /// Gets the import representatives of the objects which are contained in the AddData element.
        /// </summary>
        /// <param name="parent">Parent representative for the found objects.</param>
        /// <param name="root">The root element, where the search shall be performed.</param>
        protected List<IIecXchangeImportObject> GetObjectsFromAddData(
            IIecXchangeImportObject parent, XElement root, IIecXchangeReporter reporter)
        {
            // The results are added to this object's own list, so calling this twice collects the
            // same unhandled elements twice.
            List<IIecXchangeImportObject> objects = GetObjectsFromAddData(parent, root, reporter, out List<IIecXchangeData> unhandledDataElements);
            UnhandledDataElements.AddRange(unhandledDataElements);
            return objects;
        }

        /// <summary>
        /// Gets the import representatives of the objects which are contained in the AddData element.
        /// </summary>
        /// <param name="parent">Parent representative for the found objects.</param>
        /// <param name="root">The root element, where the search shall be performed.</param>
        internal static List<IIecXchangeImportObject> GetObjectsFromAddData(
            IIecXchangeImportObject parent, XElement root, IIecXchangeReporter reporter, out List<IIecXchangeData> unhandledDataElements)
        {
            List<IIecXchangeImportObject> objects = new List<IIecXchangeImportObject>();
            // This list is returned empty; no code here ever adds to it.
            unhandledDataElements = new List<IIecXchangeData>();
            if (root == null)
            {
                return objects;
            }

            List<IIecXchangeData> addData = ReadAddData(root);
            foreach (IIecXchangeData addDataElement in addData)
            {
                CustomIecXchangeImportObject importObject = new CustomIecXchangeImportObject(parent, addDataElement, reporter);
                // Objects that cannot be imported are left out with no report.
                if (importObject.CanBeImported)
                {
                    objects.Add(importObject);
                }
            }
            return objects;
        }

        #endregion Extensibility

        #region Static methods

        /// <summary>
        /// Gets the name of an object from the given element.
        /// </summary>
        /// <param name="element">An element which shall provide the name.</param>
        /// <param name="replaceDots">If true, dots in name shall be replaced.</param>
        /// <returns>The name of the object.</returns>
        /// <exception cref="XmlSchemaException">Thrown if no name could be read.</exception>
        protected static string GetName(XElement element, bool replaceDots = true)
        {
            string stName = element.Attribute("name")?.Value;
            if (stName == null)
            {
                // A missing name attribute is a schema error, while an empty name is allowed.
                throw new XmlSchemaException(string.Format(Resources.ImportError_AttributeMissingInElement, "name", GetElementPos(element)));
            }
            if (stName == string.Empty)
            {
                // An empty name gets a made-up name built from the element's hash code, which can
                // change from run to run.
                stName = $"{element.Name.LocalName}_{element.GetHashCode()}";
            }
            return MakeValidIecName(stName, replaceDots);
        }

        /// <summary>
        /// Gets a valid IEC name.
        /// </summary>
        /// <param name="name">Name to convert into valid IEC name.</param>
        /// <param name="replaceDots">If true, dots in name shall be replaced.</param>
        /// <returns>Valid IEC name.</returns>
        public static string MakeValidIecName(string name, bool replaceDots = true)
        {
            if (string.IsNullOrEmpty(name))
            {
                return string.Empty;
            }
            string result = name;
            // Spaces are removed, not replaced; for example "My Var.x" becomes MyVar_x.
            if (result.Contains(" "))
            {
                result = result.Replace(" ", string.Empty);
            }
            if (replaceDots)
            {
                result = result.Replace(".", "_");
            }
            return result;
        }

        /// <summary>
        /// Gets a string which holds the specified position in the document.
        /// </summary>
        /// <param name="element">For this element.</param>
        /// <returns>The position as string.</returns>
        public static string GetElementPos(XElement element)
        {
            string tag = element.Name.LocalName;
            string name = element.Attribute("name")?.Value;
            if (!string.IsNullOrEmpty(name))
            {
                tag = $"{tag} '{name}'";
            }
            IXmlLineInfo lineInfo = element;
            // Without line information, for example when the document was loaded without it, the
            // element is located by its XPath instead.
            return lineInfo.HasLineInfo() ? string.Format("{0} ({1}:{2} {3}:{4})", tag, Resources.Line, lineInfo.LineNumber, Resources.Position, lineInfo.LinePosition) : $"{GetXPathString(element)},";
        }

        /// <summary>
        /// Gets a XPath string which leads to the specified element.
        /// </summary>
        /// <param name="element">The element for which the XPath shall be retrieved.</param>
        /// <returns>The XPath.</returns>
        public static string GetXPathString(XElement element)
        {
            List<string> path = new List<string>();
            // The root element is never added, because the loop stops at the element whose Parent
            // is null.
            for (XElement parent = element; parent.Parent != null; parent = parent.Parent)
            {
                string tag = parent.Name.LocalName;
                string name = parent.Attribute("name")?.Value;
                if (!string.IsNullOrEmpty(name))
                {
                    tag = $"{tag} '{name}'";
                }
                path.Add(tag);
            }
            path.Reverse();
            return string.Join("/", path);
        }
        #endregion Static methods
    }
}
