using Engineering.ComponentModel.FunctionStrategies;

namespace Lanrovel.Engineering.LorlatixFilesTransfer.Contracts.FunctionExtensions
{
    /// <summary>
    /// What a device family adds to the application files transfer.
    /// </summary>
    public interface IApplicationFilesTransferExtension : IFunctionStrategy
    {
        bool ProfinetNameCheckRequired { get; }

        bool HasApplicationCredit { get; }

        uint AvailableApplicationCredit { get; }
    }

    /// <summary>
    /// The download lock of a device: taken and given back with a key.
    /// </summary>
    public interface ILockApplicationFilesTransferExtension : IFunctionStrategy
    {
        bool HasLock { get; }

        bool LockActive { get; }

        bool SetLock(uint key);

        bool ReSetLock(uint key);
    }
}
