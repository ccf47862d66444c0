using System.Windows.Forms;

namespace Lanrovel.Engineering.Device.Contracts.FunctionStrategies
{
    /// <summary>
    /// One warning of the device information page; it builds the control that shows it.
    /// </summary>
    public interface IWarningSection
    {
        Control CreateSectionControl();
    }
}
