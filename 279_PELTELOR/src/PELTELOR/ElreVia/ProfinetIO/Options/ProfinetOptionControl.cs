/*
 * Options page with one checkbox that mirrors the CreateLogicalDevices setting: the value is
 * loaded in the constructor and written back on Save.
 */
using System.Windows.Forms;

using PELTELOR.ElreVia.ProfinetIO;

namespace PELTELOR.ElreVia.ProfinetIO.Options
{
    public partial class ProfinetOptionControl : UserControl
    {

        public ProfinetOptionControl()
        {
            InitializeComponent();
            _ckbCreateLogicalDevices.Checked = OptionsHelper.CreateaLogicalDevices;
        }

        /// <summary>
        /// Writes the setting only when it changed, always returns true and leaves stMessage and
        /// failedControl untouched.
        /// </summary>
        public bool Save(ref string stMessage, ref Control failedControl)
        {

            if (OptionsHelper.CreateaLogicalDevices != _ckbCreateLogicalDevices.Checked)
            {
                OptionsHelper.CreateaLogicalDevices = _ckbCreateLogicalDevices.Checked;
            }

            return true;
        }
    }
}
