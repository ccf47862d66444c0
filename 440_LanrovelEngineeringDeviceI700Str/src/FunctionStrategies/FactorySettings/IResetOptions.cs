/*
 * Declares what reset options expose: the current i700 reset option selection and an event raised
 * when the selection changes.
 */
using System;
using System.Windows.Forms;
using Lanrovel.Engineering.FactorySettings.Contracts.FunctionExtensions;

#pragma warning disable 67

namespace Lanrovel.Engineering.DeviceI700.Strategies.FunctionStrategies.FactorySettings
{
    public interface IResetOptions
    {
        ResetOptionSelectioni700 ResetOptionSelection { get; }

        event EventHandler<ResetOptionsEventArgs> ResetOptionChanged;
    }
}
