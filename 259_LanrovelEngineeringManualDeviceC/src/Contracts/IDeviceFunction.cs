/*
 * Contract for one device function: it exposes its device information, display texts, current
 * operation mode and GUI provider, and raises events when the mode or its preconditions change.
 * Select, stop and release are named as asynchronous, and release also takes an Action callback.
 * Instances are disposable.
 */
using System;
using Lanrovel.Engineering.ManualDeviceControl.Main.Services.EventArguments;

namespace Lanrovel.Engineering.ManualDeviceControl.Main.Services.Contracts
{
    public interface IDeviceFunction : IDisposable
    {
        #region  Properties and Indexers

        string Description { get; }
        IDeviceInformation DeviceInfo { get; }
        string DisplayName { get; }
        DeviceOperationMode OperationMode { get; }
        IFunctionGuiProvider UiProvider { get; }

        #endregion


        #region  Public Members (methods)

        bool GetIsAvailable();


        void ReleaseAsync(Action done);

        void SelectAsync(IAxisInformation axis);

        void StopAsync();

        #endregion


        #region  Public Members (Events)

        event EventHandler<OperationModeEventArgs> OperationModeChanged;


        event EventHandler<PreconditionsChangedEventArguments> PreconditionsChanged;

        #endregion
    }
}
