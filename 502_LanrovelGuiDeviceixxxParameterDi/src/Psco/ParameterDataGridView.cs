// Written for the build: the grid of the device pages' parameter tables (the i900 system bus and technology
// application grids, 351), declared by no part. It is the plain data grid: the pages fill its columns and rows,
// edit its cells and colour them themselves.
using System.Windows.Forms;

namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.Psco
{
    public class ParameterDataGridView : DataGridView
    {
    }
}
