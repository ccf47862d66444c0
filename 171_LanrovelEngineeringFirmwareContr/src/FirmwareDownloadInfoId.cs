/*
 * Identifies the steps, checks and results of a firmware download as int values, each with an
 * explicit number. Many entries come in parallel sets, one for each unit suffix: Cu, Bu, SecondCu
 * and Mci1, and later OptionUnit, Eeprom and Fpga. No names exist for 48–49, 52–59 or 74–79.
 */
namespace Lanrovel.Engineering.Firmware.Contracts.Model
{
    public enum FirmwareDownloadInfoId
    {
        /// <summary>
        /// This is zero, so a field of this type that was never assigned reads as None.
        /// </summary>
        None = 0,
        HardwareId = 1,
        ControllerId = 2,
        SendPreLoader = 3,
        SendExLoader = 4,
        DownloadInfo1 = 5,
        DownloadInfo2 = 6,
        DownloadInfo3 = 7,
        CheckFlashId1 = 8,
        CheckFlashId2 = 9,
        SllDllName = 10,
        SllDllVersion = 11,
        FirmwareFile = 12,
        BootLoaderVersionCu = 13,
        BootLoaderVersionBu = 14,
        BootLoaderVersionSecondCu = 15,
        BootLoaderVersionMci1 = 16,
        CommunicationInitCu = 17,
        CommunicationInitBu = 18,
        CommunicationInitSecondCu = 19,
        CommunicationInitMci1 = 20,
        LastErrorCu = 21,
        LastErrorBu = 22,
        LastErrorSecondCu = 23,
        LastErrorMci1 = 24,
        CheckCuSuccess = 25,
        CheckBuSuccess = 26,
        CheckSecondCuSuccess = 27,
        CheckMci1Success = 28,
        RestartCu = 29,
        RestartBu = 30,
        RestartSecondCu = 31,
        RestartMci1 = 32,
        RestartCuSuccess = 33,
        RestartBuSuccess = 34,
        DownloadSuccess = 35,
        PrepareEraseFlash = 36,
        StartProgramming = 37,
        StartDownload = 38,
        ProgrammingFlashCompleted = 39,
        ApplicationNoMatch = 40,
        FlashId1NoMatch = 41,
        FlashId2NoMatch = 42,
        LoadInternalCuFirmware = 43,
        LoadExternalCuFirmware = 44,
        LoadBuFirmware = 45,
        LoadSecondCuFirmware = 46,
        LoadMciFirmware = 47,
        /// <summary>
        /// SendFirmwareFile starts at 50. Casting 48 or 49 to this enum gives a value with no name,
        /// and Enum.IsDefined returns false for it.
        /// </summary>
        SendFirmwareFile = 50,
        SendConfigurationFile = 51,
        /// <summary>
        /// The OptionUnit set starts at 60 and follows the order of the Cu sets: boot-loader
        /// version, communication init, last error, check success, restart, restart success, then
        /// load firmware.
        /// </summary>
        BootLoaderVersionOptionUnit = 60,
        CommunicationInitOptionUnit = 61,
        LastErrorOptionUnit = 62,
        CheckOptionUnitSuccess = 63,
        RestartOptionUnit = 64,
        RestartOptionUnitSuccess = 65,
        LoadOptionUnitFirmware = 66,
        LoadIoMcuFirmware = 67,
        CommunicationInitEeprom = 68,
        CommunicationInitFpga = 69,
        LoadFpgaFirmware = 70,
        CheckFpgaSuccess = 71,
        RestartEeprom = 72,
        RestartFpga = 73,
        /// <summary>
        /// Values 74 to 79 have no name; the internal-programming entries start at 80.
        /// </summary>
        TransferFileToDevice = 80,
        StartInternalProgramming = 81,
        StatusOfInternalProgramming = 82,
        InternalProgrammingResetDevice = 83,
        InternalProgrammingUploadDeviceLog = 84,
        CommunicationLostDueToRestart = 85,
        CommunicationRestoredAfterRestart = 86
    }
}
