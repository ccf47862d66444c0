using Lanrovel.Engineering.DeviceIPC.Contracts;

namespace Lanrovel.Gui.MotionControlBase
{
    /// <summary>
    /// A motion page that finds a node of its menu by the node's name.
    /// </summary>
    public interface IGetMotionMenuDescription
    {
        IMotionMenuDescription GetMenuDescription(string nodeName);
    }
}
