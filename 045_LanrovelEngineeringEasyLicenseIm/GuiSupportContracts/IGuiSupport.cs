namespace Lanrovel.Engineering.GuiSupport.Contracts.Services
{
    /// <summary>
    /// The licence state as the tools' windows show it: whether a trial runs, and the hint that
    /// tells the user so.
    /// </summary>
    [Service]
    public interface IGuiSupport
    {
        /// <summary>True while a registered test licence has days left.</summary>
        bool IsTestLicenseActive { get; }

        /// <summary>Tells the user that a test licence runs and how many days it has left.</summary>
        void ShowTestLicenseHint();

        /// <summary>The window title of a tool: its title, version and, for builds that are not released, their state.</summary>
        string GetApplicationTitle(string productTitle, System.Version productVersion, Lanrovel.SignatureVerification.ProductState productState);
    }
}
