using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.ProfinetIO.Data;

namespace _3S.ElreVia.ProfinetIO.ConfigControls
{
    /// <summary>
    /// Editor-Control for the MRP domain
    /// </summary>
    internal class MRPDomainSelectorEditor : ITreeTableViewEditor
    {
        /// <summary>
        /// Create ComboBox which is displayed as the node is edited
        /// </summary>
        /// <param name="node"></param>
        /// <param name="nColumnIndex"></param>
        /// <param name="cImmediate"></param>
        /// <param name="bEditComplete">Sets to true if the edit operation is completed</param>
        /// <returns></returns>
        public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            // Without a view there is no place to put the control, so no edit is started.
            if (node.View == null)
            {
                return null;
            }
            MRPConfigInstanceViewNode model = node.View.GetModelNode(node) as MRPConfigInstanceViewNode;
            if (model != null)
            {
                TreeTableView v = node.View;

                // DataGridView oder TreeView / Excel like editing
                ComboBox comboBox = new ComboBox();
                comboBox.BackColor = v.BackColor;
                comboBox.Bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Text);
                comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                comboBox.Font = v.Font;
                comboBox.ForeColor = v.ForeColor;
                comboBox.IntegralHeight = true;
                comboBox.Sorted = false;

                List<MRPDomainItem> domains = model.configController.viewModel.DomainItems;
                List<KeyValuePair<MRPDomainItem, string>> pairs = new List<KeyValuePair<MRPDomainItem, string>>();
                // The first entry is a new unnamed domain shown as a blank line, so the list can
                // display "no domain"; choosing it is rejected in AcceptEdit.
                pairs.Add(new KeyValuePair<MRPDomainItem, string>(new MRPDomainItem(), string.Empty));
                foreach(MRPDomainItem item in domains)
                {
                    pairs.Add(new KeyValuePair<MRPDomainItem, string>(item, item.name));
                }
                    
                comboBox.DataSource = pairs;
                comboBox.DisplayMember = "Value";
                comboBox.ValueMember = "Key";
                // A fresh binding context lets the data source bind before the combo box has a
                // parent form, which SelectedValue needs.
                comboBox.BindingContext = new BindingContext();

                // Selection matches by the domain item itself, so the current domain must be one
                // of the listed items to appear selected.
                comboBox.SelectedValue = model.instanceItem.domainItem;
                return comboBox;
            }
            return null;
        }

        /// <summary>
        /// Get changed node data from the editor control
        /// </summary>
        /// <param name="node"></param>
        /// <param name="control"></param>
        /// <returns></returns>
        public Object AcceptEdit(TreeTableViewNode node, Control control)
        {
            MRPConfigInstanceViewNode model = node.View.GetModelNode(node) as MRPConfigInstanceViewNode;
            if ((model != null) && (control is ComboBox))
            {
                ComboBox comboBox = control as ComboBox;
                // A null SelectedValue means no entry is selected and rejects the new value.
                MRPDomainItem domain = (MRPDomainItem)comboBox.SelectedValue;
                // Name==Empty is invalid and will reject the new value
                if (domain != null && !string.IsNullOrEmpty(domain.name))
                {
                    // Returning null for the blank entry makes the node's SetValue ignore the
                    // edit, so the domain is kept.
                    return domain;
                }
            }
            return null;
        }

        /// <summary>
        /// Indicates if the control starts a new edit session with one mouse click
        /// </summary>
        /// <param name="node"></param>
        /// <param name="nColumnIndex"></param>
        /// <returns></returns>
        public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            return true;
        }
    }

}
