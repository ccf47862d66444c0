/*
 * Defines diff-tree nodes for the command list of an execute-command input action: one node for
 * the list as a whole and one node per command item. The list node writes a set of replacement
 * children back into the action's command list. It grows the list with placeholder slots, fills
 * the slots, then removes every null slot. Each item node compares by position and command text,
 * and can set a new command string on the matching item of a modifiable object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualElem
{
    internal class InputExecuteCommandDiffNodeList
        : InputActionModifiableDiffNodeBase
        , IDiffGenericNodeWithReplacableChildren
    {
        internal InputExecuteCommandDiffNodeList(InputActionsDiffSnippetProviderBase provider, IDiffGenericSnippetContext ctx)
            : base(provider, ctx)
        {
        }

        /// <summary>
        /// Any two list nodes are flat-equal because this node carries no data of its own;
        /// differences appear only among its children.
        /// </summary>
        public override bool EqualsFlat(IDiffGenericNode other)
        {
            return other is InputExecuteCommandDiffNodeList;
        }

        public override string GetString()
        {
            return Strings.CommandList;
        }
        public void AssignChildReplacements(IObject modifiableObject, IEnumerable<IDiffGenericChildReplacement> replacements)
        {
            System.Diagnostics.Debug.Assert(modifiableObject != null, "modifiableObject != null");
            System.Diagnostics.Debug.Assert(replacements != null, "replacements != null");
            ExecuteCommandInputAction action = this.GetInputAction(modifiableObject) as ExecuteCommandInputAction;
            System.Diagnostics.Debug.Assert(action != null, "action != null");

            // Folds the replacements into their highest ChildIndex, starting from 0; indices 1 and
            // 4 give 4. An empty set of replacements also gives 0.
            int maxReplacementIndex = Fun.Foldl<IDiffGenericChildReplacement, int>(replacements, (left, right) => Math.Max(left, right.ChildIndex), 0);

            if (maxReplacementIndex >= action.CommandList.Count)
            {
                // With 3 items and a highest index of 4, countToAdd = 4 - 3 + 1 = 2, so the list
                // reaches 5 items and index 4 can be assigned.
                int countToAdd = maxReplacementIndex - action.CommandList.Count + 1;
                for (int i = 0; i < countToAdd; i++)
                {
                    // we just create null objects here because we are changing them immediately afterwards:
                    action.CommandList.Add(null);
                }
            }

            foreach (IDiffGenericChildReplacement cr in replacements)
            {
                // A null replacement empties the slot so the final pass removes it.
                if (cr.Replacement == null)
                {
                    action.CommandList[cr.ChildIndex] = null;
                }
                else
                {
                    InputExecuteCommandDiffNode item = cr.Replacement as InputExecuteCommandDiffNode;
                    System.Diagnostics.Debug.Assert(item != null, "itemNode != null");
                    action.CommandList[cr.ChildIndex] = item.CommandItem;
                }
            }

            // Walks backwards so each removal does not shift indices still to be visited; this
            // also drops padding slots that no replacement filled.
            for (int i = action.CommandList.Count - 1; i >= 0; i--)
            {
                if (action.CommandList[i] == null)
                {
                    action.CommandList.RemoveItem(i);
                }
            }
        }
    }

    internal class InputExecuteCommandDiffNode
            : InputActionSimpleValueAssignmentNodeBase
        , IInputActionDiffBehaviourOverrideNode
    {
        internal InputExecuteCommandDiffNode(InputActionsDiffSnippetProviderBase provider, IDiffGenericSnippetContext ctx, ExecuteCommandItem item, int index)
            : base(provider, ctx)
        {
            System.Diagnostics.Debug.Assert(item != null, "item != null");

            _index = index;
            _item = item;
        }

        internal ExecuteCommandItem CommandItem
        {
            get { return _item; }
        }

        internal int Index
        {
            get { return _index; }
        }

        public override bool EqualsFlat(IDiffGenericNode other_)
        {
            var other = other_ as InputExecuteCommandDiffNode;

            // Position matters as well as text, so the same command at another index counts as a
            // different node.
            return other != null
                && other._index == _index
                && other._item.Command == _item.Command;
        }

        public override string GetString()
        {
            // A null command is shown as an empty string.
            if (_item.Command != null)
                return _item.Command;
            return string.Empty;
        }

        public override void AssignValue(IObject modifiableObject, object value)
        {
            ExecuteCommandInputAction action = this.GetInputAction(modifiableObject) as ExecuteCommandInputAction;

            System.Diagnostics.Debug.Assert(action != null, "action != null");
            // Requires the target list to already hold an item at this node's index; the item's
            // Command is changed in place rather than the item being replaced.
            System.Diagnostics.Debug.Assert(action.CommandList.Count > this._index, "action.CommandList.Count > _index");
            action.CommandList[_index].Command = (string)value;
        }

        public override object Value
        {
            get { return _item.Command; }
        }

        public IInputActionDiffBehaviourOverride BehaviourOverride
        {
            get { return InputExecuteCommandBehaviourOverride.Singleton; }
        }

        private readonly int _index;
        private readonly ExecuteCommandItem _item;
    }
}
