/*
 * Builds the diff subtree for one property-view node of a visual element and recurses into its
 * children. Leaves become PropertyValueNode children, event handler lists are merged into one list
 * node, and dynamic arrays become a DynamicArrayDiffNode when the two sides cannot be matched
 * element by element. The constructor works in two modes chosen by bInit. With bInit set, it
 * records array sizes and referenced visualization names in the VisualDiffContentProvider under a
 * key built from element, ID, index path and name. Without it, it reads them back to compare the
 * sides. The ref index array is a position path shared down the recursion, and children that end
 * up with no value are dropped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Engine;

using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.EngineWin;

using PELTELOR.ElreVia.Controls;
using System.Windows.Forms;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.VisualElem;
using EditorStrings = PELTELOR.ElreVia.VisualEditor.Strings;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.UndoManager;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.VisualEditor
{
    internal class PropertyDiffNode : IconStringDiffNode, _3S.ElreVia.ProjectCompare.IDiffGenericNodeWithAttribute
    {
        /// <summary>
        /// Set only when the tag is a type node; HasAttribute reads its attributes.
        /// </summary>
        private PropertyView.IPropertyViewNode3 _node;
        private ITypeNode _typeNode;
        /// <summary>
        /// Event handler list taken from a value node; the parent merges it into its own list
        /// instead of adding this node.
        /// </summary>
        private _3S.ElreVia.ProjectCompare.IDiffGenericListNode _listNode;
        /// <summary>
        /// Either a DynamicArrayDiffNode built by this node or one adopted from a child with the
        /// same display string; parents read it through DynamicArrayNode.
        /// </summary>
        private _3S.ElreVia.ProjectCompare.IDiffGenericNodeWithSimpleValue _dynamicArrayNode;
        private int _iID;
        private bool _bHasCriticalNodeAttribute;
        private IVisualElem _visualElem;
        
        internal PropertyDiffNode(_3S.ElreVia.ProjectCompare.IDiffGenericContentProviderBase provider, _3S.ElreVia.ProjectCompare.IDiffGenericModificationsTable modificationsTable, PropertyView.IPropertyViewNode3 node, PELTELOR.ElreVia.VisualObject.IVisualObject visualObject,
            IVisualElem visualElem, string stElement, int iID, bool bInit, bool bLeft, bool bEmptyValue, ref int[] iIndexInParent)

            : base(provider, node.Item.Name, null)
        {
            VisualDiffContentProvider visualDiffContentProvider = Provider as VisualDiffContentProvider;

            _node = node;
            _iID = iID;
            _visualElem = visualElem;
            bool bStructSizesDiffer = false;
            // Returns before anything is built, so the node stays empty; ContainsPropertyValueNode
            // then reports false and the parent discards it.
            if (node.Item.Tag != null && node.Item.Tag is string && (string)node.Item.Tag == "KeyboardNode")
            {
                //do not add keyboard nodes
                return;
            }
            if (_node.Item.Tag != null && _node.Item.Tag is ITypeNode)
            {
                _typeNode = _node.Item.Tag as ITypeNode;
            }

            // Provider key for this property. For example, element "Rect", ID 4 and name "Color"
            // give "Rect_4_" followed by the index string, "_" and "Color".
            string stId = stElement + "_" + iID.ToString() + "_" + VisualDiffUtilities.GetIndexInParentString(ref iIndexInParent) + "_" + node.Item.Name;
            IDynamicArrayNode dynamicArrayNode = null;
            // Same two array shapes as DynamicArrayDiffNode.AssignValue accepts: a bare array, or
            // a two-member struct with the array first.
            if (_node.Item.Tag != null && _node.Item.Tag is IDynamicArrayNode)
            {
                dynamicArrayNode = _node.Item.Tag as IDynamicArrayNode;
            }
            else if (_node.Item.Tag != null && _node.Item.Tag is IStructuredTypeNode)
            {
                IStructuredTypeNode stn = _node.Item.Tag as IStructuredTypeNode;
                if (stn.ChildCount == 2 && stn.GetChild(0) is IDynamicArrayNode)
                {
                    dynamicArrayNode = stn.GetChild(0) as IDynamicArrayNode;
                }
            }

            if (dynamicArrayNode != null)
            {
                if (bInit)
                {
                    // The counter may be a byte, Int16 or Int32; a null value or any other type
                    // leaves the size at 0.
                    int iSize = 0;
                    object objValue = dynamicArrayNode.CounterNode.Value;
                    if (objValue != null)
                    {
                        if (objValue.GetType() == typeof(byte))
                        {
                            iSize = (byte)objValue;
                        }
                        else if (objValue.GetType() == typeof(System.Int16))
                        {
                            iSize = (Int16)objValue;
                        }
                        else if (objValue.GetType() == typeof(System.Int32))
                        {
                            iSize = (Int32)objValue;
                        }
                    }
                    // The first side to record uses the plain key and the second gets the "_Right"
                    // suffix; the read branch compares the two.
                    if (!visualDiffContentProvider.HasElementProperty(stId))
                    {
                        visualDiffContentProvider.AddElementProperty(stId, iSize);
                    }
                    else
                    {
                        visualDiffContentProvider.AddElementProperty(stId + "_Right", iSize);
                    }
                    // Per-index names of referenced visualizations, suffixed by side, let arrays
                    // of equal size still be detected as different.
                    if (dynamicArrayNode.ChildCount > 0 && dynamicArrayNode.GetChild(0) is IVisualizationNode)
                    {
                        for (int i = 0; i < dynamicArrayNode.ChildCount; i++)
                        {
                            IVisualizationNode visu = dynamicArrayNode.GetChild(i) as IVisualizationNode;
                            if (visu != null)
                            {
                                visualDiffContentProvider.AddElementProperty(stId + "ChildName" + i.ToString() + (bLeft ? "_Left" : "_Right"), visu.ReferencedVisualization);
                            }
                        }
                    }
                }
                else
                {
                    int iLeftSize = (int)visualDiffContentProvider.GetElementProperty(stId);
                    // A comparison happens only when both sides were recorded; otherwise the sizes
                    // count as equal.
                    if (visualDiffContentProvider.HasElementProperty(stId + "_Right"))
                    {
                        int iRightSize = (int)visualDiffContentProvider.GetElementProperty(stId + "_Right");
                        // For example, left 3 and right 4 differ; equal sizes with names "A","B"
                        // against "A","C" also differ.
                        if (iLeftSize != iRightSize)
                        {
                            bStructSizesDiffer = true;
                        }
                        else
                        {
                            if (dynamicArrayNode.ChildCount > 0 && dynamicArrayNode.GetChild(0) is IVisualizationNode)
                            {

                                for (int i = 0; i < dynamicArrayNode.ChildCount; i++)
                                {
                                    string stVisuLeft = visualDiffContentProvider.GetElementProperty(stId + "ChildName" + i.ToString() + "_Left") as string;
                                    string stVisuRight = visualDiffContentProvider.GetElementProperty(stId + "ChildName" + i.ToString() + "_Right") as string;

                                    if (!string.Equals(stVisuLeft, stVisuRight))
                                    {
                                        bStructSizesDiffer = true;
                                    }
                                }
                            }

                        }
                    }
                    // A differing array marks the node critical only when the array's parent has a
                    // critical attribute, or when the element is a TabControl, Frame or Reference.
                    if (bStructSizesDiffer)
                    {
                        if ((dynamicArrayNode.Parent != null && visualDiffContentProvider.HasCriticalNodeAttribute(dynamicArrayNode.Parent.Attributes)) || (visualElem.ElementName == "TabControl" || visualElem.ElementName == "Frame" || visualElem.ElementName == "Reference"))
                        {
                            _bHasCriticalNodeAttribute = true;
                        }
                    }
                }
            }

            // Registers the key for every node, not just arrays, so the leaf condition's
            // HasElementProperty check below can find it when bInit is not set.
            if (bInit && visualDiffContentProvider != null)
            {
                visualDiffContentProvider.AddElementProperty(stId, null);
            }

            if (node.ChildCount > 0)
            {
                // Children are sorted by PropertyNodeComparer into a fixed order, so iIndexInList
                // gives each child a stable position in the index path.
                List<PropertyView.IPropertyViewNode3> lstSortedChildren = new List<IPropertyViewNode3>();
                for (int iChild = 0; iChild < node.ChildCount; ++iChild)
                {
                    lstSortedChildren.Add(node.GetChild(iChild) as PropertyView.IPropertyViewNode3);
                }
                lstSortedChildren.Sort(new PropertyNodeComparer());

                System.Collections.Hashtable htConditionalChilds = new System.Collections.Hashtable();
                // When sizes differ, no conditional children are collected, so every child is
                // built with bEmptyValue false.
                if (!bStructSizesDiffer)
                {
                    VisualDiffUtilities.AddOrGetConditionalNodes(visualDiffContentProvider, htConditionalChilds, lstSortedChildren, stId, bInit, bLeft);
                }
               

                VisualInputActionListDiffNode teventHandlerList = null;

                int iIndexInList = 0;

                // Finds the first -1 slot after position 0; this level writes its child indices
                // there. For example, [a, 2, -1, -1] gives iPos 2.
                int iPos = 1;
                while (iPos < iIndexInParent.Length && iIndexInParent[iPos] != -1)
                {
                    ++iPos;
                }

                // A boolean item whose name starts with "[" also gets a node titled with the
                // table-column-visible string, which holds this node's own value.
                if (node.Item.DataObject is bool && node.Item.Name.StartsWith("["))
                {
                    IconStringDiffNode visibleNode = new IconStringDiffNode(provider, EditorStrings.TableColumnVisible, null);
                    PropertyValueNode visibleValueNode = new PropertyValueNode(provider, modificationsTable, visualObject, node, visualElem, iID, bInit, bEmptyValue);
                    visibleNode.AddChild(visibleValueNode);
                    AddChild(visibleNode);
                }
                foreach (PropertyView.IPropertyViewNode3 child in lstSortedChildren)
                {
                    VisualDiffUtilities.SetIndexInParent(ref iIndexInParent, iPos, iIndexInList);

                    // since Frame visualizations do not have their own visualization nodes in vis.PVO and only have the reference to their visualization in the ITypeNodes of the VisualElements, we need to handle them differently
                    IVisualizationNode frameVisualization = null;
                    PropertyDiffNode pdn;
                    // When this node's parent tag is an array, its iID-th entry may be a frame
                    // visualization. It is resolved against the id table of the current side, and
                    // if found the child is built as a FrameParameterDiffNode.
                    if (node != null && node.ParentNode != null && node.ParentNode.Item.Tag is IDynamicArrayNode)
                    {
                        IDynamicArrayNode idArrayNode = node.ParentNode.Item.Tag as IDynamicArrayNode;
                        if (iID < idArrayNode.ChildCount)
                        {
                            IVisualizationNode visuNode = idArrayNode.GetChild(iID) as IVisualizationNode;
                            IVisualElem6 visualElem6 = (IVisualElem6)visualElem;
                            frameVisualization = GetVisualizationNodeOfFrame(idArrayNode, visuNode, visualElem6, bLeft ? visualDiffContentProvider.HtLeftIdNodes : visualDiffContentProvider.HtRightIdNodes);
                        }
                    }
                    if (frameVisualization != null)
                    {
                        pdn = new FrameParameterDiffNode(provider, modificationsTable, child, visualObject, visualElem, stElement, iID, bInit, bLeft, htConditionalChilds.ContainsKey(child), ref iIndexInParent, frameVisualization);
                    }
                    else
                    {
                        pdn = new PropertyDiffNode(provider, modificationsTable, child, visualObject, visualElem, stElement, iID, bInit, bLeft, htConditionalChilds.ContainsKey(child), ref iIndexInParent);
                    }
                    // Children with no list, array or non-null value anywhere in their subtree are
                    // not added.
                    if (ContainsPropertyValueNode(pdn))
                    {
                        PropertyDiffNode pdnChild = pdn;

                        if (bInit && visualDiffContentProvider != null)
                        {
                            visualDiffContentProvider.AddElementProperty(stId, null);
                        }

                        // The first child with a list has its list added as this node's child, and
                        // later children's first entries are appended to it, so handlers share one
                        // list.
                        if (pdnChild != null && pdnChild.ListNode != null)
                        {
                            if (teventHandlerList == null)
                            {
                                AddChild(pdnChild.ListNode);
                                teventHandlerList = (VisualInputActionListDiffNode)pdnChild.ListNode;
                            }
                            else
                            {
                                teventHandlerList.AddChild(pdnChild.ListNode.ChildNodes[0]);
                            }
                        }
                        else if (pdnChild != null && pdnChild.DynamicArrayNode != null)
                        {
                            // A nested array node is added as a child only when its label differs
                            // from this node's label; otherwise this node takes it over and
                            // exposes it through DynamicArrayNode.
                            if (((pdnChild.DynamicArrayNode as IDiffGenericNode).GetString() != GetString()))
                            {
                                AddChild((IDiffGenericNode)pdnChild.DynamicArrayNode);
                            }
                            else
                            {
                                _dynamicArrayNode = pdnChild.DynamicArrayNode;
                            }
                        }
                        else if(node.Item.DataObject is IConstantWithOptionalExpression)
                        {
                            // For constant-with-expression data, the value node is built from this
                            // node, not from the child.
                            PropertyValueNode pv = new PropertyValueNode(provider, modificationsTable, visualObject, node, visualElem, iID, bInit, bEmptyValue);
                            AddChild(pv);
                        }
                        else
                        {
                            AddChild(pdn);
                        }
                    }
                    ++iIndexInList;
                }
            }
            else if (((node.Item.DataObject != null && !(node.Item.DataObject is string)) || (node.Item.ObjectWrapper != null && node.Item.DataObject is string))
                || (node.Item.DataObject is string && !String.IsNullOrEmpty((string)node.Item.DataObject))
                || visualDiffContentProvider != null && visualDiffContentProvider.HasElementProperty(stId))
            {
                if (node.Item.DataObject is IVariableWithConversion)
                {
                    // Conversion variables are labelled with their parent's name first, for
                    // example "Parent, Child".
                    Name = node.ParentNode.Item.Name + ", " + node.Item.Name;
                }

                // since Frame visualizations do not have their own visualization nodes in vis.PVO and only have the reference to their visualization in the ITypeNodes, we need to handle them differently
                if (node != null && node.ParentNode != null && node.ParentNode.ParentNode != null && node.ParentNode.ParentNode.Item.Tag is IDynamicArrayNode)
                {
                    IDynamicArrayNode idArrayNode = node.ParentNode.ParentNode.Item.Tag as IDynamicArrayNode;
                    if (iID < idArrayNode.ChildCount)
                    {
                        IVisualizationNode visuNode = idArrayNode.GetChild(iID) as IVisualizationNode;
                        IVisualElem6 visualElem6 = visualElem as IVisualElem6;
                        GetVisualizationNodeOfFrame(idArrayNode, visuNode, visualElem6, bLeft ? visualDiffContentProvider.HtLeftIdNodes : visualDiffContentProvider.HtRightIdNodes);
                    }
                }

                PropertyValueNode pvn = new PropertyValueNode(provider, modificationsTable, visualObject, node, visualElem, iID, bInit, bEmptyValue);
                // A value node that carries a list is not added itself; its list is kept for the
                // parent to merge.
                if (pvn.ListNode != null)
                {
                    _listNode = pvn.ListNode;
                }
                else
                {
                    AddChild(pvn);
                }
                if (pvn.HasCriticalNodeAttribute)
                {
                    _bHasCriticalNodeAttribute = true;
                }
            }

            // Runs after the children are built, because DynamicArrayDiffNode copies this node's
            // children in its constructor.
            if (bStructSizesDiffer)
            {
                _dynamicArrayNode = new DynamicArrayDiffNode(provider, modificationsTable, this, _node.Item.Name, visualElem);
            }
        }

        /// <summary>
        /// Searches the side's table, under the element's Id, for the visualization with the same
        /// CRCIdNumber as visuNode. Returns null when the element is not IVisualElem6, visuNode is
        /// null, the Id is missing, or nothing matches.
        /// </summary>
        private IVisualizationNode GetVisualizationNodeOfFrame(IDynamicArrayNode dan, IVisualizationNode visuNode, IVisualElem6 visualElem6, Dictionary<int, IVisualizationNode[]> htIdNodes)
        {
            IVisualizationNode vNode = null;

            if (visualElem6 != null && visuNode != null && htIdNodes.ContainsKey(visualElem6.Id))
            {
                foreach (IVisualizationNode visu in htIdNodes[visualElem6.Id])
                {
                    if (visu.CRCIdNumber == visuNode.CRCIdNumber)
                    {
                        vNode = visu;
                        break;
                    }
                }
            }
            return vNode;
        }

        internal bool HasCriticalNodeAttribute
        {
            get { return _bHasCriticalNodeAttribute; }
        }

        internal int ID
        {
            get { return _iID; }
        }

        internal IVisualElem VisualElem
        {
            get { return _visualElem; }
        }

        internal PropertyView.IPropertyViewNode3 PropertyViewNode
        {
            get { return _node; }
        }

        internal _3S.ElreVia.ProjectCompare.IDiffGenericListNode ListNode
        {
            get { return _listNode; }
        }


        internal _3S.ElreVia.ProjectCompare.IDiffGenericNodeWithSimpleValue DynamicArrayNode
        {
            get { return _dynamicArrayNode; }
        }



        /// <summary>
        /// Flat equality compares display strings only, and only between two PropertyDiffNodes.
        /// </summary>
        public override bool EqualsFlat(_3S.ElreVia.ProjectCompare.IDiffGenericNode other_)
        {
            PropertyDiffNode pdn = other_ as PropertyDiffNode;
            if (pdn == null)
            {
                return false;
            }

            return GetString() == pdn.GetString();
        }

        /// <summary>
        /// Returns true for a node with a list or array node, or when any child is a list, an array
        /// diff node, a value node with a non-null Value, or a property node that recursively
        /// contains one; a node without children gives false.
        /// </summary>
        public bool ContainsPropertyValueNode(PropertyDiffNode propertyDiffNode)
        {
            bool bHasProperty = false;

            if (propertyDiffNode.ListNode != null)
            {
                return true;
            }

            if (propertyDiffNode.DynamicArrayNode != null)
            {
                return true;
            }

            foreach (_3S.ElreVia.ProjectCompare.IDiffGenericNode node in propertyDiffNode.ChildNodes)
            {
                if (node is PropertyDiffNode)
                {
                    bHasProperty = bHasProperty || ContainsPropertyValueNode((PropertyDiffNode)node);
                }
                else if (node is VisualInputActionListDiffNode)
                {
                    bHasProperty = true;
                }
                else if (node is DynamicArrayDiffNode)
                {
                    bHasProperty = true;
                }
                else if (node is PropertyValueNode && ((PropertyValueNode)node).Value != null)
                {
                    bHasProperty = true;
                }
            }
            return bHasProperty;
        }

        /// <summary>
        /// Gives false when there is no type node or it has no attributes.
        /// </summary>
        public bool HasAttribute(string stAttribute)
        {
            return _typeNode != null && _typeNode.Attributes != null && _typeNode.Attributes.HasAttribute(stAttribute);
        }
    }
}
