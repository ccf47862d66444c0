using System.Windows.Forms;
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Gui.ParameterList
{
    /// <summary>
    /// The index list of the favorites (monitor) view, whose values can be write protected.
    /// </summary>
    public class FavoritesIndexListController : IndexListController
    {
        /// <summary>Makes every value cell read-only while protected, and restores the parameters' own write rights otherwise.</summary>
        public void RefreshGrid(DataGridView grid, bool isWriteProtected)
        {
            FavoritesGrid.Refresh(grid, this, isWriteProtected);
        }
    }

    /// <summary>
    /// The parameter list of the favorites (monitor) view, whose values can be write protected.
    /// </summary>
    public class FavoritesParListController : ParListController
    {
        public FavoritesParListController(bool isKeypadView)
            : base(isKeypadView)
        {
        }

        /// <summary>Makes every value cell read-only while protected, and restores the parameters' own write rights otherwise.</summary>
        public void RefreshGrid(DataGridView grid, bool isWriteProtected)
        {
            FavoritesGrid.Refresh(grid, this, isWriteProtected);
        }
    }

    internal static class FavoritesGrid
    {
        internal static void Refresh(DataGridView grid, IParameterListController controller, bool isWriteProtected)
        {
            foreach (DataGridViewRow row in grid.Rows)
            {
                IParameter parameter = row.Tag as IParameter;
                if (parameter == null)
                {
                    continue;
                }

                row.Cells[controller.EditColumnIndex].ReadOnly = isWriteProtected || !parameter.Attributes.HasWriteAccess();
                controller.RefreshRow(row);
            }
        }
    }
}
