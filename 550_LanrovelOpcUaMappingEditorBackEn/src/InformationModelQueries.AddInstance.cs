/*
 * Prepares the data behind an "add instance" dialog for an OPC UA information model, reading
 * everything from the currently loaded project. GetDefaultAddInstanceFormDataByNodeId fills every
 * form section with defaults: the namespace, the node class, the naming rules, and the object,
 * variable and method settings. For the variable section it calls
 * GetSelectedDatatypeNodeByTypeDefinitionNode and GetValueFieldsForDatatype, which can also be
 * called on their own when the user changes the type. The optional-component methods build a
 * selectable tree from a type's ancestors, its HasComponent and HasProperty targets, and the
 * components its own type definition declares. One HashSet of the NodeIds on the current recursion
 * path is shared by all of these calls to stop cycles.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lanrovel.OpcUaMappingEditor.BackEndQueries.Utilities.BackEndWebQueries;
using Lanrovel.OpcUaMappingEditor.WebUI.Contracts.Services;
using Lanrovel.OpcUaModel.InformationModel.InformationModel;
using Lanrovel.OpcUaModel.InformationModel.Nodeset;
using Additional = Lanrovel.OpcUaMappingEditor.BackEndQueries.Utilities.Additional;
using InformationModelHelpers = Lanrovel.OpcUaMappingEditor.BackEndQueries.Utilities.BackEndWebQueries.InformationModelHelpers;
using Models = Lanrovel.OpcUaMappingEditor.WebUI.Contracts.Models;
using ViewDataModel = Lanrovel.OpcUaMappingEditor.WebUI.Contracts.ViewDataModel;

namespace Lanrovel.OpcUaMappingEditor.BackEndQueries.Implementation.BackEndWebQueries;

internal partial class InformationModelQueries : IInformationModelQueries
{
    /// <summary>
    /// Walks ChildNodes depth first and returns one entry per child, with that child's own subtree
    /// nested in Children. Every entry gets the same data-variable icon and the same mapping flags:
    /// valid, deletable, not mappable.
    /// </summary>
    private IEnumerable<ViewDataModel.EventTypeNotifierNodeAttributes> GetEventTypeNotifierNodeChildren(UaNodeModel parent)
    {
        var eventTypeNotifierNodes = new List<ViewDataModel.EventTypeNotifierNodeAttributes>();

        foreach (UaNodeModel childNode in parent.ChildNodes)
        {
            // A new MappingInfo is created for each child, so no two entries share one instance.
            var mappingInfo = new ViewDataModel.MappingInfo
            {
                IsMappingValid = true,
                CanMappingBeDeleted = true,
                IsMappingPossible = false
            };

            // The recursion finishes before the entry is built, so Children always holds the
            // complete subtree. A leaf node yields an empty array, not null.
            var children = GetEventTypeNotifierNodeChildren(childNode);

            eventTypeNotifierNodes.Add(new ViewDataModel.EventTypeNotifierNodeAttributes
            {
                Name = childNode.BrowseName.Name,
                IconName = Additional.Helper.IconNameDataVariable,
                Id = childNode.NodeId.ToString(),
                MappingInfo = mappingInfo,
                Children = children.ToArray()
            });
        }

        return eventTypeNotifierNodes.ToArray();
    }

    /// <summary>
    /// Returns null when no project is loaded, when the id does not resolve to a node, or when any
    /// step throws. The catch covers a failed parse and a missing standard node such as
    /// BaseObjectType, whose result is dereferenced directly.
    /// </summary>
    public Models.AddInstanceFormData? GetDefaultAddInstanceFormDataByNodeId(string selectedNodeId)
    {
        var viewModel = new Models.AddInstanceFormData();

        try
        {
            if (CurrentInformationModelProject == null)
            {
                return null;
            }

            // Throws on a malformed id string. The catch below turns that into a null result.
            var selectedNodeIdParse =
                NodeId.Parse(selectedNodeId, null);

            var selectedUaNodeModel = CurrentInformationModelProject.GetUaNodeModel(selectedNodeIdParse);

            if (selectedUaNodeModel == null)
            {
                return null;
            }

            viewModel.ParentNodeName = selectedUaNodeModel.DisplayName.Current;
            // The caller's string is stored as given, not the re-serialised NodeId.
            viewModel.ParentNodeId = selectedNodeId;

            //Nodeset data
            viewModel.SelectedNamespace = CurrentInformationModelProject.Model.Uri;
            // The project model's own namespace URI is the only namespace offered, so it is also
            // the one selected.
            viewModel.AvailableNamespaces = [viewModel.SelectedNamespace];
            viewModel.SelectedNodeIdType = NodeIdType.Numeric.ToString();
            viewModel.AvailableNodeIdType = GetAvailableNodeIdType();
            viewModel.IsEditingNodeIdTypeAllowed = IsEditingNodeIdTypeAllowed();

            viewModel.NodeIdValue = string.Empty;

            viewModel.IsObjectNodeClassEnabled = IsAddObjectEnabled(selectedUaNodeModel);
            viewModel.IsObjectNodeClassVisible = IsAddObjectVisible(selectedUaNodeModel);

            viewModel.IsVariableNodeClassEnabled = IsAddVariableEnabled(selectedUaNodeModel);
            viewModel.IsVariableNodeClassVisible = IsAddVariableVisible(selectedUaNodeModel);

            viewModel.IsMethodNodeClassEnabled = IsAddMethodEnabled(selectedUaNodeModel);
            viewModel.IsMethodNodeClassVisible = IsAddMethodVisible(selectedUaNodeModel);

            // A node class is preselected only when exactly one of the three is enabled. For
            // example, if both Variable and Object are enabled, none of the branches match and
            // SelectedNodeClass keeps whatever value the model starts with.
            if (viewModel.IsVariableNodeClassEnabled && !viewModel.IsObjectNodeClassEnabled && !viewModel.IsMethodNodeClassEnabled)
            {
                viewModel.SelectedNodeClass = Models.NodeClassType.Variable;
            }
            else if (!viewModel.IsVariableNodeClassEnabled && viewModel.IsObjectNodeClassEnabled && !viewModel.IsMethodNodeClassEnabled)
            {
                viewModel.SelectedNodeClass = Models.NodeClassType.Object;
            }
            else if (!viewModel.IsVariableNodeClassEnabled && !viewModel.IsObjectNodeClassEnabled && viewModel.IsMethodNodeClassEnabled)
            {
                viewModel.SelectedNodeClass = Models.NodeClassType.Method;
            }

            //UaNode
            viewModel.Name = string.Empty;
            // Letters, digits and underscore, 1 to 1000 characters. "Motor_1" passes, while "Motor
            // 1" and "" fail. Browse names use the same rule.
            viewModel.NameValidationRegEx = "^[a-zA-Z0-9_]{1,1000}$";
            viewModel.DisplayNameValueValidationRegEx = RegExInstanceDisplayName;
            viewModel.BrowseNameValueValidationRegEx = "^[a-zA-Z0-9_]{1,1000}$";

            viewModel.DisplayNameLocale = string.Empty;
            viewModel.DisplayNameValue = string.Empty;

            //Defining BrowseName
            string standardNamespaceIndexValue = "1";
            viewModel.SelectedBrowseNameNsIndex = standardNamespaceIndexValue;
            viewModel.AvailableBrowseNameNsIndex = AvailableBrowseNameNsIndex();
            viewModel.BrowseNameValue = string.Empty;

            //LocalizedText Description
            viewModel.DescriptionLocale = string.Empty;
            viewModel.DescriptionValue = string.Empty;

            var objectTypeConfigurationData = new Models.ObjectTypeFormData();
            // Objects default to BaseObjectType as their type definition. Its id and display name
            // are read from the project's node, so the project must contain it.
            var baseObjectTypeUaNodeModel = CurrentInformationModelProject.GetUaNodeModel(StandardNodeIds.BaseObjectType);
            objectTypeConfigurationData.SelectedTypeDefinitionNodeId = baseObjectTypeUaNodeModel.NodeId.ToString();
            objectTypeConfigurationData.SelectedTypeDefinitionNodeName = baseObjectTypeUaNodeModel.DisplayName.Current;

            var organizesUaNodeModel = CurrentInformationModelProject.GetUaNodeModel(StandardNodeIds.Organizes);

            // The id comes from the standard constant, and only the display name comes from the
            // looked-up node. Objects and variables both default to Organizes as the parent
            // reference.
            objectTypeConfigurationData.ParentReferenceNodeId = StandardNodeIds.Organizes.ToString();
            objectTypeConfigurationData.ParentReferenceNodeName = organizesUaNodeModel.DisplayName.Current;

            objectTypeConfigurationData.AvailableEventNotifiers = GetAvailableEventNotifiers();
            objectTypeConfigurationData.SelectedEventNotifiers = [];
            viewModel.ObjectTypeFormData = objectTypeConfigurationData;

            var variableTypeConfigurationData = new Models.VariableTypeFormData();

            // Variables default to BaseDataVariableType. Their data type is then derived from that
            // type's DataType attribute through the method below.
            var baseVariableTypeUaNodeModel = CurrentInformationModelProject.GetUaNodeModel(StandardNodeIds.BaseDataVariableType);
            variableTypeConfigurationData.SelectedTypeDefinitionNodeId = baseVariableTypeUaNodeModel.NodeId.ToString();
            variableTypeConfigurationData.SelectedTypeDefinitionNodeName = baseVariableTypeUaNodeModel.DisplayName.Current;

            var selectedDataType = GetSelectedDatatypeNodeByTypeDefinitionNode(variableTypeConfigurationData.SelectedTypeDefinitionNodeId);

            variableTypeConfigurationData.SelectedDatatypeNodeId = selectedDataType.Id;
            variableTypeConfigurationData.SelectedDatatypeNodeName = selectedDataType.Name;
            // The variable section copies the object section's parent reference, so both start on
            // Organizes.
            variableTypeConfigurationData.ParentReferenceNodeId = objectTypeConfigurationData.ParentReferenceNodeId;
            variableTypeConfigurationData.ParentReferenceNodeName = objectTypeConfigurationData.ParentReferenceNodeName;

            // Builds the value editor for the chosen data type, which is usually Boolean because
            // BaseDataType is swapped for Boolean below. The value is then forced to start as
            // null.
            variableTypeConfigurationData.ValueFieldMetadata = GetValueFieldsForDatatype(variableTypeConfigurationData.SelectedDatatypeNodeId);
            variableTypeConfigurationData.ValueFieldMetadata.IsValueNull = true;

            variableTypeConfigurationData.SelectedValueRank = null;

            var descriptions = InformationModelHelpers.InformationModelHelper.CreateValueRankList();
            variableTypeConfigurationData.AvailableValueRanks = descriptions.Select(valueRank => valueRank.ValueRankMetadata).ToArray();

            variableTypeConfigurationData.SelectedValueRank = variableTypeConfigurationData.AvailableValueRanks[0];
            variableTypeConfigurationData.ArrayDimensionValue = string.Empty;

            // Access-level options come from the field names of the AccessLevelType definition in
            // the project. If that node is missing or is not a data type model, the list stays
            // empty.
            var idStatueCode = CurrentInformationModelProject.GetUaNodeModel(StandardNodeIds.AccessLevelType);

            var availableAccessLevel = new List<string>();

            if (idStatueCode is UaDataTypeModel uaDataTypeModel)
            {
                foreach (UaDataTypeFieldModel field in uaDataTypeModel.Definition.Fields)
                {
                    availableAccessLevel.Add(field.Name);
                }
            }

            variableTypeConfigurationData.AvailableAccessLevel = availableAccessLevel.ToArray();
            variableTypeConfigurationData.SelectedAccessLevel = [];
            // The user access level reuses the same array as the access level, so both offer
            // identical options.
            variableTypeConfigurationData.AvailableUserAccessLevel = variableTypeConfigurationData.AvailableAccessLevel;
            variableTypeConfigurationData.SelectedUserAccessLevel = [];
            // New variables start with a minimum sampling interval of 0 and with historizing
            // turned off.
            variableTypeConfigurationData.MinimumSamplingInterval = 0;
            variableTypeConfigurationData.CanHistorize = false;

            viewModel.VariableTypeFormData = variableTypeConfigurationData;

            viewModel.MethodTypeFormData = new Models.MethodTypeFormData();
            var hasComponentUaNodeModel = CurrentInformationModelProject.GetUaNodeModel(StandardNodeIds.HasComponent);

            // Methods hang under their parent by HasComponent rather than Organizes.
            viewModel.MethodTypeFormData.ParentReferenceNodeId = StandardNodeIds.HasComponent.ToString();
            viewModel.MethodTypeFormData.ParentReferenceNodeName = hasComponentUaNodeModel.DisplayName.Current;
        }
        catch
        {
            return null;
        }

        return viewModel;
    }

    /// <summary>
    /// Resolves a variable type's DataType to a display node. Returns null if the id does not name
    /// a variable type, if the data type is not in the project, or if anything throws.
    /// </summary>
    public Models.DisplayNode? GetSelectedDatatypeNodeByTypeDefinitionNode(string typeDefinitionNodeId)
    {
        try
        {
            var nodeId = NodeId.Parse(typeDefinitionNodeId, null);
            var uaVariableTypeModel = CurrentInformationModelProject?.GetUaNodeModel(nodeId) as UaVariableTypeModel;
            if (uaVariableTypeModel == null)
            {
                return null;
            }

            var uaNodeModel = CurrentInformationModelProject?.GetUaNodeModel(uaVariableTypeModel.DataType);

            if (uaNodeModel == null)
            {
                return null;
            }

            // BaseDataType is abstract in OPC UA and cannot hold a concrete value, so Boolean is
            // offered in its place. If Boolean is missing from the project, the result is null.
            if (uaNodeModel.NodeId == StandardNodeIds.BaseDataType)
            {
                var standardBooleanDatatype = CurrentInformationModelProject?.GetUaNodeModel(StandardNodeIds.BooleanDataType);

                if (standardBooleanDatatype != null)
                {
                    return new Models.DisplayNode
                    {
                        Id = standardBooleanDatatype.NodeId.ToString(),
                        Name = standardBooleanDatatype.DisplayName.Current
                    };
                }

                return null;
            }

            return new Models.DisplayNode
            {
                Id = uaNodeModel.NodeId.ToString(),
                Name = uaNodeModel.DisplayName.Current
            };

        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// Describes the input fields needed to enter a value of the given data type. The result starts
    /// with IsValueNull set to true.
    /// </summary>
    public ViewDataModel.ValueFieldMetadata? GetValueFieldsForDatatype(string datatypeNodeId)
    {
        var valueFieldMetadata = new ViewDataModel.ValueFieldMetadata { IsValueNull = true };

        try
        {
            var nodeId = NodeId.Parse(datatypeNodeId, null);

            // Any node that is not a data type model skips all branches and reaches the final
            // return null.
            if (CurrentInformationModelProject.GetUaNodeModel(nodeId) is UaDataTypeModel uaDataTypeModel)
            {
                // This check comes before the Boolean and LocalizedText checks. A data type with
                // definition fields therefore always gets one text field per field, even if its id
                // matches a later case.
                if (uaDataTypeModel.Definition?.Fields != null)
                {
                    var valueFields = new List<ViewDataModel.FieldInfo>();

                    foreach (UaDataTypeFieldModel field in uaDataTypeModel.Definition.Fields)
                    {
                        // FieldId holds the field's own data type id, and FieldValueSource holds
                        // the field name as a one-element array.
                        valueFields.Add(new ViewDataModel.FieldInfo
                        {
                            FieldId = field.DataType.ToString(),
                            FieldValueSource = new[] { field.Name },
                            InputFieldType = ViewDataModel.InputFieldType.TextField
                        });
                    }

                    valueFieldMetadata.ValueFields = valueFields.ToArray();

                    // Only this path and the generic fallback call SetStaticValueProperties. The
                    // Boolean and LocalizedText paths return without it.
                    SetStaticValueProperties(datatypeNodeId, valueFieldMetadata);

                    return valueFieldMetadata;
                }

                if (uaDataTypeModel.NodeId == StandardNodeIds.BooleanDataType)
                {
                    // Boolean becomes a combo box with the two literal choices "false" and "true".
                    valueFieldMetadata.ValueFields =
                    [
                        new ViewDataModel.FieldInfo
                        {
                            FieldId = uaDataTypeModel.NodeId.ToString(),
                            FieldValueSource = ["false", "true"],
                            InputFieldType = ViewDataModel.InputFieldType.ComboBox
                        }
                    ];

                    return valueFieldMetadata;
                }

                if (uaDataTypeModel.NodeId == BaseNodesetInfo.BaseDataTypes.LocalizedText)
                {
                    // LocalizedText is split into a locale field and a text field. Their fixed ids
                    // do not depend on the NodeId.
                    valueFieldMetadata.ValueFields =
                    [
                        new ViewDataModel.FieldInfo
                        {
                            FieldId = "localizedText_local",
                            FieldValueSource = ["Local"],
                            InputFieldType = ViewDataModel.InputFieldType.TextField,
                        },
                        new ViewDataModel.FieldInfo
                        {
                            FieldId = "localizedText_text",
                            FieldValueSource = ["Text"],
                            InputFieldType = ViewDataModel.InputFieldType.TextField,
                        }
                    ];

                    return valueFieldMetadata;
                }

                // Any other data type gets one free-text field, keyed by the data type's NodeId
                // string.
                valueFieldMetadata.ValueFields =
                [
                    new ViewDataModel.FieldInfo
                        {
                            FieldId = uaDataTypeModel.NodeId.ToString(),
                            InputFieldType = ViewDataModel.InputFieldType.TextField
                        }
                ];

                SetStaticValueProperties(datatypeNodeId, valueFieldMetadata);

                return valueFieldMetadata;
            }
        }
        catch
        {
            // On an exception, the metadata built so far is returned instead of null. That may be
            // just IsValueNull set to true with no fields.
            return valueFieldMetadata;
        }

        return null;
    }

    /// <summary>
    /// No try here, so a malformed id throws to the caller. The result lists ancestors from the
    /// topmost one reached down to the nearest, then the type itself last. For example, C with
    /// ParentId B, whose ParentId is BaseObjectType, gives [BaseObjectType, B, C].
    /// </summary>
    public Models.OptionalComponentNode[] GetOptionalComponentNodesByTypeDefinitionNodeId(string typeDefinitionNodeId)
    {
        var nodeId = NodeId.Parse(typeDefinitionNodeId, null);
        var uaNode = CurrentInformationModelProject.GetUaNodeModel(nodeId);
        // Holds only the NodeIds on the current recursion path. Each recursive call removes its
        // node again on exit, so the ancestor walk and the child walk can share one set.
        var visitedNodes = new HashSet<NodeId>();

        if (uaNode == null)
        {
            return [];
        }

        var parentComponents = GetParentOptionalComponentNodesByTypeDefinitionNodeId(uaNode, visitedNodes);

        // The requested type is shown as a non-selectable root, and only its descendants can be
        // chosen.
        var uaNodeComponentData = new Models.OptionalComponentNode
        {
            Id = uaNode.NodeId.ToString(),
            Name = uaNode.DisplayName?.Current ?? string.Empty,
            IsSelectionPossible = false,
            IsSelectionEnabled = false,
            IsSelected = false,
            IconName = Additional.Helper.GetIconName(uaNode.NodeClass),
            Children = GetChildOptionalComponentNodesByTypeDefinitionNodeIdRecursive(uaNode, visitedNodes).ToArray()
        };

        parentComponents.Add(uaNodeComponentData);

        return parentComponents.ToArray();
    }

    /// <summary>
    /// Returns the node's own HasComponent and HasProperty targets, followed by the extra
    /// components declared on its type definition. A node already on the recursion path returns an
    /// empty list, which breaks reference cycles.
    /// </summary>
    private List<Models.OptionalComponentNode> GetChildOptionalComponentNodesByTypeDefinitionNodeIdRecursive(UaNodeModel uaNode,
        HashSet<NodeId> visitedNodes)
    {
        var uaNodeComponents = new List<Models.OptionalComponentNode>();

        if (!visitedNodes.Add(uaNode.NodeId))
        {
            return uaNodeComponents;
        }

        try
        {
            // Materialised once so the exclusion check below does not re-query the project for
            // every reference.
            var existingBrowseNames = GetBrowseNamesOfChildren(uaNode).ToArray();

            //Direct references
            uaNodeComponents.AddRange(
                GetOptionalComponentNodesFromReferences(
                    uaNode.References,
                    existingBrowseNames,
                    visitedNodes
                )
            );

            //Subordinate optional components
            var typeReference = uaNode.References.FirstOrDefault(r => r.ReferenceType == StandardNodeIds.HasTypeDefinition);

            if (typeReference != null)
            {
                var parentNode = CurrentInformationModelProject?.GetUaNodeModel(typeReference.Value);

                if (parentNode != null)
                {
                    // Type-definition components whose browse names already exist directly on the
                    // node are skipped. For example, if the node already has "Speed", the type's
                    // "Speed" entry is not added a second time.
                    uaNodeComponents.AddRange(
                        GetOptionalComponentNodesFromReferences(
                            parentNode.References,
                            existingBrowseNames,
                            visitedNodes,
                            true,
                            true
                        )
                    );
                }
            }
        }
        catch
        {
        }
        finally
        {
            // Removing the node on exit lets a sibling branch visit it again. A node reachable by
            // two paths therefore appears in both, and only true cycles are cut.
            visitedNodes.Remove(uaNode.NodeId);
        }

        return uaNodeComponents;
    }

    /// <summary>
    /// Browse names of forward HasComponent and HasProperty targets. Targets that do not resolve or
    /// have empty names are dropped, and duplicates are removed.
    /// </summary>
    private IEnumerable<string> GetBrowseNamesOfChildren(UaNodeModel uaNode)
    {
        return uaNode.References
            .Where(r => (r.ReferenceType == StandardNodeIds.HasComponent ||
                         r.ReferenceType == StandardNodeIds.HasProperty) &&
                        r.IsForward)
            .Select(r => CurrentInformationModelProject?.GetUaNodeModel(r.Value)?.BrowseName?.Name)
            .Where(name => !string.IsNullOrEmpty(name))
            .Distinct();
    }

    /// <summary>
    /// Lazy iterator that yields one tree entry per forward HasComponent or HasProperty target that
    /// resolves and has a browse name. Every entry is selectable in principle.
    /// </summary>
    private IEnumerable<Models.OptionalComponentNode> GetOptionalComponentNodesFromReferences(
        IEnumerable<UaReferenceModel> references,
        IEnumerable<string> existingBrowseNames,
        HashSet<NodeId> visitedNodes,
        bool excludeExisting = false,
        bool parentIsTypeDefinition = false)
    {
        foreach (var reference in references)
        {
            if (reference.ReferenceType != StandardNodeIds.HasComponent &&
                reference.ReferenceType != StandardNodeIds.HasProperty)
            {
                continue;
            }

            if (!reference.IsForward)
            {
                continue;
            }

            var uaNode = CurrentInformationModelProject?.GetUaNodeModel(reference.Value);

            if (uaNode == null)
            {
                continue;
            }

            if (string.IsNullOrEmpty(uaNode.BrowseName?.Name))
            {
                continue;
            }

            if (excludeExisting && existingBrowseNames.Contains(uaNode.BrowseName.Name))
            {
                continue;
            }

            // A Mandatory modelling rule means the component is preselected and locked. Any other
            // rule, or none, leaves it unselected and editable.
            bool isMandatory = uaNode.ModellingRule == StandardNodeIds.MandatoryModellingRule;

            yield return new Models.OptionalComponentNode
            {
                Id = uaNode.NodeId.ToString(),
                Name = uaNode.DisplayName.Current,
                IsSelectionPossible = true,
                IsSelectionEnabled = !isMandatory,
                IsSelected = isMandatory,
                IconName = Additional.Helper.GetIconName(uaNode.NodeClass),
                Children =
                    parentIsTypeDefinition && visitedNodes.Contains(uaNode.NodeId)
                        ? Array.Empty<Models.OptionalComponentNode>()
                        : GetChildOptionalComponentNodesByTypeDefinitionNodeIdRecursive(uaNode, visitedNodes).ToArray()
            };
        }
    }

    /// <summary>
    /// Climbs the ParentId chain from the type's parent upward. Each ancestor is inserted at the
    /// front, so the list runs from the topmost ancestor reached down to the nearest one. Each
    /// entry carries its own child tree.
    /// </summary>
    private List<Models.OptionalComponentNode> GetParentOptionalComponentNodesByTypeDefinitionNodeId(
        UaNodeModel uaNode, HashSet<NodeId> visitedNodes)
    {
        var uaNodeComponents = new List<Models.OptionalComponentNode>();

        try
        {
            var parentNodeId = uaNode.ParentId;

            while (parentNodeId != null)
            {
                var parentNodeModel = CurrentInformationModelProject?.GetUaNodeModel(parentNodeId);

                if (parentNodeModel != null)
                {
                    bool isMandatory = parentNodeModel.ModellingRule == StandardNodeIds.MandatoryModellingRule;

                    uaNodeComponents.Insert(0, new Models.OptionalComponentNode
                    {
                        Id = parentNodeModel.NodeId.ToString(),
                        Name = parentNodeModel.DisplayName.Current,
                        IsSelectionPossible = parentNodeModel.ModellingRule != null,
                        IsSelectionEnabled = !isMandatory,
                        IsSelected = isMandatory,
                        IconName = Additional.Helper.GetIconName(parentNodeModel.NodeClass),
                        Children = GetChildOptionalComponentNodesByTypeDefinitionNodeIdRecursive(parentNodeModel, visitedNodes).ToArray()
                    });

                    // BaseObjectType is included and then ends the climb. A missing ancestor or a
                    // null ParentId also ends it.
                    if (parentNodeModel.NodeId == StandardNodeIds.BaseObjectType)
                    {
                        break;
                    }

                    parentNodeId = parentNodeModel.ParentId;
                }
                else
                {
                    break;
                }
            }
        }
        catch
        {
        }

        return uaNodeComponents;
    }

    /// <summary>
    /// Reports whether the optional-component tree for the type has at least one entry the user can
    /// toggle. A malformed id or any other failure gives false.
    /// </summary>
    public bool IsOptionalComponentsSelectionPossible(string typeDefinitionNodeId)
    {
        try
        {
            var optionalComponents = GetOptionalComponentNodesByTypeDefinitionNodeId(typeDefinitionNodeId);

            if (optionalComponents == null)
            {
                return false;
            }

            return CheckIfIsOptionalComponentsSelectionPossibleRecursive(optionalComponents);
        }
        catch
        {
        }

        return false;
    }

    /// <summary>
    /// Depth-first search that stops at the first entry that is both possible and enabled. The root
    /// entry never counts because its IsSelectionPossible is false, and mandatory entries never
    /// count because their IsSelectionEnabled is false, but their children are still searched.
    /// </summary>
    private static bool CheckIfIsOptionalComponentsSelectionPossibleRecursive(Models.OptionalComponentNode[] optionalComponents)
    {
        foreach (var optionalComponent in optionalComponents)
        {
            if (optionalComponent is { IsSelectionEnabled: true, IsSelectionPossible: true })
            {
                return true;
            }

            if (optionalComponent.Children is { Length: > 0 })
            {
                if (CheckIfIsOptionalComponentsSelectionPossibleRecursive(optionalComponent.Children))
                {
                    return true;
                }
            }
        }

        return false;
    }
}
