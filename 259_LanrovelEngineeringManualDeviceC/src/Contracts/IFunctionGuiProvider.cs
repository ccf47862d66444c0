/*
 * Disposable contract exposing the MovementFunctionBaseControl that displays a device function,
 * which UiProvider creates lazily.
 */
using System;
using Lanrovel.Engineering.ManualDeviceControl.Main.Services.Controls;

namespace Lanrovel.Engineering.ManualDeviceControl.Main.Services.Contracts
{
    public interface IFunctionGuiProvider : IDisposable
    {
        #region  Properties and Indexers

        MovementFunctionBaseControl PlugInControl { get; }

        #endregion
    }
}
