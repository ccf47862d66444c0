/*
 * Tree nodes that feed the PLC information model tree table. An abstract base holds the name, the
 * OPC UA type text, references to the owning table model, the PLC model and the OPC UA model, and
 * a child list that is built lazily. Type nodes form the roots and create one member child for
 * each member id of their PlcModelTypeNode the first time Children is read. Member nodes build
 * their children from the view service's expansion list, plus a variable-type child placed first.
 * SetValue wraps edits in undoable actions and hands them to the presenter instead of changing the
 * node directly, and cell values are served per column index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ELREVIA.OpcUaDataModel.Application;
using ELREVIA.OpcUaDataModel.Domain.OpcUaInformationModel;
using ELREVIA.OpcUaDataModel.Domain.PlcInformationModel;
using ELREVIA.OpcUaDataModel.UI.Presenter;
using PELTELOR.ElreVia.Controls.Controls;

namespace ELREVIA.OpcUaDataModel.UI.Model.PlcInformationModel
{
    [System.Diagnostics.DebuggerDisplay("{Name}: {UaType}")]
    public abstract class PlcInformationModelNode : ITreeTableNode
    {
        protected readonly OpcUADataModelPresenter _presenter;

        /// <summary>
        /// lazy initialized list of child tree nodes
        /// </summary>
        protected IList<PlcInformationModelNode> _children;

        public string Name { get; internal set; }

        public string UaType { get; internal set; }

        /// <summary>
        /// Parent node that is a ITreeNode (not only a IView2TreeNode)
        /// </summary>
        public ITreeTableNode Parent { get; protected internal set; }

        /// <summary>
        /// Reference to the tree table model used in the current view. Set to represent the model the current node is currently associated with.
        /// </summary>
        internal ITreeTableModel Model { get; set; }

        /// <summary>
        /// Reference to the PLC Information Model this view belongs to (might be null).
        /// </summary>
        internal Domain.PlcInformationModel.PlcInformationModel PlcModel { get; set; }

        /// <summary>
        /// Reference to the OPC-UA Information Model this view belongs to (might be null).
        /// </summary>
        internal InformationModel UAModel { get; set; }

        /// <summary>
        /// The tree table model resets and sets this value after filling; the type node's tooltip
        /// for the IEC type column reads it.
        /// </summary>
        internal EErrorState ErrorState { get; set; }

        /// <summary>
        /// GetChild, GetIndex and ChildCount all go through the Children property, so the first
        /// call to any of them builds the child list.
        /// </summary>
        public ITreeTableNode GetChild(int nIndex)
        {
            return Children[nIndex];
        }

        public int GetIndex(ITreeTableNode node)
        {
            // A node of another type is cast to null before IndexOf.
            return Children.IndexOf(node as PlcInformationModelNode);
        }

        public bool HasChildren { get { return 0 < ChildCount; } }

        protected abstract IList<PlcInformationModelNode> Children { get; }

        public int ChildCount { get { return Children.Count; } }

        /// <summary>
        /// Callers must assign a list to _children before calling, because children are appended to
        /// it. PlcModel and UAModel must already be set, since each id is resolved through them.
        /// Each child takes over this node's models and table model, gets this node as Parent, and
        /// starts its optional flag from the member's IsEnabled.
        /// </summary>
        protected void AddChildren(IEnumerable<int> childIds)
        {
            foreach(var typeMemberNodeId in childIds)
            {
                PlcModelTypeMemberNode typeMemberNode = this.PlcModel.MemberNodeForId(typeMemberNodeId);
                AddressSpaceNode uaType = PlcInformationModelService.Instance.TypeOfInstance(this.UAModel, typeMemberNode);
                var name = typeMemberNode.Name;
                // Event members show a fixed localized name instead of their own name.
                if (typeMemberNode.IsEvent)
                {
                    name = Strings.PlcModelElement_SpecialEventMember;
                }
                var childNode = new PlcInformationModelTypeMemberNode(_presenter)
                {
                    Name = name,
                    UaType = PlcInformationModelViewService.Instance.OpcUaTypeTextForNode(this.UAModel, uaType, typeMemberNode.Dimensionality),
                    PlcModel = this.PlcModel,
                    UAModel = this.UAModel,
                    TypeMemberNode = typeMemberNode,
                    Model = this.Model,
                    IsOptionalEnabled = typeMemberNode.IsEnabled,
                    Parent = this
                };
                _children.Add(childNode);
            }
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
        }

        /// <summary>
        /// Defaults to true; member nodes created in AddChildren overwrite it from the member's
        /// IsEnabled.
        /// </summary>
        public bool IsOptionalEnabled { get; set; } = true;

        public abstract object GetValue(int nColumnIndex);

        public abstract void SetValue(int nColumnIndex, object value);

        public abstract bool IsEditable(int nColumnIndex);

        protected PlcInformationModelNode(OpcUADataModelPresenter presenter)
        {
            this._presenter = presenter;
        }


        /// <summary>
        /// The base accepts no drops; only member nodes override this.
        /// </summary>
        public virtual bool AcceptsDrop(PlcInformationModelNode dropNode)
        {
            return false;
        }
    }

    /// <summary>
    /// Row for a member of a PLC type. Its cells are read from TypeMemberNode, and edits to the
    /// name, the IEC type and the optional flag become undoable actions.
    /// </summary>
    class PlcInformationModelTypeMemberNode : PlcInformationModelNodeBelowType, ILinkLabelControlContentProvider
    {
        internal PlcInformationModelTypeMemberNode(OpcUADataModelPresenter presenter)
            : base(presenter)
        {
        }

        /// <summary>
        /// The optional column is editable only for optional members that are not placeholders, and
        /// the name only for instances of a placeholder. The IEC type is editable only for
        /// well-known, DUT or enum kinds, and only when the PLC model holds at least one type node
        /// for the member's UA type id. For example, column 1 on a simple-typed member falls
        /// through and returns false.
        /// </summary>
        public override bool IsEditable(int nColumnIndex)
        {
            if (nColumnIndex == PlcInformationModelTreeTableModel.COLIDX_OPTIONAL_ENABLED &&
                this.TypeMemberNode.IsOptional && !this.TypeMemberNode.IsPlaceholder)
            {
                return true;
            }
            if (nColumnIndex == PlcInformationModelTreeTableModel.COLIDX_NAME && TypeMemberNode.IsInstanceForPlaceholder)
            {
                return true;
            }
            if (nColumnIndex == PlcInformationModelTreeTableModel.COLIDX_IECTYPE)
            {
                var kindOfType = Domain.IecTypeMapping.IecTypeMappingService.Instance.KindOf(this.UAModel, TypeMemberNode);
                if (Domain.IecTypeMapping.KindOfIecType.WellKnown == kindOfType
                    || Domain.IecTypeMapping.KindOfIecType.DUT == kindOfType
                    || Domain.IecTypeMapping.KindOfIecType.Enum == kindOfType)
                {
                    return this.PlcModel.AllTypeNodesForUaNodeId(this.TypeMemberNode.TypeNodeId).Any();
                }
            }
            // The literal 2 equals COLIDX_UATYPE; every other column not handled above is not
            // editable.
            return 2 == nColumnIndex;
        }

        public override object GetValue(int nColumnIndex)
        {
            if (nColumnIndex == PlcInformationModelTreeTableModel.COLIDX_NAME)
            {
                return Name;
            }
            if (nColumnIndex == PlcInformationModelTreeTableModel.COLIDX_IECTYPE)
            {
                return CreateIecTypeSelectionComboBox();
            }
            if (nColumnIndex == PlcInformationModelTreeTableModel.COLIDX_OPTIONAL_ENABLED)
            {
                return IsOptionalEnabled;
            }
            else
            {
                // For the UA type column the node itself is returned, and the node supplies its
                // link tokens through GetStringTokens.
                return this;
            }
        }

        /// <summary>
        /// Each handled column maps to an undoable action built from this node, its parent type
        /// node and the table model, which the presenter then executes. Parent and Model are cast
        /// with as, so they become null if they are of another type.
        /// </summary>
        public override void SetValue(int nColumnIndex, object value)
        {
            PELTELOR.ElreVia.Core.Objects.IUndoableAction action = null;
            if (nColumnIndex == PlcInformationModelTreeTableModel.COLIDX_IECTYPE)
            {
                // The value is cast directly, so the IEC type editor must return an
                // IecTypeComboBoxItem; the action receives the old and new PLC type ids.
                IecTypeComboBoxItem item = (IecTypeComboBoxItem)value;
                action = Actions.ChangeIecTypeAssociationAction.CreateAction(this._presenter, this, (object)this.Parent as PlcInformationModelTypeNode, (object)this.Model as PlcInformationModelTreeTableModel, this.TypeMemberNode.PlcModelTypeId, item.PlcModelTypeId);
            }
            else if (nColumnIndex == PlcInformationModelTreeTableModel.COLIDX_OPTIONAL_ENABLED)
            {
                // The old value is the current flag and the new value is the checkbox result, so
                // the action can undo the change.
                action = Actions.ChangeOptionalFlagAction.CreateAction(this._presenter, this, (object)this.Parent as PlcInformationModelTypeNode, (object)this.Model as PlcInformationModelTreeTableModel, this.IsOptionalEnabled, (bool)value);
            }
            else if (nColumnIndex == PlcInformationModelTreeTableModel.COLIDX_NAME)
            {
                action = Actions.ChangeTypeMemberNameTreeTableNodeAction.CreateAction(this._presenter, this, (object)this.Parent as PlcInformationModelTypeNode, (string)value, (object)this.Model as PlcInformationModelTreeTableModel);
            }
            this._presenter.ExecuteUndoableAction(action);
        }

        /// <summary>
        /// Well-known, DUT and enum kinds get a selection built from the PLC type currently
        /// associated with the member; every other kind gets a one-entry display.
        /// </summary>
        private object CreateIecTypeSelectionComboBox()
        {
            var kindOfType = Domain.IecTypeMapping.IecTypeMappingService.Instance.KindOf(this.UAModel, TypeMemberNode);
            if (Domain.IecTypeMapping.KindOfIecType.WellKnown == kindOfType
                || Domain.IecTypeMapping.KindOfIecType.DUT == kindOfType
                || Domain.IecTypeMapping.KindOfIecType.Enum == kindOfType)
            {
                var currentType = PlcModel.TypeNodeForId(TypeMemberNode.PlcModelTypeId);
                return SelectionForUserDefType(currentType, TypeMemberNode);
            }
            else
            {
                return FixedTypeDisplay();
            }
        }

        private object FixedTypeDisplay()
        {
            var typeName = PlcInformationModelViewService.Instance.IecTypeNameForUaType(this.PlcModel, this.UAModel, this.TypeMemberNode);
            // The -1 id does not name any PLC model type, so this entry stands only for the
            // computed type name.
            var item = new IecTypeComboBoxItem(-1, typeName);
            return new EditableComboBoxValue(
                new List<IecTypeComboBoxItem>() { item },
                item,
                true
            );
        }

        /// <summary>
        /// A type node may be dropped only on a placeholder member, and only when the PLC type the
        /// placeholder refers to has the same UA type node id as the dropped type. Any other kind
        /// of dropped node is refused.
        /// </summary>
        public override bool AcceptsDrop(PlcInformationModelNode dropNode)
        {
            var dropTypeNode = dropNode as PlcInformationModelTypeNode;
            if (dropTypeNode == null)
            {
                return false;
            }
            if (TypeMemberNode.IsPlaceholder == false)
            {
                // only drop on placeholders
                return false;
            }
            var pmNode = PlcModel.TypeNodeForId(TypeMemberNode.PlcModelTypeId);
            return pmNode.TypeNodeId == dropTypeNode.TypeNode.TypeNodeId;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as PlcInformationModelTypeMemberNode);
        }

        public override int GetHashCode()
        {
            // The hash depends only on the member id, matching equality by member.
            return -2133644237 + this.TypeMemberNode.Id.GetHashCode();
        }

        /// <summary>
        /// The list is built once. Expansion ids become member children, and if the member has a
        /// variable type, a variable-type row is inserted in front of them. When there is neither,
        /// an empty array is cached so the lookup is not repeated; that array is read-only, so
        /// nothing may be added to it later.
        /// </summary>
        protected override IList<PlcInformationModelNode> Children
        {
            get
            {
                if (_children == null)
                {
                    IList<int> children = PlcInformationModelViewService.Instance.GetChildrenForExpansion(this.TypeMemberNode, this.PlcModel, this.UAModel);
                    // The list is only allocated here when there are ids, because AddChildren
                    // appends to _children.
                    if (children.Any())
                    {
                        _children = new List<PlcInformationModelNode>();
                        AddChildren(children);
                    }
                    var variableTypeNode = this.TypeMemberNode.GetVariableType(this.PlcModel);
                    if (variableTypeNode != null)
                    {
                        if (_children == null)
                        {
                            _children = new List<PlcInformationModelNode>();
                        }
                        AddressSpaceNode uaType = PlcInformationModelService.Instance.TypeOfInstance(this.UAModel, variableTypeNode);
                        var childNode = new PlcInformationModelVariableTypeNode(_presenter)
                        {
                            UaType = PlcInformationModelViewService.Instance.OpcUaTypeTextForNode(this.UAModel, uaType, null),
                            PlcModel = this.PlcModel,
                            UAModel = this.UAModel,
                            TypeMemberNode = this.TypeMemberNode,
                            Model = this.Model,
                            Parent = this
                        };
                        // Inserting at index 0 keeps the variable-type row above all member rows.
                        _children.Insert(0, childNode);
                    }
                    if (_children == null)
                    {
                        _children = Array.Empty<PlcInformationModelNode>();
                    }
                }
                return _children;
            }
        }

        /// <summary>
        /// Yields exactly one token: a link when the member's node class supports navigation,
        /// otherwise plain text.
        /// </summary>
        public IEnumerable<AttributedString> GetStringTokens()
        {
            if (null != this.TypeMemberNode && this.TypeMemberNode.NodeClass.SupportsNavigation())
            {
                yield return AttributedString.CreateLinkLabelString(UaType);
            }
            else
            {
                yield return AttributedString.CreateNormalString(UaType);
            }
        }

        public void LinkLabelClicked(AttributedString attributedString)
        {
            if (null != this.TypeMemberNode)
            {
                // Clicking the link navigates the presenter to the member's UA type node.
                this._presenter.NavigateTo(TypeMemberNode.TypeNodeId);
            }
        }
    }

    /// <summary>
    /// Root row for a PLC type. Equality and hashing use TypeNode.Id, while lookups by the table
    /// model use the UA type node id together with that id.
    /// </summary>
    class PlcInformationModelTypeNode : PlcInformationModelNode, ITreeTableNode2
    {
        internal PlcInformationModelTypeNode(OpcUADataModelPresenter presenter)
            : base(presenter)
        {
        }

        /// <summary>
        /// A null or empty filter matches everything. Otherwise the scan runs over columns 0 to
        /// COLIDX_MAX and only checks columns whose filter flag is in eFilterToApply. A column
        /// matches when its value's ToString contains the filter, ignoring case. For example, with
        /// filter "motor" and only the Name flag set, only column 0 is checked, and the name
        /// "MainMotor" matches.
        /// </summary>
        internal bool MatchesFilter(string stTextualFilter, EPlcInformationModelFilter eFilterToApply)
        {
            if (string.IsNullOrEmpty(stTextualFilter))
            {
                return true;
            }
            else
            {
                bool bMatch = false;
                for (int i = 0; !bMatch && i <= PlcInformationModelTreeTableModel.COLIDX_MAX;)
                {
                    EPlcInformationModelFilter columnFilter = GetTextualFilter(i);
                    if ((columnFilter & eFilterToApply) != 0)
                    {
                        // For the UA type column with a TypeNode set, this is a
                        // UaTypeNavigationTarget, so its ToString is the text that gets compared.
                        object objColumnValue = GetValue(i);
                        if (null != objColumnValue)
                        {
                            string stColumnValue = objColumnValue.ToString();
                            bMatch = 0 <= stColumnValue.IndexOf(stTextualFilter, StringComparison.InvariantCultureIgnoreCase);
                        }
                    }
                    // Not advancing i together with the loop condition ends the scan at the first
                    // matching column.
                    if (!bMatch)
                    {
                        ++i;
                    }
                }
                return bMatch;
            }
        }

        /// <summary>
        /// Only the name and UA type columns can be filtered; the IEC type and optional columns map
        /// to None and are never searched.
        /// </summary>
        internal static EPlcInformationModelFilter GetTextualFilter(int iColumnIndex)
        {
            switch (iColumnIndex)
            {
                case PlcInformationModelTreeTableModel.COLIDX_NAME:
                    return EPlcInformationModelFilter.Name;
                case PlcInformationModelTreeTableModel.COLIDX_UATYPE:
                    return EPlcInformationModelFilter.UAType;
                default:
                    return EPlcInformationModelFilter.None;
            }
        }

        internal PlcModelTypeNode TypeNode { get; set; }

        /// <summary>
        /// Virtual, so a derived node can supply a different source for the IEC type kind lookup in
        /// GetValue.
        /// </summary>
        internal virtual Domain.IecTypeMapping.IPlcNodeTypeInformation TypeInformationProvidingNode
        {
            get { return TypeNode; }
        }

        public override bool IsEditable(int nColumnIndex)
        {
            // The name column and column 2 (the UA type column) are editable, but SetValue only
            // acts on the name.
            return nColumnIndex == PlcInformationModelTreeTableModel.COLIDX_NAME || 2 == nColumnIndex;
        }

        public override object GetValue(int nColumnIndex)
        {
            object objValue;
            if (nColumnIndex == PlcInformationModelTreeTableModel.COLIDX_NAME)
            {
                objValue = Name;
            }
            else if (nColumnIndex == PlcInformationModelTreeTableModel.COLIDX_IECTYPE)
            {
                var kindOfType = Domain.IecTypeMapping.IecTypeMappingService.Instance.KindOf(this.UAModel, this.TypeInformationProvidingNode);
                string displayString;
                // Simple kinds show empty text; every other kind shows the enum name of the kind
                // in a one-entry value.
                if (kindOfType == Domain.IecTypeMapping.KindOfIecType.Simple)
                {
                    displayString = string.Empty;
                }
                else
                {
                    displayString = kindOfType.ToString();
                }
                var item = new IecTypeComboBoxItem(-1, displayString);
                objValue = new EditableComboBoxValue(
                    new List<IecTypeComboBoxItem>() { item },
                    item,
                    true
                );
            }
            else if (nColumnIndex == PlcInformationModelTreeTableModel.COLIDX_OPTIONAL_ENABLED)
            {
                objValue = true;
            }
            else
            {
                // Without a TypeNode the UA type is plain text; otherwise it becomes a navigation
                // target whose node id is converted through UAModel.
                if (this.TypeNode is null)
                {
                    objValue = UaType;
                }
                else
                {
                    objValue = new UaTypeNavigationTarget(_presenter, UaType, this.UAModel.ToNodeId(this.TypeNode.TypeNodeId));
                }
            }
            return objValue;
        }

        /// <summary>
        /// Only renames produce an action; values for other columns are ignored.
        /// </summary>
        public override void SetValue(int nColumnIndex, object value)
        {
            if (nColumnIndex == PlcInformationModelTreeTableModel.COLIDX_NAME)
            {
                PELTELOR.ElreVia.Core.Objects.IUndoableAction action = Actions.ChangeTypeNameTreeTableNodeAction.CreateAction(this, (string)value, this.Model);
                _presenter.ExecuteUndoableAction(action);
            }
        }

        /// <summary>
        /// Built once, with one member child for each id in TypeNode.MemberIds.
        /// </summary>
        protected override IList<PlcInformationModelNode> Children
        {
            get
            {
                if (_children == null)
                {
                    _children = new List<PlcInformationModelNode>();
                    AddChildren(this.TypeNode.MemberIds);
                }
                return _children;
            }
        }

        public override bool Equals(object obj)
        {
            var typeNode = obj as PlcInformationModelTypeNode;
            return null != typeNode && this.TypeNode.Id == typeNode.TypeNode.Id;
        }

        public override int GetHashCode()
        {
            return 1946880989 + this.TypeNode.Id.GetHashCode();
        }

        /// <summary>
        /// Both the UA type node id and the instance id must match, and a null nodeId never
        /// matches.
        /// </summary>
        internal bool Represents(Opc.Ua.ExpandedNodeId nodeId, int iInstanceId)
        {
            return null != nodeId && this.TypeNode.TypeNodeId.Equals(nodeId)
                && iInstanceId == this.TypeNode.Id;
        }

        /// <summary>
        /// Linear search over the children, which are built here if needed; children that are not
        /// member nodes are skipped, and null is returned when no member has the id.
        /// </summary>
        internal PlcInformationModelTypeMemberNode FindNode(int iTypeMemberNodeId)
        {
            var retVal = (PlcInformationModelTypeMemberNode)null;
            int cCount = ChildCount;
            bool bDone = false;
            for (int ii = 0; !bDone && ii < cCount;)
            {
                PlcInformationModelTypeMemberNode childNode = GetChild(ii) as PlcInformationModelTypeMemberNode;
                if (null != childNode)
                {
                    bDone = iTypeMemberNodeId == childNode.TypeMemberNode.Id;
                }
                if (bDone)
                {
                    retVal = childNode;
                }
                else
                {
                    ++ii;
                }
            }
            return retVal;
        }

        public string GetToolTipText(int nColumnIndex)
        {
            // A tooltip is shown only on the IEC type cell of a type that the reference check
            // marked as InvalidTypeReference.
            if (PlcInformationModelTreeTableModel.COLIDX_IECTYPE == nColumnIndex && this.ErrorState == EErrorState.InvalidTypeReference)
            {
                return Strings.TypeNotFound_ErrorDescription;
            }
            return string.Empty;
        }
    }
}
