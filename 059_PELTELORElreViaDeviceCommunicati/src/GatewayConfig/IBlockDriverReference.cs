namespace PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig
{
    using System.ComponentModel;

    /// <summary>
    /// Changeable block driver references.
    /// </summary>
    public interface IBlockDriverReference : INotifyPropertyChanged
    {
        /// <summary>
        /// Name of this driver reference, this is not the name of the driver itself.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// The attached driver.
        /// </summary>
        ICmpBlkDrv Driver { get; set; }

        // Recieve the driver event
        void DriverChanged(object sender, DriverEventArgs args);
    }
}
