using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ELREVIA.OpcUaDataModel.Domain.IecTypeMapping;
using ELREVIA.OpcUaDataModel.Domain.OpcUaInformationModel;
using ELREVIA.OpcUaDataModel.Domain.PlcInformationModel;
using Opc.Ua;

namespace ELREVIA.OpcUaDataModel.Domain.IecObjectCreation
{
    internal class IecTypeDeclarationCreator
    {
        private readonly PlcInformationModel.PlcInformationModel PlcModel;
        private readonly InformationModel UaModel;

        private readonly IecIdentifierCreator _iecNameCreator = new IecIdentifierCreator();

        public readonly HashSet<VariableTypeCreationRequest> VariableTypesToCreate = new HashSet<VariableTypeCreationRequest>();

        internal IecTypeDeclarationCreator(PlcInformationModel.PlcInformationModel plcModel, InformationModel uaModel)
        {
            PlcModel = plcModel;
            UaModel = uaModel;
        }

        public string GetIecTypeNameForDeclaration(PlcModelTypeMemberNode node, bool bAllowVarLenArray)
        {
            string baseTypeName;

            var kind = IecTypeMappingService.Instance.KindOf(UaModel, node);
            if (kind == KindOfIecType.Simple)
            {
                baseTypeName = GetIecTypeNameOfSimpleDatatype(node);
            }
            else
            {
                var memberTypeNode = PlcModel.TypeNodeForId(node.PlcModelTypeId);
                baseTypeName = memberTypeNode?.Name != null
                    ? _iecNameCreator.EscapedIdentifier(memberTypeNode.Name)
                    : Strings.IecTypeDeclarations_UnknownType;
            }

            var propertyMemberNode = PlcModel.MemberNodeForId(node.Id);
            var memberNodeDimensionality = propertyMemberNode.Dimensionality;
            string iecTypeName = IecTypeMappingService.Instance.MapDimensionalityToIecDataType(baseTypeName,
                propertyMemberNode.Dimensionality, bAllowVarLenArray);

            var variableTypeNode = node.GetVariableType(PlcModel);
            if (variableTypeNode != null)
            {
                iecTypeName =
                    ConvertToVariableTypeDeclaration(baseTypeName, memberNodeDimensionality, variableTypeNode);
            }

            return iecTypeName;
        }

        private string ConvertToVariableTypeDeclaration(string baseTypeName,
            OpcDimensionality? dimensionality,
            PlcModelTypeNode variableTypeNode)
        {
            var propertyTypeName = variableTypeNode.Name != null
                ? _iecNameCreator.EscapedIdentifier(variableTypeNode.Name)
                : Strings.IecTypeDeclarations_UnknownType;

            var valueIsArray = false;
            var valueTypeName = baseTypeName;
            if (dimensionality != null && dimensionality.IsArray)
            {
                valueIsArray = true;
                valueTypeName = "ARRAY_OF_" + baseTypeName;
            }

            var typeName = _iecNameCreator.EscapedIdentifier(valueTypeName + "_With_" + propertyTypeName);
            VariableTypesToCreate.Add(new VariableTypeCreationRequest(typeName, propertyTypeName, baseTypeName,
                dimensionality));

            return valueIsArray ? $"{typeName}<__ARRAY_SIZE__>" : typeName;
        }

        private string GetIecTypeNameOfSimpleDatatype(PlcModelTypeMemberNode node)
        {
            string iecTypeName;

            var languageModelTypeInfo = (ITypeInfo4) APEnvironment.LMServiceProvider.CreatorService.TypeInfo;
            if (node.IecTypeClass != TypeClass.Any)
            {
                // Simple datatypes built into the IEC language
                iecTypeName = languageModelTypeInfo.GetIecName(node.IecTypeClass);
            }
            else
            {
                var uaType = UaModel.NodeForId(node.TypeNodeId);
                if (NodeTypeService.Instance.NodeNeedsDatatypeFromIecUaStack(UaModel, uaType))
                {
                    // Simple datatypes from IEC UA stack library
                    iecTypeName = "OpcUa_" + uaType.BrowseName.Name;
                }
                else
                {
                    iecTypeName = Strings.IecTypeDeclarations_UnknownType + " (* " + uaType.DisplayName + " *)";
                }
            }

            return iecTypeName;
        }

        internal void AttributesForUaTypeMapping(PlcModelTypeNode node, LStringBuilder stb)
        {
            // Add attribute to identify FB as mapping of UA type
            stb.AppendLine("{attribute 'opcua.mapping.type'}");
            stb.AppendLine($"{{attribute 'opcua.mapping.modeluri' := '{PlcModel.InformationModelId.ModelUri}'}}");
            stb.AppendLine($"{{attribute 'opcua.mapping.publicationdate' := '" +
                           PlcModel.InformationModelId.PublicationDate.ToString(CultureInfo.InvariantCulture) + "'}");
            stb.AppendLine(
                string.Format("{{attribute '{0}' := '{1}'}}", "opcua.mapping.nodeid",
                    node.TypeNodeId));
        }

        internal VarDeclarationList CreateVarDeclarationList(PlcModelTypeNode node)
        {
            var plcNodeSemanticalModelSource = UaModel.NodeForId(node.TypeNodeId);

            var filteredChildren =
                node.MemberIds.Select(PlcModel.MemberNodeForId)
                    .Where(child => IsVariable(child))
                    .Where(child => child.IsEnabled);

            var childrenDictFlat = NodeExpansionService.Instance.ComponentsOfTypeNodeFlat(UaModel, plcNodeSemanticalModelSource)
                .ToDictionary(addr => addr.DisplayName, addr => (AddressSpaceNode) addr);

            var isInputArguments = node.Name == "InputArguments";

            var identifierCreator = new IecIdentifierCreator();
            var varDeclarationList = new VarDeclarationList();
            foreach (var plcNodeType in filteredChildren)
            {
                AddressSpaceNode plcNodeSemanticalModelDestination = childrenDictFlat.TryGetValue(plcNodeType.Name, out var result) ? result : null;

                var attributeList = new List<string>();
                
                if (plcNodeType.IsInstanceForPlaceholder)
                {
                    var placeholderNode = PlcModel.MemberNodeForId(plcNodeType.InstanceOfPlaceholderId);
                    attributeList.Add("{attribute 'opcua.mapping.member.placeholder' := '" +
                                      placeholderNode.Name + "'}");
                }

                var hasUaProperty = plcNodeType.NodeClass == NodeClass.Variable &&
                                     plcNodeType.AccessLevel != NodeAccessLevelType.None &&
                                     plcNodeType.AccessLevel != NodeAccessLevelType.CurrentRead;
                var cleanIdentifier = identifierCreator.EscapedUniqueIdentifier(plcNodeType.Name);


                if (cleanIdentifier != plcNodeType.Name)
                {
                    attributeList.Add("{attribute 'opcua.mapping.member.name' := '" +
                                      plcNodeType.Name + "'}");
                }

                if (hasUaProperty)
                {
                    attributeList.Add("{attribute 'opcua.mapping.member.accesslevel' := '" +
                                      AttributeHandling.Instance.NodeAccessLevelToString(
                                          plcNodeType.AccessLevel) + "'}");
                }

                var attributes = attributeList;
                var name = cleanIdentifier;

                var datatypeOfPlcType = plcNodeSemanticalModelDestination;

                var memberType = GetIecTypeNameForDeclaration(plcNodeType, isInputArguments);

                varDeclarationList.VarDeclarations.Add(
                    new VarDeclaration
                    {
                        SourceNode = plcNodeType,
                        SourceInstanceAsn = datatypeOfPlcType,
                        Attributes = attributes,
                        Name = name,
                        Type = memberType
                    }
                );
            }

            return varDeclarationList;
        }

        private bool IsVariable(PlcModelTypeMemberNode child)
        {
            return child.NodeClass != NodeClass.Method && !child.IsEvent;
        }
    }
}
