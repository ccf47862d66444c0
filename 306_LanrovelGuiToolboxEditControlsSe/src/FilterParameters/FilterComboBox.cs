using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace Lanrovel.GuiToolbox.EditControls.FilterParameters
{
    /// <summary>
    /// A drop-down list of the parameter filters; the texts come from FilterComboBox.resx, one per
    /// FilterTypes name.
    /// </summary>
    public class FilterComboBox : UserControl
    {
        private static readonly FilterTypes[] Filters = { FilterTypes.All, FilterTypes.InfoSettings, FilterTypes.Read, FilterTypes.Write, FilterTypes.ReadWrite };

        private readonly ComboBox comboBox;

        public FilterComboBox()
        {
            var resources = new ComponentResourceManager(typeof(FilterComboBox));
            comboBox = new ComboBox { Dock = DockStyle.Fill, DropDownStyle = ComboBoxStyle.DropDownList };
            comboBox.Items.AddRange(Filters.Select(filter => (object)resources.GetString(filter.ToString())).ToArray());
            comboBox.SelectedIndexChanged += (sender, args) => FilterSelectedIndexChanged?.Invoke(this, args);
            Controls.Add(comboBox);
            Height = comboBox.Height;
        }

        public event EventHandler FilterSelectedIndexChanged;

        /// <summary>
        /// The selected filter; None while nothing is selected. Setting a value that is not in the
        /// list clears the selection.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public FilterTypes FilterSelectedValue
        {
            get { return comboBox.SelectedIndex < 0 ? FilterTypes.None : Filters[comboBox.SelectedIndex]; }
            set { comboBox.SelectedIndex = Array.IndexOf(Filters, value); }
        }

        /// <summary>
        /// The text of the selected filter as the list shows it.
        /// </summary>
        [Browsable(false)]
        public string FilterSelection
        {
            get { return comboBox.Text; }
        }
    }
}
