using System;

namespace Lanrovel.Engineering.Firmware.Contracts.Model
{
    // For compatibility reasons those id's should not be refreshed!
    [Flags]
    public enum MessageQualityTypes
    {
        /// <summary>
        /// Zero means no quality flags; values are combined as bit flags.
        /// </summary>
        None = 0,
        /// <summary>
        /// Indicates a message to give in norm cases
        /// </summary>
        Info = 2 * 8,
        /// <summary>
        /// Indicates an event happened which is neither part of the anticipated behaviour or an Error
        /// </summary>
        Warning = 2,
        /// <summary>
        /// Indicates an error
        /// </summary>
        Error = 2 * 2,
        /// <summary>
        /// Indicates a debug message to be shown only during development, not planned for download to be activeted
        /// </summary>
        /// <remarks>Not done/executed</remarks>
        Debug = 2 * 2 * 2,
        /// <summary>
        /// Used to display a message (to be shown to user)
        /// </summary>
        DisplayInfo = 32768,
        /// <summary>
        /// Take further instructions which will be send in a following message or the next message
        /// </summary>
        Control = 16 * 4,
        /// <summary>
        /// Additional important information, single instruction
        /// </summary>
        Remedy = 2 * 16,

        // Names the firmware loader (604) uses; the new ones take single free bits.
        Information = Info,
        Success = 128,
        Status = 256,
        Occurred = 512
    }
}
