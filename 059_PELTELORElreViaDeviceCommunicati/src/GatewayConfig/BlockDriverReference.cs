/*
 * Provides a view model that refers to a block driver by name and attaches to the actual driver
 * object once it exists. DriverChanged is meant to receive driver events. A matching Create binds
 * the driver, a Delete unbinds it, and an Update copies the driver's new name. Each of these
 * raises a property-change notification.
 */
namespace PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig
{
    public class BlockDriverReference : AbstractViewModel, IBlockDriverReference
    {
        #region "Fields"
        /// <summary>
        /// The underlying block driver
        /// </summary>
        private ICmpBlkDrv driver;

        /// <summary>
        /// The name of the driver
        /// </summary>
        private string driverName;
        #endregion

        public BlockDriverReference(string driverName)
        {
            this.driverName = driverName;
        }

        public void DriverChanged(object sender, DriverEventArgs args)
        {
            // Binding happens only while unbound, for a Create event whose driver name matches.
            // The early return stops the same event from being handled again below.
            if ((this.driver == null) && (args.Driver.Name == this.driverName) &&  (args.EventType == DriverEventType.Create))
            {
                Driver = args.Driver;
                return;
            }
            
            // Once the reference is bound, later events are matched by object identity rather than
            // by name. A Delete clears the driver but keeps the name, so a later Create with that
            // name binds again.
            if (object.ReferenceEquals(this.driver, args.Driver))
            {
                switch (args.EventType)
                {
                    case DriverEventType.Delete:
                    {
                        this.Driver = null;
                        break;
                    }
                    case DriverEventType.Update:
                    {
                        // After an Update, the name follows the driver's current name, so a rename
                        // is reflected here. Other event types are ignored.
                        this.driverName = driver.Name;
                        this.NotifyPropertyChanged("Name");
                        break;
                    }
                }
            }


        }

        #region "Properties"
        public string Name
        {
            get
            {
                return this.driverName;
            }
        }

        public ICmpBlkDrv Driver
        {
            get
            {
                return this.driver;
            }
            set
            {
                this.driver = value;
                NotifyPropertyChanged("Driver");
            }
        }
        #endregion
    }
}
