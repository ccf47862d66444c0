/*
 * Binds a table cell to one bit field inside a single parameter value, where valueMask selects the
 * bits that the cell shows and edits. When the description parameter has an enumeration list, the
 * constructor gives the cell a fixed-choice renderer and editor and subscribes CellValueChanged.
 * On a change, the chosen entry is mapped to its value string and merged into the bits outside the
 * mask, taken from the stored online value or else from the host, and the result is written back
 * through the host. For display, the masked value is looked up as enumeration text. Without an
 * enumeration list, the raw value is shown and no change handler is attached.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceObject;

namespace Lanrovel.PlcDesigner.BackPlaneBus.Plugin.IoModules.GridValueProvider
{
    internal class MultiBitMaskSelectionValueGridProvider : BaseGridValueProvider
    {
        #region Constructor

        /// <summary>
        /// Bits of the parameter that this cell owns; WriteParameterValue keeps every other bit
        /// unchanged.
        /// </summary>
        protected uint valueMask;
        private long descriptionParameterID;
        /// <summary>
        /// Set only when enumerations exist. It selects the display path and is checked again by
        /// the change handler.
        /// </summary>
        private bool isEnumerartion;

        public MultiBitMaskSelectionValueGridProvider(TableCell cell, ISliceEditorHost parameterHost, 
                long parIDValue, long parIDDescription, uint valueMask) :
            base(cell, parameterHost, parIDValue)
        {
            this.valueMask = valueMask;
            descriptionParameterID = parIDDescription;
            // A null list means the parameter is not an enumeration; the cell then keeps its
            // existing renderer and editor and gets no change handler.
            string[] enumData = this.parameterHost.GetParameterEnumerations(parIDDescription);
            if (enumData != null)
            {
                // this is a enumeration;
                isEnumerartion = true;
                cell.Renderer = new CustomFixedChoiceTableCellRenderer(enumData, HorizontalAlignment.Left);
                cell.Editor = new CustomFixedChoiceTableCellEditor(enumData);

                cell.PropertyChanged += new PELTELOR.ElreVia.Controls.Controls.TableCell.PropertyChangedHandler(CellValueChanged);
            }
        }

        #endregion

        #region variable handling

        private void CellValueChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("Value"))
            {
                // While the stored online value is flagged as an error, edits are ignored and
                // nothing is written.
                if (StoredOnlineValue != null && StoredOnlineValue.Error)
                {
                    return;
                }
                try
                {
                    TableCell tableCell = (TableCell)sender;

                    if (isEnumerartion)
                    {
                        // Maps the displayed entry back to its value string; a null result means
                        // the text matched no entry, so nothing is written.
                        string selectedValue = parameterHost.GetEnumerationValue(descriptionParameterID,
                            tableCell.Value as string);
                        if (selectedValue != null)
                        {
                            WriteParameterValue(new ParameterValue(ParameterId, selectedValue));
                        }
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

        protected override string GetValueString(ParameterValue parameterValue)
        {
            if (parameterValue == null || parameterValue.Value == null)
            {
                return "null";
            }

            try
            {
                if (isEnumerartion)
                {
                    // The masked bits are not shifted down: a value of 55 (0x37) with mask 0x0C
                    // gives 4, so the enumeration values must be given at the mask's bit position.
                    uint newVal = Convert.ToUInt32(parameterValue.Value) & valueMask;
                        
                    return parameterHost.GetEnumerationText(descriptionParameterID, newVal.ToString());
                }
                else
                {
                    //type is checkbox
                   return parameterValue.Value.ToString();  
                }
            }
            catch
            {
                // Any conversion or lookup failure shows "null" instead of throwing into the grid.
                return "null";
            }
        }

       
        private void WriteParameterValue(ParameterValue newValue)
        {
            // The stored online value is preferred, so when online the bits outside the mask come
            // from that value rather than from the host.
            object oldValue = null;

            if (StoredOnlineValue != null)
            {
                oldValue = StoredOnlineValue.Value;
            }
            else
            {
                oldValue = parameterHost.GetParameterValue(newValue.ParameterId);
            }

            // Example with mask 0x0C: old value 243 (0xF3) and a selected value of 8 give (243 &
            // ~12) | (8 & 12) = 251 (0xFB). A non-numeric string throws here, and the handler's
            // catch reports the exception.
            newValue.Value = (Convert.ToUInt32(oldValue) & ~valueMask) |
                             (Convert.ToUInt32(newValue.Value) & valueMask);

            parameterHost.WriteParameterValue(this, newValue);
        }


        #endregion

       
    }
}
