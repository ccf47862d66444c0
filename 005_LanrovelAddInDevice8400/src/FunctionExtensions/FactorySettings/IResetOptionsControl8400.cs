using Lanrovel.Engineering.FactorySettings.Contracts.FunctionExtensions;
using System;


namespace Lanrovel.AddIn.Device8400.FunctionExtensions.FactorySettings
{
    /// <summary>
    /// Interface for custom control that is placed on the standard 
    /// reset option form.
    /// </summary>
    public interface IResetOptionsControl8400
    {
        /// <summary>
        /// Returns the selected reset option.
        /// </summary>
        ResetOptionSelection8400 GetResetOptionSelection();
        
        /// <summary>
        /// Triggers a method that updates some parts of the standard surface
        /// after certain was done on the custom control.
        /// </summary>
        event EventHandler<ResetOptionsEventArgs> ResetOptionChanged;
    }
}
