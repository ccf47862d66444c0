/*
 * Turns a PLCopen XML pou element into a POU object, and gives a derived class that creates check
 * functions instead. The constructor reads the name and creates child import objects for the
 * actions, transitions, methods and properties found under the element. Import either takes a
 * ready-made interface text or builds the declaration itself. To build it, the code first rewrites
 * legacy dynamic-array input variables in the XML tree, then emits the header, the variable
 * sections and the documentation, and lets extension readers adjust the result. After that it
 * reads the body, collects the object properties from the built-in sources and from extensions,
 * and adds the object through the base AddObject. The CreatePOUObject hook and the ObjectFactory
 * override are the only points where the check-function subclass changes this flow.
 */
using ELREVIA.PLCopenXMLCommon;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VarDeclObject;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Schema;
using PELTELOR.ElreVia.PLCopenXML.Properties;


namespace PELTELOR.ElreVia.PLCopenXML
{
    /// <summary>
    /// Implements the import of a elements of object type POU.
    /// </summary>
    internal class POUPLCopenXMLImportObject : AbstractPLCopenXMLImportObject
    {
        /// <summary>
        /// The name of the imported object.
        /// </summary>
        private string _stName;

        /// <summary>
        /// Bodies of action elements, if any, inside a POU.
        /// </summary>
        private IPLCopenXMLImportObject[] _children;


        /// <summary>
        /// Looked up once per class and shared by every instance. The derived check-function class
        /// hides it with its own factory.
        /// </summary>
        private static IObjectFactory s_objectFactory = APEnvironment.ObjectMgr.ObjectFactoryManager.GetFactory(new Guid("{39C4ED2B-903C-464c-9041-7DF4ECEE9609}"));


        /// <summary>
        /// Must be overridden by derived classes. Returns the used object factory.
        /// </summary>
        protected override IObjectFactory ObjectFactory
        {
            get { return s_objectFactory; }
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="POUPLCopenXMLImportObject"/> class.
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="rootElement">Root element of the XML document to be imported.</param>
        /// <exception cref="XmlSchemaException">Thrown, when mandatory attribute is missing.</exception>
        internal POUPLCopenXMLImportObject(IPLCopenXMLImportObject parent, XmlElement rootElement) : base(parent, rootElement)
        {
            // A missing name attribute aborts construction with a schema exception, so Name is set
            // on every instance that exists.
            if (!rootElement.HasAttribute("name"))
                throw new XmlSchemaException(Resources.ImportError_Pou_NameMissing);

            _stName = rootElement.GetAttribute("name");


            // Create bodies for actions inside POU.
            LList<IPLCopenXMLImportObject> alChildren = new LList<IPLCopenXMLImportObject>();

            // Children are collected in a fixed order: actions, then transitions, then methods,
            // then properties. Only direct element children with the exact names action or
            // transition are taken.
            XmlElement actionsElement = rootElement["actions"];
            if (actionsElement != null)
                foreach (var child in actionsElement.ChildNodes.OfType<XmlElement>().Where(x => x.Name == "action"))
                    alChildren.Add(new ActionPLCopenXMLImportObject(this, child));

            

            // Create bodies for transitions inside POU, if any exist.
            XmlElement transitionsElement = rootElement["transitions"];
            if (transitionsElement != null)
                foreach (var child in transitionsElement.ChildNodes.OfType<XmlElement>().Where(x => x.Name == "transition"))
                    alChildren.Add(new TransitionPLCopenXMLImportObject(this, child));


            // Create image of methods
            foreach (XmlElement child in rootElement.GetPPXDataElements("/method"))
            {
                // Methods are always created with false for the third argument, whereas properties
                // get the value computed by IsAbstract.
                alChildren.Add(new MethodPLCopenXMLImportObject(this, child, false));
            }


            // Create image of properties
            foreach (XmlElement child in rootElement.GetPPXDataElements("/property"))
            {
                // The abstract flag comes from the property's own interface add data, not from the
                // POU.
                alChildren.Add(new PropertyPLCopenXMLImportObject(this, child, IsAbstract(child)));
            }


            // Unlike the data type import, Children is never null here; a POU without nested items
            // yields an empty array.
            _children = alChildren.ToArray();
        }

        /// <summary>
        /// Determines whether the access modifiers of the given property element mark it as abstract.
        /// </summary>
        /// <param name="propertyElement">The XML element of the property.</param>
        private static bool IsAbstract(XmlElement propertyElement)
        {
            // The element stays null whenever any step of the path is missing.
            XmlElement accessModifiersElement = null;
            try
            {
                // The XmlElement indexer returns the first child with the given name, so only the
                // first "data" element under addData is examined.
                accessModifiersElement = propertyElement["interface"]?["addData"]?["data"]?["AccessModifiers"];
            }
            catch
            {
            }

            if (accessModifiersElement == null)
                return false;

            // Convert.ToBoolean accepts only "True" or "False", ignoring case. A value such as "1"
            // throws a FormatException, and this try block does not cover that call.
            return accessModifiersElement.HasAttribute("Abstract") && Convert.ToBoolean(accessModifiersElement.GetAttribute("Abstract"));
        }

        /// <summary>
        /// Reorganizes XmlElement objects (where needed) below a given interfaceElement to match current V3 document format.
        /// Generally, this method is used to work around deprecated V2 document structures.
        /// </summary>
        /// <param name="interfaceElement">An XmlElement referencing the interface XmlElement and its descendants.</param>
        protected static void ReorganizeDynamicArrayVarsInTree(XmlElement interfaceElement)
        {
            // Removal is deferred so that the NextSibling links and the scope names used while the
            // loop runs still see these nodes.
            List<XmlNode> lstRemoveNodesLater = new List<XmlNode>();
            // Holds the most recent non-empty scope element seen before the current one. It can
            // also be a scope element that was created during reorganization.
            XmlNode nodePreviousScope = null;
            // The loop walks a copy, so scope elements inserted into interfaceElement during the
            // loop are not visited themselves.
            foreach (XmlNode child in new List<XmlNode>(interfaceElement.ChildNodes.Cast<XmlNode>()))
                if (child != null && child.HasChildNodes)
                {
                    switch (child.Name)
                    {
                        // Only inputVars sections are rewritten; every other scope just advances
                        // nodePreviousScope.
                        case "inputVars":
                            {
                                nodePreviousScope = ReorganizeDynamicArrayInputVarsInTree(lstRemoveNodesLater, nodePreviousScope, child);
                                break;
                            }
                    }
                    // A section that was emptied by the rewrite does not become the previous
                    // scope, so a newly created inOutVars or outputVars stays in that role.
                    if (child.HasChildNodes)
                        nodePreviousScope = child;
                }
            foreach (XmlNode node in lstRemoveNodesLater)
                interfaceElement.RemoveChild(node);
        }

        /// <summary>
        /// Moves each flagged pointer variable out of an inputVars section into an inOutVars or
        /// outputVars section and turns its pointer type into an array. If the section ends up with
        /// no child nodes, it is scheduled for removal. In that case, when the scopes on either
        /// side have the same name, the next scope is folded into the previous one. The updated
        /// previous scope is returned to the caller.
        /// </summary>
        private static XmlNode ReorganizeDynamicArrayInputVarsInTree(List<XmlNode> lstRemoveNodesLater,
            XmlNode nodePreviousScope, XmlNode nodeVariablesScope)
        {
            // Both names are taken before any variable moves. stPreviousScope is later updated
            // through ref when a new scope element is inserted.
            var stPreviousScope = nodePreviousScope != null ? nodePreviousScope.Name : string.Empty;
            var stNextSiblingScope = nodeVariablesScope.NextSibling != null ? nodeVariablesScope.NextSibling.Name : string.Empty;

            // The list is copied because variables are appended elsewhere, which removes them from
            // this section while the loop runs.
            foreach (XmlNode nodeVar in new List<XmlNode>(nodeVariablesScope.ChildNodes.Cast<XmlNode>()))
            {
                XmlElement elemVar = nodeVar as XmlElement;
                if (elemVar != null && nodeVar.Name == "variable")
                    ReorganizeDynamicArrayInputVarsVariableInTree(ref nodePreviousScope, nodeVariablesScope,
                        ref stPreviousScope, nodeVar, elemVar);
            }

            // Example: inOutVars, inputVars holding one Inout variable, then inOutVars. The
            // variable joins the first inOutVars. The emptied inputVars and the second inOutVars
            // are both scheduled for removal, and the children of the second are appended to the
            // first. Any remaining child node, text included, keeps the section in place.
            if (!nodeVariablesScope.HasChildNodes)
            {
                lstRemoveNodesLater.Add(nodeVariablesScope);
                if (stPreviousScope == stNextSiblingScope)
                {
                    // move next scope into previous scope and remove next scope
                    if (nodePreviousScope != null && nodeVariablesScope.NextSibling != null && nodeVariablesScope.NextSibling.HasChildNodes)
                        foreach (XmlNode nodeVar in new List<XmlNode>(nodeVariablesScope.NextSibling.ChildNodes.Cast<XmlNode>()))
                            nodePreviousScope.AppendChild(nodeVar);

                    // The next sibling is scheduled for removal only when it was merged.
                    if (nodePreviousScope != null && nodeVariablesScope.NextSibling != null)
                        lstRemoveNodesLater.Add(nodeVariablesScope.NextSibling);
                }
            }
            return nodePreviousScope;
        }

        private static void ReorganizeDynamicArrayInputVarsVariableInTree(ref XmlNode nodePreviousScope,
            XmlNode nodeVariablesScope, ref string stPreviousScope, XmlNode nodeVar, XmlElement elemVar)
        {
            // The variable is left alone unless it has both a pointer type and an addData element.
            var elemVarType = elemVar["type"];
            var ptr = elemVarType != null ? elemVarType["pointer"] : null;
            var elemVarAddData = elemVar["addData"];

            if (ptr == null || elemVarAddData == null)
                return;

            foreach (XmlElement vardata in elemVarAddData.ChildNodes)
            {
                var attributeList = vardata["Attributes"];
                // Only the first data element with handleUnknown "implementation" and an
                // Attributes child is handled; the method returns after it whether or not a scope
                // attribute was found.
                if (vardata.Name == "data" && vardata.GetAttribute("handleUnknown") == "implementation" && attributeList != null)
                {
                    XmlNode nScope = null;
                    foreach (XmlElement a in attributeList.ChildNodes)
                    {
                        if (a.Name != "Attribute")
                            continue;

                        // A Value of Inout or Output decides where the variable goes. Any other
                        // value leaves it in inputVars, but the pointer is still converted to an
                        // array below.
                        if (a.HasAttributes && a.GetAttribute("Name") == "variable_length_array_original_scope")
                        {
                            ReorgDynarrInvarsVarHelperInout(ref nodePreviousScope, nodeVariablesScope, ref stPreviousScope, nodeVar, ref nScope, a);
                            ReorgDynarrInvarsVarHelperOutput(ref nodePreviousScope, nodeVariablesScope, ref stPreviousScope, nodeVar, ref nScope, a);


                            // Example: type/pointer/baseType becomes type/array/baseType. The
                            // pointer's children move into a new array element, and the emptied
                            // pointer element is removed.
                            var varArray = elemVar.OwnerDocument.CreateElement("array");
                            ReorganizeDynamicArrayInputVarsVariableInTreeHelper(ptr, varArray);
                            elemVarType.AppendChild(varArray);
                            elemVarType.RemoveChild(ptr);
                            break;
                        }
                    }

                    // nScope is set only when the variable was moved, so the scope attribute is
                    // dropped only in that case.
                    if (nScope != null)
                        vardata["Attributes"].RemoveChild(nScope);

                    return;
                }
            }
        }

        /// <summary>
        /// The preceding scope is reused when it is already inOutVars. Otherwise a new inOutVars is
        /// inserted directly before the current section and becomes the previous scope, so that
        /// later Inout variables in the same section join it.
        /// </summary>
        private static void ReorgDynarrInvarsVarHelperInout(ref XmlNode nodePreviousScope, XmlNode nodeVariablesScope, ref string stPreviousScope, XmlNode nodeVar, ref XmlNode nScope, XmlElement aNode)
        {
            if (aNode.GetAttribute("Value") == "Inout")
            {
                if (nodePreviousScope == null || nodePreviousScope.Name != "inOutVars")
                {
                    nodePreviousScope = nodeVariablesScope.OwnerDocument.CreateElement("inOutVars");
                    nodeVariablesScope.ParentNode.InsertBefore(nodePreviousScope,
                        nodeVariablesScope);
                    stPreviousScope = "inOutVars";
                }

                nodePreviousScope.AppendChild(nodeVar);
                nScope = aNode;
            }
        }

        private static void ReorgDynarrInvarsVarHelperOutput(ref XmlNode nodePreviousScope, XmlNode nodeVariablesScope, ref string stPreviousScope, XmlNode nodeVar, ref XmlNode nScope, XmlElement aNode)
        {
            // Mirrors the Inout helper but targets outputVars. A value is never both, so at most
            // one of the two helpers moves the variable.
            if (aNode.GetAttribute("Value") == "Output")
            {
                if (nodePreviousScope == null || nodePreviousScope.Name != "outputVars")
                {
                    nodePreviousScope = nodeVariablesScope.OwnerDocument.CreateElement("outputVars");
                    nodeVariablesScope.ParentNode.InsertBefore(nodePreviousScope,
                        nodeVariablesScope);
                    stPreviousScope = "outputVars";
                }

                nodePreviousScope.AppendChild(nodeVar);
                nScope = aNode;
            }
        }

        /// <summary>
        /// AppendChild moves each node out of the pointer element, so the children are copied
        /// to a list before they are moved.
        /// </summary>
        private static void ReorganizeDynamicArrayInputVarsVariableInTreeHelper(XmlElement elemPtr, XmlElement elemArray)
        {
            foreach (XmlNode child in new List<XmlNode>(elemPtr.ChildNodes.Cast<XmlNode>()))
                elemArray.AppendChild(child);
        }


        /// <summary>
        /// Represents the bodies of actions and transition inside POUs.
        /// </summary>
        public override IPLCopenXMLImportObject[] Children
        {
            // Holds the actions, transitions, methods and properties in the order the constructor
            // collected them.
            get { return _children; }
        }


        public override PLCopenXMLObjectType Type
        {
            get { return PLCopenXMLObjectType.POU; }
        }


        public override string Name
        {
            get { return _stName; }
        }


        /// <summary>
        /// Returns the Guid that AddObject gives back, or Guid.Empty when pouType is not
        /// recognised. A malformed access modifier throws XmlSchemaException out of this method
        /// instead of being reported.
        /// </summary>
        [SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification="The whole method shouldn't be rebuilt just for a small change. There are no tests, so reducing complexity is risky.")]
        public override Guid Import(int nProjectHandle, Guid parentObjectGuid, IPLCopenXMLImportReporter reporter)
        {
            // Read interface
            string strInterface = GetInterfaceAsPlainText(RootElement, true);

            if (strInterface == null)
            {
                // A missing attribute gives an empty string here, which falls into the default
                // branch like any unknown value.
                string pouType = RootElement.GetAttribute("pouType");
                string pprPouType;

                switch (pouType)
                {
                    case "function":
                        pprPouType = "FUNCTION";
                        break;
                    case "functionBlock":
                        pprPouType = "FUNCTION_BLOCK";
                        break;
                    case "program":
                        pprPouType = "PROGRAM";
                        break;
                    default:
                        reporter.ReportError(Resources.ImportError_Pou_PouTypeWrong);
                        return Guid.Empty;
                }


                // The text is assembled in this order: attribute lines, keyword, modifiers, name,
                // inheritance, return type line, then the variable sections. Documentation is
                // inserted at the front afterwards.
                LStringBuilder strbldrInterface = new LStringBuilder();

                var interfaceElement = RootElement["interface"];

                var attributes = GetAttributesFromAddData(interfaceElement);
                if (attributes != null)
                {
                    foreach (var attribute in attributes)
                        strbldrInterface.AppendLine(attribute);
                }

                strbldrInterface.Append(pprPouType);

                // Without an interface element, the header ends with just the keyword and the
                // name, with no line break and no variables.
                if (interfaceElement != null)
                {
                    // This must run before the child list is captured for the variable loop, so
                    // that the moved variables appear in their new sections.
                    ReorganizeDynamicArrayVarsInTree(interfaceElement);

                    // Read access modifiers
                    foreach (XmlElement accessElement in interfaceElement.GetPPXDataElements("/accessmodifiers"))
                    {
                        try
                        {
                            // XmlConvert.ToBoolean accepts true, false, 1 and 0. Anything else is
                            // rethrown as a schema exception with a message naming the modifier.
                            if (accessElement.HasAttribute("Final") && XmlConvert.ToBoolean(accessElement.GetAttribute("Final")))
                                strbldrInterface.Append(" FINAL");
                        }
                        catch
                        {
                            throw new XmlSchemaException(Resources.ImportError_AccessModifiers_FinalMalformed);
                        }

                        try
                        {
                            if (accessElement.HasAttribute("Internal") && XmlConvert.ToBoolean(accessElement.GetAttribute("Internal")))
                                strbldrInterface.Append(" INTERNAL");
                        }
                        catch
                        {
                            throw new XmlSchemaException(Resources.ImportError_AccessModifiers_InternalMalformed);
                        }

                        try
                        {
                            if (accessElement.HasAttribute("Protected") && XmlConvert.ToBoolean(accessElement.GetAttribute("Protected")))
                                strbldrInterface.Append(" PROTECTED");
                        }
                        catch
                        {
                            throw new XmlSchemaException(Resources.ImportError_AccessModifiers_ProtectedMalformed);
                        }

                        try
                        {
                            if (accessElement.HasAttribute("Private") && XmlConvert.ToBoolean(accessElement.GetAttribute("Private")))
                                strbldrInterface.Append(" PRIVATE");
                        }
                        catch
                        {
                            throw new XmlSchemaException(Resources.ImportError_AccessModifiers_PrivateMalformed);
                        }

                        try
                        {
                            if (accessElement.HasAttribute("Abstract") && XmlConvert.ToBoolean(accessElement.GetAttribute("Abstract")))
                                strbldrInterface.Append(" ABSTRACT");
                        }
                        catch
                        {
                            throw new XmlSchemaException(Resources.ImportError_AccessModifiers_AbstractMalformed);
                        }
                    }
                }

                strbldrInterface.Append(" " + Name);

                if (interfaceElement != null)
                {
                    // Read inheritance
                    string extends = null;
                    LList<string> implements = new LList<string>();
                    // The first Extends found across all pouinheritance elements is kept, while
                    // every Implements is collected. For example, I1 and I2 give " IMPLEMENTS I1,
                    // I2".
                    foreach (XmlElement inheritanceElement in interfaceElement.GetPPXDataElements("/pouinheritance"))
                    {
                        foreach (var child in inheritanceElement.ChildNodes.OfType<XmlElement>())
                        {
                            if (child.Name == "Extends" && extends == null)
                                extends = child.InnerXml;

                            else if (child.Name == "Implements")
                                implements.Add(child.InnerXml);
                        }
                    }

                    // An empty Extends element adds no clause.
                    if (!string.IsNullOrEmpty(extends))
                        strbldrInterface.Append(" EXTENDS " + extends);

                    if (implements.Count > 0)
                    {
                        strbldrInterface.Append(" IMPLEMENTS " + implements[0]);
                        for (int index = 1; index < implements.Count; index++)
                            strbldrInterface.Append(", " + implements[index]);
                    }


                    // Read return type
                    XmlElement returnTypeElement = interfaceElement["returnType"];
                    // The header line is closed here in both branches, for example "FUNCTION F :
                    // INT" or "FUNCTION_BLOCK FB".
                    if (returnTypeElement != null)
                    {
                        string strReturntype = ReadPPXDataType(returnTypeElement, null, reporter);
                        strbldrInterface.AppendLine(" : " + strReturntype);
                    }
                    else
                        strbldrInterface.AppendLine();


                    // Read variables
                    List<XmlNode> children = interfaceElement.ChildNodes.Cast<XmlNode>().ToList();
                    MoveItemToTopOfList(ref children, "addData");                                             // Move "addData" to a position before "inOutVars", so that lower border type of inOutVars variable-length-arrays can be read correctly.

                    // Each element child yields at most one section, in the order of this list.
                    // Unknown element names produce nothing.
                    foreach (XmlNode child in children)
                    {
                        if (child is XmlElement)
                        {
                            {
                                string strVariables = null;
                                bool isAdditionalInfo;
                                IData[] dataInterface = null;

                                switch (child.Name)
                                {
                                    case "localVars":
                                        strVariables = ReadPPXVarList((XmlElement)child, "VAR", "END_VAR", true, out isAdditionalInfo, out dataInterface, reporter);
                                        break;
                                    case "tempVars":
                                        strVariables = ReadPPXVarList((XmlElement)child, "VAR_TEMP", "END_VAR", true, out isAdditionalInfo, out dataInterface, reporter);
                                        break;
                                    case "inputVars":
                                        strVariables = ReadPPXVarList((XmlElement)child, "VAR_INPUT", "END_VAR", true, out isAdditionalInfo, out dataInterface, reporter);
                                        break;
                                    case "outputVars":
                                        strVariables = ReadPPXVarList((XmlElement)child, "VAR_OUTPUT", "END_VAR", true, out isAdditionalInfo, out dataInterface, reporter);
                                        break;
                                    case "inOutVars":
                                        strVariables = ReadPPXVarList((XmlElement)child, "VAR_IN_OUT", "END_VAR", true, out isAdditionalInfo, out dataInterface, reporter);
                                        break;
                                    case "externalVars":
                                        strVariables = ReadPPXVarList((XmlElement)child, "VAR_EXTERNAL", "END_VAR", true, out isAdditionalInfo, out dataInterface, reporter);
                                        break;
                                    case "globalVars":
                                        // globalVars are declared as VAR_STAT.
                                        strVariables = ReadPPXVarList((XmlElement)child, "VAR_STAT", "END_VAR", true, out isAdditionalInfo, out dataInterface, reporter);
                                        break;
                                    case "accessVars":
                                        strVariables = ReadPPXVarList((XmlElement)child, "VAR_ACCESS", "END_VAR", true, out isAdditionalInfo, out dataInterface, reporter);
                                        break;
                                    case "addData":
                                        IData[] dataAddData = GetAddData((XmlElement)child, reporter);
                                        // Only the first add-data entry is checked. It yields a
                                        // VAR_GENERIC section only when its root element is
                                        // genericVars.
                                        if (dataAddData.Length > 0)
                                            if (dataAddData[0].Content.DocumentElement.Name.Equals("genericVars"))
                                            {
                                                bool bIsGeneric;
                                                strVariables = ReadPPXVarList(dataAddData[0].Content.DocumentElement, "VAR_GENERIC", "END_VAR", true, out bIsGeneric, out dataInterface, reporter);
                                            }
                                        break;
                                }

                                // Empty sections are skipped. Extension readers may rewrite a
                                // section's text and are told which XML section it came from.
                                if (!string.IsNullOrEmpty(strVariables))
                                {
                                    if (dataInterface != null)
                                        if (dataInterface.Length != 0)
                                            foreach (IPLCopenXMLAddDataReaderCommon ar in APEnvironment.AddDataReaders)
                                                ar.ReadAddDataVarList(dataInterface, child.Name, ref strVariables, reporter);

                                    strbldrInterface.AppendLine(strVariables);
                                }
                            }
                        }
                    }

                    // Documentation
                    if (interfaceElement["documentation"] != null)
                    {
                        string strDocumentation = interfaceElement["documentation"].ReadPPXFormattedText();
                        strDocumentation = GetDocumentation(strDocumentation, false);
                        if (strDocumentation != null)
                            strbldrInterface.Insert(0, strDocumentation);
                    }
                }


                // Convert StringBuilder to string.
                strInterface = strbldrInterface.ToString();


                // Data interface.
                IData[] dataIf = interfaceElement != null ? GetAddData(interfaceElement["addData"], reporter) : null;
                // Extension readers can rewrite the whole interface text only after it has been
                // fully assembled.
                if (dataIf != null)
                    if (dataIf.Length != 0)
                        foreach (IPLCopenXMLAddDataReaderCommon ar in APEnvironment.AddDataReaders)
                            ar.ReadAddDataInterface(dataIf, ref strInterface, reporter);
            }


            // Read body (POU body is exists only if POU is not abstract)
            XmlElement bodyElement = RootElement["body"];
            // The object is created before the body is read because ReadPPXBody receives it.
            // Without a body element, as with an abstract POU, no implementation is set.
            IPOUObject objPou = CreatePOUObject;
            if (bodyElement != null)
            {
                IImplementationObject implementationObject = ReadPPXBody(bodyElement, objPou, reporter);
                if (implementationObject != null)
                    objPou.Implementation = implementationObject;
            }


            // Documentation is stored inside interface element
            if (RootElement["documentation"] != null)
                reporter.ReportWarning(Resources.ImportWarning_Pou_DocumentationIgnored);


            // Properties
            List<IObjectProperty> properties = new List<IObjectProperty>();
            // The build property and the SIL2 property are always the first two entries, ahead of
            // any properties from extensions.
            properties.Add(GetBuildProperty(RootElement, true, reporter));
            properties.Add(GetSIL2ObjectProperty(RootElement, reporter));


            // additional properties from extensions
            foreach (IPLCopenXMLObjectPropertyReader pr in APEnvironment.ObjectPropertyReaders)
            {
                // A reader may return null to add nothing.
                IEnumerable<IObjectProperty> newProperties = pr.CreateAdditionalProperties(RootElement, objPou, reporter);
                if (newProperties != null)
                    properties.AddRange(newProperties);
            }

            ((ITextVarDeclObject)objPou.Interface).TextDocument.Text = strInterface;

            ReadCustomerAddData(RootElement["addData"], objPou, PLCopenXMLObjectType.POU, reporter);

            // The interface text is assigned only after the property readers have seen the object.
            return base.AddObject(nProjectHandle, parentObjectGuid, Name, objPou, properties.ToArray(), reporter);
        }


        /// <summary>
        /// Creates the POU-Object. Standard POUObject unless overwritten.
        /// </summary>
        protected virtual IPOUObject CreatePOUObject
        {
            // Overridden by the check-function subclass, which is the only reason this is a
            // virtual hook.
            get { return APEnvironment.CreatePOUObject(); }
        }
    }

    /// <summary>
    /// Derived XML importer class for Check functions.
    /// </summary>
    internal class POUCheckFunctionPLCopenXMLImportObject : POUPLCopenXMLImportObject
    {
        /// <summary>
        /// Kept from construction for CreatePOUObject, which runs later, during Import.
        /// </summary>
        private CheckFunctionSelection _cfs;

        internal POUCheckFunctionPLCopenXMLImportObject(IPLCopenXMLImportObject parent, CheckFunctionSelection cfs, XmlElement rootElement) : base(parent, rootElement)
        {
            _cfs = cfs;
        }

        /// <summary>
        /// Hides the base class factory so that check functions are created through their own
        /// factory.
        /// </summary>
        private static IObjectFactory s_objectFactory = APEnvironment.ObjectMgr.ObjectFactoryManager.GetFactory(new Guid("{D4955C6E-C670-4d2e-8BDB-DD1CC034A9E4}"));


        /// <summary>
        /// Must be overridden by derived classes. Returns the used object factory.
        /// </summary>
        protected override IObjectFactory ObjectFactory
        {
            get { return s_objectFactory; }
        }


        /// <summary>
        /// Overridden. Used to mark special XMLImporter classes
        /// which force the Merge function to use a structural compare.
        /// </summary>
        internal override bool NeedsCleanAfterImport
        {
            // Always true for check functions.
            get { return true; }
        }


        /// <summary>
        /// Creates the POU-Object. CheckFunction unless overridden.
        /// </summary>
        protected override IPOUObject CreatePOUObject
        {
            get
            {
                IPOUObject objPou = APEnvironment.CreatePOUObjectCheckFunction();

                // The check-function kind is set by reflection only when the created object
                // exposes a KindOfCheckFunction property; otherwise it is silently left unset.
                PropertyInfo pi = objPou.GetType().GetProperty("KindOfCheckFunction");
                if (pi != null)
                    pi.SetValue(objPou, _cfs, null);

                return objPou;
            }
        }
    }
}
