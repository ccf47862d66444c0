/*
 * Edits one in-memory OPC UA node set in place. It adds, edits, copies and deletes objects,
 * variables, methods and data types, and it also maintains model metadata, namespace URIs and
 * required models. Nodes live as string-keyed entries in _nodeSet.Items, and every lookup compares
 * a NodeId's string form with a node's NodeId. Creating a node from a template asks
 * IInformationModelBrowser for type and child declarations, then recurses through mandatory and
 * selected optional children. Deleting a node cascades through GetChildNodes and DeleteChildNode.
 * Removing required models renumbers namespace indices across browse names, reference targets and
 * aliases.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using Lanrovel.OpcUaModel.InformationModel.InformationModel;
using Lanrovel.OpcUaModel.InformationModel.InputModels;
using Lanrovel.OpcUaModel.InformationModel.Nodeset;
using Lanrovel.OpcUaModel.InformationModel.Project.RequiredModels;
using Lanrovel.OpcUaModel.InformationModel.Util;

using OpcUaMappingEditor.Persistence.Contracts.SerializationModel.InformationModel;

namespace Lanrovel.OpcUaModel.InformationModel.Project
{
    /// <summary>
    /// Wraps a single UANodeSet and changes it directly. Adding or removing nodes or references
    /// builds new arrays and assigns them back to Items or References, so any array a caller read
    /// earlier no longer reflects the node set.
    /// </summary>
    public class Editor
	{
		/// <summary>
		/// Namespace index, as text, that GetNamespaceIndex returns when the URI is not in
		/// NamespaceUris.
		/// </summary>
		private const string DefaultMainModelNamespaceIndex ="1";
        /// <summary>
        /// Built from the node set. Reference type and data type names are registered in it through
        /// LookupOrAdd. It is then passed to CreateValueString and NodeId.Parse whenever reference
        /// types, data types or reference targets are converted.
        /// </summary>
        private readonly AliasTable _aliasTable;
        /// <summary>
        /// Supplies UaNodeModel views of nodes and types (child declarations, references, parent
        /// ids), the main model's namespace index and the next free numeric id for nodes created
        /// from templates.
        /// </summary>
        private readonly IInformationModelBrowser _informationModelBrowser;
        /// <summary>
        /// The node set being edited. It is supplied by the caller and changed in place by every
        /// public method.
        /// </summary>
        private readonly OpcInformationModel.UANodeSet _nodeSet;
        public Editor(OpcInformationModel.UANodeSet nodeSet, IInformationModelBrowser informationModelBrowser)
        {
            _nodeSet = nodeSet;
            // The alias table reads _nodeSet, so this line must stay after the field assignment
            // above.
            _aliasTable = new AliasTable(_nodeSet);
            _informationModelBrowser = informationModelBrowser;
        }

	    /// <summary>
		/// This method will delete the node, its children and all references to it from any node.
		/// If the <see cref="nodeId"/> is not found, no change will be done
		/// </summary>
		/// <param name="nodeId"></param>
	    public IEnumerable<string> DeleteNode(NodeId nodeId)
	    {
	        // A null id and an unknown id both return null rather than an empty list, so callers
	        // must handle null as well as a list of removed ids.
	        if (nodeId == null)
	            return null;

	        // Items stores node ids as strings, so the lookup compares against the plain string
	        // form of the id, without aliases.
	        var nodeIdStr = nodeId.CreateValueString();
	        var nodeToDelete = _nodeSet.Items.FirstOrDefault(q => q.NodeId == nodeIdStr);
	        if (nodeToDelete == null)
	            return null;

	        // The private overload strips references to the node, removes it and then removes its
	        // children recursively. It returns every removed id string, with the requested node
	        // first.
	        return DeleteNode(nodeToDelete);
	    }

        /// <summary>
        /// Copies the NodeInstance fields onto an existing object, variable or method node, then
        /// rewrites the reference type linking it to its parent. The returned list holds ids of
        /// child nodes removed because an object's or variable's type definition changed.
        /// </summary>
        public IEnumerable<string> EditNode(NodeId nodeId, NodeInstance instance)
        {
            if (nodeId == null)
                throw new ArgumentNullException(nameof(nodeId));
            if (instance == null)
                throw new ArgumentNullException(nameof(instance));

            // Filled only by UpdateObject and UpdateVariable. Editing a method never removes
            // nodes, and an unknown id or a node of another class returns this list empty with
            // nothing changed.
            List<string> removedNodes = new List<string>();
            var node = _nodeSet.Items.FirstOrDefault(q => q.NodeId == nodeId.CreateValueString());
            if (node == null)
                return removedNodes;

            OpcInformationModel.Reference[] nodeReferences;
            // Each branch reads References after its Update call. A type change can delete
            // children, which replaces this node's References array, so reading it earlier would
            // hand UpdateReference an outdated array.
            if (node is OpcInformationModel.UAObject uaObject)
            {
                var deletedNodeIds = UpdateObject(nodeId, instance, uaObject);
                removedNodes.AddRange(deletedNodeIds);
                nodeReferences = uaObject.References;
            }
            else if (node is OpcInformationModel.UAVariable uaVariable)
            {
                var deletedNodeIds = UpdateVariable(nodeId, instance, uaVariable);
                removedNodes.AddRange(deletedNodeIds);
                nodeReferences = uaVariable.References;
            }
            else if (node is OpcInformationModel.UAMethod uaMethod)
            {
                UpdateMethod(nodeId, instance, uaMethod);
                nodeReferences = uaMethod.References;
            }
            else
                return removedNodes;
            
            // Runs for all three node classes, after the attribute update, so the parent link
            // matches instance.ParentReferenceType on both the node and its parent.
            UpdateReference(nodeId, instance, nodeReferences);
            return removedNodes;
        }

        /// <summary>
        /// Overwrites URI, version and publication date of the first model entry, then renames
        /// namespace URIs equal to the old URI and the nodes that carry it. Does nothing when
        /// Models is null.
        /// </summary>
        public void UpdateModelInformation(string modelUri, string version, DateTime publicationDate)
        {
            var mainModel = _nodeSet.Models?[0];
            if (_nodeSet.Models != null)
            {
                // The old URI is kept because both follow-up steps search for it.
                string oldModelUri = mainModel.ModelUri;
                mainModel.ModelUri = modelUri;
                mainModel.Version = version;
                mainModel.PublicationDate = publicationDate;

                UpdateNamespaceUris(oldModelUri, modelUri);
                // Renames the node whose browse name is "<index>:<old uri>" and replaces the old
                // URI inside the value of the node browsed as "NamespaceUri".
                UpdateRelatedNodes(oldModelUri, modelUri);
            }
        }

        /// <summary>
        /// Replaces every entry equal to oldUri, ignoring case, without moving entries. Positions
        /// stay the same, so "ns=" indices in node ids and references keep pointing at the same
        /// slot.
        /// </summary>
        private void UpdateNamespaceUris(string oldUri, string newUri)
        {
            for (int i = 0; i < _nodeSet.NamespaceUris.Length; ++i)
            {
                if (String.Compare(_nodeSet.NamespaceUris[i], oldUri, StringComparison.InvariantCultureIgnoreCase) == 0)
                    _nodeSet.NamespaceUris[i] = newUri;
            }
        }

        /// <summary>
        /// Renames two nodes by browse name. The first has a browse name built from the namespace
        /// index and the URI. The second is the variable browsed as "NamespaceUri", whose XML value
        /// contains the URI text.
        /// </summary>
        private void UpdateRelatedNodes(string oldUri, string newUri)
        {
            // The index is text taken from the URI's position in NamespaceUris, or "1" when the
            // URI is not found there.
            var nsIndexForUri = GetNamespaceIndex(oldUri);

            // first update 'NamespaceUri' node ("ns={x}, i=10")
            var runtimeAlias = nsIndexForUri + ":" + oldUri;
            // Case-insensitive browse name match. With index "2" and old URI "urn:plant", the node
            // sought is browsed as "2:urn:plant".
            var uriNode = _nodeSet.Items.FirstOrDefault(item => String.Compare(item.BrowseName, runtimeAlias, StringComparison.InvariantCultureIgnoreCase) == 0);
            if (uriNode != null)
            {
                // Only the first display name entry is rewritten. Further locales keep their old
                // text.
                if (uriNode.DisplayName.Length > 0)
                {
                    uriNode.DisplayName[0].Value = newUri;
                }
                var runtimeName = nsIndexForUri + ":" + newUri;
                uriNode.BrowseName = runtimeName;
                // The symbolic name is derived from the URI, not from the browse name, so it never
                // contains ':' or '/'.
                uriNode.SymbolicName = GetSymbolicName(newUri);
            }

            // update 'Value' node content ("i=2255")
            runtimeAlias = "NamespaceUri";
            // A second lookup, this time for the browse name "NamespaceUri" without an index
            // prefix, reusing the same variable.
            uriNode = _nodeSet.Items.FirstOrDefault(item => String.Compare(item.BrowseName, runtimeAlias, StringComparison.InvariantCultureIgnoreCase) == 0);
            // Only a variable node is touched. Replace is an ordinal, case-sensitive substitution
            // of every occurrence in the value's inner XML, unlike the case-insensitive matching
            // used above.
            if (uriNode is OpcInformationModel.UAVariable uriVar)
            {
                var node = uriVar.Value;
                if (node != null && node.InnerXml != null)
                    node.InnerXml = node.InnerXml.Replace(oldUri, newUri);
            }
        }

        /// <summary>
        /// Returns the position of the URI in NamespaceUris, compared ignoring case, as
        /// invariant-culture text. For ["urn:a", "urn:b"] and "URN:B" the result is "1". An absent
        /// URI gives DefaultMainModelNamespaceIndex.
        /// </summary>
        private String GetNamespaceIndex(string oldUri)
        {
            var max = _nodeSet.NamespaceUris.Length;
            for (int i = 0; i < max; ++i)
            {
                if (String.Compare(_nodeSet.NamespaceUris[i], oldUri, StringComparison.InvariantCultureIgnoreCase) == 0)
                    return i.ToString(CultureInfo.InvariantCulture);
            }
            return DefaultMainModelNamespaceIndex;
        }

	    /// <summary>
	    /// Maps every character that is not a letter or digit to '_'. For example "urn:x/y-1"
	    /// becomes "urn_x_y_1". Char.IsLetterOrDigit accepts Unicode letters, so accented letters
	    /// are kept. An empty URI gives an empty string.
	    /// </summary>
	    private string GetSymbolicName(string modelUri)
	    {
	        var symName = string.Empty;
            var max = modelUri.Length;
            for (var i = 0; i < max; ++i)
	        {
	            var c = modelUri[i];
	            if (!Char.IsLetterOrDigit(c))
	                symName += "_";
	            else
	                symName += c.ToString();
	        }
	        return symName;
	    }

        /// <summary>
        /// Changes the reference type of the parent link on both sides: the node's inverse
        /// reference to instance.Parent, and the parent's forward reference to the node. Either
        /// side is skipped when it is not found.
        /// </summary>
        private void UpdateReference(NodeId nodeId, NodeInstance instance, OpcInformationModel.Reference[] references)
        {
            // Registers the reference type's known name so the CreateValueString(_aliasTable)
            // calls below can write the alias.
            _aliasTable.LookupOrAdd(instance.ParentReferenceType.CreateValueString(), BaseNodesetInfo.ReferenceTypes.GetName(instance.ParentReferenceType));

            // Matches the parent by its plain string id, so a reference whose Value was written in
            // alias form is not found here.
            var parentRef = references.FirstOrDefault(q => !q.IsForward && q.Value == instance.Parent.CreateValueString());
            if (parentRef != null)
            {
                parentRef.ReferenceType = instance.ParentReferenceType.CreateValueString(_aliasTable);
            }

            // The parent may be absent from this node set. In that case only the node's own
            // inverse reference is changed.
            var parentNode = _nodeSet.Items.FirstOrDefault(q => q.NodeId == instance.Parent.CreateValueString());
            // The parent's forward reference is matched against the edited node's plain id string.
            var reference = parentNode?.References.FirstOrDefault(q => q.IsForward && q.Value == nodeId.CreateValueString());
            if (reference != null)
            {
                reference.ReferenceType = instance.ParentReferenceType.CreateValueString(_aliasTable);
            }
        }

        /// <summary>
        /// Overwrites the object's attributes from the instance. When the instance names a
        /// different type definition, it also swaps the children declared by the old type for those
        /// of the new one, and returns the ids of the removed nodes.
        /// </summary>
        private IEnumerable<string> UpdateObject(NodeId nodeId, NodeInstance instance, OpcInformationModel.UAObject uaObject)
        {
            uaObject.SymbolicName = instance.SymbolicName;
            // Namespace index 0 gives the bare name, and a null name becomes "". Any other index
            // is prefixed, so index 2 and name "Motor" give "2:Motor".
            uaObject.BrowseName = instance.BrowseNameNsIndex == 0 ? instance.BrowseName ?? "" : $"{instance.BrowseNameNsIndex}:{instance.BrowseName}";
            // DisplayName and Description are replaced by single-entry arrays, so entries for
            // other locales are dropped.
            uaObject.DisplayName = new[]{new OpcInformationModel.LocalizedText { Value = instance.DisplayName, Locale = instance.DisplayNameLocale } };
            uaObject.Description = new[]{new OpcInformationModel.LocalizedText { Value = instance.Description, Locale = instance.DescriptionLocale } };
            uaObject.EventNotifier = instance.EventNotifier;
            // Deep-cloned so the node set does not share XmlElement instances with the caller's
            // NodeInstance.
            uaObject.Extensions = CloneXmlElements(instance.Extensions);
            var removedNodes = new List<string>();
            // The reference type is parsed through the alias table, so an aliased
            // "HasTypeDefinition" and a numeric id both match. Only forward references count.
            var typeDefRef = uaObject.References?.FirstOrDefault(reference => NodeId.Parse(reference.ReferenceType, _aliasTable) == BaseNodesetInfo.ReferenceTypes.HasTypeDefinition && reference.IsForward);
            // The type definition changes only when the node already has one and the instance
            // supplies one. Otherwise the current type stays.
            if (typeDefRef != null && instance.TypeDefinition != null)
            {
                var currentTypeId = NodeId.Parse(typeDefRef.Value, _aliasTable);
                if (currentTypeId != instance.TypeDefinition)
                {
                    // Deletes the children declared by the current type hierarchy, creates the
                    // mandatory children of the new one and retargets typeDefRef.
                    var deletedNodeIds = ChangeTypeDefinition(nodeId, currentTypeId, typeDefRef, instance.TypeDefinition);
                    removedNodes.AddRange(deletedNodeIds);
                }
            }
            return removedNodes;
        }

	    /// <summary>
	    /// Cuts every link between the two nodes, whatever the reference type: the parent's forward
	    /// references to the child and the child's inverse references to the parent. Other
	    /// references of both nodes stay.
	    /// </summary>
	    private void DisconnectWithParentNode(OpcInformationModel.UANode childNode, OpcInformationModel.UANode parentNode)
	    {
	         parentNode.References = parentNode.References.Where(item => !item.IsForward || !(item.Value == childNode.NodeId)).ToArray(); // remove reference to parent from parent node
	         childNode.References = childNode.References.Where(item => item.IsForward || !(item.Value == parentNode.NodeId)).ToArray(); // remove reference to child from child node
	    }
	    
	    /// <summary>
	    /// Removes a child found under parentNode and returns the ids of every node removed. A
	    /// child the parent's type declares as mandatory is deleted outright, with all references
	    /// to it and its descendants. Any other child is only detached from this parent, and is
	    /// deleted only if nothing else references it.
	    /// </summary>
	    private IEnumerable<string> DeleteChildNode(OpcInformationModel.UANode childNode, OpcInformationModel.UANode parentNode)
	    {
	        var deletedNodeIds = new List<string>();
	        if (HasMandatoryModellingRule(childNode, parentNode))
	        {
	            // The order matters. Incoming references are dropped and the node leaves Items,
	            // but its own forward references stay, and DeleteChildNodes relies on those to
	            // find its descendants.
	            DeleteReferencesToNode(childNode);
	            deletedNodeIds.Add(DeleteFromNodeSet(childNode));
	            deletedNodeIds.AddRange(DeleteChildNodes(childNode));
            }
	        else
	        {
	             // Shared children survive this path. A node also reachable from another parent is
	             // only unlinked from this one.
	             DisconnectWithParentNode(childNode, parentNode);
	             // Only a node that is now unreferenced is deleted, together with its descendants.
	             if (NotReferencedByAnyNode(childNode))
	             {
	                 deletedNodeIds.Add(DeleteFromNodeSet(childNode));
	                 deletedNodeIds.AddRange(DeleteChildNodes(childNode));
	             }
	        }
	        return deletedNodeIds;
	    }

	    /// <summary>
	    /// Applies DeleteChildNode to every node that GetChildNodes links to parentNode and gathers
	    /// the removed ids, depth first.
	    /// </summary>
	    private IEnumerable<string> DeleteChildNodes(OpcInformationModel.UANode parentNode)
	    {
            var deletedNodeIds = new List<string>();
            // GetChildNodes returns a list built before any deletion. Items can be replaced during
            // the loop without affecting the iteration.
            var childNodes = GetChildNodes(parentNode);
	        foreach (var childNode in childNodes) 
                deletedNodeIds.AddRange(DeleteChildNode(childNode, parentNode));

	        return deletedNodeIds;
	    }

        /// <summary>
        /// Rebuilds Items without any entry carrying this id string, so duplicate entries with the
        /// same id are all removed. Returns the id for the caller's result list.
        /// </summary>
        private string DeleteFromNodeSet(OpcInformationModel.UANode nodeToRemove)
	    {
	        var idOfNodeToRemove = nodeToRemove.NodeId;
	        _nodeSet.Items = _nodeSet.Items.Where(q => q.NodeId != idOfNodeToRemove).ToArray();
	        return idOfNodeToRemove;
	    }

        /// <summary>
        /// Deletes unconditionally, unlike DeleteChildNode. The node's incoming references and
        /// every forward reference to it go first, then the node, then its children. The returned
        /// list starts with this node's id.
        /// </summary>
        private IEnumerable<string> DeleteNode(OpcInformationModel.UANode nodeToDelete)
	    {
            var deletedNodeIds = new List<string>();
            DeleteReferencesToNode(nodeToDelete);
	        deletedNodeIds.Add(DeleteFromNodeSet(nodeToDelete));
	        // Children are still found after the deletion. Their inverse references to the removed
	        // node are not stripped, and the node's own forward references remain on the object.
	        deletedNodeIds.AddRange(DeleteChildNodes(nodeToDelete));
	        return deletedNodeIds;
	    }

	    /// <summary>
	    /// Clears incoming references on the target itself and removes forward references to it
	    /// from all other nodes. Inverse references that other nodes hold to the target are left,
	    /// which lets GetChildNodes still identify those nodes as children.
	    /// </summary>
	    private void DeleteReferencesToNode(OpcInformationModel.UANode targetNode)
	    {
            targetNode.References = targetNode.References.Where(item => item.IsForward).ToArray(); // removes incoming references
	        foreach (var nodeWithReference in _nodeSet.Items)
	        {
	            // The Any check means only nodes that actually point at the target get a new
	            // References array.
	            if (nodeWithReference.References.Any(item => item.IsForward && item.Value == targetNode.NodeId))
	            {
                    nodeWithReference.References = nodeWithReference.References.Where(item => !item.IsForward || !(item.Value == targetNode.NodeId)).ToArray();
	            }
	        }
	    }

	    /// <summary>
	    /// A node counts as a child when targetNode has a forward reference to it, or when it has
	    /// an inverse reference to targetNode, of any reference type. Each node of Items is added
	    /// at most once, in Items order.
	    /// </summary>
	    private IEnumerable<OpcInformationModel.UANode> GetChildNodes(OpcInformationModel.UANode targetNode)
        {
	        var childNodes = new List<OpcInformationModel.UANode>();
            var allNodes = _nodeSet.Items;
	        foreach (var node in allNodes)
	        {
                if (targetNode.References.Any(item => item.IsForward && item.Value == node.NodeId))
                {
                    childNodes.Add(node);
                }
                else   // a node that references the target node
                {
                    if (node.References.Any(item => !item.IsForward && item.Value == targetNode.NodeId))
                    {
                        childNodes.Add(node);
                    }
                }
            }
	        return childNodes;
	    }

	    /// <summary>
	    /// Returns the browser's model of the first reference whose type, looked up through the
	    /// alias table, equals the HasTypeDefinition id part. Returns null when the node has no
	    /// such reference.
	    /// </summary>
	    private UaNodeModel GetTypeDefinitionNodeModel(OpcInformationModel.UANode uaNode)
	    {
	        var theHasTypeDefinitionReference = uaNode.References;

	        foreach (var reference in theHasTypeDefinitionReference)
	        {
	            // References store aliased type names, and LookupValue turns an alias back into an
	            // id part for comparison. It yields null for an unregistered name, and such a
	            // reference is skipped.
	            var forwardRef = _aliasTable.LookupValue(reference.ReferenceType);
	            if (forwardRef != null && forwardRef == BaseNodesetInfo.ReferenceTypes.HasTypeDefinition.IdPart)
	            {
	                // The target is parsed without the alias table and resolved by the browser, so
	                // the type node may come from any loaded model.
	                var nodeId = NodeId.Parse(reference.Value);
                    return _informationModelBrowser.GetUaNodeModel(nodeId);
                }
	        }
	        return null;
	    }

        /// <summary>
        /// True when the parent's type declares a child whose type definition equals the checked
        /// node's type definition and whose modelling rule is Mandatory. Matching is by type
        /// definition, not by browse name. Every missing piece (parent type, node model, node type)
        /// yields false.
        /// </summary>
        private bool HasMandatoryModellingRule(OpcInformationModel.UANode nodeToCheck, OpcInformationModel.UANode parentNode)
	    {
	        var typeDefinitionNodeModelOfParent = GetTypeDefinitionNodeModel(parentNode);
            if (typeDefinitionNodeModelOfParent == null) return false;

	        // The checked node is resolved through the browser rather than read from Items, so its
	        // references come from the browser's model.
	        var nodeId = NodeId.Parse(nodeToCheck.NodeId);
            var nodeModelToCheck = _informationModelBrowser.GetUaNodeModel(nodeId);
            if (nodeModelToCheck == null) return false;

	        // Takes the first HasTypeDefinition reference of the browser model. Direction is not
	        // tested here.
	        var nodeModelToCheckHasTypeDefinitionReference = nodeModelToCheck.References.FirstOrDefault(item => item.ReferenceType == BaseNodesetInfo.ReferenceTypes.HasTypeDefinition);
            if (nodeModelToCheckHasTypeDefinitionReference == null) return false;

	        foreach (var childNode in typeDefinitionNodeModelOfParent.ChildNodes)
	        {
	            if (childNode.References.Any(item => item.ReferenceType == BaseNodesetInfo.ReferenceTypes.HasTypeDefinition && item.Value == nodeModelToCheckHasTypeDefinitionReference.Value))
	            {
	                if (childNode.References.Any(item => item.ReferenceType == BaseNodesetInfo.ReferenceTypes.HasModellingRule && item.Value == BaseNodesetInfo.ModellingRule.Mandatory))
	                {
	                    return true;
	                }
	            }
	        }
	        return false;
	    }

        /// <summary>
        /// False when the node still holds any inverse reference, or when any other node in Items
        /// has a forward reference to it. A node's forward reference to itself is ignored.
        /// </summary>
        private bool NotReferencedByAnyNode(OpcInformationModel.UANode nodeToCheck)
	    {
            if (nodeToCheck.References.Any(item => !item.IsForward))
                return false;

            foreach (var node in _nodeSet.Items)
	        {
                if (node.NodeId == nodeToCheck.NodeId)
                    continue;

                if (node.References.Any(reference => reference.IsForward && reference.Value == nodeToCheck.NodeId))
	            {
	                return false;
	            }
	        }
	        return true;
	    }

        /// <summary>
        /// Deep-clones each element so returned elements are independent of the originals. A null
        /// array returns null, and an empty array returns an empty array.
        /// </summary>
        private System.Xml.XmlElement[] CloneXmlElements(System.Xml.XmlElement[] values)
        {
            if (values == null) return null;

            var clones = new System.Xml.XmlElement[values.Length];

            for (int ii = 0; ii < values.Length; ii++)
            {
                var element = (System.Xml.XmlElement)values[ii].CloneNode(true);
                clones[ii] = element;
            }

            return clones;
        }

        /// <summary>
        /// Adds a method without arguments. Can't call AddObject because method attributes are slightly different
        /// </summary>
        public void AddMethod(NodeId nodeId, NodeInstance instance)
        {
            if (nodeId == null)
                throw new ArgumentNullException(nameof(nodeId));
            if (instance == null)
                throw new ArgumentNullException(nameof(instance));

            var references = new List<OpcInformationModel.Reference>();
            // The type definition reference is optional. Without it the method node carries only
            // its parent link.
            if (instance.TypeDefinition != null)
            {
                var typeDefRef = CreateReference(BaseNodesetInfo.ReferenceTypes.HasTypeDefinition, instance.TypeDefinition, true);
                references.Add(typeDefRef);
            }

            // Only the new node gets an inverse reference to its parent. The parent's References
            // array is not touched.
            references.Add(CreateReference(instance.ParentReferenceType, instance.Parent, false));
            
            // No SymbolicName is set for methods. With namespace index 0 the browse name is stored
            // as given, with no "" substitution.
            var methodNode = new OpcInformationModel.UAMethod
            {
                NodeId = nodeId.CreateValueString(),
                BrowseName = instance.BrowseNameNsIndex == 0 ? instance.BrowseName : $"{instance.BrowseNameNsIndex}:{instance.BrowseName}",
                DisplayName = new[] { new OpcInformationModel.LocalizedText() { Value = instance.DisplayName, Locale = instance.DisplayNameLocale } },
                Description = new[] { new OpcInformationModel.LocalizedText() { Value = instance.Description, Locale = instance.DescriptionLocale } },
                References = references.ToArray()
            };
            
            // Appends by resizing a copy and assigning it back. Items must not be null here.
            // AddObjectImpl is the only add path that handles a null array.
            var nodes = _nodeSet.Items;
            var number = _nodeSet.Items.Length;
            Array.Resize(ref nodes, number + 1);
            nodes[number] = methodNode;

            _nodeSet.Items = nodes;
        }

        /// <summary>
        /// Builds the same method node as AddMethod and adds two forward HasProperty references to
        /// the given argument node ids. The argument nodes themselves are not created here.
        /// </summary>
        public void AddMethodWithArguments(NodeId nodeId, NodeInstance instance, NodeId inputArguments, NodeId outputArguments)
        {
            if (nodeId == null)
                throw new ArgumentNullException(nameof(nodeId));
            if (instance == null)
                throw new ArgumentNullException(nameof(instance));

            var references = new List<OpcInformationModel.Reference>();
            if (instance.TypeDefinition != null)
            {
                var typeDefRef = CreateReference(BaseNodesetInfo.ReferenceTypes.HasTypeDefinition, instance.TypeDefinition, true);
                references.Add(typeDefRef);
            }

            references.Add(CreateReference(instance.ParentReferenceType, instance.Parent, false));
            references.Add(CreateReference(BaseNodesetInfo.ReferenceTypes.HasProperty, inputArguments, true));
            references.Add(CreateReference(BaseNodesetInfo.ReferenceTypes.HasProperty, outputArguments, true));

            var methodNode = new OpcInformationModel.UAMethod
            {
                NodeId = nodeId.CreateValueString(),
                BrowseName = instance.BrowseNameNsIndex == 0 ? instance.BrowseName : $"{instance.BrowseNameNsIndex}:{instance.BrowseName}",
                DisplayName = new[] { new OpcInformationModel.LocalizedText() { Value = instance.DisplayName, Locale = instance.DisplayNameLocale } },
                Description = new[] { new OpcInformationModel.LocalizedText() { Value = instance.Description, Locale = instance.DescriptionLocale } },
                References = references.ToArray()
            };
            
            var nodes = _nodeSet.Items;
            var number = _nodeSet.Items.Length;
            Array.Resize(ref nodes, number + 1);
            nodes[number] = methodNode;

            _nodeSet.Items = nodes;
        }


	    /// <summary>
	    /// Changes only browse name, display name and description. The symbolic name stays, and
	    /// EditNode updates the parent reference afterwards.
	    /// </summary>
	    private void UpdateMethod(NodeId nodeId, NodeInstance instance, OpcInformationModel.UAMethod uaMethod)
	    {
	        // Namespace index 0 stores the bare name, with null becoming "". Otherwise "N:name" is
	        // stored.
	        uaMethod.BrowseName = instance.BrowseNameNsIndex == 0 ? instance.BrowseName ?? "" : $"{instance.BrowseNameNsIndex}:{instance.BrowseName}";
	        uaMethod.DisplayName = new[] { new OpcInformationModel.LocalizedText() { Value = instance.DisplayName, Locale = instance.DisplayNameLocale } };
	        uaMethod.Description = new[] { new OpcInformationModel.LocalizedText() { Value = instance.Description, Locale = instance.DescriptionLocale } };
        }

	    /// <summary>
	    /// Throws <see cref="Exception"/> if parent node not found.
	    /// </summary>
	    public NodeId CopyNode(UaNodeModel nodeToCopy, UaNodeModel parentNodeOfNodeToCopy, NodeId targetParentNodeId, List<NodeId> optionalComponents = null)
		{
		    // Creates a new node under targetParentNodeId from the template, with a fresh numeric
		    // id. Mandatory children and those whose Key appears in optionalComponents are created
		    // recursively. Returns the new node's id.
		    return CreateNodeFromTemplate(nodeToCopy, parentNodeOfNodeToCopy, targetParentNodeId, optionalComponents);
        }

        /// <summary>
        /// Creates the object node, then instantiates the children declared by its type definition
        /// and every supertype up to the Types folder.
        /// </summary>
        public void AddObject(NodeId nodeId, NodeInstance nodeInstance)
        {
            if (nodeId == null)
                throw new ArgumentNullException(nameof(nodeId));
            if (nodeInstance == null)
                throw new ArgumentNullException(nameof(nodeInstance));

			AddObjectImpl(nodeId, nodeInstance);

            // Walks the type hierarchy through ParentId, starting at the instance's type
            // definition. It stops at the Types folder or a null parent, and a null type
            // definition skips the loop.
            var parent = nodeInstance.TypeDefinition;
            // Shared across every level of the walk. The most derived type is visited first, so a
            // child it declares hides a supertype child with the same browse name.
            var childNames = new List<UaBrowseNameModel>();
            while (parent != BaseNodesetInfo.Folders.Types && parent != null)
            {
                var objectTypeNode = _informationModelBrowser.GetUaNodeModel(parent);
                // OptionalComponents must not be null, since ToList would throw. The browser must
                // know every type on the path, because a null objectTypeNode would fail here.
                AddChildren(nodeId, objectTypeNode, nodeInstance.OptionalComponents.ToList(), childNames);
                parent = objectTypeNode.ParentId;
            }
        }

        /// <summary>
        /// Builds the NodeInstance that would describe a copy of the template under
        /// targetParentNodeId, without adding anything to the node set. It also sets DataType for
        /// variables, but it does not rename a browse name that clashes with existing children.
        /// </summary>
        public NodeInstance GetNodeInstanceFromTemplate(UaNodeModel templateNode, UaNodeModel parentNodeOfTemplateNode, NodeId targetParentNodeId)
        {
            if (templateNode == null)
                throw new ArgumentNullException(nameof(templateNode));
            if (parentNodeOfTemplateNode == null)
                throw new ArgumentNullException(nameof(parentNodeOfTemplateNode));

            // The reference type of the template's link to its parent becomes the copy's
            // ParentReferenceType. Without such a link the method throws.
            var hierarchicalReference = GetReferenceToParent(templateNode, parentNodeOfTemplateNode);
            if (hierarchicalReference == null)
                throw new Exception("Hierarchy reference not found!");

            var browseName = new UaBrowseNameModel
            {
                Name = templateNode.BrowseName.Name,
                NamespaceIndex = templateNode.BrowseName.NamespaceIndex,
                NamespaceUri = templateNode.BrowseName.NamespaceUri
            };

            // When the symbolic name mirrored the display name, the copy's symbolic name follows
            // the browse name instead. Otherwise the template's own symbolic name is reused.
            bool symbolicNameIsEqualDisplayName = templateNode.SymbolicName == templateNode.DisplayName.Current;

            // Likewise for the display name. When the browse name matched the display name, the
            // browse name is reused, otherwise the template's current display name is kept.
            bool browseNameIsEqualDisplayName = templateNode.BrowseName.Name == templateNode.DisplayName.Current;

            // DisplayName.Entries must hold at least one entry, because its first locale is read.
            // A missing or empty Description gives a null locale.
            var instance = new NodeInstance
            {
                Parent = targetParentNodeId,
                ParentReferenceType = hierarchicalReference.ReferenceType,
                SymbolicName = symbolicNameIsEqualDisplayName ? browseName.Name : templateNode.SymbolicName,
                DisplayName = browseNameIsEqualDisplayName ? browseName.Name : templateNode.DisplayName.Current,
                DisplayNameLocale = templateNode.DisplayName.Entries[0].Locale,
                BrowseName = browseName.Name,
                BrowseNameNsIndex = templateNode.BrowseName.NamespaceIndex,
                Description = templateNode.Description?.Current,
                DescriptionLocale = templateNode.Description != null 
                                    && templateNode.Description.Entries != null 
                                    && templateNode.Description.Entries.Count > 0
                                        ? templateNode.Description.Entries[0].Locale 
                                        : null
};
            // Copies the attributes of each supported class. Variables get data type, value and
            // access settings, and variable types only their type definition. Methods add nothing,
            // and objects get type definition, event notifier and extensions. Any other model type
            // throws NotSupportedException.
            switch (templateNode)
                {
                    case UaVariableModel variableModel:
                        instance.DataType = variableModel.DataType;
                        instance.VariableType = templateNode.TypeDefinition;
                        instance.Value = variableModel.Value;
                        // The flag records an explicitly absent value, and CreateVarValue later
                        // turns it into no value at all.
                        instance.ValueNull = variableModel.Value == null;
						instance.ValueRank = variableModel.ValueRank;
	                    instance.ArrayDimensions = variableModel.ArrayDimensions;
	                    instance.AccessLevel = variableModel.AccessLevel;
	                    instance.UserAccessLevel = variableModel.UserAccessLevel;
	                    instance.MinimumSamplingInterval = variableModel.MinimumSamplingInterval;
	                    instance.Historizing = variableModel.Historizing;
	                    break;
                    case UaVariableTypeModel _:
                        instance.VariableType = templateNode.TypeDefinition;
                        break;
                    case UaMethodModel _:
                        break;
                    case UaObjectModel objectModel:
                        instance.TypeDefinition = objectModel.TypeDefinition;
	                    instance.EventNotifier = objectModel.EventNotifier;
	                    instance.Extensions = objectModel.Extensions;
	                    break;
                    default:
                        throw new NotSupportedException($"Doesn't support such child node type '{templateNode.GetType().Name}'.");
                }

	        return instance;
        }

	    /// <summary>
	    /// Collects the browse names declared by typeModel and all its supertypes, then removes the
	    /// node's children with a matching browse name through DeleteChildNode. Mandatory children
	    /// are deleted, and others only when nothing else references them.
	    /// </summary>
	    private IEnumerable<string> DeleteChildrenDeclaredByType(NodeId nodeId, UaNodeModel typeModel)
	    {
	        // Items entries are matched by parsed NodeId, so alias or formatting differences in
	        // stored ids do not prevent the match.
	        var node = _nodeSet.Items.FirstOrDefault(n => NodeId.Parse(n.NodeId, _aliasTable) == nodeId);
	        var childNodes = GetChildNodes(node);

	        var browseNames = new List<UaBrowseNameModel>(); // get all browse name of all nodes from inheritance of type node
	        var parent = typeModel;
            // Climbs through ParentId until the Types folder or a null model, gathering every
            // declared child's browse name along the way.
            while (parent != null && parent.NodeId != BaseNodesetInfo.Folders.Types)
        	{
                browseNames.AddRange(parent.ChildNodes.Select(childNode => childNode.BrowseName));
                parent = _informationModelBrowser.GetUaNodeModel(parent.ParentId);
            }

	        var deletedNodeIds = new List<string>();
	        foreach (var childNode in childNodes)
        	{
                // Splits a stored "N:name" browse name into index and name, so the comparison uses
                // both parts, as UaBrowseNameModel does.
                Parser.ParseBrowseName(childNode.BrowseName, out var index, out var name);
	            if (browseNames.Any(it => it.NamespaceIndex == index && it.Name == name))
	            {
                    var deletedNodes = DeleteChildNode(childNode, node);
                    deletedNodeIds.AddRange(deletedNodes);
                }
            }
            return deletedNodeIds;
	    }

		/// <summary>
		/// Creates one node under nodeId for each child declaration of objectTypeNode that may be
		/// copied and whose browse name is not yet in childNames. The recorded names are added to
		/// childNames, so the caller's list grows across type levels.
		/// </summary>
		private void AddChildren(NodeId nodeId, UaNodeModel objectTypeNode, List<NodeId> optionalComponents, List<UaBrowseNameModel> childNames)
        {
            foreach (var childNodeModel in objectTypeNode.ChildNodes)
            {
                if (!CanBeCopied(childNodeModel, optionalComponents))
                    continue;

                // Uses UaBrowseNameModel.Equals, so a name already created from a more derived
                // type is not created again.
                if (childNames.Any(q => q.Equals(childNodeModel.BrowseName)))
                    continue;

                childNames.Add(childNodeModel.BrowseName);

	            // Each created child receives its own fresh id and recursive children. The return
	            // value is not needed here.
	            CreateNodeFromTemplate(childNodeModel, objectTypeNode, nodeId, optionalComponents);
            }
        }

	    /// <summary>
	    /// Builds an object node with an optional forward HasTypeDefinition reference and an
	    /// inverse reference to the parent, then appends it. Children are not created here.
	    /// </summary>
	    private void AddObjectImpl(NodeId nodeId, NodeInstance instance)
        {
            var uaObject = new OpcInformationModel.UAObject()
            {
                NodeId = nodeId.CreateValueString(),
                BrowseName = instance.BrowseNameNsIndex == 0 ? instance.BrowseName : $"{instance.BrowseNameNsIndex}:{instance.BrowseName}",
                DisplayName = new[] {new OpcInformationModel.LocalizedText() {Value = instance.DisplayName, Locale = instance.DisplayNameLocale}},
                SymbolicName = instance.SymbolicName,
                Description = new[] {new OpcInformationModel.LocalizedText() {Value = instance.Description,Locale = instance.DescriptionLocale}},
                EventNotifier = instance.EventNotifier,
                Extensions = CloneXmlElements(instance.Extensions)
            };

            var references = new List<OpcInformationModel.Reference>();
            if (instance.TypeDefinition != null)
            {
                var typeDefRef = CreateReference(BaseNodesetInfo.ReferenceTypes.HasTypeDefinition, instance.TypeDefinition, true);
                references.Add(typeDefRef);
            }

            references.Add(CreateReference(instance.ParentReferenceType, instance.Parent, false));
            uaObject.References = references.ToArray();

            // Unlike the other add methods, this one handles a null Items array by starting a
            // one-element array.
            var nodes = _nodeSet.Items;

            if (nodes != null)
            {
                var number = _nodeSet.Items.Length;
                Array.Resize(ref nodes, number + 1);
                nodes[number] = uaObject;
                _nodeSet.Items = nodes;
            }
            else
            {
                _nodeSet.Items = new OpcInformationModel.UANode[] { uaObject };
            }
        }

        /// <summary>
        /// Creates a single node of the template's class under targetParentNodeId, with a new
        /// numeric id in the main model namespace, then recurses into the template's copyable
        /// children with the new id as their parent. Returns the new id.
        /// </summary>
        private NodeId CreateNodeFromTemplate(UaNodeModel templateNode, UaNodeModel parentNodeOfTemplateNode, NodeId targetParentNodeId, List<NodeId> optionalComponents = null)
        {
            if (templateNode == null)
                throw new ArgumentNullException(nameof(templateNode));
            if (parentNodeOfTemplateNode == null)
                throw new ArgumentNullException(nameof(parentNodeOfTemplateNode));
            
            // The template's link to its parent supplies the reference type for the new node's
            // parent link. Without one the method throws.
            var hierarchicalReference = GetReferenceToParent(templateNode, parentNodeOfTemplateNode);
            if (hierarchicalReference == null)
                throw new Exception("Hierarchy reference not found!");
            
            var browseName = new UaBrowseNameModel
            {
                Name = templateNode.BrowseName.Name,
                NamespaceIndex = templateNode.BrowseName.NamespaceIndex,
                NamespaceUri = templateNode.BrowseName.NamespaceUri
            };

            bool symbolicNameIsEqualDisplayName = templateNode.SymbolicName == templateNode.DisplayName.Current;

            bool browseNameIsEqualDisplayName = templateNode.BrowseName.Name == templateNode.DisplayName.Current;
			
            // Browse name clashes are checked only against the children the browser reports for
            // the target parent. A missing parent model or one without children skips the check.
            var targetParentNodeModel = _informationModelBrowser.GetUaNodeModel(targetParentNodeId);
            if (targetParentNodeModel?.ChildNodes != null && targetParentNodeModel.ChildNodes.Any())
            {
                var childBrowseNames = targetParentNodeModel.ChildNodes.Select(q=> q.BrowseName).ToList();
                if (childBrowseNames.Any(q => q.Equals(browseName)))
                {
                    int cnt = 1;
                    // Appends the lowest free numeric suffix. When "Speed" and "Speed_1" both
                    // exist, cnt 1 is taken, the loop raises cnt to 2, and the result is
                    // "Speed_2".
                    browseName.Name = $"{templateNode.BrowseName.Name}_{cnt}";

                    while (childBrowseNames.Any(q => q.Equals(browseName)))
                    {
                        cnt++;
                        browseName.Name = $"{templateNode.BrowseName.Name}_{cnt}";
                    }
                }
            }

			// Symbolic and display names follow a renamed browse name only when they matched the
			// template's originals. With template browse and display name "Speed" renamed to
			// "Speed_2", the display name becomes "Speed_2", while a display name "Motor speed"
			// stays unchanged.
			var instance = new NodeInstance
            {
                Parent = targetParentNodeId,
                ParentReferenceType = hierarchicalReference.ReferenceType,
                SymbolicName = symbolicNameIsEqualDisplayName ? browseName.Name : templateNode.SymbolicName,
                DisplayName = browseNameIsEqualDisplayName ? browseName.Name : templateNode.DisplayName.Current,
                DisplayNameLocale = templateNode.DisplayName.Entries[0].Locale,
                BrowseName = browseName.Name,
                BrowseNameNsIndex = templateNode.BrowseName.NamespaceIndex,
                Description = templateNode.Description?.Current,
                DescriptionLocale = templateNode.Description != null
                                    && templateNode.Description.Entries != null
                                    && templateNode.Description.Entries.Count > 0
                                        ? templateNode.Description.Entries[0].Locale
                                        : null
            };

            // Taken before the switch because the same id names the created node and serves as
            // parent for the recursive children below.
            var childNodeId = new NodeId(_informationModelBrowser.MainModelNamespaceIndex, _informationModelBrowser.GetNextAvailableNumericNodeId());
            switch (templateNode)
            {
                case UaVariableModel variableModel:
                    // The variable's data type is resolved to a browser model, because
                    // AddVariableImpl needs the model's display name to register an alias.
                    var dataType = variableModel.DataType;
                    instance.VariableType = templateNode.TypeDefinition;
                    instance.Value = variableModel.Value;
                    instance.ValueNull = variableModel.Value == null;
                    instance.ValueRank = variableModel.ValueRank;
                    instance.ArrayDimensions = variableModel.ArrayDimensions;
                    instance.AccessLevel = variableModel.AccessLevel;
                    instance.UserAccessLevel = variableModel.UserAccessLevel;
                    instance.MinimumSamplingInterval = variableModel.MinimumSamplingInterval;
                    instance.Historizing = variableModel.Historizing;

                    var dataTypeNodeModelFromMain = _informationModelBrowser.GetUaNodeModel(dataType);

                    AddVariableImpl(childNodeId, instance, dataTypeNodeModelFromMain);
                    break;
                // A variable type template also produces a variable node, but only its data type
                // and type definition are taken, with no value or access settings.
                case UaVariableTypeModel variableTypeModel:
                    var dataType2 = variableTypeModel.DataType;
                    instance.VariableType = templateNode.TypeDefinition;
                    var dataTypeNodeModel2FromMain = _informationModelBrowser.GetUaNodeModel(dataType2);
                    AddVariableImpl(childNodeId, instance, dataTypeNodeModel2FromMain);
                    break;
                case UaMethodModel _:
                    // Methods go through the public AddMethod, so copied methods get no argument
                    // references.
                    AddMethod(childNodeId, instance);
                    break;
                case UaObjectModel objectModel:
                    instance.TypeDefinition = objectModel.TypeDefinition;
                    instance.EventNotifier = objectModel.EventNotifier;
                    instance.Extensions = objectModel.Extensions;
                    AddObjectImpl(childNodeId, instance);
                    break;
                default:
                    throw new NotSupportedException($"Doesn't support such child node type '{templateNode.GetType().Name}'.");
            }
            
            // Recursion uses the same optionalComponents list at every depth. Each child repeats
            // the browse name clash check against its new parent.
            foreach (var childNode in templateNode.ChildNodes)
            {
                if (!CanBeCopied(childNode, optionalComponents))
                    continue;

                CreateNodeFromTemplate(childNode, templateNode, childNodeId, optionalComponents);
            }

	        return childNodeId;
        }

        /// <summary>
        /// Mandatory declarations are always copied. Other declarations are copied only if their
        /// Key equals the Key of an entry in optionalComponents. A null list, as passed by
        /// ChangeTypeDefinition, limits copying to mandatory children.
        /// </summary>
        private bool CanBeCopied(UaNodeModel childNodeModel, List<NodeId> optionalComponents)
        {
            if (childNodeModel.ModellingRule == BaseNodesetInfo.ModellingRule.Mandatory)
                return true;

            if (optionalComponents == null)
                return false;

            return optionalComponents.Any(q => q.Key == childNodeModel.Key);
        }

        private UaReferenceModel GetReferenceToParent(UaNodeModel uaNodeModel, UaNodeModel uaParentNodeModel)
        {
            var reference = uaNodeModel.References.FirstOrDefault(q => q.IsForward && q.Value == uaNodeModel.NodeId);
            // Falls back to an inverse reference whose target is the parent model's id. Null when
            // neither lookup matches, which both callers turn into an exception.
            reference = reference ?? uaNodeModel.References.FirstOrDefault(q => !q.IsForward && q.Value == uaParentNodeModel.NodeId);
            return reference;
        }

        /// <summary>
        /// Writes one side of a reference. When the source node is in Items, it gets a forward
        /// reference to target. Otherwise, when the target node is in Items, the target gets an
        /// inverse reference back to the source. With neither present nothing changes.
        /// </summary>
        public void AddReference(UaNodeModel uaNodeModel, NodeId referenceType, NodeId target)
		{
            #region Preconditions
            if (uaNodeModel == null)
                throw new ArgumentNullException(nameof(uaNodeModel));
            if (referenceType == null)
                throw new ArgumentNullException(nameof(referenceType));
            if (target == null)
                throw new ArgumentNullException(nameof(target));
			#endregion

            var nodeIdStr = uaNodeModel.NodeId.CreateValueString();
            var node = _nodeSet.Items.FirstOrDefault(item => item.NodeId == nodeIdStr);
            
            // Add reference to source
            if (node != null)
            {
	            // Resizes a copy of the array and assigns it back, so the new reference becomes
	            // the last element.
	            var references = node.References;
                Array.Resize(ref references, references.Length + 1);
	            references[references.Length - 1] = CreateReference(referenceType, target, true);
	            node.References = references;
            }
            else
            {
                var targetNodeIdStr = target.CreateValueString();
                var targetNode = _nodeSet.Items.FirstOrDefault(item => item.NodeId == targetNodeIdStr);
                if (targetNode == null)
	            {
		            return; // couldn't create reference because neither source nor target node exists!
	            }

	            // Add reference to target
	            var references = targetNode.References;
                Array.Resize(ref references, references.Length + 1);
	            // The inverse reference points back at the source node, whose id comes from the
	            // model and is written in alias form.
	            references[references.Length - 1] = CreateReference(referenceType, uaNodeModel.NodeId, false);
	            targetNode.References = references;
            }
        }

        /// <summary>
        /// Adds one reference of the given direction to the source node only. When the source is
        /// not in Items the call does nothing, with no fallback to the target.
        /// </summary>
        public void AddReference(UaNodeModel uaNodeModel, NodeId referenceType, NodeId target, bool isForward)
        {
            #region Preconditions
            if (uaNodeModel == null)
                throw new ArgumentNullException(nameof(uaNodeModel));
            if (referenceType == null)
                throw new ArgumentNullException(nameof(referenceType));
            if (target == null)
                throw new ArgumentNullException(nameof(target));
			#endregion

            var nodeIdStr = uaNodeModel.NodeId.CreateValueString();
            var node = _nodeSet.Items.FirstOrDefault(item => item.NodeId == nodeIdStr);

            // Add reference to source
            if (node != null)
            {
	            var references = node.References;
                Array.Resize(ref references, references.Length + 1);
	            references[references.Length - 1] = CreateReference(referenceType, target, isForward);
	            node.References = references;
            }
        }

        /// <summary>
        /// Moves a node from one parent to another. The node's hierarchical reference to the
        /// current parent is retargeted, or created when only the parent side holds the link, and
        /// the current parent's hierarchical references to the node are removed. The new parent's
        /// own References are not changed.
        /// </summary>
        public void ChangeParent(NodeId nodeId, NodeId currentParentNodeId, NodeId newParentNodeId)
        {
            var node = _nodeSet.Items.FirstOrDefault(item => item.NodeId == nodeId.CreateValueString());

            if (node != null)
            {
                // Reference types are stored in alias form, so the hierarchical reference type ids
                // are converted the same way before comparing.
                var hierarchicalReferenceTypes = BaseNodesetInfo.ReferenceTypes.HierarchicalReferenceList.Select(q => q.CreateValueString(_aliasTable));
                // The first hierarchical reference of the node targeting the current parent, in
                // either direction, is reused and simply retargeted.
                var parentReference = node.References.FirstOrDefault(q => hierarchicalReferenceTypes.Contains(q.ReferenceType) && q.Value == currentParentNodeId.CreateValueString());
                if (parentReference != null)
                {
                    parentReference.Value = newParentNodeId.CreateValueString(_aliasTable);
                }
                else
                {
                    // First throws InvalidOperationException when the current parent is not in
                    // Items or holds no hierarchical reference to the node.
                    var parentNode = _nodeSet.Items.First(item => item.NodeId == currentParentNodeId.CreateValueString());
                    var parentTypeRef = parentNode.References.First(q => hierarchicalReferenceTypes.Contains(q.ReferenceType) && q.Value == nodeId.CreateValueString());
                    var references = node.References;
                    Array.Resize(ref references, references.Length + 1);
                    // The new inverse reference copies the parent's reference type, so the link
                    // type stays the same after the move.
                    references[references.Length - 1] = new OpcInformationModel.Reference
                    {
                        IsForward = false, 
                        ReferenceType = parentTypeRef.ReferenceType, 
                        Value = newParentNodeId.CreateValueString(_aliasTable)
                    };
                    node.References = references;
                }

                // remove reference from parent
                var currentParentNode = _nodeSet.Items.FirstOrDefault(item => item.NodeId == currentParentNodeId.CreateValueString());
                if (currentParentNode != null)
                {
                    // Removes all hierarchical references from the old parent to the node, in any
                    // direction. An old parent missing from Items is skipped.
                    currentParentNode.References = currentParentNode.References.Where(q => !hierarchicalReferenceTypes.Contains(q.ReferenceType) || q.Value != nodeId.CreateValueString()).ToArray(); 
                }
            }
        }
        
	    /// <summary>
	    /// Removes references of the given type to referenceValue from the node, and the matching
	    /// references back from the target node. Does nothing when the node is not in Items.
	    /// </summary>
	    public void DeleteReference(UaNodeModel uaNodeModel, NodeId referenceType, NodeId referenceValue)
        {
            #region preconditions

            if (uaNodeModel == null)
                throw new ArgumentNullException(nameof(uaNodeModel));
            if (referenceType == null)
                throw new ArgumentNullException(nameof(referenceType));

            #endregion
            
            var nodeIdStr = uaNodeModel.NodeId.CreateValueString();
            var node = _nodeSet.Items.FirstOrDefault(q => q.NodeId == nodeIdStr);
            if (node == null)
                return;

            // The reference type is converted to alias form because references store it that way.
            // The value is passed in plain form.
            var referenceTypeStr = referenceType.CreateValueString(_aliasTable);
            DeleteReference(node, referenceTypeStr, referenceValue.CreateValueString());
        }
	    
	    /// <summary>
	    /// Removes every reference on the node with this type and value, in either direction. Then,
	    /// if the target node is in Items, removes its references of the same type that point back
	    /// at the node.
	    /// </summary>
	    private void DeleteReference(OpcInformationModel.UANode node, string referenceTypeStr, string referenceValue)
        {
            // delete reference 
            node.References = node.References.Where(q => q.ReferenceType != referenceTypeStr || q.Value != referenceValue).ToArray();
            
            // delete opposite reference
            var referenceNode = _nodeSet.Items.FirstOrDefault(q => q.NodeId == referenceValue);
            if (referenceNode == null)
                return;

            referenceNode.References = referenceNode.References.Where(q => q.ReferenceType != referenceTypeStr || q.Value != node.NodeId).ToArray();
        }
        
        /// <summary>
        /// Builds a reference with type and target in alias form. Types with a known name are
        /// registered in the alias table first. An unknown type, for which GetName yields nothing,
        /// is not registered.
        /// </summary>
        private OpcInformationModel.Reference CreateReference(NodeId referenceType, NodeId referenceValue, bool isForward)
		{
		    var refTypeName = BaseNodesetInfo.ReferenceTypes.GetName(referenceType);
		    if (!string.IsNullOrEmpty(refTypeName))
		    {
		        _aliasTable.LookupOrAdd(referenceType.CreateValueString(), refTypeName);
            }

		    return new OpcInformationModel.Reference
            {
                IsForward = isForward,
                ReferenceType = referenceType.CreateValueString(_aliasTable),
                Value = referenceValue.CreateValueString(_aliasTable)
            };
        }
		
		/// <summary>
		/// Adds a required-model entry and appends a namespace URI for each node set whose first
		/// model URI the main model does not list yet. Returns false for a null list or an unknown
		/// main model, and true otherwise.
		/// </summary>
		public bool AddRequiredModels(string mainModelUri, IEnumerable<RequiredUaModel> modelsToAdd)
		{
		    if (modelsToAdd == null)
		        return false;

		    var mainModel = _nodeSet.Models.FirstOrDefault(model => model.ModelUri == mainModelUri);
		    if (mainModel == null)
		        return false;

		    // New URIs are appended at the end, so existing namespace indices do not shift and
		    // nodes need no renumbering.
		    var namespaceUris = _nodeSet.NamespaceUris.ToList();
		    var requiredModels = mainModel.RequiredModel.ToList();
		    foreach (var modelToAdd in modelsToAdd)
		    {
		        var uri = modelToAdd.UaNodeSet.Models[0].ModelUri;

		        // requiredModels is updated inside the loop, so a URI repeated in modelsToAdd is
		        // added only once.
		        if (!requiredModels.Any(item => item.ModelUri == uri))
                {
                    var newModelEntry = new OpcInformationModel.ModelTableEntry { ModelUri = uri, Version = modelToAdd.UaNodeSet.Models[0].GetVersion()};
                    newModelEntry.PublicationDate = modelToAdd.UaNodeSet.Models[0].PublicationDate;
                    newModelEntry.PublicationDateSpecified = modelToAdd.UaNodeSet.Models[0].PublicationDateSpecified;
                    requiredModels.Add(newModelEntry);
					namespaceUris.Add(uri);
		        }
		    }

            // Both arrays are replaced once, after the loop has collected all additions.
            mainModel.RequiredModel = requiredModels.ToArray();
		    _nodeSet.NamespaceUris = namespaceUris.ToArray();
            return true;
        }

        /// <summary>
        /// Removes the listed required models and their namespace URIs, then renumbers namespace
        /// indices across the node set. Returns false for a null or empty list or an unknown main
        /// model.
        /// </summary>
        public bool RemoveRequiredModels(string mainModelUri, IEnumerable<RequiredModelInfo> requiredModelsToRemove)
        {
            if (requiredModelsToRemove == null || !requiredModelsToRemove.Any())
                return false;

            var mainModel = _nodeSet.Models.FirstOrDefault(model => model.ModelUri == mainModelUri);
            if (mainModel == null)
                return false;

            var changeNamespaceIndexInfo = RemoveRequiredModelsImpl(requiredModelsToRemove, mainModel);
            UpdateNamespaceIndexOfNodeSet(changeNamespaceIndexInfo);
            return true;
        }
        
        /// <summary>
        /// Removes each model entry and the first namespace URI equal to its URI, compared
        /// case-sensitively, then returns a map from each old namespace index to its new index.
        /// Only URIs that kept their entry but changed position appear in the map.
        /// </summary>
        private Dictionary<int, int> RemoveRequiredModelsImpl(IEnumerable<RequiredModelInfo> modelsToRemove, OpcInformationModel.ModelTableEntry mainModel)
        {
            var namespaceUris = _nodeSet.NamespaceUris.ToList();
            // Snapshot taken before any removal, so old and new positions of every remaining URI
            // can be compared.
            var namespaceUriIndexMappingBefore = GetNamespaceUriIndexMapping(namespaceUris);

            var requiredModels = mainModel.RequiredModel.ToList();
            foreach (var requiredModelToRemove in modelsToRemove)
            {
                var requiredModelToRemoveUri = requiredModelToRemove.ModelInfo.ModelUri;

                // delete model entry
                var modelEntry = requiredModels.FirstOrDefault(model => model.ModelUri == requiredModelToRemoveUri);
                if (modelEntry != null)
                {
                    requiredModels.Remove(modelEntry);
                }

                // delete namespaces
                var namespaceToDelete = namespaceUris.FirstOrDefault(uri => uri == requiredModelToRemoveUri);
                if (namespaceToDelete != null)
                {
                    namespaceUris.Remove(namespaceToDelete);
                }

                // Both arrays are written back on every pass, so the node set reflects the
                // removals made so far.
                mainModel.RequiredModel = requiredModels.ToArray();
                _nodeSet.NamespaceUris = namespaceUris.ToArray();
            }

            var namespaceUriIndexMappingAfter = GetNamespaceUriIndexMapping(namespaceUris);
            return GetChangedNamespaceIndexInfo(namespaceUriIndexMappingBefore, namespaceUriIndexMappingAfter);
        }

        /// <summary>
        /// Numbers the URIs in order starting at 1. For ["urn:a", "urn:b", "urn:c"] the map is a=1,
        /// b=2, c=3. A URI listed twice makes Dictionary.Add throw ArgumentException.
        /// </summary>
        private Dictionary<string, int> GetNamespaceUriIndexMapping(IReadOnlyCollection<string> namespaceUris)
        {
            var mapping = new Dictionary<string, int>();
            var namespaceIndex = 1;
            foreach (var uri in namespaceUris)
            {
                mapping.Add(uri, namespaceIndex);
                namespaceIndex++;
            }

            return mapping;
        }

        /// <summary>
        /// Keeps only URIs present in both maps whose index changed. Removing "urn:b" from a=1,
        /// b=2, c=3 leaves a=1, c=2, giving {3: 2}. The removed URI and the unchanged "urn:a" are
        /// left out.
        /// </summary>
        private Dictionary<int, int> GetChangedNamespaceIndexInfo(Dictionary<string, int> oldNamespaceUriIndexMapping, Dictionary<string, int> newNamespaceUriIndexMapping)
        {
            var changedIndexInfo = new Dictionary<int, int>();
            foreach (var keyValuePair in oldNamespaceUriIndexMapping)
            {
                var uri = keyValuePair.Key;
                var oldIndex = keyValuePair.Value;
                if (newNamespaceUriIndexMapping.ContainsKey(uri))
                {
                    var newIndex = newNamespaceUriIndexMapping[uri];
                    if (newIndex != oldIndex)
                    {
                        changedIndexInfo.Add(oldIndex, newIndex);
                    }
                }
            }

            return changedIndexInfo;
        }

        /// <summary>
        /// Rewrites the namespace index of every reference target and alias value whose text
        /// starts with an old "ns=N;" that was remapped, and of every browse name and data type
        /// definition name that starts with an old "N:". The whole index is parsed and each value
        /// is remapped once, so "ns=1" does not match "ns=12" and remaps never chain.
        /// </summary>
        private void UpdateNamespaceIndexOfNodeSet(Dictionary<int, int> changeNamespaceIndexInfo)
        {
            // An empty map means no index moved, so the node set is left untouched.
            if (!changeNamespaceIndexInfo.Any())
                return;
            
            foreach (var node in _nodeSet.Items)
            {
                // Browse names use the "N:name" form. With {3: 2}, "3:Speed" becomes "2:Speed",
                // while a bare "Speed" stays.
                node.BrowseName = RemapNamespaceIndex(node.BrowseName, "", ':', changeNamespaceIndexInfo);
                if (node is OpcInformationModel.UADataType dataTypeNode && dataTypeNode.Definition != null)
                {
                    dataTypeNode.Definition.Name = RemapNamespaceIndex(dataTypeNode.Definition.Name, "", ':', changeNamespaceIndexInfo);
                }

                // Only reference targets are remapped. With {3: 2}, "ns=3;i=1001" becomes
                // "ns=2;i=1001".
                foreach (var reference in node.References)
                {
                    reference.Value = RemapNamespaceIndex(reference.Value, "ns=", ';', changeNamespaceIndexInfo);
                }
            }

            // Alias values hold node ids in the same "ns=N;" form, so they are remapped the same
            // way.
            foreach (var alias in _nodeSet.Aliases)
            {
                alias.Value = RemapNamespaceIndex(alias.Value, "ns=", ';', changeNamespaceIndexInfo);
            }
        }

        /// <summary>
        /// Returns the value unchanged unless it starts with prefix, is followed by digits and a
        /// separator, and the parsed index is in the map. NumberStyles.None rejects signs and
        /// spaces. For example "Speed" has no ':' and ":x" has an empty index, so both are kept,
        /// while "4:x" with {4: 3} becomes "3:x".
        /// </summary>
        private static string RemapNamespaceIndex(string value, string prefix, char separator, Dictionary<int, int> changeNamespaceIndexInfo)
        {
            if (value == null || !value.StartsWith(prefix, StringComparison.Ordinal))
                return value;

            var end = value.IndexOf(separator, prefix.Length);
            if (end <= prefix.Length
                || !int.TryParse(value.Substring(prefix.Length, end - prefix.Length), NumberStyles.None, CultureInfo.InvariantCulture, out var oldIndex)
                || !changeNamespaceIndexInfo.TryGetValue(oldIndex, out var newIndex))
                return value;

            // Only the index digits are replaced. The separator and everything after it are copied
            // unchanged.
            return prefix + newIndex.ToString(CultureInfo.InvariantCulture) + value.Substring(end);
        }

        /// <summary>
        /// Appends a new data type node. It carries an optional inverse HasSubtype reference to its
        /// parent type, an optional definition with fields, and an optional extension element
        /// naming the source type.
        /// </summary>
        public void AddDataType(NodeId nodeId, DataTypeNode dataTypeDefinition)
        {
            if (nodeId == null)
                throw new ArgumentNullException(nameof(nodeId));
            if (dataTypeDefinition == null)
                throw new ArgumentNullException(nameof(dataTypeDefinition));

            // A non-zero BrowseNameNsIndex only decides whether a prefix is added. The prefix
            // digits come from the node id's namespace index.
            var uaDataType = new OpcInformationModel.UADataType
            {
                NodeId = nodeId.CreateValueString(),
                BrowseName = dataTypeDefinition.BrowseNameNsIndex == 0 ? dataTypeDefinition.BrowseName : $"{nodeId.NamespaceIndex}:{dataTypeDefinition.BrowseName}",
                DisplayName = new[] { new OpcInformationModel.LocalizedText() { Value = dataTypeDefinition.DisplayName, Locale = dataTypeDefinition.DisplayNameLocale } }
            };

            var references = new List<OpcInformationModel.Reference>();
            // A data type without ParentType ends up with an empty References array.
            if (dataTypeDefinition.ParentType != null)
            {
                var parentRef = CreateReference(BaseNodesetInfo.ReferenceTypes.HasSubtype, dataTypeDefinition.ParentType, false);
                references.Add(parentRef);
            }

            uaDataType.References = references.ToArray();

            // add data type definition
            var dataTypeDef = dataTypeDefinition.Definition;
            if (dataTypeDef != null)
            {
                // The definition name follows the same "N:name" rule, based on its own
                // NameNsIndex. IsUnion is always false here.
                uaDataType.Definition = new OpcInformationModel.DataTypeDefinition
                {
                    Name = dataTypeDef.NameNsIndex == 0 ? dataTypeDef.Name : $"{dataTypeDef.NameNsIndex}:{dataTypeDef.Name}",
                    IsUnion = false
                };

                if (dataTypeDef.Fields != null)
                {
                    var fields = new List<OpcInformationModel.DataTypeField>();
                    foreach (var field in dataTypeDef.Fields)
                    {
                        var defField = new OpcInformationModel.DataTypeField()
                        {
                            Name = field.Name
                        };
                        if (field.DataType != null)
                        {
                            // Field data types are written in plain string form, not through the
                            // alias table.
                            defField.DataType = field.DataType?.CreateValueString();
                        }

                        // Only a field value that is set is written. An unset value leaves the
                        // field's Value at its default.
                        if (field.Value.HasValue)
                        {
                            defField.Value = field.Value.Value;
                        }

                        fields.Add(defField);
                    }

                    uaDataType.Definition.Field = fields.ToArray();
                }
            }

            // add extension fields
            if (!String.IsNullOrEmpty(dataTypeDefinition.SourceType))
            {
                // The extension element is created in its own XmlDocument, so it does not belong
                // to any document of the node set.
                var xmlDoc = new XmlDocument();

                var extensions = uaDataType.Extensions != null ? new List<XmlElement>(uaDataType.Extensions) : new List<XmlElement>();

                // Builds a SourceTypeInfo element in a fixed extension namespace, with a Name
                // attribute holding the source type text.
                var typeInfo = xmlDoc.CreateElement("lanrovel", "SourceTypeInfo", "http://www.lanrovel.com/OPCUA/NodeSetExtensions");
                var typeInfoAttribute = xmlDoc.CreateAttribute("Name");
                typeInfoAttribute.Value = dataTypeDefinition.SourceType;
                typeInfo.Attributes.Append(typeInfoAttribute);

                extensions.Add(typeInfo);

                uaDataType.Extensions = extensions.ToArray();
            }

            // Appends like AddMethod, so Items must not be null.
            var nodes = _nodeSet.Items;
            var number = _nodeSet.Items.Length;
            Array.Resize(ref nodes, number + 1);
            nodes[number] = uaDataType;

            _nodeSet.Items = nodes;
	}

        /// <summary>
        /// Creates the variable node, then instantiates the children declared by its variable type
        /// and every supertype up to the Types folder, exactly as AddObject does for object types.
        /// </summary>
        public void AddVariable(NodeId nodeId, NodeInstance instance, UaNodeModel dataType)
        {
	        if (dataType == null)
		        throw new ArgumentNullException(nameof(dataType));

			AddVariableImpl(nodeId, instance, dataType);

            // A null VariableType skips the walk. instance.OptionalComponents must not be null
            // once the walk runs.
            var parent = instance.VariableType;
            var childNames = new List<UaBrowseNameModel>();
            while (parent != BaseNodesetInfo.Folders.Types && parent != null)
            {
                var objectTypeNode = _informationModelBrowser.GetUaNodeModel(parent);
                AddChildren(nodeId, objectTypeNode, instance.OptionalComponents.ToList(), childNames);
                parent = objectTypeNode.ParentId;
            }
        }
        
        /// <summary>
        /// Builds a variable node with an optional forward HasTypeDefinition reference and an
        /// inverse parent reference, and appends it. The data type's display name is registered as
        /// its alias, so DataType is written in alias form.
        /// </summary>
        private void AddVariableImpl(NodeId nodeId, NodeInstance instance, UaNodeModel dataType)
        {
	        if (nodeId == null)
		        throw new ArgumentNullException(nameof(nodeId));
	        if (instance == null)
		        throw new ArgumentNullException(nameof(instance));

            // The data type model must have a current display name, which becomes the alias text
            // for its id.
            _aliasTable.LookupOrAdd(dataType.NodeId.CreateValueString(), dataType.DisplayName.Current);
            var dataTypeValue = dataType.NodeId.CreateValueString(_aliasTable);

            var uaVariable = new OpcInformationModel.UAVariable
            {
                NodeId = nodeId.CreateValueString(),
                DataType = dataTypeValue,
                SymbolicName = instance.SymbolicName,
                BrowseName = instance.BrowseNameNsIndex == 0 ? instance.BrowseName : $"{instance.BrowseNameNsIndex}:{instance.BrowseName}",
                DisplayName = new[] { new OpcInformationModel.LocalizedText() { Value = instance.DisplayName, Locale = instance.DisplayNameLocale } },
                Description = new[] { new OpcInformationModel.LocalizedText() { Value = instance.Description, Locale = instance.DescriptionLocale } },
				ValueRank = instance.ValueRank,
				ArrayDimensions = instance.ArrayDimensions,
				AccessLevel = instance.AccessLevel,
				UserAccessLevel = instance.UserAccessLevel,
				MinimumSamplingInterval = instance.MinimumSamplingInterval,
				Historizing = instance.Historizing,
                Value = CreateVarValue(instance.Value, instance.ValueNull)
            };

            var references = new List<OpcInformationModel.Reference>();
            if (instance.VariableType != null)
            {
	            var typeDefRef = CreateReference(BaseNodesetInfo.ReferenceTypes.HasTypeDefinition, instance.VariableType, true);
	            references.Add(typeDefRef);
            }
            references.Add(CreateReference(instance.ParentReferenceType, instance.Parent, false));
            uaVariable.References = references.ToArray();

            var nodes = _nodeSet.Items;
            var number = _nodeSet.Items.Length;
            Array.Resize(ref nodes, number + 1);
            nodes[number] = uaVariable;

            _nodeSet.Items = nodes;
        }

        /// <summary>
        /// Returns a node-set-ready copy of a variable value, or null when valueNull is set or no
        /// value exists. An element that already has a namespace is returned as a plain deep clone.
        /// </summary>
        private XmlElement CreateVarValue(XmlElement value, bool valueNull)
	    {
	        if (valueNull || value == null)
	            return null;

	        var clone = (XmlElement)value.CloneNode(true);
	        if (clone.NamespaceURI != string.Empty)
	            return clone;

	        // Setting xmlns on an existing DOM element does not change the NamespaceURI of it or
	        // its children. Reparsing the serialized XML below makes the parser place the element
	        // and its unprefixed descendants in that namespace.
	        clone.SetAttribute("xmlns", "http://opcfoundation.org/UA/2008/02/Types.xsd");
            var clonedDoc = new XmlDocument();
            clonedDoc.LoadXml(clone.OuterXml);
            var docElement = clonedDoc.DocumentElement;
            // The reparsed root gets the "uax" prefix, and the now redundant default namespace
            // declaration is removed. The returned element belongs to the new document.
            docElement.Prefix = "uax";
	        docElement.RemoveAttribute("xmlns");
	        return docElement;
        }
        
        /// <summary>
        /// Overwrites the variable's attributes from the instance, including data type and value.
        /// When the instance names a different variable type, the children declared by the old type
        /// are swapped for the new type's, and the ids of removed nodes are returned.
        /// </summary>
        private IEnumerable<string> UpdateVariable(NodeId nodeId, NodeInstance instance, OpcInformationModel.UAVariable uaVariable)
	    {
	        // instance.DataType must resolve through the browser, because its display name becomes
	        // the alias written into DataType.
	        var dataType = _informationModelBrowser.GetUaNodeModel(instance.DataType);

            _aliasTable.LookupOrAdd(instance.DataType.CreateValueString(), dataType.DisplayName.Current);
	        var dataTypeValue = instance.DataType.CreateValueString(_aliasTable);
	        uaVariable.SymbolicName = instance.SymbolicName;
            uaVariable.BrowseName = instance.BrowseNameNsIndex == 0 ? instance.BrowseName ?? "" : $"{instance.BrowseNameNsIndex}:{instance.BrowseName}";
	        uaVariable.DisplayName = new[] { new OpcInformationModel.LocalizedText() { Value = instance.DisplayName, Locale = instance.DisplayNameLocale } };
	        uaVariable.Description = new[] { new OpcInformationModel.LocalizedText() { Value = instance.Description, Locale = instance.DescriptionLocale } };
	        uaVariable.DataType = dataTypeValue;
	        uaVariable.Value = CreateVarValue(instance.Value, instance.ValueNull);
			uaVariable.ValueRank = instance.ValueRank;
	        uaVariable.ArrayDimensions = instance.ArrayDimensions;
	        uaVariable.AccessLevel = instance.AccessLevel;
	        uaVariable.UserAccessLevel = instance.UserAccessLevel;
	        uaVariable.MinimumSamplingInterval = instance.MinimumSamplingInterval;
	        uaVariable.Historizing = instance.Historizing;

	        var removedNodes = new List<string>();
			// Finds the first forward reference whose type parses, through the alias table, to
			// HasTypeDefinition.
			var typeDefRef = uaVariable.References?.FirstOrDefault(reference => NodeId.Parse(reference.ReferenceType, _aliasTable) == BaseNodesetInfo.ReferenceTypes.HasTypeDefinition && reference.IsForward);
			// The type changes only when the variable already has a type definition and the
			// instance names one.
			if (typeDefRef != null && instance.VariableType != null)
			{
				var currentTypeId = NodeId.Parse(typeDefRef.Value, _aliasTable);
				if (currentTypeId != instance.VariableType)
				{
					var deletedNodeIds = ChangeTypeDefinition(nodeId, currentTypeId, typeDefRef, instance.VariableType);
                    removedNodes.AddRange(deletedNodeIds);
				}
			}

	        return removedNodes;
		}

	    /// <summary>
	    /// Swaps the children declared by the old type for those of the new type, then points the
	    /// node's type definition reference at the new type. Returns the ids of removed nodes.
	    /// </summary>
	    private IEnumerable<string> ChangeTypeDefinition(NodeId nodeId, NodeId currentTypeId, OpcInformationModel.Reference nodeTypeDefinitionRef, NodeId newTypeDefinition)
	    {
            // remove nodes belonging to current type node
            var currentTypeNode = _informationModelBrowser.GetUaNodeModel(currentTypeId);
	        // Children whose browse name appears anywhere in the old type hierarchy are removed.
	        // Mandatory ones are deleted, and others only when unreferenced elsewhere.
	        var deletedNodeIds = DeleteChildrenDeclaredByType(nodeId, currentTypeNode);

            // now create all child nodes of the target type node
            var targetTypeNodeId = _informationModelBrowser.GetUaNodeModel(newTypeDefinition).NodeId;
            var childNames = new List<UaBrowseNameModel>();
            while (targetTypeNodeId != BaseNodesetInfo.Folders.Types && targetTypeNodeId != null)
            {
                var targetTypeNode = _informationModelBrowser.GetUaNodeModel(targetTypeNodeId);
                // A null optional list means only mandatory children of the new types are created.
                // The shared childNames keeps a subtype's child from being duplicated by a
                // supertype.
                AddChildren(nodeId, targetTypeNode, null, childNames);
                targetTypeNodeId = targetTypeNode.ParentId;
            }

            // Retargeted last, in alias form, after the old children have been removed and the new
            // ones created.
            nodeTypeDefinitionRef.Value = newTypeDefinition.CreateValueString(_aliasTable);
            return deletedNodeIds;
        }
	}
}
