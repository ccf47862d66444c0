/*
 * Provides the library manager's options page under the machine option root, with a localized
 * name, a description and icons taken from resources. CreateControl builds the page's control, and
 * Save expects that same control back, so the host must pass the instance created here.
 */
using System.Text;
using PELTELOR.ElreVia.Core.Options;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.LibManEditor
{
	[TypeGuid("{C02E5EF4-119F-41b2-AB63-80CDC73C02E7}")]
    public class LibraryOptionEditor : IOptionEditor
    {
        public OptionRoot OptionRoot
        {
            get { return (OptionRoot.Machine); }
        }

        public string Name
        {
            get { return (APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "LibraryOptionEditor_Name")); }
        }

        public string Description
        {
            get { return (APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "LibraryOptionEditor_Description")); }
        }

        public Icon SmallIcon
        {
            get { return (APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.LibManEditor.Resources.LibManEditorSmall.ico")); }
        }

        public Icon LargeIcon
        {
            get { return (APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.LibManEditor.Resources.LibManEditorLarge.ico")); }
        }

        public Control CreateControl()
        {
            return new LibraryOptionControl();
        }

        /// <summary>
        /// The cast throws InvalidCastException for any other control type. The result is always
        /// true, and stMessage and failedControl are left unchanged, so a failed save is never
        /// reported here.
        /// </summary>
        public bool Save(Control control, ref string stMessage, ref Control failedControl)
        {
			((LibraryOptionControl)control).Save();
            return (true);
        }
    }
}
