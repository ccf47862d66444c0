/*
 * Supplies the item table of the input assistant: for a chosen category it builds
 * InputAssistantItemNode rows in a Name column, plus optional Type, Address and Origin columns.
 * _alDisplayedColumns mirrors the base model's columns in the same order, so a position in it is
 * also a view column index. Setting the display flags inserts or removes columns and then redraws
 * the sort icons. Sort applies an ItemComparer, remembers the sorted column and direction in
 * OptionsHelper, and SetCategory reapplies that saved order whenever new rows are loaded. The
 * FindItemNodePath overloads walk the node tree, which loads children lazily, to find the
 * root-to-item chain for a qualified name or a sequence of names.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Components;
using System.Collections.Generic;
using System.Linq;
using System.Collections;

namespace PELTELOR.ElreVia.InputAssistant
{
    /// <summary>
    /// Compares two item rows by the text of one logical column, in ascending or descending order.
    /// </summary>
    internal class ItemComparer : IComparer
    {
        InputAssistantItemModel _model;
        InputAssistantItemModel.Columns _column;
        bool _bAscending = true;

        public ItemComparer(InputAssistantItemModel model, InputAssistantItemModel.Columns column, bool bAscending)
        {
            _model = model;
            _column = column;
            _bAscending = bAscending;
        }

        #region IComparer Members

        /// <summary>
        /// See <see cref="IComparer.Compare"/>.
        /// </summary>
        /// <param name="o1">First object to be compared.</param>
        /// <param name="o2">Second object to be compared.</param>
        /// <returns>Result object (see <see cref="IComparer.Compare"/> for details).</returns>
        public int Compare(object o1, object o2)
        {
            // Any object that is not an item node, or whose item is not an IInputAssistantItem5,
            // counts as equal, so such rows keep no defined order.
            InputAssistantItemNode node1 = o1 as InputAssistantItemNode;
            InputAssistantItemNode node2 = o2 as InputAssistantItemNode;
            if (node1 == null || node2 == null)
            {
                return 0;
            }

            // A column that is not currently displayed gives -1 here, and all rows then compare
            // equal.
            int nIndex = _model.GetColumnIndex(_column);
            if (nIndex < 0 || nIndex >= _model.ColumnCount)
            {
                return 0;
            }

            IInputAssistantItem5 item1 = node1.GetValue(0) as IInputAssistantItem5;
            IInputAssistantItem5 item2 = node2.GetValue(0) as IInputAssistantItem5;
            if (item1 == null || item2 == null)
            {
                return 0;
            }

            string stVariablePosition1 = String.Empty;
            string stVariablePosition2 = String.Empty;
            switch (_column)
            {
                case InputAssistantItemModel.Columns.NAME:
                    stVariablePosition1 = item1.Name;
                    stVariablePosition2 = item2.Name;
                    break;

                case InputAssistantItemModel.Columns.ADDRESS:
                    // An item with no address sorts as an empty string, so it comes before items
                    // with any address when ascending.
                    if (item1.Address != null)
                    {
                        stVariablePosition1 = item1.Address.ToString();
                    }
                    if (item2.Address != null)
                    {
                        stVariablePosition2 = item2.Address.ToString();
                    }
                    break;

                case InputAssistantItemModel.Columns.TYPE:
                    stVariablePosition1 = item1.Type;
                    stVariablePosition2 = item2.Type;
                    break;

                case InputAssistantItemModel.Columns.ORIGIN:
                    stVariablePosition1 = item1.Origin;
                    stVariablePosition2 = item2.Origin;
                    break;
            }

            // Null texts from any column become empty strings, so CompareTo is never called on
            // null.
            if (stVariablePosition1 == null)
            {
                stVariablePosition1 = String.Empty;
            }
            if (stVariablePosition2 == null)
            {
                stVariablePosition2 = String.Empty;
            }

            // Descending order is made by swapping the operands rather than negating the result.
            if (_bAscending)
            {
                return stVariablePosition1.CompareTo(stVariablePosition2);
            }
            else
            {
                return stVariablePosition2.CompareTo(stVariablePosition1);
            }
        }

        #endregion
    }

    /// <summary>
    /// Column order kept by the base model must always match _alDisplayedColumns, since indexes are
    /// shared between them.
    /// </summary>
    internal class InputAssistantItemModel : VirtualTreeTableModel
    {
        [TypeGuid("{E0F60F8E-23B3-4fef-BE99-680865AE11CC}")]
        public enum Columns
        {
            NAME, ADDRESS, TYPE, ORIGIN
        }

        int _nProjectHandle;
        Guid _objectGuid;

        TreeTableView _view;
        Columns _columnSorted;
        bool _bDisplayOrigin = true;
        bool _bDisplayType = true;
        bool _bDisplayAddress = true;
        /// <summary>
        /// Logical column shown at each view position; Name is always at position 0 and is never
        /// removed.
        /// </summary>
        LList<Columns> _alDisplayedColumns = new LList<Columns>();
        bool _bAcsending = true;

        public InputAssistantItemModel(int nProjectHandle, Guid objectGuid, bool bDisplayAddressParam, bool bDisplayOriginParam, bool bDisplayTypeParam, TreeTableView view)
        {
            _nProjectHandle = nProjectHandle;
            _objectGuid = objectGuid;
            _view = view;

            // The Name column is added before the flag setters run, so the Type, Address and
            // Origin insert positions are counted after it.
            string stName = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Name");
            this.AddColumn(stName, HorizontalAlignment.Left,
                new InputAssistantItemRenderer(null), TextBoxTreeTableViewEditor.TextBox, false);
            _alDisplayedColumns.Add(Columns.NAME);

            // _view must already be set here, because each setter calls SetHeaderIcons, which
            // reads _view.Columns. With all flags true, Type goes to 1, Address to 2, and Origin's
            // index 4 is clamped to 3, giving Name, Type, Address, Origin.
            bDisplayType = bDisplayTypeParam;
            bDisplayAddress = bDisplayAddressParam;
            bDisplayOrigin = bDisplayOriginParam;

            // Image 0 is the ascending arrow and image 1 the descending arrow; SetHeaderIcons
            // depends on these indexes.
            ImageList images = new ImageList();
            images.Images.Add(APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.InputAssistant.Resources.Ascending.ico"));
            images.Images.Add(APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.InputAssistant.Resources.Descending.ico"));
            view.SmallImageList = images;
        }

        /// <summary>
        /// Turning the flag on adds the column only when it is missing, and turning it off removes
        /// it if present; header icons are redrawn either way.
        /// </summary>
        public bool bDisplayOrigin
        {
            set
            {
                _bDisplayOrigin = value;

                if (_bDisplayOrigin)
                {
                    if (!this.IsColumnDisplayed(Columns.ORIGIN))
                    {
                        string stOrigin = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Origin");
                        // Index 4 is larger than the list can be before Origin is added, so
                        // InsertColumn clamps it and Origin always lands last.
                        this.InsertColumn(4, Columns.ORIGIN, stOrigin, HorizontalAlignment.Left,
                            new ItalicTextItemRenderer(_view), TextBoxTreeTableViewEditor.TextBox, false);
                    }
                }
                else
                {
                    RemoveColumn(Columns.ORIGIN);
                }

                SetHeaderIcons(_columnSorted, _bAcsending);
            }

            get
            {
                return _bDisplayOrigin;
            }
        }

        public bool bDisplayAddress
        {
            set
            {
                _bDisplayAddress = value;

                if (_bDisplayAddress)
                {
                    if (!this.IsColumnDisplayed(Columns.ADDRESS))
                    {
                        string stAddress = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Address");

                        // Requested at 2, right after Name and Type; if Type is hidden, the clamp
                        // puts Address at 1.
                        this.InsertColumn(2, Columns.ADDRESS, stAddress, HorizontalAlignment.Left,
                            new ItalicTextItemRenderer(_view), TextBoxTreeTableViewEditor.TextBox, false);
                    }
                }
                else
                {
                    RemoveColumn(Columns.ADDRESS);
                }

                SetHeaderIcons(_columnSorted, _bAcsending);
            }

            get
            {
                return _bDisplayAddress;
            }
        }

        public bool bDisplayType
        {
            set
            {
                _bDisplayType = value;

                if (_bDisplayType)
                {
                    if (!this.IsColumnDisplayed(Columns.TYPE))
                    {
                        string stType = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Type");
                        // Type is requested directly after Name.
                        this.InsertColumn(1, Columns.TYPE, stType, HorizontalAlignment.Left,
                            new ItalicTextItemRenderer(_view), TextBoxTreeTableViewEditor.TextBox, false);
                    }
                }
                else
                {
                    RemoveColumn(Columns.TYPE);
                }

                SetHeaderIcons(_columnSorted, _bAcsending);
            }

            get
            {
                return _bDisplayType;
            }
        }


        /// <summary>
        /// Inserts into the base model and the mirror list at the same index so the two stay
        /// aligned; an already shown column is ignored, and an index past the end is clamped to
        /// append.
        /// </summary>
        private void InsertColumn(int iIndex, Columns column, string stName, HorizontalAlignment alignment,
                    ITreeTableViewRenderer renderer, ITreeTableViewEditor editor,
                    bool bEditable)
        {
            if (_alDisplayedColumns.Contains(column))
            {
                return;
            }

            if (iIndex > _alDisplayedColumns.Count)
            {
                iIndex = _alDisplayedColumns.Count;
            }

            InsertColumn(iIndex, stName, alignment, renderer, editor, bEditable);

            _alDisplayedColumns.Insert(iIndex, column);
        }

        /// <summary>
        /// Uses the mirror's index for the base column, so both lists drop the same position.
        /// </summary>
        private void RemoveColumn(Columns column)
        {
            int nIndex = _alDisplayedColumns.IndexOf(column);
            if (nIndex >= 0 && nIndex < ColumnCount)
            {
                _alDisplayedColumns.Remove(column);
                base.RemoveColumn(nIndex);
            }
        }

        /// <summary>
        /// Returns -1 when the column is hidden; ItemComparer relies on this to detect a column it
        /// cannot sort by.
        /// </summary>
        public int GetColumnIndex(Columns column)
        {
            return _alDisplayedColumns.IndexOf(column);
        }

        private bool IsColumnDisplayed(Columns columns)
        {
            return _alDisplayedColumns.Contains(columns);
        }

        /// <summary>
        /// Out-of-range indexes map to NAME instead of throwing, so loops over view columns always
        /// get a value.
        /// </summary>
        private Columns GetColumn(int iColumnIndex)
        {
            if (iColumnIndex < 0 || iColumnIndex >= _alDisplayedColumns.Count)
            {
                return Columns.NAME;
            }
            else
            {
                return _alDisplayedColumns[iColumnIndex];
            }
        }

        /// <summary>
        /// Widths are only saved while model and view agree on the column count; otherwise index i
        /// could pair a width with the wrong column.
        /// </summary>
        public void SaveColumnWidths()
        {
            if (ColumnCount != _view.Columns.Count)
            {
                return;
            }

            for (int i = 0; i < ColumnCount; ++i)
            {
                OptionsHelper.SaveColumnWidth(GetColumn(i), _view.Columns[i].Width);
            }
        }

        /// <summary>
        /// A missing or non-positive saved width shares the view width, less 25, evenly; a
        /// 425-pixel view with 4 columns gives each column 100.
        /// </summary>
        public void RestoreColumnWidths()
        {
            for (int i = 0; i < ColumnCount; ++i)
            {
                int nWidth = OptionsHelper.ReadColumnWidth(GetColumn(i));
                if (nWidth > 0)
                {
                    _view.Columns[i].Width = nWidth;
                }
                else
                {
                    _view.Columns[i].Width = (_view.Width - 25) / _view.Columns.Count;
                }
            }
        }

        /// <summary>
        /// Sorts with an explicit direction, used when reapplying the saved sort; the choice is
        /// stored in OptionsHelper for later categories.
        /// </summary>
        public void Sort(Columns column, bool bAscending)
        {
            base.Sort(null, false, new ItemComparer(this, column, bAscending));
            _bAcsending = bAscending;
            _columnSorted = column;
            OptionsHelper.SortedColumn = column;
            OptionsHelper.SortAscending = bAscending;
            SetHeaderIcons(_columnSorted, _bAcsending);
        }

        /// <summary>
        /// Header-click sort: a new column always starts ascending, and clicking the sorted column
        /// again flips the direction.
        /// </summary>
        public void Sort(int iColumnIndex)
        {
            Columns column = this.GetColumn(iColumnIndex);
            bool bSort = (column != _columnSorted);
            bool bAscending = true;
            if (!bSort)
            {
                bAscending = !_bAcsending;
            }

            base.Sort(null, false, new ItemComparer(this, column, bAscending));
            _bAcsending = bAscending;
            _columnSorted = column;
            OptionsHelper.SortedColumn = _columnSorted;
            OptionsHelper.SortAscending = _bAcsending;
            SetHeaderIcons(_columnSorted, _bAcsending);
        }

        /// <summary>
        /// Shows the ascending or descending icon on the sorted column and clears the icon on all
        /// others, also centring their header text.
        /// </summary>
        public void SetHeaderIcons(Columns columnParam, bool bAscending)
        {
            for (int i = 0; i < _view.Columns.Count; i++)
            {
                if (GetColumn(i) == columnParam)
                {
                    if (bAscending)
                    {
                        _view.Columns[i].ImageIndex = 0;
                    }
                    else
                    {
                        _view.Columns[i].ImageIndex = 1;
                    }
                }
                else
                {
                    _view.Columns[i].ImageIndex = -1;
                    _view.Columns[i].TextAlign = HorizontalAlignment.Center;
                }
            }
        }

        

        /// <summary>
        /// Replaces all root rows with nodes for the category's items; a null category or null item
        /// array leaves the table empty.
        /// </summary>
        public void SetCategory(IInputAssistantCategory category, bool bStructuredView, InputAssistantScope assistantScope)
        {
            InputAssistantItemNode[] items = null;
            if (category != null)
            {
                if (category is IBuidInInputAssistantCategory)
                {
                    IBuidInInputAssistantCategory buildinCat = category as IBuidInInputAssistantCategory;
                    // The scope is assigned before GetItems so built-in categories list items for
                    // this scope.
                    buildinCat.AssistantScope = assistantScope;
                }
                IInputAssistantItem[] categoryItems = category.GetItems(bStructuredView, _nProjectHandle, _objectGuid);
                if (categoryItems != null)
                {
                    items = Array.ConvertAll<IInputAssistantItem, InputAssistantItemNode>(categoryItems,
                        delegate(IInputAssistantItem item)
                        {
                            return new InputAssistantItemNode(null, item, this);
                        });
                }
            }
            ITreeTableNode[] nodes = items;
            this.SetRootNodes(nodes);

            // Only IInputAssistantCategory2 categories that report Sorted keep their own order;
            // all others are sorted without a comparer, so the nodes' IComparable name order can
            // apply.
            if (category is IInputAssistantCategory2)
            {
                if (!(category as IInputAssistantCategory2).Sorted)
                {
                    this.Sort(null, false, null);
                }
            }
            else
            {
                this.Sort(null, false, null);
            }

            // Name ascending is treated as the default and is not re-sorted; any other saved
            // column or direction is reapplied through the ItemComparer.
            Columns columnSorted = OptionsHelper.SortedColumn;
            bool bAscending = OptionsHelper.SortAscending;
            if (columnSorted != Columns.NAME || bAscending != true)
            {
                this.Sort(columnSorted, bAscending);
            }
        }

        /// <summary>
        ///		Finds the path to an item with the given path 
        ///     of variable names.
        /// </summary>
        /// <param name="stItemPathToSelect">the path to find</param>
        /// <returns>an array with item nodes for each item</returns>
        internal InputAssistantItemNode[] FindItemNodePath(IEnumerable<string> stItemPathToSelect)
        {
            // Each element names the next level down; the result runs from the root row to the
            // last matched row, or is null if any level fails.
            string[] nameArray = stItemPathToSelect.ToArray();
            List<InputAssistantItemNode> itemNodes = new List<InputAssistantItemNode>();
            if (!FindItemNodePath(itemNodes, null, nameArray, 0))
            {
                return null;
            }

            return itemNodes.ToArray();
        }

        /// <summary>
        /// Searches the whole tree for one qualified name; any exception, including exceeding the
        /// depth limit, gives null.
        /// </summary>
        public InputAssistantItemNode[] FindItemNodePath(string stQualifiedName)
        {
            try
            {
                return FindItemNodePath(null, stQualifiedName, 0);
            }
            catch (Exception)
            {

                return null;
            }
        }

        /// <summary>
        /// At each level it checks all direct children first and only then recurses into each child
        /// in turn, so a shallower match wins over a deeper one. Depths beyond 6 throw, which the
        /// public overload turns into null.
        /// </summary>
        private InputAssistantItemNode[] FindItemNodePath(InputAssistantItemNode node, string stQualifiedName, int nDepth)
        {
            if (nDepth > 6)
            {
                throw new ArgumentNullException("nDepth");
            }

            // A null node means the search starts at the model's Sentinel, whose children are the
            // root rows.
            ITreeTableNode parent = node == null ? Sentinel : node;
            Debug.Assert(parent != null);
            int nChildCount = parent.ChildCount;
            for (int iChildNode = 0; iChildNode < nChildCount; ++iChildNode)
            {
                InputAssistantItemNode child = parent.GetChild(iChildNode) as InputAssistantItemNode;

                // Reading ChildCount and GetChild makes each visited node load its children.
                if (child.Item.QualifiedName == stQualifiedName)
                {
                    return GetPath(child);
                }
            }

            for (int iChildNode = 0; iChildNode < nChildCount; ++iChildNode)
            {
                InputAssistantItemNode child = parent.GetChild(iChildNode) as InputAssistantItemNode;
                InputAssistantItemNode[] childPath = FindItemNodePath(child, stQualifiedName, nDepth + 1);
                if (childPath != null)
                {
                    return childPath;
                }
            }

            return null;
        }

        private bool FindItemNodePath(List<InputAssistantItemNode> lstNodesOnPath, InputAssistantItemNode node, string[] stQualifiedNames, int nDepth)
        {
            bool bChildFound = false;
            // All names have been matched, so the path collected so far is complete.
            if (stQualifiedNames.Length == nDepth)
            {
                return true;
            }

            if (stQualifiedNames.Length < nDepth)
            {
                return false;
            }

            ITreeTableNode parent = node != null ? node : Sentinel;
            Debug.Assert(parent != null);
            int nChildCount = parent.ChildCount;
            // First pass matches the current name against QualifiedName; the first match is
            // followed and the loop stops.
            for (int iChildNode = 0; iChildNode < nChildCount; ++iChildNode)
            {
                InputAssistantItemNode child = parent.GetChild(iChildNode) as InputAssistantItemNode;

                if (child.Item.QualifiedName == stQualifiedNames[nDepth])
                {
                    lstNodesOnPath.Add(child);
                    bChildFound = true;
                    if (!FindItemNodePath(lstNodesOnPath, child, stQualifiedNames, nDepth + 1))
                    {
                        // A failed deeper match ends the whole search with false instead of trying
                        // other siblings.
                        return false;
                    }
                    
                    break;
                }
            }

            // Second pass runs only when no QualifiedName matched and falls back to the plain
            // Name; for names "a" then "b", a root named "a" is accepted and its children are then
            // searched for "b".
            for (int iChildNode = 0; !bChildFound && iChildNode < nChildCount; ++iChildNode)
            {
                InputAssistantItemNode child = parent.GetChild(iChildNode) as InputAssistantItemNode;

                bChildFound = (child.Item.Name == stQualifiedNames[nDepth]);
                if (bChildFound)
                {
                    lstNodesOnPath.Add(child);
                    if (!FindItemNodePath(lstNodesOnPath, child, stQualifiedNames, nDepth + 1))
                    {
                        return false;
                    }
                }
            }

            // False here means no child at this level matched by either rule.
            return bChildFound;
        }

        /// <summary>
        /// Climbs Parent links and inserts each ancestor at the front, so the array runs from root
        /// row to the given node.
        /// </summary>
        private static InputAssistantItemNode[] GetPath(InputAssistantItemNode node)
        {
            Debug.Assert(node != null);
            LList<InputAssistantItemNode> path = new LList<InputAssistantItemNode>();
            path.Insert(0, node);
            while (node.Parent != null)
            {
                path.Insert(0, node.Parent as InputAssistantItemNode);
                node = node.Parent as InputAssistantItemNode;
            }
            InputAssistantItemNode[] result = new InputAssistantItemNode[path.Count];
            path.CopyTo(result);
            return result;
        }
    }
}
