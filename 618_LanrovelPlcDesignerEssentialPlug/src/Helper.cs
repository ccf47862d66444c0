/*
 * Small static checks shared by the plugin. One tests a device identification against a fixed list
 * of ids. One reports whether the optional utilities component is present. One returns the host's
 * main window as a WinForms Form, or null.
 */
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Views;
using System.Windows.Forms;

namespace Lanrovel.PlcDesigner.Essential.Plugin;

internal class Helper
{
    /// <summary>
    /// Compares Id by exact, case-sensitive string equality against ten fixed values. An Id with
    /// different spacing or letter case returns false.
    /// </summary>
    internal static bool Is3200BasedDevice(IDeviceIdentification deviceIdentification)
    {
        if (deviceIdentification.Id == "1028 0180" ||
            deviceIdentification.Id == "1028 0110" ||
            deviceIdentification.Id == "1028 0100" ||
            deviceIdentification.Id == "1028 0200" ||
            deviceIdentification.Id == "1028 0280" ||
            deviceIdentification.Id == "1028 0181" ||
            deviceIdentification.Id == "1028 0111" ||
            deviceIdentification.Id == "1028 0101" ||
            deviceIdentification.Id == "1028 0201" ||
            deviceIdentification.Id == "1028 0281")
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// plugin.Init stops before creating the license points singleton or subscribing to events when
    /// this returns false.
    /// </summary>
    internal static bool AreAllReferencedPlugInsAvailable()
        => APEnvironment.LanrovelUtilities != null;

    internal static Form PlcDesignerForm
    {
        get
        {
            IWinFormWrapper frameForm = APEnvironment.FrameForm;
            if (frameForm == null)
            {
                return null;
            }
            // Control.FromHandle returns null when the handle does not belong to a control in this
            // process, and the "as" cast returns null when the control is not a Form.
            return Control.FromHandle(frameForm.Handle) as Form;
        }
    }
}
