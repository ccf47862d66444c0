namespace Lanrovel.Engineering.Firmware.Contracts.Model
{
    /// <summary>
    /// Subtype of iX00 firmware; None when not set.
    /// </summary>
    public enum IxSubType
    {
        None = 0,
        I700,
        I900,
        I750,

        // Names the firmware implementation (508) uses.
        I70 = I700,
        I90 = I900,
        I75 = I750,
        Standalone,
        CoreMc,
        Limited,

        // Names the firmware loader (604) uses.
        Inverters = 5600,
        Is8600P = 5601
    }
}
