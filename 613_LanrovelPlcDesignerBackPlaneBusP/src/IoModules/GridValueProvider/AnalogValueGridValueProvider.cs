/*
 * Turns an analog channel's raw value into a scaled value for one table cell, with the scaling
 * picked by a second parameter that holds a signal function code. The provider tracks two
 * parameter IDs, the raw value and the signal function, and keeps an optional online reading for
 * each. UpdateCell gets both values from the host, from the incoming change or from the online
 * readings. It then runs GetValueString, which asks GetScaling for range and offset constants, and
 * colours the cell by online state and editability. StoreOnlineValue and DeleteOnlineValues switch
 * the display between host values and online readings.
 */
namespace Lanrovel.PlcDesigner.BackPlaneBus.Plugin.IoModules.GridValueProvider {
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    /// <summary>
    /// Unlike the single-value base providers, this class combines two parameters into one
    /// displayed value and keeps its own online state instead of a slot array.
    /// </summary>
    internal class AnalogValueGridValueProvider : IGridValueProvider {
        /// <summary>
        /// ID of the raw analog value from which the displayed number is computed.
        /// </summary>
        readonly long parameterIDValue;
        /// <summary>
        /// ID of the parameter whose value, as a string, selects the case in GetScaling.
        /// </summary>
        readonly long parameterIDValueSignalFunction;
        ISliceEditorHost parameterHost;
        readonly PELTELOR.ElreVia.Controls.Controls.TableCell cell;
        /// <summary>
        /// Always holds exactly two IDs, in the order raw value, then signal function.
        /// </summary>
        readonly ReadOnlyCollection<long> parameterIds;
        /// <summary>
        /// Online reading of the raw value. While it is non-null it replaces the host value, and
        /// its Error flag alone decides the error text and the error colours.
        /// </summary>
        ParameterValue onlineValueRawValue;
        /// <summary>
        /// Online reading of the signal function. While it is non-null it replaces the host's
        /// function code inside GetScaling.
        /// </summary>
        ParameterValue onlineValueSignalFunction;

        public AnalogValueGridValueProvider(PELTELOR.ElreVia.Controls.Controls.TableCell cell, ISliceEditorHost parameterHost,
                                            Int64 parameterIDValue, Int64 parameterIDValueSignalFunction) {
            this.cell = cell;
            this.parameterHost = parameterHost;
            this.parameterIDValue = parameterIDValue;
            this.parameterIDValueSignalFunction = parameterIDValueSignalFunction;
            var ids = new List<long>(2);
            ids.Add(parameterIDValue);
            ids.Add(parameterIDValueSignalFunction);

            this.parameterIds = ids.AsReadOnly();
        }

        public PELTELOR.ElreVia.Controls.Controls.TableCell Cell {
            get {
                return cell;
            }
        }

        public void UpdateCell() {
            // ID 0 matches neither tracked parameter unless one of them is 0, so both host values
            // are used as stored.
            UpdateCell(0, null);
        }

        /// <summary>
        /// Renders the cell for a change to parameterId whose new text is value. That text replaces
        /// the host's stored value for the matching parameter only, and the other parameter is
        /// still read from the host.
        /// </summary>
        public void UpdateCell(long parameterId, string value) {
            try {
                // BeginUpdate is paired with EndUpdate in the finally block, so the table view is
                // released even when reading or formatting throws.
                cell.TableView.BeginUpdate();
                // Only the raw value's reading is checked for an error. When it has one, its error
                // text replaces the number and no scaling runs.
                if (onlineValueRawValue != null && onlineValueRawValue.Error) {
                    cell.Value = onlineValueRawValue.ErrorText;
                } else {
                    string valueRaw = parameterHost.GetParameterValue(parameterIDValue);
                    string valueMode = parameterHost.GetParameterValue(parameterIDValueSignalFunction);
                    // An ID that matches neither tracked parameter leaves both host values in
                    // place.
                    if (parameterId == parameterIDValue) {
                        valueRaw = value;
                    } else if (parameterId == parameterIDValueSignalFunction) {
                        valueMode = value;
                    }
                    string visibleValue = GetValueString(valueRaw, valueMode);
                    // The cell is assigned only when the text differs, so an unchanged value does
                    // not rewrite it.
                    if (cell.Value as string != visibleValue) {
                        cell.Value = visibleValue;
                    }
                }

                // The back colour comes from six constants: offline, online with error, or online
                // without error, each split by whether the cell is read-only. Only the raw value's
                // reading decides which of the three states applies.
                if (onlineValueRawValue == null) {
                    if (cell.NoEdit) {
                        cell.BackColor = IoSliceParameterEditor.OfflineReadonlyBackColor;
                    } else {
                        cell.BackColor = IoSliceParameterEditor.OfflineWriteableBackColor;
                    }
                } else if (onlineValueRawValue.Error) {
                    if (cell.NoEdit) {
                        cell.BackColor = IoSliceParameterEditor.OnlineErrorReadonlyBackColor;
                    } else {
                        cell.BackColor = IoSliceParameterEditor.OnlineErrorWriteableBackColor;
                    }
                } else {
                    if (cell.NoEdit) {
                        cell.BackColor = IoSliceParameterEditor.OnlineReadonlyBackColor;
                    } else {
                        cell.BackColor = IoSliceParameterEditor.OnlineWriteableBackColor;
                    }
                }
            } finally {
                cell.TableView.EndUpdate();
            }
        }

        public ReadOnlyCollection<long> ParameterIds {
            get {
                return parameterIds;
            }
        }

        /// <summary>
        /// A null argument clears both readings, and a reading for any other parameter ID is
        /// ignored.
        /// </summary>
        public void StoreOnlineValue(ParameterValue onlineValue) {
            if (onlineValue == null) {
                onlineValueRawValue = null;
                onlineValueSignalFunction = null;
            } else {
                if (onlineValue.ParameterId == parameterIDValue) {
                    onlineValueRawValue = onlineValue;
                } else if (onlineValue.ParameterId == parameterIDValueSignalFunction) {
                    onlineValueSignalFunction = onlineValue;
                }

            }
        }

        /// <summary>
        /// After this, the next UpdateCell shows host values with the offline colours.
        /// </summary>
        public void DeleteOnlineValues() {
            onlineValueRawValue = null;
            onlineValueSignalFunction = null;
        }

        /// <summary>
        /// Computes the shown text. The raw number is taken from the online reading if there is
        /// one, otherwise from the given host text, and is converted to double. When GetScaling
        /// knows the function code, the number is mapped linearly and rounded; otherwise it is
        /// shown unscaled. Any conversion failure yields the text "null".
        /// </summary>
        private string GetValueString(string parameterValue, string parameterSignalFunction) {
            try {
                double value;
                if (onlineValueRawValue != null) {
                    value = Convert.ToDouble(onlineValueRawValue.Value);
                } else {
                    value = Convert.ToDouble(parameterValue);
                }
                double rangeRaw;
                double offsetRaw;
                double range;
                double offset;
                int digits;
                // An unknown function code returns false, and the raw number is shown as is,
                // without rounding.
                if (!GetScaling(parameterSignalFunction, out rangeRaw, out offsetRaw, out range, out offset, out digits)) {
                    return value.ToString();
                }

                // The result is (raw − offsetRaw) × range / rangeRaw + offset. For code "16", raw
                // 13824 gives 13824 × 10 / 27648 = 5. For code "80", raw 1000 gives (1000 + 2000)
                // × 1050 / 10500 − 200 = 100.
                value = value - offsetRaw;   // Raw-Wert offset-bereinigen
                value = value * range;        // Raw-Wert strecken
                value = value / rangeRaw;      // Raw-Wert normieren

                value = value + offset;         // Result-Offset
                // Math.Round defaults to rounding halves to the even neighbour, so at 0 digits 0.5
                // gives 0 and 1.5 gives 2.
                value = Math.Round(value, digits);  // runden
                // Formatting uses the current culture, so the decimal separator depends on the
                // machine's settings.
                return value.ToString();
            } catch {
                // The literal text "null" marks a value that could not be converted or scaled.
                return "null";
            }
        }

        /// <summary>
        /// Looks up linear scaling constants for a signal function code, preferring the online
        /// reading of the function parameter over functionValue. Each recognised case returns true
        /// with constants that map raw offsetRaw to offset and raw offsetRaw + rangeRaw to offset +
        /// range, plus the rounding digits. Several codes share one case by stacking their labels.
        /// </summary>
        private bool GetScaling(string functionValue, out double rangeRaw, out double offsetRaw, out double range, out double offset, out int digits) {
            try {
                string functionStr = null;
                if (onlineValueSignalFunction != null) {
                    // A reading whose Value is null throws here, and the catch then reports no
                    // scaling.
                    functionStr = onlineValueSignalFunction.Value.ToString();
                } else {
                    functionStr = functionValue;
                }

                // The switch matches the exact decimal string, so leading zeros, spaces or other
                // formatting fall through to default.
                switch (functionStr) {
                    // PFM_I_10V
                    case "16":
                    case "18":
                        rangeRaw = 27648;
                        offsetRaw = 0;
                        range = 10;
                        offset = 0;
                        digits = 2;
                        return true;
                    // PFM_I_20mA
                    case "32":
                    case "34":
                        rangeRaw = 16384;
                        offsetRaw = 0;
                        range = 10;
                        offset = 0;
                        digits = 2;
                        return true;
                    // PFM_I_2_10V
                    case "48":
                        // Worked example: raw 13824 gives 13824 × 16 / 27648 + 4 = 12, shown with
                        // up to two decimals.
                        rangeRaw = 27648;
                        offsetRaw = 0;
                        range = 16;
                        offset = 4;
                        digits = 2;
                        return true;
                    // PFM_I_2_10V mit User-Scale
                    case "49":
                        rangeRaw = 27648;
                        offsetRaw = 0;
                        range = 20;
                        offset = 0;
                        digits = 2;
                        return true;
                    // PFM_I_4_20mA
                    case "64":
                        rangeRaw = 16384;
                        offsetRaw = 0;
                        range = 16;
                        offset = 4;
                        digits = 2;
                        return true;
                    // PFM_I_4_20mA mit User-Scale
                    case "65":
                        rangeRaw = 16384;
                        offsetRaw = 0;
                        range = 20;
                        offset = 0;
                        digits = 2;
                        return true;
                    // PFM_TH_Fe-CuNi_DL
                    case "80":
                    case "81":
                    // PFM_TH_Fe-CuNi
                    case "88":
                    case "89":
                    case "96":
                    case "97":
                        // These six codes share one set: raw −2000 shows −200 and raw 8500 shows
                        // 850, rounded to whole numbers.
                        rangeRaw = 10500;
                        offsetRaw = -2000;
                        range = 1050;
                        offset = -200;
                        digits = 0;
                        return true;
                    // PFM_TH_Ni_DL
                    case "82":
                    case "83":
                    // PFM_TH_Ni
                    case "90":
                    case "91":
                    case "98":
                    case "99":
                        rangeRaw = 3100;
                        offsetRaw = -600;
                        range = 310;
                        offset = -60;
                        digits = 0;
                        return true;
                    // PFM_Pti_100
                    case "112":
                    // PFM_Pti_1000
                    case "120":
                    // PFM_Ni_1000
                    case "128":
                        // Raw 32767 shows 60, and raw 0 shows 0.
                        rangeRaw = 32767;
                        offsetRaw = 0;
                        range = 60;
                        offset = 0;
                        digits = 2;
                        return true;
                    // PFM_Pti_100_DL
                    case "113":
                    // PFM_Pti_1000_DL
                    case "121":
                    // PFM_Ni_1000_DL
                    case "129":
                        rangeRaw = 32767;
                        offsetRaw = 0;
                        range = 600;
                        offset = 0;
                        digits = 2;
                        return true;
                    // PFM_Pti_500
                    case "114":
                    // PFM_Pti_5000
                    case "122":
                    // PFM_Ni_5000
                    case "130":
                        rangeRaw = 32767;
                        offsetRaw = 0;
                        range = 3000;
                        offset = 0;
                        digits = 2;
                        return true;
                    // PFM_Pti_100_Genauigkeitsklasse_B
                    case "115":
                        rangeRaw = 32767;
                        offsetRaw = 0;
                        range = 6000;
                        offset = 0;
                        digits = 2;
                        return true;
                    // PFM_D_PZ_100 
                    case "144":
                    // PFM_D_PI_1000
                    case "160":
                        rangeRaw = 6000;
                        offsetRaw = 0;
                        range = 60;
                        offset = 0;
                        digits = 2;
                        return true;
                    // PFM_D_KTY_1000
                    case "145":
                    // PFM_D_PI_2000
                    case "161":
                        rangeRaw = 6000;
                        offsetRaw = 0;
                        range = 600;
                        offset = 0;
                        digits = 2;
                        return true;
                    // PFM_D_KTY_5000
                    case "146":
                    // PFM_D_PI_10000
                    case "162":
                        rangeRaw = 30000;
                        offsetRaw = 0;
                        range = 3000;
                        offset = 0;
                        digits = 2;
                        return true;
                    // PFM_TH_Cu-CuNi_G-L
                    case "176":
                    // PFM_TH_Cu-CuNi_G-L_I
                    case "192":
                        // One decimal is kept: raw −2100 shows −210 and raw 12000 shows 1200.
                        rangeRaw = 14100;
                        offsetRaw = -2100;
                        range = 1410;
                        offset = -210;
                        digits = 1;
                        return true;
                    // PFM_TH_Fe-CuNi_G-L
                    case "177":
                    // PFM_TH_Fe-CuNi_G-L_I
                    case "193":
                        rangeRaw = 16420;
                        offsetRaw = -2700;
                        range = 1642;
                        offset = -270;
                        digits = 1;
                        return true;
                    // PFM_TH_Ni-CrNi_G-L
                    case "178":
                    // PFM_TH_Ni-CrNi_G-L_I
                    case "194":
                        rangeRaw = 15700;
                        offsetRaw = -2700;
                        range = 1570;
                        offset = -270;
                        digits = 1;
                        return true;
                    // PFM_TH_Pt-PtRh_10_G-L 
                    case "179":
                    // PFM_TH_Pt-PtRh_13_G-L 
                    case "180":
                    // PFM_TH_Pt-PtRh_10_G-L_I
                    case "195":
                    // PFM_TH_Pt-PtRh_13_G-L_I
                    case "196":
                        rangeRaw = 18190;
                        offsetRaw = -500;
                        range = 1819;
                        offset = -50;
                        digits = 1;
                        return true;
                    // PFM_TH_Cu-CuNi_G-C
                    case "181":
                    // PFM_TH_Cu-CuNi_G-C_I
                    case "197":
                        rangeRaw = 6700;
                        offsetRaw = -2700;
                        range = 670;
                        offset = -270;
                        digits = 1;
                        return true;
                    // PFM_TH_Pt-PtRh_30_G-G
                    case "182":
                    // PFM_TH_Pt-PtRh_30_G-G_I
                    case "198":
                        rangeRaw = 18200;
                        offsetRaw = 0;
                        range = 1820;
                        offset = 0;
                        digits = 1;
                        return true;
                    // PFM_TH_Pt-Pd_40_G-P 
                    case "183":
                        rangeRaw = 23150;
                        offsetRaw = 0;
                        range = 2315;
                        offset = 0;
                        digits = 1;
                        return true;
                    // PFM_TH_Fe-CuNi_O-L
                    case "184":
                    // PFM_TH_Fe-CuNi_O-L_I
                    case "200":
                        rangeRaw = 12700;
                        offsetRaw = -2700;
                        range = 1270;
                        offset = -270;
                        digits = 1;
                        return true;
                    // PFM_TH_Ni-CuNi_O-L
                    case "185":
                    // PFM_TH_Ni-CuNi_O-L_I
                    case "201":
                        rangeRaw = 11000;
                        offsetRaw = -2000;
                        range = 1100;
                        offset = -200;
                        digits = 1;
                        return true;
                    // PFM_TH_Pt-Pd_40_G-P_I
                    case "199":
                        rangeRaw = 23150;
                        offsetRaw = 0;
                        range = 2315;
                        offset = 0;
                        digits = 1;
                        return true;
                    // For an unknown code, identity constants are returned with false, so
                    // GetValueString shows the unscaled number.
                    default:
                        rangeRaw = 1;
                        offsetRaw = 0;
                        range = 1;
                        offset = 0;
                        digits = 0;
                        return false;
                }
            } catch {
                // Out parameters must be assigned on every path, so the failure path sets the same
                // identity constants as default.
                rangeRaw = 1;
                offsetRaw = 0;
                range = 1;
                offset = 0;
                digits = 0;
                return false;
            }
        }
    }
}
