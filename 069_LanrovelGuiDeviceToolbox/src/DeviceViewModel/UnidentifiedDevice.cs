namespace Lanrovel.Gui.DeviceToolbox.DeviceViewModel
{
    using Lanrovel.Engineering;
    using Lanrovel.Engineering.Communication.Contracts.Model;
    using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
    using Lanrovel.Model.ProjectManager;

    /// <summary>
    /// Tree node of a device found online that could not be identified; its connection comes from the connection manager.
    /// </summary>
    public class UnidentifiedDevice : Element
    {
        public UnidentifiedDevice(IUnidentifiedDevice unidentifiedDevice)
            : base(unidentifiedDevice)
        {
            this.UnidentifiedDeviceObject = unidentifiedDevice;
            if (SystemManager.IsInitialized)
            {
                this.Connection = SystemManager.GetService<IConnectionManager>()?.GetConnection(unidentifiedDevice);
            }
        }

        public IUnidentifiedDevice UnidentifiedDeviceObject { get; }

        public IConnection Connection { get; }
    }
}
