/*
 * Exposes the current reset option selection and an event, carrying ResetOptionsEventArgs, for
 * changes to that selection.
 */
using Lanrovel.Engineering.FactorySettings.Contracts.FunctionExtensions;

namespace Lanrovel.AddIn.DeviceI700.FunctionExtensions.FactorySettings
{
    public interface IResetOptions
    {
        ResetOptionSelectioni700 ResetOptionSelection { get; }

        event System.EventHandler<ResetOptionsEventArgs> ResetOptionChanged;
    }
}
