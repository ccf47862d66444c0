using System.Collections.Generic;

namespace Lanrovel.AddIn.Device8400.IOTabControls
{
    /// <summary>
    /// This interface provides the ability to map values to other values which serve a different use-case.
    /// In this case it is used to map a value to a GUI control.
    /// </summary>
    public interface IMapping
    {
        /// <summary>
        /// Default control name that should be used of <see cref="ControlMaps"/> cannot return a value.
        /// </summary>
        string DefaultControlName { get; }

        /// <summary>
        /// Maps a control using a value.
        /// </summary>
        Dictionary<int, string> ControlMaps { get; }

        /// <summary>
        /// Description that describes the control or any text.
        /// </summary>
        string Description { get; }
    }
}
