using System;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig
{
    /// <summary>
    /// Describes the type of driver event which occured:
    /// - the driver got deleted
    /// - the driver got changed
    /// </summary>
    public class DriverEventArgs : EventArgs
    {
        #region Fields
        private ICmpBlkDrv _driver;

        private DriverEventType _eventType;
        #endregion


        #region Properties
        /// <summary>
        /// Gets or sets the driver
        /// </summary>
        public ICmpBlkDrv Driver
        {
            get { return _driver; }
            set { _driver = value; }
        }

        /// <summary>
        /// Gets or sets the type of the event.
        /// </summary>
        public DriverEventType EventType
        {
            get { return _eventType; }
            set { _eventType = value; }
        }
        #endregion

        /// <summary>
        /// Carries the driver affected by the event together with what happened to it; both values
        /// can be replaced later through the setters.
        /// </summary>
        public DriverEventArgs(ICmpBlkDrv driver, DriverEventType eventType)
        {
            _driver = driver;
            _eventType = eventType;
        }


    }
}
