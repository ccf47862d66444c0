/*
 * Combo box editor for a cell holding an attached element location. Each edit starts by asking the
 * provider for the locations allowed for that node, and the current value is preselected by
 * matching its location against those items. BeginEdit must run before GetIndexToSelect, since the
 * item list is filled there.
 */
using System.Collections.Generic;

using Forms = System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.VisualEditor.Wizards.Common
{
    internal sealed class AttachedElementLocationComboBoxTreeTableViewEditor : 
        IconComboBoxTreeTableViewEditor
    {
        private IElementLocationProvider _elementLocationProvider;
        /// <summary>
        /// Holds the item list of the current edit; GetIndexToSelect searches it.
        /// </summary>
        private List<IconComboBoxItem> _lstToUse;

        internal AttachedElementLocationComboBoxTreeTableViewEditor(
            IElementLocationProvider elementLocationProvider) : 
            base(new List<IconComboBoxItem>())
        {
            _elementLocationProvider = elementLocationProvider;
        }

        public override Forms.Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            _lstToUse = _elementLocationProvider.GetPossibleLocations(node);
            this.Items = _lstToUse.ToArray();


            return base.BeginEdit(node, nColumnIndex, cImmediate, ref bEditComplete);
        }

        public override int GetIndexToSelect(object value)
        {
            // Matches on the Location of each item's tag and skips items whose tag is not a
            // location description. Other value types are handled by the base editor.
            if (value is AttachedElementLocationDescription)
            {
                AttachedElementLocationDescription aldValue = (AttachedElementLocationDescription)value;
                bool bIdentifierFound = false;
                int result = 0;
                while (!bIdentifierFound && result < _lstToUse.Count)
                {
                    AttachedElementLocationDescription ald = _lstToUse[result].Tag as AttachedElementLocationDescription;
                    if (null != ald)
                    {
                        bIdentifierFound = ald.Location == aldValue.Location;
                    }
                    if (!bIdentifierFound)
                    {
                        result++;
                    }
                }
                if (!bIdentifierFound)
                {
                    //First item is "undefined" option.
                    result = 0;
                }

                return result;
            }
            else
            {
                return base.GetIndexToSelect(value);
            }
        }
    }
}
