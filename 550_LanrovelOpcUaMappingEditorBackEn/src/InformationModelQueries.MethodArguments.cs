/*
 * Edits the argument lists stored on OPC UA method argument variables and builds the node-info,
 * attribute and tree views that show them. Each argument list lives as an XML value on a variable
 * node. The add, edit and delete callbacks read it with GetArgumentsFromXml, change the list,
 * serialize it again through CreateArgumentValues and write it back with EditInstance on a
 * NodeInstance copy made by CloneArgumentNodeToInstance. Public entry points queue that work on
 * the thread pool and return a GUID that reappears as the Id of the event raised when the callback
 * finishes. A single argument is addressed by an id made of the node id, the ';LMethodeArg'
 * marker, then '=' and a zero-based index, which GetArgumentIndexFromId decodes.
 */
using Lanrovel.OpcUaMappingEditor.BackEndQueries.Utilities.BackEndWebQueries.InformationModelHelpers;
using OpcInformationModel.Types;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Xml;
using Lanrovel.OpcUaMappingEditor.BackEndQueries.Utilities.Additional;
using Lanrovel.OpcUaMappingEditor.WebUI.Contracts.Services;
using Lanrovel.OpcUaMappingEditor.WebUI.Contracts.ViewDataModel;
using Lanrovel.OpcUaModel.DataSources.Contracts.Project;
using Lanrovel.OpcUaModel.InformationModel;
using Lanrovel.OpcUaModel.InformationModel.InformationModel;
using Lanrovel.OpcUaModel.InformationModel.InputModels;
using Lanrovel.OpcUaModel.InformationModel.Nodeset;
using Lanrovel.OpcUaModel.InformationModel.Util;
using Lanrovel.OpcUaModel.Mapping.Contracts.Project;
using OpcUaMappingEditor.Persistence.Contracts.SerializationModel;
using StandardNodeIds = Lanrovel.OpcUaMappingEditor.BackEndQueries.Utilities.BackEndWebQueries.StandardNodeIds;
using NodeId = Lanrovel.OpcUaModel.InformationModel.InformationModel.NodeId;


namespace Lanrovel.OpcUaMappingEditor.BackEndQueries.Implementation.BackEndWebQueries
{
    internal partial class InformationModelQueries : IInformationModelQueries
    {
        /// <summary>
        /// Appends one argument built from formData to the list stored on the variable node
        /// parentNodeId and writes the list back. If the write lock is not entered or the node is
        /// not a UaVariableModel, the early return still passes through finally. In that case
        /// methodArgumentAdded fires with IsOperationSuccessful false and the transaction is ended
        /// as failed.
        /// </summary>
        private static void PostMethodTypeArgumentFormDataCallback(string returnId, InformationModelQueries instance, string parentNodeId, MethodArgumentTypeSelectedFormData formData)
        {
            // Starts as failed, so any early return or exception reports failure both to listeners
            // and to EndBackendTransaction.
            NodeChangedEventArgs eventArgs = new NodeChangedEventArgs { Id = returnId, IsOperationSuccessful = false };
            try
            {
                // The read-modify-write of the argument list runs under this lock, so queued
                // callbacks that change the model cannot interleave and overwrite each other's
                // lists. The lock is released before finally runs.
                lock (instance.GlobalChangeModelActionsLockObject)
                {
                    instance.CurrentHostQueries.BeginBackendTransaction(out var isWriteLockEntered);
                    if (!isWriteLockEntered) return;

                    var argumnetNode = instance.CurrentInformationModelProject.GetUaNodeModel(NodeId.Parse(parentNodeId));
                    if (argumnetNode is not UaVariableModel uaVariableModel) return;

                    var arguments = InformationModelHelper.GetArgumentsFromXml(argumnetNode);
                    
                    // New arguments go at the end of the list, so the '=N' indices of existing
                    // arguments stay the same.
                    arguments.Add(CreateArgumentFormData(formData));

                    // The node is rebuilt from its current attributes, and only its Value is
                    // replaced with the newly serialized list.
                    var node = CloneArgumentNodeToInstance(uaVariableModel);
                    node.Value = CreateArgumentValues(arguments);
                    instance.CurrentInformationModelProject.EditInstance(argumnetNode.NodeId, node);

                    eventArgs.IsOperationSuccessful = true;
                    eventArgs.AffectedNodeAddresses = InformationModelHelper.GetNodeIdPaths(instance.CurrentInformationModelProject, argumnetNode.NodeId.ToString());
                }
            }
            catch (Exception ex)
            {
                instance.CurrentMessageHandler.ShowException(nameof(PostMethodTypeArgumentFormDataCallback), ex);
            }
            finally
            {
                // Order in finally: listeners are notified first, then the transaction is ended
                // with the success flag. OnInformationModelChanged is raised only after a
                // successful end.
                instance.methodArgumentAdded?.Invoke(instance, eventArgs);
                instance.CurrentHostQueries.EndBackendTransaction(eventArgs.IsOperationSuccessful);
                if (eventArgs.IsOperationSuccessful)
                {
                    instance.CurrentHostQueries.OnInformationModelChanged();
                }
            }
        }

        /// <summary>
        /// Converts the form selections into an Argument. The value rank is found by matching the
        /// selected metadata against CreateValueRankList. With no match, ValueRank is -1 and
        /// ValueRankSpecified is false, so the rank is marked as unspecified.
        /// </summary>
        private static Argument CreateArgumentFormData(MethodArgumentTypeSelectedFormData formData)
        {
            int? valueRank = null;
            foreach (var entry in InformationModelHelper.CreateValueRankList())
            {
                if (formData.SelectedValueRank == entry.ValueRankMetadata.ValueRank)
                {
                    valueRank = entry.Value;
                    break;
                }
            }

            var argument = new Argument
            {
                DataType = new OpcInformationModel.Types.NodeId { Identifier = formData.SelectedDatatypeNodeId },
                Description = new LocalizedText { Text = formData.DescriptionValue, Locale = formData.DescriptionLocale },
                Name = formData.Name,
                ValueRank = valueRank ?? -1,
                ValueRankSpecified = valueRank != null
            };

            // Array dimensions are a ';'-separated list, with each part parsed as ushort, so
            // negatives, blanks, text and values above 65535 are rejected. The dimensions are set
            // only when every part parsed: '3;4' gives [3, 4], while '3;x' or a trailing '3;'
            // leaves ArrayDimensions unset.
            if (!string.IsNullOrWhiteSpace(formData.ArrayDimensionValue))
            {
                var list = new List<uint>();
                var dimensions = formData.ArrayDimensionValue.Split(';');
                foreach (var dimension in dimensions)
                {
                    if (ushort.TryParse(dimension, out var value))
                        list.Add(value);
                }

                if (list.Count == dimensions.Length)
                {
                    argument.ArrayDimensions = list.ToArray();
                }
            }

            return argument;
        }

        /// <summary>
        /// Raised by PostMethodTypeArgumentFormDataCallback on success and failure alike, with the
        /// queued call's GUID as Id.
        /// </summary>
        public event EventHandler<NodeChangedEventArgs> methodArgumentAdded;

        public event EventHandler<NodeChangedEventArgs> methodArgumentsDeleted;

        public event EventHandler<NodeChangedEventArgs> argumentAdded;

        /// <summary>
        /// Queues the edit on the thread pool and returns at once. The returned GUID is the Id of
        /// the argumentEdited event that reports the outcome.
        /// </summary>
        public string PostMethodTypeEditArgumentFormData(string selectedNodeId, MethodArgumentTypeSelectedFormData formData)
        {
            var returnId = Guid.NewGuid().ToString();

            ThreadPool.QueueUserWorkItem(
              _ =>
              {
                  PostMethodTypeEditArgumentFormDataCallback(returnId, this, selectedNodeId, formData);
              });

            return returnId;
        }

        /// <summary>
        /// Callback function for
        /// <see cref="PostMethodTypeEditArgumentFormData"/>
        /// </summary>
        /// <param name="returnId">Associated identifier of the parent function call</param>
        public static void PostMethodTypeEditArgumentFormDataCallback(string returnId, InformationModelQueries instance, string selectedNodeId, MethodArgumentTypeSelectedFormData formData)
        {
            NodeChangedEventArgs eventArgs = new NodeChangedEventArgs { Id = returnId, IsOperationSuccessful = false };
            try
            {
                lock (instance.GlobalChangeModelActionsLockObject)
                {
                    instance.CurrentHostQueries.BeginBackendTransaction(out var isWriteLockEntered);
                    if (!isWriteLockEntered) return;

                    GetArgumentFromId(instance, selectedNodeId);
                    var parentNodeId = NodeId.Parse(selectedNodeId);

                    var argumnetNode = instance.CurrentInformationModelProject.GetUaNodeModel(parentNodeId);
                    if (argumnetNode is not UaVariableModel uaVariableModel) return;

                    var arguments = InformationModelHelper.GetArgumentsFromXml(argumnetNode);
                    var newArgument = CreateArgumentFormData(formData);
                    // The index comes from the '=N' suffix of selectedNodeId. A result of -1, or
                    // an index past the end of the list, stops without any change; for example,
                    // '=3' against a two-argument list does nothing.
                    int argumentIndex = GetArgumentIndexFromId(selectedNodeId);
                    
                    if (argumentIndex == -1 || argumentIndex >= arguments.Count || newArgument == null)
                        return;
                    
                    // The argument is replaced in place, so its position, and the index of every
                    // other argument, stays the same.
                    arguments[argumentIndex] = newArgument;

                    var node = CloneArgumentNodeToInstance(uaVariableModel);
                    node.Value = CreateArgumentValues(arguments);
                    instance.CurrentInformationModelProject.EditInstance(argumnetNode.NodeId, node);

                    // Passes selectedNodeId to UpdateMappingUaNodeChanged once the node has been
                    // written. The add and delete callbacks make no such call.
                    MappingQueries.UpdateMappingUaNodeChanged((MappingQueries)instance.CurrentBackEndQueries.MappingQueries, selectedNodeId);
                    eventArgs.IsOperationSuccessful = true;
                    eventArgs.AffectedNodeAddresses = InformationModelHelper.GetNodeIdPaths(instance.CurrentInformationModelProject, argumnetNode.NodeId.ToString());
                }
            }
            catch (Exception ex)
            {
                instance.CurrentMessageHandler.ShowException(nameof(PostMethodTypeEditArgumentFormDataCallback), ex);
            }
            finally
            {
                instance.argumentEdited?.Invoke(instance, eventArgs);
                instance.CurrentHostQueries.EndBackendTransaction(eventArgs.IsOperationSuccessful);
                if (eventArgs.IsOperationSuccessful)
                {
                    instance.CurrentHostQueries.OnInformationModelChanged();
                }
            }
        }

        /// <summary>
        /// Raised by PostMethodTypeEditArgumentFormDataCallback in its finally block, with the
        /// queued call's GUID as Id and the success flag set by the edit.
        /// </summary>
        public event EventHandler<NodeChangedEventArgs> argumentEdited;

        /// <summary>
        /// Queues DeleteInformationNodeCallback for selectedId and returns the GUID it is given,
        /// without waiting for the result.
        /// </summary>
        public string DeleteMethodArguments(string selectedId)
        {
            var returnId = Guid.NewGuid().ToString();

            ThreadPool.QueueUserWorkItem(
              _ => { DeleteInformationNodeCallback(returnId, selectedId); });

            return returnId;
        }

        /// <summary>
        /// Queues the removal of one argument from its list. The returned GUID is the Id carried by
        /// the argumentDeleted event.
        /// </summary>
        public string DeleteMethodTypeArgumentNode(string selectedNodeId)
        {
            var returnId = Guid.NewGuid().ToString();
            ThreadPool.QueueUserWorkItem(
                      _ =>
                      {
                          DeleteMethodTypeArgumentNodeCallback(returnId, selectedNodeId, this);
                      });

            return returnId;
        }

        /// <summary>
        /// Removes the argument at the '=N' index of selectedNodeId from the list on its variable
        /// node. It decodes the index inline, and the parse must consume all the text after the
        /// first '=' that follows ';LMethodeArg'. When the last argument is removed,
        /// CreateArgumentValues returns null and the node's Value becomes null. Its finally block
        /// raises argumentDeleted and ends the transaction but does not call
        /// OnInformationModelChanged.
        /// </summary>
        private static void DeleteMethodTypeArgumentNodeCallback(string returnId, string selectedNodeId, InformationModelQueries instance)
        {
            NodeChangedEventArgs eventArgs = new NodeChangedEventArgs { Id = returnId, IsOperationSuccessful = false };
            try
            {
                lock (instance.GlobalChangeModelActionsLockObject)
                {
                    instance.CurrentHostQueries.BeginBackendTransaction(out var isWriteLockEntered);
                    if (!isWriteLockEntered) return;

                    var parentNodeId = NodeId.Parse(selectedNodeId);
                    var argumnentNode = instance.CurrentInformationModelProject.GetUaNodeModel(parentNodeId);
                    if (argumnentNode is not UaVariableModel uaVariableModel) return;

                    int index = selectedNodeId.IndexOf(";LMethodeArg", StringComparison.Ordinal);
                    if (index < 0) return;

                    int idx = selectedNodeId.IndexOf('=', index);
                    if (idx == -1) return;

                    var arguments = InformationModelHelper.GetArgumentsFromXml(argumnentNode);
                    
                    if (!int.TryParse(selectedNodeId.Substring(idx + 1), out int argumentIndex) || argumentIndex >= arguments.Count) return;

                    // RemoveAt shifts later arguments down, so the same index then names the next
                    // argument. For example, removing '=1' from [a, b, c] leaves [a, c], and '=1'
                    // now addresses c.
                    arguments.RemoveAt(argumentIndex);

                    var node = CloneArgumentNodeToInstance(uaVariableModel);
                    node.Value = CreateArgumentValues(arguments);
                    instance.CurrentInformationModelProject.EditInstance(argumnentNode.NodeId, node);

                    eventArgs.IsOperationSuccessful = true;
                    eventArgs.AffectedNodeAddresses = InformationModelHelper.GetNodeIdPaths(instance.CurrentInformationModelProject, argumnentNode.NodeId.ToString());   
                }
            }
            catch (Exception ex)
            {
                instance.CurrentMessageHandler.ShowException(nameof(DeleteMethodTypeArgumentNodeCallback), ex);
            }
            finally
            {
                instance.argumentDeleted?.Invoke(instance, eventArgs);
                instance.CurrentHostQueries.EndBackendTransaction(eventArgs.IsOperationSuccessful);
            }
        }

        /// <summary>
        /// Raised by DeleteMethodTypeArgumentNodeCallback on success and failure alike, with the
        /// queued call's GUID as Id.
        /// </summary>
        public event EventHandler<NodeChangedEventArgs> argumentDeleted;
        
        /// <summary>
        /// True only for a variable whose DataType equals StandardNodeIds.ArgumentType. Null, any
        /// other node class, or an exception during the comparison gives false.
        /// </summary>
        private bool IsInputOrOutputArgumentNode(UaNodeModel uaNode)
        {
            try
            {
                if (uaNode is null) return false;
                if (uaNode is UaVariableModel variableModel && variableModel.DataType ==
                          StandardNodeIds.ArgumentType)
                    return true;
            }
            catch
            {
                return false;
            }

            return false;
        }

        /// <summary>
        /// Serializes the arguments in the shape of a ListOfExtensionObject. Each Argument becomes
        /// an XML body wrapped in an ExtensionObject whose TypeId is the identifier part of
        /// StandardNodeIds.ExtensionObjectType, and the whole list is serialized again into one
        /// element. A null or empty list, or any exception during serialization, yields null, which
        /// callers store as the node Value.
        /// </summary>
        private static XmlElement CreateArgumentValues(List<Argument> arguments)
        {
            try
            {
                if (arguments == null || arguments.Count <= 0)
                    return null;

                var extensions = new List<ExtensionObject>();
                foreach (var newValue in arguments)
                {
                    var element = XmlUtil.CreateXmlElement(null, newValue);
                    var extension = new ExtensionObject
                    {
                        TypeId = new OpcInformationModel.Types.NodeId {Identifier = StandardNodeIds.ExtensionObjectType.IdPart},
                        Body = element
                    };

                    extensions.Add(extension);
                }

                var elements = new ListOfExtensionObject
                {
                    ExtensionObject = extensions.ToArray()
                };

                var returnXml = XmlUtil.CreateXmlElement(null, elements);
                return returnXml;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Copies the variable's attributes into a NodeInstance for EditInstance. Value is not set
        /// here; each caller fills it with the rebuilt argument list. TypeDefinition feeds both
        /// TypeDefinition and VariableType, the locales come from GetLocal, and ValueNull is always
        /// false.
        /// </summary>
        private static NodeInstance CloneArgumentNodeToInstance(UaVariableModel uaVariableModel)
        {
            var instance = new NodeInstance()
            {
                AccessLevel = uaVariableModel.AccessLevel,
                UserAccessLevel = uaVariableModel.UserAccessLevel,
                BrowseName = uaVariableModel.BrowseName.Name,
                BrowseNameNsIndex = uaVariableModel.BrowseName.NamespaceIndex,
                DisplayName = uaVariableModel.DisplayName.Current,
                DisplayNameLocale = GetLocal(uaVariableModel.DisplayName),
                NodeClass = NodeClassType.Variable,
                SymbolicName = uaVariableModel.SymbolicName,
                DataType = uaVariableModel.DataType,
                MinimumSamplingInterval = uaVariableModel.MinimumSamplingInterval,
                Description = uaVariableModel.Description.Current,
                DescriptionLocale = GetLocal(uaVariableModel.Description),
                Parent = uaVariableModel.ParentId,
                ParentReferenceType = uaVariableModel.ParentReference,
                TypeDefinition = uaVariableModel.TypeDefinition,
                ValueRank = uaVariableModel.ValueRank,
                ValueNull = false,
                Namespace = uaVariableModel.NodeId.NamespaceIndex,
                VariableType = uaVariableModel.TypeDefinition,
                OptionalComponents = uaVariableModel.OptionalComponents
            };
            return instance;
        }

        /// <summary>
        /// Returns the argument addressed by selectedNodeId. It returns null when the node is not a
        /// variable, or when the decoded index is -1 or past the end of the list.
        /// </summary>
        private static Argument GetArgumentFromId(InformationModelQueries instance, string selectedNodeId)
        {
            var argumentNode = instance.CurrentInformationModelProject.GetUaNodeModel(NodeId.Parse(selectedNodeId));
            if (argumentNode is not UaVariableModel)
                return null;

            var arguments = InformationModelHelper.GetArgumentsFromXml(argumentNode);
            int argumentIndex = GetArgumentIndexFromId(selectedNodeId);
            
            if (argumentIndex == -1 || argumentIndex >= arguments.Count)
                return null;

            return arguments[argumentIndex];
        }

        /// <summary>
        /// Decodes the argument index from an id such as '&lt;node&gt;;LMethodeArg=2'. It finds the
        /// first '=' after the marker and parses everything behind it as an int. So '=2' gives 2,
        /// while '=2x', a missing '=' or a missing marker give -1.
        /// </summary>
        private static int GetArgumentIndexFromId(string selectedNodeId)
        {
            int index = selectedNodeId.IndexOf(";LMethodeArg", StringComparison.Ordinal);
            if (index < 0) return -1;

            int idx = selectedNodeId.IndexOf('=', index);
            if (idx == -1) return -1;

            var argumentIndex = int.TryParse(selectedNodeId.Substring(idx + 1), out int value) ? value : -1;
            if (argumentIndex == -1) return -1;

            return argumentIndex;
        }
        
        /// <summary>
        /// Builds the five attribute rows shown for one argument from the form data returned by
        /// GetSpecificArgumentFormData. ValueRank shows the metadata's ValueRank, and DataType
        /// shows the selected datatype name.
        /// </summary>
        private List<NodeAttribute> GetMethodArgumentAttributes(string nodeId)
        {
            List<NodeAttribute> attributes = new List<NodeAttribute>();
            var argumentFormData = GetSpecificArgumentFormData(nodeId);
            attributes.Add(new NodeAttribute { Name = "Name", Value = argumentFormData.Name });
            attributes.Add(new NodeAttribute { Name = "Description", Value = argumentFormData.DescriptionValue });
            attributes.Add(new NodeAttribute { Name = "DataType", Value = argumentFormData.SelectedDatatypeNodeName });
            attributes.Add(new NodeAttribute { Name = "ValueRank", Value = argumentFormData.SelectedValueRank.ValueRank });
            attributes.Add(new NodeAttribute { Name = "ArrayDimensions", Value = argumentFormData.ArrayDimensionValue });
            
            return attributes;
        }
        
        /// <summary>
        /// Recognizes argument ids only by the ';LMethodeArg' marker, using the same ordinal search
        /// applied when they are decoded.
        /// </summary>
        private static bool IsNodeInfoIdMethodArgument(string id)
        {
            return id.IndexOf(";LMethodeArg", StringComparison.Ordinal) >= 0;
        }
     
        /// <summary>
        /// Builds the tree entry for one argument. The text before the marker is parsed as the id
        /// of the argument variable, which must pass IsInputOrOutputArgumentNode, and the index
        /// must fall inside its list. Mapping state comes from the node that owns the variable. If
        /// a non-folder mapping item targets that parent and passes
        /// CheckIfSingleMappingItemIsValid, the argument gets a new MappingInfo that is valid,
        /// mappable and not deletable. Otherwise it reuses the variable's MappingInfo.
        /// </summary>
        private InformationModelNodeInfo GetNodeInfoMethodArgument(string nodeId)
        {
            int index = nodeId.IndexOf(";LMethodeArg", StringComparison.Ordinal);
            if (index < 0) return null;
            
            var argumentNodeId = NodeId.Parse(nodeId.Substring(0, index));
            if (argumentNodeId == null) return null;
            
            var argumentNode = CurrentInformationModelProject.GetUaNodeModel(argumentNodeId);
            if (argumentNode == null) return null;
            
            if (IsInputOrOutputArgumentNode(argumentNode))
            {
                var arguments = InformationModelHelper.GetArgumentsFromXml(argumentNode);
                var argumentIndex = GetArgumentIndexFromId(nodeId);

                if (argumentIndex == -1 || argumentIndex >= arguments.Count)
                    return null;
                
                var argument = arguments[argumentIndex];
                var parentId = argumentNode.ParentId.ToString();
                var argumentType = GetSpecificNode(argumentNode.NodeId.ToString());
                
                // This changes the MappingInfo object taken from the variable's node info. That
                // same object becomes the argument's MappingInfo when the parent check fails, so
                // it then shows mapping as not possible.
                if (argumentType.MappingInfo != null)
                    argumentType.MappingInfo.IsMappingPossible = false;
                
                // Check parent!
                bool isValid = false;
                string sourcePath = string.Empty;
                
                // Parent must be a MappingType
                var parentMappingItem = CurrentMappingModelProject.MappingItems.FirstOrDefault(m => m.MappingType != MappingType.Folder && m.UaNodeId == parentId);
                if (parentMappingItem != null)
                {
                    isValid = MappingQueries.CheckIfSingleMappingItemIsValid((MappingQueries)CurrentBackEndQueries.MappingQueries, parentMappingItem, CurrentInformationModelProject, new List<IDataSourceProject>{ CurrentDataSourceProject }, out _);
                    // For example, SymbolPath 'Plc.Motor' and argument 'Speed' give
                    // 'Plc.Motor.Speed'. The path is used only when the validity check passed.
                    sourcePath = parentMappingItem.SymbolPath + "." + argument.Name;
                }
                
                // If the outer node is mapped to some variable in the datasource, all input/output nodes are valid and
                // mappable to some node in the outer datasource node!
                MappingInfo mappingInfo = isValid ? new MappingInfo
                {
                    IsMappingValid = true,
                    IsMappingPossible = true,
                    CanMappingBeDeleted = false,
                    PathOfMappedDataSourceNode = sourcePath
                } : argumentType.MappingInfo;
                
                // Arguments are leaves: the entry has no children and uses the property-variable
                // icon.
                return new InformationModelNodeInfo
                {
                    Id = nodeId,
                    Name = argument.Name,
                    NodeClass = "Argument",
                    IconName = Helper.IconNamePropertyVariable,
                    ChildrenIds = Array.Empty<string>(),
                    MappingInfo = mappingInfo
                };
            }

            return null;
        }

        /// <summary>
        /// Builds a tree of the reference types below StandardNodeIds.References. It returns null
        /// when that node is absent, and the cast requires that node to be a UaTypeModel.
        /// </summary>
        public MultiTree GetReferenceTypeTreeData()
        {
            var referencesFolder = CurrentInformationModelProject.GetUaNodeModel(StandardNodeIds.References);
            if (referencesFolder == null) return null;

            var referencesTreeNode = InformationModelHelper.GetTypeModelTreeDataChildren((UaTypeModel)referencesFolder);

            return new MultiTree
            {
                Nodes = referencesTreeNode
            };
        }

        /// <summary>
        /// Builds the node tree below the standard Root folder, or returns null when the project
        /// has no Root node.
        /// </summary>
        public MultiTree GetTargetTreeData()
        {
            var rootFolder = CurrentInformationModelProject.GetUaNodeModel(BaseNodesetInfo.Folders.Root);
            if (rootFolder == null) return null;

            var rootTreeNodeData = InformationModelHelper.GetUaNodeModelTreeDataChildren(rootFolder);

            return new MultiTree
            {
                Nodes = rootTreeNodeData
            };
        }

        /// <summary>
        /// Adds a reference of type ReferenceTypeNodeId from the selected node to TargetNodeId.
        /// Unlike the argument callbacks, it runs on the calling thread and does not take
        /// GlobalChangeModelActionsLockObject. Its event carries Guid.Empty as Id, and
        /// IsOperationSuccessful is set true only after AddReference returns without throwing.
        /// </summary>
        public void PostAddReferenceNodeData(SubmittableAddReferenceFormData formData)
        {
            NodeChangedEventArgs eventArgs = new NodeChangedEventArgs { Id = Guid.Empty.ToString() };
            try
            {
                CurrentHostQueries.BeginBackendTransaction(out var isWriteLockEntered);
                if (!isWriteLockEntered) return;

                var node = CurrentInformationModelProject.GetUaNodeModel(NodeId.Parse(formData.SelectedNodeId));
                CurrentInformationModelProject.AddReference(node, NodeId.Parse(formData.ReferenceTypeNodeId), NodeId.Parse(formData.TargetNodeId));

                eventArgs.AffectedNodeAddresses = InformationModelHelper.GetNodeIdPaths(CurrentInformationModelProject, node);
                eventArgs.IsOperationSuccessful = true;
            }
            catch (Exception ex)
            {
                CurrentMessageHandler.ShowException(nameof(PostAddReferenceNodeData), ex);
            }
            finally
            {
                // Listeners are notified before the transaction ends, and
                // OnInformationModelChanged follows only on success, as in the argument callbacks.
                onReferenceAdded?.Invoke(this, eventArgs);
                CurrentHostQueries.EndBackendTransaction(eventArgs.IsOperationSuccessful);
                if (eventArgs.IsOperationSuccessful)
                {
                    CurrentHostQueries.OnInformationModelChanged();
                }
            }
        }

        /// <summary>
        /// Raised by PostAddReferenceNodeData in its finally block, whether the reference was added
        /// or not.
        /// </summary>
        public event EventHandler<NodeChangedEventArgs> onReferenceAdded;

        public NodeReference[] DeleteSelectedNodeReferences(string parentId, string nodeId)
        {
            try
            {
                // get parent node for specific child.
                CurrentInformationModelProject.GetUaNodeModel(NodeId.Parse(parentId));

                // get child node for specific parent.
                CurrentInformationModelProject.GetUaNodeModel(NodeId.Parse(nodeId));
            }
            catch (Exception ex)
            {
                CurrentMessageHandler.ShowException(nameof(DeleteSelectedNodeReferences), ex);
            }

            return null;
        }

        public event EventHandler<NodeChangedEventArgs> onReferenceDeleted;

        /// <summary>
        /// Returns the node info of the first root node for which GetNodeInfo gives a result,
        /// marked with the root-object icon. It returns null when no project is loaded or no root
        /// node resolves.
        /// </summary>
        public InformationModelNodeInfo GetRootNode()
        {
            if (CurrentInformationModelProject == null)
                return null;

            foreach (var node in CurrentInformationModelProject.RootNodes)
            {
                var rootNodeInfo = GetNodeInfo(node.NodeId.ToString());
                if (rootNodeInfo != null)
                {
                    rootNodeInfo.IconName = Helper.IconNameRootObject;
                    return rootNodeInfo;
                }
            }

            return null;
        }

        /// <summary>
        /// Wraps GetNodeInfo so that any exception while resolving nodeId returns null instead of
        /// propagating to the caller.
        /// </summary>
        public InformationModelNodeInfo GetSpecificNode(string nodeId)
        {
            try
            {
                var newNode = GetNodeInfo(nodeId);
                if (newNode == null)
                    return null;

                return newNode;
            }
            catch
            {
                return null;
            }
        }
    }
}
