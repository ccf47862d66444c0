/*
 * Shows one numeric value that is stored as a sequence of byte-sized parameters in a single cell,
 * with the first id in ParameterIds holding the most significant byte. GetValueString builds a
 * uint from the bytes, taken from the host or from the stored online values, divides out the
 * numerator/denominator scaling and can map the result to enumeration text. On an edit,
 * CellValueChanged converts the input, scales it by numerator/denominator, splits it with
 * GetByteValues and writes all the bytes through the host in one call. InitCellEdit picks the
 * cell's editor from the description parameter: a fixed-choice editor for an enumeration, a
 * numeric range editor when the host reports a range, and otherwise the cell's existing editor.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceObject;
using GridTreeViewSample;
using Lanrovel.PlcDesigner.BackPlaneBus.Plugin.Properties;

namespace Lanrovel.PlcDesigner.BackPlaneBus.Plugin.IoModules.GridValueProvider
{
    internal class MultiDataValueProvider : BaseGridValueProvider
    {
        #region Constructor

        public MultiDataValueProvider(TableCell cell, ISliceEditorHost parameterHost,
                long descriptionParameterID, long[] parameterValueIds) :
            base(cell, parameterHost, parameterValueIds)
        {
            // InitCellEdit reads the inherited parameterHost field, not its argument, so it must
            // run after the base constructor has run.
            InitCellEdit(cell, parameterHost, descriptionParameterID, parameterValueIds);
        }

        /// <summary>
        /// With the default 1/1 factors, as left by the first constructor, values are stored
        /// unscaled. A denominator of 0 makes the write path throw, which the handler reports; a
        /// numerator of 0 makes the display path show "null".
        /// </summary>
        protected uint factorNumerator = 1;
        protected uint factorDenominator = 1;

        public MultiDataValueProvider(TableCell cell, ISliceEditorHost parameterHost, 
                long descriptionParameterID, long[] parameterValueIds, uint factorNumerator, uint factorDenominator) :
            base(cell, parameterHost, parameterValueIds)
        {
            this.factorNumerator = factorNumerator;
            this.factorDenominator = factorDenominator;
            InitCellEdit(cell, parameterHost, descriptionParameterID, parameterValueIds);
        }


        #region init cell editor

        #region var

        /// <summary>
        /// Set when the description parameter has enumerations. It decides both how the value is
        /// written and how it is shown.
        /// </summary>
        private bool isEnumerartion;
        private long descriptionParameterID;

        /// <summary>
        /// Set when the host reports a range. Edits are then validated before they are written.
        /// </summary>
        private bool RangedValueCell;
        /// <summary>
        /// Visible name of the description parameter, used in the out-of-range warning.
        /// </summary>
        private string parName;

        #endregion

        private void InitCellEdit(TableCell cell, ISliceEditorHost parameterHost,
                long descriptionParameterID, long[] parameterValueIds)
        {
            this.descriptionParameterID = descriptionParameterID;

            // A NoEdit cell gets no editor, no Tag and no change handler, so it only displays
            // values.
            if (!cell.NoEdit)
            {
                parName = this.parameterHost.GetParameterVisibleName(descriptionParameterID);
                string[] enumData = this.parameterHost.GetParameterEnumerations(descriptionParameterID);
                if (enumData != null)
                {
                    // this is a enumeration;
                    isEnumerartion = true;
                    cell.Renderer = new CustomFixedChoiceTableCellRenderer(enumData, HorizontalAlignment.Left);
                    cell.Editor = new CustomFixedChoiceTableCellEditor(enumData);
                }
                else
                {
                    string baseType = string.Empty;
                    string minVal = string.Empty;
                    string maxVal = string.Empty;
                    // A false result leaves the cell's renderer and editor unchanged, and the
                    // change handler then uses its final, unvalidated branch.
                    if (this.parameterHost.GetParameterRangeTypeValues(descriptionParameterID, out baseType, out minVal, out maxVal))
                    {
                        RangedValueCell = true;
                        cell.Renderer = new NumericRangeTableCellRenderer("0", HorizontalAlignment.Left);
                        long minValue, maxValue;
                        // Turns the host's min and max strings into the long limits the range
                        // editor needs.
                        Common.GetRangeEditorLimits(minVal, maxVal, out minValue, out maxValue);
                        cell.Editor = new NumericRangeTableCellEditor(baseType, minValue, maxValue, 1, 0, false, "0");
                    }
                }
                // The description id is kept in Tag so that ValidateTextboxValue can look up the
                // range again from the cell alone.
                cell.Tag = descriptionParameterID;
                cell.PropertyChanged += new PELTELOR.ElreVia.Controls.Controls.TableCell.PropertyChangedHandler(CellValueChanged);
            }
        }
       
        #endregion
        
        #endregion variable handling

        private void CellValueChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("Value"))
            {
                // While the stored online value is flagged as an error, edits are ignored.
                if (StoredOnlineValue != null && StoredOnlineValue.Error)
                {
                    return;
                }
                try
                {
                    TableCell tableCell = (TableCell)sender;

                    if (isEnumerartion)
                    {
                        // A null result means the text matched no enumeration entry, and nothing
                        // is written.
                        string selectedValue = parameterHost.GetEnumerationValue(descriptionParameterID,
                            tableCell.Value as string);
                        if (selectedValue != null)
                        {
                            // The enumeration value string is parsed as a decimal number by
                            // GetByteValues before it is split into bytes.
                            parameterHost.WriteParameterValues(this, GetByteValues(selectedValue));
                        }
                    }
                    else if (RangedValueCell)
                    {
                        // The value is checked against the unscaled range, that is, the range in
                        // the units the user typed.
                        if (ValidateTextboxValue(tableCell))
                        {
                            // Scaling uses long so that the product does not overflow before the
                            // division, e.g. 250 * 4 / 10 stores 100. The result is cast to uint,
                            // so its high bits are cut off.
                            uint myVal = unchecked((uint)((Convert.ToInt64(tableCell.Value)
                                        * factorNumerator) / (factorDenominator)));
                            // Every byte parameter is passed in one call, so the host receives the
                            // whole value together.
                            parameterHost.WriteParameterValues(this, GetByteValues(myVal));
                        }
                        else
                        {
                            // A rejected value is replaced by the editor's previous value and the
                            // user is warned with the parameter's name.
                            tableCell.Value = (tableCell.Editor as NumericRangeTableCellEditor).OldValue;
                            ((IMessageService3)SystemInstances.Engine.MessageService).Warning(string.Format(Resources.ValueOutOfRange, parName), "Lanrovel.PLCDesigner3.CPC200Slice.CellValueChanged");
                        }
                    }
                    else
                    {
                        // this is a checkbox int
                        uint myVal = (uint)((Convert.ToUInt64(tableCell.Value)
                                    * factorNumerator) / (factorDenominator));
                        // This branch scales with ulong arithmetic. For example, 3 with 1/1
                        // factors and four ids is written as bytes 0, 0, 0, 3.
                        parameterHost.WriteParameterValues(this, GetByteValues(myVal));
                    }

                   
                }
                catch (Exception err)
                {
                    ((IMessageService3)SystemInstances.Engine.MessageService).Error(
                        "Sorry, an error occurs.\n\n" + err.Message,
                        "Lanrovel.PLCDesigner3.CPC200Slice.CellValueChanged");
                }
            }
        }

        /// <summary>
        /// Looks up the range again from the id in cell.Tag and converts the value and the limits
        /// to the base type. It then compares inclusively in double, uint or int arithmetic,
        /// depending on the type of the converted value. It returns false when there is no range,
        /// when the value cannot be converted or when anything throws. It returns true when a limit
        /// cannot be converted or when the type is not one of those listed.
        /// </summary>
        private bool ValidateTextboxValue(TableCell cell)
        {
            bool result = false;
            try
            {
                string baseType = string.Empty;
                string minVal = string.Empty;
                string maxVal = string.Empty;
                if (parameterHost.GetParameterRangeTypeValues(Convert.ToInt64(cell.Tag), out baseType, out minVal, out maxVal))
                {
                    object cellValue = Common.ConvertTo(cell.Value, baseType);
                    if (cellValue != null)
                    {
                        object min = Common.ConvertTo(minVal, baseType);
                        object max = Common.ConvertTo(maxVal, baseType);
                        if (min != null && max != null)
                        {
                            if (cellValue is double || cellValue is float)
                            {
                                if (Convert.ToDouble(cellValue) <= Convert.ToDouble(max)
                                        && Convert.ToDouble(cellValue) >= Convert.ToDouble(min))
                                {
                                    result = true;
                                }
                            }
                            else if (cellValue is Byte || cellValue is UInt16 || cellValue is UInt32)
                            {
                                // Unsigned comparison: with limits "0" and "255", a value of 300
                                // fails and 255 passes.
                                if (Convert.ToUInt32(cellValue) <= Convert.ToUInt32(max)
                                        && Convert.ToUInt32(cellValue) >= Convert.ToUInt32(min))
                                {
                                    result = true;
                                }
                            }
                            else if (cellValue is Int16 || cellValue is Int32)
                            {
                                if (Convert.ToInt32(cellValue) <= Convert.ToInt32(max)
                                        && Convert.ToInt32(cellValue) >= Convert.ToInt32(min))
                                {
                                    result = true;
                                }
                            }
                            else
                            {
                                // Types not listed here, such as a 64-bit integer, are accepted
                                // without a range check.
                                result = true;
                            }
                        }
                        else
                        {
                            result = true;
                        }
                    }
                    else
                    {
                        result = false;
                    }

                }
                else
                {
                    result = false;
                }
            }
            catch
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Splits the value into bytes starting from the last id, so the first id gets the most
        /// significant byte. For example, 4660 (0x1234) over three ids gives 0x00, 0x12, 0x34. Bits
        /// beyond ParameterIds.Count * 8 are dropped, and a non-numeric or negative string throws.
        /// </summary>
        protected ParameterValue[] GetByteValues(object val)
        {
            uint newIntVal = Convert.ToUInt32(val);
            ParameterValue[] parValues = new ParameterValue[ParameterIds.Count];

            for (int i = ParameterIds.Count - 1; i >= 0; i--)
            {
                parValues[i] = new ParameterValue(ParameterIds[i], (byte)(newIntVal & 0xFF));
                newIntVal >>= 8;  // make the rest to the next byte
            }

            return parValues;

        }

        /// <summary>
        /// The value is built from the provider's own ParameterIds or StoredOnlineValues, not from
        /// the parameterValue argument.
        /// </summary>
        protected override string GetValueString(ParameterValue parameterValue)
        {
            try
            {
                string newValString = "";
                uint intVal = 0;
                if (!AreOnlineValues)
                {
                    foreach (long par in ParameterIds)
                    {
                        intVal <<= 8;
                        // Each step shifts the previous bytes up by 8, so the first id ends up
                        // most significant. With more than four ids, the earliest bytes are
                        // shifted out of the uint.
                        intVal |= Convert.ToUInt32(parameterHost.GetParameterValue(par));
                    }
                }
                else
                {
                    foreach (ParameterValue par in StoredOnlineValues)
                    {
                        intVal <<= 8;
                        // Online values are combined in the order they are held in
                        // StoredOnlineValues.
                        intVal |= Convert.ToUInt32(par.Value);
                    }
                }

                //calculate new Value: (originalValue* factorDenominator) / factorNumerator;
                intVal = (uint)(((ulong)intVal * factorDenominator) / factorNumerator);
                // Example with factors 4/10: a stored 100 shows as 100 * 10 / 4 = 250, the reverse
                // of the write path; integer division truncates, so a stored 101 shows as 252.
                newValString = intVal.ToString();

                if (isEnumerartion)
                {
                    return parameterHost.GetEnumerationText(descriptionParameterID, newValString);
                }
                else
                {
                    return newValString;
                }
            }
            catch
            {
                // Any failure, such as a non-numeric host value or a zero numerator, shows "null".
                return "null";
            }
        }

    }
}
