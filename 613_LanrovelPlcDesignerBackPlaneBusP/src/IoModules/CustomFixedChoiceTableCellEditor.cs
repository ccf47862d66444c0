/*
 * A table cell editor with a fixed list of strings. BeginEdit opens a drop-down list preselected
 * on the cell's current value, and AcceptEdit turns the chosen index back into the string at the
 * same position in the list. The box's items are added in list order and left unsorted, so an
 * index in the box names the same entry of _itemList.
 */
using System.Collections;
using System.Collections.Specialized;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceObject.Identification;
using System;

namespace Lanrovel.PlcDesigner.BackPlaneBus.Plugin.IoModules
{

    /// <summary>
    /// Table cell editor offering a fixed set of choices.
    /// </summary>
    public class CustomFixedChoiceTableCellEditor : ITableCellEditor
    {
        private StringCollection _itemList = new StringCollection();

        public CustomFixedChoiceTableCellEditor(ICollection itemList)
        {
            // A null argument leaves the choice list empty.
            if (itemList != null)
            {
                foreach (string item in itemList)
                {
                    _itemList.Add(item);
                }
            }
        }

        public string[] Items
        {
            get
            {
                // Returns a copy, so callers cannot change the choices through the array.
                string[] strArray = new string[_itemList.Count];
                _itemList.CopyTo(strArray, 0);
                return strArray;
            }
        }

        public bool OneClickEdit
        {
            get { return false; }
        }

        public Control BeginEdit(TableView tableView,
            int nRow, int nColumn, ref bool bEditComplete)
        {
            // At first we should retrieve the contents of the cell to be edited.
            // The witdget to provide should be initilized accordingly.
            try
            {
                if (tableView != null)
                {
                    TableCell cell = tableView.Cells[nRow, nColumn];

                    // An editor is built only when the cell holds one of the choices. Otherwise,
                    // and on any exception, null is returned.
                    if ((cell != null) && (cell.Value != null) && (_itemList.IndexOf(cell.Value.ToString()) >= 0))
                    {
                        ComboBox box = new ComboBox();

                        foreach (string Item in _itemList)
                        {
                            box.Items.Add(Item);
                        }

                        box.BackColor = cell.BackColor;
                        // DropDownList allows no free text, so the result is one of the choices.
                        box.DropDownStyle = ComboBoxStyle.DropDownList;
                        box.Font = cell.Font != null ? cell.Font : tableView.Font;
                        box.ForeColor = cell.ForeColor;
                        box.IntegralHeight = true;
                        box.SelectedIndex = _itemList.IndexOf(cell.Value.ToString());
                        box.Sorted = false;

                        return box;
                    }
                }
            }
            catch (Exception)
            {
            }

            return null;
        }


        /// <summary>
        /// Maps the box's SelectedIndex back to the same position in _itemList, relying on the
        /// unsorted, same-order items added in BeginEdit.
        /// </summary>
        public object AcceptEdit(TableView tableView, int nRow, int nColumn,
            Control control)
        {
            // We can retrieve the changed data and give it back by means
            // of the returnvalue
            return _itemList[((ComboBox)control).SelectedIndex];
        }
    }
}
