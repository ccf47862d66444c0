namespace Lanrovel.ApplicationLoader
{
    /// <summary>
    /// Result codes of the device/data checks (text "DeviceToData_Checknnnn" of Resources.Texts).
    /// Codes up to PhaseError block the download; higher ones are only warnings.
    /// </summary>
    internal static class Code
    {
        public const int PhaseError = 4000;
        public const int DeviceLockedByAnotherMaster = 4000;
    }
}
