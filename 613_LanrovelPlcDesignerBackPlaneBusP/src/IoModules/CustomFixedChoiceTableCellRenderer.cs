/*
 * A cell renderer that shows an Int32 value as the entry at that index in a fixed string list, and
 * any other value through its ToString.
 */
using PELTELOR.ElreVia.Controls.Controls;
using System.Collections;
using System.Collections.Specialized;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceObject.Identification;
using System;


namespace Lanrovel.PlcDesigner.BackPlaneBus.Plugin.IoModules
{
    // ------------------------------------------------------
    class CustomFixedChoiceTableCellRenderer : StringBaseTableCellRenderer
    {
        private StringCollection _itemList = new StringCollection();

        public CustomFixedChoiceTableCellRenderer(ICollection itemList, 
        
        HorizontalAlignment alignment)
            : base(alignment)
        {
            foreach (string item in itemList)
            {
                _itemList.Add(item);
            }
        }
        // ------------------------------------------------------
        protected override string ConvertValue(object value)
        {
            if (value is System.Int32)
            {
                // The integer is a position in the list given to the constructor; for example, 1
                // with the choices "Off" and "On" shows "On".
                return _itemList[(int)value];
            }

            return value.ToString();
        }
    }
}
