/*
 * Answers browse, property and mapping queries for a symbol-configuration data source, and checks
 * mappings between its symbols and nodes of an OPC UA information model. Every call reads the
 * current symbol-configuration, information-model and mapping projects from the inherited
 * repository, so results follow whichever projects are loaded at that moment. Browse calls turn
 * symbol nodes into tree entries and add synthetic "path;MethodInputs" and "path;MethodOutputs"
 * IDs for method parameter folders. Mapping calls first sort a symbol into method, event,
 * enumeration, base-type or structure. They then walk the information-model tree for compatible
 * nodes, build a mapping item, or validate a saved one. Type compatibility rests on a table from
 * upper-case IEC type names to namespace-0 node ID strings, and on flattened, order-sensitive
 * member lists.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DataSource.SymbolConfiguration.Persistence.Interface.SerializationModel;
using Lanrovel.OpcUaMappingEditor.BackEndQueries.Contracts.BackEndWebQueries;
using Lanrovel.OpcUaMappingEditor.BackEndQueries.Contracts.ExtensionObjects;
using Lanrovel.OpcUaMappingEditor.BackEndQueries.Utilities.BackEndWebQueries;
using Lanrovel.OpcUaMappingEditor.BackEndQueries.Utilities.BackEndWebQueries.InformationModelHelpers;
using Lanrovel.OpcUaMappingEditor.WebUI.Contracts.ViewDataModel;
using Lanrovel.OpcUaModel.InformationModel.InformationModel;
using Lanrovel.OpcUaModel.InformationModel.InputModels;
using Lanrovel.OpcUaModel.InformationModel.Nodeset;
using Lanrovel.OpcUaModel.InformationModel.Project;
using Lanrovel.OpcUaModel.Mapping.Contracts.Project;
using Lanrovel.OpcUaModel.SymbolConfiguration.Project;
using Lanrovel.OpcUaModel.SymbolConfiguration.ViewModel;
using Lanrovel.OpcUaMappingEditor.BackEndQueries.Utilities.Additional;
using OpcInformationModel.Types;
using OpcUaMappingEditor.Persistence.Contracts.SerializationModel;
using NodeId = Lanrovel.OpcUaModel.InformationModel.InformationModel.NodeId;

namespace DataSource.SymbolConfiguration
{
    /// <inheritdoc />
    public class DataSourceQueriesSymbolConfig : DataSourceQueriesBase
    {
        /// <summary>
        ///     The node IDs by iec type
        /// </summary>
        private static readonly Dictionary<string, string> NodeIdsByIecType =
            new Dictionary<string, string>
            {
                { "T_BOOL", "ns=0;i=1" },
                { "T_SINT", "ns=0;i=2" },
                { "T_USINT", "ns=0;i=3" },
                { "T_INT", "ns=0;i=4" },
                { "T_UINT", "ns=0;i=5" },
                { "T_DINT", "ns=0;i=6" },
                { "T_UDINT", "ns=0;i=7" },
                { "T_LINT", "ns=0;i=8" },
                { "T_ULINT", "ns=0;i=9" },
                { "T_BYTE", "ns=0;i=3" },
                { "T_WORD", "ns=0;i=5" },
                { "T_DWORD", "ns=0;i=7" },
                { "T_LWORD", "ns=0;i=9" },
                { "T_REAL", "ns=0;i=10" },
                { "T_LREAL", "ns=0;i=11" },
                { "T_STRING", "ns=0;i=12" },
                { "T_WSTRING", "ns=0;i=12" },
                { "T_WCHAR", "ns=0;i=5" },
                { "T_DATE_AND_TIME", "ns=0;i=13" },
                { "T_DATE", "ns=0;i=13" },
                { "T_TIME_OF_DAY", "ns=0;i=7" },
                { "T_TIME", "ns=0;i=8" },
                { "T_LTIME", "ns=0;i=8" },
                { "T_L_IOSP_LOCALIZEDTEXT", "ns=0;i=21" },
                { "T_L_IOSP_NODEID", "ns=0;i=17" },
                { "T_L_IOSP_QUALIFIEDNAME", "ns=0;i=20" },
                { "T_L_IOSP_BYTESTRING", "ns=0;i=15" },
                { "T_L_IOSP_GUID", "ns=0;i=14" },
                { "T_L_IOSP_STATUSCODES", "ns=0;i=19" }
            };

        /// <summary>
        ///     The ignore when method hirdited from
        /// </summary>
        internal static readonly string IgnoreWhenMethodHeritedFrom = "T_L_IOSP_MethodCall";
        /// <summary>
        ///     The ignore when event hirdited from
        /// </summary>
        private const string IgnoreWhenEventHeritedFrom = "T_L_IOSP_BaseEventType";
        /// <summary>
        ///     The method base type
        /// </summary>
        private const string MethodBaseType = "T_L_IOSP_MethodCall";
        /// <summary>
        ///     The event base type
        /// </summary>
        private const string EventBaseType = "T_L_IOSP_BaseEventType";
        /// <summary>
        ///     The identifier part method variable input
        /// </summary>
        private const string IdPartMethodVarInput = "MethodInputs";
        /// <summary>
        ///     The identifier part method variable output
        /// </summary>
        private const string IdPartMethodVarOutput = "MethodOutputs";
        /// <summary>
        ///     The identifier part method variable
        /// </summary>
        private const string IdPartMethodVar = "MethodVar";

        /// <summary>
        ///     Gets the current information model project.
        /// </summary>
        private InformationModelProject CurrentInformationModelProject => Repository.InformationModelProject;

        /// <summary>
        ///     Gets the current symbol configuration model project.
        /// </summary>
        private ISymbolConfigDataSourceProject CurrentSymbolConfigModelProject =>
            Repository.DataSourceProject as ISymbolConfigDataSourceProject;

        /// <summary>
        ///     Gets the current mapping model project.
        /// </summary>
        private MappingModelProject CurrentMappingModelProject => Repository.MappingModelProject;

        /// <summary>
        /// Gets the data source node properties.
        /// </summary>
        /// <param name="nodeId">The node identifier.</param>
        /// <returns>
        /// DataSourceNodeProperties[].
        /// </returns>
        public override DataSourceNodeProperties[] GetDataSourceNodeProperties(string nodeId)
        {
            // Properties are gathered in a list and turned into an array only after every
            // top-level attribute is processed. A null return, for no information model or an
            // unknown node, differs from an empty array, which is what a node without attributes
            // yields.
            var dataSourceNodeProperties = new List<DataSourceNodeProperties>();
            if (CurrentInformationModelProject == null)
            {
                return null;
            }

            // The node ID is passed to FindItem as a symbol path in the symbol-configuration
            // project. The returned property tree mirrors that symbol's attribute tree, one
            // property per attribute.
            ScNodeModel scNodeModel = CurrentSymbolConfigModelProject.FindItem(nodeId);
            if (scNodeModel == null)
            {
                return null;
            }
            // Each top-level attribute becomes one property with the same name and value. Nested
            // child attributes become that property's Children array through the recursive helper,
            // so the output tree has the same shape and order as the attribute tree.
            foreach (ScNodeAttribute scConfigAttribute in scNodeModel.Attributes)
            {
                var properties =
                    new DataSourceNodeProperties { Name = scConfigAttribute.Name, Value = scConfigAttribute.Value };

                // Children is assigned only when the attribute has at least one child. A leaf
                // property therefore keeps the default of its Children member and does not get an
                // empty array from this method.
                if ((scConfigAttribute.ChildAttributes != null) && (scConfigAttribute.ChildAttributes.Count > 0))
                {
                    this.GetDataSourceNodePropertiesRecursive(properties, scConfigAttribute.ChildAttributes);
                }

                dataSourceNodeProperties.Add(properties);
            }
            return dataSourceNodeProperties.ToArray();
        }

        /// <summary>
        /// Gets the data source node properties recursive.
        /// </summary>
        /// <param name="scConfigNodeProperties">The sc configuration node properties.</param>
        /// <param name="childAttributes">The child attributes.</param>
        private void GetDataSourceNodePropertiesRecursive(
            DataSourceNodeProperties scConfigNodeProperties,
            ObservableCollection<ScNodeAttribute> childAttributes)
        {
            // Builds one level of the property tree. Each child attribute becomes a property with
            // its name and value, and the helper recurses for grandchildren. The finished level
            // replaces the parent's Children array in a single assignment, and recursion depth
            // equals attribute nesting depth.
            var childNodeProperties = new List<DataSourceNodeProperties>();
            foreach (ScNodeAttribute scConfigChildAttribute in childAttributes)
            {
                var properties = new DataSourceNodeProperties
                                     {
                                         Name = scConfigChildAttribute.Name,
                                         Value = scConfigChildAttribute.Value
                                     };

                // This is the same non-empty test as at the top level, so leaves at any depth get
                // no Children array from this method.
                if ((scConfigChildAttribute.ChildAttributes != null)
                    && (scConfigChildAttribute.ChildAttributes.Count > 0))
                {
                    this.GetDataSourceNodePropertiesRecursive(properties, scConfigChildAttribute.ChildAttributes);
                }

                childNodeProperties.Add(properties);
            }

            scConfigNodeProperties.Children = childNodeProperties.ToArray();
        }

        /// <summary>
        /// Gets the data source root node.
        /// </summary>
        /// <returns>
        /// DataSourceNodeInfo
        /// </returns>
        public override DataSourceNodeInfo GetDataSourceRootNode()
        {
            // The cast property yields null when the repository's data source project is not a
            // symbol-configuration project, and then there is no root to show.
            if (CurrentSymbolConfigModelProject == null)
            {
                return null;
            }

            // Root nodes are tried in project order, and the first whose symbol path resolves to
            // node info is returned. A root that cannot be resolved, or whose lookup throws, gives
            // null from GetSymbolConfigNodeInfo and is skipped. Null here means that no root
            // resolved.
            foreach (ScNodeModel scModelRootNode in CurrentSymbolConfigModelProject.RootNodes)
            {
                // Search first leaf root node and get children
                DataSourceNodeInfo dataSourceNodeInfo = GetSymbolConfigNodeInfo(scModelRootNode.SymbolPath);
                if (dataSourceNodeInfo != null)
                {
                    return dataSourceNodeInfo;
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the data source child nodes of node identifier.
        /// </summary>
        /// <param name="nodeId">The node identifier.</param>
        /// <returns>
        /// DataSourceNodeInfo
        /// </returns>
        public override DataSourceNodeInfo GetDataSourceSpecificNode(string nodeId)
        {
            // The IDs this class puts into ChildrenIds are either symbol paths or synthetic
            // parameter-folder IDs, and GetSymbolConfigNodeInfo understands both forms.
            return GetSymbolConfigNodeInfo(nodeId);
        }

        /// <summary>
        /// Gets the symbol configuration node information.
        /// </summary>
        /// <param name="symbolPath">The symbol path.</param>
        /// <returns>
        /// DataSourceNodeInfo
        /// </returns>
        public DataSourceNodeInfo GetSymbolConfigNodeInfo(string symbolPath)
        {
            try
            {
                // Without a loaded information model no node info is produced, even for symbols
                // that exist.
                if (CurrentInformationModelProject == null)
                {
                    return null;
                }

                // Synthetic folder IDs have the form "<method path>;MethodInputs", and the index
                // found is the position of the semicolon. For example,
                // "Main.fb.Start;MethodInputs" gives 13 and the parent path "Main.fb.Start". The
                // test is > 0, so a string that begins with the marker has no parent part and
                // falls through to normal lookup.
                int methodInputPathIndex = symbolPath.IndexOf(";" + IdPartMethodVarInput, StringComparison.Ordinal);
                if (methodInputPathIndex > 0)
                {
                    return GetSymbolConfigNodeInfoMethodInputOutputNode(
                        symbolPath,
                        methodInputPathIndex,
                        ScNodeModel.IecDeclVarType.VarInput);
                }

                // The input marker is tested first, so a path containing both markers is treated
                // as an input folder.
                int methodOutputPathIndex = symbolPath.IndexOf(";" + IdPartMethodVarOutput, StringComparison.Ordinal);
                if (methodOutputPathIndex > 0)
                {
                    return GetSymbolConfigNodeInfoMethodInputOutputNode(
                        symbolPath,
                        methodOutputPathIndex,
                        ScNodeModel.IecDeclVarType.VarOutput);
                }

                // Any ID without a marker is looked up directly as a symbol path.
                return GetSymbolConfigNodeInfoNormalNode(symbolPath);
            }
            catch
            {
                // Any exception from the lookups is turned into a null result. That includes a
                // null symbolPath reaching IndexOf. Callers therefore see null both for unknown
                // nodes and for failures.
                return null;
            }
        }

        /// <summary>
        /// Gets the symbol configuration node information method input output node.
        /// </summary>
        /// <param name="symbolPath">The symbol path.</param>
        /// <param name="startIndex">The start index.</param>
        /// <param name="varType">Type of the variable.</param>
        /// <returns>
        /// DataSourceNodeInfo
        /// </returns>
        private DataSourceNodeInfo GetSymbolConfigNodeInfoMethodInputOutputNode(
            string symbolPath,
            int startIndex,
            ScNodeModel.IecDeclVarType varType)
        {
            // startIndex is the semicolon's position, so the substring is exactly the method's own
            // symbol path. An unknown method yields null.
            ScNodeModel parent = CurrentSymbolConfigModelProject.FindItem(symbolPath.Substring(0, startIndex));
            if (parent == null)
            {
                return null;
            }

            // Collect each method parameter/variable with given IecDeclVarType
            var ids = new List<string>();
            {
                // Children inherited from the method base type are hidden. Of the rest, only those
                // whose declaration kind equals varType are listed, in the method's child order.
                foreach (ScNodeModel scNodeModelChild in parent.ChildNodes)
                {
                    if (scNodeModelChild.InheritedFrom == IgnoreWhenMethodHeritedFrom)
                    {
                        continue;
                    }

                    if (scNodeModelChild.VarType == varType)
                    {
                        ids.Add(scNodeModelChild.SymbolPath);
                    }
                }
            }

            // The folder ID is rebuilt from the parent's stored SymbolPath plus the marker for
            // varType. The display name comes from localized resources. The entry has no Type and
            // always uses the folder icon.
            var result = new DataSourceNodeInfo
            {
                Id = parent.SymbolPath + ";" + (varType == ScNodeModel.IecDeclVarType.VarInput
                                                    ? IdPartMethodVarInput
                                                    : IdPartMethodVarOutput),
                Name = varType == ScNodeModel.IecDeclVarType.VarInput
                           ? Resource.SymbolConfigMethodInputName
                           : Resource.SymbolConfigMethodOutputName,
                NodeClass = string.Empty,
                IconName = Helper.IconNameFolderObject,
                ChildrenIds = ids.ToArray(),
            };
            return result;
        }

        /// <summary>
        /// Gets the symbol configuration node information normal node.
        /// </summary>
        /// <param name="symbolPath">The symbol path.</param>
        /// <returns>
        /// DataSourceNodeInfo
        /// </returns>
        private DataSourceNodeInfo GetSymbolConfigNodeInfoNormalNode(string symbolPath)
        {
            // Resolves the symbol and then picks one of three child layouts, tested in the order
            // method, event, normal. A type whose base chain could satisfy both tests is shown as
            // a method.
            ScNodeModel parent = CurrentSymbolConfigModelProject.FindItem(symbolPath);
            if (parent == null)
            {
                return null;
            }

            // Collect each child path
            var ids = new List<string>();
            string iconName;
            if (IsMethodSymbolNode(CurrentSymbolConfigModelProject, parent))
            {
                // Create branches for Input-, Output- and normal method parameter
                bool inputs = false;
                bool outputs = false;
                bool method = false;
                // This scan only decides whether any plain Var child exists. Inherited children
                // and Other declarations are skipped, and the first Var child ends the scan with
                // method set to true.
                foreach (ScNodeModel scNodeModelChild in parent.ChildNodes)
                {
                    if (scNodeModelChild.InheritedFrom == IgnoreWhenMethodHeritedFrom)
                    {
                        continue;
                    }

                    switch (scNodeModelChild.VarType)
                    {
                        case ScNodeModel.IecDeclVarType.Other:
                            continue;
                        case ScNodeModel.IecDeclVarType.Var:
                            method = true;
                            break;
                    }

                    if (method)
                    {
                        break;
                    }
                }

                if (inputs)
                {
                    ids.Add($"{parent.SymbolPath};{IdPartMethodVarInput}");
                }

                if (outputs)
                {
                    ids.Add($"{parent.SymbolPath};{IdPartMethodVarOutput}");
                }

                // When a Var child exists, every non-inherited Var child is listed by its symbol
                // path in child order. Children of other declaration kinds are not listed under
                // the method node.
                if (method)
                {
                    foreach (ScNodeModel scNodeModelChild in parent.ChildNodes)
                    {
                        if (scNodeModelChild.InheritedFrom == IgnoreWhenMethodHeritedFrom)
                        {
                            continue;
                        }

                        if (scNodeModelChild.VarType == ScNodeModel.IecDeclVarType.Var)
                        {
                            ids.Add(scNodeModelChild.SymbolPath);
                        }
                    }
                }

                // Method nodes always use the method icon, whatever their children.
                iconName = Helper.IconNameMethod;
            }
            else if (IsEventSymbolNode(CurrentSymbolConfigModelProject, parent))
            {
                // The event layout lists only VarOutput children that are not inherited from the
                // event base type. This is the same member set used for event candidate search and
                // event validation.
                ids.AddRange(
                    GetEventSymbolNodeChildren(parent)
                        .Select(childNode => childNode.SymbolPath));
                iconName = Helper.IconNameBaseObjectEventType;
            }
            else
            {
                // Normal node (e.g. variable, struct, fb)
                foreach (ScNodeModel scModelChild in parent.ChildNodes)
                {
                    // The normal layout lists every child except those inherited from the method
                    // base type, whatever their declaration kind, in child order.
                    if (scModelChild.InheritedFrom == IgnoreWhenMethodHeritedFrom)
                    {
                        continue;
                    }

                    ids.Add(scModelChild.SymbolPath);
                }

                // A node without a type is treated as a grouping node and gets the folder icon. A
                // typed node gets the data-variable icon.
                iconName = parent.Type == null ? Helper.IconNameFolderObject : Helper.IconNameDataVariable;
            }

            // Type carries the symbol's IEC type string into the tree entry, and NodeClass is left
            // empty for every symbol-configuration entry this class creates.
            var result = new DataSourceNodeInfo
                             {
                                 Id = parent.SymbolPath,
                                 Name = parent.Name,
                                 NodeClass = string.Empty,
                                 IconName = iconName,
                                 ChildrenIds = ids.ToArray(),
                                 Type = parent.Type
                             };
            return result;
        }

        /// <summary>
        /// Determines whether symbol path is a method node.
        /// </summary>
        /// <param name="symbolConfigModelProject">The symbol configuration model project.</param>
        /// <param name="scNodeModel">The sc symbol configuration node model.</param>
        /// <returns></returns>
        internal static bool IsMethodSymbolNode(
            ISymbolConfigDataSourceProject symbolConfigModelProject,
            ScNodeModel scNodeModel)
        {
            // A node with no base type is never a method. A direct base equal to the method base
            // type answers at once; otherwise the chain of user-defined base types is followed by
            // name.
            if (scNodeModel.BaseType == null)
            {
                return false;
            }

            if (scNodeModel.BaseType == MethodBaseType)
            {
                return true;
            }

            return IsMethodSymbolNodeRecursive(symbolConfigModelProject, scNodeModel.BaseType);
        }

        /// <summary>
        /// Determines whether symbol path is a method node.
        /// </summary>
        /// <param name="symbolConfigModelProject">The symbol configuration model project.</param>
        /// <param name="typeName">The type name.</param>
        /// <returns></returns>
        private static bool IsMethodSymbolNodeRecursive(
            ISymbolConfigDataSourceProject symbolConfigModelProject,
            string typeName)
        {
            // Follows base types by name through the project's types. For example, a node whose
            // base type is "FB_Start" returns true on the second call if FB_Start's user-defined
            // XML names "T_L_IOSP_MethodCall" as basetype. A same-named type that is not
            // user-defined, or has no basetype, does not end the search, so later types with that
            // name are still tried.
            if (typeName == null)
            {
                return false;
            }

            if (typeName == MethodBaseType)
            {
                return true;
            }

            // Find all UserDef-Types where the type name matches
            foreach (ScTypeModel userTypeModel in symbolConfigModelProject.AllTypes)
            {
                if (userTypeModel.Name != typeName)
                {
                    continue;
                }

                if (userTypeModel is ScUserDefTypeModel scUserDefTypeModel &&
                    scUserDefTypeModel.Xml.basetype != null)
                {
                    return IsMethodSymbolNodeRecursive(symbolConfigModelProject, scUserDefTypeModel.Xml.basetype);
                }
            }

            // No same-named user-defined type with a base type was found, so the chain ends
            // without reaching the method base.
            return false;
        }

        /// <summary>
        /// Returns true only for a user-defined type whose XML typeclass is exactly "Enum", with a
        /// case-sensitive compare. A null type model, or any simple, array or other user-defined
        /// type, gives false.
        /// </summary>
        internal static bool IsEnumerationSymbolNode(
            ISymbolConfigDataSourceProject symbolConfigModelProject,
            ScTypeModel scTypeModel, out ScUserDefTypeModel enumType)
        {
            enumType = null;
            if (scTypeModel == null || !(scTypeModel is ScUserDefTypeModel scUserDefTypeModel) || scUserDefTypeModel.Xml.typeclass != "Enum")
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Determines whether symbol path is a event node.
        /// </summary>
        /// <param name="symbolConfigModelProject">The symbol configuration model project.</param>
        /// <param name="scNodeModel">The sc node model.</param>
        /// <returns></returns>
        internal static bool IsEventSymbolNode(
            ISymbolConfigDataSourceProject symbolConfigModelProject,
            ScNodeModel scNodeModel)
        {
            // Same shape as the method test, but the chain must reach the event base type.
            if (scNodeModel.BaseType == null)
            {
                return false;
            }

            if (scNodeModel.BaseType == EventBaseType)
            {
                return true;
            }

            return IsEventSymbolNodeRecursive(symbolConfigModelProject, scNodeModel.BaseType);
        }

        /// <summary>
        /// Determines whether symbol path is an event node.
        /// </summary>
        /// <param name="symbolConfigModelProject">The symbol configuration model project.</param>
        /// <param name="typeName">The type name.</param>
        /// <returns></returns>
        private static bool IsEventSymbolNodeRecursive(
            ISymbolConfigDataSourceProject symbolConfigModelProject,
            string typeName)
        {
            // Same name-chain walk as for methods. For example, "FB_Alarm" whose user-defined XML
            // has basetype "T_L_IOSP_BaseEventType" returns true on the second call. The first
            // same-named user-defined type that has a basetype decides the branch taken.
            if (typeName == null)
            {
                return false;
            }

            if (typeName == EventBaseType)
            {
                return true;
            }

            // Find all UserDef-Types where the type name matches
            foreach (ScTypeModel userTypeModel in symbolConfigModelProject.AllTypes)
            {
                if (userTypeModel.Name != typeName)
                {
                    continue;
                }

                if (userTypeModel is ScUserDefTypeModel scUserDefTypeModel &&
                    scUserDefTypeModel.Xml.basetype != null)
                {
                    return IsEventSymbolNodeRecursive(symbolConfigModelProject, scUserDefTypeModel.Xml.basetype);
                }
            }

            return false;
        }

        /// <summary>
        /// Gets the event symbol node children.
        /// </summary>
        /// <param name="scNodeModel">The sc node model.</param>
        /// <returns></returns>
        internal static List<ScNodeModel> GetEventSymbolNodeChildren(ScNodeModel scNodeModel)
        {
            // An event's members are its VarOutput children, excluding those inherited from the
            // event base type. Inputs and plain variables are never treated as event fields, and
            // the result keeps ChildNodes order.
            var result = new List<ScNodeModel>();
            foreach (ScNodeModel scNodeModelChild in scNodeModel.ChildNodes)
            {
                if (scNodeModelChild.InheritedFrom == "T_L_IOSP_BaseEventType")
                {
                    continue;
                }

                if (scNodeModelChild.VarType == ScNodeModel.IecDeclVarType.VarOutput)
                {
                    result.Add(scNodeModelChild);
                }
            }

            return result;
        }

        /// <summary>
        /// Determines whether a symbol node is a structur or function block or enumeration.
        /// </summary>
        /// <param name="typeName">The type name.</param>
        /// <returns>
        /// A value indicating whether the given symbol node is a structure or function block.
        /// </returns>
        private bool IsStructOrFbSymbolNode(string typeName)
        {
            // Only the first type with the given name decides. It is true for a user-defined type
            // of any class and false for a simple or array type, for an unknown name, or for a
            // null name.
            if (typeName == null)
            {
                return false;
            }

            // Find all UserDef-Types where the type name matches
            foreach (ScTypeModel userTypeModel in CurrentSymbolConfigModelProject.AllTypes)
            {
                if (userTypeModel.Name != typeName)
                {
                    continue;
                }

                return userTypeModel is ScUserDefTypeModel;
            }

            return false;
        }

        /// <summary>
        /// Gets the eligible node models for mapping.
        /// </summary>
        /// <param name="nodeId">The node identifier.</param>
        /// <returns>
        /// EligibleMappingNode[]
        /// </returns>
        public override EligibleMappingNode[] GetEligibleInformationModelNodesForMapping(string nodeId)
        {
            // Entry point of the candidate search. An unknown symbol path gives null, while a
            // known symbol with no candidates gives an empty array.
            ScNodeModel scNodeModel = CurrentSymbolConfigModelProject.FindItem(nodeId);
            if (scNodeModel == null)
            {
                return null;
            }

            // The type model is looked up by symbol path. For array symbols it is replaced below
            // by the element type, so the enumeration and structure checks see the element type
            // and not the array.
            ScTypeModel scTypeModel = CurrentSymbolConfigModelProject.GetTypeModel(scNodeModel.SymbolPath);
            // valueRank stays -1 for non-array symbols, which matches the UA scalar rank. For
            // "T_ARRAY__0__9__OF_X" it becomes 1 and, in the structure branch, must equal a
            // candidate variable's ValueRank.
            if (GetArrayValueRank(scNodeModel, out int valueRank))
            {
                if (scTypeModel is ScArrayTypeModel arrayTypeModel)
                {
                    var baseTypeModel = CurrentSymbolConfigModelProject.AllTypes.FirstOrDefault(
                        it => it.Name == arrayTypeModel.BaseType);
                    if (baseTypeModel != null)
                    {
                        scTypeModel = baseTypeModel;
                    }
                }
            }

            var list = new List<EligibleMappingNode>();
            // Method symbols: every root that has children is searched for UA method nodes whose
            // argument lists match the symbol's Var children.
            if (IsMethodSymbolNode(CurrentSymbolConfigModelProject, scNodeModel))
            {
                foreach (UaNodeModel rootNode in CurrentInformationModelProject.RootNodes)
                {
                    if (!rootNode.HasChild)
                    {
                        continue;
                    }

                    var nodePath = rootNode.NodeId.ToString();
                    // A method symbol that already appears in any method mapping gets no
                    // candidates at all. The query is repeated for every root, but its answer does
                    // not depend on the root.
                    IEnumerable<MappingItem> mappingsForItem = CurrentMappingModelProject.MappingItems.Where(
                            mi => mi.MappingType == MappingType.Method && mi.SymbolPath == scNodeModel.SymbolPath)
                        .ToList();
                    if (mappingsForItem == null || mappingsForItem.Count() != 0)
                    {
                        continue;
                    }

                    // Node paths start at the root's node ID and grow by one "/child" segment per
                    // level, so each candidate carries its path from the root.
                    foreach (UaNodeModel rootChildNode in rootNode.ChildNodes)
                    {
                        GetEligibleInformationMethodModelNodesForMappingRecursive(
                            list,
                            rootChildNode,
                            nodePath,
                            scNodeModel);
                    }
                }
            }
            else if (IsEventSymbolNode(CurrentSymbolConfigModelProject, scNodeModel))
            {
                foreach (UaNodeModel rootNode in CurrentInformationModelProject.RootNodes)
                {
                    if (!rootNode.HasChild)
                    {
                        continue;
                    }

                    var nodePath = rootNode.NodeId.ToString();
                    // The event's member variables are computed per root and shared by the whole
                    // walk below that root.
                    List<ScNodeModel> scNodeModelChildren = GetEventSymbolNodeChildren(scNodeModel);

                    // As with methods, a symbol that already appears in an event mapping yields no
                    // event candidates.
                    IEnumerable<MappingItem> mappingsForItem = CurrentMappingModelProject.MappingItems.Where(
                            mi => mi.MappingType == MappingType.Event && mi.SymbolPath == scNodeModel.SymbolPath)
                        .ToList();
                    if (mappingsForItem == null || mappingsForItem.Count() != 0)
                    {
                        continue;
                    }

                    foreach (UaNodeModel rootChildNode in rootNode.ChildNodes)
                    {
                        GetEligibleInformationEventModelNodesForMappingRecursive(
                            list,
                            rootChildNode,
                            nodePath,
                            scNodeModelChildren);
                    }
                }
            }
            else
            {
                // The enumeration branch excludes the type named T_L_IOSP_StatusCodes, compared
                // case-insensitively. That type therefore takes the base-type branch, where the
                // table maps its upper-cased name directly to a node ID.
                if (IsEnumerationSymbolNode(CurrentSymbolConfigModelProject, scTypeModel, out ScUserDefTypeModel enumType) &&
                    string.Compare(scTypeModel.Name, "T_L_IOSP_StatusCodes", StringComparison.OrdinalIgnoreCase) != 0)
                {
                    string baseEnumerationType = CurrentSymbolConfigModelProject.GetBaseTypeOfEnumeration(scTypeModel.Name);
                    // Enumerations whose base type cannot be found, or is one of the 64-bit types
                    // LWORD, LINT or ULINT, never get candidates, and the empty list is returned.
                    if (baseEnumerationType == null || baseEnumerationType == "T_LWORD" || baseEnumerationType == "T_LINT" || baseEnumerationType == "T_ULINT")
                    {
                        return list.ToArray();
                    }

                    foreach (UaNodeModel rootNode in CurrentInformationModelProject.RootNodes)
                    {
                        if (!rootNode.HasChild)
                        {
                            continue;
                        }

                        string nodePath = rootNode.NodeId.ToString();
                        // The enum values map each member name to its value string. IsMatchingEnum
                        // compares them with the fields of each UA enumeration data type met in
                        // the walk.
                        var scEnumValues = CollectAllEnumValues(CurrentSymbolConfigModelProject, scTypeModel, out string _);
                        foreach (UaNodeModel rootChildNode in rootNode.ChildNodes)
                        {
                            this.GetEligibleInformationEnumerationModelNodesForMappingRecursive(
                                    list,
                                    scEnumValues,
                                    rootChildNode,
                                    nodePath);
                        }
                    }
                }
                else
                {
                    // No table entry means the symbol is not a base IEC type, a sized string, or
                    // an array of these, so it is handled as a structure or function block.
                    // Candidates are then variables whose UA data type has the same flattened
                    // member list.
                    MatchingTypeNodeId matchingTypeNodeId = GetMatchingTypeNodeIdFromIecBaseDataType(scNodeModel);
                    if (matchingTypeNodeId == null)
                    {
                        // Collect all information model nodes with same structure or fb as scNode
                        ScMappingMemberVariable[] scMemberVariables = this.CollectAllMemberVariablesOfIecStruct(CurrentSymbolConfigModelProject, scTypeModel);
                        // A structure with no mappable members can match nothing, so no tree walk
                        // is done.
                        if ((scMemberVariables == null) || scMemberVariables.Length == 0)
                        {
                            return list.ToArray();
                        }

                        // The first pass collects every UA data type derived from Structure that
                        // has a matching member list, keyed by node ID string. The second pass
                        // walks the tree for variables typed with one of those data types.
                        var matchingInfNodes = new Dictionary<string, UaDataTypeModel>();
                        foreach (UaDataTypeModel dataTypeModel in CurrentInformationModelProject.DataTypes)
                        {
                            if (IsBaseDataTypeAStructure(CurrentInformationModelProject, dataTypeModel))
                            {
                                var variables = new List<UaMappingMemberVariable>();
                                CollectAllMemberVariablesOfUaDataType(
                                    CurrentInformationModelProject,
                                    variables,
                                    0,
                                    dataTypeModel);

                                // A structure data type with no fields, even after its parents are
                                // followed, cannot match and is skipped.
                                if (variables.Count == 0)
                                {
                                    continue;
                                }

                                if (IsMatchingStructure(scMemberVariables, variables))
                                {
                                    matchingInfNodes.Add(dataTypeModel.NodeId.ToString(), dataTypeModel);
                                }
                            }
                        }

                        // When no UA structure matches, walking the tree could find nothing, so
                        // the empty result is returned early.
                        if (matchingInfNodes.Count == 0)
                        {
                            return list.ToArray();
                        }

                        foreach (UaNodeModel rootNode in CurrentInformationModelProject.RootNodes)
                        {
                            if (!rootNode.HasChild)
                            {
                                continue;
                            }

                            string nodePath = rootNode.NodeId.ToString();
                            foreach (UaNodeModel rootChildNode in rootNode.ChildNodes)
                            {
                                this.GetEligibleStructureDataInformationModelNodesForMappingRecursive(
                                    list,
                                    rootChildNode,
                                    nodePath,
                                    matchingInfNodes,
                                    valueRank);
                            }
                        }
                    }
                    else
                    {
                        // Base-type branch: candidates are variables whose data type equals the
                        // table entry, subject to the rank rules in the recursive helper.
                        foreach (UaNodeModel rootNode in CurrentInformationModelProject.RootNodes)
                        {
                            if (!rootNode.HasChild)
                            {
                                continue;
                            }

                            string nodePath = rootNode.NodeId.ToString();
                            foreach (UaNodeModel rootChildNode in rootNode.ChildNodes)
                            {
                                this.GetEligibleBaseDataInformationModelNodesForMappingRecursive(
                                    list,
                                    rootChildNode,
                                    nodePath,
                                    matchingTypeNodeId);
                            }
                        }
                    }
                }
            }

            // Candidates from all roots are appended in walk order, and an empty array means that
            // none were found.
            return list.ToArray();
        }

        /// <summary>
        /// Gets the array value rank.
        /// </summary>
        /// <param name="scNodeModel">The sc node model.</param>
        /// <param name="valueRank">The value rank.</param>
        /// <returns></returns>
        private static bool GetArrayValueRank(ScNodeModel scNodeModel, out int valueRank)
        {
            // Counts array dimensions from type names of the form "T_ARRAY__l1__u1__l2__u2__OF_X".
            // Non-array or untyped symbols return false with valueRank -1.
            valueRank = -1;
            if ((scNodeModel.Type == null) || !scNodeModel.Type.StartsWith("T_ARRAY__"))
            {
                return false;
            }

            valueRank = 0;
            // Splitting "T_ARRAY__1__2__3__4__OF_INT" on "__" gives six parts. The loop visits j=1
            // and j=3, each parsing one bound pair, so valueRank ends at 2 and the trailing
            // element part is never parsed.
            string[] parts = scNodeModel.Type.Split(new[] { "__" }, StringSplitOptions.None);
            for (int j = 1; j < (parts.Length - 1); j += 2)
            {
                // A bound that does not parse as an int makes the method return false.
                if (!int.TryParse(parts[j], out int _) || !int.TryParse(parts[j + 1], out int _))
                {
                    return false;
                }

                valueRank++;
            }

            return true;
        }

        /// <inheritdoc />
        public override bool CheckIfSingleMappingItemIsValid(MappingItem mappingItem, out string errorMessage)
        {
            // This overload validates against the current information model and the single current
            // symbol-configuration project. The internal overload accepts several projects.
            return this.CheckIfSingleMappingItemIsValid(mappingItem, CurrentInformationModelProject, new List<SymbolConfigurationProject>() { CurrentSymbolConfigModelProject as SymbolConfigurationProject }, out errorMessage);
        }

        /// <summary>
        /// Checks if item exists
        /// </summary>
        /// <param name="mappingItem">The mapping item.</param>
        /// <param name="informationModelProject">The information model project.</param>
        /// <param name="symbolConfigurationProjects">The symbol configuration projects.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <returns></returns>
        internal bool CheckIfSingleMappingItemIsValid(
            MappingItem mappingItem, 
            InformationModelProject informationModelProject,
            List<SymbolConfigurationProject> symbolConfigurationProjects,
            out string errorMessage)
        {
            // Projects are searched in list order. For each project containing the symbol path, a
            // checker is chosen by mapping type. Ok or Failed decides at once, while None leaves
            // the question open and the next project is tried. A symbol found only with None
            // results counts as valid, with a null message.
            errorMessage = null;
            bool foundMatchingSymbolVariable = false;
            foreach (SymbolConfigurationProject symbolConfigurationProject in symbolConfigurationProjects)
            {
                ScNodeModel scNodeModel = symbolConfigurationProject.FindItem(mappingItem.SymbolPath);
                if (scNodeModel != null)
                {
                    foundMatchingSymbolVariable = true;
                    Result result;
                    if (mappingItem.MappingType == MappingType.Method)
                    {
                        result = CheckIfSingleMappingItemIsValidMethod(
                            mappingItem,
                            informationModelProject,
                            symbolConfigurationProject,
                            scNodeModel,
                            out errorMessage);
                    }
                    else if (mappingItem.MappingType == MappingType.Event)
                    {
                        result = CheckIfSingleMappingItemIsValidEvent(
                            mappingItem,
                            informationModelProject, 
                            symbolConfigurationProject,
                            scNodeModel,
                            out errorMessage);
                    }
                    else if (mappingItem.MappingType == MappingType.Enumeration)
                    {
                        result = CheckIfSingleMappingItemIsValidEnumeration(
                            mappingItem,
                            informationModelProject,
                            symbolConfigurationProject,
                            scNodeModel,
                            out errorMessage);
                    }
                    else
                    {
                        // Variable mappings are split by the IEC type. A table entry leads to a
                        // direct data-type comparison, and no entry leads to a member-list
                        // comparison as a structure.
                        MatchingTypeNodeId matchingTypeNodeId = GetMatchingTypeNodeIdFromIecBaseDataType(scNodeModel);
                        result = matchingTypeNodeId == null
                                    ? CheckIfSingleMappingItemIsValidStructure(
                                        mappingItem,
                                        informationModelProject,
                                        scNodeModel,
                                        out errorMessage)
                                    : CheckIfSingleMappingItemIsValidBaseDataType(
                                        mappingItem,
                                        matchingTypeNodeId,
                                        out errorMessage);
                    }

                    // Failed and Ok end the search over projects. None falls through to the next
                    // project containing the same symbol path.
                    if (result == Result.Failed)
                    {
                        return false;
                    }

                    if (result == Result.Ok)
                    {
                        return true;
                    }
                }
            }

            // This point is reached when no project answered Ok or Failed. It is an error only if
            // no project contained the symbol at all.
            if (!foundMatchingSymbolVariable)
            {
                // The symbol path, or an empty string when it is null, fills the message
                // placeholder.
                errorMessage = string.Format(Resource.ErrorMappingSymbolVarIsMissing, mappingItem.SymbolPath ?? "");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks if single mapping item is valid method.
        /// </summary>
        /// <param name="mappingItem">The mapping item.</param>
        /// <param name="informationModelProject">The information model project.</param>
        /// <param name="symbolConfigurationProject">The symbol configuration project.</param>
        /// <param name="scNodeModel">The sc node model.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <returns>
        /// A value indicating whether the given item is valid.
        /// </returns>
        private Result CheckIfSingleMappingItemIsValidMethod(
            MappingItem mappingItem,
            InformationModelProject informationModelProject,
            SymbolConfigurationProject symbolConfigurationProject,
            ScNodeModel scNodeModel,
            out string errorMessage)
        {
            // Checks a method mapping. A non-method symbol or a doubly mapped symbol fails first.
            // The arguments are then checked against the live UA method when an information model
            // is given, or against the arguments stored on the item otherwise.
            errorMessage = null;

            // A symbol that is not a method fails, and the target name goes into the message.
            if (!IsMethodSymbolNode(symbolConfigurationProject, scNodeModel))
            {
                errorMessage = string.Format(Resource.ErrorMappingMethodWrongSymbolConfig, mappingItem.TargetName);
                return Result.Failed;
            }

            // Existing method mappings for this symbol are counted in the current mapping project.
            // More than one fails, and the message names the UA node of the first one.
            List<MappingItem> mappingsForItem = CurrentMappingModelProject.MappingItems
                .Where(
                    mi => mi.MappingType == MappingType.Method && mi.SymbolPath == scNodeModel.SymbolPath)
                .ToList();
            if ((mappingsForItem != null) && mappingsForItem.Count() > 1)
            {
                errorMessage = string.Format(
                    Resource.ErrorMethodIsAlreadyMapped,
                    mappingItem.TargetName,
                    mappingsForItem[0].UaNodeId);
                return Result.Failed;
            }

            // The symbol side of the comparison is the method's non-inherited Var children, in
            // child order.
            List<ScNodeModel> usedScMethodVars = CollectAllMethodArguments(scNodeModel);
            // With an information model, the live UA method node decides: Ok when its argument
            // lists match the symbol variables, Failed otherwise. Failed also covers an ID that
            // does not resolve to a method node.
            if (informationModelProject != null)
            {
                var uaMethodNode = informationModelProject.GetUaNodeModel(mappingItem.UaNodeId) as UaMethodModel;
                if (uaMethodNode != null && CheckMethodArgumentsToScNodeVariable(informationModelProject, uaMethodNode, usedScMethodVars))
                {
                    return Result.Ok;
                }

                errorMessage = Resource.ErrorMappingMethodWrongArguments;
                return Result.Failed;
            }

            // Without an information model, the arguments stored on the item are checked instead,
            // inputs first and then outputs. Each needs a symbol variable with the same name
            // ignoring case, whose table node ID equals the stored data type ID.
            var method = new List<MethodArgument>();
            if (mappingItem.MethodInputArguments != null)
            {
                method.AddRange(mappingItem.MethodInputArguments);
            }
            if (mappingItem.MethodOutputArguments != null)
            {
                method.AddRange(mappingItem.MethodOutputArguments);
            }

            foreach (MethodArgument methodArgument in method)
            {
                string argumentLower = methodArgument.UaModelArgumentName.ToLower();
                bool foundParamOrVar = false;
                foreach (ScNodeModel methodVar in usedScMethodVars)
                {
                    if (argumentLower != methodVar.Name.ToLower())
                    {
                        continue;
                    }

                    MatchingTypeNodeId matchingTypeNodeid =
                        GetMatchingTypeNodeIdFromIecBaseDataType(methodVar);
                    // A symbol variable whose type has no table entry, such as a structure or an
                    // enumeration, cannot satisfy a stored argument in this check.
                    if (matchingTypeNodeid == null)
                    {
                        continue;
                    }

                    if (matchingTypeNodeid.NodeId == methodArgument.UaModelDataTypeNodeId)
                    {
                        foundParamOrVar = true;
                        break;
                    }
                }

                if (!foundParamOrVar)
                {
                    errorMessage = Resource.ErrorMappingMethodWrongArguments;
                    return Result.Failed;
                }
            }

            // All stored arguments matched, but None is returned rather than Ok, so other projects
            // containing the symbol may still be consulted.
            return Result.None;
        }

        /// <summary>
        /// Checks if single mapping item is valid event.
        /// </summary>
        /// <param name="mappingItem">The mapping item.</param>
        /// <param name="informationModelProject">The information model project.</param>
        /// <param name="symbolConfigurationProject">The symbol configuration project.</param>
        /// <param name="scNodeModel">The sc node model.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <returns>
        /// A value indicating whether the given item is valid.
        /// </returns>
        private Result CheckIfSingleMappingItemIsValidEvent(
            MappingItem mappingItem,
            InformationModelProject informationModelProject,
            SymbolConfigurationProject symbolConfigurationProject,
            ScNodeModel scNodeModel,
            out string errorMessage)
        {
            // Checks an event mapping in the same steps as a method mapping: the symbol kind
            // first, then duplicates, then event fields against the UA model or against the stored
            // event variables.
            errorMessage = null;

            if (!IsEventSymbolNode(symbolConfigurationProject, scNodeModel))
            {
                errorMessage = string.Format(Resource.ErrorMappingEventWrongSymbolConfig, mappingItem.TargetName);
                return Result.Failed;
            }

            // Same duplicate rule as for methods: more than one event mapping for this symbol path
            // fails.
            List<MappingItem> mappingsForItem = CurrentMappingModelProject.MappingItems
                .Where(
                    mi => mi.MappingType == MappingType.Event && mi.SymbolPath == scNodeModel.SymbolPath)
                .ToList();
            if ((mappingsForItem != null) && mappingsForItem.Count() > 1)
            {
                errorMessage = string.Format(
                    Resource.ErrorEventIsAlreadyMapped,
                    mappingItem.TargetName,
                    mappingsForItem[0].UaNodeId);
                return Result.Failed;
            }

            // The symbol side of the comparison is the event's VarOutput children.
            List<ScNodeModel> usedScEventVars = GetEventSymbolNodeChildren(scNodeModel);
            if (informationModelProject != null)
            {
                // Only a UA node outside namespace 0 whose generated events can be read is
                // checked. Otherwise the information-model branch raises no error and the result
                // is None.
                UaNodeModel uaNode = informationModelProject.GetUaNodeModel(mappingItem.UaNodeId);
                if (uaNode != null && uaNode.NodeId.NamespaceIndex > 0 && 
                    InformationModelHelper.TryGetEventsFromUaObject(CurrentInformationModelProject, uaNode, out LGeneratesEvent[] events))
                {
                    if (events != null)
                    {
                        var foundParamOrVar = false;
                        UaNodeModel eventTypeNode = null;
                        // Each generated event is checked in turn. foundParamOrVar becomes true
                        // when the current event has a property that no symbol variable matches.
                        // The loop stops at the first event whose properties all match, so one
                        // fully matching event makes the mapping valid.
                        for (int i = 0; i < events.Length; i++)
                        {
                            foundParamOrVar = false;
                            // An unparseable event ID or an unknown event type node is skipped
                            // before the flag is set, so the flag stays false for that event.
                            NodeId eventNodeId = NodeId.Parse(events[i].NodeId, null);
                            if (eventNodeId == null)
                            {
                                continue;
                            }

                            eventTypeNode = informationModelProject.GetUaNodeModel(eventNodeId);
                            if (eventTypeNode == null)
                            {
                                continue;
                            }

                            List<UaNodeModel> eventNodeChildren =
                                InformationModelHelper.GetEventNodeChildren(
                                    informationModelProject,
                                    eventTypeNode,
                                    events[i]);
                            foreach (UaNodeModel eventTypeNodeChild in eventNodeChildren)
                            {
                                if (CheckEventPropertyToSymbolVars(
                                    ScNodeModel.IecDeclVarType.VarOutput,
                                    eventTypeNodeChild,
                                    usedScEventVars))
                                {
                                    continue;
                                }

                                foundParamOrVar = true;
                                break;
                            }

                            if (!foundParamOrVar)
                            {
                                break;
                            }
                        }

                        // The flag is still true only if the last event examined had an unmatched
                        // property. The message then names that event type's browse name.
                        if (foundParamOrVar)
                        {
                            errorMessage = string.Format(Resource.ErrorMappingEventsWrongArguments, eventTypeNode.BrowseName.Name);
                            return Result.Failed;
                        }
                    }
                }
            }
            else
            {
                // Without an information model, each stored event variable must match a VarOutput
                // symbol variable by browse name ignoring case and by exact table data type ID.
                // The first unmatched variable fails.
                foreach (var mappingEventVariable in mappingItem.MappingEventVariables)
                {
                    var foundParamOrVar = false;
                    string argumentLower = mappingEventVariable.BrowsePath.ToLower();
                    foreach (ScNodeModel eventVar in usedScEventVars)
                    {
                        if (eventVar.VarType != ScNodeModel.IecDeclVarType.VarOutput)
                        {
                            continue;
                        }

                        if (argumentLower != eventVar.Name.ToLower())
                        {
                            continue;
                        }

                        MatchingTypeNodeId matchingTypeNodeid =
                            GetMatchingTypeNodeIdFromIecBaseDataType(eventVar);
                        if (matchingTypeNodeid == null)
                        {
                            continue;
                        }

                        if (matchingTypeNodeid.NodeId == mappingEventVariable.UaDataTypeNodeId)
                        {
                            foundParamOrVar = true;
                            break;
                        }
                    }

                    if (!foundParamOrVar)
                    {
                        errorMessage = string.Format(Resource.ErrorMappingEventsWrongArguments, mappingItem.EventTypeNodeName);
                        return Result.Failed;
                    }
                }
            }

            return Result.None;
        }

        /// <summary>
        /// Checks if single mapping item is valid struct or function block ('normal' userdef data type).
        /// </summary>
        /// <param name="mappingItem">The mapping item.</param>
        /// <param name="informationModelProject">The information model project.</param>
        /// <param name="scNodeModel">The sc node model.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <returns>
        /// A value indicating whether the given item is valid.
        /// </returns>
        private Result CheckIfSingleMappingItemIsValidStructure(
            MappingItem mappingItem,
            InformationModelProject informationModelProject,
            ScNodeModel scNodeModel,
            out string errorMessage)
        {
            // Checks a structure or function-block mapping by comparing flattened member lists.
            // The list is taken from the live UA data type when an information model is given, and
            // from the list stored on the item otherwise.
            errorMessage = null;
            ScTypeModel scTypeModel = CurrentSymbolConfigModelProject.GetTypeModel(scNodeModel.SymbolPath);
            ScMappingMemberVariable[] scMemberVariables = this.CollectAllMemberVariablesOfIecStruct(CurrentSymbolConfigModelProject, scTypeModel);
            // A symbol type with no mappable members gives nothing to compare and yields None.
            if ((scMemberVariables == null) || scMemberVariables.Length == 0)
            {
                return Result.None;
            }

            // With an information model, the UA variable and its data type are resolved and
            // flattened, and then compared. A failed resolution or a member mismatch both end in
            // Failed.
            if (informationModelProject != null)
            {
                var uaVariableModel = informationModelProject.GetUaNodeModel(mappingItem.UaNodeId) as UaVariableModel;
                if (uaVariableModel != null)
                {
                    var uaDataTypeModel = informationModelProject.GetUaNodeModel(uaVariableModel.DataType) as UaDataTypeModel;
                    if (uaDataTypeModel != null)
                    {
                        var variables = new List<UaMappingMemberVariable>();
                        CollectAllMemberVariablesOfUaDataType(
                            informationModelProject,
                            variables,
                            0,
                            uaDataTypeModel);
                        if (IsMatchingStructure(scMemberVariables, variables))
                        {
                            return Result.Ok;
                        }
                    }
                }

                errorMessage = string.Format(Resource.ErrorMappingStructureVariablesMissing);
                return Result.Failed;
            }

            // Without an information model, the member list stored on the item at creation is
            // compared. An item with no stored list passes with None.
            if (mappingItem.UaNodeMemberVariables != null)
            {
                if (!IsMatchingStructure(scMemberVariables, mappingItem.UaNodeMemberVariables))
                {
                    errorMessage = Resource.ErrorMappingStructureVariablesMissing;
                    return Result.Failed;
                }
            }

            return Result.None;
        }

        /// <summary>
        /// Checks if single mapping item is valid base data type.
        /// </summary>
        /// <param name="mappingItem">The mapping item.</param>
        /// <param name="matchingTypeNodeId">The matching type node identifier.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <returns>
        /// A value indicating whether the given item is valid.
        /// </returns>
        private static Result CheckIfSingleMappingItemIsValidBaseDataType(
            MappingItem mappingItem,
            MatchingTypeNodeId matchingTypeNodeId,
            out string errorMessage)
        {
            // Checks a base-type mapping. For example, a "T_INT" symbol maps to "ns=0;i=4" and
            // passes when the stored UA data type ID is the same string. A string symbol on a
            // LocalizedText variable is accepted, and any symbol type is accepted when the UA data
            // type is Duration.
            errorMessage = null;
            if (matchingTypeNodeId.NodeId != mappingItem.UaNodeDataTypeNodeId)
            {
                if (matchingTypeNodeId.NodeId != BaseNodesetInfo.BaseDataTypes.String.ToString() ||
                    mappingItem.UaNodeDataTypeNodeId != BaseNodesetInfo.BaseDataTypes.LocalizedText.ToString())
                {
                    if (mappingItem.UaNodeDataTypeNodeId != BaseNodesetInfo.BaseDataTypes.Duration.ToString())
                    {
                        // The "T_" prefix is removed for the message, so "T_INT" is shown as
                        // "INT".
                        string targetVariableType = mappingItem.TargetVariableType;
                        if (targetVariableType.StartsWith("T_"))
                        {
                            targetVariableType = targetVariableType.Substring(2);
                        }

                        errorMessage =
                            string.Format(
                                Resource.ErrorMappingSymbolVarWrongType,
                                mappingItem.UaNodeDataType ?? "",
                                targetVariableType);
                        return Result.Failed;
                    }
                }
            }

            return Result.None;
        }

        /// <summary>
        /// Checks if single mapping item is valid enumeration.
        /// </summary>
        /// <param name="mappingItem">The mapping item.</param>
        /// <param name="informationModelProject">The information model project.</param>
        /// <param name="symbolConfigurationProject">The symbol configuration project.</param>
        /// <param name="scNodeModel">The sc node model.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <returns>
        /// A value indicating whether the given item is valid.
        /// </returns>
        private static Result CheckIfSingleMappingItemIsValidEnumeration(
            MappingItem mappingItem,
            InformationModelProject informationModelProject,
            SymbolConfigurationProject symbolConfigurationProject,
            ScNodeModel scNodeModel,
            out string errorMessage)
        {
            // Checks an enumeration mapping. The symbol must be an enumeration with a base type
            // that is known and not 64 bits wide. With an information model, its values must match
            // the UA data type's fields by name and integer value.
            errorMessage = null;

            // Array symbols are judged by their element type, which is found by name among all
            // types.
            ScTypeModel scTypeModel = symbolConfigurationProject.GetTypeModel(scNodeModel.SymbolPath);
            if (scTypeModel is ScArrayTypeModel arrayTypeModel)
            {
                var baseTypeModel = symbolConfigurationProject.AllTypes.FirstOrDefault(
                    it => it.Name == arrayTypeModel.BaseType);
                if (baseTypeModel != null)
                {
                    scTypeModel = baseTypeModel;
                }
            }

            // A symbol that is not an enumeration fails, and the UA node name and the symbol name
            // go into the message.
            if (!IsEnumerationSymbolNode(symbolConfigurationProject, scTypeModel, out ScUserDefTypeModel enumType))
            {
                errorMessage = string.Format(Resource.ErrorMappingSymbolNoEnumerationType, mappingItem.UaNode ?? "", scNodeModel.Name);
                return Result.Failed;
            }

            // An unknown base type, or the 64-bit base types LWORD, LINT and ULINT, fail with the
            // 64-bit message.
            string baseEnumerationType = symbolConfigurationProject.GetBaseTypeOfEnumeration(scTypeModel.Name);
            if (baseEnumerationType == null || baseEnumerationType == "T_LWORD" || baseEnumerationType == "T_LINT" || baseEnumerationType == "T_ULINT")
            {

                errorMessage = string.Format(Resource.ErrorMappingSymbolEnum64BitDatatype, mappingItem.UaNode ?? "", scNodeModel.Name);
                return Result.Failed;
            }

            // When the UA variable or its data type cannot be resolved, the value comparison is
            // skipped and the item passes with None.
            if (informationModelProject != null)
            {
                var uaVariableModel = informationModelProject.GetUaNodeModel(mappingItem.UaNodeId) as UaVariableModel;
                if (uaVariableModel != null)
                {
                    var uaDataTypeModel = informationModelProject.GetUaNodeModel(uaVariableModel.DataType) as UaDataTypeModel;
                    if (uaDataTypeModel != null)
                    {
                        var uaMemberVariables = new List<UaMappingMemberVariable>();
                        CollectAllMemberVariablesOfUaDataType(informationModelProject, uaMemberVariables, 0, uaDataTypeModel);
                        var scMemberVariables = CollectAllEnumValues(symbolConfigurationProject, scTypeModel, out string _);

                        if (!IsMatchingEnum(scMemberVariables, uaMemberVariables))
                        {
                            errorMessage = string.Format(Resource.ErrorMappingEnumMembersAreNotMismatching, mappingItem.UaNode ?? "", scNodeModel.Name);
                            return Result.Failed;
                        }
                    }
                }
            }

            return Result.None;
        }

        /// <summary>
        ///     The result
        /// </summary>
        private enum Result
        {
            /// <summary>
            /// The none
            /// </summary>
            None,
            /// <summary>
            /// The ok
            /// </summary>
            Ok,
            /// <summary>
            /// The failed
            /// </summary>
            Failed
        }

        /// <summary>
        /// An unvalid mapping item that requires an regression mapping.
        /// </summary>
        public class UnvalidMappingItem
        {
            /// <summary>
            /// Gets the mapping item.
            /// </summary>
            /// <value>
            /// The mapping item.
            /// </value>
            public MappingItem MappingItem { get; }

            /// <summary>
            /// Gets the error message.
            /// </summary>
            /// <value>
            /// The error message.
            /// </value>
            public string ErrorMessage { get; }

            /// <summary>
            /// Initializes a new instance of the <see cref="UnvalidMappingItem"/> class.
            /// </summary>
            /// <param name="mappingItem">The mapping item.</param>
            /// <param name="errorMessage">The error message.</param>
            public UnvalidMappingItem(MappingItem mappingItem, string errorMessage)
            {
                // Immutable pair of a mapping item and the message that describes why it is
                // invalid. Both values are set only here.
                this.MappingItem = mappingItem;
                this.ErrorMessage = errorMessage;
            }
        }

        /// <summary>
        /// Handles inserting new mapping items in the DataSource.
        /// </summary>
        /// <param name="uaNodeId">The information model node identifier of the new mapping item.</param>
        /// <param name="symbolPath">The symbol path of the new mapping item.</param>
        public override void HandleNewMappingItemInsertion(string uaNodeId, string symbolPath)
        {
            // When a new mapping links a UA variable that has no access level to a symbol that has
            // access rights, those rights are copied onto the variable's instance. Unknown nodes
            // or symbols do nothing.
            UaNodeModel uaNode = CurrentInformationModelProject.GetUaNodeModel(uaNodeId);
            if (uaNode == null)
            {
                return;
            }

            ScNodeModel scNode = CurrentSymbolConfigModelProject.FindItem(symbolPath);
            if (scNode == null)
            {
                return;
            }

            if (uaNode is UaVariableModel uaVariableNode)
            {
                // Only an access level of exactly zero is filled in, and an existing level is left
                // untouched.
                if (uaVariableNode.AccessLevel == 0 && scNode.Access != ScNodeModel.VarAccess.None)
                {
                    var accessValues = new List<string>();
                    // ReadWrite adds both names, while Read and Write add one each. Any other
                    // access value adds nothing, leaving the list empty.
                    switch (scNode.Access)
                    {
                        case ScNodeModel.VarAccess.ReadWrite:
                            accessValues.Add("CurrentRead");
                            accessValues.Add("CurrentWrite");
                            break;
                        case ScNodeModel.VarAccess.Read:
                            accessValues.Add("CurrentRead");
                            break;
                        case ScNodeModel.VarAccess.Write:
                            accessValues.Add("CurrentWrite");
                            break;
                    }

                    // The helper turns field names of AccessLevelType into a numeric value, which
                    // is converted to a byte. A result of zero writes nothing.
                    var accessLevelByte = Convert.ToByte(
                        InformationModelHelper.GetFieldValue(
                            CurrentInformationModelProject,
                            accessValues,
                            StandardNodeIds.AccessLevelType));
                    if (accessLevelByte != 0)
                    {
                        // The instance is rebuilt from the variable and its parent, given the new
                        // access level, and written back with EditInstance. The variable's parent
                        // must resolve for this step.
                        UaNodeModel parentNode = CurrentInformationModelProject.GetUaNodeModel(uaVariableNode.ParentId);
                        NodeInstance uaNodeInstance = CurrentInformationModelProject.GetNodeInstanceFromNode(
                            uaVariableNode,
                            parentNode,
                            parentNode.NodeId);
                        uaNodeInstance.AccessLevel = accessLevelByte;
                        CurrentInformationModelProject.EditInstance(uaVariableNode.NodeId, uaNodeInstance);
                    }
                }
            }
        }

        /// <summary>
        /// Update the mapping item with the newest changes.
        /// </summary>
        /// <param name="mappingItem">The original mapping item with outdated data.</param>
        /// <param name="affectedNodeAddresses">The new list of affected node addresses that will be updated.</param>
        public override void UpdateMappingItem(MappingItem mappingItem, List<string> affectedNodeAddresses)
        {
            // Refreshes a saved mapping after the symbol's type has changed. An unknown symbol
            // path leaves the item unchanged.
            ScNodeModel scNodeModel = CurrentSymbolConfigModelProject.FindItem(mappingItem.SymbolPath);
            if (scNodeModel == null)
            {
                return;
            }

            // Only Variable and Method mappings are compared, and Event and Enumeration items are
            // left as they are. When the symbol's Type differs, the item takes the new type and
            // the UA node's ID paths are appended to the caller's list. An unchanged type appends
            // nothing.
            switch (mappingItem.MappingType)
            {
                case MappingType.Variable:
                    if (mappingItem.TargetVariableType != scNodeModel.Type)
                    {
                        mappingItem.TargetVariableType = scNodeModel.Type;
                        affectedNodeAddresses.AddRange(
                            InformationModelHelper.GetNodeIdPaths(CurrentInformationModelProject, mappingItem.UaNodeId));
                    }
                    break;
                case MappingType.Method:
                    if (mappingItem.TargetVariableType != scNodeModel.Type)
                    {
                        mappingItem.TargetVariableType = scNodeModel.Type;
                        affectedNodeAddresses.AddRange(
                            InformationModelHelper.GetNodeIdPaths(CurrentInformationModelProject, mappingItem.UaNodeId));
                    }
                    break;
            }
        }

        /// <summary>
        /// Fills a mapping item with root node values for creating a new instance of a mapping item.
        /// </summary>
        /// <param name="mappingItem">A new creates <see cref="MappingItem" />.</param>
        /// <param name="uaNodeId">The information model node identifier.</param>
        /// <param name="symbolPath">The symbol path.</param>
        public override void CreateMappingItem(ref MappingItem mappingItem, string uaNodeId, string symbolPath)
        {
            // mappingItem is passed by ref and replaced; null tells the caller that no mapping can
            // be created. A missing project, symbol or UA node gives null.
            if (CurrentMappingModelProject == null || CurrentSymbolConfigModelProject == null || CurrentInformationModelProject == null)
            {
                mappingItem = null;
                return;
            }

            ScNodeModel scNodeModel = CurrentSymbolConfigModelProject.FindItem(symbolPath);
            if (scNodeModel == null)
            {
                mappingItem = null;
                return;
            }

            UaNodeModel uaNodeModel = CurrentInformationModelProject.GetUaNodeModel(uaNodeId);
            if (uaNodeModel == null)
            {
                mappingItem = null;
                return;
            }

            // A UA variable gives a Variable mapping. It may then be turned into an Enumeration
            // mapping or given a member list for structure checks.
            if (uaNodeModel is UaVariableModel)
            {
                mappingItem = new MappingItem
                {
                    MappingType = MappingType.Variable,
                    UaNode = uaNodeModel.BrowseName.Name,
                    UaNodeId = uaNodeId,
                    TargetVariableType = scNodeModel.Type,
                    TargetPath = scNodeModel.NamePath,
                    TargetName = scNodeModel.Name,
                    UaNodeDataType = ((UaVariableModel)uaNodeModel).DataTypeNode.BrowseName.Name,
                    UaNodeDataTypeNodeId = ((UaVariableModel)uaNodeModel).DataTypeNode.NodeId.ToString(),
                };

                // Enumeration data types are gathered on every call by walking everything below
                // the Enumeration node. If the variable's data type is among them, the item
                // becomes an Enumeration mapping, copies the field names and values when present,
                // and returns before any member list is built.
                var enumerationTypes = new Dictionary<string, UaDataTypeModel>();
                GetAllUaEnumerationTypes(enumerationTypes, CurrentInformationModelProject.GetUaNodeModel(BaseNodesetInfo.BaseDataTypes.Enumeration));

                if (enumerationTypes.ContainsKey(((UaVariableModel)uaNodeModel).DataType.Key))
                {
                    mappingItem.MappingType = MappingType.Enumeration;
                    UaDataTypeModel defField = ((UaVariableModel)uaNodeModel).DataTypeNode as UaDataTypeModel;
                    if (defField?.Definition?.Fields != null)
                    {
                        var fields = new List<UaMappingEnumerationValue>();
                        foreach (var field in defField.Definition.Fields)
                        {
                            fields.Add(new UaMappingEnumerationValue(field.Name, field.ValueField));
                        }
                        mappingItem.UaNodeEnumerationValues = fields;
                    }
                    return;
                }

                // Structure symbols, meaning those with no table entry, store the flattened UA
                // member list. This lets validation work later without an information model. An
                // empty list is not stored.
                if (GetMatchingTypeNodeIdFromIecBaseDataType(scNodeModel) == null)
                {
                    var variables = new List<UaMappingMemberVariable>();
                    CollectAllMemberVariablesOfUaDataType(
                        CurrentInformationModelProject,
                        variables,
                        0,
                        ((UaVariableModel)uaNodeModel).DataTypeNode as UaDataTypeModel);
                    if (variables.Count > 0)
                    {
                        mappingItem.UaNodeMemberVariables = variables;
                    }
                }
            }
            else if (uaNodeModel is UaMethodModel)
            {
                // A UA method gives a Method mapping, and its argument lists are filled from the
                // method's argument child nodes.
                mappingItem = new MappingItem
                {
                    MappingType = MappingType.Method,
                    UaNode = uaNodeModel.BrowseName.Name,
                    UaNodeId = uaNodeId,
                    TargetVariableType = scNodeModel.Type,
                    TargetPath = scNodeModel.NamePath,
                    TargetName = scNodeModel.Name,
                };

                // Each child is classified by the helper's input or output detection first, with
                // the browse names "InputArguments" and "OutputArguments" as fallback. Each
                // argument child assigns a fresh list, so a second child of the same kind replaces
                // the first.
                foreach (UaNodeModel child in uaNodeModel.ChildNodes)
                {
                    if (InformationModelHelper.IsInputArgumentNode(
                        CurrentInformationModelProject,
                        child.NodeId.ToString()))
                    {
                        MappingItemAddArguments(
                            mappingItem,
                            ScNodeModel.IecDeclVarType.VarInput,
                            child,
                            scNodeModel);
                    }
                    else if (InformationModelHelper.IsOutputArgumentNode(
                        CurrentInformationModelProject,
                        child.NodeId.ToString()))
                    {
                        MappingItemAddArguments(
                            mappingItem,
                            ScNodeModel.IecDeclVarType.VarOutput,
                            child,
                            scNodeModel);
                    }
                    else if (child.BrowseName.Name == "InputArguments")
                    {
                        MappingItemAddArguments(
                            mappingItem,
                            ScNodeModel.IecDeclVarType.VarInput,
                            child,
                            scNodeModel);
                    }
                    else if (child.BrowseName.Name == "OutputArguments")
                    {
                        MappingItemAddArguments(
                            mappingItem,
                            ScNodeModel.IecDeclVarType.VarOutput,
                            child,
                            scNodeModel);
                    }
                }
            }
            else if (InformationModelHelper.IsNodeInfoIdEvent(uaNodeId))
            {
                // For an event node ID the helper resolves the generating object, the event type
                // and the event entry. If that fails, no mapping is created.
                if (!InformationModelHelper.TryGetEventParentEventType(CurrentInformationModelProject, uaNodeId,
                    out UaNodeModel uaObjectNode, out UaNodeModel uaEventNode, out LGeneratesEvent lGeneratesEvent))
                {
                    mappingItem = null;
                    return;
                }

                // The namespace URI is encoded as follows: index 0 gives "0" and index 1 gives
                // "@". Any other index gives the namespace URI in double quotes, or an empty
                // string if no namespace has that index.
                string eventTypeNamespaceUri = "";
                if (uaEventNode.NodeId.NamespaceIndex == 0)
                {
                    eventTypeNamespaceUri = "0";
                }
                else if (uaEventNode.NodeId.NamespaceIndex == 1)
                {
                    eventTypeNamespaceUri = "@";
                }
                else
                {
                    foreach (UaNamespaceModel uaNamespaceModel in CurrentInformationModelProject.Model.Namespaces)
                    {
                        if (uaNamespaceModel.Index == uaEventNode.NodeId.NamespaceIndex)
                        {
                            eventTypeNamespaceUri = "\"" + uaNamespaceModel.Uri + "\"";
                            break;
                        }
                    }
                }

                // UaNodeId is set to the generating object's node ID, not the event ID passed in.
                // The event type's name and ID are stored in their own fields.
                mappingItem = new MappingItem
                {
                    MappingType = MappingType.Event,
                    UaNode = uaNodeModel.BrowseName.Name,
                    UaNodeId = uaObjectNode.NodeId.ToString(),
                    TargetVariableType = scNodeModel.Type,
                    TargetPath = scNodeModel.NamePath,
                    TargetName = scNodeModel.Name,
                    EventTypeNodeName = uaEventNode.BrowseName.Name,
                    EventTypeNodeId = uaEventNode.NodeId.ToString(),
                    EventTypeNamespaceUri = eventTypeNamespaceUri,
                };

                // Each event field is stored with its browse name as both path and target name,
                // plus its data type ID string, which stays empty for non-variables. When the
                // event has no fields, no list is created.
                List<UaNodeModel> uaEventMemberVariables =
                    InformationModelHelper.GetEventNodeChildren(CurrentInformationModelProject, uaEventNode, lGeneratesEvent);
                if ((uaEventMemberVariables != null) && (uaEventMemberVariables.Count > 0))
                {
                    mappingItem.MappingEventVariables = new List<MappingEventVariable>();
                    foreach (UaNodeModel uaEventMemberVariable in uaEventMemberVariables)
                    {
                        var uaDataTypeNodeId = "";
                        if (uaEventMemberVariable is UaVariableModel variableModel)
                        {
                            uaDataTypeNodeId = variableModel.DataType.ToString();
                        }

                        mappingItem.MappingEventVariables.Add(new MappingEventVariable
                        {
                            BrowsePath = uaEventMemberVariable.BrowseName.Name,
                            TargetName = uaEventMemberVariable.BrowseName.Name,
                            UaDataTypeNodeId = uaDataTypeNodeId
                        });
                    }
                }
            }
            else
            {
                // Any other UA node cannot be mapped, so the result is null.
                mappingItem = null;
            }
        }

        /// <summary>
        /// Depth-first walk adding UA variables whose data type matches a base IEC type. Children
        /// of objects and variables are visited before the node itself is tested, so nested
        /// variables are listed before their parent variable. Other node classes neither recurse
        /// nor match.
        /// </summary>
        private void GetEligibleBaseDataInformationModelNodesForMappingRecursive(
            ICollection<EligibleMappingNode> list,
            UaNodeModel uaParentNode,
            string nodePath,
            MatchingTypeNodeId matchingTypeNodeId)
        {
            if (uaParentNode.NodeClass == "Object" || uaParentNode.NodeClass == "Variable")
            {
                if (uaParentNode.HasChild)
                {
                    foreach (UaNodeModel uaNodeModel in uaParentNode.ChildNodes)
                    {
                        this.GetEligibleBaseDataInformationModelNodesForMappingRecursive(
                            list,
                            uaNodeModel,
                            $"{nodePath}/{uaNodeModel.NodeId}",
                            matchingTypeNodeId);
                    }
                }
            }

            // Only variables outside namespace 0 are candidates, so nodes from the standard
            // namespace are never offered.
            if (uaParentNode.NodeId.NamespaceIndex <= 0 || uaParentNode.NodeClass != "Variable")
            {
                return;
            }

            var uaVariable = uaParentNode as UaVariableModel;
            if (uaVariable == null)
            {
                return;
            }

            // The type matches in three ways: the data type equals the table entry; a Duration
            // variable whose data type node's parent equals it; or a string symbol on a
            // LocalizedText variable.
            if (
                matchingTypeNodeId.NodeId == uaVariable.DataType.Key ||
                (uaVariable.DataType == BaseNodesetInfo.BaseDataTypes.Duration &&
                 matchingTypeNodeId.NodeId == uaVariable.DataTypeNode.ParentId.Key) ||
                (matchingTypeNodeId.NodeId == BaseNodesetInfo.BaseDataTypes.String.ToString() &&
                 uaVariable.DataType.Key == BaseNodesetInfo.BaseDataTypes.LocalizedText.ToString())
            )
            {
                // A scalar symbol needs ValueRank -1. An array symbol needs ValueRank equal to its
                // dimension count, for example 2 for "T_ARRAY__1__2__3__4__OF_INT".
                var matchingValueRank = false;
                if (matchingTypeNodeId.Dimensions == null || matchingTypeNodeId.Dimensions.Count == 0)
                {
                    // Either variable or 1d array
                    if (uaVariable.ValueRank == -1)
                    {
                        matchingValueRank = true;
                    }
                }

                if (matchingTypeNodeId.Dimensions != null && matchingTypeNodeId.Dimensions.Count == uaVariable.ValueRank)
                {
                    matchingValueRank = true;
                }

                if (matchingValueRank)
                {
                    // The candidate is identified by its NodeId key together with its path from
                    // the root.
                    list.Add(
                        new EligibleMappingNode
                        {
                            NodeId = uaParentNode.NodeId.Key,
                            NodePathFromRoot = nodePath
                        });
                }
            }
        }

        /// <summary>
        /// Mapping item add arguments.
        /// </summary>
        /// <param name="mappingItem">The mapping item.</param>
        /// <param name="varType">Type of the variable.</param>
        /// <param name="uaArgumentNode">The information model argument node.</param>
        /// <param name="scNodeModel">The sc node model.</param>
        private static void MappingItemAddArguments(
            MappingItem mappingItem,
            ScNodeModel.IecDeclVarType varType,
            UaNodeModel uaArgumentNode,
            ScNodeModel scNodeModel)
        {
            // Arguments are parsed from the UA argument node. When there are none, the item's
            // argument list of that kind is left unset.
            List<Argument> arguments = InformationModelHelper.GetArgumentsFromXml(uaArgumentNode);
            if ((arguments == null) || (arguments.Count == 0))
            {
                return;
            }

            // The list is attached to the item before it is filled, and its capacity is the number
            // of arguments.
            var methodArguments = new List<MethodArgument>(arguments.Count);
            if (varType == ScNodeModel.IecDeclVarType.VarInput)
            {
                mappingItem.MethodInputArguments = methodArguments;
            }
            else
            {
                mappingItem.MethodOutputArguments = methodArguments;
            }

            foreach (Argument modelArgument in arguments)
            {
                // For each UA argument, the first non-inherited Var child with the same name,
                // ignoring case, gives TargetName; if there is none, TargetName is empty. The data
                // type stored is the identifier as parsed, and the stored-argument validation
                // compares it with table IDs.
                var argumentLower = modelArgument.Name.ToLower();
                var mappingSymbolName = "";
                foreach (ScNodeModel scNodeModelChild in scNodeModel.ChildNodes)
                {
                    if (scNodeModelChild.InheritedFrom == IgnoreWhenMethodHeritedFrom)
                    {
                        continue;
                    }

                    if (scNodeModelChild.VarType != ScNodeModel.IecDeclVarType.Var)
                    {
                        continue;
                    }

                    if (scNodeModelChild.Name.ToLower() != argumentLower)
                    {
                        continue;
                    }

                    mappingSymbolName = scNodeModelChild.Name;
                    break;
                }

                methodArguments.Add(
                    new MethodArgument
                    {
                        UaModelArgumentName = modelArgument.Name,
                        TargetName = mappingSymbolName,
                        UaModelDataTypeNodeId = modelArgument.DataType.Identifier
                    });
            }
        }

        /// <summary>
        /// Gets eligible information method model nodes for mapping recursive.
        /// </summary>
        /// <param name="list">The list.</param>
        /// <param name="uaNode">The ua parent node.</param>
        /// <param name="nodePath">The node path.</param>
        /// <param name="scNodeModel">The sc node model.</param>
        private void GetEligibleInformationMethodModelNodesForMappingRecursive(
            List<EligibleMappingNode> list,
            UaNodeModel uaNode,
            string nodePath,
            ScNodeModel scNodeModel)
        {
            // Walks the UA tree for methods. Objects recurse. Method nodes outside namespace 0 are
            // leaves that are checked. All other nodes are ignored, including methods in namespace
            // 0 and the children of non-objects.
            if (uaNode.NodeClass == "Object")
            {
                if (uaNode.HasChild)
                {
                    foreach (UaNodeModel uaChild in uaNode.ChildNodes)
                    {
                        this.GetEligibleInformationMethodModelNodesForMappingRecursive(
                            list,
                            uaChild,
                            $"{nodePath}/{uaChild.NodeId}",
                            scNodeModel);
                    }
                }

                return;
            }

            if ((uaNode.NodeId.NamespaceIndex > 0) && (uaNode.NodeClass == "Method"))
            {
                // Leaf
                var uaMethod = uaNode as UaMethodModel;
                if (uaMethod != null)
                {
                    // The symbol's Var children are collected again for each method leaf found.
                    List<ScNodeModel> scMethodElementVars = CollectAllMethodArguments(scNodeModel);
                    if (this.CheckMethodArgumentsToScNodeVariable(CurrentInformationModelProject, uaMethod, scMethodElementVars))
                    {
                        list.Add(
                            new EligibleMappingNode
                            {
                                NodeId = uaNode.NodeId.Key,
                                NodePathFromRoot = nodePath
                            });
                    }
                }
            }
        }

        /// <summary>
        /// Collects all method arguments.
        /// </summary>
        /// <param name="scNodeModel">The sc node model.</param>
        private static List<ScNodeModel> CollectAllMethodArguments(ScNodeModel scNodeModel)
        {
            // The symbol's method arguments are its non-inherited Var children, in child order.
            // This is the same set shown under a method node in the tree.
            var useMethodVars = new List<ScNodeModel>();
            foreach (ScNodeModel scMethodChild in scNodeModel.ChildNodes)
            {
                if (scMethodChild.InheritedFrom == IgnoreWhenMethodHeritedFrom)
                {
                    continue;
                }

                if (scMethodChild.VarType == ScNodeModel.IecDeclVarType.Var)
                {
                    useMethodVars.Add(scMethodChild);
                }
            }

            return useMethodVars;
        }

        /// <summary>
        /// Checks if arguments are matching to scNode variables.
        /// </summary>
        /// <param name="informationModelProject">The information model project.</param>
        /// <param name="uaMethodNode">The ua method node.</param>
        /// <param name="scUsedParameter">The usedscpars.</param>
        private bool CheckMethodArgumentsToScNodeVariable(
            InformationModelProject informationModelProject,
            UaMethodModel uaMethodNode,
            List<ScNodeModel> scUsedParameter)
        {
            // Both flags start true, so an argument node that is absent does not prevent a match,
            // while each argument node that is present must match.
            bool result1 = true, result2 = true;
            // Each input or output argument child is parsed and compared. A later argument child
            // of the same kind overwrites the earlier flag, and all other children are ignored.
            foreach (UaNodeModel child in uaMethodNode.ChildNodes)
            {
                string nodeIdString = child.NodeId.ToString();
                if (InformationModelHelper.IsInputArgumentNode(informationModelProject, nodeIdString))
                {
                    List<Argument> modelVariables = InformationModelHelper.GetArgumentsFromXml(child);
                    result1 = this.CheckMethodArgumentsToSymbolVars(
                        ScNodeModel.IecDeclVarType.Var,
                        modelVariables,
                        scUsedParameter);
                }
                else if (InformationModelHelper.IsOutputArgumentNode(informationModelProject, nodeIdString))
                {
                    List<Argument> modelVariables = InformationModelHelper.GetArgumentsFromXml(child);
                    result2 = this.CheckMethodArgumentsToSymbolVars(
                        ScNodeModel.IecDeclVarType.Var,
                        modelVariables,
                        scUsedParameter);
                }
            }

            return result1 && result2;
        }

        /// <summary>
        /// Checks if method arguments to symbol variables.
        /// </summary>
        /// <param name="varType">Type of the variable.</param>
        /// <param name="arguments">The modelvariables.</param>
        /// <param name="scMethodElementVars">The scmethodelementvars.</param>
        private bool CheckMethodArgumentsToSymbolVars(
            ScNodeModel.IecDeclVarType varType, 
            List<Argument> arguments,
            List<ScNodeModel> scMethodElementVars)
        {
            // Every UA argument needs a symbol variable of varType with the same name, ignoring
            // case. The first such variable decides: if it fails both the direct and the
            // structured checks, the whole comparison fails. An argument with no same-named
            // variable also fails, and an empty argument list passes.
            foreach (Argument modelVariable in arguments)
            {
                bool foundVar = false;
                var variableLower = modelVariable.Name.ToLower();
                foreach (ScNodeModel scVar in scMethodElementVars)
                {
                    if (scVar.VarType != varType || scVar.Name.ToLower() != variableLower)
                    {
                        continue;
                    }

                    MatchingTypeNodeId matchingTypeNodeId =
                        GetMatchingTypeNodeIdFromIecBaseDataType(scVar);
                    // Identifiers without a namespace prefix get "ns=0;", so "i=4" becomes
                    // "ns=0;i=4" while "ns=2;i=3001" is kept as is.
                    string dataTypeId = modelVariable.DataType.Identifier.StartsWith("ns=") ?
                        modelVariable.DataType.Identifier :
                        "ns=0;" + modelVariable.DataType.Identifier;
                    if (matchingTypeNodeId != null && matchingTypeNodeId.NodeId == dataTypeId)
                    {
                        foundVar = true;
                    }

                    // Fallback for structured or enumeration arguments: the argument's data type
                    // node is resolved and flattened, then compared with the symbol's type.
                    if (!foundVar)
                    {
                        // Maybe we found a root node construct, which is compatible with the structure or the enumeration
                        if (CurrentInformationModelProject.GetUaNodeModel(dataTypeId) is UaDataTypeModel uaDataTypeModel)
                        {
                            var uaMemberVariables = new List<UaMappingMemberVariable>();
                            CollectAllMemberVariablesOfUaDataType(
                                CurrentInformationModelProject,
                                uaMemberVariables,
                                0,
                                uaDataTypeModel);
                            // For array symbols whose rank equals the argument's ValueRank, the
                            // element type replaces the array type before the comparison.
                            var scScTypeModel = CurrentSymbolConfigModelProject.GetTypeModel(scVar.SymbolPath);

                            // in case it is an array type we need the basetype instead of the array itself
                            if(GetArrayValueRank(scVar, out int valueRank) && valueRank == modelVariable.ValueRank && scScTypeModel is ScArrayTypeModel arrayTypeModel)
                            {
                                var baseTypeModel = CurrentSymbolConfigModelProject.AllTypes.FirstOrDefault(it => it.Name == arrayTypeModel.BaseType);
                                if (baseTypeModel != null)
                                {
                                    scScTypeModel = baseTypeModel;
                                }
                            }

                            // The enumeration route needs a UA data type directly under
                            // EnumDataType, and a symbol enumeration with at least one value and a
                            // base type that is not 64 bits wide.
                            if (IsEnumerationSymbolNode(CurrentSymbolConfigModelProject, scScTypeModel, out ScUserDefTypeModel enumType) &&
                                uaDataTypeModel.ParentId == StandardNodeIds.EnumDataType)
                            {
                                var enumValues = CollectAllEnumValues(CurrentSymbolConfigModelProject, scScTypeModel, out string enumBaseType);
                                if(enumValues.Count > 0 && enumBaseType != "T_LWORD" && enumBaseType != "T_LINT" && enumBaseType != "T_ULINT")
                                {
                                    if(IsMatchingEnum(enumValues, uaMemberVariables))
                                    {
                                        foundVar = true;
                                    }
                                }
                            }
                            else
                            {
                                // Otherwise the symbol's flattened members must equal the UA
                                // members position by position.
                                ScMappingMemberVariable[] scMemberVariables =
                                    CollectAllMemberVariablesOfIecStruct(CurrentSymbolConfigModelProject, scScTypeModel);
                                if (scMemberVariables != null &&
                                    scMemberVariables.Length > 0 &&
                                    IsMatchingStructure(scMemberVariables, uaMemberVariables))
                                {
                                    foundVar = true;
                                }
                            }
                        }
                    }


                    if (!foundVar)
                    {
                        return false;
                    }
                }

                // No symbol variable had this argument's name and kind.
                if (!foundVar)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Gets eligible information event model nodes for mapping recursive.
        /// </summary>
        /// <param name="list">The list.</param>
        /// <param name="uaNode">The ua parent node.</param>
        /// <param name="nodePath">The node path.</param>
        /// <param name="scNodeModelChildren">The sc node model children.</param>
        private void GetEligibleInformationEventModelNodesForMappingRecursive(
            ICollection<EligibleMappingNode> list,
            UaNodeModel uaNode,
            string nodePath,
            List<ScNodeModel> scNodeModelChildren)
        {
            // Walks the UA tree for event candidates. Only objects take part, and a non-object
            // ends its branch.
            if (!(uaNode is UaObjectModel uaObjectModel))
            {
                return;
            }

            // For an object outside namespace 0 whose generated events can be read, each event is
            // tested. Every property of that event must match a symbol event member. Each event
            // that passes is added as "<object node id>;LGeneratesEvent=<i>", where i is its index
            // in the events array.
            if (uaObjectModel.NodeId.NamespaceIndex > 0 &&
                InformationModelHelper.TryGetEventsFromUaObject(CurrentInformationModelProject, uaObjectModel, out LGeneratesEvent[] events))
            {
                for(int i = 0; i < events.Length; i++)
                {
                    NodeId eventNodeId = NodeId.Parse(events[i].NodeId, null);
                    if (eventNodeId == null)
                    {
                        continue;
                    }
                    UaNodeModel eventTypeNode = CurrentInformationModelProject.GetUaNodeModel(eventNodeId);
                    if (eventTypeNode == null)
                    {
                        continue;
                    }

                    List<UaNodeModel> eventNodeChildren =
                        InformationModelHelper.GetEventNodeChildren(CurrentInformationModelProject, eventTypeNode, events[i]);
                    bool foundEventProperty = false;
                    foreach (UaNodeModel eventTypeNodeChild in eventNodeChildren)
                    {
                        if (CheckEventPropertyToSymbolVars(
                            ScNodeModel.IecDeclVarType.VarOutput,
                            eventTypeNodeChild,
                            scNodeModelChildren))
                        {
                            continue;
                        }

                        foundEventProperty = true;
                        break;
                    }

                    if (!foundEventProperty)
                    {
                        list.Add(
                            new EligibleMappingNode
                            {
                                NodeId =
                                    $"{uaNode.NodeId};LGeneratesEvent={i}",
                                NodePathFromRoot = nodePath
                            });
                    }
                }
            }

            // Children are searched whether or not this object produced candidates.
            if (!uaObjectModel.HasChild)
            {
                return;
            }

            foreach (UaNodeModel uaChild in uaObjectModel.ChildNodes)
            {
                this.GetEligibleInformationEventModelNodesForMappingRecursive(
                    list,
                    uaChild,
                    $"{nodePath}/{uaChild.NodeId}",
                    scNodeModelChildren);
            }
        }

        /// <summary>
        /// Checks if event's properties are matching to scNode children.
        /// </summary>
        /// <param name="varType">Type of the variable.</param>
        /// <param name="eventProperty">The event propertie.</param>
        /// <param name="scMethodElementVars">The scmethodelementvars.</param>
        /// <returns></returns>
        private bool CheckEventPropertyToSymbolVars(
            ScNodeModel.IecDeclVarType varType,
            UaNodeModel eventProperty,
            List<ScNodeModel> scMethodElementVars)
        {
            // Returns true when a symbol variable of varType with the property's name, ignoring
            // case, matches the property's type. The type string is a variable's data type or an
            // object's own node ID, and an empty type gives false. An empty variable list returns
            // the initial true. Each variable examined resets the flag, so no same-named variable
            // gives false.
            var propertyFound = true;
            var dataType = string.Empty;

            switch (eventProperty.NodeClass)
            {
                case "Variable":
                    dataType = (eventProperty as UaVariableModel)?.DataType.ToString();
                    break;
                case "Object":
                    dataType = eventProperty.NodeId.ToString();
                    break;
            }

            if (string.IsNullOrWhiteSpace(dataType))
            {
                return false;
            }

            var variableLower = eventProperty.BrowseName?.Name?.ToLower();
            foreach (ScNodeModel scVar in scMethodElementVars)
            {
                propertyFound = false;
                if (scVar.VarType != varType || scVar.Name.ToLower() != variableLower)
                {
                    continue;
                }

                MatchingTypeNodeId matchingTypeNodeId = GetMatchingTypeNodeIdFromIecBaseDataType(scVar);
                // A LocalId property is compared as a String. For example, a "T_STRING" symbol
                // variable matches a LocalId-typed event property.
                propertyFound = matchingTypeNodeId != null && matchingTypeNodeId.NodeId ==
                                                         (dataType == BaseNodesetInfo.BaseDataTypes.LocalId.ToString()
                                                              ? BaseNodesetInfo.BaseDataTypes.String.ToString()
                                                              : dataType);
                if (propertyFound)
                {
                    return propertyFound;
                }

                // For an object property, each child of the property is matched recursively
                // against the symbol variable's children with kind Var, and all of them must
                // match. An object property with no children returns false.
                if (eventProperty.NodeClass == "Object")
                {
                    var scChildren = new List<ScNodeModel>(scVar.ChildNodes);
                    foreach (UaNodeModel eventPropertyChild in eventProperty.ChildNodes)
                    {
                        propertyFound = this.CheckEventPropertyToSymbolVars(
                            ScNodeModel.IecDeclVarType.Var,
                            eventPropertyChild,
                            scChildren);
                        if (!propertyFound)
                        {
                            break;
                        }
                    }

                    return propertyFound;
                }

                // For a variable property with no direct match, the UA data type is resolved; a
                // data type that cannot be resolved gives false.
                var uaDataTypeModel = CurrentInformationModelProject.GetUaNodeModel(dataType) as UaDataTypeModel;
                if (uaDataTypeModel == null)
                {
                    return propertyFound;
                }

                var uaMemberVariables = new List<UaMappingMemberVariable>();
                CollectAllMemberVariablesOfUaDataType(
                    CurrentInformationModelProject,
                    uaMemberVariables,
                    0,
                    uaDataTypeModel);

                // The array element type replaces the array type here, with no rank check, before
                // the enumeration or structure comparison.
                ScTypeModel scScTypeModel = CurrentSymbolConfigModelProject.GetTypeModel(scVar.SymbolPath);

                // in case it is an array type we need the basetype instead of the array itself
                if (GetArrayValueRank(scVar, out int valueRank) && scScTypeModel is ScArrayTypeModel arrayTypeModel)
                {
                    var baseTypeModel = CurrentSymbolConfigModelProject.AllTypes.FirstOrDefault(
                            it => it.Name == arrayTypeModel.BaseType);
                    if (baseTypeModel != null)
                    {
                        scScTypeModel = baseTypeModel;
                    }
                }

                // Same enumeration and structure tests as for method arguments.
                if (IsEnumerationSymbolNode(CurrentSymbolConfigModelProject, scScTypeModel, out ScUserDefTypeModel enumType) &&
                    uaDataTypeModel.ParentId == StandardNodeIds.EnumDataType)
                {
                    var enumValues = CollectAllEnumValues(CurrentSymbolConfigModelProject, scScTypeModel, out string enumBaseType);
                    if (enumValues.Count > 0 && enumBaseType != "T_LWORD" && enumBaseType != "T_LINT" && enumBaseType != "T_ULINT")
                    {

                        if (IsMatchingEnum(enumValues, uaMemberVariables))
                        {
                            propertyFound = true;
                        }
                    }
                }
                else
                {
                    ScMappingMemberVariable[] scMemberVariables =
                    CollectAllMemberVariablesOfIecStruct(CurrentSymbolConfigModelProject, scScTypeModel);
                    if (scMemberVariables != null &&
                        scMemberVariables.Length > 0 &&
                        IsMatchingStructure(scMemberVariables, uaMemberVariables))
                    {
                        propertyFound = true;
                    }
                }

                // The first symbol variable with a matching name and kind decides, and later
                // same-named variables are never examined.
                return propertyFound;
            }

            return propertyFound;
        }

        /// <summary>
        /// Gets the matching type node ID from iec base data type.
        /// </summary>
        /// <param name="scNodeModel">The sc node model.</param>
        private static MatchingTypeNodeId GetMatchingTypeNodeIdFromIecBaseDataType(ScNodeModel scNodeModel)
        {
            // Delegates on the symbol's Type string, and a null Type gives null.
            return GetMatchingTypeNodeIdFromIecBaseDataType(scNodeModel.Type);
        }

        /// <summary>
        /// Gets the matching type node ID from iec base data type.
        /// </summary>
        /// <param name="scTypeName">The sc user data type name.</param>
        private static MatchingTypeNodeId GetMatchingTypeNodeIdFromIecBaseDataType(string scTypeName)
        {
            // Translates an IEC type name to a node ID plus array dimensions, or null when no base
            // data type fits. The input is upper-cased first, so the lookup ignores case.
            string upperCase = scTypeName?.ToUpperInvariant();
            if (upperCase == null)
            {
                return null;
            }

            var result = new MatchingTypeNodeId();
            if (upperCase.StartsWith("T_ARRAY__"))
            {
                // An array name without "__OF_" cannot be resolved and gives null.
                int startIndex = upperCase.IndexOf("__OF_", StringComparison.Ordinal);
                if (startIndex < 0)
                {
                    return null;
                }

                // The element type becomes the lookup name; for example
                // "T_ARRAY__1__2__3__4__OF_INT" becomes "T_INT".
                upperCase = "T_" + upperCase.Substring(startIndex + 5);

                // ex: T_ARRAY__1__2__3__4__OF_INT
                string[] parts = scTypeName.Split(new[] { "__" }, StringSplitOptions.None);
                // The split uses the original-case name, and parts after "T_ARRAY" are read in
                // pairs. For the example, j=0 reads (1,2) and j=2 reads (3,4), giving two
                // dimensions. A non-numeric bound gives null.
                result.Dimensions = new List<UaMappingVariableArrayDimension>();
                for (int j = 0; j < (parts.Length - 2); j += 2)
                {
                    if (!int.TryParse(parts[j + 1], out int lower))
                    {
                        return null;
                    }

                    if (!int.TryParse(parts[j + 2], out int upper))
                    {
                        return null;
                    }

                    result.Dimensions.Add(new UaMappingVariableArrayDimension(lower, upper));
                }
            }

            // Sized strings such as "T_STRING_80_" start with "T_STRING_" or "T_WSTRING_" and end
            // with "_", and map to the String ID. Arrays of them do too, because upperCase already
            // holds the element type. Plain "T_STRING" goes through the table instead.
            if (((upperCase.IndexOf("T_STRING_", StringComparison.Ordinal) == 0) ||
                 (upperCase.IndexOf("T_WSTRING_", StringComparison.Ordinal) == 0)) && upperCase.EndsWith("_"))
            {
                result.NodeId = BaseNodesetInfo.BaseDataTypes.String.ToString();
                return result;
            }

            // Several IEC names share one node ID; for example T_BYTE and T_USINT both map to
            // "ns=0;i=3". The mapping cannot be reversed. Unknown names, including user-defined
            // types, give null, which callers treat as a structure or enumeration.
            if (!NodeIdsByIecType.ContainsKey(upperCase.ToUpperInvariant()))
            {
                return null;
            }

            result.NodeId = NodeIdsByIecType[upperCase.ToUpperInvariant()];
            return result;
        }

        /// <summary>
        /// Determines whether the data source base data type is a structure.
        /// </summary>
        /// <param name="informationModelProject">The information model project.</param>
        /// <param name="dataTypeModel">The data type model.</param>
        /// <returns></returns>
        private static bool IsBaseDataTypeAStructure(
            InformationModelProject informationModelProject,
            UaDataTypeModel dataTypeModel)
        {
            // Walks ParentId upward until Structure is reached. A direct child of Structure is
            // true. A null type, a missing parent, or a parent that is not a data type gives
            // false.
            if ((dataTypeModel == null) || (dataTypeModel.ParentId == null))
            {
                return false;
            }

            if (dataTypeModel.ParentId == BaseNodesetInfo.BaseDataTypes.Structure)
            {
                return true;
            }

            return IsBaseDataTypeAStructure(
                informationModelProject,
                informationModelProject.GetUaNodeModel(dataTypeModel.ParentId) as UaDataTypeModel);
        }

        /// <summary>
        /// Collects all member variables of ua data type.
        /// Supports inheritance.
        /// </summary>
        /// <param name="informationModelProject">The information model project.</param>
        /// <param name="listVariables">The variables.</param>
        /// <param name="listStartIndex">The start index.</param>
        /// <param name="dataTypeModel">The data type model.</param>
        private static void CollectAllMemberVariablesOfUaDataType(
            InformationModelProject informationModelProject,
            List<UaMappingMemberVariable> listVariables,
            int listStartIndex,
            UaDataTypeModel dataTypeModel)
        {
            // Flattens a UA data type's fields into listVariables, starting at listStartIndex, and
            // then repeats for each parent data type. Every level writes from the same start
            // index, so parent fields end up in front of derived fields. The loop stops when there
            // is no parent or the parent is not a data type.
            while (true)
            {
                int writeIndex = listStartIndex;
                if (dataTypeModel != null)
                {
                    if (dataTypeModel.Definition?.Fields != null)
                    {
                        foreach (UaDataTypeFieldModel field in dataTypeModel.Definition.Fields)
                        {
                            var childDataTypeModel =
                                informationModelProject.GetUaNodeModel(field.DataType) as UaDataTypeModel;
                            if (IsBaseDataTypeAStructure(informationModelProject, childDataTypeModel))
                            {
                                // A nested structure field is flattened in place by recursion at
                                // writeIndex. writeIndex then advances by the number of members
                                // added, so later fields follow the nested members.
                                int numberOfVariables = listVariables.Count;
                                CollectAllMemberVariablesOfUaDataType(
                                    informationModelProject,
                                    listVariables,
                                    writeIndex,
                                    childDataTypeModel);
                                writeIndex += (listVariables.Count - numberOfVariables);
                            }
                            else
                            {
                                List<UaMappingVariableArrayDimension> dimensions = null;
                                // Array fields get one placeholder dimension (-1,-1) per
                                // ArrayDimensions entry. Their bounds are unknown here; only the
                                // count takes part in comparisons.
                                if (field.ValueRank > 0 && field.ArrayDimensions > 0)
                                {
                                    dimensions = new List<UaMappingVariableArrayDimension>();
                                    for (int i=0;i<field.ArrayDimensions;i++) 
                                    {
                                        dimensions.Add(new UaMappingVariableArrayDimension(-1, -1));
                                    }
                                }

                                // Names and type names are upper-cased to match the symbol-side
                                // lists, and insert order makes position meaningful for
                                // IsMatchingStructure.
                                listVariables.Insert(writeIndex++, new UaMappingMemberVariable(
                                    field.Name.ToUpperInvariant(), 
                                    field.ValueField,
                                    field.DataTypeName.ToUpperInvariant(),
                                    field.DataType.ToString(),
                                    dimensions,
                                    field.ValueRank));
                            }
                        }
                    }

                    // For example, with Base {A} and Derived {B}, the first pass inserts B at 0
                    // and the parent pass inserts A at 0, giving [A, B].
                    if (dataTypeModel.ParentId != null)
                    {
                        dataTypeModel = informationModelProject.GetUaNodeModel(dataTypeModel.ParentId) as UaDataTypeModel;
                        continue;
                    }
                }

                break;
            }
        }

        /// <summary>
        /// Collects all enum values.
        /// Supports inheritance.
        /// </summary>
        /// <param name="symbolConfigModelProject">The symbol configuration model project.</param>
        /// <param name="scTypeModel">The type model.</param>
        /// <param name="enumBaseType">The base type of the enumeration.</param>
        /// <returns></returns>
        private static Dictionary<string, string> CollectAllEnumValues(
            ISymbolConfigDataSourceProject symbolConfigModelProject,
            ScTypeModel scTypeModel,
            out string enumBaseType)
        {
            // Returns member name to value string for a user-defined enumeration with elements.
            // Any other type gives an empty dictionary with enumBaseType null.
            var listVariables = new Dictionary<string, string>();
            enumBaseType = null;

            if (!(scTypeModel is ScUserDefTypeModel userDefTypeModel) || 
                userDefTypeModel.Xml.typeclass != "Enum" || 
                userDefTypeModel.Xml?.UserDefElement == null)
                {
                    return listVariables;
                }

            foreach(UserDefElement enumElement in userDefTypeModel.Xml.UserDefElement)
            {
                // The enumeration's base type is looked up for each element, with the same answer
                // each time. Values are recorded only when the base type is a simple type with a
                // table entry; otherwise the dictionary stays empty and enumBaseType stays null.
                ScTypeModel referencedType = symbolConfigModelProject.AllTypes.FirstOrDefault(it => it.Name == userDefTypeModel.Xml?.basetype);
                if (referencedType is ScSimpleTypeModel && GetMatchingTypeNodeIdFromIecBaseDataType(referencedType.Name) != null)
                {
                    enumBaseType = referencedType.Name;
                    // Keys are the elements' IEC names as written and values are the raw value
                    // strings. A repeated name overwrites the earlier entry.
                    listVariables[enumElement.iecname] = enumElement.enumvalue;
                }
            }

            return listVariables;
        }

        /// <summary>
        /// Collects all member variables of iec ST.
        /// Supports inheritance.
        /// </summary>
        /// <param name="symbolConfigModelProject">The symbol configuration model project.</param>
        /// <param name="scTypeModel">The type model.</param>
        /// <returns></returns>
        private ScMappingMemberVariable[] CollectAllMemberVariablesOfIecStruct(
            ISymbolConfigDataSourceProject symbolConfigModelProject,
            ScTypeModel scTypeModel)
        {
            // A type model that is not user-defined is passed on as null, which gives an empty
            // array.
            var listVariables = new List<ScMappingMemberVariable>();
            this.CollectAllMemberVariablesOfIecStructRecursive(
                symbolConfigModelProject,
                scTypeModel as ScUserDefTypeModel,
                listVariables);
            return listVariables.ToArray();
        }

        /// <summary>
        /// Collects all member variables of iec struct.
        /// Supports inheritance.
        /// Can handle nested structures.
        /// </summary>
        /// <param name="symbolConfigModelProject">The symbol configuration model project.</param>
        /// <param name="userDefType">Type of the user definition.</param>
        /// <param name="list">The list.</param>
        private void CollectAllMemberVariablesOfIecStructRecursive(
            ISymbolConfigDataSourceProject symbolConfigModelProject,
            ScUserDefTypeModel userDefType,
            List<ScMappingMemberVariable> list)
        {
            // Appends the flattened members of a structure, function block or enumeration type to
            // list. Nested user-defined types are expanded inline without a name prefix, in the
            // same way the UA side is flattened.
            if ((userDefType == null))
            {
                return;
            }

            ScUserDefTypeModel userDefTypeModel = userDefType;
            // Only types whose XML pouclass is STRUCTURE or FUNCTION_BLOCK, or whose typeclass is
            // Enum, contribute members; other user-defined types add nothing.
            if (userDefType.Xml.pouclass == "STRUCTURE" || userDefType.Xml.pouclass == "FUNCTION_BLOCK" || userDefType?.Xml?.typeclass == "Enum")
            {
                if (userDefTypeModel.Xml?.UserDefElement != null)
                {
                    foreach (UserDefElement element in userDefTypeModel.Xml.UserDefElement)
                    {
                        // Each element's type is resolved by name among all types, and elements
                        // whose type is not found are skipped.
                        ScTypeModel referencedType = symbolConfigModelProject.AllTypes.FirstOrDefault(it => it.Name == element.type);
                        // A simple-typed element is added only when its type has a table entry.
                        if (referencedType is ScSimpleTypeModel)
                        {
                            MatchingTypeNodeId matchingTypeNodeId =
                            GetMatchingTypeNodeIdFromIecBaseDataType(
                                element.type);
                            if (matchingTypeNodeId != null)
                            {
                                list.Add(
                                    new ScMappingMemberVariable(
                                        element.iecname.ToUpperInvariant(),
                                        matchingTypeNodeId));
                            }
                        }
                        else if (referencedType is ScArrayTypeModel arrayTypeModel)
                        {
                            // An array of a base type is added with its dimensions. An array of a
                            // user-defined type has its element type's members flattened inline
                            // without dimensions.
                            MatchingTypeNodeId matchingTypeNodeId = GetMatchingTypeNodeIdFromIecBaseDataType(element.type);
                            if (matchingTypeNodeId == null)
                            {
                                referencedType = CurrentSymbolConfigModelProject.AllTypes.FirstOrDefault(
                                    it => it.Name == arrayTypeModel.BaseType);
                                if(referencedType is ScUserDefTypeModel userDefTypeModelReferencedType)
                                {
                                    this.CollectAllMemberVariablesOfIecStructRecursive(
                                        symbolConfigModelProject,
                                        userDefTypeModelReferencedType,
                                        list);
                                }
                            }
                            else
                            {
                                list.Add(
                                    new ScMappingMemberVariable(
                                        element.iecname.ToUpperInvariant(),
                                        matchingTypeNodeId));
                            }
                        }
                        else if (referencedType is ScUserDefTypeModel userDefTypeNode)
                        {
                            // A user-defined element type with a table entry is added directly. An
                            // enumeration element takes its enumeration's base-type ID and is
                            // marked IsEnum. Any other user-defined type is flattened inline by
                            // recursion.
                            MatchingTypeNodeId matchingTypeNodeId =
                                GetMatchingTypeNodeIdFromIecBaseDataType(
                                    element.type);
                            if (matchingTypeNodeId == null)
                            {
                                if(userDefTypeNode?.Xml?.typeclass == "Enum") {
                                    referencedType = symbolConfigModelProject.AllTypes.FirstOrDefault(it=> it.Name == userDefTypeNode?.Xml?.basetype);
                                    if(referencedType != null)
                                    {
                                        matchingTypeNodeId = GetMatchingTypeNodeIdFromIecBaseDataType(referencedType.Name);
                                        if (matchingTypeNodeId != null)
                                        {
                                            list.Add(
                                                new ScMappingMemberVariable(
                                                    element.iecname.ToUpperInvariant(),
                                                    matchingTypeNodeId)
                                                {
                                                    IsEnum = true
                                                });
                                        }
                                    }
                                } else
                                { 
                                    this.CollectAllMemberVariablesOfIecStructRecursive(
                                        symbolConfigModelProject,
                                        userDefTypeNode,
                                        list);
                                }
                            }
                            else
                            {
                                list.Add(
                                    new ScMappingMemberVariable(
                                        element.iecname.ToUpperInvariant(),
                                        matchingTypeNodeId));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Symbol-side member used in structure comparisons: an upper-case name plus the table
        /// type. IsEnum marks enumeration-typed members, whose data type ID is not compared with
        /// the UA member's.
        /// </summary>
        private class ScMappingMemberVariable
        {
            public ScMappingMemberVariable(string name, MatchingTypeNodeId nodeId)
            {
                this.Name = name;
                this.MatchingTypeNodeId = nodeId;
            }

            public string Name { get; }

            public MatchingTypeNodeId MatchingTypeNodeId { get; }

            public bool IsEnum { get; set; } = false;
        }

        /// <summary>
        /// Determine if the Enumeration variants inside TwinCAT part and OPCUA modell do match.
        /// </summary>
        /// <param name="scEnumValues">The DataSource memnber variables.</param>
        /// <param name="uaMemberVariables">The OPCUA memnber variables.</param>
        /// <returns></returns>
        private static bool IsMatchingEnum(
            Dictionary<string, string> scEnumValues,
            List<UaMappingMemberVariable> uaMemberVariables
            )
        {
            // Both sides must have the same count, and every symbol value must find a UA member
            // with the same name, ignoring case, whose ValueField equals the parsed integer. For
            // example, {Red:"1", Green:"2"} matches UA members RED=1 and GREEN=2. A value string
            // that does not parse as an int fails.
            if (scEnumValues == null || uaMemberVariables == null)
            {
                return false;
            }

            if (scEnumValues.Count != uaMemberVariables.Count)
            {
                return false;
            }

            foreach(KeyValuePair<string,string> enumPair in scEnumValues)
            {
                string scEnumVariable = enumPair.Key.ToLowerInvariant();
                string scEnumValue = enumPair.Value;
                UaMappingMemberVariable uaMemberVariable = uaMemberVariables.FirstOrDefault(ua => ua.Name.ToLowerInvariant() == scEnumVariable);

                if (uaMemberVariable == null || !int.TryParse(scEnumValue, out int enumValue) || uaMemberVariable.ValueField != enumValue)
                {
                    return false;
                }

            }
            return true;
        }

        /// <summary>
        /// Determine if the member variables inside TwinCAT part and OPCUA modell do match.
        /// </summary>
        /// <param name="scMemberVariables">The DataSource memnber variables.</param>
        /// <param name="uaMemberVariables">The OPCUA memnber variables.</param>
        /// <returns></returns>
        private static bool IsMatchingStructure(
            ScMappingMemberVariable[] scMemberVariables,
            List<UaMappingMemberVariable> uaMemberVariables)
        {
            // Compares member lists position by position, so the same members in a different order
            // do not match. A null list on either side gives false.
            if (scMemberVariables == null || uaMemberVariables == null)
            {
                return false;
            }

            if (scMemberVariables.Length != uaMemberVariables.Count)
            {
                return false;
            }

            for (int i = 0; i < scMemberVariables.Length; i++)
            {
                // Names are compared exactly; both collectors upper-case them. The data type check
                // is skipped for members marked IsEnum.
                if (scMemberVariables[i].Name != uaMemberVariables[i].Name ||
                    (!scMemberVariables[i].IsEnum && scMemberVariables[i].MatchingTypeNodeId.NodeId !=
                     uaMemberVariables[i].DataTypeNodeId))
                {
                    return false;
                }

                // An array member needs a UA member that is itself an array with ValueRank equal
                // to its dimension count, for example 2 for a two-dimensional symbol array. Scalar
                // symbol members are not checked against the UA rank.
                if (scMemberVariables[i].MatchingTypeNodeId.Dimensions != null &&
                    scMemberVariables[i].MatchingTypeNodeId.Dimensions.Count > 0)
                {
                    if (uaMemberVariables[i].ValueRank == -1)
                    {
                        return false;
                    }

                    // Does also match for min index == 1 and Opc.Ua.ValueRanks.OneDimension
                    if (scMemberVariables[i].MatchingTypeNodeId.Dimensions.Count !=
                        uaMemberVariables[i].ValueRank)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Gets the eligible information enumeration model nodes for mapping recursive.
        /// </summary>
        /// <param name="list">The list.</param>
        /// <param name="dictScMappingMemberVariable">scMemberVariables dictionary</param>
        /// <param name="uaNode">The ua node.</param>
        /// <param name="nodePath">The node path.</param>
        private void GetEligibleInformationEnumerationModelNodesForMappingRecursive(
            ICollection<EligibleMappingNode> list,
            Dictionary<string, string> dictScMappingMemberVariable,
            UaNodeModel uaNode,
            string nodePath)
        {
            // Walks the UA tree for enumeration candidates. A variable whose data type's direct
            // parent is Enumeration is compared with the symbol's values and, outside namespace 0,
            // added when they match.
            string uaDataType = (uaNode as UaVariableModel)?.DataType.ToString();
            if (!string.IsNullOrWhiteSpace(uaDataType))
            {
                UaDataTypeModel uaDataTypeNode = CurrentInformationModelProject.GetUaNodeModel(uaDataType) as UaDataTypeModel;
                // Only data types whose direct parent is Enumeration are considered; data types
                // further down that chain are not.
                if (uaDataTypeNode != null && uaDataTypeNode.ParentId == BaseNodesetInfo.BaseDataTypes.Enumeration)
                {
                    var uaMemberVariables = new List<UaMappingMemberVariable>();
                    CollectAllMemberVariablesOfUaDataType(CurrentInformationModelProject, uaMemberVariables, 0, uaDataTypeNode);

                    if (uaNode is UaVariableModel variableModel && variableModel.NodeId.NamespaceIndex > 0 && IsMatchingEnum(dictScMappingMemberVariable, uaMemberVariables))
                    {
                        list.Add(
                          new EligibleMappingNode
                          {
                              NodeId = uaNode.NodeId.Key,
                              NodePathFromRoot = nodePath
                          });
                    }
                }
            }

            // Recursion continues only through objects, so variables nested under variables are
            // not visited.
            if (!(uaNode is UaObjectModel uaObjectModel))
            {
                return;
            }

            if (!uaObjectModel.HasChild)
            {
                return;
            }

            foreach (UaNodeModel uaChild in uaObjectModel.ChildNodes)
            {
                this.GetEligibleInformationEnumerationModelNodesForMappingRecursive(
                    list,
                    dictScMappingMemberVariable,
                    uaChild,
                    $"{nodePath}/{uaChild.NodeId}");
            }
        }

        /// <summary>
        /// Get All UaEnumeration Types
        /// </summary>
        /// <param name="list">The list.</param>
        /// <param name="uaParent">The UaParent Node.</param>
        private static void GetAllUaEnumerationTypes(
            Dictionary<string, UaDataTypeModel> list,
            UaNodeModel uaParent)
        {
            // Collects every data type node at any depth below uaParent, keyed by node ID string.
            // Recursion also goes through children that are not data types.
            if (uaParent == null || !uaParent.HasChild)
            {
                return;
            }
            foreach(UaNodeModel child in uaParent.ChildNodes)
            {
                if (child is UaDataTypeModel uaDataTypeModel)
                {
                    list.Add(uaDataTypeModel.NodeId.ToString(), uaDataTypeModel);
                }

                GetAllUaEnumerationTypes(list, child);
            }
        }

        /// <summary>
        /// Gets the eligible structure data information model nodes for mapping recursive.
        /// </summary>
        /// <param name="list">The list.</param>
        /// <param name="uaParentNode">The ua parent node.</param>
        /// <param name="nodePath">The node path.</param>
        /// <param name="matchingTypeNodeIds">The matching information model data types.</param>
        /// <param name="valueRank">The value rank.</param>
        private void GetEligibleStructureDataInformationModelNodesForMappingRecursive(
            ICollection<EligibleMappingNode> list,
            UaNodeModel uaParentNode,
            string nodePath,
            Dictionary<string, UaDataTypeModel> matchingTypeNodeIds,
            int valueRank)
        {
            // Same walk order as the base-type search, but a match means the variable's data type
            // is one of the structure data types found earlier.
            if (uaParentNode.NodeClass == "Object" || uaParentNode.NodeClass == "Variable")
            {
                if (uaParentNode.HasChild)
                {
                    foreach (UaNodeModel uaNodeModel in uaParentNode.ChildNodes)
                    {
                        this.GetEligibleStructureDataInformationModelNodesForMappingRecursive(
                            list,
                            uaNodeModel,
                            $"{nodePath}/{uaNodeModel.NodeId}",
                            matchingTypeNodeIds,
                            valueRank);
                    }
                }
            }

            if (uaParentNode.NodeId.NamespaceIndex <= 0 || uaParentNode.NodeClass != "Variable")
            {
                return;
            }

            var uaVariable = uaParentNode as UaVariableModel;
            if (uaVariable == null)
            {
                return;
            }

            // ValueRank must equal the symbol's rank: -1 for a scalar and N for an N-dimensional
            // array.
            if (matchingTypeNodeIds.ContainsKey(uaVariable.DataType.Key) &&
                uaVariable.ValueRank == valueRank)
            {
                list.Add(
                    new EligibleMappingNode
                    {
                        NodeId = uaParentNode.NodeId.Key,
                        NodePathFromRoot = nodePath
                    });
            }
        }

        /// <summary>
        /// Internal data for a mapping name.
        /// </summary>
        private class MatchingTypeNodeId
        {
            /// <summary>
            /// The node identifier for the mapping name.
            /// </summary>
            public string NodeId
            {
                // Namespace-0 node ID string taken from the IEC table, or the String ID for sized
                // strings.
                get;
                set;
            }

            /// <summary>
            /// Array dimensions for arrays.
            /// </summary>
            public List<UaMappingVariableArrayDimension> Dimensions
            {
                // Null for scalars. For arrays it holds one entry per bound pair, and its count is
                // compared with UA ValueRank.
                get;
                set;
            }
        }
    }
}
