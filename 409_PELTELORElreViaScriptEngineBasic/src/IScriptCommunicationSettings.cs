/*
 * Read-only view of how a device is reached online: gateway and address, login and security
 * choices, monitoring rate, tracking mode and the details of a scanned target.
 */
namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    using System;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.LogicObject;

    [ReleasedInterface]
    public interface IScriptCommunicationSettings
    {
        Guid gateway_guid { get; }

        string device_address { get; }

        bool prompt_at_login { get; }

        bool secure_online_mode { get; }

        string device_name { get; }

        /// <summary>
        /// The monitoring interval appears twice, once as milliseconds in an int and once as a
        /// TimeSpan.
        /// </summary>
        int monitoring_interval_msec { get; }

        TimeSpan monitoring_interval { get; }

        DeviceTrackingMode TrackingMode { get; }

        string scanned_device_name { get; }

        string scanned_ip_address_and_port { get; }

        string scanned_target_id { get; }

        string scanned_target_name { get; }

        string scanned_target_type { get; }

        string scanned_target_vendor { get; }

        string scanned_target_version { get; }


    }
}
