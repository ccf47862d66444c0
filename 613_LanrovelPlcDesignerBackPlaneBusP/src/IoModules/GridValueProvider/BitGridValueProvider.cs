/*
 * Shows and edits one bit of an integer parameter in a table cell as one of two texts. The
 * constructor turns the bit number into a mask. For editable cells, it also installs a two-choice
 * renderer and editor and listens for value changes. On a change, the handler sets or clears the
 * bit in the current whole value and writes the result through the host. GetValueString does the
 * reverse and picks the text by testing the bit.
 */
namespace Lanrovel.PlcDesigner.BackPlaneBus.Plugin.IoModules.GridValueProvider {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows.Forms;

    using PELTELOR.ElreVia.Controls.Controls;
    using PELTELOR.ElreVia.Core;

    internal class BitGridValueProvider : BaseGridValueProvider {
        /// <summary>
        /// Index 0 is the text for a cleared bit, and index 1 is the text for a set bit.
        /// </summary>
        readonly List<String> values;
        readonly int bitMask;

        public BitGridValueProvider(TableCell cell, ISliceEditorHost parameterHost,
                                    Int64 parameterID, int bit, String value0Text, String value1Text)
            : base(cell, parameterHost, parameterID) {
            values = new List<string> { value0Text, value1Text };
            this.bitMask = 1;
            // Shifts 1 left bit times: bit 3 gives 8, and a bit of 0 or less leaves 1.
            for (int n = 0; n < bit; n++) {
                this.bitMask <<= 1;
            }
            if (!cell.NoEdit) {
                cell.Renderer = new CustomFixedChoiceTableCellRenderer(values, HorizontalAlignment.Left);
                cell.Editor = new CustomFixedChoiceTableCellEditor(values);
                cell.PropertyChanged += CellValueChanged;
            }
        }

        void CellValueChanged(Object sender, PropertyChangedEventArgs e) {
            if (e.PropertyName.Equals("Value")) {
                // Edits are ignored while the online reading reports an error.
                if (StoredOnlineValue != null && StoredOnlineValue.Error) return;
                try {
                    TableCell cell = (TableCell)sender;
                    Int32 valueToConvert;
                    if (StoredOnlineValue != null) {
                        // The bit is merged into the online value when one is stored, otherwise
                        // into the host's value.
                        valueToConvert = Convert.ToInt32(StoredOnlineValue.Value);
                    } else {
                        valueToConvert = Convert.ToInt32(parameterHost.GetParameterValue(ParameterId));
                    }
                    Boolean bitValue = true;
                    // Only an exact match with the cleared-bit text clears the bit, and any other
                    // cell text sets it.
                    if (values[0].Equals(cell.Value as string)) {
                        bitValue = false;
                    }
                    if (bitValue) {
                        valueToConvert |= bitMask;
                    } else {
                        valueToConvert &= ~bitMask;
                    }
                    // Only bytes[0] is sent, which is the low byte on little-endian machines.
                    // Example: current value 5, bit 1 chosen as set, gives 5 | 2 = 7, sent as byte
                    // 7.
                    byte[] bytes = BitConverter.GetBytes(valueToConvert);
                    if (StoredOnlineValue != null) {
                        // Updating the stored reading lets the online display format the newly
                        // written byte.
                        StoredOnlineValue.Value = bytes[0];
                    }
                    parameterHost.WriteParameterValue(this, new ParameterValue(ParameterId, bytes[0]));
                } catch (Exception exc) {
                    ((IMessageService3)SystemInstances.Engine.MessageService).Error("Sorry, an error occurs.\n\n" + exc.Message, "Lanrovel.PLCDesigner3.CPC200Slice.CellValueChanged", new object[0]);
                }
            }
        }

        protected override string GetValueString(ParameterValue parameterValue) {
            if (parameterValue == null || parameterValue.Value == null) {
                return "null";
            } else {
                try {
                    // Any non-zero masked result counts as set, and values that cannot be
                    // converted show "null".
                    if ((Convert.ToInt32(parameterValue.Value) & this.bitMask) != 0) {
                        return values[1];
                    } else {
                        return values[0];
                    }
                } catch {
                    return "null";
                }
            }
        }
    }
}
