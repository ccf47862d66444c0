/*
 * Grid column whose cell template starts as a DataGridViewProgressCell, so its rows get progress
 * cells unless CellTemplate is replaced.
 */
using System.Windows.Forms;

namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.ParameterSets;

public class DataGridViewProgressCellColumn : DataGridViewColumn
{
    private DataGridViewCell cellTemplate;

    public DataGridViewProgressCellColumn()
    {
        cellTemplate = new DataGridViewProgressCell();
    }

    public override DataGridViewCell CellTemplate
    {
        get
        {
            return cellTemplate;
        }

        set
        {
            cellTemplate = value;
        }
    }
}
