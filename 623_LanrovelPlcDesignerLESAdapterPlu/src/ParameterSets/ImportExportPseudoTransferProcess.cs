/*
 * Transfer process that only collects the transfers passed to AddTransfer and reports itself as
 * not running and successful; Transfers builds a new read-only collection from the list on each
 * read.
 */
using Lanrovel.Engineering.DataTransferManager.Contracts.Model;
using System.Collections.Generic;

namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.ParameterSets;
internal class ImportExportPseudoTransferProcess : ITransferProcess
{
    private List<ITransfer> transfers = new List<ITransfer>();

    public ImportExportPseudoTransferProcess()
    {
    }

    public void AddTransfer(ITransfer transfer)
    {
        this.transfers.Add(transfer);
    }

    public bool IsRunning => false;
    public bool Successful => true;
    public Engineering.ReadOnlyCollection<ITransfer> Transfers => new Engineering.ReadOnlyCollection<ITransfer>(transfers);
}
