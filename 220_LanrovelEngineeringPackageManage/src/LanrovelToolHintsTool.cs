namespace Lanrovel.Engineering.PackageManagement.Contracts.Services
{
    /// <summary>
    /// A tool named in the server hint file.
    /// </summary>
    public class LanrovelToolHintsTool
    {
    }
}
