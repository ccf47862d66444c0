/*
 * Declares a parameterless UpdateSignalUsages delegate and a contract for controls. Each such
 * control is initialized with a device, a connection helper and a dialog container, and exposes
 * separate Start and Stop methods.
 */
namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.InputAndOutput
{
    using Lanrovel.Engineering.ParameterGuiManager.Contracts.Model;
    using Lanrovel.Gui.ParameterDialogs;

    public delegate void UpdateSignalUsages();

    public interface IControlWithMonitorComponent
    {
        void Start();
        void Stop();

        void Initialize(
                    Lanrovel.Model.Device.IDevice                          device,
                    IoConnectionHelper                                  connectionHelper,
                    IParameterDialogContainer                           parameterDialogContainer);

    }
}
