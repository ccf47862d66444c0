/*
 * Supplies the device download settings page as a global environment option. It provides name,
 * description and icons, creates the settings control, forwards saving to that control and hides
 * the page when device download is not supported.
 */
namespace PELTELOR.ElreVia.DeviceRepository
{
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Application;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Options;
    using ELREVIA.Security.SecurityManager;
    using Controls.Controls;
    using System.Drawing;
    using System.Windows.Forms;

    [TypeGuid("{0E43BF81-E078-4C3C-8913-F0B20EAD4C0A}")]
    public class DevoceDownloadOptionEditor : IOptionEditor2
    {
        #region IOptionEditor Member

        public OptionRoot OptionRoot
        {
            get { return OptionRoot.EnvironmentGlobal; }
        }

        public string Name
        {
            get { return Strings.DeviceDownloadOptionEditor_Name; }
        }

        public string Description
        {
            get { return Strings.DeviceDownloadOptionEditor_Description; }
        }

        public Icon SmallIcon
        {
            get
            {
                // Icons are looked up by resource name, with this type passed to the engine's
                // resource manager.
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(),
                    "PELTELOR.ElreVia.DeviceRepository.Images.DeviceIconSmall.ico");
            }
        }

        public Icon LargeIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(),
                    "PELTELOR.ElreVia.DeviceRepository.Images.DeviceIconLarge.ico");
            }
        }

        public Control CreateControl()
        {
            return new DeviceDownloadOptionControl();
        }

        public bool Save(Control control, ref string stMessage, ref Control failedControl)
        {
            // The control must be the DeviceDownloadOptionControl built by CreateControl,
            // otherwise the cast throws InvalidCastException; the control's result, message and
            // failed control go straight back to the caller.
            return ((DeviceDownloadOptionControl)control).Save(ref stMessage, ref failedControl);
        }

        #endregion

        #region IOptionEditor2 Member

        public bool IsVisible()
        {
            return (!OptionsHelper.DeviceDownloadNotSupported);
        }

        #endregion

    }
}
