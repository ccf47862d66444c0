using System.Drawing;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Components;
using System.Drawing.Printing;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.PrintEngine
{
    /// <summary>
    /// The option editor plugin for the printing engine.
    /// </summary>
    [TypeGuid("{0C30F12B-D458-4d81-9934-FF6943CC8F14}")]
    public class PrintOptionEditor : IOptionEditor
    {
        #region IOptionEditor Members
        /// <summary>
        /// Returns the root of the plugin (<see cref="PELTELOR.ElreVia.Core.Options.OptionRoot.Extensions"/>).
        /// </summary>
        /// <value>The root of the plugin.</value>
        public OptionRoot OptionRoot
        {
            // Places this page under the extensions root of the options.
            get { return OptionRoot.Extensions; }
        }

        /// <summary>
        /// Returns the icon for the option page.
        /// </summary>
        /// <value>The icon for the option page</value>
        public System.Drawing.Icon LargeIcon
        {
            // The same icon serves both sizes.
            get { return SmallIcon; }
        }

        /// <summary>
        /// Returns the description of the option page.
        /// </summary>
        /// <value>The description of the option page.</value>
        public string Description
        {
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "PrintOptionEditorDescription"); }
        }

        /// <summary>
        /// Retuns the name of the option page.
        /// </summary>
        /// <value>The name of the option page.</value>
        public string Name
        {
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "PrintOptionEditorName"); }
        }

        /// <summary>
        /// Create the control hosted by the option page.
        /// </summary>
        /// <returns>The option page content.</returns>
        public Control CreateControl()
        {
            return new PrintOptionControl();
        }

        /// <summary>
        /// Returns the small icon (image list) for the option page.
        /// </summary>
        /// <value>The small icon for the option page.</value>
        public System.Drawing.Icon SmallIcon
        {
            // The icon is looked up by its full manifest resource name, so renaming the file, its
            // folder or the default namespace breaks the lookup.
            get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.PrintEngine.Resources.PrintSmall.ico"); }
        }

        /// <summary>
        /// Saves the data.
        /// </summary>
        /// <param name="control">The control returned by the CreateControl method.</param>
        /// <param name="stMessage">A message shown by the ElreVia should the save operation fail.</param>
        /// <param name="failedControl">An optional reference to the gui element, which failed to save its data.</param>
        /// <returns>True upon successful save, otherwise false.</returns>
        public bool Save(Control control, ref string stMessage, ref Control failedControl)
        {
            // The cast requires the control made by CreateControl; any other control throws
            // InvalidCastException.
            return ((PrintOptionControl)control).Save(ref stMessage, ref failedControl);
        }
        #endregion //IOptionEditor Members
    }
}
