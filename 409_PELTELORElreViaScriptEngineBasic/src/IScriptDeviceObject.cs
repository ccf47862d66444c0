namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    using System;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.DeviceObject;
    using System.Runtime.InteropServices;

    /// <summary>
    /// This interface is supported by all objects of kind "Device".
    /// </summary>
    [ReleasedInterface]
    [Extends("All device objects", "3.4.3.0", new[] { typeof(IScriptObject) })]
    public interface IScriptDeviceObject : IScriptDeviceObjectMarker
    {
        /// <summary>
        /// Returns the device identification of this object
        /// </summary>
        IDeviceId get_device_identification();

        /// <summary>
        /// Enable this object.
        /// </summary>
        void enable();

        /// <summary>
        /// Disable this object.
        /// </summary>
        void disable();

        /// <summary>
        /// Is this object enabled?
        /// </summary>
        /// <returns>True if is enabled, False if disabled.</returns>
        bool is_enabled();

        /// <summary>
        /// Changes the device description and module description version for this device.
        /// </summary>
        void update(IDeviceId device, [Optional]string module);

        /// <summary>
        /// Changes the device description and module description version for this device.
        /// </summary>
        void update(int type, string id, string version, [Optional]string module);

        /// <summary>
        /// Sets the device description version for this device
        /// </summary>
        void plug(string name, IDeviceId device, [Optional]string module);

        /// <summary>
        /// Sets the device description version for this device
        /// </summary>
        void plug(string name, int type, string id, string version, [Optional]string module);

        /// <summary>
        /// Adds another (child) device object to this object
        /// </summary>
        void add(string name, IDeviceId device, [Optional]string module);

        /// <summary>
        /// Adds another (child) device object to this object
        /// </summary>
        void add(string name, int type, string id, string version, [Optional]string module);

        /// <summary>
        /// Adds a child device object to this object and insert it on the given position
        /// </summary>
        void insert(string name, int index, IDeviceId device, [Optional]string module);

        /// <summary>
        /// Adds a child device object to this object and insert it on the given position
        /// </summary>
        void insert(string name, int index, int type, string id, string version, [Optional]string module);

        /// <summary>
        /// Removes the device object and all its child objects from the PLC configuration.
        /// </summary>
        void unplug();

        /// <summary>
        /// Returns true if the device is configured for simulation mode, false if it is not
        /// </summary>
        bool get_simulation_mode();

        /// <summary>
        /// Sets the device to operate in simulation mode
        /// </summary>
        void set_simulation_mode(bool simulation);


        /// <summary>
        /// Returns the GUID of the gateway for the communication of this device
        /// </summary>
        /// <remarks>
        /// The gateway is not set if the device doesn't send its data by itself
        /// via communication (e.g. a 'Variable Channel List')
        /// </remarks>
        Guid get_gateway();

        /// <summary>
        /// Returns the address of the device for the communication of this device
        /// </summary>
        /// <remarks>
        /// The address is not set if the device doesn't send its data by itself
        /// via communication (e.g. a 'Variable Channel List')
        /// </remarks>
        string get_address();


        /// <summary>
        /// Sets the gateway and according address for the communication of this device.
        /// </summary>
        void set_gateway_and_address(Guid gateway, string address);

        /// <summary>
        /// Sets the gateway and according address for the communication of this device.
        /// </summary>
        void set_gateway_and_address(string stGateway, string address);



    }
}
