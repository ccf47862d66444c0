using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualStyles.Resources;
using PELTELOR.ElreVia.VersionCompatibilityManager;

namespace PELTELOR.ElreVia.VisualStyles
{
    /// <summary>
    /// Provider which provides a GUI (control) for posting changes of the versions in the "Version Selection Dialog"
    /// </summary>
    [TypeGuid("{A1219DD4-CA62-4f4d-9DDC-4830129EC680}")]
    public class VersionSelectionControlProvider : IVersionSelectionControlProvider
    {
        #region IVersionSelectControlProvider Members

        /// <summary>
        /// Returns a new control on every call, so each dialog computes its own update list.
        /// </summary>
        public UserControl GetControl()
        {
            return new VersionSelectionControl();
        }

        public string ProviderName
        {
            get { return Strings.VisualizationStyles; }
        }

        #endregion
    }
}
