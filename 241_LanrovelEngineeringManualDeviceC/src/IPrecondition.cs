namespace Lanrovel.Engineering.ManualDeviceControl.Strategies.Contracts
{
    using System;

    /// <summary>
    /// ForControl applies to taking control, ForRunning to starting a movement; Warning blocks neither.
    /// </summary>
    public enum PreconditionType
    {
        ForControl,
        ForRunning,

        /// <summary>
        /// Only informs: it is shown, and blocks no command.
        /// </summary>
        Warning,

        // The names the strategies of other versions use for the same checks.
        ForStarting = ForControl,
        Connect = ForControl,
        BlockingForRunningState = ForRunning,
        Required = ForRunning,
        Error = ForRunning,
        TestMovement = ForRunning,
        Ignorable = Warning,
        Optional = Warning
    }

    /// <summary>
    /// One check that applies to a single axis; Id identifies it in PreconditionChangedEventArgs.
    /// </summary>
    public interface IPrecondition
    {
        /* Qualities */
        int AxisNumber
        {
            get;
        }

        string DisplayTitle
        {
            get;
        }
        Guid Id
        {
            get;
        }

        PreconditionType Type
        {
            get;
        }

        /* Commands */
        bool GetResult();
    }
}
