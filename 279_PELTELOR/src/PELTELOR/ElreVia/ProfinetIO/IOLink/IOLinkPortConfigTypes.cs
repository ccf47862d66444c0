namespace PELTELOR.ElreVia.ProfinetIO.IOLink
{
    // The values of an IO-Link master port's configuration (IOLinkPortConfigList, the port configuration record):
    // written from IOLinkData.cs and IOLinkConfigController, with the codes of the IO-Link port configuration.

    /// <summary>The mode of an IO-Link port: off, IO-Link with or without configured device, or a plain digital input or output on C/Q.</summary>
    internal enum IOLinkPortMode : byte
    {
        DEACTIVATED = 0,
        IOL_MANUAL = 1,
        IOL_AUTOSTART = 2,
        DI_CQ = 3,
        DO_CQ = 4
    }

    /// <summary>How the master checks the device at a port and keeps its parameters.</summary>
    internal enum IOLinkValidationBackup : byte
    {
        NoCheck = 0,
        TypeCompatibleV10 = 1,
        TypeCompatibleV11 = 2,
        TypeCompatibleV11BackupRestore = 3,
        TypeCompatibleV11Restore = 4
    }

    /// <summary>What the port's I/Q pin does.</summary>
    internal enum IOLinkIQBehavior : byte
    {
        NotSupported = 0,
        DigitalInput = 1,
        DigitalOutput = 2,
        AnalogInput = 3,
        AnalogOutput = 4,
        Power2 = 5
    }
}
