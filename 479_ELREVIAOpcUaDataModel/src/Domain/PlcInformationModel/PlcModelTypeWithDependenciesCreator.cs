/*
 * Builds PLC type nodes and their member nodes from an OPC UA address space, registering each in
 * the shared PlcInformationModel with IDs from its NextId counter. A call to
 * AddTypeNodeWithMembers first finds or creates a type node, then, only if it was newly created,
 * fills its members through AddTypeMembers. That call branches into structure fields, object
 * components, methods, method-argument wrappers and event types, and each of these may call back
 * into AddTypeNodeWithMembers for nested user-defined types. Recursion ends because a type node is
 * registered before its members are filled, so a later lookup finds it and skips refilling it.
 * Object instances that need their own type node are held in _instancesInProgress while they are
 * being filled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ELREVIA.OpcUaDataModel.Domain.IecTypeMapping;
using ELREVIA.OpcUaDataModel.Domain.OpcUaInformationModel;
using ELREVIA.OpcUaDataModel.Infrastructure;
using Opc.Ua;

namespace ELREVIA.OpcUaDataModel.Domain.PlcInformationModel
{
    internal class PlcModelTypeWithDependenciesCreator
    {
        /// <summary>
        /// Reference types followed when collecting the members of an object or type: components,
        /// properties and organized children.
        /// </summary>
        private static readonly NodeId[] c_ComponentReferences = { ReferenceTypeIds.HasComponent, ReferenceTypeIds.HasProperty, ReferenceTypeIds.Organizes };
        /// <summary>
        /// Reference type followed to find the event types a node can emit.
        /// </summary>
        private static readonly NodeId[] c_EventReferences = { ReferenceTypeIds.GeneratesEvent };

        private readonly PlcInformationModel _plcModel;
        private readonly InformationModel _model;
        // Object instances whose unique type node is currently being filled, up the call stack.
        private readonly Dictionary<NodeId, PlcModelTypeNode> _instancesInProgress = new Dictionary<NodeId, PlcModelTypeNode>();


        public PlcModelTypeWithDependenciesCreator(PlcInformationModel plcModel, InformationModel model)
        {
            _plcModel = plcModel;
            _model = model;
        }


        /// <summary>
        /// Returns an existing or new type node for ofUaType, with its member list filled only when
        /// it was newly created. Because AddTypeNode registers the node before the members are
        /// added, a type that reaches itself again through its members finds that node and stops
        /// recursing. With bForceCreation set, a fresh node is always created and filled, even if
        /// one already exists for the same UA type.
        /// </summary>
        internal PlcModelTypeNode AddTypeNodeWithMembers(AddressSpaceNode ofUaType, string defaultIecName, bool bForceCreation = false)
        {
            var typeNode = AddTypeNode(ofUaType, defaultIecName, bForceCreation, out var bCreated);

            if (bCreated) //fail safe: we don't want to iterate in circles infinetly
                AddTypeMembers(ofUaType, typeNode);

            return typeNode;
        }

        internal PlcModelTypeNode AddTypeNode(AddressSpaceNode ofUaType, string defaultIecName, bool bForceCreation, out bool bCreated)
        {
            if (!bForceCreation)
            {
                // Reuses the first type node already mapped to the same expanded NodeId, so a
                // shared UA type gets exactly one PLC type unless creation is forced.
                var found = _plcModel.AllTypeNodesForUaNodeId(_model.ToExpandedNodeId(ofUaType.NodeId)).FirstOrDefault();
                if (found != null)
                {
                    bCreated = false;
                    return found;
                }
            }

            var opcNodeId = _model.ToExpandedNodeId(ofUaType.NodeId);
            // The name is made unique against existing type names, so a forced second node for the
            // same UA type receives a suffixed name.
            var typeNode = new PlcModelTypeNode(_plcModel.NextId(), GetUniqueDefaultInstanceNameFrom(defaultIecName),
                IecTypeMappingService.Instance.MapNodeClassToIecDataType(ofUaType, _model),
                opcNodeId, false);
            _plcModel.AddTypeNode(typeNode);
            bCreated = true;
            return typeNode;
        }

        /// <summary>
        /// Structures get their fields and enumerations get no members. All other nodes get their
        /// components and, when alarms and events are enabled, their generated event types. A null
        /// node leaves the type empty.
        /// </summary>
        private void AddTypeMembers(AddressSpaceNode ofType, PlcModelTypeNode instanceNode)
        {
            if (ofType == null)
                return;

            if (NodeTypeService.Instance.IsStructure(_model, ofType))
                AddStructureFields(ofType, instanceNode);
            else if (!NodeTypeService.Instance.IsEnumeration(_model, ofType))
            {
                AddObjectComponents(ofType, instanceNode);
                if (SupportedFeatures.Instance.AlarmsAndEvents)
                    AddEventAndAlarmTypes(ofType, instanceNode);
            }
        }

        private void AddObjectComponents(AddressSpaceNode parentNode, PlcModelTypeNode plcTypeNode)
        {
            // Children whose node class is not Variable, Object or Method are skipped, as are
            // children that the information model marks as unsupported.
            foreach (AddressSpaceNode asn in ReferencesOfNodeFlat(parentNode, c_ComponentReferences))
            {
                if (InformationModelService.Instance.IsUnsupportedFeature(_model, asn))
                    continue;

                switch (asn.NodeClass)
                {
                    case NodeClass.Variable:
                        var typeData = NodeTypeService.Instance.TypeOfNode(_model, asn);
                        // A variable whose type is an argument type becomes a wrapper type holding
                        // the individual arguments instead of an ordinary member.
                        if (NodeTypeService.Instance.IsMethodArgument(_model, typeData))
                        {
                            //ArgumentChildNodes are separate variable children (not method arguments) placed
                            //beside the method in the overview. As such they have all mandatory modelling rules.
                            //In this case the Argument children (which are usually structures) contain the
                            //actual arguments.
                            AddMethodArguments(asn, plcTypeNode);
                        }
                        else
                            AddObjectComponent(plcTypeNode, asn);
                        break;

                    case NodeClass.Object:
                        AddObjectComponent(plcTypeNode, asn);
                        break;

                    case NodeClass.Method:
                        AddMethodComponent(plcTypeNode, asn);
                        break;

                    default:
                        //not supported;
                        continue;
                }
            }
        }

        /// <summary>
        /// Object instances are expanded with the members of their type preferred, while type nodes
        /// are expanded through their own references.
        /// </summary>
        private IEnumerable<IAddressSpaceNode> ReferencesOfNodeFlat(AddressSpaceNode asn, NodeId[] refIds)
        {
            if (asn.NodeClass == NodeClass.Object) //Object instance preferes its type references!
                return NodeExpansionService.Instance.ReferencesOfObjectNodeFlatPreferTypeMembers(_model, asn, refIds);
            return NodeExpansionService.Instance.ReferencesOfTypeNodeFlat(_model, asn, refIds);
        }

        private void AddObjectComponent(PlcModelTypeNode plcTypeNode, AddressSpaceNode asn)
        {
            // An ObjectType child is used as its own type. Any other child is resolved to its type
            // node.
            var typeDataNode = asn.NodeClass == NodeClass.ObjectType ? asn
                                   : NodeTypeService.Instance.TypeOfNode(_model, asn);

            // Skips a member whose type is the very type being filled, so a type is never listed
            // as a member of itself.
            if (_model.ToExpandedNodeId(typeDataNode.NodeId) == plcTypeNode.TypeNodeId)
                return;

            // The member ID is taken and attached to the parent before any nested type is created,
            // so the member's ID is lower than the IDs of the types created for it.
            var memberId = _plcModel.NextId();
            plcTypeNode.AddMember(memberId);

            var iecTypeClass = IecTypeMappingService.Instance.MapNodeClassToIecDataType(typeDataNode, _model);
            // Stays -1 unless the member maps to a user-defined IEC type, in which case it holds
            // the ID of that member's PLC type node.
            var memberTypeNodeId = -1;
            if (iecTypeClass == PELTELOR.ElreVia.Core.LanguageModel.TypeClass.TYPE_CLASS_USERDEF)
                memberTypeNodeId = AddTypeOfMember(plcTypeNode, asn, typeDataNode);

            // Only variables carry array dimensions. Objects get null.
            var dimensionality = asn.NodeClass == NodeClass.Variable ? OpcDimensionality.FromVariableNode(_model, asn) : null;

            var memberNode = PlcModelTypeMemberNode.CreateFromAddressSpaceNode(memberId, asn, iecTypeClass, _model.ToExpandedNodeId(typeDataNode.NodeId), memberTypeNodeId, dimensionality);
            //default
            memberNode.VariableTypeNodeId = -1;
            if (asn.NodeClass == NodeClass.Variable)
            {
                //we are only interested in structures (others are expanded as-is)
                var typeDefinition = (AddressSpaceNode)NodeTypeService.Instance.TypeDefinitionOfNode(_model, asn);
                // A separate type node is created only for a variable type definition that has
                // components. Variables without components keep VariableTypeNodeId at -1.
                if (typeDefinition != null && NodeExpansionService.Instance.ComponentsOfTypeNodeFlat(_model, typeDefinition).Any())
                {
                    var typePlcNode = AddTypeNodeWithMembers(typeDefinition, typeDefinition.DisplayName);
                    memberNode.VariableTypeNodeId = typePlcNode.Id;
                }
            }
            _plcModel.AddMemberNode(memberNode);
        }

        /// <summary>
        /// Resolves or creates the PLC type node for a user-defined member and returns its ID.
        /// Folder and plain BaseObjectType children that are not placeholders get their own type
        /// node instead of a shared one.
        /// </summary>
        private int AddTypeOfMember(PlcModelTypeNode plcTypeNode, AddressSpaceNode asn, AddressSpaceNode typeOfNode)
        {
            // Check if the Type is the Folder-Type or BaseObjectType which (usually) saying nothing about the content beneath.
            // In this case the asn gets a member containing its name as instance-name.
            // This avoids sharing the same type instance between several unrelated places, where e.g. different configurations of
            // OrgnaizesReferences are declared. Of course the user can manually create an instance of BaseObjectType for any child node, too.
            var bNeedUniqueInstanceName = (NodeTypeService.Instance.IsFolder(_model, typeOfNode) ||
                NodeTypeService.Instance.NodeIsExactlyOfObjectType(ObjectTypeIds.BaseObjectType, _model, typeOfNode)) && !asn.IsPlaceholder;
            // For example, parent "Machine", child "Axes" and type "FolderType" give
            // "Machine_Axes_FolderType". Any other case just uses the type's display name.
            var suggestedName = bNeedUniqueInstanceName ? plcTypeNode.Name + "_" + asn.DisplayName + "_" + typeOfNode.DisplayName : typeOfNode.DisplayName;

            PlcModelTypeNode typeNode;
            if (asn.NodeClass == NodeClass.Object)
            {
                //special object wrapper struct: we need different PlcModelTypeNodes for this instance
                //and (at least) shared dictionaries for all other instances
                if (bNeedUniqueInstanceName && _instancesInProgress.TryGetValue(asn.NodeId, out var inProgress))
                    return inProgress.Id;
                // Creation is forced only when a unique node is needed. Otherwise an existing type
                // node for the UA type is reused and not refilled.
                typeNode = AddTypeNode(typeOfNode, suggestedName, bNeedUniqueInstanceName, out var bCreated);
                if (bCreated) //fail safe: we don't want to iterate in circles infinetly
                {
                    _instancesInProgress[asn.NodeId] = typeNode;
                    // Members are read from the instance rather than from its type, so this
                    // instance's own organized children are included. The finally block removes
                    // the in-progress entry even when filling throws.
                    try { AddTypeMembers(asn, typeNode); }
                    finally { _instancesInProgress.Remove(asn.NodeId); }
                }
            }
            else
                typeNode = AddTypeNodeWithMembers(typeOfNode, suggestedName, bNeedUniqueInstanceName);
            return typeNode.Id;
        }

        /// <summary>
        /// Each method becomes a member that points to a wrapper type node keyed by the method's
        /// NodeId. The wrapper is created on every call and is never reused. The method's own
        /// children are then added to that wrapper.
        /// </summary>
        private void AddMethodComponent(PlcModelTypeNode plcTypeNode, AddressSpaceNode uaMethod)
        {
            var memberId = _plcModel.NextId();
            plcTypeNode.AddMember(memberId);

            var uaMethodId = _model.ToExpandedNodeId(uaMethod.NodeId);
            var typeNode = new PlcModelTypeNode(_plcModel.NextId(), uaMethod.DisplayName,
                PELTELOR.ElreVia.Core.LanguageModel.TypeClass.TYPE_CLASS_NONE, uaMethodId, true); //isWrapper!
            _plcModel.AddTypeNode(typeNode);

            var memberNode = PlcModelTypeMemberNode.CreateForMethod(memberId, _model, uaMethod, typeNode.Id);
            _plcModel.AddMemberNode(memberNode);

            AddTypeMembers(uaMethod, typeNode);
        }

        private void AddStructureFields(AddressSpaceNode ofType, PlcModelTypeNode typeNode)
        {
            // Unsupported field data types are skipped. A user-defined field type is resolved to
            // its own PLC type, reusing an existing type node if one is already mapped.
            foreach (var field in NodeExpansionService.Instance.FieldsOfStructureFlat(_model, ofType))
            {
                var ofFieldType = _model.NodeForId(field.DataType);
                if (InformationModelService.Instance.IsUnsupportedFeature(_model, ofFieldType)) //list elements
                    continue;

                // Stays -1 for non-user-defined field types.
                var structTypeId = -1;
                var iecTypeClass = IecTypeMappingService.Instance.MapNodeClassToIecDataType(ofFieldType, _model);
                if (iecTypeClass == PELTELOR.ElreVia.Core.LanguageModel.TypeClass.TYPE_CLASS_USERDEF) //nested strucuture
                    structTypeId = AddTypeNodeWithMembers(ofFieldType, ofFieldType.DisplayName).Id;

                var dimensionality = OpcDimensionality.FromStructureField(field);

                //creating field type
                var fieldTypeNodeId = _model.ToExpandedNodeId(field.DataType);
                var memberNode = PlcModelTypeMemberNode.CreateFromStructureField(_plcModel.NextId(), field,
                    IecTypeMappingService.Instance.MapNodeClassToIecDataType(ofFieldType, _model), fieldTypeNodeId, structTypeId, dimensionality);
                _plcModel.AddMemberNode(memberNode);
                typeNode.AddMember(memberNode.Id);
            }
        }

        /// <summary>
        /// Creates a wrapper type keyed by the argument variable's type and a wrapper member keyed
        /// by the variable itself, which is attached to typeNode. Each supported argument then
        /// becomes a member of the wrapper type, and user-defined argument types get their own PLC
        /// type nodes.
        /// </summary>
        private void AddMethodArguments(AddressSpaceNode ofArguments, PlcModelTypeNode typeNode)
        {
            var ofType = NodeTypeService.Instance.TypeOfNode(_model, ofArguments);
            var plcType = new PlcModelTypeNode(_plcModel.NextId(), ofArguments.DisplayName,
                PELTELOR.ElreVia.Core.LanguageModel.TypeClass.TYPE_CLASS_NONE, _model.ToExpandedNodeId(ofType.NodeId), true); //isWrapper!
            _plcModel.AddTypeNode(plcType);

            var memberNode = PlcModelTypeMemberNode.CreateForMethodArgumentWrapper(_plcModel.NextId(), ofArguments.DisplayName, _model.ToExpandedNodeId(ofArguments.NodeId), plcType.Id);
            _plcModel.AddMemberNode(memberNode);
            typeNode.AddMember(memberNode.Id);

            foreach (var argument in NodeExpansionService.Instance.ArgumentsOfMethod(_model, ofArguments))
            {
                //creating field type
                var ofArgumentType = _model.NodeForId(argument.DataType);
                if (InformationModelService.Instance.IsUnsupportedFeature(_model, ofArgumentType)) //list elements
                    continue;

                var structTypeId = -1;
                var iecTypeClass = IecTypeMappingService.Instance.MapNodeClassToIecDataType(ofArgumentType, _model);
                if (iecTypeClass == PELTELOR.ElreVia.Core.LanguageModel.TypeClass.TYPE_CLASS_USERDEF) //nested strucuture
                    structTypeId = AddTypeNodeWithMembers(ofArgumentType, ofArgumentType.DisplayName).Id;

                var memberNodeArg = PlcModelTypeMemberNode.CreateForMethodArgument(_plcModel.NextId(), _model, argument, IecTypeMappingService.Instance.MapNodeClassToIecDataType(ofArgumentType, _model), structTypeId);
                _plcModel.AddMemberNode(memberNodeArg);

                plcType.AddMember(memberNodeArg.Id);
            }
        }

        void AddEventAndAlarmTypes(AddressSpaceNode ofType, PlcModelTypeNode parentPlcType)
        {
            // Each referenced event type is cast to AddressSpaceNode, so an element of another
            // kind throws InvalidCastException.
            foreach (var uaEventType in ReferencesOfNodeFlat(ofType, c_EventReferences).Cast<AddressSpaceNode>())
            {
                var displayName = uaEventType.DisplayName;
                var plcTypeNode = AddTypeNodeWithMembers(uaEventType, displayName);

                PlcModelTypeMemberNode eventMemberNode;
                // Event types derived from ConditionType are added as condition members. All other
                // event types are added as plain event members.
                if (NodeTypeService.Instance.NodeIsOfObjectType(ObjectTypeIds.ConditionType, _model, uaEventType))
                    eventMemberNode = AddConditionTypeAsInstanceToEventGenerator(uaEventType, plcTypeNode);
                else
                    eventMemberNode = AddEventAsSpecialMemberToEventGenerator(uaEventType, plcTypeNode);
                _plcModel.AddMemberNode(eventMemberNode);
                parentPlcType.AddMember(eventMemberNode.Id);
            }
        }

        private PlcModelTypeMemberNode AddEventAsSpecialMemberToEventGenerator(AddressSpaceNode uaEventType,
            PlcModelTypeNode plcTypeNode)
        {
            return PlcModelTypeMemberNode.CreateForEventType(_plcModel.NextId(), _model, uaEventType, plcTypeNode.Id);
        }

        private PlcModelTypeMemberNode AddConditionTypeAsInstanceToEventGenerator(AddressSpaceNode uaEventType,
            PlcModelTypeNode plcTypeNode)
        {
            return PlcModelTypeMemberNode.CreateForConditionType(_plcModel.NextId(), _model, uaEventType, plcTypeNode.Id);
        }

        /// <summary>
        /// Appends an increasing suffix until the name is free. For example, if "Motor" and
        /// "Motor_1" are taken, the result is "Motor_2". The suffix is always built from the
        /// original suggested name.
        /// </summary>
        private string GetUniqueDefaultInstanceNameFrom(string suggestedName)
        {
            //type name is already in use => choose a unique default instance name
            var count = 1;
            var instanceName = suggestedName;
            while (_plcModel.TypeNodeForName(instanceName) != null)
                instanceName = $"{suggestedName}_{count++}";

            return instanceName;
        }
    }
}
