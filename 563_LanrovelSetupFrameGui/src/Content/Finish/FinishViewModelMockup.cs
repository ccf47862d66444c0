/*
 * Feeds fixed data to the finish view without a controller, dialog service or event aggregator.
 */
using Lanrovel.Setup.Frame.Contracts;
using Lanrovel.Setup.Frame.Gui.Common;

namespace Lanrovel.Setup.Frame.Gui.Content.Finish
{
    /// <summary>
    /// Class FinishViewModelMockup.
    /// Implements the <see cref="FinishViewModel" />
    /// </summary>
    /// <seealso cref="FinishViewModel" />
    internal class FinishViewModelMockup : FinishViewModel
    {
        /// <summary>
        /// The null controller makes the base OnLoaded return at once, and the log-file command
        /// does nothing.
        /// </summary>
        public FinishViewModelMockup()
            : base(null, null, null)
        {
            // With Critical and Error set, HasErrors and HasErrorsOrWarnings are true and
            // HasWarnings is false.
            this.Health = ProgressHealth.Critical | ProgressHealth.Error;
        }

        public override string GoodByeMessage => "You can start EASY-Starter like any other Lanrovel engineering tool from the EASY Navigator." +
                                                "During the installation the Packet-Manager was be called to check if new packages are available. Packages contain device descriptions, device firmware, aids and other engineering tool independent data.";

        /// <summary>
        /// Builds five entries mixing Warning, Information and Debug levels. It returns a new array
        /// on each read and does not sort by timestamp.
        /// </summary>
        public override LogEntry[] LogEntries => new LogEntry[]
        {
            new LogEntry("Time what is time", null, LogLevelType.Warning, false),
            new LogEntry("Time what is time", null, LogLevelType.Information, false),
            new LogEntry("Time what is time", null, LogLevelType.Debug, false),
            new LogEntry("Time what is time", null, LogLevelType.Warning, false),
            new LogEntry("Time what is time", null, LogLevelType.Warning, false)
        };

        /// <summary>
        /// Returns true even though the base would return false for this Critical health.
        /// </summary>
        public override bool ShowGoodBye => true;

        /// <summary>
        /// Overridden because the base reads flags through the controller, which is null here.
        /// </summary>
        public override bool ShowLogLinks => true;
    }
}
