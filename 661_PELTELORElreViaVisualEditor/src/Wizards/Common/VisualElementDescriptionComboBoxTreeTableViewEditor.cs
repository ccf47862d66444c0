/*
 * Combo box editor for a cell holding a visual element description. Each edit loads the element
 * types the provider allows for that node, and the current value is preselected by comparing IEC
 * type names. BeginEdit must run before GetIndexToSelect, since it fills the list searched there.
 */
using System.Collections.Generic;

using Forms = System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.VisualEditor.Wizards.Common
{
    internal sealed class VisualElementDescriptionComboBoxTreeTableViewEditor : IconComboBoxTreeTableViewEditor
    {
        private IVisualElementDescriptionProvider _visualElementDescriptionProvider;

        private List<IconComboBoxItem> _lstToUse;

        internal VisualElementDescriptionComboBoxTreeTableViewEditor(IVisualElementDescriptionProvider visualElementDescriptionProvider)
            : base(new List<IconComboBoxItem>())
        {
            _visualElementDescriptionProvider = visualElementDescriptionProvider;
        }

        public override Forms.Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            _lstToUse = _visualElementDescriptionProvider.GetPossibleVisualElements(node);
            this.Items = _lstToUse.ToArray();

            return base.BeginEdit(node, nColumnIndex, cImmediate, ref bEditComplete);
        }

        public override int GetIndexToSelect(object value)
        {
            int result = 0;
            
            // Other value types are handled by the base editor.
            if (value is VisualElementDescription)
            {
                VisualElementDescription vedValue = (VisualElementDescription)value;
                bool bIdentifierFound = false;
                while (!bIdentifierFound && result < _lstToUse.Count)
                {
                    // Items whose tag is not a description are skipped, and the type names are
                    // compared case-sensitively.
                    VisualElementDescription ved = _lstToUse[result].Tag as VisualElementDescription;
                    if (null != ved)
                    {
                        bIdentifierFound = ved.IECTypeName.Equals(vedValue.IECTypeName);
                    }
                    if (!bIdentifierFound)
                    {
                        result++;
                    }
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
