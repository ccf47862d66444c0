using System;
using System.Collections.Generic;
using System.Linq;
using Lanrovel.Engineering;
using Lanrovel.Engineering.DataTransferManager.Contracts.Model;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.Model;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.Services;
using Lanrovel.Model.Device;

namespace Lanrovel.Gui.DataTransfer
{
    /// <summary>
    /// Saves the parameter sets of the devices (the save parameter set transfer of
    /// each device that can save one) once the form is shown; the ending message of each transfer
    /// is listed when they ended.
    /// </summary>
    public class SaveParameterSetForm : TransferForm
    {
        private List<ISaveParameterSetTransfer> transfers = new List<ISaveParameterSetTransfer>();

        public SaveParameterSetForm()
        {
            Text = "Save parameter set";
        }

        public void Initialize(List<IDevice> devices)
        {
            var saveParameterSet = SystemManager.GetService<ISaveParameterSet>();
            transfers = devices.Where(saveParameterSet.CanSaveParameterSet).Select(saveParameterSet.GetSaveParameterSetTransfer).ToList();
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            StartTransfers(transfers);
        }

        protected override void OnTransfersFinished(ITransferProcess process)
        {
            transfers.ForEach(transfer => AddMessage(transfer.EndingMessage));
        }
    }
}
