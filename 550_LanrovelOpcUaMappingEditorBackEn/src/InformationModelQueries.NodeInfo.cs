/*
 * Builds the node views that the mapping editor shows for the current information model: node info
 * for the tree, attribute tables, reference lists and the namespace table. Tree ids are either
 * plain node id strings or a node id with a suffix after ';' that marks a method argument, an
 * event entry or a field of a structured data type. GetNodeInfo and GetNodeAttributes test for
 * these suffixes in a fixed order and pass each id to the matching builder. Normal nodes also get
 * their mapping state from the current mapping project. Most public entry points return an empty
 * array or null instead of throwing when no project is loaded or a lookup fails.
 */
namespace Lanrovel.OpcUaMappingEditor.BackEndQueries.Implementation.BackEndWebQueries
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using Lanrovel.OpcUaMappingEditor.BackEndQueries.Contracts.ExtensionObjects;
  using Lanrovel.OpcUaMappingEditor.BackEndQueries.Utilities.Additional;
  using Lanrovel.OpcUaMappingEditor.BackEndQueries.Utilities.BackEndWebQueries.InformationModelHelpers;
  using Lanrovel.OpcUaMappingEditor.WebUI.Contracts.Services;
  using Lanrovel.OpcUaMappingEditor.WebUI.Contracts.ViewDataModel;
  using Lanrovel.OpcUaModel.DataSources.Contracts.Project;
  using Lanrovel.OpcUaModel.InformationModel.InformationModel;
  using Lanrovel.OpcUaModel.InformationModel.Nodeset;
  using Lanrovel.OpcUaModel.InformationModel.Project;
  using Lanrovel.OpcUaModel.Mapping.Contracts.Project;
  using global::OpcUaMappingEditor.Persistence.Contracts.SerializationModel;
  using OpcUaMapping = global::OpcUaMappingEditor.Persistence.Contracts.SerializationModel.MappingItem;
  using UaDataTypeFieldModel = Lanrovel.OpcUaModel.InformationModel.InformationModel.UaDataTypeFieldModel;
  using UaDataTypeModel = Lanrovel.OpcUaModel.InformationModel.InformationModel.UaDataTypeModel;
  using UaMethodModel = Lanrovel.OpcUaModel.InformationModel.InformationModel.UaMethodModel;
  using UaNodeModel = Lanrovel.OpcUaModel.InformationModel.InformationModel.UaNodeModel;
  using UaObjectModel = Lanrovel.OpcUaModel.InformationModel.InformationModel.UaObjectModel;
  using UaObjectTypeModel = Lanrovel.OpcUaModel.InformationModel.InformationModel.UaObjectTypeModel;
  using UaReferenceModel = Lanrovel.OpcUaModel.InformationModel.InformationModel.UaReferenceModel;
  using UaReferenceDetail = Lanrovel.OpcUaModel.InformationModel.InformationModel.UaReferenceDetail;
  using UaTypeModel = Lanrovel.OpcUaModel.InformationModel.InformationModel.UaTypeModel;
  using UaVariableModel = Lanrovel.OpcUaModel.InformationModel.InformationModel.UaVariableModel;

  internal partial class InformationModelQueries : IInformationModelQueries
  {
    /// <summary>
    /// Results keep the order and length of nodeIds. An entry is null wherever GetNodeInfo returns
    /// null, for example for an unknown id, so callers must check each element and not only the
    /// array.
    /// </summary>
    public InformationModelNodeInfo[] GetMultipleNodeById(string[] nodeIds)
    {
      try
      {
        // Both a null array and an empty array give null, not an empty array, so callers cannot
        // tell these two cases apart from a failure.
        if (nodeIds == null || nodeIds.Length == 0)
        {
          // at least one nodeId is expected
          return null;
        }

        InformationModelNodeInfo[] result = new InformationModelNodeInfo[nodeIds.Length];
        for (int n = 0; n < nodeIds.Length; n++)
        {
          result[n] = this.GetNodeInfo(nodeIds[n]);
        }

        return result;
      }
      catch
      {
        // empty result
        return null;
      }
    }

    /// <summary>
    /// Copies each namespace index and URI of the loaded model into a NodeNamespace, in the model's
    /// own order. Without a loaded project the result is an empty array, not null.
    /// </summary>
    public NodeNamespace[] GetNamespaces()
    {
      var namespaces = new List<NodeNamespace>();
      if (CurrentInformationModelProject == null)
      {
        return namespaces.ToArray();
      }

      foreach (var informationModelNamespace in this.CurrentInformationModelProject.Model.Namespaces)
      {
        namespaces.Add(new NodeNamespace() { Number = informationModelNamespace.Index, Url = informationModelNamespace.Uri });
      }

      return namespaces.ToArray();
    }

    /// <summary>
    /// Provides the node attributes description of the given node attribute id. The id is the node id of the informaiton
    /// model.
    /// </summary>
    /// <param name="id">The node id of the information model.</param>
    /// <returns>The attributes as an array.</returns>
    public NodeAttribute[] GetNodeAttributes(string id)
    {
      // The list starts empty, so the early return below and the catch both give an empty array
      // when no builder has produced a result.
      List<NodeAttribute> attributes = new List<NodeAttribute>();
      if (CurrentInformationModelProject == null)
      {
        return attributes.ToArray();
      }

      try
      {
        // The first matching test wins, so method argument ids are checked before event ids and
        // structure field ids, and only ids that match none of them are parsed as plain node ids.
        if (IsNodeInfoIdMethodArgument(id))
        {
          attributes = this.GetMethodArgumentAttributes(id);
        }
        else if (InformationModelHelper.IsNodeInfoIdEvent(id))
        {
          attributes = this.GetEventAttributes(id);
        }
        else if (IsStructureDataTypeVariable(id))
        {
          attributes = this.GetStructureDataVariableAttributes(id);
        }
        else
        {
          attributes = this.GetNormalUaNodeAttributes(id);
        }
      }
      catch
      {
        // A builder that throws never reaches its assignment, so the list is still the empty one
        // created above at this point.
        return attributes.ToArray();
      }

      return attributes.ToArray();
    }

    /// <summary>
    /// Attributes depend on the NodeClass string. Every listed class gets the five common
    /// attributes. Objects add EventNotifier and Variables add seven more. Any other class string
    /// leaves the list empty, as does an id that is not in the model.
    /// </summary>
    private List<NodeAttribute> GetNormalUaNodeAttributes(string nodeId)
    {
      List<NodeAttribute> attributes = new List<NodeAttribute>();

      NodeId id = NodeId.Parse(nodeId);
      UaNodeModel uaNode = this.CurrentInformationModelProject.GetUaNodeModel(id);
      if (uaNode == null)
      {
        return attributes;
      }

      switch (uaNode.NodeClass)
      {
        case "Object":
          attributes = GetUaNodeModelValues(uaNode);
          if (uaNode is UaObjectModel uaObjectModel)
          {
            attributes.Add(new NodeAttribute() { Name = "EventNotifier", Value = GetEventNotifierName(uaObjectModel.EventNotifier) });
          }

          break;
        case "Method":
        case "ObjectType":
        case "DataType":
        case "VariableType":
        case "ReferenceType":
          attributes = GetUaNodeModelValues(uaNode);
          break;
        case "Variable":
          attributes = GetUaNodeModelValues(uaNode);
          if (uaNode is UaVariableModel uaVariableModel)
          {
            // Reads DataTypeNode.BrowseName without a null check. If it throws, GetNodeAttributes
            // catches the exception and returns an empty array.
            attributes.Add(new NodeAttribute() { Name = "DataType", Value = uaVariableModel.DataTypeNode.BrowseName.Name });
            attributes.Add(new NodeAttribute() { Name = "ValueRank", Value = InformationModelHelper.GetValueRankName(uaVariableModel.ValueRank) });
            attributes.Add(new NodeAttribute() { Name = "ArrayDimensions", Value = uaVariableModel.ArrayDimensions });
            attributes.Add(new NodeAttribute() { Name = "AccessLevel", Value = GetAccessLevelName(uaVariableModel.AccessLevel) });
            attributes.Add(new NodeAttribute() { Name = "UserAccessLevel", Value = GetAccessLevelName(uaVariableModel.UserAccessLevel) });
            attributes.Add(new NodeAttribute() { Name = "Historizing", Value = uaVariableModel.Historizing ? Resource.ValueYes : Resource.ValueNo });
            // Invariant culture keeps the decimal point fixed, so 0.5 is shown as "0.5" on every
            // machine and never as "0,5".
            attributes.Add(new NodeAttribute() { Name = "MinimumSamplingInterval", Value = uaVariableModel.MinimumSamplingInterval.ToString(System.Globalization.CultureInfo.InvariantCulture) });
          }

          break;
      }

      return attributes;
    }

    /// <summary>
    /// Builds NodeId, NodeClass, BrowseName, DisplayName and Description in that order. The
    /// DisplayName and Description values are each a pair: the Locale of the first entry, then the
    /// Current text.
    /// </summary>
    private static List<NodeAttribute> GetUaNodeModelValues(UaNodeModel uaNode)
    {
      string description = null;
      // If there are no description entries, description stays null, and the concatenation below
      // shows it as an empty pair of quotes.
      if (uaNode.Description?.Entries != null && uaNode.Description.Entries.Count > 0)
      {
        description = uaNode.Description.Entries[0].Locale;
      }

      // Takes the first display name entry without checking it, so the node needs at least one
      // entry. An empty list throws, and the exception reaches the caller's catch.
      string displayName = uaNode.DisplayName.Entries[0].Locale;
      List<NodeAttribute> attributes = new List<NodeAttribute>();
      attributes.Add(new NodeAttribute() { Name = "NodeId", Value = uaNode.NodeId.ToString() });
      attributes.Add(new NodeAttribute() { Name = "NodeClass", Value = uaNode.NodeClass });
      // A browse name "Motor" in namespace 2 becomes 2,"Motor".
      attributes.Add(new NodeAttribute() { Name = "BrowseName", Value = string.Format("{0},\"{1}\"", uaNode.BrowseName.NamespaceIndex, uaNode.BrowseName.Name) });
      attributes.Add(new NodeAttribute() { Name = "DisplayName", Value = "\"" + displayName + "\", \"" + uaNode.DisplayName.Current + "\"" });
      attributes.Add(new NodeAttribute() { Name = "Description", Value = "\"" + description + "\", \"" + uaNode.Description.Current + "\"" });
      return attributes;
    }

    /// <summary>
    /// Provides the reference of the node with the given node id. The id is the node id of the informaiton model.
    /// </summary>
    /// <param name="nodeId">The node id of the information model.</param>
    /// <returns>The references as an array.</returns>
    public NodeReference[] GetNodeReferences(string nodeId)
    {
      // On an exception the catch returns the references collected before it, so the caller can
      // get a partial list without any sign that it is incomplete.
      List<NodeReference> references = new List<NodeReference>();
      if (CurrentInformationModelProject == null)
      {
        return references.ToArray();
      }

      try
      {
        NodeId id = NodeId.Parse(nodeId);

        UaNodeModel uaNodeModel = this.CurrentInformationModelProject.GetUaNodeModel(id);

        if (uaNodeModel == null)
        {
          return references.ToArray();
        }

        List<UaReferenceDetail> uaReferences = this.CurrentInformationModelProject.GetUaReferenceDetails(uaNodeModel).ToList();
        foreach (var reference in uaReferences)
        {
          string modelingRuleName = "";

          // detect Modelling Rule
          if (reference.ModellingRule != null)
          {
            // Shows the display name of the modelling rule node and not its id. Without a rule the
            // column stays an empty string.
            modelingRuleName = CurrentInformationModelProject.GetUaNodeModel(reference.ModellingRule).DisplayName.Current;
          }

          // The cast to UaReferenceModel throws InvalidCastException for a reference detail of any
          // other runtime type. That exception ends the loop through the catch below. Null texts
          // are stored as empty strings so the view always gets strings.
          var tempRef = new NodeReference
                        {
                          Id = ((UaReferenceModel)reference).ReferenceType.ToString(),
                          ReferenceType = reference.ReferenceTypeString ?? "",
                          NodeClass = reference.NodeClass ?? "",
                          Name = reference.Name ?? "",
                          ModellingRule = modelingRuleName,
                          DataType = reference.DataType ?? ""
                        };

          references.Add(tempRef);
        }
      }
      catch
      {
        return references.ToArray();
      }

      return references.ToArray();
    }

    /// <summary>
    /// Uses the same suffix checks, in the same order, as GetNodeAttributes. Every exception from
    /// the builders becomes a null result.
    /// </summary>
    public InformationModelNodeInfo GetNodeInfo(string selectedId)
    {
      try
      {
        InformationModelNodeInfo result;
        if (IsNodeInfoIdMethodArgument(selectedId))
        {
          result = this.GetNodeInfoMethodArgument(selectedId);
        }
        else if (InformationModelHelper.IsNodeInfoIdEvent(selectedId))
        {
          result = this.GetNodeInfoEvent(selectedId);
        }
        else if (IsStructureDataTypeVariable(selectedId))
        {
          result = this.GetNodeInfoStructureVariable(selectedId);
        }
        else
        {
          result = this.GetNodeInfoNormalUaNode(selectedId);
        }

        if (result != null)
        {
          // The namespace is read from the result's Id and not from selectedId. For a structure
          // field the Id is the whole tree id, which still carries the node's ns= part.
          result.NamespaceId = this.ExtractNamespaceId(result.Id);
        }

        return result;
      }
      catch
      {
        return null;
      }
    }

    /// <summary>
    /// Splits the id at ';', removes spaces from each part and parses the first part that starts
    /// with "ns=". For example "ns=2;i=1001" gives 2, and "ns = 3;s=Pump" gives 3 once the spaces
    /// are gone. An id without an ns= part, such as "i=85", keeps -1. If the number after ns= does
    /// not parse, int.TryParse sets the result to 0.
    /// </summary>
    private int ExtractNamespaceId(string idString)
    {
      int namespaceId = -1;

      string[] splitParts = idString.Split(';');
      foreach (string part in splitParts)
      {
        string subPart = part.Replace(" ", string.Empty);

        if (subPart.StartsWith("ns="))
        {
          subPart = subPart.Replace("ns=", string.Empty);
          int.TryParse(subPart, out namespaceId);

          break;
        }
      }

      return namespaceId;
    }

    private InformationModelNodeInfo GetNodeInfoNormalUaNode(string nodeId)
    {
      // Convert ID string to NodeId data type
      var id = NodeId.Parse(nodeId);
      if (id == null)
      {
        return null;
      }

      UaNodeModel uaNode = this.CurrentInformationModelProject.GetUaNodeModel(id);
      if (uaNode == null)
      {
        return null;
      }

      // child nodes
      List<string> childTreeIds = new List<string>();

      // For type nodes, variable children come first and all other children follow. Each group
      // keeps its original order, so the result is a stable partition of ChildNodes.
      if (uaNode is UaTypeModel)
      {
        // SourceTypes first.. Q#16233
        // Source: https://reference.opcfoundation.org/Core/docs/Part3/4.4.3/
        // The reference sub-type HasSubtype shall only be used to represent a opaque relationship between an ObjectType, VariableType,
        // ReferenceType or DataType Node and their direct sub-types. This allows the NodeManager to learn how modify types using the
        // client/server services defined in Part 4.

        List<string> treeIdsChildNodesVariable = new List<string>();
        List<string> treeIdsChildNodesNotVariable = new List<string>();
        foreach (UaNodeModel childNode in uaNode.ChildNodes)
        {
          // nodes that are not Variables will come second
          if (childNode is UaVariableModel)
          {
            treeIdsChildNodesVariable.Add(childNode.NodeId.ToString());
          }
          else
          {
            // others can come just next
            treeIdsChildNodesNotVariable.Add(childNode.NodeId.ToString());
          }
        }

        // constructed should be:
        // 1) Variable
        // 2) Object/ObjectType/VariableType/DataType/ReferenceType
        childTreeIds.AddRange(treeIdsChildNodesVariable);
        childTreeIds.AddRange(treeIdsChildNodesNotVariable);
      }
      else
      {
        // Other nodes list their children exactly in ChildNodes order.
        childTreeIds.AddRange(uaNode.ChildNodes.Select(childNode => childNode.NodeId.ToString()));
      }

      // Each field of a structured data type becomes a tree child. Its id is the node id, a marker
      // part and the field's zero-based position. GetStructureVariableIndexFromId later reads that
      // position back to find the field. For example, the third field gets index 2.
      if (uaNode is UaDataTypeModel uaDataTypeModel)
      {
        if (uaDataTypeModel?.Definition?.Fields != null)
        {
          int attributesCounter = 0;
          foreach (UaDataTypeFieldModel field in uaDataTypeModel.Definition.Fields)
          {
            string structTypeVarId = $"{uaNode.NodeId};{IdPartStructureTypeVariable}={attributesCounter}";
            attributesCounter++;

            childTreeIds.Add(structTypeVarId);
          }
        }
      }

      InformationModelNodeType nodeType = InformationModelNodeType.Normal;
      EventTypeNotifierNode[] eventNotifierNodes = null;
      // Argument nodes list one child per argument found in their XML value. Such a node is never
      // also treated as an event notifier.
      if (IsInputOrOutputArgumentNode(uaNode))
      {
        var argumentsFromXml = InformationModelHelper.GetArgumentsFromXml(uaNode);
        int extensionObjectCounter = 0;

        // The counter advances while AddRange enumerates the Select once, so the arguments get
        // indexes 0, 1, 2 and so on in order. The ids are built from the caller's nodeId string,
        // not from the parsed NodeId.
        childTreeIds.AddRange(argumentsFromXml.Select(argument => $"{nodeId};{IdPartMethodArgument}={extensionObjectCounter++}"));

        nodeType = InformationModelHelper.IsInputArgumentNode(uaNode) ? InformationModelNodeType.ExtensionObjectInput : InformationModelNodeType.ExtensionObjectOutput;
      }
      else
      {
        // An event notifier node gets its own node type and the list of events it generates. If no
        // events are found, the type stays Normal.
        if (InformationModelHelper.TryGetEventsFromUaObject(this.CurrentInformationModelProject, uaNode, out LGeneratesEvent[] generatesEvents))
        {
          nodeType = InformationModelNodeType.EventTypeNotifier;
          eventNotifierNodes = this.GetEventTypeNotifierNodes(uaNode, generatesEvents);
        }
      }

      InformationModelNodeInfo nodeInfo = new InformationModelNodeInfo
                                          {
                                            Id = uaNode.NodeId.ToString(),
                                            Name = uaNode.DisplayName.Current,
                                            NodeClass = uaNode.NodeClass,
                                            IconName = Helper.GetIconName(uaNode.NodeClass),
                                            ChildrenIds = childTreeIds.ToArray(),
                                            MappingInfo = new MappingInfo() { IsMappingValid = true },
                                            NodeType = nodeType,
                                            EventNotifierNodes = eventNotifierNodes
                                          };

      // An object whose HasTypeDefinition points at FolderType, or at an ObjectType below it, gets
      // the folder icon instead of the default icon for its class.
      if (uaNode.NodeClass == "Object")
      {
        // This collects the whole FolderType subtree again on every call.
        Dictionary<NodeId, UaNodeModel> allUaFolderTypeNode = this.GetAllFolderTypes();
        foreach (UaReferenceModel uaReference in uaNode.References)
        {
          if (uaReference.ReferenceType == BaseNodesetInfo.ReferenceTypes.HasTypeDefinition && allUaFolderTypeNode.ContainsKey(uaReference.Value))
          {
            nodeInfo.IconName = Helper.IconNameFolderObject;
            break;
          }
        }
      }

      // With no mapping project the method returns here, so the IsMappingPossible step at the end
      // is skipped for this node.
      if (this.CurrentMappingModelProject == null || this.CurrentMappingModelProject.MappingItems == null)
      {
        return nodeInfo;
      }

      // Matching compares the stored UaNodeId with the id string exactly as the caller passed it,
      // so the same node written in a different form does not match. Folder mappings are ignored.
      // Only the first match is used, because of the break below.
      foreach (OpcUaMapping mapping in this.CurrentMappingModelProject.MappingItems.Where(mappingItem => mappingItem.MappingType != MappingType.Folder && mappingItem.UaNodeId == nodeId))
      {
        string errorMessage;
        // The mapping is checked against the current information model and a list that holds only
        // the current data source project. Any error text is copied into the view.
        bool isMappingValid = MappingQueries.CheckIfSingleMappingItemIsValid(
          (MappingQueries)CurrentBackEndQueries.MappingQueries,
          mapping,
          this.CurrentInformationModelProject,
          new List<IDataSourceProject> { CurrentDataSourceProject },
          out errorMessage);

        nodeInfo.MappingInfo = new MappingInfo()
                               {
                                 MappedDataSourceNodeId = mapping.SymbolPath,
                                 PathOfMappedDataSourceNode = mapping.SymbolPath,
                                 IsMappingPossible = true,
                                 CanMappingBeDeleted = true,
                                 IsMappingValid = isMappingValid,
                                 ErrorMessageIfMappingInvalid = errorMessage
                               };

        break;
      }

      // if the node is not under Types folder
      if (!this.IsUnderTypesFolder(uaNode)
          &&

          // only input or output variable nodes of a methode are not mapable!
          ((uaNode is UaVariableModel && !IsInputOrOutputArgumentNode(uaNode))
           ||
           uaNode is UaMethodModel))
      {
        nodeInfo.MappingInfo.IsMappingPossible = true;
      }

      return nodeInfo;
    }

    /// <summary>
    /// Walks up through ParentId, one parent per call. The walk stops at Root or at a parent that
    /// cannot be found, both of which give false. It gives true as soon as a parent is the Types
    /// folder. The recursion depth grows with the node's depth in the tree.
    /// </summary>
    private bool IsUnderTypesFolder(UaNodeModel uaNodeModel)
    {
      bool isUnderTypesFolder = false;

      UaNodeModel parent = this.CurrentInformationModelProject.GetUaNodeModel(uaNodeModel.ParentId);
      if (parent != null && parent.NodeId != BaseNodesetInfo.Folders.Root)
      {
        isUnderTypesFolder = parent.NodeId == BaseNodesetInfo.Folders.Types || this.IsUnderTypesFolder(parent);
      }

      return isUnderTypesFolder;
    }

    /// <summary>
    /// Returns FolderType together with every ObjectType below it that can be reached through
    /// ChildNodes, keyed by node id. If FolderType is not in the model, the dictionary is empty.
    /// </summary>
    private Dictionary<NodeId, UaNodeModel> GetAllFolderTypes()
    {
      var allUaFolderTypeNode = new Dictionary<NodeId, UaNodeModel>();
      UaNodeModel rootUaFolderType = this.CurrentInformationModelProject.GetUaNodeModel(BaseNodesetInfo.BaseObjectTypes.FolderType);
      if (rootUaFolderType == null)
      {
        return allUaFolderTypeNode;
      }

      allUaFolderTypeNode.Add(rootUaFolderType.NodeId, rootUaFolderType);
      GetAllFolderTypesRecursive(allUaFolderTypeNode, rootUaFolderType);
      return allUaFolderTypeNode;
    }

    private static void GetAllFolderTypesRecursive(IDictionary<NodeId, UaNodeModel> allUaFolderTypeNode, UaNodeModel uaParentFolderType)
    {
      // Recurses into every child, not only object types, so object types below other kinds of
      // nodes are found too. The ContainsKey check keeps a node reached twice from being added
      // twice.
      foreach (UaNodeModel childNode in uaParentFolderType.ChildNodes)
      {
        if (childNode is UaObjectTypeModel && !allUaFolderTypeNode.ContainsKey(childNode.NodeId))
        {
          allUaFolderTypeNode.Add(childNode.NodeId, childNode);
        }

        GetAllFolderTypesRecursive(allUaFolderTypeNode, childNode);
      }
    }

    /// <summary>
    /// An ordinal substring test: any id that contains ";StructVar" anywhere counts as a structure
    /// field id.
    /// </summary>
    private static bool IsStructureDataTypeVariable(string id)
    {
      return id.IndexOf(";StructVar", StringComparison.Ordinal) >= 0;
    }

    /// <summary>
    /// Finds the data type from the part before the marker and the field from the index after it.
    /// The result has no children and is never mappable.
    /// </summary>
    private InformationModelNodeInfo GetNodeInfoStructureVariable(string selectedInfoTreeId)
    {
      try
      {
        int i = selectedInfoTreeId.IndexOf(";StructVar", StringComparison.Ordinal);
        if (i < 0)
        {
          return null;
        }

        string id = selectedInfoTreeId.Substring(0, i);

        // Convert ID string to NodeId data type
        NodeId nodeId = NodeId.Parse(id);
        if (nodeId == null)
        {
          return null;
        }

        UaNodeModel uaNode = this.CurrentInformationModelProject.GetUaNodeModel(nodeId);

        // A node that is missing or is not a data type gives null, because the is test fails for
        // null too.
        if (!(uaNode is UaDataTypeModel uaDataTypeModel))
        {
          return null;
        }

        int variableIndex = GetStructureVariableIndexFromId(selectedInfoTreeId);

        // collect variables defined in the extension object
        List<UaDataTypeFieldModel> variableDefinitions = new List<UaDataTypeFieldModel>();

        if (uaDataTypeModel?.Definition?.Fields != null)
        {
          variableDefinitions.AddRange(uaDataTypeModel.Definition.Fields);
        }

        InformationModelNodeInfo nodeInfo = new InformationModelNodeInfo
                                            {
                                              Id = selectedInfoTreeId,
                                              Name = variableDefinitions[variableIndex].Name,
                                              IconName = Helper.IconNamePropertyVariable,
                                              MappingInfo = new MappingInfo() { IsMappingValid = true, IsMappingPossible = false }
                                            };

        return nodeInfo;
      }
      catch
      {
        return null;
      }
    }

    /// <summary>
    /// Reads the text after the first '=' that follows the marker. For "ns=2;i=3002;StructVar=4"
    /// this gives 4. A missing marker, a missing '=' or text that is not a number gives -1.
    /// </summary>
    private static int GetStructureVariableIndexFromId(string selectedInfoTreeId)
    {
      int i = selectedInfoTreeId.IndexOf(";StructVar", StringComparison.Ordinal);
      if (i < 0)
      {
        return -1;
      }

      int j = selectedInfoTreeId.IndexOf('=', i);
      if (j == -1)
      {
        return -1;
      }

      string variableIndexString = selectedInfoTreeId.Substring(j + 1);
      if (!int.TryParse(variableIndexString, out int variableIndex))
      {
        return -1;
      }

      return variableIndex;
    }

    /// <summary>
    /// Uses the same lookup as GetNodeInfoStructureVariable and adds the field's name and data type
    /// name. Any failure, including a bad index, leaves the list as it was: empty, or holding the
    /// attributes added before the failure.
    /// </summary>
    private List<NodeAttribute> GetStructureDataVariableAttributes(string selectedInfoTreeId)
    {
      var attributes = new List<NodeAttribute>();

      try
      {
        int i = selectedInfoTreeId.IndexOf(";StructVar", StringComparison.Ordinal);
        if (i < 0)
        {
          return attributes;
        }

        string id = selectedInfoTreeId.Substring(0, i);

        // Convert ID string to NodeId data type
        NodeId nodeId = NodeId.Parse(id);
        if (nodeId == null)
        {
          return attributes;
        }

        UaNodeModel uaNode = this.CurrentInformationModelProject.GetUaNodeModel(nodeId);

        if (!(uaNode is UaDataTypeModel uaDataTypeModel))
        {
          return attributes;
        }

        int variableIndex = GetStructureVariableIndexFromId(selectedInfoTreeId);

        // collect variables defined in the extension object
        List<UaDataTypeFieldModel> variableDefinitions = new List<UaDataTypeFieldModel>();

        if (uaDataTypeModel?.Definition?.Fields != null)
        {
          variableDefinitions.AddRange(uaDataTypeModel.Definition.Fields);
        }

        // Name and type are added one after the other, so an exception on the second line can
        // leave only the name in the result.
        attributes.Add(new NodeAttribute() { Name = Resource.AttrStructVarName, Value = variableDefinitions[variableIndex].Name });
        attributes.Add(new NodeAttribute() { Name = Resource.AttrStructVarType, Value = variableDefinitions[variableIndex].DataTypeName });
      }
      catch
      {
      }

      return attributes;
    }
  }
}
