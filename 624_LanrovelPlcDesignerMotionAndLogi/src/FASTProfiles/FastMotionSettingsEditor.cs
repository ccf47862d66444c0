using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Options;
using System.Drawing;
using System.Windows.Forms;

namespace Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.FASTProfiles
{
    /// <summary>
    /// PlugIn option settings dialog to set new IEC-Programming Configuration
    /// <example>
    /// [TypeGuid("{9A903D15-8EA2-44E7-9DD5-4B800DB0DD06}")]
    /// </example>
    /// </summary>
    [TypeGuid("{9A903D15-8EA2-44E7-9DD5-4B800DB0DD06}")]
    public class FastMotionSettingsEditor : IOptionEditor
    {
        #region IOptionEditor Member

        public OptionRoot OptionRoot
        {
            // Places the page under the root of the options dialog.
            get { return OptionRoot.Root; }
        }

        /// <summary>
        /// Name of the option dialog page in the IEC-Programming option dialog.
        /// </summary>
        public string Name
        {
            get { return FASTProfileResource.EnvrDialogName; }
        }

        /// <summary>
        /// Module description of the option dialog page.
        /// </summary>
        public string Description
        {
            get { return "Lanrovel FAST Profile editor"; }
        }

        /// <summary>
        /// small Icon of the option dialog page
        /// </summary>
        public Icon SmallIcon
        {
            get { return FASTProfileResource.SoftMotion; }
        }

        /// <summary>
        /// large Icon of the option dialog page
        /// </summary>
        public Icon LargeIcon
        {
            get { return FASTProfileResource.SoftMotion; }
        }
        /// <summary>
        /// Creates an instance of the Control that is used in the Option Dialog.
        /// </summary>
        /// <returns>The Control from type FastMotionSettingsControl</returns>

        public Control CreateControl()
        {
            return new FastMotionSettingsControl();
        }

        /// <summary>
        /// <para>Saves the content of the Control in the were it has to be stored.</para>
        /// <para>If a implement value has a not valid value the failedControl contains
        /// the wrong control and stMessage contains a description wich value it wrong.</para>
        /// </summary>
        /// <param name="control">Contains the instance of the control created before</param>
        /// <param name="stMessage">Contains the error message if saving the settings didn't work.</param>
        /// <param name="failedControl">is set to the control that has a wrong value.</param>
        /// <returns>True when saving all settings successful.</returns>
        public bool Save(Control control, ref string stMessage, ref Control failedControl)
        {
            // The control must be the one created by CreateControl, or the cast throws. Whether
            // the page is accepted depends on the control's Validate result, which also fills the
            // message and the failing control.
            return ((FastMotionSettingsControl)control).Validate(ref stMessage, ref failedControl);
        }

        #endregion
    }
}
