namespace Lanrovel.Safety.Model
{
    /// <summary>
    /// Where the parameter set that the import window reports on came from.
    /// </summary>
    public enum ImportWindowType
    {
        Normal,
        Device,
        File,
        Upload
    }
}
