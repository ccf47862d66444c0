using System;
using System.Drawing;
using System.Linq;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.VisualElemRepository;

namespace PELTELOR.ElreVia.VisualElem
{
	public partial class GenericVisualElem : GenericObject2, IVisualElem26, IVisualElem25, IVisualElem24,
		IVisualElem23, IVisualElem22, IVisualElem21, IVisualElem20, IVisualElem19, IVisualElem18,
		IVisualElem17, IVisualElem16, IVisualElem15, IVisualElem14, IVisualElem13, IVisualElem12,
		IVisualElem11, IVisualElem10, IVisualElem9, IVisualElem8, IVisualElem7, IVisualElem6,
		IVisualElem5, IVisualElem4, IVisualElem3, IVisualElem2, IVisualElem, IVisualElemMemberProvider,
		IVisualElemSpecialPainting, IVisualElemUndoRedo, IVisualClientObject2, IVisualClientObject
	{
        #region Property View Node Creation Methods

        private void CreatePropertyViewItem(IPropertyViewNode pViewNode, IPropertyViewItem pViewItem, int sortFlag)
        {
            // Nodes that support the SetId extension get the item name as their id, passed as the
            // XML document <Input><Value>name</Value></Input>.
            if (pViewNode is IGenericInterfaceExtensionProvider && ((IGenericInterfaceExtensionProvider)pViewNode).IsFunctionAvailable("SetId"))
            {
                System.Xml.XmlDocument input = new System.Xml.XmlDocument();

                input.AppendChild(input.CreateElement("Input"));
                input.DocumentElement.AppendChild(input.CreateElement("Value"));
                input.DocumentElement["Value"].InnerText = pViewItem.Name;

                ((IGenericInterfaceExtensionProvider)pViewNode).CallFunction("SetId", input);
            }

            // SortFlag sets the position among sibling nodes. Callers here pass 10 for the name
            // and 21 for the tab order.
            if (pViewNode is IPropertyViewNode3)
            {
                ((IPropertyViewNode3)pViewNode).SortFlag = sortFlag;
            }

            // Sets bit 0 of AdditionalFlag and keeps any other bits already set.
            if (pViewNode is IPropertyViewNode4)
            {
                ((IPropertyViewNode4)pViewNode).AdditionalFlag |= 1;
            }

            _sentinel.AppendChild(pViewNode);
                
            // Add a reference into mapping table
            m_htObject2PropertyViewNode[this.InstanceName] = pViewNode;

            // Add a reference into mapping table
            m_htPropertyViewItem2TypeNodeId[pViewNode.Item] = pViewNode;
        }

        private void AddTabOrderViewNode(bool forDiff)
        {
            // The tab-order entry exists only in the diff view.
            if (!forDiff)
                return;

            IPropertyViewNode pNode;
            IPropertyViewItem pItem;
            PropertyViewFactoryHelp.CreateNodeAndItem(out pNode, out pItem);

            System.Diagnostics.Debug.Assert(pItem != null);
            System.Diagnostics.Debug.Assert(pNode != null);

            if (pNode is IPropertyViewNode3)
            {
                ((IPropertyViewNode3)pNode).SetId(Strings.DiffTabOrderText);
            }

            pItem.Name = Strings.DiffTabOrderText;
            pItem.Description = Strings.DiffTabOrderDescription;
            pItem.Access = PropertyViewAccess.Read;
            pItem.Category = LocalizedStandardCategory.GetStandardCategory(DescriptionTree);
            if (TabOrder.HasValue)
            {
                // A tab order of -1 is shown as an empty string. No tab order at all is shown as
                // "default", so the two cases stay distinct.
                pItem.DataObject = TabOrder == -1 ? "" : TabOrder.ToString();
            }
            else
            {
                pItem.DataObject = "default";
            }

            pItem.Tag = PropertyViewItemTag.TabOrder;
            pNode.Item = pItem;

            CreatePropertyViewItem(pNode, pItem, 21);
        }

        private void AddNamePropertyViewNode()
        {
            IPropertyViewNode pNode;
			IPropertyViewItem pItem;
			PropertyViewFactoryHelp.CreateNodeAndItem(out pNode, out pItem);

            System.Diagnostics.Debug.Assert(pItem != null);
            System.Diagnostics.Debug.Assert(pNode != null);

            if (pNode is IPropertyViewNode3)
            {
                //only for the onlinechange, we can't set the id only via sentinal-node						
                ((IPropertyViewNode3)pNode).SetId(Strings.PropertyTree_ElementName_Name);
            }

            pItem.Name = Strings.PropertyTree_ElementName_Name;
			pItem.Description = Strings.PropertyTree_ElementName_Description;
			pItem.Access = PropertyViewAccess.Read;
			pItem.Category = LocalizedStandardCategory.GetStandardCategory(DescriptionTree);
			pItem.DataObject = this.InstanceName;
			pItem.Tag = PropertyViewItemTag.ElementName;
			pNode.Item = pItem;
            CreatePropertyViewItem(pNode, pItem, 10);
        }

        private void AddStaticOptimizedInfoPropertyNode(bool forDiff)
        {
            if (forDiff)
            {
                // 1. Ermittle den tatsaechlichen Wert der optimierung
                IVisualElemMember member1 = GetVisualElemMember("__StaticElementMember");
                // When the member or its value is missing, the element is reported as not
                // optimized. A non-bool value would make the cast throw.
                bool staticOptimized = false;
                if (member1 != null && member1.Value != null)
                    staticOptimized = (bool)member1.Value;

                // 2. Created new Node for Property - View
                IPropertyViewNode pNode;
                IPropertyViewItem pItem;
                PropertyViewFactoryHelp.CreateNodeAndItem(out pNode, out pItem);

                System.Diagnostics.Debug.Assert(pItem != null);
                System.Diagnostics.Debug.Assert(pNode != null);

                if (pNode is IPropertyViewNode3)
                {
                    ((IPropertyViewNode3)pNode).SetId(Strings.PropertyTree_StaticOptimized_Name);
                }

                pItem.Name = Strings.PropertyTree_StaticOptimized_Name;
                pItem.Description = Strings.PropertyTree_StaticOptimized_Description;
                pItem.Access = PropertyViewAccess.Info;
                pItem.Category = "";
                pItem.DataObject = staticOptimized;
                pItem.Tag = "StaticOptimizedNode";
                pNode.Item = pItem;

                if (pNode is IPropertyViewNode3)
                {
                    ((IPropertyViewNode3)pNode).SortFlag = 21;
                }

                _sentinel.AppendChild(pNode);

                // Add a reference into mapping table
                m_htObject2PropertyViewNode[staticOptimized] = pNode;

                // Add a reference into mapping table
                m_htPropertyViewItem2TypeNodeId[pNode.Item] = pNode;
            }
        }

        private void AddTextIDTooltipIDPropertyViewNodeIfNecessary(bool forDiff)
        {
            string textId = TextId;
            IVisualElemMember member = GetVisualElemMember(823443203L);
            // Falls back to the stored member only when the TextId property is empty. member.Value
            // is assumed non-null here, since ToString is called on it without a check.
            if (String.IsNullOrEmpty(textId) && member != null)
            {
                textId = member.Value.ToString();
            }

            // No text-id entry is shown when neither source gives an id.
            if (!String.IsNullOrEmpty(textId))
            {
                // 2. Created new Node for Property - View
                IPropertyViewNode pNode;
                IPropertyViewItem pItem;
                PropertyViewFactoryHelp.CreateNodeAndItem(out pNode, out pItem);

                System.Diagnostics.Debug.Assert(pItem != null);
                System.Diagnostics.Debug.Assert(pNode != null);

                if (pNode is IPropertyViewNode3)
                {
                    ((IPropertyViewNode3)pNode).SetId(Strings.PropertyTree_ElementTextID_Name);
                }

                pItem.Name = Strings.PropertyTree_ElementTextID_Name;
                pItem.Description = Strings.PropertyTree_ElementTextID_Description;
                pItem.Access = PropertyViewAccess.Info;
                pItem.Category = "";
                pItem.DataObject = textId;
                pItem.Tag = "TextIdNode";
                pNode.Item = pItem;

                if (pNode is IGenericInterfaceExtensionProvider && ((IGenericInterfaceExtensionProvider)pNode).IsFunctionAvailable("SetId"))
                {
                    System.Xml.XmlDocument input = new System.Xml.XmlDocument();

                    input.AppendChild(input.CreateElement("Input"));
                    input.DocumentElement.AppendChild(input.CreateElement("Value"));
                    input.DocumentElement["Value"].InnerText = pItem.Name;

                    ((IGenericInterfaceExtensionProvider)pNode).CallFunction("SetId", input);
                }

                if (pNode is IPropertyViewNode3)
                {
                    ((IPropertyViewNode3)pNode).SortFlag = 21;
                }

                _sentinel.AppendChild(pNode);

                // Add a reference into mapping table
                m_htObject2PropertyViewNode[textId] = pNode;

                // Add a reference into mapping table
                m_htPropertyViewItem2TypeNodeId[pNode.Item] = pNode;                
            }

            string tooltipId = TooltipId;
            if (!String.IsNullOrEmpty(tooltipId))
            {
                // 2. Created new Node for Property - View
                IPropertyViewNode pNode;
                IPropertyViewItem pItem;
                PropertyViewFactoryHelp.CreateNodeAndItem(out pNode, out pItem);

                System.Diagnostics.Debug.Assert(pItem != null);
                System.Diagnostics.Debug.Assert(pNode != null);

                if (pNode is IPropertyViewNode3)
                {
                    ((IPropertyViewNode3)pNode).SetId(Strings.PropertyTree_ElementTooltipID_Name);
                }

                pItem.Name = Strings.PropertyTree_ElementTooltipID_Name;
                pItem.Description = Strings.PropertyTree_ElementTooltipID_Description;
                pItem.Access = PropertyViewAccess.Info;
                pItem.Category = "";
                pItem.DataObject = tooltipId;
                pItem.Tag = "TooltipIdNode";
                pNode.Item = pItem;

                if (pNode is IGenericInterfaceExtensionProvider && ((IGenericInterfaceExtensionProvider)pNode).IsFunctionAvailable("SetId"))
                {
                    System.Xml.XmlDocument input = new System.Xml.XmlDocument();

                    input.AppendChild(input.CreateElement("Input"));
                    input.DocumentElement.AppendChild(input.CreateElement("Value"));
                    input.DocumentElement["Value"].InnerText = pItem.Name;

                    ((IGenericInterfaceExtensionProvider)pNode).CallFunction("SetId", input);
                }

                if (pNode is IPropertyViewNode3)
                {
                    ((IPropertyViewNode3)pNode).SortFlag = 21;
                }

                _sentinel.AppendChild(pNode);

                // Add a reference into mapping table
                m_htObject2PropertyViewNode[tooltipId] = pNode;

                // Add a reference into mapping table
                m_htPropertyViewItem2TypeNodeId[pNode.Item] = pNode;                
            }
        }

        private void SetInputNodeSortFlag(IPropertyViewNode3 propertyViewNode3)
        {
            if (propertyViewNode3 == null)
            {
                return;
            }

            // In the simplified view the rank from the frame pass is used. Otherwise the type
            // tree's "m_pInputHandler" attribute decides, and with no such node or attribute the
            // sort flag stays unset.
            if(_inputPropertyNodeInfo.IsSimplifiedView)
            {
                propertyViewNode3.SortFlag = _inputPropertyNodeInfo.RankOrder;
            }
            else
            {
                ITypeNode pTheInputTypeNode = Utilities.FindTypeNodeByName(DescriptionTree, "m_pInputHandler");
                if (pTheInputTypeNode != null && // for specially created Property - Tree for implementation (ref. problem 539916)
                    pTheInputTypeNode.Attributes.HasAttribute("SortFlag")) // at least one control (without one it isn't possible to create an instance) does not have an input => no sort-flag
                {
                    // int.Parse throws if the attribute text is not an integer.
                    propertyViewNode3.SortFlag = System.Int32.Parse(pTheInputTypeNode.Attributes.GetAttributeValue("SortFlag"));
                }
            }
        }

        // this method is also called from the visu data: VisualElemPropertyProvider.CheckOutput
        public void AddInputPropertyViewNodes(IPropertyViewNode theParentNode, bool bHideSpecialCases, bool forDiff)
        {
            // A simplified view with rank below 1 hides inputs, except in the diff view, which
            // always lists them.
            if (_inputPropertyNodeInfo.IsSimplifiedView && _inputPropertyNodeInfo.RankOrder < 1 && !forDiff)
            {
                return;
            }

            var ident = APEnvironment.VisualElementRepository.FindInstalledElement(_stTypeName) as IVisualElementIdentification5;
            // Inputs are suppressed when the installed element type recursively hides a name
            // containing "m_pInputHandler".
            if (ident != null && ident.TryGetRecursivelyHideByNameAttributeValue(out var hideName) && !string.IsNullOrEmpty(hideName) && hideName.Contains("m_pInputHandler"))
            {
                return;
            }

            // Complex inputs must exist before child nodes are created from
            // _htConfiguredComplexInputs.
            CreateComplexInputsIfNeeded();

            IPropertyViewNode pTheInputNode = Utilities.CreatePropertyViewNode(
                                                Strings.InputsConfiguration,
                                                Strings.PropertyNodeInput_Description, "",
                                                PropertyViewAccess.Info,
                                                PropertyViewType.CategoryContextMenu,
                                                null,
                                                "InputConfigurationRoot");

            // In the diff view the input root keeps its default sort flag.
            if (!forDiff)
            {
                SetInputNodeSortFlag(pTheInputNode as IPropertyViewNode3);
            }

            if (pTheInputNode is IGenericInterfaceExtensionProvider && ((IGenericInterfaceExtensionProvider)pTheInputNode).IsFunctionAvailable("SetId"))
            {
                System.Xml.XmlDocument input = new System.Xml.XmlDocument();

                input.AppendChild(input.CreateElement("Input"));
                input.DocumentElement.AppendChild(input.CreateElement("Value"));
                input.DocumentElement["Value"].InnerText = pTheInputNode.Item.Name;

                ((IGenericInterfaceExtensionProvider)pTheInputNode).CallFunction("SetId", input);
            }

            CreateChildInputNodes(bHideSpecialCases, forDiff, pTheInputNode);

            // The input root is only attached when it has children. The category text below is
            // still computed either way.
            if (pTheInputNode.ChildCount > 0)
            {
                InsertNodeToParent(theParentNode, pTheInputNode);
            }

            #region calculate categorytext for input-contextmenu
            IPropertyViewNode2 pTheInputNode2 = pTheInputNode as IPropertyViewNode2;
            if (pTheInputNode2 != null)
            {		//create the categorytext for the input-contextmenu		
                // The context-menu category is built from the children, so it must run after
                // CreateChildInputNodes.
                pTheInputNode.Item.Category = PropertyTreeUtilities.GetCategoryCombinationOfAllChildren(pTheInputNode2);
            }
            #endregion
        }

        private void CreateChildInputNodes(bool bHideSpecialCases, bool forDiff, IPropertyViewNode inputNode)
        {
            InputEventHelper eventHelper = InputEventHelper.CreateInstance(this);
            eventHelper.AddPropertyViewNodes(inputNode, eventHelper.AvailableEvents, this.m_htObject2PropertyViewNode, this.m_htPropertyViewItem2TypeNodeId, forDiff);

            foreach (ComplexInput complexInput in _htConfiguredComplexInputs.Values)
            {
                if (bHideSpecialCases)
                {
                    ITypeNode[] tns = complexInput.GetTypeNodes();
                    if (tns != null)
                    {
                        // When special cases are hidden, these two type nodes are made invisible
                        // before the property tree is generated from them.
                        tns.Where((ITypeNode tn) =>
                           tn.Name == "bTapOnEnterIfCaptured" ||
                           tn.Name == "bToggleOnCapturedUp")
                           .ToList().ForEach((ITypeNode tn) => {Utilities.SetNodeVisible(tn, false); });
                    }
                }
                complexInput.CreatePropertyTree(inputNode, _guidOwningObject, this, forDiff);
            }

            if (inputNode.ChildCount > 0)
            {
                // A lone "OnValueChanged" child does not get the keyboard-usage node. Any other
                // non-empty input set does.
                var n1 = inputNode.ChildCount == 1 ? inputNode.GetChild("OnValueChanged") : null;
                if (!(n1 != null))
                {
                    AddKeyboardUsageNode(inputNode);
                }
            }
        }
        #endregion


        #region User Management

        #region Strings and memberlist(Events Etc)

        public void AddUserManagementNode()
        {
            // No access-rights node is added unless a visualization user management exists for
            // this element.
            if (!Utilities.VisuUsermanagementExists(_stTypeName, OwningObjectGuid, false))
                return;

            UserManagementTag newTag = new UserManagementTag(_guidOwningObject);
            System.Collections.ArrayList memberList = UserManagementAccessRights;

            IPropertyViewNode pNode = Utilities.CreatePropertyViewNode(Strings.AccessRights, Strings.UserMgmt_Description, Strings.Category_Standard, PropertyViewAccess.Read, PropertyViewType.Custom, memberList, newTag);

			if (pNode is IGenericInterfaceExtensionProvider && ((IGenericInterfaceExtensionProvider)pNode).IsFunctionAvailable("SetId"))
			{
				System.Xml.XmlDocument input = new System.Xml.XmlDocument();

				input.AppendChild(input.CreateElement("Input"));
				input.DocumentElement.AppendChild(input.CreateElement("Value"));
				input.DocumentElement["Value"].InnerText = pNode.Item.Name;

				((IGenericInterfaceExtensionProvider)pNode).CallFunction("SetId", input);
			}

            if (pNode is IPropertyViewNode3)
            {
                ((IPropertyViewNode3)pNode).SetId(Strings.AccessRights);
                ((IPropertyViewNode3)pNode).SortFlag = 9000000;
            }

            pNode.Item.ObjectWrapper = new UserManagementPropertyWrapper(memberList);

            _sentinel.AppendChild(pNode);

            // Add a reference into mapping table
            m_htObject2PropertyViewNode[UserManagementAccessRights] = pNode;

            // Add a reference into mapping table
            m_htPropertyViewItem2TypeNodeId[pNode.Item] = pNode;
        }
        #endregion
        #endregion

        #region AntiAliasingNode
        private void AddAntiAliasingNode(bool forDiff)
        {
            // Only for 3.5.12.0 or higher this node has to appear
            if (!CompilerVersions.GE_V35_12 || !VisualizationProfileVersions.GE_V35_12)
            {
                return;
            }
            bool enableSinglePropertyForAntiAliasing = false;

            Int32 iProjectHandle = this.ProjectHandleFromEditorContext;
            // Requires a valid project handle and an owning object that exists in it. Otherwise
            // anti-aliasing stays disabled.
            if ((iProjectHandle >= 0) && (Guid.Empty != this._guidOwningObject) && APEnvironment.ObjectMgr.ExistsObject(iProjectHandle, this._guidOwningObject))
            {
                IDeviceObject pDeviceObjectForRead;
                IMetaObjectStub stub = ((IObjectManagerUtilities)APEnvironment.ObjectMgrUtilities).FindOwningObject(iProjectHandle, this._guidOwningObject, typeof(IDeviceObject));
                if (stub == null)
                {
                    // With no owning device, the per-element setting is read from the editor's
                    // target constraints. The first constraint with the matching name is used.
                    if (this._EditorContext.TargetConstraints != null)
                    {
                        // if no device object is available try to find the setting within the current target settings
                        // This setting might not be active due to missing device object in the project
                        foreach (IVisualElemTargetConstraint targetConstraint in this._EditorContext.TargetConstraints)
                        {
                            if ("TargetvisualizationAntialiasingPerSingleElement" == targetConstraint.Name)
                            {
                                enableSinglePropertyForAntiAliasing = Convert.ToBoolean(targetConstraint.Tag);
                                break;
                            }
                        }
                    }
                }
                else
                {
                    pDeviceObjectForRead = APEnvironment.ObjectMgr.GetObjectToRead(iProjectHandle, stub.ObjectGuid).Object as IDeviceObject;
                    IDeviceObject5 pDeviceObjectForRead5 = pDeviceObjectForRead as IDeviceObject5;
                    // IDeviceObject5 devices are looked up by their identification without
                    // simulation. Older device objects use the plain identification.
                    ITargetSettings pTargetSettingsForRead = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(pDeviceObjectForRead5 == null ? pDeviceObjectForRead.DeviceIdentification : pDeviceObjectForRead5.DeviceIdentificationNoSimulation);
                    enableSinglePropertyForAntiAliasing = LocalTargetSettings.TargetvisualizationAntialiasingPerSingleElement.GetBoolValue(pTargetSettingsForRead);
                }
            }

            if (!enableSinglePropertyForAntiAliasing)
            {
                return;
            }

            // use the aliasing from the element style if possible
            IVisualElemMember member = this.GetVisualElemMember("AntialiasedDrawing:", true, true);

            IPropertyViewNode pNode = Utilities.CreatePropertyViewNode(
                 Strings.UseAntialiasedDrawing,
                 Strings.UseAntialiasedDrawing_Description,
                 Strings.Category_Standard,
                 PropertyViewAccess.Read,
                 PropertyViewType.Bool,
                 member.Value,
                 null);

            IPropertyViewNode3 node3 = pNode as IPropertyViewNode3;
            if (node3 != null)
            {
                node3.SetId("AntialiasedDrawing:");
                // The diff view pushes this node far down, with flag 100000. The normal view uses
                // 21.
                node3.SortFlag = forDiff ? 100000 : 21;
            }
            _sentinel.AppendChild(pNode);
            
            m_htPropertyViewItem2TypeNodeId[pNode.Item] = pNode;
            m_htObject2PropertyViewNode["AntialiasedDrawing:"] = pNode;
        }
        #endregion
        private void InsertNodeToParent(IPropertyViewNode nodeParent, IPropertyViewNode node)
        {
            System.Diagnostics.Debug.Assert(nodeParent != null);
            System.Diagnostics.Debug.Assert(node != null);

            node.ParentNode = nodeParent;

            nodeParent.AppendChild(node);
        }
        
        private void AddKeyboardUsageNode(IPropertyViewNode inputsParentNode)
        {
            System.Diagnostics.Debug.Assert(inputsParentNode != null);

            if (_editorContext.HotkeysConfiguration == null)
                return;

            VisualElementHotkeysHelper rootNodeHelper = new VisualElementHotkeysHelper(this, _editorContext.HotkeysConfiguration);
            rootNodeHelper.BuildPropertyNodes(inputsParentNode);
        }
        #region Create PropertyNodes from decription
        private void AddGenericPropertyViewNodes(bool forDiff, int iProjectHandle, Guid guidOwningObject)
        {
            IVisualElementIdentification pTypeInfo = APEnvironment.VisualElementRepository.FindInstalledElement(_stTypeName);
            ITypeNodeTree t3 = DescriptionTree;
            PropertyTreeGeneratorVisitor visitor = new PropertyTreeGeneratorVisitor(
                    _sentinel,
                    t3,
                    m_htPropertyViewItem2TypeNodeId,
                    m_htObject2PropertyViewNode,
                    this.ProjectHandleFromEditorContext,
                    _guidOwningObject,
                    _editorContext.TargetConstraints,
                    _editorContext.CurrentlyActiveStyle,
                    _stName,
                    (pTypeInfo as IVisualElementIdentification5),
                    forDiff);



            visitor.SetCaller(this);

            // Precedence: this reads as (t3 != null && name == "Table") || name ==
            // "ComboBoxTable". For "ComboBoxTable", HideNodes runs even when t3 is null.
            if (t3 != null && _stName == "Table" || _stName == "ComboBoxTable")
			{
				PELTELOR.ElreVia.VisualElem.Table.TreeBuilder.Instance.HideNodes(t3, this);
			}

            // A frame outside the diff view goes through AcceptFrame, which also decides the
            // simplified input view and its rank. It returns early, skipping the reset below.
            if (!forDiff && _stName == "Frame")
            {
                ITypeNodeTree2 pTypeNodeTree2 = t3 as ITypeNodeTree2;
                if (pTypeNodeTree2 != null)
                {
                    int rankOrder = -1;
                    _inputPropertyNodeInfo.IsSimplifiedView = pTypeNodeTree2.AcceptFrame(visitor, iProjectHandle, guidOwningObject, out rankOrder);
                    _inputPropertyNodeInfo.RankOrder = rankOrder;
                    return;
                }
            }

            if (t3 != null)
            {
                // Every other element uses the full view with no rank before the visitor walks the
                // tree.
                _inputPropertyNodeInfo.IsSimplifiedView = false;
                _inputPropertyNodeInfo.RankOrder = -1;
                t3.Accept(visitor);
            }
        }
        #endregion

        internal void Remove(IVisualElemMember visualElemMember)
        {
            _memberList.Remove(visualElemMember);
        }

        internal void Remove(IVisualElemMember visualElemMember, bool bInvalidateOwner)
        {
            _memberList.Remove(visualElemMember, bInvalidateOwner);
        }

        internal GenericVisualElem GetSubelement(object key)
        {
            GenericVisualElem genericVisualElement = null;

            // Returns null for a null key, an unknown key, or a sub-element of another type.
            if (key != null && _subElements.ContainsKey(key))
            {
                object theSubelement = _subElements[key];
                if (theSubelement is GenericVisualElem)
                {
                    genericVisualElement = (GenericVisualElem)theSubelement;
                }
            }

            return genericVisualElement;
        }

        internal void DeleteVisualElemMembers()
        {
            // Replaces the list rather than clearing it. Holders of the old list keep its members,
            // and the new list must be re-owned.
            _memberList = new VisualElemMemberList();
            _memberList.SetOwner(this);
        }

        #region IVisualElem Members

        public IVisualElemMember GetVisualElemMember(string stPathForCRCCalculation)
        {
            // The member id is the CRC32 of the parent path joined to the given path. The same
            // relative path therefore yields different ids in different parent elements, and the
            // lookup never creates a member.
            return this.GetVisualElemMember(Utilities.CalculateCrc32(_stParentPath + stPathForCRCCalculation), stPathForCRCCalculation, false, null);
        }

        public IVisualElemMember GetVisualElemMember(string stPathForCRCCalculation, bool bCreate, object initValue)
        {
            // Same id rule as the overload above, but a member can be created, either from
            // initValue or, when that is null, from the property tree.
            return this.GetVisualElemMember(Utilities.CalculateCrc32(_stParentPath + stPathForCRCCalculation), stPathForCRCCalculation, bCreate, initValue);
        }

        public IVisualElemMember GetVisualElemMember(Int64 id, string stPathForDebuggingPurposesOnly, bool bCreate, object initValue)
        {
            IVisualElemMember visualElemMember = _memberList.GetVisualElemMemberByTypeNodeId(id);

            // If the element does not exist then create it (if wanted)
            if (visualElemMember == null & bCreate)
            {
                // With no initValue, the new member takes its start value from the matching
                // property-view item. That item is only found if the property tree has been built
                // and mapped under this id; otherwise the member starts as an empty string.
                if (initValue == null)
                {
                    // If the property tree has not been created yet, then create is
                    if (m_htObject2PropertyViewNode.Count == 0)
                    {
                        this.CreatePropertyTree();
                    }

                    IPropertyViewNode pViewNode = GetPropertyViewNode(id);

                    if (pViewNode == null)
                    {
                        visualElemMember = new VisualElemMember(id, _stParentPath + stPathForDebuggingPurposesOnly, string.Empty);
                    }
                    else
                    {
                        visualElemMember = new VisualElemMember(id, _stParentPath + stPathForDebuggingPurposesOnly, pViewNode.Item.DataObject);
                    }
                }
                else
                {
                    visualElemMember = new VisualElemMember(id, _stParentPath + stPathForDebuggingPurposesOnly, initValue);
                }

                if (visualElemMember != null)
                {
                    _memberList.Add(visualElemMember);
                }
            }

            return visualElemMember;
        }

        public object GetPropertyNodeAsObject(object obj)
        {
            return GetPropertyViewNode(obj);
        }

        public IPropertyViewNode GetPropertyViewNode(object obj)
        {
            if (obj == null)
            {
                return null;
            }

            // Direct map lookup first. If it misses, each configured complex input is asked, and
            // the first non-null answer wins.
            IPropertyViewNode propertyViewNode = (IPropertyViewNode)m_htObject2PropertyViewNode[obj];
            if (propertyViewNode != null)
                return propertyViewNode;

            foreach (ComplexInput evProvider in this.ConfiguredComplexInputs)
            {
                propertyViewNode = evProvider.GetPropertyViewNode(obj);
                if (propertyViewNode != null)
                    break;
            }

            return propertyViewNode;
        }

        public ITypeNode GetTypeNodeByObject(object propertyNode)
        {
            return GetTypeNode((IPropertyViewNode)propertyNode);
        }

        public ITypeNode GetTypeNode(IPropertyViewNode propertyNode)
        {
            if (propertyNode == null)
            {
                return null;
            }

            // Direct hit: the item-to-node table may also hold type nodes keyed by the property
            // node. Entries written by this class map an item to its node, so those are not
            // ITypeNode and fall through.
            ITypeNode resultNode = m_htPropertyViewItem2TypeNodeId[propertyNode] as ITypeNode;
            if (resultNode != null)
            {
                return resultNode;
            }

            // Fallback path: reverse lookup by scanning every key whose node equals the given one.
            // This costs linear time in the map size, and only type-node keys count. Keys that are
            // names, ids or lists are skipped.
            foreach (object key in m_htObject2PropertyViewNode.Keys)
            {
                if (m_htObject2PropertyViewNode[key].Equals(propertyNode))
                {
                    if (key is ITypeNode)
                        return (ITypeNode)key;
                }
            }

            foreach (object complInput in _htConfiguredComplexInputs.Values)
            {
                object res = ((ComplexInput)complInput).GetTypeNode(propertyNode);
                if ((res != null) && (res is ITypeNode))
                    return (ITypeNode)res;
            }

            // Workaround for db-migration
            // InterfaceElements have IPropertyViewNode not IPropertyViewNode3
            // The CallFunction: RenamNode spawns new property nodes out of the blue
            foreach (object key in m_htObject2PropertyViewNode.Keys)
            {
                IPropertyViewNode node = m_htObject2PropertyViewNode[key] as IPropertyViewNode;
                if (node != null && node is IPropertyViewNode3 && propertyNode is IPropertyViewNode3)
                {
                    // Nodes are matched by their SetId id when the node instances differ. Empty
                    // ids are excluded, so two unnamed nodes never match each other.
                    if (((IPropertyViewNode3)node).GetId() == ((IPropertyViewNode3)propertyNode).GetId())
                    {
                        if (!string.IsNullOrEmpty(((IPropertyViewNode3)node).GetId()))
                        {
                            if (key is ITypeNode)
                                return key as ITypeNode;
                        }
                    }
                }
            }

            return null;
        }

        public IVisualFrameInfo FrameInformation
        {
            get { return _FrameInfo; }
        }

        public bool IsFrame
        {
            get { return (_FrameInfo != null); }
        }

        public Object GetAdditionalData(Object whichData)
        {
            Object theAdditionalData = null;

            if (_visualElemDelegate != null)
            {
                theAdditionalData = _visualElemDelegate.GetAdditionalData(whichData, this);
            }

            return theAdditionalData;
        }

        public IInputEvent[] InternalInputEvents
        {
            get
            {
                IInputEvent[] internalInputEvents = null;

                if (_visualElemDelegate == null)
                {
                    // Without a delegate there are no internal events. An empty array is returned,
                    // never null.
                    internalInputEvents = new IInputEvent[0];
                }
                else
                {
                    internalInputEvents = _visualElemDelegate.GetInternalInputEvents(_subElements, this);
                }

                return internalInputEvents;
            }
        }

        #endregion

        private void OnElementDescriptionChanged(object sender, VisualElementDescriptionChangedEventArgs e)
        {
            OnElementChanged(e.ResizeOnly, e.PositionOnly);
        }

        private void OnRectangleChanged(object sender, VisualElementRectangleChangedEventArgs e)
        {
            // Rectangle around the visual element that has been changed
            Rectangle oldRectangle = e.OldRectangle;
            Rectangle newRectangle = e.NewRectangle;
                

            Int32 dX; // offset in X-direction
            Int32 dY; // offset in Y-direction
            double fXStretch; // stretching in X-direction
            double fYStretch; // stretching in Y-direction
                
            bool bStretchHorizontally; // 'true' if the element is stretched in horizontal direction (x)
            bool bStretchVertically; // 'true' if stretching is perpendicular to y-axis

            // Get direction and amount of offset and stretching
                GetOffsetAndStretch(oldRectangle, ref newRectangle,
                    out dX, out dY, out fXStretch, out fYStretch,
                    out bStretchHorizontally, out bStretchVertically,
                    (GenericVisualElem.VisualElem.RectEditPoint)_veVisualElem.TheModifyPoint);

                // First, move the whole element before using scale matrix because
                // that would also stretch the offset

                if (dX != 0 ||
                    dY != 0)
                {
                    Offset(dX, dY);
                }

                // Then, stretch the element

                Point theLocation = newRectangle.Location;
                // The stretch is anchored at the location of the adjusted new rectangle.
                // GetOffsetAndStretch takes that rectangle by ref, so the anchor is the corrected
                // one, not the one in the event.
                StretchElem(theLocation, fXStretch, fYStretch, bStretchHorizontally, bStretchVertically);
            

	    }
	}
}
