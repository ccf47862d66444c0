namespace Lanrovel.Engineering.DataLogger.Contracts.Model
{
    using System;
    using System.Collections.ObjectModel;
    using Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel;
    using Lanrovel.Engineering.DataLogger.Contracts.Model.Specification;

    /// <summary>
    /// TriggerSourcePropertiesChangedEventArgs class.
    /// </summary>
    public class TriggerSourcePropertiesChangedEventArgs : EventArgs
    {
    }

    /// <summary>
    /// TriggerSpecificationsChangedEventArgs class.
    /// </summary>
    public class TriggerSpecificationsChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Instance of ITriggerSource.
        /// </summary>
        private ITriggerSource oldTriggerSource;

        /// <summary>
        /// Instance of ITriggerSource.
        /// </summary>
        private ITriggerSource newTriggerSource;

        /// <summary>
        /// Initializes a new instance of the TriggerSpecificationsChangedEventArgs class.
        /// </summary>
        public TriggerSpecificationsChangedEventArgs(ITriggerSource oldTriggerSource, ITriggerSource newTriggerSource)
        {
            // Both sources are stored as given, so either may be null. A handler should compare
            // OldTriggerSource and NewTriggerSource itself before acting.
            this.oldTriggerSource = oldTriggerSource;
            this.newTriggerSource = newTriggerSource;
        }

        /// <summary>
        /// Gets OldTriggerSource.
        /// </summary>
        public ITriggerSource OldTriggerSource { get { return this.oldTriggerSource; } }

        /// <summary>
        /// Gets NewTriggerSource.
        /// </summary>
        public ITriggerSource NewTriggerSource { get { return this.newTriggerSource; } }
    }

    /// <summary>
    /// Channel changed event args.
    /// </summary>
    public class ChannelsUpdatedEventArgs : EventArgs
    {
        /// <summary>
        /// Updated channels.
        /// </summary>
        private ReadOnlyCollection<IChannel> channels;

        /// <summary>
        /// Action to update channels.
        /// </summary>
        private ChannelOperation action;

        /// <summary>
        /// Gets Channels Updated.
        /// </summary>
        public ReadOnlyCollection<IChannel> ChannelsUpdated
        {
            get
            {
                return this.channels;
            }
        }

        /// <summary>
        /// Gets Action.
        /// </summary>
        public ChannelOperation Action
        {
            get
            {
                return this.action;
            }
        }

        /// <summary>
        /// Initializes a new instance of the ChannelsUpdatedEventArgs class.
        /// </summary>
        /// <param name="channels">Collection of channels.</param>
        /// <param name="action">Channel operation.</param>
        public ChannelsUpdatedEventArgs(ReadOnlyCollection<IChannel> channels, ChannelOperation action)
        {
            // The collection is kept by reference and is not copied. A subscriber sees the same
            // ReadOnlyCollection instance that the raiser passed in.
            this.channels = channels;
            this.action = action;
        }
    }

    /// <summary>
    /// PropertyChangedEventArgs class
    /// </summary>
    public class PropertyChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Instance of Property.
        /// </summary>
        private Property property;

        /// <summary>
        /// Instance of Value.
        /// </summary>
        private object value;

        /// <summary>
        /// Instance of IDataSet.
        /// </summary>
        private IDataSet dataSet;

        /// <summary>
        /// Initializes a new instance of the PropertyChangedEventArgs class.
        /// </summary>
        /// <param name="property">property</param>
        /// <param name="value">value</param>
        public PropertyChangedEventArgs(Property property, object value)
        {
            // DataSet is not set here. It stays null until a caller assigns it through the DataSet
            // setter, so a handler must allow for a null DataSet.
            this.property = property;
            this.value = value;
        }

        /// <summary>
        /// Gets property.
        /// </summary>
        public Property Property { get { return this.property; } }

        /// <summary>
        /// Gets value.
        /// </summary>
        public object Value { get { return this.value; } }

        /// <summary>
        /// Gets or sets DataSet.
        /// </summary>
        public IDataSet DataSet { get { return this.dataSet; } set { this.dataSet = value; } }
    }

    /// <summary>
    /// Device event args, gives the device state as online/offline
    /// </summary>
    public class DeviceEventArgs : EventArgs
    {
        /// <summary>
        /// Device reference Id.
        /// </summary>
        private readonly IDeviceIdentity deviceReferenceId;

        /// <summary>
        /// Device connection state.
        /// </summary>
        private readonly bool deviceConnectionState;

        /// <summary>
        /// Initializes a new instance of the DeviceEventArgs class. 
        /// </summary>
        /// <param name="deviceReferenceId">Device reference Id.</param>
        /// <param name="deviceConnectionState">Device connection State, online/offline</param>
        public DeviceEventArgs(IDeviceIdentity deviceReferenceId, bool deviceConnectionState)
        {
            // The flag is true for online and false for offline. The identity is not checked and
            // may be null.
            this.deviceReferenceId = deviceReferenceId;
            this.deviceConnectionState = deviceConnectionState;
        }

        /// <summary>
        /// Gets DeviceReferenceId.
        /// </summary>
        public IDeviceIdentity DeviceReferenceId
        {
            get
            {
                return this.deviceReferenceId;
            }
        }

        /// <summary>
        /// Gets DeviceConnectionState.
        /// </summary>
        public bool DeviceConnectionState
        {
            get
            {
                return this.deviceConnectionState;
            }
        }
    }

    /// <summary>
    /// Device deleted event args, gives the deleted device reference Ids
    /// </summary>
    public class DeviceDeletedEventArgs : EventArgs
    {
        /// <summary>
        /// List of Device reference Ids.
        /// </summary>
        private readonly ReadOnlyCollection<IDeviceIdentity> deviceReferenceId;

        /// <summary>
        /// Initializes a new instance of the DeviceDeletedEventArgs class.
        /// </summary>
        /// <param name="deviceReferenceId">Device reference Id.</param>
        public DeviceDeletedEventArgs(ReadOnlyCollection<IDeviceIdentity> deviceReferenceId)
        {
            // The collection is stored as given. It may be null or empty, and the class does not
            // check either case.
            this.deviceReferenceId = deviceReferenceId;
        }

        /// <summary>
        /// Gets DeviceReferenceId.
        /// </summary>
        public ReadOnlyCollection<IDeviceIdentity> DeviceReferenceIds
        {
            get
            {
                return this.deviceReferenceId;
            }
        }
    }
}
