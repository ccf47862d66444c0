/*
 * Manages event-type notifiers on information-model object nodes. It adds and removes
 * GeneratesEvents entries, which are stored as XML extensions on the node instance, and builds the
 * tree, node-info and attribute data shown for them. The add and delete callbacks change the model
 * under GlobalChangeModelActionsLockObject inside a host backend transaction. Each reports its
 * outcome with the request id through EventTypeNotifierAdded or EventTypeNotifierRemoved. Adding
 * ORs a subscribe flag into the node's EventNotifier and makes sure a HasNotifier reference to the
 * Server object exists. Removing deletes the matching mapping item and, once no extension is left,
 * that reference; the read paths resolve a tree id into parent, event type and entry through
 * InformationModelHelper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Lanrovel.OpcUaMappingEditor.BackEndQueries.Contracts.ExtensionObjects;
using Lanrovel.OpcUaMappingEditor.BackEndQueries.Utilities.Additional;
using Lanrovel.OpcUaMappingEditor.BackEndQueries.Utilities.BackEndWebQueries;
using Lanrovel.OpcUaMappingEditor.BackEndQueries.Utilities.BackEndWebQueries.InformationModelHelpers;
using Lanrovel.OpcUaMappingEditor.WebUI.Contracts.Models;
using Lanrovel.OpcUaMappingEditor.WebUI.Contracts.ViewDataModel;
using Lanrovel.OpcUaModel.DataSources.Contracts.Project;
using Lanrovel.OpcUaModel.InformationModel.InformationModel;
using Lanrovel.OpcUaModel.InformationModel.InputModels;
using Lanrovel.OpcUaModel.InformationModel.Nodeset;
using Lanrovel.OpcUaModel.Mapping.Contracts.Project;
using InformationModel = Lanrovel.OpcUaModel.InformationModel.InformationModel;
using Newtonsoft.Json;
using OpcUaMappingEditor.Persistence.Contracts.SerializationModel;

namespace Lanrovel.OpcUaMappingEditor.BackEndQueries.Implementation.BackEndWebQueries
{
    internal partial class InformationModelQueries
    {
        /// <summary>
        /// Adds the selected event type as a GeneratesEvents extension on the object node
        /// informationModelNodeId, together with the chosen optional component ids. returnId is
        /// copied into the event args so a receiver of EventTypeNotifierAdded can pair the result
        /// with its request. Every early return still passes through the finally block, so the
        /// event fires and the transaction is ended with false unless all steps completed.
        /// </summary>
        private static void PostEventTypeNotifierFormDataCallback(string returnId, InformationModelQueries instance, string informationModelNodeId, EventTypeNotifierSelectedFormData formData)
        {
            // Starts as failure, and only the last step inside the lock sets it to true, so any
            // return or exception before that point reports failure.
            var nodeChangedEventArgs = new NodeChangedEventArgs
            {
                Id = returnId,
                IsOperationSuccessful = false
            };
            try
            {
                // Set before the lock and before any validation, so it holds the submitted
                // selection even when the add later fails or is skipped as a duplicate. A
                // malformed id throws here into the catch, which reports failure.
                instance._oldEventTypeNotifierSelection = InformationModel.NodeId.Parse(formData.SelectedTypeDefinitionNodeId);
                
                // Serializes this edit with other model-changing actions that use the shared lock
                // object, so the read-modify-write of the node instance below cannot interleave
                // with another change.
                lock (instance.GlobalChangeModelActionsLockObject)
                {
                    // The finally block ends this transaction in every case; if the host reports
                    // the current selection as invalid, the method returns and the transaction is
                    // ended with false.
                    instance.CurrentHostQueries.BeginBackendTransaction(out var isCurrentSelectionValid);
                    if (!isCurrentSelectionValid)
                        return;

                    // Only object nodes can carry the extension, so an id that resolves to another
                    // node class or to nothing ends the call with failure.
                    if (!(instance.CurrentInformationModelProject.GetUaNodeModel(InformationModel.NodeId.Parse(informationModelNodeId)) is UaObjectModel currentNode))
                        return;

                    var parentNode = instance.CurrentInformationModelProject.GetUaNodeModel(currentNode.ParentId);
                    // Builds an editable instance of the node relative to its parent; the changes
                    // below go into this instance and are written back in one EditInstance call.
                    var nodeInstance = instance.CurrentInformationModelProject.GetNodeInstanceFromNode(currentNode, parentNode, parentNode.NodeId);
                    // Looks up the SubscribeToEvents field of the EventNotifierType enumeration in
                    // the project, which gives the bit to set.
                    var eventNotifier = InformationModelHelper.GetFieldValue(instance.CurrentInformationModelProject, new List<string> {"SubscribeToEvents"}, StandardNodeIds.EventNotifierType);

                    // OR keeps any bits already set, so a node that already subscribes ends up
                    // with the same byte.
                    nodeInstance.EventNotifier = (byte)(nodeInstance.EventNotifier | eventNotifier);

                    // Copies the existing extensions into a new list, or starts an empty one when
                    // there are none, so the new element can be appended and the whole array
                    // replaced.
                    var extensionList = nodeInstance.Extensions == null
                                            ? new List<System.Xml.XmlElement>()
                                            : new List<System.Xml.XmlElement>(nodeInstance.Extensions);

                    // Decodes the existing extensions into GeneratesEvents entries; the loop skips
                    // a null entry.
                    var generatesEvents = InformationModelHelper.GetGeneratesEvents(extensionList.ToArray());
                    foreach (var generatesEvent in generatesEvents)
                    {
                        // A duplicate event type ends the call without saving anything, so
                        // subscribers receive IsOperationSuccessful false. The EventNotifier
                        // change on nodeInstance is discarded because EditInstance is never
                        // reached.
                        if (generatesEvent != null &&
                            generatesEvent.NodeId == formData.SelectedTypeDefinitionNodeId)
                        {
                            // Is already existing GeneratesEvents
                            return;
                        }
                    }

                    // CreateEventExtension serializes the new entry into an LGeneratesEvent
                    // element with one OptionalProperty child per selected id.
                    extensionList.Add(CreateEventExtension(new LGeneratesEvent
                    {
                        NodeId = formData.SelectedTypeDefinitionNodeId,
                        OptionalPropertyNodeIds = formData.SelectedNodeIdsOfOptionalComponents
                    }));
                    nodeInstance.Extensions = extensionList.ToArray();
                    // Writes the updated EventNotifier and the new extension array back to the
                    // project in a single edit.
                    instance.CurrentInformationModelProject.EditInstance(currentNode.NodeId, nodeInstance);

                    // If Reference HasNotifier Server is not set, set it
                    var hasNotifierRefSet = false;
                    // Scans the existing references so that this method adds the HasNotifier
                    // reference to the Server object only when it is missing; a node that already
                    // has it keeps a single copy.
                    foreach (var reference in currentNode.References)
                    {
                        if (reference.ReferenceType == BaseNodesetInfo.ReferenceTypes.HasNotifier &&
                            reference.Value == BaseNodesetInfo.ServerObjects.Server)
                        {
                            hasNotifierRefSet = true;
                            break;
                        }
                    }
                    if (!hasNotifierRefSet)
                        instance.CurrentInformationModelProject.AddReference(currentNode,
                                                                             BaseNodesetInfo.ReferenceTypes.HasNotifier,
                                                                             BaseNodesetInfo.ServerObjects.Server, false);

                    // Collects the tree paths of each node that GetAllParents returns, so the UI
                    // can refresh every place where the changed node appears. A parent reachable
                    // through several paths contributes all of them.
                    var affectedNodeAddresses = new List<string>();
                    foreach (var nodeId in instance.GetAllParents(currentNode))
                    {
                        var nodeParentPathsWithOldId = InformationModelHelper.GetNodeIdPaths(instance.CurrentInformationModelProject, nodeId.ToString());
                        affectedNodeAddresses.AddRange(nodeParentPathsWithOldId);
                    }
                    nodeChangedEventArgs.AffectedNodeAddresses = affectedNodeAddresses.ToArray();

                    // Reached only after every edit above has succeeded. This flag then drives
                    // both how the transaction is ended and whether the model-changed notification
                    // is sent in finally.
                    nodeChangedEventArgs.IsOperationSuccessful = true;
                }
            }
            catch (Exception ex)
            {
                // Keeps the result false, because the flag is only set true as the last step of
                // the lock block. The error is shown through the message handler rather than
                // propagating out of the callback.
                nodeChangedEventArgs.IsOperationSuccessful = false;
                instance.CurrentMessageHandler.ShowException(nameof(PostEventTypeNotifierFormDataCallback), ex);
            }
            finally
            {
                // Subscribers are notified before EndBackendTransaction is called for this
                // request.
                instance.EventTypeNotifierAdded?.Invoke(instance, nodeChangedEventArgs);

                // Passes the outcome so the host can close the transaction accordingly;
                // OnInformationModelChanged follows only on success.
                instance.CurrentHostQueries.EndBackendTransaction(nodeChangedEventArgs.IsOperationSuccessful);
                if (nodeChangedEventArgs.IsOperationSuccessful)
                    instance.CurrentHostQueries.OnInformationModelChanged();
            }
        }

        /// <summary>
        /// Raised once per add request from the callback's finally block, carrying the request id
        /// and the outcome.
        /// </summary>
        public event EventHandler<NodeChangedEventArgs> EventTypeNotifierAdded;
        /// <summary>
        /// Builds the event-type selection tree for the add form, rooted at BaseEventType. Returns
        /// null when BaseEventType is not in the project or when building the tree throws; in the
        /// second case the exception is shown through the message handler.
        /// </summary>
        public TypeDefinitionTree GetEventTypeNotifierTypeDefinitionNodeTreeData(string parentNodeId)
        {
            try
            {
                var nodeBaseType = CurrentInformationModelProject.GetUaNodeModel(BaseNodesetInfo.EventTypes.BaseEventType);
                if (nodeBaseType == null)
                    return null;

                var typeTree = new TypeDefinitionTree
                {
                    RootNode = new TypeDefinitionTreeNode()
                };
                GetEventTypeNotifierTypeDefinitionNodeTreeDataRecursive(typeTree.RootNode, nodeBaseType);
                return typeTree;
            }
            catch (Exception exception)
            {
                CurrentMessageHandler.ShowException(nameof(GetEventTypeNotifierTypeDefinitionNodeTreeData), exception);
            }
            return null;
        }
        /// <summary>
        /// Fills tree from uaNodeModel and recurses depth-first into its object-type children. Each
        /// node in the result is marked selectable and non-abstract whatever the model says.
        /// ConditionType is left out together with its whole subtree: if a type X derived from
        /// ConditionType, neither ConditionType nor X would appear.
        /// </summary>
        private void GetEventTypeNotifierTypeDefinitionNodeTreeDataRecursive(TypeDefinitionTreeNode tree,
                                                UaNodeModel uaNodeModel)
        {
            tree.Name = uaNodeModel.DisplayName.Current;
            tree.Description = uaNodeModel.Description.Current;
            tree.IconName = Helper.IconNameBaseObjectEventType;
            tree.Id = uaNodeModel.NodeId.ToString();
            tree.IsAbstract = false;
            tree.IsSelectable = true;

            var childs = new List<TypeDefinitionTreeNode>();
            foreach (var childNode in uaNodeModel.ChildNodes)
            {
                // Children that are not object types, such as properties, are not event types and
                // are skipped.
                if (childNode is UaObjectTypeModel &&
                    childNode.NodeId != BaseNodesetInfo.EventTypes.ConditionType)
                {
                    var node = new TypeDefinitionTreeNode();
                    GetEventTypeNotifierTypeDefinitionNodeTreeDataRecursive(node, childNode);
                    childs.Add(node);
                }
            }
            // A leaf gets an empty array, not null.
            tree.Children = childs.ToArray();
        }

        /// <summary>
        /// Raised once per delete request, including requests whose id is not an event id.
        /// </summary>
        public event EventHandler<NodeChangedEventArgs> EventTypeNotifierRemoved;
        /// <summary>
        /// Queues the removal on the thread pool and returns at once with a new GUID. That GUID
        /// becomes the Id of the NodeChangedEventArgs raised later through
        /// EventTypeNotifierRemoved, so the caller can match the asynchronous result to this call.
        /// </summary>
        public string DeleteEventTypeNotifier(string selectedId)
        {
            string returnId = Guid.NewGuid().ToString();
            ThreadPool.QueueUserWorkItem(_ => DeleteEventTypeNotifierCallback(returnId,
                                                                              this,
                                                                              selectedId));
            return returnId;
        }
        /// <summary>
        /// Resolves selectedNodeId into an event parent, its event type and its GeneratesEvents
        /// entry, then removes the matching extension. It drops the Server HasNotifier reference
        /// once no extension is left and deletes the notifier mapping item for that parent and
        /// event type.
        /// </summary>
        private static void DeleteEventTypeNotifierCallback(string returnId,
                                                             InformationModelQueries instance,
                                                             string selectedNodeId)
        {
            var nodeChangedEventArgs = new NodeChangedEventArgs
            {
                Id = returnId,
                IsOperationSuccessful = false
            };
            try
            {
                lock (instance.GlobalChangeModelActionsLockObject)
                {
                    // Ids that are not event ids cause no transaction. The finally
                    // block still calls EndBackendTransaction with false.
                    if (InformationModelHelper.IsNodeInfoIdEvent(selectedNodeId))
                    {
                        instance.CurrentHostQueries.BeginBackendTransaction(out var isCurrentSelectionValid);
                        if (!isCurrentSelectionValid)
                            return;

                        // Both lookups must succeed, or nothing changes and the result stays
                        // false. The second lookup reads all GeneratesEvents entries of the parent
                        // object.
                        if (InformationModelHelper.TryGetEventParentEventType(instance.CurrentInformationModelProject,
                                                                          selectedNodeId,
                                                                          out var uaNodeModelEventParent,
                                                                          out var uaNodeModelEventType,
                                                                          out var generatesEvent) &&
                        InformationModelHelper.TryGetEventsFromUaObject(instance.CurrentInformationModelProject,
                                                                          uaNodeModelEventParent,
                                                                          out var generatesEvents))
                        {
                            // Because of the break, only the first entry whose event type id
                            // matches is removed, and the extension taken out is the one at the
                            // same index i. For entries A, B, C with B selected, i is 1 and the
                            // second extension element is removed.
                            for (var i = 0; i < generatesEvents.Length; i++)
                            {
                                if (generatesEvents[i].NodeId == generatesEvent.NodeId)
                                {
                                    // Copying into a new list leaves the node model's own array
                                    // unchanged; the shortened list replaces the instance's
                                    // extensions through EditInstance.
                                    var extensionList = new List<System.Xml.XmlElement>(((UaObjectModel)uaNodeModelEventParent).Extensions);
                                    extensionList.RemoveAt(i);
                                    var parentNode = instance.CurrentInformationModelProject.GetUaNodeModel(uaNodeModelEventParent.ParentId);
                                    var nodeInstance = instance.CurrentInformationModelProject.GetNodeInstanceFromNode(uaNodeModelEventParent, parentNode, parentNode.NodeId);
                                    nodeInstance.Extensions = extensionList.ToArray();
                                    instance.CurrentInformationModelProject.EditInstance(uaNodeModelEventParent.NodeId, nodeInstance);

                                    // Remove HasNotifier Reference
                                    if (extensionList.Count == 0)
                                    {
                                        // The reference is deleted only when the extension list
                                        // has become empty, so removing one of several entries
                                        // keeps it.
                                        foreach (var reference in uaNodeModelEventParent.References)
                                        {
                                            if (reference.ReferenceType == BaseNodesetInfo.ReferenceTypes.HasNotifier &&
                                                reference.Value == BaseNodesetInfo.ServerObjects.Server)
                                            {
                                                instance.CurrentInformationModelProject.DeleteReference(uaNodeModelEventParent,
                                                                                                  BaseNodesetInfo.ReferenceTypes.HasNotifier,
                                                                                                  BaseNodesetInfo.ServerObjects.Server);
                                                // Stops after the first match, so DeleteReference is
                                                // called at most once per removal.
                                                break;
                                            }
                                        }
                                    }

                                    // Runs on every successful removal, not only the last one, so
                                    // the mapping for this parent and event type goes away even
                                    // while other event types remain on the node.
                                    instance.CurrentMappingModelProject.DeleteNotifierMappingItem(uaNodeModelEventParent.NodeId.ToString(),
                                                                        uaNodeModelEventType.NodeId.ToString());

                                    nodeChangedEventArgs.IsOperationSuccessful = true;
                                    // Only the parent's own paths are reported, whereas the add
                                    // callback collects the paths of the parents.
                                    nodeChangedEventArgs.AffectedNodeAddresses = InformationModelHelper.GetNodeIdPaths(instance.CurrentInformationModelProject,
                                                                                          uaNodeModelEventParent.NodeId
                                                                                                                .ToString());
                                    break;
                                }
                            }
                        }

                        // Raised inside the lock and before EndBackendTransaction, whereas the add
                        // callback signals the model change after ending the transaction.
                        if (nodeChangedEventArgs.IsOperationSuccessful)
                            instance.CurrentHostQueries.OnInformationModelChanged();
                    }
                }
            }
            catch (Exception ex)
            {
                // The error is shown through the message handler instead of escaping the
                // thread-pool work item, where an unhandled exception would end the process.
                instance.CurrentMessageHandler.ShowException(nameof(DeleteEventTypeNotifierCallback), ex);
            }
            finally
            {
                // Subscribers are always told the result; if the event type cannot be resolved,
                // they receive IsOperationSuccessful false.
                instance.EventTypeNotifierRemoved?.Invoke(instance, nodeChangedEventArgs);
                instance.CurrentHostQueries.EndBackendTransaction(nodeChangedEventArgs.IsOperationSuccessful);
            }
        }

        /// <summary>
        /// Returns true only for an instance node that is the Objects folder or lies below it and
        /// whose NodeClass string is "Object" or "ObjectType". Anything that is not a
        /// UaInstanceModel returns false, and so does any exception thrown while these members are
        /// read.
        /// </summary>
        private static bool IsAddEventEnabled(UaNodeModel uaParentNode)
        {
            try
            {
                if (uaParentNode is UaInstanceModel instance)
                {
                    if (instance.NodeId == BaseNodesetInfo.Folders.Objects || instance.DescendantOfObjects)
                    {
                        if (uaParentNode.NodeClass == "Object" || uaParentNode.NodeClass == "ObjectType")
                            return true;
                    }
                }
            }
            catch
            {
                // ignored
            }

            return false;
        }

        /// <summary>
        /// Serializes one GeneratesEvents entry to XML. For NodeId E with optional ids P1 and P2,
        /// the result is an LGeneratesEvent element with attribute NodeId E and two
        /// OptionalProperty children whose NodeId attributes are P1 and P2. The element is owned by
        /// a new XmlDocument but is not appended to it, and a null entry yields null.
        /// </summary>
        private static System.Xml.XmlElement CreateEventExtension(LGeneratesEvent generatesEvent)
        {
            if (generatesEvent == null)
            {
                return null;
            }

            var doc = new System.Xml.XmlDocument();

            var element = doc.CreateElement("LGeneratesEvent");
            var attribute = doc.CreateAttribute("NodeId");
            attribute.Value = generatesEvent.NodeId;
            element.Attributes.Append(attribute);
            // Null optional ids give an element with no children, just as an empty list does.
            if (generatesEvent.OptionalPropertyNodeIds != null)
            {
                foreach (var optionalPropertyNodeId in generatesEvent.OptionalPropertyNodeIds)
                {
                    var generatesEventChildElement = doc.CreateElement("OptionalProperty");
                    attribute = doc.CreateAttribute("NodeId");
                    attribute.Value = optionalPropertyNodeId;
                    generatesEventChildElement.Attributes.Append(attribute);
                    element.AppendChild(generatesEventChildElement);
                }
            }

            return element;
        }
        /// <summary>
        /// Returns the attribute rows for a selected event entry: a single EventType row with the
        /// event type's display name. The list is empty when the id does not resolve or the lookup
        /// throws.
        /// </summary>
        private List<NodeAttribute> GetEventAttributes(string selectedInfoTreeId)
        {
            var attributesList = new List<NodeAttribute>();
            try
            {
                if (InformationModelHelper.TryGetEventParentEventType(CurrentInformationModelProject,
                                                                  selectedInfoTreeId,
                                                                  out var uaNodeModelEventParent,
                                                                  out var uaNodeModelEventType,
                                                                  out var generatesEvent))
                {
                    attributesList.Add(new NodeAttribute
                    {
                        Name = "EventType",
                        Value = uaNodeModelEventType.DisplayName.Current
                    });
                }
            }
            catch
            {
                return attributesList;
            }

            return attributesList;
        }

        /// <summary>
        /// Builds the info-panel data for a selected event entry. By default the mapping is valid
        /// and possible with no source. The first EventTypeNotifier mapping item that matches both
        /// the parent id and the event type id replaces this default with that item's SymbolPath
        /// and allows deletion. Returns null when the id does not resolve or anything throws.
        /// </summary>
        private InformationModelNodeInfo GetNodeInfoEvent(string selectedInfoTreeId)
        {
            try
            {
                if (!InformationModelHelper.TryGetEventParentEventType(CurrentInformationModelProject,
                                                                  selectedInfoTreeId,
                                                                  out var uaNodeModelEventParent,
                                                                  out var uaNodeModelEventType,
                                                                  out var generatesEvent))
                    return null;

                // The child ids come from GetEventNodeChildren for this event type and entry.
                var children = InformationModelHelper.GetEventNodeChildren(CurrentInformationModelProject,
                                                                       uaNodeModelEventType,
                                                                       generatesEvent);

                var infoNode = new InformationModelNodeInfo
                {
                    Id = selectedInfoTreeId,
                    Name = uaNodeModelEventType.DisplayName.Current,
                    IconName = Helper.IconNameBaseObjectEventType,
                    ChildrenIds = children.Select(item => item.NodeId.ToString()).ToArray(),
                    MappingInfo = new MappingInfo
                    {
                        IsMappingValid = true,
                        IsMappingPossible = true
                    }
                };

                // Without a mapping project or item list, the default mapping info is returned.
                if (CurrentMappingModelProject?.MappingItems == null)
                    return infoNode;

                foreach (var mappingItem in CurrentMappingModelProject.MappingItems
                                            .Where(mappingItem =>
                                                       mappingItem.MappingType == MappingType.EventTypeNotifier &&
                                                       mappingItem.UaNodeId ==
                                                       uaNodeModelEventParent.NodeId.ToString() &&
                                                       mappingItem.EventTypeNodeId ==
                                                       uaNodeModelEventType.NodeId.ToString()))
                {
                    infoNode.MappingInfo = new MappingInfo
                    {
                        MappedDataSourceNodeId = mappingItem.SymbolPath,
                        PathOfMappedDataSourceNode = mappingItem.SymbolPath,
                        IsMappingPossible = true,
                        CanMappingBeDeleted = true,
                        IsMappingValid = true
                    };
                    break;
                }

                return infoNode;
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// Builds one tree node per resolvable GeneratesEvents entry of uaNodeModelEvent, each with
        /// child rows for its event fields and their mapping status. Entries whose id fails to
        /// parse, or that are not in the project, are skipped, but index still counts them, so
        /// every id keeps the entry's position in generatesEvents.
        /// </summary>
        private EventTypeNotifierNode[] GetEventTypeNotifierNodes(UaNodeModel uaNodeModelEvent,
                                                                  LGeneratesEvent[] generatesEvents)
        {
            var eventTypeNodes = new List<EventTypeNotifierNode>();
            var eventParentId = uaNodeModelEvent.NodeId.ToString();
            for (var index = 0; index < generatesEvents.Length; index++)
            {
                var generatesEvent = generatesEvents[index];
                var eventTypeNodeId = InformationModel.NodeId.Parse(generatesEvent.NodeId);
                if (eventTypeNodeId == null)
                    continue;

                var uaNodeModelEventType = CurrentInformationModelProject.GetUaNodeModel(eventTypeNodeId);
                if (uaNodeModelEventType == null)
                    continue;

                // The id encodes parent and position: parent id P with index 2 gives
                // "P;LGeneratesEvent=2".
                var treeNode = new EventTypeNotifierNode
                {
                    Id = $"{eventParentId};{nameof(LGeneratesEvent)}={index}",
                    IconName = Helper.IconNameBaseObjectEventType,
                    Name = uaNodeModelEventType.DisplayName.Current,
                    MappingInfo = new MappingInfo
                    {
                        IsMappingValid = true,
                        IsMappingPossible = true
                    }
                };
                eventTypeNodes.Add(treeNode);

                var eventAttributes = new List<EventTypeNotifierNodeAttributes>();
                // Ends up holding the message from the last validity check in the loop below,
                // which is then copied into the event node's mapping info.
                var errorMessage = string.Empty;
                foreach (var extensionChild in InformationModelHelper.GetEventNodeChildren(CurrentInformationModelProject,
                                                                    uaNodeModelEventType,
                                                                    generatesEvent))
                {
                    // Each child row starts from the general node info, and the row is marked as
                    // not mappable on its own.
                    var specificNode = GetSpecificNode(extensionChild.NodeId.ToString());
                    specificNode.MappingInfo.IsMappingPossible = false;

                    // Mapping Information
                    var isMappingValid = false;
                    var symbolPath = string.Empty;
                    // This compares the exact parent and type ids, like the event-level lookup
                    // below.
                    global::OpcUaMappingEditor.Persistence.Contracts.SerializationModel.MappingItem mappingItem = CurrentMappingModelProject?.MappingItems?
                        .FirstOrDefault(m => m.MappingType == MappingType.EventTypeNotifier &&
                                             m.UaNodeId == eventParentId &&
                                             m.EventTypeNodeId == uaNodeModelEventType.NodeId.ToString());

                    // When a mapping exists, each field's path is the mapping's SymbolPath plus
                    // the field name: SymbolPath "Plc.Alarm" and field "Message" give
                    // "Plc.Alarm.Message".
                    if (mappingItem != null)
                    {
                        isMappingValid = MappingQueries.CheckIfSingleMappingItemIsValid(CurrentBackEndQueries.MappingQueries,
                                                                       mappingItem,
                                                                       CurrentInformationModelProject,
                                                                       new List<IDataSourceProject>
                                                                       {
                                                                           CurrentDataSourceProject
                                                                       },
                                                                       out errorMessage);
                        symbolPath = mappingItem.SymbolPath + "." + specificNode.Name;

                        specificNode.MappingInfo.IsMappingValid = isMappingValid;
                    }

                    // A valid mapping gets new mapping info built with the composed path.
                    // Otherwise the row keeps the specific node's info, whose IsMappingPossible is
                    // false and whose IsMappingValid was set from the check when a mapping exists.
                    MappingInfo mappingInfo = isMappingValid
                                                  ? new MappingInfo
                                                  {
                                                      IsMappingValid = true,
                                                      CanMappingBeDeleted = true,
                                                      PathOfMappedDataSourceNode = symbolPath,
                                                      IsMappingPossible = true
                                                  }
                                                  : specificNode.MappingInfo;

                    eventAttributes.Add(new EventTypeNotifierNodeAttributes
                    {
                        Name = specificNode.Name,
                        IconName = specificNode.NodeClass == "Variable"
                                       ? Helper.IconNameDataVariable
                                       : specificNode.IconName,
                        MappingInfo = mappingInfo,
                        Id = specificNode.Id,
                        Children = GetEventTypeNotifierNodeChildren(extensionChild).ToArray()
                    });
                }

                treeNode.Children = eventAttributes.ToArray();

                var isEventMappingValid = true;
                // An event with no field rows counts as valid; with rows, a single valid row is
                // enough. Rows that are valid, invalid and invalid still make the event valid.
                if (eventAttributes?.Count > 0)
                {
                    isEventMappingValid = eventAttributes.Any(ea => ea.MappingInfo.IsMappingValid);
                }

                // The event node's mapping info is replaced only when a matching mapping item
                // exists; otherwise it keeps the default valid-and-possible info with no source.
                if (CurrentMappingModelProject != null && CurrentMappingModelProject.MappingItems != null)
                {
                    var currentMappingItem = CurrentMappingModelProject.MappingItems
                                                .FirstOrDefault(m => m.MappingType == MappingType.EventTypeNotifier &&
                                                                     m.UaNodeId ==
                                                                     uaNodeModelEvent.NodeId.ToString() &&
                                                                     m.EventTypeNodeId ==
                                                                     uaNodeModelEventType.NodeId.ToString());
                    if (currentMappingItem != null)
                    {
                        treeNode.MappingInfo = new MappingInfo()
                        {
                            MappedDataSourceNodeId = currentMappingItem.SymbolPath,
                            PathOfMappedDataSourceNode = currentMappingItem.SymbolPath,
                            IsMappingPossible = true,
                            CanMappingBeDeleted = true,
                            IsMappingValid = isEventMappingValid,
                            ErrorMessageIfMappingInvalid = errorMessage
                        };
                    }
                }
            }

            return eventTypeNodes.ToArray();
        }
    }
}
