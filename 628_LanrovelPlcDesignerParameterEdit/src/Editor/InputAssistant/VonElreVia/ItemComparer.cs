/*
 * Orders input assistant item nodes for sorting by the text of one chosen column, ascending or
 * descending. Compare takes each node's item from cell 0 and picks its name, address, type or
 * origin string according to the column, and null strings count as empty. A pair can't be compared
 * when an argument isn't a node, the column isn't in the model, or an item lacks the needed
 * interface. In those cases it returns 0 and leaves that pair's order to the sort.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;

namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.InputAssistant.VonElreVia
{
    /// <summary>
    /// IComparer for InputAssistantItemNodes.
    /// </summary>
    class ItemComparer : IComparer
    {
        private InputAssistantItemModel _model;
        private InputAssistantItemModel.Columns _column;
        private bool _bAscending = true;

        public ItemComparer(InputAssistantItemModel model, InputAssistantItemModel.Columns column, bool bAscending)
        {
            _model = model;
            _column = column;
            _bAscending = bAscending;
        }

        #region IComparer Members

        public int Compare(object o1, object o2)
        {
            InputAssistantItemNode iain1 = o1 as InputAssistantItemNode;
            InputAssistantItemNode iain2 = o2 as InputAssistantItemNode;
            if (iain1 != null && iain2 != null)
            {
                // The index only confirms the column is present in the model; the item itself is
                // always read from cell 0.
                int nIndex = _model.GetColumnIndex(_column);
                if (nIndex >= 0 && nIndex < _model.ColumnCount)
                {
                    IInputAssistantItem5 iai1 = iain1.GetValue(0) as IInputAssistantItem5;
                    IInputAssistantItem5 iai2 = iain2.GetValue(0) as IInputAssistantItem5;
                    if (iai1 != null && iai2 != null)
                    {
                        string st1 = string.Empty;
                        string st2 = string.Empty;
                        // Columns other than these four leave both strings empty, so every pair
                        // compares equal.
                        switch (_column)
                        {
                            case InputAssistantItemModel.Columns.NAME:
                                st1 = iai1.Name;
                                st2 = iai2.Name;
                                break;
                            case InputAssistantItemModel.Columns.ADDRESS:
                                if (iai1.Address != null)
                                    st1 = iai1.Address.ToString();
                                if (iai2.Address != null)
                                    st2 = iai2.Address.ToString();
                                break;
                            case InputAssistantItemModel.Columns.TYPE:
                                st1 = iai1.Type;
                                st2 = iai2.Type;
                                break;
                            case InputAssistantItemModel.Columns.ORIGIN:
                                st1 = iai1.Origin;
                                st2 = iai2.Origin;
                                break;
                        }
                        // Example: in ascending order, an item with no address sorts before one
                        // with address "10", because "" compares less than any non-empty string.
                        if (st1 == null)
                            st1 = string.Empty;
                        if (st2 == null)
                            st2 = string.Empty;
                        // Descending swaps the operands rather than negating the result;
                        // string.CompareTo uses the current culture's rules.
                        if (_bAscending)
                            return st1.CompareTo(st2);
                        else
                            return st2.CompareTo(st1);
                    }
                    return 0;
                }
                return 0;
            }
            return 0;
        }

        #endregion
    }
}
