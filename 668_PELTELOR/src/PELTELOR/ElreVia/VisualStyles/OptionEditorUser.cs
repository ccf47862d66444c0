/*
 * Registers the user-level options page for visualization styles. It reports the User option root,
 * a localized name, a description and an icon, and CreateControl hands out a new OptionControlUser
 * on each call.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.VisualStyles.Resources;
using System.Windows.Forms;
using System.Drawing;

namespace PELTELOR.ElreVia.VisualStyles
{
    [TypeGuid("{E20B94E0-F2DB-48ba-9C18-DBF6D762119B}")]
    public class OptionEditorUser : IOptionEditor
    {
        #region IOptionEditor Members

        public OptionRoot OptionRoot
        {
            get { return OptionRoot.User; }
        }

        public string Name
        {
            get { return Strings.VisualizationStyles; }
        }

        public string Description
        {
            get { return Strings.UserOptionEditorDescription; }
        }

        public Icon SmallIcon
        {
            // The icon is fetched from the resource manager by name on every get.
            get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.VisualStyles.Resources.VisualizationStyles.ico"); }
        }

        public Icon LargeIcon
        {
            get { return SmallIcon; }
        }

        public Control CreateControl()
        {
            return new OptionControlUser();
        }

        /// <summary>
        /// stMessage and failedControl are left unchanged, so a caller never gets a failure to
        /// show.
        /// </summary>
        public bool Save(Control control, ref string stMessage, ref Control failedControl)
        {
            return true;    // there's no save button, all changes are written through immediately
        }

        #endregion
    }
}
