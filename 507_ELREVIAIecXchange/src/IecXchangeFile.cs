/*
 * Builds the in-memory view of one IEC XML exchange file from a stream. The constructor first
 * validates the stream against a schema embedded in the assembly and rewinds it, then loads it
 * with line info. The FileHeader, ContentHeader, Types and Instances elements must each exist,
 * otherwise an XmlSchemaException is thrown. Import objects are added to Objects in a fixed order:
 * project info, configurations with their global variable lists, pool types and their add data,
 * and then one generated device for namespace declarations still not marked as handled. The
 * iecXchange_handled attribute is read only after instances and types have been processed, so any
 * marking done while building those objects is taken into account. Finally a warning lists the
 * positions of add data that no object consumed.
 */
using PELTELOR.ElreVia.IecXchange;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;

namespace ELREVIA.IecXchange
{
    [SuppressMessage("Major Code Smell", "S1200:Classes should not be coupled to too many other classes (Single Responsibility Principle)", Justification = "This is a central file, so some coupling is necessary.")]
    internal class IecXchangeFile : IIecXchangeFile
    {
        readonly IecXchangeFileHeader _fileHeader;
        readonly IecXchangeContentHeader _contentHeader;
        readonly IIecXchangeReporter _reporter;
        readonly LDictionary<string, string> _data = new LDictionary<string, string>();
        /// <summary>
        /// Stays null until ReadPoolTypes fills it through its out parameter;
        /// WriteAdditionalMessages reads it afterwards.
        /// </summary>
        List<IIecXchangeData> _unhandledPoolData = null;

        /// <summary>
        /// The stream must support reading and setting Position, because ValidateSchema saves the
        /// position and restores it before XDocument.Load reads the same bytes again.
        /// </summary>
        internal IecXchangeFile(Stream stream, IIecXchangeReporter reporter)
        {
            ValidateSchema(stream);

            _reporter = reporter;

            Objects = new List<IIecXchangeImportObject>();

            // SetLineInfo gives elements line and position data, which is useful for position
            // texts in warnings and errors.
            XDocument file = XDocument.Load(stream, LoadOptions.SetLineInfo);
            // Child element names are qualified with the root's default namespace; elements in any
            // other namespace are not found by these lookups.
            XNamespace ns = file.Root.GetDefaultNamespace();
            XElement elFileHeader = file.Root.Element(ns + "FileHeader");
            if (elFileHeader == null)
                throw new XmlSchemaException(string.Format(Resources.ImportError_ElementMissingInElement, "FileHeader", file.Root.Name.LocalName));
            _fileHeader = new IecXchangeFileHeader(elFileHeader);

            XElement elContentHeader = file.Root.Element(ns + "ContentHeader");
            if (elContentHeader == null)
                throw new XmlSchemaException(string.Format(Resources.ImportError_ElementMissingInElement, "ContentHeader", file.Root.Name.LocalName));
            _contentHeader = new IecXchangeContentHeader(elContentHeader);

            // The project info object has no parent and takes both headers; it is only added when
            // ShouldBeCreated agrees.
            ProjectInfoImportObject prjInfo = new ProjectInfoImportObject(null, file.Root, _contentHeader, _fileHeader);
            if (prjInfo.ShouldBeCreated())
                Objects.Add(prjInfo);

            XElement elTypes = file.Root.Element(ns + "Types");
            if (elTypes == null)
                throw new XmlSchemaException(string.Format(Resources.ImportError_ElementMissingInElement, "Types", file.Root.Name.LocalName));
            // The namespace map is built from Types before the instances are read, because every
            // configuration object receives it.
            Dictionary<HierarchyPath, XElement> allNamespaceDecls = ReadAllNamespaceDecls(GetGlobalNamespaceElement(elTypes));

            XElement elInstances = file.Root.Element(ns + "Instances");
            if (elInstances == null)
                throw new XmlSchemaException(string.Format(Resources.ImportError_ElementMissingInElement, "Instances", file.Root.Name.LocalName));
            Objects.AddRange(ReadInstances(elInstances, allNamespaceDecls));

            // Besides returning the types, this call also sets _unhandledPoolData, which
            // WriteAdditionalMessages uses later.
            Objects.AddRange(ReadPoolTypes(elTypes));

            // This must run after instances and pool types have been read, because it decides
            // which declarations are still unhandled from their iecXchange_handled attributes.
            var unhandledNamespacesDecl = ReadUnhandledNamespaces(allNamespaceDecls, _reporter);
            if (unhandledNamespacesDecl != null)
                Objects.Add(unhandledNamespacesDecl);

            // Write warnings if add data is left
            WriteAdditionalMessages();
        }

        private void WriteAdditionalMessages()
        {
            // Leftovers are collected from the whole object tree, including children of children.
            var elementsWithUnhandledAddData = GetElementsWithUnhandledAddData(Objects);
            // If the objects themselves hold no leftovers, the method returns here, and pool
            // leftovers are not reported on their own; they are only appended to a list that is
            // already non-empty.
            if (elementsWithUnhandledAddData.Count == 0)
                return;
            // AbstractIecXchangeImportObject.GetObjectsFromAddData sets all remaining add data in a separate variable if there is no namespace available
            if (_unhandledPoolData != null)
                elementsWithUnhandledAddData.AddRange(_unhandledPoolData);

            LStringBuilder sbResult = new LStringBuilder();
            // The warning is one header line followed by one position per leftover element, each
            // ending with a comma.
            sbResult.Append(Resources.ImportWarning_AddDataUnhandled + Environment.NewLine);
            foreach (var el in elementsWithUnhandledAddData)
                sbResult.AppendLine(AbstractIecXchangeImportObject.GetElementPos(el.Content) + ",");

            _reporter.ReportWarning(sbResult.ToString());
        }

        /// <summary>
        /// Walks the tree depth-first. Each object's own UnhandledDataElements come before those of
        /// its children. Only AbstractIecXchangeImportObject instances contribute their own
        /// elements, but the children of every item are visited. A null or empty list gives an
        /// empty result.
        /// </summary>
        private List<IIecXchangeData> GetElementsWithUnhandledAddData(List<IIecXchangeImportObject> objects)
        {
            if (objects == null || objects.Count == 0)
                return new List<IIecXchangeData>();

            var elements = new List<IIecXchangeData>();

            foreach (var item in objects)
            {
                AbstractIecXchangeImportObject importObject = item as AbstractIecXchangeImportObject;
                if (importObject != null && importObject.UnhandledDataElements != null)
                    elements.AddRange(importObject.UnhandledDataElements);

                elements.AddRange(GetElementsWithUnhandledAddData(item.Children.ToList()));
            }

            return elements;
        }

        #region IIecXchangeFile Members

        public IIecXchangeFileHeader FileHeader => _fileHeader;
        public IIecXchangeContentHeader ContentHeader => _contentHeader;
        public List<IIecXchangeImportObject> Objects { get; set; }
        /// <summary>
        /// Returns a new empty array on every call.
        /// </summary>
        public IIecXchangeData[] AddData => new IIecXchangeData[0];

        public string GetDataElement(string stName)
        {
            // The boolean result of TryGetValue is ignored, and whatever it leaves in the out
            // value is returned.
            _data.TryGetValue(stName, out string stKey);
            return stKey;
        }

        #endregion

        #region private Methods

        /// <summary>
        /// Reads the whole stream once through a schema-validating reader, only to surface
        /// validation errors as exceptions. The finally block restores the saved position whether
        /// validation succeeds or throws.
        /// </summary>
        private static void ValidateSchema(Stream stream)
        {
            // Save the actual position
            long position = stream.Position;

            try
            {
                // The schema comes from a resource embedded in this assembly and is registered
                // under the target namespace given on the next lines; documents in another
                // namespace are not validated against it.
                using (XmlReader schemaFileReader = new XmlTextReader(Assembly.GetExecutingAssembly().GetManifestResourceStream("ELREVIA.IecXchange.Schemas.IEC61131_10_Ed1_0.xsd")))
                {
                    XmlReaderSettings settings = new XmlReaderSettings
                    {
                        ValidationType = ValidationType.Schema,
                    };
                    settings.Schemas.Add("www.iec.ch/public/TC65SC65BWG7TF10", schemaFileReader);
                    // Only error-severity events that carry an exception are rethrown; warnings
                    // and other events are ignored and reading continues.
                    settings.ValidationEventHandler += (object sender, ValidationEventArgs e) =>
                        {
                            if ((e.Exception != null) && (e.Severity == XmlSeverityType.Error))
                                throw e.Exception;
                        };

                    // DTD processing is prohibited and no resolver is set, so external resources
                    // are not fetched while validating.
                    XmlTextReader textReader = new XmlTextReader(stream)
                    {
                        DtdProcessing = DtdProcessing.Prohibit,
                        XmlResolver = null
                    };
                    XmlReader reader = XmlReader.Create(textReader, settings);
                    while (reader.Read())
                    {
                        // do nothing but read the stream
                    }
                }
            }
            finally
            {
                // Reset the Position to its original value
                stream.Position = position;
            }
        }

        /// <summary>
        /// Needs a GlobalNamespace child under Types. Type objects from its direct children come
        /// first, followed by objects built from its add data. The add data left over without a
        /// namespace is stored in _unhandledPoolData.
        /// </summary>
        internal List<IIecXchangeImportObject> ReadPoolTypes(XElement typesElement)
        {
            List<IIecXchangeImportObject> importedObjects = new List<IIecXchangeImportObject>();

            XNamespace ns = typesElement.Document.Root.GetDefaultNamespace();
            XElement elGlobalNamespace = typesElement.Element(ns + "GlobalNamespace");
            if (elGlobalNamespace == null)
                throw new XmlSchemaException(string.Format(Resources.ImportError_ElementMissingInElement, "GlobalNamespace", typesElement.Name));

            importedObjects.AddRange(GetAllTypes(elGlobalNamespace, null, _reporter));

            importedObjects.AddRange(AbstractIecXchangeImportObject.GetObjectsFromAddData(null, elGlobalNamespace, _reporter, out _unhandledPoolData));

            return importedObjects;
        }

        /// <summary>
        /// Returns null when every declaration counts as handled. Otherwise returns one
        /// configuration object without parent or element, holding one resource child per remaining
        /// declaration. Nested declarations are keys in the map too, so an unhandled parent and an
        /// unhandled child can each become a resource.
        /// </summary>
        internal static IIecXchangeImportObject ReadUnhandledNamespaces(Dictionary<HierarchyPath, XElement> allNamespaceDecls, IIecXchangeReporter reporter)
        {
            List<XElement> lstUnhandledNamespaceDeclarations = new List<XElement>();

            foreach (var item in allNamespaceDecls)
            {
                if (!IsNamespaceHandled(item.Value))
                    lstUnhandledNamespaceDeclarations.Add(item.Value);
            }

            if (lstUnhandledNamespaceDeclarations.Count == 0)
                return null;

            // The device name uses the absolute value of a new GUID's hash, for example a hash of
            // -12345 gives "Device_12345", so it changes on every import.
            string deviceName = "Device_" + Math.Abs(Guid.NewGuid().GetHashCode()).ToString();
            ConfigurationIecXchangeImportObject devObj = new ConfigurationIecXchangeImportObject(null, null, deviceName);
            foreach (XElement element in lstUnhandledNamespaceDeclarations)
            {
                // Here any attribute value except "0" skips the element. This is wider than the
                // "1" test in IsNamespaceHandled, so only elements with no attribute or with "0"
                // become resources.
                if (element.Attribute("iecXchange_handled") != null && element.Attribute("iecXchange_handled").Value != "0")
                    continue;
                ResourceIecXchangeImportObject resObj = new ResourceIecXchangeImportObject(devObj, element, reporter);
                devObj.AddChild(resObj);
            }

            return devObj;
        }

        /// <summary>
        /// This method checks whether the namespace element (and all its subelements) has been handled by the import routine (e.g. instantiated).
        /// </summary>
        /// <param name="namespaceDecl">The <see cref="XElement"/> of the namespace declaration.</param>
        /// <param name="checkChildren">If "true", the child (subnamespace) elements are also checked.</param>
        private static bool IsNamespaceHandled(XElement namespaceDecl, bool checkChildren = true)
        {
            // Traced cases: an element other than NamespaceDecl gives true; iecXchange_handled="1"
            // gives true; an element without child elements gives true. A declaration whose
            // children are only type declarations, with no nested NamespaceDecl, gives false.
            XNamespace ns = namespaceDecl.Document.Root.GetDefaultNamespace();

            // Stop if invalid element or if element has been handled
            if (namespaceDecl.Name.LocalName != "NamespaceDecl")
                return true;
            var attr = namespaceDecl.Attribute("iecXchange_handled");
            if (attr != null && attr.Value == "1")
                return true;
            // an element without child elements counts as handled
            if (!namespaceDecl.HasElements)
                return true;

            var xNamespaceDecls = namespaceDecl.Elements(ns + "NamespaceDecl").ToList();
            // With nested declarations present, the result is true only if every one of them is
            // handled; the first unhandled one ends the loop with false.
            if (checkChildren && xNamespaceDecls.Count > 0)
            {
                foreach (var xNamespaceDecl in xNamespaceDecls)
                {
                    // Nested declarations are checked recursively, including their own
                    // sub-namespaces.
                    if (!IsNamespaceHandled(xNamespaceDecl))
                        return false;
                }
                return true;
            }
            else
            {
                // Reached when checkChildren is false, or when the element has children but none
                // of them is a NamespaceDecl.
                return false;
            }
        }

        /// <summary>
        /// Gets the topmost ancestor (or even self) of an element whose parent is not of the local type 'NamespaceDecl'.
        /// </summary>
        /// <param name="nsElement">The namespace element.</param>
        private static XElement GetTopLevelNamespace(XElement nsElement)
        {
            // Climbs parent by parent while the parent is a NamespaceDecl. An element directly
            // under GlobalNamespace, or without a parent, is returned as it is.
            if (nsElement.Parent != null && nsElement.Parent.Name.LocalName == "NamespaceDecl")
                return GetTopLevelNamespace(nsElement.Parent);
            return nsElement;
        }

        /// <summary>
        /// Reads all the namespace declarations below the given element, recursively.
        /// </summary>
        /// <param name="parentNamespace">The parent node.</param>
        /// <param name="path">The predecessors of the element.</param>
        /// <returns>A list of key value pairs with path where the namespace element is located as the key and the corresponding namespace element as the value.</returns>
        private static Dictionary<HierarchyPath, XElement> ReadAllNamespaceDecls(XElement parentNamespace, List<string> path = null)
        {
            // Keys are the name paths from GlobalNamespace down. For example, GlobalNamespace >
            // "A" > "B" gives the keys [A] and [A, B], each mapped to its element. GlobalNamespace
            // itself is never a key.
            XNamespace ns = parentNamespace.Document.Root.GetDefaultNamespace();
            var allNamespaceDecls = new Dictionary<HierarchyPath, XElement>();

            if (path == null)
                path = new List<string>();
            else
                path = new List<string>(path);

            if (parentNamespace.Name.LocalName != "GlobalNamespace")
            {
                var name = parentNamespace.Attribute("name")?.Value;
                // If IsPathString splits the name into parts, each part becomes its own path
                // level; otherwise the whole name is one level.
                if (HierarchyPath.IsPathString(name, out string[] namePath))
                    path.AddRange(namePath);
                else
                    path.Add(name);

                allNamespaceDecls.Add(new HierarchyPath(path), parentNamespace);
            }

            foreach (var element in parentNamespace.Elements(ns + "NamespaceDecl"))
            {
                var elementDecls = ReadAllNamespaceDecls(element, path);
                allNamespaceDecls.AddRange(elementDecls);
            }
            return allNamespaceDecls;
        }

        /// <summary>
        /// Throws the same schema error as ReadPoolTypes when Types has no GlobalNamespace child.
        /// </summary>
        private static XElement GetGlobalNamespaceElement(XElement typesElement)
        {
            // get namespaces
            XNamespace ns = typesElement.Document.Root.GetDefaultNamespace();
            XElement elGlobalNamespace = typesElement.Element(ns + "GlobalNamespace");
            if (elGlobalNamespace == null)
                throw new XmlSchemaException(string.Format(Resources.ImportError_ElementMissingInElement, "GlobalNamespace", typesElement.Name));
            return elGlobalNamespace;
        }

        /// <summary>
        /// Only direct children of parentElement are scanned; nested namespace declarations are not
        /// entered here. The result lists all POUs first, then interfaces, then data types, each in
        /// document order.
        /// </summary>
        internal static List<IIecXchangeImportObject> GetAllTypes(XElement parentElement, IIecXchangeImportObject parentObject, IIecXchangeReporter reporter)
        {
            List<IIecXchangeImportObject> importedObjects = new List<IIecXchangeImportObject>();

            XNamespace ns = parentElement.Document.Root.GetDefaultNamespace();
            // get POUs
            foreach (XElement pouElement in parentElement.Elements().Where(x => POUIecXchangeImportObject.IsPOUElement(x)).ToList())
            {
                POUIecXchangeImportObject obj = new POUIecXchangeImportObject(parentObject, pouElement, reporter);
                importedObjects.Add(obj);
                // A POU that contains global variables yields a second object, built from the same
                // POU element and placed right after it.
                if (obj.ContainsGlobalVars)
                {
                    GlobalVarsIecXchangeImportObject globVarObj = new GlobalVarsIecXchangeImportObject(parentObject, pouElement, "GVL");
                    importedObjects.Add(globVarObj);
                }
            }
            // get Interfaces
            foreach (XElement interfaceElement in parentElement.Elements(ns + "Interface").ToList())
            {
                InterfaceIecXchangeImportObject obj = new InterfaceIecXchangeImportObject(parentObject, interfaceElement, reporter);
                importedObjects.Add(obj);
            }

            //get datatypes
            foreach (XElement dataTypeElement in parentElement.Elements(ns + "DataTypeDecl").ToList())
            {
                DataTypeIecXchangeImportObject obj = new DataTypeIecXchangeImportObject(parentObject, dataTypeElement);
                importedObjects.Add(obj);
            }

            return importedObjects;
        }

        /// <summary>
        /// Looks only at named top-level declarations under GlobalNamespace. For a configuration
        /// named "C", the declaration "C" adds its own named child declarations, "C.X" is added
        /// itself, and "CX" is ignored because the "." is part of the prefix test.
        /// </summary>
        internal List<XElement> GetNamespacesForConfiguration(XElement typesElement, string configurationName)
        {
            XNamespace ns = typesElement.Document.Root.GetDefaultNamespace();
            List<XElement> resultList = new List<XElement>();

            var xNamespaces = GetGlobalNamespaceElement(typesElement).Elements(ns + "NamespaceDecl").Where(x => !String.IsNullOrEmpty(x.Attribute("name")?.Value));

            foreach (var xNamespace in xNamespaces)
            {
                string stNamespace = xNamespace.Attribute("name")?.Value;
                if (String.IsNullOrEmpty(stNamespace)) continue;

                if (stNamespace == configurationName)
                {
                    resultList.AddRange(xNamespace.Elements(ns + "NamespaceDecl").
                        Where(x => !String.IsNullOrEmpty(x.Attribute("name")?.Value)));
                }
                else if (stNamespace.StartsWith(configurationName + "."))
                {
                    resultList.Add(xNamespace);
                }
            }

            return resultList;
        }

        /// <summary>
        /// Each Configuration element yields a configuration object, built with the shared
        /// namespace map, followed by one GVL object per GlobalVars child.
        /// </summary>
        private List<IIecXchangeImportObject> ReadInstances(XElement intancesElement, Dictionary<HierarchyPath, XElement> allNamespaceDeclElements)
        {
            List<IIecXchangeImportObject> importedObjects = new List<IIecXchangeImportObject>();

            XNamespace ns = intancesElement.Document.Root.GetDefaultNamespace();
            List<XElement> lstConfigurations = intancesElement.Elements(ns + "Configuration").ToList();
            foreach (var configurationElement in lstConfigurations)
            {
                string stDeviceName = String.Empty;
                ConfigurationIecXchangeImportObject configObj = new ConfigurationIecXchangeImportObject(null, configurationElement, allNamespaceDeclElements, _reporter);
                // Handling of standard POOL objects: Skip creation of configuration (since POOL is a build-in configuration without settings),
                //   only its GVLs are created
                if (configObj.Name != "ELREVIA_POOLObjects")
                {
                    importedObjects.Add(configObj);
                    // GVLs are tied to the configuration through this converted name, not through
                    // the raw configuration name.
                    stDeviceName = AbstractIecXchangeImportObject.MakeValidIecName(configObj.Name, true);
                }

                foreach (var gvlElement in configurationElement.Elements(ns + "GlobalVars").ToList())
                {
                    GlobalVarsIecXchangeImportObject gvlObj = new GlobalVarsIecXchangeImportObject(null, gvlElement, "GVL");
                    gvlObj.AssociatedDeviceName = stDeviceName;
                    importedObjects.Add(gvlObj);
                }
            }

            return importedObjects;
        }

        #endregion
    }
}
