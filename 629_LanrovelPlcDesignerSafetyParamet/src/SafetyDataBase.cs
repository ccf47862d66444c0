namespace Lanrovel.PlcDesigner.SafetyParameterList.Plugin
{
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.DeviceObject;

    /// <summary>
    /// The base class for dealing with safety data.
    /// </summary>
    public abstract class SafetyDataBase
    {
        #region Protected Properties

        /// <summary>
        /// Gets the <see cref="IObjectManager"/>.
        /// </summary>
        protected IObjectManager ObjectManager { get { return SafetyCheckers.ObjectManager; } }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Checks if the specified device object has a safety description.
        /// </summary>
        /// <param name="deviceObject">The device object to check.</param>
        /// <returns>Whether device has a safety description.</returns>
        protected bool HasSafetyDescription(IDeviceObject deviceObject)
        {
            // Shares the SafetyCheckers rule, so lookup failures also yield false here.
            return SafetyCheckers.HasSafetyDescription(deviceObject);
        }

        /// <summary>
        /// Checks if the specified device object contains safety data object.
        /// </summary>
        /// <param name="deviceObject">The device object to check.</param>
        /// <returns>Whether device contains safety data object.</returns>
        protected bool HasSafetyData(IDeviceObject deviceObject)
        {
            // Only direct child objects of the device count. The first ISafetyData child found
            // ends the scan.
            return SafetyCheckers.HasSafetyData(deviceObject);
        }

        #endregion
    }
}
