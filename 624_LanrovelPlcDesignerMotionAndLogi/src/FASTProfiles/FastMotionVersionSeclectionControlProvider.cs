using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VersionCompatibilityManager;

namespace Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.FASTProfiles
{
    /// <summary>
    /// Does register a version selection control that choose the version of motion
    /// that should be used in a project.
    /// </summary>
    [TypeGuid("{9641BCEA-DB44-47B2-AC53-27F57D6D5ADB}")]
    public class FastMotionVersionSeclectionControlProvider : IVersionSelectionControlProvider
    {

        /// <summary>
        /// Name of the filed in wlich a version can be chosen.
        /// </summary>
        public string ProviderName
        {
            // Shares its display name with the FAST profile options page.
            get { return FASTProfileResource.EnvrDialogName; }
        }

        /// <summary>
        /// Gets the version selection control of Lanrovel SoftMotion
        /// </summary>
        public UserControl GetControl()
        {
            // A new control is created on every call.
            return new FastMotionVersionSelectionControl();
        }
    }
}
