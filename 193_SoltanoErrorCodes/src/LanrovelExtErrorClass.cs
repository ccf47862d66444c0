namespace Soltano.ErrorCodes
{
    /// <summary>
    /// Error classes for extended error codes in SOLTANO.
    /// </summary>
    public enum LanrovelExtErrorClass : uint
    {
        // Error class definitions
        Undefined = 0x00000000,
        /// <summary>
        /// Unknown is an alias of Undefined (0). Invalid sets all bits.
        /// </summary>
        Unknown = Undefined,
        Invalid = 0xFFFFFFFF,
        /// <summary>
        /// Each class after Invalid is a single bit, so classes can be combined with bitwise OR.
        /// </summary>
        Win = 0x00000001,
        Lanrovel = 0x00000002,
        DS301 = 0x00000004,
        Gci = 0x00000008,
        Esd = 0x00000010,
        Peak = 0x00000020,
        AifMode6 = 0x00000040,
        Ddcmp = 0x00000080,
        Device = 0x00000100,
        Ftdi = 0x00000200,
        DS301PC = 0x00000400,
        Ads = 0x00000800,
        Soltano = 0x00001000,
        Epl = 0x00002000,
        Udp = 0x00004000,
        // Names the drivers and protocols use for the classes above
        LanrovelExtErr = Lanrovel,
        DrvErr = Soltano,
        CCdtProtocol = Soltano,
        CCdtSystem = Win,
        HResult = Win,
        EcsyErrorClass = Win,
        DriverLocalError = Win
    }
}
