namespace Lanrovel.Engineering.EasyLicense.Implementations
{
    /// <summary>The forms a licence number is written in: eight digits (old), or four groups of four letters and digits (new).</summary>
    internal enum LicenseNumberFormat
    {
        Invalid,
        Old,
        New
    }
}
