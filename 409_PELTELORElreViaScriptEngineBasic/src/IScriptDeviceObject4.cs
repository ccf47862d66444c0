namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    using PELTELOR.ElreVia.Core.Components;
    using System;
    using System.Net;

    /// <summary>
    /// Adds gateway overloads that accept an IScriptGateway, a Guid or a gateway name, with
    /// address, device name or IP address.
    /// </summary>
    [ReleasedInterface]
    [VersionHint("3.5.8.0")]
    public interface IScriptDeviceObject4 : IScriptDeviceObject3
    {
        /// <summary>
        /// Sets the gateway and according address for the communication of this device.
        /// Supported since ELREVIA V3.5 SP8
        /// </summary>
        void set_gateway_and_address(IScriptGateway gateway, string address);

        /// <summary>
        /// Sets the gateway and according address for the communication of this device.
        /// Supported since ELREVIA V3.5 SP8
        /// </summary>
        void set_gateway_and_device_name(IScriptGateway gateway, string device_name);

        /// <summary>
        /// Sets the gateway and according address for the communication of this device.
        /// Supported since ELREVIA V3.5 SP8
        /// </summary>
        void set_gateway_and_device_name(Guid gateway_guid, string device_name);

        /// <summary>
        /// Sets the gateway and according address for the communication of this device.
        /// Supported since ELREVIA V3.5 SP8
        /// </summary>
        void set_gateway_and_device_name(string gateway, string device_name);


        /// <summary>
        /// Sets the gateway and according address for the communication of this device.
        /// Supported since ELREVIA V3.5 SP8
        /// </summary>
        void set_gateway_and_ip_address(IScriptGateway gateway, string ip_address, ushort port);

        /// <summary>
        /// Sets the gateway and according address for the communication of this device.
        /// Supported since ELREVIA V3.5 SP8
        /// </summary>
        void set_gateway_and_ip_address(IScriptGateway gateway, string ip_address);


        /// <summary>
        /// Sets the gateway and according address for the communication of this device.
        /// Supported since ELREVIA V3.5 SP8
        /// </summary>
        void set_gateway_and_ip_address(IScriptGateway gateway, IPAddress ip_address, ushort port = 11740);

        /// <summary>
        /// Sets the gateway and according address for the communication of this device.
        /// Supported since ELREVIA V3.5 SP8
        /// </summary>
        void set_gateway_and_ip_address(Guid gateway_guid, string ip_address, ushort port);

        /// <summary>
        /// Sets the gateway and according address for the communication of this device.
        /// Supported since ELREVIA V3.5 SP8
        /// </summary>
        void set_gateway_and_ip_address(Guid gateway_guid, string ip_address);

        /// <summary>
        /// Sets the gateway and according address for the communication of this device.
        /// Supported since ELREVIA V3.5 SP8
        /// </summary>
        void set_gateway_and_ip_address(Guid gateway_guid, IPAddress ip_address, ushort port = 11740);

        /// <summary>
        /// Sets the gateway and according address for the communication of this device.
        /// Supported since ELREVIA V3.5 SP8
        /// </summary>
        void set_gateway_and_ip_address(string gateway, string ip_address, ushort port);

        /// <summary>
        /// Sets the gateway and according address for the communication of this device.
        /// Supported since ELREVIA V3.5 SP8
        /// </summary>
        void set_gateway_and_ip_address(string gateway, string ip_address);

        /// <summary>
        /// Sets the gateway and according address for the communication of this device.
        /// Supported since ELREVIA V3.5 SP8
        /// </summary>
        void set_gateway_and_ip_address(string gateway, IPAddress ip_address, ushort port = 11740);

        /// <summary>
        /// Returns the communication settings currently configured for this device.
        /// </summary>
        IScriptCommunicationSettings get_device_communication_settings();

        /// <summary>
        /// Writes the device's I/O mappings to a CSV file that import_io_mappings_from_csv can read
        /// back.
        /// </summary>
        void export_io_mappings_as_csv(string file_path);

        /// <summary>
        /// Replaces the device's I/O mappings with those read from a CSV file written by
        /// export_io_mappings_as_csv.
        /// </summary>
        void import_io_mappings_from_csv(string file_path);

    }
}
