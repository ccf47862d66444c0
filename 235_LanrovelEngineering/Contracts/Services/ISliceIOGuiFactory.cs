using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.SliceIO.Contracts.Services
{
    /// <summary>
    /// Creates the configuration and diagnosis controls of a SliceIO station and of its modules;
    /// the station type is told by the device description.
    /// </summary>
    public interface ISliceIOGuiFactory
    {
        ISliceIODiagnosisAddInControl CreateDiagnosisControl(IDevice device);

        ISliceIOAddInControl CreateControl(IDevice device);

        ISliceIOModuleAddInControl CreateControl(IDeviceModule module);

        bool IsIO1000Can(IDevice device);

        bool IsIO1000EtherCAT(IDevice device);

        bool IsC550(IDevice device);
    }
}
