/*
 * Two table-cell helpers for the conversion table. The combo editor finds which of its fixed items
 * matches a given item by display text. The renderer returns a fixed width for cells whose text is
 * empty. The editor copies every item's text once, in the same order as the items passed to its
 * base, so a position in that copy is also a position in the base list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.UnitConversionEditor.ConversionTable
{
    internal sealed class ConversionTypeComboBoxTreeTableViewEditor : IconComboBoxTreeTableViewEditor
    {
        /// <summary>
        /// Item texts in constructor order, so index i here names the same entry as item i of the
        /// base editor's list.
        /// </summary>
        private string[] _stComboItems;

        internal ConversionTypeComboBoxTreeTableViewEditor(List<IconComboBoxItem> comboBoxItems)
            : base(comboBoxItems)
        {
            _stComboItems = new string[comboBoxItems.Count];

            for (int i = 0; i < comboBoxItems.Count; i++)
            {
                _stComboItems[i] = comboBoxItems[i].Text;
            }
        }

        /// <summary>
        /// Linear search that stops at the first equal text. For example, with texts "A", "B", "C"
        /// and a value whose Text is "B", the result is 1. It returns -1 for null, for a value that
        /// is not an IconComboBoxItem, for an empty text, or when no text matches.
        /// </summary>
        public override int GetIndexToSelect(object value)
        {
            int nResult = -1;
            if (value != null && value is IconComboBoxItem)
            {
                int i = 0;
                bool bFounded = false;

                IconComboBoxItem item = value as IconComboBoxItem;

                if (!string.IsNullOrEmpty(item.Text))
                {
                    string stRefConversion = item.Text;
                    while (i < _stComboItems.Length && !bFounded)
                    {
                        if (stRefConversion.Equals(_stComboItems[i]))
                        {
                            bFounded = true;
                            nResult = i;
                        }
                        else
                            i++;
                    }
                }
            }
            return nResult;
        }
    }

    public class OwnFixedChoiceRenderer : FixedChoiceTreeTableViewRenderer
    {
        private int _nPreferredWidth;

        public OwnFixedChoiceRenderer(System.Collections.ICollection items, int nPreferredWidth)
            : base(items)
        {
            _nPreferredWidth = nPreferredWidth;
        }

        public override int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if (node == null)
                throw new ArgumentNullException("node");
            if (g == null)
                throw new ArgumentNullException("g");
            if (node.View == null)
                throw new ArgumentException("The node is not associated with a view.");

            // The stored width replaces the measured one only when the cell shows no text and the
            // width is zero or more. A negative width, such as -1, always falls back to the base
            // measurement.
            if (string.IsNullOrEmpty(ConvertToString(node.CellValues[nColumnIndex])) && _nPreferredWidth >= 0)
                return _nPreferredWidth;
            else
                return base.GetPreferredWidth(node, nColumnIndex, g);
        }
    }
}
