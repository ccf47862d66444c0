/*
 * Handles the creation side of the information model editor. Adding an object or a variable is
 * queued onto the thread pool and returns a fresh Guid string at once. The queued callback takes
 * the global model lock and opens a backend transaction. It then builds a NodeInstance from the
 * form data, adds it to the project, raises onInstanceAdded with that Guid, closes the transaction
 * and, on success, signals a model change. The remaining members feed the creation forms: type
 * definition, parent reference and data type trees, add-action predicates, fixed option lists, and
 * readers that copy XML static values into form fields.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Lanrovel.OpcUaMappingEditor.BackEndQueries.Utilities.BackEndWebQueries;
using Lanrovel.OpcUaModel.InformationModel.InformationModel;
using Lanrovel.OpcUaModel.InformationModel.InputModels;
using Lanrovel.OpcUaModel.InformationModel.Nodeset;
using Lanrovel.OpcUaMappingEditor.WebUI.Contracts.Models;
using Lanrovel.OpcUaMappingEditor.WebUI.Contracts.Services;
using Lanrovel.OpcUaMappingEditor.WebUI.Contracts.ViewDataModel;
using InputModels = Lanrovel.OpcUaModel.InformationModel.InputModels;
using NodeClassType = Lanrovel.OpcUaMappingEditor.WebUI.Contracts.Models.NodeClassType;

namespace Lanrovel.OpcUaMappingEditor.BackEndQueries.Implementation.BackEndWebQueries
{
    internal partial class InformationModelQueries : IInformationModelQueries
    {
        /// <summary>
        /// The returned Guid is only a correlation id; the outcome arrives later through
        /// onInstanceAdded, whose Id equals this value, so callers must subscribe before or right
        /// after posting.
        /// </summary>
        public string PostObjectTypeNodeData(ObjectTypeSelectedFormData formData)
        {
            var returnId = Guid.NewGuid().ToString();
            // The lambda captures formData itself, so the callback reads the object on a pool
            // thread after this method has returned.
            System.Threading.ThreadPool.QueueUserWorkItem(_ => PostObjectTypeNodeDataCallback(returnId, formData));
            return returnId;
        }

        /// <summary>
        /// Runs on a pool thread. Exceptions are reported through the message handler and never
        /// propagate, and the finally block reports the result in every path.
        /// </summary>
        private void PostObjectTypeNodeDataCallback(string returnId, ObjectTypeSelectedFormData formData)
        {
            // Starting with IsOperationSuccessful false means every early return or exception is
            // reported as a failure.
            var e = new NodeChangedEventArgs { Id = returnId, IsOperationSuccessful = false };

            try
            {
                // Serializes this change with every other block that locks
                // GlobalChangeModelActionsLockObject, so model edits do not interleave.
                lock (GlobalChangeModelActionsLockObject)
                {
                    CurrentHostQueries.BeginBackendTransaction(out var transaction);
                    // The return still passes through finally, so the event is raised with failure
                    // and EndBackendTransaction(false) is called even when no transaction was
                    // begun.
                    if (!transaction)
                    {
                        return;
                    }

                    // CreateNodeObject catches its own exceptions and returns null, and that null
                    // is then passed straight to AddObject.
                    var nodeObject = CreateNodeObject(formData);

                    var addedNode = CurrentInformationModelProject.AddObject(nodeObject);
                    if (addedNode != null)
                    {
                        e.IsOperationSuccessful = true;
                        // Paths are computed for the parent node id, not the new node, so
                        // listeners receive the addresses under which the new child appears.
                        e.AffectedNodeAddresses = Utilities.BackEndWebQueries.InformationModelHelpers.InformationModelHelper.GetNodeIdPaths(CurrentInformationModelProject, formData.ParentNodeId);
                    }
                }
            }
            catch (Exception ex)
            {
                CurrentMessageHandler.ShowException("PostObjectTypeNodeDataCallback", ex);
            }
            finally
            {
                // Order here: listeners hear the result first, then the transaction is closed with
                // the same success flag, then the model-changed notification follows only on
                // success.
                onInstanceAdded?.Invoke(this, e);
                CurrentHostQueries.EndBackendTransaction(e.IsOperationSuccessful);
                if (e.IsOperationSuccessful)
                {
                    CurrentHostQueries.OnInformationModelChanged();
                }
            }
        }

        /// <summary>
        /// Returns the tree rooted at BaseObjectType for objects and BaseVariableType for
        /// variables. Any other class, a missing root or any exception yields null. Abstract types
        /// appear but are marked not selectable.
        /// </summary>
        public TypeDefinitionTree GetAvailableNodeTypeDefinitionNodeTreeData(string parentNodeId, NodeClassType nodeClassType)
        {
            // parentNodeId is not used for future use
            try
            {
                UaTypeModel uaTypeModel = null;
                // No default branch, so UaMethod and other classes leave uaTypeModel null and end
                // in the null return below.
                switch (nodeClassType)
                {
                    case NodeClassType.UaObject:
                        uaTypeModel = CurrentInformationModelProject.GetUaNodeModel(StandardNodeIds.BaseObjectType) as UaTypeModel;
                        break;
                    case NodeClassType.UaVariable:
                        uaTypeModel = CurrentInformationModelProject.GetUaNodeModel(StandardNodeIds.BaseVariableType) as UaTypeModel;
                        break;
                }

                if (uaTypeModel == null)
                {
                    return null;
                }

                return new TypeDefinitionTree
                {
                    RootNode = new TypeDefinitionTreeNode
                    {
                        Name = uaTypeModel.DisplayName.Current,
                        Description = uaTypeModel.Description.Current,
                        IconName = Utilities.Additional.Helper.GetIconName(uaTypeModel.NodeClass),
                        Id = uaTypeModel.NodeId.ToString(),
                        Children = GetAvailableNodeTypeDefinitionNodeTreeDataChildren(uaTypeModel),
                        IsSelectable = !uaTypeModel.IsAbstract,
                    }
                };
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Recurses through ChildNodes keeping only UaTypeModel children; a non-type child is
        /// skipped together with everything beneath it. If an exception occurs, the children
        /// gathered up to that point are still returned.
        /// </summary>
        private TypeDefinitionTreeNode[] GetAvailableNodeTypeDefinitionNodeTreeDataChildren(UaTypeModel parent)
        {
            var availableNodeTypeDefinitionNodeTreeDataChildren = new List<TypeDefinitionTreeNode>();
            try
            {
                foreach (var childNode in parent.ChildNodes)
                {
                    // Filters out instance children such as properties of a type, leaving just the
                    // subtype hierarchy.
                    if (!(childNode is UaTypeModel childUaType))
                    {
                        continue;
                    }

                    availableNodeTypeDefinitionNodeTreeDataChildren.Add(new TypeDefinitionTreeNode
                    {
                        Name = childNode.DisplayName.Current,
                        Description = childNode.Description.Current,
                        IconName = Utilities.Additional.Helper.GetIconName(childNode.NodeClass),
                        Id = childNode.NodeId.ToString(),
                        Children = GetAvailableNodeTypeDefinitionNodeTreeDataChildren(childUaType),
                        IsSelectable = !childUaType.IsAbstract,
                    });
                }
            }
            catch
            {
                //do nothing for now
            }

            return availableNodeTypeDefinitionNodeTreeDataChildren.ToArray();
        }

        /// <summary>
        /// Offers the reference types under which a new node may hang. Objects get Organizes and
        /// HasComponent, variables additionally get HasProperty, methods get HasComponent only, and
        /// any other class gets null. Each root carries its full subtree.
        /// </summary>
        public MultiTree GetAvailableParentReferenceTreeData(NodeClassType nodeClassType)
        {
            try
            {
                List<NodeId> availableParentReferenceNodeIds;
                if (nodeClassType == NodeClassType.UaObject)
                {
                    availableParentReferenceNodeIds = new List<NodeId>
                    {
                        StandardNodeIds.Organizes,
                        StandardNodeIds.HasComponent
                    };
                }
                else if (nodeClassType == NodeClassType.UaVariable)
                {
                    availableParentReferenceNodeIds = new List<NodeId>
                    {
                        StandardNodeIds.Organizes,
                        StandardNodeIds.HasComponent,
                        StandardNodeIds.HasProperty
                    };
                }
                else if (nodeClassType == NodeClassType.UaMethod)
                {
                    availableParentReferenceNodeIds = new List<NodeId>
                    {
                        StandardNodeIds.HasComponent
                    };
                }
                else
                {
                    return null;
                }

                var treeNodes = new List<MultiTreeNode>();

                foreach (var nodeId in availableParentReferenceNodeIds)
                {
                    // If a standard node is absent, reading DisplayName below throws, and the
                    // catch makes the whole result null rather than a partial tree.
                    var uaNode = CurrentInformationModelProject.GetUaNodeModel(nodeId);
                    treeNodes.Add(new MultiTreeNode
                    {
                        Name = uaNode.DisplayName.Current,
                        IconName = Utilities.Additional.Helper.GetIconName(uaNode.NodeClass),
                        Id = nodeId.ToString(),
                        IsSelectable = true,
                        Children = GetAllChildTreeNodes(uaNode)
                    });
                }

                return new MultiTree { Nodes = treeNodes.ToArray() };
            }
            catch
            {
                // do nothing for now
            }

            return null;
        }

        /// <summary>
        /// Unlike the type tree, this walk keeps every child regardless of class and marks all of
        /// them selectable. It has no catch, so errors surface in the caller's catch.
        /// </summary>
        private MultiTreeNode[] GetAllChildTreeNodes(UaNodeModel uaNode)
        {
            var childTreeNodes = new List<MultiTreeNode>();

            foreach (var childNode in uaNode.ChildNodes)
            {
                childTreeNodes.Add(new MultiTreeNode
                {
                    Name = childNode.DisplayName.Current,
                    IconName = Utilities.Additional.Helper.GetIconName(childNode.NodeClass),
                    Id = childNode.NodeId.ToString(),
                    IsSelectable = true,
                    Children = GetAllChildTreeNodes(childNode)
                });
            }

            return childTreeNodes.ToArray();
        }

        /// <summary>
        /// Resolves the variable type's DataType attribute to its type node and builds the tree
        /// from there. The result is null when the id fails to parse, is not a variable type, or
        /// its data type is not a type model.
        /// </summary>
        public DatatypeTree GetDatatypeTreeData(string typeDefinitionNodeId)
        {
            try
            {
                var nodeIdObject = NodeId.Parse(typeDefinitionNodeId, null);
                if (!(CurrentInformationModelProject.GetUaNodeModel(nodeIdObject) is UaVariableTypeModel uaVariableTypeModel))
                {
                    return null;
                }

                if (!(CurrentInformationModelProject.GetUaNodeModel(uaVariableTypeModel.DataType) is UaTypeModel uaDataTypeModel))
                {
                    return null;
                }

                return new DatatypeTree
                {
                    RootNode = new MultiTreeNode
                    {
                        Name = uaDataTypeModel.DisplayName.Current,
                        IconName = Utilities.Additional.Helper.GetIconName(uaDataTypeModel.NodeClass),
                        Id = uaDataTypeModel.NodeId.ToString(),
                        Children = Utilities.BackEndWebQueries.InformationModelHelpers.InformationModelHelper.GetTypeModelTreeDataChildren(uaDataTypeModel),
                        IsSelectable = !uaDataTypeModel.IsAbstract
                    }
                };
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Same fire-and-forget pattern as object creation: the Guid returns immediately and the
        /// work runs on the thread pool.
        /// </summary>
        public string PostVariableTypeNodeData(VariableTypeSelectedFormData formData)
        {
            var returnId = Guid.NewGuid().ToString();
            System.Threading.ThreadPool.QueueUserWorkItem(_ => PostVariableTypeNodeDataCallBack(returnId, formData));
            return returnId;
        }

        /// <summary>
        /// Mirrors the object callback step for step, using CreateNodeVariable and AddVariable
        /// instead.
        /// </summary>
        private void PostVariableTypeNodeDataCallBack(string returnId, VariableTypeSelectedFormData formData)
        {
            var e = new NodeChangedEventArgs { Id = returnId, IsOperationSuccessful = false };

            try
            {
                lock (GlobalChangeModelActionsLockObject)
                {
                    CurrentHostQueries.BeginBackendTransaction(out var transaction);
                    if (!transaction)
                    {
                        return;
                    }

                    var variableObject = CreateNodeVariable(formData);

                    var addedNode = CurrentInformationModelProject.AddVariable(variableObject);
                    if (addedNode != null)
                    {
                        e.IsOperationSuccessful = true;
                        e.AffectedNodeAddresses = Utilities.BackEndWebQueries.InformationModelHelpers.InformationModelHelper.GetNodeIdPaths(CurrentInformationModelProject, formData.ParentNodeId);
                    }
                }
            }
            catch (Exception ex)
            {
                CurrentMessageHandler.ShowException("PostVariableTypeNodeDataCallBack", ex);
            }
            finally
            {
                onInstanceAdded?.Invoke(this, e);
                CurrentHostQueries.EndBackendTransaction(e.IsOperationSuccessful);
                if (e.IsOperationSuccessful)
                {
                    CurrentHostQueries.OnInformationModelChanged();
                }
            }
        }

        /// <summary>
        /// Raised from the pool thread that ran the callback, so handlers execute on that thread
        /// and not on the caller's.
        /// </summary>
        public event EventHandler<NodeChangedEventArgs> onInstanceAdded;

        /// <summary>
        /// True only for an instance node whose class is Object or ObjectType and that is the
        /// Objects folder or lies below it. Type nodes fail the UaInstanceModel check and give
        /// false.
        /// </summary>
        private static bool IsAddObjectEnabled(UaNodeModel uaParentNode)
        {
            try
            {
                if (uaParentNode is UaInstanceModel uaParentNodeModel)
                {
                    if (uaParentNodeModel.NodeId == BaseNodesetInfo.Folders.Objects || uaParentNodeModel.DescendantOfObjects)
                    {
                        if (uaParentNode.NodeClass == "Object" || uaParentNode.NodeClass == "ObjectType")
                        {
                            return true;
                        }
                    }
                }
            }
            catch
            {
                // No action required for now
            }

            return false;
        }

        /// <summary>
        /// Visibility follows enablement exactly, so a disallowed parent hides the action instead
        /// of greying it out.
        /// </summary>
        private static bool IsAddObjectVisible(UaNodeModel uaParentNode)
        {
            return IsAddObjectEnabled(uaParentNode);
        }

        /// <summary>
        /// Relies on DescendantOfObjects alone, with no explicit Objects-folder id test, and also
        /// accepts Variable and VariableType parents. It has no catch block.
        /// </summary>
        private static bool IsAddVariableEnabled(UaNodeModel uaParentNode)
        {
            if (uaParentNode is UaInstanceModel uaParentNodeModel && uaParentNodeModel.DescendantOfObjects)
            {
                if (uaParentNode.NodeClass == "Object" || uaParentNode.NodeClass == "ObjectType" ||
                    uaParentNode.NodeClass == "Variable" || uaParentNode.NodeClass == "VariableType")
                {
                    return true;
                }
            }

            return false;
        }

        private static bool IsAddVariableVisible(UaNodeModel uaParentNode)
        {
            return IsAddVariableEnabled(uaParentNode);
        }

        /// <summary>
        /// Uses the same rules as IsAddObjectEnabled, so a method can be added wherever an object
        /// can.
        /// </summary>
        private static bool IsAddMethodEnabled(UaNodeModel uaParentNode)
        {
            try
            {
                if (uaParentNode is UaInstanceModel uaParentNodeModel)
                {
                    if (uaParentNodeModel.NodeId == BaseNodesetInfo.Folders.Objects || uaParentNodeModel.DescendantOfObjects)
                    {
                        if (uaParentNode.NodeClass == "Object" || uaParentNode.NodeClass == "ObjectType")
                        {
                            return true;
                        }
                    }
                }
            }
            catch
            {
                // No action required for now
            }

            return false;
        }

        private static bool IsAddMethodVisible(UaNodeModel uaParentNode)
        {
            return IsAddMethodEnabled(uaParentNode);
        }

        /// <summary>
        /// Only manual node ids are offered; together with IsEditingNodeIdTypeAllowed returning
        /// false, the choice is fixed.
        /// </summary>
        private static string[] GetAvailableNodeIdType()
        {
            return new string[] { NodeIdType.Manual.ToString() };
        }

        private static bool IsEditingNodeIdTypeAllowed()
        {
            return false;
        }

        /// <summary>
        /// The browse name namespace index list holds the single entry "1".
        /// </summary>
        private static string[] AvailableBrowseNameNsIndex()
        {
            return new string[] { "1" };
        }

        /// <summary>
        /// Finds the locale whose entry text equals Current. For example, Current "Pump" with
        /// entries (en, Pump) and (de, Pumpe) returns "en". If two locales share the text, the
        /// first wins; if none matches, the result is empty.
        /// </summary>
        private static string GetLocal(UaLocalizedTextModel localizedText)
        {
            foreach (var entry in localizedText.Entries)
            {
                if (entry.Text == localizedText.Current)
                {
                    return entry.Locale;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Yields the field names of the EventNotifierType definition, or an empty array when that
        /// data type is not in the project.
        /// </summary>
        private string[] GetAvailableEventNotifiers()
        {
            var notifiers = new List<string>();
            if (CurrentInformationModelProject.GetUaNodeModel(StandardNodeIds.EventNotifierType) is UaDataTypeModel eventNotifierDataType)
            {
                foreach (var implemented in eventNotifierDataType.Definition.Fields)
                {
                    notifiers.Add(implemented.Name);
                }
            }
            return notifiers.ToArray();
        }

        /// <summary>
        /// Copies the AccessLevelType definition fields as models, giving an empty array when the
        /// type is absent.
        /// </summary>
        private UaDataTypeFieldModel[] GetAccessLevelList()
        {
            var accessLevelDataType = CurrentInformationModelProject.GetUaNodeModel(StandardNodeIds.AccessLevelType) as UaDataTypeModel;
            var accessLevelList = new List<UaDataTypeFieldModel>();
            if (accessLevelDataType != null)
            {
                foreach (var fieldModel in accessLevelDataType.Definition.Fields)
                {
                    accessLevelList.Add(fieldModel);
                }
            }
            return accessLevelList.ToArray();
        }

        /// <summary>
        /// Same lookup as GetAvailableEventNotifiers but returns the full field models rather than
        /// their names.
        /// </summary>
        private UaDataTypeFieldModel[] GetEventNotifierList()
        {
            var eventNotifierDataType = CurrentInformationModelProject.GetUaNodeModel(StandardNodeIds.EventNotifierType) as UaDataTypeModel;
            var eventNotifierList = new List<UaDataTypeFieldModel>();
            if (eventNotifierDataType != null)
            {
                foreach (var fieldModel in eventNotifierDataType.Definition.Fields)
                {
                    eventNotifierList.Add(fieldModel);
                }
            }
            return eventNotifierList.ToArray();
        }

        /// <summary>
        /// Maps form input onto a NodeInstance for an object. Any parse or conversion error is
        /// reported and the method returns null.
        /// </summary>
        private NodeInstance CreateNodeObject(ObjectTypeSelectedFormData formData)
        {
            try
            {
                // A value of -1 means the namespace was not found; it becomes namespace 0 in the
                // initializer below.
                var nsIndex = GetNamespaceIndex(formData.SelectedNamespace);

                var optionalComponentsList = new List<NodeId>();
                // A null selection yields an empty list rather than null.
                if (formData.SelectedNodeIdsOfOptionalComponents != null)
                {
                    foreach (var item in formData.SelectedNodeIdsOfOptionalComponents)
                    {
                        optionalComponentsList.Add(NodeId.Parse(item, null));
                    }
                }

                // Blank browse or display names fall back to Name, and a blank description becomes
                // null. An unparsable browse name index becomes 0. The selected notifier names are
                // combined by GetFieldValue and passed to Convert.ToByte, which throws for values
                // above 255.
                var nodeObject = new NodeInstance
                {
                    NodeClass = InputModels.NodeClassType.UaObject,

                    BrowseName = !string.IsNullOrWhiteSpace(formData.BrowseNameValue) ? formData.BrowseNameValue : formData.Name,
                    DisplayName = !string.IsNullOrWhiteSpace(formData.DisplayNameValue) ? formData.DisplayNameValue : formData.Name,
                    SymbolicName = formData.Name,
                    DisplayNameLocale = formData.DisplayNameLocale,
                    Description = !string.IsNullOrWhiteSpace(formData.DescriptionValue) ? formData.DescriptionValue : null,
                    DescriptionLocale = formData.DescriptionLocale,
                    TypeDefinition = NodeId.Parse(formData.SelectedTypeDefinitionNodeId, null),
                    Namespace = nsIndex != -1 ? nsIndex : 0,
                    BrowseNameNsIndex = int.TryParse(formData.SelectedBrowseNameNsIndex, out var browseNameNsindex) ?  browseNameNsindex : 0,
                    Parent = NodeId.Parse(formData.ParentNodeId, null),
                    ParentReferenceType = NodeId.Parse(formData.ParentReferenceNodeId, null),
                    EventNotifier = Convert.ToByte(Utilities.BackEndWebQueries.InformationModelHelpers.InformationModelHelper.GetFieldValue(CurrentInformationModelProject, formData.SelectedEventNotifiers, StandardNodeIds.EventNotifierType)),
                    OptionalComponents = optionalComponentsList
                };
                return nodeObject;
            }
            catch (Exception ex)
            {
                CurrentMessageHandler.ShowException("CheckBuiltInModelCallback", ex);
            }

            return null;
        }

        /// <summary>
        /// Thin wrapper around Operations.CreateNodeVariable that reports any exception and returns
        /// null instead.
        /// </summary>
        internal NodeInstance CreateNodeVariable(VariableTypeSelectedFormData formData)
        {
            try
            {
                return Operations.CreateNodeVariable(CurrentInformationModelProject, formData);
            }
            catch (Exception ex)
            {
                CurrentMessageHandler.ShowException("CreateNodeVariable", ex);
            }

            return null;
        }

        /// <summary>
        /// Copies the text children of the value's root element into valueFields in order. For
        /// example, &lt;Int32&gt;42&lt;/Int32&gt; with one field sets field 0 to "42". Non-text
        /// children are ignored, and copying stops once every field is filled.
        /// </summary>
        private static void ReadStaticValue(XmlElement xmlValueElement, FieldInfo[] valueFields)
        {
            if (xmlValueElement == null || valueFields == null)
            {
                return;
            }

            var xmlDocument = new XmlDocument();
            // Reparsing OuterXml gives a separate document whose first child is the value element
            // itself.
            xmlDocument.LoadXml(xmlValueElement.OuterXml);

            if (!xmlDocument.HasChildNodes || xmlDocument.FirstChild?.Attributes == null)
            {
                return;
            }

            // The index advances only on text nodes, so elements between texts do not consume a
            // field.
            var fieldIndex = 0;
            foreach (var child in xmlDocument.FirstChild.ChildNodes)
            {
                if (fieldIndex >= valueFields.Length)
                {
                    return;
                }

                if (child is XmlText xmlText)
                {
                    valueFields[fieldIndex++].SelectedFieldValue = xmlText.InnerText;
                }
            }
        }

        /// <summary>
        /// Expects exactly two fields, [0] for the locale and [1] for the text. Child elements are
        /// matched by whether their lowercase names contain "locale" or "text", with locale checked
        /// first. Errors are swallowed, and fields already set keep their values.
        /// </summary>
        private static void ReadLocalizedTextStaticValue(XmlElement xmlValueElement, FieldInfo[] valueFields)
        {
            try
            {
                if (xmlValueElement == null || valueFields == null || valueFields.Length != 2)
                {
                    return;
                }

                var xmlDocument = new XmlDocument();
                xmlDocument.LoadXml(xmlValueElement.OuterXml);

                foreach (var child in xmlDocument.FirstChild.ChildNodes)
                {
                    if (child is XmlElement xmlElement)
                    {
                        if (xmlElement.Name.ToLower().Contains("locale"))
                        {
                            valueFields[0].SelectedFieldValue = xmlElement.InnerText;
                        }
                        else if (xmlElement.Name.ToLower().Contains("text"))
                        {
                            valueFields[1].SelectedFieldValue = xmlElement.InnerText;
                        }
                    }
                }
            }
            catch
            {
                // Do nothing for now
            }
        }

        /// <summary>
        /// Looks up the data type id in StaticValueDataTypeTable and copies the first matching
        /// entry's input type, range, decimals and regex into the first value field only. Null
        /// input or no value fields leaves everything unchanged.
        /// </summary>
        private static void SetStaticValueProperties(string uaDataTypeNodeId, ValueFieldMetadata valueFieldMetadata)
        {
            if (uaDataTypeNodeId == null || valueFieldMetadata?.ValueFields == null || valueFieldMetadata.ValueFields.Length == 0)
            {
                return;
            }

            var field = valueFieldMetadata.ValueFields[0];
            foreach (var entry in StaticValueDataTypeTable)
            {
                if (entry.NodeId != uaDataTypeNodeId)
                {
                    continue;
                }

                field.InputFieldType = entry.InputFieldType;
                field.MinimumValue = entry.MinimumValue;
                field.MaximumValue = entry.MaximumValue;
                field.NumberOfAllowedDecimalPlaces = entry.NumberOfAllowedDecimalPlaces;
                field.ValidationRegEx = entry.ValidationRegEx;
                return;
            }

            // not in static value table, no input field for static value
            valueFieldMetadata.IsValueNullDisabled = true;
            // With no table entry the value is forced to null and the null toggle is locked, so no
            // static value can be entered.
            valueFieldMetadata.IsValueNull = true;
        }
    }
}
