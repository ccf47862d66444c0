using Lanrovel.Engineering.ParameterMenu.Contracts.FunctionExtensions;
namespace Lanrovel.Engineering.DeviceC5x0.Strategies.FunctionStrategies
{
    /// <summary>
    /// C500 <see cref="IParameterMenuExtension"/> implementation
    /// </summary>
    internal class ParameterMenuExtension : IParameterMenuExtension
    {
        public object Context { get; set; }

        #region IDeviceExtension Members

        /// <summary>
        /// Gets a value indicating whether the device is an IPS device.
        /// </summary>
        /// <value>
        /// Always <c>false</c>.
        /// </value>
        public bool IsIpsDevice
        {
            get
            {
                return false;
            }
        }

        public bool RootNodeRequired
        {
            get { return true; }
        }

        public bool SubMenuJalousieOptimized
        {
            get { return true; }
        }
        #endregion
    }
}
