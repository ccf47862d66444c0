/*
 * General table-cell provider for one parameter that shows its value and, for editable cells,
 * writes edits back to the host. InitCellEdit picks the editor: a fixed-choice list when the host
 * supplies enumeration texts, a numeric range editor when it supplies a base type with limits,
 * otherwise the cell's existing editor. CellValueChanged turns an edit into a raw value and sends
 * it through WriteParameterValue, using an enumeration lookup or a range check plus factor
 * scaling. GetValueString applies the inverse mapping for display. The optional factor multiplies
 * written values by numerator/denominator and displayed values by denominator/numerator.
 */
namespace Lanrovel.PlcDesigner.BackPlaneBus.Plugin.IoModules.GridValueProvider {
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;

    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Controls.Controls;
    using System.Linq;

    internal class DefaultGridValueProvider : BaseGridValueProvider {
        /// <summary>
        /// Set when the host returned enumeration texts; display and writes then go through
        /// text-to-raw lookups.
        /// </summary>
        bool isEnumerartion;
        /// <summary>
        /// Only the factor constructor sets this. Without it, MultiplyValueWithFactor returns its
        /// input unchanged.
        /// </summary>
        Boolean withFactor;
        /// <summary>
        /// Set when the host reported range limits, so that writes are range-checked.
        /// </summary>
        Boolean RangedValueCell;
        /// <summary>
        /// Visible parameter name used in the out-of-range warning, fetched only for editable
        /// cells.
        /// </summary>
        String parName;
        /// <summary>
        /// Stored value = entered value × numerator / denominator, and the display uses the inverse
        /// ratio.
        /// </summary>
        protected int factorNumerator = 1;
        protected int factorDenominator = 1;

        public DefaultGridValueProvider(TableCell cell, ISliceEditorHost parameterHost, Int64 parameterID)
            : base(cell, parameterHost, parameterID) {
            // The base constructor has already stored parameterHost, which InitCellEdit uses.
            InitCellEdit(cell, parameterHost, parameterID);
        }

        public DefaultGridValueProvider(TableCell cell, ISliceEditorHost parameterHost, Int64 parameterID,
                                        int factorNumerator, int factorDenominator)
            : base(cell, parameterHost, parameterID) {
            // The factors and withFactor are set before InitCellEdit, so edits handled later use
            // them.
            this.factorNumerator = factorNumerator;
            this.factorDenominator = factorDenominator;

            this.withFactor = true;
            InitCellEdit(cell, parameterHost, parameterID);
        }

        void InitCellEdit(TableCell cell, ISliceEditorHost parameterHost, Int64 parameterID) {
            // Read-only cells get no editor, no tag and no change handler.
            if (!cell.NoEdit) {
                parName = this.parameterHost.GetParameterVisibleName(parameterID);
                var enumerations = this.parameterHost.GetParameterEnumerations(parameterID);
                if (enumerations != null) {
                    // Duplicate texts are removed before the choice list is built.
                    enumerations = enumerations.Distinct().ToArray();
                    isEnumerartion = true;
                    cell.Renderer = new CustomFixedChoiceTableCellRenderer(enumerations, HorizontalAlignment.Left);
                    cell.Editor = new CustomFixedChoiceTableCellEditor(enumerations);
                } else {
                    String baseType = String.Empty;
                    String min = String.Empty;
                    String max = String.Empty;
                    if (this.parameterHost.GetParameterRangeTypeValues(parameterID, out baseType, out min, out max)) {
                        RangedValueCell = true;
                        cell.Renderer = new NumericRangeTableCellRenderer("0", HorizontalAlignment.Left);
                        Int64 minValue, maxValue;
                        // Converts the host's min and max strings into the Int64 limits the
                        // numeric editor takes.
                        Common.GetRangeEditorLimits(min, max, out minValue, out maxValue);
                        cell.Editor = new GridTreeViewSample.NumericRangeTableCellEditor(baseType,
                                                                                                minValue, maxValue, 1, 0, false, "0");

                    }
                }
                // The ID in Tag lets ValidateTextboxValue look up the range again.
                cell.Tag = parameterID;
                cell.PropertyChanged += CellValueChanged;
            }
        }

        void CellValueChanged(Object sender, PropertyChangedEventArgs e) {
            if (e.PropertyName.Equals("Value")) {
                var cell = sender as TableCell;
                // Only changes in column 1 are handled.
                if (cell.Column != 1) return;
                // Edits are dropped while the online reading reports an error.
                if (StoredOnlineValue != null && StoredOnlineValue.Error) return;
                try {
                    Object valueToSend;
                    if (isEnumerartion) {
                        String currentValue = parameterHost.GetParameterValue(ParameterId);

                        String selectedValueEnumerationText = cell.Value as String;
                        String selectedValueRawValue = parameterHost.GetEnumerationValue(ParameterId, selectedValueEnumerationText);
                        // Writes only when the selected text maps to a raw value that differs from
                        // the host's current one. A text without a raw value (null) writes
                        // nothing.
                        if (currentValue != selectedValueRawValue && selectedValueRawValue != null) {
                            valueToSend = selectedValueRawValue;
                            WriteParameterValue(new ParameterValue(ParameterId, valueToSend));
                        }
                    } else if (RangedValueCell) {
                        if (ValidateTextboxValue(cell)) {
                            valueToSend = MultiplyValueWithFactor(cell.Value, factorNumerator, factorDenominator);
                            WriteParameterValue(new ParameterValue(ParameterId, valueToSend));
                        } else {
                            // On failure, the editor's previous value is put back and a warning
                            // naming the parameter is shown.
                            cell.Value = (cell.Editor as GridTreeViewSample.NumericRangeTableCellEditor).OldValue;
                            ((IMessageService3)SystemInstances.Engine.MessageService).Warning(String.Format(Lanrovel.PlcDesigner.BackPlaneBus.Plugin.Properties.Resources.ValueOutOfRange, parName), "Lanrovel.PLCDesigner3.CPC200Slice.CellValueChanged", new object[0]);
                        }
                    } else {
                        // With neither enumeration nor range, the entered value is scaled and
                        // written without checks.
                        valueToSend = MultiplyValueWithFactor(cell.Value, factorNumerator, factorDenominator);
                        WriteParameterValue(new ParameterValue(ParameterId, valueToSend));
                    }
                } catch (Exception exc) {
                    ((IMessageService3)SystemInstances.Engine.MessageService).Error("Sorry, an error occurs.\n\n" + exc.Message, "Lanrovel.PLCDesigner3.CPC200Slice.CellValueChanged", new object[0]);
                }
            }
        }

        /// <summary>
        /// Range check for an entered value: converts it and the host's min and max to the
        /// parameter's base type and compares inclusively, so with limits 0 and 100 an entry of 100
        /// passes and 150 fails. Input that cannot be converted, missing range information or any
        /// exception gives false.
        /// </summary>
        bool ValidateTextboxValue(TableCell cell) {
                bool isValid = false; ;
            try {
                String baseType = String.Empty;
                String min = String.Empty;
                String max = String.Empty;
                              
                if (parameterHost.GetParameterRangeTypeValues(Convert.ToInt64(cell.Tag), out baseType, out min, out max)) {
                    object oVal = Common.ConvertTo(cell.Value, baseType);
                    if (oVal != null) {
                        object oMin = Common.ConvertTo(min, baseType);
                        object oMax = Common.ConvertTo(max, baseType);
                        // If the limits cannot be converted, any convertible value is accepted.
                        // Types other than float, 8, 16 or 32 bit are not range-checked.
                        if ((oMin != null) && (oMax != null)) {
                            // Floating types are compared as double, unsigned 8/16/32-bit types as
                            // UInt32, and signed 16/32-bit types as Int32.
                            if ((oVal is Double) || (oVal is Single)) {
                                if ((Convert.ToDouble(oVal) <= Convert.ToDouble(oMax)) && (Convert.ToDouble(oVal) >= Convert.ToDouble(oMin))) {
                                    isValid = true;
                                }
                            } else if ((oVal is Byte) || (oVal is UInt16) || (oVal is UInt32)) {
                                if ((Convert.ToUInt32(oVal) <= Convert.ToUInt32(oMax)) && (Convert.ToUInt32(oVal) >= Convert.ToUInt32(oMin))) {
                                    isValid = true;
                                }
                            } else if ((oVal is Int16) || (oVal is Int32)) {
                                if ((Convert.ToInt32(oVal) <= Convert.ToInt32(oMax)) && (Convert.ToInt32(oVal) >= Convert.ToInt32(oMin))) {
                                    isValid = true;
                                }
                            } else {
                                isValid = true;
                            }
                        } else {
                            isValid = true;
                        }
                    } else {
                        isValid = false;
                    }
                } else {
                    isValid = false;
                }
            } catch {
                isValid = false;
            }
            return isValid;
        }

        /// <summary>
        /// Scales by numerator/denominator with integer arithmetic, truncating. With 10/1, an entry
        /// of 25 becomes 250; with 1/10, an entry of 25 becomes 2. Signed base types are computed
        /// as long and others as ulong.
        /// </summary>
        protected object MultiplyValueWithFactor(object newValue, int factorNumerator, int factorDenominator) {
            if (withFactor) {
                String baseType = parameterHost.GetBaseTypeOfParameter(ParameterId);
                if (Common.IsSigned(baseType)) {
                    // The converted value is widened to long or ulong before scaling; a value that
                    // does not convert (null) throws.
                    return ((long)Convert.ChangeType(Common.ConvertTo(newValue, baseType), typeof(long)) * factorNumerator) / factorDenominator;
                } else {
                    return ((ulong)Convert.ChangeType(Common.ConvertTo(newValue, baseType), typeof(ulong)) * (uint)factorNumerator) / (uint)factorDenominator;
                }
            } else {
                return newValue;
            }
        }

        protected override string GetValueString(ParameterValue parameterValue) {
            if (parameterValue == null || parameterValue.Value == null) {
                return "null";
            } else {
                try {
                    if (isEnumerartion) {
                        // Enumeration display asks the host for the text belonging to the raw
                        // value's string form.
                        return parameterHost.GetEnumerationText(parameterValue.ParameterId, parameterValue.Value.ToString());
                    } else {
                        // The factors are passed swapped to invert the write scaling, so with
                        // factor 10/1 a stored 250 shows as 25.
                        return MultiplyValueWithFactor(parameterValue.Value, factorDenominator, factorNumerator).ToString();
                    }
                } catch {
                    return "null";
                }
            }
        }

        /// <summary>
        /// Every edit path above writes through here. The default hands the value to the host with
        /// this provider as the source.
        /// </summary>
        protected virtual void WriteParameterValue(ParameterValue newValue) {
            parameterHost.WriteParameterValue(this, newValue);
        }
    }
}
