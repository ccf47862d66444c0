/*
 * Builds the tree node for one visualization instance inside a frame. For a changed instance, it
 * compares the previous interface with the recent one and reconciles them. The unchanged
 * constructor only records the instance and builds no children. The changed constructor first adds
 * a node for the recent interface, built from a duplicate of the visualization node with recent
 * children. It then adds a node for the previous interface over the stored node. If the model asks
 * for it, a structural comparison of both trees throws the nothing-to-do exception when they
 * match, so the parent drops this instance. Otherwise, each previous variable's value is carried
 * over to the recent variable with the same type and name.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.VisualElem;
using System.Drawing;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.VisualEditor
{
    public class UpdateFrameParametersVisuInstNode : UpdateFrameParametersNodeBase
    {
        #region Construction

        /// <summary>
        /// Constructor for unchanged visuinstance
        /// </summary>
        public UpdateFrameParametersVisuInstNode(UpdateFrameParametersModel model, UpdateFrameParametersFrameNode frameParent,
            IVisualObject voInstance)
            : base(model, frameParent)
        {
            if (voInstance == null)
            {
                throw new ArgumentNullException("voInstance");
            }

            _vo = voInstance;
            // Marks the instance as unchanged. No children, visualization node or index are set,
            // so the index stays 0.
            _bNoChanges = true;
        }

        /// <summary>
        /// Changed visuinstance
        /// </summary>
        public UpdateFrameParametersVisuInstNode(UpdateFrameParametersModel model, UpdateFrameParametersFrameNode frameParent,
            IVisualObject voInstance, IVisualizationNode2 visNode, int iInstIndex)
            : base(model, frameParent)
        {
            if (voInstance == null)
            {
                throw new ArgumentNullException("voInstance");
            }
            if (visNode == null)
            {
                throw new ArgumentNullException("visNode");
            }

            _vo = voInstance;
            _visNode = visNode;
            _iVisuIndex = iInstIndex;
            // Children are built during construction, so all fields above must be set first.
            FillChildren();
        }
        #endregion

        #region Implementation
        void FillChildren()
        {
            UpdateFrameParametersVarRootNode newVars;
            UpdateFrameParametersVarRootNode oldVars;
            // The recent interface is added first and the previous one second, so they sit at
            // child indices 0 and 1.
            AddNewInterfaceNodes(out newVars);
            AddOriginalInterfaceNodes(out oldVars);
            if (Model.ThrowNothingTodoException)
            {
                // Throws out of the constructor when both interfaces match, so no value mapping
                // runs for an instance that has nothing to update.
                CheckEqualityOldNew(oldVars, newVars, true);
            }
            DoOldNewInterfaceMapping(oldVars, newVars);
        }

        #region SearchIdenticalNodes
        private bool CheckEqualityOldNew(UpdateFrameParametersVarRootNode oldVars, UpdateFrameParametersVarRootNode newVars, bool bThrowNothingTodo)
        {
            IVisualizationNode2 oldViz = oldVars.VisualizationNode;
            Debug.Assert(oldViz != null);
            IVisualizationNode2 newViz = newVars.VisualizationNode;
            Debug.Assert(newViz != null);

            
            // Only the roots' children are compared node by node. The roots themselves are
            // compared only by their descriptions, not by name or type.
            bool bEqual = AreChildrenEqual(oldViz, newViz) && IsVisualizationDescriptionEqual(oldViz, newViz);
            if (bEqual && bThrowNothingTodo)
            {
                throw new UpdateFrameParametersNothingToDoException();
            }
            return bEqual;
        }

        private void AddOriginalInterfaceNodes(out UpdateFrameParametersVarRootNode oldVars)
        {
            // Wraps the stored visualization node as it is, which stands for the interface as it
            // was before.
            oldVars = new UpdateFrameParametersVarRootNode(Model, this, _visNode, false);
            AddChild(oldVars);
        }

        private void AddNewInterfaceNodes(out UpdateFrameParametersVarRootNode newVars)
        {
            IVisualizationNode2 newVisNode;

            // A version-4 node gets a duplicate scoped to the search context's project and object.
            // The owning object falls back to the instance's parent object when the context's
            // object guid is empty.
            if (_visNode is IVisualizationNode4)
            {
                Guid owningObject = Model.SearchContext.ObjectGuid;
                if (owningObject == Guid.Empty)
                {
                    owningObject = _vo.MetaObject.ParentObjectGuid;
                }
                newVisNode = ((IVisualizationNode4)_visNode).GetDuplicateWithRecentChildren(Model.SearchContext.ProjectHandle, owningObject);
            }
            else
            {
                newVisNode = _visNode.GetDuplicateWithRecentChildren();
            }

            newVars = new UpdateFrameParametersVarRootNode(Model, this, newVisNode, true);

            AddChild(newVars);
        }
        #endregion

        #region Mapping
        private void DoOldNewInterfaceMapping(UpdateFrameParametersVarRootNode oldVars, UpdateFrameParametersVarRootNode newVars)
        {
            //search every var of the old child and look in the new ones, if the a var of the same name and type is in the new subtree
            #region Preconditions, vars
            Debug.Assert(oldVars != null);
            Debug.Assert(newVars != null);

            // Both trees are flattened in depth-first pre-order, so each parent comes before its
            // children.
            UpdateFrameParametersVariableNode[] oldNodes = GetFlatVariableNodes(oldVars);
            UpdateFrameParametersVariableNode[] newNodes = GetFlatVariableNodes(newVars);

            #endregion

            foreach (UpdateFrameParametersVariableNode oldNode in oldNodes)
            {
                // Matching ignores position in the tree: the first recent variable in pre-order
                // with an equal type and name wins. An old variable without a match leaves the
                // recent side untouched.
                UpdateFrameParametersVariableNode accNewNode = FindAccordingNode(oldNode, newNodes);

                if (accNewNode != null)
                {
                    accNewNode.VariableValueObject = DetermineValueObject(accNewNode, oldNode);
                    // Only matched recent nodes receive a value and this copied-value mark.
                    accNewNode.SetCopiedValueAssigned();
                }
            }
        }

        private Object DetermineValueObject(UpdateFrameParametersVariableNode accNewNode, UpdateFrameParametersVariableNode oldNode)
        {
            #region H-Properties
            // The conversion rules apply only when both nodes are hierarchical-property nodes.
            // Every other pair copies the old value object as it is.
            if (accNewNode.IsHierarchicalPropertyNode && oldNode.IsHierarchicalPropertyNode)
            {
                // When a plain old value moves into an editor-type variable, the old object's
                // string form is used, or null when there was no old object.
                if (accNewNode.IsEditorTypeVariable && !oldNode.IsEditorTypeVariable)
                {
                    if (oldNode.VariableValueObject != null)
                        return oldNode.VariableValueObject.ToString();
                    else
                        return null;
                }

                if (oldNode.IsEditorTypeVariable)
                {
                    if (accNewNode.IsEditorTypeCheckbox)
                    {
                        bool bRetVal;
                        // Boolean.TryParse accepts "true" in any letter case, so "TRUE" yields
                        // true while "1" or "yes" yields false.
                        if (Boolean.TryParse(oldNode.VariableValue, out bRetVal) && bRetVal == true)
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }

                    if (accNewNode.IsEditorTypeColor)
                    {
                        uint uiVal;
                        // A value such as "255" returns 255u. When parsing fails, the code falls
                        // through and returns the old value object unchanged.
                        if (UInt32.TryParse(oldNode.VariableValue, out uiVal))
                        {
                            return uiVal;
                        }
                    }
                    else if (!accNewNode.IsEditorTypeVariable)
                    {
                        // An old editor-type value moving to a node that is not an editor-type
                        // variable is dropped to null.
                        return null;
                    }
                }

                // The old VariableValueObject needs not to be changed
                return oldNode.VariableValueObject;
            }
            #endregion

            return oldNode.VariableValueObject;
        }

        /// <summary>
        /// Both nodes must either lack the attribute, or both carry it with the same value. Values
        /// are compared with case-sensitive ordinal equality, so "Speed" and "speed" differ.
        /// </summary>
        private bool AreFrameIfVarNamesEqual(ITypeNode tn1, ITypeNode tn2)
        {
            #region Initialize bool variables
            //Backward compatibility in FH definition with "VariableNameToGenerate" attribute existence
            bool bNodeHasVarNameToGenerateAttr = tn1.Attributes.HasAttribute(VariableNameToGenerate);
            bool bOtherNodeHasVarNameToGenerateAttr = tn2.Attributes.HasAttribute(VariableNameToGenerate);
            #endregion

            if (bNodeHasVarNameToGenerateAttr != bOtherNodeHasVarNameToGenerateAttr)
            {
                return false;
            }

            if (bNodeHasVarNameToGenerateAttr && bOtherNodeHasVarNameToGenerateAttr
                    && !(String.Equals(tn1.Attributes.GetAttributeValue(VariableNameToGenerate), 
                                        tn2.Attributes.GetAttributeValue(VariableNameToGenerate))))
            { 
                return false;
            }

            return true;
        }
        private bool AreNodesEqual(ITypeNode tn1, ITypeNode tn2)
        {

            Debug.Assert(tn1 != null && tn2 != null);
            // Checks run from cheap to expensive and end with the recursive child comparison, and
            // the first mismatch stops the walk. Requiring equal runtime types also lets
            // AreNodeFlagsEqual cast the new node.
            if (tn1.GetType() != tn2.GetType())
            {
                return false;
            }

            if (!IsNodeTypeEqual(tn1, tn2))
            {
                return false;
            }

            if (!IsNodeNameEqual(tn1, tn2))
            {
                return false;
            }

            if (!AreNodeFlagsEqual(tn1, tn2))
            {
                return false;
            }

            if (!AreFrameIfVarNamesEqual(tn1, tn2))
            {
                return false;
            }

            if (!IsNodeDisplayTextEqual(tn1, tn2))
            {
                return false;
            }

            if (!AreHierarchicalPropertyNodesEqual(tn1, tn2))
            {
                return false;
            }

            if (!IsNodeDescriptionEqual(tn1, tn2))
            {
                return false;
            }

            // Visibility must match, so showing or hiding a variable counts as a change.
            if (UpdateFrameUtils.IsNodeVisible(tn1) !=  UpdateFrameUtils.IsNodeVisible(tn2))
            {
                return false;
            }

            if (!AreChildrenEqual(tn1, tn2))
            {
                return false;
            }

            return true;
        }

        private bool AreChildrenEqual(ITypeNode tn1, ITypeNode tn2)
        {
            // Children are compared by position, so reordering the same children counts as a
            // change. Each pair is compared recursively through AreNodesEqual.
            if (tn1.ChildCount != tn2.ChildCount)
            {
                return false;
            }
            for (int i = 0; i < tn1.ChildCount; i++)
            {
                ITypeNode child1 = tn1.GetChild(i);
                ITypeNode child2 = tn2.GetChild(i);
                if (!AreNodesEqual(child1, child2))
                {
                    return false;
                }
            }
            return true;
        }


        private bool IsNodeNameEqual(ITypeNode oldNode, ITypeNode newNode)
        {
            // Two null names count as equal. Otherwise, names are compared ordinally ignoring
            // case, so "Speed" and "SPEED" match.
            if (oldNode.Name == null && newNode.Name != null
                || oldNode.Name != null && newNode.Name == null)
            {
                return false;
            }
            if (oldNode.Name != null && String.Compare(oldNode.Name, newNode.Name, StringComparison.OrdinalIgnoreCase) != 0)
            {
                return false;
            }
            return true;
        }

        private bool IsNodeTypeEqual(ITypeNode oldNode, ITypeNode newNode)
        {
            // Two null types are equal. When both types are present, their names follow the same
            // null and case-insensitive rules as node names.
            if (oldNode.Type != null && newNode.Type == null
                || oldNode.Type == null && newNode.Type != null)
            {
                return false;
            }
            if (oldNode.Type == null)
            {
                return true;
            }
            Debug.Assert(oldNode.Type != null && newNode.Type != null);
            if ((oldNode.Type.Name != null && newNode.Type.Name == null)
                || (oldNode.Type.Name == null && newNode.Type.Name != null))
            {
                return false;
            }
            if (oldNode.Type.Name != null)
            {
                Debug.Assert(oldNode.Type.Name != null && newNode.Type.Name != null);
                if (String.Compare(oldNode.Type.Name, newNode.Type.Name, StringComparison.OrdinalIgnoreCase) != 0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The editorType must be equal
        /// </summary>
        private static bool AreHierarchicalPropertyNodesEqual(ITypeNode tn1, ITypeNode tn2)
        {
            // The editor type is compared only when both nodes are defined in a hierarchical
            // interface. A missing EditorType counts as null, so two nodes that both lack it are
            // equal.
            if (tn1.Attributes.HasAttribute("DefinedInHierarchicalInterface") && tn2.Attributes.HasAttribute("DefinedInHierarchicalInterface"))
            {
                string editorType1 = null;
                string editorType2 = null;
                if (tn1.Attributes.HasAttribute("EditorType"))
                {
                    editorType1 = tn1.Attributes.GetAttributeValue("EditorType");
                }
                if (tn2.Attributes.HasAttribute("EditorType"))
                {
                    editorType2 = tn2.Attributes.GetAttributeValue("EditorType");
                }

                if (!string.Equals(editorType1, editorType2, StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }
            }
            return true;
        }

        private bool IsNodeDisplayTextEqual(ITypeNode oldNode, ITypeNode newNode)
        {
            ITypeNode3 oldVis3 = oldNode as ITypeNode3;
            if (oldVis3 != null)
            {
                ITypeNode3 newVis3 = newNode as ITypeNode3;
                if (newVis3 != null)
                {
                    // The nodes differ only when both are ITypeNode3 and both carry non-null
                    // display text ids that differ ignoring case. A null id on either side passes.
                    if (oldVis3.DisplayTextId != null && newVis3.DisplayTextId != null && 
                        String.Compare(oldVis3.DisplayTextId, newVis3.DisplayTextId, StringComparison.OrdinalIgnoreCase) != 0)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        private bool IsNodeDescriptionEqual(ITypeNode oldNode, ITypeNode newNode)
        {
            INodeWithDescription oldDescriptionVis = oldNode as INodeWithDescription;
            if (oldDescriptionVis != null)
            {
                INodeWithDescription newDescriptionVis = newNode as INodeWithDescription;
                if (newDescriptionVis != null)
                {
                    // A null, empty or whitespace id counts as no description. Two present ids
                    // must match exactly, including letter case.
                    bool bOldHasDesc = !String.IsNullOrWhiteSpace(oldDescriptionVis.DescriptionTextId);
                    bool bNewHasDesc = !String.IsNullOrWhiteSpace(newDescriptionVis.DescriptionTextId);

                    if (bOldHasDesc != bNewHasDesc)
                    {
                        return false;
                    }
                    if (bOldHasDesc && oldDescriptionVis.DescriptionTextId != newDescriptionVis.DescriptionTextId)
                    {
                        return false;
                    }
                }
            }
            return true;
        }


        private bool AreNodeFlagsEqual(ITypeNode oldNode, ITypeNode newNode)
        {
            IBasicTypeNode2 oldNode2 = oldNode as IBasicTypeNode2;
            // Applies only when the old node is an IBasicTypeNode2. The direct cast of the new
            // node relies on AreNodesEqual having checked that both nodes have the same runtime
            // type.
            if (oldNode2 != null && oldNode2.Flags != ((IBasicTypeNode2)newNode).Flags)
            {
                return false;
            }
            return true;
        }

        private bool IsVisualizationDescriptionEqual(ITypeNode oldNode, ITypeNode newNode)
        {
            // Used for the two root visualization nodes. Their description ids must match, and the
            // hierarchical-properties description attribute must be present on both or on neither,
            // with exactly equal values.
            if (!IsNodeDescriptionEqual(oldNode, newNode))
                return false;
            
            bool bOldHasDesc = oldNode.Attributes.HasAttribute(HierarchicalPropertiesDescription);
            bool bNewHasDesc = newNode.Attributes.HasAttribute(HierarchicalPropertiesDescription);
            if (bOldHasDesc != bNewHasDesc)
            {
                return false;
            }
            if (bOldHasDesc)
            {
                string oldDescription = oldNode.Attributes.GetAttributeValue(HierarchicalPropertiesDescription);
                string newDescription = newNode.Attributes.GetAttributeValue(HierarchicalPropertiesDescription);
                return oldDescription == newDescription;
            }
            return true;
        }

        private UpdateFrameParametersVariableNode FindAccordingNode(UpdateFrameParametersVariableNode nodeToSearch, UpdateFrameParametersVariableNode[] nodes)
        {
            string varType = nodeToSearch.VariableType;
            string varName = nodeToSearch.NodeName;
            UpdateFrameParametersVariableNode foundNode = null;
            foreach (UpdateFrameParametersVariableNode node in nodes)
            {
                // Type and name are compared ignoring case, and the loop stops at the first hit.
                // For example, if two recent variables named "Count" of type INT sit in different
                // branches, the one earlier in pre-order is returned.
                if ((String.Compare(node.VariableType, varType, StringComparison.OrdinalIgnoreCase) == 0)
                    && (String.Compare(node.NodeName, varName, StringComparison.OrdinalIgnoreCase) == 0))
                {
                    foundNode = node;
                    break;
                }
            }
            return foundNode;
        }

        private UpdateFrameParametersVariableNode[] GetFlatVariableNodes(UpdateFrameParametersVarRootNode root)
        {
            Debug.Assert(root != null);
            List<UpdateFrameParametersVariableNode> allNodes = new List<UpdateFrameParametersVariableNode>();

            for (int i = 0; i < root.ChildCount; i++)
            {
                // A direct child that is not a variable node is skipped together with its subtree.
                UpdateFrameParametersVariableNode childvar = root.GetChild(i) as UpdateFrameParametersVariableNode;
                if (childvar != null)
                {
                    GetFlatVariableNodesRec(childvar, allNodes);
                }
            }
            return allNodes.ToArray();
        }

        private void GetFlatVariableNodesRec(UpdateFrameParametersVariableNode node, List<UpdateFrameParametersVariableNode> allNodes)
        {
            // The node is added before its children are visited, which gives pre-order.
            allNodes.Add(node);
            for (int i = 0; i < node.ChildCount; i++)
            {
                UpdateFrameParametersVariableNode childvar = node.GetChild(i) as UpdateFrameParametersVariableNode;
                if (childvar != null)
                {
                    GetFlatVariableNodesRec(childvar, allNodes);
                }
            }
        }
        #endregion
        #endregion

        #region Overrides
        internal override String NodeName
        {
            get { return APEnvironment.ObjectMgr.GetFullName(_vo.MetaObject.ProjectHandle, _vo.MetaObject.ObjectGuid); }
        }
        #endregion

        #region Offer private infos to others
        internal bool UnchangedParameters
        {
            get { return _bNoChanges; }
        }
        public int VisuInstanceIndexInFrame
        {
            get { return _iVisuIndex; }
        }
        #endregion

        internal override Image NodeImage
        {
            get { return UpdateFrameImages.VisuImage; }
        }


        #region Field variables
        private IVisualObject _vo;
        private IVisualizationNode2 _visNode;
        private int _iVisuIndex;
        /// <summary>
        /// Set only by the unchanged constructor and read through UnchangedParameters.
        /// </summary>
        private bool _bNoChanges;

        /// <summary>
        /// Attribute names looked up on type nodes during the comparison.
        /// </summary>
        private const string VariableNameToGenerate = "VariableNameToGenerate";
        private const string HierarchicalPropertiesDescription = "HierarchicalPropertiesDescription";
        #endregion

    }
}
