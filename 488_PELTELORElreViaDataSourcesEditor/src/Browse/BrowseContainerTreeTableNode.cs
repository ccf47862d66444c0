/*
 * Builds the container layer of a browse tree table: nodes that keep a full child collection plus
 * a filtered, ordered list of visible children, and report changes to a model.
 * SynchronizeVisibleChildren recomputes the visible list from AllChildren. It either replaces the
 * list wholesale or merges the old and new lists to raise per-child insert and remove events, then
 * derives the node's check state, colour and hidden-children flag from the children. The POU
 * container subclass keeps its children in a name-keyed dictionary, builds that hierarchy from
 * browse signatures by splitting dotted names, and turns checked children into top-level mappings
 * merged into a data source object. The root node has no visible row of its own and suppresses its
 * own change notifications.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DataSourcesEditor.Browse
{

    /// <summary>
    /// Container node whose visible children are a filtered view of AllChildren; the tree-table
    /// accessors (ChildCount, GetChild, GetIndex, HasChildren) all read the visible list, never
    /// AllChildren directly.
    /// </summary>
    internal abstract class AbstractBrowseContainerTreeTableNode : AbstractBrowseTreeTableNode
    {
        /// <summary>
        /// Holds the children accepted by IsVisibleNode, in AllChildren's order; it is rebuilt only
        /// by SynchronizeVisibleChildren, emptied by ClearVisibleChildren and reordered by
        /// SwapChildren.
        /// </summary>
        private readonly LList<AbstractBrowseTreeTableNode> _visibleChildren = new LList<AbstractBrowseTreeTableNode>();
        /// <summary>
        /// May return null, which SynchronizeVisibleChildren treats as an empty child set.
        /// </summary>
        internal abstract IEnumerable<AbstractBrowseTreeTableNode> AllChildren { get; }
        private readonly bool _bArrayType;

        internal AbstractBrowseContainerTreeTableNode(BrowseControlModel model, string stName, bool bArrayType, Hashtable htTypesReferencedByNode)
            : base(model, stName,htTypesReferencedByNode)
        {
            _bArrayType = bArrayType;
        }
        internal AbstractBrowseContainerTreeTableNode(AbstractBrowseContainerTreeTableNode parent, string stName, bool bArrayType, Hashtable htTypesReferencedByNode)
            : base(parent, stName, htTypesReferencedByNode)
        {
            _bArrayType = bArrayType;
        }

        /// <summary>
        /// Cached result of the last synchronization: true when at least one visible child had an
        /// enabled check box. It gates SetCheckStateRecursively and is reported as this node's
        /// CheckBoxEnabled.
        /// </summary>
        private bool HasCheckableChildren { get; set; }

        /// <summary>
        /// Column 0 yields a symbol wrapper around this node, and column 2 yields the type text,
        /// for example AliasType "A" with TypeId "INT" gives "A: INT". With an empty alias and a
        /// null TypeId the result is "". Every other column is empty.
        /// </summary>
        public override object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case 0:
                    return new BrowseSymbolData(this);
                case 2:
                    if (string.IsNullOrEmpty(AliasType))
                    {
                        return TypeId ?? "";
                    }
                    else
                    {
                        return string.Format("{0}: {1}", AliasType, TypeId);
                    }
                default:
                    return "";
            }
        }

        public string TypeId { get; protected set; }

        public string AliasType { get; protected set; } 

        internal void ClearVisibleChildren()
        {
            _visibleChildren.Clear();
        }

        /// <summary>
        /// Swaps only within the visible list. Both synchronization paths rebuild the list in
        /// AllChildren order, so the swap lasts only until the next synchronization.
        /// </summary>
        public override void SwapChildren(int nIndex1, int nIndex2)
        {
            AbstractBrowseTreeTableNode child1 = _visibleChildren[nIndex1];
            _visibleChildren[nIndex1] = _visibleChildren[nIndex2];
            _visibleChildren[nIndex2] = child1;
        }

        public override bool HasChildren
        {
            get
            {
                return _visibleChildren.Count > 0;
            }
        }

        public override int ChildCount
        {
            get
            {
                return _visibleChildren.Count;
            }
        }

        public override ITreeTableNode GetChild(int nIndex)
        {
            return _visibleChildren[nIndex];
        }

        /// <summary>
        /// Linear search using Equals; returns -1 when the node is not currently visible.
        /// </summary>
        public override int GetIndex(ITreeTableNode node)
        {
            for (int i = 0; i < _visibleChildren.Count; i++)
            {
                if (_visibleChildren[i].Equals(node))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Returns false at once when no visible child is checkable. Otherwise it pushes the new
        /// state to each visible child and, when any child reports a change, resynchronizes so that
        /// this node's own check state follows from the children.
        /// </summary>
        internal override bool SetCheckStateRecursively(CheckState newState, ChildFirstUpdateSet notifiedParents,LList<SetCheckBoxBackup> oldStateBackup)
        {
            if (!HasCheckableChildren)
            {
                return false;
            }
          
            var anyChildChanged = false;
            // Iterates over a copied array so the loop does not depend on the visible list staying
            // unchanged while the children are updated.
            foreach (AbstractBrowseTreeTableNode child in _visibleChildren.ToArray())
            {
                anyChildChanged |= child.SetCheckStateRecursively(newState, notifiedParents,oldStateBackup);
            }
            // SynchronizeVisibleChildren always returns true, so this branch is taken whenever any
            // child changed.
            if (anyChildChanged && SynchronizeVisibleChildren())
            {
                RaiseNodeChanged();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Recomputes the visible children from AllChildren and chooses how to update the list and
        /// raise model events. It then derives this node's hidden-children flag, check state,
        /// checkable flag and red colour from the children, raises a single node-changed event if
        /// any of them differ, and always returns true.
        /// </summary>
        internal bool SynchronizeVisibleChildren()
        {
            // Snapshot taken before the visible list is cleared by either synchronization path.
            var oldChildList = _visibleChildren.ToList();
            List<AbstractBrowseTreeTableNode> newChildList = null;
            if (AllChildren != null)
            {
                // Filtering keeps AllChildren's order, which is the order the rebuilt visible list
                // will have.
                newChildList = AllChildren.Where(IsVisibleNode).ToList();
            }
            else
            {
                newChildList = new List<AbstractBrowseTreeTableNode>();
            }


            bool bHasCheckableChildren;
            bool bHasCheckedChildren;
            bool bHasUncheckedChildren;
            bool bHasRedChildren;
            bool bHasHiddenExistingChildren;

            // The first case would not need special treatment in SynchronizeNodeByNode, but as we assume
            // that one of the lists is nonempty below, we should check that.
            // The second case handles the case that all children are removed.
            if (oldChildList.Count == 0 || newChildList.Count == 0)
            {
                // Covers the empty cases; the bunch path raises one structure-changed event for
                // the whole node instead of per-child events.
                SynchronizeBunch(oldChildList, newChildList, out bHasCheckableChildren,
                     out bHasCheckedChildren, out bHasUncheckedChildren, out bHasRedChildren,
                     out bHasHiddenExistingChildren);
            }
            // For big lists, check whether the lists overlap a lot, and fall back
            // to the (simpler) "bunch" approach if they don't.
            else if (oldChildList.Count > 100 || newChildList.Count > 100)
            {
                // The overlap is counted by reference identity, not by Equals or CompareTo.
                var oldChildSet = new LHashSet<AbstractBrowseTreeTableNode>(oldChildList,IdentityComparer<AbstractBrowseTreeTableNode>.Instance);
                var containedInNewChildren = newChildList.Where(node => oldChildSet.Contains(node)).Count();
                // The lists overlap a lot if neither differs from the common part by more than 100 elements.
                if (Math.Abs(containedInNewChildren - oldChildList.Count) <= 100 && Math.Abs(containedInNewChildren - newChildList.Count) <= 100)
                {
                    // Example: 150 old and 180 new children sharing 140 differ from the common
                    // part by 10 and 40, so the merge path is used; 300 old and 50 new sharing 50
                    // differ by 250, so the bunch path is taken.
                    SynchronizeNodeByNode(oldChildList, newChildList, out bHasCheckableChildren,
                        out bHasCheckedChildren, out bHasUncheckedChildren, out bHasRedChildren,
                        out bHasHiddenExistingChildren);
                }
                else
                {
                    SynchronizeBunch(oldChildList, newChildList, out bHasCheckableChildren,
                     out bHasCheckedChildren, out bHasUncheckedChildren, out bHasRedChildren,
                     out bHasHiddenExistingChildren);
                }
            }
            else
            {
                // Both lists hold at most 100 entries here, so the merge path is always used.
                SynchronizeNodeByNode(oldChildList, newChildList, out bHasCheckableChildren,
                    out bHasCheckedChildren, out bHasUncheckedChildren, out bHasRedChildren,
                     out bHasHiddenExistingChildren);
            }
          

            // A child counts as checked when it is Checked or Indeterminate. Example: children
            // {Checked, Indeterminate} set both the checked and the unchecked flag, giving
            // Indeterminate. All Checked with no hidden existing children gives Checked, and no
            // checked child gives Unchecked, as does an empty child list.
            CheckState newState;
            if (bHasCheckedChildren)
            {
                if (bHasUncheckedChildren || bHasHiddenExistingChildren)
                {
                    newState = CheckState.Indeterminate;
                }
                else
                {
                    newState = CheckState.Checked;
                }
            }
            else
            {
                newState = CheckState.Unchecked;
            }

            // Tracks whether any visible property changed, so that RaiseNodeChanged fires at most
            // once and only when needed.
            bool changeEvent = false;
            if (HasHiddenExistingChildren != bHasHiddenExistingChildren)
            {
                HasHiddenExistingChildren = bHasHiddenExistingChildren;
                changeEvent = true;
            }
            if (CheckState != newState)
            {
                CheckState = newState;
                changeEvent = true;
            }
            if (HasCheckableChildren != bHasCheckableChildren)
            {
                HasCheckableChildren = bHasCheckableChildren;
                changeEvent = true;
            }
            // The colour is switched only between red and black, and only when "any visible child
            // is red" disagrees with the current colour; a non-red colour other than black is left
            // as it is when no child is red.
            bool childrearered = bHasRedChildren;
            if (childrearered != (Color == Color.Red))
            {
                Color = childrearered ? Color.Red : Color.Black;
                changeEvent = true;
            }
            // A switch between having and not having visible children changes HasChildren, so the
            // node is reported as changed even if nothing else differs.
            if (oldChildList.Count == 0 != (newChildList.Count == 0))
            {
                changeEvent = true;
            }
            if (changeEvent)
            {
                RaiseNodeChanged();
            }
            return true; // we always raise a structure change event, so return true in any case

        }

        /// <summary>
        /// Replace the visible children by the new list at once
        /// </summary>
        private void SynchronizeBunch(List<AbstractBrowseTreeTableNode> oldChildList, List<AbstractBrowseTreeTableNode> newChildList, out bool bHasCheckableChildren, out bool bHasCheckedChildren, out bool bHasUncheckedChildren, out bool bHasRedChildren, out bool bHasHiddenExistingChildren)
        {

            // The new list is installed before the flags are computed; the loop stops early once
            // all four flags are true.
            _visibleChildren.Clear();
            _visibleChildren.AddRange(newChildList);

            bHasCheckableChildren = false;
            bHasCheckedChildren = false;
            bHasUncheckedChildren = false;
            bHasRedChildren = false;
            foreach (AbstractBrowseTreeTableNode newChild in newChildList)
            {
                bHasCheckableChildren |= newChild.CheckBoxEnabled;
                bHasCheckedChildren |= newChild.CheckState != CheckState.Unchecked;
                bHasUncheckedChildren |= newChild.CheckState != CheckState.Checked;
                bHasRedChildren |= newChild.Color == Color.Red;
                if (bHasCheckableChildren && bHasCheckedChildren && bHasUncheckedChildren && bHasRedChildren)
                {
                    break;
                }
            }
            // Here the hidden-existing flag is taken from the old children, checking whether any
            // of them has hidden existing children.
            bHasHiddenExistingChildren = false;
            foreach (AbstractBrowseTreeTableNode oldChild in oldChildList)
            {
                if (oldChild.HasHiddenExistingChildren)
                {
                    bHasHiddenExistingChildren = true;
                    break;
                }
            }


            // A single structure-changed event with index -1 and no child tells the model that
            // this node's whole child list was replaced.
            Model.RaiseStructureChanged(new TreeTableModelEventArgs(ThisAsVisibleNode, -1, null));
        }

        /// <summary>
        /// Employ algorithm similar to merging, comparing list entries to find the differences. Useful if we assume the lists are similar
        /// </summary>
        private void SynchronizeNodeByNode(List<AbstractBrowseTreeTableNode> oldChildList, List<AbstractBrowseTreeTableNode> newChildList, out bool bHasCheckableChildren, out bool bHasCheckedChildren, out bool bHasUncheckedChildren, out bool bHasRedChildren, out bool bHasHiddenExistingChildren)
        {
            // Go through lists in parallel.
            List<AbstractBrowseTreeTableNode>.Enumerator oldEnum = oldChildList.GetEnumerator();
            // Each MoveNext result records whether its enumerator still has a current element; the
            // loop runs until both lists are used up.
            bool oldValid = oldEnum.MoveNext();
            List<AbstractBrowseTreeTableNode>.Enumerator newEnum = newChildList.GetEnumerator();
            bool newValid = newEnum.MoveNext();

            // The visible list is rebuilt from scratch while walking, so its current length is
            // always the index of the next position in the resulting list.
            _visibleChildren.Clear();
            bHasCheckableChildren = false;
            bHasCheckedChildren = false;
            bHasUncheckedChildren = false;
            bHasRedChildren = false;
            bHasHiddenExistingChildren = false;
            while (oldValid || newValid)
            {
                int comparation;
                if (oldValid && newValid)
                {
                    // The merge is only meaningful when both lists are ordered consistently with
                    // CompareTo; a negative result means the old child sorts before the new one
                    // and is therefore absent from the new list.
                    comparation = oldEnum.Current.CompareTo(newEnum.Current);
                }
                else if (oldValid)
                {
                    // Only old children remain, so each one is treated as removed.
                    comparation = -1;
                }
                else
                {
                    // Only new children remain, so each one is treated as inserted.
                    comparation = +1;
                }
                if (comparation < 0)
                {
                    // old child not in new list, remove it
                    int nIndex = _visibleChildren.Count;
                    // The removal index is the position the old child had relative to the children
                    // kept so far. Example: old [A,B,C] and new [A,C]: A is kept at 0, B is
                    // removed at index 1, and C is then kept at index 1.
                    Model.RaiseRemoved(new TreeTableModelEventArgs(ThisAsVisibleNode, nIndex, oldEnum.Current));
                    bHasHiddenExistingChildren = oldEnum.Current.HasHiddenExistingChildren;
                    oldValid = oldEnum.MoveNext();
                }
                else
                {
                    AbstractBrowseTreeTableNode newChild = newEnum.Current;
                    // The flags are gathered from every child that ends up visible, whether it was
                    // newly inserted or kept.
                    bHasCheckableChildren |= newChild.CheckBoxEnabled;
                    bHasCheckedChildren |= newChild.CheckState != CheckState.Unchecked;
                    bHasUncheckedChildren |= newChild.CheckState != CheckState.Checked;
                    bHasRedChildren |= newChild.Color == Color.Red;
                    if (comparation > 0)
                    {
                        // insert node
                        int nIndex = _visibleChildren.Count;
                        _visibleChildren.Add(newChild);
                        // The insert index equals the new child's position in the rebuilt list,
                        // since it has just been appended.
                        Model.RaiseInserted(new TreeTableModelEventArgs(ThisAsVisibleNode, nIndex, newChild));
                        newValid = newEnum.MoveNext();
                    }
                    else
                    {
                        // Equal entries are kept silently and both enumerators advance.
                        _visibleChildren.Add(newChild);
                        // Standard case: node was not removed/inserted
                        oldValid = oldEnum.MoveNext();
                        newValid = newEnum.MoveNext();
                    }
                }
            }
        }

        /// <summary>
        /// Containers always show a check box; whether it can be used depends on CheckBoxEnabled.
        /// </summary>
        internal override bool CheckBoxPresent
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Enabled only while at least one visible child is checkable, as recorded by the last
        /// synchronization.
        /// </summary>
        internal override bool CheckBoxEnabled
        {
            get
            {
                return HasCheckableChildren;
            }
        }

        /// <summary>
        /// Resynchronizes after child changes. Because synchronization always returns true, this
        /// node always raises its change event and adds its parent to the set passed in.
        /// </summary>
        internal virtual void EvaluateChangedChildren(ChildFirstUpdateSet notifiedParents)
        {
            if (SynchronizeVisibleChildren())
            {
                RaiseNodeChanged();
                notifiedParents.Add(InternalParent);
            }
        }

	
    }


    /// <summary>
    /// Container whose children are POU nodes held in a name-keyed dictionary; it builds that
    /// hierarchy from browse signatures and produces top-level mappings from checked children.
    /// </summary>
    internal abstract class AbstractBrowsePouContainerTreeTableNode : AbstractBrowseContainerTreeTableNode
    {
        /// <summary>
        /// Keys are single name segments compared with Common.CommonStringComparer; the key
        /// "VAR_GLOBAL" holds the node that collects global variables. The visible order follows
        /// the dictionary's enumeration order, because AllChildren returns its Values.
        /// </summary>
        internal readonly Dictionary<string, BrowsePouTreeTableNode> POUChildren = new Dictionary<string, BrowsePouTreeTableNode>(Common.CommonStringComparer);

        internal AbstractBrowsePouContainerTreeTableNode(BrowseControlModel model, string stName, bool bArrayType, Hashtable htTypesReferencedByNode)
            : base(model, stName, bArrayType, htTypesReferencedByNode)
        {
        }

        internal AbstractBrowsePouContainerTreeTableNode(AbstractBrowseContainerTreeTableNode parent, string stName, bool bArrayType, Hashtable htTypesReferencedByNode)
            : base(parent, stName, bArrayType, htTypesReferencedByNode)
        {
        }

        /// <summary>
        /// Forwards the signature update notice to every child, visible or not.
        /// </summary>
        internal virtual void AfterUpdateSignature()
        {
            foreach (BrowsePouTreeTableNode existingPouChild in POUChildren.Values)
            {
                existingPouChild.AfterUpdateSignature();
            }
        }

        /// <summary>
        /// Children update their own visibility first, so the following synchronization filters
        /// with their current state.
        /// </summary>
        internal virtual void UpdateVisibility()
        {
            foreach (BrowsePouTreeTableNode existingPouChild in POUChildren.Values)
            {
                existingPouChild.UpdateVisibility();
            }
            SynchronizeVisibleChildren();
        }

        /// <summary>
        /// Forwards to every child regardless of check state; bChecked is passed through unchanged.
        /// </summary>
        internal override void ProcessDataTypes(IDataSourceObject dso, TypeGenerationInfo typeGenerationInfo, bool bChecked)
        {
            // Call the function for all our children.
            foreach (BrowsePouTreeTableNode existingPouChild in POUChildren.Values)
            {
                existingPouChild.ProcessDataTypes(dso, typeGenerationInfo, bChecked);
            }
        }

        /// <summary>
        /// Handles only children that are Checked or Indeterminate. Global nodes always handle
        /// themselves. In structured mode, any other child produces a new top-level mapping only
        /// when its array-normalised type code maps to a structured mapping type. Otherwise each
        /// child handles itself and the result is merged against the DSO copy.
        /// </summary>
        internal virtual void ProcessToplevel(IDataSourceObject dso, TypeGenerationInfo typeGenerationInfo)
        {
            List<IMappingInstanceToplevel> newTopLevelMappings = new List<IMappingInstanceToplevel>();
            foreach (BrowsePouTreeTableNode child in POUChildren.Values)
            {
                // Null dictionary values are skipped.
                if (child != null)
                {
                    BrowsePouTreeTableNode existingPouChild = child;
                    if (existingPouChild.CheckState != CheckState.Unchecked)
                    {
                        if (existingPouChild is GlobalBrowsePouTreeTableNode)
                        {
                            existingPouChild.ProcessToplevel(dso, typeGenerationInfo);
                        }
                        else
                        {
                            if (typeGenerationInfo.FillObjectStructured)
                            {
                                IBrowseVariable browseVariable = existingPouChild.Signature as IBrowseVariable;
                                string typeCode = browseVariable.TypeCode;
                                typeCode = Utilities.CheckArraySyntax(typeCode);
                                IMappingTypeBase mappingType = null;
                                if (typeGenerationInfo.type2Mapping.TryGetValue(typeCode, out mappingType))
                                {
                                    if (mappingType is IMappingTypeStructured)
                                    {
                                        // The variable name is used as both the remote and the
                                        // local name, with CreateNew, and the maximal access right
                                        // fills both access-right arguments.
                                        IMappingInstanceToplevel mappingInstance = dso.Factory.CreateMappingInstanceToplevel(mappingType.Name, browseVariable.Name, browseVariable.Name, MapCreateType.CreateNew, browseVariable.MaximalAccessRight, browseVariable.MaximalAccessRight);
                                        newTopLevelMappings.Add(mappingInstance);
                                    }
                                }
                            }
                            else
                            {
                                existingPouChild.ProcessToplevel(dso, typeGenerationInfo);
                            }
                        }
                    }
                }
            }

            // Structured mode merges the mappings collected above; unstructured mode restores
            // settings from the copy instead.
            if (typeGenerationInfo.FillObjectStructured)
            {
                MergeTopLevelMappings(dso, newTopLevelMappings);
            }
            else
            {
                MergeTopLevelMappingsUnstructured(dso, typeGenerationInfo.DsoCopy);
            }
        }

        /// <summary>
        /// For each current top-level mapping that has a match in the copy, copies the copy's local
        /// variable name and create type back onto the current mapping, so those two settings
        /// survive the regeneration.
        /// </summary>
        internal void MergeTopLevelMappingsUnstructured(IDataSourceObject dso, IDataSourceObject dsoCopy)
        {
            IMappingInstances oldTopLevelMappings = dsoCopy.Mapping.ToplevelMappings;

            foreach (IMappingInstanceBase mapping in dso.Mapping.ToplevelMappings.Mappings)
            {
                IMappingInstanceBase oldMappingFound;
                if (ContainsMappingInstance(oldTopLevelMappings, mapping, out oldMappingFound))
                {
                    var oldMappingFoundTop = oldMappingFound as IMappingInstanceToplevel;
                    if (oldMappingFoundTop != null)
                    { 
                        var newMapping = mapping as IMappingInstanceToplevel;
                        if (newMapping != null)
                        {
                            newMapping.LocalVariableName = oldMappingFoundTop.LocalVariableName;
                            newMapping.MapCreateType= oldMappingFoundTop.MapCreateType;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds new top-level mappings not yet present, then prunes old ones. The old mappings and
        /// their remote names are captured first, so the additions made in the first loop do not
        /// affect the second.
        /// </summary>
        internal void MergeTopLevelMappings(IDataSourceObject dso, List<IMappingInstanceToplevel> newTopLevelMappings)
        {
            List<IMappingInstanceToplevel> oldMappings = new List<IMappingInstanceToplevel>();
            List<string> listMappings = new List<string>();
            foreach (IMappingInstanceToplevel old in dso.Mapping.ToplevelMappings.Mappings)
            {
                oldMappings.Add(old);
                listMappings.Add(old.RemoteVariableName);
            }                      

            foreach (IMappingInstanceToplevel toplevel in newTopLevelMappings)
            {
                IMappingInstanceBase oldMapping = null;

                // A dotted remote name that is not yet mapped, while mappings already exist, is
                // added only if existing mappings under that prefix leave some member of its type
                // unmapped. Example: new "Main.fb" with existing "Main.fb.x" gives remainders
                // ["x"]; if the type of fb also has a member y, it is added. With no existing path
                // under the prefix it is skipped.
                if (listMappings.Count > 0 && !listMappings.Contains(toplevel.RemoteVariableName) && toplevel.RemoteVariableName.Contains("."))

                {
                    bool found = false;
                    List<string> startsWith = new List<string>();
                    foreach (string s in listMappings)
                    {
                        
                        if (s.StartsWith(toplevel.RemoteVariableName))
                        {
                            // Strips the prefix and the separator that follows it, so "Main.fb.x"
                            // under "Main.fb" becomes "x".
                            startsWith.Add(s.Substring(toplevel.RemoteVariableName.Length + 1));
                        }
                    }
                    if (startsWith.Count > 0)
                    {
                        IMappingTypeBase top = dso.Mapping.GetMappingTypeByName(toplevel.MappingTypeName);
                        if( NextLevelHasAdditionalMembers(dso,startsWith, top))
                        {
                            found = true;
                        }
                    }
                    if(!found)
                    continue;
                }
                // new node
                if (!ContainsMappingInstance(dso.Mapping.ToplevelMappings, toplevel, out oldMapping))
                {
                    // Added only when no equivalent mapping is already present, so a repeated run
                    // does not duplicate entries.
                    dso.Mapping.ToplevelMappings.AddMapping(toplevel);
                    
                }
               
            }
            // Second pass over the mappings that existed before this merge.
            foreach (IMappingInstanceToplevel toplevel in oldMappings)
            {
                bool hasSameVariable = false;
                bool duplicateMapping = false;
                foreach (IMappingInstanceToplevel newMapping in newTopLevelMappings)
                {
                    if (newMapping.RemoteVariableName.Equals(toplevel.RemoteVariableName))
                    {
                        hasSameVariable = true;
                    }

                    // An old mapping is marked as a duplicate when a new one has the same remote
                    // and local names, both are CreateNew, and only the mapping type name differs.
                    if ((newMapping.RemoteVariableName.Equals(toplevel.RemoteVariableName)) && (newMapping.LocalVariableName.Equals(toplevel.LocalVariableName)) && ((toplevel.MapCreateType == MapCreateType.CreateNew) && (newMapping.MapCreateType== MapCreateType.CreateNew)) && !newMapping.MappingTypeName.Equals(toplevel.MappingTypeName))
                    {
                            duplicateMapping = true;
                    }
                }
                
                // Removes an old CreateNew mapping whose local name, remote name and type name all
                // coincide when no new mapping uses its remote variable. Example: an old
                // "Var1"/"Var1"/"Var1" mapping is removed if "Var1" is no longer among the new
                // mappings.
                if (!hasSameVariable && toplevel.LocalVariableName == toplevel.RemoteVariableName && toplevel.MappingTypeName == toplevel.LocalVariableName && toplevel.MapCreateType == MapCreateType.CreateNew)
                {
                    dso.Mapping.ToplevelMappings.RemoveMappingById(toplevel.Id);
                }
                if (duplicateMapping)
                {
                    dso.Mapping.ToplevelMappings.RemoveMappingById(toplevel.Id);
                }
            
            }

        }

        /// <summary>
        /// Returns true when some member of a structured type, at any depth, is not covered by the
        /// given remainder paths. Example: members a and b with paths ["a.x","b"]: b is covered,
        /// and a recurses with ["x"] into a's type. A non-structured type returns false.
        /// </summary>
        internal bool NextLevelHasAdditionalMembers(IDataSourceObject dso, List<string> listStartsWith, IMappingTypeBase mappingType)
        {
            if (mappingType is IMappingTypeStructured)
            {
                foreach (IMappingInstanceBase childmapping in (mappingType as IMappingTypeStructured).Mappings.Mappings)
                {
                    List<string> startswithChild = new List<string>();
                    bool found = false;
                    foreach (string s in listStartsWith)
                    {
                        if (s.StartsWith(childmapping.RemoteVariableName))
                        { 
                            found = true;
                            if (childmapping.RemoteVariableName.Length < s.Length)
                            {
                                startswithChild.Add(s.Substring(childmapping.RemoteVariableName.Length+1));
                            }
                        }
                    }
                    // No remainder path begins with this member's name, so this member is
                    // unmapped.
                    if(!found)
                    {
                        return true;
                    }
                    // Only paths that reach below this member are passed down to check the
                    // member's own type.
                    if (startswithChild.Count > 0)
                        {                            
                            IMappingTypeBase childMappingType = dso.Mapping.GetMappingTypeByName(childmapping.MappingTypeName);
                            if (NextLevelHasAdditionalMembers(dso, startswithChild, childMappingType))
                            {
                                return true;
                            }
                        }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the dictionary values directly, so every POU child is a candidate for
        /// visibility.
        /// </summary>
        internal override IEnumerable<AbstractBrowseTreeTableNode> AllChildren
        {
            get { return POUChildren.Values; }
        }
        /// <summary>
        /// Provider signatures always count as structured. Otherwise a result is flat (false) only
        /// when the signature is not marked structured and either its name is dotted or
        /// bIgnorePathLength is set. Example: an unstructured "Main.x" gives false, while an
        /// unstructured "x" gives true.
        /// </summary>
        internal bool BrowseResultWasStructured(SignatureType sigtype, IBrowseSignature browseSignature,bool bIgnorePathLength = false)
        {
            if (sigtype == SignatureType.FromProvider) // cannot setup "structuredProvider"
                return true;
            // the name of the global variable has to be removed, only the name is of interest
            if ((browseSignature.Name.Split('.').Length > 1 | bIgnorePathLength) && !browseSignature.BrowseResultWasStructured)
            // only problematic if you want to apply the "structured" mechanism - .Length >1 means there are more levels than one
            {
                return false; // was apply "flat"
            }
            return true;
        }

        /// <summary>
        /// Routes each signature. Dot-prefixed names that carry variables go to the global node, as
        /// do scalar variables whose result counts as structured; everything else is placed into
        /// the hierarchy by UpdateSignature. The global node is created on demand under
        /// "VAR_GLOBAL".
        /// </summary>
        internal void RefreshSignaturesHierarchically(SignatureType sigtype, IEnumerable<IBrowseSignature> signs, Hashtable htTypesReferencedByNode)
        {
            foreach (IBrowseSignature sign in signs)
            {
                IBrowseVariable browseVariable = sign as IBrowseVariable;
                // A dot-prefixed name without variables falls through to the checks below.
                if (browseVariable.Name.StartsWith(".") && sign.VariableCount > 0)
                {
                    BrowsePouTreeTableNode existingPouChild = null;
                    if (!POUChildren.TryGetValue("VAR_GLOBAL", out existingPouChild))
                    {                     
                        existingPouChild = new GlobalBrowsePouTreeTableNode(sigtype, this, htTypesReferencedByNode);
                        POUChildren.Add("VAR_GLOBAL", existingPouChild);
                    }

                    // A bare "." signature contributes each of its variables as a global child;
                    // any other dot-prefixed name is itself added after its leading dot is
                    // removed.
                    if (browseVariable.Name == ".")
                    {
                        foreach (IBrowseVariable child in sign.Variables)
                        {
                            (existingPouChild as GlobalBrowsePouTreeTableNode).AddGlobalChild(sigtype, child, htTypesReferencedByNode);
                        }
                    }
                    else
                    {
                        if (browseVariable.Name.StartsWith("."))
                            browseVariable.Name = browseVariable.Name.Substring(1);

                        (existingPouChild as GlobalBrowsePouTreeTableNode).AddGlobalChild(sigtype, browseVariable, htTypesReferencedByNode);
                    }

                    continue;
                }

                if (browseVariable.IsScalar && BrowseResultWasStructured(sigtype, sign))
                {
                    // The leading dot is dropped from the signature's own name, so the global node
                    // sees the plain variable name.
                    if (browseVariable.Name.StartsWith("."))
                        browseVariable.Name = browseVariable.Name.Substring(1);

                    BrowsePouTreeTableNode existingPouChild = null;
                    if (!POUChildren.TryGetValue("VAR_GLOBAL", out existingPouChild))
                    {
                        existingPouChild = new GlobalBrowsePouTreeTableNode(sigtype, this, htTypesReferencedByNode);
                        POUChildren.Add("VAR_GLOBAL", existingPouChild);
                    }

                    (existingPouChild as GlobalBrowsePouTreeTableNode).AddGlobalChild(sigtype, browseVariable, htTypesReferencedByNode);

                    continue;
                }

                UpdateSignature(sigtype, sign, htTypesReferencedByNode);
            }
        }



        /// <summary>
        /// Places a signature by its dotted name. A single-segment name is looked up or created
        /// under its full name and then updated. For dotted names the walk descends one segment at
        /// a time, creates the first missing node and hands it the signature, or updates the
        /// deepest node when the whole path already exists.
        /// </summary>
        private void UpdateSignature(SignatureType sigtype, IBrowseSignature sign, Hashtable htTypesReferencedByNode)
        {
            BrowsePouTreeTableNode existingPouChild = null;
            string path = sign.Name;
            string[] splitFullPath = path.Split('.');

            if (splitFullPath.Length > 1)
            {
                for (int ii = 0; ii < splitFullPath.Length; ii++)
                {
                    if (ii == 0)
                    {
                        if (!POUChildren.TryGetValue(splitFullPath[ii], out existingPouChild))
                        {
                            existingPouChild = new BrowsePouTreeTableNode(sigtype, sign, this, false, htTypesReferencedByNode);
                            // The child is keyed and looked up by the first segment, so a later
                            // signature with the same first segment finds it under that key.
                            POUChildren.Add(splitFullPath[ii], existingPouChild);

                            existingPouChild.UpdateSignature(sigtype, sign, htTypesReferencedByNode);
                            return;
                        }
                        else
                        {
                            // For a flat result under an existing first segment, the signature is
                            // renamed without that segment and handed to the child. Example:
                            // "Main.x" becomes "x" under the node keyed "Main".
                            if (existingPouChild != null && !BrowseResultWasStructured(sigtype, sign))
                            {
                                sign.Name = path.Substring(path.IndexOf('.') + 1);
                                existingPouChild.UpdateSignature(sigtype, sign, htTypesReferencedByNode);
                                return;
                            }
                        }
                    }
                    else
                    {
                        // Example: for "Main.fb.x" with Main and fb present, the walk moves to fb,
                        // then creates x under fb, updates it and returns.
                        if (existingPouChild != null)
                        {
                            BrowsePouTreeTableNode containterPouChild = null;
                            if (!existingPouChild.POUChildren.TryGetValue(splitFullPath[ii], out containterPouChild))
                            {
                                containterPouChild = new BrowsePouTreeTableNode(sigtype, sign, existingPouChild, false, htTypesReferencedByNode);
                                existingPouChild.POUChildren.Add(splitFullPath[ii], containterPouChild);

                                containterPouChild.UpdateSignature(sigtype, sign, htTypesReferencedByNode);
                                return;
                            }
                            else
                            {
                                existingPouChild = containterPouChild;
                            }
                        }
                    }
                }
                // Reached only when every segment already existed; existingPouChild is then the
                // node for the last segment.
                existingPouChild.UpdateSignature(sigtype, sign, htTypesReferencedByNode);
            }
            else
            {
                if (!POUChildren.TryGetValue(path, out existingPouChild))
                {
                    existingPouChild = new BrowsePouTreeTableNode(sigtype, sign, this, false, htTypesReferencedByNode);
                    POUChildren.Add(path, existingPouChild);
                }
                existingPouChild.UpdateSignature(sigtype, sign, htTypesReferencedByNode);
            }


        }



    }

    /// <summary>
    /// Invisible top of the tree: it has no row, value, editing or check box of its own, and it
    /// hosts the top-level POU children.
    /// </summary>
    internal class BrowseRootTreeTableNode : AbstractBrowsePouContainerTreeTableNode
    {
        internal BrowseRootTreeTableNode(BrowseControlModel model)
            : base(model, "<<root>>", false, null)
        {
        }

        public override bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        public override object GetValue(int nColumnIndex)
        {
            return null;
        }

        public override void SetValue(int nColumnIndex, object value)
        { }

        /// <summary>
        /// Empties both the dictionary and the visible list without raising any model event.
        /// </summary>
        internal void Clear()
        {
            POUChildren.Clear();
            ClearVisibleChildren();
        }

        internal override bool IsVisible
        {
            get
            {
                return true;
            }
        }

        internal override bool CheckBoxPresent
        {
            get
            {
                return false;
            }
        }

        internal override bool CheckBoxEnabled
        {
            get
            {
                return false;
            }
        }

        internal override Icon Icon
        {
            get
            {
                return CommonIcons.SmallVarIcon;
            }
        }

        /// <summary>
        /// Null makes model events raised for this node's children refer to the tree's top level
        /// rather than a visible row.
        /// </summary>
        protected override ITreeTableNode ThisAsVisibleNode
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Intentionally does nothing, so synchronization of the root raises no node-changed event.
        /// </summary>
        internal override void RaiseNodeChanged()
        {
        }


        /// <summary>
        /// Only resynchronizes; unlike the base version it neither raises a change event nor adds a
        /// parent to the update set.
        /// </summary>
        internal override void EvaluateChangedChildren(ChildFirstUpdateSet notifiedParents)
        {
            SynchronizeVisibleChildren();
        }
    }

}
