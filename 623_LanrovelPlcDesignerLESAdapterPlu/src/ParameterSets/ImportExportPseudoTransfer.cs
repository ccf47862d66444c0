/*
 * Represents a parameter-set upload that is already finished and error-free, so parameter values
 * can be passed along through the transfer interfaces without a device exchange. It only stores
 * the device and the value collection given to the constructor. Abort and Execute do nothing, and
 * the state properties return fixed finished, sequential, no-error values.
 */
using Lanrovel.Engineering.DataTransferManager.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.Model;
using Lanrovel.Engineering.SafetyEditor.Contracts.Model;
using Lanrovel.Model.Device;

namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.ParameterSets;

internal class ImportExportPseudoTransfer : ITransfer, IParameterSetUploadTransfer
{
    private IDevice device;

    private Engineering.ReadOnlyCollection<IParameterValue> parameterValues;

    public ImportExportPseudoTransfer(IDevice device, Engineering.ReadOnlyCollection<IParameterValue> parameterValues)
    {
        this.device = device;
        this.parameterValues = parameterValues;
    }

    public void Abort()
    {
    }

    public void Execute(ITransferMessageHandler messageHandler)
    {
    }

    public bool IsSequential => true;
    public TransferState State => TransferState.Finished;
    public IDevice Device => device;
    public object Error => null;
    public bool HasError => false;
    /// <summary>
    /// A new empty collection is built on each read.
    /// </summary>
    public Engineering.ReadOnlyCollection<IParameterResult> ParameterErrors => new Engineering.ReadOnlyCollection<IParameterResult>(new IParameterResult[]{});
    public Engineering.ReadOnlyCollection<IParameterValue> ParameterValues => parameterValues;
    public ISafetyData SafetyData => null;
}
