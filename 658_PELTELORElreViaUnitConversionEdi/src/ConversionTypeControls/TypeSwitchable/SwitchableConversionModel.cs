/*
 * Table model for a switchable conversion's entries. Each row is a root node under Sentinel, with
 * a reference-name column offered as a fixed choice and a read-only condition column. The choices
 * are the names of the editor's conversions other than the excluded one, and their list position
 * is the value stored in a row. The model keeps an empty edit row at the end of the table. Row
 * edits come back through the Raise methods, which fire the events the control listens to, while
 * the control calls AddRefConversion, RemoveRefConversion and RefreshRefConversion to mirror undo
 * and redo.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.UnitConversionObject;
using PELTELOR.ElreVia.UnitConversionEditor.ConversionTable;

namespace PELTELOR.ElreVia.UnitConversionEditor.ConversionTypeControls.TypeSwitchable
{
    public class SwitchableConversionModel : DefaultTreeTableModel
    {
        UnitConversionEditor _parentEditor;
        /// <summary>
        /// Conversion names in the order read from the editor. The same list is given to the choice
        /// editor and renderer, so a combo index means the same name in both.
        /// </summary>
        private ArrayList _ConversionList = new ArrayList();

        public SwitchableConversionModel(UnitConversionEditor ParentEditor, string ExcludeConvName)
        {
            this._parentEditor = ParentEditor;
            IUnitConversionObject u = ParentEditor.GetConversionObject(false);
            this._ConversionList.Clear();

            // Names are compared by string equality. For example, with conversions A, B and C and
            // "B" excluded, the list is A, C, and combo index 1 is C.
            foreach (IUnitConversionBase c in u.ConversionList)
            {
                if (c.ConversionName != ExcludeConvName)
                    this._ConversionList.Add(c.ConversionName);
            }

            FixedChoiceTreeTableViewEditor FixedChoiceEditor = new FixedChoiceTreeTableViewEditor(_ConversionList);
            OwnDefaultTextFixedChoiceRenderer FixedChoiceRenderer = new OwnDefaultTextFixedChoiceRenderer(_ConversionList, 200, Strings.ChooseConversion);

            this.AddColumn(Strings.RefConversionName, System.Windows.Forms.HorizontalAlignment.Left, FixedChoiceRenderer, FixedChoiceEditor, true);
            this.AddColumn(Strings.ColumnCondValue, System.Windows.Forms.HorizontalAlignment.Left, new OwnLabelTreeTableViewRenderer(180), TextBoxTreeTableViewEditor.TextBox, false);
        }

        /// <summary>
        /// Existing entries are added first and the empty edit row last, which is the order
        /// AddRefConversion's default insert index depends on.
        /// </summary>
        public void Initialize(List<ISwitchableTypeEntry> EntryList)
        {
            FillTableWithObjectValues(EntryList);
            AddNewEditRow();
        }

        void FillTableWithObjectValues(List<ISwitchableTypeEntry> EntryList)
        {
            if (EntryList == null)
                return;

            if (EntryList != null)
            {
                foreach (ISwitchableTypeEntry c in EntryList)
                {
                    SwitchableConversionNode Node = new SwitchableConversionNode(c.RefConversionName, c.SwitchConditionValue, c.EntryId, this);
                    this.AddRootNode(Node);
                }
            }
        }

        void AddNewEditRow()
        {
            this.AddRootNode(new SwitchableConversionNode(this));
        }

        /// <summary>
        /// An edit row is added when the table has no rows or its last row has a name. For example,
        /// rows "A", "" stay as they are, while rows "A", "B" get a third, empty row.
        /// </summary>
        void EnsureEmptyNode()
        {
            bool bAddEmptyEntry = true;

            if (Sentinel.ChildCount > 0)
                bAddEmptyEntry = !((SwitchableConversionNode)Sentinel.GetChild(Sentinel.ChildCount - 1)).IsEmpty;

            if (bAddEmptyEntry)
                AddNewEditRow();
        }

        #region switchable helper
        /// <summary>
        /// Return the name of the conversion by entered combobox index
        /// </summary>
        internal string GetConversionNameByComboIndex(int index)
        {
            // The upper bound uses <= against Count.
            if (index > -1 && index <= _ConversionList.Count)
                return (string)_ConversionList[index];
            else
                return string.Empty;
        }

        /// <summary>
        /// Return the combobox index which represent the conversionname
        /// </summary>
        internal int GetComboBoxIndexByRefConvName(string name)
        {
            // Returns -1 for a name not in the list, which the node's name column treats as no
            // selection.
            return this._ConversionList.IndexOf(name);
        }
        #endregion

        #region external notifie methodes
        /// <summary>
        /// Fires when a refconversion added to the node
        /// </summary>
        public event SwitchableTypeEventHandler RefConversionAdded;

        /// <summary>
        /// Fires when a refconversion node entry changed by user
        /// </summary>
        public event SwitchableTypeNameEventHandler RefConversionChanged;

        /// <summary>
        /// Fires when a refconversion node entry are set to empty by user
        /// </summary>
        public event SwitchableTypeEventHandler RefConversionEmptyChanged;

        /// <summary>
        /// Fires when a refconversion node entry own to the switchable type was deleted by user
        /// </summary>
        public event SwitchableTypeEventHandler RefConversionDeleted;

        /// <summary>
        /// The view is told about the change first. Then an empty name fires
        /// RefConversionEmptyChanged, and any other name fires RefConversionChanged with the given
        /// id.
        /// </summary>
        public void RaiseSwitchableEntryChanged(SwitchableConversionNode node, int EntryId)
        {
            if (node == null)
                throw new ArgumentNullException("node");

            RaiseChanged(CreateEventArgs(node));
            if (!node.IsEmpty)
                DoRaiseSwitchableEntryChanged(node, EntryId);
            else
                DoRaiseEmptySwitchableEntryChanged(node);
        }

        /// <summary>
        /// The edited row has just stopped being the empty row, so a new empty edit row is appended
        /// after the add event.
        /// </summary>
        public void RaiseSwitchableEntryAdded(SwitchableConversionNode node)
        {
            if (node == null)
                throw new ArgumentNullException("node");

            RaiseChanged(CreateEventArgs(node));
            if (RefConversionAdded != null)
                RefConversionAdded(node);

            AddNewEditRow();
        }

        /// <summary>
        /// Only the event fires here; the row stays in the table until RemoveRefConversion is
        /// called.
        /// </summary>
        public void RaiseSwitchableEntryDeleted(SwitchableConversionNode node)
        {
            if (node == null)
                throw new ArgumentNullException("node");

            if (RefConversionDeleted != null)
                RefConversionDeleted(node);

        }

        public void RaiseChangedForView(SwitchableConversionNode node)
        {
            RaiseChanged(CreateEventArgs(node));
        }

        #endregion

        void DoRaiseSwitchableEntryChanged(SwitchableConversionNode node, int EntryId)
        {
            if (node == null)
                throw new ArgumentNullException("node");

            if (RefConversionChanged != null)
                RefConversionChanged(node, EntryId);

        }
        void DoRaiseEmptySwitchableEntryChanged(SwitchableConversionNode node)
        {
            if (node == null)
                throw new ArgumentNullException("node");

            if (RefConversionEmptyChanged != null)
                RefConversionEmptyChanged(node);
        }

        TreeTableModelEventArgs CreateEventArgs(SwitchableConversionNode node)
        {
            if (node == null)
                throw new ArgumentNullException("node");

            // The event carries the row's current position under Sentinel, so it must be built
            // while the row is still in the table.
            return new TreeTableModelEventArgs(this.Sentinel, this.Sentinel.GetIndex(node), node);
        }

        # region RefConversion methodes

        /// <summary>
        /// Creates a node for the entry, inserts it and updates the view
        /// </summary>
        /// <param name="newRefConversion"></param>
        /// <param name="iInsertIndex"></param>
        public SwitchableConversionNode AddRefConversion(ISwitchableTypeEntry newRefConversion, int iInsertIndex)
        {
            // Calling EnsureEmptyNode first guarantees a trailing empty row, so the default
            // position ChildCount - 1 lands just before it. For example, with 3 entries and the
            // edit row there are 4 children, and the new row goes in at 3.
            this.EnsureEmptyNode();

            SwitchableConversionNode node = new SwitchableConversionNode(newRefConversion.RefConversionName, newRefConversion.SwitchConditionValue, newRefConversion.EntryId, this);
            InsertRootNode(iInsertIndex >= 0 ? iInsertIndex : this.Sentinel.ChildCount - 1, node); //Default is child count -1 cause of the "empty entry" - else refresh in if then are broken
            RaiseInserted(CreateEventArgs(node));

            return node;
        }

        internal void SetNodeEntryId(ISwitchableTypeEntry Refconversion , SwitchableConversionNode node)
        {
            node.SetNodeNodeIndex(Refconversion);
        }

        /// <summary>
        /// Removes the node, raises the removed event and updates the view
        /// </summary>
        /// <param name="EntryIndex"></param>
        public void RemoveRefConversion(int EntryIndex)
        {
            SwitchableConversionNode DeleteNode;

            DeleteNode = FindNodeByEntryIndex(EntryIndex);

            // Raised only when a row has this id, with the position the row had before removal.
            if (DeleteNode != null)
            {
                TreeTableModelEventArgs args = CreateEventArgs(DeleteNode);
                RemoveRootNode(DeleteNode);
                RaiseRemoved(args);
            }
            // Removing a row can leave no empty row at the end, so one is re-added when needed.
            this.EnsureEmptyNode();
        }

        internal void RefreshRefConversion(ISwitchableTypeEntry Refconversion)
        {
            SwitchableConversionNode ConversionNode;
            int iConvIndex;

            // A row with this entry's id must exist, because the returned node is used without a
            // null check.
            ConversionNode = FindNodeByEntryIndex(Refconversion.EntryId);
            iConvIndex = GetComboBoxIndexByRefConvName(Refconversion.RefConversionName);
            ConversionNode.Update(Refconversion, iConvIndex);
        }

        internal void RefreshRefConversion(int NodeconversionEntryIndex, string newName)
        {
            SwitchableConversionNode ConversionNode;
            int iConvIndex;

            ConversionNode = FindNodeByEntryIndex(NodeconversionEntryIndex);
            iConvIndex = GetComboBoxIndexByRefConvName(newName);
            ConversionNode.UpdateRefConversionName(newName, iConvIndex);
        }

        #endregion
        /// <summary>
        /// Return the last known Node by EntryID that match to the entryID from the table object
        /// </summary>
        /// <param name="EntryIndex">Entry ID of to entry which stored in the convenrsion object</param>
        /// <returns></returns>
        internal SwitchableConversionNode FindNodeByEntryIndex(int EntryIndex)
        {
            // Returns the first row in table order whose id matches. The empty edit row keeps id
            // -1 unless an id was set on it.
            for (int i = 0; i < Sentinel.ChildCount; i++)
            {
                SwitchableConversionNode target = Sentinel.GetChild(i) as SwitchableConversionNode;
                if (target != null)
                {
                    if (target.GetCurrentIndex == EntryIndex)
                        return target;
                }
            }

            return null;
        }

        internal SwitchableConversionNode FindNodeByRowIndex(int RowIndex)
        {
            if (Sentinel.ChildCount >= RowIndex)
                return Sentinel.GetChild(RowIndex) as SwitchableConversionNode;
            else
                return null;
        }

        /// <summary>
        /// The EnsureEmptyNode call makes sure the last row is empty before it is returned.
        /// </summary>
        internal SwitchableConversionNode GetEmptyNode()
        {
            EnsureEmptyNode();
            return (SwitchableConversionNode)this.Sentinel.GetChild(this.Sentinel.ChildCount - 1);
        }
    }
}
