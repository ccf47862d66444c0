using System.Drawing;

using Lanrovel.Engineering.Customization.Contracts.Model;


namespace Lanrovel.Engineering.Customization.Lanrovel
{
    /// <summary>
    /// Report, help and starter options; the null header image and file name leave the report
    /// header without a branded image.
    /// </summary>
    internal class EasyStarter : IEasyStarter, IProgram
    {
        /// <summary>
        /// The product name that ReplaceProductNames puts for {EASY_STARTER}.
        /// </summary>
        public string Title => "Easy Starter";

        /// <summary>
        /// Null, so the default splash screen from the resources is shown.
        /// </summary>
        public SplashScreenInfo GetSplashScreenInfo(string mode = null) => null;

        public ICommunication Communication { get; } = new Communication();

        /// <summary>
        /// No package is forced offline: each is installed from the server when it is reachable.
        /// </summary>
        public bool IsOfflinePackage(string packageName) => false;

        public bool ShowSystemBusConfiguration => true;

        public ISettingsCustomization SettingsCustomization { get; } = new SettingsCustomization();

        /// <summary>
        /// start page image in the report file header
        /// </summary>
        public string ReportHeaderImageFileName => null;

        /// <summary>
        /// start page image in the report file header
        /// </summary>
        public Image ReportHeaderImage => null;

        /// <summary>
        /// Allow to use reduced report header if there is more than one device in report
        /// </summary>
        public bool UseReducedReportHeaders => false;

        /// <summary>
        /// Is it required to Help as pdf file.
        /// </summary>
        public bool HelpAsPdf => false;

        /// <summary>
        /// DCD import is currently not supported for high level parameters in this Easy Starter version.
        /// </summary>
        public bool IsDcdImportSupported => false;

        /// <summary>
        /// Is it required to show Motor selection.
        /// </summary>
        public bool MotorSelectionEnabled => true;

        /// <summary>
        /// Is it required to show Product Information.
        /// </summary>
        public bool ProductInfoEnabled => true;

        /// <summary>
        /// This is the Easy Starter-specific icon in the title bar.
        /// </summary>
        public Icon Icon { get; set; }
    }
}
