namespace PELTELOR.ElreVia.ProfinetIO.ConfigControls
{
    using System.Diagnostics.CodeAnalysis;
    using PELTELOR.ElreVia.ProfinetIO.Config;

    /// <summary>
    /// PROFINET IO master specific options.
    /// </summary>
    internal class ConfigOptions
    {
        /// <summary>
        /// CIFX specific heartbeat (watchdog).
        /// </summary>
        internal bool ShowCIFXWatchdog { get; set; }
 
        /// <summary>
        /// PROFINET IO cycle counter and status report processing.
        /// </summary>
        internal bool ShowPNIOStatus { get; set; }

        internal bool ShowControllerIPParameterEditor { get; set; }

        internal IOChannelOptions ChannelOptions { get; set; }

        /// <summary>
        /// Defaults: the watchdog and the controller IP editor are shown, status processing is
        /// hidden, and channel options are built with 0.
        /// </summary>
        internal ConfigOptions()
        {
            this.ShowCIFXWatchdog = true;
            this.ShowPNIOStatus = false;
            this.ShowControllerIPParameterEditor = true;
            this.ChannelOptions = new IOChannelOptions(0);
        }
    }
}
