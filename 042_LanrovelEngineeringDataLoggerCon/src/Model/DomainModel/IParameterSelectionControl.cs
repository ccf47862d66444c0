/*
 * Exposes the WinForms grids, detail row and DataTable of a parameter selection view, and a method
 * that returns such a control for a given device identity and session.
 */
using System.Windows.Forms;
using System.Data;
using Lanrovel.Engineering.DataLogger.Contracts.Session;

namespace Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel
{
    public interface IParameterSelectionControl
    {
        DataGridView DataGridViewParameterSelect { get; set; }
        IParameterSelectionControl GetParameterSelectionControl(IDeviceIdentity deviceReferenceId, ISession session);
        DataGridViewRow DetailDataGridViewRow { get; set; }
        DataGridView DetailDataGridView { get; set; }
        DataTable DetailDataTable { get; set; }
    }
}
