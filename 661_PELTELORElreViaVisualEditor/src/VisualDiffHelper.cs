/*
 * Builds the diff-tree nodes that compare the visual elements of a visual object, and writes
 * accepted values back into a visual object. VisualElemDiffNode takes one element and reads its
 * property tree, sorting the properties by SortFlag. It then lines that order up with the list
 * stored in VisualDiffContentProvider and creates one child per property. A child is a
 * PropertyDiffNode, a nested element list, or a trace or XY chart snippet tree from the
 * environment. A pass with bInit set stores the sorted list per element and side; a later pass
 * without it reads that list back and inserts properties that exist only there. The snippet
 * providers created in that second pass are registered with the content provider, which later
 * calls IsDirty, Finish and the packet getters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using PELTELOR.ElreVia.Core.Language;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>
    /// Wrapper node for visual elements
    /// </summary>
    internal sealed class VisualElemDiffNode : IconStringDiffNode, IDiffGenericListMemberNode, IDiffVisualElemSnippetProvider, IXYChartPacketDiffGenericContentProvider
    {
        /// <summary>
        /// Set only when the element implements IVisualElem6. Id and GetString read it, so they
        /// need that case.
        /// </summary>
        private IVisualElem6 _visualElem;
        /// <summary>
        /// OR of HasCriticalNodeAttribute over every PropertyDiffNode built in the constructor,
        /// including those never added as children.
        /// </summary>
        private bool _bHasCriticalNodeAttribute;

        /// <summary>
        /// Trace or XY chart snippet provider, created only in a non-init pass for an element that
        /// has such a packet property. While it is null, IsDirty ignores it, Finish skips it and
        /// both packet getters return null.
        /// </summary>
        private IDiffGenericSnippetProvider _packetSnippetProvider;
        /// <summary>
        /// Created only for VisuFbElemRuntimeTrace elements, alongside the packet provider.
        /// </summary>
        private IDiffGenericSnippetProvider _variableSnippetProvider;
        /// <summary>
        /// Stays -1 until set through VirtualIndex; nothing in this class reads it.
        /// </summary>
        private int _virtualIndex = -1;


        /// <summary>
        /// Children are added in order: the nested element list if present, then one entry per
        /// sorted property. When any property is critical, all of these are removed and one
        /// CriticalPropertiesDiffNode is added instead.
        /// </summary>
        internal VisualElemDiffNode(IDiffGenericContentProviderBase provider, IDiffGenericModificationsTable modificationsTable, IVisualObject visualObject, IVisualElem visualElem, Hashtable htImages, bool bInit, bool bLeft)
            : base(provider, "", (Icon)htImages[Utilities.FindTranslatedElementType(visualElem)])
        {
            String stTranslatedElemType = Utilities.FindTranslatedElementType(visualElem);
            Name = stTranslatedElemType;


            IVisualElem6 elem6 = visualElem as IVisualElem6;
            System.Diagnostics.Debug.Assert(elem6 != null, "elem6 != null");
            // Key of this element in the content provider: for example, translated type "T" and Id
            // 7 give "T7", and a missing IVisualElem6 gives "T-1".
            string elemKey = stTranslatedElemType + (elem6 != null ? elem6.Id : -1).ToString();


            if (elem6 != null)
            {
                _visualElem = elem6;

                // Diff child elements recursively.
                // Note that this does only make sense in the revision compare view, but it harms neither in other cases nor can we detect
                // in which case we are so we do it generally.
                if (elem6.NestedElements != null && elem6.NestedElements.Length > 0)
                {
                    VisualElemListDiffNode nestedNode = new VisualElemListDiffNode(provider, elem6, Strings.Diff_VisualElementList, APEnvironment.Engine.ResourceManager.GetIcon(typeof(Icons), "PELTELOR.ElreVia.VisualEditor.Resources.ShowVisualElemListSmall.ico"));

                    foreach (var e in elem6.NestedElements)
                    {
                        // CreateNodeForElem turns uninstalled types into
                        // VisualElemNotAvailableDiffNode. Installed types run this constructor
                        // again with the same bInit and bLeft.
                        nestedNode.AddChild(VisualDiffUtilities.CreateNodeForElem(provider, modificationsTable, visualObject, e, htImages, bInit, bLeft));
                    }

                    AddChild(nestedNode);
                }
            }
            

            visualElem.Repaint = true;
            // The child order read here is only the starting point; the sort below reorders it by
            // SortFlag.
            IPropertyViewNode3 nodePropertyRoot = GetPropertiesNode(visualElem);

            // get the properties in case of init and sort them depending on the property order selection
            List<IPropertyViewNode3> sortedNodes = new List<IPropertyViewNode3>();
            for (int i = 0; i < nodePropertyRoot.ChildCount; i++)
            {
                sortedNodes.Add(nodePropertyRoot.GetChild(i) as IPropertyViewNode3);
            }
            sortedNodes.Sort(new PropertyNodeComparer());

            // now the property order has been considered for sorting
            // however we need to consider additional conditional properties which only exist on this node, 
            // so we start with the same order and add missing conditional child nodes if found.
            // at the end display this order to user

            VisualDiffContentProvider vdcp = Provider as VisualDiffContentProvider;
            Hashtable htAdditionalNodes = new Hashtable();
            // In an init pass this stores sortedNodes for this element and side. Otherwise it
            // inserts properties found only in the stored list into sortedNodes and records them
            // in htAdditionalNodes, which marks them when their PropertyDiffNode is created.
            VisualDiffUtilities.AddOrGetConditionalNodes(vdcp, htAdditionalNodes, sortedNodes, elemKey, bInit, bLeft);
            // Index path passed by ref into each PropertyDiffNode. -1 marks an unused level, so at
            // most 20 levels fit; level 0 is the property's position here.
            int[] iIndexInParentArray = new int[] { -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 };
            // Advances only for properties turned into a PropertyDiffNode, even when that node is
            // not added. Packet properties do not advance it.
            int iIndexInParent = 0;
            foreach (IPropertyViewNode3 subNode in sortedNodes)
            {
                // Sets level 0 and clears deeper levels left over from the previous property: with
                // iIndexInParent 2, [1,3,-1,...] becomes [2,-1,-1,...].
                VisualDiffUtilities.SetIndexInParent(ref iIndexInParentArray, 0, iIndexInParent);
                ITraceMgrPacketContainer packetContainer = null;
                if (subNode.Item.Tag is IBasicTypeNode)
                {
                    IBasicTypeNode basicNode = subNode.Item.Tag as IBasicTypeNode;

                    // Only a property whose path is exactly "Trace", on one of the two trace
                    // element types, can yield a packet container. Any other value type leaves it
                    // null and the property falls through to the XY chart check.
                    if (visualElem.TypeName == "VisuFbElemRuntimeTrace" && basicNode.CompletePath == "Trace")
                    {
                        packetContainer = basicNode.Value as ITraceMgrPacketContainer;
                    }
                    else if (visualElem.TypeName == "VisuFbElemTrend" && basicNode.CompletePath == "Trace")
                    {
                        packetContainer = basicNode.Value as ITraceMgrPacketContainer;
                    }
                }
                if (packetContainer != null)
                {
                    // In an init pass a packet property adds no child, creates no provider and
                    // does not advance the index.
                    if (!bInit)
                    {
                        ITraceMgrPacketDiffGenericSnippetContext2 snippetContext = APEnvironment.CreateTraceMgrPacketDiffGenericSnippetContext();

                        // Trend elements hide the runtime buffer, packet, trigger and autostart
                        // sections and show the X-axis fixed distance and appearance settings.
                        // Runtime traces keep the context defaults.
                        if (visualElem.TypeName == "VisuFbElemTrend")
                        {
                            snippetContext.ShowAdditionalRuntimeBuffer = false;
                            snippetContext.ShowPacket = false;
                            snippetContext.ShowTrigger = false;
                            snippetContext.ShowAutostart = false;
                            snippetContext.ShowXAxisFixedDistance = true;
                            snippetContext.ShowAppearanceSettings = true;
                        }

                        snippetContext.Packet = packetContainer.Packet;
                        // Stays -1 when the element lacks IVisualElem6.
                        int currentElementId = -1;
                        if (elem6 != null)
                        {
                            currentElementId = elem6.Id;
                        }
                        snippetContext.ElemID = currentElementId;

                        _packetSnippetProvider = APEnvironment.CreateTraceMgrPacketDiffContentProvider();
                        _packetSnippetProvider.Parent = vdcp;
                        AddChild(_packetSnippetProvider.GetTree(visualObject, snippetContext));
                        // Only runtime traces get a second tree, built from the packet's variable
                        // list.
                        if (visualElem.TypeName == "VisuFbElemRuntimeTrace")
                        {
                            ITraceMgrVariableDiffGenericSnippetContext2 varsnippetContext = APEnvironment.CreateTraceMgrVariableDiffGenericSnippetContext();
                            varsnippetContext.ElemID = currentElementId;
                            _variableSnippetProvider = APEnvironment.CreateTraceMgrVariableDiffContentProvider();
                            varsnippetContext.SetVariables(packetContainer.Packet.Variables);
                            _variableSnippetProvider.Parent = vdcp;
                            AddChild(_variableSnippetProvider.GetTree(visualObject, varsnippetContext));
                        }

                        // register this node as special provider
                        vdcp.AddAdditionalSnippetProvider(this);
                    }
                }
                else
                {
                    IXYChartPropertiesPacketContainer xYChartPacketContainer = null;
                    if (subNode.Item.Tag is IBasicTypeNode)
                    {
                        IBasicTypeNode basicNode = subNode.Item.Tag as IBasicTypeNode;

                        if (visualElem.TypeName == "VisuFbElemXYChart" && basicNode.CompletePath == "XYChart")
                        {
                            xYChartPacketContainer = basicNode.Value as IXYChartPropertiesPacketContainer;
                        }
                    }
                    if (xYChartPacketContainer != null)
                    {
                        if (!bInit)
                        {
                            IXYChartPacketDiffGenericSnippetContext snippetContext = APEnvironment.CreateXYChartPacketDiffGenericSnippetContext();
                            snippetContext.Packet = xYChartPacketContainer.Packet;
                            // The context gets this node as its content provider, through the
                            // IXYChartPacketDiffGenericContentProvider interface that this class
                            // implements.
                            snippetContext.DiffGenericContentProvider = this;

                            _packetSnippetProvider = APEnvironment.CreateXYChartPacketDiffContentProvider();
                            _packetSnippetProvider.Parent = vdcp;
                            AddChild(_packetSnippetProvider.GetTree(visualObject, snippetContext));

                            // register this node as special provider
                            vdcp.AddAdditionalSnippetProvider(this);
                        }
                    }
                    else
                    {
                        // The element Id is used as the sort index, or -1 without IVisualElem6.
                        int sortIndex = -1;
                        if (elem6 != null)
                        {
                            sortIndex = elem6.Id;
                        }

                        // The flag before iIndexInParentArray tells whether this property was
                        // inserted from the stored init list rather than found on this element.
                        PropertyDiffNode propNode = new PropertyDiffNode(provider, modificationsTable, subNode, visualObject, visualElem, stTranslatedElemType, sortIndex, bInit, bLeft, htAdditionalNodes.ContainsKey(subNode), ref iIndexInParentArray);
                        _bHasCriticalNodeAttribute = _bHasCriticalNodeAttribute || propNode.HasCriticalNodeAttribute;
                        // A property without a value node is not shown, but it still counts toward
                        // critical properties and advances iIndexInParent.
                        if (propNode.ContainsPropertyValueNode(propNode))
                        {
                            if (bInit)
                            {
                                if (vdcp != null)
                                {
                                    // Records the key made of elemKey and the property name, for
                                    // example "T7" and "P" give "T7P", with a null value.
                                    vdcp.AddElementProperty(elemKey + subNode.Item.Name, null);
                                }
                            }
                            // A property holding a dynamic array is shown through its array node
                            // instead of the PropertyDiffNode.
                            if (propNode.DynamicArrayNode != null)
                            {
                                AddChild((IDiffGenericNode)propNode.DynamicArrayNode);
                            }
                            else
                            {
                                AddChild(propNode);
                            }
                        }
                        iIndexInParent++;
                    }
                }
            }

            // In case that this element has critical properties (Determined in class PropertyDiffNode) we 
            // display them on an extra, top-positioned node
            if (_bHasCriticalNodeAttribute == true)
            {
                // Created while the children built above are still in place. Afterwards it is the
                // only child, replacing nested lists, snippet trees and property nodes.
                CriticalPropertiesDiffNode criticalPropsNode = new CriticalPropertiesDiffNode(provider, modificationsTable, this, "Properties");
                _children.Clear();
                AddChild(criticalPropsNode);
            }
            
        } //VisualElemDiffNode ctor

        /// <summary>
        /// returns true if the diff node has a critical property, false otherwise.
        /// </summary>
        internal bool HasCriticalNodeAttribute 
        {
            get
            {
                return _bHasCriticalNodeAttribute;
            }
        }

        /// <summary>
        /// Two element nodes match only when their display text, which includes the element Id, is
        /// equal; any other node type never matches.
        /// </summary>
        public override bool EqualsFlat(IDiffGenericNode other_)
        {
            VisualElemDiffNode other = other_ as VisualElemDiffNode;
            if (other != null)
                return GetString() == other.GetString();
            return false;
        }

        /// <summary>
        /// Appends the element Id to the base text, for example " Id: 7".
        /// </summary>
        public override string GetString()
        {
            return _string + String.Format(" Id: {0}", _visualElem.Id);
        }

        public int VirtualIndex
        {
            get
            {
                return (_virtualIndex);
            }
            set
            {
                _virtualIndex = value;
            }
        }

        internal int Id
        {
            get
            {
                return (_visualElem.Id);
            }
        }

        internal IVisualElem6 VisualElem
        {
            get
            {
                return (_visualElem);
            }
        }


        #region IDiffVisualElemSnippetProvider
        /// <summary>
        /// True when either snippet provider reports changes. Once the packet provider is dirty,
        /// the variable provider is not asked.
        /// </summary>
        public bool IsDirty()
        {
            bool bIsDirty = false;
            if (_packetSnippetProvider != null)
            {
                bIsDirty |= _packetSnippetProvider.IsDirty();
            }
            if (_variableSnippetProvider != null)
            {
                bIsDirty = bIsDirty || _variableSnippetProvider.IsDirty();
            }

            return bIsDirty;
        }


        /// <summary>
        /// Forwards to the packet provider first, then the variable provider, each only if it was
        /// created.
        /// </summary>
        public void Finish(IObject modifiableObject, bool commit)
        {
            if (_packetSnippetProvider != null)
            {
                _packetSnippetProvider.Finish(modifiableObject, commit);
            }
            if (_variableSnippetProvider != null)
            {
                _variableSnippetProvider.Finish(modifiableObject, commit);
            }
        }

        /// <summary>
        /// Gets the Packet from the property panel of the specified visual object's property panel.
        /// </summary>
        /// <param name="modifiableObject">the given modifiable visual object</param>
        /// <returns>the new packet</returns>
        public ITraceMgrPacket GetPacket(IObject modifiableObject)
        {
            // Uses this node's own element Id.
            return GetPacket(modifiableObject, Id);
        }

        /// <summary>
        /// Gets the Packet from the property panel of the specified visual object's property panel.
        /// </summary>
        /// <param name="modifiableObject">the given modifiable visual object</param>
        /// <returns>the new packet</returns>
        public ITraceMgrPacket GetPacket(IObject modifiableObject, int iElemID)
        {
            // Reads from the element with iElemID in modifiableObject, which must be an
            // IVisualObject. It returns the first Trace packet found, or null when no packet
            // provider exists or no property holds a packet.
            if (_packetSnippetProvider != null)
            {
                IVisualObject vo = modifiableObject as IVisualObject;
                System.Diagnostics.Debug.Assert(vo != null, "vo != null");
                IVisualElem ve = Utilities.FindElementById(iElemID, vo.VisualElemList);
                IPropertyViewNode3 nodePropertyRoot = GetPropertiesNode(ve);
                for (int i = 0; i < nodePropertyRoot.ChildCount; i++)
                {
                    IPropertyViewNode subNode = nodePropertyRoot.GetChild(i);
                    ITraceMgrPacketContainer packetContainer = null;
                    if (subNode.Item.Tag is IBasicTypeNode)
                    {
                        IBasicTypeNode basicNode = subNode.Item.Tag as IBasicTypeNode;

                        if (ve.TypeName == "VisuFbElemRuntimeTrace" && basicNode.CompletePath == "Trace")
                        {
                            packetContainer = basicNode.Value as ITraceMgrPacketContainer;
                        }
                        else if (ve.TypeName == "VisuFbElemTrend" && basicNode.CompletePath == "Trace")
                        {
                            packetContainer = basicNode.Value as ITraceMgrPacketContainer;
                        }
                    }
                    if (packetContainer != null)
                    {
                        return packetContainer.Packet;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the XYChar Packet from the property panel of the specified visual object's property panel.
        /// </summary>
        /// <param name="modifiableObject">the given modifiable visual object</param>
        /// <returns>the new packet</returns>
        public IXYChartPropertiesPacket GetXYCharPacket(IObject modifiableObject)
        {
            IXYChartPropertiesPacket result = null;
            if (_packetSnippetProvider != null)
            {
                IVisualObject vo = modifiableObject as IVisualObject;
                System.Diagnostics.Debug.Assert(vo != null, "vo != null");
                // Unlike GetPacket, the loop runs to the end, so the last matching XYChart packet
                // is returned.
                IVisualElem ve = Utilities.FindElementById(this.Id, vo.VisualElemList);
                IPropertyViewNode3 nodePropertyRoot = GetPropertiesNode(ve);
                for (int i = 0; i < nodePropertyRoot.ChildCount; i++)
                {
                    IPropertyViewNode subNode = nodePropertyRoot.GetChild(i);
                    if (subNode.Item.Tag is IBasicTypeNode)
                    {
                        IXYChartPropertiesPacketContainer xYChartPacketContainer = null;
                        IBasicTypeNode basicNode = subNode.Item.Tag as IBasicTypeNode;

                        if (ve.TypeName == "VisuFbElemXYChart" && basicNode.CompletePath == "XYChart")
                        {
                            xYChartPacketContainer = basicNode.Value as IXYChartPropertiesPacketContainer;
                            if (xYChartPacketContainer != null)
                            {
                                result = xYChartPacketContainer.Packet;
                            }
                        }
                    }
                }
            }

            return result;
        }
        #endregion IDiffVisualElemSnippetProvider

        /// <summary>
        /// Every property read in this class goes through here. IVisualElem18 elements supply a
        /// diff-specific root; others supply their normal property root.
        /// </summary>
        private IPropertyViewNode3 GetPropertiesNode(IVisualElem elem)
        {
            Debug.Assert(elem != null, "elem != null");

            IVisualElem18 elem18 = elem as IVisualElem18;
            if (elem18 != null)
            {
                return (IPropertyViewNode3)elem18.GetPropertyRootNodeForDiff();
            }

            return (IPropertyViewNode3)elem.GetPropertyRootNode();
        }

        #region IDiffGenericListMemberNode Members

        /// <summary>
        /// Single acceptance is not offered for element nodes; both members always return false.
        /// </summary>
        public bool CanAcceptSingle(IDiffGenericNodePair selection)
        {
            return false;
        }

        public bool AcceptSingle(IDiffGenericNodePair selection)
        {
            return false;
        }

        #endregion

    }


    /// <summary>
    /// The PropertyNodeComparer gets two PropertyViewNodes and compares their SortFlags
    /// </summary>
    public class PropertyNodeComparer : IComparer<IPropertyViewNode3>
    {
        /// <summary>
        /// Compares two elements that should be sorted
        /// </summary>
        /// <param name="node0">Node 0</param>
        /// <param name="node1">Node 1</param>
        /// <returns>0 if they are equal 1/-1 if node0 should be earlier or later in the list</returns>
        public int Compare(IPropertyViewNode3 node0, IPropertyViewNode3 node1)
        {
            // Sorts ascending by SortFlag. List.Sort is unstable, so properties with equal
            // SortFlag keep no guaranteed relative order.
            System.Diagnostics.Debug.Assert(node0 != null);
            System.Diagnostics.Debug.Assert(node1 != null);
            int order = 0;
            int sortFlag0 = node0.SortFlag;
            int sortFlag1 = node1.SortFlag;
            if (sortFlag0 > sortFlag1)
                order = 1;
            else if (sortFlag0 == sortFlag1)
                order = 0;
            else order = -1;
            return order;
        } //Compare

    } // PropertyNodeComparer


    internal static class VisualDiffUtilities
    {
        /// <summary>
        /// Walks the tree depth first and writes values into visualObject. A ValueDiffNode always
        /// writes its own stored Value; an IDiffVisualNodeWithSimpleValue also receives
        /// bUseGivenValue. The children of a PropertyValueNode are not visited.
        /// </summary>
        internal static void AssignModifications(IDiffGenericNode node, IVisualObject visualObject, bool bUseGivenValue)
        {
            if (node != null)
            {
                if (node is ValueDiffNode)
                {
                    ValueDiffNode valueDiffNode = node as ValueDiffNode;
                    valueDiffNode.AssignValue(visualObject, valueDiffNode.Value);
                }
                if (node is IDiffVisualNodeWithSimpleValue)
                {
                    IDiffVisualNodeWithSimpleValue valueDiffNode = node as IDiffVisualNodeWithSimpleValue;
                    valueDiffNode.AssignValue(visualObject, valueDiffNode.Value, bUseGivenValue);
                }
                if (!(node is PropertyValueNode))
                {
                    foreach (IDiffGenericNode child in node.ChildNodes)
                    {
                        AssignModifications(child, visualObject, bUseGivenValue);
                    }
                }
            }
        }

        /// <summary>
        /// sets iIndex at position iPos and sets iPos + 1 to -1
        /// </summary>
        internal static void SetIndexInParent(ref int[] iIndexInParent, int iPos, int iIndex)
        {
            Debug.Assert(iPos < iIndexInParent.Length, "iPos < iIndexInParent.Length");
            iIndexInParent[iPos] = iIndex;
            iPos++;
            // Clears following levels up to the first -1: [2,4,1,-1] with iPos 1 and iIndex 5
            // gives [2,5,-1,-1].
            while (iPos < iIndexInParent.Length && iIndexInParent[iPos] != -1)
            {
                iIndexInParent[iPos++] = -1;
            }
        }
        /// <summary>
        /// Joins level 0 and the following levels up to the first -1 with underscores, so
        /// [2,5,-1,...] gives "2_5". Level 0 is always included, even when it is -1.
        /// </summary>
        internal static string GetIndexInParentString(ref int[] iIndexInParent)
        {
            String str = Convert.ToString(iIndexInParent[0]);
            int iPos = 1;
            while (iPos < iIndexInParent.Length && iIndexInParent[iPos] != -1)
            {
                str = str + "_" + Convert.ToString(iIndexInParent[iPos++]);
            }
            return str;
        }


        internal static void AddOrGetConditionalNodes(VisualDiffContentProvider prov, Hashtable htAdditionalNodes, List<IPropertyViewNode3> sortedNodes, string stElementKey, bool bInit, bool bLeft)
        {
            if (bInit)
            {
                // Concatenating a bool gives "True" or "False", the same text the lookup below
                // gets from bLeft.ToString(), so both passes use one key per side.
                prov.AddElementProperty(stElementKey + bLeft, sortedNodes);
            }
            else
            {
                // get initial Nodes and adopt order in stored order
                List<IPropertyViewNode3> initNodes = prov.GetElementProperty(stElementKey + bLeft.ToString()) as List<IPropertyViewNode3>;
                // Without stored data the current order stays as it is and nothing is marked
                // additional.
                if (initNodes != null)
                {
                    for (int i = 0; i < sortedNodes.Count; i++)
                    {
                        IPropertyViewNode3 node = sortedNodes[i];
                        IPropertyViewNode3 initNode = null;
                        if (initNodes.Count > i)
                            initNode = initNodes[i];

                        bool bFoundInitNodeInSortedNodes = true;
                        // A stored node is inserted only when its name differs from the current
                        // node's and appears nowhere later in sortedNodes; a later match means a
                        // reordering, not a missing property. Example: stored [A,B,C] and current
                        // [A,C]; at i=1, B is not found after C, so it is inserted, giving [A,B,C]
                        // with B marked additional.
                        if (initNode != null && node.Item.Name != initNode.Item.Name)
                        {
                            for (int j = i + 1; j < sortedNodes.Count; j++)
                            {
                                if (sortedNodes[j].Item.Name == initNode.Item.Name)
                                {
                                    bFoundInitNodeInSortedNodes = false;
                                    break;
                                }
                            }
                            if (bFoundInitNodeInSortedNodes == true)
                            {
                                // The inserted node comes from the stored list. Count grows with
                                // each insert, so the shifted node is compared with the next
                                // stored node.
                                sortedNodes.Insert(i, initNode);
                                // Hashtable.Add throws if the same node is added twice.
                                htAdditionalNodes.Add(initNode, null);
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Elements of types not installed get a not-available node, so VisualElemDiffNode only
        /// handles installed types.
        /// </summary>
        internal static IDiffGenericNode CreateNodeForElem(IDiffGenericContentProviderBase provider, IDiffGenericModificationsTable modificationsTable, IVisualObject visualObject, IVisualElem visualElem, Hashtable htImages, bool bInit, bool bLeft)
        {
            if (Utilities.IsElementInstalled(visualElem.TypeName))
            {
                return new VisualElemDiffNode(provider, modificationsTable, visualObject, visualElem, htImages, bInit, bLeft);
            }
            else
            {
                return new VisualElemNotAvailableDiffNode(provider, visualElem);
            }
        }
    
    } // VisualDiffUtilities


    internal class ValueDiffNode : VisualDiffNodeBase, IDiffGenericNodeWithSimpleValue
    {
        /// <summary>
        /// The value this side holds; EqualsFlat compares it and AssignModifications writes it
        /// back.
        /// </summary>
        private readonly object _value;
        private readonly IDiffGenericModificationsTable _modificationsTable;
        /// <summary>
        /// Writes a value into a visual object when AssignValue is called.
        /// </summary>
        private readonly AssignmentDelegate _delegate;

        internal ValueDiffNode(IDiffGenericContentProviderBase provider, IDiffGenericModificationsTable modificationsTable, object value, AssignmentDelegate assignDelegate)
            : base(provider)
        {
            Debug.Assert(modificationsTable != null, "modificationsTable != null");
            Debug.Assert(assignDelegate != null, "assignDelegate != null");
            _modificationsTable = modificationsTable;
            _value = value;
            _delegate = assignDelegate;
        }


        /// <summary>
        /// Uses object.Equals, so two nulls match and boxed values compare by value.
        /// </summary>
        public override bool EqualsFlat(IDiffGenericNode other_)
        {
            ValueDiffNode other = other_ as ValueDiffNode;
            if (other != null)
                return object.Equals(this._value, other._value);

            return false;
        }


        /// <summary>
        /// Shows the accepted value from the modifications table when one is recorded for this
        /// node, else the node's own value.
        /// </summary>
        public override string GetString()
        {
            object effectiveValue;
            if (_modificationsTable.TryGetAcceptValue(this, out effectiveValue))
            {
                return GetString(effectiveValue);
            }
            else
            {
                return GetString(_value);
            }
        }


        protected virtual string GetString(object effectiveValue)
        {
            // Null shows as an empty string.
            if (effectiveValue == null)
                return "";
            return effectiveValue.ToString();
        }


        /// <summary>
        /// modifiableObject must be an IVisualObject. The value argument, not _value, is what the
        /// delegate writes.
        /// </summary>
        public void AssignValue(IObject modifiableObject, object value)
        {
            IVisualObject visualObject = modifiableObject as IVisualObject;
            Debug.Assert(visualObject != null, "visualObject != null");
            this._delegate(visualObject, value);
        }


        public object Value
        {
            get
            {
                return _value;
            }
        }
    }


    internal class MappedValueDiffNode : ValueDiffNode
    {
        private readonly Dictionary<object, string> _improvedTexts;

        internal MappedValueDiffNode(
            IDiffGenericContentProviderBase provider,
            IDiffGenericModificationsTable modificationsTable,
            object value,
            AssignmentDelegate assignDelegate,
            IDictionary<object, string> improvedValueMappings)
            : base(provider, modificationsTable, value, assignDelegate)
        {
            Debug.Assert(improvedValueMappings != null, "improvedValueMappings != null");
            // Copied into a dictionary of its own, so later changes to the caller's mapping do not
            // affect this node.
            _improvedTexts = new Dictionary<object, string>(improvedValueMappings);
        }


        protected override string GetString(object effectiveValue)
        {
            string effectiveValueText;
            // The null check is needed because Dictionary.TryGetValue throws on a null key.
            // Unmapped values fall back to ToString, and null falls back to an empty string.
            if (effectiveValue != null && _improvedTexts.TryGetValue(effectiveValue, out effectiveValueText))
                return effectiveValueText;
            return base.GetString(effectiveValue);
        }
    }
}
