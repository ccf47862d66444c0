/*
 * Turns a deserialized symbol configuration into view-model trees. ParseTypes maps the XML type
 * list to ScTypeModel objects, and ParseNodes needs that list to build the node tree, so types
 * must be parsed first. Each XML node becomes an ScNodeModel with Name, Access and Comment
 * attributes. When the node's type name is found in the list, SetType adds a Type attribute and
 * ParseTypeNodes expands the node: structured user-defined types grow child nodes for their
 * elements, recursing through SetType, while simple types add size and layout data as child
 * attributes of the Type attribute. Nesting is recorded through ParentNode, ChildNodes and a
 * dotted NamePath.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using DataSource.SymbolConfiguration.Persistence.Interface.SerializationModel;
using Lanrovel.OpcUaModel.SymbolConfiguration.ViewModel;

namespace Lanrovel.OpcUaModel.SymbolConfiguration.Project
{
    internal class Parser
    {
        /// <summary>
        /// May be null; both public methods then return an empty list.
        /// </summary>
        private readonly Symbolconfiguration _symbolConfiguration;

        public Parser(Symbolconfiguration symbolConfiguration)
        {
            _symbolConfiguration = symbolConfiguration;
        }

        /// <summary>
        /// Returns a flat list with every node of the XML node tree, nested ones included; nodes
        /// created by expanding a user-defined type are reachable only through ChildNodes.
        /// </summary>
        public IEnumerable<ScNodeModel> ParseNodes(IEnumerable<ScTypeModel> types)
        {
            var result = new List<ScNodeModel>();
            var xmlNodeList = _symbolConfiguration?.NodeList;
            if (xmlNodeList != null)
            {
                // The types are materialized once, so every recursive lookup searches the same
                // list.
                ParseNodes(xmlNodeList, result, types.ToList());
            }

            return result;
        }

        /// <summary>
        /// Recursive worker: parentNode is null for top-level nodes and is the enclosing model for
        /// nested XML nodes.
        /// </summary>
        private static void ParseNodes(Node[] xmlNodeList, List<ScNodeModel> nodes, List<ScTypeModel> types, ScNodeModel parentNode = null)
        {
            foreach (var xmlNode in xmlNodeList)
            {
                // NamePath is the parent's full symbol path plus a dot, e.g. child x under root
                // Main gets NamePath "Main." and SymbolPath "Main.x".
                var nodeModel = new ScNodeModel { Name = xmlNode.name, NamePath = parentNode == null ? string.Empty : parentNode.NamePath + parentNode.Name + "." };

                // Any other access value, null included, leaves Access at its default None.
                switch (xmlNode.access)
                {
                    case "Read":
                        nodeModel.Access = ScNodeModel.VarAccess.Read;
                        break;

                    case "Write":
                        nodeModel.Access = ScNodeModel.VarAccess.Write;
                        break;

                    case "ReadWrite":
                        nodeModel.Access = ScNodeModel.VarAccess.ReadWrite;
                        break;
                }

                nodeModel.Attributes.Add(new ScNodeAttribute(AttributeNames.Name, xmlNode.name ?? ""));
                // The raw access string is stored as given, even when it matched no enum value.
                nodeModel.Attributes.Add(new ScNodeAttribute(AttributeNames.Access, xmlNode.access));

                // Every comment is followed by a newline, so comments "a" and "b" give "a",
                // newline, "b", newline; a node without comments gets an empty string.
                var commentsString = string.Empty;
                if (xmlNode.Comment != null)
                {
                    foreach (var xmlComment in xmlNode.Comment)
                    {
                        commentsString += xmlComment.Value + Environment.NewLine;
                    }
                }
                nodeModel.Attributes.Add(new ScNodeAttribute(AttributeNames.Comment, commentsString));

                // Top-level nodes get no ParentNode and appear only in the flat result list.
                if (parentNode != null)
                {
                    nodeModel.ParentNode = parentNode;
                    parentNode.ChildNodes.Add(nodeModel);
                }

                // Runs before nested XML nodes are parsed, so any type-derived children come first
                // in ChildNodes.
                var typeString = xmlNode.type;
                SetType(nodeModel, typeString, types);

                if (xmlNode.Node1 != null)
                {
                    ParseNodes(xmlNode.Node1, nodes, types, nodeModel);
                }

                // Added after its nested nodes, so in the flat list children come before their
                // parent.
                nodes.Add(nodeModel);
            }
        }

        /// <summary>
        /// Returns an empty list when the configuration or its type list is null; XML types of any
        /// other kind are skipped, and XML order is kept.
        /// </summary>
        public IEnumerable<ScTypeModel> ParseTypes()
        {
            var types = new List<ScTypeModel>();
            var xmlTypeList = _symbolConfiguration?.TypeList;
            if (xmlTypeList != null)
            {
                foreach (var xmlType in xmlTypeList)
                {
                    // Independent checks, not else-if: every kind the object matches adds its own
                    // model.
                    if (xmlType is TypeSimple simpleType)
                    {
                        types.Add(ParseTypeSimple(simpleType));
                    }

                    if (xmlType is TypeArray arrayType)
                    {
                        types.Add(ParseTypeArray(arrayType));
                    }

                    if (xmlType is TypeUserDef userDefType)
                    {
                        types.Add(ParseTypeUserDef(userDefType));
                    }

                    if (xmlType is TypeCallable callableType)
                    {
                        types.Add(ParseTypeCallable(callableType));
                    }
                }
            }

            return types;
        }

        /// <summary>
        /// Only the name and the base type name are copied.
        /// </summary>
        private static ScTypeModel ParseTypeArray(TypeArray xmlTypeArray)
        {
            return new ScArrayTypeModel
            {
                Name = xmlTypeArray.name,
                BaseType = xmlTypeArray.basetype
            };
        }

        private static ScTypeModel ParseTypeCallable(TypeCallable xmlTypeCallable)
        {
            return new ScCallableTypeModel
            {
                Name = xmlTypeCallable.name
            };
        }

        /// <summary>
        /// Expands a node by its resolved type: structured user-defined types add element child
        /// nodes, and simple types add details under the node's Type attribute; other types add
        /// nothing.
        /// </summary>
        private static void ParseTypeNodes(ScNodeModel nodeModel, ScTypeModel type, List<ScTypeModel> types)
        {
            if (type is ScUserDefTypeModel userDefType)
            {
                // For any other POU class, neither child nodes nor BaseType are set.
                if (userDefType.Xml.pouclass == "FUNCTION_BLOCK" || userDefType.Xml.pouclass == "STRUCTURE" || userDefType.Xml.pouclass == "UNION")
                {
                    if (userDefType.Xml.UserDefElement != null)
                    {
                        foreach (var xmlUserDefElement in userDefType.Xml.UserDefElement)
                        {
                            // A blank vartype maps to None, the three known keywords to their
                            // values, and anything else to Other.
                            var nodeVarType = ScNodeModel.IecDeclVarType.None;
                            if (string.IsNullOrWhiteSpace(xmlUserDefElement.vartype))
                            {
                                nodeVarType = ScNodeModel.IecDeclVarType.None;
                            }
                            else if (xmlUserDefElement.vartype == "VAR")
                            {
                                nodeVarType = ScNodeModel.IecDeclVarType.Var;
                            }
                            else if (xmlUserDefElement.vartype == "VAR_INPUT")
                            {
                                nodeVarType = ScNodeModel.IecDeclVarType.VarInput;
                            }
                            else if (xmlUserDefElement.vartype == "VAR_OUTPUT")
                            {
                                nodeVarType = ScNodeModel.IecDeclVarType.VarOutput;
                            }
                            else
                            {
                                nodeVarType = ScNodeModel.IecDeclVarType.Other;
                            }

                            // Unlike vartype, an unknown access string stays None rather than
                            // becoming Other.
                            var access = ScNodeModel.VarAccess.None;
                            if (xmlUserDefElement.access == "ReadWrite")
                            {
                                access = ScNodeModel.VarAccess.ReadWrite;
                            }
                            else if (xmlUserDefElement.access == "Read")
                            {
                                access = ScNodeModel.VarAccess.Read;
                            }
                            else if (xmlUserDefElement.access == "Write")
                            {
                                access = ScNodeModel.VarAccess.Write;
                            }

                            // Same path rule as XML nodes, e.g. element Count under node Main.Fb
                            // gets NamePath "Main.Fb.".
                            var childNodeModel = new ScNodeModel
                            {
                                Name = xmlUserDefElement.iecname,
                                NamePath = nodeModel.NamePath + nodeModel.Name + ".",
                                ParentNode = nodeModel,
                                InheritedFrom = xmlUserDefElement.inherited_from,
                                VarType = nodeVarType,
                                Access = access,
                            };
                            // Resolving the element's type can expand it again, so nested
                            // structures become deeper child nodes.
                            SetType(childNodeModel, xmlUserDefElement.type, types);
                            // Element nodes go only into ChildNodes, not into the flat list built
                            // by ParseNodes.
                            nodeModel.ChildNodes.Add(childNodeModel);
                        }
                    }

                    // Set only when the XML value is not blank; otherwise the node keeps its
                    // earlier BaseType.
                    if ((!string.IsNullOrWhiteSpace(userDefType.Xml.basetype)))
                    {
                        nodeModel.BaseType = userDefType.Xml.basetype;
                    }
                }
            }

            if (type is ScSimpleTypeModel simpleType)
            {
                // Finds the Type attribute that SetType has just added to this node.
                var typeAttribute = nodeModel.Attributes.FirstOrDefault(attribute => attribute.Name == AttributeNames.Type);
                if (typeAttribute != null)
                {
                    typeAttribute.ChildAttributes.Add(new ScNodeAttribute(AttributeNames.IecName, simpleType.IecName));
                    typeAttribute.ChildAttributes.Add(new ScNodeAttribute(AttributeNames.TypeClass, simpleType.TypeClass));
                    typeAttribute.ChildAttributes.Add(new ScNodeAttribute(AttributeNames.Size, simpleType.Size));
                    typeAttribute.ChildAttributes.Add(new ScNodeAttribute(AttributeNames.BitOffset, simpleType.BitOffset));
                    typeAttribute.ChildAttributes.Add(new ScNodeAttribute(AttributeNames.SwapSize, simpleType.SwapSize));
                }
            }
        }

        private static ScTypeModel ParseTypeSimple(TypeSimple xmlTypeSimple)
        {
            return new ScSimpleTypeModel
            {
                Name = xmlTypeSimple.name,
                Size = xmlTypeSimple.size,
                SwapSize = xmlTypeSimple.swapsize,
                TypeClass = xmlTypeSimple.typeclass,
                IecName = xmlTypeSimple.iecname,
                BitOffset = xmlTypeSimple.bitoffset
            };
        }

        /// <summary>
        /// The whole XML object is kept so its elements can be expanded later for each node that
        /// uses this type.
        /// </summary>
        private static ScTypeModel ParseTypeUserDef(TypeUserDef xmlTypeUserDef)
        {
            return new ScUserDefTypeModel
            {
                Name = xmlTypeUserDef.name,
                Xml = xmlTypeUserDef
            };
        }

        /// <summary>
        /// A null or empty type name, or a name missing from the list, leaves the node unchanged.
        /// </summary>
        private static void SetType(ScNodeModel nodeModel, string type, List<ScTypeModel> types)
        {
            if (!string.IsNullOrEmpty(type))
            {
                // Matching is by exact, case-sensitive name; with duplicate names the first parsed
                // type wins.
                var typeModel = types.FirstOrDefault(t => t.Name == type);
                if (typeModel != null)
                {
                    var typeAttribute = new ScNodeAttribute(AttributeNames.Type, typeModel.Name);
                    nodeModel.Attributes.Add(typeAttribute);
                    ParseTypeNodes(nodeModel, typeModel, types);
                }
            }
        }
    }
}
