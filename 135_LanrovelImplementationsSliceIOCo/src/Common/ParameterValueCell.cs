/*
 * Shows parameter values in a grid cell as text and edits them through CellEditControl.
 * GetFormattedValue turns a null value into "?", an IParameterValue into its ValueText, and
 * anything else into its ToString. ParseFormattedValue hands the edited text back unconverted. The
 * constructor injects services only when the system manager is initialized, so ParameterManager
 * stays unset for cells created before that.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Gui.ParameterList;
using Microsoft.Practices.Unity;

namespace Lanrovel.Implementations.SliceIO.Controls.Common
{
  public class ParameterValueCell : DataGridViewTextBoxCell
  {
    public ParameterValueCell()
    {
      // Without this guard, cells built before the system manager is ready would try to inject
      // services; skipping leaves ParameterManager null.
      if (Engineering.SystemManager.IsInitialized)
      {
        Engineering.SystemManager.InjectServices(this);
      }
    }

    /// <summary>
    /// New rows start with a null value, which GetFormattedValue shows as "?".
    /// </summary>
    public override object DefaultNewRowValue
    {
      get { return null; }
    }

    public override Type EditType
    {
      get { return typeof (CellEditControl); }
    }

    public override Type FormattedValueType
    {
      get { return typeof (string); }
    }

    public Engineering.Parameter.Contracts.Model.IParameterValue AttachedParameterValue { get; set; }

    public DataWrapper CellData { get; set; }

    public Control EditingControl
    {
      // Reads the grid's current editor, which is null when no cell is being edited and throws if
      // the cell is not in a grid.
      get { return DataGridView.EditingControl; }
    }

    [Dependency]
    public IParameterManager ParameterManager { get; set; }

    public override Type ValueType
    {
      get { return typeof (object); }
      set { throw new NotImplementedException(); }
    }

    /// <summary>
    /// Drops every '[' and ']' from the text form of the input, so "a[1]b" splits into "a", "1",
    /// "b" and becomes "a1b"; input without '[' is returned as given.
    /// </summary>
    private object ParseInput(object input)
    {
      object obj2 = new object();
      var stringBuilder = new StringBuilder();
      if (input.ToString().Contains("["))
      {
        string[] strArray = input.ToString().Split(new[] {'[', ']'});

        foreach (string str in strArray)
        {
          stringBuilder.Append(str);
        }
        obj2 = stringBuilder.ToString();
      }
      else
      {
        obj2 = input;
      }

      return obj2;
    }

    public override void InitializeEditingControl(int rowIndex, object initialFormattedValue,
                                                  DataGridViewCellStyle dataGridViewCellStyle)
    {
      base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
      // The 'as' cast lets a different editor type pass through untouched instead of throwing.
      var cellEditControl = DataGridView.EditingControl as CellEditControl;
      if (cellEditControl == null)
      {
        return;
      }
      // Gives the editor a reference to the grid it is editing in.
      cellEditControl.EditingControlDataGridView = DataGridView;
    }

    protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle,
                                                TypeConverter valueTypeConverter,
                                                TypeConverter formattedValueTypeConverter,
                                                DataGridViewDataErrorContexts context)
    {
      if (value == null)
      {
        return "?";
      }

      var val = value as IParameterValue;
      if (val == null)
      {
        return value.ToString();
      }

      return val.ValueText;
    }

    public override object ParseFormattedValue(object formattedValue, DataGridViewCellStyle cellStyle,
                                               TypeConverter formattedValueTypeConverter,
                                               TypeConverter valueTypeConverter)
    {
      // No conversion happens, so the cell stores the formatted value as the editor returns it.
      return formattedValue;
    }
  }
}
