using System.Diagnostics.CodeAnalysis;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using System.Runtime.CompilerServices;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram
{
    /// <summary>
    /// Base trigger contract.
    /// </summary>
    public interface ITrigger
    {
        /// <summary>
        /// Text shown for the trigger.
        /// </summary>
        string DisplayText { get; }
        /// <summary>
        /// Delay of the trigger.
        /// </summary>
        int Delay { get; set; }

        /// <summary>
        /// Returns a trigger copy that can be changed without touching the original.
        /// </summary>
        ITrigger Clone();

        /// <summary>
        /// The index of this trigger in the oscilloscope device, i.e. for example 0 to 11 for
        /// a standard motion control device.
        /// 
        /// Not for the UI!
        /// </summary>
        int TriggerIndex { get; set; }
    }
}
