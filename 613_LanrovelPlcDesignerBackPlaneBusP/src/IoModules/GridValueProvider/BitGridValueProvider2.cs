/*
 * Shows one bit of an integer parameter in a DataGridViewCell as one of two texts. The constructor
 * computes a mask from the bit number. For editable cells, it also builds a drop-down list holding
 * the two texts, tagged with the cell. GetValueString picks value1Text when the masked bit is set
 * and value0Text otherwise.
 */
namespace Lanrovel.PlcDesigner.BackPlaneBus.Plugin.IoModules.GridValueProvider {
    using System;
    using System.Windows.Forms;

    internal class BitGridValueProvider2 : BaseGridValueProvider2 {
        readonly String value0Text;
        readonly String value1Text;
        readonly int bitMask;

        /// <summary>
        /// Erstellt einen Provider für ein Bitfeld (Dropbox mit den Werten value0Text upd value1Text)
        /// </summary>
        /// <param name="bit">Nummer des Bitfeldes</param>
        public BitGridValueProvider2(DataGridViewCell cell, ISliceEditorHost2 parameterHost,
                                    Int64 parameterID, int bit, String value0Text, String value1Text)
            : base(cell, parameterHost, parameterID) {
            this.value0Text = value0Text;
            this.value1Text = value1Text;
            // The mask is 1 shifted left bit times, for example bit 2 gives 4, and a bit of 0 or
            // less leaves 1.
            this.bitMask = 1;
            for (int n = 0; n < bit; n++) {
                this.bitMask <<= 1;
            }

            if (!cell.ReadOnly) {
                var dropBox = new ComboBox();
                dropBox.DropDownStyle = ComboBoxStyle.DropDownList;
                dropBox.Items.Add(value0Text);
                dropBox.Items.Add(value1Text);
                dropBox.Tag = cell;
            }
        }

        protected override string GetValueString(ParameterValue parameterValue) {
            if (parameterValue == null || parameterValue.Value == null) {
                return "null";
            } else {
                try {
                    // A value that cannot be converted shows "null" instead of either text.
                    if ((Convert.ToInt32(parameterValue.Value) & this.bitMask) != 0) {
                        return value1Text;
                    } else {
                        return value0Text;
                    }
                } catch {
                    return "null";
                }
            }
        }
    }
}
