/*
 * Represents one browsed variable as a leaf row of the browse tree and tracks its configured
 * access against the maximum allowed. Signatures arrive through UpdateSig in two passes: one from
 * the provider, carrying maximal access and type, and one from the data source object, carrying
 * configured access. AfterSigUpdate then derives the checkbox state and a red or black color from
 * both. User edits arrive either through the access column, which records an undoable operation,
 * or through checkbox toggling, which logs SetCheckBoxBackup entries. WriteToObjectIfConfigured
 * and WriteToListIfConfigured emit only variables whose access is not None.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using PELTELOR.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.DataSourcesObject.Provider;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DataSourcesEditor.Browse
{
    // One class member or line of the browse result tree

    internal class BrowseVariableTreeTableNode : AbstractBrowseLeafTreeTableNode
    {
        /// <summary>
        /// Child POU node shown under an array member that has children; it is created in UpdateSig
        /// and shared with other nodes of the same type through _htTypesReferencedByNode.
        /// </summary>
        private BrowsePouTreeTableNode _optionalPOUNode;

        // the variable after the structure type was resolved, with no difference in indirection level
        private IBrowseVariable _variable;

        // detailed information
        private BrowseAccess MaximalAccess;
        /// <summary>
        /// Access reported by the provider pass. It stays null until UpdateSig receives a
        /// FromProvider signature, and a configured node without it is colored red.
        /// </summary>
        private BrowseAccess? FromProvider;
        /// <summary>
        /// Access read from the data source object; when set, checking the box restores this access
        /// instead of plain Read.
        /// </summary>
        private BrowseAccess? FromObject;

        /// <summary>
        /// Access currently configured for this variable. None means unconfigured: the box is
        /// unchecked and both write methods skip the node.
        /// </summary>
        private BrowseAccess CurrentValue = BrowseAccess.None;
        /// <summary>
        /// Last type string seen; the provider pass compares against it to report a type change.
        /// </summary>
        private string _type = string.Empty;

        internal string TypeId { get; private set; }

        internal string AliasType { get; private set; }
        internal string FullQualifiedBaseType { get; private set; }

        internal bool TypeHasDetails { get; private set; }

        /// <summary>
        /// TypeId starts from the variable's type and may be replaced by later provider signatures.
        /// </summary>
        internal BrowseVariableTreeTableNode(BrowsePouTreeTableNode parent, IBrowseVariable variable, Hashtable htTypesReferencedByNode)
            :
                base(parent, variable.Name, htTypesReferencedByNode)
        {
            TypeId = variable.Type;
            TypeHasDetails = false;
            _variable = variable;
        }

        /// <summary>
        /// Only the access column (index 1) can be edited, and not for names containing '[' such as
        /// array elements. GetValue likewise shows those rows with maximal access only.
        /// </summary>
        public override bool IsEditable(int nColumnIndex)
        {
            // programs are not editable, only variables

            return nColumnIndex == 1 && !Name.Contains("[");
        }

        #region REAL DATA NODE

        public IBrowseVariable BrowseVariable
        {
            get { return _variable; }
        }

        public BrowsePouTreeTableNode OptionalPOUNode
        {
            get { return _optionalPOUNode; }
        }

        # endregion

        #region IVARIABLETABLENODE


        public override object GetValue(int nColumnIndex)
        {
            // Column layout: 0 is the name cell for the renderer, 1 is current and maximal access,
            // 2 is maximal access and 3 is the type text; any other index yields an empty string.
            switch (nColumnIndex)
            {
                case 0:
                    return new BrowseSymbolData(this);
                case 1:
                    // If the variable is a structure component, the access for
                    // the symbol component is always read-only
                    if (Name.Contains("["))
                        return new BrowseAccessRightsData(MaximalAccess);
                    else
                        return new BrowseAccessRightsData(CurrentValue, MaximalAccess);
                case 2:
                    return new BrowseAccessRightsData(MaximalAccess);
                // With AliasType "MyAlias" and TypeId "INT" the cell reads "MyAlias: INT"; without
                // an alias it shows only TypeId, or an empty string when TypeId is null.
                case 3:
                    if (string.IsNullOrEmpty(AliasType))
                        return TypeId != null ? TypeId : string.Empty;
                    return string.Format("{0}: {1}", AliasType, TypeId);
                default:
                    break;
            }
            return string.Empty;
        }

        public override void SetValue(int nColumnIndex, object value)
        {
            // Only the access column is written back; values for other columns are ignored.
            switch (nColumnIndex)
            {
                case 1:
                    SetAccessStateOriginal((BrowseAccessRightsData)value);
                    break;
            }
        }


        #endregion

        #region UPDATING
        #region CHECKSTATE AND COLOR

        internal bool ImplicitlyAdded
        {
            get { return _variable.ImplicitlyAdded; }
        }


        /// <summary>
        /// Only implicitly added variables are hidden; checked nodes, red nodes and all others
        /// report visible.
        /// </summary>
        internal override bool IsVisible
        {
            get
            {
                if (ImplicitlyAdded)
                    return false;
                if (CheckState == CheckState.Checked)
                    return true;
                if (Color == Color.Red)
                {
                    // can happen if the data type was changed and is no longer compatible
                    // with the last checked-state.
                    return true;
                }
                return true;
            }
        }

        /// <summary>
        /// Merges one signature variable into the node and returns whether the row needs
        /// repainting. The provider pass updates maximal access and reports a change only if the
        /// type differs. The object pass always reports a change, copies the configured access into
        /// CurrentValue and the wrapped variable, and fills TypeId only while it is still null. Any
        /// other signature type throws.
        /// </summary>
        internal bool UpdateSig(IBrowseVariable variable, SignatureType sigType)
        {
            bool bRet = false;
            switch (sigType)
            {
                case SignatureType.FromProvider:
                    FromProvider = variable.AccessRight;
                    MaximalAccess = variable.MaximalAccessRight;
                    if (TypeId != variable.Type)
                    {
                        bRet = true;
                        TypeId = variable.Type;
                    }

                    if (_type != variable.Type)
                    {
                        bRet = true;
                        _type = variable.Type;
                    }

                    break;
                case SignatureType.FromObject:
                    bRet = true;
                    FromObject = variable.AccessRight;
                    if (CurrentValue != variable.AccessRight)
                    {
                        CurrentValue = variable.AccessRight;
                    }
                    _variable.AccessRight = CurrentValue;
                    if (TypeId == null && !string.IsNullOrEmpty(variable.Type))
                    {
                        // because members first shall be added to lists from provider - to fetch informations for setting checkboxes
                        TypeId = variable.Type;
                    }
                    TypeHasDetails = false;

                    if (_type != variable.Type)
                    {
                        _type = variable.Type;
                    }

                    break;
                default:
                    throw new InvalidOperationException();
            }

            if (bRet)
            {
                RaiseNodeChanged();
            }

            // For array members with children a child POU node is attached once. If another node
            // already built one for the same type name, that node is reused instead of creating a
            // new one.
            if (variable.IsArrayMember)
            {
                var sigChild = variable as IBrowseSignature;
                if (sigChild.VariableCount > 0)
                {
                    if (_optionalPOUNode == null)
                    {
                        if (!_htTypesReferencedByNode.Contains(variable.Type))
                        {
                            BrowseRootTreeTableNode root = null;
                            // Walks up the parents to the nearest BrowseRootTreeTableNode; root
                            // stays null when there is none.
                            for (var node = Parent as AbstractBrowseTreeTableNode; node != null; node = node.Parent as AbstractBrowseTreeTableNode)
                            {
                                if (node is BrowseRootTreeTableNode)
                                {
                                    root = node as BrowseRootTreeTableNode;
                                    break;
                                }
                            }

                            // create child POU if necessary
                            if (variable.IsArrayType && sigChild.VariableCount > BrowsePouTreeTableNodeLazyChildren.MAX_CHILD_COUNT_INIT)
                            {
                                // Array types with more than MAX_CHILD_COUNT_INIT children get the
                                // lazy node, which receives the count up front; smaller arrays and
                                // non-array types get the plain node.
                                _optionalPOUNode = new BrowsePouTreeTableNodeLazyChildren(sigType, sigChild, root, sigChild.VariableCount, CheckState.Checked, _htTypesReferencedByNode);
                            }
                            else
                            {
                                _optionalPOUNode = new BrowsePouTreeTableNode(sigType, sigChild, root, CheckState.Checked, variable.IsArrayType, _htTypesReferencedByNode);
                            }

                            // Registering the new node under its type name lets later members of
                            // the same type take the reuse branch below.
                            _htTypesReferencedByNode[variable.Type] = _optionalPOUNode;
                        }
                        else
                        {
                            _optionalPOUNode = (BrowsePouTreeTableNode)_htTypesReferencedByNode[variable.Type];
                        }
                    }
                }
            }

            return bRet;
        }

        /// <summary>
        /// Forwards only to the child POU node. It passes this node's own check state, where
        /// anything but Unchecked counts as checked, rather than bChecked; nodes without a child
        /// POU do nothing.
        /// </summary>
        internal override void ProcessDataTypes(IDataSourceObject dso, TypeGenerationInfo typeGenerationInfo, bool bChecked)
        {

            if (_optionalPOUNode != null)
            {
                _optionalPOUNode.ProcessDataTypes(dso, typeGenerationInfo, CheckState != CheckState.Unchecked);
            }
        }

        /// <summary>
        /// Recomputes checkbox and color after the signature passes and marks hidden children when
        /// the node ends up unchecked. It raises a change and returns true only if the state or the
        /// color moved.
        /// </summary>
        internal bool AfterSigUpdate()
        {

            var state = CheckState;
            var color = Color;
            UpdateCheckStateAndColor();
            HasHiddenExistingChildren = CheckState == CheckState.Unchecked;
            if (state != CheckState || color != Color)
            {
                RaiseNodeChanged();
                return true;
            }
            return false;
        }

        /// <summary>
        /// ImplicitlyAdded forces Checked with Read access; otherwise any access other than None
        /// checks the box. The node turns red when it is configured but was never reported by the
        /// provider. It also turns red when the configured access holds any bit missing from
        /// MaximalAccess, for example Read configured while the maximum lacks Read.
        /// </summary>
        private void UpdateCheckStateAndColor()
        {
            bool bConfigured = CurrentValue != BrowseAccess.None;

            if (ImplicitlyAdded)
            {
                CheckState = CheckState.Checked;
                CurrentValue = BrowseAccess.Read;
            }
            else if (bConfigured)
            {
                CheckState = CheckState.Checked;
            }
            else
            {
                CheckState = CheckState.Unchecked;
            }

            if (!FromProvider.HasValue && bConfigured)
            {
                Color = Color.Red;
            }
            else if (bConfigured && (CurrentValue & MaximalAccess) != CurrentValue)
            {
                Color = Color.Red;
            }
            else
            {
                Color = Color.Black;
            }
        }

        internal override bool CheckBoxPresent
        {
            get { return true; }
        }
        internal override bool CheckBoxEnabled
        {
            get { return true; }
        }

        internal override Icon Icon
        {
            get { return CommonIcons.SmallVarIcon; }
        }

        /// <summary>
        /// Applies a checkbox toggle and returns whether the access changed. Checking restores the
        /// object's access, or Read if none was read, masked with MaximalAccess; unchecking sets
        /// None. If the result equals CurrentValue, for example when checking a node whose maximum
        /// excludes Read, nothing is recorded and false is returned.
        /// </summary>
        internal override bool SetCheckStateRecursively(CheckState newState, ChildFirstUpdateSet notifiedParents, LList<SetCheckBoxBackup> oldStateBackup)
        {
            if (CheckState == newState)
                return false;

            BrowseAccess desiredAccess;
            if (newState == CheckState.Checked)
            {
                if (FromObject != null)
                {
                    desiredAccess = FromObject.Value;
                }
                else
                {
                    desiredAccess = BrowseAccess.Read;
                }
                desiredAccess &= MaximalAccess;
            }
            else
            {
                desiredAccess = BrowseAccess.None;
            }

            if (desiredAccess == CurrentValue)
                return false;

            // The backup entry is logged before the change so the old access is kept, and the
            // parent is then queued in notifiedParents.
            oldStateBackup.Add(new SetCheckBoxBackup { Node = this, OldAccess = CurrentValue, NewAccess = desiredAccess });

            SetAccessStateReplay(desiredAccess);
            notifiedParents.Add(InternalParent);
            return true;
        }

        /// <summary>
        /// Adds the wrapped variable only when it has a configured access.
        /// </summary>
        internal void WriteToListIfConfigured(IList<IBrowseVariable> destList, IBrowseSignature sig)
        {
           // is this part of a signature which shall be added to dso?
            if (CurrentValue == BrowseAccess.None)
                return;
            destList.Add(_variable);

        }


        /// <summary>
        /// Turns a composed name into an identifier. Spaces and the text OF are removed; brackets,
        /// '..', commas and '-' become '_'; runs of '_' collapse to one. For example, "arr[1..2]"
        /// becomes "arr_1_2_".
        /// </summary>
        private string MakeIdentifierString(string stVariableName)
        {
            return Regex.Replace(stVariableName.Replace(" ", "").Replace("[", "_").Replace("]", "_").Replace("..", "_").Replace("OF", "").Replace(",", "_").Replace("-", "_"), "_+", "_");
        }
        /// <summary>
        /// Adds a top-level mapping for a configured variable unless its type is POINTER or
        /// REFERENCE.
        /// </summary>
        internal void WriteToObjectIfConfigured(IDataSourceObject dso, TypeGenerationInfo typeGenerationInfo)
        {
            // is this part of a signature which shall be added to dso?
            if (CurrentValue == BrowseAccess.None)
                return;
            if (_variable.Type == "POINTER" || _variable.Type == "REFERENCE")
                return;

            var mappingTypeToCheck = _variable.Type;

            // IEC name for variable and remote variable constituents
            // are composed differently: dot instead underscore for remote names

            var localName = _variable.Name;
            var remoteName = _variable.Name;

            // Prefixes each enclosing POU node's name, nearest first, until a parent is not a
            // BrowsePouTreeTableNode. Array parents are joined directly, so element "[2]" under
            // "arr" gives "arr[2]". Other parents use '_' locally and '.' remotely, so x under
            // inner under outer gives outer_inner_x and outer.inner.x.
            for (var node = Parent as BrowsePouTreeTableNode; node != null; node = node.Parent as BrowsePouTreeTableNode)
            {
                if ((node.Signature as IBrowseVariable).Type.Contains("ARRAY")) 
                {
                    localName = node.Signature.Name + localName;
                    remoteName = node.Signature.Name + remoteName;
                }
                else
                {
                    localName = node.Signature.Name + '_' + localName;
                    remoteName = node.Signature.Name + '.' + remoteName;
                }
            }
            // The local name is passed through MakeIdentifierString, while the remote name keeps
            // its dots and brackets.
            var mapping = dso.Factory.CreateMappingInstanceToplevel(
                mappingTypeToCheck, MakeIdentifierString(localName), remoteName,
                MapCreateType.CreateNew, CurrentValue, _variable.MaximalAccessRight);

            IMappingInstanceBase existing;
            // The mapping is added only when ContainsMappingInstance finds no matching instance
            // among the top-level mappings.
            if (!ContainsMappingInstance(dso.Mapping.ToplevelMappings, mapping, out existing))
            {
                dso.Mapping.ToplevelMappings.AddMapping(mapping);
            }
        }

        #endregion
        #endregion

        #region MANUAL CHANGING

        /// <summary>
        /// Logs the old and new access into the caller's backup list, then applies the new value.
        /// </summary>
        internal void SetAccessState(BrowseAccess newAccess, LList<SetCheckBoxBackup> oldStateBackup)
        {
            oldStateBackup.Add(new SetCheckBoxBackup { Node = this, OldAccess = CurrentValue, NewAccess = newAccess });

            SetAccessStateReplay(newAccess);
        }

        /// <summary>
        /// Handles an edit of the access column and does nothing if the access is unchanged.
        /// Otherwise it writes the access to the wrapped variable, performs it through an undoable
        /// operation and registers that operation with the model's undo manager.
        /// </summary>
        private void SetAccessStateOriginal(BrowseAccessRightsData symbolAccessRightsData)
        {
            if (CurrentValue == symbolAccessRightsData.Access)
                return;

             // write back to variable
            _variable.AccessRight = symbolAccessRightsData.Access;

            var action = new PerformSetAccessStateOperation();
            action.PerformAndRecord(this, symbolAccessRightsData.Access);

            // redo to do real update
            action.Redo();

            // for undo
            Model.UndoManager.AddAction(action);
        }

        /// <summary>
        /// Sets the access directly without undo bookkeeping, then recomputes checkbox and color
        /// and notifies the view.
        /// </summary>
        internal void SetAccessStateReplay(BrowseAccess desiredAccessState)
        {
            CurrentValue = desiredAccessState;
            UpdateCheckStateAndColor();
            RaiseNodeChanged();
        }

        #endregion
    }
}
