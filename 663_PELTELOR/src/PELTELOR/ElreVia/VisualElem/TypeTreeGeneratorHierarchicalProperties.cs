/*
 * Builds a tree of TypeNode objects from the entries of an IHierarchicalProperties description,
 * turning each entry into a structured or basic node that carries attributes, flags and an initial
 * value. BuildTree walks the top-level entries, and AddHierarchicalPropertiesNode recurses through
 * root entries: it derives name, type and localization, creates the node, decorates it through
 * AddAttributesAndAssignValue and then attaches it to its parent or to the root list. _rootNodes
 * collects the top-level nodes. When an optional list of interface variable nodes is given,
 * entries that derive from an interface variable remove their matching node from it, and the nodes
 * left over are appended after the generated roots. FrameInterfaceVariablesScope carries a project
 * handle, an application GUID, a referenced visualization name and its element, and derives a
 * namespace prefix from that name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Drawing;
using System.ComponentModel;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;


namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Converts hierarchical property entries into TypeNode trees; which fields are set depends on
    /// the constructor used, and later steps read those fields.
    /// </summary>
    public class TypeTreeGeneratorHierarchical
    {
        private readonly IHierarchicalProperties _hierarchicalProperties;
        /// <summary>
        /// Receives every top-level node, both the generated ones and the leftover nodes from
        /// _lstRet, and is returned as-is by BuildTree.
        /// </summary>
        private readonly LList<TypeNode> _rootNodes = new LList<TypeNode>();
        /// <summary>
        /// Holds the caller's list by reference, so removals made by CheckForUsedInterfaceVariable
        /// change the caller's list too.
        /// </summary>
        private readonly List<TypeNode> _lstRet;
        private readonly IVisualObject _visualObject;
        private readonly FrameInterfaceVariablesScope _referencedVisuScope;
        /// <summary>
        /// Stays empty here and is passed as the library id to every LocalizationInfo created.
        /// </summary>
        private readonly string _stLibId = String.Empty;
        /// <summary>
        /// One ID manager is handed to every node this instance creates, so all nodes from one
        /// generator draw their ids from the same source.
        /// </summary>
        private readonly TypeNodeIDManager _ids = new TypeNodeIDManager();
        /// <summary>
        /// When set, switches localization handling: text ids are replaced by the entry name, the
        /// text list name comes from the provider, and AddTextListLocalizationIfNecessary does
        /// nothing.
        /// </summary>
        private readonly IElementIdProvider _html5TextlistIdProvider;

        /// <summary>
        /// Leaves _lstRet, _visualObject and _referencedVisuScope null, so no interface nodes are
        /// appended and no project handle attribute is written.
        /// </summary>
        public TypeTreeGeneratorHierarchical(IHierarchicalProperties hierarchicalProperties, IElementIdProvider elementIdProvider)
        {
            _hierarchicalProperties = hierarchicalProperties;
            _html5TextlistIdProvider = elementIdProvider;
        }

        /// <summary>
        /// Leaves _html5TextlistIdProvider null, which selects the text list localization path in
        /// AddHierarchicalPropertiesNode and AddTextListLocalizationIfNecessary.
        /// </summary>
        public TypeTreeGeneratorHierarchical(IHierarchicalProperties hierarchicalProperties, List<TypeNode> lstRet, IVisualObject visualObject, FrameInterfaceVariablesScope referencedVisuScope)
        {
            _hierarchicalProperties = hierarchicalProperties;
            _lstRet = lstRet;
            _visualObject = visualObject;
            _referencedVisuScope = referencedVisuScope;
        }

        public IEnumerable<TypeNode> BuildTree()
        {
            // A null Entries collection is treated as empty, so the result then holds only the
            // nodes from _lstRet.
            foreach (var entry in _hierarchicalProperties.Entries ?? Enumerable.Empty<IHierarchicalPropertiesNodeBase>())
            {
                AddHierarchicalPropertiesNode(entry, null);
            }

            // This must run after the walk above, because the walk removes the interface nodes
            // already covered by entries, and only the rest should become extra roots. Each call
            // adds to the same _rootNodes collection.
            if ((_lstRet != null) && (_lstRet.Count > 0))
            {
                foreach (TypeNode tn in _lstRet)
                {
                    _rootNodes.Add(tn);
                }
            }
            return _rootNodes;
        }

        /// <summary>
        /// Returns true only for the Color, Font, Checkbox and Combobox editors when an input
        /// variable exists; for example, Checkbox with an input variable gives true, while Text or
        /// a Checkbox without one gives false.
        /// </summary>
        private static bool NeedsConstantOrExpressionEditor(IHierarchicalPropertiesDataEntry dataEntry, bool bHasInputVariable)
        {
            var editorType = dataEntry.GenericValue.EditorType;               

            if (editorType == EditorType.Color || editorType == EditorType.Font || editorType == EditorType.Checkbox || editorType == EditorType.Combobox)
            {
                    if (bHasInputVariable)									
						return true;
            }

            return false;
        }

        /// <summary>
        /// Adds nothing when the entry has no variable; otherwise each of the four attributes is
        /// added only when HasAttribute reports it absent.
        /// </summary>
        private static void AddAttributesForDataEntryVariable(TypeNode typeNode, IHierarchicalPropertiesNodeBase entry)
        {
            if (!string.IsNullOrEmpty(entry.DataEntry.Variable))
            {
                if (!typeNode._Attributes.HasAttribute("Html5ControlMethodNode"))
                {
                    typeNode._Attributes.AddAttribute("Html5ControlMethodNode", entry.DataEntry.Variable);
                }

                if (!typeNode._Attributes.HasAttribute("Animation"))
                {
                    typeNode._Attributes.AddAttribute("Animation");
                }

                if (!typeNode._Attributes.HasAttribute("Assigndestination"))
                {
                    typeNode._Attributes.AddAttribute("Assigndestination", "Update");
                }

                if (!typeNode._Attributes.HasAttribute("ExpressionAllowed"))
                {
                    typeNode._Attributes.AddAttribute("ExpressionAllowed");
                }
            }
        }

        /// <summary>
        /// Wraps all attribute additions in BeginAddAttributes and EndAddAttributes; the finally
        /// block makes sure the batch is closed even if a step throws.
        /// </summary>
        private void AddAttributesAndAssignValue(TypeNode typeNode, IHierarchicalPropertiesNodeBase entry, bool bHasInputVariable)
        {                        
            try
            {
                typeNode._Attributes.BeginAddAttributes();

                Utilities.AddSimpleStandardCategoryIfMissing(typeNode._Attributes);
                typeNode._Attributes.AddAttribute("DefinedInHierarchicalInterface");                       
                // The entry id is stored as text, so the node can be matched back to its
                // hierarchical entry.
                typeNode._Attributes.AddAttribute("HierarchicalNodeId", entry.Id.ToString());
                           
                if (!string.IsNullOrEmpty(entry.DataEntry.Variable))
                {
                    typeNode._Attributes.AddAttribute("VariableNameToGenerate", entry.DataEntry.Variable);
                }

                if (entry.DataEntry.GenericValue.EditorType == EditorType.Text)
                {
                    // Standard EditorType
                    typeNode._Attributes.AddAttribute("Html5ControlEditorType", "EditorType.Text");                
                }           

                // Only basic type nodes get ConstantOrExpression set to false, and only for the
                // editors accepted by NeedsConstantOrExpressionEditor.
                if (NeedsConstantOrExpressionEditor(entry.DataEntry, bHasInputVariable) && (typeNode is IBasicTypeNode))
                {
                    typeNode._Attributes.AddAttribute("ConstantOrExpression", false);
                }

                if (entry.DataEntry.GenericValue.EditorType == EditorType.ArrayRange)
                {                
                    typeNode._Attributes.AddAttribute("Html5ControlEditorType", "EditorType.ArrayRange");
                }

                // Property nodes get their value and editor attributes; description nodes get no
                // value and are hidden instead.
                IHierarchicalPropertyNode propertyNode = entry as IHierarchicalPropertyNode;
                if (propertyNode != null)
                {
                    AssignPropertyNodeAttributesAndValue(typeNode, propertyNode, bHasInputVariable);
                }
                else if (entry is IHierarchicalDescriptionNode)
                {
                    typeNode._Attributes.AddAttribute("Visible", "False");
                }

                // A structured node with at least one child entry is marked as a category node.
                if (typeNode is IStructuredTypeNode && entry.Children.Any())
                {
                    typeNode._Attributes.AddAttribute("IsHierarchicalCategoryNode");
                }

                if (entry.DataEntry.PropertyType == PropertyNodeUpdateType.FbInit)
                {
                    typeNode._Attributes.AddAttribute("Html5ControlMethodTypeInit");
                }

                AddAttributesForDataEntryVariable(typeNode, entry);
            }
            finally
            {
                typeNode._Attributes.EndAddAttributes(true);
            }
        }

        /// <summary>
        /// For a basic node with enum values, the value is the entry's string or, when that is null
        /// or empty, the first enum value's name; for example, an empty value with enum values A
        /// and B yields A. Without enum values the node becomes a string type with an empty value.
        /// </summary>
        private static void AssignPropertyNodeAttributesCombobox(TypeNode typeNode, IHierarchicalPropertyNode entry)
        {
            var basicTypeNode = typeNode as BasicTypeNode;
            if (basicTypeNode != null)
            {
                if ((basicTypeNode.EnumInfo != null) && (basicTypeNode.EnumInfo.EnumValues.Length > 0))
                {
                    string value = entry.DataEntry.GenericValue.Value as string;
                    if (string.IsNullOrEmpty(value))
                        value = basicTypeNode.EnumInfo.EnumValues[0].ValueName;

                    if (value != null)
                        basicTypeNode.Value = value;
                }
                else
                {
                    typeNode.Type = TypeNodeType.StringType;
                    basicTypeNode.Value = "";
                }
            }

            // These two attributes are added even when the node is not a BasicTypeNode.
            typeNode._Attributes.AddAttribute("UseTextListLocalization", "UseTextListLocalization");
            typeNode._Attributes.AddAttribute("ExpressionAllowed", "false");
        }
                

        /// <summary>
        /// Without an input variable a basic node is cleared and loses expression and animation
        /// support, and the method returns before the editor switch. With one, the editor type
        /// chooses how the value is converted and which attributes are added; editor types that are
        /// not listed add nothing here.
        /// </summary>
        private void AssignPropertyNodeAttributesAndValue(TypeNode typeNode, IHierarchicalPropertyNode entry, bool bHasInputVariable)
        {
            var basicTypeNode = typeNode as BasicTypeNode;            

            if (!bHasInputVariable)
            {
                if (basicTypeNode != null)
                {
					basicTypeNode.SetValue(string.Empty, true);
					typeNode._Attributes.AddAttribute("ExpressionAllowed", false);
					typeNode._Attributes.AddAttribute("Animation", false);                    
                }
                return;
            }

            switch (entry.DataEntry.GenericValue.EditorType)
            {
                case EditorType.Textlist:
                case EditorType.ArrayRange:
                    basicTypeNode.Value = entry.DataEntry.GenericValue.Value;
                    typeNode._Attributes.AddAttribute("ExpressionAllowed", false);
                    typeNode._Attributes.AddAttribute("Animation", false);                
                    break;
                
                case EditorType.Color:
                    // GetColorValue yields an unsigned ARGB number, a NamedStyleColor or
                    // Color.Black, depending on what the entry holds.
                    basicTypeNode.Value = GetColorValue(entry.DataEntry);                    
                    typeNode._Attributes.AddAttribute("EditorType", "Color");
                    typeNode._Attributes.AddAttribute("ShowTransparencyNode", "True");
                	typeNode._Attributes.AddAttribute("ExpressionAllowed", "false");
					break;

                case EditorType.Font:
                    var structuredTypeNode = typeNode as StructuredTypeNode;
                    if (structuredTypeNode != null)
                    {
                        // The font value is wrapped as the single element of an ArrayList before
                        // it is stored on the structured node.
                        var fontNode = new ArrayList() {entry.DataEntry.GenericValue.Value};
                        structuredTypeNode.Value = fontNode;                        
                    }

                    typeNode._Attributes.AddAttribute("NodeForFont", false);
                    typeNode._Attributes.AddAttribute("EditorType", "Font");
                    typeNode._Attributes.AddAttribute("IsHierarchicalCategoryNode");                    
                    break;

                case EditorType.Text:
                    AssignPropertyNodeAttributesText(entry, basicTypeNode);
                    break;

                case EditorType.Checkbox:
                    basicTypeNode.Value = (bool)entry.DataEntry.GenericValue.Value;                    
                    break;

                case EditorType.Variable:
                        var value = entry.DataEntry.GenericValue.Value as string;
                        if (value != null)
                            basicTypeNode.Value = value;

                    typeNode._Attributes.AddAttribute("EditorType", "ImageConstantOrVariable");
					typeNode._Attributes.AddAttribute("ExpressionAllowed", "false");
					break;

                case EditorType.DynamicTextList:
                        var stValue = entry.DataEntry.GenericValue.Value as string;
                        if (stValue != null)
                            basicTypeNode.Value = stValue;

                    typeNode._Attributes.AddAttribute("TextListName", false);
                    typeNode._Attributes.AddAttribute("EditorType", "DynamicTextList");
					typeNode._Attributes.AddAttribute("ExpressionAllowed", "false");
					break;

                case EditorType.Combobox:
                    AssignPropertyNodeAttributesCombobox(typeNode, entry);
                    break;
            }
        }

        /// <summary>
        /// A non-empty string value is stored and, when the scope's element is a GenericVisualElem,
        /// passed on to HandleTextChange; a null, empty or non-string value leaves the node with an
        /// empty string.
        /// </summary>
        private void AssignPropertyNodeAttributesText(IHierarchicalPropertyNode entry, BasicTypeNode basicTypeNode)
        {
            if (basicTypeNode != null)
            {
                if (entry.DataEntry.GenericValue.ValueIsString && !string.IsNullOrEmpty((string)entry.DataEntry.GenericValue.Value))
                {
                	basicTypeNode.Value = (string) entry.DataEntry.GenericValue.Value;
                	var visuElem = _referencedVisuScope.VisualElem as GenericVisualElem;
                	if (visuElem != null)
                	{
                   	 	visuElem.HandleTextChange(false, false, null, basicTypeNode.Value, false, basicTypeNode);
                	}
                }
                else
                {
                	basicTypeNode.Value = string.Empty;
                }
            }
        }

        /// <summary>
        /// Only the first installed element whose type name is VisuFbElemSimple is examined, and
        /// its result is returned even when it is null; if none matches, the result is null.
        /// </summary>
        private StructuredTypeNode GetFontNode()
        {
            var elems = APEnvironment.VisualElementRepository.AllInstalledElements;

            foreach (var elem in elems)
            {
                if (elem.TypeName == "VisuFbElemSimple")                
                    return GetFontStructuredTypeNode(elem.GenericElementTree);
            }

            return null;
        }

        /// <summary>
        /// Looks for the m_pStaticTextProperties node and returns a clone of the first node below
        /// it whose EditorType attribute is Font, so the node placed in the generated tree is a
        /// separate object from the one in the element tree.
        /// </summary>
        private StructuredTypeNode GetFontStructuredTypeNode(ITypeNodeTree tnt)
        {
            var tntPropertiesNode = Utilities.FindTypeNodeByName(tnt, "m_pStaticTextProperties");
            if (tntPropertiesNode != null)
            {
                var fontTypeNodes = Utilities.FindTypeNodesByAttribute(tntPropertiesNode, "EditorType");
                foreach (var node in fontTypeNodes)
                {
                    string editorTypeName = node.Attributes.GetAttributeValue("EditorType");
                    if (editorTypeName == "Font")
                        return (StructuredTypeNode)((StructuredTypeNode)node).Clone();
                }
            }

            return null;
        }

        /// <summary>
        /// Applies only to DeriveFromInterface entries with a variable when a list was supplied.
        /// The first dotted segment is compared case-sensitively with node names; for example,
        /// fbX.iValue removes the first node named fbX. That keeps BuildTree from adding the same
        /// variable again as an extra root.
        /// </summary>
        private void CheckForUsedInterfaceVariable(IHierarchicalPropertiesDataEntry dataEntry)
        {
            if ((dataEntry.MappingType == MappingType.DeriveFromInterface) && (_lstRet != null) && (!string.IsNullOrEmpty(dataEntry.Variable)))
            {
                string[] varName = dataEntry.Variable.Split('.');
                TypeNode usedVarNode = null;
                foreach (TypeNode tn in _lstRet)
                {
                    if (tn.Name.Equals(varName[0]))
                    {
                        usedVarNode = tn;
                        break;
                    }
                }
                if (usedVarNode != null)
                {
                    _lstRet.Remove(usedVarNode);
                }
            }
        }

        /// <summary>
        /// The check is made on VariableType but the canonical form is returned; with no type
        /// given, the node falls back to STRING.
        /// </summary>
        private string GetVariableType(IHierarchicalPropertiesDataEntry dataEntry)
        {
            if (!string.IsNullOrEmpty(dataEntry.VariableType))
                return dataEntry.CanonicalVariableType;
            return "STRING";
        }

        /// <summary>
        /// Input and Output mappings set the read or write flag directly. DeriveFromInterface asks
        /// the visual interface service for the frame interface variables and compares names
        /// case-insensitively. Every matching variable is checked, and FBVarInput sets the read
        /// flag while FBVarOutput sets the write flag.
        /// </summary>
        private void SetBasicTypeNodeFlags(BasicTypeNode basicTypeNode, IHierarchicalPropertiesNodeBase entry)
        {
            switch (entry.DataEntry.MappingType)
            {
                case MappingType.Input:
                    basicTypeNode.Flags |= BasicTypeNodeFlags.IsFrameInterfaceRead;
                    break;
                case MappingType.Output:
                    basicTypeNode.Flags |= BasicTypeNodeFlags.IsFrameInterfaceWrite;
                    break;
                case MappingType.DeriveFromInterface:
                    IVisualInterfaceService2 service = APEnvironment.CreateVisualInterfaceService();
                    service.Initialize(_visualObject);
                    var vars = service.GetVariables(GetVariablesRequest.FrameInterface);
                    foreach (var interfaceVariable in vars)
                    {                        
                        if (string.Compare(interfaceVariable.Name, entry.DataEntry.Variable, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            if (interfaceVariable.VariableType == Operator.FBVarInput)
                            {
                                basicTypeNode.Flags |= BasicTypeNodeFlags.IsFrameInterfaceRead;
                            }
                            else if (interfaceVariable.VariableType == Operator.FBVarOutput)
                            {
                                basicTypeNode.Flags |= BasicTypeNodeFlags.IsFrameInterfaceWrite;
                            }
                        }
                    }
                    break;
            }

            if (entry is IHierarchicalStandardPropertyNode)
                basicTypeNode.Flags |= BasicTypeNodeFlags.IsSimpleStandardCategory;
        }

        /// <summary>
        /// Chooses among three shapes: a font wrapper when the type is the font struct, the editor
        /// is Font and an input variable exists; an empty structured node for root entries; and a
        /// basic node otherwise.
        /// </summary>
        private TypeNode CreateTypeNodeFromHierarchicalPropertiesNode(IHierarchicalPropertiesNodeBase entry, TypeNode parent,
            string stName, string stVariableType, TypeNodeType tnt, LocalizationInfo localizationInfo)
        {
            TypeNode rslt;
                       
            bool bHasInputVariable = Utilities.IsFrameInterfaceVariableInput(entry, _visualObject);
            if (UseStructuredTypeNodeForFont(tnt, entry) && bHasInputVariable)
            {
                // The font template is cloned from an installed element; the assertion only runs
                // in debug builds.
                var typeNodeFont = GetFontNode();
                Debug.Assert(typeNodeFont != null, "Font typeNodeFont != null");
                typeNodeFont.LocalizationInfo = localizationInfo;
                AddAttributesAndAssignValue(typeNodeFont, entry, bHasInputVariable);
                // The wrapper node is typed as STRING and holds the decorated font node as its
                // only child, with category attributes set inside its own attribute batch.
                tnt = TypeNodeType.FromKeyword("STRING");

                rslt = new StructuredTypeNode(parent, stName, false, tnt, _ids, localizationInfo);
                rslt._Attributes.BeginAddAttributes();
                rslt._Attributes.AddAttribute("IsHierarchicalCategoryNode");                
                rslt._Attributes.AddAttribute("VariableNameToGenerate", entry.DataEntry.Variable);
                rslt._Attributes.AddAttribute("ConstantOrExpression", false);
                rslt._Attributes.AddAttribute("Category", "Simple|Standard");
                rslt._Attributes.EndAddAttributes(true);

                rslt.AddChild(typeNodeFont);
            }   
            else
            {
                if (entry is IHierarchicalRootNode)
                {
                    // Root entries get an anonymous structure type no matter what type was derived
                    // from the entry.
                    tnt = new TypeNodeType(TypeClass.t_structure, String.Empty, String.Empty);
                    rslt = new StructuredTypeNode(parent, stName, false, tnt, _ids, localizationInfo); 
                }
                else
                {   
                    bool bAcceptExpression = IsAcceptExpression(entry, bHasInputVariable);
                    var basicTypeNode = new BasicTypeNode(parent, stName, tnt, bAcceptExpression, _ids, localizationInfo, _referencedVisuScope, true);                            
                    
                    // STRING nodes start with an empty value rather than none; GetVariableType
                    // also yields STRING when no type was given.
                    if (stVariableType == "STRING")
                    {
                        basicTypeNode.SetValue(string.Empty, true);
                    }
                                    
                    SetBasicTypeNodeFlags(basicTypeNode, entry);                                  
                    rslt = basicTypeNode;
                }

                AddAttributesAndAssignValue(rslt, entry, bHasInputVariable);
            }

            return rslt;
        }

        /// <summary>
        /// Both the qualified type name and the Font editor must match; the type alone is not
        /// enough.
        /// </summary>
        private bool UseStructuredTypeNodeForFont(TypeNodeType tnt, IHierarchicalPropertiesNodeBase entry)
        {
            return tnt.QualifiedName.Equals("VisuElems.VisuStructFont") && entry.DataEntry.GenericValue.EditorType == EditorType.Font;
        }

        /// <summary>
        /// Text, Textlist and ArrayRange always accept expressions. The other listed editors accept
        /// them only without an input variable, and every other editor type returns false.
        /// </summary>
        private bool IsAcceptExpression(IHierarchicalPropertiesNodeBase entry, bool bHasInputVariable)
        {
            switch (entry.DataEntry.GenericValue.EditorType)
            {
                case EditorType.Text:
                case EditorType.Textlist:
                case EditorType.ArrayRange:
                    return true;

                case EditorType.Color:
                case EditorType.Font:
                case EditorType.Checkbox:
                case EditorType.DynamicTextList:
                case EditorType.Variable:
                case EditorType.Combobox:
                    if (!bHasInputVariable)
                        return true;
                    break;
            }
            return false;
        }

        /// <summary>
        /// Standard property entries are skipped together with all their children.
        /// </summary>
        private void AddHierarchicalPropertiesNode(IHierarchicalPropertiesNodeBase entry, TypeNode parent)
        {
            if (entry is IHierarchicalStandardPropertyNode)
            {
                return;
            }

            var dataEntry = entry.DataEntry;
            string stName = dataEntry.Name;
            string stTextId = dataEntry.TextId;
            string stTextListFQName = string.Empty;
            string stDescriptionId = dataEntry.DescriptionId;

            // In this mode the name itself serves as the text id, and the text list name comes
            // from the provider's element id.
            if (_html5TextlistIdProvider != null)
            {
                // assign the name to the textId, so we do not have to localize in Hmi editor
                stTextId = stName;      

                stTextListFQName = _html5TextlistIdProvider.ElementId;
            }

            // The matching interface node is removed from _lstRet before this entry's own node is
            // built.
            CheckForUsedInterfaceVariable(dataEntry);
            string stVariableType = GetVariableType(dataEntry);
            var tnt = TypeNodeType.FromKeyword(stVariableType);
            var localizationInfo = new LocalizationInfo(_stLibId, stTextId, stDescriptionId, false,
                stTextListFQName);
            var typeNode = CreateTypeNodeFromHierarchicalPropertiesNode(entry, parent, stName, stVariableType, tnt, localizationInfo);

            if (entry is IHierarchicalDescriptionNode)
            {
                typeNode._Attributes.AddAttribute("HierarchicalPropertiesDescription");
            }

            // Only root entries recurse. Their children are attached to typeNode before typeNode
            // itself is attached to its parent.
            if (entry is IHierarchicalRootNode)
            {
                foreach (var childEntry in entry.Children)
                {
                    AddHierarchicalPropertiesNode(childEntry, typeNode);
                }
            }

            AddTextListLocalizationIfNecessary(entry, typeNode);
            AddNode(typeNode, parent);
        }

        /// <summary>
        /// Runs only when no HTML5 provider is set and the entry is not a description; it adds
        /// localization when either the description id or the text id is not blank.
        /// </summary>
        private void AddTextListLocalizationIfNecessary(IHierarchicalPropertiesNodeBase entry, TypeNode typeNode)
        {
            if (_html5TextlistIdProvider != null)            
                return;

            if (entry is IHierarchicalDescriptionNode)
                return;

            var dataEntry = entry.DataEntry;
            if (!string.IsNullOrWhiteSpace(dataEntry.DescriptionId) || !string.IsNullOrWhiteSpace(dataEntry.TextId))
            {
                var attributes = (ITypeNodeAttributes4)typeNode.Attributes;
                attributes.AddAttribute("UseTextListLocalization", "UseTextListLocalization");

                // The project handle is written only when a visual object was supplied through the
                // second constructor.
                if (_visualObject != null)
                {
                    int intProjectHandle = _visualObject.MetaObject.ProjectHandle;
                    attributes.AddAttribute("UseTextListLocalizationProjectHandle", intProjectHandle.ToString());
                }
            }
        }

        /// <summary>
        /// A null parent means a top-level node, which goes into _rootNodes.
        /// </summary>
        private void AddNode(TypeNode typeNodeToAdd, TypeNode newParent)
        {
            if (newParent != null)
            {
                newParent.AddChild(typeNodeToAdd);                
                return;
            }

            _rootNodes.Add(typeNodeToAdd);
        }

        /// <summary>
        /// Reinterprets the signed ARGB int as unsigned; for example, Color.Red has ARGB FF FF 00
        /// 00 and becomes 4294901760.
        /// </summary>
        private static uint ColorToDword(Color color)
        {            
            return (uint)color.ToArgb();            
        }

        /// <summary>
        /// A Color becomes its unsigned ARGB value, and a named color array becomes a
        /// NamedStyleColor built from its color and canonical name. Anything else falls back to
        /// Color.Black, returned as a Color.
        /// </summary>
        private static object GetColorValue(IHierarchicalPropertiesDataEntry dataEntry)
        {
            if (dataEntry.GenericValue.Value is Color)
            {
                var color = (Color) dataEntry.GenericValue.Value;
                return ColorToDword(color);                
            }

            if (NamedColorHelper.IsNamedColor(dataEntry.GenericValue.Value))
            {
                var colorArr = (object[]) dataEntry.GenericValue.Value;
                return new NamedStyleColor(NamedColorHelper.GetColor(colorArr), NamedColorHelper.GetCanonicalName(colorArr));
            }

            return Color.Black;
        }
    }

    /// <summary>
    /// Groups the project handle, application GUID, referenced visualization name and element that
    /// basic nodes receive and that text handling reads.
    /// </summary>
    public class FrameInterfaceVariablesScope
    {               
        public FrameInterfaceVariablesScope(int projHandle, Guid appGuid, string referencedVisu, IVisualElem visualElem)
        {
            ProjHandle = projHandle;
            AppGuid = appGuid;
            ReferencedVisu = referencedVisu;
            VisualElem = visualElem;
        }

        public int ProjHandle { get; private set; }
        public Guid AppGuid { get; private set; }
        public string ReferencedVisu { get; private set; }
        public IVisualElem VisualElem { get; private set; }        

        /// <summary>
        /// Returns the text before the last dot, so Lib.Sub.Visu yields Lib.Sub. A name without a
        /// dot, one starting with its only dot such as .Visu, or a blank name yields an empty
        /// string.
        /// </summary>
        public string LibNamespace
        {
            get
            {
                if(!string.IsNullOrWhiteSpace(ReferencedVisu))
                {
                    int iLastIndex = ReferencedVisu.LastIndexOf('.');
                    if (iLastIndex > 0)
                    {
                        return ReferencedVisu.Substring(0, iLastIndex);
                    }
                }

                return string.Empty;
            }
        }
    }
}
