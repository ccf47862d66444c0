namespace Lanrovel.Datalogger.Implementations.Adapters.ViewAdapters
{
    using System.Data;
    using System.Windows.Forms;
    using Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel;
    using Lanrovel.Engineering.DataLogger.Contracts.Session;

    /// <summary>
    /// The parameter selection the insert-channel dialog shows for a device. It offers no grid of its
    /// own, so the dialog lists the device's parameter hierarchy instead.
    /// </summary>
    public class ParamSelectionControl : UserControl, IParameterSelectionControl
    {
        public DataGridView DataGridViewParameterSelect { get; set; }

        public DataGridViewRow DetailDataGridViewRow { get; set; }

        public DataGridView DetailDataGridView { get; set; }

        public DataTable DetailDataTable { get; set; }

        public IParameterSelectionControl GetParameterSelectionControl(IDeviceIdentity deviceReferenceId, ISession session)
        {
            return this;
        }
    }
}
