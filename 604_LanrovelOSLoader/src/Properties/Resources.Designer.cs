namespace Lanrovel.OSLoader.Properties
{
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources()
        {
        }

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("Lanrovel.OSLoader.Properties.Resources", typeof(Resources).Assembly);
                }

                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        /// <summary>
        ///   Looks up a localized string similar to Firmware selection.
        /// </summary>
        internal static string Wizard_Page_Tag_Firmware_selection
        {
            get { return ResourceManager.GetString("Wizard_Page_Tag_Firmware_selection", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Preparation.
        /// </summary>
        internal static string Wizard_Page_Tag_Preparation
        {
            get { return ResourceManager.GetString("Wizard_Page_Tag_Preparation", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Establish connection.
        /// </summary>
        internal static string Wizard_Page_Establish_connection
        {
            get { return ResourceManager.GetString("Wizard_Page_Establish_connection", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Connection list.
        /// </summary>
        internal static string Wizard_Page_Tag_LoadConnectionList
        {
            get { return ResourceManager.GetString("Wizard_Page_Tag_LoadConnectionList", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Switched back to page '{0}'.
        /// </summary>
        internal static string Logging_SwitchBack
        {
            get { return ResourceManager.GetString("Logging_SwitchBack", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Switched on to page '{0}'.
        /// </summary>
        internal static string Logging_SwitchNext
        {
            get { return ResourceManager.GetString("Logging_SwitchNext", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Switched to the start page '{0}'.
        /// </summary>
        internal static string Logging_SwitchStart
        {
            get { return ResourceManager.GetString("Logging_SwitchStart", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to The device {0} does not answer. Check the address and the connection..
        /// </summary>
        internal static string PreparationControl_ParticipantNotFound
        {
            get { return ResourceManager.GetString("PreparationControl_ParticipantNotFound", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Connect the device to the PC over Ethernet..
        /// </summary>
        internal static string PreparationControl_Ethernet_Connection
        {
            get { return ResourceManager.GetString("PreparationControl_Ethernet_Connection", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Connect the c3xx/c32xx controller to the PC over Ethernet..
        /// </summary>
        internal static string PreparationControl_Ethernet_To_LanrovelController_c3xx_c32xx
        {
            get { return ResourceManager.GetString("PreparationControl_Ethernet_To_LanrovelController_c3xx_c32xx", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Connect the c5xx/c7xx controller to the PC over Ethernet..
        /// </summary>
        internal static string PreparationControl_Ethernet_To_LanrovelController_c5xx_c7xx
        {
            get { return ResourceManager.GetString("PreparationControl_Ethernet_To_LanrovelController_c5xx_c7xx", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Connect the device to the PC with the USB diagnosis adapter..
        /// </summary>
        internal static string PreparationControl_USB_Steps_Default
        {
            get { return ResourceManager.GetString("PreparationControl_USB_Steps_Default", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to  Plug the communication module into the device..
        /// </summary>
        internal static string PreparationControl_USB_Steps_Module
        {
            get { return ResourceManager.GetString("PreparationControl_USB_Steps_Module", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Insert the removable data medium the firmware is copied to..
        /// </summary>
        internal static string PreparationControl_DownloadRemovableDataMedia
        {
            get { return ResourceManager.GetString("PreparationControl_DownloadRemovableDataMedia", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to {0} Or connect the PC directly to the device..
        /// </summary>
        internal static string Ethernet_or_to_device
        {
            get { return ResourceManager.GetString("Ethernet_or_to_device", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Connect the inverter to the PC over Ethernet (OPC UA)..
        /// </summary>
        internal static string Communication_OPCUA_Inverter
        {
            get { return ResourceManager.GetString("Communication_OPCUA_Inverter", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to PROFINET.
        /// </summary>
        internal static string CommunicationHelper_ConnectionText_PROFINET
        {
            get { return ResourceManager.GetString("CommunicationHelper_ConnectionText_PROFINET", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to EtherNet/IP.
        /// </summary>
        internal static string CommunicationHelper_ConnectionText_Ethernet_IP
        {
            get { return ResourceManager.GetString("CommunicationHelper_ConnectionText_Ethernet_IP", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Modbus TCP.
        /// </summary>
        internal static string CommunicationHelper_ConnectionText_Modbus_TCP
        {
            get { return ResourceManager.GetString("CommunicationHelper_ConnectionText_Modbus_TCP", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Connect the device to the PC with a USB cable (onboard USB)..
        /// </summary>
        internal static string CommunicationHelper_ConnectionText_Onboard_USB
        {
            get { return ResourceManager.GetString("CommunicationHelper_ConnectionText_Onboard_USB", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Read.
        /// </summary>
        internal static string Log_Read
        {
            get { return ResourceManager.GetString("Log_Read", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Write.
        /// </summary>
        internal static string Log_Write
        {
            get { return ResourceManager.GetString("Log_Write", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to successful.
        /// </summary>
        internal static string Log_Success
        {
            get { return ResourceManager.GetString("Log_Success", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to failed.
        /// </summary>
        internal static string Log_Failed
        {
            get { return ResourceManager.GetString("Log_Failed", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to The firmware cannot be loaded into this device..
        /// </summary>
        internal static string ConnectDeviceControl_NotUsableDevicesInfo
        {
            get { return ResourceManager.GetString("ConnectDeviceControl_NotUsableDevicesInfo", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to The firmware version of the device is not valid..
        /// </summary>
        internal static string ConnectDeviceControl_NotUsableDevice_VersionError
        {
            get { return ResourceManager.GetString("ConnectDeviceControl_NotUsableDevice_VersionError", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Device {0}: the firmware version cannot be read..
        /// </summary>
        internal static string ConnectDeviceControl_NotUsableDevice_Version_Entry
        {
            get { return ResourceManager.GetString("ConnectDeviceControl_NotUsableDevice_Version_Entry", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Device {0}: major version {1} differs from the firmware's major version {2}..
        /// </summary>
        internal static string ConnectDeviceControl_NotUsableDevice_MajorVersion_Entry
        {
            get { return ResourceManager.GetString("ConnectDeviceControl_NotUsableDevice_MajorVersion_Entry", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to The major version of the device differs from the firmware's..
        /// </summary>
        internal static string ConnectDeviceControl_NotUsableDevice_MajorVersion
        {
            get { return ResourceManager.GetString("ConnectDeviceControl_NotUsableDevice_MajorVersion", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Device {0}: the firmware needs at least version {1}.{2}.{3}.{4} on the device..
        /// </summary>
        internal static string ConnectDeviceControl_NotUsableDevice_Entry
        {
            get { return ResourceManager.GetString("ConnectDeviceControl_NotUsableDevice_Entry", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Update of the firmware and activation by automatic restart....
        /// </summary>
        internal static string FirmwareDownloadDeviceServer_Download_Update_of_the_firmware_and_activation_by_automatic_restart_
        {
            get { return ResourceManager.GetString("FirmwareDownloadDeviceServer_Download_Update_of_the_firmware_and_activation_by_automatic_restart_", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Reconnect device....
        /// </summary>
        internal static string FirmwareDownloadDeviceServer_Download_Reconnect_device_
        {
            get { return ResourceManager.GetString("FirmwareDownloadDeviceServer_Download_Reconnect_device_", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Firmware Loader.
        /// </summary>
        internal static string Main_Title
        {
            get { return ResourceManager.GetString("Main_Title", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to The installation is damaged: its customization cannot be read. Please install the program again..
        /// </summary>
        internal static string InstallationDamaged
        {
            get { return ResourceManager.GetString("InstallationDamaged", resourceCulture); }
        }
    }
}
