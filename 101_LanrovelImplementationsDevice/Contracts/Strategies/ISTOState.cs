using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.Device.Contracts.Strategies
{
    /// <summary>
    /// Reads the safe torque off state of the axes of the device it was handed out for.
    /// </summary>
    public interface ISTOState
    {
        bool HasSTOState { get; }

        ISTOStateResult ReadSTOState();
    }
}
