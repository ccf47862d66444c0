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
        CUndefinedTarget = 99
    }
}
