/*
 * Supplies the data layer of a table control. It holds event argument types for row and track
 * selection and plain records for tappet rows. A grid turns registered modifier-plus-key
 * combinations into named action requests. A Row wrapper mirrors cell writes into a DataRow and
 * reports selection and editability changes to a listener, and a comparer orders DataRows by
 * several columns. A Value<T> bound to a Row writes itself into that row on every Val change, and
 * the Row stores it both in its dictionary and in the DataRow; changing ReadOnly asks the row's
 * listener to refresh that column's editor.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Lanrovel.Motion.Gui.TableControl.Contracts;

namespace Lanrovel.Motion.Gui.TableControl.Implementation.Data
{
    public class SelectionChangedEventArgs : EventArgs
    {
        /// <summary>
        /// The setters are internal, so only this assembly fills these lists; handlers can only
        /// read them.
        /// </summary>
        public ReadOnlyCollection<object> SelectedIdentifiers { get; internal set; }
        public ReadOnlyCollection<object> DeselectedIdentifiers { get; internal set; }
        public GraphControl.Contracts.ModifiedKey ModifierKey { get; internal set; }
    }

    /// <summary>
    /// Contains the event arguments for selecting/deselecting of track range
    /// </summary>
    public class TrackSelectionEventArgs : EventArgs
    {
        /// <summary>
        /// Track ID of the selected track range
        /// </summary>
        public Int32 TrackId { get; internal set; }
        /// <summary>
        /// Together with TrackId, tells whether that track range is being selected (true) or
        /// deselected (false).
        /// </summary>
        public bool TrackSelect { get; internal set; }
    }


    public class TappetInfo
    {
        public int TrackId { get; set; }
        public int TappetId { get; set; }
        /// <summary>
        /// Holds an image for the direction, not a WorkingDirection enum value.
        /// </summary>
        public System.Drawing.Image WorkingDirection  { get; set; }
        public string TrackName { get; set; }
        /// <summary>
        /// Left, Right and Length are kept as ready-made strings, not numbers.
        /// </summary>
        public string Left { get; set; }
        public string Right { get; set; }
        public string Length { get; set; }
    }

    public class TrackTappetId
    {
        public int TappetId { get; set; }
        public int TrackId { get; set; }
    }

    public static class ExtensionMethods
    {
        /// <summary>
        /// Unboxes each element with a direct (int) cast, so every identifier must be a boxed int;
        /// a boxed long or short throws InvalidCastException. An empty collection yields an empty
        /// array.
        /// </summary>
        public static int[] ToIntArray(this ReadOnlyCollection<object> array)
        {
            int length = array.Count<object>();
            int[] intArray = new int[length];
            for (int index = 0; index < length; index++) intArray[index] = (int)array[index];
            return intArray;
        }
    }

    /// <summary>Data grid view that resolves registered key combinations to action names.</summary>
    internal class ShortcutDataGridView : System.Windows.Forms.DataGridView
    {
        /// <summary>
        /// Win32 WM_KEYDOWN message code; only key-down messages are checked for shortcuts, and
        /// every other message goes straight to base processing.
        /// </summary>
        private const int WmKeydown = 0x0100;

        /// <summary>
        /// Two-level lookup from modifier state (Control, Shift, Alt or None) to a map of second
        /// key to action name.
        /// </summary>
        private readonly Dictionary<System.Windows.Forms.Keys, Dictionary<System.Windows.Forms.Keys, string>> shortKeysToActionName;

        public ShortcutDataGridView()
        {
            this.shortKeysToActionName = new Dictionary<System.Windows.Forms.Keys, Dictionary<System.Windows.Forms.Keys, string>>();
        }

        public event EventHandler<GraphControl.Contracts.ActionNameEventArgs> ActionRequested;

        /// <summary>
        /// For a combination registered twice, the first action is kept and later ones are ignored.
        /// A secondKey of Keys.None registers no pair; at most it creates an empty map for the
        /// modifier.
        /// </summary>
        public void RegisterShortcut(string actionName, GraphControl.Contracts.ModifierShortcutKeys firstKey, System.Windows.Forms.Keys secondKey)
        { 
            Keys key = ToKeys(firstKey);
            this.ShortKeysToActionName(key, secondKey, actionName);
        }

        public System.Windows.Forms.Control HostControl
        {
            get { return this; }
        }

        protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, System.Windows.Forms.Keys keyData)
        {
            if (msg.Msg == WmKeydown)
            {
                // WParam carries the virtual-key code without modifier bits, so the modifiers come
                // separately from the static ModifierKeys state. Example: Ctrl+D gives key D and
                // ModifierKeys Control, matching an entry registered as (Control, D). With
                // Ctrl+Shift+D, ModifierKeys is Control|Shift, which is a different outer key and
                // does not match.
                System.Windows.Forms.Keys key = (System.Windows.Forms.Keys)(int)msg.WParam;
                if (this.IsCtrlXCtrlY(ModifierKeys, key))
                {
                    string actionName = this.ShortKeysToActionName(ModifierKeys, key);
                    this.ActionKeyPressed(new GraphControl.Contracts.ActionNameEventArgs { ActionName = actionName });
                    // Returning true marks the key as handled, so base processing, including the
                    // grid's own handling of that key, is skipped.
                    return true;
                }
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        private bool IsCtrlXCtrlY(System.Windows.Forms.Keys firstKey, System.Windows.Forms.Keys secondKey)
        {
            // Both levels are checked here so that ShortKeysToActionName, which indexes directly,
            // is reached only for a registered pair.
            if (shortKeysToActionName.ContainsKey(firstKey))
            {
                return shortKeysToActionName[firstKey].ContainsKey(secondKey);
            }

            return false;
        }

        private string ShortKeysToActionName(System.Windows.Forms.Keys firstKey, System.Windows.Forms.Keys secondKey)
        {
            // Indexes directly and throws KeyNotFoundException for an unregistered pair;
            // ProcessCmdKey calls it only after IsCtrlXCtrlY returned true.
            return shortKeysToActionName[firstKey][secondKey];
        }

        private void ActionKeyPressed(GraphControl.Contracts.ActionNameEventArgs actionNameEventArgs)
        {
            // Without subscribers the shortcut is still consumed in ProcessCmdKey, but no action
            // is raised.
            if (this.ActionRequested != null)
            {
                this.ActionRequested(this, actionNameEventArgs);
            }
        }

        private static Keys ToKeys(GraphControl.Contracts.ModifierShortcutKeys firstKey)
        {
            // Any enum value not listed stays Keys.None, so such a shortcut fires only when no
            // modifier is held.
            var key = Keys.None;
            switch (firstKey)
            {
                case GraphControl.Contracts.ModifierShortcutKeys.Control:
                    key = Keys.Control;
                    break;
                case GraphControl.Contracts.ModifierShortcutKeys.Shift:
                    key = Keys.Shift;
                    break;
                case GraphControl.Contracts.ModifierShortcutKeys.Alt:
                    key = Keys.Alt;
                    break;
            }

            return key;
        }

        private void ShortKeysToActionName(System.Windows.Forms.Keys firstKey, System.Windows.Forms.Keys secondKey, string actionName)
        {
            if (this.shortKeysToActionName.ContainsKey(firstKey))
            {
                // Keys.None as second key and already registered pairs are skipped silently, so
                // the first registration wins.
                if ((secondKey != Keys.None) && (!this.shortKeysToActionName[firstKey].ContainsKey(secondKey)))
                {
                    this.shortKeysToActionName[firstKey].Add(secondKey, actionName);
                }
            }
            else
            {
                this.shortKeysToActionName.Add(firstKey, new Dictionary<System.Windows.Forms.Keys, string>());
                // Recurses once: the inner map now exists, so the second call takes the first
                // branch and adds the pair.
                this.ShortKeysToActionName(firstKey, secondKey, actionName);
            }
        }
    }

    public class Row
    {
        private readonly DataRow dataRow;
        private readonly Dictionary<string, object> columnNameToValue;
        private bool isSelected;
        private object identifier;

        /// <summary>
        /// Set through Listener; while it is null, selection and editor changes are only stored
        /// locally.
        /// </summary>
        private IRowSelectionUpdater tableControl;
        
        internal Row(object identifier, DataRow dataRow)
        {
            this.Identifier = identifier;
            this.dataRow = dataRow;
            this.columnNameToValue = new Dictionary<string, object>();
        }

        public object Identifier
        {
            get { return this.identifier; }
            private set{this.identifier = value; }
        }

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                // Only a real change notifies, so a listener that writes the same value back
                // during UpdateRowSelection does not start another round.
                if (this.isSelected != value)
                {
                    this.isSelected = value;
                    // Manually ensure that all selection counter parts are also notified
                    if (this.tableControl != null)
                    {
                        this.tableControl.UpdateRowSelection(this);
                    }
                }
            }
        }

        public dynamic this[string columnName]
        {
            get
            {
                // Reads only the local dictionary, not the DataRow, so a column never written
                // through this indexer throws KeyNotFoundException even if the DataRow holds a
                // value.
                return columnNameToValue[columnName];
            }
            set
            {
                // Each write goes to both the dictionary and the DataRow, so the two stay in step.
                columnNameToValue[columnName] = value;
                dataRow[columnName] = value;
            }
        }

        internal DataRow DataRow
        {
            get
            {
                return dataRow;
            }
        }

        internal IRowSelectionUpdater Listener
        {
            get
            {
                return this.tableControl;
            }
            set
            {
                this.tableControl = value;
            }
        }

        /// <summary>
        /// Called by Value&lt;T&gt; when its ReadOnly flag changes, so the listener can update the
        /// editability of this one cell.
        /// </summary>
        internal void RefreshColumnEditor(string columnName)
        {
            if (this.tableControl != null)
            {
                tableControl.UpdateColumnEditAttribute(this, columnName);
            }
        }
    }

    internal class RowComparer : IComparer<DataRow>
    {
        private readonly string tableName;
        /// <summary>
        /// One entry per column: the column name, its direction and an optional comparer on the
        /// cells' text. A null comparer means ordinal, case-insensitive text comparison.
        /// </summary>
        private readonly List<Tuple<string, SortDirection, Func<string, string, int>>> sortSettings;

        public RowComparer(string tableName)
        {
            // Holds the sort column names joined by SortModel.ColumnNameDelimiter, in priority
            // order.
            this.tableName = tableName;
            this.sortSettings = new List<Tuple<string, SortDirection, Func<string, string, int>>>();
        }

        public void AddCriterion(Tuple<string, SortDirection, Func<string, string, int>> sortSetting)
        {
            this.sortSettings.Add(sortSetting);
        }

        public int Compare(DataRow x, DataRow y)
        {
            int compareResult = 0;

            // Columns are compared in the order they appear in the delimited string; the first
            // unequal column decides and the rest are skipped.
            foreach (var sortColumn in this.tableName.Split(SortModel.ColumnNameDelimiter))
            {
                var foundSetting = this.sortSettings.Find(item => item.Item1.Equals(sortColumn));

                int resultOfColumn;

                // DBNull checks come before any custom comparer, so comparers never see a null
                // cell. A null sorts below any value, and two nulls count as equal.
                if (x[sortColumn] == DBNull.Value && y[sortColumn] == DBNull.Value)
                {
                    resultOfColumn = 0;
                }
                else if (x[sortColumn] == DBNull.Value)
                {
                    resultOfColumn = -1;
                }
                else if (y[sortColumn] == DBNull.Value)
                {
                    resultOfColumn = 1;
                }
                else if (foundSetting.Item3 != null)
                {
                    resultOfColumn = foundSetting.Item3(x[sortColumn].ToString(), y[sortColumn].ToString());
                }
                else
                {
                    resultOfColumn =
                        String.Compare(
                            x[sortColumn].ToString(),
                            y[sortColumn].ToString(),
                            StringComparison.OrdinalIgnoreCase);
                }

                if (resultOfColumn != 0)
                {
                    // Direction is applied last, to null ordering as well. Example: x null, y
                    // "abc" gives -1; ascending keeps -1 (nulls first), while descending returns 1
                    // (nulls last).
                    compareResult = foundSetting.Item2 == SortDirection.Ascending ? resultOfColumn : -resultOfColumn;
                    break;
                }
            }

            // Stays 0 when every listed column ties, so the comparer treats such rows as equal.
            return compareResult;
        }
    }

    /// <summary>
    /// typed wrapper for a cell value of a row
    /// </summary>
    public class Value<T>
    {
        private T value;
        private bool isReadOnly;

        /// <summary>
        /// AssociatedRow and Row are two names for this same field.
        /// </summary>
        private Row associatedRow;
        private string columnName;
        private bool isApplicable;

        internal Row AssociatedRow
        {
            get { return associatedRow;  }
            set { associatedRow = value; }
        }

        internal string ColumnName
        {
            get { return columnName;  }
            set { columnName = value; }
        }

        public T Val
        {
            get { return value; }
            set
            {
                // Writes the holder itself, not the raw T, back into its column, which updates
                // both the row's dictionary and its DataRow. When AssociatedRow is set, ColumnName
                // must be set before Val, because a null column name makes the dictionary write
                // throw.
                this.value = value;
                if (this.AssociatedRow != null)
                {
                    this.AssociatedRow[this.ColumnName] = this;
                }
            }
        }

        // The names the table manager reads this holder's state by, through its dynamic row
        // values.
        internal Row Row
        {
            get { return associatedRow; }
            set { associatedRow = value; }
        }

        public bool IsReadOnly
        {
            get { return isReadOnly; }
        }

        public bool IsEditable
        {
            get { return !isReadOnly; }
        }

        /// <summary>
        /// IsReadOnly and IsEditable are read-only views of this same flag; this is its only
        /// setter.
        /// </summary>
        public bool ReadOnly
        {
            get{ return isReadOnly; }
            set
            {
                // Only a real change refreshes the editor, so setting the same flag again does
                // nothing.
                if (this.isReadOnly != value)
                {
                    this.isReadOnly = value;
                    if (this.AssociatedRow != null)
                    {
                        this.AssociatedRow.RefreshColumnEditor(this.ColumnName);
                    }
                }
            }
        }

        /// <summary>
        /// dynamic applicability changes on value of a cell
        /// </summary>
        public bool IsApplicable
        {
            get { return isApplicable; }
            set { isApplicable = value; }
        }

        /// <summary>
        /// The row's data table keeps the holder in a text column, which stores this text: the
        /// value's own.
        /// </summary>
        public override string ToString()
        {
            // A null value, possible when T is a reference or nullable type, gives the empty
            // string.
            return value == null ? string.Empty : value.ToString();
        }

        public Value()
        {
            // At construction AssociatedRow is null and isReadOnly is already false, so these
            // setters neither write into a row nor refresh an editor; they only set the defaults.
            Val = default(T);
            ReadOnly = false;
            IsApplicable = true;
        }
    }
}
