/*
 * Event data telling listeners whether start and close may be enabled.
 */
using System;

namespace Lanrovel.Engineering.FactorySettings.Contracts.FunctionExtensions
{
    public class ResetOptionsEventArgs : EventArgs
    {
        public bool EnableStart { get; set; }
        public bool EnableClose { get; set; }
    }
}
