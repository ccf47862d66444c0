namespace Lanrovel.Engineering.Firmware.Contracts.Model
{
    /// <summary>
    /// Control values sent in messages, separate from quality flags.
    /// </summary>
    public enum MessageControlTypes
    {
        /// <summary>
        /// Zero means no control instruction.
        /// </summary>
        None = 0,
        /// <summary>
        /// Allow closing the progress window before the process has finished
        /// </summary>
        EnableCloseButton = 1000,
    }
}
