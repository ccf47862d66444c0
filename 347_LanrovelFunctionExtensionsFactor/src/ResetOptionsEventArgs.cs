using System;

namespace Lanrovel.FunctionExtensions.FactorySettings
{
    /// <summary>
    /// Provides arguments for the ResetOptionChanged event of the factory settings function extension.
    /// </summary>
    public class ResetOptionsEventArgs : EventArgs
    {
        /// <summary>
        /// required flag changed -> enable/disable the start button
        /// </summary>
        public bool EnableStart { get; set; }
        /// <summary>
        /// required flag changed -> enable/disable the close button
        /// </summary>
        public bool EnableClose { get; set; }
    }
}
