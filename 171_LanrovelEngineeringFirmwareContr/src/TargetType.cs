namespace Lanrovel.Engineering.Firmware.Contracts.Model
{
    /// <summary>
    /// Targets the lfw header can name; 99 means unknown.
    /// </summary>
    public enum TargetType
    {
        COldTarget = 0,
        C9400Target = 1,
        C8400Target = 2,
        CiX00Target = 3,
        Ci400I500Target = 4,
        CcX00Target = 5,
        CiSmTarget = 6,
        Ci500ModuleTarget = 7,
        /// <summary>
        /// Kept far from the others so new targets can be added below it.
        /// </summary>
        CUndefinedTarget = 99,

        // Names the firmware implementation (508) uses. Its header reader names the 8400 lines
        // (93 StateLine Motec, 94 TopLine, 84 Protec), the i300/i400/i500 (Excellence), iX00 and
        // cX00 targets; the XML packages are the ISM target.
        Unknown = CUndefinedTarget,
        GlobalDrive = COldTarget,
        x9400 = C9400Target,
        Cpc9400 = C9400Target,
        x8400 = C8400Target,
        I93_Motec = C8400Target,
        I94_Topline = C8400Target,
        I84_Protec = C8400Target,
        x3300 = Ci400I500Target,
        IMotion_Excellence = Ci400I500Target,
        ix00 = CiX00Target,
        ChanneldependentVariants = CiX00Target,
        cX00 = CcX00Target,
        ChanneldependentVariantsSmartAxisMK = CcX00Target,
        Ism = CiSmTarget,
        LXm_Motion = CiSmTarget,

        // Targets that no header of this version names.
        Pld9400 = 100,
        Iso9400 = 101,
        Pph9400 = 102,
        Ppm9400 = 103,
        Prc8400 = 104
    }
}
