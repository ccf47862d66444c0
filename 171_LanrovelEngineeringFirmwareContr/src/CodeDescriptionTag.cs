/*
 * Defines numeric tags for device description fields. Several names are aliases that share one
 * value, so a switch cannot list both aliases as cases, and Enum.ToString returns only one of the
 * names.
 */
namespace Lanrovel.Engineering.Firmware.Contracts.Model
{
    public enum CodeDescriptionTag
    {
        None = 0, TypeKey = 1, Version = 2, DeviceName = 3, ModuleTypeKey = 4,
        ModuleVersion = 5, HardwareRevision = 6, MemoryAvailable = 7, RequiredEthernetVersion = 8,
        TypeKeyAlternative = 9,
        CheckControllerInhibit = 10,
        CheckPlcStop = 11,
        OpticalTrackingTime = 12,
        OpticalTrackingStart = 13,
        Lock = 14,

        // Names the firmware implementation (508) uses.
        Div0 = None,
        LockState = Lock,
        /// <summary>
        /// The members after this one get implicit values 16 through 27. Inserting or reordering a
        /// name here shifts every later value.
        /// </summary>
        TextBoxFwDisplayVers = 15,
        TextBoxFwDisplayVersI300,
        CheckBoxFw,
        TextBoxFwBuild,
        SubDrvWholeComb,
        TextBox13900,
        TextBox13902,
        TextBox13902FpgaVersion,
        TextBoxMciNodenumber,
        NetworkNodeNumber,
        OpticalTrackingState,
        OpticalTrackingControlFlags,
        ControllerInhibitReg,

        // Names the firmware loader (604) uses.
        FirmwareVersion = Version,
        HardwareVersion = HardwareRevision,
        /// <summary>
        /// The loader tags start at 5600, far above the 0–27 range, so they never share a value
        /// with the earlier names.
        /// </summary>
        DeviceType = 5600,
        TypeKeyInverter = 5601,
        TypeKeyMotec = 5602,
        EthernetModuleVersion = 5603,
        MciEthernetModuleVersion = 5604,
        DeviceStructureIdentifikation = 5605
    }

}
