namespace Lanrovel.Engineering.ManualDeviceControl.Strategies.Contracts
{
    using System;

    /// <summary>
    /// ForControl applies to taking control, ForRunning to starting a movement.
    /// </summary>
    public enum PreconditionType
    {
        ForControl,
        ForRunning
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
