using System.Windows.Forms;
using Lanrovel.DriveCommissioningData.Contracts.Services;
using Lanrovel.Engineering;
using Lanrovel.Model.Device;

namespace Lanrovel.DriveCommissioningData.Gui
{
    /// <summary>
    /// The step before a motor is selected for a device: a device whose drive commissioning data
    /// cannot be imported (no import service, or the service does not support the device) goes on
    /// with the selection at once; for any other the user chooses in <see cref="SelectMotorOptionsForm"/>.
    /// </summary>
    public static class DcdImportProvider
    {
        public static SelectMotorOptionsForm.Options HandleDriveCommissioningData(IDevice device, IWin32Window owner)
        {
            var service = SystemManager.GetService<IDriveCommissioningDataService>();
            if (service == null || !service.ImportSupported(device))
            {
                return SelectMotorOptionsForm.Options.drivecommissioningdata;
            }

            using (var form = new SelectMotorOptionsForm())
            {
                return form.ShowDialog(owner) == DialogResult.OK
                    ? SelectMotorOptionsForm.Options.drivecommissioningdata
                    : SelectMotorOptionsForm.Options.cancel;
            }
        }
    }
}
