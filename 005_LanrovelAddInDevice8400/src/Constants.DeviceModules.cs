namespace Lanrovel.AddIn.Device8400
{
    /// <summary>
    /// These are the Motec communication modules including the custom safety
    /// option for each communication module.
    /// </summary>
    public enum MotecDeviceModule
    {
        /// <summary>
        /// From Asi on, each module's safety variant is its own value plus one, e.g. Can 5 and
        /// CanSafety 6.
        /// </summary>
        EasyTerminal = 0,
        ExtensionTerminal = 1,
        StandardTerminal = 2,
        Asi = 3,
        AsiSafety = 4,
        Can = 5,
        CanSafety = 6,
        EtherCat = 7,
        EtherCatSafety = 8,
        EtherNet = 9,
        EtherNetSafety = 10,
        Profibus = 11,
        ProfibusSafety = 12,
        Profinet = 13,
        ProfinetSafety = 14,
        PowerLink = 15,
        PowerLinkSafety = 16,
        MotecTcpIp = 17,
        MotecTcpIpSafety = 18,
        /// <summary>
        /// None comes after every real module, so new modules need renumbering it.
        /// </summary>
        None = 19
    }

    /// <summary>
    /// These are the possbile communication modules inside the Protec module.
    /// </summary>
    public enum ProtecCommunicationModule
    {
        CanOpen = 0,
        EtherNetIp = 1,
        Profibus = 2,
        Profinet = 3,
        /// <summary>
        /// None is the last value here too.
        /// </summary>
        None = 4,
    }

    /// <summary>
    /// These are the possible safety modules inside the Protec module.
    /// </summary>
    public enum ProtecSafetyModule
    {
        SafetyOption10 = 0,
        SafetyOption20 = 1,
        SafetyOption30 = 2,
        /// <summary>
        /// None is 3 here, unlike None in the other enums.
        /// </summary>
        None = 3
    }
}
