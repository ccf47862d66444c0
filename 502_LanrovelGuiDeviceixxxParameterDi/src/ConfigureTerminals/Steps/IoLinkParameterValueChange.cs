// Written for the build: one change of an IO-Link device parameter that the parameter take-over
// step lists (no part holds it): the value to write and, where it could be read, the device's value.
using Lanrovel.Engineering.IoLink.Contracts.Model;

namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.ConfigureTerminals.Steps
{
    public class IoLinkParameterValueChange
    {
        /// <summary>The value read from the IO-Link device; null when offline or when the read failed.</summary>
        public IoLinkParameterValue OldValue { get; set; }

        public IoLinkParameterValue NewValue { get; set; }
    }
}
