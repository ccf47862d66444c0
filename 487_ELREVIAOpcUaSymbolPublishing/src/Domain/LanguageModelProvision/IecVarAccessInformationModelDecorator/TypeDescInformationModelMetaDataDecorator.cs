/*
 * Walks an IEC type description tree and attaches OPC UA metadata, such as type ids, encoding ids,
 * argument node ids and member names and type definitions, taken from the information model.
 * DecorateWithInformationModelMetadata dispatches on the type class. Structs, POUs and enums get
 * type-level metadata, arrays and UA property wrappers recurse into their base type, and methods
 * look up their argument components. For user-defined types and enums, each member is matched by
 * its OPC UA name against the components of the UA type node, and recursion continues into the
 * member's type with the node that was found. Every IEC signature is resolved through the compiled
 * global scope built in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Opc.Ua;

using ELREVIA.OpcUaDataModel.Domain.OpcUaInformationModel;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

using ELREVIA.OpcUaSymbolPublishing.Domain.IecLanguageModel;
using ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess;
using ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccessInformationModelDecorator.TypeMemberProvider;
using ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess.Nodes;
using ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess.TypeDescription;

namespace ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccessInformationModelDecorator
{
    internal class TypeDescInformationModelMetadataDecorator
    {
        /// <summary>
        /// Information model used for every node lookup, type id resolution and node expansion in
        /// this class.
        /// </summary>
        private readonly IInformationModel _informationModel;
        /// <summary>
        /// Namespace index put into browse names built here, for placeholder members and for
        /// members created under folders.
        /// </summary>
        private readonly ushort _appNamespaceIdx;

        /// <summary>
        /// Global scope of the compiled application, indexed by CompiledSignatureId to get the IEC
        /// signature behind a type description.
        /// </summary>
        private readonly IScope5 _scope;

        /// <summary>
        /// The typificator for appGuid is fetched and the global scope created once here, so later
        /// decoration calls share one scope.
        /// </summary>
        internal TypeDescInformationModelMetadataDecorator(IInformationModel model, Guid appGuid, ushort appNamespaceIdx)
        {
            _informationModel = model;

            ILMCompiledApplicationTypification iecTypification = APEnvironment.LMServiceProvider.CompileService.GetTypificator(appGuid);
            _scope = (IScope5)iecTypification.CreateGlobalScope();
            _appNamespaceIdx = appNamespaceIdx;
        }

        internal void DecorateWithInformationModelMetadata(IIecVarAccessTypeDesc typeDesc, IAddressSpaceNode uaTypeNode)
        {
            // A description that already has metadata is not processed again, which also ends
            // recursion into shared types. A type that produced no metadata, for example because
            // no type id resolved, is walked again each time it is reached.
            if (typeDesc.Metadata != null) { return; }

            // These casts are done up front; each gives null unless typeDesc has that concrete
            // type, and the branches below also check TypeClass.
            TypeDescEnum typeDescEnum = typeDesc as TypeDescEnum;
            TypeDescArray typeDescArray = typeDesc as TypeDescArray;
            TypeDescVarLenArray typeDescVarLenArray = typeDesc as TypeDescVarLenArray;

            // User-defined types are a struct, a POU or a UA properties wrapper. The wrapper
            // passes the same UA node on to its base type, while member decoration below still
            // runs on the wrapper itself.
            if (TypeClass.Userdef == typeDesc.TypeClass)
            {
                var typeDescStruct = typeDesc as TypeDescStruct;
                if (typeDescStruct != null)
                {
                    CreateMetadataForStruct(typeDescStruct);
                }
                else
                {
                    var typeDescPou = typeDesc as TypeDescPou;
                    if (typeDescPou != null)
                    {
                        CreateMetadataForPou(typeDescPou);
                    }
                    else
                    {
                        var typeDescUAProps = typeDesc as TypeDescUAProperties;
                        if (typeDescUAProps != null)
                        {
                            // The wrapper gets no metadata of its own; only its base description
                            // is decorated here.
                            DecorateWithInformationModelMetadata(typeDescUAProps.BaseTypeDesc, uaTypeNode);
                        }
                    }
                }

                // Members are only decorated when a UA type node is available, as in the enum branch.
                if (uaTypeNode != null)
                {
                    CreateMetadataForMembers(typeDesc as TypeDescUserDef, uaTypeNode);
                }
            }
            else if (typeDescEnum != null && TypeClass.Enum == typeDesc.TypeClass)
            {
                CreateMetadataForEnum(typeDescEnum);

                if (uaTypeNode != null)
                {
                    CreateMetadataForMembers(typeDescEnum, uaTypeNode);
                }
            }
            else if (typeDescArray != null && TypeClass.Array == typeDesc.TypeClass)
            {
                // An array has no metadata of its own; its element type is decorated against the
                // same UA node. The variable-length case below works the same way.
                DecorateWithInformationModelMetadata(typeDescArray.BaseTypeDesc, uaTypeNode);
            }
            else if (typeDescVarLenArray != null && TypeClass.VarArray == typeDesc.TypeClass)
            {
                DecorateWithInformationModelMetadata(typeDescVarLenArray.BaseTypeDesc, uaTypeNode);
            }
            else if (TypeDescClass.Method == typeDesc.TypeDescClass)
            {
                CreateMetadataForMethod((TypeDescMethod)typeDesc);
            }

        }

        /// <summary>
        /// Metadata is set only when a UA type id resolves. The encoding id is the DataType's
        /// binary encoding, or empty when there is none.
        /// </summary>
        private void CreateMetadataForStruct(TypeDescStruct typeDescDut)
        {
            string typeId = OpcUaTypeIdFor(typeDescDut);

            if (!string.IsNullOrEmpty(typeId))
            {
                var metadata = new TypeDescMetadata
                {
                    TypeId = typeId,
                    EncodingId = GetBinaryEncodingIdForStructure(typeId)
                };

                typeDescDut.Metadata = metadata;
            }
        }

        /// <summary>
        /// A POU gets only a type id; EncodingId is not assigned.
        /// </summary>
        private void CreateMetadataForPou(TypeDescPou typeDescPou)
        {
            string typeId = OpcUaTypeIdFor(typeDescPou);

            if (!string.IsNullOrEmpty(typeId))
            {
                var metadata = new TypeDescMetadata
                {
                    TypeId = typeId,
                };

                typeDescPou.Metadata = metadata;
            }
        }

        /// <param name="typeDesMethod">has the signature and the OpcUa type node of the method</param>
        private void CreateMetadataForMethod(TypeDescMethod typeDesMethod)
        {
            // The resolved type id names the UA method node whose components are scanned below.
            string typeId = OpcUaTypeIdFor(typeDesMethod);

            if (!string.IsNullOrEmpty(typeId))
            {
                string inputArgsId;
                // Both ids start as the formatted null NodeId, so a method node with no
                // InputArguments or OutputArguments component still gets usable metadata.
                string outputArgsId = inputArgsId = NodeId.Null.Format();
                var nodeExpansionService = APEnvironment.NodeExpansionService;
                var nodeForTypeId = _informationModel.NodeForId(typeId);
                // Every component found on the method type node is passed on to argument
                // decoration, whatever its browse name.
                foreach (var argsNode in nodeExpansionService.ComponentsOfTypeNodeFlat(_informationModel, nodeForTypeId))
                {
                    // The browse name is parsed so the comparison uses the bare name without its
                    // namespace prefix.
                    QualifiedName qualifiedArgsNode = QualifiedName.Parse(argsNode.BrowseNameFormatted);
                    if ("InputArguments" == qualifiedArgsNode.Name)
                    {
                        inputArgsId = argsNode.NodeIdFormatted;
                    }
                    else if ("OutputArguments" == qualifiedArgsNode.Name)
                    {
                        outputArgsId = argsNode.NodeIdFormatted;
                    }

                    CreateMetadataForMethodArguments(typeDesMethod, _informationModel.NodeForId(argsNode.NodeIdFormatted));
                }

                // Metadata is attached even when neither argument component was found, with both
                // ids left at the null NodeId.
                var metadata = new TypeDescMethodMetadata(inputArgsId, outputArgsId);

                typeDesMethod.Metadata = metadata;
            }
        }

        /// <summary>
        /// Builds a map from UA argument name to argument data type node. Each IEC member of the
        /// method signature is then mapped to its UA name and looked up in that map. Arguments with
        /// no match are skipped and keep no metadata.
        /// </summary>
        private void CreateMetadataForMethodArguments(TypeDescUserDef typeDescMethod, IAddressSpaceNode argumentsNode)
        {
            var methodArgumentsByName = MethodArgumentsByName(argumentsNode);

            // The method's own IEC signature, indexed below by argument name to get the variable
            // that carries any name mapping.
            var iecSignature = _scope[typeDescMethod.CompiledSignatureId];
            // match args from IEC signature with the args available in the information model
            foreach (ITypeDescMember tddArg in typeDescMethod.Members)
            {
                // get the OpcUa name of the argument
                string uaArgName = ObjectTypeMemberProvider.MapIecNameToUaName(iecSignature[tddArg.Name]);

                IAddressSpaceNode aspNode;
                // we can only create metadata where there is a corresponding OpcUa methodNode --> could be missing
                if (methodArgumentsByName.TryGetValue(uaArgName, out aspNode))
                {
                    // Recursion goes on with the argument's data type node as the UA type node, so
                    // struct or enum arguments get their members decorated.
                    DecorateWithInformationModelMetadata(tddArg.TypeDesc, aspNode);
                }
            }
        }

        /// <summary>
        /// Keys are compared case-insensitively with the invariant culture. When two arguments
        /// share a name, the later one wins because the indexer overwrites. Values are the argument
        /// data type nodes, not the argument nodes.
        /// </summary>
        private LDictionary<string, IAddressSpaceNode> MethodArgumentsByName(IAddressSpaceNode argumentsNode)
        {
            var nodeExpansionService = APEnvironment.NodeExpansionService;
            var arguments = nodeExpansionService.ArgumentsOfMethod(_informationModel, argumentsNode);
            var methodArgumentsByName = new LDictionary<string, IAddressSpaceNode>(System.StringComparer.InvariantCultureIgnoreCase);
            foreach (var arg in arguments)
            {
                methodArgumentsByName[arg.Name] = _informationModel.NodeForId(arg.DataTypeIdFormatted);
            }

            return methodArgumentsByName;
        }

        /// <summary>
        /// The signature is resolved from the scope and handed to the language model service. A
        /// null or empty result means there is no UA type, and callers then set no metadata.
        /// </summary>
        private string OpcUaTypeIdFor(TypeDescUserDef typeDescUserDef)
        {
            ISignature iecSignature = _scope[typeDescUserDef.CompiledSignatureId];
            return IecLanguageModelService.Instance.OpcUaTypeIdFor(iecSignature, _informationModel);
        }


        private void CreateMetadataForEnum(TypeDescUserDef typeDescDut)
        {
            // An enum without the opcua.mapping.nodeid attribute gets no metadata.
            ISignature iecSignature = _scope[typeDescDut.CompiledSignatureId];
            // there are two versions of attributes (opcua.mapping.nodeid, opcua.mapping.nodeid.formatted)
            // we decided to use the unformatted version and let the informationModel deserialize
            if (iecSignature.HasAttribute("opcua.mapping.nodeid"))
            {
                // The attribute value is converted by the information model into the node id
                // string stored as TypeId.
                string typeName = _informationModel.ToNodeId(iecSignature.GetAttributeValue("opcua.mapping.nodeid"));
                var metadata = new TypeDescMetadata
                {
                    TypeId = typeName,
                    EncodingId = string.Empty
                };

                typeDescDut.Metadata = metadata;
            }
        }

        /// <summary>
        /// The signature and UA node that supply member names may be swapped for a properties type.
        /// Each member is then matched, and the node returned for it drives the recursion into that
        /// member's type.
        /// </summary>
        private void CreateMetadataForMembers(TypeDescUserDef typeDescDut, IAddressSpaceNode asn)
        {
            ( ISignature userDefSign, IAddressSpaceNode typeAsn ) = GetIecSignatureContainingMemberVariables(typeDescDut, asn);

            // Without a signature there are no member names to match, so nothing below runs.
            if (userDefSign == null) { return; }

            IDictionary<string, IAddressSpaceNode> uaTypeMembersByName = OpcUaTypeMembersByName(typeAsn, userDefSign);

            foreach (ITypeDescMember tddMember in typeDescDut.Members)
            {
                IAddressSpaceNode nextAsn = CreateMetaDataForMember(asn, userDefSign, uaTypeMembersByName, tddMember);

                // nextAsn may be null. A null node skips member decoration in nested user-defined
                // and enum types, but their type-level metadata is still created.
                DecorateWithInformationModelMetadata(tddMember.TypeDesc, nextAsn);
            }
        }

        /// <summary>
        /// Decides the UA node and metadata for one member. A known UA type for the member's IEC
        /// type supplies a first type definition and next node. A matching component then overrides
        /// the next node and, for Variables, the type definition. Without a match, a member under a
        /// folder is described as an Object reached by Organizes, named with the member's UA name
        /// in the application namespace, but only when a known type definition was found.
        /// </summary>
        private IAddressSpaceNode CreateMetaDataForMember(IAddressSpaceNode asn,
                                         ISignature iecUserDefSign,
                                         IDictionary<string, IAddressSpaceNode> uaTypeMembersByName,
                                         ITypeDescMember typeDescMember)
        {
            // For method members iecVar stays null and the name comes from the method's
            // sub-signature.
            GetMemberNameInOpcUa(iecUserDefSign, typeDescMember, out string memberNameInUa, out IVariable iecVar);

            bool metadataShouldBeSet = false;
            IAddressSpaceNode uaMemberNode;

            IAddressSpaceNode typeDefinitionNode = null;
            IAddressSpaceNode nextNode = null;

            string uaMemberNodeBrowseName = string.Empty;
            string uaMemberNodeDisplayName = string.Empty;
            NodeClass uaMemberNodeClass = default;
            string uaMemberRefIdToParent = string.Empty;

            // check if the type of the variable is part of the information model
            ICompiledType concreteType = IecLanguageModelService.Instance.BaseTypeFor(iecVar?.CompiledType);
            if (IecLanguageModelService.Instance.IsUserDefType(concreteType, _scope, out ISignature userdefType))
            {
                if (ExportedUaTypeMemberProviderFactory.IsKnownUaType(userdefType, _informationModel, out IAddressSpaceNode typeDefNode))
                {
                    typeDefinitionNode = nextNode = typeDefNode;
                }
            }

            if (uaTypeMembersByName.TryGetValue(memberNameInUa, out uaMemberNode))
            {
                nextNode = uaMemberNode;
                uaMemberNodeClass = (NodeClass)uaMemberNode.NodeClassNumeric;

                IAddressSpaceNode typeDefMemberNode = APEnvironment.NodeTypeService.TypeDefinitionOfNode(_informationModel, uaMemberNode);

                // The component's own type definition replaces the known type only for Variable
                // nodes; Object and Method members keep the type found above.
                if (typeDefMemberNode != null && uaMemberNodeClass == NodeClass.Variable)
                {
                    typeDefinitionNode = typeDefMemberNode;
                }

                uaMemberRefIdToParent = uaMemberNode.ReferenceIdToParentFormatted;
                // Placeholder naming reads IEC attributes, so it needs the IEC variable; method
                // members take their names from the UA node.
                if (iecVar != null)
                {
                    CreateUaNodeName(iecVar, uaMemberNode, out uaMemberNodeBrowseName, out uaMemberNodeDisplayName);
                }
                else
                {
                    CreateUaNodeName(uaMemberNode, out uaMemberNodeBrowseName, out uaMemberNodeDisplayName);
                }

                metadataShouldBeSet = true;
            }
            else if (APEnvironment.NodeTypeService.IsFolder(_informationModel, asn))
            {
                // normally this branch should be reached if the folder contains a placeholder variable.
                // we will create the needed node by ourselves, it could also be missing completely which is not a problem.
                // the OpcUaProvider will handle the real opc node creation as soon as the companion specification part is downloaded.

                uaMemberNodeClass = NodeClass.Object;
                uaMemberRefIdToParent = Opc.Ua.ReferenceTypeIds.Organizes.Format();

                uaMemberNodeDisplayName = new LocalizedText(string.Empty, memberNameInUa).ToString();
                uaMemberNodeBrowseName = new QualifiedName(memberNameInUa, _appNamespaceIdx).ToString();

                // In a folder, metadata is written only when a known UA type was found, and
                // nextNode is then that type definition node.
                metadataShouldBeSet = typeDefinitionNode != null;
            }

            // When neither branch applies, the member's Metadata is left as it was.
            if (metadataShouldBeSet)
            {
                typeDescMember.Metadata = new NodeMetadata()
                {
                    NodeClass = uaMemberNodeClass,
                    DisplayNameFormatted = uaMemberNodeDisplayName,
                    BrowseNameFormatted = uaMemberNodeBrowseName,
                    TypeDefinitionId = typeDefinitionNode?.NodeIdFormatted ?? string.Empty,
                    ReferenceIdToParent = uaMemberRefIdToParent
                };
            }

            // Returns the matched component node, else the known type definition node, else null.
            return nextNode;
        }


        private (ISignature userDefSign, IAddressSpaceNode typeAsn) GetIecSignatureContainingMemberVariables(TypeDescUserDef typeDescDut, IAddressSpaceNode asn)
        {
            ISignature userDefSign = _scope[typeDescDut.CompiledSignatureId];
            IAddressSpaceNode typeAsn = asn;
            // When the node is a Variable whose IEC type supports UA properties, member names come
            // from the properties type signature and the components from the node's type
            // definition.
            if (asn.NodeClassNumeric == (ushort)NodeClass.Variable && VariableWithUAPropertiesSupport.Instance.IsIecTypeWithUAPropertiesSupport(userDefSign))
            {
                userDefSign = VariableWithUAPropertiesSupport.Instance.GetIecSignatureForPropertiesType(userDefSign, _scope);
                typeAsn = APEnvironment.NodeTypeService.TypeDefinitionOfNode(_informationModel, asn);
            }

            return (userDefSign, typeAsn);
        }

        private void GetMemberNameInOpcUa(ISignature iecUserDefSign, ITypeDescMember typeDescMember, out string memberNameInUa, out IVariable iecVar)
        {
            iecVar = null;

            // Method members are looked up as sub-signatures; all other members are looked up as
            // variables of the user-defined signature.
            if (typeDescMember.TypeDesc.TypeDescClass == TypeDescClass.Method)
            {
                ISignature subSign = iecUserDefSign.GetSubSignature(typeDescMember.Name);
                memberNameInUa = ObjectTypeMemberProvider.MapIecNameToUaName(subSign, _informationModel);
            }
            else
            {
                iecVar = iecUserDefSign[typeDescMember.Name];
                memberNameInUa = ObjectTypeMemberProvider.MapIecNameToUaName(iecVar);
            }
        }

        /// <summary>
        /// Returns the node id of the structure's binary encoding. It is empty when the node is not
        /// a DataType or has no binary encoding.
        /// </summary>
        private string GetBinaryEncodingIdForStructure(string OpcUaTypeId)
        {
            string encodingId = string.Empty;
            var asnType = _informationModel.NodeForId(OpcUaTypeId);
            if (asnType.NodeClassNumeric == (ushort)NodeClass.DataType)
            {
                encodingId = APEnvironment.NodeTypeService.BinaryEncodingOfStructure(_informationModel, asnType)?.NodeIdFormatted;
            }

            return encodingId ?? string.Empty;
        }

        private IDictionary<string, IAddressSpaceNode> OpcUaTypeMembersByName(IAddressSpaceNode opcUaTypeNode, ISignature iecUserDefSign)
        {
            // Delegates to the member provider, which decides which UA components count as
            // supported members for this IEC signature.
            return ObjectTypeMemberProvider.SupportedUaComponentsByName(opcUaTypeNode, iecUserDefSign, _informationModel);
        }

        private void CreateUaNodeName(IVariable iecVariable, IAddressSpaceNode uaComponentNode, out string browseName, out string displayName)
        {
            // A placeholder member gets a name built here instead of the component's names. It
            // uses the opcua.mapping.member.name attribute if present, otherwise the variable's
            // OrgName, with no locale and in the application namespace; with member.name Pump,
            // both names are built from Pump.
            if (iecVariable.HasAttribute("opcua.mapping.member.placeholder"))
            {
                string componentName;
                if (iecVariable.HasAttribute("opcua.mapping.member.name"))
                {
                    componentName = iecVariable.GetAttributeValue("opcua.mapping.member.name");
                }
                else
                {
                    componentName = iecVariable.OrgName;
                }

                displayName = new LocalizedText(string.Empty, componentName).ToString();
                browseName = new QualifiedName(componentName, _appNamespaceIdx).ToString();

                return;
            }

            CreateUaNodeName(uaComponentNode, out browseName, out displayName);
        }

        private void CreateUaNodeName(IAddressSpaceNode uaComponentNode, out string browseName, out string displayName)
        {
            // The display name is wrapped again with an empty locale; the browse name is copied as
            // already formatted.
            displayName = new LocalizedText(string.Empty, uaComponentNode.DisplayName).ToString();
            browseName = uaComponentNode.BrowseNameFormatted;
        }
    }
}
