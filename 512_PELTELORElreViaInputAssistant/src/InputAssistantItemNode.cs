/*
 * Wraps one input-assistant item as a table row whose children are built on first use from the
 * item's own GetItems. The first call to ChildCount, GetChild, GetIndex or SwapChildren fills and
 * caches the child array, and that array is then passed to Fun.StableSort. Column 0 returns the
 * item itself; other columns are chosen by comparing the model's localized header text with the
 * Origin and Address names, and any other column shows the item type. Every node keeps its parent
 * and model, so InputAssistantItemModel can walk paths upward and read column headers.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.InputAssistant
{
    internal class InputAssistantItemNode : ITreeTableNode, IComparable
    {
        IInputAssistantItem _item;
        InputAssistantItemNode _parent;
        InputAssistantItemNode[] _children;
        InputAssistantItemModel _model;

        /// <summary>
        /// A null item or a null model both throw, with the exception naming item in either case; a
        /// null parent marks a root row.
        /// </summary>
        public InputAssistantItemNode(InputAssistantItemNode parent, IInputAssistantItem item,
                InputAssistantItemModel model)
        {
            if (item == null || model == null)
            {
                throw new ArgumentNullException("item");
            }
        
            _item = item;
            _parent = parent;
            _model = model;
        }

        public IInputAssistantItem Item
        {
            get
            {
                return _item;
            }
        }

        #region ITreeTableNode Members

        /// <summary>
        /// Asking whether children exist loads them, so this can call the item's GetItems.
        /// </summary>
        public bool HasChildren
        {
            get
            {
                return this.ChildCount > 0;
            }
        }

        public int ChildCount
        {
            get
            {
                FillChildren();
                return _children.Length;
            }
        }

        /// <summary>
        /// Column 0 returns the item object itself, which ItemComparer casts back to
        /// IInputAssistantItem5.
        /// </summary>
        public object GetValue(int nColumnIndex)
        {
            if (nColumnIndex == 0)
            {
                return _item;
            }

            string stOrigin = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Origin");
            string stAddress = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Address");

            // Columns are identified by header text, so the Origin or Address values appear only
            // while the header matches the localized string exactly.
            if (_model.GetColumnName(nColumnIndex) == stOrigin)
            {
                IInputAssistantItem3 item3 = _item as IInputAssistantItem3;
                if (item3 != null && item3.Origin != null)
                {
                    return (item3.Origin);
                }
                return string.Empty;
            }

            if (_model.GetColumnName(nColumnIndex) == stAddress)
            {
                IInputAssistantItem5 item5 = _item as IInputAssistantItem5;
                if (item5 != null && item5.Address != null)
                {
                    return item5.Address.ToString();
                }
                return string.Empty;
            }

            // Any column that is neither Origin nor Address, such as Type, falls back to the item
            // type or an empty string.
            if (!String.IsNullOrEmpty(_item.Type))
            {
                return (_item.Type);
            }

            return string.Empty;
        }

        public void SetValue(int nColumnIndex, object value)
        {
            throw new InvalidOperationException();
        }

        public int GetIndex(ITreeTableNode node)
        {
            FillChildren();
            // Returns -1 when the node is not a direct child.
            return Array.IndexOf(_children, node);
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            FillChildren();
            // Swaps positions in the cached array only; indexes outside it throw.
            InputAssistantItemNode temp = _children[nIndex1];
            _children[nIndex1] = _children[nIndex2];
            _children[nIndex2] = temp;
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            FillChildren();
            return _children[nIndex];
        }

        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        public ITreeTableNode Parent
        {
            get
            {
                return _parent;
            }
        }

        /// <summary>
        /// Loads once: after the first call _children is never null, so later calls reuse the same
        /// nodes and do not call GetItems again. No items give an empty array rather than null.
        /// </summary>
        private void FillChildren()
        {
            if (_children == null)
            {
                IInputAssistantItem[] items = _item.GetItems();
                if (items != null && items.Length > 0)
                {
                    _children = new InputAssistantItemNode[items.Length];
                    for (int i = 0; i < items.Length; i++)
                    {
                        _children[i] = new InputAssistantItemNode(this, items[i], _model);
                    }
                }
                else
                {
                    _children = new InputAssistantItemNode[0];
                }
                Fun.StableSort(_children);
            }
        }

        #endregion

        #region Additional IInputAssistantItem Members

        /// <summary>
        /// Orders by item name with string.CompareTo; the argument must be another
        /// InputAssistantItemNode.
        /// </summary>
        public int CompareTo(object obj)
        {
            string st1 = _item.Name;
            string st2 = ((InputAssistantItemNode)obj)._item.Name;

            return st1.CompareTo(st2);
        }

        #endregion

        #region Additional InputAssistantItemNode Members

        /// <summary>
        /// Checks only children that are already loaded and compares by reference; it never
        /// triggers loading, so an unloaded node reports false.
        /// </summary>
        public bool HasChildItem(IInputAssistantItem item)
        {
            if (_children != null)
            {
                foreach (InputAssistantItemNode child in _children)
                {
                    if (child.Item == item)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        #endregion
    }
}
